using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

// Writes the engine's sprite (.ISP) and animation (.ANI) files in the layout src's SprMotManager reads
// (SpriteData, AniLib, AnimationData, AniTrack, AniKey, AnimationEventBase). Little-endian; "binstr" = u32 byte length
// (0 = empty), then UTF-16LE characters and a NUL, as SEBinaryReader.ReadBinaryString reads it.
//
// API (the file model is nested here; `using static AniIspWriter;` names it short):
//   byte[] AniIspWriter.Isp(IspFile)  void WriteIsp(string file, IspFile)
//   byte[] AniIspWriter.Ani(AniFile)  void WriteAni(string file, AniFile)
//   IspFile     { Textures = 1; Sprites; Motions }  (textures by count only: the game makes blank placeholders)
//   Sprite      { W, H (pixels); U0, V0, U1, V1 (UV from the top left: left, top, right, bottom; default 0 0 1 1); Texture; Blend (1 normal, 2 additive); Boxes }
//   Box         { X0, Y0 .. X3, Y3 (corners, pixels around the sprite centre); ColType }  Box.Full(w, h, colType) = the whole sprite
//   Motion      { Frames }  MotionFrame { Delay (a frame lasts Delay + 1 ticks); Sets }  FrameSet { Sprite; MoveX, MoveY }
//   AniFile     { Sprites (ISP paths, e.g. "DATA/07_UI/X.ISP"); Clips (ANI paths); MaxTrack (raised to the most tracks); Animations }
//   Animation   { Tracks; Events (written in frame order); Left, Top, Right, Bottom (boundaryRect); SortLinkTracks (null = parents before children, found from Track.LinkTrack) }
//   Track       { Name; LinkType (0 sprite of Sprites, 1 clip of Clips, 2 particle); LinkIndex; LinkTrack (parent, -1); MotionContinues; Grid (null); Guide (null); Keys (frame order; keys[0] at frame 0 shows at start) }
//   Key         { Frame; LinkMotion (-1 hides); LinkLoopCount (0 = forever); Tween; SmoothLevel; PosX, PosY; GizimoX, GizimoY; ScaleX, ScaleY (1); Angle (degrees); U, V; SpeedU, SpeedV;
//                 ScaleMovePosX, ScaleMovePosY; WeightPosX, WeightPosY; R, G, B, A (1) }
//   Grid        { RangeStart, RangeEnd; WidthSplit, HeightSplit; MinWeight, MaxWeight; WeightType; LinearGizimoX, LinearGizimoY }
//   Guide       { AutoAngle; SmoothLevel; Points: each { inX, inY, x, y, outX, outY } (Bezier control point: in handle, point, out handle) }
//   Event       { Type (0 sound, 1 volume change, 2 custum); Frame; SoundType, SoundIndex (enSoundType, Sound.dat index); MotionLoop, Delay (sound); Volume (percent); Loop; Custum1, Custum2 }
public static class AniIspWriter
{
	public const int VERSION = 1;

	public class IspFile
	{
		public int Textures = 1;
		public List<Sprite> Sprites = new List<Sprite>();
		public List<Motion> Motions = new List<Motion>();
	}

	public class Sprite
	{
		public float W, H;
		public float U0 = 0f, V0 = 0f, U1 = 1f, V1 = 1f;
		public int Texture;
		public int Blend = 1;
		public List<Box> Boxes = new List<Box>();
	}

	public class Box
	{
		public float X0, Y0, X1, Y1, X2, Y2, X3, Y3;
		public int ColType;

		public static Box Full(float w, float h, int colType)
		{
			return new Box { X0 = -w / 2, Y0 = -h / 2, X1 = w / 2, Y1 = -h / 2, X2 = w / 2, Y2 = h / 2, X3 = -w / 2, Y3 = h / 2, ColType = colType };
		}
	}

	public class Motion
	{
		public List<MotionFrame> Frames = new List<MotionFrame>();
	}

	public class MotionFrame
	{
		public int Delay;
		public List<FrameSet> Sets = new List<FrameSet>();
	}

	public class FrameSet
	{
		public int Sprite;
		public float MoveX, MoveY;
	}

	public class AniFile
	{
		public List<string> Sprites = new List<string>();
		public List<string> Clips = new List<string>();
		public int MaxTrack;
		public List<Animation> Animations = new List<Animation>();
	}

	public class Animation
	{
		public List<Track> Tracks = new List<Track>();
		public List<Event> Events = new List<Event>();
		public float Left, Top, Right, Bottom;
		public List<int> SortLinkTracks;
	}

