/// <summary>
/// A serializable plain class, not a component, with no fields or methods.
/// </summary>
[System.Serializable]
public class MIDIFile
{
}
