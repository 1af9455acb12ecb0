using System;
using System.IO;
using UnityEngine;

// The start: builds the scene, runs frames until start-up is done and prints what the program
// shows: each status message as it appears, then the strip line.
//   dotnet run --project host [-- --server URL] [LINK]
public static class Program
{
	public static int Main(string[] args)
	{
		string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		Application.persistentDataPath = Path.Combine(home, ".musicboxcomposer");
		SceneBuilder scene = SceneBuilder.Build();
		TouchManager tm = scene.touchManager;
		string shown = string.Empty;
		Func<bool> started = () => tm.statusCamera.enabled && scene.pianoManager.existingKeys.Count > 0;
		for (int frame = 0; frame < 300 && !(started() && !tm.isStatussing); frame++)
		{
			Engine.Frame();
			if (tm.statusCamera.enabled && tm.statusText.text != shown)
				Console.WriteLine("status: " + (shown = tm.statusText.text));
		}
		Strip strip = scene.audioManager.currentStrips[0];
		Console.WriteLine("strip: name '" + strip.name + "', size " + strip.stripSize + ", " + strip.getValidNoteCount() + " notes, " + scene.pianoManager.existingKeys.Count + " piano keys");
		return 0;
	}
}
