/*
 * An empty MonoBehaviour; it has no fields and no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ZoomTextDisplay : MonoBehaviour
{
}
