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
                // The check above only ensures 8 fields, but index 8 needs 9. A header with
                // exactly 8 fields throws here.
                string loopVal = WWW.UnEscapeURL(setupdata[8]);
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

    // The autosave slot; the dirty flag is stored with the strip.
    public virtual bool SaveStripToPrefs(int index)
    {
        currentStrip.SaveStripToPrefs(index, saveFlagDirty);
        return true;
    }

    public virtual bool LoadStripFromPrefs(int index)
    {
        throw new System.NotImplementedException("[files]");
    }

    public virtual void SaveStripToFile(string fileName, bool isTemp)
    {
        throw new System.NotImplementedException("[files]");
    }

    public virtual void LoadStripFromFile(string fileName, int stripIndex)
    {
        throw new System.NotImplementedException("[files]");
    }

    public virtual void LoadStripFromStringArray(string[] lines)
    {
        throw new System.NotImplementedException("[files]");
    }

    public virtual IEnumerator SaveMIDI(string fileName)
    {
        throw new System.NotImplementedException("[midi]");
    }

    public virtual IEnumerator importMidiFile(string path, int stripIndex)
    {
        throw new System.NotImplementedException("[midi]");
    }

    public virtual IEnumerator SavePNG(string fileName)
    {
        throw new System.NotImplementedException("[image]");
    }

    public virtual float pngNote(int pitch, int stripSize)
    {
        throw new System.NotImplementedException("[image]");
    }
}
