using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player screen: the strip's notes as pins, and its Play, Edit and Close buttons (colliders
/// on layer 13 under their AlertButtonScript, as in AlertManager). Edit answers "DoEdit" and Close
/// "DoClose" in TouchManager.playerResult; Play starts or stops the playback.
/// </summary>
[System.Serializable]
public class PlayerCameraScript : MonoBehaviour
{
	public TouchManager touchManager;
	public AudioManager audioManager;
	public Transform editButton;
	public Transform closeButton;
	public bool haveSetStripData;
	public bool isWebPlayer;			//the strip came from a link, so editing needs its maker's leave
	public TextMesh titleText;
	public TextMesh creditsText;
	public Transform pinPrefab;
	public Transform pinHolder;
	public float pinSpacing = 0.5f;		//distance between two pitch rows of pins
	public List<Transform> pins;
	public AlertButtonScript startHitObject;

	// A web player loads the strip of the link (LoadStripFromURL sets up buttons and pins itself).
	public virtual IEnumerator InitPlayer(bool isWeb, string link){
		startHitObject = null;
		isWebPlayer = isWeb;
		if (isWeb){
			yield return audioManager.StartCoroutine(audioManager.LoadStripFromURL(link));
		}
		else{
			yield return InitButtons();
			yield return setupPins();
		}
	}

	public virtual IEnumerator InitButtons(){
		editButton.parent.gameObject.SetActive(!isWebPlayer || audioManager.allowWebEditing);
		closeButton.gameObject.SetActive(true);
		titleText.text = audioManager.currentStrip.name;
		creditsText.text = audioManager.currentStrip.credits;
		yield break;
	}

	// One pin per live note: across by time, as on the strip, and up by pitch.
	public virtual IEnumerator setupPins(){
		foreach (Transform pin in pins) Destroy(pin.gameObject);
		pins.Clear();
		foreach (Note note in audioManager.currentStrip.noteArray){
			if (note.isDeleted) continue;
			Vector3 pinPos = pinHolder.position + new Vector3(note.time * audioManager.xoffsetval, 0, note.pitch * pinSpacing);
			Transform pin = (Transform)Instantiate(pinPrefab, pinPos, pinHolder.rotation);
			pin.parent = pinHolder;
			pins.Add(pin);
		}
		yield break;
	}

	public virtual void finishWithPlayer(){
		touchManager.doTimelinePlay = false;
		foreach (Transform pin in pins) Destroy(pin.gameObject);
		pins.Clear();
		haveSetStripData = false;
	}

	public virtual void Update(){
		if (!touchManager.isPlaying) return;
		AlertButtonScript button = AlertButtonScript.clicked(touchManager.playerCamera, ref startHitObject);
		if (!button) return;
		if (button.buttonName == "Play"){
			if (touchManager.timelinePlaying) touchManager.doTimelinePlay = false;
			else{
				touchManager.doTimelinePlay = true;
				touchManager.StartCoroutine(touchManager.PlayTimeline());
			}
		}
		else TouchManager.playerResult = button.buttonName;
	}
}
