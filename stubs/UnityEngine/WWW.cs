// Stands in for the Unity engine: WWW and WWWForm. An http(s) URL is fetched with HttpClient in the background (GET,
// or POST of a form); a file URL (file://, with any number of slashes before an absolute path) is read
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
	internal class UnityException : Exception
	{
		internal UnityException(string message) : base(message) { }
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
		}

		public WWW(string url) : this(url, null) { }

		// A form is posted as application/x-www-form-urlencoded.
		public WWW(string url, WWWForm form)
		{
			m_Url = url ?? "";
			string lower = m_Url.ToLowerInvariant();
			if (lower.StartsWith("http://") || lower.StartsWith("https://")) m_Task = Fetch(m_Url, form != null ? form.Data() : null);
			else m_Answer = ReadFile(m_Url);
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

		static async Task<Answer> Fetch(string url, byte[] postData)
		{
			Answer a = new Answer();
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
				{
					a.bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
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

		public bool isDone { get { return Done != null; } }
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error
		{
			get
			{
				Answer a = Done;
				return a != null ? a.error : null;
			}
		}

		public byte[] bytes { get { return Ready.bytes; } }

		public string text
		{
			get
			{
				byte[] b = Ready.bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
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
				byte[] b = Ready.bytes;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P')
					t.Resize((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
				return t;
			}
		}

		public void Dispose() { }

		// Form-style escaping of the UTF-8 bytes: a space becomes '+', other reserved bytes %xx (lower-case hex, as
		// the engine's).
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder b = new StringBuilder();
			foreach (byte c in Encoding.UTF8.GetBytes(s))
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
					b.Append((char)c);
				else if (c == ' ') b.Append('+');
				else b.Append('%').Append(c.ToString("x2"));
			}
			return b.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length) { bytes.Add(System.Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	// A form of text fields, posted as application/x-www-form-urlencoded.
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		internal byte[] Data()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, string> f in m_Fields)
				b.Append(b.Length > 0 ? "&" : "").Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
			return Encoding.ASCII.GetBytes(b.ToString());
		}
	}
}
