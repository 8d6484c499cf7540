// Stand-in for Unity's WWW: a real HTTP GET (or file:// read) in the background. If STANDIN_HTTP_SERVER is set
// (e.g. "http://127.0.0.1:5123"), every http(s) request goes to that server instead, keeping path and query.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		internal const string ServerVariable = "STANDIN_HTTP_SERVER";

		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private static int pending;

		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private byte[] _bytes;
		private string _error;
		private volatile bool _isDone;

		public WWW(string url)
		{
			this.url = url;
			Interlocked.Increment(ref pending);
			Task.Run(() => Fetch(url));
		}

		public string url { get; private set; }
		public bool isDone { get { return _isDone; } }
		public string error { get { return _isDone ? _error : null; } }
		public byte[] bytes { get { return _isDone && _bytes != null ? _bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] data = bytes;
				using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		// A new texture for each read, or null when the bytes are not a PNG/JPG image.
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				return t.LoadImage(bytes) ? t : null;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (!tex.LoadImage(bytes))
				Debug.LogWarning("WWW.LoadImageIntoTexture: the data is not a PNG or JPG image: " + url);
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		// For the host, which steps frames faster than real time: waits until no request is in flight, or the timeout passes.
		internal static bool WaitForPending(int timeoutMilliseconds)
		{
			return SpinWait.SpinUntil(() => Volatile.Read(ref pending) == 0, timeoutMilliseconds);
		}

		private async Task Fetch(string address)
		{
			try
			{
				Uri uri = new Uri(address);
				if (uri.IsFile)
				{
					_bytes = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
					return;
				}
				string server = Environment.GetEnvironmentVariable(ServerVariable);
				if (!string.IsNullOrEmpty(server) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
					uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
				using (HttpResponseMessage response = await client.GetAsync(uri, cancel.Token))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode)
						_error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "Request aborted" : e.Message;
				if (string.IsNullOrEmpty(_error))
					_error = "Request failed";
			}
			finally
			{
				_isDone = true;
				Interlocked.Decrement(ref pending);
			}
		}
	}
}
