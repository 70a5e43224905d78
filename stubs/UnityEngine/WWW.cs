// Stands in for the Unity engine: WWW and WWWForm. An http(s) URL is fetched with HttpClient in the background (GET,
// or POST with form or bytes); a file URL (file://, with any number of slashes before an absolute path) is read
// from the disk at once. isDone turns true when the answer is in; a coroutine that yields the WWW resumes then.
// text, bytes, texture and assetBundle throw until it is done, as the engine's do; error is null on success.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		Task<Answer> m_Task;
		Answer m_Answer;
		AssetBundle m_Bundle;
		bool m_BundleLoaded;

		class Answer
		{
			public byte[] bytes = new byte[0];
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDict(headers)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url ?? "";
			string lower = m_Url.ToLowerInvariant();
			if (lower.StartsWith("http://") || lower.StartsWith("https://")) m_Task = Fetch(m_Url, postData, headers);
			else m_Answer = ReadFile(m_Url);
		}

		static Dictionary<string, string> ToDict(Hashtable h)
		{
			if (h == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value != null ? e.Value.ToString() : "";
			return d;
		}

		// A local path from a file URL (or a bare path).
		internal static string LocalPath(string url)
		{
			string p = url;
			if (p.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				p = p.Substring(5);
				while (p.StartsWith("//")) p = p.Substring(1);
				p = Uri.UnescapeDataString(p);
				if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
			}
			return p;
		}

		static Answer ReadFile(string url)
		{
			Answer a = new Answer();
			string path = LocalPath(url);
			try
			{
				a.bytes = File.ReadAllBytes(path);
			}
			catch (Exception ex)
			{
				a.error = "Couldn't open file " + path + ": " + ex.Message;
			}
			return a;
		}

		static async Task<Answer> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Answer a = new Answer();
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				string contentType = null;
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
				{
					a.bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) a.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) a.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					a.headers["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
					if (!res.IsSuccessStatusCode) a.error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				Exception inner = ex.InnerException ?? ex;
				a.error = inner.Message;
			}
			return a;
		}

		Answer Done
		{
			get
			{
				if (m_Answer == null && m_Task != null && m_Task.IsCompleted) m_Answer = m_Task.Result;
				return m_Answer;
			}
		}

		Answer Ready
		{
			get
			{
				Answer a = Done;
				if (a == null) throw new UnityException("WWW is not ready downloading yet");
				return a;
			}
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return Done != null; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public int bytesDownloaded { get { Answer a = Done; return a != null ? a.bytes.Length : 0; } }
		public ThreadPriority threadPriority { get; set; }

		public string error
		{
			get
			{
				Answer a = Done;
				return a != null ? a.error : null;
			}
		}

		public byte[] bytes { get { return Ready.bytes; } }

		public int size { get { return Ready.bytes.Length; } }

		public string text
		{
			get
			{
				byte[] b = Ready.bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Answer a = Done;
				return a != null ? a.headers : new Dictionary<string, string>();
			}
		}

		// The answer as a zip of named assets (see AssetBundle.cs); null, with an error logged, when it is not one.
		public AssetBundle assetBundle
		{
			get
			{
				Answer a = Ready;
				if (!m_BundleLoaded)
				{
					m_BundleLoaded = true;
					if (a.error == null) m_Bundle = AssetBundle.FromBytes(a.bytes, m_Url);
				}
				return m_Bundle;
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] b = Ready.bytes;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P')
				tex.Resize((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
		}

		public AudioClip audioClip { get { Ready.ToString(); return new AudioClip { name = Path.GetFileNameWithoutExtension(m_Url) }; } }
		public AudioClip GetAudioClip(bool threeD) { return audioClip; }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }

		public void Dispose() { }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		// Form-style escaping: a space becomes '+', other reserved bytes %xx (lower-case hex, as the engine's).
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder b = new StringBuilder();
			foreach (byte c in e.GetBytes(s))
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
					b.Append((char)c);
				else if (c == ' ') b.Append('+');
				else b.Append('%').Append(c.ToString("x2"));
			}
			return b.ToString();
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length) { bytes.Add(System.Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
	}

	// A form posted as application/x-www-form-urlencoded, or multipart/form-data once binary data is added.
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		bool m_Multipart;
		readonly string m_Boundary = "----WWWFormBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			m_FileNames.Add(fileName ?? fieldName + ".dat");
			m_Types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				if (!m_Multipart)
				{
					for (int i = 0; i < m_Fields.Count; i++)
					{
						string part = (i > 0 ? "&" : "") + WWW.EscapeURL(m_Fields[i].Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Fields[i].Value));
						byte[] b = Encoding.ASCII.GetBytes(part);
						s.Write(b, 0, b.Length);
					}
					return s.ToArray();
				}
				for (int i = 0; i < m_Fields.Count; i++)
				{
					string head = "--" + m_Boundary + "\r\nContent-Type: " + m_Types[i] + "\r\nContent-disposition: form-data; name=\"" + m_Fields[i].Key + "\""
						+ (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"" : "") + "\r\n\r\n";
					byte[] hb = Encoding.UTF8.GetBytes(head);
					s.Write(hb, 0, hb.Length);
					s.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
					s.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}
	}
}
