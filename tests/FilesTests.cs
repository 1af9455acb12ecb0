/*
 * Save, load, autobackup, preview and save-as tests that run TouchManager's coroutines frame by
 * frame through Engine on a TestScene. The tests press buttons by clicking them through the camera
 * that shows them, and type into the text-entry dialog through Engine.Type. Start empties the save
 * folder of .mbc files so that file counts and row names only reflect the current test. Named sets
 * up the strip and marks it dirty, which is what makes loadData ask about unsaved changes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 11 (save), 12 (load) and the text-entry dialog of 19, on the host's scene.
public class FilesTests
{
	/// <summary>
	/// Only .mbc files are deleted, and only when the folder already exists.
	/// </summary>
	static SceneBuilder Start()
	{
		SceneBuilder scene = TestScene.Start();
		if (Directory.Exists(TestScene.SaveFolder))
			foreach (string f in Directory.GetFiles(TestScene.SaveFolder, "*.mbc")) File.Delete(f);
		return scene;
	}

	/// <summary>
	/// The file that a strip saved under this name is expected to have.
	/// </summary>
	static string SavedFile(string name) => Path.Combine(TestScene.SaveFolder, name + ".mbc");

	/// <summary>
	/// The size is written to both the static TouchManager.currentStripSize and the strip, and then
	/// the layout is rebuilt for it. The length is 26 for size 15 and 46.5 for any other size.
	/// Notes get temptime equal to time, the display is refreshed, and the strip is left dirty.
	/// </summary>
	static Strip Named(SceneBuilder scene, string name, int size, params (int pitch, float time)[] notes)
	{
		Strip strip = scene.audioManager.currentStrip;
		TouchManager.currentStripSize = strip.stripSize = size;
		scene.touchManager.setLayoutStripSize(false, false);
		strip.name = name;
		strip.stripLength = size == 15 ? 26 : 46.5f;
		foreach (var n in notes) strip.addNote(new Note { pitch = n.pitch, time = n.time, temptime = n.time });
		scene.audioManager.UpdateNoteDisplay();
		scene.audioManager.saveFlagDirty = true;
		return strip;
	}

	// loadData started and run until the loader shows (past its 0.2 s guard)
	static void OpenLoader(SceneBuilder scene)
	{
		scene.touchManager.StartCoroutine(scene.touchManager.loadData());
		Assert.True(Engine.RunUntil(() => scene.touchManager.loadingCamera.enabled, 20));
		Engine.Frames(8);
	}

	/// <summary>
	/// Clicks the first loader row with this name; First throws if no row matches.
	/// </summary>
	static void ClickRow(SceneBuilder scene, string name) =>
		SceneBuilder.Click(scene.touchManager.loadingCamera, scene.touchManager.manageLoaderStrips.loaderStrips.First(r => r.name == name));

	/// <summary>
	/// Three frames after the click give the loader time to act on it.
	/// </summary>
	static void ClickLoader(SceneBuilder scene, Transform button)
	{
		SceneBuilder.Click(scene.touchManager.loadingCamera, button);
		Engine.Frames(3);
	}

	[Fact]
	public void SaveThenLoad_NamedSize20Strip_ComesBackWithNotesTempoAndLength()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		// Size 20 gives a length of 46.5. The one extension then brings it to the 52.5 that the
		// load is expected to give back.
		Strip strip = Named(scene, "Round Trip", 20, (3, 1.5f), (34, 12.25f));
		strip.noteArray[1].isIllegal = true;
		strip.beatsPerMinute = 1.5f;
		strip.credits = "Me";
		tm.extendStripLength(1, false);
		int extraNodes = tm.extraNodes20.Count;
		scene.Run(tm.saveData(false), 10);
		Assert.True(File.Exists(SavedFile("Round Trip")));
		Assert.False(am.saveFlagDirty);
		Engine.Frames(2);
		Assert.Equal("Saved 'Round Trip.mbc'", tm.statusText.text);

		// Clearing and switching to size 15 makes the load switch back to the size-20 layout,
		// which is checked through pitchNodesArray20.
		tm.clearData(false);
		TouchManager.currentStripSize = strip.stripSize = 15;
		tm.setLayoutStripSize(false, false);
		OpenLoader(scene);
		Assert.Equal("File Count: 1", tm.fileCount.text);
		// Only one file is saved, yet seven rows are expected.
		Assert.Equal(7, tm.manageLoaderStrips.loaderStrips.Count);
		ClickRow(scene, "Round Trip");
		ClickLoader(scene, tm.loading_loadbutton);
		Assert.True(Engine.RunUntil(() => !tm.loadingCamera.enabled, 10));

		// The load fills the same Strip object. It leaves no undo entries and a clean flag, and
		// the load button is hidden afterwards.
		Assert.Same(strip, am.currentStrip);
		Assert.Equal(("Round Trip", "Me", 20, 52.5f, 1.5f), (strip.name, strip.credits, strip.stripSize, strip.stripLength, strip.beatsPerMinute));
		Assert.Equal(new[] { (3, 1.5f, false), (34, 12.25f, true) }, strip.noteArray.Select(n => (n.pitch, n.time, n.isIllegal)));
		Assert.True(strip.noteArray.All(n => n.noteIndicator));
		Assert.Same(am.pitchNodesArray20, am.pitchNodesArray);
		Assert.Equal(extraNodes, tm.extraNodes20.Count);
		// The tempo field shows 1.5 as "1.5".
		Assert.Equal("1.5", tm.PlayBackValue.text);
		Assert.False(am.saveFlagDirty);
		Assert.Empty(am.undoStack);
		Assert.False(tm.loading_loadbutton.gameObject.activeSelf);
	}

	[Fact]
	public void LoadData_UnsavedChanges_SaveSavesFirst_CancelStopsBeforeTheLoader()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		Named(scene, "Tune", 15, (5, 2f));
		// The strip is dirty, so loadData first raises an alert. button1 saves the strip and then
		// opens the loader with the saved file as its first row.
		tm.StartCoroutine(tm.loadData());
		Engine.Frames(2);
		Assert.True(tm.isAlerting);
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button1.transform);
		Assert.True(Engine.RunUntil(() => tm.loadingCamera.enabled, 10));
		Assert.True(File.Exists(SavedFile("Tune")));
		Assert.False(scene.audioManager.saveFlagDirty || tm.alertCamera.enabled);
		Assert.Equal("Tune", tm.manageLoaderStrips.loaderStrips[0].name);

		Engine.Frames(8);
		// Cancel shuts the loader, brings back the main camera and leaves the strip with its
		// single note.
		ClickLoader(scene, tm.loading_cancelbutton);
		Assert.False(tm.isLoading || tm.loadingCamera.enabled);
		Assert.True(tm.myCamera.enabled);
		Assert.Single(scene.audioManager.currentStrip.noteArray);

		scene.audioManager.saveFlagDirty = true;
		// The file is deleted first, so the later check can show that button0 does not save again.
		// button0 stops before the loader opens and the strip stays dirty.
		File.Delete(SavedFile("Tune"));
		tm.StartCoroutine(tm.loadData());
		Engine.Frames(2);
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button0.transform);
		Engine.Frames(2);
		Assert.False(tm.isAlerting || tm.isLoading || tm.loadingCamera.enabled);
		Assert.False(File.Exists(SavedFile("Tune")));
		Assert.True(scene.audioManager.saveFlagDirty);
	}

	[Fact]
	public void Loader_AutoSave_RestoresPrefsSlot0WithItsSize()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		Named(scene, "Backup", 20, (30, 4f));
		// Slot 0 holds the size-20 "Backup" strip. The strip is then cleared to size 15, and
		// "Other" is saved as a file to fill the loader.
		am.SaveStripToPrefs(0);
		tm.clearData(false);
		TouchManager.currentStripSize = am.currentStrip.stripSize = 15;
		tm.setLayoutStripSize(false, false);
		am.saveFlagDirty = false;
		am.SaveStripToFile("Other", false);

		OpenLoader(scene);
		// The autoload button is expected to bring back slot 0 with size 20, the size-20 layout
		// and a clean flag, and to close the loader.
		ClickLoader(scene, tm.loading_autoloadbutton);
		Assert.False(tm.isLoading);
		Assert.Equal(("Backup", 20, 1), (am.currentStrip.name, am.currentStrip.stripSize, am.currentStrip.noteArray.Count));
		Assert.Equal(30, am.currentStrip.noteArray[0].pitch);
		Assert.Same(am.pitchNodesArray20, am.pitchNodesArray);
		Assert.False(am.saveFlagDirty);
		Engine.Frames(2);
		Assert.Equal("Autobackup Loaded", tm.statusText.text);
	}

	[Fact]
	public void Loader_LoadAndPreviewNeedAPickedFile_PreviewPlaysStrip1()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		Named(scene, "Preview Me", 20, (7, 1f));
		am.SaveStripToFile("Preview Me", false);
		am.currentStrip.name = "Main";
		am.saveFlagDirty = false;
		TouchManager.currentStripSize = am.currentStrip.stripSize = 15;
		tm.setLayoutStripSize(false, false);
		// Set to -1 so that only the preview playing pitch 7 can satisfy the later wait.
		am.lastPitchPlayed = -1;

		OpenLoader(scene);
		// Load and preview are clicked with no row picked, and the asserts expect nothing to
		// happen: the loader stays open, no name is picked and no preview plays.
		ClickLoader(scene, tm.loading_loadbutton);
		ClickLoader(scene, tm.loading_previewbutton);
		Assert.True(tm.isLoading);
		Assert.Equal(string.Empty, TouchManager.pickedFilename);
		Assert.False(tm.timelinePreviewPlaying);

		ClickRow(scene, "Preview Me");
		// The preview loads the file into currentStrips[1] and switches to the size-20 layout. It
		// plays until pitch 7 sounds, within 80 frames, and the main strip keeps the name "Main".
		ClickLoader(scene, tm.loading_previewbutton);
		Assert.True(tm.timelinePreviewPlaying);
		Assert.Equal((20, 7), (am.currentStrips[1].stripSize, am.currentStrips[1].noteArray[0].pitch));
		Assert.Same(am.pitchNodesArray20, am.pitchNodesArray);
		Assert.True(Engine.RunUntil(() => am.lastPitchPlayed == 7, 80));
		Assert.Equal("Main", am.currentStrip.name);

		// Cancel stops the preview, empties strip 1 and goes back to the size-15 layout.
		ClickLoader(scene, tm.loading_cancelbutton);
		Assert.False(tm.timelinePreviewPlaying || tm.isLoading);
		Assert.Empty(am.currentStrips[1].noteArray);
		Assert.Same(am.pitchNodesArray15, am.pitchNodesArray);
	}

	[Fact]
	public void SaveAs_TypedNameGoesOnTheStrip_FileNameLosesIllegalCharacters_EscapeCancels()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		Named(scene, "Old", 15, (2, 1f));
		tm.StartCoroutine(tm.saveData(true));
		Engine.Frame();
		Assert.True(tm.keyboardEntryCamera.enabled);
		Assert.Equal("Old", tm.keyboardEntryManager.entryText.text);
		// Three backspaces erase the prefilled "Old".
		Engine.Type("\b\b\bNew/Song?");
		Engine.Frame();
		Assert.Equal("New/Song?", tm.keyboardEntryManager.entryText.text);
		// Enter confirms the dialog. The strip takes the name exactly as typed, while the file
		// name drops "/" and "?", giving NewSong.
		Engine.Type("\n");
		Engine.Frames(3);
		Assert.False(tm.keyboardEntryCamera.enabled || tm.isKeyboardEntering);
		Assert.Equal("New/Song?", scene.audioManager.currentStrip.name);
		Assert.True(File.Exists(SavedFile("NewSong")));
		Assert.False(scene.audioManager.saveFlagDirty);

		scene.audioManager.saveFlagDirty = true;
		tm.StartCoroutine(tm.saveData(true));
		Engine.Frame();
		Engine.Type("Other");
		// Escape cancels the dialog: no file is written, and both the name and the dirty flag stay
		// as they were.
		Engine.KeyDown(KeyCode.Escape);
		Engine.Frames(3);
		Assert.False(tm.keyboardEntryCamera.enabled);
		Assert.Equal("New/Song?", scene.audioManager.currentStrip.name);
		Assert.False(File.Exists(SavedFile("Other")));
		Assert.True(scene.audioManager.saveFlagDirty);
	}

	[Fact]
	public void Save_UnnamedStripAsksForAName_OkButtonSaves()
	{
		SceneBuilder scene = Start();
		TouchManager tm = scene.touchManager;
		Named(scene, "", 15, (2, 1f));
		// A plain save of a strip with an empty name still opens the entry dialog, and the OK
		// button saves under the typed name.
		tm.StartCoroutine(tm.saveData(false));
		Engine.Frame();
		Assert.True(tm.isKeyboardEntering);
		Engine.Type("Fresh");
		SceneBuilder.Click(tm.keyboardEntryCamera, GameObject.Find("OKButton").transform);
		Engine.Frames(2);
		Assert.Equal("Fresh", scene.audioManager.currentStrip.name);
		Assert.True(File.Exists(SavedFile("Fresh")));
	}

	[Fact]
	public void StripIllegalCharacters_DropsWhatAFileNameCantHold()
	{
		SceneBuilder scene = TestScene.Start();
		// Slash, backslash, colon, star, question mark, quote, angle brackets, bar, tab and
		// newline are dropped. Space, dot and hyphen are kept.
		Assert.Equal("a b.c-d", scene.touchManager.StripIllegalCharacters("a/ b\\:*.c?\"<>|-\td\n"));
	}

	[Fact]
	public void LoadStripFromStringArray_CrLfUnknownKeysBadLinesAndSizes_AreTolerated()
	{
		SceneBuilder scene = TestScene.Start();
		AudioManager am = scene.audioManager;
		am.currentStrip.name = "before";
		am.currentStrip.addNote(new Note { pitch = 1, time = 1 });
		am.saveFlagDirty = true;
		// The name keeps its inner tab and loses the trailing carriage return. Size 17 is expected
		// to fall back to 15, with a length of 26. The unknown key is ignored, and the negative
		// tempo is kept. The lines with a time of x and with only a pitch add no note, so the
		// single note left is pitch 4. The earlier note and credits are gone, and the dirty flag
		// is cleared.
		am.LoadStripFromStringArray(new[] { "MusicBoxComposer\t2.1\r", "name\tWeb\tTab\r", "stripSize\t17", "colour\tred",
			"beatsPerMinute\t-2.5", "note\t3\tx\t0\t1\t0", "note\t4\t2.5\t0\t0\t1", "note\t5", "" });
		Strip strip = am.currentStrip;
		Assert.Equal(("Web\tTab", "", 15, 26f, -2.5f, 1), (strip.name, strip.credits, strip.stripSize, strip.stripLength, strip.beatsPerMinute, strip.doLoop));
		Assert.Equal((4, 2.5f, false, true), (strip.noteArray.Single().pitch, strip.noteArray[0].time, strip.noteArray[0].isActive, strip.noteArray[0].isIllegal));
		Assert.False(am.saveFlagDirty);
	}
}
