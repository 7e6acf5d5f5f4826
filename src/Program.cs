using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace LordeFen
{
    static class Program
    {
		/// <summary>
		/// Kept in a static field so the mutex, and the name it claims, lives as long as the
		/// process.
		/// </summary>
		static Mutex m;
		static FileStream lockFile;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
    	{
			bool createnew;

			// createnew is false when another process already holds a mutex with this product
			// name; this instance then only warns and exits.
			m = new Mutex(true, Application.ProductName, out createnew);
			// Mono keeps named mutexes inside one process, so a locked file makes the same claim
			// across processes.
			try {
				lockFile = new FileStream(Path.Combine(Path.GetTempPath(), Application.ProductName + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				lockFile.Lock(0, 1);
			}
			catch (IOException) { createnew = false; }
			if (createnew)
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new MainForm());
			}
			else
			{
				MessageBox.Show("Application is already running", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
        }
    }
}
