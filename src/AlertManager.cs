using UnityEngine;

[System.Serializable]
public class AlertManager : MonoBehaviour
{
	public TouchManager touchManager;
	public TextMesh titleText;
	public TextMesh bodyText0;
	public TextMesh bodyText1;
	public AlertButtonScript button0;
	public AlertButtonScript button1;
	public AlertButtonScript button2;
	public TextMesh button0txt;
	public TextMesh button1txt;
	public TextMesh button2txt;
	public GameObject button0go;
	public GameObject button1go;
	public MeshRenderer button0_border;
	public MeshRenderer button1_border;
	public MeshRenderer button2_border;
	public AlertButtonScript startHitObject;

	// Shows the dialog with all its buttons ready; the caller then hides the ones it doesn't offer.
	public virtual void init(){
		startHitObject = null;
		button0go.SetActive(true);
		button1go.SetActive(true);
		button0_border.enabled = true;
		button1_border.enabled = true;
		button2_border.enabled = true;
	}

	// A click on a button answers the alert with its name.
	public virtual void Update(){
		if (!touchManager.isAlerting) return;
		AlertButtonScript button = AlertButtonScript.clicked(touchManager.alertCamera, ref startHitObject);
		if (button) TouchManager.alertResult = button.buttonName;
	}
}
