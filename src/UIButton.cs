/*
 * UpdateColor paints the renderer's material activeColor while isActive is set, and baseColor
 * otherwise.
 */
using UnityEngine;

[System.Serializable]
public class UIButton : MonoBehaviour
{
	public bool isActive;
	public bool didMouseDown;

	public virtual void UpdateColor(Color baseColor, Color activeColor){
		if (isActive) renderer.material.color = activeColor;
		else renderer.material.color = baseColor;
	}
}
