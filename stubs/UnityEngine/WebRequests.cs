// Stand-in for the engine's web requests (WWW here, UnityWebRequest in UnityEngine.Networking):
// real HTTP through HttpClient, in the background while the frames run. Every request goes to the
// base address of the setting APP_WEB_BASE_URL (default http://localhost:8080) in place of the
// scheme and host that it names, so that nothing leaves this machine.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		volatile bool done;

		public bool isDone
		{
			get { return done; }
			internal set { done = value; }
		}
	}

	public abstract class CustomYieldInstruction : System.Collections.IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	/// <summary>
	/// Stand-in only: the HTTP client that both kinds of request use.
	/// </summary>
	internal static class WebRequests
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public static string Redirect(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("APP_WEB_BASE_URL");
			if (string.IsNullOrEmpty(baseUrl))
			{
				baseUrl = "http://localhost:8080";
			}
			int authority = url.IndexOf("://", StringComparison.Ordinal);
			int path = authority < 0 ? -1 : url.IndexOf('/', authority + 3);
			return baseUrl.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
		}

		/// <summary>
		/// Downloads the body, reporting the share of it received so far; the error is null when
		/// the server answered.
		/// </summary>
		public static async Task<(byte[] body, string error, long status)> Get(string url, Action<float> progress)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(Redirect(url), HttpCompletionOption.ResponseHeadersRead))
				using (Stream stream = await response.Content.ReadAsStreamAsync())
				{
					long? length = response.Content.Headers.ContentLength;
					MemoryStream body = new MemoryStream();
					byte[] buffer = new byte[8192];
					int read;
					while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						body.Write(buffer, 0, read);
						if (length > 0)
						{
							progress((float)body.Length / length.Value);
						}
					}
					return (body.ToArray(), null, (long)response.StatusCode);
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
			{
				return (null, e.Message, 0);
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool done;
		volatile float received;
		byte[] body;
		Texture2D decoded;
		bool failed;

		public WWW(string url)
		{
			WebRequests.Get(url, p => received = p).ContinueWith(t =>
			{
				body = t.Result.body;
				failed = t.Result.body == null || t.Result.status >= 400;
				done = true;
			});
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : received; }
		}

		public byte[] bytes
		{
			get { return body ?? new byte[0]; }
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// Nothing is held open here, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// The downloaded image; null when the download failed or is not an image.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (decoded == null && !failed)
				{
					Texture2D t = new Texture2D(2, 2);
					decoded = t.LoadImage(body) ? t : null;
				}
				return decoded;
			}
		}
	}
}
