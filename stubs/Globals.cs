// Stand-in for the shared PWGGlobals library: the program-wide objects and folders, and the steps
// that join the unit and the service, written from what the program calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommonResources;
using CommonResources.TemplateStructures;
using PWGCOMMAND;
using PWGDBDEFS;
using PWGSERVICE;
using PWGVEHICLELIST;

namespace PWGGlobals
{
    public partial class StaticGlobals
    {
        public struct s_PANEL
        {
            public Form Panel;
            public Label Title;
            public s_PANEL(Form panel, Label title) { Panel = panel; Title = title; }
        }

        public struct s_VEHICLE_INFO
        {
            public string NodeName, NodeIDS, VehiclesFileName;
            public CONTRACT VehicleType;
            public VEHICLE_TYPE VehicleGroup;
            public s_VEHICLE_INFO(string nodeName, string nodeIDS, CONTRACT type, VEHICLE_TYPE group)
            {
                NodeName = nodeName; NodeIDS = nodeIDS; VehicleType = type; VehicleGroup = group;
                VehiclesFileName = DefaultVehiclesFileName(Common.GetEnumDefaultValue(group));
            }
        }

        public static string UpdateDir, WorkingDir, ProtocolsDir, TestDir, DBDiffDir;
        public static string ProductName = Application.ProductName;
        public static string lastStatusMessage = "";
        public static CommonFunctions Common = new CommonFunctions();
        public static TRANSLATE.Translate LOC = new TRANSLATE.Translate();
        public static PWGIIIDevice PWGIII = new PWGIIIDevice();
        public static PWGServiceClient PWGService = new PWGServiceClient();
        public static PWGTEMPLATE PWGTemplate = new PWGTEMPLATE();
        public static PWGVehicleList VehicleList = new PWGVehicleList();
        public static ProgressForm progressForm = new ProgressForm();
        public static s_DEVICE masterDevice;
        public static List<s_GROUP> GroupList = new List<s_GROUP>();

        public static s_VEHICLE_INFO[] VehicleInfo =
        {
            new s_VEHICLE_INFO("VehiclesCars", "IDS_VEHICLES_CARS", CONTRACT.CARS, VEHICLE_TYPE.CAR),
            new s_VEHICLE_INFO("VehiclesBikes", "IDS_VEHICLES_BIKES", CONTRACT.BIKES, VEHICLE_TYPE.BIKE),
            new s_VEHICLE_INFO("VehiclesBoats", "IDS_VEHICLES_BOATS", CONTRACT.BOATS, VEHICLE_TYPE.BOAT),
            new s_VEHICLE_INFO("VehiclesPlanes", "IDS_VEHICLES_PLANES", CONTRACT.PLANES, VEHICLE_TYPE.PLANE),
            new s_VEHICLE_INFO("VehiclesTractors", "IDS_VEHICLES_TRACTORS", CONTRACT.TRACTORS, VEHICLE_TYPE.TRACTOR),
            new s_VEHICLE_INFO("VehiclesTrucks", "IDS_VEHICLES_TRUCKS", CONTRACT.TRUCKS, VEHICLE_TYPE.TRUCK),
        };

        static Form main;

        public static string translateRuleFunction(string ids) { return ResManagerWrapper.ResManager.Lookup(ids); }

        public static void SetGlobalMain(Form form) { main = form; }

        public static void SetLanguage(string culture)
        {
            var c = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = c;
            CultureInfo.DefaultThreadCurrentUICulture = c;
        }

        /// <summary>Shows the text of a key in the main window's status bar and remembers the key.</summary>
        public static void DisplayStatus(string ids)
        {
            lastStatusMessage = ids;
            if (main != null) ((dynamic)main).DisplayStatus(LOC.GetString(ids));
        }

        public static void DisplayDeviceInfo(string text) { if (main != null) ((dynamic)main).DisplayDeviceInfo(text); }
        public static void EnableTreeMenu(byte level) { if (main != null) ((dynamic)main).EnableTreeMenu(level); }
        public static void DisableTreeMenu() { if (main != null) ((dynamic)main).DisableTreeMenu(); }
        public static void ResetTreeMenu() { if (main != null) ((dynamic)main).ResetTreeMenu(); }

        /// <summary>Points the unit's progress messages at a panel; Reset points them back at the main window.</summary>
        public static void SetMessageHandle(IntPtr handle) { PWGIII.SetMessageHandle(handle); }
        public static void ResetMessageHandle() { PWGIII.SetMessageHandle(main != null && main.IsHandleCreated ? main.Handle : IntPtr.Zero); }

        public static void SetTheme(List<s_PANEL> panels)
        {
            foreach (var p in panels)
            {
                p.Panel.BackColor = Color.AliceBlue;
                p.Title.BackColor = Color.SteelBlue;
                p.Title.ForeColor = Color.White;
            }
        }

