/*
 * Reads a binary data format from a stream or from a Unity TextAsset, adding length-prefixed
 * UTF-16 strings, DateTime values and Seek* methods that skip a field without decoding it. A stack
 * of version numbers lets callers push the format version of a nested block before reading it and
 * pop back afterwards, so reading code can branch on CurrentVersion.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class SEBinaryReader : BinaryReader
{
	/// <summary>
	/// Mirrors the top of listCurrentVersion, or 0 when the stack is empty.
	/// </summary>
	private int currentVersion;

	public static DateTime lastWriteTimeUTC;

	private System.Collections.Generic.List<int> listCurrentVersion = new System.Collections.Generic.List<int>();

	public SEBinaryReader(Stream memoryStream) : base(memoryStream)
	{
	}

	public SEBinaryReader(Stream s, Encoding encoding) : base(s, encoding)
	{
	}

	public void PushCurrentVersion(int currentVersion_)
	{
		this.listCurrentVersion.Add(currentVersion_);
		this.currentVersion = currentVersion_;
	}

	/// <summary>
	/// Popping an empty stack does nothing; removing the last entry resets CurrentVersion to 0,
	/// otherwise it falls back to the entry pushed before it.
	/// </summary>
	public void PopCurrentVersion()
	{
		if (this.listCurrentVersion.Count <= 0)
		{
			return;
		}
		this.listCurrentVersion.RemoveAt(this.listCurrentVersion.Count - 1);
		if (this.listCurrentVersion.Count <= 0)
		{
			this.currentVersion = 0;
		}
		else
		{
			this.currentVersion = this.listCurrentVersion[this.listCurrentVersion.Count - 1];
		}
	}

	public int CurrentVersion
	{
		get
		{
			return this.currentVersion;
		}
	}

	/// <summary>
	/// Resources.Load takes a path without extension, so a trailing .bytes in any letter case is
	/// stripped after upper-casing. Returns null with a warning when no TextAsset exists there;
	/// otherwise strings are decoded as UTF-16 (Encoding.Unicode).
	/// </summary>
	public static SEBinaryReader GetBinaryReaderFromResources(string strPath)
	{
		string upperPath = strPath.ToUpper();
		string resourcePath;
		if (upperPath.EndsWith(".BYTES"))
		{
			resourcePath = upperPath.Remove(strPath.Length - 6, 6);
		}
		else
		{
			resourcePath = upperPath;
		}
		TextAsset textAsset = Resources.Load(resourcePath) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogWarning("Can't Find AssetText For Path = " + resourcePath);
			return null;
		}
		Stream memoryStream = new MemoryStream(textAsset.bytes);
		return new SEBinaryReader(memoryStream, Encoding.Unicode);
	}

	public void SeekBinaryString()
	{
		// The uint32 prefix is the string's size in bytes, so skipping needs no decoding.
		uint byteLength = this.ReadUInt32();
		this.BaseStream.Seek((long)((int)byteLength), SeekOrigin.Current);
	}

	/// <summary>
	/// Drops the last removeEndSize characters: with byteLength 12 (6 UTF-16 units, the last a
	/// terminator) and removeEndSize 2, it reads 3 chars and then skips 2*2+2 = 6 bytes, consuming
	/// all 12.
	/// </summary>
	public string ReadBinaryString(int removeEndSize)
	{
		uint byteLength = this.ReadUInt32();
		if (byteLength == 0u)
		{
			return string.Empty;
		}
		char[] value = null;
		// The byte length includes one terminating character, hence the minus 1.
		int charCount = (int)(byteLength / 2u) - 1;
		int readCount = charCount - removeEndSize;
		if (readCount < 0)
		{
			value = this.ReadChars(0);
			this.BaseStream.Seek((long)((int)byteLength), SeekOrigin.Current);
		}
		else
		{
			value = this.ReadChars(readCount);
			this.BaseStream.Seek((long)(removeEndSize * 2 + 2), SeekOrigin.Current);
		}
		return new string(value);
	}

	/// <summary>
	/// Reads byteLength/2 - 1 chars and then consumes the terminator with ReadChar; a zero length
	/// yields an empty string with no terminator to skip.
	/// </summary>
	public string ReadBinaryString()
	{
		uint byteLength = this.ReadUInt32();
		if (byteLength == 0u)
		{
			return string.Empty;
		}
		char[] value = this.ReadChars((int)(byteLength / 2u) - 1);
		this.ReadChar();
		return new string(value);
	}

	/// <summary>
	/// DateTime.FromBinary restores both ticks and Kind from a value written with ToBinary.
	/// </summary>
	public DateTime ReadDateTime()
	{
		long binaryDate = this.ReadInt64();
		return DateTime.FromBinary(binaryDate);
	}

	public void SeekBoolean(int count)
	{
		this.BaseStream.Seek((long)(1 * count), SeekOrigin.Current);
	}

	public void SeekBoolean()
	{
		this.BaseStream.Seek(1L, SeekOrigin.Current);
	}

	public void SeekByte()
	{
		this.BaseStream.Seek(1L, SeekOrigin.Current);
	}

	public void SeekBytes(int n)
	{
		this.BaseStream.Seek((long)(1 * n), SeekOrigin.Current);
	}

	public void SeekChar()
	{
		this.BaseStream.Seek(2L, SeekOrigin.Current);
	}

	public void SeekChars(int n)
	{
		this.BaseStream.Seek((long)(2 * n), SeekOrigin.Current);
	}

	/// <summary>
	/// Each Seek* advances by the size BinaryWriter uses for that type: decimal 16, double and
	/// 64-bit integers 8, 32-bit types 4, char and 16-bit types 2, byte and bool 1.
	/// </summary>
	public void SeekDecimal()
	{
		this.BaseStream.Seek(16L, SeekOrigin.Current);
	}

	public void SeekDouble()
	{
		this.BaseStream.Seek(8L, SeekOrigin.Current);
	}

	public void SeekInt16()
	{
		this.BaseStream.Seek(2L, SeekOrigin.Current);
	}

	public void SeekInt32()
	{
		this.BaseStream.Seek(4L, SeekOrigin.Current);
	}

	public void SeekInt64()
	{
		this.BaseStream.Seek(8L, SeekOrigin.Current);
	}

	public void SeekSByte()
	{
		this.BaseStream.Seek(1L, SeekOrigin.Current);
	}

	public void SeekSingle()
	{
		this.BaseStream.Seek(4L, SeekOrigin.Current);
	}

	public void SeekUInt16()
	{
		this.BaseStream.Seek(2L, SeekOrigin.Current);
	}

	public void SeekUInt32()
	{
		this.BaseStream.Seek(4L, SeekOrigin.Current);
	}

	public void SeekUInt64()
	{
		this.BaseStream.Seek(8L, SeekOrigin.Current);
	}
}
