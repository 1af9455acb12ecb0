/*
 * An empty MonoBehaviour with no fields, methods or per-frame work of its own.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardEntryManagerTest : MonoBehaviour
{
}
