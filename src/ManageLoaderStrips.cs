using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ManageLoaderStrips : MonoBehaviour
{
	public TouchManager touchManager;
	public List<string> fileNameList = new List<string>();
	public List<string> fileDateList = new List<string>();
	public List<Transform> loaderStrips = new List<Transform>();
	public Transform stripHolder;
	public float stripSpacing = 2;
	public int visibleStrips = 7;
	public int firstVisibleStrip;

	/// <summary>
	/// One strip row from touchManager.fileLoadPrefab per entry of fileNameList, its "FileName"
	/// and "FileDate" texts written. The padding entries are blank rows.
	/// </summary>
	public virtual void initStrips(){
		for (int i = 0; i < loaderStrips.Count; i++){
			Destroy(loaderStrips[i].gameObject, 0);
		}
		loaderStrips.Clear();
		firstVisibleStrip = 0;
		for (int i = 0; i < fileNameList.Count; i++){
			Transform loaderStrip = (Transform)Instantiate(touchManager.fileLoadPrefab, stripHolder.position, stripHolder.rotation);
			loaderStrip.parent = stripHolder;
			loaderStrip.name = fileNameList[i];
			foreach (Transform child in loaderStrip){
				if (child.name == "FileName") child.GetComponent<TextMesh>().text = fileNameList[i];
				if (child.name == "FileDate"){
					if (i < fileDateList.Count) child.GetComponent<TextMesh>().text = fileDateList[i];
					else child.GetComponent<TextMesh>().text = string.Empty;
				}
			}
			loaderStrips.Add(loaderStrip);
		}
		// loadData only ever adds dates, so they are dropped once they are on the rows and the
		// next listing starts its own.
		fileDateList.Clear();
	}

	// Rows go down from the holder stripSpacing apart, starting at firstVisibleStrip; only
	// visibleStrips of them are shown.
	public virtual void positionStrips(){
		for (int i = 0; i < loaderStrips.Count; i++){
			loaderStrips[i].localPosition = new Vector3(0, 0, (firstVisibleStrip - i) * stripSpacing);
			loaderStrips[i].gameObject.SetActive(i >= firstVisibleStrip && i < firstVisibleStrip + visibleStrips);
		}
	}

	// Moves the list by whole rows, never past its first or last row.
	public virtual void scrollStrips(int rows){
		int lastFirst = loaderStrips.Count - visibleStrips;
		if (lastFirst < 0) lastFirst = 0;
		firstVisibleStrip = Mathf.Clamp(firstVisibleStrip + rows, 0, lastFirst);
		positionStrips();
	}
}
