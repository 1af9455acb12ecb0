using UnityEngine;

[System.Serializable]
public class StripCameraManager : MonoBehaviour
{
	public float right;		//width the note indicators scale by
}
