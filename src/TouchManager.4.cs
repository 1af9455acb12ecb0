/*
 * Grows and shrinks the extra note and vertical-line objects of four strip layouts, and runs the
 * app's modal screens: sharing, player, help, alerts, keyboard entry, file browser and file
 * loading. The coroutine screens share one pattern. Each clears a result string, sets an is-busy
 * flag and enables that screen's camera, then polls each frame until other code writes the result,
 * and finally disables the camera and clears the flag. While the player or loader is open,
 * enableBaseCameras(false) turns off the base cameras and ambient light drops to 0.2 grey; the
 * closing paths restore both. The sharing, player and file-load paths also save the working strip
 * to prefs slot 0 through the audio manager.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang;

public partial class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Adds amount note objects to the 15 layout when amount is positive, or removes -amount from
	/// the end when it is negative; zero changes nothing. Verticals change at half the note rate.
	/// Each step creates or destroys a pair: one in the main list on layer mainOnly and one in the
	/// zoom list on layer zoomCam, so the two lists stay equal in length if they started that way.
	/// </summary>
	public virtual void buildExtraMesh15(int amount)
	{
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		int num4 = default(int);
		int num5 = default(int);
		if (amount > 0)
		{
			num = 0;
			Vector3 localPosition = default(Vector3);
			float num6 = default(float);
			Vector3 localPosition3 = default(Vector3);
			float num7 = default(float);
			Vector3 localPosition4 = default(Vector3);
			for (; num < amount; num++)
			{
				// The shared extraNode field is scratch for every instance made here, so after the
				// call it refers to the last object created.
				extraNode = (Transform)Object.Instantiate(FifteenNotePrefab, FifteenExtrasHolder.position, FifteenExtrasHolder.rotation);
				extraNode.parent = FifteenExtrasHolder;
				// Each note is placed by the list count before the Add: with 3 notes present, the
				// new one goes to the prefab's local x plus 3 × increment15, so the first extra
				// sits at offset 0.
				num6 = extraNode.localPosition.x + increment15 * (float)extraNodes15.Count;
				localPosition = extraNode.localPosition;
				float num8 = default(float);
				localPosition.x = (num8 = num6);
				Vector3 localPosition5 = default(Vector3);
				extraNode.localPosition = (localPosition5 = localPosition);
				extraNodes15.Add(extraNode);
			}
			// The float comparison runs ceil(amount / 2) times: amount 5 gives iterations for 0, 1
			// and 2, so 3 pairs.
			for (num2 = 0; (float)num2 < (float)amount * 0.5f; num2++)
			{
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher15.position, verticalPrefabRotationMatcher15.rotation);
				extraVerticals15_main.Add(extraNode);
				extraNode.parent = verts_15_main_parent;
				extraNode.gameObject.layer = mainOnly;
				// Count is read after the Add, so the first vertical lands at 2 × increment15 and
				// each later one two note steps further, one line per two notes.
				num7 = extraNode.localPosition.x + increment15 * 2 * (float)extraVerticals15_main.Count;
				localPosition3 = extraNode.localPosition;
				float num9 = default(float);
				localPosition3.x = (num9 = num7);
				Vector3 localPosition6 = default(Vector3);
				extraNode.localPosition = (localPosition6 = localPosition3);
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher15.position, verticalPrefabRotationMatcher15.rotation);
				extraVerticals15_zoom.Add(extraNode);
				extraNode.parent = verts_15_zoom_parent;
				// The zoom copy repeats the main copy's placement using its own list's count, so
				// paired lines share an x offset while the lists are equal in length.
				float num10 = (localPosition4 = extraNode.localPosition).x + increment15 * 2 * (float)extraVerticals15_zoom.Count;
				Vector3 vector = localPosition4;
				float value = default(float);
				vector.x = (value = num10);
				localPosition4 = vector;
				Vector3 localPosition7 = default(Vector3);
				extraNode.localPosition = (localPosition7 = localPosition4);
				extraNode.gameObject.layer = zoomCam;
			}
		}
		else
		{
			// Asking to remove more notes than exist returns at once, leaving notes and verticals
			// untouched.
			if (extraNodes15.Count < -amount)
			{
				return;
			}
			for (num3 = extraNodes15.Count + amount; num3 < extraNodes15.Count; num3++)
			{
				// Even with zero delay, Unity's Destroy only removes the objects after the current
				// update loop, so they still exist for the rest of this frame; the list entries
				// are dropped right away below.
				Object.Destroy(extraNodes15[num3].gameObject, 0f);
			}
			extraNodes15.RemoveRange(extraNodes15.Count + amount, -amount);
			// The start index is Count plus half of the negative amount, truncated, and not below
			// 0. With an even amount, such as Count 10 and amount -4, it starts at 8, and 2 entries
			// are destroyed and removed, matching the half-rate at which verticals were added
			// (an odd amount rounds up in both).
			num2 = Mathf.Max(0, (int)((float)extraVerticals15_main.Count + (float)amount * 0.5f));
			for (num4 = num2; num4 < extraVerticals15_main.Count; num4++)
			{
				Object.Destroy(extraVerticals15_main[num4].gameObject, 0f);
			}
			// The zoom list is cut from the same start index, which was computed from the main
			// list's count.
			for (num5 = num2; num5 < extraVerticals15_zoom.Count; num5++)
			{
				Object.Destroy(extraVerticals15_zoom[num5].gameObject, 0f);
			}
			extraVerticals15_main.RemoveRange(num2, extraVerticals15_main.Count - num2);
			extraVerticals15_zoom.RemoveRange(num2, extraVerticals15_zoom.Count - num2);
		}
	}

	/// <summary>
	/// Follows the scheme of buildExtraMesh15 for the 20 layout, except that amount is first
	/// divided by 1.5 and truncated toward zero, and verticals come at three for every four notes
	/// with 4/3 note spacing.
	/// </summary>
	public virtual void buildExtraMesh20(int amount)
	{
		// Example: 10 becomes 6, -10 becomes -6, and any value from -1 to 1 becomes 0, which falls
		// into the removal branch as a no-op.
		amount = (int)((float)amount / 1.5f);
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		int num4 = default(int);
		int num5 = default(int);
		int num6 = default(int);
		if (amount > 0)
		{
			num = 0;
			Vector3 localPosition = default(Vector3);
			float num7 = default(float);
			Vector3 localPosition3 = default(Vector3);
			float num8 = default(float);
			Vector3 localPosition6 = default(Vector3);
			for (; num < amount; num++)
			{
				extraNode = (Transform)Object.Instantiate(TwentyNotePrefab, TwentyExtrasHolder.position, TwentyExtrasHolder.rotation);
				extraNode.parent = TwentyExtrasHolder;
				num7 = extraNode.localPosition.x + increment20 * (float)extraNodes20.Count;
				localPosition = extraNode.localPosition;
				float num10 = default(float);
				localPosition.x = (num10 = num7);
				Vector3 localPosition7 = default(Vector3);
				extraNode.localPosition = (localPosition7 = localPosition);
				extraNodes20.Add(extraNode);
			}
			// 6 notes give (int)4.5 = 4 vertical pairs; 1 note gives 0.
			num2 = (int)((float)amount * 0.75f);
			for (num3 = 0; num3 < num2; num3++)
			{
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher20.position, verticalPrefabRotationMatcher20.rotation);
				extraVerticals20_main.Add(extraNode);
				extraNode.parent = verts_20_main_parent;
				extraNode.gameObject.layer = mainOnly;
				// 1.3333334 is 4/3, and the count is read after the Add: with increment20 of 1,
				// the first four verticals sit at 1.33, 2.67, 4.0 and 5.33.
				num8 = extraNode.localPosition.x + increment20 * 1.3333334f * (float)extraVerticals20_main.Count;
				localPosition3 = extraNode.localPosition;
				float num11 = default(float);
				localPosition3.x = (num11 = num8);
				Vector3 localPosition8 = default(Vector3);
				extraNode.localPosition = (localPosition8 = localPosition3);
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher20.position, verticalPrefabRotationMatcher20.rotation);
				extraVerticals20_zoom.Add(extraNode);
				extraNode.parent = verts_20_zoom_parent;
				float num12 = (localPosition6 = extraNode.localPosition).x + increment20 * 1.3333334f * (float)extraVerticals20_zoom.Count;
				Vector3 vector = localPosition6;
				float value = default(float);
				vector.x = (value = num12);
				localPosition6 = vector;
				Vector3 localPosition9 = default(Vector3);
				extraNode.localPosition = (localPosition9 = localPosition6);
				extraNode.gameObject.layer = zoomCam;
			}
		}
		else
		{
			// Same early return as in the 15 layout, checked against the scaled amount.
			if (extraNodes20.Count < -amount)
			{
				return;
			}
			for (num4 = extraNodes20.Count + amount; num4 < extraNodes20.Count; num4++)
			{
				Object.Destroy(extraNodes20[num4].gameObject, 0f);
			}
			extraNodes20.RemoveRange(extraNodes20.Count + amount, -amount);
			// The trim start is Count less 0.75 of the scaled amount, truncated as when growing
			// (the 3-for-4 rate), and not below 0; the same entries are destroyed and removed.
			num2 = Mathf.Max(0, extraVerticals20_main.Count - (int)((float)(-amount) * 0.75f));
			for (num5 = num2; num5 < extraVerticals20_main.Count; num5++)
			{
				Object.Destroy(extraVerticals20_main[num5].gameObject, 0f);
			}
			for (num6 = num2; num6 < extraVerticals20_zoom.Count; num6++)
			{
				Object.Destroy(extraVerticals20_zoom[num6].gameObject, 0f);
			}
			extraVerticals20_main.RemoveRange(num2, extraVerticals20_main.Count - num2);
			extraVerticals20_zoom.RemoveRange(num2, extraVerticals20_zoom.Count - num2);
		}
	}

	/// <summary>
	/// Works like buildExtraMesh20 for the 30 layout, with its own prefab, holder, lists and
	/// parents; both notes and verticals are spaced by increment20.
	/// </summary>
	public virtual void buildExtraMesh30(int amount)
	{
		amount = (int)((float)amount / 1.5f);
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		int num4 = default(int);
		int num5 = default(int);
		int num6 = default(int);
		if (amount > 0)
		{
			num = 0;
			Vector3 localPosition = default(Vector3);
			float num7 = default(float);
			Vector3 localPosition3 = default(Vector3);
			float num8 = default(float);
			Vector3 localPosition6 = default(Vector3);
			for (; num < amount; num++)
			{
				extraNode = (Transform)Object.Instantiate(ThirtyNotePrefab, ThirtyExtrasHolder.position, ThirtyExtrasHolder.rotation);
				extraNode.parent = ThirtyExtrasHolder;
				num7 = extraNode.localPosition.x + increment20 * (float)extraNodes30.Count;
				localPosition = extraNode.localPosition;
				float num10 = default(float);
				localPosition.x = (num10 = num7);
				Vector3 localPosition7 = default(Vector3);
				extraNode.localPosition = (localPosition7 = localPosition);
				extraNodes30.Add(extraNode);
			}
			num2 = (int)((float)amount * 0.75f);
			for (num3 = 0; num3 < num2; num3++)
			{
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher30.position, verticalPrefabRotationMatcher30.rotation);
				extraVerticals30_main.Add(extraNode);
				extraNode.parent = verts_30_main_parent;
				extraNode.gameObject.layer = mainOnly;
				num8 = extraNode.localPosition.x + increment20 * 1.3333334f * (float)extraVerticals30_main.Count;
				localPosition3 = extraNode.localPosition;
				float num11 = default(float);
				localPosition3.x = (num11 = num8);
				Vector3 localPosition8 = default(Vector3);
				extraNode.localPosition = (localPosition8 = localPosition3);
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher30.position, verticalPrefabRotationMatcher30.rotation);
				extraVerticals30_zoom.Add(extraNode);
				extraNode.parent = verts_30_zoom_parent;
				float num12 = (localPosition6 = extraNode.localPosition).x + increment20 * 1.3333334f * (float)extraVerticals30_zoom.Count;
				Vector3 vector = localPosition6;
				float value = default(float);
				vector.x = (value = num12);
				localPosition6 = vector;
				Vector3 localPosition9 = default(Vector3);
				extraNode.localPosition = (localPosition9 = localPosition6);
				extraNode.gameObject.layer = zoomCam;
			}
		}
		else
		{
			if (extraNodes30.Count < -amount)
			{
				return;
			}
			for (num4 = extraNodes30.Count + amount; num4 < extraNodes30.Count; num4++)
			{
				Object.Destroy(extraNodes30[num4].gameObject, 0f);
			}
			extraNodes30.RemoveRange(extraNodes30.Count + amount, -amount);
			// Example: with 8 verticals and a scaled amount of -6, the start is 8 - (int)4.5 = 4,
			// so 4 pairs go.
			num2 = Mathf.Max(0, extraVerticals30_main.Count - (int)((float)(-amount) * 0.75f));
			for (num5 = num2; num5 < extraVerticals30_main.Count; num5++)
			{
				Object.Destroy(extraVerticals30_main[num5].gameObject, 0f);
			}
			for (num6 = num2; num6 < extraVerticals30_zoom.Count; num6++)
			{
				Object.Destroy(extraVerticals30_zoom[num6].gameObject, 0f);
			}
			extraVerticals30_main.RemoveRange(num2, extraVerticals30_main.Count - num2);
			extraVerticals30_zoom.RemoveRange(num2, extraVerticals30_zoom.Count - num2);
		}
	}

	/// <summary>
	/// Works like buildExtraMesh30 for the 33 layout, also spaced by increment20.
	/// </summary>
	public virtual void buildExtraMesh33(int amount)
	{
		amount = (int)((float)amount / 1.5f);
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		int num4 = default(int);
		int num5 = default(int);
		int num6 = default(int);
		if (amount > 0)
		{
			num = 0;
			Vector3 localPosition = default(Vector3);
			float num7 = default(float);
			Vector3 localPosition3 = default(Vector3);
			float num8 = default(float);
			Vector3 localPosition6 = default(Vector3);
			for (; num < amount; num++)
			{
				extraNode = (Transform)Object.Instantiate(ThirtyThreeNotePrefab, ThirtyThreeExtrasHolder.position, ThirtyThreeExtrasHolder.rotation);
				extraNode.parent = ThirtyThreeExtrasHolder;
				num7 = extraNode.localPosition.x + increment20 * (float)extraNodes33.Count;
				localPosition = extraNode.localPosition;
				float num10 = default(float);
				localPosition.x = (num10 = num7);
				Vector3 localPosition7 = default(Vector3);
				extraNode.localPosition = (localPosition7 = localPosition);
				extraNodes33.Add(extraNode);
			}
			num2 = (int)((float)amount * 0.75f);
			for (num3 = 0; num3 < num2; num3++)
			{
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher33.position, verticalPrefabRotationMatcher33.rotation);
				extraVerticals33_main.Add(extraNode);
				extraNode.parent = verts_33_main_parent;
				extraNode.gameObject.layer = mainOnly;
				num8 = extraNode.localPosition.x + increment20 * 1.3333334f * (float)extraVerticals33_main.Count;
				localPosition3 = extraNode.localPosition;
				float num11 = default(float);
				localPosition3.x = (num11 = num8);
				Vector3 localPosition8 = default(Vector3);
				extraNode.localPosition = (localPosition8 = localPosition3);
				extraNode = (Transform)Object.Instantiate(verticalPrefab, verticalPrefabRotationMatcher33.position, verticalPrefabRotationMatcher33.rotation);
				extraVerticals33_zoom.Add(extraNode);
				extraNode.parent = verts_33_zoom_parent;
				float num12 = (localPosition6 = extraNode.localPosition).x + increment20 * 1.3333334f * (float)extraVerticals33_zoom.Count;
				Vector3 vector = localPosition6;
				float value = default(float);
				vector.x = (value = num12);
				localPosition6 = vector;
				Vector3 localPosition9 = default(Vector3);
				extraNode.localPosition = (localPosition9 = localPosition6);
				extraNode.gameObject.layer = zoomCam;
			}
		}
		else
		{
			if (extraNodes33.Count < -amount)
			{
				return;
			}
			for (num4 = extraNodes33.Count + amount; num4 < extraNodes33.Count; num4++)
			{
				Object.Destroy(extraNodes33[num4].gameObject, 0f);
			}
			extraNodes33.RemoveRange(extraNodes33.Count + amount, -amount);
			// Max keeps the start valid when the trim asks for more verticals than exist: 2
			// verticals and a scaled amount of -6 give start 0, removing both.
			num2 = Mathf.Max(0, extraVerticals33_main.Count - (int)((float)(-amount) * 0.75f));
			for (num5 = num2; num5 < extraVerticals33_main.Count; num5++)
			{
				Object.Destroy(extraVerticals33_main[num5].gameObject, 0f);
			}
			for (num6 = num2; num6 < extraVerticals33_zoom.Count; num6++)
			{
				Object.Destroy(extraVerticals33_zoom[num6].gameObject, 0f);
			}
			extraVerticals33_main.RemoveRange(num2, extraVerticals33_main.Count - num2);
			extraVerticals33_zoom.RemoveRange(num2, extraVerticals33_zoom.Count - num2);
		}
	}

	/// <summary>
	/// Calls DoTrigger on every entry of vectorButtonList in array order; an empty array does
	/// nothing.
	/// </summary>
	public virtual void updateVectors()
	{
		int num = 0;
		TriggerVectorRedraw[] array = vectorButtonList;
		int num2 = array.Length;
		for (; num < num2; num++)
		{
			array[num].DoTrigger();
		}
	}

	/// <summary>
	/// Turns the main and strip cameras on or off together. The zoom camera follows only when
	/// useSmalScreenLayout is 0, so in the small-screen layout it keeps its current state.
	/// </summary>
	public virtual void enableBaseCameras(bool state)
	{
		myCamera.enabled = state;
		stripCamera.enabled = state;
		if (useSmalScreenLayout == 0)
		{
			zoomCamera.enabled = state;
		}
	}

	/// <summary>
	/// Coroutine that opens the sharing screen and finishes once socialResult is non-empty.
	/// </summary>
	public virtual IEnumerator showSharing()
	{
		SocialManager sm;
		// The first step only waits a frame, so nothing changes until the coroutine resumes.
		yield return null;
		// Clearing the result before the wait keeps a value left from an earlier session from
		// ending this one at once.
		socialResult = string.Empty;
		isSharing = true;
		sharingCamera.enabled = true;
        // Stores the working strip in prefs slot 0 before the sharing UI initialises.
        audioManager.SaveStripToPrefs(0);
        sm = (SocialManager) sharingCamera.GetComponent(typeof(SocialManager));
        sm.SendMessage("InitUI");
        // socialResult is written by other code; this loop only checks it once per frame.
        while (socialResult.Length == 0)
		{
			yield return null;
		}
		isSharing = false;
		sharingCamera.enabled = false;
        yield break;
	}

	/// <summary>
	/// Reverses showPlayer's setup: ends the player, turns its camera off, brings back the base
	/// cameras and resets ambient light to full white.
	/// </summary>
	public virtual void hidePlayer()
	{
		playerCameraScript.finishWithPlayer();
		playerCamera.enabled = false;
		enableBaseCameras(true);
		RenderSettings.ambientLight = new Color(1f, 1f, 1f);
	}

	/// <summary>
	/// Coroutine that opens the strip player and finishes after playerResult is set. isWeb is
	/// copied to AudioManager.waitingForStripLoad and decides whether the strip is reloaded
	/// afterwards.
	/// </summary>
	public virtual IEnumerator showPlayer(bool isWeb)
	{
		bool flag = true;
		yield return null;
		AudioManager.waitingForStripLoad = isWeb;
		playerCameraScript.haveSetStripData = true;
		// After the rewind, the timeline target is placed at x = -0.01, just left of zero, before
		// the player starts.
		rewindTimeline();
		float num = default(float);
		float num2 = num = -0.01f;
		Vector3 localPosition = default(Vector3);
		Vector3 vector = localPosition = timeLineTarget.localPosition;
		float no = default(float);
		vector.x = (no = num2);
		Vector3 localPosition2 = default(Vector3);
		timeLineTarget.localPosition = (localPosition2 = vector);
		playerResult = string.Empty;
		isPlaying = true;
		playerCamera.enabled = true;
		enableBaseCameras(false);
		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
		// The return value matters below: a restore from slot 0 happens only if this save
		// succeeded.
		bool didSaveToPrefs = audioManager.SaveStripToPrefs(0);
		// InitPlayer runs as its own coroutine and is not waited on; the loop below waits on
		// playerResult instead.
		StartCoroutine_Auto(playerCameraScript.InitPlayer(false, string.Empty));
        while (playerResult.Length == 0)
        {
            yield return null;
        }

        // For a web session that did not end with "DoEdit", the strip saved to slot 0 at open is
        // loaded back. A "DoEdit" result, or a non-web session, keeps whatever is loaded at that
        // point.
        if (isWeb == flag)
        {
            if (!(playerResult == "DoEdit"))
            {
                if (didSaveToPrefs == flag)
                {
                    audioManager.LoadStripFromPrefs(0);
                }
            }
        }

		// isPlaying is cleared before hidePlayer, then the note display is refreshed for whichever
		// strip is now loaded.
		isPlaying = false;
		hidePlayer();
		audioManager.UpdateNoteDisplay();
        yield break;
	}

	/// <summary>
	/// Only with currentStripSize 30 does anything change. pianoMode30 0 shows the old letter set
	/// and hides the new one; any other mode does the reverse. Other strip sizes leave both sets as
	/// they are.
	/// </summary>
	public virtual void redoHingeVisibility()
	{
		int num = currentStripSize;
        if (num == 30)
        {
            if (pianoMode30 == 0)
            {
                int num2 = 0;
                GameObject[] paperStrip_30Letters_Old = PaperStrip_30Letters_Old;
                int num3 = paperStrip_30Letters_Old.Length;
                for (; num2 < num3; num2++)
                {
                    paperStrip_30Letters_Old[num2].SetActive(true);
                }
                int num4 = 0;
                GameObject[] paperStrip_30Letters_New = PaperStrip_30Letters_New;
                int num5 = paperStrip_30Letters_New.Length;
                for (; num4 < num5; num4++)
                {
                    paperStrip_30Letters_New[num4].SetActive(false);
                }
            }
            else
            {
                int num6 = 0;
                GameObject[] paperStrip_30Letters_Old2 = PaperStrip_30Letters_Old;
                int num7 = paperStrip_30Letters_Old2.Length;
                for (; num6 < num7; num6++)
                {
                    paperStrip_30Letters_Old2[num6].SetActive(false);
                }
                int num8 = 0;
                GameObject[] paperStrip_30Letters_New2 = PaperStrip_30Letters_New;
                int num9 = paperStrip_30Letters_New2.Length;
                for (; num8 < num9; num8++)
                {
                    paperStrip_30Letters_New2[num8].SetActive(true);
                }
            }
        }
	}

	/// <summary>
	/// Marks the utils, paste and save/load buttons inactive and repaints each with baseButtonColor
	/// and its own second colour: yellow for utils, green for the other two.
	/// </summary>
	public virtual void resetFlyoutColours()
	{
		UIUtilsButton.isActive = false;
		UIUtilsButton.UpdateColor(baseButtonColor, Color.yellow);
		UIPasteButton.isActive = false;
		UIPasteButton.UpdateColor(baseButtonColor, Color.green);
		UISaveLoadButton.isActive = false;
		UISaveLoadButton.UpdateColor(baseButtonColor, Color.green);
	}

	/// <summary>
	/// Coroutine for the help screen. It stops preview and timeline playback first and, having no
	/// initial yield, does all its setup in the frame it starts.
	/// </summary>
	public virtual IEnumerator showHelp()
	{
		bool flag = true;
		HelpManager hm;
		if (timelinePreviewPlaying == flag)
		{
			timelinePreviewPlaying = false;
			doTimelinePreviewPlay = false;
		}
		if (timelinePlaying == flag)
		{
			timelinePlaying = false;
			doTimelinePlay = false;
		}
		helpResult = string.Empty;
		isHelping = true;
		helpCamera.enabled = true;
        hm = (HelpManager) helpCamera.GetComponent(typeof(HelpManager));
        hm.SendMessage("InitUI");
        // helpResult is written by other code; until then the camera and isHelping stay on.
        while (helpResult.Length == 0)
		{
			yield return null;
		}
		isHelping = false;
		helpCamera.enabled = false;
        yield break;
	}

	/// <summary>
	/// Linear search of a UnityScript Array for an int. Each element is unboxed as Int32 and
	/// compared; it returns true on the first match, and false for an empty array or no match.
	/// </summary>
	public virtual bool contains(Array doneArray, int mnct)
	{
		int num = default(int);
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(doneArray);
		while (enumerator.MoveNext())
		{
			num = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(enumerator.Current);
			if (num == mnct)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Coroutine for a one-button alert. Buttons 0 and 1 are hidden with their borders off, and
	/// only button 2, labelled OK, shows its border; the names and texts of the hidden buttons are
	/// still set.
	/// </summary>
	public virtual IEnumerator showAlert(string title, string message1, string message2)
	{
		bool flag = true;
		// Clearing the result first makes the wait below block until a new one is written; its
		// value is not inspected afterwards.
		alertResult = string.Empty;
		alertCamera.enabled = true;
		isAlerting = true;
		alertManager.init();
		alertManager.titleText.text = title;
		alertManager.bodyText0.text = message1;
		alertManager.bodyText1.text = message2;
		alertManager.button0go.SetActive(false);
		alertManager.button0_border.enabled = false;
		alertManager.button0.buttonName = "Cancel";
		alertManager.button0txt.text = "Cancel";
		alertManager.button1go.SetActive(false);
		alertManager.button1.buttonName = "Save";
		alertManager.button1txt.text = "Save";
		alertManager.button1_border.enabled = false;
		alertManager.button2.buttonName = "OK";
		alertManager.button2txt.text = "OK";
		alertManager.button2_border.enabled = flag;
		while (alertResult.Length == 0)
		{
			yield return null;
		}
		alertCamera.enabled = false;
		isAlerting = false;
        yield break;
	}

	/// <summary>
	/// Opens the keyboard entry screen and returns at once, unlike the alert coroutines; closing is
	/// left to endKeyboardEntryData.
	/// </summary>
	public virtual void showKeyboardEntryData(string title, string filename)
	{
		keyboardEntryResult = string.Empty;
		keyboardEntryCamera.enabled = true;
		isKeyboardEntering = true;
		keyboardEntryManager.init(filename);
		keyboardEntryManager.titleText.text = title;
	}

	/// <summary>
	/// Closes the keyboard entry screen; keyboardEntryResult is not cleared here.
	/// </summary>
	public virtual void endKeyboardEntryData()
	{
		keyboardEntryCamera.enabled = false;
		isKeyboardEntering = false;
	}

	/// <summary>
	/// Also clears keyboardEntryResult, so the file browser shares that result field with keyboard
	/// entry; only the camera and flag differ.
	/// </summary>
	public virtual void showFileBrowser(string filename)
	{
		keyboardEntryResult = string.Empty;
		filebrowseEntryCamera.enabled = true;
		isFileBrowsingHappening = true;
		browserEntryManager.init(filename);
	}

	/// <summary>
	/// Counterpart of showFileBrowser; keyboardEntryResult is not touched.
	/// </summary>
	public virtual void endFileBrowser()
	{
		filebrowseEntryCamera.enabled = false;
		isFileBrowsingHappening = false;
	}

	/// <summary>
	/// Case-insensitive comparison through ToLower under the current culture, used as the sort
	/// comparison in SortByName: "apple" against "Banana" gives a negative value.
	/// </summary>
	public virtual int CompareStrings(string x, string y)
	{
		return x.ToLower().CompareTo(y.ToLower());
	}

	/// <summary>
	/// Reorders the given array in place by file name, ignoring case.
	/// </summary>
	public virtual void SortByName(System.IO.FileInfo[] list)
	{
        string text = default(string);
		System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<System.IO.FileInfo> list3 = new System.Collections.Generic.List<System.IO.FileInfo>();
		// list3 keeps the original order, so writing into list below cannot lose an entry before
		// it is matched.
		foreach (System.IO.FileInfo fileInfo in list)
		{
			list2.Add(fileInfo.Name);
			list3.Add(fileInfo);
		}
		// List.Sort is not stable, so names that differ only in case may come out in either order;
		// each is still paired with its own FileInfo by exact match below.
		list2.Sort(CompareStrings);

        int num2 = default(int);
		// For each sorted name, the first FileInfo with exactly that name is written to slot i.
		// This takes up to n × n comparisons, so 100 files need up to 10,000.
		for (int i = 0; i < list2.Count; i++)
		{
			for (num2 = 0; num2 < list3.Count; num2++)
			{
				text = list2[i];
                if (text == list3[num2].Name)
				{
					list[i] = list3[num2];
					break;
				}
			}
		}
        list3.Clear();
        list2.Clear();
	}

	/// <summary>
	/// Coroutine behind the load screen. It may first ask whether to save unsaved changes, then
	/// lists the .mbc files and waits for pickedFilename. It then handles Cancel, AutoSave or a
	/// file load.
	/// </summary>
	public virtual IEnumerator loadData()
	{
		bool ajf = true;
        
        yield return null;
		audioManager.StartTimelineMove = ajf;
		// With unsaved changes, a three-button alert appears. Cancel ends the coroutine with
		// nothing loaded; Save runs saveData(false) to completion first; Discard or any other
		// result goes straight on.
		if (audioManager.saveFlagDirty == ajf)
		{
			alertResult = string.Empty;
			alertCamera.enabled = true;
			isAlerting = true;
			alertManager.init();
			alertManager.titleText.text = "Unsaved changes detected";
			alertManager.bodyText0.text = "Current Strip hasn't been saved.";
			alertManager.bodyText1.text = "Do you want to save your changes?";
			alertManager.button0go.SetActive(ajf);
			alertManager.button0_border.enabled = ajf;
			alertManager.button0.buttonName = "Cancel";
			alertManager.button0txt.text = "Cancel";
			alertManager.button1go.SetActive(ajf);
			alertManager.button1.buttonName = "Save";
			alertManager.button1txt.text = "Save";
			alertManager.button1_border.enabled = ajf;
			alertManager.button2.buttonName = "Discard";
			alertManager.button2txt.text = "Discard";
			alertManager.button2_border.enabled = ajf;
			while (alertResult.Length == 0)
			{
				yield return null;
			}
			if (alertResult == "Cancel")
			{
				alertCamera.enabled = false;
				this.isAlerting = false;
                yield break;
			}
			if (alertResult == "Save")
			{
				// Yielding the started coroutine suspends loadData until saveData finishes.
				yield return StartCoroutine_Auto(saveData(false));
			}
			alertCamera.enabled = false;
			isAlerting = false;
			yield return null;
		}
		isLoading = true;
		// The timeline and strip positions are kept so they can be put back after the loader
		// closes, whatever is picked.
		storedTimeline = timeLineTarget.localPosition;
		storedStripPosition = strip.localPosition;
		string fileName = audioManager.currentStrip.name;
		keyboardOutput = string.Empty;
        string filePath = string.Empty;
        // Mac store builds use the app's persistent data folder; other builds use a
        // MusicBoxComposer folder in the user's Documents, created if missing.
        if (isMacStore)
        {
            filePath = Application.persistentDataPath + "/";
        }
        else
        {
            filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        }
        if (!System.IO.Directory.Exists (filePath)) System.IO.Directory.CreateDirectory (filePath);
		System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(filePath);
		// Only files in the top folder are read, and they are sorted by name before listing.
		System.IO.FileInfo[] array = directoryInfo.GetFiles();
        SortByName(array);

        Array origTimingArray = new Array();
		Array sortedTimingArray = new Array();
		string filenameOnly = default(string);
		// This empty check counts every file, so a folder holding only non-.mbc files still opens
		// the loader, with an empty list.
		if (array.Length == 0)
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1f, 1f, 1f);
			enableBaseCameras(true);
            yield break;
		}
		intFileCount = array.Length;
		pickedFilename = string.Empty;
		Array gos = new Array();
		Array childers = new Array();
		int num = 0;
		Vector3 zero = Vector3.zero;
		Transform fileNode = null;
		FileLoadScript component = null;
		SetVColor component2 = null;
		// sortByDate is set false right here, so the test below always passes and the name listing
		// runs.
		sortByDate = false;
		if (sortByDate != ajf)
		{
			manageLoaderStrips.fileNameList.Clear();
			int num2 = 0;
			System.IO.FileInfo[] array2 = array;
			int num3 = array2.Length;
			System.IO.FileInfo[] array3 = array2;
			for (; num2 < num3; num2++)
			{

				// Only .mbc files are listed, with the extension removed. The match is
				// case-sensitive, so ".MBC" is skipped, and num counts only the listed files for
				// the File Count label.
				if (System.IO.Path.GetExtension(array3[num2].FullName) != ".mbc")
				{
					continue;
				}
				filenameOnly = System.IO.Path.GetFileNameWithoutExtension(array3[num2].FullName);
				manageLoaderStrips.fileNameList.Add(filenameOnly);
				manageLoaderStrips.fileDateList.Add(array3[num2].LastWriteTime.ToShortDateString() + " " + array3[num2].LastWriteTime.ToShortTimeString());
				num++;
			}
		}
		// The name list is padded with empty strings to at least seven entries: 3 files give 3
		// names and 4 blanks.
		while (manageLoaderStrips.fileNameList.Count < 7)
		{
			manageLoaderStrips.fileNameList.Add(string.Empty);
		}
		manageLoaderStrips.initStrips();
		fileCount.text = "File Count: " + num.ToString();
		FileLoadCameraScript.fileLoadGOs = childers;
		FileLoadCameraScript.openTime = Time.time;
		manageLoaderStrips.positionStrips();
		filloadscript.Init();
		loadingCamera.enabled = true;
		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
		enableBaseCameras(false);
		yield return null;
		// pickedFilename was cleared above and is written by other code; the coroutine stays here
		// until it is non-empty.
		while (pickedFilename.Length == 0)
		{
			yield return null;
		}
		audioManager.StartTimelineMove = ajf;
		manageLoaderStrips.fileNameList.Clear();
		float num5 = default(float);
		// The timeline target and strip x are restored from the values kept before the loader
		// opened.
		float num6 = num5 = storedTimeline.x;
		Vector3 localPosition = default(Vector3);
		Vector3 vector = localPosition = timeLineTarget.localPosition;
		float no = default(float);
		vector.x = (no = num6);
		Vector3 localPosition2 = default(Vector3);
		timeLineTarget.localPosition = (localPosition2 = vector);
		float num7 = default(float);
		float num8 = num7 = storedStripPosition.x;
		Vector3 localPosition3 = default(Vector3);
		Vector3 vector2 = localPosition3 = strip.localPosition;
		float no2 = default(float);
		vector2.x = (no2 = num8);
		Vector3 localPosition4 = default(Vector3);
		strip.localPosition = (localPosition4 = vector2);
		if (timelinePreviewPlaying == ajf)
		{
			timelinePreviewPlaying = false;
			doTimelinePreviewPlay = false;
		}
		// "Cancel" closes the loader and re-applies the layout for the current strip's size, with
		// nothing loaded.
		if (pickedFilename == "Cancel")
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1f, 1f, 1f);
			enableBaseCameras(true);
			filloadscript.turnOffLoaderButtons();
			currentStripSize = audioManager.currentStrip.stripSize;
			setLayoutStripSize(false, false);
			audioManager.cleanUpLoadingData();
            yield break;
		}
		// "AutoSave" loads the backup in prefs slot 0 and clears the dirty flag, without reading
		// any file.
		if (pickedFilename == "AutoSave")
		{
			isLoading = false;
			loadingCamera.enabled = false;
			RenderSettings.ambientLight = new Color(1f, 1f, 1f);
			enableBaseCameras(true);
			audioManager.LoadStripFromPrefs(0);
			audioManager.saveFlagDirty = false;
			audioManager.UpdateNoteDisplay();
			showStatus("Autobackup Loaded");
			filloadscript.turnOffLoaderButtons();
			audioManager.cleanUpLoadingData();
            yield break;
		}
		// Before a file load replaces a strip that has notes, that strip is saved to prefs slot 0,
		// the slot the "AutoSave" choice reads.
		if (audioManager.currentStrip.noteArray.Count != 0)
		{
			audioManager.SaveStripToPrefs(0);
		}
		fileName = pickedFilename;
		if (fileName.Length != 0)
		{
			// The picked name is passed through StripIllegalCharacters before loading. The tempo
			// labels show one decimal, so 120 reads "120.0".
			fileName = StripIllegalCharacters(fileName);
			isLoading = false;
			if (audioManager.currentStrip.noteArray.Count != 0)
			{
				audioManager.SaveStripToPrefs(0);
			}
			audioManager.LoadStripFromFile(fileName, 0);
			PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
			PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
			showStatus("Loaded " + fileName);
		}
		isLoading = false;
		AudioManager.activeStripIndex = 0;
		loadingCamera.enabled = false;
		RenderSettings.ambientLight = new Color(1f, 1f, 1f);
		enableBaseCameras(true);
		filloadscript.turnOffLoaderButtons();
		audioManager.UpdateNoteDisplay();
		audioManager.StartTimelineMove = ajf;
		int num9 = default(int);
		// After a load, the timeline target goes to x = -1, and the camera, strip length and scrub
		// position are reset for the new strip.
		float num10 = num9 = -1;
		Vector3 localPosition5 = default(Vector3);
		Vector3 vector3 = localPosition5 = timeLineTarget.localPosition;
		float no3 = default(float);
		vector3.x = (no3 = num10);
		Vector3 localPosition6 = default(Vector3);
		timeLineTarget.localPosition = (localPosition6 = vector3);
		resetCameraPosition();
		AudioManager.stripLength = audioManager.getEndTimeRangeClamped();
		makeSureScrubIsOnScreen();
		audioManager.cleanUpLoadingData();
        yield break;
	}

	/// <summary>
	/// Returns the enumerator of a ge built from doSaveAs and this component, so the save runs as a
	/// coroutine; loadData starts it with false and waits on it.
	/// </summary>
	public virtual IEnumerator saveData(bool doSaveAs)
	{
		return new ge(doSaveAs, this).GetEnumerator();
	}

	/// <summary>
	/// Drops control characters and the characters Windows, Mac or Linux refuse in a file name, so
	/// a strip saved on one can be shared with the others.
	/// </summary>
	public virtual string StripIllegalCharacters(string name)
	{
		// Besides these nine characters, every character below a space (codes 0 to 31, such as tab
		// and newline) is dropped too.
		string illegal = "\\/:*?\"<>|";
		string result = string.Empty;
		foreach (char c in name)
		{
			if (c < ' ' || illegal.IndexOf(c) >= 0) continue;
			// Example: "My:Song?" becomes "MySong", and a name made only of dropped characters
			// returns an empty string.
			result += c;
		}
		return result;
	}
}
