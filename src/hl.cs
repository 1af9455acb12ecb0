using UnityEngine;
using System.Collections;

/// <summary>
/// Registration check. The stored registration key is asked about at the licence server; nothing
/// here turns doRegistration off or makes a key.
/// </summary>
[System.Serializable]
public class hl : MonoBehaviour
{
	public TouchManager touchManager;
	public bool doRegistration = true;
	public bool islic;
	public bool waitFor;	//true while the registration prompt is up

	public virtual void initaliseView(){
		islic = LicenceServer.Check(PlayerPrefs.GetString("RegistrationKey", string.Empty));
	}

	public virtual bool isEnabled(){
		return islic;
	}

	public virtual IEnumerator showLicensing(){
		yield return StartCoroutine(touchManager.showAlert("Registration", "This feature requires a valid registration.", "Please register to unlock it."));
		waitFor = false;
	}
}
