using UnityEngine;
using System.Collections;

[System.Serializable]
public class writePDF : MonoBehaviour
{
	public string filenamer;
	public string imagepath;
	public string filepath;
	public byte[] imagebytes;
	public int texwidth;
	public int texheight;
	public int stripsize;
	public int numstripsinimage;

	public virtual IEnumerator createPDF(){
		throw new System.NotImplementedException("[image]");
	}
}
