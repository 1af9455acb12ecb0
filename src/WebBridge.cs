using UnityEngine;

[System.Serializable]
public class WebBridge : MonoBehaviour
{
	public electric.crafts.file.FolderReader wb;
}
