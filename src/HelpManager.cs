using UnityEngine;

/// <summary>
/// The help screen; its close button (as AlertManager's) answers TouchManager.helpResult.
/// </summary>
[System.Serializable]
public class HelpManager : MonoBehaviour
{
	public TouchManager touchManager;
	public TextMesh versionText;
	public AlertButtonScript startHitObject;

	public virtual void InitUI(){
		startHitObject = null;
		versionText.text = "Version " + TouchManager.version;
	}

	public virtual void Update(){
		if (!touchManager.isHelping) return;
		AlertButtonScript button = AlertButtonScript.clicked(touchManager.helpCamera, ref startHitObject);
		if (button) TouchManager.helpResult = button.buttonName;
	}
}
