using System.Collections.Generic;

[System.Serializable]
public class undoObject
{
	public float bpm;
	public float bpm_end;
	public float stripLength;		//-1 leaves the length as it is
	public float stripLength_end;
	public List<Note> notes = new List<Note>();			//the live notes the entry touches
	public List<Note> notes_start = new List<Note>();	//their state before the edit
	public List<Note> notes_end = new List<Note>();		//their state after the edit

	public virtual void doUndo(){
		throw new System.NotImplementedException("[edit]");
	}

	public virtual void doRedo(){
		throw new System.NotImplementedException("[edit]");
	}
}
