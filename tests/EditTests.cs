/*
 * Tests for note editing that drive AudioManager and TouchManager on a fresh TestScene, using
 * Engine to advance frames and press keys. They cover adding, moving and deleting notes by touch
 * and by piano, rectangle, time-range and ripple selection, undo and redo, and clearing the strip.
 * Each test builds its own scene, so state left on a scene does not carry over. Static fields such
 * as TouchManager.autoAdvance do persist, which is why one test resets it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 3-7: add/move by touch, piano entry, selection and ripple, undo/redo, clear.
public class EditTests
{
	/// <summary>
	/// World position of a note cell: the holder's position, plus the time times xoffsetval along
	/// x, plus the z of that pitch's node. For example, At(am, 2, 7) is xoffsetval * 2 to the right
	/// of the holder, on row 7.
	/// </summary>
	static Vector3 At(AudioManager am, float time, int pitch) =>
		am.NoteIndicatorHolder.position + new Vector3(time * am.xoffsetval, 0, am.pitchNodesArray[pitch].position.z);

	[Fact]
	public void AddByTouch_SnapsTimeAndRow_FlagsTooCloseNotes_SoundsIt_MoveModeFindsIt()
	{
		SceneBuilder scene = TestScene.Start();
		AudioManager am = scene.audioManager;
		Ear ear = Ear.On(scene);
		// The extra 0.3 on z puts the touch off the row line; the asserts still expect row 7, and
		// time 2.06 is expected to land on 2.
		Note a = am.AddNoteByPosition(At(am, 2.06f, 7) + new Vector3(0, 0, 0.3f), false, 0);
		// A frame runs before the Ear is read, and the Ear is expected to have heard pitch 7 once.
		Engine.Frame();
		Assert.Equal((2f, 7, false), (a.time, a.pitch, a.isIllegal));
		Assert.Same(am.NoteIndicatorHolder, a.noteIndicator.parent);
		Assert.Equal(At(am, 2, 7).x, a.noteIndicator.position.x, 3);
		Assert.Equal(new[] { 7 }, ear.heard);

		// 2.3 on the same row is expected to land on 2.25. That is a quarter unit from a, and both
		// notes are then flagged and drawn in warningDeleteColor.
		Note b = am.AddNoteByPosition(At(am, 2.3f, 7), false, 0);
		Assert.Equal(2.25f, b.time);
		Assert.True(a.isIllegal && b.isIllegal);
		Assert.Equal(am.warningDeleteColor, a.noteIndicator.renderer.material.color);
		Note c = am.AddNoteByPosition(At(am, 3, 9), false, 0);
		Assert.False(c.isIllegal);

		// With true as the second argument, the touch near c is expected to return c itself, and
		// the note count stays at 3.
		Note found = am.AddNoteByPosition(At(am, 3.1f, 9), true, 0);
		Assert.Same(c, found);
		Assert.Equal(3, am.currentStrip.getValidNoteCount());
		Assert.Equal(3.25f, AudioManager.stripLength);
	}

	[Fact]
	public void Piano_AddsAtTheCursorAndAdvances_MovesSelectedToThePitch_Deletes()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		// The static advance setting outlives this scene, so the finally block puts it back to 0
		// for the other tests.
		TouchManager.autoAdvance = 1;
		try
		{
			tm.timeLineTarget.localPosition = new Vector3(4 * am.xoffsetval, 0, 0);
			// The asserts that follow show what the three flags do: the first adds a note at the
			// cursor, the second moves the selected note to the pitch, the third deletes it.
			// Adding moves the cursor from 4 to 4.125 units.
			am.doPianoNote(6, true, false, false);
			Note n = am.currentStrip.noteArray.Single();
			Assert.Equal((6, 4f, true, true), (n.pitch, n.time, n.isSharpNote, n.isSelected));
			Assert.Equal(4.125f * am.xoffsetval, tm.timeLineTarget.localPosition.x, 3);

			am.doPianoNote(9, false, true, false);
			Assert.Equal(9, n.pitch);
			Assert.Equal(am.pitchNodesArray[9].position.z, n.noteIndicator.position.z, 3);
			am.doPianoNote(9, false, false, true);
			Assert.True(n.isDeleted);
			Assert.Empty(am.getSelected());
			am.myUndo();
			Assert.False(n.isDeleted);
			Assert.True(n.noteIndicator.gameObject.activeSelf);
		}
		finally { TouchManager.autoAdvance = 0; }
	}

	[Fact]
	public void SelectByRect_ShiftAddsCtrlDeselects_BakeIsUndoable_TimeRangeAndRipple()
	{
		SceneBuilder scene = TestScene.Start();
		AudioManager am = scene.audioManager;
		Note[] notes = { am.AddNoteByPosition(At(am, 1, 0), false, 0), am.AddNoteByPosition(At(am, 2, 4), false, 0), am.AddNoteByPosition(At(am, 3, 9), false, 0) };
		am.clearSelection(0);
		// Positions local to the holder: t in time units along x, z as given.
		Vector3 Local(float t, float z) => new Vector3(t * am.xoffsetval, 0, z);
		// The box runs from time 0.5 to 2.5 and from z -0.5 up to row 5. It holds the notes at (1,
		// 0) and (2, 4) but not the one at (3, 9), and it only sets the temporary flag until the
		// bake.
		am.SelectNotesByRect(Local(0.5f, -0.5f), Local(2.5f, am.pitchNodesArray[5].position.z));
		Assert.Equal(new[] { true, true, false }, notes.Select(n => n.isSelectedTemp));
		am.bakeTempSelections();
		Assert.Equal(new[] { true, true, false }, notes.Select(n => n.isSelected));

		// Each key change is followed by a frame before the next select. Shift adds the note at 3,
		// and Control removes the note at 1.
		Engine.KeyDown(KeyCode.LeftShift); Engine.Frame();
		am.SelectNotesByRect(Local(2.5f, -0.5f), Local(3.5f, 20));
		am.bakeTempSelections();
		Engine.KeyUp(KeyCode.LeftShift); Engine.KeyDown(KeyCode.LeftControl); Engine.Frame();
		am.SelectNotesByRect(Local(0.5f, -0.5f), Local(1.5f, 20));
		am.bakeTempSelections();
		Engine.KeyUp(KeyCode.LeftControl); Engine.Frame();
		Assert.Equal(new[] { false, true, true }, notes.Select(n => n.isSelected));
		Assert.Equal(am.noteHighlightColor, notes[1].noteIndicator.renderer.material.color);
		// Undo returns to the selection as it was before the Control pass, so all three notes are
		// selected.
		am.myUndo();
		Assert.Equal(new[] { true, true, true }, notes.Select(n => n.isSelected));

		am.clearSelection(0);
		am.SelectNotesByTimeRange(Local(1.5f, 0), Local(3.5f, 0));
		Assert.Equal(new[] { false, true, true }, notes.Select(n => n.isSelected));
		float x1 = notes[1].noteIndicator.localPosition.x, x0 = notes[0].noteIndicator.localPosition.x;
		// The ripple from time 1.9 to 2.9 is expected to push the note at 2 one unit later and
		// leave the note at 1 in place.
		am.RippleEdit(am.NoteIndicatorHolder.position + Local(1.9f, 0), am.NoteIndicatorHolder.position + Local(2.9f, 0), 0);
		Assert.Equal(x1 + am.xoffsetval, notes[1].noteIndicator.localPosition.x, 3);
		Assert.Equal(x0, notes[0].noteIndicator.localPosition.x, 3);
	}

	[Fact]
	public void UndoRedo_AddDeleteTempo_AndTheFortyEntryLimit()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		tm.timeLineTarget.localPosition = new Vector3(am.xoffsetval, 0, 0);
		am.doPianoNote(4, true, false, false);
		Note n = am.currentStrip.noteArray[0];
		// Undo hides the note's indicator, while the note object stays in noteArray.
		am.myUndo();
		Assert.Equal(0, am.currentStrip.getValidNoteCount());
		Assert.False(n.noteIndicator.gameObject.activeSelf);
		am.myRedo();
		Assert.Equal(1, am.currentStrip.getValidNoteCount());
		Assert.True(n.noteIndicator.gameObject.activeSelf);

		// The undo entry is taken before the tempo changes, so undo restores the starting tempo of
		// 1.
		tm.ActiveUndoObject = am.createUndo();
		am.currentStrip.beatsPerMinute = 2;
		am.myUndo();
		Assert.Equal(1, am.currentStrip.beatsPerMinute);
		am.myRedo();
		Assert.Equal(2, am.currentStrip.beatsPerMinute);

		// 45 more entries leave the stack at its cap of 40.
		for (int i = 0; i < 45; i++) am.createUndo();
		Assert.Equal(40, am.undoStack.Count);
	}

	[Fact]
	public void ClearData_EmptiesTheStripAndIsUndoable()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		am.AddNoteByPosition(At(am, 1, 0), false, 0);
		am.AddNoteByPosition(At(am, 2, 4), false, 0);
		tm.extendStripLength(1, false);
		am.currentStrip.name = "Song"; am.currentStrip.credits = "Me"; am.currentStrip.info = "i"; am.currentStrip.contact = "c";
		// Clearing is expected to reset the texts, set the length to 26, put the cursor at -1 and
		// drop the extra nodes. It hides the indicators without removing the notes, and undo
		// brings back both notes and the extended length of 28.
		tm.clearData(true);
		Engine.Frame();
		Assert.Equal(0, am.currentStrip.getValidNoteCount());
		Assert.Equal(("", "", "", "", 26f), (am.currentStrip.name, am.currentStrip.credits, am.currentStrip.info, am.currentStrip.contact, am.currentStrip.stripLength));
		Assert.Equal(-1, tm.timeLineTarget.localPosition.x);
		Assert.Empty(tm.extraNodes15);
		Assert.All(am.currentStrip.noteArray, n => Assert.False(n.noteIndicator.gameObject.activeSelf));
		am.myUndo();
		Assert.Equal(2, am.currentStrip.getValidNoteCount());
		Assert.Equal(28, am.currentStrip.stripLength);
		Assert.All(am.currentStrip.noteArray, n => Assert.True(n.noteIndicator.gameObject.activeSelf));
	}
}
