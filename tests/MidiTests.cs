/*
 * Checks MIDI export and import against files read and written with NAudio. Read converts each
 * note-on's tick time to seconds using the file's single tempo event, and Write builds a two-track
 * file to import. ClickRow and Rows drive and inspect the file browser's row list by screen
 * position. The import tests follow the path ImportMidiNow takes: the unsaved-changes alert,
 * browser rows placed over several frames, the OK or cancel button, and then the import, which
 * replaces the strip's notes, speed and length.
 */
using System.IO;
using System.Linq;
using NAudio.Midi;
using UnityEngine;
using Xunit;

// Jobs 13 (MIDI export) and 14 (MIDI import through the file browser), on the host's scene.
public class MidiTests
{
	static Note N(int pitch, float time) => new Note { pitch = pitch, time = time };

	// (note number, seconds) of each note-on, and the file's tempo in microseconds a quarter
	static (int, double)[] Read(string path, out int tempo)
	{
		MidiFile midi = new MidiFile(path, false);
		// Single throws unless track 0 holds exactly one tempo event, so every exported file must
		// carry one.
		tempo = midi.Events[0].OfType<TempoEvent>().Single().MicrosecondsPerQuarterNote;
		int t = tempo;
		// Seconds = ticks / ticks per quarter × microseconds per quarter / 1e6; for example, a
		// note 1.5 quarters in at 500000 µs sits at 0.75 s.
		return midi.Events[0].Where(MidiEvent.IsNoteOn).Select(e => (((NoteOnEvent)e).NoteNumber, (double)e.AbsoluteTime / midi.DeltaTicksPerQuarterNote * t / 1e6)).ToArray();
	}

	// a type-1 file: track 0 the tempo (if any), track 1 the notes (number, time in quarters) at 96 ticks a quarter
	static string Write(string folder, string name, int tempo, params (int, float)[] notes)
	{
		MidiEventCollection events = new MidiEventCollection(1, 96);
		events.AddTrack();
		// A tempo of 0 writes no tempo event, which the import turns into speed 2.
		if (tempo > 0) events.AddEvent(new TempoEvent(tempo, 0), 0);
		events.AddTrack();
		foreach ((int number, float time) in notes)
		{
			// Times are in quarters, so 0.5 becomes tick 48; each note lasts 24 ticks on channel 1
			// at velocity 90.
			NoteOnEvent on = new NoteOnEvent((long)(time * 96), 1, number, 90, 24);
			events.AddEvent(on, 1);
			events.AddEvent(on.OffEvent, 1);
		}
		events.PrepareForExport();
		Directory.CreateDirectory(folder);
		MidiFile.Export(Path.Combine(folder, name), events);
		return Path.Combine(folder, name);
	}

	// a press and release on a row of the browser's list (rows sit at screen pixels)
	static void ClickRow(BrowserEntryManager browser, string name)
	{
		// Rows are positioned in screen pixels, so a row's position serves directly as the mouse
		// position; the press and the release take a frame each.
		Engine.SetMousePosition(browser.UIControls.First(r => r && r.name == name).position);
		Engine.MouseDown(0);
		Engine.Frame();
		Engine.MouseUp(0);
		Engine.Frame();
	}

	/// <summary>
	/// Unity's bool conversion skips row objects that have been destroyed.
	/// </summary>
	static string[] Rows(BrowserEntryManager browser) => browser.UIControls.Where(r => r).Select(r => r.name).ToArray();

