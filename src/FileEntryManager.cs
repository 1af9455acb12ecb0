using UnityEngine;
using System.IO;

[System.Serializable]
public class FileEntryManager : MonoBehaviour
{
	public BrowserEntryManager browserEntryManager;
	public TextMesh label;
	public string fileName;

	public virtual void init(string fileName){
		this.fileName = fileName;
		label.text = fileName;
	}

	/// <summary>
	/// A release over the row puts the file's full path into the browser's text field, where the
	/// browser's own buttons pick it. Rows answer only once the listing has placed them.
	/// </summary>
	public virtual void Update(){
		if (!Input.GetMouseButtonUp(0) || !browserEntryManager.haveDonePos) return;
		RectTransform row = GetComponent<RectTransform>();
		Vector3 mouse = Input.mousePosition - row.position;
		if (mouse.x < row.rect.xMin || mouse.x > row.rect.xMax || mouse.y < row.rect.yMin || mouse.y > row.rect.yMax) return;
		browserEntryManager.uitext.text = Path.Combine(browserEntryManager.touchManager.webBridge.wb.Path, fileName);
	}
}
