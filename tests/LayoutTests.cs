/*
 * Drives the strip-length buttons on a started scene through TouchManager.extendStripLength and
 * buildStripForLength. After each change it checks AudioManager's stored length and stripMax, the
 * extra column and vertical lists for the active size, and where the buttons, touch area, camera
 * edge and playhead end up. Each step changes the length by a fixed amount for that size and stops
 * at the reset length on the way down. Engine.Frame runs before the asserts so destroyed objects
 * are gone. The last test passes true so each step is recorded for myUndo and myRedo.
 */
using UnityEngine;
using Xunit;

// Job 8 (strip length): extend and reduce by the buttons' steps, and their undo.
public class LayoutTests
{
	[Fact]
	public void Extend15_ThreeStepsAndBack_ColumnsLinesButtonsAndPlayheadFollow()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		// Size 15 starts at length 26 and each step adds 2, so three steps give 32, with two new
		// columns and one vertical per step.
		for (int i = 0; i < 3; i++) tm.extendStripLength(1, false);
		Engine.Frame();
		Assert.Equal(32, am.currentStrip.stripLength);
		// stripMax is the length times the size-15 column spacing of 4.062: 32 × 4.062 = 129.984.
		Assert.Equal(32 * 4.062f, am.stripMax, 3);
		Assert.Equal((6, 3, 3), (tm.extraNodes15.Count, tm.extraVerticals15_main.Count, tm.extraVerticals15_zoom.Count));
		// The right edge is the base strip's 26 columns at 4.062 plus the six added columns, each
		// increment15 wide; the buttons, the touch bounds and the strip camera's right viewport
		// edge must all line up there.
		float end = tm.strip.position.x + 26 * 4.062f + 6 * tm.increment15;
		Assert.Equal(end, tm.extendButtonTrans.position.x, 2);
		Assert.Equal(end, tm.reduceButtonTrans.position.x, 2);
		Assert.Equal(end, tm.notesTouch15.bounds.max.x, 2);
		Assert.Equal(end, tm.stripCamera.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, 2);
		// a line 2 pixels wide in each camera: one pixel is wider on the small zoom view
		Camera zoom = tm.zoomCamera;
		// World width of one screen pixel at depth 10, taken from two screen points one pixel
		// apart.
		float zoomPixel = (zoom.ScreenToWorldPoint(new Vector3(1, 1, 10)) - zoom.ScreenToWorldPoint(new Vector3(0, 0, 10))).x;
		Assert.Equal(2 * zoomPixel, tm.extraVerticals15_zoom[0].localScale.x, 4);

		tm.strip.position = new Vector3(tm.TabletLayoutCamera.transform.position.x - 28 * 4.062f, 0, 0);	//the view on the strip's end
		tm.timeLineTarget.localPosition = new Vector3(31 * 4.062f, 0, 0);
		// From 32, three steps reach 26 and the fourth is ignored, because the length never drops
		// below 26.
		for (int i = 0; i < 4; i++) tm.extendStripLength(-1, false);
		Engine.Frame();
		Assert.Equal(26, am.currentStrip.stripLength);
		Assert.Equal((0, 0), (tm.extraNodes15.Count, tm.extraVerticals15_main.Count));
		// The playhead, left at 31 columns beyond the shortened strip, is pulled back to the new
		// stripMax.
		Assert.Equal(am.stripMax, tm.timeLineTarget.localPosition.x, 3);
		Assert.Equal(tm.strip.position.x + 26 * 4.062f, tm.extendButtonTrans.position.x, 2);
		// A further reduce at the floor leaves the length unchanged.
		tm.extendStripLength(-1, false);
		Assert.Equal(26, am.currentStrip.stripLength);
	}

	[Fact]
	public void Extend20_AddsFourColumnsAStep_NotBelowTheResetLength()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		TouchManager.currentStripSize = am.currentStrip.stripSize = 20;
		// Size 20 resets to 46.5, and each step adds 6 with four columns and three verticals: 46.5
		// + 2 × 6 = 58.5.
		am.currentStrip.stripLength = 46.5f;
		tm.setLayoutStripSize(false, false);
		tm.extendStripLength(1, false);
		tm.extendStripLength(1, false);
		Assert.Equal(58.5f, am.currentStrip.stripLength);
		Assert.Equal((8, 6), (tm.extraNodes20.Count, tm.extraVerticals20_main.Count));
		// Three reductions go 52.5, then 46.5, then stop at the floor.
		for (int i = 0; i < 3; i++) tm.extendStripLength(-1, false);
		Engine.Frame();
		Assert.Equal(46.5f, am.currentStrip.stripLength);
		Assert.Equal((0, 0), (tm.extraNodes20.Count, tm.extraVerticals20_main.Count));
		Assert.Equal(46.5f * 2.2674515f, am.stripMax, 3);
	}

	[Fact]
	public void BuildStripForLength_UnevenSteps_EveryListedVerticalStillStands()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		// Growing by 4 and then removing 1 must destroy only objects it also drops from the lists;
		// the null check uses Unity's equality, which is true for a destroyed object.
		tm.buildStripForLength(4);
		tm.buildStripForLength(-1);
		Engine.Frame();
		Assert.Equal((3, 1), (tm.extraNodes15.Count, tm.extraVerticals15_main.Count));
		Assert.All(tm.extraVerticals15_main, v => Assert.True(v != null));

		TouchManager.currentStripSize = am.currentStrip.stripSize = 20;
		am.currentStrip.stripLength = 46.5f;
		tm.setLayoutStripSize(false, false);
		for (int i = 0; i < 4; i++) tm.buildStripForLength(2);	//a column each, no vertical
		tm.buildStripForLength(-6);
		Engine.Frame();
		Assert.Equal((0, 0), (tm.extraNodes20.Count, tm.extraVerticals20_main.Count));

		TouchManager.currentStripSize = am.currentStrip.stripSize = 30;
		tm.setLayoutStripSize(false, false);
		tm.buildStripForLength(9);
		tm.buildStripForLength(-3);
		Engine.Frame();
		Assert.Equal((4, 3), (tm.extraNodes30.Count, tm.extraVerticals30_main.Count));
		Assert.All(tm.extraVerticals30_main, v => Assert.True(v != null));
	}

	[Fact]
	public void ExtendWithUndo_UndoAndRedoGiveTheLengthsBack()
	{
		SceneBuilder scene = TestScene.Start();
		TouchManager tm = scene.touchManager;
		AudioManager am = scene.audioManager;
		// Passing true records each step, so two undos go 30 → 28 → 26 and remove the added
		// columns, and two redos rebuild them.
		tm.extendStripLength(1, true);
		tm.extendStripLength(1, true);
		Assert.Equal(30, am.currentStrip.stripLength);
		am.myUndo();
		Assert.Equal(28, am.currentStrip.stripLength);
		am.myUndo();
		Assert.Equal(26, am.currentStrip.stripLength);
		Assert.Empty(tm.extraNodes15);
		am.myRedo();
		am.myRedo();
		Assert.Equal(30, am.currentStrip.stripLength);
		Assert.Equal(4, tm.extraNodes15.Count);
	}
}
