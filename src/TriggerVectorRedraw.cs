using UnityEngine;

[System.Serializable]
public class TriggerVectorRedraw : MonoBehaviour
{
	//the vector button is redrawn with its colours on the next frame
	public virtual void DoTrigger(){
		GetComponent<SetVColor>().doColor = true;
	}
}
