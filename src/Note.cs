using UnityEngine;

[System.Serializable]
public class Note
{
	public int pitch;				//pitch index on the strip
	public int rawpitch;			//-1000 marks a note moved by convertStripSize
	public int temppitch = -1;		//pitch while a piano move is pending
	public float time;				//position on the strip
	public float temptime;			//time while a move is pending
	public bool isDeleted;
	public bool isActive = true;
	public bool isIllegal;			//too close to a note of the same pitch to be punched
	public bool isSelected;
	public bool isSelectedTemp;		//staged by the rectangle selection
	public bool isSharpNote;
	public bool flagForDelete;
	public Transform noteIndicator;
	public Transform noteIndicatorTopStrip;

	public Note(){
	}

	//independent snapshot for undo/redo
	public Note(Note other){
		pitch=other.pitch;
		rawpitch=other.rawpitch;
		temppitch=other.temppitch;
		time=other.time;
		temptime=other.temptime;
		isDeleted=other.isDeleted;
		isActive=other.isActive;
		isIllegal=other.isIllegal;
		isSelected=other.isSelected;
		isSelectedTemp=other.isSelectedTemp;
		isSharpNote=other.isSharpNote;
		flagForDelete=other.flagForDelete;
		// Transforms are references, so a snapshot still points at the live note's indicator
		// objects.
		noteIndicator=other.noteIndicator;
		noteIndicatorTopStrip=other.noteIndicatorTopStrip;
	}

	//same rule as AudioManager.isSharp: the chromatic 15 and 20 strips have sharps, 30 and 33 none
	public virtual bool isSharp(int stripSize){
		if(stripSize!=15 && stripSize!=20) return false;
		// On the 20 strip every pitch above 34 counts as sharp.
		if(stripSize==20 && pitch>34) return true;
		switch(pitch){
			// Pitches 1, 3, 6, 8, 10 repeat every 12 up to 34: 13 is 1 + 12, 25 is 13 + 12.
			case 1: case 3: case 6: case 8: case 10: case 13: case 15: case 18:
			case 20: case 22: case 25: case 27: case 30: case 32: case 34:
				return true;
		}
		return false;
	}

	//deleted and illegal notes show the warning, selected (or temp-selected) ones the highlight
	public virtual void updateHighlightColor(Color indicator, Color highlight, Color warningDelete, bool useTemp){
		Color c = indicator;
		// The warning wins over any selection.
		if(isDeleted || isIllegal) c = warningDelete;
		else if(isSelected || (useTemp && isSelectedTemp)) c = highlight;
		// noteIndicator must be set and carry a renderer.
		noteIndicator.renderer.material.color = c;
	}

	//a sharp is drawn half as deep as a natural
	public virtual void setTempSharpDisplay(bool isSharp){
		Vector3 scale = noteIndicator.localScale;
		// With x 1.0 a sharp gets z 0.5.
		if(isSharp) scale.z = scale.x * 0.5f;
		else scale.z = scale.x;
		noteIndicator.localScale = scale;
	}
}
