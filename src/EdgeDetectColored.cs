/*
 * Pushes the inspector colours, threshold and sample distance into the effect material, then blits
 * the camera image through it on every render.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Edge Detection (Colored)")]
public class EdgeDetectColored : ImageEffectBase {
	public Color backgroundColor;
	public Color insideColor;
	public Color outsideColor;
	public Color lineColor;
	public float threshold = 0.01f;
	
	public float	sampleDistance;
	public float[]	sampleDistances;

	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetFloat("_Treshold", threshold);
		material.SetVector("_BackgroundColor", backgroundColor);
		material.SetVector("_InsideColor", insideColor);
		material.SetVector("_OutsideColor", outsideColor);
		material.SetVector("_LineColor", lineColor);
		// With two or more entries in sampleDistances only the first is used; otherwise, including
		// a null or one-entry array, sampleDistance applies.
		if (sampleDistances != null && sampleDistances.Length > 1) {
			material.SetFloat ("_SampleDistance", sampleDistances [0]);
			Graphics.Blit (source, destination, material);
		}
		else {
			material.SetFloat ("_SampleDistance", sampleDistance);
			Graphics.Blit (source, destination, material);
		}
	}
}
