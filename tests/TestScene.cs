using System;
using System.IO;
using System.Linq;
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

// Test helper on the audio listener's object: note clips made of one level each (pitch p plays
// (p+1)/256 for 64 samples, shorter than a frame), so each frame's mix tells which notes sounded.
public class Ear : MonoBehaviour
{
	public System.Collections.Generic.List<int> heard = new System.Collections.Generic.List<int>();

	public static Ear On(SceneBuilder scene)
	{
		AudioManager am = scene.audioManager;
		foreach (AudioClip[] clips in new[] { am.aclips15, am.aclips20, am.aclips30, am.aclips33 })
			for (int p = 0; p < clips.Length; p++)
			{
				clips[p] = AudioClip.Create("level" + p, 64, 1, 44100, false);
				clips[p].SetData(Enumerable.Repeat((p + 1) / 256f, 64).ToArray(), 0);
			}
		am.aclips = am.pitchNodesArray == am.pitchNodesArray15 ? am.aclips15 : am.pitchNodesArray == am.pitchNodesArray20 ? am.aclips20 : am.aclips;
		return scene.touchManager.myCamera.gameObject.AddComponent<Ear>();
	}

	void OnAudioFilterRead(float[] data, int channels)
	{
		if (data.Length > 0 && data[0] != 0) heard.Add(Mathf.RoundToInt(data[0] * 256) - 1);
	}
}
