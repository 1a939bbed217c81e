namespace XMAT
{
  partial class LoginGradeForm
  {
    /// <summary>必要なデザイナ変数です。</summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows フォーム デザイナで生成されたコード

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginGradeForm));
      this.buttonClose = new System.Windows.Forms.Button();
      this.panelDetail = new System.Windows.Forms.Panel();
      this.buttonRestore = new System.Windows.Forms.Button();
      this.checkedTreeViewCommand = new CheckedTreeViewLib.CheckedTreeView();
      this.labelCommand = new System.Windows.Forms.Label();
      this.buttonSet = new System.Windows.Forms.Button();
      this.buttonDelete = new System.Windows.Forms.Button();
      this.panelKey = new System.Windows.Forms.Panel();
      this.listViewLoginGrade = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.labelLoginGrade = new System.Windows.Forms.Label();
      this.panelDetail.SuspendLayout();
      this.panelKey.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonClose
      // 
      resources.ApplyResources(this.buttonClose, "buttonClose");
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // panelDetail
      // 
      this.panelDetail.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelDetail.Controls.Add(this.buttonRestore);
      this.panelDetail.Controls.Add(this.checkedTreeViewCommand);
      this.panelDetail.Controls.Add(this.labelCommand);
      this.panelDetail.Controls.Add(this.buttonSet);
      resources.ApplyResources(this.panelDetail, "panelDetail");
      this.panelDetail.Name = "panelDetail";
      // 
      // buttonRestore
      // 
      resources.ApplyResources(this.buttonRestore, "buttonRestore");
      this.buttonRestore.Name = "buttonRestore";
      this.buttonRestore.UseVisualStyleBackColor = true;
      this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
      // 
      // checkedTreeViewCommand
      // 
      resources.ApplyResources(this.checkedTreeViewCommand, "checkedTreeViewCommand");
      this.checkedTreeViewCommand.Name = "checkedTreeViewCommand";
      this.checkedTreeViewCommand.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.checkedTreeViewCommand_AfterCheck);
      this.checkedTreeViewCommand.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.checkedTreeViewCommand_BeforeCollapse);
      this.checkedTreeViewCommand.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.checkedTreeViewCommand_BeforeExpand);
      // 
      // labelCommand
      // 
      resources.ApplyResources(this.labelCommand, "labelCommand");
      this.labelCommand.Name = "labelCommand";
      // 
      // buttonSet
      // 
      resources.ApplyResources(this.buttonSet, "buttonSet");
      this.buttonSet.Name = "buttonSet";
      this.buttonSet.UseVisualStyleBackColor = true;
      this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
      // 
      // buttonDelete
      // 
      resources.ApplyResources(this.buttonDelete, "buttonDelete");
      this.buttonDelete.Name = "buttonDelete";
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
      // 
      // panelKey
      // 
      this.panelKey.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelKey.Controls.Add(this.listViewLoginGrade);
      this.panelKey.Controls.Add(this.labelLoginGrade);
      this.panelKey.Controls.Add(this.buttonDelete);
      resources.ApplyResources(this.panelKey, "panelKey");
      this.panelKey.Name = "panelKey";
      // 
      // listViewLoginGrade
      // 
      this.listViewLoginGrade.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
      this.listViewLoginGrade.FullRowSelect = true;
      this.listViewLoginGrade.HideSelection = false;
      resources.ApplyResources(this.listViewLoginGrade, "listViewLoginGrade");
      this.listViewLoginGrade.MultiSelect = false;
      this.listViewLoginGrade.Name = "listViewLoginGrade";
      this.listViewLoginGrade.ShowItemToolTips = true;
      this.listViewLoginGrade.UseCompatibleStateImageBehavior = false;
      this.listViewLoginGrade.View = System.Windows.Forms.View.Details;
      this.listViewLoginGrade.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewLoginGrade_ColumnClick);
      this.listViewLoginGrade.SelectedIndexChanged += new System.EventHandler(this.listViewLoginGrade_SelectedIndexChanged);
      this.listViewLoginGrade.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewLoginGrade_MouseUp);
      // 
      // columnHeader1
      // 
      resources.ApplyResources(this.columnHeader1, "columnHeader1");
      // 
      // columnHeader2
      // 
      resources.ApplyResources(this.columnHeader2, "columnHeader2");
      // 
      // columnHeader3
      // 
      resources.ApplyResources(this.columnHeader3, "columnHeader3");
      // 
      // labelLoginGrade
      // 
      resources.ApplyResources(this.labelLoginGrade, "labelLoginGrade");
      this.labelLoginGrade.Name = "labelLoginGrade";
      // 
      // LoginGradeForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.panelDetail);
      this.Controls.Add(this.panelKey);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LoginGradeForm";
      this.ShowInTaskbar = false;
      this.Activated += new System.EventHandler(this.LoginGradeForm_Activated);
      this.Load += new System.EventHandler(this.LoginGradeForm_Load);
      this.panelDetail.ResumeLayout(false);
      this.panelDetail.PerformLayout();
      this.panelKey.ResumeLayout(false);
      this.panelKey.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.Panel panelDetail;
    private System.Windows.Forms.Label labelCommand;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Button buttonSet;
    private System.Windows.Forms.Panel panelKey;
    private System.Windows.Forms.ListView listViewLoginGrade;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.Label labelLoginGrade;
    private CheckedTreeViewLib.CheckedTreeView checkedTreeViewCommand;
    private System.Windows.Forms.Button buttonRestore;
  }
}
