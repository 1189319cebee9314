// Stand-in for the Unity engine: cameras (matrices, screen projection, the render pass) and lights.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = new Color(49 / 255f, 77 / 255f, 121 / 255f, 5 / 255f);
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public RenderTexture targetTexture;
		bool rendering;

		public static Camera main {
			get {
				foreach (Camera c in Engine.ActiveComponents<Camera>())
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera => main;

		// The viewport rect in pixels of the target (targetTexture, else the screen).
		public Rect pixelRect {
			get {
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				float x = Mathf.Clamp01(rect.xMin) * w, y = Mathf.Clamp01(rect.yMin) * h;
				return new Rect(x, y, Mathf.Clamp01(rect.xMax) * w - x, Mathf.Clamp01(rect.yMax) * h - y);
			}
		}
		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		// As Unity, the transform's scale does not affect the view; camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix =>
			Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
		public Matrix4x4 projectionMatrix {
			get {
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
		}

		// Pixels from the bottom-left of the pixel rect; z = distance along the view direction.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = worldToCameraMatrix.MultiplyPoint(position);
			Vector3 n = projectionMatrix.MultiplyPoint(c);
			Rect r = pixelRect;
			return new Vector3(r.x + (n.x + 1) * 0.5f * r.width, r.y + (n.y + 1) * 0.5f * r.height, -c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Rect r = pixelRect;
			Vector3 q = projectionMatrix.inverse.MultiplyPoint(new Vector3(
				(position.x - r.x) / r.width * 2 - 1, (position.y - r.y) / r.height * 2 - 1, -1));
			if (orthographic) q.z = -position.z;
			else q = q * (position.z / -q.z);
			return cameraToWorldMatrix.MultiplyPoint(q);
		}

		// Starts on the near plane, as Unity.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(a, ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1)) - a);
		}

		// Nothing is drawn: clears the target and passes it through the image effects.
		public void Render() {
			if (rendering) {
				Debug.LogError("Camera " + name + " is already rendering");
				return;
			}
			rendering = true;
			try {
				Send("OnPreRender");
				RenderTexture t = targetTexture != null ? targetTexture : RenderTexture.screen;
				Rect r = pixelRect;
				Color32 bg = Texture.To32(backgroundColor);
				Color32[] px = t.pixels;
				int w = t.width, x0 = (int)r.xMin, x1 = (int)r.xMax, y1 = (int)r.yMax;
				for (int y = (int)r.yMin; y < y1 && x1 > x0; y++)
					Array.Fill(px, bg, y * w + x0, x1 - x0);
				RenderTexture image = t;
				foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) {
					if (!m.enabled) continue;
					RenderTexture d = new RenderTexture(t.width, t.height, 0);
					if (Engine.Invoke(m, "OnRenderImage", image, d)) image = d;
				}
				if (image != t) Graphics.Blit(image, t);
				Send("OnPostRender");
			} finally {
				rendering = false;
			}
		}

		void Send(string message) {
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
				if (m.enabled) Engine.Invoke(m, message);
		}

		/// <summary>
		/// Cameras render in the order Engine.ActiveComponents gives them. Unity sorts cameras by
		/// depth, a field this stub lacks.
		/// </summary>
		internal static void RenderAll() {
			foreach (Camera c in new List<Camera>(Engine.ActiveComponents<Camera>()))
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) c.Render();
		}
	}

	/// <summary>
	/// Empty in this stub. Unity's Light has type, colour, intensity and range, none of which exist
	/// here.
	/// </summary>
	public class Light : Behaviour { }
}
