namespace LordeFen
{
    partial class DBDiffSync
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBDiffSync));
            this.labelSync = new System.Windows.Forms.Label();
            this.DataGridFiles = new System.Windows.Forms.DataGridView();
            this.FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SupportedVehicles = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridDevice = new System.Windows.Forms.DataGridView();
            this.DeviceFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceFileUpdated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textImport = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ButtonImport = new System.Windows.Forms.Button();
            this.SelectedFileMemory = new CommonResources.InfoProgressBar();
            this.BackGroundPanel = new System.Windows.Forms.Panel();
            this.FilesOnDevicePanel = new System.Windows.Forms.Panel();
            this.DevicesMemory = new CommonResources.InfoProgressBar();
            this.ButtonPanel = new System.Windows.Forms.Panel();
            this.ButtonSync = new System.Windows.Forms.Button();
            this.ButtonRemove = new System.Windows.Forms.Button();
            this.ButtonAdd = new System.Windows.Forms.Button();
            this.FilesOnDeviceLabel = new System.Windows.Forms.Label();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.PanelPc = new System.Windows.Forms.Panel();
            this.FilesOnDiskLabel = new System.Windows.Forms.Label();
            this.ProgressTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridDevice)).BeginInit();
            this.BackGroundPanel.SuspendLayout();
            this.FilesOnDevicePanel.SuspendLayout();
            this.ButtonPanel.SuspendLayout();
            this.StatusPanel.SuspendLayout();
            this.PanelPc.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSync
            // 
            this.labelSync.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelSync.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelSync, "labelSync");
            this.labelSync.Name = "labelSync";
            // 
            // DataGridFiles
            // 
            this.DataGridFiles.AllowUserToAddRows = false;
            this.DataGridFiles.AllowUserToResizeColumns = false;
            this.DataGridFiles.AllowUserToResizeRows = false;
            this.DataGridFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DataGridFiles.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.DataGridFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FileName,
            this.FileSize,
            this.SupportedVehicles});
            resources.ApplyResources(this.DataGridFiles, "DataGridFiles");
            this.DataGridFiles.MultiSelect = false;
            this.DataGridFiles.Name = "DataGridFiles";
            this.DataGridFiles.ReadOnly = true;
            this.DataGridFiles.RowHeadersVisible = false;
            this.DataGridFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DataGridFiles.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridFiles_CellClick);
            // 
            // FileName
            // 
            resources.ApplyResources(this.FileName, "FileName");
            this.FileName.Name = "FileName";
            this.FileName.ReadOnly = true;
            // 
            // FileSize
            // 
            resources.ApplyResources(this.FileSize, "FileSize");
            this.FileSize.Name = "FileSize";
            this.FileSize.ReadOnly = true;
            // 
            // SupportedVehicles
            // 
            resources.ApplyResources(this.SupportedVehicles, "SupportedVehicles");
            this.SupportedVehicles.Name = "SupportedVehicles";
            this.SupportedVehicles.ReadOnly = true;
            // 
            // DataGridDevice
            // 
            this.DataGridDevice.AllowUserToAddRows = false;
            this.DataGridDevice.AllowUserToResizeColumns = false;
            this.DataGridDevice.AllowUserToResizeRows = false;
            this.DataGridDevice.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DataGridDevice.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.DataGridDevice.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridDevice.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DeviceFileName,
            this.DeviceFileUpdated});
            resources.ApplyResources(this.DataGridDevice, "DataGridDevice");
            this.DataGridDevice.MultiSelect = false;
            this.DataGridDevice.Name = "DataGridDevice";
            this.DataGridDevice.ReadOnly = true;
            this.DataGridDevice.RowHeadersVisible = false;
            this.DataGridDevice.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DataGridDevice.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridDevice_CellClick);
            // 
            // DeviceFileName
            // 
            resources.ApplyResources(this.DeviceFileName, "DeviceFileName");
            this.DeviceFileName.Name = "DeviceFileName";
            this.DeviceFileName.ReadOnly = true;
            // 
            // DeviceFileUpdated
            // 
            resources.ApplyResources(this.DeviceFileUpdated, "DeviceFileUpdated");
            this.DeviceFileUpdated.Name = "DeviceFileUpdated";
            this.DeviceFileUpdated.ReadOnly = true;
            // 
            // textImport
            // 
            this.textImport.BackColor = System.Drawing.SystemColors.Info;
            this.textImport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textImport, "textImport");
            this.textImport.Name = "textImport";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Files Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Veicoli Supportati";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Nome File";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Status";
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // ButtonImport
            // 
            this.ButtonImport.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.ButtonImport, "ButtonImport");
            this.ButtonImport.Name = "ButtonImport";
            this.ButtonImport.UseVisualStyleBackColor = false;
            this.ButtonImport.EnabledChanged += new System.EventHandler(this.ButtonImport_EnabledChanged);
            this.ButtonImport.Click += new System.EventHandler(this.ButtonImport_Click);
            // 
            // SelectedFileMemory
            // 
            this.SelectedFileMemory.BackGroundColor = System.Drawing.Color.Lime;
            this.SelectedFileMemory.BarColor = System.Drawing.Color.Firebrick;
            this.SelectedFileMemory.Caption = null;
            this.SelectedFileMemory.CaptionColor = System.Drawing.Color.Black;
            this.SelectedFileMemory.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.SelectedFileMemory.Cursor = System.Windows.Forms.Cursors.No;
            resources.ApplyResources(this.SelectedFileMemory, "SelectedFileMemory");
            this.SelectedFileMemory.Name = "SelectedFileMemory";
            this.SelectedFileMemory.UseGradient = true;
            // 
            // BackGroundPanel
            // 
            resources.ApplyResources(this.BackGroundPanel, "BackGroundPanel");
            this.BackGroundPanel.Controls.Add(this.FilesOnDevicePanel);
            this.BackGroundPanel.Controls.Add(this.StatusPanel);
            this.BackGroundPanel.Controls.Add(this.PanelPc);
            this.BackGroundPanel.Name = "BackGroundPanel";
            // 
            // FilesOnDevicePanel
            // 
            this.FilesOnDevicePanel.Controls.Add(this.DevicesMemory);
            this.FilesOnDevicePanel.Controls.Add(this.ButtonPanel);
            this.FilesOnDevicePanel.Controls.Add(this.DataGridDevice);
            this.FilesOnDevicePanel.Controls.Add(this.FilesOnDeviceLabel);
            resources.ApplyResources(this.FilesOnDevicePanel, "FilesOnDevicePanel");
            this.FilesOnDevicePanel.Name = "FilesOnDevicePanel";
            // 
            // DevicesMemory
            // 
            this.DevicesMemory.BackGroundColor = System.Drawing.Color.Lime;
            this.DevicesMemory.BarColor = System.Drawing.Color.Firebrick;
            this.DevicesMemory.Caption = null;
            this.DevicesMemory.CaptionColor = System.Drawing.Color.Black;
            this.DevicesMemory.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            resources.ApplyResources(this.DevicesMemory, "DevicesMemory");
            this.DevicesMemory.Name = "DevicesMemory";
            this.DevicesMemory.UseGradient = true;
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonPanel.Controls.Add(this.ButtonSync);
            this.ButtonPanel.Controls.Add(this.ButtonRemove);
            this.ButtonPanel.Controls.Add(this.ButtonAdd);
            resources.ApplyResources(this.ButtonPanel, "ButtonPanel");
            this.ButtonPanel.Name = "ButtonPanel";
            // 
            // ButtonSync
            // 
            resources.ApplyResources(this.ButtonSync, "ButtonSync");
            this.ButtonSync.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ButtonSync.Name = "ButtonSync";
            this.ButtonSync.UseVisualStyleBackColor = false;
            this.ButtonSync.EnabledChanged += new System.EventHandler(this.ButtonSync_EnabledChanged);
            this.ButtonSync.Click += new System.EventHandler(this.ButtonSync_Click);
            // 
            // ButtonRemove
            // 
            resources.ApplyResources(this.ButtonRemove, "ButtonRemove");
            this.ButtonRemove.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ButtonRemove.Name = "ButtonRemove";
            this.ButtonRemove.UseVisualStyleBackColor = false;
            this.ButtonRemove.EnabledChanged += new System.EventHandler(this.ButtonRemove_EnabledChanged);
            this.ButtonRemove.Click += new System.EventHandler(this.ButtonRemove_Click);
            // 
            // ButtonAdd
            // 
            resources.ApplyResources(this.ButtonAdd, "ButtonAdd");
            this.ButtonAdd.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.UseVisualStyleBackColor = false;
            this.ButtonAdd.EnabledChanged += new System.EventHandler(this.ButtonAdd_EnabledChanged);
            this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            // 
            // FilesOnDeviceLabel
            // 
            this.FilesOnDeviceLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.FilesOnDeviceLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.FilesOnDeviceLabel, "FilesOnDeviceLabel");
            this.FilesOnDeviceLabel.Name = "FilesOnDeviceLabel";
            // 
            // StatusPanel
            // 
            this.StatusPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.StatusPanel.Controls.Add(this.textImport);
            this.StatusPanel.Controls.Add(this.ButtonImport);
            resources.ApplyResources(this.StatusPanel, "StatusPanel");
            this.StatusPanel.Name = "StatusPanel";
            // 
            // PanelPc
            // 
            this.PanelPc.Controls.Add(this.DataGridFiles);
            this.PanelPc.Controls.Add(this.FilesOnDiskLabel);
            this.PanelPc.Controls.Add(this.SelectedFileMemory);
            resources.ApplyResources(this.PanelPc, "PanelPc");
            this.PanelPc.Name = "PanelPc";
            // 
            // FilesOnDiskLabel
            // 
            this.FilesOnDiskLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.FilesOnDiskLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.FilesOnDiskLabel, "FilesOnDiskLabel");
            this.FilesOnDiskLabel.Name = "FilesOnDiskLabel";
            // 
            // ProgressTimer
            // 
            this.ProgressTimer.Interval = 1000;
            this.ProgressTimer.Tick += new System.EventHandler(this.ProgressTimer_Tick);
            // 
            // DBDiffSync
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BackGroundPanel);
            this.Controls.Add(this.labelSync);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DBDiffSync";
            this.Shown += new System.EventHandler(this.DbDiffSync_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridDevice)).EndInit();
            this.BackGroundPanel.ResumeLayout(false);
            this.FilesOnDevicePanel.ResumeLayout(false);
            this.ButtonPanel.ResumeLayout(false);
            this.StatusPanel.ResumeLayout(false);
            this.PanelPc.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelSync;
        private System.Windows.Forms.DataGridView DataGridFiles;
        private System.Windows.Forms.DataGridView DataGridDevice;
        private System.Windows.Forms.Label textImport;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button ButtonImport;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn SupportedVehicles;
        private CommonResources.InfoProgressBar SelectedFileMemory;
        private System.Windows.Forms.Panel BackGroundPanel;
        private System.Windows.Forms.Panel FilesOnDevicePanel;
        private System.Windows.Forms.Label FilesOnDeviceLabel;
        private System.Windows.Forms.Panel StatusPanel;
        private System.Windows.Forms.Panel PanelPc;
        private System.Windows.Forms.Label FilesOnDiskLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceFileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceFileUpdated;
        private CommonResources.InfoProgressBar DevicesMemory;
        private System.Windows.Forms.Panel ButtonPanel;
        private System.Windows.Forms.Button ButtonSync;
        private System.Windows.Forms.Button ButtonRemove;
        private System.Windows.Forms.Button ButtonAdd;
        private System.Windows.Forms.Timer ProgressTimer;
    }
}
