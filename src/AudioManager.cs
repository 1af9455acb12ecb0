/*
 * Edits and displays strips of notes. It keeps three strips, puts an indicator object for each
 * note at a pitch node and a time position, sounds the notes the playhead passes, and keeps an
 * undo/redo history. Each edit is bracketed: createUndo saves copies of the notes and opens an
 * entry, and storeRedo records the end state and closes it. Undo and redo move entries between two
 * stacks, restore tempo and strip length, and then rebuild the indicators. A note removed under
 * undo stays in its strip, flagged deleted and hidden, so an undo can bring it back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class AudioManager :MonoBehaviour {

  public hl isenabled;


  public int playNoteLimit = 30;
  public int draggingNoteLimit = 30;
  public static string version = "2.1";
  public TouchManager touchManager;
  public DatabaseAccess databaseAccess;
  public AudioSource myAudioSource;
  public bool notesNeedCleanup;

  /// <summary>
  /// Entries are moved, never copied, between these two stacks. myUndo pops from undoStack onto
  /// redoStack, myRedo does the reverse, and any new createUndo empties redoStack.
  /// </summary>
  public List <undoObject> undoStack;
  public List <undoObject> redoStack;
  public float issel;
  public float isactive;
  public float isdel;
  /// <summary>
  /// True from createUndo until storeRedo. While it is set, touchManager.ActiveUndoObject still
  /// lacks its end state, so the next createUndo or myUndo closes it first.
  /// </summary>
  public bool isUndoCreateActive ;
  /// <summary>
  /// Checked by limitUndo before each createUndo adds an entry. At 40 entries the oldest is
  /// dropped, so the stack returns to 40 after the add.
  /// </summary>
  private int undoCountLimit = 40;
  public int maxCount;



  public  AudioClip[] aclips;
  public  AudioClip[] aclips15;
  public  AudioClip[] aclips20;
  public  AudioClip[] aclips30;
  public  AudioClip[] aclips33;

  public  Transform[] pitchNodesArray;
  public  Transform[] pitchNodesArray15;
  public  Transform[] pitchNodesArray20;
  public  Transform[] pitchNodesArray30;
  public  Transform[] pitchNodesArray33;



  public static float MipBias= -1;
  public static float MipBias2 = -0.5f;


  public float stripTime;

  public Strip[] currentStrips;
  public Strip currentStrip;
  public Strip previewStrip;
  public Strip loadingStrip;

  /// <summary>
  /// Awake reads this static index to choose which of the three strips becomes currentStrip.
  /// </summary>
  public static int activeStripIndex;
  public static float progressionValue;

  public Transform notePrefab;
  public Transform strippedPrefab;
  public Transform NoteIndicatorHolder;
  /// <summary>
  /// World units per unit of note time. clearStrip sets it from the strip size, and both the
  /// display x position and the playhead time in Update depend on it.
  /// </summary>
  public float xoffsetval= 4.062f;
  /// <summary>
  /// Equals stripBlockCount times xoffsetval. With the defaults, 26 * 4.062 = 105.612.
  /// </summary>
  public float stripMax=105.612f;
  public float stripBlockCount = 26;
  public Transform strip;
  public Color noteIndicatorColor = Color.black;
  public Color warningDeleteColor= Color.red;
  public Color noteHighlightColor = Color.grey;
  public Transform rotationMatch;
  public Material noteMaterial;
  public static float stripLength = 1;
  public SelectionPlaneController selectionScript;
  public bool didPianoNote;
  public Note noteThatWasJustCreatedByPiano;
  public int noteThatWasJustCreatedByPianoValid;
  public bool thisIsAMoveNotAnAdd;
  private List <Note> selectionModifiedList;
  public bool needsBakeTemp;
  public List<int> multiStripList;
  public int whichMultiStripIndex = 0;
  public bool doMultiStripPlayback = false;
  private List<Note> tempArray;

  public bool didRipple;
  public int finalPitch;

  public float lastTime;

  public bool noteFlaggedForDelete;
  public bool isMovingNote;
  public int lastPitchMove;
  public float lastMovePlayNoteAsDragTime;
  public int lastPitchPlayed;


  public float deleteDist = 3;
  public float selectDist= 3;
  public float closestPitchDistance;
  public List<Note> clearSelNotes;
  public float illegalSpacing = 0.49f;

  public bool MoveIsActive;

  public float musicSpeed;
  public float currentPosition;
  public int numNodes = 2;
  public AudioSource[] audioHolder;
  public float[] storedSin;
  public float[]incrementers;

  public float volume;
  public float[] volumers;
  public float[] pitchers;
  public float[] balancers;
  public int whichHolder = 1;
  public bool isGoodToGo;

  public bool DoSnap;
  public Transform timeLine;
  /// <summary>
  /// Set while playback is stopped, so the first frame after a start takes the playhead position
  /// without sounding notes.
  /// </summary>
  public bool StartTimelineMove;
  public float lastTestTime;

  public TextMesh stripName;
  public TextMesh[] stripNames;

  public TextMesh stripAuthor;
  public TextMesh stripContact;
  public TextMesh stripInfo;


  public float stripboundwidth = 4.4f;
  public  List<Note> copyArray;
  public  List<Note> tempcopyArray;
  public float copyStartTime;
  public float copyEndTime;
  public float pasteStartTime;
  public float pasteEndTime;
  public string lastUniqueKey = string.Empty;
  public string uploadResult = string.Empty;

  public Texture2D baseTexture;
  public Texture2D baseTexture20;
  public Texture2D baseTexture30;


  public MeshRenderer preppingSceneTextObject;
  public MeshRenderer welcomeText;

  public MIDIFile MyMIDI;

  public Texture2D  circleTex;

  public Texture2D circleTexHole;

  public Texture2D instructions_15;
  public Texture2D instructions_20;

  public Texture2D stripnumbers;
  public Texture2D  arrowForStrip;
  public int pval;
  public int sval;
  public int hv;
  public int nval;

  public writePDF writpdf;


  public int[] incrementArray;


  public SoundFileHolder[] soundHolders;
  public static bool waitingForStripLoad;

  public int ii;
  public int ims;

  public int testingwhichnote;

  public float allowedWidth =6;

  public TextMesh messageText;

  public string message;

  public static bool WasLoadedFromWeb;
  public bool allowWebEditing;
  public bool autoPlay;

  public bool saveFlagDirty;
  public List<int> currentlyPlayingNotes;
  public List<float> currentlyPlayingNotesIncr;
  public List<int> currentlyPlayingRemoveFlag;

  public float incrFloat;
  public float srf;
  public float div;
  public float extra;
  public float minextra;
  public int floorinc;
  public int ceilinc;
  public int numsamps;
  public int dataLength;
  public float tempVol;
  public float tempPitch;
  public float tempBal;
  public float tempVoloff= 0;
  public float tempPitchoff= 0;
  public float tempBaloff = 0;
  public float dataLengthDiv;
  public int sampleRate;

  //strip 0 is the edited strip, 1 and 2 the loading/preview buffers
  public virtual void Awake (){
    currentStrips = new Strip[3];
    for (int i = 0; i < currentStrips.Length; i++) {
      currentStrips[i] = new Strip();
    }
    currentStrip = currentStrips[activeStripIndex];
    undoStack = new List<undoObject>();
    redoStack = new List<undoObject>();
    selectionModifiedList = new List<Note>();
  }

  public virtual void Start (){
    touchManager.setLayoutStripSize(false, false);
  }

  /// <summary>
  /// Sounds each note the playhead crossed since the last frame, on the current strip while the
  /// timeline plays and on strip 1 while the preview plays. A jump of the playhead (and the start
  /// of playback) only takes the new position.
  /// </summary>
  public virtual void Update (){
    if (!touchManager.timelinePlaying && !touchManager.timelinePreviewPlaying) {
      StartTimelineMove = true;
      return;
    }
    Strip playing = currentStrip;
    if (touchManager.timelinePreviewPlaying) {
      playing = currentStrips[1];
    }
    // Inverts the display mapping x = time * xoffsetval. For example, a local x of 8.124 with
    // xoffsetval 4.062 gives time 2.
    float time = touchManager.timeLineTarget.localPosition.x / xoffsetval;
    if (StartTimelineMove) {
      playing.lastTime = time;
      StartTimelineMove = false;
      return;
    }
    foreach (Note obj in playing.getDeltaNotes(time)) {
      addNoteToPlayByPitch(obj.pitch);
    }
  }

  /// <summary>
  /// Notes flagged deleted are kept only so a redo can act on them. This method removes them from
  /// the strip for good, so it must run before the redo stack is emptied.
  /// </summary>
  public virtual void clearRedoDeletes (){
    if (redoStack == null) return;
    foreach (undoObject obj  in redoStack) {
      foreach (Note obj2  in obj.notes) {
        if (obj2.isDeleted==true) {
          currentStrip.deleteNote(obj2);
        }
      }
    }
  }

  public virtual void limitUndo (){
    if (undoStack.Count ==undoCountLimit) {
      undoStack.RemoveAt(0);
    }
  }

  public virtual void clearundos (){
    if ((redoStack != null)) {
      redoStack.Clear();

    }
    if ((undoStack != null)) {
      undoStack.Clear();
    }
  }




  /// <summary>
  /// Opens a history entry holding the live note references plus start copies of them, along with
  /// the tempo and strip length. The caller makes its changes and then calls storeRedo with the
  /// returned entry, which is kept in touchManager.ActiveUndoObject.
  /// </summary>
  public virtual undoObject createUndo (List<Note> notes){
    if (isUndoCreateActive) {
      storeRedo (touchManager.ActiveUndoObject, 200);
    }

    isUndoCreateActive = true;
    clearRedoDeletes ();
    if (redoStack != null) {redoStack.Clear ();
    }
    limitUndo ();
    undoObject item = new undoObject ();
    item.bpm = currentStrip.beatsPerMinute;
    item.stripLength = currentStrip.stripLength;
    foreach (Note obj in notes) {
      item.notes.Add (obj);
      item.notes_start.Add (new Note (obj));
    }
    undoStack.Add(item);
    return item;

  }

  /// <summary>
  /// Single-note form of the same bracket. A new edit discards the whole redo history.
  /// </summary>
  public virtual undoObject createUndo (Note note){
    if (isUndoCreateActive) {
      storeRedo (touchManager.ActiveUndoObject, 300);
    }
    isUndoCreateActive = true;
    clearRedoDeletes ();
    if (redoStack != null) {redoStack.Clear ();
    }
    limitUndo ();
    undoObject item = new undoObject ();
    item.bpm = currentStrip.beatsPerMinute;
    item.stripLength = currentStrip.stripLength;
    item.notes.Add(note);
    item.notes_start.Add(new Note(note));

    undoStack.Add(item);

    return item;

  }

  /// <summary>
  /// Entry without notes, for tempo or length changes. Its notes lists stay empty, so myUndo and
  /// myRedo skip the display rebuild for it.
  /// </summary>
  public virtual undoObject createUndo (){
    if (isUndoCreateActive) {
      storeRedo (touchManager.ActiveUndoObject, 400);
    }
    isUndoCreateActive = true;
    clearRedoDeletes ();

    redoStack.Clear ();//a user would expect this since there is no equivalent redo for this action.
    limitUndo ();

    undoObject item = new undoObject ();
    item.bpm = currentStrip.beatsPerMinute;
    item.stripLength = this.currentStrip.stripLength;

    undoStack.Add(item);


    return item;
  }

  /// <summary>
  /// Closes the open entry by copying each note's state after the edit into notes_end. If no entry
  /// is open it does nothing, so a second call cannot add end copies twice.
  /// </summary>
  public virtual void storeRedo(undoObject undoobject, int wherefrom){

    if (!isUndoCreateActive) {
      return;
    }
    undoobject.bpm_end = currentStrip.beatsPerMinute;
    undoobject.stripLength_end = currentStrip.stripLength;


    foreach (Note obj in undoobject.notes) {
      undoobject.notes_end.Add(new Note(obj));
    }

    isUndoCreateActive = false;

  }

  public virtual void myUndo(){
    bool b = true;
    // An entry still open (a piano edit) is closed first, so redo has its end state.
    if (isUndoCreateActive) {
      storeRedo (touchManager.ActiveUndoObject, 700);
    }
    if (undoStack.Count == 0) {
        return;
    }
    // Takes the most recent entry; doUndo puts its notes back to the start copies.
    undoObject undoobject = undoStack[undoStack.Count-1];
    undoStack.RemoveAt(undoStack.Count -1);
    undoobject.doUndo();
    currentStrip.beatsPerMinute = undoobject.bpm;

    // A recorded length of -1 means the length is not restored. Otherwise the strip is grown or
    // shrunk one call at a time until it reaches the recorded length. The 100-call cap ends the
    // loop if a step never lands exactly on the target.
    if (undoobject.stripLength != -1 && (undoobject.stripLength != currentStrip.stripLength)) {
      if ((undoobject.stripLength >  currentStrip.stripLength)) {
        maxCount =0;
        while (((currentStrip.stripLength < undoobject.stripLength)) && (maxCount<100)) {
          touchManager.extendStripLength(1, false);
          maxCount++;
        }
      } else {
        if ((undoobject.stripLength <  currentStrip.stripLength)) {
          maxCount=0;
          while (((currentStrip.stripLength > undoobject.stripLength))&& (maxCount < 100)) {
            touchManager.extendStripLength(-1, false);
            maxCount++;
          }
        }
      }
    }

    redoStack.Add(undoobject);
    if (undoobject.notes.Count>0) {
      UpdateNotesByData(this.currentStrip);
    }

    // In the piano view, the key of the first selected note is lit after the undo.
    if (touchManager.pianoCamera.enabled==b) {
      tempcopyArray = getSelected ();
      if (tempcopyArray.Count>0) {

        touchManager.pianoManager.activateOneKey(tempcopyArray [0].pitch);
      }
    }
  }

  /// <summary>
  /// Mirror of myUndo, using the end-state values tempo, bpm_end and stripLength_end with the same
  /// capped length walk. It does not close an open entry first.
  /// </summary>
  public virtual void myRedo(){
    bool b = true;
    if (redoStack.Count == 0) {
      return;
    }
    undoObject undoobject = redoStack[redoStack.Count-1];

    redoStack.RemoveAt(redoStack.Count -1);
    undoobject.doRedo();
    undoStack.Add(undoobject);
    currentStrip.beatsPerMinute = undoobject.bpm_end;

    if (undoobject.stripLength_end != -1 && (undoobject.stripLength_end != currentStrip.stripLength)) {
      if ((undoobject.stripLength_end >  currentStrip.stripLength)) {
        maxCount =0;
        while (((currentStrip.stripLength < undoobject.stripLength_end))){
          touchManager.extendStripLength(1, false);
          maxCount++;
          if (maxCount>=100) {
            break;
          }
        }
      } else {
        if ((undoobject.stripLength_end <  currentStrip.stripLength)) {
          maxCount=0;
          while (((currentStrip.stripLength > undoobject.stripLength_end))) {
            touchManager.extendStripLength(-1, false);
            maxCount++;
            if (maxCount>=100) {
              break;
            }
          }
        }
      }
    }

    if (undoobject.notes.Count>0) {
      UpdateNotesByData(this.currentStrip);
    }
    if (touchManager.pianoCamera.enabled==b) {
      tempcopyArray = getSelected ();
      if (tempcopyArray.Count > 0) {

        touchManager.pianoManager.activateOneKey(tempcopyArray [0].pitch);

      }
    }
  }


  //this function places the note prefabs in the tonnetz at the correct places based on the note data

  public virtual void buildDisplayNodesFromStrip(Strip strip, int whichStrip){  // 0 is current

    if (!touchManager.isPlaying) {

      // Duplicates are removed only while not playing, using stripBlockCount as the strip's length
      // in blocks.
      strip.removeDuplicateNotes((int)this.stripBlockCount);
    }

    foreach (Note obj  in strip.noteArray) {
      //transform of the tonnetz:
      Vector3 thisPosition = Vector3.zero;
      // identify the correct position in the tonnetz for our new note

      int newposition =sharpTranslate(obj.pitch, currentStrips[whichStrip].stripSize);
      // Clamped so a pitch that maps outside the node array lands on the first or last node
      // instead of going out of range.
      newposition = Mathf.Clamp(newposition,0,pitchNodesArray.Length-1);

      Transform target = pitchNodesArray[newposition];

      thisPosition.z = target.position.z ;

      // For example, time 3 with xoffsetval 4.062 puts the indicator 12.186 units right of the
      // holder.
      thisPosition.x = NoteIndicatorHolder.position.x + obj.time *xoffsetval;//finding the x position in the form of time

      thisPosition.y = .2f;

      if (!obj.noteIndicator) {  //all new notes need a visible manifestation

        // Strip 2 uses the striped prefab so its notes look different, and only strip 0 gets the
        // editor note size.
        if (whichStrip == 2) {
               obj.noteIndicator = (Transform)Instantiate(strippedPrefab, thisPosition, rotationMatch.rotation);;
            } else {
                obj.noteIndicator = (Transform)Instantiate(notePrefab, thisPosition, rotationMatch.rotation);
            }

        obj.noteIndicator.parent = NoteIndicatorHolder;
                       if (whichStrip == 0) {
                           obj.noteIndicator.transform.localScale = getNoteIndictorSize();
                       }
        //cache the indicator children
        foreach (Transform child  in obj.noteIndicator) {
             // Assigned for every child in turn, so it ends up holding the last child.
             obj.noteIndicatorTopStrip = child;
                //cache this so that the top and bottom indicators show the same notes
            if (whichStrip == 15)  {
                 // Both branches use the same width, based on camera extent and screen aspect.
                 // Index 15 also scales the child to three quarters.
                 float newsize = touchManager.stripCamScript.right/52.7789f *((float)Screen.height/(float)Screen.width)*(float)1.2;
                 child.localScale = new Vector3(newsize,child.localScale.y,child.localScale.z);
                 child.localScale= child.localScale*(float).75;
            }else
            {
               float newsize = touchManager.stripCamScript.right/52.7789f *((float)Screen.height/(float)Screen.width)*(float)1.2;
               child.localScale= new Vector3(newsize,child.localScale.y,child.localScale.z);
            }
          }
      } else {

        // Existing indicators are moved and resized whatever the strip index, so a rebuild after a
        // length or spacing change moves them too.
        obj.noteIndicator.position  = thisPosition;   //if the note already has a visible indicator, update its position
        obj.noteIndicator.transform.localScale  = getNoteIndictorSize();
      }

      // Sharpness is judged by the global TouchManager.currentStripSize, not by this strip's own
      // stripSize.
      if (isSharp(obj.pitch, TouchManager.currentStripSize) == true) {
        obj.isSharpNote = true;  //stored in notedata as of beta
      } else {
        obj.isSharpNote = false;
      }

          if (whichStrip == 0) {
              obj.updateHighlightColor(this.noteIndicatorColor, this.noteHighlightColor, this.warningDeleteColor, false);
          }
      }

		// Unloads assets no longer referenced after indicators are created or moved.
		cleanUpResources(3);
	}
  public virtual void clearStrip(Strip strip, bool doUndo){
    if (doUndo) {
      // With undo, every note is put in one entry before being flagged. Its indicator is kept so
      // undo can show it again; UpdateNotesByData hides it.
      touchManager.ActiveUndoObject = createUndo (strip.noteArray);
    }
    foreach (Note obj  in strip.noteArray) {
      obj.isDeleted = true;
      if (obj.noteIndicator && (doUndo==false)){   //delete the visible note
        GameObject.Destroy(obj.noteIndicator.gameObject, 0.0f);

      }
    }
    strip.name = string.Empty;
    strip.credits = string.Empty;
    strip .info = string.Empty;
    strip.contact = string.Empty;
    // Size 15 strips reset to 26 blocks, others to 46.5. Spacing is chosen by the global strip
    // size, so the second case gives stripMax 46.5 * 2.2674515 ≈ 105.436.
    if (strip.stripSize == 15) {
      strip.stripLength = 26;
    } else {
      strip.stripLength = 46.5f;
    }
    this.stripBlockCount = strip.stripLength;
    if (TouchManager.currentStripSize == 15) {
      xoffsetval= 4.062f;
    }else{
      xoffsetval= 2.2674515f;
    }

    stripMax = stripBlockCount * xoffsetval;

    touchManager.resetExtraStripLength ();

    updateStripInfo ();


    // The undo entry is closed with end copies that are flagged deleted. Without undo, the array
    // is emptied so the notes are no longer referenced.
    if (doUndo) {
      storeRedo (touchManager.ActiveUndoObject, 500);
    } else {
      strip.noteArray.Clear();//stop references to these notes
      System.GC.Collect();
    }
  }

  /// <summary>
  /// Unlike clearStrip, this always destroys indicators and empties both noteArray and notemap,
  /// leaving nothing that undo could restore.
  /// </summary>
  public virtual void clearStripNow(Strip strip, bool cleanup){//used to clear only inactive strips
    foreach (Note obj  in strip.noteArray) {
      obj.isDeleted = true;
      if (obj.noteIndicator){   //delete the visible note
        GameObject.Destroy(obj.noteIndicator.gameObject, 0.0f);

      }

    }
    strip.noteArray.Clear();
    strip.notemap.Clear();
    System.GC.Collect();
    if (cleanup) {
      cleanUpResources (1);
    }

  }

  /// <summary>
  /// Both buffers are cleared without their own unload, then one collection and one unload run for
  /// the pair.
  /// </summary>
  public virtual void cleanUpLoadingData(){
    //these are being used as buffers and we have clean them in case we load from the database in the future.
    if (currentStrips[1] != null) {
      clearStripNow (currentStrips[1], false);
    }
    if (currentStrips[2] != null) {
      clearStripNow (currentStrips[2], false);
    }

    System.GC.Collect();
    cleanUpResources(2);
  }
    
  //indicators follow the notes' data; deleted notes are hidden
  public virtual void UpdateNotesByData(Strip strip){
    // The build step first creates any missing indicator, so every note has one before it is shown
    // or hidden here.
    buildDisplayNodesFromStrip(strip, System.Array.IndexOf(currentStrips, strip));
    foreach (Note obj in strip.noteArray) {
      obj.noteIndicator.gameObject.SetActive(!obj.isDeleted);
    }
  }

  public virtual void UpdateNoteDisplay(){
    UpdateNotesByData(currentStrip);
    updateStripInfo();
  }

  /// <summary>
  /// Always shows currentStrip's text, whichever strip was just changed.
  /// </summary>
  public virtual void updateStripInfo(){
    stripName.text = currentStrip.name;
    foreach (TextMesh nameText in stripNames) {
      nameText.text = currentStrip.name;
    }
    stripAuthor.text = currentStrip.credits;
    stripContact.text = currentStrip.contact;
    stripInfo.text = currentStrip.info;
  }

  public virtual void cleanUpResources(int whereFrom){
    Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// Clears by index and then refreshes the indicators. With undo, the flagged notes are hidden
  /// rather than destroyed.
  /// </summary>
  public virtual void ClearStrip(int index, bool doUndo){
    clearStrip(currentStrips[index], doUndo);
    UpdateNotesByData(currentStrips[index]);
  }

}
