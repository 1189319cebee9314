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
		for (int i = 0; i < 2000 && TestRotateCamera.share.enabled; i++) Engine.Frame();
		Assert.False(TestRotateCamera.share.enabled);
		Assert.True(CameraControl.share.enabled);
		Assert.True(EventTouch.share().enabled);
		Assert.False(SceneManager.share._isOpeningHelp);
		Assert.True(SceneManager.share._helpBut.activeSelf);
	}
}
