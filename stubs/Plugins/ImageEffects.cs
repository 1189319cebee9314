// Stand-in for Unity's standard image-effect scripts: ImageEffectBase and EdgeDetectEffectNormals.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	Material m_Material;

	// Made once, from the shader, on first use.
	protected Material material {
		get {
			if (m_Material == null)
				m_Material = new Material(shader);
			return m_Material;
		}
	}
}

public class EdgeDetectEffectNormals : MonoBehaviour {
	public float sampleDist = 1f;
}
