// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpClient); the request runs on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string file, string mime)> m_Binary = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) =>
			m_Binary.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = m_Binary.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\""
		};

		public byte[] data
		{
			get
			{
				if (m_Binary.Count == 0)
				{
					StringBuilder sb = new StringBuilder();
					foreach (var kv in m_Fields)
					{
						if (sb.Length > 0) sb.Append('&');
						sb.Append(WWW.EscapeURL(kv.Key)).Append('=').Append(WWW.EscapeURL(kv.Value));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var kv in m_Fields)
					W("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + kv.Value + "\r\n");
				foreach (var b in m_Binary)
				{
					W("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + b.name + "\"; filename=\"" + b.file + "\"\r\nContent-Type: " + b.mime + "\r\n\r\n");
					ms.Write(b.data, 0, b.data.Length);
					W("\r\n");
				}
				W("--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		Texture2D m_Texture;
		string m_BundleKind;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task t = Task.Run(() => Send(url, postData, headers));
			EngineHost.AddPending(t);
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				// A bundle of the app's OBB archive is not shipped: it loads as a blank placeholder of its kind
				// (a texture, else a prefab whose content is read from Resources/Bundle/<kind>/<name>.prefab).
				int bang = url.IndexOf("!/", StringComparison.Ordinal);
				if (url.StartsWith("jar:", StringComparison.Ordinal) && bang > 0) { m_BundleKind = url.Substring(bang + 2, Math.Max(0, url.IndexOf('/', bang + 2) - bang - 2)); return; }
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					m_Bytes = await File.ReadAllBytesAsync(uri.LocalPath, m_Cancel.Token).ConfigureAwait(false);
					return;
				}
				// Only this machine is ever contacted (the stand-in server); other hosts answer as unreachable.
				if (!uri.IsLoopback) { m_Error = "Cannot resolve destination host"; return; }
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
				}
				if (headers != null)
					foreach (var h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage resp = await s_Client.SendAsync(req, m_Cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					foreach (var h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					rh["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					m_ResponseHeaders = rh;
					m_Bytes = body;
					if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { m_Error = "Request aborted"; }
			catch (IOException ex) { m_Error = "Couldn't open file " + ex.Message; }
			catch (Exception ex) { m_Error = ex.GetBaseException().Message; }
			finally { m_Done = true; }
		}

		public string url { get; }
		public bool isDone => m_Done;
		/// <summary>
		/// Only 0 or 1 here, with no partial download progress, unlike Unity.
		/// </summary>
		public float progress => m_Done ? 1f : 0f;
		public override bool keepWaiting => !m_Done;
		public string error => m_Done ? m_Error : null;
		public byte[] bytes => m_Done ? m_Bytes : new byte[0];
		public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes) : "";
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.name = url; m_Texture.LoadImage(bytes); }
				return m_Texture;
			}
		}
		public AssetBundle assetBundle => m_Done && m_Error == null ? new AssetBundle { name = url, mainAsset = m_BundleKind == null ? null
			: Placeholders.Asset("Bundle/" + m_BundleKind + "/" + Path.GetFileNameWithoutExtension(url), m_BundleKind == "Texture" ? typeof(Texture2D) : typeof(GameObject)) } : null;
		public void Dispose()
		{
			if (!m_Done) { m_Error = "Request aborted"; m_Cancel.Cancel(); }
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}
}
