namespace XMAT_Test
{
    partial class PbxInformationForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            System.Windows.Forms.Button okButton;
            System.Windows.Forms.ListViewGroup listViewGroupPbx = new System.Windows.Forms.ListViewGroup("PBX", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupCommonValues = new System.Windows.Forms.ListViewGroup("Common Values", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupProcessorSystemMount = new System.Windows.Forms.ListViewGroup("Processor System Mounts", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupGeograInfo = new System.Windows.Forms.ListViewGroup("Geographic Redundancy Information", System.Windows.Forms.HorizontalAlignment.Left);
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // okButton
            // 
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            okButton.Location = new System.Drawing.Point(0, 550);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(564, 23);
            okButton.TabIndex = 1;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            listViewGroupPbx.Header = "PBX";
            listViewGroupPbx.Name = "listViewGroupPbx";
            listViewGroupCommonValues.Header = "Common Values";
            listViewGroupCommonValues.Name = "listViewGroupCommonValues";
            listViewGroupProcessorSystemMount.Header = "Processor System Mounts";
            listViewGroupProcessorSystemMount.Name = "listViewGroupProcessorSystemMounts";
            listViewGroupGeograInfo.Header = "Geographic Redundancy Information";
            listViewGroupGeograInfo.Name = "listViewGroupGeograInfo";
            this.listView.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroupPbx,
            listViewGroupCommonValues,
            listViewGroupProcessorSystemMount,
            listViewGroupGeograInfo});
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(564, 550);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Key";
            this.columnHeader1.Width = 127;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            // 
            // PbxInformationForm
            // 
            this.AcceptButton = okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = okButton;
            this.ClientSize = new System.Drawing.Size(564, 573);
            this.Controls.Add(this.listView);
            this.Controls.Add(okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PbxInformationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "PBX Information";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
