/*
 * Drives the composer's transport and file work: it switches between piano and strip cameras,
 * shows timed status banners, plays the timeline with looping, records playback to WAV, and
 * imports and exports MIDI and image files. Long operations are coroutines that use shared flags
 * (timelinePlaying, isRecording, isWaitingForRecord, isSavingMidi, isSavingPNG, isImportingMidi)
 * as re-entry guards, so each exit path must clear its own flag. The export and record paths first
 * go through the same isenabled registration gate. RecordNow starts PlayTimeline, and when
 * PlayTimeline's loop ends with isRecording still set, it launches StopRecording, so playback and
 * recording end together. Most direct jumps of timeLineTarget set audioManager.StartTimelineMove
 * first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public partial class TouchManager : MonoBehaviour {
	
	
	/// <summary>
	/// Exactly one of the two cameras ends up enabled: true shows the piano camera and false shows
	/// the strip camera.
	/// </summary>
	public virtual void enablePianoCamera(bool state)
	{
		pianoCamera.enabled = state;
		stripCamera.enabled= !state;
	}
	
	public virtual void updatePlaybackSpeed ()
	{
		// Formats BPM to one decimal place, so 120 becomes "120.0". The tablet label and the phone
		// label both get the same text, so whichever layout is showing stays current.
		PlayBackValue.text =  audioManager.currentStrip.beatsPerMinute.ToString("0.0");
		PlayBackValue_phone.text =  audioManager.currentStrip.beatsPerMinute.ToString("0.0");
	}	
	
	/// <param name='message'>
	/// Message.
	/// </param>
    public virtual void showStatus (string message) {
		// Fire-and-forget: the banner stays for two seconds and then takes one more second to fade
		// out in showStatusTimed.
		StartCoroutine(showStatusTimed(message,2f));
	}

	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='duration'>
	/// Duration in seconds to show the message.
	/// </param>
	public virtual IEnumerator showStatusTimed (string message,float duration) {
		
		// Freaky code to stop multiple instances of this being called. messy but works!
		statusID++;
		
		// Each call takes a ticket from statusID, and the newest ticket wins. Trace: message A
		// (ticket 1) is showing when B takes ticket 2 and waits on isStatussing. A's display and
		// fade loops see that 1 is not equal to 2 and stop early. A leaves the camera on and
		// clears isStatussing, and then B shows. If C takes ticket 3 while B is still waiting, B
		// sees 2 is less than 3 and quits, so only C is shown.
		int MystatusID = statusID;
		
		while( isStatussing==true )
		
		{
			// Older queued callers give up, so a burst of messages collapses to the latest one.
			if (MystatusID<statusID) yield break;
			yield return null;
		}
		
		// Catches a newer call that took a ticket in the same frame the wait ended.
		if (MystatusID!=statusID) yield break;
		
		// Claims the banner. Every path below clears this again at the end, which releases the
		// next waiter.
		isStatussing=true;

		// Set message to the text mesh
		float statusTimer=0f;
		
		
		statusText.text=message;
		
		
		// Activate the status message at the "Top" position
		statusCamera.enabled = true;
		// The background goes to 75% opacity while the message holds onscreen.
		statusPlane.renderer.material.SetColor("_MainColor",new Vector4(0,0,0,0.75f));
		statusPlane.position = statusOnscreen.position;

		// Holds for duration seconds of frame time, or ends at once when a newer message takes a
		// ticket.
		while( statusTimer<duration && MystatusID==statusID)
		{
			
			statusTimer+=Time.deltaTime;
			yield return null;
		}
		
	
		statusTimer=0f;
		
		// Fades out over one second: alpha is 1 minus elapsed time, and the plane moves by the
		// same fraction toward the offscreen anchor. At 0.5 s the plane is half transparent and
		// halfway across.
		while( statusTimer<1f && MystatusID==statusID)
		{
			statusTimer+=Time.deltaTime;
			// Move the front plane for the offscreen menu
			
			statusPlane.renderer.material.SetColor("_MainColor",new Vector4(0,0,0,1f-statusTimer)); 
			statusPlane.position = Vector3.Lerp(statusOnscreen.position,statusOffscreen.position,statusTimer);
			
			yield return null;
		}
		
		// Only the newest message hides the camera. An interrupted message leaves the camera on
		// for the banner that replaces it.
		if (MystatusID==statusID) statusCamera.enabled = false;
		
		isStatussing=false;
		yield break;
	}
	
	public virtual void makeSureScrubIsOnScreen()
	{
		// Zero widths would make every bound below collapse onto the camera centre, so nothing is
		// adjusted until both widths are set.
		if (phoneCamWidth==0 || tabletCamWidth==0) return;
		
		// Never repositions anything while any kind of playback is running.
		if (isPlaying) return;
		
		if (timelinePlaying==true || timelinePreviewPlaying==true) return;
		
			// Tablet: the visible span is the camera x plus or minus tabletCamWidth. A marker
			// outside either edge is moved scrubOnScreenOffset inside that edge. Example: camera
			// at 10, width 5, offset 0.5: a marker at 4 moves to 5.5, and one at 16 moves to 14.5.
			if (useSmalScreenLayout==0)
			{ 
				// left
				if (timeLineTarget.position.x < TabletLayoutCamera.transform.position.x-tabletCamWidth)
				{
		 			audioManager.StartTimelineMove=true;
					timeLineTarget.position = new Vector3(
						TabletLayoutCamera.transform.position.x-tabletCamWidth + scrubOnScreenOffset,
						timeLineTarget.position.y,
						timeLineTarget.position.z);
				}
				else 
				// right
				if( timeLineTarget.position.x > TabletLayoutCamera.transform.position.x+tabletCamWidth)
				{
		 			audioManager.StartTimelineMove=true;
					timeLineTarget.position = new Vector3(
						TabletLayoutCamera.transform.position.x+tabletCamWidth - scrubOnScreenOffset,
						timeLineTarget.position.y,
						timeLineTarget.position.z);
				}
			}
			else
			{ 
				// left
				if (timeLineTarget.position.x < PhoneLayoutCamera.transform.position.x-phoneCamWidth+scrubOnScreenOffset+2)
				{
		 			// Phone: the left side adds 2 more units of margin, and the test uses the same
		 			// inset bound the marker is moved to. The right side behaves like the tablet
		 			// case.
		 			audioManager.StartTimelineMove=true;
					timeLineTarget.position = new Vector3(
						PhoneLayoutCamera.transform.position.x-phoneCamWidth + scrubOnScreenOffset+2,
						timeLineTarget.position.y,
						timeLineTarget.position.z);
				}
				else 
				//right
				if( timeLineTarget.position.x > PhoneLayoutCamera.transform.position.x+phoneCamWidth)
				{
		 			audioManager.StartTimelineMove=true;
					timeLineTarget.position = new Vector3(
						PhoneLayoutCamera.transform.position.x+phoneCamWidth - scrubOnScreenOffset,
						timeLineTarget.position.y,
						timeLineTarget.position.z);		
				}
			}
			
 			// Set even when neither branch above moved the marker.
 			audioManager.StartTimelineMove=true;
				
				// Clamps local x into the range from -1 to stripMax. The value -1 is the rewind
				// position that rewindTimeline, clearData and the import path also use.
				timeLineTarget.localPosition = new Vector3(Mathf.Clamp(timeLineTarget.localPosition.x,-1,audioManager.stripMax),
				timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
				
				if (useSmalScreenLayout==0)
				{
					// A zoom camera more than zoomtabletCamWidth past the extend button snaps back
					// to the button's x.
					if (zoomCamera.transform.position.x>extendButtonTrans.transform.position.x+zoomtabletCamWidth)
					{
					zoomCamera.transform.position = new Vector3
						(extendButtonTrans.transform.position.x,
						 zoomCamera.transform.position.y,
						 zoomCamera.transform.position.z);	
					}
					// When the main camera sits more than one camera width past the extend button,
					// the strip moves right by the camera's full distance from the button.
					// Example: camera at 30, button at 20, width 5: the strip moves +10.
					if (myCamera.transform.position.x>extendButtonTrans.transform.position.x+tabletCamWidth)
					{
					strip.transform.position = new Vector3
						(strip.transform.position.x+(myCamera.transform.position.x-extendButtonTrans.transform.position.x),
						 strip.transform.position.y,
						 strip.transform.position.z);	
					}
				}
				else
				if (myCamera.transform.position.x>extendButtonTrans.transform.position.x+phoneCamWidth)
					{
					strip.transform.position = new Vector3
						(strip.transform.position.x+(myCamera.transform.position.x-extendButtonTrans.transform.position.x),
						 strip.transform.position.y,
						 strip.transform.position.z);	
					}
					
				// This is the same key call PlayTimeline makes at its end when no notes are
				// selected.
				if (pianoCamera.enabled==true)  
				{
					pianoManager.activateOneKey(-1);
				}
	}
	
	public virtual void resetButtonInternals()
	{
		// Clears the pressed-state flag on every button in allButtons.
		foreach (UIButton i in allButtons)
			i.didMouseDown=false;
	}
	
 public virtual IEnumerator RecordNow ()

	{
		
		// Registration gate. If the app is not yet enabled, it shows the licensing UI, waits for
		// it, and then rebuilds the view. Recording is refused whenever islic is false, including
		// when isEnabled was already true.
		if(isenabled.doRegistration)
		{
			isenabled.initaliseView();
			if (!isenabled.isEnabled())
			{
				isenabled.waitFor=true;
				yield return StartCoroutine(isenabled.showLicensing());
				isenabled.initaliseView();
				
			}

			if (isenabled.islic==false)
			{
				showStatus("Recording requires valid registration, see fenberen.com");
				yield break;
			}
		}
		
		while(isWaitingForRecord==true) yield return null;
			// Waits for an earlier recording's delayed stop to finish first, so two recordings
			// never overlap in SaveAudio.
			isRecording=true;
		
		// A 30-second banner; later status messages replace it through the ticket scheme.
		StartCoroutine( showStatusTimed("Recording to WAV...",30f));
		
	    // Reaches the SaveAudio component by name through SendMessage, so the message names must
	    // match its method names. The store flag is sent before StartRecord.
	    saveaud.GetComponent("SaveAudio").SendMessage("IsMacStore",isMacStore);	
	    saveaud.GetComponent("SaveAudio").SendMessage("StartRecord",audioManager.currentStrip.name);


		// Playback begins 0.1 s after recording is armed.
		yield return new WaitForSeconds(0.1f);
	
	    doTimelinePlay=true;
	    // If the timeline is already playing, PlayTimeline returns at once, and the loop that is
	    // already running ends the recording when it finishes.
	    StartCoroutine(PlayTimeline());


		yield break;
	}
	
	public virtual System.Collections.IEnumerator StopRecording (float delay)
	{

	    // isWaitingForRecord is set before the delay, so RecordNow and
	    // StopRecordWhenWaitingFinished hold off until SaveAudio has received StopRecord.
	    // PlayTimeline passes a delay of 4 s; the manual stop passes 0.
	    isRecording=false;
	    isWaitingForRecord=true;
	    doTimelinePlay=false;
	    UIRecordButton.isActive=false; 
		updateButtons();
		
	    // The "please wait" banner appears only when there is a delay.
	    if (delay>0) StartCoroutine( showStatusTimed("Please wait for recording to finish...",4.5f));		
		yield return new WaitForSeconds(delay);
		
        saveaud.GetComponent("SaveAudio").SendMessage("StopRecord");
	    isRecording=false;
	    doRecord=false;
	    isWaitingForRecord=false;
        showStatus("Recording Finished");
		yield break;
	}

	
	public virtual void StopRecordWhenWaitingFinished ()

	{
		// Starts an immediate stop only when no delayed stop is pending; a pending StopRecording
		// already finishes the job.
		if (isWaitingForRecord==false)
		{	

	    		UIRecordButton.isActive=false; 
				doTimelinePlay=false;
				StartCoroutine( StopRecording(0));
			}	
		return;
	}
	

	
 public virtual IEnumerator DoURLNow()
	{

	    // isURLEntering stays true for the whole time the URL UI coroutine runs.
	    isURLEntering=true;
		yield return StartCoroutine(urlhandler.showUI());
	    isURLEntering=false;
		yield break;
	}
	
	
 public virtual IEnumerator DoUploadNow ()
	{
		

		
		// Unlike RecordNow, islic is checked only after the licensing UI was shown. An install
		// that is already enabled goes straight to sharing.
		if(isenabled.doRegistration)
		{
			isenabled.initaliseView();
			if (!isenabled.isEnabled())
			{
				isenabled.waitFor=true;
				yield return StartCoroutine(isenabled.showLicensing());
				isenabled.initaliseView();
				
				if (isenabled.islic==true)
					showStatus("Successfully Registered!");
							else 
							{
								showStatus("Exporting requires valid registration, see fenberen.com");
								yield break;
							}
			}
		}
		
		
		
	     // Sharing starts without being awaited, and this coroutine ends at once.
	     StartCoroutine( showSharing());
		
		yield break;
	}


	
	
	// Public method to save the strip data to MIDI file (calls write coroutine)
 public virtual IEnumerator SaveMidiNow ()
		{
			
			// Saves the strip to prefs before the guard check, so this happens even when a MIDI
			// save is already running.
			audioManager.SaveStripToPrefs(0);
			
			if (isSavingMidi==true) yield break;
			
		if(isenabled.doRegistration)
		{
			isenabled.initaliseView();
			if (!isenabled.isEnabled())
			{
				isenabled.waitFor=true;
				yield return StartCoroutine(isenabled.showLicensing());
				isenabled.initaliseView();
				
				if (isenabled.islic==true)
					showStatus("Successfully Registered!");
							else 
							{
								showStatus("Exporting requires valid registration, see fenberen.com");
								yield break;
							}
			}
		}
			// The guard is set only after registration passes, so both early exits above leave it
			// false.
			isSavingMidi = true;
			
			yield return null;

			// Get strip name, using unnamed
			string inputName = audioManager.currentStrip.name;
			
			// An empty name becomes "Unnamed" before illegal characters are stripped.
			if (inputName.Length==0)
				inputName = "Unnamed";

			// Strip illegal characters
			inputName = StripIllegalCharacters(inputName); 

			// A long banner covers the write; the "Exported" banner replaces it through its newer
			// ticket.
			StartCoroutine(showStatusTimed("Writing Strip to MIDI file... please wait",100f));
			yield return null;
			yield return audioManager.SaveMIDI(inputName);
			
			StartCoroutine(showStatusTimed("Exported '"+inputName+".mid'",3f));
			isSavingMidi = false;
        }
	
	
	public virtual void RescaleTime() {
		// Rescales the strip's timing and then refreshes both BPM labels with the resulting tempo.
		audioManager.rescaleTime();
		updatePlaybackSpeed ();
	}
	
	
	// Method to import a midi file
 public virtual IEnumerator ImportMidiNow()
	{
		print ("Import midi now");
		// Re-entry guard; every exit after this point clears the flag again.
		if (isImportingMidi ==true) yield break;
		
			// Every later exit, whether cancelled in the alert, cancelled in the browser or
			// finished, clears this flag again.
			isImportingMidi=true;
			yield return null;

		        audioManager.StartTimelineMove = true;	
			
		// Method to do to save before loading
		if (audioManager.saveFlagDirty==true)
		{
		 	// Modal prompt: alertResult is cleared and then polled each frame until the alert
		 	// manager writes the name of a button.
		 	alertResult=string.Empty;
            alertCamera.enabled=true;
            isAlerting=true;
            alertManager.init();
            alertManager.titleText.text =  "Unsaved changes detected";
            alertManager.bodyText0.text = "Current Strip hasn't been saved.";
            alertManager.bodyText1.text = "Do you want to save your changes?";
						alertManager.button0go.SetActive(true);
						alertManager.button0_border.enabled=true;
				alertManager.button0.buttonName = "Cancel";
			    alertManager.button0txt.text = "Cancel";			
			   alertManager.button1go.SetActive(true);
			    alertManager.button1.buttonName ="Save";
			    alertManager.button1txt.text = "Save";
			    alertManager.button1_border.enabled=true;
		
                alertManager.button2.buttonName = "Discard";
                alertManager.button2txt.text = "Discard";
			   alertManager.button2_border.enabled=true;


            while(alertResult.Length==0) yield return null;

                  // Cancel aborts the import. Save waits for saveData to finish. Discard falls
                  // straight through to the browser.
                  if (alertResult=="Cancel")
                  {
                      alertCamera.enabled=false;
                      isAlerting=false;
                      isImportingMidi=false;
					  yield break;
                  }

			    if (alertResult=="Save") yield return StartCoroutine( saveData(false));

                  alertCamera.enabled=false;
                  isAlerting=false;
                  yield return null;

		}
		
			/// Save the timeline position
			storedTimeline = timeLineTarget.localPosition;
			// Save strip position - needed for phones
			storedStripPosition = strip.localPosition;
		
			// Start by getting a *Filename* (not path) from user
			string fileName = audioManager.currentStrip.name;
			keyboardOutput = string.Empty;				



			// Show file dialog window

			// Grab paths, for android etc
			
			string filePath = string.Empty;
	
		// Store builds browse the persistent data path. Other builds browse a "MusicBoxComposer"
		// folder under the user's personal folder, which is created if it is absent.
		if (isMacStore)
		{
			filePath = Application.persistentDataPath+"/";
		}
		else
		{
			
			filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar +
                 "MusicBoxComposer" + Path.DirectorySeparatorChar;
		}
			if (!Directory.Exists(filePath))
					Directory.CreateDirectory (filePath);

			UnityScript.Lang.Array origTimingArray = new UnityScript.Lang.Array () as UnityScript.Lang.Array;
			UnityScript.Lang.Array sortedTimingArray= new UnityScript.Lang.Array () as UnityScript.Lang.Array;
			
			string filenameOnly=null;

			pickedFilename = string.Empty;	
			
			int cnt = 0;
			Vector3 filenamepos = Vector3.zero;
			Transform fileNode = null;
			FileLoadScript fls = null;
			SetVColor cscript = null;
						
		
			// If a file was imported before, its folder replaces the default folder.
			if (storedFileName!=string.Empty)
				filePath = Path.GetDirectoryName(storedFileName);

           // After opening the browser, the coroutine polls pickedFilename. Any non-empty value
           // ends the wait: "Cancel" aborts, and anything else is treated as a file path.
           showFileBrowser (filePath);

			yield return null;
			
			while (pickedFilename.Length == 0) yield return null; 


		        audioManager.StartTimelineMove = true;


		        	manageLoaderStrips.fileNameList.Clear();


				// Restores the scrub and strip x positions saved before the browser opened.
				timeLineTarget.localPosition = new Vector3(storedTimeline.x,timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
				strip.localPosition = new Vector3(storedStripPosition.x,strip.localPosition.y,strip.localPosition.z);

			if (timelinePreviewPlaying==true) {
				timelinePreviewPlaying=false;
				doTimelinePreviewPlay=false;
			}
							


			
			
			// On Cancel, the layout is rebuilt for the current strip size and the loading data is
			// freed.
			if (pickedFilename=="Cancel")
			{
				isImportingMidi=false;
				endFileBrowser();
				
	            currentStripSize = audioManager.currentStrip.stripSize;
				
	            setLayoutStripSize(false,false);
				
	           audioManager.cleanUpLoadingData();
				yield break;
			}
			
			// The current strip is saved to prefs only when it holds notes.
			if (audioManager.currentStrip.noteArray.Count>0) audioManager.SaveStripToPrefs(0); 
			
			// used to path the folder names
			fileName = pickedFilename;
			if (fileName.Length>0)
			{
				
				isLoading=false;
				
				if (audioManager.currentStrip.noteArray.Count>0) audioManager.SaveStripToPrefs(0);
				
			
				// A missing file only produces a status message; the shared cleanup below still
				// runs.
				if (File.Exists(fileName))
				{
					yield return audioManager.importMidiFile(fileName,0);

					PlayBackValue.text =  audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					PlayBackValue_phone.text =  audioManager.currentStrip.beatsPerMinute.ToString("0.0");
					
						
					showStatus("Loaded "+fileName);
		
					// Remembered so that the next browse opens in this file's folder.
					storedFileName=fileName;	
                		}
				else
				{
					showStatus("File does not exist!: "+fileName);
				}
				
			}
			
			
			// Shared exit for both found and missing files. It releases the guard, closes the
			// browser, redraws the notes, rewinds the scrub to -1, resets the camera, recomputes
			// stripLength and re-fits the scrub.
			isImportingMidi=false;
			 AudioManager.activeStripIndex=0;
			filebrowseEntryCamera.enabled=false;
			
			endFileBrowser();
			
			filloadscript.turnOffLoaderButtons();

			audioManager.UpdateNoteDisplay ();

			audioManager.StartTimelineMove=true;
			timeLineTarget.localPosition = new Vector3(-1,
					timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
			
			resetCameraPosition();
			
			AudioManager.stripLength =  audioManager.getEndTimeRangeClamped();
			makeSureScrubIsOnScreen();
			

			// Junk all the cached Unityscript arrays we've used
			audioManager.cleanUpLoadingData();

			
			yield break;
		}	
		
			
		// Public method to save the strip data to png
 public virtual IEnumerator SavePNGNow ()
		{
			// Unlike SaveMidiNow, the guard is checked before anything is saved.
			if (isSavingPNG==true) yield break;

		if(isenabled.doRegistration)
		{
			isenabled.initaliseView();
			if (!isenabled.isEnabled())
			{
				isenabled.waitFor=true;
				yield return StartCoroutine(isenabled.showLicensing());
				isenabled.initaliseView();
				
				if (isenabled.islic==true)
					showStatus("Successfully Registered!");
							else 
							{
								showStatus("Exporting requires valid registration, see fenberen.com");
								yield break;
							}
			}
		}
			isSavingPNG=true;

			audioManager.SaveStripToPrefs(0);
			yield return null;
			// An empty strip ends quietly and clears the guard.
			if (audioManager.currentStrip.getValidNoteCount()==0)
			{
				isSavingPNG=false;
				yield break;
			}
		
		
		  int illegalnoteCount = audioManager.currentStrip.getIllegalNoteCount();
		  int sharpnoteCount = audioManager.currentStrip.getSharpNoteCount();
		  // Sharp warnings are dropped when allowNonMusicBoxNotes is 0 or the strip has more than
		  // 29 notes. For example, a 30-note strip with sharps shows no sharp warning.
		  if ((allowNonMusicBoxNotes==0) || (audioManager.currentStrip.stripSize>29))

		  sharpnoteCount = 0; 
		  
		  
		  
		  // Either count above zero opens an alert. The body text is chosen by which counts are
		  // nonzero: both, sharps only, or repeats only.
		  if (illegalnoteCount>0 ||  sharpnoteCount>0)
		  { 	 
			 alertResult=string.Empty;
             alertCamera.enabled=true;
             isAlerting=true;
             alertManager.init();
                 
				 alertManager.titleText.text = "Strip Punchability Alerts";
	

		   if (sharpnoteCount>0 && illegalnoteCount>0)
		   {
		     alertManager.bodyText0.text = "Strip contains sharps and notes that repeat too quickly";
             alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
		   }
		   else
		   if (sharpnoteCount>0 && illegalnoteCount==0)
		   {
		     alertManager.bodyText0.text =  "Strip contains sharps (not supported on "+audioManager.currentStrip.stripSize.ToString()+" note box),";
             alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
		   }
		   else
		   if (sharpnoteCount==0 && illegalnoteCount>0)
		   {
		     alertManager.bodyText0.text = "Strip contains notes that repeat too quickly - some notes";
             alertManager.bodyText1.text = "wont play as expected on a music box.";
		   }
		   
				 alertManager.button0go.SetActive(true);
				alertManager.button0.buttonName = "Cancel";
			    alertManager.button0txt.text = "Cancel";
				alertManager.button0_border.enabled=true;
			   // The middle button is hidden, which leaves only Cancel and Continue.
			   alertManager.button1go.SetActive(false);
			    alertManager.button1_border.enabled=false;
			   alertManager.button2.buttonName = "Continue";
			   alertManager.button2txt.text = "Continue";
			  alertManager.button2_border.enabled=true;

            while(alertResult.Length==0) yield return null;

                  // Cancel releases the guard and stops; Continue goes on to the export.
                  if (alertResult=="Cancel")
                  {
                      alertCamera.enabled=false;
					  isSavingPNG = false;
                      isAlerting=false;
					  yield break;
                  }

			    if (alertResult=="Continue")
			    {

			    }

                  alertCamera.enabled=false;
                  isAlerting=false;
				  
		  }
		  
			// Get strip name, using unnamed
			string inputName = audioManager.currentStrip.name;
			
			if (inputName.Length==0)
				inputName = "Unnamed";

			// Strip illegal characters
			inputName = StripIllegalCharacters(inputName); 

			StartCoroutine(showStatusTimed("Writing Strip to Image File and then creating PDF... please wait",100f));
			
			yield return null;
			// Wrapped in StartCoroutine, so the guard stays set until SavePNG has completed.
			yield return StartCoroutine(audioManager.SavePNG(inputName));
			
			StartCoroutine(showStatusTimed("Exported '"+inputName+".jpg' (PDF will try to open)",3f));
			isSavingPNG = false;
		}

	


	
	public virtual void toggleReverb(bool state)
	{
		// Reverb is allowed only when enableReverb is 1; any other value forces it off whatever
		// state is passed.
		if (enableReverb==1)
			reverb.enabled = state;
		else
			reverb.enabled = false;
	}
	
	
	

	
 public virtual IEnumerator PlayTimeline ()
	{
	        // The playable range ends one unit past stripMax.
	        stripEndPosition=audioManager.stripMax+1;
   			float endpositionresult = stripEndPosition;
			float startpositionresult = -1;

			AudioManager.stripLength =  audioManager.getEndTimeRangeClamped();
			
			if (timelinePreviewPlaying==true) {
				timelinePreviewPlaying=false;
				doTimelinePreviewPlay=false;
			}
			
			// The preview is stopped before this guard, so a second call during playback still
			// stops the preview.
			if(timelinePlaying==true) yield break;
			
			// Without looping, the end is stripLength times xoffsetval, clamped between -0.01 and
			// stripEndPosition. A scrub within 0.2 of that end, or past it, restarts at -0.01.
			// Example: stripLength 10, xoffsetval 0.5, stripMax 20: the end is 5, so a scrub at
			// 4.9 jumps back to -0.01.
			if (audioManager.currentStrip.doLoop==0)
			{
				endpositionresult = AudioManager.stripLength * audioManager.xoffsetval;
				endpositionresult = Mathf.Clamp(endpositionresult,-0.01f,stripEndPosition);
				
				startpositionresult = Mathf.Clamp(startpositionresult,-0.01f,stripEndPosition);
	
				if (Mathf.Abs(timeLineTarget.localPosition.x-endpositionresult)<0.2f || timeLineTarget.localPosition.x > endpositionresult)
				{
	            					audioManager.StartTimelineMove=true;
					timeLineTarget.localPosition = new Vector3(startpositionresult,
							timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
				}
			}
			
			timelinePlaying=true;
			
			if (pianoCamera.enabled==true)  
				pianoManager.activateOneKey(-2);
			
			toggleReverb(true);
			
			// Runs once per frame until doTimelinePlay is cleared here or elsewhere.
			while(doTimelinePlay)
			{
				
				// No movement happens while MoveTimeline or miniStripMode is set; the loop keeps
				// polling.
				if (MoveTimeline==true || miniStripMode ==true)
				{	
	
				}
				else
				{
	
					// Advances the scrub by deltaTime times BPM times xoffsetval, and a negative
					// BPM moves it left. Example: 60 BPM, xoffsetval 0.5, 1/60 s frame: 0.5 units
					// per frame, 30 per second.
					timeLineTarget.localPosition = new Vector3(timeLineTarget.localPosition.x+Time.deltaTime* 
					 audioManager.currentStrip.beatsPerMinute*audioManager.xoffsetval,timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
		                           

						
					
					endpositionresult = AudioManager.stripLength * audioManager.xoffsetval;
					startpositionresult = Mathf.Clamp(startpositionresult,-0.01f,stripEndPosition);
				
					endpositionresult = Mathf.Clamp(endpositionresult,-0.01f,stripEndPosition);
					
					
					// In visible-only mode, the range is the 1% and 99% points of the camera
					// viewport, mapped into NoteIndicatorHolder space. It is clamped, and the
					// start is capped at the end.
					if (UIJustPlayVisSelectButton.isActive==true)
					{
							 startpositionresult = audioManager.NoteIndicatorHolder.InverseTransformPoint(myCamera.ViewportToWorldPoint(new Vector3(0.01f,0,myCamera.transform.position.y))).x;
							 endpositionresult = audioManager.NoteIndicatorHolder.InverseTransformPoint(myCamera.ViewportToWorldPoint(new Vector3(0.99f,1,myCamera.transform.position.y))).x;
									
							 startpositionresult = Mathf.Clamp(startpositionresult,-1,stripEndPosition);
							 endpositionresult = Mathf.Clamp(endpositionresult,-1,(AudioManager.stripLength+0.25f)*audioManager.xoffsetval);
							 if(startpositionresult>endpositionresult) startpositionresult = endpositionresult; 
					}	
					
					
		
					// Positive BPM checks the end edge. Zero or negative BPM checks the start edge
					// and wraps to the end.
					if 	(audioManager.currentStrip.beatsPerMinute>0)
					{
						if (timeLineTarget.localPosition.x > endpositionresult)
						{

		    					audioManager.StartTimelineMove=true;
							if (audioManager.currentStrip.doLoop==0)
							{
								// Done playing
								UIPlayButton.isActive=false;
					    			doTimelinePlay=false;
								break;
							}	
							
								timeLineTarget.localPosition = new Vector3(startpositionresult,
								timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
							
							// While recording, the first wrap ends playback, so one pass is
							// recorded.
							if (isRecording==true)
							{
							    doTimelinePlay=false;
							    break;
							}
	
						}
	
					}
					else
					{
						
						if (timeLineTarget.localPosition.x < startpositionresult)
						{

	      					audioManager.StartTimelineMove=true;
							if (audioManager.currentStrip.doLoop==0)
							{
								// Done playing
								UIPlayButton.isActive=false;
					    			doTimelinePlay=false;
								break;
							}	
							
							timeLineTarget.localPosition = new Vector3	( endpositionresult,
							timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
							
						if (isRecording==true)
							{
							    doTimelinePlay=false;
							    break;
							}
	
						}

					}
	
						// Follow mode shifts the strip so the scrub lines up with the main
						// camera's x, and centres the zoom camera on the scrub.
						if (UIFollowButton.isActive==true && isPlaying==false)
						{	

	
							strip.position = new Vector3(strip.position.x + (myCamera.transform.position.x-timeLineTarget.position.x),
								strip.position.y,strip.position.z);
	
							zoomCamera.transform.position = new Vector3(timeLineTarget.position.x,
								zoomCamera.transform.position.y,zoomCamera.transform.position.z);
							}
				
				}
				yield return null;
			}
			
			// After the loop, it releases the flag and refreshes the buttons. If recording, it
			// stops with a 4-second tail. It turns reverb off, and the piano highlights the first
			// selected note's pitch.
			timelinePlaying=false;
			updateButtons();
			
			if (isRecording==true)
			{
				
			    StartCoroutine( StopRecording(4f));
			}
			
			toggleReverb(false);
			
			if (pianoCamera.enabled==true)  
			{
				movedNotes=audioManager.getSelected ();
				if(movedNotes.Count>0) pianoManager.activateOneKey(movedNotes[0].pitch);
				else pianoManager.activateOneKey(-1);
				
			}
			
			yield break;
		}
		
 public virtual IEnumerator PlayPreviewTimeline ()
	{

			if (timelinePreviewPlaying==true) yield break;
			
			
			timelinePreviewPlaying=true;
			
			// NOTE - This will NOT work for groups of strips, ie they will not play simultaneously
			while(doTimelinePreviewPlay)
			{
				
				// Previews currentStrips[1] only. The range is recomputed every frame from that
				// strip's note start and end times scaled by xoffsetval and padded by 2 units,
				// clamped to -1 and the stripEndPosition that PlayTimeline last stored. Example:
				// notes 4 to 10, xoffsetval 1: the range is 2 to 12.
				float bpm  = audioManager.currentStrips[1].beatsPerMinute;

				float startpositionresult = audioManager.getStartTime(audioManager.currentStrips[1].noteArray);
				startpositionresult*=audioManager.xoffsetval;
				startpositionresult-=2;
				
				float endpositionresult = audioManager.getEndTime(audioManager.currentStrips[1].noteArray);
				endpositionresult*=audioManager.xoffsetval;
				endpositionresult+=2;
				
				if (startpositionresult<-1) startpositionresult=-1;
				if (endpositionresult>stripEndPosition) endpositionresult=stripEndPosition;
					
					
					
					timeLineTarget.localPosition = new Vector3(timeLineTarget.localPosition.x+Time.deltaTime* 
					 bpm*audioManager.xoffsetval,timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
		                           
					// The forward wrap is checked for any BPM; the backward wrap only when BPM is
					// negative.
					if (timeLineTarget.localPosition.x > endpositionresult)
					{	
						
						audioManager.StartTimelineMove=true;
						timeLineTarget.localPosition = new Vector3(startpositionresult,
							timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
					}
		
					if (bpm<0)
					  if (timeLineTarget.localPosition.x < startpositionresult)
					  {
							audioManager.StartTimelineMove=true;
						  timeLineTarget.localPosition = new Vector3(endpositionresult,
						  timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
					  }

				yield return null;
			}
			
			timelinePreviewPlaying=false;
			
			updateButtons();
			

			yield break;
		}
	
	
	
	// Clear the strip
	public virtual void clearData (bool doUndo)
	{
		// Clear out the data
		audioManager.ClearStrip(0,doUndo);
			
			// Rewinds to -1 and then puts the strip at the same fixed layout x values that
			// resetCameraPosition uses.
			audioManager.StartTimelineMove=true;
			timeLineTarget.localPosition = new Vector3(-1,
					timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
		
		if (useSmalScreenLayout==1)
		{
			strip.position = new Vector3(14.46843f,
					
					strip.transform.position.y,
					strip.transform.position.z);
			zoomCamera.transform.localPosition = new Vector3(0,
					zoomCamera.transform.localPosition.y,zoomCamera.transform.localPosition.z);
		}
		else
		{
			strip.position = new Vector3(3.756826f,
					
					strip.position.y,
					strip.transform.position.z);
					zoomCamera.transform.localPosition = new Vector3(0,
					zoomCamera.transform.localPosition.y,zoomCamera.transform.localPosition.z);
		}
		
	}

	
	public virtual void resetCameraPosition ()
	{
				// Puts the strip at a fixed x for each layout and centres the zoom camera locally.
				if (useSmalScreenLayout==1)
				{
					strip.position = new Vector3(14.46843f,
					
					strip.position.y,
					strip.transform.position.z);	
					zoomCamera.transform.localPosition = new Vector3(0,zoomCamera.transform.localPosition.y,zoomCamera.transform.localPosition.z);	
				}
				else
				{
					strip.position = new Vector3(3.756826f,
					
					strip.position.y,
					strip.transform.position.z);	
					zoomCamera.transform.localPosition = new Vector3(0,zoomCamera.transform.localPosition.y,zoomCamera.transform.localPosition.z);	
				}
	}

	// Each button shows its state; the utilities button lights yellow, the others green.
	public virtual void updateButtons()
	{
		foreach (UIButton button in allButtons)
		{
			if (button == UIUtilsButton) button.UpdateColor(baseButtonColor, Color.yellow);
			else button.UpdateColor(baseButtonColor, Color.green);
		}
	}

	public virtual void rewindTimeline()
	{
		audioManager.StartTimelineMove=true;
		// -1 is the shared rewind position, inside the clamp range of makeSureScrubIsOnScreen.
		timeLineTarget.localPosition = new Vector3(-1,
				timeLineTarget.localPosition.y,timeLineTarget.localPosition.z);
	}
}
