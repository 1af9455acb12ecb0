using UnityEngine;

[System.Serializable]
public class KeyboardEntryManager : MonoBehaviour
{
	public TextMesh titleText;

	public virtual void init(string filename){
		throw new System.NotImplementedException("[files]");
	}
}
