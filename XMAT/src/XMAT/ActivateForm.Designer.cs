namespace XMAT
{
    partial class ActivateForm 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivateForm));
			this.labelPbx = new System.Windows.Forms.Label();
			this.statusConnect = new System.Windows.Forms.StatusStrip();
			this.labelConnect = new System.Windows.Forms.ToolStripStatusLabel();
			this.progressBarConnect = new System.Windows.Forms.ToolStripProgressBar();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonExecute = new System.Windows.Forms.Button();
			this.groupBoxCommand = new System.Windows.Forms.GroupBox();
			this.radioButtonAONE = new System.Windows.Forms.RadioButton();
			this.radioButtonAACT = new System.Windows.Forms.RadioButton();
			this.bgWorker = new System.ComponentModel.BackgroundWorker();
			this.panelConnectionAccount = new System.Windows.Forms.Panel();
			this.listViewPbx = new XMAT.PbxListView();
			this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.panelButton = new System.Windows.Forms.Panel();
			this.statusConnect.SuspendLayout();
			this.groupBoxCommand.SuspendLayout();
			this.panelConnectionAccount.SuspendLayout();
			this.panelButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelPbx
			// 
			resources.ApplyResources(this.labelPbx, "labelPbx");
			this.labelPbx.Name = "labelPbx";
			// 
			// statusConnect
			// 
			this.statusConnect.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelConnect,
            this.progressBarConnect});
			this.statusConnect.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			resources.ApplyResources(this.statusConnect, "statusConnect");
			this.statusConnect.Name = "statusConnect";
			this.statusConnect.SizingGrip = false;
			// 
			// labelConnect
			// 
			resources.ApplyResources(this.labelConnect, "labelConnect");
			this.labelConnect.Name = "labelConnect";
			// 
			// progressBarConnect
			// 
			this.progressBarConnect.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.progressBarConnect.MarqueeAnimationSpeed = 50;
			this.progressBarConnect.Name = "progressBarConnect";
			resources.ApplyResources(this.progressBarConnect, "progressBarConnect");
			this.progressBarConnect.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonExecute
			// 
			this.buttonExecute.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.buttonExecute, "buttonExecute");
			this.buttonExecute.Name = "buttonExecute";
			this.buttonExecute.UseVisualStyleBackColor = true;
			this.buttonExecute.Click += new System.EventHandler(this.buttonExecute_Click);
			// 
			// groupBoxCommand
			// 
			resources.ApplyResources(this.groupBoxCommand, "groupBoxCommand");
			this.groupBoxCommand.Controls.Add(this.radioButtonAONE);
			this.groupBoxCommand.Controls.Add(this.radioButtonAACT);
			this.groupBoxCommand.Name = "groupBoxCommand";
			this.groupBoxCommand.TabStop = false;
			// 
			// radioButtonAONE
			// 
			resources.ApplyResources(this.radioButtonAONE, "radioButtonAONE");
			this.radioButtonAONE.Name = "radioButtonAONE";
			this.radioButtonAONE.UseVisualStyleBackColor = true;
			// 
			// radioButtonAACT
			// 
			resources.ApplyResources(this.radioButtonAACT, "radioButtonAACT");
			this.radioButtonAACT.Checked = true;
			this.radioButtonAACT.Name = "radioButtonAACT";
			this.radioButtonAACT.TabStop = true;
			this.radioButtonAACT.UseVisualStyleBackColor = true;
			// 
			// bgWorker
			// 
			this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
			this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
			// 
			// panelConnectionAccount
			// 
			this.panelConnectionAccount.Controls.Add(this.labelPbx);
			this.panelConnectionAccount.Controls.Add(this.listViewPbx);
			resources.ApplyResources(this.panelConnectionAccount, "panelConnectionAccount");
			this.panelConnectionAccount.Name = "panelConnectionAccount";
			// 
			// listViewPbx
			// 
			this.listViewPbx.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewPbx.FullRowSelect = true;
			this.listViewPbx.HideSelection = false;
			resources.ApplyResources(this.listViewPbx, "listViewPbx");
			this.listViewPbx.MultiSelect = false;
			this.listViewPbx.Name = "listViewPbx";
			this.listViewPbx.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewPbx.UseCompatibleStateImageBehavior = false;
			this.listViewPbx.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// panelButton
			// 
			resources.ApplyResources(this.panelButton, "panelButton");
			this.panelButton.Controls.Add(this.buttonClose);
			this.panelButton.Controls.Add(this.buttonExecute);
			this.panelButton.Name = "panelButton";
			// 
			// ActivateForm
			// 
			this.AcceptButton = this.buttonExecute;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.Controls.Add(this.panelButton);
			this.Controls.Add(this.groupBoxCommand);
			this.Controls.Add(this.panelConnectionAccount);
			this.Controls.Add(this.statusConnect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ActivateForm";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ActivateForm_FormClosing);
			this.Load += new System.EventHandler(this.ActivateForm_Load);
			this.statusConnect.ResumeLayout(false);
			this.statusConnect.PerformLayout();
			this.groupBoxCommand.ResumeLayout(false);
			this.groupBoxCommand.PerformLayout();
			this.panelConnectionAccount.ResumeLayout(false);
			this.panelConnectionAccount.PerformLayout();
			this.panelButton.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label labelPbx;
        private System.Windows.Forms.StatusStrip statusConnect;
        private System.Windows.Forms.ToolStripStatusLabel labelConnect;
        private System.Windows.Forms.ToolStripProgressBar progressBarConnect;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonExecute;
        private System.Windows.Forms.GroupBox groupBoxCommand;
        private System.Windows.Forms.RadioButton radioButtonAACT;
        private System.Windows.Forms.RadioButton radioButtonAONE;
        private System.ComponentModel.BackgroundWorker bgWorker;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Panel panelConnectionAccount;
        private PbxListView listViewPbx;
    }
}
