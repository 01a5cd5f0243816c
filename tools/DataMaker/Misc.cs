using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// SOUND/SOUND.DAT (SESoundTable.Load), a blank clip for each of its sounds, and TABLE/FONTCONTAINCHARS.DAT
// (SETextMesh.LoadContainCharacter).
public class Misc
{
	// enSoundType, the folders SESoundTable indexes
	public static readonly string[] SoundTypes = { "CHARACTER", "MONSTER", "NPC", "OBJECT", "GUI", "ETC" };

	SortedDictionary<int, Row>[] sounds = new SortedDictionary<int, Row>[SoundTypes.Length];
	List<string> fontChars = new List<string>();
	List<string> clips = new List<string>();

	public bool Take(Row r)
	{
		if (r.key == "sound")
		{
			int type = Array.IndexOf(SoundTypes, r.Arg(0).ToUpperInvariant());
			if (type < 0)
				throw r.Error("sound type is one of " + string.Join(" ", SoundTypes));
			string path = r.Arg(2);
			if (path.Length < 5 || path[path.Length - 4] != '.')
				throw r.Error("the path ends in a 3-letter extension, which the reader drops");
			sounds[type] ??= new SortedDictionary<int, Row>();
			sounds[type][Row.ToInt(r.Arg(1))] = r;
		}
		else if (r.key == "fontchars")
			fontChars.Add(Ranges(r, 0));
		else if (r.key == "clip")
			clips.Add(r.Arg(0));
		else
			return false;
		return true;
	}

	// RANGES: hex code points or FIRST-LAST ranges, e.g. 20-7E A9
	public static string Ranges(Row r, int first)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = first; i < r.args.Count; i++)
		{
			string[] ab = r.args[i].Split('-');
			int a = Convert.ToInt32(ab[0], 16);
			int b = Convert.ToInt32(ab[^1], 16);
			for (int c = a; c <= b; c++)
				sb.Append((char)c);
		}
		return sb.ToString();
	}

	public byte[] Sound()
	{
		return W.Bytes(w =>
		{
			w.Write(sounds.Length);
			foreach (SortedDictionary<int, Row> folder in sounds)
			{
				int count = folder == null || folder.Count == 0 ? 0 : folder.Keys.Max() + 1;
				w.Write(count);
				for (int i = 0; i < count; i++)
				{
					if (!folder.TryGetValue(i, out Row r))
					{
						w.Write(-1);
						continue;
					}
					w.Write(i);
					w.Binstr(r.Str("name", r.Arg(2)));
					w.Binstr(r.Arg(2));
					w.Write((sbyte)r.Int("loop", 0));
					w.Write((sbyte)r.Int("vol", 100));
					w.Write((short)r.Int("pan", 0));
					w.Write((short)r.Int("range", 0));
					w.Write(r.Bool("solid"));
					w.Write(r.Bool("dup"));
					w.Write(!r.Bool("stop"));	// read inverted: stop when the motion changes
				}
			}
		});
	}

	// Each sound's clip, a WAV at the path the table names less its extension (the path SESoundTable loads), and each
	// clip the code loads by its path
	public void Clips(Dictionary<string, byte[]> files)
	{
		foreach (string c in clips)
			files[c.ToUpperInvariant() + ".WAV"] = BlankWav();
		foreach (SortedDictionary<int, Row> folder in sounds)
			foreach (Row r in folder?.Values ?? Enumerable.Empty<Row>())
				files[r.Arg(2)[..^4].ToUpperInvariant() + ".WAV"] = BlankWav();
	}

	// A blank placeholder clip: a PCM WAV of a quarter second of silence (8000 Hz, 8 bits, mono)
	public static byte[] BlankWav()
	{
		const int rate = 8000, samples = rate / 4;
		return W.Bytes(w =>
		{
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			w.Write(36 + samples);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16);
			w.Write((short)1);	// PCM
			w.Write((short)1);	// channels
			w.Write(rate);
			w.Write(rate);	// bytes a second
			w.Write((short)1);	// bytes a sample
			w.Write((short)8);	// bits a sample
			w.Write(Encoding.ASCII.GetBytes("data"));
			w.Write(samples);
			for (int i = 0; i < samples; i++)
				w.Write((byte)0x80);	// silence, 8-bit samples being unsigned
		});
	}

	// u16 characters; 0xFFFF, LAST after a character adds every character up to LAST
	public byte[] FontChars()
	{
		string all = string.Concat(fontChars);
		return W.Bytes(w =>
		{
			for (int i = 0; i < all.Length; i++)
			{
				int j = i;
				while (j + 1 < all.Length && all[j + 1] == all[j] + 1)
					j++;
				w.Write((ushort)all[i]);
				if (j > i)
				{
					w.Write((ushort)0xFFFF);
					w.Write((ushort)all[j]);
				}
				i = j;
			}
		});
	}
}
