namespace LordeFen
{
    partial class ExtraFileForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel PanelWorking;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Button buttonAvvia;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelAvvia;
        private System.Windows.Forms.Label labelSelectFile;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtraFileForm));
            this.PanelWorking = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelAvvia = new System.Windows.Forms.Label();
            this.labelSelectFile = new System.Windows.Forms.Label();
            this.buttonAvvia = new System.Windows.Forms.Button();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.PanelWorking.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelWorking
            // 
            this.PanelWorking.BackColor = System.Drawing.SystemColors.Control;
            this.PanelWorking.Controls.Add(this.labelTitle);
            this.PanelWorking.Controls.Add(this.labelAvvia);
            this.PanelWorking.Controls.Add(this.labelSelectFile);
            this.PanelWorking.Controls.Add(this.buttonAvvia);
            this.PanelWorking.Controls.Add(this.buttonBrowse);
            this.PanelWorking.Controls.Add(this.textBoxFileName);
            resources.ApplyResources(this.PanelWorking, "PanelWorking");
            this.PanelWorking.Name = "PanelWorking";
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.LightGray;
            this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelAvvia
            // 
            resources.ApplyResources(this.labelAvvia, "labelAvvia");
            this.labelAvvia.BackColor = System.Drawing.SystemColors.Info;
            this.labelAvvia.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelAvvia.Name = "labelAvvia";
            // 
            // labelSelectFile
            // 
            resources.ApplyResources(this.labelSelectFile, "labelSelectFile");
            this.labelSelectFile.BackColor = System.Drawing.SystemColors.Info;
            this.labelSelectFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSelectFile.Name = "labelSelectFile";
            // 
            // buttonAvvia
            // 
            resources.ApplyResources(this.buttonAvvia, "buttonAvvia");
            this.buttonAvvia.BackColor = System.Drawing.Color.LightSkyBlue;
            this.buttonAvvia.Name = "buttonAvvia";
            this.buttonAvvia.UseVisualStyleBackColor = false;
            this.buttonAvvia.Click += new System.EventHandler(this.buttonAvvia_Click);
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.BackColor = System.Drawing.Color.LightSkyBlue;
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = false;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.ReadOnly = true;
            // 
            // ExtraFileForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ControlBox = false;
            this.Controls.Add(this.PanelWorking);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtraFileForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.ExtraFileForm_Shown);
            this.PanelWorking.ResumeLayout(false);
            this.PanelWorking.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
