// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: a small working key-value store of
// ints and bools, kept in memory and written by Save() to a plain text file (nothing is obscured),
// which a later run reads back. Path is this stand-in's setting, for the host and the tests.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static string path = "ObscuredPrefs.txt";
        static Dictionary<string, int> values;

        /// <summary>The file that Save() writes; setting it reads that file back.</summary>
        public static string Path
        {
            get => path;
            set { path = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(path))
                        foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                            values[pair[0]] = int.Parse(pair[1]);
                }
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static bool GetBool(string key) => GetInt(key) != 0;
        public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
        public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value)); }
    }
}