	[Fact]
	public void SaveMidi_LiveNotesAtTheirPianoNumbers_StartingAtTimeOverSpeed()
	{
		SceneBuilder scene = TestScene.Start();
		AudioManager am = scene.audioManager;
		// Speed 2 halves each time in seconds and gives a tempo of 1e6 / 2 = 500000 µs, so time 3
		// exports at 1.5 s.
		am.currentStrip.beatsPerMinute = 2;
		am.currentStrip.noteArray.AddRange(new[] { N(0, 0), N(1, 1.5f), N(14, 3), N(25, 4), N(3, 2) });
		// The deleted note at pitch 3 must be left out of the file.
		am.currentStrip.noteArray[4].isDeleted = true;
		scene.Run(am.SaveMIDI("Tune"), 10);
		(int, double)[] notes = Read(Path.Combine(TestScene.SaveFolder, "Tune.mid"), out int tempo);
		Assert.Equal(500000, tempo);
		// On size 15, pitch p exports as note 60 + p: 0, 1, 14 and 25 become 60, 61, 74 and 85.
		Assert.Equal(new[] { (60, 0.0), (61, 0.75), (74, 1.5), (85, 2.0) }, notes);

		// the 30-note layouts (as pianoMode30 picks) and 33 are read off the piano; speed 0 is 1
		TouchManager tm = scene.touchManager;
		foreach ((int size, int mode, int[] numbers) in new[] { (30, 0, new[] { 60, 67, 72, 78, 100 }), (30, 1, new[] { 65, 72, 77, 83, 105 }), (33, 0, new[] { 60, 63, 66, 70, 90 }) })
		{
			TouchManager.pianoMode30 = mode;
			TouchManager.currentStripSize = am.currentStrip.stripSize = size;
			tm.setLayoutStripSize(false, false);
			Engine.Frames(2);
			am.currentStrip.noteArray = new[] { 0, 2, 5, 9, 29 }.Select(p => N(p, p)).ToList();
			// Speed 0 exports at 1e6 µs like speed 1, and -4 exports at 250000, so the tempo
			// follows the speed's magnitude.
			am.currentStrip.beatsPerMinute = mode == 0 ? 0 : -4;
			scene.Run(am.SaveMIDI("Tune" + size + mode), 10);
			Assert.Equal(numbers, Read(Path.Combine(TestScene.SaveFolder, "Tune" + size + mode + ".mid"), out tempo).Select(n => n.Item1));
			Assert.Equal(mode == 0 ? 1000000 : 250000, tempo);
		}
		// pianoMode30 is static and would carry into later tests if left set.
		TouchManager.pianoMode30 = 0;
	}

	[Fact]
	public void ImportMidiNow_FolderRowThenFileRowThenOK_FileBecomesTheStrip()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		BrowserEntryManager browser = tm.browserEntryManager;
		string folder = Path.Combine(TestScene.SaveFolder, "midi-in");
		// Notes 64, 60, 61 and 100 at quarters 1, 0, 0.5 and 40, with one second per quarter.
		string file = Write(folder, "tune.mid", 1000000, (64, 1), (60, 0), (61, 0.5f), (100, 40));
		// A non-MIDI file in the folder must not appear in the list.
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not listed");
		am.currentStrip.noteArray.Add(N(3, 3));
		am.UpdateNoteDisplay();

		tm.StartCoroutine(tm.ImportMidiNow());
		// haveDonePos turns true once the browser has placed its rows.
		Assert.True(Engine.RunUntil(() => browser.haveDonePos, 600));
		Assert.True(tm.isFileBrowsingHappening && browser.canvas.gameObject.activeSelf);
		Assert.Equal("..", Rows(browser)[0]);
		ClickRow(browser, "midi-in");
		Assert.True(Engine.RunUntil(() => browser.haveDonePos, 300));
		Assert.Equal(new[] { "..", "tune.mid" }, Rows(browser));
		ClickRow(browser, "tune.mid");
		Assert.Equal(file, browser.uitext.text);
		// button2 is OK, which hands the picked path to the import.
		SceneBuilder.Click(tm.filebrowseEntryCamera, browser.button2.transform);
		Assert.True(Engine.RunUntil(() => !tm.isImportingMidi, 300));

