using UnityEngine;

[System.Serializable]
public class FileLoadCameraScript : MonoBehaviour
{
	public static UnityScript.Lang.Array fileLoadGOs;
	public static float openTime;

	public TouchManager touchManager;
	public string pickedName = string.Empty;
	public Transform startHitObject;
	public bool isDragging;
	public float dragStartZ;
	public int dragStartStrip;
	private RaycastHit hit;

	// Shows the loader buttons with nothing picked yet.
	public virtual void Init(){
		pickedName = string.Empty;
		startHitObject = null;
		touchManager.loading_cancelbutton.gameObject.SetActive(true);
		touchManager.loading_autoloadbutton.gameObject.SetActive(true);
		touchManager.loading_totalbutton.gameObject.SetActive(true);
		touchManager.loading_loadbutton.gameObject.SetActive(true);
		touchManager.loading_previewbutton.gameObject.SetActive(true);
	}

	public virtual void turnOffLoaderButtons(){
		pickedName = string.Empty;
		touchManager.loading_cancelbutton.gameObject.SetActive(false);
		touchManager.loading_autoloadbutton.gameObject.SetActive(false);
		touchManager.loading_totalbutton.gameObject.SetActive(false);
		touchManager.loading_loadbutton.gameObject.SetActive(false);
		touchManager.loading_previewbutton.gameObject.SetActive(false);
	}

	/// <summary>
	/// While the loader is open, a strip row or button (collider on layer 13 under it) is clicked
	/// when the mouse is released on what it was pressed on. A press off them drags the list by
	/// whole rows. Presses in the first 0.2 s after the loader opened are ignored, so the click
	/// that opened it does not pick anything.
	/// </summary>
	public virtual void Update(){
		if (!touchManager.isLoading || !touchManager.loadingCamera.enabled) return;
		if (Time.time - openTime < 0.2f) return;
		ManageLoaderStrips loaderStrips = touchManager.manageLoaderStrips;
		float mouseZ = touchManager.loadingCamera.ScreenToWorldPoint(Input.mousePosition).z;
		if (isDragging && Input.GetMouseButton(0)){
			loaderStrips.firstVisibleStrip = dragStartStrip;
			loaderStrips.scrollStrips((int)((mouseZ - dragStartZ) / loaderStrips.stripSpacing));
		}
		if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
		Transform hitObject = null;
		if (Physics.Raycast(touchManager.loadingCamera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << 13))
			hitObject = hit.collider.transform.parent;
		if (Input.GetMouseButtonDown(0)){
			startHitObject = hitObject;
			isDragging = !hitObject;
			dragStartZ = mouseZ;
			dragStartStrip = loaderStrips.firstVisibleStrip;
			return;
		}
		isDragging = false;
		if (hitObject && startHitObject == hitObject) clickOn(hitObject);
		startHitObject = null;
	}

	/// <summary>
	/// A row with a file picks it (and only it is highlighted). Load hands the picked name to
	/// loadData through TouchManager.pickedFilename, Cancel and AutoSave hand their own names,
	/// and Preview plays the picked file from strip 1. Load and Preview need a picked file.
	/// </summary>
	public virtual void clickOn(Transform target){
		ManageLoaderStrips loaderStrips = touchManager.manageLoaderStrips;
		int row = loaderStrips.loaderStrips.IndexOf(target);
		if (row >= 0){
			if (loaderStrips.fileNameList[row].Length == 0) return;
			pickedName = loaderStrips.fileNameList[row];
			for (int i = 0; i < loaderStrips.loaderStrips.Count; i++){
				foreach (Transform child in loaderStrips.loaderStrips[i]){
					SetVColor rowColor = child.GetComponent<SetVColor>();
					if (!rowColor) continue;
					if (i == row) rowColor.setColor = Color.grey;
					else rowColor.setColor = Color.white;
					rowColor.doColor = true;
				}
			}
			return;
		}
		AlertButtonScript button = target.GetComponent<AlertButtonScript>();
		if (!button) return;
		if (button.buttonName == "Load"){
			if (pickedName.Length != 0) TouchManager.pickedFilename = pickedName;
		}
		else if (button.buttonName == "Preview"){
			if (pickedName.Length != 0) touchManager.StartCoroutine(previewStrip(pickedName));
		}
		else TouchManager.pickedFilename = button.buttonName;
	}

	/// <summary>
	/// The file goes into strip 1, the layout follows its size, and PlayPreviewTimeline plays it
	/// from the start of the strip.
	/// A preview already playing is stopped first, and the new one starts once it has ended.
	/// </summary>
	public virtual System.Collections.IEnumerator previewStrip(string fileName){
		if (touchManager.timelinePreviewPlaying){
			touchManager.doTimelinePreviewPlay = false;
			while (touchManager.timelinePreviewPlaying) yield return null;
		}
		touchManager.audioManager.LoadStripFromFile(fileName, 1);
		TouchManager.currentStripSize = touchManager.audioManager.currentStrips[1].stripSize;
		touchManager.setLayoutStripSize(false, false);
		touchManager.rewindTimeline();
		touchManager.doTimelinePreviewPlay = true;
		touchManager.StartCoroutine(touchManager.PlayPreviewTimeline());
	}
}
