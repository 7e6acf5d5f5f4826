namespace LordeFen {
    partial class MainForm {

        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerDetectUser;
        private System.ComponentModel.BackgroundWorker DownloadUpdates;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private CommonComponents.TranspControl textBoxDeviceInfo;
        private CommonComponents.TreeMenu treeMenu;
        private System.Windows.Forms.Timer CheckDbg;


        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.timerDetectUser = new System.Windows.Forms.Timer(this.components);
            this.DownloadUpdates = new System.ComponentModel.BackgroundWorker();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CheckDbg = new System.Windows.Forms.Timer(this.components);
            this.CheckDevicesConnection = new System.Windows.Forms.Timer(this.components);
            this.textBoxDeviceInfo = new CommonComponents.TranspControl();
            this.treeMenu = new CommonComponents.TreeMenu();
            this.panelTitle = new System.Windows.Forms.Panel();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerDetectUser
            // 
            this.timerDetectUser.Interval = 1000;
            this.timerDetectUser.Tick += new System.EventHandler(this.timerDetectUser_Tick);
            // 
            // DownloadUpdates
            // 
            this.DownloadUpdates.WorkerReportsProgress = true;
            this.DownloadUpdates.WorkerSupportsCancellation = true;
            this.DownloadUpdates.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DownloadUpdates_DoWork);
            this.DownloadUpdates.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DownloadUpdates_RunWorkerCompleted);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            // 
            // CheckDbg
            // 
            this.CheckDbg.Interval = 1000;
            this.CheckDbg.Tick += new System.EventHandler(this.CheckDbg_Tick);
            // 
            // CheckDevicesConnection
            // 
            this.CheckDevicesConnection.Interval = 1000;
            this.CheckDevicesConnection.Tick += new System.EventHandler(this.CheckDevicesConnection_Tick);
            // 
            // textBoxDeviceInfo
            // 
            resources.ApplyResources(this.textBoxDeviceInfo, "textBoxDeviceInfo");
            this.textBoxDeviceInfo.BackColor = System.Drawing.Color.Transparent;
            this.textBoxDeviceInfo.BackImage = null;
            this.textBoxDeviceInfo.FillColor = System.Drawing.Color.Transparent;
            this.textBoxDeviceInfo.GlassColor = System.Drawing.Color.Transparent;
            this.textBoxDeviceInfo.GlassMode = true;
            this.textBoxDeviceInfo.LineWidth = 0;
            this.textBoxDeviceInfo.Name = "textBoxDeviceInfo";
            this.textBoxDeviceInfo.Opacity = 0;
            this.textBoxDeviceInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textBoxDeviceInfo.TextColor = System.Drawing.Color.Black;
            this.textBoxDeviceInfo.TranspKey = System.Drawing.Color.Transparent;
            // 
            // treeMenu
            // 
            this.treeMenu.BackColor = System.Drawing.Color.Lavender;
            this.treeMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeMenu.DisabledColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.treeMenu, "treeMenu");
            this.treeMenu.ForeColor = System.Drawing.Color.Black;
            this.treeMenu.FullRowSelect = true;
            this.treeMenu.HideSelection = false;
            this.treeMenu.HotTracking = true;
            this.treeMenu.IdleBackColor = System.Drawing.Color.DeepSkyBlue;
            this.treeMenu.IdleHighlight = true;
            this.treeMenu.ItemHeight = 20;
            this.treeMenu.Name = "treeMenu";
            this.treeMenu.RootVisible = false;
            this.treeMenu.ShowLines = false;
            this.treeMenu.ShowNodeToolTips = true;
            this.treeMenu.ShowPlusMinus = false;
            this.treeMenu.ShowRootLines = false;
            this.treeMenu.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewMenu_BeforeSelect);
            this.treeMenu.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMenu_AfterSelect);
            // 
            // panelTitle
            // 
            this.panelTitle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            resources.ApplyResources(this.panelTitle, "panelTitle");
            this.panelTitle.Name = "panelTitle";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxDeviceInfo);
            this.Controls.Add(this.treeMenu);
            this.Controls.Add(this.panelTitle);
            this.Controls.Add(this.statusStrip);
            this.IsMdiContainer = true;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Timer CheckDevicesConnection;
        private System.Windows.Forms.Panel panelTitle;
    }
}
