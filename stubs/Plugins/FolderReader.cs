// Stand-in for the outside file plug-in electric.crafts.file: lists a folder's files and folders.
using System.Collections;
using System.Collections.Generic;

namespace electric.crafts.file
{
	public class FileItem
	{
	}

	public class FolderReader
	{
		public List<FileItem> FileList = new List<FileItem>();

		public IEnumerator ListFilesAndDirs()
		{
			throw new System.NotImplementedException("[midi]");
		}
	}
}
