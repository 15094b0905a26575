using System;
using System.IO;
using System.Text;

/// <summary>
/// One command of the game's protocol: the client writes it for CNet.Send, and CNet.Process hands
/// each one the server sent to its command function, which reads it field by field.
/// Byte layout, the same both ways (the stand-in game server speaks it too):
///   stream  = frames; a frame is an int length (bytes of the body, at least 2), then the body.
///   body    = the command id as a short, then the command's fields in the order they are written.
///             (HandleSendChatMsg writes its id as one byte and the channel as the next byte, so the
///             server reads that short as channel * 256 + SendChat.id.)
///   byte / sbyte = 1 byte, short = 2 bytes, int = 4 bytes, all little-endian.
///   string  = a short byte count, then that many bytes of UTF-8 (null is written as "").
/// Writes append at the end; reads go forward from the start, so a packet can be read back.
/// Reading past the end throws EndOfStreamException.
/// </summary>
public class CG_CmdPacket
{
    private byte[] m_data;
    private int m_length = 0;
    private int m_readPos = 0;

    public CG_CmdPacket()
    {
        m_data = new byte[64];
    }

    public CG_CmdPacket(byte[] data, int offset, int count)
    {
        m_data = new byte[Math.Max(count, 16)];
        Buffer.BlockCopy(data, offset, m_data, 0, count);
        m_length = count;
    }

    internal int Length
    {
        get
        {
            return m_length;
        }
    }

    internal void CopyTo(byte[] dest, int offset)
    {
        Buffer.BlockCopy(m_data, 0, dest, offset, m_length);
    }

    public void WriteByte(int value)
    {
        Reserve(1);
        m_data[m_length++] = (byte)value;
    }

    public void WriteShort(int value)
    {
        Reserve(2);
        m_data[m_length++] = (byte)value;
        m_data[m_length++] = (byte)(value >> 8);
    }

    public void WriteInt(int value)
    {
        Reserve(4);
        m_data[m_length++] = (byte)value;
        m_data[m_length++] = (byte)(value >> 8);
        m_data[m_length++] = (byte)(value >> 16);
        m_data[m_length++] = (byte)(value >> 24);
    }

    public void WriteString(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        if (bytes.Length > short.MaxValue)
        {
            throw new ArgumentException(string.Format("CG_CmdPacket: string of {0} bytes is too long", bytes.Length));
        }
        WriteShort(bytes.Length);
        Reserve(bytes.Length);
        Buffer.BlockCopy(bytes, 0, m_data, m_length, bytes.Length);
        m_length += bytes.Length;
    }

    public byte ReadByte()
    {
        Need(1);
        return m_data[m_readPos++];
    }

    public sbyte ReadSByte()
    {
        return (sbyte)ReadByte();
    }

    public short ReadShort()
    {
        Need(2);
        short value = (short)(m_data[m_readPos] | (m_data[m_readPos + 1] << 8));
        m_readPos += 2;
        return value;
    }

    public int ReadInt()
    {
        Need(4);
        int value = m_data[m_readPos] | (m_data[m_readPos + 1] << 8) | (m_data[m_readPos + 2] << 16) | (m_data[m_readPos + 3] << 24);
        m_readPos += 4;
        return value;
    }

    public string ReadString()
    {
        int count = ReadShort();
        if (count < 0)
        {
            throw new InvalidDataException(string.Format("CG_CmdPacket: string length {0}", count));
        }
        Need(count);
        string value = Encoding.UTF8.GetString(m_data, m_readPos, count);
        m_readPos += count;
        return value;
    }

    private void Reserve(int count)
    {
        if (m_length + count <= m_data.Length)
        {
            return;
        }
        byte[] data = new byte[Math.Max(m_data.Length * 2, m_length + count)];
        Buffer.BlockCopy(m_data, 0, data, 0, m_length);
        m_data = data;
    }

    private void Need(int count)
    {
        if (m_readPos + count > m_length)
        {
            throw new EndOfStreamException(string.Format("CG_CmdPacket: reading {0} bytes at {1} of {2}", count, m_readPos, m_length));
        }
    }
}
