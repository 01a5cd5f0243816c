using System;
using System.Collections.Generic;
using System.IO;

// TABLE/TABLE.HTB, as BF2Table.Load, BF2TableFolder.Load<T> and each element's Load read it.
public class Table
{
	// the element kinds by TABLE_ELEMENT_TYPE index
	public static readonly string[] Kinds = { "base", "env", "fish", "stage", "string", "equip", "data", "achievement" };
	static readonly string[] Langs = { "EN", "KO", "JA", "ZH", "TW" };

	class Folder
	{
		public int type;
		public uint id;
		public string name;
		public List<byte[]> elements = new List<byte[]>();
		public List<Folder> subs = new List<Folder>();
	}

	List<Folder> tops = new List<Folder>();
	Folder current;
	string[] chars = new string[5];
	List<Row> categories = new List<Row>();

	public bool Take(Row r)
	{
		if (r.key == "folder")
			AddFolder(r);
		else if (r.key == "chars")
			chars[Lang(r, r.Arg(0))] = Misc.Ranges(r, 1);
		else if (r.key == "category")
			categories.Add(r);
		else if (Array.IndexOf(Kinds, r.key) >= 0)
		{
			if (current == null || Kinds[current.type] != r.key)
				throw r.Error("not inside a '" + r.key + "' folder");
			current.elements.Add(W.Bytes(w => Element(w, r)));
		}
		else
			return false;
		return true;
	}

	static int Lang(Row r, string s)
	{
		int i = Array.IndexOf(Langs, s.ToUpperInvariant());
		return i >= 0 ? i : throw r.Error("language is one of EN KO JA ZH TW");
	}

	// folder KIND PATH [NAME]: PATH is the identities from the top folder down, e.g. 3/30101
	void AddFolder(Row r)
	{
		int type = Array.IndexOf(Kinds, r.Arg(0));
		if (type < 0)
			throw r.Error("unknown kind " + r.Arg(0));
		string[] path = r.Arg(1).Split('/');
		Folder f = new Folder { type = type, id = Row.ToUInt(path[^1]), name = r.args.Count > 2 ? r.args[2] : "" };
		Folder parent = tops.Find(t => t.type == type);
		if (path.Length == 1)
		{
			if (parent != null && parent.id != f.id)
				throw r.Error("a second top folder of one kind would wipe the first (BF2Table.Load)");
			if (parent == null)
				tops.Add(parent = f);
			current = parent;
		}
		else
		{
			if (parent == null || parent.id != Row.ToUInt(path[0]))
				throw r.Error("no top folder " + path[0]);
			for (int i = 1; i < path.Length - 1; i++)
				parent = parent.subs.Find(s => s.id == Row.ToUInt(path[i])) ?? throw r.Error("no folder " + path[i]);
			current = parent.subs.Find(s => s.id == f.id);
			if (current == null)
				parent.subs.Add(current = f);
		}
	}

	public byte[] Write()
	{
		Folder stages = tops.Find(t => t.type == 3);
		if (stages == null || (stages.id != 3 && !stages.subs.Exists(s => s.id == 3)))
			throw new FormatException("BF2Table.Load needs a stage folder of identity 3");
		return W.Bytes(w =>
		{
			w.Write(1);	// version
			w.Write(0);	// time
			w.Write(0);	// language
			w.Write(tops.Count);
			foreach (Folder f in tops)
			{
				w.Write(f.type);
				WriteFolder(w, f);
			}
			foreach (string s in chars)
			{
				w.Write(s == null ? 0 : s.Length);
				foreach (char c in s ?? "")
					w.Write((ushort)c);
			}
			w.Write(categories.Count);
			foreach (Row c in categories)
			{
				w.Write(Row.ToInt(c.Arg(0)));
				w.Write(c.args.Count - 1);
				for (int i = 1; i < c.args.Count; i++)
					w.Write(Row.ToUInt(c.args[i]));
			}
		});
	}

