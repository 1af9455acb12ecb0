using UnityEngine;

[System.Serializable]
public class DirectoryEntryManager : MonoBehaviour
{
	public virtual void init(string dirName){
		throw new System.NotImplementedException("[midi]");
	}
}
