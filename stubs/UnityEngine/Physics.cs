// Stand-in for the Unity engine: ray casts against mesh colliders.
namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public int triangleIndex;
		public Vector2 textureCoord;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics {
		// Nearest front-facing triangle of every active MeshCollider, in world space.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity) {
			hit = new RaycastHit();
			bool found = false;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (MeshCollider c in Engine.ActiveComponents<MeshCollider>()) {
				Mesh mesh = c.sharedMesh;
				if (mesh == null) continue;
				Matrix4x4 m = c.transform.localToWorldMatrix;
				int[] t = mesh.t;
				for (int i = 0; i + 2 < t.Length; i += 3) {
					Vector3 a = m.MultiplyPoint3x4(mesh.v[t[i]]);
					Vector3 e1 = m.MultiplyPoint3x4(mesh.v[t[i + 1]]) - a, e2 = m.MultiplyPoint3x4(mesh.v[t[i + 2]]) - a;
					Vector3 p = Vector3.Cross(d, e2);
					float det = Vector3.Dot(e1, p);
					if (det <= 0) continue; // back face (Unity winding is clockwise) or edge-on
					Vector3 s = o - a, q = Vector3.Cross(s, e1);
					float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(d, q) / det, dist = Vector3.Dot(e2, q) / det;
					if (u < 0 || w < 0 || u + w > 1 || dist < 0 || dist > distance) continue;
					distance = dist;
					found = true;
					Vector2[] uv = mesh.u;
					hit = new RaycastHit {
						point = o + d * dist, normal = Vector3.Cross(e1, e2).normalized, distance = dist,
						triangleIndex = i / 3, collider = c,
						textureCoord = uv.Length > 0 ? uv[t[i]] * (1 - u - w) + uv[t[i + 1]] * u + uv[t[i + 2]] * w : Vector2.zero
					};
				}
			}
			return found;
		}
	}
}
