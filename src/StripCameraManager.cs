using UnityEngine;

[System.Serializable]
public class StripCameraManager : MonoBehaviour
{
	public float right;		//world x of the strip camera's right edge; the note indicators scale by it

	public virtual void Update(){
		Camera cam = GetComponent<Camera>();
		// Depth is the camera's height, so the edge is found on the plane y = 0 for a camera
		// looking straight down.
		right = cam.ViewportToWorldPoint(new Vector3(1, 0, cam.transform.position.y)).x;
	}
}
