/*
 * Runs sharing, link opening, the web player and help against a StripServer on a loopback port,
 * with the scene's database access pointed at it. The server starts once for the class. Wait
 * advances frames with a real 1 ms sleep each so the server thread can answer. LoadStrip fills the
 * current strip from tab-separated lines. Share uploads it and builds the link from the server URL
 * and the key the upload stores in lastUniqueKey. Tests then open that link through DoURLNow,
 * LoadStripFromURL or the player's InitPlayer.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 16-18 (share, open a shared strip, player) and the help screen of job 19, on the host's
// scene with the strip-server stand-in on a free loopback port.
public class WebTests
{
	/// <summary>
	/// The server's files are kept here, so a test can place header and strip files directly.
	/// </summary>
	static readonly string ServerFolder = TestScene.TempFolder();
	static readonly StripServer Server = StartServer();

	static StripServer StartServer()
	{
		// Binding to port 0 lets the system pick a free port, which is read and then released for
		// the server.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		StripServer server = new StripServer(port, ServerFolder);
		server.Start();
		return server;
	}

	static SceneBuilder Start()
	{
		SceneBuilder scene = TestScene.Start();
		scene.audioManager.databaseAccess.serverURL = Server.url;
		return scene;
	}

	// frames in real time while the strip server answers
	static void Wait(Func<bool> done)
	{
		// Stops as soon as done is true; otherwise the final assert fails the test after 5000
		// frames.
		for (int i = 0; i < 5000 && !done(); i++)
		{
			Thread.Sleep(1);
			Engine.Frame();
		}
		Assert.True(done());
	}

	static void LoadStrip(AudioManager am, string name, int allowEditing)
	{
		// Lines are a key, a tab and a value; the publish flags choose what a viewer gets, and the
		// two note lines put pitches 3 and 7 at times 1 and 2.5.
		am.LoadStripFromStringArray(new[] { "name\t" + name, "credits\tAnn", "info\tA waltz", "doLoop\t1", "doLoopPublish\t0", "allowEditingPublish\t" + allowEditing, "autoPlayPublish\t0", "note\t3\t1\t0\t1\t0", "note\t7\t2.5\t0\t1\t0" });
	}

	// shares the current strip through the program's upload; returns its link
	static string Share(SceneBuilder scene, int allowEditing)
	{
		bool done = false;
		// Track runs the upload and calls back when it finishes, so the test can wait on the flag.
		scene.touchManager.StartCoroutine(SceneBuilder.Track(scene.audioManager.uploadStrip(allowEditing, 0, 1, 0, "", "", "", "", scene.audioManager.currentStrip.name), () => done = true));
		Wait(() => done);
		return Server.url + "?" + scene.audioManager.lastUniqueKey;
	}

	[Fact]
	public void ShareThenOpenItsLink_StripComesBackWithNotesNameLoopAndEditing()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		LoadStrip(am, "Shared tune", 1);
		// showSharing uploads the strip and fills in the link once the server answers.
		tm.StartCoroutine(tm.showSharing());
		SocialManager sm = tm.sharingCamera.GetComponent<SocialManager>();
		Wait(() => sm.link.Length > 0);
		Assert.Equal(Server.url + "?" + am.lastUniqueKey, sm.linkText.text);
		Assert.Equal("Shared tune", sm.titleText.text);
		// The done button returns Done and closes sharing.
		SceneBuilder.Click(tm.sharingCamera, sm.doneButton.transform);
		Engine.Frame();
		Assert.Equal("Done", TouchManager.socialResult);
		Assert.False(tm.sharingCamera.enabled || tm.isSharing);
		// The temporary upload file is removed after the upload.
		Assert.False(System.IO.File.Exists(TestScene.SaveFolder + "/UploadTempFile.bytes"));

		// The strip is emptied so the notes must come from the link.
		tm.clearData(false);
		Assert.Equal(0, am.currentStrip.getValidNoteCount());
		tm.StartCoroutine(tm.DoURLNow());
		Engine.Frame();
		Assert.True(tm.isKeyboardEntering);
		// The newline submits the typed link.
		Engine.Type(sm.link + "\n");
		Wait(() => !tm.isURLEntering);
		Assert.False(tm.isKeyboardEntering);
		Assert.Equal(am.lastUniqueKey, tm.lastUniqueKeyLoaded);
		Assert.Equal(("Shared tune", "Ann", 2), (am.currentStrip.name, am.currentStrip.credits, am.currentStrip.getValidNoteCount()));
		Assert.Equal(new[] { 1f, 2.5f }, am.currentStrip.noteArray.ConvertAll(n => n.time));
		// doLoop comes from doLoopPublish, which was 0, not from doLoop.
		Assert.Equal(0, am.currentStrip.doLoop);
		// allowEditingPublish 1 lets the web strip be edited.
		Assert.True(am.allowWebEditing && AudioManager.WasLoadedFromWeb && !AudioManager.waitingForStripLoad);
	}

	[Fact]
	public void OpenLink_UnknownKeyIsInvalid_EightFieldHeaderLoads_NoQuestionMarkOrCancelChangesNothing()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		LoadStrip(am, "Mine", 0);
		// A URL with no "?" carries no key, so nothing loads and the strip stays as it was.
		scene.Run(am.LoadStripFromURL(Server.url.TrimEnd('/')), 10);
		tm.StartCoroutine(tm.DoURLNow());
		Engine.Type("http://x/?abc");
		// Escape cancels the entry before anything is loaded.
		Engine.KeyDown(KeyCode.Escape);
		Engine.Frames(3);
		Assert.False(tm.isURLEntering || tm.isKeyboardEntering);
		Assert.Equal(("Mine", 2, ""), (am.currentStrip.name, am.currentStrip.getValidNoteCount(), tm.lastUniqueKeyLoaded));

		bool done = false;
		tm.StartCoroutine(SceneBuilder.Track(am.LoadStripFromURL(Server.url + "?0000000000"), () => done = true));
		Wait(() => done);
		// A key the server lacks leaves an empty strip named as invalid.
		Assert.Equal(("Invalid music strip key", "", 0), (am.currentStrip.name, am.currentStrip.credits, am.currentStrip.getValidNoteCount()));

		// a header of eight fields, without the loop field: the strip loads and loops
		System.IO.File.WriteAllText(System.IO.Path.Combine(ServerFolder, "00000000e8.header"), "Old\t1.1\tAnn\tt\te\t1\t0\t0");
		// The strip file carries one note at pitch 3, time 1.
		System.IO.File.WriteAllText(System.IO.Path.Combine(ServerFolder, "00000000e8.strip"), "name\tOld\nnote\t3\t1\t0\t1\t0");
		done = false;
		tm.StartCoroutine(SceneBuilder.Track(am.LoadStripFromURL(Server.url + "?00000000e8"), () => done = true));
		Wait(() => done);
		// With no loop field in the header, the strip loops.
		Assert.Equal(("Old", 1, 1), (am.currentStrip.name, am.currentStrip.getValidNoteCount(), am.currentStrip.doLoop));
		Assert.False(AudioManager.waitingForStripLoad);
	}

	[Fact]
	public void Share_ServerDown_UploadFailsAndCancelCloses()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		// Nothing listens on port 1, so the upload fails.
		scene.audioManager.databaseAccess.serverURL = "http://127.0.0.1:1/";
		LoadStrip(scene.audioManager, "Mine", 0);
		tm.StartCoroutine(tm.showSharing());
		SocialManager sm = tm.sharingCamera.GetComponent<SocialManager>();
		Engine.Frame();
		// The done button stays hidden during the upload and appears once it fails.
		Assert.False(sm.doneButton.activeSelf);
		Wait(() => sm.doneButton.activeSelf);
		// A failed upload leaves the link and the key empty.
		Assert.Equal(("Upload failed", "", ""), (sm.linkText.text, sm.link, scene.audioManager.lastUniqueKey));
		// Cancel returns Cancel and ends sharing.
		SceneBuilder.Click(tm.sharingCamera, GameObject.Find("ShareCancelButton").transform);
		Engine.Frame();
		Assert.Equal("Cancel", TouchManager.socialResult);
		Assert.False(tm.isSharing);
	}

	[Fact]
	public void WebPlayer_NoEditing_PlaysAndCloseBringsThePrefsStripBack()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		PlayerCameraScript pc = tm.playerCameraScript;
		LoadStrip(am, "Shared tune", 0);
		string link = Share(scene, 0);
		// The strip is replaced after sharing, so closing the player shows which strip comes back.
		am.LoadStripFromStringArray(new[] { "name\tMine", "note\t1\t0.5\t0\t1\t0" });
		tm.StartCoroutine(tm.showPlayer(true));
		Engine.Frame();
		bool loaded = false;
		// InitPlayer loads the link into the player and places a pin for each note.
		tm.StartCoroutine(SceneBuilder.Track(pc.InitPlayer(true, link), () => loaded = true));
		Wait(() => loaded);
		Assert.Equal(("Shared tune", 2), (pc.titleText.text, pc.pins.Count));
		// allowEditing 0 hides the edit button.
		Assert.False(pc.editButton.gameObject.activeInHierarchy);
		Assert.True(pc.closeButton.gameObject.activeInHierarchy);
		// The player's play button starts the timeline.
		SceneBuilder.Click(tm.playerCamera, GameObject.Find("PlayerPlayButton").transform);
		Engine.Frame();
		Assert.True(tm.timelinePlaying && tm.isPlaying);

		// Close stops playback, closes the player, brings back the strip that was current before
		// and clears the pins.
		SceneBuilder.Click(tm.playerCamera, pc.closeButton);
		Engine.Frames(2);
		Assert.Equal("DoClose", TouchManager.playerResult);
		Assert.False(tm.isPlaying || tm.playerCamera.enabled || tm.doTimelinePlay);
		Assert.Equal(("Mine", 1), (am.currentStrip.name, am.currentStrip.getValidNoteCount()));
		Assert.Empty(pc.pins);
	}

	[Fact]
	public void WebPlayer_EditingAllowed_EditKeepsTheSharedStrip()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		PlayerCameraScript pc = tm.playerCameraScript;
		LoadStrip(am, "Shared tune", 1);
		string link = Share(scene, 1);
		// The strip before opening has no notes, so two notes afterwards show the shared strip was
		// kept.
		am.LoadStripFromStringArray(new[] { "name\tMine" });
		tm.StartCoroutine(tm.showPlayer(true));
		Engine.Frame();
		bool loaded = false;
		tm.StartCoroutine(SceneBuilder.Track(pc.InitPlayer(true, link), () => loaded = true));
		Wait(() => loaded);
		Assert.True(pc.editButton.gameObject.activeInHierarchy);
		// Edit returns DoEdit and leaves the shared strip current for editing.
		SceneBuilder.Click(tm.playerCamera, pc.editButton);
		Engine.Frames(2);
		Assert.Equal("DoEdit", TouchManager.playerResult);
		Assert.Equal(("Shared tune", 2), (am.currentStrip.name, am.currentStrip.getValidNoteCount()));
	}

	[Fact]
	public void Help_ClosedByItsButton()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		// The help screen shows the same version text as the status line at start.
		tm.StartCoroutine(tm.showHelp());
		Engine.Frame();
		Assert.True(tm.helpCamera.enabled && tm.isHelping);
		Assert.Equal("Version " + TouchManager.version, tm.helpCamera.GetComponent<HelpManager>().versionText.text);
		// The close button returns Close and turns the help camera off.
		SceneBuilder.Click(tm.helpCamera, GameObject.Find("HelpCloseButton").transform);
		Engine.Frame();
		Assert.Equal("Close", TouchManager.helpResult);
		Assert.False(tm.helpCamera.enabled || tm.isHelping);
	}
}
