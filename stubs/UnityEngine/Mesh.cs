// Stand-in for the Unity engine: meshes, mesh filters, renderers and colliders.
using System;

namespace UnityEngine {
	public class Mesh : Object {
		internal Vector3[] v = new Vector3[0], n = new Vector3[0];
		internal Vector2[] u = new Vector2[0];
		internal int[] t = new int[0];
		Color32[] c = new Color32[0];

		public Vector3[] vertices { get => (Vector3[])v.Clone(); set { v = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get => (Vector3[])n.Clone(); set => n = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])u.Clone(); set => u = (Vector2[])value.Clone(); }
		public int[] triangles { get => (int[])t.Clone(); set { t = (int[])value.Clone(); RecalculateBounds(); } }
		public Color32[] colors32 { get => (Color32[])c.Clone(); set => c = (Color32[])value.Clone(); }
		public Color[] colors { get => Array.ConvertAll(c, x => (Color)x); set => c = Array.ConvertAll(value, x => (Color32)x); }
		public int vertexCount => v.Length;
		public Bounds bounds { get; private set; }

		public void RecalculateBounds() {
			Bounds b = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 p in v) b.Encapsulate(p);
			bounds = b;
		}

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals() {
			Vector3[] s = new Vector3[v.Length];
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
				s[t[i]] += f;
				s[t[i + 1]] += f;
				s[t[i + 2]] += f;
			}
			for (int i = 0; i < s.Length; i++) s[i] = s[i].normalized;
			n = s;
		}
	}

	public class MeshFilter : Component {
		/// <summary>
		/// Returns the shared mesh itself; Unity's mesh getter gives the filter its own copy on
		/// first access.
		/// </summary>
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public class Renderer : Component {
		Material[] m = new Material[0];
		public bool enabled = true;
		public Material sharedMaterial {
			get => m.Length > 0 ? m[0] : null;
			set { if (m.Length == 0) m = new Material[1]; m[0] = value; }
		}
		/// <summary>
		/// Same object as sharedMaterial here; Unity's material getter clones it for this renderer.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public Material[] sharedMaterials { get => (Material[])m.Clone(); set => m = (Material[])value.Clone(); }
		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component { }

	public class MeshCollider : Collider {
		Mesh s;
		// Takes the MeshFilter's mesh when none was given, as Unity does on adding.
		public Mesh sharedMesh {
			get {
				if (s == null) {
					MeshFilter f = GetComponent<MeshFilter>();
					if (f != null) s = f.sharedMesh;
				}
				return s;
			}
			set => s = value;
		}
	}
}
