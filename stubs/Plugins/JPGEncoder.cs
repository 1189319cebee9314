// Stand-in for the JPGEncoder script: hands the pixels on to StbImageWriteSharp.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder {
	Color[] pixels;
	int width, height, quality;
	byte[] bytes;

	public JPGEncoder(Color[] pixels, int width, int height, float quality) {
		this.pixels = pixels;
		this.width = width;
		this.height = height;
		this.quality = (int)quality;
	}

	public void doEncoding() {
		// Unity's rows run bottom-up; JPEG's run top-down.
		byte[] rgb = new byte[width * height * 3];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++) {
				Color c = pixels[(height - 1 - y) * width + x];
				int i = (y * width + x) * 3;
				rgb[i] = ToByte(c.r);
				rgb[i + 1] = ToByte(c.g);
				rgb[i + 2] = ToByte(c.b);
			}
		using (MemoryStream s = new MemoryStream()) {
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, s, quality);
			bytes = s.ToArray();
		}
	}

	static byte ToByte(float v) {
		return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
	}

	public byte[] GetBytes() {
		return bytes;
	}
}
