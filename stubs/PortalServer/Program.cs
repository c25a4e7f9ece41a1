// Entry of the stand-in for the operator's portal: PortalServer --port P --ftp-port F [--data file].
// It prints the settings that point the app at it and runs until killed (Ctrl+C or SIGTERM).
namespace PortalServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = 0, ftpPort = 0;
			string data = null;
			for (var i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--ftp-port")
					ftpPort = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					data = args[i + 1];
			}
			var host = Portal.Start(port, ftpPort, data);
			Console.WriteLine($"LETAI_PORTAL=http://127.0.0.1:{host.Port}/portal/mobile LETAI_IMSI_HOST=http://127.0.0.1:{host.Port} FTP=127.0.0.1:{host.FtpPort}");
			host.App.WaitForShutdown();
		}
	}
}
