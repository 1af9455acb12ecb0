// Stand-in for the Unity engine: WWW and WWWForm (HTTP through System.Net.Http).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// A request started at construction; it runs in the background and isDone turns true when the
	// answer (or the failure) is in. A coroutine can yield the WWW to wait for it.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		public readonly string url;

		volatile bool done;
		byte[] body = new byte[0];
		string failure;

		public WWW(string url)
		{
			this.url = url;
			Start(() => new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Start(() => new HttpRequestMessage(HttpMethod.Post, url) { Content = form.BuildContent() });
		}

		public bool isDone
		{
			get { return done; }
		}

		// Body of the answer; empty until isDone.
		public byte[] bytes
		{
			get { return done ? body : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// null when the request succeeded, else what went wrong (for an HTTP failure "<status> <reason>").
		public string error
		{
			get { return done ? failure : null; }
		}

		void Start(Func<HttpRequestMessage> makeRequest)
		{
			Task.Run(async () =>
			{
				try
				{
					Uri uri;
					if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
					{
						body = File.ReadAllBytes(uri.LocalPath);
						return;
					}
					using (HttpRequestMessage request = makeRequest())
					using (HttpResponseMessage response = await client.SendAsync(request))
					{
						body = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
				finally
				{
					done = true;
				}
			});
		}

		// Percent-encodes s as UTF-8: letters, digits and -_.!*'() stay, a space becomes '+',
		// everything else becomes %xx (lower-case hex).
		public static string EscapeURL(string s)
		{
			if (s == null)
				return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*'()".IndexOf(c) >= 0)
					sb.Append(c);
				else if (c == ' ')
					sb.Append('+');
				else
					sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		// Undoes EscapeURL: '+' is a space, %xx is a byte of UTF-8; a '%' not followed by two hex
		// digits is kept as it is.
		public static string UnEscapeURL(string s)
		{
			if (s == null)
				return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+')
					bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && IsHex(s[i + 1]) && IsHex(s[i + 2]))
				{
					bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				}
				else if (char.IsHighSurrogate(c) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1]))
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(s.Substring(i, 2)));
					i++;
				}
				else
					bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		static bool IsHex(char c)
		{
			return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
		}
	}

	// Fields of a POST, sent as multipart/form-data.
	public class WWWForm
	{
		class Field
		{
			public string name;
			public string value;
			public byte[] contents;
			public string fileName;
		}

		List<Field> fields = new List<Field>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new Field { name = fieldName, value = value ?? "" });
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		// The part is sent as application/octet-stream.
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			fields.Add(new Field { name = fieldName, contents = contents, fileName = fileName });
		}

		internal HttpContent BuildContent()
		{
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (Field f in fields)
			{
				HttpContent part;
				if (f.contents == null)
				{
					part = new StringContent(f.value, Encoding.UTF8);
				}
				else
				{
					part = new ByteArrayContent(f.contents);
					part.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
				}
				// Content-Disposition: form-data; name="..."[; filename="..."]
				ContentDispositionHeaderValue disposition = new ContentDispositionHeaderValue("form-data");
				disposition.Name = Quote(f.name);
				if (f.contents != null)
					disposition.FileName = Quote(f.fileName);
				part.Headers.ContentDisposition = disposition;
				content.Add(part);
			}
			return content;
		}

		static string Quote(string s)
		{
			return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}
