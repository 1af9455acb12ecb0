using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ManageLoaderStrips : MonoBehaviour
{
	public List<string> fileNameList = new List<string>();
	public List<string> fileDateList = new List<string>();

	public virtual void initStrips(){
		throw new System.NotImplementedException("[files]");
	}

	public virtual void positionStrips(){
		throw new System.NotImplementedException("[files]");
	}
}
