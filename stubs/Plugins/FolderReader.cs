// Stand-in for the outside file plug-in electric.crafts.file: lists a folder's files and folders.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace electric.crafts.file
{
	// One entry of a listing: its name in the folder and whether it is a folder.
	public class FileItem
	{
		public string Name;
		public bool IsDirectory;
	}

	public class FolderReader
	{
		// The folder ListFilesAndDirs lists.
		public string Path = string.Empty;
		public List<FileItem> FileList = new List<FileItem>();

		// Folders first, then files, each sorted by name. Each listing is a new list, so a loop
		// still going over the last one is left alone. A folder that does not exist lists empty.
		public IEnumerator ListFilesAndDirs()
		{
			List<FileItem> list = new List<FileItem>();
			if (Directory.Exists(Path))
			{
				string[] dirs = Directory.GetDirectories(Path);
				string[] files = Directory.GetFiles(Path);
				System.Array.Sort(dirs, System.StringComparer.Ordinal);
				System.Array.Sort(files, System.StringComparer.Ordinal);
				foreach (string dir in dirs)
					list.Add(new FileItem { Name = System.IO.Path.GetFileName(dir), IsDirectory = true });
				foreach (string file in files)
					list.Add(new FileItem { Name = System.IO.Path.GetFileName(file), IsDirectory = false });
			}
			FileList = list;
			yield break;
		}
	}
}
