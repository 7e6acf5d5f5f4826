using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PWGGlobals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LordeFen.Tests
{
    /// <summary>
    /// A fresh copy of the sample unit and service, and a program folder, for one test. The
    /// program's boxes are answered by the test (Yes unless it says otherwise), never by a user.
    /// </summary>
    public class Sandbox : IDisposable
    {
        public readonly string Root, Unit, Service, App;
        public Func<string, DialogResult> Answer = text => DialogResult.Yes;
        public readonly System.Collections.Generic.List<string> Boxes = new System.Collections.Generic.List<string>();

        public Sandbox()
        {
            string samples = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(samples, "stubs", "sample"))) samples = Path.GetDirectoryName(samples);
            samples = Path.Combine(samples, "stubs", "sample");
            Root = Path.Combine(Path.GetTempPath(), "lordefen-" + Guid.NewGuid().ToString("N"));
            Unit = Copy(Path.Combine(samples, "unit"), Path.Combine(Root, "unit"));
            Service = Copy(Path.Combine(samples, "service"), Path.Combine(Root, "service"));
            Copy(Path.Combine(samples, "template"), Path.Combine(Root, "template"));
            Copy(Path.Combine(samples, "packs"), Path.Combine(Root, "packs"));
            App = Path.Combine(Root, "app");
            Environment.SetEnvironmentVariable("PWG_DEVICE", Unit);
            Environment.SetEnvironmentVariable("PWG_SERVICE", Service);
            Directory.CreateDirectory(Path.Combine(App, "ProgramData", "Protocol"));
            // A test whose program exits (Application.Exit) closes the shared progress window.
            if (StaticGlobals.progressForm.IsDisposed) StaticGlobals.progressForm = new CommonResources.ProgressForm();
            TRANSLATE.Translate.Answer = text => { Boxes.Add(text); return Answer(text); };
        }

        static string Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(to + d.Substring(from.Length));
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(f, to + f.Substring(from.Length));
            return to;
        }

        public string UnitFile(string path) { return Path.Combine(Unit, "fs", path); }
        public string UnitValue(string key) { return PWGCOMMAND.PWGIIIDevice.Value(key); }
        public string ServiceLog { get { string f = Path.Combine(Service, "log.txt"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }

        /// <summary>The main window as the program makes it, on this sandbox's folders, shown.</summary>
        public MainForm Main()
        {
            var form = new MainForm();
            main = form;
            StaticGlobals.UpdateDir = Path.Combine(App, "Update");
            StaticGlobals.WorkingDir = Path.Combine(App, "ProgramData");
            StaticGlobals.ProtocolsDir = Path.Combine(StaticGlobals.WorkingDir, "Protocol");
            StaticGlobals.TestDir = Path.Combine(StaticGlobals.WorkingDir, "Test");
            StaticGlobals.DBDiffDir = Path.Combine(StaticGlobals.WorkingDir, "DataBase");
            Call(form, "MainForm_Shown", form, EventArgs.Empty);
            return form;
        }

        /// <summary>The main window (made here unless given) with the unit identified as the detection
        /// does it, and no detection running beside the test.</summary>
        public MainForm Identified(MainForm form = null)
        {
            form = form ?? Main();
            Field<Timer>(form, "timerDetectUser").Enabled = false;
            StaticGlobals.PWGIII.IdentifyDevice(0, ref StaticGlobals.masterDevice.Info);
            StaticGlobals.PWGIII.Get_Device_Version(0, ref StaticGlobals.masterDevice.Version);
            return form;
        }

        /// <summary>Lets the window's queued work (the update search's completion) run.</summary>
        public static void Pump(Func<bool> until, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Application.DoEvents();
        }

        /// <summary>
        /// Answers the next file dialog as a user does: types the name and presses its Save or
        /// Open button (null: Cancel), then does what <paramref name="then"/> says before the dialog
        /// returns. Mono's dialog is reached through its own controls.
        /// </summary>
        public static void AnswerFileDialog(string path, Action then = null)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
                if (open == null) return;
                timer.Stop();
                object dialog = Field<object>(open, "owner");
                FieldInfo Control(string name) { return typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic); }
                if (path == null) { ((Button)Control("cancelButton").GetValue(dialog)).PerformClick(); return; }
                ((ComboBox)Control("fileNameComboBox").GetValue(dialog)).Text = path;
                ((Button)Control("openSaveButton").GetValue(dialog)).PerformClick();
                then?.Invoke();
            };
            timer.Start();
        }

        /// <summary>Calls a private member of the program's own classes.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>Raw deflate of data.</summary>
        public static byte[] GenericCompress(byte[] data)
        {
            var o = new MemoryStream();
            using (var z = new System.IO.Compression.DeflateStream(o, System.IO.Compression.CompressionMode.Compress)) z.Write(data, 0, data.Length);
            return o.ToArray();
        }

        /// <summary>A whole backup file in the layout of stubs/Backup.cs: the header, then each
        /// section's bytes (compressed when asked), at the offsets and lengths its index gives.</summary>
        public static byte[] BuildBackup(bool compressed, params System.Collections.Generic.KeyValuePair<PWGBACKUPDEFS.s_INDEX_ENTRY, byte[]>[] sections)
        {
            var file = new MemoryStream();
            var h = new byte[PWGBACKUPDEFS.PWGSTRUCTURE.HEADER_SIZE];
            System.Text.Encoding.ASCII.GetBytes("PWGU").CopyTo(h, 0);
            h[4] = 1;
            BitConverter.GetBytes((ushort)sections.Length).CopyTo(h, 6);
            h[14] = (byte)(compressed ? 2 : 1);
            file.Write(h, 0, h.Length);
            for (int i = 0, o = 16; i < sections.Length; i++, o += 44)
            {
                byte[] s = compressed ? GenericCompress(sections[i].Value) : sections[i].Value;
                h[o] = sections[i].Key.Type;
                BitConverter.GetBytes((uint)file.Length).CopyTo(h, o + 4);
                BitConverter.GetBytes((uint)s.Length).CopyTo(h, o + 8);
                System.Text.Encoding.UTF8.GetBytes(sections[i].Key.Description).CopyTo(h, o + 12);
                file.Write(s, 0, s.Length);
            }
            BitConverter.GetBytes((uint)file.Length).CopyTo(h, 8);
            var r = file.ToArray();
            h.CopyTo(r, 0);
            return r;
        }

        MainForm main;

        public void Dispose()
        {
            // Its timers would otherwise go on detecting during later tests.
            if (main != null && !main.IsDisposed) main.Dispose();
            TRANSLATE.Translate.Answer = null;
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
