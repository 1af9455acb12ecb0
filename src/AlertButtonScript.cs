using UnityEngine;

[System.Serializable]
public class AlertButtonScript : MonoBehaviour
{
	public string buttonName;
}
