// Stand-in for the PWG III unit and its USB command library (PWGCOMMAND, PWGCONV, PWGRESOURCES).
// No unit can be had here: the unit is a folder named by the PWG_DEVICE environment variable
// (no variable or no folder = no unit plugged in). It holds device.ini (SN, Type, OwnerID,
// Contracts, SW and HW in hex, Status, FS, NAND, ...), fs/ (the unit's file system), unique.bin
// (its backup), log.txt and, in mass-storage mode, drive/ (the drive the computer sees).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using CommonResources;
using PWGBACKUPDEFS;
using PWGDBDEFS;
using PWGGlobals;
using PWGRESOURCES;

namespace PWGRESOURCES
{
    /// <summary>The unit's result codes; each name but RES_OK is the key of its text in the program's resources.</summary>
    public enum PWGIII_DEVICE_ERROR
    {
        RES_OK = 0, ERR_DISCONNECTED = 1, ERR_TIMEOUT = 2, USB_INVALID_PWGTYPE = 3, USB_FILE_NOT_EXIST = 4,
        USB_INVALID_COMMAND_ERR = 5, USB_ERROR_LOG = 6, ERR_ID = 7, USB_UNIQUE_ERROR = 8, USB_ERASE_ERR = 9,
        USB_REMOVE_FILE_ERR = 10, USB_FILE_SYSTEM_ERROR = 11, SECTION_NOT_PRESENT = 12,
        U_FILE_NOTFOUND = 0x60, U_FILE_ERROR_DECOMPRESS = 0x61, USB_CONFIGURATION_ERROR = 230,
    }
}

namespace PWGCONV
{
    /// <summary>The USB devices this machine sees: the unit, and its drive while in mass-storage mode.</summary>
    public class USBDeviceInfo
    {
        public string pnpDeviceID;
        public string nome;

        public static List<USBDeviceInfo> GetUSBDevices()
        {
            var list = new List<USBDeviceInfo>();
            string dir = PWGCOMMAND.PWGIIIDevice.Folder;
            if (dir == null) return list;
            list.Add(new USBDeviceInfo { pnpDeviceID = @"USB\VID_ALIEN&PID_PWG3", nome = "PWG III" });
            if (Directory.Exists(Path.Combine(dir, "drive")))
                list.Add(new USBDeviceInfo { pnpDeviceID = @"USBSTOR\DISK&VEN_ALIEN&PROD_MSC_DEVICE&REV_1.0", nome = Path.Combine(dir, "drive") });
            return list;
        }
    }
}

namespace PWGCOMMAND
{
    public enum DEV_TYPE { [Description("Master")] Master = 1, [Description("Slave")] Slave = 2 }

    public struct s_DEVICE_INFO { public string SN; public DEV_TYPE Type; public string OwnerID; public CONTRACT Contracts; }
    public struct s_DEVICE_VERSION { public ushort SW; public ushort HW; }
    public struct s_DEVICE { public s_DEVICE_INFO Info; public s_DEVICE_VERSION Version; }
    public struct s_REPORT { public string FileName; public uint CRC32; public uint Length; }

    public class PWGIIIDevice
    {
        Interface.ITranslate loc;
        IntPtr messageHandle;
        const string SessionEnd = "Fine sessione";

        /// <summary>The unit's folder, or null when no unit is plugged in.</summary>
        public static string Folder { get { return KeyFile.Folder("PWG_DEVICE"); } }

        static string Ini { get { return Path.Combine(Folder, "device.ini"); } }
        static string Fs(string path = "") { return KeyFile.Under(Path.Combine(Folder, "fs"), path); }
        static string Drive { get { return Path.Combine(Folder, "drive"); } }
        public static string Value(string key, string def = "") { return KeyFile.Get(Ini, key, def); }
        public static void SetValue(string key, string value) { KeyFile.Set(Ini, key, value); }

