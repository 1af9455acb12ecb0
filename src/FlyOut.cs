/*
 * An empty MonoBehaviour; attaching it gives an object no fields or behaviour.
 */
using UnityEngine;

[System.Serializable]
public class FlyOut : MonoBehaviour
{
}
