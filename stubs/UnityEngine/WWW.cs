// Stand-in for UnityEngine (the Unity engine): WWW, a real HTTP GET through HttpClient (which honours http_proxy); a coroutine that yields it waits until it is done. Not the real engine.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW : IDisposable {
		static HttpClient s_Client;
		static string s_ClientProxy;

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) {
			m_Url = url;
			HttpClient client = Client();
			Task.Run(delegate { return Fetch(client); });
		}

		// The client for the http_proxy set now (HttpClient reads the environment once only).
		static HttpClient Client() {
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (s_Client == null || proxy != s_ClientProxy) {
				HttpClientHandler handler = new HttpClientHandler();
				if (!string.IsNullOrEmpty(proxy))
					handler.Proxy = new WebProxy(proxy);
				s_Client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
				s_ClientProxy = proxy;
			}
			return s_Client;
		}

		async Task Fetch(HttpClient client) {
			try {
				using (HttpResponseMessage response = await client.GetAsync(m_Url, m_Cancel.Token).ConfigureAwait(false)) {
					byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					m_Bytes = body;
				}
			} catch (Exception e) {
				Exception inner = e;
				while (inner.InnerException != null && inner is HttpRequestException)
					inner = inner.InnerException;
				m_Error = inner.Message;
				m_Bytes = new byte[0];
			} finally {
				m_Done = true;
			}
		}

		public bool isDone { get { return m_Done; } }

		// Null on success; the failure's message otherwise.
		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }

		// The downloaded image (its size read from a PNG header); 8x8 when the data is no image, as Unity's question-mark texture.
		public Texture2D texture {
			get {
				byte[] data = bytes;
				int w = 8, h = 8;
				if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') {
					w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
					h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				}
				Texture2D t = new Texture2D(w, h);
				t.name = m_Url;
				return t;
			}
		}

		public void Dispose() {
			if (!m_Done)
				m_Cancel.Cancel();
		}
	}
}
