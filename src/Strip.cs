using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class Strip
{
	
	////VARIABLES////	
	public string name;  				//Name of the song
	public string contact;				//stores contact info of artist
	public string credits;  			//song author name
	public string info;				//user info on song
	public List<Note> noteArray;			//Unrestricted Note array
	public List<Note> tempNoteArray;		//scroll variable
	public float stripLength;				//Unrestricted strip length
	public float lastTime;					//time of last scrolled block (used as start time)
	public float beatsPerMinute;			//speed of playthrough of strip (makes track with note timings in seconds easy to convert between speeds)
	public int noteTextureIndex;			//variable to store index of child gameObject of SceneMaster that holds all the noteIndicators (used for textures)
	public int doLoop;			//loop playback flag
	public int doLoopPublish;			//loop flag stored with the published strip
	public int allowEditingPublish;			//editing flag stored with the published strip
	public int autoPlayPublish;			//autoplay flag stored with the published strip
	public int stripSize;				//variable to store int size of strip (15=major,20 int)
	public bool notesNeedCleanup;						//variable to do a delayed cleanup after staying offstrip for a while

	public List<int> notemap;				//pitch map used to remap added notes

	
	public Strip(){
		noteArray = new List<Note>();
		//start time- reload from file
		lastTime=0;
		name=string.Empty;
		credits=string.Empty;
		contact=string.Empty;
		info=string.Empty;
		//regular speed=1
		beatsPerMinute=1;
		noteTextureIndex=0;
		doLoop=1;
		doLoopPublish=1;
		allowEditingPublish=0;
		autoPlayPublish=1;
		stripSize=15;
		notesNeedCleanup=false;
		stripLength=26;
		notemap= new List<int>();
	}
	
	/// <summary>
	/// Only the size pairs listed below move pitches; any other pair leaves pitches as they are but
	/// still runs the final pass. Each case sets rawpitch to -1000, which removeDuplicateNotes uses
	/// to pick the notes it checks. For example, going from 15 to 20, pitch 5 becomes 13, then it
	/// is clamped to 0..34.
	/// </summary>
	public virtual void convertStripSize(int startsize, int incomingsize) //must convert note pitches
	{
		
		// Same size: nothing changes, and the sharp pass below is skipped too.
		if(startsize==incomingsize) return;
		if(startsize==15&&incomingsize==20) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch+8;
				note.pitch=Mathf.Clamp(note.pitch,0,34);
			 	note.rawpitch=-1000;
			}
		}
		
		if(startsize==15&&incomingsize==30) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch+7;
				// The listed pitches take fixed targets, and all other pitches move down one after
				// the +7. For example, 10 becomes 17, then 16.
				if(note.pitch==30) note.pitch=28;
				else if(note.pitch==33) note.pitch=29;
				else if(note.pitch==3) note.pitch=4;
				else if(note.pitch==4) note.pitch=5;
				else if(note.pitch==6) note.pitch=6;
				else if(note.pitch==1) note.pitch=3;
				else if(note.pitch==0) note.pitch=2;
				else note.pitch=note.pitch-1;
			 	note.rawpitch=-1000;
				note.pitch=Mathf.Clamp(note.pitch,0,29);
			}
		}
		
		if(startsize==15&&incomingsize==33) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch+7;
				note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,32);
			}
		}
		

		
		if(startsize==20&&incomingsize==15) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch-8;
			 	note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,25);
			}
		}
		
		if(startsize==20&&incomingsize==30) {
			foreach(Note note in noteArray)
			{
				if(note.pitch==31) note.pitch=28;
				else if(note.pitch==7) note.pitch=6;
				else if(note.pitch==5) note.pitch=5;
				else if(note.pitch==4) note.pitch=4;
				else if(note.pitch==2) note.pitch=3;
				else if(note.pitch==0) note.pitch=2;
				else note.pitch=note.pitch-2;
			 	note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,29);
			}
		}
		
		if(startsize==20&&incomingsize==33) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch-1;
			 	note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,32);
			}
		}

		if(startsize==30&&incomingsize==15) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch-6;
			 	note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,25);
			}
		}
		
		if(startsize==30&&incomingsize==20) {
			foreach(Note note in noteArray)
			{
				// Pitches 2 and below all fold onto 0, so distinct low notes can become duplicates
				// here.
				if(note.pitch<=2) note.pitch=0;
				else if(note.pitch==3) note.pitch=2;
				else if(note.pitch==4) note.pitch=4;
				else if(note.pitch==5) note.pitch=5;
				else if(note.pitch==6) note.pitch=7;
				else if(note.pitch==28) note.pitch=31;
				else if(note.pitch==29) note.pitch=33;
				else note.pitch=note.pitch+2;
			 	note.pitch=Mathf.Clamp(note.pitch,0,34);
				note.isSharpNote=note.isSharp(incomingsize);
			 	note.rawpitch=-1000;
			}
		}

		if(startsize==30&&incomingsize==33) {
			foreach(Note note in noteArray)
			{
				if(note.pitch==28) note.pitch=30;
				else if(note.pitch==29) note.pitch=33;
				else if(note.pitch==4) note.pitch=3;
				else if(note.pitch==5) note.pitch=4;
				else if(note.pitch==6) note.pitch=6;
				else if(note.pitch==3) note.pitch=1;
				else if(note.pitch<=2) note.pitch=0;
				else note.pitch=note.pitch+1;
			 	note.pitch=Mathf.Clamp(note.pitch,0,32);
			 	note.rawpitch=-1000;
			}
		}

		if(startsize==33&&incomingsize==30) {
			foreach(Note note in noteArray)
			{
				if(note.pitch==30) note.pitch=28;
				else if(note.pitch==33) note.pitch=29;
				else if(note.pitch==3) note.pitch=4;
				else if(note.pitch==4) note.pitch=5;
				else if(note.pitch==6) note.pitch=6;
				else if(note.pitch==1) note.pitch=3;
				else if(note.pitch==0) note.pitch=2;
				else note.pitch=note.pitch-1;
				note.pitch=Mathf.Clamp(note.pitch,0,29);
			 	note.rawpitch=-1000;
			}
		}
		if(startsize==33&&incomingsize==20) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch+1;
			 	note.rawpitch=-1000;
				note.pitch=Mathf.Clamp(note.pitch,0,34);
			}
		}
		if(startsize==33&&incomingsize==15) {
			foreach(Note note in noteArray)
			{
			 	note.pitch=note.pitch-7;
			 	note.rawpitch=-1000;
			 	note.pitch=Mathf.Clamp(note.pitch,0,25);
			}
		}
		
		// The sharp snap uses TouchManager.currentStripSize, while the sharp flag uses
		// incomingsize.
		foreach(Note note in noteArray)
		{

			// With non-music-box notes disallowed, each sharp pitch is moved down onto the natural
			// below it.
			if(TouchManager.allowNonMusicBoxNotes==0){
			 	note.pitch=sharpTranslate(note.pitch,TouchManager.currentStripSize);
			}
			note.isSharpNote=note.isSharp(incomingsize);
		 	note.rawpitch=-1000;
		}
		
	}
	
	/// <summary>
	/// Returns the index of the notemap entry closest to pitch. On a tie the first entry wins, and
	/// an empty map returns 0. For example, with map {0,2,4} and pitch 3, index 1 is returned,
	/// since index 2 is equally close but not closer.
	/// </summary>
	public virtual int remapNote(int pitch){
		int dif=100000;
		int pitchIndex=0;
		int index=0;
		foreach(int scaleNote in notemap){
			if(Mathf.Abs(pitch-scaleNote)<dif){
				dif=Mathf.Abs(pitch-scaleNote);
				pitchIndex=index;
			}
			index++;
			// An exact match cannot be beaten, so the search stops early.
			if(dif==0) break;
			
		}
		
		return pitchIndex;
	}
	
	/// <summary>
	/// Same nearest-entry search as above, but the note's pitch is replaced by the index, not by
	/// the map value.
	/// </summary>
	public virtual void remapNote(Note note){
		int dif=100000;
		int pitchIndex=0;
		int index=0;
		foreach(int origPitch in notemap){
			
			if(Mathf.Abs(note.pitch-origPitch)<dif){
				dif=Mathf.Abs(note.pitch-origPitch);
				pitchIndex=index;
			}
			index++;
			if(dif==0) break;
			
		}
		
		note.pitch=pitchIndex;
		
	}
	//add note to list
	public virtual void addNote(Note note){
		//remap the pitch to world domain
		if(notemap.Count>0) remapNote(note);
		//add the note to array
		noteArray.Add(note);
	}

	//delete note in list
	public virtual Note deleteFlag(int index){
		// Flags only; the note stays in noteArray and keeps counting toward Count, while the
		// get*Count methods and the save skip it.
		Note note = noteArray[index];
		note.isDeleted=true;
		return note;
	}


	//now only used for memory deletes
	public virtual void deleteNote(int index){
		Debug.Log("actually deleting a note 2");
		Note note = noteArray[index];
		// Expects noteIndicator to be set; the Note overload below checks for null first.
		GameObject.Destroy(note.noteIndicator.gameObject,0);
		noteArray.RemoveAt(index);
	}
	
	//delete note in list
	public virtual Note deleteFlag(Note note){
		note.isDeleted=true;
		return note;
	}
	//delete specified note
	public virtual void deleteNote(Note note){
		if(note!=null&&note.noteIndicator!=null&&note.noteIndicator.gameObject!=null) GameObject.Destroy(note.noteIndicator.gameObject,0);
		noteArray.Remove(note);
	}
	
	/// <summary>
	/// Walks the strip in 10 windows and, among notes with the same pitch and approximately the
	/// same time, flags all but one as deleted. A selected note survives over an unselected one.
	/// </summary>
	public virtual void removeDuplicateNotes(int stripBlockCount){
		bool check=true;
		
		//check for mouse or finger hold. If true, don't run the rest to maximize performance as you scroll
		
		if(Input.anyKey) return;

		const float blockCount=10;
	
		int numDupTESTremoval=0;
		// getDeltaNotes moves lastTime, so the caller's value is saved here and restored at the
		// end.
		float deltaT=lastTime;
		
		//make snap increments every 10th of strip size for iterations and buildup
		for(int x=1;x<blockCount+1;x++){
			// Window x runs from x-1 to x*stripBlockCount/10+0.1. For example, with
			// stripBlockCount 50, window 1 is (0, 5.1) and window 2 is (1, 10.1).
			lastTime=x-1;
			float currLength=x*(stripBlockCount/blockCount)+.1f;
			tempNoteArray=getDeltaNotes(currLength);
			
			//now find and delete lower/inserted notes
			foreach(Note note in tempNoteArray){
				
				if(note.isDeleted==check) continue;
				
				// Only notes marked by convertStripSize, with rawpitch -1000, are checked as the
				// outer note.
				if(note.rawpitch!=-1000) continue;
				
				//mark the note so it is skipped when comparing against itself
				note.temppitch=-100;
				
				foreach(Note note2 in tempNoteArray){
					//continue if they are the same one
					if(note2.temppitch==note.temppitch) continue;
					
					if(note2.isDeleted==check) continue;
					
					// Approximately is used because times are floats and may differ by rounding.
					if(note.pitch==note2.pitch &&Mathf.Approximately(note.time,note2.time))
					{
						
						if(note2.isSelected) 
						{
							note.isDeleted=true;
						}
						else 
						{
							note2.isDeleted=true;
						}
						
						numDupTESTremoval++;
					}
				}
				
				note.temppitch=-1;
			}
			
		}
		
		tempNoteArray.Clear();
		lastTime=deltaT;
		notesNeedCleanup=false;
		
	}
	
	//get the notes between last position of the strip
	//and the current strip position
	public virtual List<Note> getDeltaNotes(float currentTime){
		bool check=true;
		List<Note> deltaList= new List<Note>();
		//if the strip hasn't moved, return the empty deltaList
		if(currentTime==lastTime) return deltaList;
		
		for(int x=0;x<noteArray.Count;x++){
			
			Note note = noteArray[x];
			if(note.isDeleted==check||!note.isActive) continue;
			
			//if currentTime strip is smaller than the
			//lastTime strip... going into past
			if(currentTime<=lastTime){
				
				//if the note is at the same area as current
				if(note.time<=lastTime){
					if(note.time>currentTime) deltaList.Add(note);
				}
				
			}
			//scrolling forward
			else{
				
				//if the note is in the current area.
				if(note.time>lastTime && note.time<currentTime){
					deltaList.Add(note);
				}
				
			}
				
		}
		
		
		lastTime=currentTime;
		
		return deltaList;
		
	}
	
	public virtual int getValidNoteCount(){
		int count=0;		
		//go through all notes and count the ones that are not deleted
		foreach(Note note in noteArray){
			if(!note.isDeleted)count++;
		}
		return count;	
	}
	public virtual int getIllegalNoteCount(){
		bool check=true;
		int count=0;		
		//go through all notes and count the ones that are not deleted
		foreach(Note note in noteArray){
			if(!note.isDeleted&&note.isIllegal==check)count++;
		}
		return count;	
	}	
	public virtual int getSharpNoteCount(){
		bool check=true;
		int count=0;		
		//go through all notes and count the ones that are not deleted
		foreach(Note note in noteArray){
			if(!note.isDeleted&&note.isSharpNote==check)count++;
		}
		return count;	
	}


	/// <summary>
	/// Includes deleted and inactive notes, unlike the other range queries.
	/// </summary>
	public virtual List<Note> getNotesAfterTime(float testTime){
		List<Note> deltaList= new List<Note>();
		for(int x=0;x<noteArray.Count;x++){
			Note note = noteArray[x];
			if(note.time>testTime){
				deltaList.Add(note);
			}
		}
		return deltaList;
		
	}

	/// <summary>
	/// Both ends are excluded, so a note exactly on startTime or endTime is not picked.
	/// </summary>
	public virtual List<Note> getNotesBetweenTimes(float startTime, float endTime){
		bool check=true;
		List<Note> deltaList= new List<Note>();

		//switch so that start time is always vertically above endtime for test
		//this auto-inverts selection for when player moves in other direction
		if(startTime>endTime)
		{
			float mid=startTime;
			startTime = endTime;
			endTime = mid;
			
		}
		
		for(int x=0;x<noteArray.Count;x++){
			Note note = noteArray[x];
			if(note.isDeleted==check) continue;
			if(!note.isActive) continue;
			if(note.time>startTime && note.time<endTime){
				deltaList.Add(note);
			}
		}
		return deltaList;
		
	}
	
	
	public virtual List<Note> getNotesBetweenTimesAndPitch(float startTime, float endTime,int pitch){
		bool check=true;
		List<Note> deltaList= new List<Note>();

		//switch so that start time is always vertically above endtime for test
		//this auto-inverts selection for when player moves in other direction
		if(startTime>endTime)
		{
			float mid=startTime;
			startTime = endTime;
			endTime = mid;
			
		}
		
		for(int x=0;x<noteArray.Count;x++){
			Note note = noteArray[x];
			if(note.isDeleted==check) continue;
			if(!note.isActive) continue;
			// The note pitch is snapped before comparing, so a sharp note matches the natural
			// pitch passed in.
			if(sharpTranslate(note.pitch,TouchManager.currentStripSize)!=pitch) continue;
			if(note.time>startTime && note.time<endTime){
				deltaList.Add(note);
			}
		}
		return deltaList;
		
	}
	
	public virtual List<int> getNotesBetweenTimesAsInt(float startTime, float endTime){
		bool check=true;
		List<int> deltaList= new List<int>();

		//switch so that start time is always vertically above endtime for test
		//this auto-inverts selection for when player moves in other direction
		if(startTime>endTime)
		{
			float mid=startTime;
			startTime = endTime;
			endTime = mid;
			
			}
		
		for(int x=0;x<noteArray.Count;x++){
			Note note = noteArray[x];
			if(note.isDeleted==check) continue;
			if(!note.isActive) continue;
			// Uses temptime and temppitch rather than time and pitch. A temppitch of -1 falls back
			// to the real pitch.
			if(note.temptime>startTime && note.temptime<endTime){
				if(note.temppitch==-1)deltaList.Add(note.pitch);
				else deltaList.Add(note.temppitch);
			}
		}
		return deltaList;
		
	}
	
	/// <summary>
	/// Moves each listed sharp pitch down one onto its natural. The tables for 15 and 20 hold the
	/// same pitches; every other size returns the pitch unchanged.
	/// </summary>
	public virtual int sharpTranslate(int tempPitch, int stripSize){
		//change pitch 15-20
		
		if(stripSize==15){
			if(tempPitch==1) tempPitch=0;
			else if(tempPitch==3) tempPitch=2;
			else if(tempPitch==6) tempPitch=5;
			else if(tempPitch==8) tempPitch=7;
			else if(tempPitch==10) tempPitch=9;
			else if(tempPitch==13) tempPitch=12;
			else if(tempPitch==15) tempPitch=14;
			else if(tempPitch==18) tempPitch=17;
			else if(tempPitch==20) tempPitch=19;
			else if(tempPitch==22) tempPitch=21;
			else if(tempPitch==25) tempPitch=24;
			else if(tempPitch==27) tempPitch=26;
			else if(tempPitch==30) tempPitch=29;
			else if(tempPitch==32) tempPitch=31;
			else if(tempPitch==34) tempPitch=33;
			
		}
		else if(stripSize==20){
			if(tempPitch==1) tempPitch=0;
			if(tempPitch==3) tempPitch=2;
			if(tempPitch==6) tempPitch=5;
			if(tempPitch==8) tempPitch=7;
			if(tempPitch==10) tempPitch=9;
			if(tempPitch==13) tempPitch=12;
			if(tempPitch==15) tempPitch=14;
			if(tempPitch==18) tempPitch=17;
			if(tempPitch==20) tempPitch=19;
			if(tempPitch==22) tempPitch=21;
			if(tempPitch==25) tempPitch=24;
			if(tempPitch==27) tempPitch=26;
			if(tempPitch==30) tempPitch=29;
			if(tempPitch==32) tempPitch=31;
			if(tempPitch==34) tempPitch=33;
		}
		//other strip sizes: no translation
		return tempPitch;
		
	}
	
	
	/////PREFS LOAD/SAVE
	public virtual bool LoadStripFromPrefs(int index){
		//change start location for circle
		float CIRCLE_START_HEIGHT=46.5f;
		string tindex=index.ToString();
		// FileVersion is kept per strip index; a store without one falls back to the global key of
		// earlier saves. Below 1, stored pitches go through the legacy map further down.
		float TEMP_FILE_VERSION=PlayerPrefs.GetFloat("FileVersion_"+tindex,PlayerPrefs.GetFloat("FileVersion",0));
		
		beatsPerMinute=PlayerPrefs.GetFloat("PlaybackSpeed",1);
		noteTextureIndex=PlayerPrefs.GetInt("noteTextureIndex",0);
		stripSize=PlayerPrefs.GetInt("stripSize_"+tindex,15);
		int defaultLength=26;
		// Strips larger than 15 default to 46, because the cast drops the .5 of 46.5.
		if(stripSize>15)defaultLength=(int)CIRCLE_START_HEIGHT;
		stripLength=PlayerPrefs.GetFloat("stripLength_"+tindex,defaultLength);
		
		name=PlayerPrefs.GetString("StripName_"+tindex,string.Empty); 
		credits=PlayerPrefs.GetString("StripAuthor_"+tindex,string.Empty); 
		contact=PlayerPrefs.GetString("StripContact_"+tindex,string.Empty); 
		info=PlayerPrefs.GetString("StripInfo_"+tindex,string.Empty); 
	
		// Returned as the result: true only when the strip was saved with the dirty flag set.
		int dirty=PlayerPrefs.GetInt("SaveDirty_"+tindex,0);
		
		int noteCount=PlayerPrefs.GetInt("NoteCount_"+tindex,0);
		doLoopPublish=PlayerPrefs.GetInt("doLoopPublish_"+tindex,1);
		allowEditingPublish=PlayerPrefs.GetInt("allowEditingPublish_"+tindex,0);
		autoPlayPublish=PlayerPrefs.GetInt("autoPlayPublish_"+tindex,1);
		
		for(int i=0; i<noteCount; i++)
		{

			Note note = new Note();
			note.pitch=PlayerPrefs.GetInt("pitch"+i.ToString()+"_"+tindex,0);

			//if legacy file check for transform to 17 step
			if(TEMP_FILE_VERSION<1f){
				// Legacy pitches 1..14 are spread out to wider steps. For example, 4 becomes 7 and
				// 14 becomes 24; 0 and pitches above 14 are left as they are.
				if(note.pitch==1)note.pitch=2;
				else if(note.pitch==2)note.pitch=4;
				else if(note.pitch==3)note.pitch=5;
				else if(note.pitch==4)note.pitch=7;
				else if(note.pitch==5)note.pitch=9;
				else if(note.pitch==6)note.pitch=11;
				else if(note.pitch==7)note.pitch=12;
				else if(note.pitch==8)note.pitch=14;
				else if(note.pitch==9)note.pitch=16;
				else if(note.pitch==10)note.pitch=17;
				else if(note.pitch==11)note.pitch=19;
				else if(note.pitch==12)note.pitch=21;
				else if(note.pitch==13)note.pitch=23;
				else if(note.pitch==14)note.pitch=24;
			}
			
			note.time=PlayerPrefs.GetFloat("time"+i.ToString()+"_"+tindex,0);
			// temptime starts equal to time, so getNotesBetweenTimesAsInt sees loaded notes at
			// their saved time.
			note.temptime=note.time;
			
			// Flags are stored as floats, and any nonzero value reads as true.
			if(PlayerPrefs.GetFloat("isSelected"+i.ToString()+"_"+tindex,0)==0) note.isSelected=false;
			else note.isSelected=true;
			
			if(PlayerPrefs.GetFloat("isActive"+i.ToString()+"_"+tindex,0)==0) note.isActive=false; //this is different than short/sharp, so need this statement
			else note.isActive=true;
			
			if(PlayerPrefs.GetFloat("isIllegal"+i.ToString()+"_"+tindex,0)==0) note.isIllegal=false; 
			else note.isIllegal=true;
			
			
			//create the note
			addNote(note);
		}
		
		if(dirty==1) return true;
		else return false;
		
	}
	
	public virtual void SaveStripToPrefs(int index,bool saveFlagDirty){
		bool check=true;
		string tindex=index.ToString();
		// A save marks this strip index as version 1, so the legacy pitch map no longer applies to
		// it; other indexes keep their own version.
		PlayerPrefs.SetFloat("FileVersion_"+tindex, 1);
		PlayerPrefs.SetFloat("PlaybackSpeed",beatsPerMinute);
		PlayerPrefs.SetInt("noteTextureIndex",noteTextureIndex);
		PlayerPrefs.SetInt("stripSize_"+tindex,stripSize);
		
		PlayerPrefs.SetFloat("stripLength_"+tindex,stripLength);
		PlayerPrefs.SetString("StripName_"+tindex,name); 
		PlayerPrefs.SetString("StripAuthor_"+tindex,credits); 
		PlayerPrefs.SetString("StripContact_"+tindex,contact); 
		PlayerPrefs.SetString("StripInfo_"+tindex,info); 
		if(saveFlagDirty==check) PlayerPrefs.SetInt("SaveDirty_"+tindex,1);
		else PlayerPrefs.SetInt("SaveDirty_"+tindex,0);
		// NoteCount must equal the number of note slots written below, because the loader reads
		// exactly that many.
		int iNoteCount=0;
		
		//calculate the notecount
		foreach(Note note in noteArray){
			if(!note.isDeleted) iNoteCount+=1;
		}
		
		PlayerPrefs.SetInt("NoteCount_"+tindex,iNoteCount);
		PlayerPrefs.SetInt("doLoopPublish_"+tindex,doLoopPublish);
		PlayerPrefs.SetInt("allowEditingPublish_"+tindex,allowEditingPublish);
		PlayerPrefs.SetInt("autoPlayPublish_"+tindex,autoPlayPublish);
		
		int notCount=0;
		int iterCount=0;
		// Deleted notes are skipped and notCount numbers the saved notes densely from 0, so saved
		// slots need not match positions in noteArray.
		foreach(Note note in noteArray){
			//numer of notes in array
			iterCount+=1;
			
			//ignore note if its delete flag is set
			if(note.isDeleted==check) continue;

			PlayerPrefs.SetInt("pitch"+notCount.ToString()+"_"+tindex,note.pitch);
			PlayerPrefs.SetFloat("time"+notCount.ToString()+"_"+tindex,note.time);
			// Selection is never persisted; a reloaded strip starts with nothing selected.
			PlayerPrefs.SetFloat("isSelected"+notCount.ToString()+"_"+tindex,0.0f); //always store as unselected
			if(note.isActive==check) PlayerPrefs.SetFloat("isActive"+notCount.ToString()+"_"+tindex,1.0f);
			else PlayerPrefs.SetFloat("isActive"+notCount.ToString()+"_"+tindex,0.0f);
			if(note.isIllegal==check) PlayerPrefs.SetFloat("isIllegal"+notCount.ToString()+"_"+tindex,1.0f);
			else PlayerPrefs.SetFloat("isIllegal"+notCount.ToString()+"_"+tindex,0.0f);
			
			//increase placement in prefs table by 1
			notCount+=1;
		}
	}
	
}
