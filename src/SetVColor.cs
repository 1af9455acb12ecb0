using UnityEngine;

[System.Serializable]
public class SetVColor : MonoBehaviour
{
	public Color setColor;
	public bool doColor;	//set to recolour the mesh on the next frame

	public virtual void Update(){
		if (!doColor) return;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		// One colour per vertex, so the array matches the vertex count.
		Color[] colors = new Color[mesh.vertices.Length];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = setColor;
		mesh.colors = colors;
		// Cleared so the mesh is recoloured once, not every frame.
		doColor = false;
	}
}
