using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: temp folders (HOME with a Documents folder, the persistent data path).
public static class TestScene
{
	public static string TempFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "mbc-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}
}
