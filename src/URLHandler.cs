using UnityEngine;
using System.Collections;

/// <summary>
/// Asks for a shared strip's link with the text-entry dialog and opens it on OK.
/// </summary>
[System.Serializable]
public class URLHandler : MonoBehaviour
{
	public TouchManager touchManager;

	public virtual IEnumerator showUI(){
		touchManager.showKeyboardEntryData("Open a shared strip link", string.Empty);
		while (TouchManager.keyboardEntryResult.Length == 0)
		{
			yield return null;
		}
		touchManager.endKeyboardEntryData();
		if (TouchManager.keyboardEntryResult == "OK")
			yield return touchManager.audioManager.StartCoroutine(touchManager.audioManager.LoadStripFromURL(TouchManager.keyboardEntryText));
	}
}
