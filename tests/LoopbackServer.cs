using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// An HTTP server on this machine that serves the files a test gives it, by path, and 404 for any
/// other; the program's requests reach it through the setting APP_WEB_BASE_URL. A slow server
/// sends its files in small pieces with a pause between them.
/// </summary>
public sealed class LoopbackServer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	public readonly List<string> requested = new List<string>();
	public bool slow;

	public LoopbackServer()
	{
		listener.Start();
		Environment.SetEnvironmentVariable("APP_WEB_BASE_URL", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			new Thread(() => Answer(client)) { IsBackground = true }.Start();
		}
	}

	void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string path = reader.ReadLine().Split(' ')[1].Split('?')[0];
			while (reader.ReadLine() != "")
			{
			}
			byte[] body;
			lock (files)
			{
				requested.Add(path);
				files.TryGetValue(path, out body);
			}
			string status = body == null ? "404 Not Found" : "200 OK";
			body = body ?? Encoding.ASCII.GetBytes("Not Found");
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			int piece = slow ? 256 : body.Length;
			for (int i = 0; i < body.Length; i += piece)
			{
				stream.Write(body, i, Math.Min(piece, body.Length - i));
				stream.Flush();
				if (slow)
					Thread.Sleep(20);
			}
		}
	}

	public void Dispose()
	{
		listener.Stop();
	}
}
