using UnityEngine;

[System.Serializable]
public class SetVColor : MonoBehaviour
{
	public Color setColor;
	public bool doColor;
}
