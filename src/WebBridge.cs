using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WebBridge : MonoBehaviour
{
	public electric.crafts.file.FolderReader wb;
	public BrowserEntryManager browserEntryManager;

	/// <summary>
	/// Lists the folder with the file plug-in and hands the names to the browser: ".." (the folder
	/// above) and its folders to currentDirs, its MIDI files (.mid, .midi) to currentFiles, in the
	/// plug-in's order.
	/// </summary>
	public virtual IEnumerator listFolder(string path)
	{
		wb.Path = path;
		yield return StartCoroutine(wb.ListFilesAndDirs());

		List<string> dirs = new List<string>();
		dirs.Add("..");
		List<string> files = new List<string>();
		foreach (electric.crafts.file.FileItem item in wb.FileList)
		{
			string extension = System.IO.Path.GetExtension(item.Name).ToLowerInvariant();
			if (item.IsDirectory)
				dirs.Add(item.Name);
			else if (extension == ".mid" || extension == ".midi")
				files.Add(item.Name);
		}
		browserEntryManager.currentDirs = dirs.ToArray();
		browserEntryManager.currentFiles = files.ToArray();
	}
}
