/*
 * Tests of camera control and paint mode in the main scene: drags, pinches and the scroll wheel on
 * CameraControl, taps and swipes seen by EventTouch, preset and photo colours applied to the
 * hood's shared material, and the brightness slider. Input is fed through Engine's touch and axis
 * setters, one frame per Put, and state is read back from PaintMode.share(), its slider and its
 * colour buttons. Preset sets a tagged colour, updates the slider and centres its thumb.
 */
using UnityEngine;
using Xunit;

public class PaintTests : World
{
	static PaintMode P { get { return PaintMode.share(); } }
	static Color Paint { get { return GameObject.Find("hood_DaS").renderer.sharedMaterial.color; } }
	static UISlider Slider { get { return P._brightnessSlider.GetComponent<UISlider>(); } }

	// Main scene, intro ended by a click.
	static void Ready()
	{
		MainScene.Build();
		Engine.SetMouseButtonUp(0);
		Frames(2);
	}

	static void Put(params Touch[] t)
	{
		Engine.SetTouches(t);
		Engine.Frame();
	}

	static void Tap(Vector2 move)
	{
		Put(new Touch(TouchPhase.Began, new Vector2(300, 300), Vector2.zero));
		Put(new Touch(TouchPhase.Ended, new Vector2(300, 300) + move, Vector2.zero));
	}

	/// <summary>
	/// A colour button counts as marked while its child named Selected is active.
	/// </summary>
	static bool Marked(int i) { return P._colorButtons[i].transform.FindChild("Selected").gameObject.activeSelf; }

	// The thumb moved: the slider tells PaintMode.
	static void Bright(float v)
	{
		Slider.sliderValue = v;
	}

	static void Preset(string tag)
	{
		P.setColorCar(P.getCurrColor(tag), true);
		P.changeBrightnessSlider(true);
		P.setMiddleThumb();
	}

	static void Near(Color a, Color b)
	{
		// The four channels are compared together, as a vector whose length must stay below 0.002.
		Assert.True(((Vector4)a - (Vector4)b).magnitude < 0.002f, a + " != " + b);
	}

	[Fact]
	public void DragTurnsPivotPinchAndWheelZoomRotateToReports()
	{
		Ready();
		CameraControl c = CameraControl.share;
		Transform cam = c.transform, focus = c._focusPoint;
		float x = c.x;
		Put(new Touch(TouchPhase.Began, new Vector2(300, 300), Vector2.zero));
		Put(new Touch(TouchPhase.Moved, new Vector2(500, 300), new Vector2(200, 0)));
		// A 200-pixel horizontal drag adds 200/30·5 ≈ 33.3 to the yaw x.
		Assert.Equal(x + 200 / 30f * 5, c.x, 3);
		Frames(45);
		// After 45 frames, the focus point has caught up with the yaw and pitch to within half a
		// degree.
		Assert.True(Quaternion.Angle(Quaternion.Euler(c.y, c.x, 0), focus.rotation) < 0.5f);
		float z = cam.localPosition.z;
		// Two fingers moving 30 pixels apart each bring the camera 1 closer, raising local z by 1.
		Put(new Touch(TouchPhase.Moved, new Vector2(460, 384), new Vector2(-30, 0)), new Touch(TouchPhase.Moved, new Vector2(560, 384), new Vector2(30, 0)));
		Assert.Equal(z + 1, cam.localPosition.z, 3);
		// The wheel is ignored while isUseMouse is off; once it is on, a wheel of -60 takes back
		// the pinch's 1.
		Engine.SetAxis("Mouse ScrollWheel", -60);
		Frames(1);
		Assert.Equal(z + 1, cam.localPosition.z, 3);
		c.isUseMouse = true;
		Engine.SetAxis("Mouse ScrollWheel", -60);
		Frames(1);
		Assert.Equal(z, cam.localPosition.z, 3);
		EventTouch.share().enabled = false;
		// EventTouchEnable on the scene manager's object is named for the end of the turn, and
		// touch is still off two frames in; it comes back only once the turn reaches yaw 90.
		c.RotateTo(90, SceneManager.share.gameObject, "EventTouchEnable");
		Frames(2);
		Assert.False(EventTouch.share().enabled);
		for (int i = 0; i < 300 && !EventTouch.share().enabled; i++) Engine.Frame();
		Assert.True(EventTouch.share().enabled);
		Assert.Equal(90, focus.eulerAngles.y, 0);
		// Touch that is switched off again stays off, so the message comes only once.
		EventTouch.share().enabled = false;
		Frames(5);
		Assert.False(EventTouch.share().enabled);
	}

	// The yaw and pitch are taken from the focus point, so the camera starts without a turn.
	[Fact]
	public void CameraControlStartsAtTheFocusAngles()
	{
		Transform focus = new GameObject("focus").transform;
		focus.eulerAngles = new Vector3(10, 30, 0);
		GameObject cam = new GameObject("cam");
		// The camera stays inactive while it is parented and given components, so CameraControl
		// starts only after the focus is assigned.
		cam.SetActive(false);
		cam.transform.SetParent(focus, false);
		cam.AddComponent<EventTouch>();
		cam.AddComponent<CameraControl>()._focusPoint = focus;
		cam.SetActive(true);
		Frames(5);
		Assert.True(Quaternion.Angle(Quaternion.Euler(10, 30, 0), focus.rotation) < 0.01f);
	}

