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
	private RaycastHit hit;

	// Shows the dialog with all its buttons ready; the caller then hides the ones it doesn't offer.
	public virtual void init(){
		startHitObject = null;
		button0go.SetActive(true);
		button1go.SetActive(true);
		button0_border.enabled = true;
		button1_border.enabled = true;
		button2_border.enabled = true;
	}

	/// <summary>
	/// As in BrowserEntryManager.Update: a button (collider on layer 13, its AlertButtonScript on
	/// the collider's parent) answers only when the mouse is released on the button it was pressed on.
	/// </summary>
	public virtual void Update(){
		if (!touchManager.isAlerting) return;
		if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
		AlertButtonScript hitscript = null;
		if (Physics.Raycast(touchManager.alertCamera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << 13))
			hitscript = hit.collider.transform.parent.gameObject.GetComponent<AlertButtonScript>();
		if (Input.GetMouseButtonDown(0)) startHitObject = hitscript;
		else if (hitscript && startHitObject == hitscript){
			TouchManager.alertResult = hitscript.buttonName;
			startHitObject = null;
		}
	}
}
