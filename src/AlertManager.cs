using UnityEngine;

[System.Serializable]
public class AlertManager : MonoBehaviour
{
	public TextMesh titleText;
	public TextMesh bodyText0;
	public TextMesh bodyText1;
	public AlertButtonScript button0;
	public AlertButtonScript button1;
	public AlertButtonScript button2;
	public TextMesh button0txt;
	public TextMesh button1txt;
	public TextMesh button2txt;
	public GameObject button0go;
	public GameObject button1go;
	public MeshRenderer button0_border;
	public MeshRenderer button1_border;
	public MeshRenderer button2_border;

	public virtual void init(){
		throw new System.NotImplementedException("[start]");
	}
}
