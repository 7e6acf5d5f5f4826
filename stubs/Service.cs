// Stand-in for the online service and its client library (PWGSERVICE, MD5COMPUTE). No service can
// be had here: it is a folder named by the PWG_SERVICE environment variable (no variable or no
// folder = no internet). It holds service.ini (FW = the firmware number offered, in hex;
// Groups.<owner> = the owner's groups; Disabled.<group> = the protocols that group disables),
// files/ (what the download list offers, by relative path), test/ (test protocols),
// installers/<name>/ (an updater or installer, when one is offered), cfg/<SN>.cfg (a pending
// configuration), registered.txt (the registered serial numbers) and log.txt, where every
// statistics and log call is appended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PWGGlobals;

namespace MD5COMPUTE
{
    public class MD5Comp
    {
        public static string Hash(byte[] data)
        {
            using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
        }

        /// <summary>True when the MD5 of the data differs from the given one.</summary>
        public bool Compare(byte[] data, string md5) { return !Hash(data).Equals(md5, StringComparison.OrdinalIgnoreCase); }
    }
}

namespace PWGSERVICE
{
    public struct s_UPDFILEINFO { public string Name; public uint CRC32; public string MD5; }
    public struct s_GROUP { public string Name; public string[] DisabledProtocols; }

    public class PWGServiceClient
    {
        public const int NO_INTERNET = -7, NOTHING_OFFERED = -9, NOT_FOUND = -2;
        Interface.ITranslate loc;
        string productID = "", packageID = "";

        static string Folder { get { return KeyFile.Folder("PWG_SERVICE"); } }

        static string Ini { get { return Path.Combine(Folder, "service.ini"); } }

        public void SetTranslate(Interface.ITranslate t) { loc = t; }
        public void SetMessageHandle(IntPtr handle) { }
        public bool IsConnected() { return Folder != null; }
        public void SetProductID(string sn) { productID = sn; }
        public void SetPackageID(string name) { packageID = name; }
        public string GetIpAdress() { return IsConnected() ? KeyFile.Get(Ini, "IP", "N/D") : "N/D"; }

        public string ErrorText(int code) { return code == NO_INTERNET ? loc.GetString("IDS_NEED_INTERNET") : loc.GetString("IDS_COMM_ERROR", code); }

        int Log(string call, params object[] args)
        {
            if (!IsConnected()) return NO_INTERNET;
            File.AppendAllText(Path.Combine(Folder, "log.txt"), DateTime.Now.ToString("s") + " " + call + " " + string.Join(" | ", args) + "\n");
            return 0;
        }

        public int SendLOG(string sn, string subject, string text) { return Log("SendLOG", sn, subject, text); }
        public int Sfbk(string sn, string code) { return Log("Sfbk", sn, code); }
        public int UploadSwFmwStatistics(string appVersion, string swVersion) { return Log("UploadSwFmwStatistics", productID, packageID, appVersion, swVersion); }
        public int UploadFileSystemNandVersions(string sn, string fs, string nand) { return Log("UploadFileSystemNandVersions", sn, fs, nand); }
        public int UploadDbDiffStatistics(string owner, string database) { return Log("UploadDbDiffStatistics", owner, database); }
        public int UploadTemplateName(string owner, string sn, string template) { return Log("UploadTemplateName", owner, sn, template); }

        /// <summary>Hands the pending configuration of this unit once; then there is none.</summary>
        public int DownloadCfgDevice(string sn, ref byte[] cfg)
        {
            if (!IsConnected()) return NO_INTERNET;
            string f = Path.Combine(Folder, "cfg", sn + ".cfg");
            if (!File.Exists(f)) return NOT_FOUND;
            cfg = File.ReadAllBytes(f);
            File.Delete(f);
            Log("DownloadCfgDevice", sn);
            return 0;
        }

        /// <summary>True for a registered unit; otherwise a registration token is handed.</summary>
        public bool IsUserRegistered(string sn, ref string token, string product)
        {
            if (!IsConnected()) return false;
            string list = Path.Combine(Folder, "registered.txt");
            if (File.Exists(list) && File.ReadAllLines(list).Any(l => l.Trim() == sn)) return true;
            token = MD5COMPUTE.MD5Comp.Hash(System.Text.Encoding.UTF8.GetBytes(product + sn));
            return false;
        }

        public int GetGroups(string owner, ref List<s_GROUP> groups)
        {
            if (!IsConnected()) return NO_INTERNET;
            var ini = KeyFile.Read(Ini);
            string names;
            ini.TryGetValue("Groups." + owner, out names);
            groups = (names ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n =>
            {
                string disabled;
                ini.TryGetValue("Disabled." + n.Trim(), out disabled);
                return new s_GROUP { Name = n.Trim(), DisabledProtocols = (disabled ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray() };
            }).ToList();
            return 0;
        }

        /// <summary>The files of one of the service's folders, each with its description.</summary>
        static IEnumerable<KeyValuePair<s_UPDFILEINFO, byte[]>> List(string dir)
        {
            return KeyFile.Files(Path.Combine(Folder, dir)).Select(f => new KeyValuePair<s_UPDFILEINFO, byte[]>(
                new s_UPDFILEINFO { Name = f.Key, CRC32 = KeyFile.Crc32(f.Value), MD5 = MD5COMPUTE.MD5Comp.Hash(f.Value) }, f.Value));
        }

        /// <summary>The files offered, and the firmware number offered with them.</summary>
        public int MakeDownloadList(ref List<s_UPDFILEINFO> list, ref string firmware)
        {
            if (!IsConnected()) return NO_INTERNET;
            list.AddRange(List("files").Select(f => f.Key));
            firmware = KeyFile.Get(Ini, "FW", "0");
            return 0;
        }

        public int DownloadFile(s_UPDFILEINFO file, ref byte[] data)
        {
            if (!IsConnected()) return NO_INTERNET;
            string f = KeyFile.Under(Path.Combine(Folder, "files"), file.Name);
            if (!File.Exists(f)) return NOT_FOUND;
            data = File.ReadAllBytes(f);
            return 0;
        }

        /// <summary>The test protocols offered, with their contents.</summary>
        public int GetTestProtocols(ref List<KeyValuePair<s_UPDFILEINFO, byte[]>> protocols)
        {
            if (!IsConnected()) return NO_INTERNET;
            protocols = List("test").ToList();
            return 0;
        }

        /// <summary>Copies the updater or installer of that name into the folder, when one is offered.</summary>
        public int DownloadInstaller(string name, string dir)
        {
            if (!IsConnected()) return NO_INTERNET;
            string src = Path.Combine(Folder, "installers", name);
            if (!Directory.Exists(src) || Directory.GetFiles(src).Length == 0) return NOTHING_OFFERED;
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
            return Log("DownloadInstaller", productID, name);
        }
    }
}
