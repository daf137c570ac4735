namespace Plugin.UI.EvteTor
{
    partial class InformationForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationForm));
            this.VisualSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.treeInformation = new System.Windows.Forms.TreeView();
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.splitter = new System.Windows.Forms.Splitter();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolButtonSendReport = new System.Windows.Forms.ToolStripButton();
            this.toolButtonHtmlReport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.panelSystemTools = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabelRemoteHelp = new System.Windows.Forms.LinkLabel();
            this.labelCaption = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelInfo = new System.Windows.Forms.Label();
            this.toolStripMain.SuspendLayout();
            this.panelSystemTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // VisualSaveFileDialog
            // 
            this.VisualSaveFileDialog.RestoreDirectory = true;
            // 
            // treeInformation
            // 
            this.treeInformation.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeInformation.Enabled = false;
            this.treeInformation.HideSelection = false;
            this.treeInformation.ImageIndex = 0;
            this.treeInformation.ImageList = this.imageListTree;
            this.treeInformation.Location = new System.Drawing.Point(0, 25);
            this.treeInformation.Name = "treeInformation";
            this.treeInformation.SelectedImageIndex = 0;
            this.treeInformation.Size = new System.Drawing.Size(188, 455);
            this.treeInformation.TabIndex = 4;
            this.treeInformation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeInformation_AfterSelect);
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "bell.png");
            this.imageListTree.Images.SetKeyName(1, "Cydemex - Kopia_16x16-8.png");
            this.imageListTree.Images.SetKeyName(2, "computer.png");
            this.imageListTree.Images.SetKeyName(3, "printer.png");
            this.imageListTree.Images.SetKeyName(4, "page_white_gear.png");
            this.imageListTree.Images.SetKeyName(5, "wrench_orange.png");
            this.imageListTree.Images.SetKeyName(6, "database.png");
            this.imageListTree.Images.SetKeyName(7, "page_white_camera.png");
            this.imageListTree.Images.SetKeyName(8, "report.png");
            this.imageListTree.Images.SetKeyName(9, "drive_disk.png");
            this.imageListTree.Images.SetKeyName(10, "cog.png");
            this.imageListTree.Images.SetKeyName(11, "page_white_copy.png");
            this.imageListTree.Images.SetKeyName(12, "dll_file.JPG");
            this.imageListTree.Images.SetKeyName(13, "folder.png");
            // 
            // splitter
            // 
            this.splitter.Location = new System.Drawing.Point(188, 25);
            this.splitter.Name = "splitter5";
            this.splitter.Size = new System.Drawing.Size(3, 455);
            this.splitter.TabIndex = 5;
            this.splitter.TabStop = false;
            this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter_SplitterMoved);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolButtonRefresh,
            this.toolStripSeparator1,
            this.toolButtonSendReport,
            this.toolButtonHtmlReport,
            this.toolStripSeparator2,
            this.toolProgressBar});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(794, 25);
            this.toolStripMain.TabIndex = 6;
            this.toolStripMain.Text = "Verktygsfält";
            this.toolStripMain.Resize += new System.EventHandler(this.toolStripMain_Resize);
            // 
            // toolButtonRefresh
            // 
            this.toolButtonRefresh.Image = ((System.Drawing.Image)(resources.GetObject("toolButtonRefresh.Image")));
            this.toolButtonRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonRefresh.Name = "toolButtonRefresh";
            this.toolButtonRefresh.Size = new System.Drawing.Size(78, 22);
            this.toolButtonRefresh.Text = "Uppdatera";
            this.toolButtonRefresh.ToolTipText = "Uppdatera information";
            this.toolButtonRefresh.Click += new System.EventHandler(this.toolButtonRefresh_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolButtonSendReport
            // 
            this.toolButtonSendReport.Image = ((System.Drawing.Image)(resources.GetObject("toolButtonSendReport.Image")));
            this.toolButtonSendReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonSendReport.Name = "toolButtonSendReport";
            this.toolButtonSendReport.Size = new System.Drawing.Size(95, 22);
            this.toolButtonSendReport.Text = "Skicka rapport";
            this.toolButtonSendReport.Click += new System.EventHandler(this.toolButtonSendReport_Click);
            // 
            // toolButtonHtmlReport
            // 
            this.toolButtonHtmlReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolButtonHtmlReport.Image = ((System.Drawing.Image)(resources.GetObject("toolButtonHtmlReport.Image")));
            this.toolButtonHtmlReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolButtonHtmlReport.Name = "toolButtonHtmlReport";
            this.toolButtonHtmlReport.Size = new System.Drawing.Size(23, 22);
            this.toolButtonHtmlReport.Text = "Spara HTML rapport";
            this.toolButtonHtmlReport.Click += new System.EventHandler(this.toolButtonHtmlReport_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolProgressBar
            // 
            this.toolProgressBar.Name = "toolProgressBar";
            this.toolProgressBar.Size = new System.Drawing.Size(200, 22);
            // 
            // panelSystemTools
            // 
            this.panelSystemTools.Controls.Add(this.label1);
            this.panelSystemTools.Controls.Add(this.linkLabelRemoteHelp);
            this.panelSystemTools.Controls.Add(this.labelCaption);
            this.panelSystemTools.Controls.Add(this.labelDescription);
            this.panelSystemTools.Location = new System.Drawing.Point(224, 78);
            this.panelSystemTools.Name = "panelSystemTools";
            this.panelSystemTools.Size = new System.Drawing.Size(524, 283);
            this.panelSystemTools.TabIndex = 7;
            this.panelSystemTools.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(103, 146, 197);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(1, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 45);
            this.label1.TabIndex = 3;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkLabelRemoteHelp
            // 
            this.linkLabelRemoteHelp.BackColor = System.Drawing.SystemColors.Control;
            this.linkLabelRemoteHelp.Location = new System.Drawing.Point(5, 54);
            this.linkLabelRemoteHelp.Name = "linkLabel1";
            this.linkLabelRemoteHelp.Size = new System.Drawing.Size(136, 13);
            this.linkLabelRemoteHelp.TabIndex = 2;
            this.linkLabelRemoteHelp.TabStop = true;
            this.linkLabelRemoteHelp.Text = "Fjärrhjälp";
            this.linkLabelRemoteHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkLabelRemoteHelp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.linkLabelRemoteHelp_MouseMove);
            this.linkLabelRemoteHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRemoteHelp_LinkClicked);
            // 
            // labelCaption
            // 
            this.labelCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCaption.BackColor = System.Drawing.Color.FromArgb(66, 113, 173);
            this.labelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCaption.ForeColor = System.Drawing.Color.White;
            this.labelCaption.Location = new System.Drawing.Point(147, 0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(377, 45);
            this.labelCaption.TabIndex = 1;
            this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescription.BackColor = System.Drawing.Color.White;
            this.labelDescription.Location = new System.Drawing.Point(147, 45);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Padding = new System.Windows.Forms.Padding(10, 10, 0, 0);
            this.labelDescription.Size = new System.Drawing.Size(377, 238);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "För muspekaren över någon av länkarna för att få mer information om verktyget.";
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(194, 35);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(424, 13);
            this.labelInfo.TabIndex = 8;
            this.labelInfo.Text = "Ingen databas är vald. Välj en databasanslutning i verktygsfältet och tryck på uppdatera.";
            // 
            // InformationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 480);
            this.Controls.Add(this.panelSystemTools);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.treeInformation);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.labelInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InformationForm";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
            this.TabText = "Systeminformation";
            this.Text = "Systeminformation";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.InformationForm_FormClosed);
            this.Resize += new System.EventHandler(this.InformationForm_Resize);
            this.Shown += new System.EventHandler(this.InformationForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InformationForm_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.InformationForm_ResizeEnd);
            this.Load += new System.EventHandler(this.InformationForm_Load);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.panelSystemTools.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SaveFileDialog VisualSaveFileDialog;
        private System.Windows.Forms.TreeView treeInformation;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.ImageList imageListTree;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolButtonRefresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolButtonHtmlReport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripProgressBar toolProgressBar;
        private System.Windows.Forms.ToolStripButton toolButtonSendReport;
        private System.Windows.Forms.Panel panelSystemTools;
        private System.Windows.Forms.Label labelCaption;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.LinkLabel linkLabelRemoteHelp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelInfo;
    }
}
