using System;
using System.IO;
using System.Threading;
using UnityEngine;

// The start: builds the scene, runs frames until start-up is done and prints what the program
// shows: each status message as it appears, then the strip line.
//   dotnet run --project host [-- --server URL] [LINK]
// The web start (a LINK, server URL + "?" + key): the player opens, loads the shared strip from
// the strip server and plays it; what it shows is printed, then it is closed (the strip of the
// last session comes back) and the strip line is printed.
public static class Program
{
	public static int Main(string[] args)
	{
		string server = string.Empty;
		string link = string.Empty;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
			else link = args[i];
		}
		string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Application.persistentDataPath = Path.Combine(home, ".musicboxcomposer");
		SceneBuilder scene = SceneBuilder.Build();
		TouchManager tm = scene.touchManager;
		scene.audioManager.databaseAccess.serverURL = server;
		string shown = string.Empty;
		Func<bool> started = () => tm.statusCamera.enabled && scene.pianoManager.existingKeys.Count > 0;
		for (int frame = 0; frame < 300 && !(started() && !tm.isStatussing); frame++)
		{
			Engine.Frame();
			if (tm.statusCamera.enabled && tm.statusText.text != shown)
				Console.WriteLine("status: " + (shown = tm.statusText.text));
		}
		if (link.Length > 0) PlayLink(scene, link);
		Strip strip = scene.audioManager.currentStrips[0];
		Console.WriteLine("strip: name '" + strip.name + "', size " + strip.stripSize + ", " + strip.getValidNoteCount() + " notes, " + scene.pianoManager.existingKeys.Count + " piano keys");
		return 0;
	}

	// The player as a web page opens it; frames wait for the strip server in real time (5 s at most).
	static void PlayLink(SceneBuilder scene, string link)
	{
		TouchManager tm = scene.touchManager;
		PlayerCameraScript pc = tm.playerCameraScript;
		bool loaded = false;
		tm.StartCoroutine(tm.showPlayer(true));
		Engine.Frame();
		tm.StartCoroutine(SceneBuilder.Track(pc.InitPlayer(true, link), () => loaded = true));
		for (int frame = 0; frame < 5000 && !loaded; frame++)
		{
			Thread.Sleep(1);
			Engine.Frame();
		}
		// autoplay starts half a second after the pins are set
		Engine.Frames(20);
		Console.WriteLine("player: '" + pc.titleText.text + "' by '" + pc.creditsText.text + "', " + pc.pins.Count + " pins, buttons: Play" + (pc.editButton.gameObject.activeInHierarchy ? " Edit" : "") + (pc.closeButton.gameObject.activeInHierarchy ? " Close" : "") + (tm.timelinePlaying ? ", playing" : ""));
		Engine.RunUntil(() => !tm.timelinePlaying, 3000);
		SceneBuilder.Click(tm.playerCamera, pc.closeButton);
		Engine.Frames(2);
		Console.WriteLine("player closed: " + TouchManager.playerResult);
	}
}