	static void WriteFolder(W w, Folder f)
	{
		w.Write(0);	// read and ignored
		w.Binstr(f.name);
		w.Write(f.id);
		w.Write(f.elements.Count);
		foreach (byte[] e in f.elements)
			w.Write(e);
		w.Write(f.subs.Count);
		foreach (Folder s in f.subs)
			WriteFolder(w, s);
	}

	static void Element(W w, Row r)
	{
		uint id = Row.ToUInt(r.Arg(0));
		string name = r.Str("name", r.Arg(0));
		switch (r.key)
		{
		case "base":
			w.Binstr(name);
			w.Write(id);
			break;
		case "env":
			Item(w, r);
			Res(w, r, name, id);
			break;
		case "fish":
			Array.ForEach(Grades(r, "weight"), w.Write);
			Array.ForEach(Grades(r, "length"), w.Write);
			String(w, r, "text");
			String(w, r, "title");
			w.Write(r.Int("ratio", 100));
			w.Write(r.Int("difficulty", 10));
			w.Write(r.Int("silhouette", 100));
			w.Write(r.Int("kind", 1));
			w.Write(r.Bool("key"));
			float[] coin = r.Floats("coin", 2, 0f);
			w.Write((int)coin[0]);
			w.Write((int)coin[1]);
			Res(w, r, name, id);
			break;
		case "stage":
			Item(w, r);
			w.Write(false);	// no tournament ticket
			w.Write((uint)r.Int("exp", 0));
			w.Write((uint)r.Int("theme", 0));
			w.Write((uint)r.Int("no", 0));
			w.Write((ushort)r.Int("closeup", 0));
			w.Write((uint)r.Int("clearexp", 0));
			w.Write((byte)r.Int("difficulty", 0));
			w.Write((byte)r.Int("grade", 0));
			w.Write((uint)r.Int("prev", 0));
			w.Write((uint)r.Int("sclass", 0));
			foreach (string s in new[] { "playtext", "text", "title", "difftext", "ingame" })
				String(w, r, s);
			Data(w, r, "", 0);
			Res(w, r, name, id);
			break;
		case "string":
			String(w, r, name, id, r.args.GetRange(1, r.args.Count - 1));
			break;
		case "equip":
			Res(w, r, name, id);
			float[] stats = r.Floats("stats", 19, 0f);
			for (int i = 0; i < 19; i++)
			{
				if (i == 14 || i == 17)
					w.Write((int)stats[i]);
				else
					w.Write(stats[i]);
			}
			Item(w, r);
			break;
		case "data":
			Data(w, r, name, id);
			break;
		case "achievement":
			foreach (string s in new[] { "text", "done", "title" })
				String(w, r, s);
			w.Write(r.Int("coin", 0));
			w.Write(r.Int("point", 0));
			string[] rewards = r.Str("reward", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
			w.Write(rewards.Length);
			foreach (string s in rewards)
			{
				w.Write(Row.ToUInt(s.Split(':')[0]));
				w.Write(Row.ToInt(s.Split(':')[1]));
			}
			w.Write(r.Int("goods", 0));
			w.Binstr(name);
			w.Write(id);
			break;
		}
	}

	// 7 grades of (min, max): all 14 numbers, or one pair for every grade
	static float[] Grades(Row r, string key)
	{
		float[] f = r.Floats(key, 14, 1f);
		if (r.Str(key, "").Split(',').Length == 2)
		{
			for (int i = 2; i < 14; i++)
				f[i] = f[i % 2];
		}
		return f;
	}

	// BF2TableResElement: base (name, id), resName, motion
	static void Res(W w, Row r, string name, uint id)
	{
		w.Binstr(name);
		w.Write(id);
		w.Binstr(r.Str("res", ""));
		w.Write((byte)r.Int("motion", 0));
	}

	// a STRING element held inside another: its text comes from option 'key' of the row
	static void String(W w, Row r, string key)
	{
		string text = r.Str(key, null);
		String(w, r, "", 0, text == null ? new List<string>() : new List<string> { text });
	}

	// BF2TableElementString: every language gets the same strings, font and size; a string row's option named by a
	// language (ko= ja= zh= tw=) gives that language one text of its own
	static void String(W w, Row r, string name, uint id, List<string> texts)
	{
		w.Binstr(name);
		w.Write(id);
		w.Write(r.Bool("forced"));
		w.Write(r.Hex("color", 0xFFFFFFFF));
		uint o = r.Hex("outline", 0xFF000000);	// written AARRGGBB, read with R in the low byte
		w.Write((o & 0xFF00FF00) | ((o >> 16) & 0xFF) | ((o & 0xFF) << 16));
		w.Write(0u);	// style, ignored
		w.Write((uint)r.Int("outlinestyle", 0));
		w.Write(r.Bool("rich"));
		w.Write((uint)r.Int("thickness", 0));
		w.Write(0u);	// skipped
		for (int lang = 0; lang < 5; lang++)
		{
			string own = id != 0 && lang > 0 ? r.Str(Langs[lang].ToLowerInvariant(), null) : null;
			List<string> these = own == null ? texts : new List<string> { own };
			w.Write(these.Count);
			w.Write((float)r.Int("size", 25));
			foreach (string t in these)
				w.Binstr(t);
			w.Write((sbyte)r.Int("font", 0));
		}
	}

	// BF2TableElementData: typed values from the row's positional tokens after the id
	static void Data(W w, Row r, string name, uint id)
	{
		w.Binstr(name);
		w.Write(id);
		w.Write(r.args.Count - 1);
		for (int i = 1; i < r.args.Count; i++)
		{
			int colon = r.args[i].IndexOf(':');
			string type = colon < 0 ? throw r.Error("a value is TYPE:VALUE, e.g. int:5") : r.args[i].Substring(0, colon);
			string[] v = r.args[i].Substring(colon + 1).Split(',');
			int t = Array.IndexOf(new[] { "int", "float", "rint", "rfloat", "sid", "text", "gain" }, type);
			w.Write(t >= 0 ? t : throw r.Error("unknown value type " + type));
			if (t != 4 && t != 5 && v.Length != new[] { 1, 1, 2, 2, 0, 0, 6 }[t])
				throw r.Error("wrong number of values in " + r.args[i]);
			if (t == 0 || t == 2)
				Array.ForEach(v, s => w.Write(Row.ToInt(s)));
			else if (t == 1 || t == 3)
				Array.ForEach(v, s => w.Write(Row.ToFloat(s)));
			else if (t == 4)
				w.Binstr(r.args[i].Substring(colon + 1));
			else if (t == 5)
				String(w, r, "", 0, new List<string> { r.args[i].Substring(colon + 1) });
			else
			{
				// gain:item,count,item,count,percent,goods
				w.Write(Row.ToUInt(v[0]));
				w.Write(Row.ToInt(v[1]));
				w.Write(Row.ToUInt(v[2]));
				w.Write(Row.ToInt(v[3]));
				w.Write(Row.ToFloat(v[4]));
				w.Write(Row.ToInt(v[5]));
			}
		}
		w.Binstr("");	// read and skipped
	}

	// bool [BF2TableElementItemInfo]: a row with buy= is an item
	static void Item(W w, Row r)
	{
		w.Write(r.Has("buy"));
		if (!r.Has("buy"))
			return;
		w.Write(r.Int("buy", 0));
		foreach (string s in new[] { "itemtext", "inventext", "itemname" })
			String(w, r, s);
		w.Binstr(r.Str("icon", ""));
		w.Write(r.Int("iconidx", 0));
		w.Write(r.Int("sell", 0));
		w.Write(r.Int("count", 0));
		w.Write(r.Bool("gift"));
		w.Write(r.Bool("spend"));
		w.Write(r.Bool("event"));
		w.Write(r.Int("cat", 0));
		w.Write(r.Int("goods", 0));
	}
}
