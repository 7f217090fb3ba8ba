// Stand-in for the Unity engine (headless): WWW and WWWForm over System.Net.Http; a WWW is yieldable and finishes asynchronously.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWWForm {
		internal readonly List<(string name, string value, byte[] data)> fields = new List<(string, string, byte[])>();
		public void AddField(string fieldName, string value) { fields.Add((fieldName, value ?? "", null)); }
		public void AddBinaryData(string fieldName, byte[] contents) { fields.Add((fieldName, null, contents)); }
		internal HttpContent Content() {
			if (!fields.Exists(f => f.data != null)) {
				var pairs = new List<KeyValuePair<string, string>>();
				foreach (var f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.value));
				return new FormUrlEncodedContent(pairs);
			}
			var multi = new MultipartFormDataContent();
			foreach (var f in fields)
				if (f.data == null) multi.Add(new StringContent(f.value), f.name);
				else multi.Add(new ByteArrayContent(f.data), f.name, f.name + ".dat");
			return multi;
		}
	}

	public sealed class WWW : CustomYieldInstruction {
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		readonly string url;
		byte[] data;
		AssetBundle bundle;
		string err;

		public WWW(string url) : this(url, (HttpContent)null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.Content(), null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData == null ? null : new ByteArrayContent(postData), headers) { }
		WWW(string url, HttpContent body, Dictionary<string, string> headers) {
			this.url = url;
			task = Fetch(url, body, headers);
		}

		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Any download without an error yields an AssetBundle named after the url, whatever the
		/// bytes hold, while Unity builds the bundle from the downloaded data.
		/// </summary>
		public AssetBundle assetBundle { get { return isDone && err == null ? bundle ?? (bundle = new AssetBundle { name = url }) : null; } }

		/// <summary>
		/// The version is ignored and nothing is cached, so every call downloads again, while
		/// Unity's LoadFromCacheOrDownload keeps bundles in a cache keyed by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch(string url, HttpContent body, Dictionary<string, string> headers) {
			try {
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { data = await File.ReadAllBytesAsync(new Uri(url).LocalPath); return; }
				var req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = body };
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && body != null) {
							body.Headers.Remove(h.Key);
							body.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (var resp = await client.SendAsync(req)) {
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				err = e.Message;
			}
		}
	}
}
