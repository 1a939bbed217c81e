namespace XMAT_Test
{
    partial class OpLogWatcherForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
            this.tailCheckBox = new System.Windows.Forms.CheckBox();
            this.clearButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.topMostCheckBox = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.FlowLayoutPanel bottomFlowLayoutPanel;
            bottomFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            bottomFlowLayoutPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bottomFlowLayoutPanel
            // 
            bottomFlowLayoutPanel.AutoSize = true;
            bottomFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            bottomFlowLayoutPanel.Controls.Add(this.tailCheckBox);
            bottomFlowLayoutPanel.Controls.Add(this.clearButton);
            bottomFlowLayoutPanel.Controls.Add(this.topMostCheckBox);
            bottomFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            bottomFlowLayoutPanel.Location = new System.Drawing.Point(3, 535);
            bottomFlowLayoutPanel.Name = "bottomFlowLayoutPanel";
            bottomFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            bottomFlowLayoutPanel.Size = new System.Drawing.Size(586, 35);
            bottomFlowLayoutPanel.TabIndex = 1;
            // 
            // tailCheckBox
            // 
            this.tailCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tailCheckBox.AutoSize = true;
            this.tailCheckBox.Checked = true;
            this.tailCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tailCheckBox.Location = new System.Drawing.Point(6, 9);
            this.tailCheckBox.Name = "tailCheckBox";
            this.tailCheckBox.Size = new System.Drawing.Size(43, 16);
            this.tailCheckBox.TabIndex = 0;
            this.tailCheckBox.Text = "&Tail";
            this.tailCheckBox.UseVisualStyleBackColor = true;
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(55, 6);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 23);
            this.clearButton.TabIndex = 1;
            this.clearButton.Text = "&Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(bottomFlowLayoutPanel, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(592, 573);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // topMostCheckBox
            // 
            this.topMostCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.topMostCheckBox.AutoSize = true;
            this.topMostCheckBox.Location = new System.Drawing.Point(136, 9);
            this.topMostCheckBox.Name = "topMostCheckBox";
            this.topMostCheckBox.Size = new System.Drawing.Size(68, 16);
            this.topMostCheckBox.TabIndex = 2;
            this.topMostCheckBox.Text = "Top&Most";
            this.topMostCheckBox.UseVisualStyleBackColor = true;
            this.topMostCheckBox.CheckedChanged += new System.EventHandler(this.topMostCheckBox_CheckedChanged);
            // 
            // OpLogWatcherForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 573);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "OpLogWatcherForm";
            this.Text = "OpLogWatcher";
            this.Shown += new System.EventHandler(this.OpLogWatcherForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpLogWatcherForm_FormClosing);
            bottomFlowLayoutPanel.ResumeLayout(false);
            bottomFlowLayoutPanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.CheckBox tailCheckBox;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.CheckBox topMostCheckBox;
    }
}
