using UnityEngine;

[System.Serializable]
public class HelpManager : MonoBehaviour
{
}
