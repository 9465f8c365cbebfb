// Stand-in for the engine's UnityWebRequest: real HTTP, as WWW in WebRequests.cs does.
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] data = new byte[0];

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(data); }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : System.IDisposable
	{
		readonly string url;

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		public bool isNetworkError { get; private set; }

		public bool isHttpError { get; private set; }

		public string error { get; private set; }

		UnityWebRequest(string url)
		{
			this.url = url;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		/// <summary>
		/// Nothing is held open here, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// An answer from the server, whatever its status, is no network error; a status of 400 or
		/// more is an HTTP error and sets the error text.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
			WebRequests.Get(url, p => { }).ContinueWith(t =>
			{
				isNetworkError = t.Result.body == null;
				isHttpError = t.Result.status >= 400;
				error = t.Result.error ?? (t.Result.status >= 400 ? "HTTP/1.1 " + t.Result.status : null);
				downloadHandler.data = t.Result.body ?? new byte[0];
				operation.isDone = true;
			});
			return operation;
		}
	}
}
