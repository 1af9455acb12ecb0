using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Client of the strip server. Each routine leaves the server's answer in returnValue (and a
/// downloaded strip file's text in downloadedStrip); a failed request leaves the failure there.
/// </summary>
[System.Serializable]
public class DatabaseAccess : MonoBehaviour
{
	public string serverURL;		//address of the strip server, set by the host; links are serverURL + "?" + key
	public string returnValue;
	public string downloadedStrip;

	// Posts the fields and the strip file; the server answers the new key.
	public virtual IEnumerator uploadStripAsFile(string credits, string username, string version, string filePath, string message, int isPublic, int doLoop, int autoplay, int displayStyle, string notes, string uploadTitle){
		returnValue = string.Empty;
		WWWForm form = new WWWForm();
		form.AddField("credits", credits);
		form.AddField("username", username);
		form.AddField("version", version);
		form.AddField("message", message);
		form.AddField("isPublic", isPublic);
		form.AddField("doLoop", doLoop);
		form.AddField("autoplay", autoplay);
		form.AddField("displayStyle", displayStyle);
		form.AddField("notes", notes);
		form.AddField("uploadTitle", uploadTitle);
		form.AddBinaryData("strip", File.ReadAllBytes(filePath), Path.GetFileName(filePath));
		WWW www = new WWW(serverURL, form);
		yield return www;
		// A failed upload leaves no key.
		if (www.error == null) returnValue = www.text;
		else Debug.Log("Upload failed: " + www.error);
	}

	// The strip's header line: tab-separated, URL-escaped fields.
	public virtual IEnumerator downloadStrip(string key){
		WWW www = new WWW(serverURL + "?" + WWW.EscapeURL(key));
		yield return www;
		returnValue = www.text;
		if (returnValue.Length == 0 && www.error != null) returnValue = www.error;
	}

	// The header line into returnValue, then the strip file's text into downloadedStrip.
	public virtual IEnumerator downloadStripViaFile(string key){
		downloadedStrip = string.Empty;
		yield return StartCoroutine(downloadStrip(key));
		WWW www = new WWW(serverURL + "?file=" + WWW.EscapeURL(key));
		yield return www;
		if (www.error == null) downloadedStrip = www.text;
	}
}
