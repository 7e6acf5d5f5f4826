// Part of the unit and service stand-ins: the key=value files that hold their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PWGGlobals
{
    internal static class KeyFile
    {
        public static Dictionary<string, string> Read(string path)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path)) return d;
            foreach (string line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0) d[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return d;
        }

        public static string Get(string path, string key, string def = "")
        {
            string v;
            return Read(path).TryGetValue(key, out v) ? v : def;
        }

        public static void Set(string path, string key, string value)
        {
            var d = Read(path);
            d[key] = value;
            File.WriteAllLines(path, d.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>The folder an environment variable names, or null when there is none.</summary>
        public static string Folder(string variable)
        {
            string d = Environment.GetEnvironmentVariable(variable);
            return !string.IsNullOrEmpty(d) && Directory.Exists(d) ? d : null;
        }

        /// <summary>Every file below a folder, by its relative name with backslashes, with its bytes.</summary>
        public static IEnumerable<KeyValuePair<string, byte[]>> Files(string root)
        {
            if (!Directory.Exists(root)) yield break;
            foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(x => x))
                yield return new KeyValuePair<string, byte[]>(f.Substring(root.Length).TrimStart('/').Replace('/', '\\'), File.ReadAllBytes(f));
        }

        /// <summary>A path given with backslashes, under a folder of this machine.</summary>
        public static string Under(string folder, string path)
        {
            return Path.Combine(folder, path.Replace('\\', '/').TrimStart('/'));
        }

        public static uint Crc32(byte[] data)
        {
            return (uint)new Ionic.Crc.CRC32().GetCrc32(new MemoryStream(data));
        }
    }
}
