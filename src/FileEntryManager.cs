using UnityEngine;

[System.Serializable]
public class FileEntryManager : MonoBehaviour
{
	public virtual void init(string fileName){
		throw new System.NotImplementedException("[midi]");
	}
}
