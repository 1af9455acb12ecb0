using UnityEngine;
using System.Collections;

/// <summary>
/// The share screen: uploads the current strip under its name with its credits, info and publish
/// flags and shows the link to it. Done (once the upload has ended) and Cancel answer
/// TouchManager.socialResult; the buttons work as AlertManager's.
/// </summary>
[System.Serializable]
public class SocialManager : MonoBehaviour
{
	public TouchManager touchManager;
	public AudioManager audioManager;
	public TextMesh titleText;
	public TextMesh creditsText;
	public TextMesh linkText;
	public GameObject doneButton;
	public string link;
	public AlertButtonScript startHitObject;

	public virtual IEnumerator InitUI(){
		Strip strip = audioManager.currentStrip;
		startHitObject = null;
		link = string.Empty;
		titleText.text = strip.name;
		creditsText.text = strip.credits;
		linkText.text = "Uploading...";
		doneButton.SetActive(false);
		yield return StartCoroutine(audioManager.uploadStrip(strip.allowEditingPublish, TouchManager.colorSet, strip.doLoopPublish, strip.autoPlayPublish, strip.getValidNoteCount().ToString(), strip.contact, strip.credits, strip.info, strip.name));
		if (audioManager.lastUniqueKey.Length > 0){
			link = audioManager.databaseAccess.serverURL + "?" + audioManager.lastUniqueKey;
			linkText.text = link;
		}
		else linkText.text = "Upload failed";
		doneButton.SetActive(true);
	}

	public virtual void Update(){
		if (!touchManager.isSharing) return;
		AlertButtonScript button = AlertButtonScript.clicked(touchManager.sharingCamera, ref startHitObject);
		if (button) TouchManager.socialResult = button.buttonName;
	}
}
