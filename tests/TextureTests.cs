/*
 * Tests the texture helpers and the textured camera effects. Small textures built from colour
 * lists go through recolouring, overlay, combining, scaling and background padding, and their
 * pixels are compared exactly. Screen captures, JPEG saves and TGA loads are checked by size and
 * sample pixels, with saved files decoded again through StbImageSharp. The edge effect test
 * exposes the effect's material to check its colours and floats.
 */
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using Xunit;

public class TextureTests : World
{
	/// <summary>
	/// Exposes the effect's inherited material property to the assertions.
	/// </summary>
	class Edge : EdgeDetectColored { public Material M => material; }

	internal static ImageResult Jpg(string f) => ImageResult.FromMemory(File.ReadAllBytes(f), ColorComponents.RedGreenBlue);

	// A decoded JPEG pixel, within the loss of the encoding.
	internal static void Px(ImageResult m, int x, int y, Color c)
	{
		float[] v = { c.r, c.g, c.b };
		for (int k = 0; k < 3; k++)
			Assert.InRange(m.Data[(y * m.Width + x) * 3 + k], v[k] * 255 - 20, v[k] * 255 + 20);
	}

	static Texture2D T(int w, params Color[] c)
	{
		// Height is the colour count divided by w, and SetPixels fills rows from the bottom left.
		Texture2D t = new Texture2D(w, c.Length / w, TextureFormat.ARGB32, false);
		t.SetPixels(c);
		return t;
	}

	static void Is(Texture2D t, params Color[] c) => Assert.Equal(c, t.GetPixels());

	static Camera Cam(string tag, Color bg)
	{
		GameObject o = new GameObject("cam") { tag = tag };
		Camera c = o.AddComponent<Camera>();
		c.backgroundColor = bg;
		return c;
	}

	static readonly Color r = Color.red, b = Color.blue, w = Color.white, k = Color.black, clear = Color.clear;

	[Fact]
	public void RecolourOverlayAndCombineGiveTheRightPixels()
	{
		Color g = new Color32(128, 128, 128, 255);
		Texture2D t = T(2, g, w);
		TextureUtils.Multiply(t, g);
		// Multiplying grey 128 by grey 128 gives about 128 * 128 / 255 ≈ 64, and white times white
		// stays white.
		Is(t, new Color32(64, 64, 64, 255), w);
		// The source red has alpha 0 yet still matches the red being replaced, because alpha is
		// ignored.
		Is(TextureUtils.ReplaceColorWithoutAlpha(T(2, new Color(1, 0, 0, 0), k), new[] { r }, new[] { b }), b, k);
		t = T(2, w, k);
		Texture2D u = TextureUtils.Convert2TextureRGBA32(t, new[] { w }, new[] { clear });
		Is(u, clear, k);
		// Convert2TextureRGBA32 returns a new texture and leaves its input unchanged.
		Is(t, w, k);
		Texture2D d = T(2, r, r);
		TextureUtils.DrawTexture(ref d, u);
		// Drawing u over red keeps the red where u is clear and takes u's black elsewhere.
		Is(d, r, k);
		// The copy over the base by the copy's alpha: opaque wins, transparent keeps the base.
		Is(TextureUtils.CombineTextures(T(2, w, w, w, w), T(2, r, clear)), r, w, clear, clear);
	}

	[Fact]
	public void ReplaceChainsScaleSamplesAndBackgroundPlacesFromTheTop()
	{
		Texture2D t = T(2, r, b);
		TextureUtils.ReplaceColor(t, new[] { r, b }, new[] { b, w });
		// The replacements run in sequence: red becomes blue, then every blue becomes white.
		Is(t, w, w);
		// Odd target pixels land on source texel centres; even ones are half a texel early (wrapping).
		Texture2D s = TextureUtils.ScaleTexture(T(2, k, w, r, b), 4, 4);
		Assert.Equal(new[] { k, w, r, b }, new[] { s.GetPixel(1, 1), s.GetPixel(3, 1), s.GetPixel(1, 3), s.GetPixel(3, 3) });
		// Pixel (0, 1) lies halfway between black and the wrapped white, giving grey 128.
		Assert.Equal((Color)new Color32(128, 128, 128, 255), s.GetPixel(0, 1));
		Texture2D a = TextureUtils.AddBackgroundToTextures(1, 0, 4, 4, clear, T(2, k, w, r, b));
		// The 2×2 image lands in columns 1 and 2 of the 4×4 clear background.
		Is(a, clear, clear, clear, clear, clear, clear, clear, clear, clear, k, w, clear, clear, r, b, clear);
	}

