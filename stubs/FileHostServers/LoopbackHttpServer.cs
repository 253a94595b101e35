// What the file host stand-ins share: an HTTP server on a free loopback port, each request answered in turn.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Daldevel.Stubs.FileHosts
{
	public abstract class LoopbackHttpServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();

		/// <param name="port">The port to listen on; a free one when 0.</param>
		protected LoopbackHttpServer(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}

			Address = string.Format("http://127.0.0.1:{0}/", port);
			listener.Prefixes.Add(Address);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>The server's address, http://127.0.0.1:PORT/.</summary>
		public string Address { get; }

		public void Dispose()
		{
			listener.Close();
		}

		/// <summary>Answers a request: sets the status and headers, returns the body.</summary>
		protected abstract byte[] Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response);

		protected static byte[] Text(HttpListenerResponse response, int status, string contentType, string text)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			return Encoding.UTF8.GetBytes(text);
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
				{
					return;
				}

				var response = context.Response;
				try
				{
					byte[] body;
					using (var input = new MemoryStream())
					{
						context.Request.InputStream.CopyTo(input);
						body = input.ToArray();
					}

					byte[] answer;
					lock (this)
						answer = Answer(context.Request, body, response);
					response.ContentLength64 = answer.Length;
					if (context.Request.HttpMethod != "HEAD")
						response.OutputStream.Write(answer, 0, answer.Length);
				}
				catch (Exception ex)
				{
					response.StatusCode = 500;
					var bytes = Encoding.UTF8.GetBytes(ex.Message);
					response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				finally
				{
					response.Close();
				}
			}
		}
	}
}
