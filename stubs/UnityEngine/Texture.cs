// Stand-in for the Unity engine: textures and render textures holding pixels (8 bits a channel, rows bottom-up), Graphics.Blit.
using System;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object {
		Color32[] p;
		public int width { get; internal set; }
		public int height { get; internal set; }
		public TextureWrapMode wrapMode { get; set; }
		internal Color32[] pixels => p ??= new Color32[width * height];

		internal static Color32 To32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		static byte B(float v) => (byte)(Mathf.Clamp01(v) * 255f + 0.5f);
	}

	public class Texture2D : Texture {
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			this.format = format;
			Array.Fill(pixels, Fix(new Color32(205, 205, 205, 205))); // Unity's fill for a new texture
		}

		Color32 Fix(Color32 c) {
			if (format == TextureFormat.RGB24) c.a = 255;
			return c;
		}

		// Out-of-range coordinates wrap by wrapMode.
		int Index(int x, int y) {
			if (wrapMode == TextureWrapMode.Clamp) {
				x = Mathf.Clamp(x, 0, width - 1);
				y = Mathf.Clamp(y, 0, height - 1);
			} else {
				x = (x % width + width) % width;
				y = (y % height + height) % height;
			}
			return y * width + x;
		}

		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = Fix(To32(color));
		/// <summary>
		/// miplevel is ignored and level 0 is always returned, unlike Unity, which returns the
		/// pixels of the requested mip level.
		/// </summary>
		public Color[] GetPixels(int miplevel = 0) => Array.ConvertAll(pixels, c => (Color)c);
		public void SetPixels(Color[] colors, int miplevel = 0) {
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Fix(To32(colors[i]));
		}

		// Texel centres at (i + 0.5) / width.
		public Color GetPixelBilinear(float u, float v) {
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			return Color.Lerp(Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx),
				Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
		}

		// From RenderTexture.active, else the screen; pixels outside either side are skipped.
		public void ReadPixels(Rect source, int destX, int destY) {
			RenderTexture s = RenderTexture.active != null ? RenderTexture.active : RenderTexture.screen;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) {
					int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
					if (sx >= 0 && sy >= 0 && sx < s.width && sy < s.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
						pixels[dy * width + dx] = Fix(s.pixels[sy * s.width + sx]);
				}
		}

		/// <summary>
		/// Does nothing here because pixels are read straight from the array; in Unity, Apply
		/// uploads SetPixel changes to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true) { }
	}

	public class RenderTexture : Texture {
		static RenderTexture screenBuffer;
		public static RenderTexture active;

		/// <summary>
		/// depth is ignored and no depth buffer is kept, unlike Unity, where it sets the depth
		/// buffer's bits.
		/// </summary>
		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}

		// The screen's image, Screen.width x Screen.height.
		internal static RenderTexture screen {
			get {
				if (screenBuffer == null || screenBuffer.width != Screen.width || screenBuffer.height != Screen.height)
					screenBuffer = new RenderTexture(Screen.width, Screen.height, 24);
				return screenBuffer;
			}
		}

		internal static void ResetScreen() => screenBuffer = null;
	}

	public static class Graphics {
		// Copies the pixels (the material's shader is not run); nearest sampling when sizes differ.
		public static void Blit(Texture source, RenderTexture dest, Material mat = null) {
			if (dest == null) dest = RenderTexture.screen;
			int sw = source.width, sh = source.height, dw = dest.width, dh = dest.height;
			Color32[] s = source.pixels, d = dest.pixels;
			for (int y = 0; y < dh; y++)
				for (int x = 0; x < dw; x++)
					d[y * dw + x] = s[(2 * y + 1) * sh / (2 * dh) * sw + (2 * x + 1) * sw / (2 * dw)];
		}
	}
}
