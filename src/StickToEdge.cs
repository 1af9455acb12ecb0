/*
 * An empty MonoBehaviour with no fields, methods or Update of its own.
 */
using UnityEngine;

[System.Serializable]
public class StickToEdge : MonoBehaviour
{
}
