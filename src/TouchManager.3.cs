/*
 * Keeps the strip's on-screen geometry in step with its size and length. Extending or reducing
 * goes extendStripLength → buildStripForLength → updateResizeElements. updateResizeElements refits
 * the touch collider, background pieces and strip camera to the strip's right end, then sizes the
 * vertical lines through pixelsWidth and calcWorldUnit and widens the top-strip markers.
 * resetExtraStripLength removes the added length and also ends in updateResizeElements. Each of
 * the strip sizes 15, 20, 30 and 33 has its own node and line lists, chosen by
 * audioManager.currentStrip.stripSize, while worldUnit and the stored screen size and camera form
 * a cache shared by every pixel-width call.
 */
using UnityEngine;

public partial class TouchManager : MonoBehaviour {


	public virtual void updateTopStripNoteWidths(){
		// The same factor updateTopStripIndicatorWidth computes. It grows with
		// stripCamScript.right and with the screen's height-to-width ratio, so note markers and
		// playhead markers keep matching widths when either changes.
		float 
		strip_cam_units = stripCamScript.right / 52.7789f * (Screen.height*1f/Screen.width) * 1.2f;

		foreach (Note note in audioManager.currentStrip.noteArray) {
			// Enumerates each entry of the note's noteIndicator and sets only its x scale, leaving
			// y and z as they were.
			foreach (Transform thisIndicator in note.noteIndicator) {
				float newScale = 1 * strip_cam_units;
				
				Vector3 scale = thisIndicator.localScale;
				scale.x = newScale;
				thisIndicator.localScale = scale;
			}

		}

	}




	public virtual float calcWorldUnit(Camera cam) {
		// The cached worldUnit is reused only while it differs from 1 and the screen size and
		// camera match the stored ones; any resize, another camera or a worldUnit of exactly 1
		// forces a recompute.
		if (!(worldUnit != 1 && Screen.width == storedwidth && Screen.height == storedheight && cam == storedcamera)){
			// Projecting screen pixels (0,0) and (1,1) at depth 10 and taking the x gap gives the
			// world width of one pixel for this camera. For an orthographic camera of size 5 on a
			// 1000-pixel-tall screen, that is 10 / 1000 = 0.01.
			var p1 = cam.ScreenToWorldPoint(	new Vector3(0, 0, 10));
			var p2 = cam.ScreenToWorldPoint(	new Vector3(1, 1, 10));
			worldUnit = Mathf.Abs((p2 - p1).x);	
			 		
			// Filled only while screenRatio is negative or NaN, so once it holds a nonnegative
			// value, later recomputes leave it alone. The product is the screen's width in world
			// units.
			if (!(screenRatio >= 0))
				screenRatio = Screen.width * worldUnit;

			storedwidth= Screen.width;
			storedheight = Screen.height;
			storedcamera = cam;
			
			return worldUnit;
		}
		else{
			// On a cache hit the result is 0 rather than the cached value; pixelsWidth reads the
			// worldUnit field instead of the return value.
			return default(float);
		}
	}

	public virtual float pixelsWidth(int lineWidthx, Camera cam) {
		// Called for its side effect of refreshing worldUnit. The return value is dropped, so the
		// field holds the current pixel size whether or not the cache hit.
		calcWorldUnit(cam);

		if (IsRetinaClass) { retinaMultiplerResult = retinaMultipler; } else { retinaMultiplerResult = 1; }
		// Example: worldUnit 0.01, lineWidthx 2, no retina and localScaleValues 0.5 give 1 * 2 *
		// (0.01 / 0.5) = 0.04 local units. retinaMultiplerResult is left set as a side effect.
		return retinaMultiplerResult * lineWidthx * (worldUnit / localScaleValues);
	}




