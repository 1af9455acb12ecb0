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
		// Undo puts back the state before the edit, redo the state after it.
		restore(notes_start);
	}

	public virtual void doRedo(){
		restore(notes_end);
	}

	//puts each live note back to its copy (the indicator stays the live one)
	public virtual void restore(List<Note> copies){
		// copies[i] must hold the state of notes[i]; copies needs at least as many entries as
		// notes.
		for (int i = 0; i < notes.Count; i++){
			Note note = notes[i];
			Note copy = copies[i];
			note.pitch = copy.pitch;
			note.rawpitch = copy.rawpitch;
			note.temppitch = copy.temppitch;
			note.time = copy.time;
			note.temptime = copy.temptime;
			// bpm and stripLength are not applied here.
			note.isDeleted = copy.isDeleted;
			note.isActive = copy.isActive;
			note.isIllegal = copy.isIllegal;
			note.isSelected = copy.isSelected;
			note.isSelectedTemp = copy.isSelectedTemp;
			note.isSharpNote = copy.isSharpNote;
			note.flagForDelete = copy.flagForDelete;
		}
	}
}
