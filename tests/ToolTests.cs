/*
 * Tests the capture tools. CarPartCapture moves the camera to a chosen view and steps parts on and
 * off while tracing and saving an image. PhotoGuideCapture writes padded car images, turns the
 * camera with Next and Previous, resets, and switches between turning and panning. The setup
 * helpers keep the camera inactive until every field is set, then activate it. Written files land
 * in the test's working folder and are decoded again to check size and pixels.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests : World
{
	// Ten meshed parts under one "CarParts" object; part i is lowest and nearest for small i.
	static CarPartCapture PartCapture()
	{
		Screen.SetResolution(64, 48, false);
		GameObject car = new GameObject("car") { tag = "CarParts" };
		for (int i = 0; i < 10; i++)
		{
			GameObject p = new GameObject("p" + i);
			p.transform.parent = car.transform;
			p.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, i, 0), new Vector3(1, i + 1, 0) } };
		}
		GameObject o = new GameObject("cam") { tag = "MainCamera" };
		o.SetActive(false);
		o.transform.position = new Vector3(0, -5, -10);
		o.AddComponent<Camera>().backgroundColor = Color.white;
		CarPartCapture c = o.AddComponent<CarPartCapture>();
		c.effect = o.AddComponent<EdgeDetectEffectNormals>();
		c.viewTransforms = Enumerable.Range(0, 10).Select(i => new GameObject("v" + i).transform).ToArray();
		// Only view 1 differs from the camera's start, so arriving there can be seen.
		c.viewTransforms[1].position = new Vector3(2, -5, -10);
		c.viewTransforms[1].rotation = Quaternion.Euler(0, 20, 0);
		c.target = car.transform;
		o.SetActive(true);
		return c;
	}

	static PhotoGuideCapture Guide(bool translate = false)
	{
		Screen.SetResolution(64, 48, false);
		Transform pivot = new GameObject("pivot").transform, car = new GameObject("car").transform;
		GameObject o = new GameObject("cam") { tag = "MainCamera" };
		o.SetActive(false);
		o.transform.parent = pivot;
		o.transform.localPosition = new Vector3(0, 0, -5);
		o.AddComponent<Camera>().backgroundColor = Color.white;
		o.AddComponent<EventTouch>();
		PhotoGuideCapture g = o.AddComponent<PhotoGuideCapture>();
		g.camCtrl = o.AddComponent<CameraControl>();
		g.camCtrl._focusPoint = g.focusObj = pivot;
		g.camCtrl.maxZoom = 9;
		g.camCtrl.enabled = !translate;
		g.moveCtrl = o.AddComponent<TestMoveControl>();
		g.moveCtrl.obj = g.movingObj = car;
		g.isTranslating = translate;
		(g.insideColor, g.addBackground_Color) = (Color.red, Color.blue);
		g.addBackground_startX = g.addBackground_startY = 16;
		(g.addBackground_width, g.addBackground_height) = (112, 96);
		o.SetActive(true);
		Frames(1);
		return g;
	}

	[Fact]
	public void PartCaptureMovesToTheViewThenTracesAllAndEachLowPart()
	{
		CarPartCapture c = PartCapture();
		// GetComponentsInChildren skips inactive objects by default, so this concatenates the
		// names of the parts still shown.
		string On() => string.Concat(c.target.GetComponentsInChildren<MeshFilter>().Select(m => m.name));
		Engine.Click("LFS");
		Frames(5);
		Assert.NotEqual(c.viewTransforms[1].position, c.transform.position);
		Frames(30);
		// After five frames the camera is still moving, and by 35 frames it has reached view 1's
		// pose.
		Assert.Equal(c.viewTransforms[1].position, c.transform.position);
		Assert.True(c.viewTransforms[1].rotation == c.transform.rotation);
		Engine.Click("Capture");
		Frames(1);
		Assert.Equal("p0p1p2p3p4p5p6p7p8p9", On());
		for (int k = 7; k >= 0; k--)
		{
			Frames(1);
			// After one frame with every part shown, each later frame shows a single part, from p7
			// down to p0.
			Assert.Equal("p" + k, On());
		}
		Frames(1);
		Assert.Equal("p0p1p2p3p4p5p6p7p8p9", On());
		Assert.False(c.effect.enabled);
		var m = TextureTests.Jpg("screen_shot_LFS.png");
		Assert.Equal((64, 48), (m.Width, m.Height));
		// After tracing, every part is shown again and the edge effect is off. The file is decoded
		// as a JPEG despite its .png name.
		TextureTests.Px(m, 30, 20, Color.black);
	}

	[Fact]
	public void PhotoGuideCapturesTurnsAndResets()
	{
		PhotoGuideCapture g = Guide();
		Engine.Click("Capture");
		Frames(2);
		var m = TextureTests.Jpg("car.png");
		// The image is the 112×96 background size. Pixel (4, 4) lies in the blue padding before
		// the start of 16, and (40, 40) in the red car.
		Assert.Equal((112, 96), (m.Width, m.Height));
		TextureTests.Px(m, 4, 4, Color.blue);
		TextureTests.Px(m, 40, 40, Color.red);
		g.useLayout = true;
		Engine.Click("Capture");
		Frames(2);
		m = TextureTests.Jpg("car_layout_blank.png");
		Assert.Equal((856, 640), (m.Width, m.Height));
		TextureTests.Px(m, 400, 300, Color.red);
		Engine.Click("Next");
		Frames(1);
		// Next from yaw 0 turns the camera to 180.
		Assert.Equal(180f, g.camCtrl.x);
		g.movingObj.position = new Vector3(3, 0, 0);
		Engine.Click("Reset");
		Frames(35);
		// Reset brings the moved car and the yaw back to zero within 35 frames.
		Assert.Equal((Vector3.zero, 0f), (g.movingObj.position, g.camCtrl.x));
	}

	// Capture-all writes a file a view, named after it, and runs again from the first view.
	[Fact]
	public void CaptureAllWritesEachView()
	{
		PhotoGuideCapture g = Guide();
		g.viewTransforms = Enumerable.Range(0, 10).Select(i => new GameObject("v" + i).transform).ToArray();
		for (int run = 0; run < 2; run++)
		{
			// Clearing the folder first means each run must write all ten files again.
			foreach (string f in Directory.GetFiles(".")) File.Delete(f);
			g.SendMessage("OnCaptureAll");
			// Ten views take ten frames, plus one.
			Frames(11);
			Assert.Equal(10, Directory.GetFiles(".", "car_*.png").Length);
		}
	}

	[Theory]
	[InlineData("Next", 30f, -30f)]
	[InlineData("Previous", 30f, 150f)]
	[InlineData("Next", 100f, 260f)]
	[InlineData("Previous", 80f, 280f)]
	[InlineData("Next", -330f, -30f)]
	public void NextAndPreviousMirrorPastThe15DegreeBand(string button, float x, float to)
	{
		PhotoGuideCapture g = Guide();
		g.camCtrl.x = x;
		Engine.Click(button);
		Frames(1);
		Assert.Equal(to, g.camCtrl.x);
	}

	// With Translation on, only an offset on the mirrored side pans; otherwise the camera turns and hands back.
	[Theory]
	[InlineData("Next", -2f, 2f)]
	[InlineData("Next", 2f, 2f)]
	[InlineData("Previous", 2f, -2f)]
	[InlineData("Previous", -2f, -2f)]
	public void TranslationPansOrTurnsAndHandsBack(string button, float from, float to)
	{
		PhotoGuideCapture g = Guide(true);
		g.focusObj.position = new Vector3(from, 0, 0);
		Engine.Click(button);
		Frames(1);
		// Right after the click, the camera controller is on and the move controller off only when
		// the test expects a turn, that is when from equals to.
		Assert.Equal(from == to, g.camCtrl.enabled && !g.moveCtrl.enabled);
		Frames(35);
		// Next at x -2 pans the focus to 2 and keeps yaw 0, while Next at 2 keeps the position and
		// turns to 180.
		Assert.Equal((new Vector3(to, 0, 0), from == to ? 180f : 0f), (g.focusObj.position, g.camCtrl.x));
		Assert.True(!g.camCtrl.enabled && g.moveCtrl.enabled);
	}
}