        /// <summary>Runs a command on the unit: ERR_DISCONNECTED without one, else the command's code.</summary>
        int Run(Func<int> command)
        {
            if (Folder == null) return (int)PWGIII_DEVICE_ERROR.ERR_DISCONNECTED;
            try { return command(); }
            catch (IOException) { return (int)PWGIII_DEVICE_ERROR.USB_FILE_SYSTEM_ERROR; }
        }

        void Progress(PROGRESS_MESSAGE code, int value)
        {
            if (messageHandle != IntPtr.Zero) StaticGlobals.Common.SendMessage(messageHandle, 0x8001, (IntPtr)(int)code, (IntPtr)value);
        }

        public void SetTranslate(Interface.ITranslate t) { loc = t; }
        public void SetMessageHandle(IntPtr handle) { messageHandle = handle; }

        public string ErrorText(int code)
        {
            return Enum.IsDefined(typeof(PWGIII_DEVICE_ERROR), code) ? loc.GetString(((PWGIII_DEVICE_ERROR)code).ToString()) : loc.GetString("IDS_COMM_ERROR", code);
        }

        /// <summary>1 while the unit is plugged in, 0 otherwise.</summary>
        public int Connect() { return Folder != null ? 1 : 0; }

        public int IdentifyDevice(int dev, ref s_DEVICE_INFO info)
        {
            s_DEVICE_INFO i = info;
            int err = Run(() =>
            {
                i.SN = Value("SN");
                i.Type = (DEV_TYPE)Enum.Parse(typeof(DEV_TYPE), Value("Type", "Master"), true);
                i.OwnerID = Value("OwnerID");
                i.Contracts = (CONTRACT)Enum.Parse(typeof(CONTRACT), Value("Contracts", "CARS"), true);
                return 0;
            });
            info = i;
            return err;
        }

        public int Get_Identification(int dev, ref s_DEVICE_INFO info) { return IdentifyDevice(dev, ref info); }

        public int Get_Serial_Number(int dev, ref string sn)
        {
            string s = null;
            int err = Run(() => { s = Value("SN"); return 0; });
            if (err == 0) sn = s;
            return err;
        }

        public int Get_Device_Version(int dev, ref s_DEVICE_VERSION version)
        {
            s_DEVICE_VERSION v = version;
            int err = Run(() => { v.SW = Convert.ToUInt16(Value("SW", "0"), 16); v.HW = Convert.ToUInt16(Value("HW", "0"), 16); return 0; });
            version = v;
            return err;
        }

        public int Get_FileSytem_Version(int dev, ref string version) { string v = null; int err = Run(() => { v = Value("FS", "N/D"); return 0; }); if (err == 0) version = v; return err; }
        public int Get_NAND_Version(int dev, ref string version) { string v = null; int err = Run(() => { v = Value("NAND", "N/D"); return 0; }); if (err == 0) version = v; return err; }

        public int Get_Status(int dev, ref byte status)
        {
            byte s = 0;
            int err = Run(() => { s = byte.Parse(Value("Status", "0")); return 0; });
            status = s;
            return err;
        }

        public string DeviceInfo(s_DEVICE device)
        {
            return string.Format("{0}  SN: {1}\nOwner: {2}  FW: {3}  HW: {4}", StaticGlobals.Common.GetEnumDescriptionFromValue(device.Info.Type), device.Info.SN, device.Info.OwnerID,
                device.Version.SW.ToString("X3").Insert(1, "."), device.Version.HW.ToString("X3").Insert(1, "."));
        }

        /// <summary>The configuration takes effect at the next boot.</summary>
        public int Upload_CFG(int dev, byte[] cfg, int length) { return Run(() => { File.WriteAllBytes(Path.Combine(Folder, "config.cfg"), cfg.Take(length).ToArray()); return 0; }); }

