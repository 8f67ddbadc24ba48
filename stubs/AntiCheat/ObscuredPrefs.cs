// Stand-in for the anti-cheat toolkit's ObscuredPrefs: whole numbers kept by key in a plain file, so
// they survive a restart of the game.
using System;
using System.Collections.Generic;
using System.IO;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Where the prefs are kept; tests point it at their own file.
		/// </summary>
		public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "gem-stack-prefs.txt");

		internal static string _cryptoKey;

		public static void SetNewCryptoKey(string newKey)
		{
			_cryptoKey = newKey;
		}

		/// <summary>
		/// The value kept under the key, or 0 when there is none.
		/// </summary>
		public static int GetInt(string key)
		{
			int value;
			return Read().TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in prefs)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, lines);
		}

		static Dictionary<string, int> Read()
		{
			Dictionary<string, int> prefs = new Dictionary<string, int>();
			if(File.Exists(FilePath))
			{
				foreach(string line in File.ReadAllLines(FilePath))
				{
					int split = line.LastIndexOf('=');
					prefs[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
				}
			}
			return prefs;
		}
	}
}