	public class Track
	{
		public string Name = "";
		public int LinkType;
		public int LinkIndex;
		public int LinkTrack = -1;
		public bool MotionContinues;
		public Grid Grid;
		public Guide Guide;
		public List<Key> Keys = new List<Key>();
	}

	public class Key
	{
		public int Frame;
		public int LinkMotion;
		public byte LinkLoopCount;
		public bool Tween;
		public int SmoothLevel;
		public float PosX, PosY, GizimoX, GizimoY;
		public float ScaleX = 1f, ScaleY = 1f, Angle;
		public float U, V, SpeedU, SpeedV;
		public float ScaleMovePosX, ScaleMovePosY, WeightPosX, WeightPosY;
		public float R = 1f, G = 1f, B = 1f, A = 1f;
	}

	public class Grid
	{
		public short RangeStart, RangeEnd;
		public int WidthSplit = 2, HeightSplit = 2;
		public float MinWeight, MaxWeight;
		public sbyte WeightType;
		public float LinearGizimoX, LinearGizimoY;
	}

	public class Guide
	{
		public bool AutoAngle;
		public int SmoothLevel;
		public List<float[]> Points = new List<float[]>();
	}

	public class Event
	{
		public int Type;
		public int Frame;
		public int SoundType, SoundIndex;
		public int MotionLoop, Delay;
		public int Volume = 100;
		public bool Loop;
		public int Custum1, Custum2;
	}

	public static void WriteIsp(string file, IspFile isp) { File.WriteAllBytes(file, Isp(isp)); }
	public static void WriteAni(string file, AniFile ani) { File.WriteAllBytes(file, Ani(ani)); }

	// "ISP\0", i32 version, i32 textures, i32 n × sprite, i32 n × motion
	public static byte[] Isp(IspFile isp)
	{
		return Bytes(w =>
		{
			Header(w, "ISP");
			w.Write(isp.Textures);
			w.Write(isp.Sprites.Count);
			foreach (Sprite s in isp.Sprites)
			{
				Floats(w, s.W, s.H, s.U0, s.V0, s.U1, s.V1);
				w.Write(s.Texture);
				w.Write(s.Blend);
				w.Write(s.Boxes.Count);
				foreach (Box b in s.Boxes)
				{
					Floats(w, b.X0, b.Y0, b.X1, b.Y1, b.X2, b.Y2, b.X3, b.Y3);
					w.Write(b.ColType);
				}
			}
			w.Write(isp.Motions.Count);
			foreach (Motion m in isp.Motions)
			{
				w.Write(m.Frames.Count);
				foreach (MotionFrame f in m.Frames)
				{
					w.Write(f.Delay);
					w.Write(f.Sets.Count);
					foreach (FrameSet fs in f.Sets)
					{
						w.Write(fs.Sprite);
						Floats(w, fs.MoveX, fs.MoveY);
					}
				}
			}
		});
	}

	// "ANI\0", i32 version, library (i32 n × binstr ISP, i32 n × binstr ANI), i32 maxTrack, i32 n × animation
	public static byte[] Ani(AniFile ani)
	{
		return Bytes(w =>
		{
			Header(w, "ANI");
			w.Write(ani.Sprites.Count);
			foreach (string path in ani.Sprites)
				BinStr(w, path);
			w.Write(ani.Clips.Count);
			foreach (string path in ani.Clips)
				BinStr(w, path);
			w.Write(Math.Max(ani.MaxTrack, ani.Animations.Select(a => a.Tracks.Count).DefaultIfEmpty(0).Max()));
			w.Write(ani.Animations.Count);
			foreach (Animation a in ani.Animations)
				WriteAnimation(w, a);
		});
	}

