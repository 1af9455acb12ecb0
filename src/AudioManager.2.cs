/*
 * Edits the notes of the current strip. It places new notes from a piano key or a touch position,
 * moves or deletes notes near the playhead by pitch, and stages rectangle selections in
 * isSelectedTemp until bakeTempSelections commits them. Each placement follows one path: time from
 * local x divided by xoffsetval and snapped, then a row picked by sharpTranslate, then an
 * indicator made under NoteIndicatorHolder, added to a strip, sounded, checked by setNoteIllegal
 * when highlighting is on, and redrawn. Edits raise saveFlagDirty and notesNeedCleanup, and
 * tempcopyArray, tempArray and selectionModifiedList are shared scratch lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Handles one piano key press at pitchIndex. If notes are selected, they move to that pitch,
	/// or they are marked deleted when deleteState is set. If nothing is selected, a note of that
	/// pitch near the playhead is looked up when movestate is set or neither flag is set. If that
	/// also finds nothing and addstate is set, a new note is made at the snapped playhead time.
	/// With addstate set and movestate clear the lookup is skipped, so a press with no selection
	/// adds a note.
	/// </summary>
	public virtual void  doPianoNote ( int pitchIndex,   bool addstate, bool movestate, bool deleteState)
        { 
		// getSelected builds a new list of selected, undeleted notes, and tempcopyArray is the
		// working set for the rest of the method.
		this.tempcopyArray =  getSelected ();
		Transform pitchNode = null;

		// Both timeline images drop to alpha 0.1 on every call, whichever branch runs afterwards.
		Color whiteColor = touchManager.whiteTimeline.color;
		whiteColor.a = 0.1f;
		touchManager.whiteTimeline.color = whiteColor;
		Color blackColor = touchManager.blackTimeline.color;
		blackColor.a = 0.1f;
		touchManager.blackTimeline.color = blackColor;

		didPianoNote = true;
       
			// These nested ifs have no braces, so the lookup runs only when the selection is empty
			// and the press is a move or a plain press.
			if (this.tempcopyArray.Count == 0 )
				if(movestate || (!addstate&&!movestate))
				{
		    
		    		float notepivotTime =   touchManager.timeLineTarget.localPosition.x/this.xoffsetval ;
					
					// Searches only notes of exactly pitchIndex within pianoDisplayTimeRange
					// either side of the playhead time. For example, playhead time 4 with range
					// 0.5 searches 3.5 to 4.5.
					this.tempcopyArray = this.currentStrip.getNotesBetweenTimesAndPitch(notepivotTime- (touchManager.pianoManager.pianoDisplayTimeRange), notepivotTime+(touchManager.pianoManager.pianoDisplayTimeRange),pitchIndex);
					// In delete mode the matches are not selected here; they go straight to the
					// delete branch below.
					if(deleteState==false)
					if(tempcopyArray.Count>0)
					{
						// Only the first match is highlighted here and remembered as the
						// just-created note, but the move loop below still handles every match.
						tempcopyArray[0].isSelected = true;
						tempcopyArray[0].updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
						this.noteThatWasJustCreatedByPiano = tempcopyArray[0];
				        	this.noteThatWasJustCreatedByPianoValid = 1;
					}
				}
			
			if (this.tempcopyArray.Count > 0) 
			{
				// A delete always records an undo snapshot, while a move records one only while
				// isUndoCreateActive is false. The snapshot is taken before any note changes
				// below.
				if (isUndoCreateActive == false || deleteState == true) touchManager.ActiveUndoObject = createUndo (this.tempcopyArray);
				this.saveFlagDirty=true;

                int f = 0;

				int trans_pitch = 0;

               

	
                if (deleteState==true)
                {

                    foreach (Note note  in this.tempcopyArray)
                    {
                        // Deletion only sets isDeleted and redraws. The notes stay in noteArray,
                        // where getSelected, getEndTime and setNoteIllegal skip them.
                        note.isDeleted = true;
						note.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
                    }
                }
                else
                {

                    foreach (Note note  in this.tempcopyArray)
                    {
                        // A sharp shares the row of the natural below it, so the row index can
                        // differ from the stored pitch. The clamp keeps an out-of-range result on
                        // the first or last row.
                        trans_pitch = sharpTranslate(pitchIndex, TouchManager.currentStripSize);
                        trans_pitch = Mathf.Clamp(trans_pitch, 0, this.pitchNodesArray.Length - 1);
                        pitchNode = this.pitchNodesArray[trans_pitch];

                        note.noteIndicator.localPosition = new Vector3(note.noteIndicator.localPosition.x,note.noteIndicator.localPosition.y,( pitchNode.position.z));

                        int oldPitch = 0;

                        float oldTime = 0f;
                        // The time is read from the indicator's x position, which RippleEdit can
                        // move without changing note.time.
                        oldTime = note.noteIndicator.localPosition.x / this.xoffsetval;

                        // oldPitch holds the target pitchIndex. It is compared below with
                        // note.temppitch, the value stored there on an earlier press.
                        oldPitch = pitchIndex;
                        note.isSelected = true;
						note.flagForDelete = false;
						note.pitch = pitchIndex;

						note.noteIndicator.position = new Vector3(note.noteIndicator.position.x,note.noteIndicator.position.y,( pitchNode.position.z));

						// Only the first note of the set is sounded and has temppitch updated, so
						// moving several notes plays at most one preview per press.
						if(f == 0) 
						{
							if(TouchManager.playAllNotesOnCreateTap==1)
							{
								// A sound plays only when the pitch differs from temppitch and
								// more than 0.05 s has passed since the last preview, so rapid
								// presses inside that gap stay silent.
								if( oldPitch !=  note.temppitch   &&  ! ((UnityEngine.Time.time - lastMovePlayNoteAsDragTime)<=0.05f))
								{
									// Sounds the other notes within pianoDisplayTimeRange of the
									// note's time, skipping the moved note. The moved note then
									// plays once at its new pitch.
									this.tempArray= this.currentStrip.getNotesBetweenTimes(oldTime - (touchManager.pianoManager.pianoDisplayTimeRange) ,oldTime + (touchManager.pianoManager.pianoDisplayTimeRange));
									foreach  (Note  tempnote  in this.tempArray)
									{
										if  (tempnote ==note)
										{
											 
											continue;
										}
										this.addNoteToPlayByPitch(tempnote.pitch);
									}
									this.addNoteToPlayByPitch(oldPitch);
									note.temptime =oldTime;
									this.lastMovePlayNoteAsDragTime = UnityEngine.Time.time;
								}
								
							}
							
							else
							{
								if(  oldPitch !=  note.temppitch && ! ((UnityEngine.Time.time - lastMovePlayNoteAsDragTime)<=0.05f))
								{
									this.addNoteToPlayByPitch( oldPitch);
									note.temptime =oldTime;
									this.lastMovePlayNoteAsDragTime = UnityEngine.Time.time;
									
								}
							}
						
				  				note.temppitch= oldPitch;
				
				} 
					// Passes the time from the indicator and the new pitch, which is the
					// destination form setNoteIllegal expects.
					if(TouchManager.highlightIllegalNotes==1)
						this.setNoteIllegal(note,note.noteIndicator.localPosition.x /this.xoffsetval,oldPitch);
		       note.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
                    // The temporary sharp mark is shown only when non-music-box notes are allowed.
                    if (TouchManager.allowNonMusicBoxNotes == 1)
                    {
						if(this.isSharp(oldPitch, TouchManager.currentStripSize)==true)
							note.setTempSharpDisplay(true);
						else note.setTempSharpDisplay(false);
				
				}

                        f++;
                    }

                }
				this.currentStrip.notesNeedCleanup = true;
				
			}else
			{
				
			// Reached only when the selection is empty and no note of this pitch was found near
			// the playhead.
			if(addstate ==true)
				{
					this.saveFlagDirty=true;				
				Note returnNote = null;
				this.thisIsAMoveNotAnAdd= false;
				 Vector3 notePos = touchManager. timeLineTarget.localPosition;
		  	 	 // A negative playhead x is clamped to 0, so no note starts before the strip.
		  	 	 notePos.x = 	Mathf.Clamp(notePos.x,0,100000000);
		   
				returnNote= new Note();
				returnNote.pitch = pitchIndex;
				// Example: with xoffsetval 10, playhead x 13 and snapDivider 4, the time is 1.3
				// and snaps to 1.25. The next line then moves the playhead to x 12.5 so it sits on
				// the note.
				returnNote.time = this.Snap(notePos.x/ this.xoffsetval);
				touchManager. timeLineTarget.localPosition = new Vector3(returnNote.time*this.xoffsetval,touchManager. timeLineTarget.localPosition.y,  touchManager.timeLineTarget.localPosition.z);
				returnNote.temptime  = returnNote.time ;
				returnNote.isSelected = true;
				
				
				int trans_pitch = sharpTranslate(returnNote.pitch, TouchManager.currentStripSize);
				trans_pitch = Mathf.Clamp(trans_pitch, 0, this.pitchNodesArray.Length - 1);
				pitchNode = this.pitchNodesArray[trans_pitch];
				 notePos.z = pitchNode.position.z;
				 // This is a world position: z comes from the pitch row, x is
				 // NoteIndicatorHolder's world x plus time times xoffsetval, and y is fixed at
				 // 0.2.
				 notePos.x =   NoteIndicatorHolder.position.x +returnNote.time*this.xoffsetval;
				 notePos.y = 0.2f;
				 
	     	  	 returnNote.noteIndicator = (Transform)GameObject.Instantiate(this.notePrefab, notePos, this.rotationMatch.rotation);
			  	 returnNote.noteIndicator.parent  = this.NoteIndicatorHolder;
				returnNote.noteIndicator.transform.localScale = getNoteIndictorSize();
				 
				// Each child becomes noteIndicatorTopStrip in turn, so the last child is the one
				// kept. Every child's x scale follows the camera's right extent and the screen's
				// height-to-width ratio. On strip size 15 the whole scale shrinks by a further
				// 0.75.
				foreach	( Transform kid  in returnNote.noteIndicator)
				{
						returnNote.noteIndicatorTopStrip = kid;
						if(TouchManager.currentStripSize==15)
						{
					
							 kid.localScale= new Vector3(touchManager.stripCamScript.right/52.7789f*(( float)Screen.height *1f/(float)Screen.width)*1.2f,kid.localScale.y,kid.localScale.z); 
								kid.localScale = kid.localScale*(0.75f);
						}
						else
						{
							 kid.localScale= new Vector3(touchManager.stripCamScript.right/52.7789f*((float)Screen.height *1f/(float)Screen.width)*1.2f,kid.localScale.y,kid.localScale.z);   
								
						}  
				}

							if(this.isSharp(returnNote.pitch, TouchManager.currentStripSize)==true)
							returnNote.isSharpNote = true;
							else returnNote.isSharpNote = false;

	     						// The note is added to currentStrips[0]. AddNoteByPosition instead
	     						// takes the strip index from its caller.
	     						this.currentStrips[0].addNote(returnNote);
				this.noteThatWasJustCreatedByPiano = returnNote;
	     		this.noteThatWasJustCreatedByPianoValid = 1;


				// When playAllNotesOnCreateTap is 0, only the new pitch sounds. Otherwise every
				// note of currentStrip within pianoDisplayTimeRange of the new time sounds.
				if(TouchManager.playAllNotesOnCreateTap ==0)
					this.addNoteToPlayByPitch(returnNote.pitch);
				else
				{
					      
					this.tempArray= this.currentStrip.getNotesBetweenTimes(returnNote.time - (touchManager.pianoManager.pianoDisplayTimeRange)  ,returnNote.time + (touchManager.pianoManager.pianoDisplayTimeRange) );
					foreach (Note tempnote  in this.tempArray)
					{
						this.addNoteToPlayByPitch(tempnote.pitch);
					}
				}
	
				// isDeleted is true only while createUndo runs, so whatever it records shows the
				// new note as deleted. The note is live again right after.
				returnNote.isDeleted = true;
				touchManager.ActiveUndoObject = createUndo(returnNote);
  				returnNote.isDeleted = false;
				
				if(TouchManager.highlightIllegalNotes==1)
					this.setNoteIllegal(returnNote);
			
	     		returnNote.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
				this.currentStrip.notesNeedCleanup = true;
				 
				// Recomputes the end of the music so it covers the new note.
				AudioManager.stripLength = this.getEndTimeRangeClamped();
				// With autoAdvance on, the playhead moves one snap step ahead after each added
				// note, unless a Shift key is held.
				if(TouchManager.autoAdvance==1 && !Input.GetKey(KeyCode.LeftShift) && ! Input.GetKey(KeyCode.RightShift))
					MoveTimelineByIncrement (1);
					
				}
			}
           
        }
        
        /// <summary>
        /// Places a note at a world touch position on strip stripIndex. With isMoveMove set, it
        /// first looks for the nearest live note within selectDist; if one exists, it sets
        /// thisIsAMoveNotAnAdd and sounds and returns that note unchanged. Unlike the add path of
        /// doPianoNote, no undo is recorded and the playhead is not moved.
        /// </summary>
        public virtual Note  AddNoteByPosition ( Vector3 notePos , bool isMoveMove, int stripIndex)
        {
			this.saveFlagDirty=true;
		
			Note returnNote = null;
			this.thisIsAMoveNotAnAdd= false;
			
			if(isMoveMove==true)
			{
				  returnNote = this.GetClosestNote(notePos, stripIndex);
				  if(returnNote!=null)
				{
					this.thisIsAMoveNotAnAdd= true;
					if(TouchManager.playAllNotesOnCreateTap ==0)
						this.addNoteToPlayByPitch(returnNote.pitch);
					else
					{
						      
						// The doubled plus is a unary plus, so the window is the note's time ±
						// 0.010, meaning the notes that sound together with it.
						this.tempArray= this.currentStrip.getNotesBetweenTimes(returnNote.time - 0.010f  ,returnNote.time + +0.010f );
						foreach (Note tempnote  in this.tempArray)
						{
							this.addNoteToPlayByPitch(tempnote.pitch);
						}
					}
				  return returnNote;
				 }
			}
				// From here on the position is in NoteIndicatorHolder's local space, where x
				// divided by xoffsetval is time and z picks the pitch row.
				notePos= NoteIndicatorHolder.InverseTransformPoint(notePos);
				notePos.x = 	Mathf.Clamp(notePos.x,0,100000000);
				
				
				returnNote= new Note();
				// The index of the nearest pitchNodesArray row is stored directly as the pitch.
				returnNote.pitch = this.getClosestPitch(notePos);
				returnNote.time = this.Snap(notePos.x/this.xoffsetval);
				returnNote.temptime=returnNote.time;
				returnNote.isSelected = true;
				
				int trans_pitch = sharpTranslate(returnNote.pitch, TouchManager.currentStripSize);
				trans_pitch = Mathf.Clamp(trans_pitch, 0, this.pitchNodesArray.Length - 1);
				Transform pitchNode = this.pitchNodesArray[trans_pitch];
				notePos.z = pitchNode.position.z;
				
				notePos.x =   NoteIndicatorHolder.position.x +returnNote.time*this.xoffsetval;
				notePos.y = 0.2f;
				
				returnNote.noteIndicator = (Transform)GameObject.Instantiate(this.notePrefab, notePos, this.rotationMatch.rotation);
				returnNote.noteIndicator.parent  = this.NoteIndicatorHolder;
				returnNote.noteIndicator.transform.localScale = getNoteIndictorSize();
				 
				foreach	( Transform kid  in returnNote.noteIndicator)
				{
						returnNote.noteIndicatorTopStrip = kid;
						if(TouchManager.currentStripSize==15)
						{
					
							 kid.localScale= new Vector3(touchManager.stripCamScript.right/52.7789f*(( float)Screen.height *1f/(float)Screen.width)*1.2f,kid.localScale.y,kid.localScale.z); 
								kid.localScale = kid.localScale*(0.75f);
						}
						else
						{
							 kid.localScale= new Vector3(touchManager.stripCamScript.right/52.7789f*((float)Screen.height *1f/(float)Screen.width)*1.2f,kid.localScale.y,kid.localScale.z);   
								
						}
				}
				 
				if(this.isSharp(returnNote.pitch, TouchManager.currentStripSize)==true)
				returnNote.isSharpNote = true;
				else returnNote.isSharpNote = false;
	      			 
				// The note goes to the strip the caller chose, while the sound lookup and the
				// cleanup flag below use currentStrip.
				this.currentStrips[stripIndex].addNote(returnNote);
				if(TouchManager.playAllNotesOnCreateTap ==0)
					this.addNoteToPlayByPitch(returnNote.pitch);
				else
				{
					      
					this.tempArray= this.currentStrip.getNotesBetweenTimes(returnNote.time - 0.010f  ,returnNote.time + +0.010f );
					foreach (Note tempnote  in this.tempArray)
					{
						this.addNoteToPlayByPitch(tempnote.pitch);
					}
				}
	
				if(TouchManager.highlightIllegalNotes==1)
					this.setNoteIllegal(returnNote);
			
	     		returnNote.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
				this.currentStrip.notesNeedCleanup = true;
				 
				AudioManager.stripLength = this.getEndTimeRangeClamped();
				
		  	     return returnNote;
		
	}

        /// <summary>
        /// Returns a uniform indicator scale of 0.6 for strip size 15 and 0.45 for every other
        /// size. The child strips are sized separately by the callers.
        /// </summary>
        public virtual Vector3 getNoteIndictorSize()
        {
            if (TouchManager.currentStripSize == 15)
                return new Vector3(.6f, .6f, .6f);
            else
                return new Vector3(.45f, .45f, .45f);
        
  
        }

        /// <summary>
        /// Commits staged selections. The undo snapshot is taken before isSelectedTemp is copied
        /// into isSelected, and storeRedo runs after, so the two calls bracket the change. An empty
        /// list only clears needsBakeTemp; after a commit, needsBakeTemp is left as it was.
        /// </summary>
        public virtual void bakeTempSelections()
        {
            if (this.selectionModifiedList.Count == 0)
                this.needsBakeTemp = false;
            else
            {


                touchManager.ActiveUndoObject = createUndo(this.selectionModifiedList);
                foreach (Note i  in this.selectionModifiedList)
                {
                    i.isSelected = i.isSelectedTemp;
                    i.isSelectedTemp = false;
                }
                storeRedo(touchManager.ActiveUndoObject, 600);
                this.selectionModifiedList.Clear();


            }

        }  
        /// <summary>
        /// Throws away staged changes: each listed note gets isSelectedTemp back from isSelected
        /// and is redrawn. The list itself is kept, so a later bake still visits these notes.
        /// </summary>
        public virtual  void  resetModListSelections ()
        {
            foreach (Note i  in this.selectionModifiedList)
            {
                i.isSelectedTemp = i.isSelected;
                i.updateHighlightColor(this.noteIndicatorColor, this.noteHighlightColor, this.warningDeleteColor, false);

            }
           
        
        }
  
        /// <summary>
        /// Stages a rectangle selection between two points in NoteIndicatorHolder's local space, as
        /// the comparisons below require: x bounds time and z bounds the pitch rows. Ctrl stages
        /// deselection and Shift stages selection, with Shift winning if both are held. With no
        /// modifier, the committed selection is cleared first. The return value holds every note in
        /// the time span, including those outside the rows.
        /// </summary>
        public virtual List<Note>  SelectNotesByRect (Vector3 startTouchPos, Vector3 touchPos)
        {
			List<Note> returnValues= this.currentStrip.getNotesBetweenTimes(startTouchPos.x/this.xoffsetval, touchPos.x/this.xoffsetval);
		
			float minZ = Mathf.Min(startTouchPos.z, touchPos.z);
			float maxZ = Mathf.Max(startTouchPos.z, touchPos.z);
			int minZIndex = 0;
			int maxZIndex = this.pitchNodesArray.Length- 1;
		
  				// Example: rows at local z 0, 1, 2 and 3 with a box from z 0.5 to 2.5 give
  				// minZIndex 1 (one past row 0) and maxZIndex 2 (the last row below 2.5), so
  				// pitches 1 to 2 are inside. This holds when rows rise in z with their index. If
  				// no row lies below maxZ, maxZIndex keeps the top index.
  				for (int i = 0;i<this.pitchNodesArray.Length;i++)
				{
					Vector3 currentNodePos = this.NoteIndicatorHolder.InverseTransformPoint(this.pitchNodesArray[i].position);
					if(! (currentNodePos.z>=minZ) )
							minZIndex = i +1;
					if(! (currentNodePos.z>=maxZ) )
							maxZIndex = i ;
				}
			bool modVal = true;
			if(Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
			   modVal = false;
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			   modVal = true;
			if(!Input.GetKey(KeyCode.RightControl) && ! Input.GetKey(KeyCode.LeftControl) && ! Input.GetKey(KeyCode.LeftShift) && ! Input.GetKey(KeyCode.RightShift))
			   this.clearSelection(234);  
			 
		
			
			// Staged flags are restored before this box is applied, so dragging the rectangle
			// again replaces the earlier staging instead of adding to it.
			this.resetModListSelections();
			foreach (Note notes in returnValues)
			{
				// The pitch is compared with row indices directly, without sharpTranslate.
				if (notes.pitch < minZIndex || notes.pitch > maxZIndex) 
				{
						if(notes.isSelectedTemp && ! notes.isSelected )
						{
							notes.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
						}
						continue;
				}
				
				notes.isSelectedTemp = modVal;
				notes.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,true);
				if(selectionModifiedList.Contains(notes) == false)
				{
				   this.selectionModifiedList.Add(notes);
				   needsBakeTemp=true;
				}
			}
		return returnValues;
        }

        /// <summary>
        /// Selects every note in the time span, at all pitches, by setting isSelected directly,
        /// with no staging and no undo.
        /// </summary>
        public virtual List<Note> SelectNotesByTimeRange(Vector3 startTouchPos, Vector3 touchPos)
        {
            List<Note> returnValues = this.currentStrip.getNotesBetweenTimes(startTouchPos.x / this.xoffsetval, touchPos.x / this.xoffsetval);
            foreach (Note notes in returnValues)
            {
                notes.isSelected = true;
                notes.updateHighlightColor(this.noteIndicatorColor, this.noteHighlightColor, this.warningDeleteColor, false);
            }
            return returnValues;
        }

        /// <summary>
        /// Shifts each note of strip whichStrip from just before the drag start onward by the
        /// snapped drag distance. Only the indicators move; note.time is unchanged, so each call
        /// starts again from note.time and repeated calls do not compound. Example: with xoffsetval
        /// 10 and snapDivider 4, start x 12 and end x 31 snap to 1.25 and 3.0, so timeDel is 1.75
        /// and a note at time 2 is drawn at x 37.5.
        /// </summary>
        public virtual List<Note> RippleEdit (Vector3 startTouchPos, Vector3 touchPos, int whichStrip) 
        {
			this.saveFlagDirty=true;
		    Vector3 lineStart = NoteIndicatorHolder.InverseTransformPoint(startTouchPos);
		    Vector3 lineEnd = NoteIndicatorHolder.InverseTransformPoint(touchPos);
			float currenttime= lineStart.x/this.xoffsetval;
			// The 0.1 margin also catches notes just before the start point.
			List <Note> subset = this.currentStrips[whichStrip].getNotesAfterTime (currenttime  - 0.1f);
			
			float timeDel = (this.Snap(lineEnd.x/this.xoffsetval)) - (this.Snap(lineStart.x/this.xoffsetval));
			
			foreach (Note currentNote in subset)
			{
				currentNote.noteIndicator.localPosition=  new Vector3((currentNote.time + timeDel)*this.xoffsetval,currentNote.noteIndicator.localPosition.y,currentNote.noteIndicator.localPosition.z);
				 	   
				// Notes pushed before the start of the strip pile up at x 0.
				currentNote.noteIndicator.localPosition = new Vector3(Mathf.Clamp(currentNote.noteIndicator.localPosition.x,0,100000000),currentNote.noteIndicator.localPosition.y,currentNote.noteIndicator.localPosition.z);
				currentNote.isSelected = true;
				currentNote.updateHighlightColor(this.noteIndicatorColor,  this.noteHighlightColor, this.warningDeleteColor,false);
			}
			
			 
		 didRipple = true;
			
		 this.currentStrip.notesNeedCleanup = true;
		 return subset;   
        }
        
        /// <summary>
        /// When DoSnap is set, rounds a time to the nearest 1/snapDivider; for example, divider 4
        /// turns 1.3 into 1.25. Mathf.Round sends exact halves to the even neighbour, so 1.125
        /// gives 4.5, which rounds to 4, returning 1.0.
        /// </summary>
        public virtual float  Snap ( float timevalue)
        {
            if (this.DoSnap == true)
            {
                timevalue = timevalue * TouchManager.snapDivider; // snap across int times
                timevalue = Mathf.Round(timevalue);
                timevalue = (timevalue / TouchManager.snapDivider); // return to appropriate range
               	
            }          
            return timevalue;
        }

        /// <summary>
        /// Maps a pitch to its row in pitchNodesArray. For strip sizes 15 and 20, the sharp indices
        /// 1, 3, 6, 8 and 10, repeated at +12 and +24, move to the index one below, the natural
        /// sharing that row. Size 20 also clamps pitches below 0 to 0 and above 34 to 33. Other
        /// sizes return the pitch unchanged, so callers clamp afterwards.
        /// </summary>
        public virtual int sharpTranslate(int tempPitch, int stripSize)
        {
            switch (stripSize)
            {
                case 15:
                    switch (tempPitch)
                    {

                        case 1:
                            tempPitch = 0;
                            break;
                        case 3:
                            tempPitch = 2;
                            break;
                        case 6:
                            tempPitch = 5;
                            break;
                        case 8:
                            tempPitch = 7;
                            break;
                        case 10:
                            tempPitch = 9;
                            break;
                        case 13:
                            tempPitch = 12;
                            break;
                        case 15:
                            tempPitch = 14;
                            break;
                        case 18:
                            tempPitch = 17;
                            break;
                        case 20:
                            tempPitch = 19;
                            break;
                        case 22:
                            tempPitch = 21;
                            break;
                        case 25:
                            tempPitch = 24;
                            break;
                        case 27:
                            tempPitch = 26;
                            break;
                        case 30:
                            tempPitch = 29;
                            break;
                        case 32:
                            tempPitch = 31;
                            break;
                        case 34:
                            tempPitch = 33;
                            break;
                    }
                    break;

                case 20:

                    if (tempPitch > 34)
                        tempPitch = 33;
                    else if (tempPitch < 0)
                        tempPitch = 0;
                    else
                        switch (tempPitch)
                        {

                            case 1:
                                tempPitch = 0;
                                break;
                            case 3:
                                tempPitch = 2;
                                break;
                            case 6:
                                tempPitch = 5;
                                break;
                            case 8:
                                tempPitch = 7;
                                break;
                            case 10:
                                tempPitch = 9;
                                break;
                            case 13:
                                tempPitch = 12;
                                break;
                            case 15:
                                tempPitch = 14;
                                break;
                            case 18:
                                tempPitch = 17;
                                break;
                            case 20:
                                tempPitch = 19;
                                break;
                            case 22:
                                tempPitch = 21;
                                break;
                            case 25:
                                tempPitch = 24;
                                break;
                            case 27:
                                tempPitch = 26;
                                break;
                            case 30:
                                tempPitch = 29;
                                break;
                            case 32:
                                tempPitch = 31;
                                break;
                            case 34:
                                tempPitch = 33;
                                break;

                        }
                    break;
                case 30:
                    break;

                case 33:
                    break;
            }    
					 
            return tempPitch;
		
        }

        /// <summary>
        /// Returns true for the same sharp indices that sharpTranslate moves, and only for strip
        /// sizes 15 and 20. For size 20, any pitch above 34 also counts as sharp, matching its move
        /// to row 33. Every other size, and any negative pitch, gives false.
        /// </summary>
        public virtual bool isSharp(int tempPitch, int stripSize)
        {
            bool isSharpNote = false;
            switch (stripSize)
            {
                case 15:
                    switch (tempPitch)
                    {

                        case 1:
                            isSharpNote = true;
                            break;
                        case 3:
                            isSharpNote = true;
                            break;
                        case 6:
                            isSharpNote = true;
                            break;
                        case 8:
                            isSharpNote = true;
                            break;
                        case 10:
                            isSharpNote = true;
                            break;
                        case 13:
                            isSharpNote = true;
                            break;
                        case 15:
                            isSharpNote = true;
                            break;
                        case 18:
                            isSharpNote = true;
                            break;
                        case 20:
                            isSharpNote = true;
                            break;
                        case 22:
                            isSharpNote = true;
                            break;
                        case 25:
                            isSharpNote = true;
                            break;
                        case 27:
                            isSharpNote = true;
                            break;
                        case 30:
                            isSharpNote = true;
                            break;
                        case 32:
                            isSharpNote = true;
                            break;
                        case 34:
                            isSharpNote = true;
                            break;
                    }
                    break;

                case 20:
                    if (tempPitch > 34)
                        isSharpNote = true;
                    else if (tempPitch < 0)
                        isSharpNote = false;
                    else
                        switch (tempPitch)
                        {

                            case 1:
                                isSharpNote = true;
                                break;
                            case 3:
                                isSharpNote = true;
                                break;
                            case 6:
                                isSharpNote = true;
                                break;
                            case 8:
                                isSharpNote = true;
                                break;
                            case 10:
                                isSharpNote = true;
                                break;
                            case 13:
                                isSharpNote = true;
                                break;
                            case 15:
                                isSharpNote = true;
                                break;
                            case 18:
                                isSharpNote = true;
                                break;
                            case 20:
                                isSharpNote = true;
                                break;
                            case 22:
                                isSharpNote = true;
                                break;
                            case 25:
                                isSharpNote = true;
                                break;
                            case 27:
                                isSharpNote = true;
                                break;
                            case 30:
                                isSharpNote = true;
                                break;
                            case 32:
                                isSharpNote = true;
                                break;
                            case 34:
                                isSharpNote = true;
                                break;
                        }
                    break;
                case 30:
                    isSharpNote = false;
                    break;

                case 33:
                    isSharpNote = false;
                    break;
            }

            return isSharpNote;

        }     

	public virtual List<Note> getSelected()
	{
		List<Note> selected = new List<Note>();
		foreach (Note note in currentStrip.noteArray)
			if (note.isSelected && !note.isDeleted) selected.Add(note);
		return selected;
	}

	/// <summary>
	/// Clears the committed selection on currentStrip only and redraws just the notes that were
	/// selected. isSelectedTemp is left untouched.
	/// </summary>
	public virtual void clearSelection(int whereFrom)
	{
		foreach (Note note in currentStrip.noteArray)
		{
			if (!note.isSelected) continue;
			note.isSelected = false;
			note.updateHighlightColor(this.noteIndicatorColor, this.noteHighlightColor, this.warningDeleteColor, false);
		}
	}

	public virtual void addNoteToPlayByPitch(int pitch)
	{
		// The pitch is clamped to the clip table, so an out-of-range pitch plays the first or last
		// clip. lastPitchPlayed keeps the unclamped value.
		myAudioSource.PlayOneShot(aclips[Mathf.Clamp(pitch, 0, aclips.Length - 1)]);
		lastPitchPlayed = pitch;
	}

	public virtual void setNoteIllegal(Note note)
	{
		setNoteIllegal(note, note.time, note.pitch);
	}

	/// <summary>
	/// A music box can't replay a tooth faster than illegalSpacing: a note closer than that to
	/// another live note of the same pitch is illegal, and so is that other note. A note that was
	/// illegal and is no longer too close to any note is cleared. time and pitch are where the note
	/// is going, which may not be stored on it yet.
	/// </summary>
	public virtual void setNoteIllegal(Note note, float time, int pitch)
	{
		// The note's own flag starts false and is set by any close neighbour of the same pitch.
		// Its highlight is not redrawn here, so callers redraw it afterwards.
		note.isIllegal = false;
		foreach (Note other in currentStrip.noteArray)
		{
			if (other == note || other.isDeleted) continue;
			bool wasIllegal = other.isIllegal;
			// The test is strictly less-than, so two notes exactly illegalSpacing apart are legal.
			if (other.pitch == pitch && Mathf.Abs(other.time - time) < illegalSpacing)
			{
				note.isIllegal = true;
				other.isIllegal = true;
			}
			else if (other.isIllegal)
			{
				// Before its flag is cleared, such a note is checked against every other live
				// note. Example: with spacing 0.2, notes at 1.0 and 1.1 stay illegal after a third
				// note at 1.15 leaves their pitch.
				other.isIllegal = false;
				foreach (Note third in currentStrip.noteArray)
					if (third != other && third != note && !third.isDeleted && third.pitch == other.pitch && Mathf.Abs(third.time - other.time) < illegalSpacing)
						other.isIllegal = true;
			}
			// Only notes whose flag changed are redrawn.
			if (other.isIllegal != wasIllegal)
				other.updateHighlightColor(this.noteIndicatorColor, this.noteHighlightColor, this.warningDeleteColor, false);
		}
	}

	/// <summary>
	/// The end of the music: the last live note's time plus the 0.25 margin that the image export
	/// takes off again, clamped to the strip's length.
	/// </summary>
	public virtual float getEndTimeRangeClamped()
	{
		// Example: a last note at 10 on a 12-long strip gives 10.25, while a last note at 11.9 is
		// clamped to 12. A strip with no live notes gives 0.25 when the strip is at least that
		// long.
		return Mathf.Clamp(getEndTime(currentStrip.noteArray) + 0.25f, 0, currentStrip.stripLength);
	}

	/// <summary>
	/// Returns the earliest live note time, or 0 when there is none. The found flag lets the first
	/// live note set the start even when its time is above 0.
	/// </summary>
	public virtual float getStartTime(List<Note> notes)
	{
		float start = 0;
		bool found = false;
		foreach (Note note in notes)
		{
			if (note.isDeleted || (found && note.time >= start)) continue;
			start = note.time;
			found = true;
		}
		return start;
	}

	/// <summary>
	/// Returns the latest live note time. Because the search starts at 0, an empty list or one with
	/// only negative times gives 0.
	/// </summary>
	public virtual float getEndTime(List<Note> notes)
	{
		float end = 0;
		foreach (Note note in notes)
			if (!note.isDeleted && note.time > end) end = note.time;
		return end;
	}

	// The playhead moves by snap steps of 1/snapDivider of a time unit.
	public virtual void MoveTimelineByIncrement(int steps)
	{
		Vector3 position = touchManager.timeLineTarget.localPosition;
		// Example: xoffsetval 10, snapDivider 4 and one step add 2.5 to x. Negative steps move
		// backwards, and x is not clamped.
		position.x += steps * this.xoffsetval / TouchManager.snapDivider;
		StartTimelineMove = true;
		touchManager.timeLineTarget.localPosition = position;
	}

	// The nearest live note within selectDist of the touch, or null.
	public virtual Note GetClosestNote(Vector3 worldPos, int stripIndex)
	{
		Note closest = null;
		float best = selectDist;
		foreach (Note note in currentStrips[stripIndex].noteArray)
		{
			if (note.isDeleted) continue;
			// Distance is measured with y dropped, so indicator height does not matter. The bound
			// is strict, and the first of several equally near notes is kept.
			Vector3 offset = note.noteIndicator.position - worldPos;
			offset.y = 0;
			if (offset.magnitude >= best) continue;
			best = offset.magnitude;
			closest = note;
		}
		return closest;
	}

	// The pitch index of the nearest pitch row; a sharp shares its natural's row, so the natural wins.
	public virtual int getClosestPitch(Vector3 localPos)
	{
		int closest = 0;
		// closestPitchDistance is a field, so the winning distance stays readable after the call.
		// localPos must be in NoteIndicatorHolder's space, and an empty pitchNodesArray returns 0.
		closestPitchDistance = float.MaxValue;
		for (int i = 0; i < this.pitchNodesArray.Length; i++)
		{
			float distance = Mathf.Abs(this.NoteIndicatorHolder.InverseTransformPoint(this.pitchNodesArray[i].position).z - localPos.z);
			if (distance >= closestPitchDistance) continue;
			closestPitchDistance = distance;
			closest = i;
		}
		return closest;
	}

	/// <summary>
	/// Bakes the playback speed into the note times, so the strip sounds the same at speed 1; the
	/// strip grows to hold the notes. One undo step.
	/// </summary>
	public virtual void rescaleTime()
	{
		// The undo snapshot covers every note before any time changes, and storeRedo at the end
		// brackets the edit.
		touchManager.ActiveUndoObject = createUndo(currentStrip.noteArray);
		foreach (Note note in currentStrip.noteArray)
		{
			// Deleted notes are rescaled too. For example, beatsPerMinute 2 turns time 8 into 4.
			note.time = note.time / currentStrip.beatsPerMinute;
			note.temptime = note.time;
		}
		currentStrip.beatsPerMinute = 1;
		// extendStripLength(1, false) is called until the last live note fits within stripLength,
		// at most 100 times.
		for (int steps = 0; getEndTime(currentStrip.noteArray) > currentStrip.stripLength && steps < 100; steps++)
			touchManager.extendStripLength(1, false);
		storeRedo(touchManager.ActiveUndoObject, 900);
		saveFlagDirty = true;
		UpdateNotesByData(currentStrip);
	}
}
