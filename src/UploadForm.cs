/*
 * Sends a user-chosen file to the device in two calls: Upload_Unique with the whole file, then
 * Install_Unique, which runs only when the upload returns 0. While the form is visible, its own
 * handle receives progress messages, which WndProc passes to the progress bar; hiding the form
 * hands the handle back. The tree menu and Browse button are disabled for the transfer and
 * restored after either outcome.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Interface;
using CommonResources;

using PWGGlobals;

namespace LordeFen
{
    public partial class UploadForm : Form
	{
		/// <summary>
		/// Must match the number the progress sender uses; UpgradeForm uses the same value.
		/// </summary>
		private const int WM_PROGRESS_MESSAGE = 0x8001;

		public UploadForm()
        {
			InitializeComponent();
		}

		private void UploadForm_Shown(object sender, EventArgs e)
		{
			Dock = DockStyle.Fill;

			StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>
			{
				new StaticGlobals.s_PANEL(this, labelTitle)
			});
		}

		protected override void WndProc(ref Message m)
		{
			// Progress messages update the bar and are still passed on to the base handler.
			if (m.Msg == WM_PROGRESS_MESSAGE)
			{
				StaticGlobals.Common.ProgressMessage(m, progressBar);
			}
			base.WndProc(ref m);
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			if (!openFileDialog.ShowDialog().Equals(DialogResult.OK)) return;

			textBoxFileName.Text = openFileDialog.FileName;
			if (!StaticGlobals.LOC.QuestionMessage("IDS_CONFIRM_UPLOAD").Equals(DialogResult.Yes)) return;

			// The whole file is loaded into memory and sent in a single Upload_Unique call. A file
			// that cannot be read is reported before anything is disabled.
			byte[] buffer;
			try { buffer = File.ReadAllBytes(openFileDialog.FileName); }
			catch (Exception ex) { StaticGlobals.LOC.ErrorMessage(ex.Message); return; }

			// Disable controls
			StaticGlobals.DisableTreeMenu();
			buttonBrowse.Enabled = false;

			// UPLOAD TEMPLATE FOR GRAPHICS
			Cursor.Current = Cursors.WaitCursor;
			StaticGlobals.DisplayStatus("IDS_WRITING");

			int ret;

			// Each call returns only when it has finished, so the wait cursor and status text are
			// the only feedback while it runs.
			ret = StaticGlobals.PWGIII.Upload_Unique(0, buffer);
			Cursor.Current = Cursors.Default;
			StaticGlobals.DisplayStatus("");

			if (ret != 0)
			{
				StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(ret));
			}
			else
			{
				Cursor.Current = Cursors.WaitCursor;
				StaticGlobals.DisplayStatus("IDS_PLEASE_WAIT");

				// Reached only when the upload returned 0; ErrorText turns a nonzero code from
				// either call into message text.
				ret = StaticGlobals.PWGIII.Install_Unique(0);
				Cursor.Current = Cursors.Default;
				StaticGlobals.DisplayStatus("");

				if (ret != 0)
				{
					StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(ret));
				}
				else
				{
					StaticGlobals.LOC.WaitMessage("IDS_WRITE_OK");
				}
			}

			// Enable controls
			buttonBrowse.Enabled = true;
			StaticGlobals.ResetTreeMenu();
		}

		/// <summary>
		/// The handle is set each time the form becomes visible and reset when it is hidden, so
		/// progress goes to this form only while it is on screen.
		/// </summary>
		private void UploadForm_VisibleChanged(object sender, EventArgs e)
		{
			// Set main form handle once to show ProgressForm messages correctly
			if (Visible) StaticGlobals.SetMessageHandle(Handle);
			else StaticGlobals.ResetMessageHandle();
		}

		/// <summary>
		/// Same grey and sky-blue switch as the upgrade form's buttons, because the designer turns
		/// off visual-style colours for this button.
		/// </summary>
		private void buttonBrowse_EnabledChanged(object sender, EventArgs e)
		{
			if (!buttonBrowse.Enabled)
			{
				buttonBrowse.BackColor = Color.Gainsboro;
				buttonBrowse.ForeColor = Color.Silver;
			}
			else
			{
				buttonBrowse.BackColor = Color.LightSkyBlue;
				buttonBrowse.ForeColor = Color.Black;
			}
		}
	}
}
