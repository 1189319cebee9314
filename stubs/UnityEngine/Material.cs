// Stand-in for the Unity engine: materials and shaders (they only hold their values).
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		// Colours and vectors share one table, as in Unity.
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;

		public Material(Shader shader) {
			this.shader = shader;
			color = Color.white;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string propertyName, Color value) => vectors[propertyName] = value;
		public Color GetColor(string propertyName) => GetVector(propertyName);
		public void SetVector(string propertyName, Vector4 value) => vectors[propertyName] = value;
		public Vector4 GetVector(string propertyName) => vectors.TryGetValue(propertyName, out Vector4 v) ? v : Vector4.zero;
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float f) ? f : 0;
	}

	public class Shader : Object {
		/// <summary>
		/// Always returns a new shader with that name; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
}
