using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

// DataMaker: reads the readable list (data.txt beside this file; its top comment tells the format) and writes
// the binary data the game's own readers load into the Resources folder:
//   dotnet run --project tools/DataMaker [LIST [OUTDIR]]      (from the project root; OUTDIR defaults to ./Resources)
// Each file is written as Resources/<UPPER PATH>.bytes, which Resources.Load finds as "<UPPER PATH>", the path
// SEBinaryReader.GetBinaryReaderFromResources asks for; a sound's clip as Resources/<UPPER PATH>.WAV, an AudioClip.
public static class Program
{
	public static int Main(string[] args)
	{
		string list = args.Length > 0 ? args[0] : Path.Combine(Path.GetDirectoryName(Here()), "data.txt");
		string outDir = args.Length > 1 ? args[1] : "Resources";
		Table table = new Table();
		Maps maps = new Maps();
		Misc misc = new Misc();
		Art art = new Art();
		try
		{
			string[] lines = File.ReadAllLines(list);
			for (int i = 0; i < lines.Length; i++)
			{
				string t = lines[i].Trim();
				if (t.Length == 0 || t.StartsWith("#"))
					continue;
				Row r = Row.Parse(t, i + 1);
				if (!table.Take(r) && !maps.Take(r) && !misc.Take(r) && !art.Take(r))
					throw r.Error("unknown keyword");
			}
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			files["TABLE/TABLE.HTB"] = table.Write();
			files["SOUND/SOUND.DAT"] = misc.Sound();
			files["TABLE/FONTCONTAINCHARS.DAT"] = misc.FontChars();
			misc.Clips(files);
			maps.Files(files);
			art.Files(files);
			foreach (KeyValuePair<string, byte[]> f in files)
			{
				string path = Path.Combine(outDir, f.Key + (f.Key.EndsWith(".WAV") ? "" : ".bytes"));
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, f.Value);
				Console.WriteLine(path + " (" + f.Value.Length + " bytes)");
			}
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(list + ": " + e.Message);
			return 1;
		}
	}

	static string Here([CallerFilePath] string path = "")
	{
		return path;
	}
}
