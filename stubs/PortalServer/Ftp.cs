// Stand-in for the speed test's FTP server: on 127.0.0.1 it serves /1MB.zip (1 MiB) and takes any upload
// (e.g. upload/1MB.zip, recorded in the portal state's "ftpUploads"), with just the commands FtpWebRequest sends
// (USER, PASS, OPTS, PWD, TYPE, PASV, RETR, STOR, QUIT).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace PortalServer
{
	sealed class Ftp
	{
		readonly TcpListener _listener;
		readonly PortalHost _host;
		public readonly int Port;

		public Ftp(PortalHost host, int port)
		{
			_host = host;
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			_ = Accept();
		}

		public void Stop() => _listener.Stop();

		async Task Accept()
		{
			try
			{
				while (true)
				{
					var client = await _listener.AcceptTcpClientAsync();
					_ = Task.Run(() => Session(client));
				}
			}
			catch (Exception)
			{
			}
		}

		async Task Session(TcpClient client)
		{
			TcpListener data = null;
			try
			{
				using var stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.UTF8);
				var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
				await writer.WriteLineAsync("220 FTP stand-in ready");
				string line;
				while ((line = await reader.ReadLineAsync()) != null)
				{
					var space = line.IndexOf(' ');
					var arg = space < 0 ? "" : line.Substring(space + 1);
					var path = "/" + arg.TrimStart('/');
					switch ((space < 0 ? line : line.Substring(0, space)).ToUpperInvariant())
					{
						case "USER":
							await writer.WriteLineAsync("331 Password required");
							break;
						case "PASS":
							// Any user name and password log in here, and PASS is accepted even
							// with no USER before it, where RFC 959 has PASS follow USER.
							await writer.WriteLineAsync("230 Logged in");
							break;
						case "PWD":
							await writer.WriteLineAsync("257 \"/\"");
							break;
						case "TYPE":
						case "OPTS":
							await writer.WriteLineAsync("200 OK");
							break;
						case "PASV":
							data?.Stop();
							data = new TcpListener(IPAddress.Loopback, 0);
							data.Start();
							var p = ((IPEndPoint)data.LocalEndpoint).Port;
							await writer.WriteLineAsync($"227 Entering Passive Mode (127,0,0,1,{p / 256},{p % 256})");
							break;
						case "RETR":
							if (path != "/1MB.zip" || data == null)
							{
								await writer.WriteLineAsync("550 Not found");
								break;
							}
							await writer.WriteLineAsync("150 Opening data connection");
							using (var d = await data.AcceptTcpClientAsync())
								await d.GetStream().WriteAsync(PortalHost.OneMb);
							await writer.WriteLineAsync("226 Transfer complete");
							break;
						case "STOR":
							if (data == null)
							{
								await writer.WriteLineAsync("425 Use PASV first");
								break;
							}
							await writer.WriteLineAsync("150 Opening data connection");
							long count = 0;
							using (var d = await data.AcceptTcpClientAsync())
							{
								var buffer = new byte[65536];
								int n;
								// Uploaded bytes are only counted and then dropped, so nothing
								// STOR sends can be fetched back later, unlike an FTP server,
								// which keeps the file it receives.
								while ((n = await d.GetStream().ReadAsync(buffer)) > 0)
									count += n;
							}
							lock (_host.State)
								_host.State["ftpUploads"].AsArray().Add(new JsonObject { ["path"] = path, ["bytes"] = count });
							await writer.WriteLineAsync("226 Transfer complete");
							break;
						case "QUIT":
							await writer.WriteLineAsync("221 Bye");
							return;
						default:
							await writer.WriteLineAsync("502 Command not implemented");
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				data?.Stop();
				client.Dispose();
			}
		}
	}
}
