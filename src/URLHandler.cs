using UnityEngine;
using System.Collections;

[System.Serializable]
public class URLHandler : MonoBehaviour
{
	public virtual IEnumerator showUI(){
		throw new System.NotImplementedException("[web]");
	}
}
