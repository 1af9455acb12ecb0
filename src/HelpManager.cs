using UnityEngine;

/// <summary>
/// The help screen; its close button (as AlertManager's) answers TouchManager.helpResult.
/// </summary>
[System.Serializable]
public class HelpManager : MonoBehaviour
{
	public TouchManager touchManager;
	public TextMesh versionText;
	public AlertButtonScript startHitObject;
	private RaycastHit hit;

	public virtual void InitUI(){
		startHitObject = null;
		versionText.text = "Version " + TouchManager.version;
	}

	public virtual void Update(){
		if (!touchManager.isHelping) return;
		if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
		AlertButtonScript hitscript = null;
		if (Physics.Raycast(touchManager.helpCamera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << 13))
			hitscript = hit.collider.transform.parent.gameObject.GetComponent<AlertButtonScript>();
		if (Input.GetMouseButtonDown(0)) startHitObject = hitscript;
		else if (hitscript && startHitObject == hitscript){
			TouchManager.helpResult = hitscript.buttonName;
			startHitObject = null;
		}
	}
}
