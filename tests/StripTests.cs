/*
 * Tests Strip and Note on their own, without a scene: converting between strip sizes, removing
 * duplicates, finding the notes the playhead passes, snapping pitches with notemap, and saving to
 * and loading from PlayerPrefs. StripWith reads its arguments as pitch, time pairs. Some tests set
 * TouchManager's static fields or Application.persistentDataPath, which Strip reads, so they
 * restore or reset them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 2: the strip model, through the first commit's Strip and Note.
public class StripTests
{
	static Strip StripWith(params float[] pitchTime)
	{
		Strip strip = new Strip();
		for (int i = 0; i < pitchTime.Length; i += 2)
			strip.addNote(new Note { pitch = (int)pitchTime[i], time = pitchTime[i + 1] });
		return strip;
	}

	[Fact]
	public void ConvertStripSize_MapsPitchesAndSnapsSharpsWhenNonMusicBoxNotesAreOff()
	{
		// Going from 30 to 20, pitches 1, 3, 6, 28 and 29 become 0, 2, 7, 31 and 33, and 8 becomes
		// 10 marked sharp.
		Strip strip = StripWith(1, 1, 3, 2, 6, 3, 28, 4, 29, 5, 8, 6);
		strip.convertStripSize(30, 20);
		Assert.Equal(new[] { 0, 2, 7, 31, 33, 10 }, strip.noteArray.ConvertAll(n => n.pitch));
		Assert.Equal(new[] { false, false, false, false, false, true }, strip.noteArray.ConvertAll(n => n.isSharpNote));
		// Conversion resets rawpitch to -1000 on every note.
		Assert.All(strip.noteArray, n => Assert.Equal(-1000, n.rawpitch));

		// These statics are shared across tests, so the finally restores them even if an assert
		// fails.
		int oldAllow = TouchManager.allowNonMusicBoxNotes, oldSize = TouchManager.currentStripSize;
		try
		{
			// With non-music-box notes off, a sharp produced by the conversion is snapped to a
			// natural.
			TouchManager.allowNonMusicBoxNotes = 0;
			TouchManager.currentStripSize = 20;
			Strip sharp = StripWith(5, 1, 20, 2);
			sharp.convertStripSize(15, 20);		//5+8=13 and 20+8=28: 13 is sharp and snaps to 12
			Assert.Equal(new[] { 12, 28 }, sharp.noteArray.ConvertAll(n => n.pitch));
			Assert.Equal(new[] { false, false }, sharp.noteArray.ConvertAll(n => n.isSharpNote));
		}
		finally
		{
			TouchManager.allowNonMusicBoxNotes = oldAllow;
			TouchManager.currentStripSize = oldSize;
		}
	}

	[Fact]
	public void RemoveDuplicateNotes_KeepsTheSelectedTwin()
	{
		Strip strip = StripWith(4, 2, 4, 2, 5, 2);
		strip.noteArray[1].isSelected = true;
		// The two pitch-4 notes at time 2 stay equal after converting, and the pitch-5 note stays
		// apart.
		strip.convertStripSize(15, 33);
		// Of the twins, the unselected one is marked deleted; marked notes stay in noteArray but
		// do not count as valid.
		strip.removeDuplicateNotes(26);
		Assert.True(strip.noteArray[0].isDeleted);
		Assert.False(strip.noteArray[1].isDeleted);
		Assert.False(strip.noteArray[2].isDeleted);
		Assert.Equal(2, strip.getValidNoteCount());
	}

	[Fact]
	public void GetDeltaNotes_ForwardAndBackwardSkipDeletedAndInactive()
	{
		Strip strip = StripWith(0, 1, 1, 2, 2, 3, 3, 4, 4, 2.5f);
		strip.noteArray[3].isDeleted = true;
		strip.noteArray[4].isActive = false;
		// getDeltaNotes returns the notes after lastTime up to the new time and stores the new
		// time in lastTime; the deleted note at 4 and the inactive note at 2.5 are skipped.
		strip.lastTime = 1;
		Assert.Equal(new[] { 1, 2 }, strip.getDeltaNotes(4).ConvertAll(n => n.pitch));	//(1,4): ends excluded
		Assert.Equal(4, strip.lastTime);
		Assert.Equal(new[] { 1, 2 }, strip.getDeltaNotes(1.5f).ConvertAll(n => n.pitch));	//(1.5,4]
		// lastTime is already 1.5, so no note lies between.
		Assert.Empty(strip.getDeltaNotes(1.5f));
	}

	[Fact]
	public void GetNotesBetweenTimes_ExcludesBothEndsInEitherOrder()
	{
		Strip strip = StripWith(0, 1, 1, 2, 2, 3);
		// The ends at 1 and 3 are excluded, and the order of the two bounds does not matter.
		Assert.Equal(new[] { 1 }, strip.getNotesBetweenTimes(3, 1).ConvertAll(n => n.pitch));
		Assert.Equal(new[] { 0, 1, 2 }, strip.getNotesBetweenTimes(0.9f, 3.1f).ConvertAll(n => n.pitch));
	}

	[Fact]
	public void RemapNote_TieGoesToTheFirstEntry()
	{
		Strip strip = new Strip();
		strip.notemap = new List<int> { 0, 2, 4 };
		// 3 is as near to 2 as to 4, and the first nearest entry, index 1, wins.
		Assert.Equal(1, strip.remapNote(3));
		// addNote snaps through notemap: 5 is nearest to 4, at index 2.
		strip.addNote(new Note { pitch = 5 });
		Assert.Equal(2, strip.noteArray[0].pitch);
	}

	[Fact]
	public void PrefsRoundTrip_SkipsDeletedDropsSelectionAndKeepsFlags()
	{
		Application.persistentDataPath = TestScene.TempFolder();
		Strip strip = StripWith(3, 1.5f, 7, 2.25f, 9, 4);
		strip.name = "Tune"; strip.credits = "Me"; strip.stripSize = 20; strip.stripLength = 52; strip.beatsPerMinute = 1.5f;
		strip.noteArray[0].isSelected = true;
		strip.noteArray[1].isDeleted = true;
		strip.noteArray[2].isIllegal = true;
		// The deleted note is not saved, and selection is not stored.
		strip.SaveStripToPrefs(0, true);

		Strip back = new Strip();
		Assert.True(back.LoadStripFromPrefs(0));
		Assert.Equal(new[] { 3, 9 }, back.noteArray.ConvertAll(n => n.pitch));
		Assert.Equal(new[] { 1.5f, 4f }, back.noteArray.ConvertAll(n => n.time));
		Assert.Equal(new[] { false, false }, back.noteArray.ConvertAll(n => n.isSelected));
		Assert.Equal(new[] { false, true }, back.noteArray.ConvertAll(n => n.isIllegal));
		// temptime is loaded equal to time.
		Assert.Equal(new[] { 1.5f, 4f }, back.noteArray.ConvertAll(n => n.temptime));
		Assert.Equal(("Tune", "Me", 20, 52f, 1.5f), (back.name, back.credits, back.stripSize, back.stripLength, back.beatsPerMinute));
	}

	[Fact]
	public void LoadStripFromPrefs_MapsLegacyPitchesBeforeFileVersion1()
	{
		Application.persistentDataPath = TestScene.TempFolder();
		PlayerPrefs.SetInt("NoteCount_0", 3);
		PlayerPrefs.SetInt("pitch0_0", 4);
		PlayerPrefs.SetInt("pitch1_0", 14);
		PlayerPrefs.SetInt("pitch2_0", 15);
		Strip strip = new Strip();
		// Legacy data without a file version loads but returns false; pitches 4 and 14 are mapped
		// to 7 and 24, while 15 stays.
		Assert.False(strip.LoadStripFromPrefs(0));
		Assert.Equal(new[] { 7, 24, 15 }, strip.noteArray.ConvertAll(n => n.pitch));
		// The length falls back to 26.
		Assert.Equal(26, strip.stripLength);

		PlayerPrefs.SetInt("NoteCount_1", 1);	//a second legacy strip, loaded after the first is saved
		PlayerPrefs.SetInt("pitch0_1", 4);
		// Saving strip 0 must not make strip 1's legacy data read as current, so its pitch 4 still
		// maps to 7.
		strip.SaveStripToPrefs(0, false);
		Strip other = new Strip();
		other.LoadStripFromPrefs(1);
		Assert.Equal(7, other.noteArray[0].pitch);
	}
}
