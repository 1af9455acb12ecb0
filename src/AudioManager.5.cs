using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Takes the key after the first '?' in the link; a link with no '?' does nothing. Only the
    /// second piece is used, so anything after a second '?' is dropped.
    /// </summary>
    public IEnumerator<object> LoadStripFromURL(string inputURL)
    {
        // "?"[0] turns the one-letter string into the char that Split expects.
        string[] parts = inputURL.Split("?"[0]);
        if(parts.Length > 1)
        {
            string key = parts[1];
            touchManager.lastUniqueKeyLoaded=key;
            // Edit and close buttons are hidden before the download starts, so they stay hidden
            // even when the key turns out to be invalid.
            touchManager.playerCameraScript.editButton.transform.parent.gameObject.SetActive(false);
            touchManager.playerCameraScript.closeButton.gameObject.SetActive(false);
            yield return StartCoroutine(LoadStripFromWeb(key));
            yield return touchManager.playerCameraScript.InitButtons();
            yield return touchManager.playerCameraScript.setupPins();
            // Autoplay reads the loaded strip's autoPlayPublish field, not the autoPlay flag that
            // LoadStripFromWeb sets.
            if(touchManager.audioManager.currentStrip.autoPlayPublish==1)
            {
                // Half a second passes after the buttons and pins are set up before play starts.
                yield return new WaitForSeconds(0.5f);
                touchManager.doTimelinePlay = true;
                StartCoroutine(touchManager.PlayTimeline());
            }
        }
    }

    /// <summary>
    /// Row 0 of returnValue is a tab-separated header with URL-escaped fields. Fewer than 8 fields
    /// means the key was not found. An empty key skips the download and only sets the strip name.
    /// </summary>
    public IEnumerator<Coroutine> LoadStripFromWeb(String inputKey)
    {
        // Stays true while the download runs, and is cleared on every exit path shown.
        waitingForStripLoad = true;
        if(inputKey.Length>0)	//Signifies that we have a tagged strip on web
        {
            currentStrip.name="Connecting...";
            // Waits one frame so the "Connecting..." name can be drawn before the download starts.
            yield return null;
            yield return StartCoroutine(databaseAccess.downloadStripViaFile(inputKey));
            Strip loadStrip = currentStrips[0];
            // The first strip is cleared before the new data comes in, so a failed key leaves an
            // empty strip.
            loadStrip.beatsPerMinute=1;
            clearStripNow(loadStrip,true);
            string[] results = databaseAccess.returnValue.Split("\n"[0]);
            string[] setupdata = null;
            setupdata = results[0].Split("\t"[0]);
            if(setupdata.Length < 8)    //We could not recieve a valid identifing strip, it doesn't exist
            {
                inputKey = "Invalid music strip key";
                currentStrip.name=inputKey;
                currentStrip.credits=String.Empty;
                waitingForStripLoad = false;
                WasLoadedFromWeb = true;
                // On the early exit this repeats the closing steps, because yield break skips
                // them.
                stripLength=getEndTimeRangeClamped();
                yield break;
            }
            else
            {
                String name = WWW.UnEscapeURL(setupdata[0]);
                //Then we can carry on Inside else for now
                string[] strippu = databaseAccess.downloadedStrip.Split("\n"[0]);
                LoadStripFromStringArray(strippu);
                String credits = WWW.UnEscapeURL(setupdata[2]);
                String title = WWW.UnEscapeURL(setupdata[3]);
                String email = WWW.UnEscapeURL(setupdata[4]);
                String allow3 = WWW.UnEscapeURL(setupdata[5]);
                String auto = WWW.UnEscapeURL(setupdata[6]);
                String colorScheme = WWW.UnEscapeURL(setupdata[7]);
                // A header of exactly 8 fields has no loop value.
                string loopVal = setupdata.Length > 8 ? WWW.UnEscapeURL(setupdata[8]) : String.Empty;
                // Any loop value other than "0", including an empty one, turns looping on.
                if(loopVal=="0")
                    touchManager.audioManager.currentStrip.doLoop=0;
                else
                    touchManager.audioManager.currentStrip.doLoop=1;
                if(allow3=="1")
                    allowWebEditing=true;
                else
                    allowWebEditing=false;
                // autoPlay is read from the field stored as colorScheme (index 7), not from auto
                // (index 6).
                if(colorScheme=="1")
                    autoPlay=true;
                else
                    autoPlay=false;
                
            }
        }
        else
        {
            inputKey = "No Music Strip Key Detected";
            currentStrip.name=inputKey;
        }
        waitingForStripLoad = false;
        WasLoadedFromWeb = true;
        stripLength=getEndTimeRangeClamped();
    }

    // The save folder: Documents/MusicBoxComposer/, the persistent data path in the Mac store build.
    public virtual string saveFolder()
    {
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
        if (touchManager.isMacStore) folder = Application.persistentDataPath + "/";
        if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);
        return folder;
    }

    // The autosave slot; the dirty flag is stored with the strip.
    public virtual bool SaveStripToPrefs(int index)
    {
        currentStrip.SaveStripToPrefs(index, saveFlagDirty);
        return true;
    }

    // The autosave slot comes back into the current strip and is shown with its own size; the
    // dirty flag stored with it is returned and kept.
    public virtual bool LoadStripFromPrefs(int index)
    {
        clearStripNow(currentStrip, false);
        touchManager.resetExtraStripLength();
        saveFlagDirty = currentStrip.LoadStripFromPrefs(index);
        showLoadedStrip();
        return saveFlagDirty;
    }

    /// <summary>
    /// After a load: the layout follows the strip's size, the notes are shown, the extra length is
    /// built again on the base length of that size (as extendStripLength builds it, which needs
    /// the notes shown), the tempo is shown and the undo history starts afresh. The old strip's
    /// extra length must have been taken off before its size changed.
    /// </summary>
    public virtual void showLoadedStrip()
    {
        float loadedLength = currentStrip.stripLength;
        if (currentStrip.stripSize == 15) currentStrip.stripLength = 26;
        else currentStrip.stripLength = 46.5f;
        TouchManager.currentStripSize = currentStrip.stripSize;
        touchManager.setLayoutStripSize(false, false);
        UpdateNoteDisplay();
        if (loadedLength > currentStrip.stripLength) touchManager.buildStripForLength((int)(loadedLength - currentStrip.stripLength));
        touchManager.PlayBackValue.text = currentStrip.beatsPerMinute.ToString("0.0");
        touchManager.PlayBackValue_phone.text = currentStrip.beatsPerMinute.ToString("0.0");
        clearundos();
    }

    /// <summary>
    /// The strip file is plain text: one "key TAB value" line per strip field, then one "note"
    /// line per live note with pitch, time and the flags SaveStripToPrefs keeps (isSelected always
    /// 0, isActive, isIllegal). The share server stores the same text. Numbers are written in the
    /// invariant culture so a file reads the same everywhere. A temp file keeps the name it is
    /// given ("UploadTempFile.bytes"); any other name gets ".mbc".
    /// </summary>
    public virtual void SaveStripToFile(string fileName, bool isTemp)
    {
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        string folder = saveFolder();
        if (!isTemp) fileName = fileName + ".mbc";

        // Text fields are kept to one line each.
        List<string> lines = new List<string>();
        lines.Add("MusicBoxComposer\t" + version);
        lines.Add("name\t" + currentStrip.name.Replace("\r", " ").Replace("\n", " "));
        lines.Add("credits\t" + currentStrip.credits.Replace("\r", " ").Replace("\n", " "));
        lines.Add("contact\t" + currentStrip.contact.Replace("\r", " ").Replace("\n", " "));
        lines.Add("info\t" + currentStrip.info.Replace("\r", " ").Replace("\n", " "));
        lines.Add("stripSize\t" + currentStrip.stripSize.ToString(inv));
        lines.Add("stripLength\t" + currentStrip.stripLength.ToString(inv));
        lines.Add("beatsPerMinute\t" + currentStrip.beatsPerMinute.ToString(inv));
        lines.Add("doLoop\t" + currentStrip.doLoop.ToString(inv));
        lines.Add("doLoopPublish\t" + currentStrip.doLoopPublish.ToString(inv));
        lines.Add("allowEditingPublish\t" + currentStrip.allowEditingPublish.ToString(inv));
        lines.Add("autoPlayPublish\t" + currentStrip.autoPlayPublish.ToString(inv));
        foreach (Note note in currentStrip.noteArray)
        {
            if (note.isDeleted) continue;
            string flags = "\t0";
            if (note.isActive) flags += "\t1"; else flags += "\t0";
            if (note.isIllegal) flags += "\t1"; else flags += "\t0";
            lines.Add("note\t" + note.pitch.ToString(inv) + "\t" + note.time.ToString(inv) + flags);
        }
        System.IO.File.WriteAllText(folder + fileName, string.Join("\n", lines.ToArray()) + "\n");
    }

    /// <summary>
    /// Takes the name without ".mbc" from the save folder. Strip 0 is loaded and shown as
    /// LoadStripFromStringArray does; other strips (the preview buffer) are only filled.
    /// </summary>
    public virtual void LoadStripFromFile(string fileName, int stripIndex)
    {
        string folder = saveFolder();
        string path = folder + fileName + ".mbc";
        if (!System.IO.File.Exists(path))
        {
            touchManager.showStatus("File does not exist!: " + fileName);
            return;
        }
        string[] lines = System.IO.File.ReadAllLines(path);
        if (stripIndex == 0) LoadStripFromStringArray(lines);
        else readStripFromLines(currentStrips[stripIndex], lines);
    }

    /// <summary>
    /// Loads strip text into the current strip and shows it: layout for its size, notes, tempo,
    /// saved state and a fresh undo history.
    /// </summary>
    public virtual void LoadStripFromStringArray(string[] lines)
    {
        clearStripNow(currentStrip, false);
        touchManager.resetExtraStripLength();
        readStripFromLines(currentStrip, lines);
        showLoadedStrip();
        saveFlagDirty = false;
    }

    /// <summary>
    /// The strip is emptied and set to a new strip's values first, so a field missing from the
    /// text keeps its default. Lines may end in CR, unknown keys and lines whose numbers do not
    /// read are skipped, and a size other than 15, 20, 30 or 33 stays 15.
    /// </summary>
    public virtual void readStripFromLines(Strip strip, string[] lines)
    {
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        System.Globalization.NumberStyles whole = System.Globalization.NumberStyles.Integer;
        System.Globalization.NumberStyles num = System.Globalization.NumberStyles.Float;
        Strip blank = new Strip();
        clearStripNow(strip, false);
        strip.name = blank.name;
        strip.credits = blank.credits;
        strip.contact = blank.contact;
        strip.info = blank.info;
        strip.stripSize = blank.stripSize;
        strip.stripLength = blank.stripLength;
        strip.beatsPerMinute = blank.beatsPerMinute;
        strip.doLoop = blank.doLoop;
        strip.doLoopPublish = blank.doLoopPublish;
        strip.allowEditingPublish = blank.allowEditingPublish;
        strip.autoPlayPublish = blank.autoPlayPublish;
        int ival = 0;
        float fval = 0;
        foreach (string fileLine in lines)
        {
            string line = fileLine.TrimEnd('\r');
            string[] parts = line.Split('\t');
            if (parts.Length < 2) continue;
            string key = parts[0];
            string value = line.Substring(key.Length + 1);
            if (key == "name") strip.name = value;
            else if (key == "credits") strip.credits = value;
            else if (key == "contact") strip.contact = value;
            else if (key == "info") strip.info = value;
            else if (key == "stripSize")
            {
                if (int.TryParse(value, whole, inv, out ival) && (ival == 15 || ival == 20 || ival == 30 || ival == 33)) strip.stripSize = ival;
            }
            else if (key == "stripLength")
            {
                if (float.TryParse(value, num, inv, out fval)) strip.stripLength = fval;
            }
            else if (key == "beatsPerMinute")
            {
                if (float.TryParse(value, num, inv, out fval)) strip.beatsPerMinute = fval;
            }
            else if (key == "doLoop")
            {
                if (int.TryParse(value, whole, inv, out ival)) strip.doLoop = ival;
            }
            else if (key == "doLoopPublish")
            {
                if (int.TryParse(value, whole, inv, out ival)) strip.doLoopPublish = ival;
            }
            else if (key == "allowEditingPublish")
            {
                if (int.TryParse(value, whole, inv, out ival)) strip.allowEditingPublish = ival;
            }
            else if (key == "autoPlayPublish")
            {
                if (int.TryParse(value, whole, inv, out ival)) strip.autoPlayPublish = ival;
            }
            else if (key == "note" && parts.Length >= 6)
            {
                if (!int.TryParse(parts[1], whole, inv, out ival) || !float.TryParse(parts[2], num, inv, out fval)) continue;
                Note note = new Note();
                note.pitch = ival;
                note.time = fval;
                note.temptime = fval;
                note.isSelected = parts[3] != "0";
                note.isActive = parts[4] != "0";
                note.isIllegal = parts[5] != "0";
                strip.addNote(note);
            }
        }
    }

    /// <summary>
    /// Writes "fileName.mid" to the save folder: one track, one note per live note, its number
    /// from getMidiNotes. A strip time unit is a quarter note of 480 ticks, played at the strip's
    /// speed (a quarter lasts 1/speed seconds), so a note at time t sounds t/speed seconds in.
    /// Backwards (negative) speed is written forwards; a speed of 0 is written as 1.
    /// </summary>
    public virtual IEnumerator SaveMIDI(string fileName)
    {
        string folder = saveFolder();

        int[] midiNotes = getMidiNotes();
        float speed = Mathf.Abs(currentStrip.beatsPerMinute);
        if (speed == 0) speed = 1;
        NAudio.Midi.MidiEventCollection events = new NAudio.Midi.MidiEventCollection(0, 480);
        events.AddTrack();
        events.AddEvent(new NAudio.Midi.TempoEvent((int)Math.Round(1000000 / speed), 0), 0);
        foreach (Note note in currentStrip.noteArray)
        {
            if (note.isDeleted) continue;
            // A quarter of a time unit long, as a plucked note has no real end.
            NAudio.Midi.NoteOnEvent noteOn = new NAudio.Midi.NoteOnEvent((long)Math.Round(note.time * 480), 1, midiNotes[Mathf.Clamp(note.pitch, 0, midiNotes.Length - 1)], 100, 120);
            events.AddEvent(noteOn, 0);
            events.AddEvent(noteOn.OffEvent, 0);
        }
        events.PrepareForExport();
        NAudio.Midi.MidiFile.Export(folder + fileName + ".mid", events);
        yield break;
    }

    /// <summary>
    /// The MIDI file becomes strip stripIndex, the shown one (callers pass 0): named after the
    /// file, one note per note-on of any track, its time the tick in quarter notes, its pitch the
    /// index whose getMidiNotes number is nearest (the lower on a tie). The speed comes from the
    /// file's first tempo (a quarter a second is 1); without one it is MIDI's 120 a minute, 2.
    /// The strip then starts from its size's base length (as clearStrip resets it), takes the
    /// layout, shows its notes, grows by extendStripLength until it holds the last note with
    /// getEndTimeRangeClamped's 0.25 margin, and starts a fresh undo history, not yet saved.
    /// </summary>
    public virtual IEnumerator importMidiFile(string path, int stripIndex)
    {
        Strip strip = currentStrips[stripIndex];
        NAudio.Midi.MidiFile midi = new NAudio.Midi.MidiFile(path, false);
        int[] midiNotes = getMidiNotes();

        clearStripNow(strip, true);
        touchManager.resetExtraStripLength();
        strip.name = System.IO.Path.GetFileNameWithoutExtension(path);
        strip.credits = string.Empty;
        strip.contact = string.Empty;
        strip.info = string.Empty;
        strip.beatsPerMinute = 2;
        bool hasTempo = false;
        for (int track = 0; track < midi.Tracks; track++)
        {
            foreach (NAudio.Midi.MidiEvent midiEvent in midi.Events[track])
            {
                NAudio.Midi.TempoEvent tempo = midiEvent as NAudio.Midi.TempoEvent;
                if (tempo != null && !hasTempo)
                {
                    strip.beatsPerMinute = 1000000f / tempo.MicrosecondsPerQuarterNote;
                    hasTempo = true;
                }
                if (!NAudio.Midi.MidiEvent.IsNoteOn(midiEvent)) continue;
                int number = ((NAudio.Midi.NoteOnEvent)midiEvent).NoteNumber;
                Note note = new Note();
                for (int i = 1; i < midiNotes.Length; i++)
                {
                    if (Mathf.Abs(midiNotes[i] - number) < Mathf.Abs(midiNotes[note.pitch] - number))
                        note.pitch = i;
                }
                note.time = midiEvent.AbsoluteTime / (float)midi.DeltaTicksPerQuarterNote;
                note.temptime = note.time;
                strip.addNote(note);
            }
        }

        TouchManager.currentStripSize = strip.stripSize;
        if (strip.stripSize == 15) strip.stripLength = 26;
        else strip.stripLength = 46.5f;
        touchManager.setLayoutStripSize(false, false);
        UpdateNotesByData(strip);
        while (currentStrip.stripLength < getEndTime(strip.noteArray) + 0.25f)
            touchManager.extendStripLength(1, false);
        clearundos();
        saveFlagDirty = true;
        yield break;
    }

    /// <summary>
    /// The MIDI note number of each pitch index, read off the piano as BuildKeys laid it for the
    /// strip size (so for 30 as pianoMode30 picks): each white key's letter gives its note, a
    /// black key is the white key before it plus one, and a key's noteIndex is its place. The
    /// first key is in middle C's octave (C = 60); each C after it starts the next octave.
    /// </summary>
    public virtual int[] getMidiNotes()
    {
        List<int> notes = new List<int>();
        int[] semitones = new int[] { 0, 2, 4, 5, 7, 9, 11 };
        int octaveStart = 60;
        int lastLetter = -1;
        int number = 0;
        foreach (Transform key in touchManager.pianoManager.existingKeys)
        {
            PianoKeyData data = key.GetComponent<PianoKeyData>();
            if (data.isBlackKey)
                number++;
            else
            {
                int letter = -1;
                foreach (Transform label in key)
                    letter = "CDEFGAB".IndexOf(label.GetComponent<TextMesh>().text);
                if (letter < 0) continue;
                if (letter <= lastLetter) octaveStart += 12;
                lastLetter = letter;
                number = octaveStart + semitones[letter];
            }
            if (data.noteIndex < 0) continue;
            while (notes.Count <= data.noteIndex) notes.Add(0);
            notes[data.noteIndex] = number;
        }
        return notes.ToArray();
    }

    // Renders the printable strip to <fileName>.jpg and hands it on to writpdf.
    public virtual IEnumerator SavePNG(string fileName)
    {
        return new l(fileName, this).GetEnumerator();
    }

    /// <summary>
    /// Pixels from the first pitch line lg of a row to the line of this pitch, on the lines the
    /// render draws: 15 lines 12 apart from lg + 1, the 20 listed lines, 30 lines 12 apart, 33
    /// lines 11 apart. On 15 and 20 a sharp sits on its natural's line; the line is the count of
    /// naturals below the pitch.
    /// </summary>
    public virtual float pngNote(int pitch, int stripSize)
    {
        int natural = sharpTranslate(pitch, stripSize);
        int line = 0;
        for (int p = 0; p < natural; p++)
        {
            if (!isSharp(p, stripSize))
                line++;
        }
        if (stripSize == 15)
        {
            line = Mathf.Clamp(line, 0, 14);
            return 1 + line * 12;
        }
        if (stripSize == 20)
        {
            int[] lines20 = new int[] { 37, 56, 74, 92, 111, 129, 147, 166, 184, 202, 220, 239, 257, 275, 293, 311, 330, 348, 366, 385 };
            line = Mathf.Clamp(line, 0, 19);
            return lines20[line] - 37;
        }
        if (stripSize == 30)
        {
            line = Mathf.Clamp(line, 0, 29);
            return line * 12;
        }
        line = Mathf.Clamp(line, 0, 32);
        return line * 11;
    }
}
