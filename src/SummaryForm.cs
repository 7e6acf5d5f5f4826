/*
 * Reads a stored backup from the device and shows it as a read-only summary. When the form is
 * shown, it hides the module panels and calls DownloadUniqueInfo. That method reads the header
 * index, downloads and parses the sections of type 0 (ECM) and type 16 (TCM), and fills the
 * matching panels. It then finds the name of the last file written, either from Data\Last.dat or,
 * if that download fails, from a section description chosen through the AllSection table. Every
 * exit goes through either the success block or ShowDownloadError, and both restore the cursor,
 * the progress bar and the tree menu that Shown disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using CommonResources;
using PWGBACKUPDEFS;
using System.Text;
using PWGCOMMAND;
using PWGGlobals;

namespace LordeFen
{
    public partial class SummaryForm : Form
    {
        /// <summary>
        /// Holds the parsed header index in U.INDEX and the parsed section data in U.DATA (ECM) and
        /// U.DATA_TCM (TCM); DownloadUniqueInfo fills all three through ref calls.
        /// </summary>
        PWGSTRUCTURE U = new PWGSTRUCTURE();
        /// <summary>
        /// Set only in DownloadUniqueInfo, and only to true, from the header field; it decides
        /// whether both section downloads are passed to GenericDecompress.
        /// </summary>
        bool Compressed;

        /// <summary>
        /// Maps a status byte returned by Get_Status to four candidate section types, whose
        /// description may hold the last file name.
        /// </summary>
        public struct s_DATA {
            public byte Status;
            public byte SectionDiff;
            public byte SectionMod;
            public byte SectionDiff_DB;
            public byte SectionMod_DB;

            public s_DATA(byte Status, byte SectionDiff, byte SectionMod, byte SectionDiff_DB, byte SectionMod_DB) {
                this.Status = Status;
                this.SectionDiff = SectionDiff;
                this.SectionMod = SectionMod;
                this.SectionDiff_DB = SectionDiff_DB;
                this.SectionMod_DB = SectionMod_DB;
            }
        }

        /// <summary>
        /// Searched by Status in the branch where Last.dat cannot be downloaded; a status that
        /// matches no row leaves the ECM file name empty.
        /// </summary>
        readonly s_DATA[] AllSection = new s_DATA[] {
            new s_DATA(160, 1,  1,  1,  1),
            new s_DATA(161, 64, 6,  80, 48),
            new s_DATA(162, 65, 7,  81, 49),
            new s_DATA(163, 66, 32, 82, 50),
            new s_DATA(164, 67, 33, 83, 51),
            new s_DATA(165, 68, 34, 84, 52)
        };

        /// <summary>
        /// Byte positions inside Last.dat: ECM status at 0, ECM name length at 32 with the name
        /// from 33, TCM status at 64, TCM name length at 80 with the name from 81.
        /// </summary>
        byte OFFSET_LAST_WR_TCM_SECTION = 64;
        byte OFFSET_LAST_WR_ECM_SECTION = 0;
        byte OFFSET_LAST_WR_ECM_LEN_NAMEFILE = 32;
        byte OFFSET_LAST_WR_ECM_NAME_FILE = 33;
        byte OFFSET_LAST_WR_TCM_LEN_NAMEFILE = 80;
        byte OFFSET_LAST_WR_TCM_NAME_FILE = 81;


        public SummaryForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs once the form is first displayed, so the download below happens after the window is
        /// on screen.
        /// </summary>
        private void SummaryForm_Shown(object sender, EventArgs e)
        {
            this.Dock = DockStyle.Fill;

            StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>() { new StaticGlobals.s_PANEL(this, this.labelTitle) });

            this.progressBarInfo.Style = ProgressBarStyle.Marquee;
            this.progressBarInfo.MarqueeAnimationSpeed = 50;

            StaticGlobals.DisableTreeMenu();

            // Centres the ECM panel in panelData as the default layout; for example, panelData at
            // Left 0 and Width 800 with a 300-wide panel gives Left 400 - 150 = 250.
            this.panelEcmInfo.Left = this.panelData.Left + this.panelData.Width / 2 - this.panelEcmInfo.Width / 2;
            // Everything starts hidden, and DownloadUniqueInfo shows only the panels whose
            // sections exist in the index.
            this.labelTcmInfo.Visible = false;
            this.labelEcmInfo.Visible = false;
            this.panelTcmInfo.Visible = false;
            this.panelEcmInfo.Visible = false;

            // Runs on the UI thread, so the marquee and wait cursor set above stay in place until
            // it finishes.
            this.DownloadUniqueInfo();
        }

        /// <summary>
        /// Hands the form's window handle to StaticGlobals while the form is visible and clears it
        /// when the form is hidden.
        /// </summary>
        private void SummaryForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
                StaticGlobals.SetMessageHandle(this.Handle);
            else
                StaticGlobals.ResetMessageHandle();
        }
        #region Local Methods

        /// <summary>
        /// Each device call returns 0 on success; any other value is passed to ShowDownloadError,
        /// either at once or through the fall-through at the end.
        /// </summary>
        private void DownloadUniqueInfo()
        {
            int res;
            // Reused by every ref call in turn: first the header, then the ECM section, the TCM
            // section and Last.dat, each replacing the one before.
            byte[] buffer = null;
            bool EcmSection = false;
            bool TcmSection = false;

            /*variables for check "File Name"*/
            ConvertValue ConvertValues = new ConvertValue();
            string sFileNameECM = "";
            string sFileNameTCM = "";

            StaticGlobals.DisplayStatus("IDS_PLEASE_WAIT");
            this.Cursor = Cursors.WaitCursor;

            res = StaticGlobals.PWGIII.Open_Unique(0);
            if (res == 0)
            {
                res = StaticGlobals.PWGIII.Read_Header(0, ref buffer);
                if (res == 0)
                {
                    // Reads the 16-bit field at header bytes 14–15, passed through ReverseUInt16;
                    // a value of 512 or more marks the section payloads as compressed.
                    if (ConvertValues.ReverseUInt16(BitConverter.ToUInt16(buffer, 14)) >= 512)
                        this.Compressed = true;

                    this.U.BufferToINDEX(buffer, 0, ref U.INDEX);
                    // Section type 0 is the ECM data and type 16 the TCM data; the same numbers
                    // are passed to DownloadSection below.
                    foreach (s_INDEX_ENTRY item in U.INDEX.SectionList)
                    {
                        if (item.Type == 0)
                            EcmSection = true;

                        if (item.Type == 16)
                            TcmSection = true;
                    }

                    // Places the two panels side by side around the centre with a 10-pixel gap:
                    // with panelData at Left 0 and Width 800 and a 300-wide ECM panel, ECM Left =
                    // 400 - 300 - 5 = 95 and TCM Left = 405; the TCM caption is right-aligned to
                    // its panel.
                    if (EcmSection && TcmSection)
                    {
                        this.labelEcmInfo.Visible = true;

                        this.panelEcmInfo.Left = this.panelData.Left + this.panelData.Width / 2 - this.panelEcmInfo.Width - 5;
                        this.labelEcmInfo.Left = this.panelEcmInfo.Left;

                        this.labelTcmInfo.Visible = true;
                        this.panelTcmInfo.Visible = true;

                        this.panelTcmInfo.Left = this.panelData.Left + this.panelData.Width / 2 + 5;
                        this.labelTcmInfo.Left = this.panelTcmInfo.Right - this.labelTcmInfo.Width;
                    }
                    // The ECM panel is made visible here rather than in the block above, so it
                    // also appears when only ECM data exists; it is re-centred in that case.
                    if (EcmSection)
                    {
                        this.panelEcmInfo.Visible = true;
                        if (!TcmSection)
                            this.panelEcmInfo.Left = this.panelData.Left + this.panelData.Width / 2 - this.panelEcmInfo.Width / 2;

                        // First cannot fail here because EcmSection is true only when a type 0
                        // entry was seen; its Length sets how many bytes are downloaded.
                        int ECMlenth = (int)this.U.INDEX.SectionList.First(x => x.Type == 0).Length;
                        res = StaticGlobals.PWGIII.DownloadSection(0, 0, ECMlenth, ref buffer);

                        if (res != 0)
                        {
                            this.ShowDownloadError(res);
                            return;
                        }

                        // Decompresses in place through the ref buffer; a failure stops the whole
                        // summary, including the TCM and Last.dat steps.
                        if (this.Compressed)
                        {
                            res = this.U.GenericDecompress(ref buffer);
                            if (res != 0)
                            {
                                this.ShowDownloadError(res);
                                return;
                            }
                        }
                        // The four device fields (serial, type, HW, FW) are filled from the ECM
                        // data, with the serial number bytes shown as unbroken hex.
                        this.U.BufferToDATA(buffer, 0, ref U.DATA);

                        this.textSN.Text = BitConverter.ToString(this.U.DATA.CarData.SerialNumber).Replace("-", String.Empty);
                        this.textType.Text = StaticGlobals.Common.GetEnumDescriptionFromValue((DEV_TYPE)this.U.DATA.CarData.PWG_Type);
                        this.textHW.Text = ConvertValues.WordToVersionNumber(this.U.DATA.CarData.PWG_HW);
                        this.textFW.Text = ConvertValues.WordToVersionNumber(this.U.DATA.CarData.PWG_SW);
                        this.textEcuType.Text = this.U.DATA.CarData.ECUDesc.Type.Description;
                        this.textEcuHW.Text = this.U.DATA.CarData.ECUDesc.HW.Description;
                        this.textEcuSW.Text = this.U.DATA.CarData.ECUDesc.SW.Description;
                        this.textCal.Text = this.U.DATA.CarData.ECUDesc.CAL.Description;
                        this.textVinSN.Text = this.U.DATA.CarData.ECUDesc.VIN.Description;
                        this.textECU1.Text = this.U.DATA.CarData.ECUDesc.ECU1.Description;
                        this.textECU2.Text = this.U.DATA.CarData.ECUDesc.ECU2.Description;
                    }
                    // When both sections exist, this block runs second and overwrites the four
                    // device fields with the TCM values, so those fields show the TCM copy.
                    if (TcmSection)
                    {
                        this.panelTcmInfo.Visible = true;
                        if (!EcmSection)
                            this.panelTcmInfo.Left = this.panelData.Left + this.panelData.Width / 2 - this.panelTcmInfo.Width / 2;

                        int TCMlenth = (int)this.U.INDEX.SectionList.First(x => x.Type == 16).Length;
                        res = StaticGlobals.PWGIII.DownloadSection(0, 16, TCMlenth, ref buffer);

                        if (res != 0)
                        {
                            this.ShowDownloadError(res);
                            return;
                        }

                        if (this.Compressed)
                        {
                            res = this.U.GenericDecompress(ref buffer);
                            if (res != 0)
                            {
                                this.ShowDownloadError(res);
                                return;
                            }
                        }
                        this.U.BufferToDATA(buffer, 0, ref U.DATA_TCM);

                        this.textSN.Text = BitConverter.ToString(this.U.DATA_TCM.CarData.SerialNumber).Replace("-", String.Empty);
                        this.textType.Text = StaticGlobals.Common.GetEnumDescriptionFromValue((DEV_TYPE)this.U.DATA_TCM.CarData.PWG_Type);
                        this.textHW.Text = ConvertValues.WordToVersionNumber(this.U.DATA_TCM.CarData.PWG_HW);
                        this.textFW.Text = ConvertValues.WordToVersionNumber(this.U.DATA_TCM.CarData.PWG_SW);
                        this.textEcuTypeTcm.Text = this.U.DATA_TCM.CarData.ECUDesc.Type.Description;
                        this.textEcuHWTcm.Text = this.U.DATA_TCM.CarData.ECUDesc.HW.Description;
                        this.textEcuSWTcm.Text = this.U.DATA_TCM.CarData.ECUDesc.SW.Description;
                        this.textCalTcm.Text = this.U.DATA_TCM.CarData.ECUDesc.CAL.Description;
                        this.textVinSNTcm.Text = this.U.DATA_TCM.CarData.ECUDesc.VIN.Description;
                        this.textECU1Tcm.Text = this.U.DATA_TCM.CarData.ECUDesc.ECU1.Description;
                        this.textECU2Tcm.Text = this.U.DATA_TCM.CarData.ECUDesc.ECU2.Description;
                    }

                    // Processes pending window messages so the filled panels can repaint before
                    // the Last.dat download.
                    Application.DoEvents();

                    /*download last.dat*/
                    byte LastTcmSection = 0;
                    byte LastEcmSection = 0;
                    // A non-zero result is not treated as an error; it switches to reading the
                    // status byte and a section description instead.
                    res = StaticGlobals.PWGIII.DownloadFile(0, "Data\\Last.dat", ref buffer);
                    if (res != 0)/*last.dat does not exist*/
                    {
                        // Only the ECM name is found on this path; sFileNameTCM stays empty.
                        res = StaticGlobals.PWGIII.Get_Status(0, ref LastEcmSection);
                        if (res != 0)
                        {
                            this.ShowDownloadError(res);
                            return;
                        }

                        // For status 161 the section types are tried in the order 64, 80, 6, 48,
                        // and the first one present in the index supplies the description; if none
                        // is present, 80 is read anyway.
                        foreach (var myData in this.AllSection)
                            if (LastEcmSection.Equals(myData.Status)) {
                                if (this.U.INDEX.SectionList.Any(x => x.Type.Equals(myData.SectionDiff)))
                                    res = StaticGlobals.PWGIII.Read_Description(0, myData.SectionDiff, ref sFileNameECM);
                                else if (this.U.INDEX.SectionList.Any(x => x.Type.Equals(myData.SectionDiff_DB)))
                                    res = StaticGlobals.PWGIII.Read_Description(0, myData.SectionDiff_DB, ref sFileNameECM);
                                else if (this.U.INDEX.SectionList.Any(x => x.Type.Equals(myData.SectionMod)))
                                    res = StaticGlobals.PWGIII.Read_Description(0, myData.SectionMod, ref sFileNameECM);
                                else if (this.U.INDEX.SectionList.Any(x => x.Type.Equals(myData.SectionMod_DB)))
                                    res = StaticGlobals.PWGIII.Read_Description(0, myData.SectionMod_DB, ref sFileNameECM);
                                else
                                    res = StaticGlobals.PWGIII.Read_Description(0, myData.SectionDiff_DB, ref sFileNameECM);
                            }
                    }
                    else//last.dat exists
                    {
                        // On this path res is still 0 from DownloadFile, so only the status bytes
                        // decide whether a name is shown.
                        LastTcmSection = buffer[OFFSET_LAST_WR_TCM_SECTION];
                        LastEcmSection = buffer[OFFSET_LAST_WR_ECM_SECTION];
                        // The status values 0xFF and 0x55 leave the ECM name empty.
                        if (LastEcmSection != 0xFF && LastEcmSection != 0x55)
                        {
                            /*0xF0: the original file was written*/
                            if (LastEcmSection == 0xF0)
                                sFileNameECM = StaticGlobals.LOC.GetString("IDS_ORI_FILE_READ");
                            else
                            {
                                // The length byte sets both the array size and the copy count; for
                                // example, length 5 copies bytes 33 to 37 and decodes them as
                                // UTF-8.
                                byte[] bytesFileName = new byte[buffer[OFFSET_LAST_WR_ECM_LEN_NAMEFILE]];
                                Array.Copy(buffer, OFFSET_LAST_WR_ECM_NAME_FILE, bytesFileName, 0, buffer[OFFSET_LAST_WR_ECM_LEN_NAMEFILE]);
                                sFileNameECM = Encoding.UTF8.GetString(bytesFileName);
                            }
                        }
                        // Follows the same rules as the ECM block, using the TCM offsets 64, 80
                        // and 81.
                        if (LastTcmSection != 0xFF && LastTcmSection != 0x55)
                        {
                            if (LastTcmSection == 0xF0)
                                sFileNameTCM = StaticGlobals.LOC.GetString("IDS_ORI_FILE_READ");
                            else
                            {
                                byte[] bytesFileName = new byte[buffer[OFFSET_LAST_WR_TCM_LEN_NAMEFILE]];
                                Array.Copy(buffer, OFFSET_LAST_WR_TCM_NAME_FILE, bytesFileName, 0, buffer[OFFSET_LAST_WR_TCM_LEN_NAMEFILE]);
                                sFileNameTCM = Encoding.UTF8.GetString(bytesFileName);
                            }
                        }
                    }

                    // A non-zero res here can only come from Read_Description in the status
                    // branch; it falls through to ShowDownloadError below.
                    if (res == 0)
                    {
                        this.textLastFile.Text = sFileNameECM;
                        this.textLastFileTcm.Text = sFileNameTCM;
                        StaticGlobals.DisplayStatus("IDS_READY");
                        this.Cursor = Cursors.Default;
                        this.progressBarInfo.Style = ProgressBarStyle.Continuous;
                        this.progressBarInfo.Value = 0;
                        StaticGlobals.ResetTreeMenu();
                        return;
                    }
                }
            }
            // Reached when Open_Unique or Read_Header fails, or when the description read above
            // fails.
            this.ShowDownloadError(res);
        }

        /// <summary>
        /// Turns a non-zero result code into a localized status message and undoes the busy state
        /// set by Shown and DownloadUniqueInfo.
        /// </summary>
        private void ShowDownloadError(int res)
        {
            string sError;
            switch (res)
            {
                case 0x60:/*firmware empty*/
                    sError = StaticGlobals.LOC.GetString("U_FILE_NOTFOUND");
                    // Only the empty-firmware case also shows a message box; the other codes are
                    // reported in the status line only.
                    StaticGlobals.LOC.ErrorMessage("IDS_DEVICE_EMPTY");
                    break;
                case 0x61:/*decompression error*/
                    sError = StaticGlobals.LOC.GetString("U_FILE_ERROR_DECOMPRESS");
                    break;
                default:
                    // The numeric code is passed into the localized communication-error text.
                    sError = StaticGlobals.LOC.GetString("IDS_COMM_ERROR", res);
                    break;
            }
            StaticGlobals.DisplayStatus(sError);
            this.Cursor = Cursors.Default;

            this.progressBarInfo.Style = ProgressBarStyle.Continuous;
            this.progressBarInfo.Value = 0;
            // Re-enables the tree menu disabled in Shown, so the user can navigate away after a
            // failure.
            StaticGlobals.ResetTreeMenu();
        }

        #endregion Local Methods
    }
}