		Strip strip = am.currentStrip;
		// Size-15 pitches come out as the MIDI number minus 60, with 100 landing on the top key
		// 25; times stay in quarters because the tempo is one second per quarter.
		Assert.Equal(new[] { (0, 0f), (1, 0.5f), (4, 1f), (25, 40f) }, strip.noteArray.Select(n => (n.pitch, n.time)));
		// The name is the file name without .mid, speed 1 comes from 1e6 µs, and the length grows
		// past the last note at 40.
		Assert.Equal(("tune", 1f, 42f), (strip.name, strip.beatsPerMinute, strip.stripLength));
		Assert.True(am.saveFlagDirty);
		Assert.False(tm.isFileBrowsingHappening || browser.canvas.gameObject.activeSelf);
		Assert.Equal("Loaded " + file, tm.statusText.text);
	}

	[Fact]
	public void ImportMidiFile_NearestPitchOfTheSize_LowerOnATie_NoTempoIsSpeed2()
	{
		SceneBuilder scene = TestScene.Start();
		AudioManager am = scene.audioManager;
		TouchManager.currentStripSize = am.currentStrip.stripSize = 33;
		scene.touchManager.setLayoutStripSize(false, false);
		Engine.Frames(2);
		am.currentStrip.noteArray.Add(N(3, 3));
		am.UpdateNoteDisplay();
		// With no tempo event, the import sets speed 2.
		string file = Write(TestScene.TempFolder(), "plain.mid", 0, (61, 0), (63, 1), (59, 2), (62, 50));
		scene.Run(am.importMidiFile(file, 0), 10);
		// On size 33, indices 0, 1 and 2 stand for 60, 62 and 63; 61 is as near to 60 as to 62 and
		// takes the lower, and 59 snaps up to 60.
		Assert.Equal(new[] { (0, 0f), (2, 1f), (0, 2f), (1, 50f) }, am.currentStrip.noteArray.Select(n => (n.pitch, n.time)));
		Assert.Equal((2f, 52.5f), (am.currentStrip.beatsPerMinute, am.currentStrip.stripLength));
		Assert.Equal(52.5f * am.xoffsetval, am.stripMax, 3);
	}

	[Fact]
	public void ImportMidiNow_AlertFirst_RowsWaitToBePlaced_MissingPathKeepsBrowserOpen_UpARow_Cancel()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		BrowserEntryManager browser = tm.browserEntryManager;
		scene.audioManager.saveFlagDirty = true;
		tm.StartCoroutine(tm.ImportMidiNow());
		Engine.Frames(2);
		// A dirty save flag makes the import ask first; button0 abandons the import without
		// opening the browser.
		Assert.Equal("Unsaved changes detected", scene.alertManager.titleText.text);
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button0.transform);
		Engine.Frames(2);
		Assert.False(tm.isImportingMidi || tm.isFileBrowsingHappening);

		tm.StartCoroutine(tm.ImportMidiNow());
		Engine.Frames(2);
		// button2 continues into the browser.
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button2.transform);
		Assert.True(Engine.RunUntil(() => browser.UIControls.Count > 0, 10));
		// This click lands before the rows are placed, so the browser stays in the save folder
		// instead of going up.
		ClickRow(browser, "..");	// rows answer only once placed
		Assert.True(Engine.RunUntil(() => browser.haveDonePos, 600));
		Assert.Equal(TestScene.SaveFolder + Path.DirectorySeparatorChar, tm.webBridge.wb.Path);
		browser.uitext.text = Path.Combine(TestScene.SaveFolder, "missing.mid");
		// OK on a path with no file keeps the browser open and picks nothing.
		SceneBuilder.Click(tm.filebrowseEntryCamera, browser.button2.transform);
		Engine.Frames(2);
		Assert.True(tm.isFileBrowsingHappening && browser.canvas.gameObject.activeSelf);
		Assert.Equal(string.Empty, TouchManager.pickedFilename);

		// Now that the rows are placed, ".." goes up to Documents, which lists the save folder.
		ClickRow(browser, "..");
		Assert.True(Engine.RunUntil(() => browser.haveDonePos, 600));
		Assert.Equal(Path.Combine(TestScene.Home, "Documents"), tm.webBridge.wb.Path);
		Assert.Contains("MusicBoxComposer", Rows(browser));
		// button0 cancels, so the browser closes and the strip stays empty.
		SceneBuilder.Click(tm.filebrowseEntryCamera, browser.button0.transform);
		Assert.True(Engine.RunUntil(() => !tm.isImportingMidi, 60));
		Assert.False(tm.isFileBrowsingHappening || browser.canvas.gameObject.activeSelf);
		Assert.Empty(scene.audioManager.currentStrip.noteArray);
	}
}
