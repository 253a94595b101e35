// Stand-in for the mail server that the RDM Server sends its e-mails to (two-factor codes): SMTP on loopback. It
// accepts every message (no authentication, no TLS) and keeps its recipients and decoded text in Messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Daldevel.Stubs.RDMS
{
	public sealed class SmtpReceiver : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

		public SmtpReceiver()
		{
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public int Port { get; private set; }

		/// <summary>The messages received, as "recipients: subject: text".</summary>
		public List<string> Messages { get; } = new List<string>();

		public void Dispose()
		{
			listener.Stop();
		}

		private static string Decode(string message)
		{
			var split = message.IndexOf("\r\n\r\n", StringComparison.Ordinal);
			var headers = split < 0 ? message : message.Substring(0, split);
			var body = split < 0 ? string.Empty : message.Substring(split + 4);
			var subject = Regex.Match(headers, @"^Subject: (.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value.Trim();
			var encoding = Regex.Match(headers, @"^Content-Transfer-Encoding: (\S+)", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value.ToLowerInvariant();
			if (encoding == "base64")
				body = Encoding.UTF8.GetString(Convert.FromBase64String(body));
			else if (encoding == "quoted-printable")
				body = Encoding.UTF8.GetString(Regex.Replace(body.Replace("=\r\n", string.Empty), "=([0-9A-F]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString())
					.Select(c => (byte)c).ToArray());
			return subject + ": " + body.Trim();
		}

		private void Serve()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}

				ThreadPool.QueueUserWorkItem(_ => Talk(client));
			}
		}

		private void Talk(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			using (var reader = new StreamReader(stream, Encoding.ASCII))
			using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
			{
				var recipients = new List<string>();
				writer.WriteLine("220 localhost SMTP stand-in");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					var command = line.Split(' ')[0].ToUpperInvariant();
					if (command == "DATA")
					{
						writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
						var data = new StringBuilder();
						while ((line = reader.ReadLine()) != null && line != ".")
							data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
						lock (Messages)
							Messages.Add(string.Join(", ", recipients) + ": " + Decode(data.ToString()));
						recipients.Clear();
						writer.WriteLine("250 OK");
					}
					else if (command == "RCPT")
					{
						recipients.Add(line.Substring(line.IndexOf(':') + 1).Trim().Trim('<', '>'));
						writer.WriteLine("250 OK");
					}
					else if (command == "QUIT")
					{
						writer.WriteLine("221 Bye");
						return;
					}
					else
					{
						writer.WriteLine(command == "EHLO" || command == "HELO" ? "250 localhost" : "250 OK");
					}
				}
			}
		}
	}
}
