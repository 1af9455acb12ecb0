/*
 * Plays strips through TouchManager's timeline and preview coroutines and listens with Ear, which
 * records each frame's audio level as the pitch that made it. StripWithNotes adds notes out of
 * time order, so the heard order shows the playback order. Play sets doTimelinePlay before
 * starting PlayTimeline, because clearing that flag is what stops a looping strip. The tests check
 * stopping and looping, backward play at a negative speed, jumps, the preview strip, RescaleTime
 * with its undo, and the WAV written while recording.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 9 and 10: playback sounds each note once as the playhead passes it; tempo, rescale, preview, WAV.
public class PlayTests
{
	static SceneBuilder StripWithNotes(out Ear ear)
	{
		SceneBuilder scene = TestScene.Start();
		ear = Ear.On(scene);
		Strip strip = scene.audioManager.currentStrip;
		strip.addNote(new Note { pitch = 0, time = 1 });
		strip.addNote(new Note { pitch = 7, time = 3 });
		// Added last, though it sits between the other two notes in time.
		strip.addNote(new Note { pitch = 4, time = 2 });
		return scene;
	}

	static void Play(TouchManager tm)
	{
		tm.doTimelinePlay = true;
		tm.StartCoroutine(tm.PlayTimeline());
	}

	[Fact]
	public void PlayTimeline_EachNoteOnceInTimeOrder_StopsAtTheEndOrLoops()
	{
		SceneBuilder scene = StripWithNotes(out Ear ear);
		TouchManager tm = scene.touchManager;
		scene.audioManager.currentStrip.doLoop = 0;
		UIButton playButton = tm.PlayButton.GetComponent<UIButton>();
		playButton.isActive = true;
		Play(tm);
		// With doLoop 0, playback stops by itself at the strip's end.
		Assert.True(Engine.RunUntil(() => !tm.timelinePlaying, 300));
		Assert.Equal(new[] { 0, 4, 7 }, ear.heard);
		Assert.Equal(tm.baseButtonColor, playButton.renderer.material.color);	//the play button shows it stopped

		scene.audioManager.currentStrip.doLoop = 1;
		ear.heard.Clear();
		Play(tm);	//from the end it starts again at the beginning
		Assert.True(Engine.RunUntil(() => ear.heard.Count == 6, 400));
		// Clearing the flag ends the loop; 40 more frames must add no notes.
		tm.doTimelinePlay = false;
		Engine.Frames(40);
		Assert.Equal(new[] { 0, 4, 7, 0, 4, 7 }, ear.heard);
	}

	[Fact]
	public void NegativeTempoPlaysBackwards_AJumpSoundsNothing()
	{
		SceneBuilder scene = StripWithNotes(out Ear ear);
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		am.currentStrip.doLoop = 0;
		am.currentStrip.beatsPerMinute = -1;
		// The playhead starts at 3.1 units, just past the last note, and speed -1 runs it back
		// through 7, 4 and 0.
		tm.timeLineTarget.localPosition = new Vector3(3.1f * am.xoffsetval, 0, 0);
		Play(tm);
		Assert.True(Engine.RunUntil(() => !tm.timelinePlaying, 300));
		Assert.Equal(new[] { 7, 4, 0 }, ear.heard);

		am.currentStrip.beatsPerMinute = 1;
		ear.heard.Clear();
		tm.rewindTimeline();
		Play(tm);
		// Wait for the first note, at time 1, before jumping.
		Assert.True(Engine.RunUntil(() => ear.heard.Count == 1, 100));
		am.MoveTimelineByIncrement(12);		//over the note at 2
		Assert.True(Engine.RunUntil(() => !tm.timelinePlaying, 300));
		Assert.Equal(new[] { 0, 7 }, ear.heard);
	}

	[Fact]
	public void Preview_PlaysStrip1()
	{
		SceneBuilder scene = StripWithNotes(out Ear ear);
		TouchManager tm = scene.touchManager;
		// currentStrips[1] is the preview strip, played by PlayPreviewTimeline instead of the
		// edited strip.
		Strip preview = scene.audioManager.currentStrips[1];
		preview.addNote(new Note { pitch = 9, time = 0.5f });
		preview.addNote(new Note { pitch = 2, time = 1.5f });
		tm.doTimelinePreviewPlay = true;
		tm.StartCoroutine(tm.PlayPreviewTimeline());
		// Four sounds mean the preview's two notes played twice, so the preview loops.
		Assert.True(Engine.RunUntil(() => ear.heard.Count == 4, 400));
		tm.doTimelinePreviewPlay = false;
		Engine.Frame();
		Assert.False(tm.timelinePreviewPlaying);
		Assert.Equal(new[] { 9, 2, 9, 2 }, ear.heard);
	}

	[Fact]
	public void RescaleTime_KeepsTheSoundingTimes_GrowsTheStrip_IsUndoable()
	{
		SceneBuilder scene = StripWithNotes(out Ear ear);
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		am.currentStrip.addNote(new Note { pitch = 2, time = 20 });
		am.UpdateNoteDisplay();
		am.currentStrip.beatsPerMinute = 0.5f;
		// RescaleTime divides each time by the speed and sets the speed to 1, so the sounding
		// times stay the same: 20 / 0.5 = 40.
		tm.RescaleTime();
		Assert.Equal(new[] { 2f, 6f, 4f, 40f }, am.currentStrip.noteArray.Select(n => n.time));
		Assert.Equal("1.0", tm.PlayBackValue.text);
		// The length follows the last note at 40, and its indicator moves to 40 columns from
		// NoteIndicatorHolder.
		Assert.Equal(40, am.currentStrip.stripLength);
		Assert.Equal(40 * am.xoffsetval + am.NoteIndicatorHolder.position.x, am.currentStrip.noteArray[3].noteIndicator.position.x, 3);
		// One undo restores the times, the speed and the old length of 26.
		am.myUndo();
		Assert.Equal(new[] { 1f, 3f, 2f, 20f }, am.currentStrip.noteArray.Select(n => n.time));
		Assert.Equal((0.5f, 26f), (am.currentStrip.beatsPerMinute, am.currentStrip.stripLength));
	}

	[Fact]
	public void RecordingBehindTheLicence_WritesAWavOfWhatPlayed()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		am.currentStrip.name = "Rec";
		am.currentStrip.addNote(new Note { pitch = 4, time = 1 });
		tm.isRecording = true;
		// SendMessage calls StartRecord by name on the SaveAudio component, passing the strip name
		// that the WAV file is named after.
		tm.saveaud.GetComponent("SaveAudio").SendMessage("StartRecord", am.currentStrip.name);
		Play(tm);
		string wav = Path.Combine(TestScene.SaveFolder, "Rec.wav");
		Assert.True(Engine.RunUntil(() => File.Exists(wav) && !tm.isWaitingForRecord, 600));
		byte[] bytes = File.ReadAllBytes(wav);
		Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
		// The header holds the channel count at byte 22, the sample rate at 24 and the bits per
		// sample at 34.
		Assert.Equal((2, 44100, 16), (System.BitConverter.ToInt16(bytes, 22), System.BitConverter.ToInt32(bytes, 24), (int)System.BitConverter.ToInt16(bytes, 34)));
		// The data size at byte 40, divided by 4 bytes per frame (two 16-bit channels) and by
		// 44100 per second, gives seconds.
		float seconds = System.BitConverter.ToInt32(bytes, 40) / 4f / 44100;
		Assert.InRange(seconds, 5.3f, 5.8f);	//one pass of 1.5 s (from -1 to 1.25 units), then 4 s
		// A sample above 1000 shows the note was recorded as sound, not silence.
		Assert.Contains(Enumerable.Range(0, (bytes.Length - 44) / 2), i => System.BitConverter.ToInt16(bytes, 44 + 2 * i) > 1000);
	}
}
