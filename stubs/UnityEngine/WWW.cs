// Stand-in of the Unity runtime: UnityEngine.WWW, a web request. It makes a real HTTP GET with HttpClient in the
// background; isDone turns true once the answer or an error has come, and coroutines poll it. So that no run calls
// the outside, only this machine is asked: a host named in the environment setting UNITY_WEB_HOSTS
// ("messages.example=127.0.0.1:PORT", comma-separated) is sent to that address, a loopback address is asked as it
// is, and any other host fails with "Cannot resolve destination host". While the request is out, each look at
// isDone lets up to one frame (1/30 s) of real time pass, as a frame would in Unity, so a player loop that runs
// faster than real time still gets the answer after about as many frames.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private const int FRAME_MILLISECONDS = 33;
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly Task request;
		private byte[] data = new byte[0];
		private string errorText;

		public WWW(string url)
		{
			request = Task.Run(() => Get(url));
		}

		public bool isDone => request.IsCompleted || request.Wait(FRAME_MILLISECONDS);

		/// <summary>The error, e.g. "404 Not Found"; null while running or when the request worked.</summary>
		public string error => request.IsCompleted ? errorText : null;

		public byte[] bytes => request.IsCompleted ? data : new byte[0];

		public string text => Encoding.UTF8.GetString(bytes);

		public void Dispose()
		{
		}

		private async Task Get(string address)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(MapToThisMachine(new Uri(address))))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				errorText = (e is TaskCanceledException) ? "Request timeout" : e.Message;
			}
		}

		private static Uri MapToThisMachine(Uri uri)
		{
			string hosts = Environment.GetEnvironmentVariable("UNITY_WEB_HOSTS") ?? string.Empty;
			foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				string[] hostAndAddress = entry.Split('=', 2);
				if (hostAndAddress.Length == 2 && string.Equals(hostAndAddress[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
				{
					UriBuilder mapped = new UriBuilder(uri);
					string[] address = hostAndAddress[1].Trim().Split(':');
					mapped.Host = address[0];
					if (address.Length > 1)
					{
						mapped.Port = int.Parse(address[1]);
					}
					return mapped.Uri;
				}
			}

			if (uri.IsLoopback)
			{
				return uri;
			}
			throw new HttpRequestException("Cannot resolve destination host");
		}
	}
}
