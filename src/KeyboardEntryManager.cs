using UnityEngine;

[System.Serializable]
public class KeyboardEntryManager : MonoBehaviour
{
	public TouchManager touchManager;
	public TextMesh titleText;
	public TextMesh entryText;
	public AlertButtonScript startHitObject;
	public string enteredText = string.Empty;

	// Shows the dialog with the text to edit; the answer is left in TouchManager.keyboardEntryResult.
	public virtual void init(string filename){
		startHitObject = null;
		enteredText = filename;
		entryText.text = enteredText;
	}

	/// <summary>
	/// Typed characters are added, backspace takes the last one off, Enter answers OK and Escape
	/// Cancel. The OK and Cancel buttons (colliders on layer 13 under their AlertButtonScript)
	/// answer only when the mouse is released on the button it was pressed on.
	/// </summary>
	public virtual void Update(){
		if (!touchManager.isKeyboardEntering || TouchManager.keyboardEntryResult.Length != 0) return;
		foreach (char c in Input.inputString){
			if (c == '\b'){
				if (enteredText.Length != 0) enteredText = enteredText.Substring(0, enteredText.Length - 1);
			}
			else if (c == '\n' || c == '\r'){
				finishEntry("OK");
				return;
			}
			else if (c >= ' ') enteredText += c;
		}
		entryText.text = enteredText;
		if (Input.GetKeyDown(KeyCode.Escape)){
			finishEntry("Cancel");
			return;
		}
		AlertButtonScript button = AlertButtonScript.clicked(touchManager.keyboardEntryCamera, ref startHitObject);
		if (button) finishEntry(button.buttonName);
	}

	// OK hands the text over in TouchManager.keyboardEntryText; Cancel leaves it as it was.
	public virtual void finishEntry(string result){
		if (result == "OK") TouchManager.keyboardEntryText = enteredText;
		TouchManager.keyboardEntryResult = result;
	}
}
