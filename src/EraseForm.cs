/*
 * Erases the device's content after checking its status byte. When the form is first shown, it
 * reads the status once; if the status already rules out erasing, it warns the user and disables
 * the Start button. On click, it checks the connection and asks for confirmation, then reads the
 * status again and erases only for the statuses that allow it. Any other known status ends with a
 * warning. The tree menu, the button and the status line are locked during the work and restored
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PWGGlobals;

namespace LordeFen
{
    public partial class EraseForm : Form
    {
        public EraseForm()
        {
            InitializeComponent();
        }

        private void EraseForm_Shown(object sender, EventArgs e)
        {
            byte bStat = 0;
            int iErr;
            string errDes;

            Dock = DockStyle.Fill;
            StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>() { new StaticGlobals.s_PANEL(this, labelTitle) });

            // If the status cannot be read, the error is shown and the method returns, which
            // leaves the Start button enabled.
            iErr = StaticGlobals.PWGIII.Get_Status(0, ref bStat);
            if (iErr != 0)
            {
                errDes = StaticGlobals.PWGIII.ErrorText(iErr);
                StaticGlobals.LOC.ErrorMessage(errDes);
                return;
            }
            
            // Only statuses 0, 51 and 245 disable the button here, and each one also shows its
            // matching warning key. For example, a status of 51 shows IDS_ALREADY_ERASED and greys
            // out Start. Every other status leaves the button enabled.
            switch (bStat)
            {
                case 0:
                case 51:
                case 245:
                    string warningMessage = "";
                    switch (bStat)
                    {
                        case 0:
                            warningMessage = "IDS_NEW";
                            break;
                        case 51:
                            warningMessage = "IDS_ALREADY_ERASED";
                            break;
                        case 245:
                            warningMessage = "IDS_NOTHING_TO_ERASE";
                            break;
                    }
                    if (!string.IsNullOrEmpty(warningMessage)) StaticGlobals.LOC.WarningMessage(warningMessage);
                    buttonStart.Enabled = false;
                    break;
                default:
                    break;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x8001)
            {
                StaticGlobals.Common.ProgressMessage(m, progressBar);
            }
            base.WndProc(ref m);
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            int iErr;
            string errDes = "";
            byte bStat = 0;
            string warningMessage;

            // Erasing needs StaticGlobals.PWGService to report a connection, so a failed check
            // returns before anything is locked.
            if (!StaticGlobals.PWGService.IsConnected())
            {
                StaticGlobals.LOC.WarningMessage("IDS_NEED_INTERNET");
                return;
            }

            if (StaticGlobals.LOC.QuestionMessage("IDS_CONFIRM_ERASE") != DialogResult.Yes) return;

            Cursor.Current = Cursors.WaitCursor;
            buttonStart.Enabled = false;
            StaticGlobals.DisableTreeMenu();

            StaticGlobals.DisplayStatus("IDS_ERASING");
            // The status is read again on click rather than reusing the value read when the form
            // was shown, so the choice below uses the device's current state.
            iErr = StaticGlobals.PWGIII.Get_Status(0, ref bStat);
            if (iErr != 0)
            { 
                errDes = StaticGlobals.PWGIII.ErrorText(iErr);
            }
            else
            {
                bool erase = false;
                warningMessage = "";
                // Only 160 and 240 lead to an erase. Statuses 0, 51 and 245 warn with the same
                // keys as at startup, and 85 and 161 to 165 warn with IDS_NOT_ERASABLE. Any
                // unlisted status sets neither flag, so a zero iErr ends with no message at all.
                switch (bStat)
                {
                    case 0:
                        warningMessage = "IDS_NEW";
                        break;
                    case 51:
                        warningMessage = "IDS_ALREADY_ERASED";
                        break;
                    case 245:
                        warningMessage = "IDS_NOTHING_TO_ERASE";
                        break;
                    case 85:
                    case 161:
                    case 162:
                    case 163:
                    case 164:
                    case 165:
                        warningMessage = "IDS_NOT_ERASABLE";
                        break;
                    case 160:
                    case 240:
                        erase = true;
                        break;
                }
                // errDes is passed by ref so that the text shown by the error branch below can
                // come from EraseDevice. When erase is false, iErr stays 0 from Get_Status.
                if (erase) iErr = StaticGlobals.EraseDevice(0, ref errDes);
                if (iErr == 0)
                {
                    Cursor.Current = Cursors.Default;
                    if (erase) StaticGlobals.LOC.WaitMessage("IDS_ERASE_OK");
                    else if (!string.IsNullOrEmpty(warningMessage)) StaticGlobals.LOC.WarningMessage(warningMessage);
                }
            }

            // This one branch reports both a failed status read, with the text from ErrorText, and
            // a failed erase, with the text from EraseDevice.
            if (iErr != 0)
            {
                Cursor.Current = Cursors.Default;
                StaticGlobals.LOC.ErrorMessage(errDes);
            }

            StaticGlobals.DisplayStatus("IDS_READY");
            buttonStart.Enabled = true;
            StaticGlobals.ResetTreeMenu();
        }

        private void EraseForm_VisibleChanged(object sender, EventArgs e)
        {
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
