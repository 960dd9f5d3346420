namespace FileDownloader
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pnUnpack = new System.Windows.Forms.Panel();
            this.pnDownload = new System.Windows.Forms.Panel();
            this.lblDownloadHelp = new System.Windows.Forms.Label();
            this.lblDownload = new System.Windows.Forms.Label();
            this.lbDownloadSummary = new System.Windows.Forms.Label();
            this.lblDownloadStatus = new System.Windows.Forms.Label();
            this.pbDownload = new System.Windows.Forms.ProgressBar();
            this.btnDownloadLocation = new System.Windows.Forms.Button();
            this.tbDownloadLocation = new System.Windows.Forms.TextBox();
            this.lblDownloadLocation = new System.Windows.Forms.Label();
            this.btnCancelDownload = new System.Windows.Forms.Button();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnPauseDownload = new System.Windows.Forms.Button();
            this.btnResumeDownload = new System.Windows.Forms.Button();
            this.btnGoToUnpack = new System.Windows.Forms.Button();
            this.lblUnpackHelp = new System.Windows.Forms.Label();
            this.lblUnpackStatus = new System.Windows.Forms.Label();
            this.cbDeleteSourcePackage = new System.Windows.Forms.CheckBox();
            this.pbUnpack = new System.Windows.Forms.ProgressBar();
            this.btnUnpackLocation = new System.Windows.Forms.Button();
            this.lbUnpack = new System.Windows.Forms.Label();
            this.tbUnpackLocation = new System.Windows.Forms.TextBox();
            this.lblUnpackLocation = new System.Windows.Forms.Label();
            this.btnUnpack = new System.Windows.Forms.Button();
            this.btnCancelUnpack = new System.Windows.Forms.Button();
            this.lblUnpackSummary = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.pnUnpack.SuspendLayout();
            this.pnDownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnUnpack
            // 
            this.pnUnpack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnUnpack.Controls.Add(this.pnDownload);
            this.pnUnpack.Controls.Add(this.lblUnpackHelp);
            this.pnUnpack.Controls.Add(this.lblUnpackStatus);
            this.pnUnpack.Controls.Add(this.cbDeleteSourcePackage);
            this.pnUnpack.Controls.Add(this.pbUnpack);
            this.pnUnpack.Controls.Add(this.btnUnpackLocation);
            this.pnUnpack.Controls.Add(this.lbUnpack);
            this.pnUnpack.Controls.Add(this.tbUnpackLocation);
            this.pnUnpack.Controls.Add(this.lblUnpackLocation);
            this.pnUnpack.Controls.Add(this.btnUnpack);
            this.pnUnpack.Controls.Add(this.btnCancelUnpack);
            this.pnUnpack.Controls.Add(this.lblUnpackSummary);
            this.pnUnpack.Location = new System.Drawing.Point(2, -1);
            this.pnUnpack.Name = "pnUnpack";
            this.pnUnpack.Size = new System.Drawing.Size(727, 121);
            this.pnUnpack.TabIndex = 0;
            // 
            // pnDownload
            // 
            this.pnDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnDownload.Controls.Add(this.lblDownloadHelp);
            this.pnDownload.Controls.Add(this.lblDownload);
            this.pnDownload.Controls.Add(this.lbDownloadSummary);
            this.pnDownload.Controls.Add(this.lblDownloadStatus);
            this.pnDownload.Controls.Add(this.pbDownload);
            this.pnDownload.Controls.Add(this.btnDownloadLocation);
            this.pnDownload.Controls.Add(this.tbDownloadLocation);
            this.pnDownload.Controls.Add(this.lblDownloadLocation);
            this.pnDownload.Controls.Add(this.btnCancelDownload);
            this.pnDownload.Controls.Add(this.btnDownload);
            this.pnDownload.Controls.Add(this.btnPauseDownload);
            this.pnDownload.Controls.Add(this.btnResumeDownload);
            this.pnDownload.Controls.Add(this.btnGoToUnpack);
            this.pnDownload.Location = new System.Drawing.Point(1, 1);
            this.pnDownload.Name = "pnDownload";
            this.pnDownload.Size = new System.Drawing.Size(726, 120);
            this.pnDownload.TabIndex = 0;
            // 
            // lblDownloadHelp
            // 
            this.lblDownloadHelp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblDownloadHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDownloadHelp.Location = new System.Drawing.Point(187, 11);
            this.lblDownloadHelp.MinimumSize = new System.Drawing.Size(520, 13);
            this.lblDownloadHelp.Name = "lblDownloadHelp";
            this.lblDownloadHelp.Size = new System.Drawing.Size(539, 14);
            this.lblDownloadHelp.TabIndex = 15;
            this.lblDownloadHelp.Text = "Vyberte adresář na pevném disku kam bude stažen zdrojový archiv před vybalením na" +
                " vyjimatelný USB disk ";
            this.lblDownloadHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDownload
            // 
            this.lblDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDownload.AutoSize = true;
            this.lblDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDownload.Location = new System.Drawing.Point(3, 11);
            this.lblDownload.Name = "lblDownload";
            this.lblDownload.Size = new System.Drawing.Size(51, 13);
            this.lblDownload.TabIndex = 1;
            this.lblDownload.Text = "Stažení";
            // 
            // lbDownloadSummary
            // 
            this.lbDownloadSummary.AutoSize = true;
            this.lbDownloadSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbDownloadSummary.Location = new System.Drawing.Point(83, 84);
            this.lbDownloadSummary.Name = "lbDownloadSummary";
            this.lbDownloadSummary.Size = new System.Drawing.Size(0, 13);
            this.lbDownloadSummary.TabIndex = 13;
            // 
            // lblDownloadStatus
            // 
            this.lblDownloadStatus.AutoSize = true;
            this.lblDownloadStatus.Location = new System.Drawing.Point(7, 84);
            this.lblDownloadStatus.Name = "lblDownloadStatus";
            this.lblDownloadStatus.Size = new System.Drawing.Size(0, 13);
            this.lblDownloadStatus.TabIndex = 9;
            // 
            // pbDownload
            // 
            this.pbDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDownload.Location = new System.Drawing.Point(3, 55);
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(720, 23);
            this.pbDownload.TabIndex = 4;
            // 
            // btnDownloadLocation
            // 
            this.btnDownloadLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnDownloadLocation.Location = new System.Drawing.Point(691, 28);
            this.btnDownloadLocation.Name = "btnDownloadLocation";
            this.btnDownloadLocation.Size = new System.Drawing.Size(32, 22);
            this.btnDownloadLocation.TabIndex = 3;
            this.btnDownloadLocation.Text = "...";
            this.btnDownloadLocation.UseVisualStyleBackColor = true;
            this.btnDownloadLocation.Click += new System.EventHandler(this.btnDownloadLocation_Click);
            // 
            // tbDownloadLocation
            // 
            this.tbDownloadLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDownloadLocation.Enabled = false;
            this.tbDownloadLocation.Location = new System.Drawing.Point(106, 29);
            this.tbDownloadLocation.Name = "tbDownloadLocation";
            this.tbDownloadLocation.Size = new System.Drawing.Size(590, 20);
            this.tbDownloadLocation.TabIndex = 2;
            // 
            // lblDownloadLocation
            // 
            this.lblDownloadLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDownloadLocation.AutoSize = true;
            this.lblDownloadLocation.Location = new System.Drawing.Point(3, 32);
            this.lblDownloadLocation.Name = "lblDownloadLocation";
            this.lblDownloadLocation.Size = new System.Drawing.Size(75, 13);
            this.lblDownloadLocation.TabIndex = 1;
            this.lblDownloadLocation.Text = "Kam stáhnout:";
            // 
            // btnCancelDownload
            // 
            this.btnCancelDownload.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancelDownload.Location = new System.Drawing.Point(517, 83);
            this.btnCancelDownload.Name = "btnCancelDownload";
            this.btnCancelDownload.Size = new System.Drawing.Size(101, 28);
            this.btnCancelDownload.TabIndex = 11;
            this.btnCancelDownload.Text = "Zrušit";
            this.btnCancelDownload.UseVisualStyleBackColor = true;
            this.btnCancelDownload.Visible = false;
            this.btnCancelDownload.Click += new System.EventHandler(this.btnCancelDownload_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnDownload.Location = new System.Drawing.Point(621, 83);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(101, 28);
            this.btnDownload.TabIndex = 5;
            this.btnDownload.Text = "Stáhnout";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnPauseDownload
            // 
            this.btnPauseDownload.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnPauseDownload.Location = new System.Drawing.Point(621, 83);
            this.btnPauseDownload.Name = "btnPauseDownload";
            this.btnPauseDownload.Size = new System.Drawing.Size(101, 28);
            this.btnPauseDownload.TabIndex = 10;
            this.btnPauseDownload.Text = "Pozastavit";
            this.btnPauseDownload.UseVisualStyleBackColor = true;
            this.btnPauseDownload.Click += new System.EventHandler(this.btnPauseDownload_Click);
            // 
            // btnResumeDownload
            // 
            this.btnResumeDownload.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnResumeDownload.Location = new System.Drawing.Point(621, 83);
            this.btnResumeDownload.Name = "btnResumeDownload";
            this.btnResumeDownload.Size = new System.Drawing.Size(101, 28);
            this.btnResumeDownload.TabIndex = 12;
            this.btnResumeDownload.Text = "Pokračovat";
            this.btnResumeDownload.UseVisualStyleBackColor = true;
            this.btnResumeDownload.Click += new System.EventHandler(this.btnResumeDownload_Click);
            // 
            // btnGoToUnpack
            // 
            this.btnGoToUnpack.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnGoToUnpack.Location = new System.Drawing.Point(621, 83);
            this.btnGoToUnpack.Name = "btnGoToUnpack";
            this.btnGoToUnpack.Size = new System.Drawing.Size(101, 28);
            this.btnGoToUnpack.TabIndex = 14;
            this.btnGoToUnpack.Text = "Přejít k rozbalení";
            this.btnGoToUnpack.UseVisualStyleBackColor = true;
            this.btnGoToUnpack.Click += new System.EventHandler(this.btnGoToUnpack_Click);
            // 
            // lblUnpackHelp
            // 
            this.lblUnpackHelp.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblUnpackHelp.AutoSize = true;
            this.lblUnpackHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblUnpackHelp.Location = new System.Drawing.Point(203, 4);
            this.lblUnpackHelp.MinimumSize = new System.Drawing.Size(520, 13);
            this.lblUnpackHelp.Name = "lblUnpackHelp";
            this.lblUnpackHelp.Size = new System.Drawing.Size(520, 13);
            this.lblUnpackHelp.TabIndex = 24;
            this.lblUnpackHelp.Text = "Vyberte vyjimatelný USB disk kam bude vybalen stažený archiv";
            this.lblUnpackHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblUnpackStatus
            // 
            this.lblUnpackStatus.AutoSize = true;
            this.lblUnpackStatus.Location = new System.Drawing.Point(3, 88);
            this.lblUnpackStatus.Name = "lblUnpackStatus";
            this.lblUnpackStatus.Size = new System.Drawing.Size(0, 13);
            this.lblUnpackStatus.TabIndex = 22;
            // 
            // cbDeleteSourcePackage
            // 
            this.cbDeleteSourcePackage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDeleteSourcePackage.AutoSize = true;
            this.cbDeleteSourcePackage.Location = new System.Drawing.Point(8, 43);
            this.cbDeleteSourcePackage.Name = "cbDeleteSourcePackage";
            this.cbDeleteSourcePackage.Size = new System.Drawing.Size(195, 17);
            this.cbDeleteSourcePackage.TabIndex = 21;
            this.cbDeleteSourcePackage.Text = "po rozbalení smazat zdrojový archiv";
            this.cbDeleteSourcePackage.UseVisualStyleBackColor = true;
            // 
            // pbUnpack
            // 
            this.pbUnpack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pbUnpack.Location = new System.Drawing.Point(3, 61);
            this.pbUnpack.Name = "pbUnpack";
            this.pbUnpack.Size = new System.Drawing.Size(720, 23);
            this.pbUnpack.TabIndex = 18;
            // 
            // btnUnpackLocation
            // 
            this.btnUnpackLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnUnpackLocation.Location = new System.Drawing.Point(692, 20);
            this.btnUnpackLocation.Name = "btnUnpackLocation";
            this.btnUnpackLocation.Size = new System.Drawing.Size(31, 22);
            this.btnUnpackLocation.TabIndex = 17;
            this.btnUnpackLocation.Text = "...";
            this.btnUnpackLocation.UseVisualStyleBackColor = true;
            this.btnUnpackLocation.Click += new System.EventHandler(this.btnUnpackLocation_Click);
            // 
            // lbUnpack
            // 
            this.lbUnpack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbUnpack.AutoSize = true;
            this.lbUnpack.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbUnpack.Location = new System.Drawing.Point(5, 6);
            this.lbUnpack.Name = "lbUnpack";
            this.lbUnpack.Size = new System.Drawing.Size(65, 13);
            this.lbUnpack.TabIndex = 0;
            this.lbUnpack.Text = "Rozbalení";
            // 
            // tbUnpackLocation
            // 
            this.tbUnpackLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbUnpackLocation.Enabled = false;
            this.tbUnpackLocation.Location = new System.Drawing.Point(69, 21);
            this.tbUnpackLocation.Name = "tbUnpackLocation";
            this.tbUnpackLocation.Size = new System.Drawing.Size(628, 20);
            this.tbUnpackLocation.TabIndex = 16;
            // 
            // lblUnpackLocation
            // 
            this.lblUnpackLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUnpackLocation.AutoSize = true;
            this.lblUnpackLocation.Location = new System.Drawing.Point(5, 24);
            this.lblUnpackLocation.Name = "lblUnpackLocation";
            this.lblUnpackLocation.Size = new System.Drawing.Size(67, 13);
            this.lblUnpackLocation.TabIndex = 15;
            this.lblUnpackLocation.Text = "Kam rozbalit:";
            // 
            // btnUnpack
            // 
            this.btnUnpack.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnUnpack.Enabled = false;
            this.btnUnpack.Location = new System.Drawing.Point(623, 89);
            this.btnUnpack.Name = "btnUnpack";
            this.btnUnpack.Size = new System.Drawing.Size(101, 28);
            this.btnUnpack.TabIndex = 15;
            this.btnUnpack.Text = "Rozbalit";
            this.btnUnpack.UseVisualStyleBackColor = true;
            this.btnUnpack.Click += new System.EventHandler(this.btnUnpack_Click);
            // 
            // btnCancelUnpack
            // 
            this.btnCancelUnpack.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancelUnpack.Location = new System.Drawing.Point(624, 88);
            this.btnCancelUnpack.Name = "btnCancelUnpack";
            this.btnCancelUnpack.Size = new System.Drawing.Size(101, 28);
            this.btnCancelUnpack.TabIndex = 15;
            this.btnCancelUnpack.Text = "Zrušit";
            this.btnCancelUnpack.UseVisualStyleBackColor = true;
            this.btnCancelUnpack.Visible = false;
            this.btnCancelUnpack.Click += new System.EventHandler(this.btnCancelUnpack_Click);
            // 
            // lblUnpackSummary
            // 
            this.lblUnpackSummary.AutoSize = true;
            this.lblUnpackSummary.BackColor = System.Drawing.Color.Transparent;
            this.lblUnpackSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblUnpackSummary.Location = new System.Drawing.Point(62, 88);
            this.lblUnpackSummary.MaximumSize = new System.Drawing.Size(480, 0);
            this.lblUnpackSummary.Name = "lblUnpackSummary";
            this.lblUnpackSummary.Size = new System.Drawing.Size(0, 13);
            this.lblUnpackSummary.TabIndex = 23;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 121);
            this.Controls.Add(this.pnUnpack);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1920, 160);
            this.MinimumSize = new System.Drawing.Size(500, 160);
            this.Name = "MainForm";
            this.Text = "File Downloader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.pnUnpack.ResumeLayout(false);
            this.pnUnpack.PerformLayout();
            this.pnDownload.ResumeLayout(false);
            this.pnDownload.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel pnUnpack;
        private System.Windows.Forms.Label lblDownload;
        private System.Windows.Forms.Panel pnDownload;
        private System.Windows.Forms.Label lbUnpack;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.ProgressBar pbDownload;
        private System.Windows.Forms.Button btnDownloadLocation;
        private System.Windows.Forms.TextBox tbDownloadLocation;
        private System.Windows.Forms.Label lblDownloadLocation;
        private System.Windows.Forms.Label lblDownloadStatus;
        private System.Windows.Forms.Button btnPauseDownload;
        private System.Windows.Forms.Button btnCancelDownload;
        private System.Windows.Forms.Button btnResumeDownload;
        private System.Windows.Forms.Label lbDownloadSummary;
        private System.Windows.Forms.Button btnGoToUnpack;
        private System.Windows.Forms.Button btnUnpack;
        private System.Windows.Forms.ProgressBar pbUnpack;
        private System.Windows.Forms.Button btnUnpackLocation;
        private System.Windows.Forms.TextBox tbUnpackLocation;
        private System.Windows.Forms.Label lblUnpackLocation;
        private System.Windows.Forms.CheckBox cbDeleteSourcePackage;
        private System.Windows.Forms.Label lblUnpackStatus;
        private System.Windows.Forms.Button btnCancelUnpack;
        private System.Windows.Forms.Label lblUnpackSummary;
        private System.Windows.Forms.Label lblDownloadHelp;
        private System.Windows.Forms.Label lblUnpackHelp;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
