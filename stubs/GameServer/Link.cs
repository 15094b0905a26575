// Stand-in game server: one client link, framed as src/CG_CmdPacket.cs describes.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>The two links a client keeps: the login link (CLoginNet) and the map link (CMapNet).</summary>
	public enum LinkKind { Login, Map }

	/// <summary>
	/// A client's connection to one of the two ports. It reads frames (int length of at least 2, then the body)
	/// and hands each body to the server's router; Send writes a packet as one frame. The areas keep on it who
	/// is on the link: the account logged in (login link) or the role entered (map link).
	/// </summary>
	public sealed class Link
	{
		const int MAX_FRAME = 1 << 20;

		readonly Server m_server;
		readonly Socket m_socket;
		readonly NetworkStream m_stream;

		internal Link(Server server, Socket socket, LinkKind kind)
		{
			m_server = server;
			m_socket = socket;
			m_socket.NoDelay = true;
			m_stream = new NetworkStream(socket, true);
			Kind = kind;
		}

		public LinkKind Kind { get; }

		/// <summary>The account that logged in on this login link; null before.</summary>
		public Account Account { get; set; }

		/// <summary>The role that entered the map on this map link; null before, and after it quits.</summary>
		public Role Role { get; set; }

		/// <summary>Whether the role on this map link has had the end of its init (r2c_even ERE_INIT_END).</summary>
		public bool InitEnded { get; set; }

		public bool IsOpen { get; private set; } = true;

		/// <summary>Writes the packet as one frame; false when the link is closed or the write fails (which closes it).</summary>
		public bool Send(PacketWriter packet)
		{
			if (!IsOpen) return false;
			try
			{
				byte[] frame = packet.ToFrame();
				m_stream.Write(frame, 0, frame.Length);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
				Close();
				return false;
			}
		}

		public void Close()
		{
			if (!IsOpen) return;
			IsOpen = false;
			try { m_socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
			m_stream.Dispose();
		}

		/// <summary>Reads frames until the client or the server closes the link.</summary>
		internal async Task RunAsync()
		{
			byte[] head = new byte[4];
			try
			{
				while (IsOpen)
				{
					if (!await ReadExactly(head)) break;
					int length = head[0] | head[1] << 8 | head[2] << 16 | head[3] << 24;
					if (length < 2 || length > MAX_FRAME)
					{
						m_server.Log("{0} link: bad frame length {1}, closed", Kind, length);
						break;
					}
					byte[] body = new byte[length];
					if (!await ReadExactly(body)) break;
					m_server.Dispatch(this, new PacketReader(body));
				}
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
			{
			}
			Close();
			m_server.OnClosed(this);
		}

		async Task<bool> ReadExactly(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = await m_stream.ReadAsync(buffer, read, buffer.Length - read).ConfigureAwait(false);
				if (n == 0) return false;
				read += n;
			}
			return true;
		}
	}
}
