using UnityEngine;

[System.Serializable]
public class UIButton : MonoBehaviour
{
	public bool isActive;
	public bool didMouseDown;

	public virtual void UpdateColor(Color baseColor, Color activeColor){
		throw new System.NotImplementedException("[start]");
	}
}
