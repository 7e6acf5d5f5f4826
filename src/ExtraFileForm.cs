/*
 * Loads a file chosen by the user, checks that it decodes to data carrying a known marker, and
 * then uploads the unchanged file bytes to the device as TMP\VINPIN.dat. Browse must run before
 * Avvia: it fills Data, enables Avvia and locks the tree menu. Every exit from Avvia unlocks the
 * tree menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using PWGGlobals;
using PWGBACKUPDEFS;
using System.Linq;

namespace LordeFen
{
    public partial class ExtraFileForm : Form
    {
        private PWGSTRUCTURE U = new PWGSTRUCTURE();
        byte[] Data;
        /// <summary>
        /// The four bytes expected at offset VINPIN_OFFSET.MARKER of the decoded data.
        /// </summary>
        private byte[] FILE_Marker = { (byte)'Z', (byte)'Z', 0xCC, 0xEE };

        public ExtraFileForm()
        {
            InitializeComponent();
        }

        private void ExtraFileForm_Shown(object sender, EventArgs e)
        {
            Dock = DockStyle.Fill;
            StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>() { new StaticGlobals.s_PANEL(this, labelTitle) });
            // Progress from PWGIII goes to StaticGlobals.progressForm, not to this form. Avvia
            // stays disabled until a file has been loaded, because Data is still null.
            StaticGlobals.PWGIII.SetMessageHandle(StaticGlobals.progressForm.Handle);
            buttonAvvia.Enabled = false;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            if (openFileDialog.ShowDialog() != DialogResult.OK) return;

            // A file that cannot be read is reported, and nothing changes.
            byte[] read;
            try { read = File.ReadAllBytes(openFileDialog.FileName); }
            catch (Exception ex) { StaticGlobals.LOC.ErrorMessage(ex.Message); return; }
            StaticGlobals.DisableTreeMenu();
            Data = read;
            textBoxFileName.Text = StaticGlobals.Common.FileNameEllipsis(openFileDialog.FileName);
            buttonAvvia.Enabled = true;
        }

        /// <summary>
        /// Each byte is XORed in place with one constant, so running the method twice on the same
        /// buffer restores the original bytes.
        /// </summary>
        void Cript_Xor(byte[] Buff)
        {
            byte xt = 0x4B;

            for (int i = 0; i < Buff.Length; i++) Buff[i] ^= xt;
        }

        private void buttonAvvia_Click(object sender, EventArgs e)
        {
            int iErr = 0;
            byte[] Marker = new byte[(int)VINPIN_OFFSET.MARKER_LENGHT];
            // The XOR and decompression run on a copy, so Data keeps the raw file bytes that are
            // uploaded below.
            byte[] TmpData = new byte[Data.Length];

            Array.Copy(Data, TmpData, Data.Length);
            Cript_Xor(TmpData);
            iErr = U.GenericDecompress(ref TmpData);
            // The length check keeps the marker copy below inside TmpData. Both a decode error and
            // decoded data that is too short give the same warning.
            if (iErr != 0 || TmpData.Length < (int)VINPIN_OFFSET.MARKER + (int)VINPIN_OFFSET.MARKER_LENGHT)
            {
                StaticGlobals.ResetTreeMenu();
                StaticGlobals.LOC.WarningMessage("IDS_LOADVINPIN_ERROR");
                return;
            }

            Array.Copy(TmpData, (int)VINPIN_OFFSET.MARKER, Marker, 0, (int)VINPIN_OFFSET.MARKER_LENGHT);
            if (!Marker.SequenceEqual(FILE_Marker))
            {
                StaticGlobals.ResetTreeMenu();
                StaticGlobals.LOC.WarningMessage("IDS_LOADVINPIN_ERROR");
                return;
            }

            // The upload sends Data, meaning the file as read from disk, and not the decoded
            // TmpData.
            iErr = StaticGlobals.PWGIII.UploadFile(0, "TMP\\VINPIN.dat", Data, Data.Length);
            if (iErr != 0)
            {
                StaticGlobals.ResetTreeMenu();
                StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(iErr));
                return;
            }

            StaticGlobals.LOC.WaitMessage("IDS_WRITE_OK");
            StaticGlobals.ResetTreeMenu();
        }
    }
}
