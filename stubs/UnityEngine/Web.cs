// Stand-in for the Unity engine's WWW and WWWForm: real HTTP on a background task. The host part
// of each address is replaced by STUBS_WEB (http://127.0.0.1:PORT); with it unset every request
// fails at once, as offline.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		volatile bool done;
		public string url { get; }
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public bool isDone => done;

		public WWW(string url) : this(url, null) { }

		/// <summary>A POST of the form's fields, or a GET without a form.</summary>
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string web = Environment.GetEnvironmentVariable("STUBS_WEB");
			if (string.IsNullOrEmpty(web))
			{
				error = "Could not resolve host: no network";
				done = true;
				return;
			}
			var uri = new Uri(url);
			string target = web.TrimEnd('/') + uri.PathAndQuery;
			Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage response = form == null
						? await client.GetAsync(target)
						: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
	}
}