        public static void WriteSoftwareLog(Exception e)
        {
            try { File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "software.log"), DateTime.Now.ToString("s") + " " + e + "\n"); }
            catch (IOException) { }
        }

        public static string DefaultVehiclesFileName(string group) { return "Vehicles_" + group; }

        static string UnitGroup { get { return Common.GetEnumDefaultValue(VehicleInfo.First(x => x.VehicleType == masterDevice.Info.Contracts).VehicleGroup); } }

        /// <summary>The unit's signature: the MD5 of its serial and of every file it holds but the signature itself.</summary>
        static int Signature(int dev, out string signature)
        {
            var report = new List<s_REPORT>();
            string sn = "";
            signature = null;
            int err = PWGIII.Get_Serial_Number(dev, ref sn);
            if (err == 0) err = PWGIII.Download_Report(dev, ref report);
            if (err != 0) return err;
            var text = new StringBuilder(sn);
            foreach (var r in report.Where(r => !r.FileName.Equals(@"Data\Sign.dat", StringComparison.OrdinalIgnoreCase))) text.Append('|').Append(r.FileName).Append(':').Append(r.CRC32.ToString("X8"));
            signature = MD5COMPUTE.MD5Comp.Hash(Encoding.UTF8.GetBytes(text.ToString()));
            return 0;
        }

        public static int MakeSignature(int dev, ref string ids)
        {
            string signature;
            int err = Signature(dev, out signature);
            if (err == 0) err = PWGIII.UploadFile(dev, @"Data\Sign.dat", Encoding.ASCII.GetBytes(signature), signature.Length);
            if (err != 0) ids = PWGIII.ErrorText(err);
            return err;
        }

        /// <summary>Unlocks a unit whose files still match its signature; 230 otherwise.</summary>
        public static int UnlockDevice(int dev, ref string ids)
        {
            string signature;
            int err = Signature(dev, out signature);
            if (err == 0) err = PWGIII.Unlock(dev, signature);
            if (err != 0) ids = PWGIII.ErrorText(err);
            return err;
        }

        /// <summary>Erasing needs the service: it is told of every erase.</summary>
        public static int EraseDevice(int dev, ref string errDes)
        {
            if (!PWGService.IsConnected()) { errDes = PWGService.ErrorText(PWGServiceClient.NO_INTERNET); return PWGServiceClient.NO_INTERNET; }
            int err = PWGIII.Erase(dev);
            if (err != 0) errDes = PWGIII.ErrorText(err);
            else PWGService.SendLOG(masterDevice.Info.SN, "Erase", "Erased " + masterDevice.Info.SN);
            return err;
        }

        static int DownloadInstaller(string name, string dir, ref string ids)
        {
            int err = PWGService.DownloadInstaller(name, dir);
            if (err != 0) ids = PWGService.ErrorText(err);
            return err;
        }

        public static int DownloadUpdater(string name, string dir, ref string ids) { return DownloadInstaller(name, dir, ref ids); }
        public static int DownloadInstallation(string name, string dir, ref string ids) { return DownloadInstaller(name, dir, ref ids); }

        public static void StartInstallation(string name)
        {
            Process.Start(new ProcessStartInfo(Path.Combine(UpdateDir, name)) { UseShellExecute = false, WorkingDirectory = UpdateDir });
        }

        /// <summary>Fetches into the folder the test protocols the unit lacks or holds with another CRC.</summary>
        public static int DownloadTestProtocols(string dir, List<s_REPORT> report)
        {
            var protocols = new List<KeyValuePair<s_UPDFILEINFO, byte[]>>();
            int err = PWGService.GetTestProtocols(ref protocols);
            if (err != 0) return err;
            foreach (var p in protocols)
            {
                string name = FileOf(p.Key.Name);
                if (report.Any(r => FileOf(r.FileName).Equals(name, StringComparison.OrdinalIgnoreCase) && r.CRC32 == p.Key.CRC32)) continue;
                File.WriteAllBytes(Path.Combine(dir, name), p.Value);
            }
            return 0;
        }

        /// <summary>The file name of a unit or service name, whose folders are joined with backslashes.</summary>
        static string FileOf(string name) { return Path.GetFileName(name.Replace('\\', '/')); }

        static IEnumerable<string> DisabledProtocols { get { return GroupList.SelectMany(g => g.DisabledProtocols); } }

        /// <summary>A protocol that one of the owner's groups disables.</summary>
        public static bool IsProtocolOfDisabledVehicle(string name)
        {
            string file = FileOf(name);
            return !Path.GetExtension(file).Equals(VehicleList.DefaultListFileExt, StringComparison.OrdinalIgnoreCase)
                && DisabledProtocols.Contains(Path.GetFileNameWithoutExtension(file), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>A vehicle list of another group than the unit's.</summary>
        public static bool IsWrongVehicleList(string name)
        {
            string file = FileOf(name);
            return Path.GetExtension(file).Equals(VehicleList.DefaultListFileExt, StringComparison.OrdinalIgnoreCase)
                && !Path.GetFileNameWithoutExtension(file).Equals(DefaultVehiclesFileName(UnitGroup), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Writes the unit's list without the vehicles whose protocol the owner's groups disable.</summary>
        public static int CreateCustomVehicleList()
        {
            string name = Path.Combine(ProtocolsDir, DefaultVehiclesFileName(UnitGroup));
            var list = new s_VEHICLE_FILE(UnitGroup);
            if (VehicleList.LoadFromFile(name + VehicleList.DefaultListFileExt, ref list) != 0) return (int)PWGRESOURCES.PWGIII_DEVICE_ERROR.USB_FILE_NOT_EXIST;
            list.Vehicles.RemoveAll(v => DisabledProtocols.Contains(v.Protocol, StringComparer.OrdinalIgnoreCase));
            VehicleList.SaveToFile(name + VehicleList.DefaultCustomSuffix + VehicleList.DefaultListFileExt, list);
            return 0;
        }

        /// <summary>Loose .dev parts in the database folder become packs, one per six-character name.</summary>
        public static void ForceDatabaseConversion()
        {
            foreach (var parts in Directory.GetFiles(DBDiffDir, "*.dev").GroupBy(f => Path.GetFileName(f).Substring(0, 6).ToUpperInvariant()))
            {
                using (var zip = new Ionic.Zip.ZipFile(Path.Combine(DBDiffDir, parts.Key + ".pck")))
                {
                    foreach (string f in parts) zip.UpdateEntry(Path.GetFileName(f).ToUpperInvariant(), File.ReadAllBytes(f));
                    zip.Save();
                }
                foreach (string f in parts) File.Delete(f);
            }
        }
    }
}
