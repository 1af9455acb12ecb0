/*
 * An empty MonoBehaviour; it holds nothing and does nothing each frame.
 */
using UnityEngine;

[System.Serializable]
public class SoundFileHolder : MonoBehaviour
{
}
