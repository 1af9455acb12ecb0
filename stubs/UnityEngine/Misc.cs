// Stand-in for the Unity engine: PlayerPrefs, Application, Debug, Resources, HideInInspector.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "MusicBoxComposer");

		// Folder for the program's own files. The host may point it elsewhere; it is created when read.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		// The last address given to OpenURL (there is no browser to open it in).
		public static string lastOpenedURL;

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			lastOpenedURL = url;
		}
	}

	// Typed key/value store kept in PlayerPrefs.txt under Application.persistentDataPath. The file is
	// read on first use (and again when persistentDataPath changes) and rewritten on every change.
	// A Get for a key stored with another type gives the default value.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string loadedFile;

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v = Get(key);
			return v is int ? (int)v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v = Get(key);
			return v is string ? (string)v : defaultValue;
		}

		static object Get(string key)
		{
			Load();
			object v;
			prefs.TryGetValue(key, out v);
			return v;
		}

		static void Set(string key, object value)
		{
			Load();
			prefs[key] = value;
			Write();
		}

		static string FilePath()
		{
			return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		}

		static void Load()
		{
			string file = FilePath();
			if (file == loadedFile)
				return;
			loadedFile = file;
			prefs = new Dictionary<string, object>();
			if (!File.Exists(file))
				return;
			// One entry a line: type<TAB>key<TAB>value, with \, tab and line breaks escaped.
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					prefs[key] = i;
				else if (parts[0] == "float" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					prefs[key] = f;
				else if (parts[0] == "string")
					prefs[key] = value;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in prefs)
			{
				string type;
				string value;
				if (kv.Value is int)
				{
					type = "int";
					value = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float)
				{
					type = "float";
					value = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "string";
					value = (string)kv.Value;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(loadedFile, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					if (n == 't')
						sb.Append('\t');
					else if (n == 'n')
						sb.Append('\n');
					else if (n == 'r')
						sb.Append('\r');
					else
						sb.Append(n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Resources
	{
		// The stand-in keeps no asset cache, so there is nothing to unload.
		public static void UnloadUnusedAssets()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
