// Engine stand-in (plain): Unity's WWW and WWWForm over real HTTP (HttpClient). A coroutine that yields a
// WWW resumes on the first frame after the answer has arrived; the frame loop waits for pending answers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { files[fieldName] = contents; }
		/// <summary>
		/// The file name and MIME type are ignored, and the part is sent with the field name as its
		/// file name. Unity sends the given name and type.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null) { files[fieldName] = contents; }
		/// <summary>
		/// This is always empty here, while Unity returns the Content-Type header the form needs.
		/// </summary>
		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
		public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.ConvertAll(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<WWW> pending = new List<WWW>();
		/// <summary>How long the frame loop waits, in real seconds, for an answer before it goes on.</summary>
		public static int WaitMilliseconds = 20000;

		readonly Task task;
		// An answer is seen from the frame after the request, never within the frame that sent it, as on a device.
		readonly int sentFrame = Host.frame;
		byte[] body = new byte[0];
		string failure;
		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpContent content = null;
			if (form != null)
			{
				if (form.files.Count == 0) content = new FormUrlEncodedContent(form.fields);
				else
				{
					var multi = new MultipartFormDataContent();
					foreach (var f in form.fields) multi.Add(new StringContent(f.Value), f.Key);
					foreach (var f in form.files) multi.Add(new ByteArrayContent(f.Value), f.Key, f.Key);
					content = multi;
				}
			}
			task = Fetch(content);
			lock (pending) pending.Add(this);
		}
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		/// <summary>
		/// The headers argument is ignored here, while Unity sends the headers with the request.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Fetch(postData == null ? null : new ByteArrayContent(postData));
			lock (pending) pending.Add(this);
		}

		async Task Fetch(HttpContent content)
		{
			try
			{
				if (url.StartsWith("file://")) { body = System.IO.File.ReadAllBytes(new Uri(url).LocalPath); return; }
				HttpResponseMessage r = content == null ? await client.GetAsync(url).ConfigureAwait(false) : await client.PostAsync(url, content).ConfigureAwait(false);
				body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) failure = ((int)r.StatusCode) + " " + r.ReasonPhrase;
			}
			catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		internal static void WaitPending()
		{
			WWW[] now;
			lock (pending) { now = pending.ToArray(); pending.Clear(); }
			foreach (WWW w in now) w.task.Wait(WaitMilliseconds);
		}

		public bool isDone { get { return task.IsCompleted && Host.frame != sentFrame; } }
		public override bool keepWaiting { get { return !isDone; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
