using System;
using System.Collections.Generic;

// MAPS/<NAME>.BFS, as BF2Stage.Load, BF2Stage_Map.Load and the cell, BGM, layer and environment Loads read it.
public class Maps
{
	// BF2STAGE_LAYER: a layer's name must parse as one of these
	static readonly string[] Layers = { "BG", "B3", "B2", "B1", "B0_5", "C", "F1", "F1_5", "F2", "MINIGAME" };

	class Map
	{
		public Row row;
		public Row cells;
		public List<Row> casts = new List<Row>();
		public List<Row> bgms = new List<Row>();
		public List<List<Row>> layers = new List<List<Row>>();	// the layer row, then its objects
	}

	class Bfs
	{
		public Row row;
		public List<Map> maps = new List<Map>();
	}

	List<Bfs> all = new List<Bfs>();
	Bfs bfs;

	public bool Take(Row r)
	{
		if (r.key == "bfs")
		{
			bfs = new Bfs { row = r };
			all.Add(bfs);
			return true;
		}
		if (Array.IndexOf(new[] { "map", "cells", "cast", "bgm", "layer", "place" }, r.key) < 0)
			return false;
		if (bfs == null)
			throw r.Error("no 'bfs' file before it");
		if (r.key == "map" || bfs.maps.Count == 0)
			bfs.maps.Add(new Map { row = r.key == "map" ? r : new Row() });
		Map m = bfs.maps[^1];
		if (r.key == "cells")
			m.cells = r;
		else if (r.key == "cast")
			m.casts.Add(m.cells != null ? r : throw r.Error("no 'cells' before it"));
		else if (r.key == "bgm")
			m.bgms.Add(r);
		else if (r.key == "layer")
		{
			if (Array.IndexOf(Layers, r.Arg(0).ToUpperInvariant()) < 0)
				throw r.Error("a layer is one of " + string.Join(" ", Layers));
			m.layers.Add(new List<Row> { r });
		}
		else if (r.key == "place")
			(m.layers.Count > 0 ? m.layers[^1] : throw r.Error("no 'layer' before it")).Add(r);
		return true;
	}

	public void Files(Dictionary<string, byte[]> files)
	{
		foreach (Bfs b in all)
		{
			files["MAPS/" + b.row.Arg(0).ToUpperInvariant() + ".BFS"] = W.Bytes(w => Write(w, b));
			// each music's clip, a WAV where BF2Stage.SetBGM loads it: Sound/BGM/FILE less its extension
			foreach (Map m in b.maps)
				foreach (Row r in m.bgms)
					files["SOUND/BGM/" + (r.Arg(0).Contains('.') ? r.Arg(0)[..^4] : r.Arg(0)).ToUpperInvariant() + ".WAV"] = Misc.BlankWav();
		}
	}

	static void Write(W w, Bfs b)
	{
		w.Write(1);	// version
		w.Binstr(b.row.Str("title", b.row.Arg(0)));
		w.Binstr(b.row.Str("text", ""));
		w.Binstr(b.row.Str("dev", ""));
		w.Write((uint)b.row.Int("theme", 0));
		w.Write((uint)b.row.Int("no", 0));
		w.Write(b.maps.Count);
		for (int i = 0; i < b.maps.Count; i++)
		{
			Map m = b.maps[i];
			w.Write(i);
			w.Write(0);	// read and unused
			Cells(w, m);
			w.Write(m.row.Int("bgmtype", 0));
			w.Write(m.row.Bool("bgmrepeat"));
			w.Write(m.bgms.Count);
			foreach (Row r in m.bgms)
			{
				w.Write(r.Float("stay", 0f));
				w.Write((uint)r.Int("repeat", 0));
				w.Binstr(r.Arg(0));
			}
			w.Write(m.layers.Count);
			foreach (List<Row> layer in m.layers)
			{
				w.Binstr(layer[0].Arg(0));
				w.Write(layer[0].Float("width", 960f));
				w.Write(layer[0].Float("persp", 0f));
				w.Write(layer.Count - 1);
				for (int j = 1; j < layer.Count; j++)
					Place(w, layer[j]);
			}
			w.Write(m.row.Int("weather", 0));
			w.Write(m.row.Int("time", 0));
		}
	}

	// BF2Stage_Cell: cell i is at (i % 32, i / 32); 'cast' rows make a rectangle castable, with fish
	static void Cells(W w, Map m)
	{
		Row c = m.cells ?? new Row();
		float[] nibble = c.Floats("nibble", 2, 0f);
		w.Write((int)nibble[0]);
		w.Write((int)nibble[1]);
		w.Write((byte)c.Int("active", 0));
		int count = c.args.Count > 0 ? Row.ToInt(c.Arg(0)) : 0;
		w.Write(count);
		for (int i = 0; i < count; i++)
		{
			Row cast = m.casts.FindLast(r => Inside(r, i % 32, i / 32));
			w.Write(cast != null);
			w.Write((byte)(cast?.Int("depth", 0) ?? 0));
			w.Write(cast != null && cast.Bool("group"));
			string[] fish = cast == null ? new string[0] : cast.Str("fish", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
			w.Write(fish.Length);
			foreach (string f in fish)
			{
				string[] p = f.Split(':');
				w.Write(Row.ToUInt(p[0]));
				w.Write((byte)(p.Length > 1 ? Row.ToInt(p[1]) : 100));
				w.Write((byte)(p.Length > 2 ? Row.ToInt(p[2]) : 0));
			}
		}
	}

	// cast X1-X2,Y1-Y2
	static bool Inside(Row r, int x, int y)
	{
		string[] xy = r.Arg(0).Split(',');
		string[] xs = xy[0].Split('-');
		string[] ys = xy[^1].Split('-');
		return x >= Row.ToInt(xs[0]) && x <= Row.ToInt(xs[^1]) && y >= Row.ToInt(ys[0]) && y <= Row.ToInt(ys[^1]);
	}

	// BF2Stage_Map_LayerInfo: 40 bytes
	static void Place(W w, Row r)
	{
		string id = r.Arg(0);
		w.Write(Row.ToUInt(id));
		w.Write((uint)r.Int("type", id[0] - '0'));	// the table folder type, by default the id's leading digit
		w.Write(0u);	// read and unused
		w.Write(r.Hex("color", 0xFFFFFFFF));	// bytes b, g, r, a
		float[] scale = r.Floats("scale", 2, 1f);
		float[] pos = r.Floats("pos", 2, 0f);
		w.Write(scale[0]);
		w.Write(scale[1]);
		w.Write(pos[0]);
		w.Write(pos[1]);
		w.Write(r.Float("angle", 0f));
		w.Write(r.Float("start", 0f));
	}
}
