/*
 * StartRecord empties the buffer and turns recording on. From then on, Unity's audio callback
 * OnAudioFilterRead appends each interleaved block it is given and keeps that block's channel
 * count. StopRecord turns recording off, writes the buffer as one file and empties it, so the
 * samples list is shared between the callback and whoever stops the recording.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// WAV recorder on the audio listener's object: while recording it keeps what the engine's audio
/// output carries, and StopRecord writes it as 16-bit PCM to the save folder.
/// </summary>
[System.Serializable]
public class SaveAudio : MonoBehaviour
{
	public bool isMacStore;
	public bool isRecording;
	public string fileName;
	public int channels = 2;
	public List<float> samples = new List<float>();

	public virtual void IsMacStore(bool macStore){
		isMacStore = macStore;
	}

	public virtual void StartRecord(string stripName){
		fileName = stripName;
		if (fileName.Length == 0) fileName = "Unnamed";
		samples.Clear();
		isRecording = true;
	}

	public virtual void OnAudioFilterRead(float[] data, int channels){
		if (!isRecording) return;
		this.channels = channels;
		samples.AddRange(data);
	}

	public virtual void StopRecord(){
		isRecording = false;
		string folder = Application.persistentDataPath + "/";
		// Outside the Mac store build the file goes to Documents/MusicBoxComposer instead of the
		// app's data folder.
		if (!isMacStore) folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
		Directory.CreateDirectory(folder);
		int rate = AudioSettings.outputSampleRate;
		using (BinaryWriter wav = new BinaryWriter(File.Create(folder + fileName + ".wav"))){
			wav.Write("RIFF".ToCharArray());
			// RIFF size is the 36 header bytes after it plus 2 data bytes per sample.
			wav.Write(36 + samples.Count * 2);
			wav.Write("WAVEfmt ".ToCharArray());
			wav.Write(16);
			wav.Write((short)1);
			wav.Write((short)channels);
			wav.Write(rate);
			// Byte rate: for example, 48000 Hz stereo gives 48000 * 2 * 2 = 192000.
			wav.Write(rate * channels * 2);
			wav.Write((short)(channels * 2));
			wav.Write((short)16);
			wav.Write("data".ToCharArray());
			wav.Write(samples.Count * 2);
			// Each sample is clamped to [-1, 1] and scaled, for example 0.5 to 16383.
			foreach (float sample in samples)
				wav.Write((short)(Mathf.Clamp(sample, -1, 1) * 32767));
		}
		samples.Clear();
	}
}
