// The start: builds the main scene, runs the intro orbit until it hands over, then drags one finger.
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		MainScene.Build();
		int frames = 0;
		// Frames run until the intro disables itself. The 2000-frame cap ends the loop even if it
		// never does.
		while (TestRotateCamera.share.enabled && frames < 2000) {
			Engine.Frame();
			frames++;
		}
		Debug.Log("Intro over after " + frames + " frames; CameraControl enabled: " + CameraControl.share.enabled);
		Transform focus = CameraControl.share._focusPoint;
		Debug.Log("Focus rotation before the drag: " + focus.eulerAngles);
		// A 200-pixel drag to the right: Began at x 400, ten Moved steps of 20 pixels, then Ended
		// at x 600 (400 + 10 × 20), followed by 30 more frames.
		Engine.SetTouches(new Touch(TouchPhase.Began, new Vector2(400, 300), Vector2.zero));
		Engine.Frame();
		for (int i = 1; i <= 10; i++) {
			Engine.SetTouches(new Touch(TouchPhase.Moved, new Vector2(400 + 20 * i, 300), new Vector2(20, 0)));
			Engine.Frame();
		}
		Engine.SetTouches(new Touch(TouchPhase.Ended, new Vector2(600, 300), Vector2.zero));
		for (int i = 0; i < 30; i++)
			Engine.Frame();
		Debug.Log("Focus rotation after the drag: " + focus.eulerAngles);
	}
}
