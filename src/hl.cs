using UnityEngine;
using System.Collections;

[System.Serializable]
public class hl : MonoBehaviour
{
	public bool doRegistration = true;
	public bool islic;
	public bool waitFor;

	public virtual void initaliseView(){
		throw new System.NotImplementedException("[start]");
	}

	public virtual bool isEnabled(){
		throw new System.NotImplementedException("[start]");
	}

	public virtual IEnumerator showLicensing(){
		throw new System.NotImplementedException("[start]");
	}
}
