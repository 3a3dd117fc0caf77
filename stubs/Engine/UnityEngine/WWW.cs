// Stand-in for UnityEngine.WWW and WWWForm (Unity 4.x): real HTTP through HttpClient (POST when
// there is data, GET otherwise), file reads for file:// URLs and paths, and the host rewrite of
// EngineRuntime.HostMap that points the game's hosts at local stand-in servers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The request starts on a thread-pool task in the constructor, and progress jumps from 0 to 1
	/// when it ends, where Unity's WWW reports download progress in between.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

		volatile bool done;
		byte[] body = new byte[0];
		string err;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Task.Run(() => Load(url, postData, headers));
		}

		/// <summary>
		/// Ignores version and caches nothing, so each call downloads again, unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		readonly string url;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || err != null) return null;
				// The bundle is made from the URL's file name alone and is not given the
				// downloaded bytes, which Unity would load.
				return bundle ?? (bundle = new AssetBundle(Path.GetFileName(url.Split('?')[0])));
			}
		}

		/// <summary>
		/// Does nothing, so a running request is not aborted as Unity's Dispose would abort it.
		/// </summary>
		public void Dispose() { }

		// Maps "https://www.game.example/a/b" to "<base>/a/b" when a HostMap entry matches the host
		// (an entry of the very host before a "*.suffix" one).
		internal static string Rewrite(Uri uri)
		{
			string exact;
			if (EngineRuntime.HostMap.TryGetValue(uri.Host, out exact)) return exact.TrimEnd('/') + uri.PathAndQuery;
			foreach (KeyValuePair<string, string> entry in EngineRuntime.HostMap)
			{
				string key = entry.Key;
				bool match = key == "*" || string.Equals(key, uri.Host, StringComparison.OrdinalIgnoreCase)
					|| (key.StartsWith("*.") && uri.Host.EndsWith(key.Substring(1), StringComparison.OrdinalIgnoreCase));
				if (match) return entry.Value.TrimEnd('/') + uri.PathAndQuery;
			}
			return uri.AbsoluteUri;
		}

		async Task Load(string address, byte[] postData, Hashtable requestHeaders)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || uri.IsFile)
				{
					string path = uri != null && uri.IsFile ? uri.LocalPath : address;
					if (File.Exists(path)) body = File.ReadAllBytes(path);
					else err = "Couldn't open file " + path;
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, Rewrite(uri));
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (requestHeaders != null)
					foreach (DictionaryEntry h in requestHeaders)
					{
						string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
						if (request.Content != null && key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
						else if (!request.Headers.TryAddWithoutValidation(key, value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(key, value);
					}
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finally
			{
				done = true;
			}
		}
	}

	public sealed class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
