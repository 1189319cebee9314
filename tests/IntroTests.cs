/*
 * Tests of the intro, in which the camera orbits the car before the user takes over. One test lets
 * the orbit run out and checks that camera control, touch events and the help button come on. The
 * other ends it early by touch or mouse-up and checks that the view then stays put at distance 5.
 */
using UnityEngine;
using Xunit;

public class IntroTests : World
{
	[Fact]
	public void IntroOrbitHandsOverToCameraControl()
	{
		MainScene.Build();
		Vector3 start = Camera.main.transform.position;
		Frames(30);
		Assert.NotEqual(start, Camera.main.transform.position);
		Assert.False(CameraControl.share.enabled);
		// Runs frames until the orbit switches itself off, with 2000 as a cap so an orbit that
		// never stops fails the test instead of looping forever.
		for (int i = 0; i < 2000 && TestRotateCamera.share.enabled; i++) Engine.Frame();
		Assert.False(TestRotateCamera.share.enabled);
		Assert.True(CameraControl.share.enabled);
		Assert.True(EventTouch.share().enabled);
		Assert.False(SceneManager.share._isOpeningHelp);
		Assert.True(SceneManager.share._helpBut.activeSelf);
	}

	// A touch ending or a mouse-up ends the orbit at once, mid-orbit too, and the view is kept at
	// distance 5; a touch that only begins does not.
	[Theory]
	[InlineData(TouchPhase.Ended, false, true)]
	[InlineData(TouchPhase.Began, true, true)]
	[InlineData(TouchPhase.Began, false, false)]
	public void TapEndsIntro(TouchPhase phase, bool mouseUp, bool ends)
	{
		MainScene.Build();
		Frames(90);
		Engine.SetTouches(new Touch(phase, Vector2.zero, Vector2.zero));
		if (mouseUp) Engine.SetMouseButtonUp(0);
		Frames(1);
		Vector3 view = Camera.main.transform.position;
		Assert.Equal(ends, !TestRotateCamera.share.enabled);
		Assert.Equal(ends, CameraControl.share.enabled && EventTouch.share().enabled && SceneManager.share._undoBut.activeSelf);
		Frames(30);
		Assert.Equal(ends, Vector3.Distance(view, Camera.main.transform.position) < 0.01f);
		Assert.Equal(5, Camera.main.transform.position.magnitude, 3);
	}
}
