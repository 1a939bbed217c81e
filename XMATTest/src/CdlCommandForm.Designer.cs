namespace XMAT_Test
{
    partial class CdlCommandForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.requestLabel = new System.Windows.Forms.Label();
            this.requestFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.sendButton = new System.Windows.Forms.Button();
            this.requestStatusLabel = new System.Windows.Forms.Label();
            this.responseLabel = new System.Windows.Forms.Label();
            this.responseStatusLabel = new System.Windows.Forms.Label();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.requestFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.requestLabel);
            this.splitContainer.Panel1.Controls.Add(this.requestFlowLayoutPanel);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.responseStatusLabel);
            this.splitContainer.Panel2.Controls.Add(this.responseLabel);
            this.splitContainer.Size = new System.Drawing.Size(584, 561);
            this.splitContainer.SplitterDistance = 300;
            this.splitContainer.TabIndex = 0;
            // 
            // requestLabel
            // 
            this.requestLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.requestLabel.Location = new System.Drawing.Point(0, 0);
            this.requestLabel.Name = "requestLabel";
            this.requestLabel.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.requestLabel.Size = new System.Drawing.Size(584, 20);
            this.requestLabel.TabIndex = 0;
            this.requestLabel.Text = "Request";
            // 
            // requestFlowLayoutPanel
            // 
            this.requestFlowLayoutPanel.AutoSize = true;
            this.requestFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.requestFlowLayoutPanel.Controls.Add(this.sendButton);
            this.requestFlowLayoutPanel.Controls.Add(this.requestStatusLabel);
            this.requestFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.requestFlowLayoutPanel.Location = new System.Drawing.Point(0, 265);
            this.requestFlowLayoutPanel.Name = "requestFlowLayoutPanel";
            this.requestFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            this.requestFlowLayoutPanel.Size = new System.Drawing.Size(584, 35);
            this.requestFlowLayoutPanel.TabIndex = 2;
            // 
            // sendButton
            // 
            this.sendButton.Enabled = false;
            this.sendButton.Location = new System.Drawing.Point(6, 6);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(75, 23);
            this.sendButton.TabIndex = 0;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
            // 
            // requestStatusLabel
            // 
            this.requestStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.requestStatusLabel.AutoSize = true;
            this.requestStatusLabel.Location = new System.Drawing.Point(87, 11);
            this.requestStatusLabel.Name = "requestStatusLabel";
            this.requestStatusLabel.Size = new System.Drawing.Size(0, 13);
            this.requestStatusLabel.TabIndex = 1;
            // 
            // responseLabel
            // 
            this.responseLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.responseLabel.Location = new System.Drawing.Point(0, 0);
            this.responseLabel.Name = "responseLabel";
            this.responseLabel.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.responseLabel.Size = new System.Drawing.Size(584, 20);
            this.responseLabel.TabIndex = 0;
            this.responseLabel.Text = "Response";
            // 
            // responseStatusLabel
            // 
            this.responseStatusLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.responseStatusLabel.Location = new System.Drawing.Point(0, 20);
            this.responseStatusLabel.Name = "responseStatusLabel";
            this.responseStatusLabel.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.responseStatusLabel.Size = new System.Drawing.Size(584, 20);
            this.responseStatusLabel.TabIndex = 1;
            // 
            // CdlCommandForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 561);
            this.Controls.Add(this.splitContainer);
            this.Name = "CdlCommandForm";
            this.Text = "CdlCommandForm";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.requestFlowLayoutPanel.ResumeLayout(false);
            this.requestFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label requestLabel;
        private System.Windows.Forms.FlowLayoutPanel requestFlowLayoutPanel;
        private System.Windows.Forms.Button sendButton;
        private System.Windows.Forms.Label requestStatusLabel;
        private System.Windows.Forms.Label responseLabel;
        private System.Windows.Forms.Label responseStatusLabel;
    }
}