        /// <summary>Reboots the unit: a pending configuration (key=value lines) is applied to it.</summary>
        public int Start_Boot(int dev)
        {
            return Run(() =>
            {
                string cfg = Path.Combine(Folder, "config.cfg");
                if (File.Exists(cfg))
                {
                    foreach (var p in KeyFile.Read(cfg)) SetValue(p.Key, p.Value);
                    File.Delete(cfg);
                }
                SetValue("Boots", (int.Parse(Value("Boots", "0")) + 1).ToString());
                return 0;
            });
        }

        public int Set_TimeDate(int dev) { return Run(() => { SetValue("Time", DateTime.Now.ToString("s")); return 0; }); }

        int Log(string text) { return Run(() => { File.AppendAllText(Path.Combine(Folder, "log.txt"), DateTime.Now.ToString("s") + " " + text + "\n"); return 0; }); }
        public int WriteToLog(int dev) { return Log("Connected to " + StaticGlobals.ProductName + " on " + Environment.MachineName); }
        public int WriteLogMessage(int dev, string text) { return Log(text); }
        public int WriteLogMessageUnencrypted(int dev, string text) { return Log(text); }

        public int Download_Log(int dev, ref byte[] data)
        {
            byte[] d = null;
            int err = Run(() =>
            {
                string log = Path.Combine(Folder, "log.txt");
                if (!File.Exists(log)) return (int)PWGIII_DEVICE_ERROR.USB_ERROR_LOG;
                d = File.ReadAllBytes(log);
                Progress(PROGRESS_MESSAGE.SETMAX, d.Length);
                Progress(PROGRESS_MESSAGE.SETPOS, d.Length);
                return 0;
            });
            data = d;
            return err;
        }

        /// <summary>Every file of the unit, with its CRC32 and length.</summary>
        public int Download_Report(int dev, ref List<s_REPORT> report)
        {
            var list = new List<s_REPORT>();
            int err = Run(() =>
            {
                Directory.CreateDirectory(Fs());
                list.AddRange(KeyFile.Files(Fs()).Select(f => new s_REPORT { FileName = f.Key, CRC32 = KeyFile.Crc32(f.Value), Length = (uint)f.Value.Length }));
                return 0;
            });
            report = list;
            return err;
        }

        static int CopyInto(string sourceDir, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string f in Directory.GetFiles(sourceDir)) File.Copy(f, Path.Combine(target, Path.GetFileName(f)), true);
            return 0;
        }

        /// <summary>Writes the test protocols of the folder into the unit's TEST folder.</summary>
        public int Update_Test(int dev, string dir) { return Run(() => CopyInto(dir, Fs("TEST"))); }

        /// <summary>Writes the update folder to the unit: the firmware file (manager.mng, holding the
        /// new firmware number) sets the firmware, every other file goes into PROTOCOL.</summary>
        public int UpgradeDevice(int dev, string dir, bool format, string sn, bool recovery)
        {
            return Run(() =>
            {
                if (sn != Value("SN")) return (int)PWGIII_DEVICE_ERROR.ERR_ID;
                string[] files = Directory.GetFiles(dir);
                Progress(PROGRESS_MESSAGE.SETMAX, files.Length);
                int n = 0;
                foreach (string f in files)
                {
                    if (Path.GetFileName(f).Equals("manager.mng", StringComparison.OrdinalIgnoreCase)) SetValue("SW", File.ReadAllText(f).Trim());
                    else
                    {
                        Directory.CreateDirectory(Fs("PROTOCOL"));
                        File.Copy(f, Path.Combine(Fs("PROTOCOL"), Path.GetFileName(f)), true);
                    }
                    Progress(PROGRESS_MESSAGE.SETPOS, ++n);
                }
                Progress(PROGRESS_MESSAGE.STOP, 0);
                return 0;
            });
        }

        public int DownloadFile(int dev, string path, ref byte[] data)
        {
            byte[] d = null;
            int err = Run(() =>
            {
                if (!File.Exists(Fs(path))) return (int)PWGIII_DEVICE_ERROR.USB_FILE_NOT_EXIST;
                d = File.ReadAllBytes(Fs(path));
                return 0;
            });
            if (err == 0) data = d;
            return err;
        }

