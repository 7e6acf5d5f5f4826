namespace LordeFen
{
    partial class SummaryForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryForm));
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.progressBarInfo = new System.Windows.Forms.ProgressBar();
            this.textBoxInfoInstr = new System.Windows.Forms.Label();
            this.panelData = new System.Windows.Forms.Panel();
            this.panelEcmInfo = new System.Windows.Forms.Panel();
            this.labelFileInEcu = new System.Windows.Forms.Label();
            this.textLastFile = new System.Windows.Forms.TextBox();
            this.labelOtherInfo = new System.Windows.Forms.Label();
            this.textECU2 = new System.Windows.Forms.TextBox();
            this.textECU1 = new System.Windows.Forms.TextBox();
            this.textVinSN = new System.Windows.Forms.TextBox();
            this.labelVinSN = new System.Windows.Forms.Label();
            this.textCal = new System.Windows.Forms.TextBox();
            this.labelCal = new System.Windows.Forms.Label();
            this.textEcuSW = new System.Windows.Forms.TextBox();
            this.labelEcuSW = new System.Windows.Forms.Label();
            this.textEcuHW = new System.Windows.Forms.TextBox();
            this.labelEcuHW = new System.Windows.Forms.Label();
            this.textEcuType = new System.Windows.Forms.TextBox();
            this.labelEcuType = new System.Windows.Forms.Label();
            this.labelEcmInfo = new System.Windows.Forms.Label();
            this.labelTcmInfo = new System.Windows.Forms.Label();
            this.panelTcmInfo = new System.Windows.Forms.Panel();
            this.labelFileInEcu2 = new System.Windows.Forms.Label();
            this.textLastFileTcm = new System.Windows.Forms.TextBox();
            this.textFileEcu = new System.Windows.Forms.TextBox();
            this.labelOtherInfo2 = new System.Windows.Forms.Label();
            this.textECU2Tcm = new System.Windows.Forms.TextBox();
            this.textECU1Tcm = new System.Windows.Forms.TextBox();
            this.textVinSNTcm = new System.Windows.Forms.TextBox();
            this.labelVinSN2 = new System.Windows.Forms.Label();
            this.textCalTcm = new System.Windows.Forms.TextBox();
            this.labelCal2 = new System.Windows.Forms.Label();
            this.textEcuSWTcm = new System.Windows.Forms.TextBox();
            this.labelEcuSW2 = new System.Windows.Forms.Label();
            this.textEcuHWTcm = new System.Windows.Forms.TextBox();
            this.labelEcuHW2 = new System.Windows.Forms.Label();
            this.textEcuTypeTcm = new System.Windows.Forms.TextBox();
            this.labelEcuType2 = new System.Windows.Forms.Label();
            this.panelInfoDevice = new System.Windows.Forms.Panel();
            this.textFW = new System.Windows.Forms.TextBox();
            this.labelFwVersion = new System.Windows.Forms.Label();
            this.textHW = new System.Windows.Forms.TextBox();
            this.labelHwVersion = new System.Windows.Forms.Label();
            this.textType = new System.Windows.Forms.TextBox();
            this.labelTipoDisp = new System.Windows.Forms.Label();
            this.textSN = new System.Windows.Forms.TextBox();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.panelInfo.SuspendLayout();
            this.panelData.SuspendLayout();
            this.panelEcmInfo.SuspendLayout();
            this.panelTcmInfo.SuspendLayout();
            this.panelInfoDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.LightGray;
            this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.progressBarInfo);
            this.panelInfo.Controls.Add(this.textBoxInfoInstr);
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Name = "panelInfo";
            // 
            // progressBarInfo
            // 
            resources.ApplyResources(this.progressBarInfo, "progressBarInfo");
            this.progressBarInfo.Name = "progressBarInfo";
            // 
            // textBoxInfoInstr
            // 
            resources.ApplyResources(this.textBoxInfoInstr, "textBoxInfoInstr");
            this.textBoxInfoInstr.BackColor = System.Drawing.SystemColors.Info;
            this.textBoxInfoInstr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxInfoInstr.Name = "textBoxInfoInstr";
            // 
            // panelData
            // 
            this.panelData.BackColor = System.Drawing.SystemColors.Control;
            this.panelData.Controls.Add(this.panelEcmInfo);
            this.panelData.Controls.Add(this.labelEcmInfo);
            this.panelData.Controls.Add(this.labelTcmInfo);
            this.panelData.Controls.Add(this.panelTcmInfo);
            this.panelData.Controls.Add(this.panelInfoDevice);
            resources.ApplyResources(this.panelData, "panelData");
            this.panelData.Name = "panelData";
            // 
            // panelEcmInfo
            // 
            resources.ApplyResources(this.panelEcmInfo, "panelEcmInfo");
            this.panelEcmInfo.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.panelEcmInfo.Controls.Add(this.labelFileInEcu);
            this.panelEcmInfo.Controls.Add(this.textLastFile);
            this.panelEcmInfo.Controls.Add(this.labelOtherInfo);
            this.panelEcmInfo.Controls.Add(this.textECU2);
            this.panelEcmInfo.Controls.Add(this.textECU1);
            this.panelEcmInfo.Controls.Add(this.textVinSN);
            this.panelEcmInfo.Controls.Add(this.labelVinSN);
            this.panelEcmInfo.Controls.Add(this.textCal);
            this.panelEcmInfo.Controls.Add(this.labelCal);
            this.panelEcmInfo.Controls.Add(this.textEcuSW);
            this.panelEcmInfo.Controls.Add(this.labelEcuSW);
            this.panelEcmInfo.Controls.Add(this.textEcuHW);
            this.panelEcmInfo.Controls.Add(this.labelEcuHW);
            this.panelEcmInfo.Controls.Add(this.textEcuType);
            this.panelEcmInfo.Controls.Add(this.labelEcuType);
            this.panelEcmInfo.Name = "panelEcmInfo";
            // 
            // labelFileInEcu
            // 
            resources.ApplyResources(this.labelFileInEcu, "labelFileInEcu");
            this.labelFileInEcu.Name = "labelFileInEcu";
            // 
            // textLastFile
            // 
            resources.ApplyResources(this.textLastFile, "textLastFile");
            this.textLastFile.Name = "textLastFile";
            this.textLastFile.ReadOnly = true;
            // 
            // labelOtherInfo
            // 
            resources.ApplyResources(this.labelOtherInfo, "labelOtherInfo");
            this.labelOtherInfo.Name = "labelOtherInfo";
            // 
            // textECU2
            // 
            resources.ApplyResources(this.textECU2, "textECU2");
            this.textECU2.Name = "textECU2";
            this.textECU2.ReadOnly = true;
            // 
            // textECU1
            // 
            resources.ApplyResources(this.textECU1, "textECU1");
            this.textECU1.Name = "textECU1";
            this.textECU1.ReadOnly = true;
            // 
            // textVinSN
            // 
            resources.ApplyResources(this.textVinSN, "textVinSN");
            this.textVinSN.Name = "textVinSN";
            this.textVinSN.ReadOnly = true;
            // 
            // labelVinSN
            // 
            resources.ApplyResources(this.labelVinSN, "labelVinSN");
            this.labelVinSN.Name = "labelVinSN";
            // 
            // textCal
            // 
            resources.ApplyResources(this.textCal, "textCal");
            this.textCal.Name = "textCal";
            this.textCal.ReadOnly = true;
            // 
            // labelCal
            // 
            resources.ApplyResources(this.labelCal, "labelCal");
            this.labelCal.Name = "labelCal";
            // 
            // textEcuSW
            // 
            resources.ApplyResources(this.textEcuSW, "textEcuSW");
            this.textEcuSW.Name = "textEcuSW";
            this.textEcuSW.ReadOnly = true;
            // 
            // labelEcuSW
            // 
            resources.ApplyResources(this.labelEcuSW, "labelEcuSW");
            this.labelEcuSW.Name = "labelEcuSW";
            // 
            // textEcuHW
            // 
            resources.ApplyResources(this.textEcuHW, "textEcuHW");
            this.textEcuHW.Name = "textEcuHW";
            this.textEcuHW.ReadOnly = true;
            // 
            // labelEcuHW
            // 
            resources.ApplyResources(this.labelEcuHW, "labelEcuHW");
            this.labelEcuHW.Name = "labelEcuHW";
            // 
            // textEcuType
            // 
            resources.ApplyResources(this.textEcuType, "textEcuType");
            this.textEcuType.Name = "textEcuType";
            this.textEcuType.ReadOnly = true;
            // 
            // labelEcuType
            // 
            resources.ApplyResources(this.labelEcuType, "labelEcuType");
            this.labelEcuType.Name = "labelEcuType";
            // 
            // labelEcmInfo
            // 
            resources.ApplyResources(this.labelEcmInfo, "labelEcmInfo");
            this.labelEcmInfo.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelEcmInfo.Name = "labelEcmInfo";
            // 
            // labelTcmInfo
            // 
            resources.ApplyResources(this.labelTcmInfo, "labelTcmInfo");
            this.labelTcmInfo.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelTcmInfo.Name = "labelTcmInfo";
            // 
            // panelTcmInfo
            // 
            resources.ApplyResources(this.panelTcmInfo, "panelTcmInfo");
            this.panelTcmInfo.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.panelTcmInfo.Controls.Add(this.labelFileInEcu2);
            this.panelTcmInfo.Controls.Add(this.textLastFileTcm);
            this.panelTcmInfo.Controls.Add(this.textFileEcu);
            this.panelTcmInfo.Controls.Add(this.labelOtherInfo2);
            this.panelTcmInfo.Controls.Add(this.textECU2Tcm);
            this.panelTcmInfo.Controls.Add(this.textECU1Tcm);
            this.panelTcmInfo.Controls.Add(this.textVinSNTcm);
            this.panelTcmInfo.Controls.Add(this.labelVinSN2);
            this.panelTcmInfo.Controls.Add(this.textCalTcm);
            this.panelTcmInfo.Controls.Add(this.labelCal2);
            this.panelTcmInfo.Controls.Add(this.textEcuSWTcm);
            this.panelTcmInfo.Controls.Add(this.labelEcuSW2);
            this.panelTcmInfo.Controls.Add(this.textEcuHWTcm);
            this.panelTcmInfo.Controls.Add(this.labelEcuHW2);
            this.panelTcmInfo.Controls.Add(this.textEcuTypeTcm);
            this.panelTcmInfo.Controls.Add(this.labelEcuType2);
            this.panelTcmInfo.Name = "panelTcmInfo";
            // 
            // labelFileInEcu2
            // 
            resources.ApplyResources(this.labelFileInEcu2, "labelFileInEcu2");
            this.labelFileInEcu2.Name = "labelFileInEcu2";
            // 
            // textLastFileTcm
            // 
            resources.ApplyResources(this.textLastFileTcm, "textLastFileTcm");
            this.textLastFileTcm.Name = "textLastFileTcm";
            this.textLastFileTcm.ReadOnly = true;
            // 
            // textFileEcu
            // 
            resources.ApplyResources(this.textFileEcu, "textFileEcu");
            this.textFileEcu.Name = "textFileEcu";
            this.textFileEcu.ReadOnly = true;
            // 
            // labelOtherInfo2
            // 
            resources.ApplyResources(this.labelOtherInfo2, "labelOtherInfo2");
            this.labelOtherInfo2.Name = "labelOtherInfo2";
            // 
            // textECU2Tcm
            // 
            resources.ApplyResources(this.textECU2Tcm, "textECU2Tcm");
            this.textECU2Tcm.Name = "textECU2Tcm";
            this.textECU2Tcm.ReadOnly = true;
            // 
            // textECU1Tcm
            // 
            resources.ApplyResources(this.textECU1Tcm, "textECU1Tcm");
            this.textECU1Tcm.Name = "textECU1Tcm";
            this.textECU1Tcm.ReadOnly = true;
            // 
            // textVinSNTcm
            // 
            resources.ApplyResources(this.textVinSNTcm, "textVinSNTcm");
            this.textVinSNTcm.Name = "textVinSNTcm";
            this.textVinSNTcm.ReadOnly = true;
            // 
            // labelVinSN2
            // 
            resources.ApplyResources(this.labelVinSN2, "labelVinSN2");
            this.labelVinSN2.Name = "labelVinSN2";
            // 
            // textCalTcm
            // 
            resources.ApplyResources(this.textCalTcm, "textCalTcm");
            this.textCalTcm.Name = "textCalTcm";
            this.textCalTcm.ReadOnly = true;
            // 
            // labelCal2
            // 
            resources.ApplyResources(this.labelCal2, "labelCal2");
            this.labelCal2.Name = "labelCal2";
            // 
            // textEcuSWTcm
            // 
            resources.ApplyResources(this.textEcuSWTcm, "textEcuSWTcm");
            this.textEcuSWTcm.Name = "textEcuSWTcm";
            this.textEcuSWTcm.ReadOnly = true;
            // 
            // labelEcuSW2
            // 
            resources.ApplyResources(this.labelEcuSW2, "labelEcuSW2");
            this.labelEcuSW2.Name = "labelEcuSW2";
            // 
            // textEcuHWTcm
            // 
            resources.ApplyResources(this.textEcuHWTcm, "textEcuHWTcm");
            this.textEcuHWTcm.Name = "textEcuHWTcm";
            this.textEcuHWTcm.ReadOnly = true;
            // 
            // labelEcuHW2
            // 
            resources.ApplyResources(this.labelEcuHW2, "labelEcuHW2");
            this.labelEcuHW2.Name = "labelEcuHW2";
            // 
            // textEcuTypeTcm
            // 
            resources.ApplyResources(this.textEcuTypeTcm, "textEcuTypeTcm");
            this.textEcuTypeTcm.Name = "textEcuTypeTcm";
            this.textEcuTypeTcm.ReadOnly = true;
            // 
            // labelEcuType2
            // 
            resources.ApplyResources(this.labelEcuType2, "labelEcuType2");
            this.labelEcuType2.Name = "labelEcuType2";
            // 
            // panelInfoDevice
            // 
            this.panelInfoDevice.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.panelInfoDevice.Controls.Add(this.textFW);
            this.panelInfoDevice.Controls.Add(this.labelFwVersion);
            this.panelInfoDevice.Controls.Add(this.textHW);
            this.panelInfoDevice.Controls.Add(this.labelHwVersion);
            this.panelInfoDevice.Controls.Add(this.textType);
            this.panelInfoDevice.Controls.Add(this.labelTipoDisp);
            this.panelInfoDevice.Controls.Add(this.textSN);
            this.panelInfoDevice.Controls.Add(this.labelSerialNumber);
            resources.ApplyResources(this.panelInfoDevice, "panelInfoDevice");
            this.panelInfoDevice.Name = "panelInfoDevice";
            // 
            // textFW
            // 
            resources.ApplyResources(this.textFW, "textFW");
            this.textFW.Name = "textFW";
            this.textFW.ReadOnly = true;
            // 
            // labelFwVersion
            // 
            resources.ApplyResources(this.labelFwVersion, "labelFwVersion");
            this.labelFwVersion.Name = "labelFwVersion";
            // 
            // textHW
            // 
            resources.ApplyResources(this.textHW, "textHW");
            this.textHW.Name = "textHW";
            this.textHW.ReadOnly = true;
            // 
            // labelHwVersion
            // 
            resources.ApplyResources(this.labelHwVersion, "labelHwVersion");
            this.labelHwVersion.Name = "labelHwVersion";
            // 
            // textType
            // 
            resources.ApplyResources(this.textType, "textType");
            this.textType.Name = "textType";
            this.textType.ReadOnly = true;
            // 
            // labelTipoDisp
            // 
            resources.ApplyResources(this.labelTipoDisp, "labelTipoDisp");
            this.labelTipoDisp.Name = "labelTipoDisp";
            // 
            // textSN
            // 
            resources.ApplyResources(this.textSN, "textSN");
            this.textSN.Name = "textSN";
            this.textSN.ReadOnly = true;
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // SummaryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelData);
            this.Controls.Add(this.panelInfo);
            this.Controls.Add(this.labelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SummaryForm";
            this.Shown += new System.EventHandler(this.SummaryForm_Shown);
            this.VisibleChanged += new System.EventHandler(this.SummaryForm_VisibleChanged);
            this.panelInfo.ResumeLayout(false);
            this.panelData.ResumeLayout(false);
            this.panelData.PerformLayout();
            this.panelEcmInfo.ResumeLayout(false);
            this.panelEcmInfo.PerformLayout();
            this.panelTcmInfo.ResumeLayout(false);
            this.panelTcmInfo.PerformLayout();
            this.panelInfoDevice.ResumeLayout(false);
            this.panelInfoDevice.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.Label textBoxInfoInstr;
        private System.Windows.Forms.ProgressBar progressBarInfo;
        private System.Windows.Forms.Panel panelData;
        private System.Windows.Forms.Panel panelInfoDevice;
        private System.Windows.Forms.TextBox textFW;
        private System.Windows.Forms.Label labelFwVersion;
        private System.Windows.Forms.TextBox textHW;
        private System.Windows.Forms.Label labelHwVersion;
        private System.Windows.Forms.TextBox textType;
        private System.Windows.Forms.Label labelTipoDisp;
        private System.Windows.Forms.TextBox textSN;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Panel panelTcmInfo;
        private System.Windows.Forms.Label labelOtherInfo2;
        private System.Windows.Forms.TextBox textECU2Tcm;
        private System.Windows.Forms.TextBox textECU1Tcm;
        private System.Windows.Forms.TextBox textVinSNTcm;
        private System.Windows.Forms.Label labelVinSN2;
        private System.Windows.Forms.TextBox textCalTcm;
        private System.Windows.Forms.Label labelCal2;
        private System.Windows.Forms.TextBox textEcuSWTcm;
        private System.Windows.Forms.Label labelEcuSW2;
        private System.Windows.Forms.TextBox textEcuHWTcm;
        private System.Windows.Forms.Label labelEcuHW2;
        private System.Windows.Forms.TextBox textEcuTypeTcm;
        private System.Windows.Forms.Label labelEcuType2;
        private System.Windows.Forms.Panel panelEcmInfo;
        private System.Windows.Forms.Label labelOtherInfo;
        private System.Windows.Forms.TextBox textECU2;
        private System.Windows.Forms.TextBox textECU1;
        private System.Windows.Forms.TextBox textVinSN;
        private System.Windows.Forms.Label labelVinSN;
        private System.Windows.Forms.TextBox textCal;
        private System.Windows.Forms.Label labelCal;
        private System.Windows.Forms.TextBox textEcuSW;
        private System.Windows.Forms.Label labelEcuSW;
        private System.Windows.Forms.TextBox textEcuHW;
        private System.Windows.Forms.Label labelEcuHW;
        private System.Windows.Forms.TextBox textEcuType;
        private System.Windows.Forms.Label labelEcuType;
        private System.Windows.Forms.TextBox textLastFile;
        private System.Windows.Forms.TextBox textFileEcu;
        private System.Windows.Forms.Label labelEcmInfo;
        private System.Windows.Forms.Label labelTcmInfo;
        private System.Windows.Forms.TextBox textLastFileTcm;
        private System.Windows.Forms.Label labelFileInEcu;
        private System.Windows.Forms.Label labelFileInEcu2;
    }
}
