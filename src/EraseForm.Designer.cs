namespace LordeFen
{
    partial class EraseForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label textBoxInstrErase;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Label textBoxWarning;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.ProgressBar progressBar;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EraseForm));
            this.textBoxInstrErase = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.textBoxWarning = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // textBoxInstrErase
            // 
            resources.ApplyResources(this.textBoxInstrErase, "textBoxInstrErase");
            this.textBoxInstrErase.BackColor = System.Drawing.SystemColors.Info;
            this.textBoxInstrErase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxInstrErase.Name = "textBoxInstrErase";
            // 
            // buttonStart
            // 
            resources.ApplyResources(this.buttonStart, "buttonStart");
            this.buttonStart.BackColor = System.Drawing.Color.LightSkyBlue;
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.UseVisualStyleBackColor = false;
            this.buttonStart.EnabledChanged += new System.EventHandler(this.buttonStart_EnabledChanged);
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // textBoxWarning
            // 
            resources.ApplyResources(this.textBoxWarning, "textBoxWarning");
            this.textBoxWarning.BackColor = System.Drawing.Color.OrangeRed;
            this.textBoxWarning.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxWarning.ForeColor = System.Drawing.Color.Gold;
            this.textBoxWarning.Name = "textBoxWarning";
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.LightGray;
            this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // EraseForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.textBoxWarning);
            this.Controls.Add(this.textBoxInstrErase);
            this.Controls.Add(this.buttonStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EraseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.EraseForm_Shown);
            this.VisibleChanged += new System.EventHandler(this.EraseForm_VisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
