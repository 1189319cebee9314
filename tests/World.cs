using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh temporary working folder (results are written there), and an empty
/// world again afterwards.
/// </summary>
public abstract class World : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "carviewer-" + Guid.NewGuid().ToString("N"));
	readonly string oldDir = Directory.GetCurrentDirectory();

	protected World()
	{
		Engine.Reset();
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(oldDir);
		Directory.Delete(dir, true);
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	// The main scene from example/, run until the intro orbit hands over.
	protected static void MainSceneAfterIntro()
	{
		MainScene.Build();
		for (int i = 0; i < 2000 && TestRotateCamera.share.enabled; i++) Engine.Frame();
	}
}
