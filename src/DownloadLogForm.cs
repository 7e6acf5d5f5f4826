/*
 * Reads a block of bytes from the device through StaticGlobals.PWGIII.Download_Log and writes it
 * to a file the user chooses. Visibility handling, progress messages and button colours follow the
 * same pattern as the other device forms. During the read, the tree menu and the Start button are
 * disabled, and the status line shows IDS_PLEASE_WAIT until IDS_READY replaces it after the read
 * has succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using PWGGlobals;

namespace LordeFen
{
    public partial class DownloadLogForm : Form
    {
        public DownloadLogForm()
        {
            InitializeComponent();
        }

        private void DownloadLogForm_Shown(object sender, EventArgs e)
        {
            Dock = DockStyle.Fill;
            StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>() { new StaticGlobals.s_PANEL(this, labelTitle) });
        }

        protected override void WndProc(ref Message m)
        {
            // Progress messages with id 0x8001 update progressBar, and base.WndProc still receives
            // every message.
            if (m.Msg == 0x8001)
            {
                StaticGlobals.Common.ProgressMessage(m, progressBar);
            }
            base.WndProc(ref m);
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            int iErr;
            byte[] readBytes = null;
            StaticGlobals.DisableTreeMenu();
            buttonStart.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            StaticGlobals.DisplayStatus("IDS_PLEASE_WAIT");
            // A non-zero iErr skips the save dialog and is shown through ErrorText. readBytes is
            // used only after a zero result.
            iErr = StaticGlobals.PWGIII.Download_Log(0, ref readBytes);
            Cursor.Current = Cursors.Default;
            if (iErr != 0)
            {
                StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(iErr));
            }
            else
            {
                if (saveFileDialog.ShowDialog().Equals(DialogResult.OK))
                {
                    // If the dialog is cancelled, no file is written, and an exception from the
                    // write is reported rather than thrown.
                    try { System.IO.File.WriteAllBytes(saveFileDialog.FileName, readBytes); }
                    catch (Exception ex) { StaticGlobals.LOC.ErrorMessage(ex.Message); }
                }
            }
            // These three steps run after every outcome, so the status line, the button and the
            // tree menu are always restored.
            StaticGlobals.DisplayStatus("IDS_READY");
            buttonStart.Enabled = true;
            StaticGlobals.ResetTreeMenu();
        }

        private void DownloadLogForm_VisibleChanged(object sender, EventArgs e)
        {
            // The handle is set while visible and reset when hidden, which decides where
            // StaticGlobals sends progress messages.
            if (Visible) StaticGlobals.SetMessageHandle(Handle);
            else StaticGlobals.ResetMessageHandle();
        }

        private void buttonStart_EnabledChanged(object sender, EventArgs e)
        {
            if (!buttonStart.Enabled)
            {
                buttonStart.BackColor = Color.Gainsboro;
                buttonStart.ForeColor = Color.Silver;
            }
            else
            {
                buttonStart.BackColor = Color.LightSkyBlue;
                buttonStart.ForeColor = Color.Black;
            }
        }

    }
}
