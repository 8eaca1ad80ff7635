// Stand-in for the engine's API: web requests, made for real over HTTP. The setting GAME_HOSTS
// (name=http://host:port, comma separated) sends a named host to another address, such as a
// server on this machine; a host it does not name is not called, and the request fails. While a
// request is under way, a frame waits for it as long as a frame lasts.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class Web
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		internal static string Route(string url)
		{
			var uri = new Uri(url);
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "";
			foreach (string entry in hosts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = entry.IndexOf('=');
				if (eq > 0 && entry.Substring(0, eq).Trim() == uri.Host)
				{
					return entry.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
				}
			}
			return null;
		}

		/// <summary>The body on success; the error text otherwise.</summary>
		internal static async Task<KeyValuePair<string, string>> Send(string url, HttpContent form)
		{
			string target = Route(url);
			if (target == null) return new KeyValuePair<string, string>("", "no address for " + new Uri(url).Host + " in GAME_HOSTS");
			try
			{
				HttpResponseMessage response = form == null ? await client.GetAsync(target) : await client.PostAsync(target, form);
				string body = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) return new KeyValuePair<string, string>(body, (int)response.StatusCode + " " + response.ReasonPhrase);
				return new KeyValuePair<string, string>(body, null);
			}
			catch (Exception e)
			{
				return new KeyValuePair<string, string>("", e.Message);
			}
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public sealed class WWW : YieldInstruction
	{
		readonly Task<KeyValuePair<string, string>> request;

		public WWW(string url, WWWForm form)
		{
			request = Web.Send(url, new FormUrlEncodedContent(form.fields));
		}

		internal override bool KeepWaiting { get { return !request.Wait(TimeSpan.FromSeconds(Engine.deltaTime)); } }

		public string error { get { return request.IsCompleted ? request.Result.Value : null; } }
		public string text { get { return request.IsCompleted ? request.Result.Key : ""; } }
	}
}

namespace UnityEngine.Networking
{
	public sealed class DownloadHandler
	{
		internal string m_Text = "";
		public string text { get { return m_Text; } }
	}

	public sealed class UnityWebRequest
	{
		readonly string url;
		Task<KeyValuePair<string, string>> request;
		readonly DownloadHandler handler = new DownloadHandler();

		UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

		sealed class Operation : AsyncOperation
		{
			internal UnityWebRequest owner;
			internal override bool KeepWaiting
			{
				get
				{
					if (!owner.request.Wait(TimeSpan.FromSeconds(Engine.deltaTime))) return true;
					owner.handler.m_Text = owner.request.Result.Key;
					m_Done = true;
					return false;
				}
			}
		}

		public AsyncOperation Send()
		{
			request = Web.Send(url, null);
			return new Operation { owner = this };
		}

		public bool isError { get { return request != null && request.IsCompleted && request.Result.Value != null; } }
		public string error { get { return request != null && request.IsCompleted ? request.Result.Value : null; } }
		public DownloadHandler downloadHandler { get { return handler; } }
	}
}
