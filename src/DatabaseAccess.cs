using UnityEngine;
using System.Collections;

[System.Serializable]
public class DatabaseAccess : MonoBehaviour
{
	public string returnValue;
	public string downloadedStrip;

	public virtual IEnumerator uploadStripAsFile(string credits, string username, string version, string filePath, string message, int isPublic, int doLoop, int autoplay, int displayStyle, string notes, string uploadTitle){
		throw new System.NotImplementedException("[web]");
	}

	public virtual IEnumerator downloadStrip(string key){
		throw new System.NotImplementedException("[web]");
	}

	public virtual IEnumerator downloadStripViaFile(string key){
		throw new System.NotImplementedException("[web]");
	}
}
