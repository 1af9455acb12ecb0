/*
 * A component that only holds a key's note index and its black-key flag.
 */
using UnityEngine;

[System.Serializable]
public class PianoKeyData : MonoBehaviour
{
	public int noteIndex;
	public bool isBlackKey;
}
