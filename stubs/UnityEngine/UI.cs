// Stand-in for the Unity engine: UnityEngine.UI (InputField, Scrollbar).
namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text = "";
	}

	public class Scrollbar : MonoBehaviour
	{
		// Position of the handle, 0..1.
		public float value;
	}
}
