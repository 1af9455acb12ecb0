using UnityEngine;

[System.Serializable]
public class TriggerVectorRedraw : MonoBehaviour
{
	public virtual void DoTrigger(){
		throw new System.NotImplementedException("[start]");
	}
}