	/// <summary>
	/// Gives every vertical line of the given strip size a 2-pixel width and a fixed height,
	/// covering both the fixed sets and the extra ones added for longer strips. Main-view lines are
	/// measured with myCamera and zoom-view lines with zoomCamera. A value of which other than 15,
	/// 20, 30 or 33 changes nothing.
	/// </summary>
	public virtual void resizeVerticalLines(int which){
		if (which == 15){
			// Each loop uses one camera, so the worldUnit cache is recomputed at most on the first
			// line after a camera switch and reused for the rest of that loop.
			foreach (Transform dingdong in verts_15_main_parent){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 7.100007f;
				// localScale is read again after x is written, so the result keeps the new x, sets
				// y and leaves z unchanged.
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in verts_15_zoom_parent){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 7.100007f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
			
			

			foreach (Transform dingdong in extraVerticals15_main){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 7.100007f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in extraVerticals15_zoom){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 7.100007f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
		}
		else if (which == 20){
			// Strip sizes 20, 30 and 33 share the 8.640004 height; only size 15 uses 7.100007.
			foreach (Transform dingdong in verts_20_main_parent){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in verts_20_zoom_parent){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
			

			foreach (Transform dingdong in extraVerticals20_main){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in extraVerticals20_zoom){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
		}
		else if (which == 30){
			foreach (Transform dingdong in verts_30_main_parent){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in verts_30_zoom_parent){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
			

			foreach (Transform dingdong in extraVerticals30_main){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in extraVerticals30_zoom){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
		}
		else if (which == 33){
			foreach (Transform dingdong in verts_33_main_parent){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in verts_33_zoom_parent){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
			

			foreach (Transform dingdong in extraVerticals33_main){
				float theWidth_main = pixelsWidth(2,myCamera);
				Vector3 scale_main = dingdong.localScale;
				scale_main.x = theWidth_main;
				dingdong.localScale = scale_main;
				
				float theY_main = 8.640004f;
				Vector3 scaleY_main = dingdong.localScale;
				scaleY_main.y = theY_main;
				dingdong.localScale = scaleY_main;
				
				
			}
			
			foreach (Transform dingdong in extraVerticals33_zoom){
				float theWidth_zoom = pixelsWidth(2,zoomCamera);
				Vector3 scale_zoom = dingdong.localScale;
				scale_zoom.x = theWidth_zoom;
				dingdong.localScale = scale_zoom;
				
				float theY_zoom = 8.640004f;
				Vector3 scaleY_zoom = dingdong.localScale;
				scaleY_zoom.y = theY_zoom;
				dingdong.localScale = scaleY_zoom;
				
			}
		}
	}




	/// <summary>
	/// Finds the strip's right end and refits everything that spans it. The left edge comes from
	/// leftResizingExtentNotes for the collider and from leftResizingExtent for the background and
	/// camera.
	/// </summary>
	public virtual void updateResizeElements() {
		var leftExtentPos = leftResizingExtent.position;
		var leftExtentNotesPos = leftResizingExtentNotes.position;

		if (audioManager.currentStrip.stripSize == 15){
			// The right end defaults to the last fixed column. When extra nodes exist, the loop
			// leaves toMax at the final child of the newest extra node, or at last15item if that
			// node has no children.
			var toMax = last15item;
			if (extraNodes15.Count > 0){
				foreach (Transform z in extraNodes15[extraNodes15.Count-1]){
					toMax = z;
				}
			}
				
			// The renderer's world-bounds max is the right-hand point all three resizers stretch
			// to, and the point where both buttons are placed.
			var toMaxbounds = toMax.renderer.bounds.max;
			resizeCollider(notesTouch15, leftExtentNotesPos, toMaxbounds);
			resizeObjects(stripBGElements, leftExtentPos, toMaxbounds);
			resizeCamera(stripCamera, leftExtentPos, toMaxbounds);
			
			extendButtonTrans.position = toMax.renderer.bounds.max;
			
			// Both buttons start at the right end. The reduce button's z is then moved to the
			// bounds' minimum z, so the two differ only in depth.
			reduceButtonTrans.position = toMax.renderer.bounds.max;
			var thepos15 = reduceButtonTrans.position;
			thepos15.z = toMax.renderer.bounds.min.z; // come from behind
			reduceButtonTrans.position = thepos15;
		}
		else if (audioManager.currentStrip.stripSize == 20){
			var toMax = last20item;
			if (extraNodes20.Count > 0){
				foreach (Transform z in extraNodes20[extraNodes20.Count-1]){
					toMax = z;
				}
			}
				
			var toMaxbounds = toMax.renderer.bounds.max;
			resizeCollider(notesTouch20, leftExtentNotesPos, toMaxbounds);
			resizeObjects(stripBGElements, leftExtentPos, toMaxbounds);
			resizeCamera(stripCamera, leftExtentPos, toMaxbounds);
			
			extendButtonTrans.position = toMax.renderer.bounds.max;
			
			reduceButtonTrans.position = toMax.renderer.bounds.max;
			var thepos20 = reduceButtonTrans.position;
			thepos20.z = toMax.renderer.bounds.min.z;
			reduceButtonTrans.position = thepos20;
		}
		else if (audioManager.currentStrip.stripSize == 30){
			var toMax = last30item;
			if (extraNodes30.Count > 0){
				foreach (Transform z in extraNodes30[extraNodes30.Count-1]){
					toMax = z;
				}
			}
				
			var toMaxbounds = toMax.renderer.bounds.max;
			resizeCollider(notesTouch30, leftExtentNotesPos, toMaxbounds);
			resizeObjects(stripBGElements, leftExtentPos, toMaxbounds);
			resizeCamera(stripCamera, leftExtentPos, toMaxbounds);
			
			extendButtonTrans.position = toMax.renderer.bounds.max;
			
			reduceButtonTrans.position = toMax.renderer.bounds.max;
			var thepos30 = reduceButtonTrans.position;
			thepos30.z = toMax.renderer.bounds.min.z;
			reduceButtonTrans.position = thepos30;
		}
		else if (audioManager.currentStrip.stripSize == 33){
			var toMax = last33item;
			if (extraNodes33.Count > 0){
				foreach (Transform z in extraNodes33[extraNodes33.Count-1]){
					toMax = z;
				}
			}
				
			var toMaxbounds = toMax.renderer.bounds.max;
			resizeCollider(notesTouch33, leftExtentNotesPos, toMaxbounds);
			resizeObjects(stripBGElements, leftExtentPos, toMaxbounds);
			resizeCamera(stripCamera, leftExtentPos, toMaxbounds);
			
			extendButtonTrans.position = toMax.renderer.bounds.max;
			
			reduceButtonTrans.position = toMax.renderer.bounds.max;
			var thepos33 = reduceButtonTrans.position;
			thepos33.z = toMax.renderer.bounds.min.z;
			reduceButtonTrans.position = thepos33;
		}


		// Runs after the size block whatever the size. A size outside the four leaves the
		// collider, background, camera and buttons where they were, but still runs these updates.
		resizeVerticalLines( audioManager.currentStrip.stripSize );

		makeSureScrubIsOnScreen();
		
		// Resize current strip top indicator
		updateTopStripIndicatorWidth();
		
		// Resize all note indicators
		updateTopStripNoteWidths();
	}


	



	// remove all extra nodes and their vertical lines.
	public virtual void resetExtraStripLength() {
		// Only the current size's lists are emptied. stripLength is not changed here, so callers
		// own any length bookkeeping.
		var cl = default(int);
		
		if (audioManager.currentStrip.stripSize == 15){

			for (cl = 0; cl < extraNodes15.Count; cl++){
				// Destroy with delay 0 still removes the object only at the end of the frame. The
				// list is cleared right after, so updateResizeElements sees no extra nodes and
				// measures from last15item.
				Destroy(extraNodes15[cl].gameObject,0);
			}
			extraNodes15.Clear();
			
			for (cl = 0; cl < extraVerticals15_main.Count; cl++){
				Destroy(extraVerticals15_main[cl].gameObject,0);
			}
			extraVerticals15_main.Clear();
			
			for (cl = 0; cl < extraVerticals15_zoom.Count; cl++){
				Destroy(extraVerticals15_zoom[cl].gameObject,0);
			}
			extraVerticals15_zoom.Clear();
		}
		else if (audioManager.currentStrip.stripSize == 20){

			for (cl = 0; cl < extraNodes20.Count; cl++){
				Destroy(extraNodes20[cl].gameObject,0);
			}
			extraNodes20.Clear();
			
			for (cl = 0; cl < extraVerticals20_main.Count; cl++){
				Destroy(extraVerticals20_main[cl].gameObject,0);
			}
			extraVerticals20_main.Clear();
			
			for (cl = 0; cl < extraVerticals20_zoom.Count; cl++){
				Destroy(extraVerticals20_zoom[cl].gameObject,0);
			}
			extraVerticals20_zoom.Clear();
		}
		else if (audioManager.currentStrip.stripSize == 30){

			for (cl = 0; cl < extraNodes30.Count; cl++){
				Destroy(extraNodes30[cl].gameObject,0);
			}
			extraNodes30.Clear();
			
			for (cl = 0; cl < extraVerticals30_main.Count; cl++){
				Destroy(extraVerticals30_main[cl].gameObject,0);
			}
			extraVerticals30_main.Clear();
			
			for (cl = 0; cl < extraVerticals30_zoom.Count; cl++){
				Destroy(extraVerticals30_zoom[cl].gameObject,0);
			}
			extraVerticals30_zoom.Clear();
		}
		else if (audioManager.currentStrip.stripSize == 33){

			for (cl = 0; cl < extraNodes33.Count; cl++){
				Destroy(extraNodes33[cl].gameObject,0);
			}
			extraNodes33.Clear();
			
			for (cl = 0; cl < extraVerticals33_main.Count; cl++){
				Destroy(extraVerticals33_main[cl].gameObject,0);
			}
			extraVerticals33_main.Clear();
			
			for (cl = 0; cl < extraVerticals33_zoom.Count; cl++){
				Destroy(extraVerticals33_zoom[cl].gameObject,0);
			}
			extraVerticals33_zoom.Clear();
		}
		

		updateResizeElements();
	}
	




	public virtual void buildStripForLength(int amount) {
		// amount is negative when extendStripLength reduces the strip, and it is passed unchanged
		// to the size's mesh builder.
		if (audioManager.currentStrip.stripSize == 15){ buildExtraMesh15(amount); }
		else if (audioManager.currentStrip.stripSize == 20){ buildExtraMesh20(amount); }
		else if (audioManager.currentStrip.stripSize == 30){ buildExtraMesh30(amount); }
		else if (audioManager.currentStrip.stripSize == 33){ buildExtraMesh33(amount); }
		
		audioManager.currentStrip.stripLength += amount;
				
		// Example on the 15 strip: length 26 extended by 2 gives 28 blocks and stripMax 28 * 4.062
		// = 113.736.
		audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
		audioManager.stripMax = audioManager.stripBlockCount * audioManager.xoffsetval;		
		
	
		// Refits before the clamp, so the collider, camera and lines already match the new length.
		updateResizeElements();
		
		// After a reduction the timeline target may lie past the new end. Clamping its local x to
		// -1..stripMax pulls it back, so 120 becomes 113.736 in the example above.
		var intclamp = Mathf.Clamp(timeLineTarget.localPosition.x, -1f, audioManager.stripMax);
		var posTime = timeLineTarget.localPosition;
		posTime.x = intclamp;
		timeLineTarget.localPosition = posTime;


		audioManager.cleanUpResources(5);
	}

	/// <summary>
	/// One step of the extend/reduce buttons: the length one step of extra note columns stands for
	/// (2 units, two columns, on the 15 strip; 6 units, four columns, on the others, as
	/// buildExtraMesh20/30/33 take a column as 1.5 units), never below the length clearStrip
	/// resets the strip to.
	/// </summary>
	public virtual void extendStripLength(int direction, bool doUndo){
		int amount = 6;
		float resetLength = 46.5f;
		if (audioManager.currentStrip.stripSize == 15){
			amount = 2;
			resetLength = 26;
		}
		// Reductions that would drop below resetLength are refused before any undo is recorded. On
		// the 15 strip, length 27 minus 2 gives 25 < 26 and returns, while 28 gives exactly 26 and
		// proceeds. Extensions are never blocked.
		if (direction < 0 && audioManager.currentStrip.stripLength - amount < resetLength) return;
		// The undo snapshot is taken before the build and paired with a redo after it, so one
		// button press forms a single undo step.
		if (doUndo) ActiveUndoObject = audioManager.createUndo();
		buildStripForLength(direction * amount);
		if (doUndo) audioManager.storeRedo(ActiveUndoObject, 800);
	}

	// The notes' touch area spans from the left extent to the strip's right end.
	public virtual void resizeCollider(BoxCollider col, Vector3 leftExtent, Vector3 rightMax){
		// Both ends are converted into the collider's local space because center and size are
		// local values. For example, local x of -3 and 7 give center 2 and size 10, with y and z
		// untouched.
		Vector3 left = col.transform.InverseTransformPoint(leftExtent);
		Vector3 right = col.transform.InverseTransformPoint(rightMax);
		Vector3 center = col.center;
		center.x = (left.x + right.x) / 2;
		col.center = center;
		Vector3 size = col.size;
		size.x = right.x - left.x;
		col.size = size;
	}

	// Each background piece is stretched over the same span.
	public virtual void resizeObjects(Transform[] objs, Vector3 leftExtent, Vector3 rightMax){
		foreach (Transform obj in objs){
			Vector3 position = obj.position;
			position.x = (leftExtent.x + rightMax.x) / 2;
			obj.position = position;
			Vector3 scale = obj.localScale;
			// The world-space span is written directly as the local x scale.
			scale.x = rightMax.x - leftExtent.x;
			obj.localScale = scale;
		}
	}

	// The strip camera shows the whole strip from the left extent to its right end.
	public virtual void resizeCamera(Camera cam, Vector3 leftExtent, Vector3 rightMax){
		Vector3 position = cam.transform.position;
		position.x = (leftExtent.x + rightMax.x) / 2;
		cam.transform.position = position;
		// orthographicSize is half the visible height, so half the span divided by aspect makes
		// the width fit exactly. Left -10, right 30 and aspect 4 give size 5, and 5 * 2 * 4 = 40
		// world units across.
		cam.orthographicSize = (rightMax.x - leftExtent.x) / 2 / cam.aspect;
	}

	// The top strip's playhead markers follow the strip camera's width, as the notes do.
	public virtual void updateTopStripIndicatorWidth(){
		// Same formula as in updateTopStripNoteWidths; changing one without the other makes
		// playhead and note markers differ in width.
		float strip_cam_units = stripCamScript.right / 52.7789f * (Screen.height*1f/Screen.width) * 1.2f;
		foreach (Transform indicator in timelineTop){
			Vector3 scale = indicator.localScale;
			scale.x = strip_cam_units;
			indicator.localScale = scale;
		}
	}

	// Shows the layout of currentStripSize: pitch rows, clips, spacing, paper strip, lines and piano.
	public virtual void setLayoutStripSize(bool a, bool b){
		int size = currentStripSize;
		// A size other than the four keeps the previous pitch rows and clips, still gets the
		// 2.2674515 spacing and hides every paper strip.
		if (size == 15){ audioManager.pitchNodesArray = audioManager.pitchNodesArray15; audioManager.aclips = audioManager.aclips15; }
		else if (size == 20){ audioManager.pitchNodesArray = audioManager.pitchNodesArray20; audioManager.aclips = audioManager.aclips20; }
		else if (size == 30){ audioManager.pitchNodesArray = audioManager.pitchNodesArray30; audioManager.aclips = audioManager.aclips30; }
		else if (size == 33){ audioManager.pitchNodesArray = audioManager.pitchNodesArray33; audioManager.aclips = audioManager.aclips33; }
		// Same spacing as clearStrip sets.
		if (size == 15) audioManager.xoffsetval = 4.062f; else audioManager.xoffsetval = 2.2674515f;
		// stripMax is recomputed with the new spacing, so a size switch moves the strip's end even
		// though stripLength stays the same.
		audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
		audioManager.stripMax = audioManager.stripBlockCount * audioManager.xoffsetval;

		PaperStrip_15.SetActive(size == 15);
		PaperStrip_15EdgeHinges.SetActive(size == 15);
		PaperStrip_20.SetActive(size == 20);
		PaperStrip_20EdgeHinges.SetActive(size == 20);
		PaperStrip_30.SetActive(size == 30);
		PaperStrip_30EdgeHinges.SetActive(size == 30);
		PaperStrip_33.SetActive(size == 33);
		PaperStrip_33EdgeHinges.SetActive(size == 33);
		redoHingeVisibility();
		// Runs after the paper strips are switched, so the lines take the chosen size's height and
		// current pixel width.
		resizeVerticalLines(size);
		// The half-widths makeSureScrubIsOnScreen keeps the playhead within.
		tabletCamWidth = TabletLayoutCamera.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - TabletLayoutCamera.transform.position.x;
		phoneCamWidth = PhoneLayoutCamera.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - PhoneLayoutCamera.transform.position.x;
		zoomtabletCamWidth = zoomCamera.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - zoomCamera.transform.position.x;
		pianoManager.BuildKeys(1);
	}
}