	// i32 n × track, i32 n × event, f32 boundaryRect L T R B, i32 n × i32 sortLinkTrack
	static void WriteAnimation(BinaryWriter w, Animation a)
	{
		w.Write(a.Tracks.Count);
		foreach (Track t in a.Tracks)
			WriteTrack(w, t);

		List<Event> events = a.Events.OrderBy(e => e.Frame).ToList();
		w.Write(events.Count);
		foreach (Event e in events)
		{
			w.Write(e.Type);
			w.Write(e.Frame);
			switch (e.Type)
			{
				case 0:	// AnimationEventSound
					w.Write((sbyte)e.SoundType);
					w.Write(e.SoundIndex);
					w.Write((sbyte)e.MotionLoop);
					w.Write((ushort)e.Delay);
					w.Write(e.Loop);
					break;
				case 1:	// AnimationEventVolumeChange
					w.Write((sbyte)e.SoundType);
					w.Write(e.SoundIndex);
					w.Write((sbyte)e.Volume);
					w.Write(e.Loop);
					break;
				case 2:	// AnimationEventCustum
					w.Write(e.Custum1);
					w.Write(e.Custum2);
					w.Write(e.Loop);
					break;
				default:
					throw new ArgumentException("animation event type " + e.Type + " is not 0 (sound), 1 (volume) or 2 (custum)");
			}
		}

		Floats(w, a.Left, a.Top, a.Right, a.Bottom);

		List<int> sort = a.SortLinkTracks ?? SortLinkTracks(a.Tracks);
		w.Write(sort.Count);
		foreach (int i in sort)
			w.Write(i);
	}

	// binstr name, i32 linkType, i32 linkIndex, i32 linkTrack, bool motionContinues, bool grid [..], bool guide [..], i32 n × key
	static void WriteTrack(BinaryWriter w, Track t)
	{
		BinStr(w, t.Name);
		w.Write(t.LinkType);
		w.Write(t.LinkIndex);
		w.Write(t.LinkTrack);
		w.Write(t.MotionContinues);

		w.Write(t.Grid != null);
		if (t.Grid != null)
		{
			Grid g = t.Grid;
			w.Write(g.RangeStart);
			w.Write(g.RangeEnd);
			w.Write(g.WidthSplit);
			w.Write(g.HeightSplit);
			Floats(w, g.MinWeight, g.MaxWeight);
			w.Write(g.WeightType);
			Floats(w, g.LinearGizimoX, g.LinearGizimoY);
		}

		w.Write(t.Guide != null);
		if (t.Guide != null)
		{
			w.Write(t.Guide.AutoAngle);
			w.Write(t.Guide.SmoothLevel);
			w.Write(t.Guide.Points.Count);
			foreach (float[] p in t.Guide.Points)
			{
				if (p.Length != 6)
					throw new ArgumentException("a guide point is 6 numbers: inX inY x y outX outY");
				Floats(w, p);
			}
		}

		if (t.Keys.Count == 0)
			throw new ArgumentException("track " + t.Name + " has no key");
		w.Write(t.Keys.Count);
		foreach (Key k in t.Keys.OrderBy(k => k.Frame))
		{
			w.Write(k.Frame);
			w.Write(k.LinkMotion);
			w.Write(k.LinkLoopCount);
			w.Write(k.Tween);
			w.Write(k.SmoothLevel);
			Floats(w, k.PosX, k.PosY, k.GizimoX, k.GizimoY, k.ScaleX, k.ScaleY, k.Angle, k.U, k.V, k.SpeedU, k.SpeedV,
				k.ScaleMovePosX, k.ScaleMovePosY, k.WeightPosX, k.WeightPosY, k.R, k.G, k.B, k.A);
		}
	}

	// The tracks that have a parent, each after its parent's chain (AnimationPlay multiplies them in this order).
	static List<int> SortLinkTracks(List<Track> tracks)
	{
		List<int> sort = new List<int>();
		for (int i = 0; i < tracks.Count; i++)
			AddLinked(tracks, i, sort, 0);
		return sort;
	}

	static void AddLinked(List<Track> tracks, int i, List<int> sort, int depth)
	{
		int parent = tracks[i].LinkTrack;
		if (parent < 0 || sort.Contains(i))
			return;
		if (parent >= tracks.Count || depth > tracks.Count)
			throw new ArgumentException("track " + tracks[i].Name + " links a missing track or a loop");
		AddLinked(tracks, parent, sort, depth + 1);
		sort.Add(i);
	}

	static void Header(BinaryWriter w, string tag)
	{
		w.Write(Encoding.ASCII.GetBytes(tag));
		w.Write((byte)0);
		w.Write(VERSION);
	}

	static void BinStr(BinaryWriter w, string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			w.Write(0u);
			return;
		}
		byte[] chars = Encoding.Unicode.GetBytes(s + "\0");
		w.Write((uint)chars.Length);
		w.Write(chars);
	}

	static void Floats(BinaryWriter w, params float[] values)
	{
		foreach (float f in values)
			w.Write(f);
	}

	static byte[] Bytes(Action<BinaryWriter> fill)
	{
		MemoryStream ms = new MemoryStream();
		using (BinaryWriter w = new BinaryWriter(ms))
			fill(w);
		return ms.ToArray();
	}
}
