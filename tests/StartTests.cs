/*
 * Checks the started scene and the dialogs that TouchManager runs as coroutines. The start test
 * reads the piano keys' PianoKeyData and their first-child labels. The layout test switches strip
 * size through setLayoutStripSize and checks the arrays, spacing, paper and key counts it swaps.
 * The alert, licence and status tests click buttons through SceneBuilder.Click and read
 * TouchManager's static results and status text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 1 (start), 8 (layout by size), 19 (alert, status), 20 (licence), on the host's scene.
public class StartTests
{
	static PianoKeyData Key(Transform t) => t.GetComponent<PianoKeyData>();

	static string Label(Transform key)
	{
		// Returns the first child's text, or null when the key has no children.
		foreach (Transform child in key) return child.GetComponent<TextMesh>().text;
		return null;
	}

	[Fact]
	public void StartUp_EmptyStrip15_PianoKeysLabelledWithNoteIndices_StatusShown()
	{
		SceneBuilder scene = TestScene.Start();
		Strip strip = scene.audioManager.currentStrips[0];
		Assert.Same(strip, scene.audioManager.currentStrip);
		Assert.Equal((15, 0), (strip.stripSize, strip.noteArray.Count));
		// Three strips are held, with strip 0 current.
		Assert.Equal(3, scene.audioManager.currentStrips.Length);

		var keys = scene.pianoManager.existingKeys;
		var white = keys.Where(k => !Key(k).isBlackKey).ToList();
		var black = keys.Where(k => Key(k).isBlackKey).ToList();
		// The end keys are labelled < and > and carry noteIndex -1000 and 1000; between them, size
		// 15 spans indices 0 to 25.
		Assert.Equal("<CDEFGABCDEFGABC>", string.Concat(white.Select(Label)));
		Assert.Equal(new[] { -1000, 0, 2, 4, 5, 7, 9, 11, 12, 14, 16, 17, 19, 21, 23, 24, 1000 }, white.Select(k => Key(k).noteIndex));
		Assert.Equal(new[] { 1, 3, 6, 8, 10, 13, 15, 18, 20, 22, 25 }, black.Select(k => Key(k).noteIndex));
		Assert.True(scene.touchManager.statusCamera.enabled);
		Assert.Equal("Version " + TouchManager.version, scene.touchManager.statusText.text);
	}

	[Fact]
	public void SetLayoutStripSize_SwitchesTo20AndBack()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		TouchManager.currentStripSize = am.currentStrip.stripSize = 20;
		tm.setLayoutStripSize(false, false);
		Engine.Frame();
		// Switching size repoints the shared arrays to the size-20 set, so code using
		// pitchNodesArray and aclips follows the size without checking it.
		Assert.Same(am.pitchNodesArray20, am.pitchNodesArray);
		Assert.Same(am.aclips20, am.aclips);
		// Size 20 spaces columns 2.2674515 apart, so stripMax at the start length is 26 ×
		// 2.2674515.
		Assert.Equal(2.2674515f, am.xoffsetval);
		Assert.Equal(26 * 2.2674515f, am.stripMax, 3);
		Assert.True(tm.PaperStrip_20.activeSelf);
		Assert.False(tm.PaperStrip_15.activeSelf);
		// Size 20 has 22 white and 15 black keys.
		Assert.Equal(22 + 15, scene.pianoManager.existingKeys.Count);

		TouchManager.currentStripSize = am.currentStrip.stripSize = 15;
		tm.setLayoutStripSize(false, false);
		Engine.Frame();
		Assert.Same(am.pitchNodesArray15, am.pitchNodesArray);
		Assert.Equal(4.062f, am.xoffsetval);
		Assert.True(tm.PaperStrip_15.activeSelf && !tm.PaperStrip_20.activeSelf);
		// Switching back leaves 17 white and 11 black keys; the lambda uses Unity's bool
		// conversion, which is false for a destroyed key.
		Assert.Equal(17 + 11, scene.pianoManager.existingKeys.Count(k => k));
	}

	[Fact]
	public void LicensedJob_StopsAtTheRegistrationCheck()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		Directory.CreateDirectory(TestScene.SaveFolder);
		int files = Directory.GetFiles(TestScene.SaveFolder).Length;
		// Export asks first; button2 goes on to the registration check, which fails without a
		// licence.
		tm.StartCoroutine(tm.SaveMidiNow());
		Engine.Frame();
		Assert.True(tm.isAlerting);
		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button2.transform);
		Engine.Frames(3);
		Assert.False(tm.isAlerting);
		Assert.Equal("Exporting requires valid registration, see fenberen.com", tm.statusText.text);
		Assert.False(tm.isenabled.islic);
		Assert.False(tm.isSavingMidi);
		// No file may be written when the check fails.
		Assert.Equal(files, Directory.GetFiles(TestScene.SaveFolder).Length);
	}

	[Fact]
	public void ShowAlert_AnsweredByAClickOnItsButton_OnlyWhenReleasedOnTheSameButton()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		tm.StartCoroutine(tm.showAlert("Title", "one", "two"));
		Engine.Frame();
		Assert.True(tm.alertCamera.enabled);
		Assert.Equal("one", scene.alertManager.bodyText0.text);

		// Press on button2 and release on button0, which gives no answer.
		Engine.SetMousePosition(tm.alertCamera.WorldToScreenPoint(scene.alertManager.button2.transform.position));
		Engine.MouseDown(0);
		Engine.Frame();
		Engine.SetMousePosition(tm.alertCamera.WorldToScreenPoint(scene.alertManager.button0.transform.position));
		Engine.MouseUp(0);
		Engine.Frames(2);
		// alertResult stays empty until a click both starts and ends on one button.
		Assert.Equal(string.Empty, TouchManager.alertResult);

		SceneBuilder.Click(tm.alertCamera, scene.alertManager.button2.transform);
		Engine.Frame();
		// button2 answers OK and the alert closes.
		Assert.Equal("OK", TouchManager.alertResult);
		Assert.False(tm.alertCamera.enabled || tm.isAlerting);
	}

	[Fact]
	public void ShowStatus_ANewerMessageCutsTheOlderShort()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		tm.showStatus("first");
		Engine.Frames(5);
		Assert.Equal("first", tm.statusText.text);
		// A newer message replaces the older one at once instead of waiting its turn.
		tm.showStatus("second");
		Engine.Frames(2);
		Assert.Equal("second", tm.statusText.text);
		tm.showStatus("third");
		// With two sent at once, only the last is shown.
		tm.showStatus("fourth");
		Engine.Frames(2);
		Assert.Equal("fourth", tm.statusText.text);
		// After 60 frames the last message still shows, and the status camera switches off later
		// on its own.
		Engine.Frames(60);
		Assert.Equal("fourth", tm.statusText.text);
		Assert.True(Engine.RunUntil(() => !tm.statusCamera.enabled, 100));
	}
}
