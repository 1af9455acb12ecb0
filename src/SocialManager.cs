using UnityEngine;

[System.Serializable]
public class SocialManager : MonoBehaviour
{
}
