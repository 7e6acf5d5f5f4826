// Stand-in for the shared CommonResources library: helper functions, the progress window, the
// captioned progress bar and value conversions, written from what the program calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PWGGlobals;

namespace CommonResources
{
    public enum PROGRESS_MESSAGE { SETMAX = 1, SETPOS = 2, STOP = 3 }

    public class CommonFunctions
    {
        public struct s_CUSTOM_FUNCTIONS
        {
            public string Code;
            public Action Method;
            public s_CUSTOM_FUNCTIONS(string code, Action method) { Code = code; Method = method; }
        }

        /// <summary>Runs every entry whose code is the owner ID.</summary>
        public void ExecuteCustomFunction(string ownerId, s_CUSTOM_FUNCTIONS[] table)
        {
            foreach (var f in table.Where(x => x.Code == ownerId)) f.Method();
        }

        /// <summary>Replaces the stream's content with the entry; returns its index, negative when absent or unreadable.</summary>
        public int ExtractZipEntry(Ionic.Zip.ZipFile zip, string entryName, Stream stream)
        {
            try
            {
                for (int i = 0; i < zip.Count; i++)
                {
                    if (!zip[i].FileName.Equals(entryName, StringComparison.OrdinalIgnoreCase)) continue;
                    stream.SetLength(0);
                    zip[i].Extract(stream);
                    return i;
                }
                return -1;
            }
            catch (Exception)
            {
                return -2;
            }
        }

        public void DeleteDirectory(string dir, bool alsoTheFolder)
        {
            if (!Directory.Exists(dir)) return;
            if (alsoTheFolder) { Directory.Delete(dir, true); return; }
            foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
            foreach (string d in Directory.GetDirectories(dir)) Directory.Delete(d, true);
        }

        public string FileNameEllipsis(string path)
        {
            const int max = 60;
            return path.Length <= max ? path : path.Substring(0, 20) + "..." + path.Substring(path.Length - (max - 23));
        }

        public string GetEnumDescriptionFromValue(Enum value)
        {
            var a = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>();
            return a != null ? a.Description : value.ToString();
        }

        public string GetEnumDefaultValue(Enum value)
        {
            var a = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DefaultValueAttribute>();
            return a != null ? Convert.ToString(a.Value) : value.ToString();
        }

        static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Delivers the message to that window's WndProc, on its own thread (Mono has no user32).</summary>
        public IntPtr SendMessage(IntPtr handle, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Control target = Control.FromHandle(handle);
            if (target == null || target.IsDisposed) return IntPtr.Zero;
            Message m = Message.Create(handle, (int)msg, wParam, lParam);
            Action deliver = () => { object[] args = { m }; wndProc.Invoke(target, args); m = (Message)args[0]; };
            if (target.InvokeRequired) target.Invoke(deliver); else deliver();
            return m.Result;
        }

        public void ProgressMessage(Message m, ProgressBar bar)
        {
            int value = (int)m.LParam;
            switch ((PROGRESS_MESSAGE)(int)m.WParam)
            {
                case PROGRESS_MESSAGE.SETMAX: bar.Maximum = Math.Max(1, value); bar.Value = 0; break;
                case PROGRESS_MESSAGE.SETPOS: bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value)); break;
                case PROGRESS_MESSAGE.STOP: bar.Value = bar.Minimum; break;
            }
        }

        /// <summary>The Windows explorer look does not exist under Mono: the tree keeps its own.</summary>
        public void SetExplorerTheme(TreeView tree) { }
    }

    public class ConvertValue
    {
        public ushort ReverseUInt16(ushort value) { return (ushort)((value >> 8) | (value << 8)); }

        /// <summary>0x12A gives "1.2A", as the main window shows the firmware.</summary>
        public string WordToVersionNumber(ushort word) { return word.ToString("X3").Insert(1, "."); }
    }

    /// <summary>A progress bar that draws its Caption over the bar.</summary>
    public class InfoProgressBar : ProgressBar
    {
        string caption;
        public Color BackGroundColor { get; set; } = Color.White;
        public Color BarColor { get; set; } = Color.SteelBlue;
        public Color CaptionColor { get; set; } = Color.Black;
        public Font CaptionFont { get; set; }
        public bool UseGradient { get; set; }
        public string Caption { get { return caption; } set { caption = value; Invalidate(); } }

        public InfoProgressBar() { SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var r = ClientRectangle;
            using (var b = new SolidBrush(BackGroundColor)) e.Graphics.FillRectangle(b, r);
            int w = Maximum > Minimum ? (int)((long)r.Width * (Value - Minimum) / (Maximum - Minimum)) : 0;
            using (var b = new SolidBrush(BarColor)) e.Graphics.FillRectangle(b, 0, 0, w, r.Height);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, r.Width - 1, r.Height - 1);
            TextRenderer.DrawText(e.Graphics, Caption ?? "", CaptionFont ?? Font, r, CaptionColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>The progress window: a title, a message and a bar that takes the progress messages.</summary>
    public class ProgressForm : Form
    {
        readonly Label title = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        readonly Label message = new Label { Dock = DockStyle.Top, Height = 44 };
        readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Height = 20 };

        public ProgressForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 100);
            Padding = new Padding(8);
            Controls.Add(bar);
            Controls.Add(message);
            Controls.Add(title);
        }

        void OnUi(Action a) { if (InvokeRequired) Invoke(a); else a(); }

        public void SetTitle(string text) { OnUi(() => { title.Text = text; title.Refresh(); }); }
        public void SetMessage(string text) { OnUi(() => { message.Text = text; message.Refresh(); }); }
        public void ClearMessage() { OnUi(() => { title.Text = message.Text = ""; bar.Value = 0; }); }

        /// <summary>Asks whether to skip the updates; true to skip.</summary>
        public bool SkipUpdateDialog(string text) { return StaticGlobals.LOC.QuestionMessage(text) == DialogResult.Yes; }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x8001) StaticGlobals.Common.ProgressMessage(m, bar);
            base.WndProc(ref m);
        }
    }
}
