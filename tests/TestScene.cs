using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: the host's scene, started, with HOME and the persistent data path in temp folders.
public static class TestScene
{
	public static string Home;

	static TestScene()
	{
		Home = TempFolder();
		Directory.CreateDirectory(Path.Combine(Home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", Home);
	}

	public static string TempFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "mbc-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string SaveFolder => Path.Combine(Home, "Documents", "MusicBoxComposer");

	// the scene after Awake and Start have run
	public static SceneBuilder Start()
	{
		Application.persistentDataPath = TempFolder();
		SceneBuilder scene = SceneBuilder.Build();
		Engine.Frames(2);
		return scene;
	}
}
