// Stand-in for the maker's strip server (a game's server): an HTTP server on 127.0.0.1 that stores
// an uploaded strip file with its fields under a new key and serves both back.
//   dotnet run --project stubs/StripServer -- PORT FOLDER
// Requests, all on the server's address:
//   POST, multipart form with the fields credits, username, version, message, isPublic, doLoop,
//        autoplay, displayStyle, notes, uploadTitle and the file "strip": answers the new key.
//   GET ?KEY       answers the strip's header line: tab-separated, URL-escaped fields in the order
//                  uploadTitle, version, credits, message, username, isPublic, autoplay,
//                  displayStyle, doLoop, notes.
//   GET ?file=KEY  answers the strip file as it was uploaded.
// An unknown key is answered 404 "Unknown key".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class StripServer
{
	static readonly string[] HeaderFields = { "uploadTitle", "version", "credits", "message", "username", "isPublic", "autoplay", "displayStyle", "doLoop", "notes" };

	public string url;
	string folder;
	HttpListener listener = new HttpListener();

	public StripServer(int port, string folder)
	{
		this.folder = folder;
		url = "http://127.0.0.1:" + port + "/";
		Directory.CreateDirectory(folder);
		listener.Prefixes.Add(url);
	}

	public static void Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: StripServer PORT FOLDER");
			return;
		}
		StripServer server = new StripServer(int.Parse(args[0]), args[1]);
		server.Start();
		Console.WriteLine("strip server on " + server.url + ", strips in " + Path.GetFullPath(args[1]));
		Thread.Sleep(Timeout.Infinite);
	}

	// Answers requests on a background thread while the process runs.
	public void Start()
	{
		listener.Start();
		Thread thread = new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				Answer(context);
			}
		});
		thread.IsBackground = true;
		thread.Start();
	}

	void Answer(HttpListenerContext context)
	{
		int status = 200;
		byte[] body;
		string query = context.Request.Url.Query.TrimStart('?');
		if (context.Request.HttpMethod == "POST")
		{
			body = Encoding.UTF8.GetBytes(Store(ReadForm(context.Request)));
		}
		else
		{
			bool wantsFile = query.StartsWith("file=");
			string key = Uri.UnescapeDataString(wantsFile ? query.Substring(5) : query);
			string path = Path.Combine(folder, key + (wantsFile ? ".strip" : ".header"));
			if (Regex.IsMatch(key, "^[0-9a-f]+$") && File.Exists(path))
				body = File.ReadAllBytes(path);
			else
			{
				status = 404;
				body = Encoding.UTF8.GetBytes("Unknown key");
			}
		}
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// Writes the header line and the file under a key not used before; returns the key.
	string Store(Dictionary<string, byte[]> form)
	{
		string key;
		do key = Guid.NewGuid().ToString("N").Substring(0, 10);
		while (File.Exists(Path.Combine(folder, key + ".header")));
		List<string> header = new List<string>();
		foreach (string field in HeaderFields)
			header.Add(Uri.EscapeDataString(form.ContainsKey(field) ? Encoding.UTF8.GetString(form[field]) : string.Empty));
		File.WriteAllBytes(Path.Combine(folder, key + ".strip"), form.ContainsKey("strip") ? form["strip"] : new byte[0]);
		File.WriteAllText(Path.Combine(folder, key + ".header"), string.Join("\t", header));
		return key;
	}

	// The parts of a multipart/form-data body by name: the bytes between a part's blank line and
	// the CRLF before the next boundary.
	static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
		MemoryStream stream = new MemoryStream();
		request.InputStream.CopyTo(stream);
		byte[] data = stream.ToArray();
		Match boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)\"?");
		if (!boundary.Success) return form;
		byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
		byte[] blankLine = Encoding.ASCII.GetBytes("\r\n\r\n");
		// The first delimiter has no CRLF before it; a CRLF is put in front so all are alike.
		byte[] body = new byte[data.Length + 2];
		body[0] = (byte)'\r';
		body[1] = (byte)'\n';
		Array.Copy(data, 0, body, 2, data.Length);
		int start = IndexOf(body, delimiter, 0);
		while (start >= 0)
		{
			int partStart = start + delimiter.Length + 2;
			int next = IndexOf(body, delimiter, partStart);
			if (next < 0) break;
			int headersEnd = IndexOf(body, blankLine, partStart);
			if (headersEnd >= 0 && headersEnd < next)
			{
				string headers = Encoding.UTF8.GetString(body, partStart, headersEnd - partStart);
				Match name = Regex.Match(headers, "name=\"?([^\";\r\n]+)\"?");
				int contentStart = headersEnd + blankLine.Length;
				byte[] content = new byte[next - contentStart];
				Array.Copy(body, contentStart, content, 0, content.Length);
				if (name.Success) form[name.Groups[1].Value] = content;
			}
			start = next;
		}
		return form;
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j]) j++;
			if (j == pattern.Length) return i;
		}
		return -1;
	}
}
