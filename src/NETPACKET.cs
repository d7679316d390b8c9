/*
 * Encodes and decodes socket packets in a shared byte layout. A sender calls MakeHeader to get the
 * index after the header, writes fields with the InPutByte overloads, then calls EndPacket to
 * write the total size and take a trimmed copy. A receiver wraps the bytes in an instance, which
 * reads the kind once and then reads fields in order through a cursor that starts after the
 * header. Every reader and writer advances the index by exactly the number of bytes it handles, so
 * fields must be read in the same order and with the same types as they were written.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Socket packet: an 8-byte header (int size of the whole packet, int NETKIND), then the fields,
/// little endian; a string is a ushort byte count and UTF-8 bytes, a Vector3 three floats.
/// Static members write and read fields at an index; an instance reads a received packet in order.
/// </summary>
public class NETPACKET
{
	/// <summary>
	/// Offsets 0 to 3 hold the total size and offsets 4 to 7 the kind.
	/// </summary>
	public const int HeaderSize = 8;
	/// <summary>
	/// Size of the send buffers that NetSockets writes into.
	/// </summary>
	public const int MaxSize = 8192;

	byte[] m_Data;
	int m_nIndex;

	public NETKIND Kind;

	/// <summary>
	/// Only the kind is read here, with a local index; the size at offset 0 is skipped. The cursor
	/// then starts at 8, so the first field read comes right after the header.
	/// </summary>
	public NETPACKET(byte[] _data)
	{
		m_Data = _data;
		int _index = 4;
		int _kind = 0;
		OutPutVariable(m_Data, ref _index, ref _kind);
		Kind = (NETKIND)_kind;
		m_nIndex = HeaderSize;
	}

	public byte[] data { get { return m_Data; } }
	/// <summary>
	/// Callers can copy the index, read the raw data with the static readers and leave the cursor
	/// unchanged.
	/// </summary>
	public int index { get { return m_nIndex; } set { m_nIndex = value; } }

	/// <summary>
	/// Getbyte advances the cursor by 1 and Getint by 4.
	/// </summary>
	public byte Getbyte() { byte _v = 0; OutPutVariable(ref _v); return _v; }
	public int Getint() { int _v = 0; OutPutVariable(ref _v); return _v; }

	public void OutPutVariable(ref byte _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref bool _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref short _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref ushort _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref int _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref long _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref float _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref string _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }
	public void OutPutVariable(ref Vector3 _v) { OutPutVariable(m_Data, ref m_nIndex, ref _v); }

	/// <summary>Starts a packet of the kind in _buf; fields follow at the returned index.</summary>
	public static int MakeHeader(byte[] _buf, NETKIND _kind)
	{
		// Offsets 0 to 3 are left for EndPacket; the returned index is always 8.
		int _index = 4;
		InPutByte(_buf, ref _index, (int)_kind);
		return _index;
	}

	/// <summary>Writes the size at offset 0 and returns a copy of the packet.</summary>
	public static byte[] EndPacket(byte[] _buf, int _size)
	{
		// _size should be the write index after the last field, e.g. 8 for a packet with only a
		// header.
		int _index = 0;
		InPutByte(_buf, ref _index, _size);
		// The copy is trimmed to _size bytes and is separate from the reusable buffer, so the
		// buffer can be refilled at once.
		return ArrayCopy(_buf, _size);
	}

	public static byte[] ArrayCopy(byte[] _src, int _len)
	{
		byte[] _dst = new byte[_len];
		Buffer.BlockCopy(_src, 0, _dst, 0, _len);
		return _dst;
	}

	#region write
	public static void InPutByte(byte[] _buf, ref int _index, byte _v) { _buf[_index++] = _v; }
	/// <summary>
	/// A bool takes one byte, 1 or 0; the reader treats any nonzero byte as true.
	/// </summary>
	public static void InPutByte(byte[] _buf, ref int _index, bool _v) { _buf[_index++] = (byte)(_v ? 1 : 0); }
	public static void InPutByte(byte[] _buf, ref int _index, short _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	public static void InPutByte(byte[] _buf, ref int _index, ushort _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	public static void InPutByte(byte[] _buf, ref int _index, int _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	public static void InPutByte(byte[] _buf, ref int _index, uint _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	public static void InPutByte(byte[] _buf, ref int _index, long _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	public static void InPutByte(byte[] _buf, ref int _index, float _v) { Put(_buf, ref _index, BitConverter.GetBytes(_v)); }
	/// <summary>
	/// A Vector3 takes 12 bytes in x, y, z order.
	/// </summary>
	public static void InPutByte(byte[] _buf, ref int _index, Vector3 _v)
	{
		InPutByte(_buf, ref _index, _v.x);
		InPutByte(_buf, ref _index, _v.y);
		InPutByte(_buf, ref _index, _v.z);
	}
	public static void InPutByte(byte[] _buf, ref int _index, string _v)
	{
		// A null string is written as an empty one, which is a zero count and no bytes. The count
		// is in UTF-8 bytes, not characters; "abc" takes 2 + 3 = 5 bytes.
		byte[] _str = Encoding.UTF8.GetBytes(_v ?? string.Empty);
		InPutByte(_buf, ref _index, (ushort)_str.Length);
		Put(_buf, ref _index, _str);
	}

	/// <summary>
	/// Buffer.BlockCopy throws if the bytes would run past the end of _buf, so a packet that is too
	/// big fails here.
	/// </summary>
	static void Put(byte[] _buf, ref int _index, byte[] _bytes)
	{
		Buffer.BlockCopy(_bytes, 0, _buf, _index, _bytes.Length);
		_index += _bytes.Length;
	}
	#endregion

	#region read
	/// <summary>
	/// Each reader moves the index by the size of its type: 1 for byte and bool, 2 for short and
	/// ushort, 4 for int, uint and float, 8 for long.
	/// </summary>
	public static void OutPutVariable(byte[] _buf, ref int _index, ref byte _v) { _v = _buf[_index++]; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref bool _v) { _v = _buf[_index++] != 0; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref short _v) { _v = BitConverter.ToInt16(_buf, _index); _index += 2; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref ushort _v) { _v = BitConverter.ToUInt16(_buf, _index); _index += 2; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref int _v) { _v = BitConverter.ToInt32(_buf, _index); _index += 4; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref uint _v) { _v = BitConverter.ToUInt32(_buf, _index); _index += 4; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref long _v) { _v = BitConverter.ToInt64(_buf, _index); _index += 8; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref float _v) { _v = BitConverter.ToSingle(_buf, _index); _index += 4; }
	public static void OutPutVariable(byte[] _buf, ref int _index, ref Vector3 _v)
	{
		float x = 0, y = 0, z = 0;
		OutPutVariable(_buf, ref _index, ref x);
		OutPutVariable(_buf, ref _index, ref y);
		OutPutVariable(_buf, ref _index, ref z);
		_v = new Vector3(x, y, z);
	}
	/// <summary>
	/// The ushort count comes first and then that many bytes are decoded; a count of 0 gives an
	/// empty string.
	/// </summary>
	public static void OutPutVariable(byte[] _buf, ref int _index, ref string _v)
	{
		ushort _len = 0;
		OutPutVariable(_buf, ref _index, ref _len);
		_v = Encoding.UTF8.GetString(_buf, _index, _len);
		_index += _len;
	}
	#endregion
}
