// Stand-in for UnityEngine.WWW: a real HTTP request through HttpClient (GET, or POST with bytes and headers) started at construction and finished on a thread pool thread; file:// URLs read the file; a relative URL is resolved against the player's data folder.
// A request to this machine (file://, a local listener such as the game server's stand-in) is answered before the next frame runs, so the frames after it see
// the same answer on every run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly object m_lock = new object();
		readonly ManualResetEventSlim m_finished = new ManualResetEventSlim(false);
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		readonly string m_url;
		bool m_done;
		float m_progress;
		byte[] m_bytes;
		string m_error;
		Texture2D m_texture;
		AssetBundle m_assetBundle;
		bool m_assetBundleMade;
		int m_localFrame = -1;

		public WWW(string url) : this(url, null, (IEnumerable<KeyValuePair<string, string>>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToPairs(headers)) { }


		WWW(string url, byte[] postData, IEnumerable<KeyValuePair<string, string>> headers)
		{
			Uri uri;
			if (url != null && !Uri.TryCreate(url, UriKind.Absolute, out uri))	// a relative URL is the player's own: resolved against its data folder
				url = new Uri(new Uri(Application.dataPath + "/"), url).AbsoluteUri;
			m_url = url;
			List<KeyValuePair<string, string>> headerList = headers != null ? new List<KeyValuePair<string, string>>(headers) : null;
			CancellationToken token = m_cancel.Token;
			Task.Run(() => Fetch(url, postData, headerList, token));
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.IsFile || uri.IsLoopback))
				m_localFrame = Time.frameCount;
		}


		// Asked while the request runs, this waits up to one frame's time for it, so frames that poll a pending request keep pace with real time.
		// A request to this machine is not done in the frame it was made in, and done in the next (which waits for its answer).
		public bool isDone
		{
			get
			{
				if (m_localFrame == Time.frameCount)
					return false;
				if (!m_finished.IsSet)
					m_finished.Wait(TimeSpan.FromSeconds(m_localFrame >= 0 ? 30 : EngineLoop.FrameTime));
				lock (m_lock) return m_done;
			}
		}

		public override bool keepWaiting { get { return !isDone; } }

		public float progress { get { lock (m_lock) return m_done ? 1f : m_progress; } }

		// Null while the request runs and after success; a message after a failure or an HTTP error status.
		public string error { get { lock (m_lock) return m_error; } }

		public byte[] bytes { get { lock (m_lock) return m_bytes ?? new byte[0]; } }

		public string text { get { return TextAsset.DecodeText(bytes); } }

		// A blank placeholder named as the file the URL names: no image is decoded.
		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
					m_texture = new Texture2D(32, 32) { name = Path.GetFileName(new Uri(m_url).AbsolutePath) };
				return m_texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_assetBundleMade && m_finished.IsSet)
				{
					m_assetBundleMade = true;
					m_assetBundle = AssetBundle.FromBytes(bytes, Path.GetFileName(m_url));
				}
				return m_assetBundle;
			}
		}

		public void Dispose()
		{
			m_cancel.Cancel();
			lock (m_lock)
			{
				m_bytes = null;
				if (!m_done)
				{
					m_error = "WWW was disposed";
					m_done = true;
				}
			}
			m_finished.Set();
		}

		static IEnumerable<KeyValuePair<string, string>> ToPairs(Hashtable headers)
		{
			if (headers == null)
				return null;
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (DictionaryEntry e in headers)
				list.Add(new KeyValuePair<string, string>(Convert.ToString(e.Key), Convert.ToString(e.Value)));
			return list;
		}

		async Task Fetch(string url, byte[] postData, List<KeyValuePair<string, string>> headers, CancellationToken token)
		{
			byte[] result = null;
			string error = null;
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					result = await File.ReadAllBytesAsync(Uri.UnescapeDataString(url.Substring(7)), token);
				}
				else
				{
					using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
					{
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
							request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
						}
						if (headers != null)
						{
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
								{
									request.Content.Headers.Remove(h.Key);
									request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
								else
								{
									request.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
							}
						}
						using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
						{
							long? length = response.Content.Headers.ContentLength;
							using (Stream stream = await response.Content.ReadAsStreamAsync(token))
							using (MemoryStream body = new MemoryStream())
							{
								byte[] buffer = new byte[16384];
								int read;
								while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
								{
									body.Write(buffer, 0, read);
									if (length.HasValue && length.Value > 0)
										lock (m_lock) m_progress = Math.Min(0.99f, (float)body.Length / length.Value);
								}
								result = body.ToArray();
							}
							if (!response.IsSuccessStatusCode)
								error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null)
					e = e.InnerException;
				error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
			}
			lock (m_lock)
			{
				if (m_done)
					return;
				m_bytes = result;
				m_error = error;
				m_done = true;
			}
			m_finished.Set();
		}
	}
}
