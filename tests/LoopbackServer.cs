using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// An HTTP server on this machine that serves the files a test gives it, by path, and 404 for any
/// other; the program's requests reach it through the setting APP_WEB_BASE_URL. A slow server
/// sends its files in small pieces with a pause between them.
/// </summary>
public sealed class LoopbackServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public readonly List<string> requested = new List<string>();
	public bool slow;

	public LoopbackServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(baseUrl);
		listener.Start();
		Environment.SetEnvironmentVariable("APP_WEB_BASE_URL", baseUrl);
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			string path = context.Request.Url.AbsolutePath;
			byte[] body;
			lock (files)
			{
				requested.Add(path);
				files.TryGetValue(path, out body);
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			body = body ?? System.Text.Encoding.UTF8.GetBytes("Not Found");
			context.Response.ContentLength64 = body.Length;
			int piece = slow ? 64 : body.Length;
			for (int i = 0; i < body.Length; i += piece)
			{
				context.Response.OutputStream.Write(body, i, Math.Min(piece, body.Length - i));
				context.Response.OutputStream.Flush();
				if (slow)
					Thread.Sleep(20);
			}
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
