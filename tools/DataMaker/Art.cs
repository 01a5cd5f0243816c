using System;
using System.Collections.Generic;
using static AniIspWriter;

// The placeholder art, blank .ISP and .ANI files written through AniIsp.cs:
//   isp PATH [motions=1 size=64,64 col=0]: one white sprite of that size with a full-size collision box of type col,
//     and that many single-frame motions, all showing it; at=MOTION:X:Y,... shows it in motion MOTION moved by X,Y
//     (its centre from the motion's origin)
//   ani PATH [anims=1 tracks=MAIN isp=DATA/HELPER/BLANK.ISP motion=0 length=0 pos=0,0 event=...]: that many animations,
//     each with the named tracks linking motion 'motion' of the ISP at frame 0 (and again at frame 'length', its last
//     frame), placed at pos (pixels from the animation's origin; one X,Y for every track, or one a track in order);
//     links=PATH,... one a track in order: the isp row whose motion it links, or an ani row it links as a clip playing
//     its animation 'motion' (empty: the isp option)
//     event=ANIM:FRAME:custom:A:B | ANIM:FRAME:sound:TYPE:INDEX | ANIM:FRAME:volume:TYPE:INDEX:PERCENT, comma-separated,
//     ANIM a number or * for every animation
//     at=ANIM:X:Y,... moves every track of animation ANIM by X,Y
public class Art
{
	List<Row> rows = new List<Row>();

	public bool Take(Row r)
	{
		if (r.key != "isp" && r.key != "ani")
			return false;
		rows.Add(r);
		return true;
	}

	public void Files(Dictionary<string, byte[]> files)
	{
		HashSet<string> isps = new HashSet<string>(), anis = new HashSet<string>();
		foreach (Row r in rows)
		{
			(r.key == "isp" ? isps : anis).Add(r.Arg(0).ToUpperInvariant());
		}
		foreach (Row r in rows)
		{
			string path = r.Arg(0).ToUpperInvariant();
			if (r.key == "isp")
				files[path] = Isp(BlankIsp(r));
			else
			{
				string isp = r.Str("isp", "DATA/HELPER/BLANK.ISP").ToUpperInvariant();
				if (!isps.Contains(isp))
					throw r.Error("no 'isp " + isp + "' row");
				files[path] = Ani(BlankAni(r, isp, isps, anis));
			}
		}
	}

	static IspFile BlankIsp(Row r)
	{
		float[] size = r.Floats("size", 2, 64f);
		IspFile isp = new IspFile();
		Sprite s = new Sprite { W = size[0], H = size[1] };
		s.Boxes.Add(Box.Full(size[0], size[1], r.Int("col", 0)));
		isp.Sprites.Add(s);
		string[] moves = r.Str("at", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < r.Int("motions", 1); i++)
		{
			string[] at = Array.Find(moves, m => Row.ToInt(m.Split(':')[0]) == i)?.Split(':') ?? new[] { "", "0", "0" };
			MotionFrame f = new MotionFrame();
			f.Sets.Add(new FrameSet { MoveX = Row.ToFloat(at[1]), MoveY = Row.ToFloat(at[2]) });
			Motion m = new Motion();
			m.Frames.Add(f);
			isp.Motions.Add(m);
		}
		return isp;
	}

	static AniFile BlankAni(Row r, string isp, HashSet<string> isps, HashSet<string> anis)
	{
		AniFile ani = new AniFile();
		ani.Sprites.Add(isp);
		int length = r.Int("length", 0);
		string[] tracks = r.Str("tracks", "MAIN").Split(',');
		float[] pos = r.Floats("pos", 2 * tracks.Length, 0f);
		bool each = r.Str("pos", "").Split(',').Length > 2;
		string[] links = r.Str("links", "").Split(',');
		string[] events = r.Str("event", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		string[] moves = r.Str("at", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < r.Int("anims", 1); i++)
		{
			Animation a = new Animation();
			string[] at = Array.Find(moves, m => Row.ToInt(m.Split(':')[0]) == i)?.Split(':') ?? new[] { "", "0", "0" };
			for (int k = 0; k < tracks.Length; k++)
			{
				Track t = new Track { Name = tracks[k] };
				string link = k < links.Length ? links[k].ToUpperInvariant() : "";
				if (link.Length > 0)
				{
					List<string> lib = isps.Contains(link) ? ani.Sprites : anis.Contains(link) ? ani.Clips : throw r.Error("no isp or ani row " + link);
					if (!lib.Contains(link))
						lib.Add(link);
					t.LinkType = lib == ani.Sprites ? 0 : 1;
					t.LinkIndex = lib.IndexOf(link);
				}
				float x = pos[each ? 2 * k : 0] + Row.ToFloat(at[1]), y = pos[each ? 2 * k + 1 : 1] + Row.ToFloat(at[2]);
				t.Keys.Add(new Key { LinkMotion = r.Int("motion", 0), PosX = x, PosY = y });
				if (length > 0)
					t.Keys.Add(new Key { Frame = length, LinkMotion = r.Int("motion", 0), PosX = x, PosY = y });
				a.Tracks.Add(t);
			}
			foreach (string e in events)
			{
				string[] p = e.Split(':');
				if (p.Length < 5 || (p[0] != "*" && Row.ToInt(p[0]) != i))
					continue;
				int kind = Array.IndexOf(new[] { "sound", "volume", "custom" }, p[2]);
				Event ev = new Event { Type = kind >= 0 ? kind : throw r.Error("event kind is sound, volume or custom"), Frame = Row.ToInt(p[1]) };
				if (kind == 2)
				{
					ev.Custum1 = Row.ToInt(p[3]);
					ev.Custum2 = Row.ToInt(p[4]);
				}
				else
				{
					int type = Array.IndexOf(Misc.SoundTypes, p[3].ToUpperInvariant());
					ev.SoundType = type >= 0 ? type : Row.ToInt(p[3]);
					ev.SoundIndex = Row.ToInt(p[4]);
					ev.Volume = p.Length > 5 ? Row.ToInt(p[5]) : 100;
				}
				a.Events.Add(ev);
			}
			ani.Animations.Add(a);
		}
		return ani;
	}
}
