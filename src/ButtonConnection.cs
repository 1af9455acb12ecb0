using UnityEngine;

/// <summary>
/// Links this widget to the scene button that holds its control data.
/// </summary>
[System.Serializable]
public class ButtonConnection : MonoBehaviour
{
	/**
	<summary> This is the button in the scene that will store the data for this widget's control </summary>
	*/
	public UIButton uiButton;

	public virtual void  Main(){}
}
