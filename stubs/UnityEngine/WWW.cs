// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle: a real HTTP request (or a file:// read) made in
// the background; a coroutine that yields it resumes when it is done. Asset bundles cannot be read here: a
// download gives its bytes and no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class AssetBundle : Object
	{
	}

	public class WWW : IDisposable, IWaitable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> request;
		string failure;

		public readonly string url;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Fetch(url, form);
		}

		async Task<byte[]> Fetch(string address, WWWForm form)
		{
			try
			{
				if (address.StartsWith("file://"))
					return await File.ReadAllBytesAsync(address.Substring("file://".Length));
				HttpResponseMessage response = form == null
					? await client.GetAsync(address)
					: await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				return await response.Content.ReadAsByteArrayAsync();
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				return new byte[0];
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? request.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return null; } }
		public bool keepWaiting { get { return !isDone; } }

		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
