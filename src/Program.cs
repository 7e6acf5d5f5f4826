using System;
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
