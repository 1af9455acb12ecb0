/*
 * Runs the multi-step coroutines behind TouchManager's sharing, MIDI export, MIDI import,
 * image/PDF export, playback, preview playback and saving. Each outer generator class stores the
 * TouchManager (and, for saving, the Save As flag) and hands Unity a fresh enumerator. Each
 * enumerator's MoveNext switches on _state: the default case runs the first step, Yield or
 * YieldDefault records the state to resume in and returns true, and state 1 means finished. The
 * steps coordinate through owner flags such as isSavingMidi, isSavingPNG, isImportingMidi,
 * timelinePlaying and timelinePreviewPlaying, which turn away a second run while one is active,
 * and through the static alertResult, pickedFilename and keyboardEntryResult, which a dialog fills
 * while the enumerator polls for it each frame.
 */
#pragma warning disable 109, 114, 219, 618
using System.IO;

public partial class TouchManager : UnityEngine.MonoBehaviour
{
    internal sealed partial class fs : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal TouchManager owner;

        public fs(TouchManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Each enumeration gets its own enumerator starting in state 0, so Unity can run the
        /// sequence again with no state left over from an earlier run.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new TouchManager.fs.ft(owner);
        }

        [System.Serializable]
        internal sealed class ft : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal TouchManager owner;

            public ft(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Gates sharing on registration. When doRegistration is set and isEnabled() is false,
            /// it sets waitFor, runs showLicensing and waits for it in state 2; afterwards sharing
            /// starts only if islic is set. With registration checking off, or already enabled, it
            /// goes straight to showSharing.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        // State 1 is the finished state, so any call after the end returns false
                        // at once.
                        return false;
                    }
                    case 2:
                    {
                        // The view is refreshed again after the licensing dialog, before islic is
                        // read.
                        owner.isenabled.initaliseView();
                        if (owner.isenabled.islic) owner.showStatus("Successfully Registered!"); else {
                            owner.showStatus("Exporting requires valid registration, see maker-site.example");
                            // Not registered: stop here without starting sharing.
                            return false;
                        }
                        break;
                    }
                    default:
                    {
                        if (owner.isenabled.doRegistration)
                        {
                            owner.isenabled.initaliseView();
                            if (!owner.isenabled.isEnabled())
                            {
                                owner.isenabled.waitFor = true;
                                // Yielding the Coroutine returned by StartCoroutine_Auto makes
                                // Unity resume this enumerator in state 2 only after showLicensing
                                // has finished.
                                return Yield(2, owner.StartCoroutine_Auto(owner.isenabled.showLicensing()));
                            }
                        }
                        break;
                    }
                }
                // showSharing is started but not waited on. YieldDefault(1) then records the
                // finished state, and false ends the enumerator.
                owner.StartCoroutine_Auto(owner.showSharing());
                YieldDefault(1);
                return false;
            }
        }
    }
    [System.Serializable]
    internal sealed class fu : Boo.Lang.GenericGenerator<object>
    {
        internal TouchManager owner;

        public fu(TouchManager owner)
        {
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new TouchManager.fu.fv(owner);
        }

        [System.Serializable]
        internal sealed class fv : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Kept as a field because states 3, 4 and 5 all read it across separate frames.
            /// </summary>
            internal string fileName;
            internal TouchManager owner;

            public fv(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Exports the current strip as MIDI. The strip is written to prefs first; then, if a
            /// MIDI save is already running, nothing more happens. After the same registration gate
            /// used for sharing, it sets isSavingMidi and yields a frame. Next it builds the file
            /// name and starts a status message, then yields another frame. Finally it waits on
            /// SaveMIDI, reports the file and clears isSavingMidi.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        owner.isenabled.initaliseView();
                        // When registration fails here, isSavingMidi has not been set yet, so
                        // nothing is left blocking a later export.
                        if (owner.isenabled.islic) owner.showStatus("Successfully Registered!"); else {
                            owner.showStatus("Exporting requires valid registration, see maker-site.example");
                            return false;
                        }
                        break;
                    }
                    case 3:
                    {
                        // Example: a strip named "" becomes "Unnamed", and any illegal characters
                        // are then removed by StripIllegalCharacters.
                        fileName = owner.audioManager.currentStrip.name;
                        if (fileName.Length == 0) fileName = "Unnamed";
                        fileName = owner.StripIllegalCharacters(fileName);
                        // The status runs on a 100-second timer and is started without waiting, so
                        // the write begins on the next frame.
                        owner.StartCoroutine_Auto(owner.showStatusTimed("Writing Strip to MIDI file... please wait", 100f));
                        return YieldDefault(4);
                    }
                    case 4:
                    {
                        // Resumes in state 5 after Unity has handled the value SaveMIDI returns.
                        return Yield(5, owner.audioManager.SaveMIDI(fileName));
                    }
                    case 5:
                    {
                        owner.StartCoroutine_Auto(owner.showStatusTimed("Exported '" + fileName + ".mid'", 3f));
                        // Clearing the flag lets the next export request get past the busy check
                        // in the default case.
                        owner.isSavingMidi = false;
                        YieldDefault(1);
                        return false;
                    }
                    default:
                    {
                        // This runs before the busy check, so even a request that is turned away
                        // still saves the strip to prefs.
                        owner.audioManager.SaveStripToPrefs(0);
                        if (owner.isSavingMidi)
                        {
                            return false;
                        }
                        if (owner.isenabled.doRegistration)
                        {
                            owner.isenabled.initaliseView();
                            if (!owner.isenabled.isEnabled())
                            {
                                owner.isenabled.waitFor = true;
                                return Yield(2, owner.StartCoroutine_Auto(owner.isenabled.showLicensing()));
                            }
                        }
                        break;
                    }
                }
                // Set only after the registration gate has passed. From here, every path ends by
                // clearing it in state 5.
                owner.isSavingMidi = true;
                return YieldDefault(3);
            }
        }
    }
    [System.Serializable]
    internal sealed class fw : Boo.Lang.GenericGenerator<object>
    {
        internal TouchManager owner;

        public fw(TouchManager owner)
        {
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new TouchManager.fw.fx(owner);
        }

        [System.Serializable]
        internal sealed class fx : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal string fileName;
            internal string folder;
            internal TouchManager owner;

            public fx(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Imports a MIDI file. State 0 refuses while an import is running; otherwise it sets
            /// isImportingMidi and yields a frame. State 2 asks Cancel/Save/Discard if the strip
            /// has unsaved changes, and state 3 polls for the answer. State 4 closes the alert
            /// after saving, and state 5 opens the file browser. States 6 and 7 poll for a picked
            /// file, and state 8 runs after importMidiFile. Every ending path clears
            /// isImportingMidi, either through Finish or directly on Cancel.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        owner.audioManager.StartTimelineMove = true;
                        // A strip with no unsaved changes skips the alert and opens the browser in
                        // this same frame.
                        if (!owner.audioManager.saveFlagDirty)
                        {
                            return ShowBrowser();
                        }
                        // alertResult is emptied before the alert opens, so WaitForAlert cannot
                        // act on an answer left over from an earlier alert.
                        TouchManager.alertResult = string.Empty;
                        owner.alertCamera.enabled = true;
                        owner.isAlerting = true;
                        owner.alertManager.init();
                        owner.alertManager.titleText.text = "Unsaved changes detected";
                        owner.alertManager.bodyText0.text = "Current Strip hasn't been saved.";
                        owner.alertManager.bodyText1.text = "Do you want to save your changes?";
                        owner.alertManager.button0go.SetActive(true);
                        owner.alertManager.button0_border.enabled = true;
                        owner.alertManager.button0.buttonName = "Cancel";
                        owner.alertManager.button0txt.text = "Cancel";
                        owner.alertManager.button1go.SetActive(true);
                        owner.alertManager.button1.buttonName = "Save";
                        owner.alertManager.button1txt.text = "Save";
                        owner.alertManager.button1_border.enabled = true;
                        // The third button answers "Discard". That answer falls through
                        // WaitForAlert to CloseAlert and then to the browser, without saving.
                        owner.alertManager.button2.buttonName = "Discard";
                        owner.alertManager.button2txt.text = "Discard";
                        owner.alertManager.button2_border.enabled = true;
                        return WaitForAlert();
                    }
                    case 3:
                    {
                        return WaitForAlert();
                    }
                    case 4:
                    {
                        return CloseAlert();
                    }
                    case 5:
                    {
                        return ShowBrowser();
                    }
                    case 6:
                    // Both states poll the same way; state 6 is the first check after the browser
                    // opens, and state 7 is each later frame.
                    case 7:
                    {
                        return WaitForFile();
                    }
                    case 8:
                    {
                        // The tempo labels for both layouts show the imported strip's
                        // beatsPerMinute with one decimal, for example 120 as "120.0".
                        owner.PlayBackValue.text = owner.audioManager.currentStrip.beatsPerMinute.ToString("0.0");
                        owner.PlayBackValue_phone.text = owner.audioManager.currentStrip.beatsPerMinute.ToString("0.0");
                        owner.showStatus("Loaded " + fileName);
                        // Remembering the full path lets ShowBrowser reopen the browser in this
                        // file's folder next time.
                        owner.storedFileName = fileName;
                        return Finish();
                    }
                    default:
                    {
                        // Once this instance has set isImportingMidi, any new import request
                        // returns false here until the flag is cleared.
                        UnityEngine.MonoBehaviour.print("Import midi now");
                        if (owner.isImportingMidi)
                        {
                            return false;
                        }
                        owner.isImportingMidi = true;
                        return YieldDefault(2);
                    }
                }
            }

            /// <summary>
            /// Called from state 2 right after the alert opens, and from state 3 on every later
            /// frame. An empty answer keeps polling. Cancel closes the alert and ends the import.
            /// Save waits on saveData(false) and then closes the alert in state 4. Any other
            /// answer, such as Discard, closes the alert and moves on.
            /// </summary>
            private bool WaitForAlert()
            {
                if (TouchManager.alertResult.Length == 0)
                {
                    return YieldDefault(3);
                }
                if (TouchManager.alertResult == "Cancel")
                {
                    owner.alertCamera.enabled = false;
                    owner.isAlerting = false;
                    owner.isImportingMidi = false;
                    return false;
                }
                if (TouchManager.alertResult == "Save")
                {
                    // saveData(false) runs as its own coroutine and is waited on. Its save should
                    // clear saveFlagDirty before the browser opens.
                    return Yield(4, owner.StartCoroutine_Auto(owner.saveData(false)));
                }
                return CloseAlert();
            }

            /// <summary>
            /// Hides the alert and yields one frame, so the browser opens in state 5 on the next
            /// frame.
            /// </summary>
            private bool CloseAlert()
            {
                owner.alertCamera.enabled = false;
                owner.isAlerting = false;
                return YieldDefault(5);
            }

            /// <summary>
            /// Stores the timeline and strip positions so WaitForFile can restore their x values,
            /// then picks the starting folder. pickedFilename is cleared so WaitForFile keeps
            /// polling until the browser writes a new answer.
            /// </summary>
            private bool ShowBrowser()
            {
                owner.storedTimeline = owner.timeLineTarget.localPosition;
                owner.storedStripPosition = owner.strip.localPosition;
                fileName = owner.audioManager.currentStrip.name;
                owner.keyboardOutput = string.Empty;
                folder = string.Empty;
                // On the isMacStore path, files go under the app's persistentDataPath; otherwise
                // they go in a fixed subfolder of the user's Documents folder.
                if (owner.isMacStore) folder = UnityEngine.Application.persistentDataPath + "/"; else folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + System.IO.Path.DirectorySeparatorChar + "MusicBoxComposer" + System.IO.Path.DirectorySeparatorChar;
                // The default folder is created even when a stored file's folder replaces it on
                // the next lines.
                if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
                TouchManager.pickedFilename = string.Empty;
                // After an earlier import, the browser opens in that file's folder instead. For
                // example, a storedFileName of songs/a.mid gives songs.
                if (owner.storedFileName != string.Empty) folder = System.IO.Path.GetDirectoryName(owner.storedFileName);
                owner.showFileBrowser(folder);
                return YieldDefault(6);
            }

            /// <summary>
            /// Polls until the browser sets pickedFilename, then restores the x positions saved by
            /// ShowBrowser and stops any preview playback. On "Cancel" it closes the browser,
            /// restores the strip size layout and ends. Otherwise it checks that the file exists
            /// and waits on importMidiFile before moving to state 8.
            /// </summary>
            private bool WaitForFile()
            {
                if (TouchManager.pickedFilename.Length == 0)
                {
                    return YieldDefault(7);
                }
                owner.audioManager.StartTimelineMove = true;
                owner.manageLoaderStrips.fileNameList.Clear();
                // Only x is restored; y and z keep whatever values they have now.
                UnityEngine.Vector3 timelinePosition = owner.timeLineTarget.localPosition;
                timelinePosition.x = owner.storedTimeline.x;
                owner.timeLineTarget.localPosition = timelinePosition;
                UnityEngine.Vector3 stripPosition = owner.strip.localPosition;
                stripPosition.x = owner.storedStripPosition.x;
                owner.strip.localPosition = stripPosition;
                if (owner.timelinePreviewPlaying)
                {
                    owner.timelinePreviewPlaying = false;
                    owner.doTimelinePreviewPlay = false;
                }
                if (TouchManager.pickedFilename == "Cancel")
                {
                    owner.isImportingMidi = false;
                    owner.endFileBrowser();
                    // currentStripSize is taken again from the strip that is still loaded, so the
                    // layout matches it after the cancelled browse.
                    TouchManager.currentStripSize = owner.audioManager.currentStrip.stripSize;
                    owner.setLayoutStripSize(false, false);
                    owner.audioManager.cleanUpLoadingData();
                    return false;
                }
                // A strip with notes is saved to prefs before the import replaces it.
                if (owner.audioManager.currentStrip.noteArray.Count != 0) owner.audioManager.SaveStripToPrefs(0);
                fileName = TouchManager.pickedFilename;
                if (fileName.Length == 0)
                {
                    return Finish();
                }
                owner.isLoading = false;
                if (owner.audioManager.currentStrip.noteArray.Count != 0) owner.audioManager.SaveStripToPrefs(0);
                // A missing file still goes through Finish, so the browser closes and
                // isImportingMidi is cleared.
                if (!System.IO.File.Exists(fileName))
                {
                    owner.showStatus("File does not exist!: " + fileName);
                    return Finish();
                }
                // Resumes in state 8 after Unity has handled the value importMidiFile returns.
                return Yield(8, owner.audioManager.importMidiFile(fileName, 0));
            }

            /// <summary>
            /// Shared ending for the import. It clears the busy flag, selects strip index 0, closes
            /// the browser and loader buttons, and redraws the notes. It moves the timeline to x =
            /// -1, resets the camera and recomputes stripLength from the clamped end time. It then
            /// brings the scrub into view, frees the loading data and marks the enumerator
            /// finished.
            /// </summary>
            private bool Finish()
            {
                owner.isImportingMidi = false;
                AudioManager.activeStripIndex = 0;
                owner.filebrowseEntryCamera.enabled = false;
                owner.endFileBrowser();
                owner.filloadscript.turnOffLoaderButtons();
                owner.audioManager.UpdateNoteDisplay();
                owner.audioManager.StartTimelineMove = true;
                UnityEngine.Vector3 timelinePosition = owner.timeLineTarget.localPosition;
                timelinePosition.x = -1;
                owner.timeLineTarget.localPosition = timelinePosition;
                owner.resetCameraPosition();
                AudioManager.stripLength = owner.audioManager.getEndTimeRangeClamped();
                owner.makeSureScrubIsOnScreen();
                owner.audioManager.cleanUpLoadingData();
                YieldDefault(1);
                return false;
            }
        }
    }
    [System.Serializable]
    internal sealed class fy : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal TouchManager owner;

        public fy(TouchManager owner)
        {
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new TouchManager.fy.fz(owner);
        }

        [System.Serializable]
        internal sealed class fz : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal int illegalCount;
            internal int sharpCount;
            internal string fileName;
            internal TouchManager owner;

            public fz(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Exports the strip as an image and then a PDF. State 0 refuses while isSavingPNG is
            /// set and runs the registration gate; after the switch it sets isSavingPNG and saves
            /// the strip to prefs. State 3 stops for a strip with no valid notes, and shows a
            /// Cancel/Continue alert when notes repeat too fast or are sharps. State 4 polls that
            /// alert, state 5 waits on SavePNG, and state 6 reports the export and clears the flag.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        owner.isenabled.initaliseView();
                        if (owner.isenabled.islic) owner.showStatus("Successfully Registered!"); else {
                            owner.showStatus("Exporting requires valid registration, see maker-site.example");
                            // isSavingPNG has not been set yet on this exit, so a later export is
                            // not blocked.
                            return false;
                        }
                        break;
                    }
                    case 3:
                    {
                        // A strip with no valid notes ends quietly, and clearing isSavingPNG lets
                        // a later export run.
                        if (owner.audioManager.currentStrip.getValidNoteCount() == 0)
                        {
                            owner.isSavingPNG = false;
                            return false;
                        }
                        illegalCount = owner.audioManager.currentStrip.getIllegalNoteCount();
                        sharpCount = owner.audioManager.currentStrip.getSharpNoteCount();
                        // Sharps count only when allowNonMusicBoxNotes is non-zero and the strip
                        // has at most 29 notes. Example: a 30-note strip, or an
                        // allowNonMusicBoxNotes of 0, sets sharpCount to 0, so only fast repeats
                        // can raise the alert.
                        if (TouchManager.allowNonMusicBoxNotes == 0 || owner.audioManager.currentStrip.stripSize > 29) sharpCount = 0;
                        if (illegalCount <= 0 && sharpCount <= 0)
                        {
                            return StartWriting();
                        }
                        TouchManager.alertResult = string.Empty;
                        owner.alertCamera.enabled = true;
                        owner.isAlerting = true;
                        owner.alertManager.init();
                        owner.alertManager.titleText.text = "Strip Punchability Alerts";
                        // The three message pairs cover both problems, sharps only, and repeats
                        // only; the case with neither problem already returned above.
                        if (sharpCount > 0 && illegalCount > 0)
                        {
                            owner.alertManager.bodyText0.text = "Strip contains sharps and notes that repeat too quickly";
                            owner.alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
                        }
                        else
                        {
                            if (sharpCount > 0 && illegalCount == 0)
                            {
                                owner.alertManager.bodyText0.text = "Strip contains sharps (not supported on " + owner.audioManager.currentStrip.stripSize.ToString() + " note box),";
                                owner.alertManager.bodyText1.text = "so some notes wont play as expected on a music box.";
                            }
                            else
                            {
                                if (sharpCount == 0 && illegalCount > 0)
                                {
                                    owner.alertManager.bodyText0.text = "Strip contains notes that repeat too quickly - some notes";
                                    owner.alertManager.bodyText1.text = "wont play as expected on a music box.";
                                }
                            }
                        }
                        owner.alertManager.button0go.SetActive(true);
                        owner.alertManager.button0.buttonName = "Cancel";
                        owner.alertManager.button0txt.text = "Cancel";
                        owner.alertManager.button0_border.enabled = true;
                        // Only Cancel and Continue are offered, because the middle button is
                        // hidden.
                        owner.alertManager.button1go.SetActive(false);
                        owner.alertManager.button1_border.enabled = false;
                        owner.alertManager.button2.buttonName = "Continue";
                        owner.alertManager.button2txt.text = "Continue";
                        owner.alertManager.button2_border.enabled = true;
                        return WaitForAlert();
                    }
                    case 4:
                    {
                        return WaitForAlert();
                    }
                    case 5:
                    {
                        // Resumes in state 6 once SavePNG, started as its own coroutine, has
                        // finished.
                        return Yield(6, owner.StartCoroutine_Auto(owner.audioManager.SavePNG(fileName)));
                    }
                    case 6:
                    {
                        owner.StartCoroutine_Auto(owner.showStatusTimed("Exported '" + fileName + ".jpg' (PDF will try to open)", 3f));
                        owner.isSavingPNG = false;
                        YieldDefault(1);
                        return false;
                    }
                    default:
                    {
                        if (owner.isSavingPNG)
                        {
                            return false;
                        }
                        if (owner.isenabled.doRegistration)
                        {
                            owner.isenabled.initaliseView();
                            if (!owner.isenabled.isEnabled())
                            {
                                owner.isenabled.waitFor = true;
                                return Yield(2, owner.StartCoroutine_Auto(owner.isenabled.showLicensing()));
                            }
                        }
                        break;
                    }
                }
                owner.isSavingPNG = true;
                owner.audioManager.SaveStripToPrefs(0);
                return YieldDefault(3);
            }

            /// <summary>
            /// Called from state 3 right after the alert opens, and from state 4 on every later
            /// frame. An empty answer keeps polling. Cancel closes the alert and clears
            /// isSavingPNG. Any other answer, normally Continue, closes the alert and starts
            /// writing.
            /// </summary>
            private bool WaitForAlert()
            {
                if (TouchManager.alertResult.Length == 0)
                {
                    return YieldDefault(4);
                }
                if (TouchManager.alertResult == "Cancel")
                {
                    owner.alertCamera.enabled = false;
                    owner.isSavingPNG = false;
                    owner.isAlerting = false;
                    return false;
                }
                owner.alertCamera.enabled = false;
                owner.isAlerting = false;
                return StartWriting();
            }

            /// <summary>
            /// Builds the file name from the strip name the same way the MIDI export does, shows a
            /// status on a 100-second timer, and yields a frame before SavePNG starts in state 5.
            /// </summary>
            private bool StartWriting()
            {
                fileName = owner.audioManager.currentStrip.name;
                if (fileName.Length == 0) fileName = "Unnamed";
                fileName = owner.StripIllegalCharacters(fileName);
                owner.StartCoroutine_Auto(owner.showStatusTimed("Writing Strip to Image File and then creating PDF... please wait", 100f));
                return YieldDefault(5);
            }
        }
    }
    [System.Serializable]
    internal sealed class ga : Boo.Lang.GenericGenerator<object>
    {
        internal TouchManager owner;

        public ga(TouchManager owner)
        {
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new TouchManager.ga.gb(owner);
        }

        [System.Serializable]
        internal sealed class gb : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal float loopEnd;
            internal float loopStart;
            internal TouchManager owner;

            public gb(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Plays the timeline. The first step sets stripEndPosition and stripLength and stops
            /// any preview, then refuses if playback is already running. When looping is off, it
            /// rewinds to loopStart if the marker is at or past loopEnd. It then sets
            /// timelinePlaying, updates the piano key and turns reverb on. Each frame, it calls
            /// AdvanceTimeline while doTimelinePlay is set. When that stops, it clears
            /// timelinePlaying, updates the buttons, starts StopRecording(4f) if recording, turns
            /// reverb off and sets the piano key.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        break;
                    }
                    default:
                    {
                        // stripEndPosition is one unit past stripMax, and every loop bound is
                        // clamped to at most this value.
                        owner.stripEndPosition = owner.audioManager.stripMax + 1;
                        loopEnd = owner.stripEndPosition;
                        loopStart = -1;
                        AudioManager.stripLength = owner.audioManager.getEndTimeRangeClamped();
                        if (owner.timelinePreviewPlaying)
                        {
                            owner.timelinePreviewPlaying = false;
                            owner.doTimelinePreviewPlay = false;
                        }
                        if (owner.timelinePlaying)
                        {
                            return false;
                        }
                        if (owner.audioManager.currentStrip.doLoop == 0)
                        {
                            // Example: with stripLength 10 and xoffsetval 2, loopEnd is 20, then
                            // clamped to stripEndPosition.
                            loopEnd = AudioManager.stripLength * owner.audioManager.xoffsetval;
                            loopEnd = UnityEngine.Mathf.Clamp(loopEnd, -0.01f, owner.stripEndPosition);
                            // loopStart starts at -1, so this clamp raises it to -0.01 whenever
                            // stripEndPosition is at least -0.01.
                            loopStart = UnityEngine.Mathf.Clamp(loopStart, -0.01f, owner.stripEndPosition);
                            // The marker rewinds when it lies within 0.2 of loopEnd or beyond it,
                            // so pressing play at the end starts again from the beginning.
                            if (UnityEngine.Mathf.Abs(owner.timeLineTarget.localPosition.x - loopEnd) < 0.2f || !(owner.timeLineTarget.localPosition.x <= loopEnd))
                            {
                                owner.audioManager.StartTimelineMove = true;
                                UnityEngine.Vector3 startPosition = owner.timeLineTarget.localPosition;
                                startPosition.x = loopStart;
                                owner.timeLineTarget.localPosition = startPosition;
                            }
                        }
                        owner.timelinePlaying = true;
                        // When the piano view is shown, it gets key -2 while playing; after
                        // playback it gets the first selected note's pitch, or -1.
                        if (owner.pianoCamera.enabled) owner.pianoManager.activateOneKey(-2);
                        owner.toggleReverb(true);
                        break;
                    }
                }
                // Playback ends when doTimelinePlay is cleared, either here or elsewhere, or when
                // AdvanceTimeline returns false.
                if (owner.doTimelinePlay && AdvanceTimeline())
                {
                    return YieldDefault(2);
                }
                owner.timelinePlaying = false;
                owner.updateButtons();
                if (owner.isRecording) owner.StartCoroutine_Auto(owner.StopRecording(4f));
                owner.toggleReverb(false);
                if (owner.pianoCamera.enabled)
                {
                    owner.movedNotes = owner.audioManager.getSelected();
                    if (owner.movedNotes.Count > 0) owner.pianoManager.activateOneKey(owner.movedNotes[0].pitch); else owner.pianoManager.activateOneKey(-1);
                }
                YieldDefault(1);
                return false;
            }

            /// <summary>
            /// Moves the timeline marker for one frame and handles the loop ends. It returns true
            /// to keep playing and false to stop. While MoveTimeline or miniStripMode is set, it
            /// moves nothing but keeps playback alive.
            /// </summary>
            private bool AdvanceTimeline()
            {
                if (owner.MoveTimeline || owner.miniStripMode)
                {
                    return true;
                }
                UnityEngine.Vector3 position = owner.timeLineTarget.localPosition;
                // The distance per frame is deltaTime × beatsPerMinute × xoffsetval. Example: 0.02
                // s at 120 bpm with xoffsetval 0.5 moves 1.2 units, and a negative tempo moves the
                // marker backwards.
                position.x = owner.timeLineTarget.localPosition.x + UnityEngine.Time.deltaTime * owner.audioManager.currentStrip.beatsPerMinute * owner.audioManager.xoffsetval;
                owner.timeLineTarget.localPosition = position;
                loopEnd = AudioManager.stripLength * owner.audioManager.xoffsetval;
                loopStart = UnityEngine.Mathf.Clamp(loopStart, -0.01f, owner.stripEndPosition);
                loopEnd = UnityEngine.Mathf.Clamp(loopEnd, -0.01f, owner.stripEndPosition);
                // With this button active, the loop covers only what the camera shows. The
                // viewport's edges, 1% in from each side, are mapped into NoteIndicatorHolder's
                // local x, using the camera's y position as the depth.
                if (owner.UIJustPlayVisSelectButton.isActive)
                {
                    loopStart = owner.audioManager.NoteIndicatorHolder.InverseTransformPoint(owner.myCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0.01f, 0, owner.myCamera.transform.position.y))).x;
                    loopEnd = owner.audioManager.NoteIndicatorHolder.InverseTransformPoint(owner.myCamera.ViewportToWorldPoint(new UnityEngine.Vector3(0.99f, 1, owner.myCamera.transform.position.y))).x;
                    loopStart = UnityEngine.Mathf.Clamp(loopStart, -1f, owner.stripEndPosition);
                    // The end may reach a quarter unit past stripLength, scaled by xoffsetval.
                    loopEnd = UnityEngine.Mathf.Clamp(loopEnd, -1f, (AudioManager.stripLength + 0.25f) * owner.audioManager.xoffsetval);
                    // If the visible start lies past the end, it is pulled back to the end, so the
                    // range is never inverted.
                    if (!(loopStart <= loopEnd)) loopStart = loopEnd;
                }
                // A positive tempo checks the end bound and wraps to the start; zero or negative
                // tempo checks the start bound and wraps to the end.
                if (!(owner.audioManager.currentStrip.beatsPerMinute <= 0))
                {
                    if (!(owner.timeLineTarget.localPosition.x <= loopEnd))
                    {
                        owner.audioManager.StartTimelineMove = true;
                        // With looping off, playback stops and the play button is released.
                        if (owner.audioManager.currentStrip.doLoop == 0)
                        {
                            owner.UIPlayButton.isActive = false;
                            owner.doTimelinePlay = false;
                            return false;
                        }
                        UnityEngine.Vector3 startPosition = owner.timeLineTarget.localPosition;
                        startPosition.x = loopStart;
                        owner.timeLineTarget.localPosition = startPosition;
                        // While recording, playback stops at the first wrap, so one pass is
                        // recorded.
                        if (owner.isRecording)
                        {
                            owner.doTimelinePlay = false;
                            return false;
                        }
                    }
                }
                else
                {
                    if (!(owner.timeLineTarget.localPosition.x >= loopStart))
                    {
                        owner.audioManager.StartTimelineMove = true;
                        if (owner.audioManager.currentStrip.doLoop == 0)
                        {
                            owner.UIPlayButton.isActive = false;
                            owner.doTimelinePlay = false;
                            return false;
                        }
                        UnityEngine.Vector3 endPosition = owner.timeLineTarget.localPosition;
                        endPosition.x = loopEnd;
                        owner.timeLineTarget.localPosition = endPosition;
                        if (owner.isRecording)
                        {
                            owner.doTimelinePlay = false;
                            return false;
                        }
                    }
                }
                // Follow mode shifts the strip by the camera-to-marker x gap and centres the zoom
                // camera on the marker; it is skipped while isPlaying. Example: camera x 5 and
                // marker x 7 move the strip by -2.
                if (owner.UIFollowButton.isActive && !owner.isPlaying)
                {
                    UnityEngine.Vector3 stripPosition = owner.strip.position;
                    stripPosition.x = owner.strip.position.x + (owner.myCamera.transform.position.x - owner.timeLineTarget.position.x);
                    owner.strip.position = stripPosition;
                    UnityEngine.Vector3 zoomPosition = owner.zoomCamera.transform.position;
                    zoomPosition.x = owner.timeLineTarget.position.x;
                    owner.zoomCamera.transform.position = zoomPosition;
                }
                return true;
            }
        }
    }
    [System.Serializable]
    internal sealed class gc : Boo.Lang.GenericGenerator<object>
    {
        internal TouchManager owner;

        public gc(TouchManager owner)
        {
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new TouchManager.gc.gd(owner);
        }

        [System.Serializable]
        internal sealed class gd : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal float previewSpeed;
            internal float previewStart;
            internal float previewEnd;
            internal TouchManager owner;

            public gd(TouchManager owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Plays a preview of currentStrips[1] at that strip's own tempo and note range. It
            /// refuses while a preview is already running. While doTimelinePreviewPlay is set, each
            /// frame it recomputes the range, moves the marker and wraps at the ends. When the flag
            /// clears, it releases timelinePreviewPlaying and updates the buttons.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        break;
                    }
                    default:
                    {
                        if (owner.timelinePreviewPlaying)
                        {
                            return false;
                        }
                        owner.timelinePreviewPlaying = true;
                        break;
                    }
                }
                if (owner.doTimelinePreviewPlay)
                {
                    previewSpeed = owner.audioManager.currentStrips[1].beatsPerMinute;
                    // The range is the notes' start and end times scaled by xoffsetval, with 2
                    // units of margin each side, clamped to -1 and stripEndPosition. Example:
                    // notes from 0.5 to 8 with xoffsetval 1 give -1.5, raised to -1, and 10.
                    previewStart = owner.audioManager.getStartTime(owner.audioManager.currentStrips[1].noteArray) * owner.audioManager.xoffsetval - 2;
                    previewEnd = owner.audioManager.getEndTime(owner.audioManager.currentStrips[1].noteArray) * owner.audioManager.xoffsetval + 2;
                    if (!(previewStart >= -1)) previewStart = -1;
                    if (!(previewEnd <= owner.stripEndPosition)) previewEnd = owner.stripEndPosition;
                    UnityEngine.Vector3 position = owner.timeLineTarget.localPosition;
                    position.x = owner.timeLineTarget.localPosition.x + UnityEngine.Time.deltaTime * previewSpeed * owner.audioManager.xoffsetval;
                    owner.timeLineTarget.localPosition = position;
                    // Unlike normal playback, the preview always loops and has no stop at the end.
                    if (!(owner.timeLineTarget.localPosition.x <= previewEnd))
                    {
                        owner.audioManager.StartTimelineMove = true;
                        UnityEngine.Vector3 startPosition = owner.timeLineTarget.localPosition;
                        startPosition.x = previewStart;
                        owner.timeLineTarget.localPosition = startPosition;
                    }
                    // Only a negative tempo checks the start bound, wrapping the marker to
                    // previewEnd.
                    if (!(previewSpeed >= 0)) if (!(owner.timeLineTarget.localPosition.x >= previewStart))
                        {
                            owner.audioManager.StartTimelineMove = true;
                            UnityEngine.Vector3 endPosition = owner.timeLineTarget.localPosition;
                            endPosition.x = previewEnd;
                            owner.timeLineTarget.localPosition = endPosition;
                        }
                    return YieldDefault(2);
                }
                owner.timelinePreviewPlaying = false;
                owner.updateButtons();
                YieldDefault(1);
                return false;
            }
        }
    }
    [System.Serializable]
    internal sealed partial class ge : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal bool doSaveAs;
        internal TouchManager owner;

        public ge(bool doSaveAs, TouchManager owner)
        {
            this.doSaveAs = doSaveAs;
            this.owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new TouchManager.ge.gf(doSaveAs, owner);
        }

        [System.Serializable]
        internal sealed partial class gf : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// ael carries the chosen name from the entry dialog in state 2 into the file write in
            /// state 3.
            /// </summary>
            internal string ael;
            internal bool aem;
            internal TouchManager aen;

            public gf(bool doSaveAs, TouchManager owner)
            {
                this.aem = doSaveAs;
                this.aen = owner;
            }

            /// <summary>
            /// Save state machine. State 0 takes the strip's name, and for Save As or an unnamed
            /// strip opens text entry; 2 waits for its answer; 3 writes the file; 1 is finished.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        // keyboardEntryResult stays empty until the dialog's OK or Cancel answers.
                        if (TouchManager.keyboardEntryResult.Length == 0)
                        {
                            // Polls once per frame until the dialog writes an answer.
                            return YieldDefault(2);
                        }
                        // The entry dialog is closed before its answer is read, including on
                        // Cancel.
                        aen.endKeyboardEntryData();
                        if (TouchManager.keyboardEntryResult == "Cancel")
                        {
                            aen.showStatus("Save cancelled");
                            // Records state 1 so any later MoveNext returns false at once.
                            YieldDefault(1);
                            return false;
                        }
                        // The typed name goes on the strip as it is; only the file name loses
                        // the characters a file can't hold.
                        ael = TouchManager.keyboardEntryText;
                        if (ael.Length == 0) ael = "Unnamed";
                        aen.audioManager.currentStrip.name = ael;
                        return YieldDefault(3);
                    }
                    case 3:
                    {
                        ael = aen.StripIllegalCharacters(ael);
                        if (ael.Length == 0) ael = "Unnamed";
                        aen.audioManager.SaveStripToFile(ael, false);
                        // Clearing saveFlagDirty means a later MIDI import no longer asks about
                        // unsaved changes.
                        aen.audioManager.saveFlagDirty = false;
                        aen.showStatus("Saved '" + ael + ".mbc'");
                        YieldDefault(1);
                        return false;
                    }
                    default:
                    {
                        // Example: Save on a strip named "Tune" skips the dialog and writes
                        // "Tune.mbc" in state 3. Save As, or a strip with an empty name, opens the
                        // dialog prefilled with the current name.
                        ael = aen.audioManager.currentStrip.name;
                        if (aem || ael.Length == 0)
                        {
                            aen.showKeyboardEntryData("Save strip as", ael);
                            return YieldDefault(2);
                        }
                        return YieldDefault(3);
                    }
                }
            }
        }
    }
}