	// Fingers apart pull the camera in up to minZoom; together push it out to maxZoom.
	[Theory]
	[InlineData(300)]
	[InlineData(-300)]
	public void PinchClampsZoom(float spread)
	{
		Ready();
		CameraControl c = CameraControl.share;
		// Fingers at 200 and 800 each move 300 outward or inward, far past the limits, so z stops
		// at -minZoom or -maxZoom.
		Put(new Touch(TouchPhase.Moved, new Vector2(200, 384), new Vector2(-spread, 0)), new Touch(TouchPhase.Moved, new Vector2(800, 384), new Vector2(spread, 0)));
		Assert.Equal(spread > 0 ? -c.minZoom : -c.maxZoom, c.transform.localPosition.z, 4);
	}

	[Fact]
	public void TapClosesPainter()
	{
		Ready();
		P.turnOnPainter();
		P.enablePaintSlider(true);
		// A tap with zero movement closes the painter and hides the slider.
		Tap(Vector2.zero);
		Assert.False(P._isPaint);
		Assert.False(P._brightnessSlider.activeSelf);
	}

	// Only zero movement is a tap; a swipe is mainly horizontal and at least 50 pixels.
	[Theory]
	[InlineData(49, 0, 0)]
	[InlineData(0, 1, 0)]
	[InlineData(50, 0, 1)]
	[InlineData(-60, 10, -1)]
	[InlineData(60, 70, 0)]
	public void TouchEndIsTapOrSwipe(float dx, float dy, int swipe)
	{
		Ready();
		int seen = 0;
		EventTouch.share().eventSwipeLeft += e => seen--;
		EventTouch.share().eventSwipeRight += e => seen++;
		P.turnOnPainter();
		// None of these movements is a tap, so the painter stays open.
		Tap(new Vector2(dx, dy));
		Assert.True(P._isPaint);
		Assert.Equal(swipe, seen);
	}

	[Fact]
	public void PresetColourPaintsCar()
	{
		Ready();
		P.init();
		Assert.Equal(Color.white, Paint);
		// After init, the paint is white and the slider sits at 0.
		Assert.Equal(0, Slider.sliderValue);
		Preset("redColor");
		// The red preset with the thumb centred gives 0.55 red, the slider foreground switches to
		// the red gradient, and button 1 is marked while 0 and 8 are not.
		Near(new Color(0.55f, 0, 0), Paint);
		Assert.Equal("gradient-red", P._brightnessSlider.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName);
		Assert.True(Marked(1));
		Assert.False(Marked(0) || Marked(8));
		Assert.Equal(0.5f, Slider.sliderValue, 4);
	}

	[Fact]
	public void SliderSetsBrightness()
	{
		Ready();
		Preset("blueColor");
		Bright(0.2f);
		// A slider value v gives brightness max − v·(max − min): for blue's 0.3..0.8, 0.8 −
		// 0.2·0.5 = 0.7, and the centred thumb gives 0.8 − 0.5·0.5 = 0.55.
		Near(new Color(0, 0, 0.7f), Paint);
	}

	// Slider top is the colour's brightest, bottom its darkest (others: SliderSetsBrightness, 0.3..0.8).
	[Theory]
	[InlineData("blackColor", 0f, 0.3f)]
	[InlineData("whiteColor", 0.7f, 1f)]
	public void BrightnessRangePerColour(string tag, float min, float max)
	{
		Ready();
		Preset(tag);
		Bright(0);
		Assert.Equal(max, HSBColor.FromColor(Paint).b, 4);
		Bright(1);
		Assert.Equal(min, HSBColor.FromColor(Paint).b, 4);
	}

	[Fact]
	public void PhotoColourPaintsAtMidBrightness()
	{
		Ready();
		UndoSystem._history.Clear();
		P.returnCustomColorFRomCamera(new Color(0.2f, 0.4f, 0.8f));
		Assert.True(P._isPaint && P._brightnessSlider.activeSelf);
		// The photo colour keeps its hue and is scaled from brightness 0.8 to the middle 0.55, by
		// 0.6875: 0.1375, 0.275, 0.55. It also marks the custom button 8 and adds one undo entry.
		Near(new Color(0.1375f, 0.275f, 0.55f), Paint);
		Assert.True(Marked(8));
		Assert.Single(UndoSystem._history);
	}

	// All channels at 0.05 or less is black, which has no hue: mid grey.
	[Theory]
	[InlineData(0.05f, 0f, 0.55f)]
	[InlineData(0.06f, 0.02f, 0f)]
	public void NearBlackPhotoIsBlack(float r, float g, float gb)
	{
		Ready();
		P.returnCustomColorFRomCamera(new Color(r, g, 0));
		// (0.05, 0, 0) counts as black and becomes mid grey with blue 0.55, while (0.06, 0.02, 0)
		// keeps its hue and blue stays 0.
		Assert.Equal(gb, Paint.b, 2);
	}

	[Fact]
	public void InitResetsToWhiteGrey()
	{
		Ready();
		Preset("redColor");
		Bright(0);
		P.init();
		// A grey at the brightness the thumb shows, in white's 0.7..1.
		float grey = 1 - 0.3f * Slider.sliderValue;
		Near(new Color(grey, grey, grey), Paint);
		// With the thumb at 0.667, grey = 1 − 0.3·0.667 ≈ 0.8; init also clears the colour index
		// to -1 and unmarks all nine buttons.
		Assert.Equal(0.667f, Slider.sliderValue, 3);
		Assert.Equal(-1, P.indexColor);
		for (int i = 0; i < 9; i++) Assert.False(Marked(i));
	}

	[Fact]
	public void SliderStaysHiddenUnlessPaintFromNative()
	{
		Ready();
		// With paintFromNative off, enabling the slider leaves it hidden.
		P.paintFromNative = false;
		P.enablePaintSlider(true);
		Assert.False(P._brightnessSlider.activeSelf);
	}
}
