// The program: dotnet run --project host -- [SCRIPT|-] [--save DIR] [--gls URL] [--resources DIR]
// Starts the game at INTRO and plays the input script (a file, or stdin when none or "-"), then closes.
using System;
using System.Collections.Generic;
using System.IO;

namespace BF2
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string script = null, save = null, gls = null, resources = null;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--save": save = value; i++; break;
					case "--gls": gls = value; i++; break;
					case "--resources": resources = value; i++; break;
					default:
						if (args[i].StartsWith("--") || script != null)
						{
							Console.Error.WriteLine("usage: Host [SCRIPT|-] [--save DIR] [--gls URL] [--resources DIR]");
							return 2;
						}
						script = args[i];
						break;
				}
			}
			if (script != null && script != "-" && !File.Exists(script))
			{
				Console.Error.WriteLine("no script " + script);
				return 2;
			}
			TextReader input = script == null || script == "-" ? Console.In : new StreamReader(script);
			string folder = save ?? Path.Combine(Path.GetTempPath(), "bf2-save-" + Guid.NewGuid().ToString("N"));
			try
			{
				Game.Out.WriteLine("== save " + folder + ", GLS " + (gls ?? Game.DefaultGlsUrl));
				Game.Start(resources, folder, gls);
				Game.Run(Lines(input));
				Game.Stop();
				return 0;
			}
			catch (FormatException e)
			{
				Console.Error.WriteLine(script + ": " + e.Message);
				return 2;
			}
			finally
			{
				input.Dispose();
				if (save == null && Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
			}
		}

		static IEnumerable<string> Lines(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				yield return line;
			}
		}
	}
}
