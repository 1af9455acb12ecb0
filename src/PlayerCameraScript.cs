using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerCameraScript : MonoBehaviour
{
	public Transform editButton;
	public Transform closeButton;
	public bool haveSetStripData;

	public virtual IEnumerator InitPlayer(bool isWeb, string link){
		throw new System.NotImplementedException("[web]");
	}

	public virtual IEnumerator InitButtons(){
		throw new System.NotImplementedException("[web]");
	}

	public virtual IEnumerator setupPins(){
		throw new System.NotImplementedException("[web]");
	}

	public virtual void finishWithPlayer(){
		throw new System.NotImplementedException("[web]");
	}
}
