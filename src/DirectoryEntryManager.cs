using UnityEngine;
using System.IO;

[System.Serializable]
public class DirectoryEntryManager : MonoBehaviour
{
	public BrowserEntryManager browserEntryManager;
	public TextMesh label;
	public string dirName;

	public virtual void init(string dirName){
		this.dirName = dirName;
		label.text = dirName;
	}

	/// <summary>
	/// A release over the row opens its folder (".." the one above): the browser lists it instead,
	/// by its full path. Rows answer only once the listing has placed them, and the browser is
	/// marked as placing again until the new listing has.
	/// </summary>
	public virtual void Update(){
		if (!Input.GetMouseButtonUp(0) || !browserEntryManager.haveDonePos) return;
		RectTransform row = GetComponent<RectTransform>();
		Vector3 mouse = Input.mousePosition - row.position;
		if (mouse.x < row.rect.xMin || mouse.x > row.rect.xMax || mouse.y < row.rect.yMin || mouse.y > row.rect.yMax) return;
		browserEntryManager.haveDonePos = false;
		browserEntryManager.repath(Path.GetFullPath(Path.Combine(browserEntryManager.touchManager.webBridge.wb.Path, dirName)));
	}
}
