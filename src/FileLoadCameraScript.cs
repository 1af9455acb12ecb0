using UnityEngine;

[System.Serializable]
public class FileLoadCameraScript : MonoBehaviour
{
	public static UnityScript.Lang.Array fileLoadGOs;
	public static float openTime;

	public virtual void Init(){
		throw new System.NotImplementedException("[files]");
	}

	public virtual void turnOffLoaderButtons(){
		throw new System.NotImplementedException("[files]");
	}
}
