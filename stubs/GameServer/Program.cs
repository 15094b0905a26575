// Stand-in game server: the command line, `dotnet run --project stubs/GameServer -- 9500`.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	/// <summary>Runs the server on the login port given as the argument until Ctrl+C or SIGTERM.</summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1 || !int.TryParse(args[0], out int port) || port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: GameServer LOGIN_PORT   (the client's server list names 127.0.0.1:9500)");
				return 2;
			}
			var server = new Server();
			server.Start(port);
			using var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); });
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
