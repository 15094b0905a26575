/*
 * Checks the client's network link against a loopback TcpListener. Logging in sends an account
 * packet framed as a 4-byte length followed by the body. A CNet link takes framed packets that
 * arrive together in one write or split across two, and hands each whole one to the handler
 * registered for its command id. Frame and ReadFrame build and parse that length-prefixed form,
 * and ProcessUntil keeps calling the link's Process until a condition holds. The second test
 * writes and reads back CG_CmdPacket fields and checks that connect and send fail without a
 * server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Game.Tests
{
	public class NetTests : SceneTest
	{
		static byte[] Frame(params byte[] body)
		{
			// The frame is the body length in 4 bytes and then the body, so a 6-byte body gives a
			// 10-byte frame; the test later sends one as two 5-byte halves.
			byte[] frame = new byte[4 + body.Length];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			return frame;
		}

		static byte[] ReadFrame(NetworkStream stream)
		{
			var reader = new BinaryReader(stream);
			// BinaryReader reads the length little-endian, as BitConverter writes it on
			// little-endian hosts; ReadBytes returns fewer bytes if the peer closes early.
			return reader.ReadBytes(reader.ReadInt32());
		}

		static void ProcessUntil(CNet link, Func<bool> done)
		{
			// Polls at most 200 times, 10 ms apart (about two seconds), and returns quietly on
			// timeout, so the caller's assertion reports the failure.
			for (int i = 0; i < 200 && !done(); i++)
			{
				System.Threading.Thread.Sleep(10);
				link.Process();
			}
		}

		[Fact]
		public void LoginLinkSendsTheAccountAndHandsEachWholePacketToItsCommand()
		{
			CGameWorld world = StartGame();
			world.UserName = "alice";
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			// Port 0 lets the system pick a free port, read back here so both connects can use it.
			int port = ((IPEndPoint)server.LocalEndpoint).Port;
			try
			{
				Assert.True(world.ConnectLoginServer("127.0.0.1", port));
				using TcpClient peer = server.AcceptTcpClient();
				NetworkStream stream = peer.GetStream();
				// Without a timeout, a login packet that never arrives would hang the test instead
				// of failing it.
				stream.ReadTimeout = 5000;
				byte[] body = ReadFrame(stream);
				var login = new CG_CmdPacket(body, 0, body.Length);
				Assert.Equal(1001, login.ReadShort());
				// One signed byte between the command id and the account name is skipped
				// unchecked.
				login.ReadSByte();
				Assert.Equal("alice", login.ReadString());

				var link = new CNet();
				var got = new System.Collections.Generic.List<int>();
				// Each frame's body starts 0x02, 0x08, read as the short 2050 this handler is
				// registered for; the int that follows, 7, 0, 0, 0, reads as 7.
				link.RegisterCmdFunction(2050, (id, p) => { got.Add(p.ReadInt()); return true; });
				Assert.True(link.Connect("127.0.0.1", port));
				using TcpClient second = server.AcceptTcpClient();
				// Two packets in one write, then one split across two writes.
				byte[] a = Frame(0x02, 0x08, 7, 0, 0, 0), b = Frame(0x02, 0x08, 8, 0, 0, 0);
				byte[] both = new byte[a.Length + b.Length];
				a.CopyTo(both, 0);
				b.CopyTo(both, a.Length);
				second.GetStream().Write(both);
				second.GetStream().Write(Frame(0x02, 0x08, 9, 0, 0, 0), 0, 5);
				// Only 5 bytes of the third frame have arrived, its length and one body byte, so
				// just the first two packets can be handed on.
				ProcessUntil(link, () => got.Count >= 2);
				Assert.Equal(new[] { 7, 8 }, got);
				second.GetStream().Write(Frame(0x02, 0x08, 9, 0, 0, 0), 5, 5);
				ProcessUntil(link, () => got.Count >= 3);
				Assert.Equal(new[] { 7, 8, 9 }, got);
				Assert.Equal(ENetState.NET_STATE_CONNECTED, link.GetTcpState());
				link.Close();
				Assert.Equal(ENetState.NET_STATE_DISCONNECTED, link.GetTcpState());
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void PacketReadsBackWhatWasWrittenAndNotPastItsEnd()
		{
			var packet = new CG_CmdPacket();
			packet.WriteShort(-2);
			packet.WriteInt(123456);
			packet.WriteString("héllo");
			packet.WriteByte(200);
			Assert.Equal(-2, packet.ReadShort());
			Assert.Equal(123456, packet.ReadInt());
			Assert.Equal("héllo", packet.ReadString());
			// 200 stored as a byte reads back as the sbyte -56 (200 - 256).
			Assert.Equal(-56, packet.ReadSByte());
			Assert.Throws<EndOfStreamException>(() => packet.ReadByte());
			// Port 0 cannot be connected to, and a link that never connected refuses to send.
			Assert.False(new CNet().Connect("127.0.0.1", 0));
			Assert.False(new CNet().Send(new CG_CmdPacket()));
		}
	}
}
