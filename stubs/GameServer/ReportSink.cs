// Stand-in game server: the receiver of the client's usage reports (UDP datagrams to CGameWorld.IP, port 8001).
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Takes the usage reports the client sends (CGameWorld.SendMsgAsync: one UTF-8 line a datagram to port 8001 of
	/// the address its settings give, here 127.0.0.1) and counts them. The client's report socket is connected, so
	/// with nothing listening its next send fails; the login screen's start would end there. One receiver a
	/// process: Start again does nothing, and a port already taken is left to whoever took it.
	/// </summary>
	public static class ReportSink
	{
		public const int PORT = 8001;
		static UdpClient s_socket;
		static int s_count;

		/// <summary>Reports received so far.</summary>
		public static int Count { get { return Volatile.Read(ref s_count); } }

		public static void Start(int port = PORT)
		{
			lock (typeof(ReportSink))
			{
				if (s_socket != null) return;
				try { s_socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)); }
				catch (SocketException) { return; }
			}
			new Thread(Receive) { IsBackground = true, Name = "ReportSink" }.Start();
		}

		static void Receive()
		{
			var from = new IPEndPoint(IPAddress.Any, 0);
			while (true)
			{
				try { s_socket.Receive(ref from); }
				catch (SocketException) { continue; }
				Interlocked.Increment(ref s_count);
			}
		}
	}
}
