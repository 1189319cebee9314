/*
 * Tests touch-driven camera and scene components. A drag turns or pans the camera focus and a
 * two-finger pinch zooms it. RotateTo turns the focus and then messages a manager. Other tests
 * cover UIViewport's rect from two corner points, the model-choice buttons, per-vertex normal
 * rays, two-finger object moves, the RectModel registry and small UI components. The helpers build
 * touches whose delta is horizontal only, capture console output, and set up a rig of focus and
 * camera.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : World
{
	static Touch T(TouchPhase ph, float x, float dx = 0, float y = 0) { return new Touch(ph, new Vector2(x, y), new Vector2(dx, 0)); }

	/// <summary>
	/// Console.Out is put back in finally, so output written after a failing action is not
	/// captured.
	/// </summary>
	static string Out(Action a)
	{
		var w = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	// EventTouch, then rig (MainCamera) > focus (yaw) > camera 10 back with NewCameraControl, zoom 5..15.
	static NewCameraControl Rig(float yaw = 0)
	{
		new GameObject("touch").AddComponent<EventTouch>();
		var focus = new GameObject("focus").transform;
		focus.parent = new GameObject("rig") { tag = "MainCamera" }.transform;
		focus.eulerAngles = new Vector3(0, yaw, 0);
		var cam = new GameObject("cam");
		// The camera stays inactive until _focusPoint and the zoom limits are set, so
		// NewCameraControl sees them when it activates.
		cam.SetActive(false);
		cam.transform.SetParent(focus, false);
		cam.transform.localPosition = new Vector3(0, 0, -10);
		var c = cam.AddComponent<NewCameraControl>();
		c._focusPoint = focus;
		c.minZoom = 5;
		c.maxZoom = 15;
		cam.SetActive(true);
		return c;
	}

	/// <summary>
	/// Distance from the focus point to the camera; Rig starts it at 10.
	/// </summary>
	static float Dist(NewCameraControl c) { return Vector3.Distance(c._focusPoint.position, c.transform.position); }

	/// <summary>
	/// Two moving touches, with the second moved horizontally by d, so a positive d spreads the
	/// fingers.
	/// </summary>
	static void Pinch(float d) { Engine.SetTouches(T(TouchPhase.Moved, 0), T(TouchPhase.Moved, 4000, d)); Frames(1); }

	[Fact]
	public void DragTurnsPinchZoomsGizmoScales()
	{
		NewCameraControl c = Rig();
		var key = new GameObject("key");
		key.AddComponent<MeshRenderer>();
		key.AddComponent<ScaleTool>();
		Engine.SetTouches(T(TouchPhase.Moved, 0, 60));
		Frames(1);
		// A 60-pixel horizontal drag is expected to turn the focus yaw to 7 degrees.
		Assert.Equal(7, c._focusPoint.eulerAngles.y, 3);
		Pinch(300);
		Assert.Equal(9, Dist(c), 3);
		// The gizmo scale follows the camera distance at 0.2 per unit, and its z sits 1.3 in front
		// of the camera distance of 9.
		Assert.Equal(0.2f * 9, key.transform.localScale.x, 3);
		Assert.Equal(9 - 1.3f, key.transform.localPosition.z, 3);
	}

	// RotateTo turns the focus point to the yaw, keeping its pitch, then sends the message.
	[Fact]
	public void RotateToTurnsThenReports()
	{
		NewCameraControl c = Rig(30);
		EventTouch.share().enabled = false;
		c.RotateTo(90, new GameObject("manager").AddComponent<SceneManager>().gameObject, "EventTouchEnable");
		// RotateTo ends by sending EventTouchEnable to the manager, so re-enabled touch input
		// marks the end of the turn, capped at 600 frames.
		for (int i = 0; i < 600 && !EventTouch.share().enabled; i++) Engine.Frame();
		Assert.True(EventTouch.share().enabled);
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), c._focusPoint.rotation) < 0.5f);
	}

	[Theory]
	[InlineData(0, -60, 0)]     // at the pan edge: yaw 0..180
	[InlineData(0, 6000, 180)]
	[InlineData(2, 60, 180)]    // elsewhere: 180..360
	[InlineData(2, 6000, 0)]    // 360 wraps to 0 with no swipe
	public void DragYawClamp(float range, float dx, float x)
	{
		NewCameraControl c = Rig();
		c.m_TranslateRange = range;
		Engine.SetTouches(T(TouchPhase.Moved, 0, dx));
		Frames(1);
		// c.x is the drag yaw, clamped per the inline data: 0..180 at the pan edge and 180..360
		// elsewhere.
		Assert.Equal(x, c.x, 3);
	}

	[Theory]
	[InlineData(0, -300, 0.5f)]
	[InlineData(0, -3000, 1)]   // clamped to the range
	[InlineData(180, -300, -0.5f)] // facing back: sign flipped
	public void DragPansWithinRange(float yaw, float dx, float px)
	{
		NewCameraControl c = Rig(yaw);
		c.m_TranslateRange = 1;
		Frames(1);
		Engine.SetTouches(T(TouchPhase.Moved, 0, dx));
		Frames(1);
		// Yaw 0: a -300 drag pans the focus to x 0.5; -3000 stops at the range of 1; at yaw 180
		// the sign flips.
		Assert.Equal(px, c._focusPoint.position.x, 3);
	}

	[Theory]
	[InlineData(3000, 5)]
	[InlineData(-3000, 15)]
	public void PinchClampsZoom(float d, float dist)
	{
		NewCameraControl c = Rig();
		Pinch(d);
		// Pinching far either way stops at the zoom limits: 5 when spreading and 15 when closing.
		Assert.Equal(dist, Dist(c), 3);
	}

	[Fact]
	public void ViewportFromCorners()
	{
		Screen.SetResolution(64, 64, false);
		var main = new GameObject("main") { tag = "MainCamera" }.AddComponent<Camera>();
		main.orthographic = true;
		var tl = new GameObject("tl").transform;
		var br = new GameObject("br").transform;
		tl.position = new Vector3(-2.5f, 2.5f, 1);
		br.position = new Vector3(0, -3.75f, 1);
		var g = new GameObject("ui");
		g.SetActive(false);
		var v = g.AddComponent<UIViewport>();
		v.topLeft = tl;
		v.bottomRight = br;
		v.fullSize = 4;
		g.SetActive(true);
		Frames(1);
		Rect r = g.camera.rect;
		// On a square screen with the main camera's default orthographic size of 5, the view spans
		// -5..5, so x = (-2.5 + 5) / 10 = 0.25, y = (-3.75 + 5) / 10 = 0.125, width 2.5 / 10 and
		// height 6.25 / 10.
		Assert.Equal(new[] { 0.25f, 0.125f, 0.25f, 0.625f, 2.5f }, new[] { r.x, r.y, r.width, r.height, g.camera.orthographicSize }.Select(f => (float)Math.Round(f, 4)));
	}

	[Theory]
	[InlineData("LOW", 0)]
	[InlineData("MEDIUM", 1)]
	[InlineData("HIGH", 2)]
	[InlineData("REAL", 3)]
	public void ModelButtonPlacesChosenModel(string button, int chosen)
	{
		var g = new GameObject("s");
		g.SetActive(false);
		var t = g.AddComponent<TestModelCarPoly>();
		var m = new Transform[4];
		for (int i = 0; i < 4; i++) (m[i] = new GameObject("m" + i).transform).position = Vector3.one;
		t._lowpoly = m[0]; t._mediumpoly = m[1]; t._highpoly = m[2]; t._highShader = m[3];
		g.SetActive(true);
		Engine.Click(button);
		Frames(1);
		// The chosen model is moved to the origin and each other model to y 100.
		for (int i = 0; i < 4; i++) Assert.Equal(i == chosen ? Vector3.zero : new Vector3(0, 100, 0), m[i].position);
		Assert.Equal(new[] { button }, Engine.Labels);
	}

	[Fact]
	public void NormalsButtonDrawsARayPerVertex()
	{
		var g = new GameObject("n");
		g.transform.position = new Vector3(1, 0, 0);
		Mesh mesh = g.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.up, Vector3.zero, Vector3.right } };
		mesh.normals = new[] { Vector3.up, Vector3.up, Vector3.up };
		new GameObject("t").AddComponent<TestNormal>().obj_Cube1 = new[] { g, g };
		// The label is matched exactly, trailing tab and newline included.
		Engine.Click("Test \t\n");
		string[] lines = Out(() => Frames(1)).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// The object is listed twice with three vertices, giving six rays. The first starts at
		// vertex (0, 1, 0) plus the object's position (1, 0, 0) and runs along the up normal
		// scaled to length 5.
		Assert.Equal(6, lines.Count(l => l.StartsWith("DrawRay")));
		Assert.StartsWith("DrawRay " + new Vector3(1, 1, 0) + " " + new Vector3(0, 5, 0), lines[0]);
	}

	[Fact]
	public void TwoFingerDragMovesObjectWithFirstTouch()
	{
		Screen.SetResolution(64, 48, false);
		var obj = new GameObject("obj").transform;
		obj.position = new Vector3(0, 0, 10);
		var g = new GameObject("cam");
		g.SetActive(false);
		Camera cam = g.AddComponent<Camera>();
		g.AddComponent<TestMoveControl>().obj = obj;
		g.SetActive(true);
		Engine.SetTouches(T(TouchPhase.Began, 16, 0, 12), T(TouchPhase.Began, 60));
		Frames(1);
		Engine.SetTouches(T(TouchPhase.Moved, 48, 0, 36), T(TouchPhase.Moved, 2));
		Frames(1);
		// The object moves by the world gap between the first touch's start and end, taken at its
		// depth of 10 from the camera, and the second touch does not count.
		Vector3 want = new Vector3(0, 0, 10) + cam.ScreenToWorldPoint(new Vector3(48, 36, 10)) - cam.ScreenToWorldPoint(new Vector3(16, 12, 10));
		Assert.True((want - obj.position).magnitude < 1e-4f);
	}

	[Fact]
	public void RectsRegisterOnceAndLogClicks()
	{
		RectModel a = new RectModel(7, new Rect(0, 0, 10, 10)), b = new RectModel(8, new Rect(10, 0, 10, 10)), dup = new RectModel(7, new Rect());
		// dup reuses id 7, so it is not registered and a keeps that slot.
		a.Add(); b.Add(); dup.Add();
		var table = TouchValidate.getInstance().getListRect();
		try
		{
			Assert.Same(a, table[7]);
			Assert.False(dup.isRegister);
			new GameObject("r").AddComponent<TestRectModel>();
			// Only ids 7 and 8 are registered, so clicking 9 logs nothing.
			Engine.Click("7"); Engine.Click("8"); Engine.Click("9");
			Assert.Equal(2, Out(() => Frames(1)).Split("rect : ").Length - 1);
		}
		finally { a.Remove(); b.Remove(); }
		Assert.False(a.isRegister || table.ContainsKey(7) || table.ContainsKey(8));
	}

	[Fact]
	public void ImportShowsLoadingLabel()
	{
		var label = new GameObject("label");
		label.AddComponent<GUIText>().enabled = false;
		new GameObject("imp").AddComponent<ImportObj>().loadingText = label;
		Frames(1);
		// The label starts disabled, so one frame of ImportObj must turn it on and set its text.
		Assert.True(label.guiText.enabled);
		Assert.Equal("Loading...", label.guiText.text);
	}

	[Fact]
	public void TiledSpriteIsTiled()
	{
		Assert.Equal(UISprite.Type.Tiled, new GameObject("s").AddComponent<UITiledSprite>().type);
	}
}
