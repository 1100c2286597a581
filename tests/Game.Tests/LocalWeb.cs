using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// A local web for the game's connection tests, set as http_proxy while it lives: it answers every request
// with 200 "ok", or hangs up while Answers is false.
public sealed class LocalWeb : IDisposable
{
	/// <summary>
	/// Port 0 lets the system pick a free port, read back below for the proxy address.
	/// </summary>
	readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// The earlier proxy setting is kept so Dispose can put it back.
	/// </summary>
	readonly string _proxy = Environment.GetEnvironmentVariable("http_proxy");
	public volatile bool Answers;

	public LocalWeb(bool answers)
	{
		Answers = answers;
		_listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port);
		Task.Run(Serve);
	}

	async Task Serve()
	{
		byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
		try {
			while (true) {
				using (TcpClient client = await _listener.AcceptTcpClientAsync()) {
					NetworkStream s = client.GetStream();
					// One read takes the request; the reply does not depend on it.
					await s.ReadAsync(new byte[8192], 0, 8192);
					if (Answers)
						await s.WriteAsync(ok, 0, ok.Length);
				}
			}
		} catch (Exception) {
		}
	}

	public void Dispose()
	{
		// Stopping the listener makes the pending accept throw, which ends the loop in Serve.
		_listener.Stop();
		Environment.SetEnvironmentVariable("http_proxy", _proxy);
	}
}