        public int UploadFile(int dev, string path, byte[] data, int length)
        {
            return Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Fs(path)));
                File.WriteAllBytes(Fs(path), data.Take(length).ToArray());
                return 0;
            });
        }

        /// <summary>0 when the name exists in the folder ("&lt;root&gt;" is the top of the unit).</summary>
        public int File_Exist(int dev, string folder, string name)
        {
            return Run(() =>
            {
                string p = folder == "<root>" ? Fs(name) : Fs(folder + "\\" + name);
                return File.Exists(p) || Directory.Exists(p) ? 0 : (int)PWGIII_DEVICE_ERROR.USB_FILE_NOT_EXIST;
            });
        }

        public int New_Dir(int dev, string name) { return Run(() => { Directory.CreateDirectory(Fs(name)); return 0; }); }
        public int Upload_Dir(int dev, string dir, string name, byte[] data) { return UploadFile(dev, dir + "\\" + name, data, data.Length); }

        public int Delete_File(int dev, string path)
        {
            return Run(() =>
            {
                if (!File.Exists(Fs(path))) return (int)PWGIII_DEVICE_ERROR.USB_REMOVE_FILE_ERR;
                File.Delete(Fs(path));
                return 0;
            });
        }

        /// <summary>Loads a protocol into the unit's memory; the unit keeps the last one loaded.</summary>
        public int Install_Protocol(int dev, byte[] id) { return Run(() => { SetValue("Protocol", Encoding.UTF8.GetString(id)); return 0; }); }

        // ---- the backup ("unique") file ----

        static string Unique { get { return Path.Combine(Folder, "unique.bin"); } }

        public int Download_Unique(int dev, ref byte[] data)
        {
            byte[] d = null;
            int err = Run(() =>
            {
                if (!File.Exists(Unique)) return (int)PWGIII_DEVICE_ERROR.U_FILE_NOTFOUND;
                d = File.ReadAllBytes(Unique);
                Progress(PROGRESS_MESSAGE.SETMAX, d.Length);
                Progress(PROGRESS_MESSAGE.SETPOS, d.Length);
                return 0;
            });
            if (err == 0) data = d;
            return err;
        }

        /// <summary>Sends a backup to the unit; it takes effect with Install_Unique.</summary>
        public int Upload_Unique(int dev, byte[] data)
        {
            return Run(() =>
            {
                Progress(PROGRESS_MESSAGE.SETMAX, data.Length);
                File.WriteAllBytes(Path.Combine(Folder, "upload.bin"), data);
                Progress(PROGRESS_MESSAGE.SETPOS, data.Length);
                return 0;
            });
        }

        public int Install_Unique(int dev)
        {
            return Run(() =>
            {
                string up = Path.Combine(Folder, "upload.bin");
                if (!File.Exists(up)) return (int)PWGIII_DEVICE_ERROR.USB_UNIQUE_ERROR;
                File.Copy(up, Unique, true);
                File.Delete(up);
                SetValue("Status", "160");
                return 0;
            });
        }

        public int Open_Unique(int dev) { return Run(() => File.Exists(Unique) ? 0 : (int)PWGIII_DEVICE_ERROR.U_FILE_NOTFOUND); }

        public int Read_Header(int dev, ref byte[] header)
        {
            byte[] h = null;
            int err = Run(() => { h = File.ReadAllBytes(Unique).Take(PWGSTRUCTURE.HEADER_SIZE).ToArray(); return 0; });
            if (err == 0) header = h;
            return err;
        }

        /// <summary>Reads the backup and finds a section of it in its index: 0 or the unit's error code.</summary>
        static int FindSection(int type, out byte[] file, out s_INDEX_ENTRY entry)
        {
            var index = new s_INDEX();
            file = null;
            entry = default(s_INDEX_ENTRY);
            if (!File.Exists(Unique)) return (int)PWGIII_DEVICE_ERROR.U_FILE_NOTFOUND;
            file = File.ReadAllBytes(Unique);
            new PWGSTRUCTURE().BufferToINDEX(file, 0, ref index);
            if (!index.SectionList.Any(x => x.Type == type)) return (int)PWGIII_DEVICE_ERROR.SECTION_NOT_PRESENT;
            entry = index.SectionList.First(x => x.Type == type);
            return 0;
        }

        public int DownloadSection(int dev, int type, int length, ref byte[] data)
        {
            byte[] d = null;
            int err = Run(() =>
            {
                s_INDEX_ENTRY e;
                byte[] file;
                int found = FindSection(type, out file, out e);
                if (found == 0) d = file.Skip((int)e.Offset).Take(length).ToArray();
                return found;
            });
            if (err == 0) data = d;
            return err;
        }

        /// <summary>The name of the file written to a section of the backup.</summary>
        public int Read_Description(int dev, byte type, ref string description)
        {
            string d = null;
            int err = Run(() =>
            {
                s_INDEX_ENTRY e;
                byte[] file;
                int found = FindSection(type, out file, out e);
                d = e.Description;
                return found;
            });
            if (err == 0) description = d;
            return err;
        }

        /// <summary>Erases what the unit wrote to the vehicle: the backup goes and the status reads 51.</summary>
        public int Erase(int dev)
        {
            return Run(() =>
            {
                if (File.Exists(Unique)) File.Delete(Unique);
                SetValue("Status", "51");
                return 0;
            });
        }

        /// <summary>Unlocks the unit for this signature; a unit that was never signed cannot be unlocked.</summary>
        public int Unlock(int dev, string signature)
        {
            return Run(() =>
            {
                byte[] sign = null;
                if (DownloadFile(dev, "Data\\Sign.dat", ref sign) != 0 || Encoding.ASCII.GetString(sign) != signature) return (int)PWGIII_DEVICE_ERROR.USB_CONFIGURATION_ERROR;
                SetValue("Locked", "0");
                return 0;
            });
        }

        // ---- mass storage ----

        public int Start_Mass_Storage(int dev) { return Run(() => { Directory.CreateDirectory(Drive); return 0; }); }

        /// <summary>0 while the unit is a drive, 1 when it is back on its normal connection.</summary>
        public int USB_CONNECT(ref int connected)
        {
            if (Folder == null) { connected = 0; return (int)PWGIII_DEVICE_ERROR.ERR_DISCONNECTED; }
            if (Directory.Exists(Drive)) TakeEndFile();
            connected = Directory.Exists(Drive) ? 0 : 1;
            return 0;
        }

        /// <summary>The marker the computer writes as end.txt: its text, then the kind, folder and file it names.</summary>
        public byte[] CreateEndFile(string text, char kind = '\0', string dir = "", string file = "")
        {
            return Encoding.UTF8.GetBytes(kind == '\0' ? text : string.Join("\n", text, kind, dir, file));
        }

        public int LaunchChkDsk(string drive)
        {
            return Run(() => { TakeEndFile(); return 0; });
        }

        /// <summary>Takes the file that end.txt names into DATABASE and deletes end.txt; the session-end marker ends mass storage.</summary>
        void TakeEndFile()
        {
            string end = Path.Combine(Drive, "end.txt");
            if (!File.Exists(end)) return;
            string[] lines = File.ReadAllText(end).Split('\n');
            if (lines[0] == SessionEnd)
            {
                Directory.Delete(Drive, true);
                return;
            }
            if (lines.Length == 4)
            {
                string source = KeyFile.Under(Drive, lines[2] + "\\" + lines[3]);
                Directory.CreateDirectory(Fs("DATABASE"));
                if (File.Exists(source)) File.Copy(source, Path.Combine(Fs("DATABASE"), lines[3]), true);
            }
            File.Delete(end);
        }
    }
}
