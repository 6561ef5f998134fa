// Stand-in for the game engine's UnityEngine API (see stubs/README.md): WWW and WWWForm (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>One HTTP request run on a background task through a shared HttpClient (file:// URLs read the file).</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			Task.Run(async () =>
			{
				try
				{
					var uri = new Uri(url);
					if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); return; }
					using (var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri))
					{
						if (form != null) req.Content = new ByteArrayContent(form.data) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
						using (var res = await client.SendAsync(req))
						{
							data = await res.Content.ReadAsByteArrayAsync();
							if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
				catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
				finally { done = true; }
			});
		}
		public bool isDone => done;
		/// <summary>Null on success; the status line or the failure's message otherwise.</summary>
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => done ? new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : "";
		public override bool keepWaiting => !done;
	}

	/// <summary>Fields posted as application/x-www-form-urlencoded.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