	[Fact]
	public void CaptureGivesTheCameraImageAndSaveWritesAJpegOfThatSize()
	{
		Screen.SetResolution(16, 8, false);
		Cam("MainCamera", r);
		Camera other = Cam("Untagged", b);
		Texture2D a = TextureUtils.CaptureScreenShot(2), c = TextureUtils.CaptureScreenShot(6, 4, other);
		// With no camera given, the capture uses the main camera at the screen size times 2, so
		// 16×8 becomes 32×16.
		Assert.Equal((32, 16, r), (a.width, a.height, a.GetPixel(31, 15)));
		Assert.Equal((6, 4, b), (c.width, c.height, c.GetPixel(5, 3)));
		TextureUtils.SaveTextureToFile("c.jpg", c);
		ImageResult m = Jpg("c.jpg");
		Assert.Equal((6, 4), (m.Width, m.Height));
		Px(m, 2, 2, b);
	}

	// The image ID and a colour map of 24-bit entries come before the pixels.
	[Theory, InlineData(24, 0, 0), InlineData(32, 3, 2)]
	public void TgaLoadsBgrPixelsRowsBottomUp(int bits, int idLength, int mapLength)
	{
		// An 18-byte TGA header: colour-map flag, image type 2, map length, 24-bit map entries, a
		// 2×2 size and the bit depth.
		var f = new byte[] { (byte)idLength, (byte)(mapLength > 0 ? 1 : 0), 2, 0, 0, (byte)mapLength, 0, 24, 0, 0, 0, 0, 2, 0, 2, 0, (byte)bits, 0 }.ToList();
		f.AddRange(new byte[idLength + mapLength * 3]);
		for (int i = 0; i < 4; i++)
			f.AddRange(new byte[] { (byte)(10 + i), (byte)(50 + i), (byte)(90 + i), (byte)(130 + i) }.Take(bits / 8));
		File.WriteAllBytes("a.tga", f.ToArray());
		Texture2D t = TGALoader.LoadTGA("a.tga");
		for (int i = 0; i < 4; i++)
			Assert.Equal((Color)new Color32((byte)(90 + i), (byte)(50 + i), (byte)(10 + i), (byte)(bits == 32 ? 130 + i : 255)), t.GetPixel(i % 2, i / 2));
	}

	[Theory, InlineData(2f, 7f), InlineData(4f, 4f, 5f)]
	public void EdgeEffectSetsItsMaterialAndPassesTheImageOn(float dist, params float[] dists)
	{
		Camera c = Cam("MainCamera", Color.green);
		Edge e = c.gameObject.AddComponent<Edge>();
		e.shader = Shader.Find("Edge");
		(e.backgroundColor, e.insideColor, e.outsideColor, e.lineColor) = (r, b, w, k);
		e.sampleDistance = 2;
		e.sampleDistances = dists;
		Texture2D t = TextureUtils.CaptureScreenShot(4, 4, c);
		Assert.Equal(Color.green, t.GetPixel(1, 1));
		Assert.Equal(new[] { r, b, w, k }, new[] { "_BackgroundColor", "_InsideColor", "_OutsideColor", "_LineColor" }.Select(e.M.GetColor));
		// Expected _SampleDistance is 2 when sampleDistances holds only 7, and 4 when it holds 4
		// and 5.
		Assert.Equal((dist, 0.01f), (e.M.GetFloat("_SampleDistance"), e.M.GetFloat("_Treshold")));
	}
}
