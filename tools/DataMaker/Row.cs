using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

// One line of the list: a keyword, positional values and key=value options.
// Tokens are split on blanks; "double quotes" keep blanks, with \n \" \\ escapes inside them.
// A token key=value (key of letters) is an option, anything else is positional.
public class Row
{
	public int line;
	public string key;
	public List<string> args = new List<string>();
	public Dictionary<string, string> opts = new Dictionary<string, string>();

	static readonly Regex Token = new Regex(@"(?:([A-Za-z]+)=)?(?:""((?:[^""\\]|\\.)*)""|(\S+))(?=\s|$)");

	public static Row Parse(string text, int line)
	{
		Row row = new Row { line = line };
		int at = 0;
		for (Match m = Token.Match(text); m.Success; m = m.NextMatch())
		{
			if (m.Index != at && text.Substring(at, m.Index - at).Trim().Length > 0 || m.Groups[3].Value.Contains('"'))
				throw new FormatException("line " + line + ": a quote out of place near " + text.Substring(at));
			at = m.Index + m.Length;
			string v = m.Groups[2].Success ? Regex.Replace(m.Groups[2].Value, @"\\(.)", e => e.Groups[1].Value == "n" ? "\n" : e.Groups[1].Value) : m.Groups[3].Value;
			if (row.key == null)
				row.key = v;
			else if (m.Groups[1].Success)
				row.opts[m.Groups[1].Value] = v;
			else
				row.args.Add(v);
		}
		if (text.Substring(at).Trim().Length > 0)
			throw new FormatException("line " + line + ": a quote out of place near " + text.Substring(at));
		return row;
	}

	public Exception Error(string message)
	{
		return new FormatException("line " + line + " (" + key + "): " + message);
	}

	public bool Has(string name) { return opts.ContainsKey(name); }
	public string Str(string name, string def) { return opts.TryGetValue(name, out string v) ? v : def; }
	public int Int(string name, int def) { return opts.TryGetValue(name, out string v) ? ToInt(v) : def; }
	public float Float(string name, float def) { return opts.TryGetValue(name, out string v) ? ToFloat(v) : def; }
	public bool Bool(string name) { return Int(name, 0) != 0; }
	public string Arg(int i) { if (i >= args.Count) throw Error("missing value " + (i + 1)); return args[i]; }

	public uint Hex(string name, uint def)
	{
		return opts.TryGetValue(name, out string v) ? uint.Parse(v, NumberStyles.HexNumber) : def;
	}

	public float[] Floats(string name, int count, float def)
	{
		float[] f = new float[count];
		Array.Fill(f, def);
		if (!opts.TryGetValue(name, out string v))
			return f;
		string[] parts = v.Split(',');
		if (parts.Length > count)
			throw Error(name + " takes at most " + count + " numbers");
		for (int i = 0; i < parts.Length; i++)
			f[i] = ToFloat(parts[i]);
		return f;
	}

	public static int ToInt(string s) { return (int)long.Parse(s, CultureInfo.InvariantCulture); }
	public static uint ToUInt(string s) { return uint.Parse(s, CultureInfo.InvariantCulture); }
	public static float ToFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}

// The readers' BinaryReader(Encoding.Unicode), little-endian, written the other way.
public class W : BinaryWriter
{
	public W(Stream s) : base(s, Encoding.Unicode)
	{
	}

	// SEBinaryReader.ReadBinaryString: u32 byte length (0 = empty), UTF-16LE characters, then a NUL character.
	public void Binstr(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			Write(0u);
			return;
		}
		Write((uint)(s.Length + 1) * 2);
		foreach (char c in s)
			Write((ushort)c);
		Write((ushort)0);
	}

	public static byte[] Bytes(Action<W> fill)
	{
		MemoryStream ms = new MemoryStream();
		using (W w = new W(ms))
			fill(w);
		return ms.ToArray();
	}
}
