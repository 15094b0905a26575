// Stand-in game server: its own reader and writer of the client's packet format.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// One packet the client sent, as src/CG_CmdPacket.cs lays it out: the body of a frame (the frame's int
	/// length is already taken off), a short command id, then the fields. byte/sbyte 1 byte, short 2, int 4,
	/// little-endian; a string is a short byte count and that many bytes of UTF-8. Reading past the end throws
	/// EndOfStreamException.
	/// </summary>
	public sealed class PacketReader
	{
		readonly byte[] m_data;
		int m_pos;

		public PacketReader(byte[] body)
		{
			m_data = body;
			Id = ReadShort();
		}

		/// <summary>The command id (the chat command's is channel * 256 + 16, see CG_CmdPacket).</summary>
		public short Id { get; }

		public int Remaining { get { return m_data.Length - m_pos; } }

		/// <summary>The next byte as a signed byte, not read; false at the end.</summary>
		public bool PeekSByte(out sbyte value)
		{
			value = m_pos < m_data.Length ? (sbyte)m_data[m_pos] : (sbyte)0;
			return m_pos < m_data.Length;
		}

		/// <summary>The signed byte offset bytes past the next one, not read; false past the end.</summary>
		public bool PeekSByte(int offset, out sbyte value)
		{
			int at = m_pos + offset;
			value = at >= 0 && at < m_data.Length ? (sbyte)m_data[at] : (sbyte)0;
			return at >= 0 && at < m_data.Length;
		}

		public byte ReadByte()
		{
			Need(1);
			return m_data[m_pos++];
		}

		public sbyte ReadSByte() { return (sbyte)ReadByte(); }

		public short ReadShort()
		{
			Need(2);
			short value = (short)(m_data[m_pos] | m_data[m_pos + 1] << 8);
			m_pos += 2;
			return value;
		}

		public int ReadInt()
		{
			Need(4);
			int value = m_data[m_pos] | m_data[m_pos + 1] << 8 | m_data[m_pos + 2] << 16 | m_data[m_pos + 3] << 24;
			m_pos += 4;
			return value;
		}

		public string ReadString()
		{
			int count = ReadShort();
			if (count < 0) throw new InvalidDataException("string length " + count);
			Need(count);
			string value = Encoding.UTF8.GetString(m_data, m_pos, count);
			m_pos += count;
			return value;
		}

		void Need(int count)
		{
			if (m_pos + count > m_data.Length)
				throw new EndOfStreamException(string.Format("command {0}: reading {1} bytes at {2} of {3}", Id, count, m_pos, m_data.Length));
		}
	}

	/// <summary>
	/// One packet to the client, in the same layout as PacketReader reads; ToFrame puts the int length in front.
	/// Each write returns the writer, so a packet can be written in one expression.
	/// </summary>
	public sealed class PacketWriter
	{
		readonly MemoryStream m_body = new MemoryStream();

		public PacketWriter(short id)
		{
			Id = id;
			Short(id);
		}

		public short Id { get; }

		public PacketWriter Byte(int value)
		{
			m_body.WriteByte((byte)value);
			return this;
		}

		public PacketWriter Short(int value)
		{
			if (value < short.MinValue || value > short.MaxValue) throw new ArgumentOutOfRangeException(nameof(value), value, "not a short");
			m_body.WriteByte((byte)value);
			m_body.WriteByte((byte)(value >> 8));
			return this;
		}

		public PacketWriter Int(int value)
		{
			m_body.WriteByte((byte)value);
			m_body.WriteByte((byte)(value >> 8));
			m_body.WriteByte((byte)(value >> 16));
			m_body.WriteByte((byte)(value >> 24));
			return this;
		}

		public PacketWriter String(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
			Short(bytes.Length);
			m_body.Write(bytes, 0, bytes.Length);
			return this;
		}

		public byte[] ToFrame()
		{
			int length = (int)m_body.Length;
			byte[] frame = new byte[4 + length];
			frame[0] = (byte)length;
			frame[1] = (byte)(length >> 8);
			frame[2] = (byte)(length >> 16);
			frame[3] = (byte)(length >> 24);
			Buffer.BlockCopy(m_body.GetBuffer(), 0, frame, 4, length);
			return frame;
		}
	}
}
