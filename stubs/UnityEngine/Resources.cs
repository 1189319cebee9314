// Stand-in for the Unity engine: assets loaded from the Resources folder beside the program, text assets, fonts.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine {
	public static class Resources {
		// As Unity, loading the same asset again gives the same object.
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Files(dir, SearchOption.TopDirectoryOnly))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) {
					Object o = Get(f);
					if (type.IsInstanceOfType(o)) return o;
				}
			return null;
		}

		public static Object[] LoadAll(string path, Type type) {
			string dir = Path.Combine(Root, path);
			List<Object> all = new List<Object>();
			if (Directory.Exists(dir))
				foreach (string f in Files(dir, SearchOption.AllDirectories)) {
					Object o = Get(f);
					if (type.IsInstanceOfType(o)) all.Add(o);
				}
			return all.ToArray();
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which frees assets no longer referenced and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static void Clear() { loaded.Clear(); }

		static string[] Files(string dir, SearchOption option) {
			string[] files = Directory.GetFiles(dir, "*", option);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		// .png/.jpg -> Texture2D, .mat -> Material; other files are not assets here.
		static Object Get(string file) {
			if (loaded.TryGetValue(file, out Object o) && o != null) return o;
			// A .txt file gives null here, unlike Unity, which loads it as a TextAsset.
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".mat") o = new Material(Shader.Find("Diffuse"));
			else if (ext == ".png" || ext == ".jpg") {
				ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
				int w = img.Width, h = img.Height;
				Texture2D t = new Texture2D(w, h, TextureFormat.ARGB32, false);
				byte[] d = img.Data;
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++) {
						int i = ((h - 1 - y) * w + x) * 4;
						t.pixels[y * w + x] = new Color32(d[i], d[i + 1], d[i + 2], d[i + 3]);
					}
				o = t;
			} else return null;
			o.name = Path.GetFileNameWithoutExtension(file);
			return loaded[file] = o;
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Font : Object { }
}
