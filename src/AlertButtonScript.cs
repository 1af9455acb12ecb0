using UnityEngine;

[System.Serializable]
public class AlertButtonScript : MonoBehaviour
{
	public string buttonName;

	/// <summary>
	/// The button a click answers, as cam sees the mouse: a button is a collider on layer 13 under
	/// its AlertButtonScript (as BrowserEntryManager.Update finds them), and it answers only when
	/// the mouse is released on the button it was pressed on. The press is kept in startHitObject.
	/// </summary>
	public static AlertButtonScript clicked(Camera cam, ref AlertButtonScript startHitObject){
		if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return null;
		AlertButtonScript hitscript = null;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << 13))
			hitscript = hit.collider.transform.parent.gameObject.GetComponent<AlertButtonScript>();
		if (Input.GetMouseButtonDown(0)){
			startHitObject = hitscript;
			return null;
		}
		AlertButtonScript pressed = startHitObject;
		startHitObject = null;
		if (hitscript && pressed == hitscript) return hitscript;
		return null;
	}
}
