namespace XMAT
{
    partial class PbxForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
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

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PbxForm));
            this.buttonClose = new System.Windows.Forms.Button();
            this.panelDetail = new System.Windows.Forms.Panel();
            this.groupBoxTcpipv6 = new System.Windows.Forms.GroupBox();
            this.textBoxTcpipv6Port = new System.Windows.Forms.TextBox();
            this.textBoxIpv6address = new System.Windows.Forms.TextBox();
            this.labelTcpipv6Port = new System.Windows.Forms.Label();
            this.labelIpv6address = new System.Windows.Forms.Label();
            this.groupBoxSerialDialup = new System.Windows.Forms.GroupBox();
            this.comboBoxModem = new System.Windows.Forms.ComboBox();
            this.labelPhone = new System.Windows.Forms.Label();
            this.labelModem = new System.Windows.Forms.Label();
            this.textBoxPhone = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.radioButtonTcpipv6 = new System.Windows.Forms.RadioButton();
            this.radioButtonSerialDialup = new System.Windows.Forms.RadioButton();
            this.radioButtonSerialDirect = new System.Windows.Forms.RadioButton();
            this.radioButtonTcpip = new System.Windows.Forms.RadioButton();
            this.groupBoxSerialDirect = new System.Windows.Forms.GroupBox();
            this.labelBps = new System.Windows.Forms.Label();
            this.labelSerialPort = new System.Windows.Forms.Label();
            this.comboBoxSpeed = new System.Windows.Forms.ComboBox();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.comboBoxSerialPort = new System.Windows.Forms.ComboBox();
            this.groupBoxTcpip = new System.Windows.Forms.GroupBox();
            this.textBoxIpaddress = new System.Windows.Forms.TextBox();
            this.textBoxTcpPort = new System.Windows.Forms.TextBox();
            this.labelTcpPort = new System.Windows.Forms.Label();
            this.labelIpaddress = new System.Windows.Forms.Label();
            this.textBoxPbxName = new System.Windows.Forms.TextBox();
            this.labelPbxName = new System.Windows.Forms.Label();
            this.buttonSet = new System.Windows.Forms.Button();
            this.textBoxFpc = new System.Windows.Forms.TextBox();
            this.labelFpc = new System.Windows.Forms.Label();
            this.comboBoxFug = new System.Windows.Forms.ComboBox();
            this.labelFug = new System.Windows.Forms.Label();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.panelKey = new System.Windows.Forms.Panel();
            this.labelPbx = new System.Windows.Forms.Label();
            this.listViewPbx = new XMAT.PbxListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panelDetail.SuspendLayout();
            this.groupBoxTcpipv6.SuspendLayout();
            this.groupBoxSerialDialup.SuspendLayout();
            this.groupBoxConnection.SuspendLayout();
            this.groupBoxSerialDirect.SuspendLayout();
            this.groupBoxTcpip.SuspendLayout();
            this.panelKey.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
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
            this.panelDetail.Controls.Add(this.groupBoxTcpipv6);
            this.panelDetail.Controls.Add(this.groupBoxSerialDialup);
            this.panelDetail.Controls.Add(this.buttonCancel);
            this.panelDetail.Controls.Add(this.groupBoxConnection);
            this.panelDetail.Controls.Add(this.groupBoxSerialDirect);
            this.panelDetail.Controls.Add(this.groupBoxTcpip);
            this.panelDetail.Controls.Add(this.textBoxPbxName);
            this.panelDetail.Controls.Add(this.labelPbxName);
            this.panelDetail.Controls.Add(this.buttonSet);
            this.panelDetail.Controls.Add(this.textBoxFpc);
            this.panelDetail.Controls.Add(this.labelFpc);
            this.panelDetail.Controls.Add(this.comboBoxFug);
            this.panelDetail.Controls.Add(this.labelFug);
            resources.ApplyResources(this.panelDetail, "panelDetail");
            this.panelDetail.Name = "panelDetail";
            // 
            // groupBoxTcpipv6
            // 
            this.groupBoxTcpipv6.Controls.Add(this.textBoxTcpipv6Port);
            this.groupBoxTcpipv6.Controls.Add(this.textBoxIpv6address);
            this.groupBoxTcpipv6.Controls.Add(this.labelTcpipv6Port);
            this.groupBoxTcpipv6.Controls.Add(this.labelIpv6address);
            resources.ApplyResources(this.groupBoxTcpipv6, "groupBoxTcpipv6");
            this.groupBoxTcpipv6.Name = "groupBoxTcpipv6";
            this.groupBoxTcpipv6.TabStop = false;
            this.groupBoxTcpipv6.VisibleChanged += new System.EventHandler(this.groupBoxTcpipv6_VisibleChanged);
            // 
            // textBoxTcpipv6Port
            // 
            resources.ApplyResources(this.textBoxTcpipv6Port, "textBoxTcpipv6Port");
            this.textBoxTcpipv6Port.Name = "textBoxTcpipv6Port";
            this.textBoxTcpipv6Port.TextChanged += new System.EventHandler(this.textBoxTcpipv6Port_TextChanged);
            // 
            // textBoxIpv6address
            // 
            resources.ApplyResources(this.textBoxIpv6address, "textBoxIpv6address");
            this.textBoxIpv6address.Name = "textBoxIpv6address";
            this.textBoxIpv6address.TextChanged += new System.EventHandler(this.textBoxIpv6address_TextChanged);
            // 
            // labelTcpipv6Port
            // 
            resources.ApplyResources(this.labelTcpipv6Port, "labelTcpipv6Port");
            this.labelTcpipv6Port.Name = "labelTcpipv6Port";
            // 
            // labelIpv6address
            // 
            resources.ApplyResources(this.labelIpv6address, "labelIpv6address");
            this.labelIpv6address.Name = "labelIpv6address";
            // 
            // groupBoxSerialDialup
            // 
            this.groupBoxSerialDialup.Controls.Add(this.comboBoxModem);
            this.groupBoxSerialDialup.Controls.Add(this.labelPhone);
            this.groupBoxSerialDialup.Controls.Add(this.labelModem);
            this.groupBoxSerialDialup.Controls.Add(this.textBoxPhone);
            resources.ApplyResources(this.groupBoxSerialDialup, "groupBoxSerialDialup");
            this.groupBoxSerialDialup.Name = "groupBoxSerialDialup";
            this.groupBoxSerialDialup.TabStop = false;
            this.groupBoxSerialDialup.VisibleChanged += new System.EventHandler(this.groupBoxSerialDialup_VisibleChanged);
            // 
            // comboBoxModem
            // 
            this.comboBoxModem.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxModem, "comboBoxModem");
            this.comboBoxModem.Name = "comboBoxModem";
            this.comboBoxModem.Sorted = true;
            this.comboBoxModem.SelectedIndexChanged += new System.EventHandler(this.comboBoxModem_SelectedIndexChanged);
            this.comboBoxModem.TextUpdate += new System.EventHandler(this.comboBoxModem_TextUpdate);
            // 
            // labelPhone
            // 
            resources.ApplyResources(this.labelPhone, "labelPhone");
            this.labelPhone.Name = "labelPhone";
            // 
            // labelModem
            // 
            resources.ApplyResources(this.labelModem, "labelModem");
            this.labelModem.Name = "labelModem";
            // 
            // textBoxPhone
            // 
            resources.ApplyResources(this.textBoxPhone, "textBoxPhone");
            this.textBoxPhone.Name = "textBoxPhone";
            this.textBoxPhone.TextChanged += new System.EventHandler(this.textBoxPhone_TextChanged);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.radioButtonTcpipv6);
            this.groupBoxConnection.Controls.Add(this.radioButtonSerialDialup);
            this.groupBoxConnection.Controls.Add(this.radioButtonSerialDirect);
            this.groupBoxConnection.Controls.Add(this.radioButtonTcpip);
            resources.ApplyResources(this.groupBoxConnection, "groupBoxConnection");
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.TabStop = false;
            // 
            // radioButtonTcpipv6
            // 
            resources.ApplyResources(this.radioButtonTcpipv6, "radioButtonTcpipv6");
            this.radioButtonTcpipv6.Name = "radioButtonTcpipv6";
            this.radioButtonTcpipv6.UseVisualStyleBackColor = true;
            this.radioButtonTcpipv6.CheckedChanged += new System.EventHandler(this.radioButtonTcpipv6_CheckedChanged);
            // 
            // radioButtonSerialDialup
            // 
            resources.ApplyResources(this.radioButtonSerialDialup, "radioButtonSerialDialup");
            this.radioButtonSerialDialup.Name = "radioButtonSerialDialup";
            this.radioButtonSerialDialup.UseVisualStyleBackColor = true;
            this.radioButtonSerialDialup.CheckedChanged += new System.EventHandler(this.radioButtonSerialDialup_CheckedChanged);
            // 
            // radioButtonSerialDirect
            // 
            resources.ApplyResources(this.radioButtonSerialDirect, "radioButtonSerialDirect");
            this.radioButtonSerialDirect.Name = "radioButtonSerialDirect";
            this.radioButtonSerialDirect.UseVisualStyleBackColor = true;
            this.radioButtonSerialDirect.CheckedChanged += new System.EventHandler(this.radioButtonSerialDirect_CheckedChanged);
            // 
            // radioButtonTcpip
            // 
            resources.ApplyResources(this.radioButtonTcpip, "radioButtonTcpip");
            this.radioButtonTcpip.Name = "radioButtonTcpip";
            this.radioButtonTcpip.UseVisualStyleBackColor = true;
            this.radioButtonTcpip.CheckedChanged += new System.EventHandler(this.radioButtonTcpip_CheckedChanged);
            // 
            // groupBoxSerialDirect
            // 
            this.groupBoxSerialDirect.Controls.Add(this.labelBps);
            this.groupBoxSerialDirect.Controls.Add(this.labelSerialPort);
            this.groupBoxSerialDirect.Controls.Add(this.comboBoxSpeed);
            this.groupBoxSerialDirect.Controls.Add(this.labelSpeed);
            this.groupBoxSerialDirect.Controls.Add(this.comboBoxSerialPort);
            resources.ApplyResources(this.groupBoxSerialDirect, "groupBoxSerialDirect");
            this.groupBoxSerialDirect.Name = "groupBoxSerialDirect";
            this.groupBoxSerialDirect.TabStop = false;
            // 
            // labelBps
            // 
            resources.ApplyResources(this.labelBps, "labelBps");
            this.labelBps.Name = "labelBps";
            // 
            // labelSerialPort
            // 
            resources.ApplyResources(this.labelSerialPort, "labelSerialPort");
            this.labelSerialPort.Name = "labelSerialPort";
            // 
            // comboBoxSpeed
            // 
            this.comboBoxSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSpeed.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSpeed, "comboBoxSpeed");
            this.comboBoxSpeed.Name = "comboBoxSpeed";
            this.comboBoxSpeed.SelectedIndexChanged += new System.EventHandler(this.comboBoxSpeed_SelectedIndexChanged);
            // 
            // labelSpeed
            // 
            resources.ApplyResources(this.labelSpeed, "labelSpeed");
            this.labelSpeed.Name = "labelSpeed";
            // 
            // comboBoxSerialPort
            // 
            this.comboBoxSerialPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSerialPort.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSerialPort, "comboBoxSerialPort");
            this.comboBoxSerialPort.Name = "comboBoxSerialPort";
            this.comboBoxSerialPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxSerialPort_SelectedIndexChanged);
            // 
            // groupBoxTcpip
            // 
            this.groupBoxTcpip.Controls.Add(this.textBoxIpaddress);
            this.groupBoxTcpip.Controls.Add(this.textBoxTcpPort);
            this.groupBoxTcpip.Controls.Add(this.labelTcpPort);
            this.groupBoxTcpip.Controls.Add(this.labelIpaddress);
            resources.ApplyResources(this.groupBoxTcpip, "groupBoxTcpip");
            this.groupBoxTcpip.Name = "groupBoxTcpip";
            this.groupBoxTcpip.TabStop = false;
            this.groupBoxTcpip.VisibleChanged += new System.EventHandler(this.groupBoxTcpip_VisibleChanged);
            // 
            // textBoxIpaddress
            // 
            resources.ApplyResources(this.textBoxIpaddress, "textBoxIpaddress");
            this.textBoxIpaddress.Name = "textBoxIpaddress";
            this.textBoxIpaddress.TextChanged += new System.EventHandler(this.textBoxIpaddress_TextChanged);
            // 
            // textBoxTcpPort
            // 
            resources.ApplyResources(this.textBoxTcpPort, "textBoxTcpPort");
            this.textBoxTcpPort.Name = "textBoxTcpPort";
            this.textBoxTcpPort.TextChanged += new System.EventHandler(this.textBoxTcpPort_TextChanged);
            // 
            // labelTcpPort
            // 
            resources.ApplyResources(this.labelTcpPort, "labelTcpPort");
            this.labelTcpPort.Name = "labelTcpPort";
            // 
            // labelIpaddress
            // 
            resources.ApplyResources(this.labelIpaddress, "labelIpaddress");
            this.labelIpaddress.Name = "labelIpaddress";
            // 
            // textBoxPbxName
            // 
            resources.ApplyResources(this.textBoxPbxName, "textBoxPbxName");
            this.textBoxPbxName.Name = "textBoxPbxName";
            this.textBoxPbxName.TextChanged += new System.EventHandler(this.textBoxPbxName_TextChanged);
            // 
            // labelPbxName
            // 
            resources.ApplyResources(this.labelPbxName, "labelPbxName");
            this.labelPbxName.Name = "labelPbxName";
            // 
            // buttonSet
            // 
            resources.ApplyResources(this.buttonSet, "buttonSet");
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // textBoxFpc
            // 
            resources.ApplyResources(this.textBoxFpc, "textBoxFpc");
            this.textBoxFpc.Name = "textBoxFpc";
            this.textBoxFpc.TextChanged += new System.EventHandler(this.textBoxFpc_TextChanged);
            // 
            // labelFpc
            // 
            resources.ApplyResources(this.labelFpc, "labelFpc");
            this.labelFpc.Name = "labelFpc";
            // 
            // comboBoxFug
            // 
            this.comboBoxFug.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFug.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxFug, "comboBoxFug");
            this.comboBoxFug.Name = "comboBoxFug";
            // 
            // labelFug
            // 
            resources.ApplyResources(this.labelFug, "labelFug");
            this.labelFug.Name = "labelFug";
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
            this.panelKey.Controls.Add(this.labelPbx);
            this.panelKey.Controls.Add(this.buttonDelete);
            this.panelKey.Controls.Add(this.listViewPbx);
            this.panelKey.Controls.Add(this.buttonAdd);
            resources.ApplyResources(this.panelKey, "panelKey");
            this.panelKey.Name = "panelKey";
            // 
            // labelPbx
            // 
            resources.ApplyResources(this.labelPbx, "labelPbx");
            this.labelPbx.Name = "labelPbx";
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
            this.listViewPbx.ShowItemToolTips = true;
            this.listViewPbx.UseCompatibleStateImageBehavior = false;
            this.listViewPbx.View = System.Windows.Forms.View.Details;
            this.listViewPbx.SelectedIndexChanged += new System.EventHandler(this.listViewPbx_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // PbxForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.panelDetail);
            this.Controls.Add(this.panelKey);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PbxForm";
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.PbxForm_Activated);
            this.Load += new System.EventHandler(this.PbxForm_Load);
            this.panelDetail.ResumeLayout(false);
            this.panelDetail.PerformLayout();
            this.groupBoxTcpipv6.ResumeLayout(false);
            this.groupBoxTcpipv6.PerformLayout();
            this.groupBoxSerialDialup.ResumeLayout(false);
            this.groupBoxSerialDialup.PerformLayout();
            this.groupBoxConnection.ResumeLayout(false);
            this.groupBoxConnection.PerformLayout();
            this.groupBoxSerialDirect.ResumeLayout(false);
            this.groupBoxSerialDirect.PerformLayout();
            this.groupBoxTcpip.ResumeLayout(false);
            this.groupBoxTcpip.PerformLayout();
            this.panelKey.ResumeLayout(false);
            this.panelKey.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Panel panelDetail;
        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.RadioButton radioButtonSerialDirect;
        private System.Windows.Forms.RadioButton radioButtonTcpip;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.GroupBox groupBoxTcpip;
        private System.Windows.Forms.TextBox textBoxTcpPort;
        private System.Windows.Forms.Label labelTcpPort;
        private System.Windows.Forms.Label labelIpaddress;
        private System.Windows.Forms.TextBox textBoxPbxName;
        private System.Windows.Forms.Label labelPbxName;
        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.GroupBox groupBoxSerialDirect;
        private System.Windows.Forms.Label labelSerialPort;
        private System.Windows.Forms.ComboBox comboBoxSpeed;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.ComboBox comboBoxSerialPort;
        private System.Windows.Forms.TextBox textBoxFpc;
        private System.Windows.Forms.Label labelFpc;
        private System.Windows.Forms.ComboBox comboBoxFug;
        private System.Windows.Forms.Label labelFug;
        private System.Windows.Forms.Panel panelKey;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.TextBox textBoxIpaddress;
        private PbxListView listViewPbx;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label labelPbx;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label labelBps;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RadioButton radioButtonSerialDialup;
        private System.Windows.Forms.GroupBox groupBoxSerialDialup;
        private System.Windows.Forms.ComboBox comboBoxModem;
        private System.Windows.Forms.Label labelPhone;
        private System.Windows.Forms.Label labelModem;
        private System.Windows.Forms.TextBox textBoxPhone;
        private System.Windows.Forms.RadioButton radioButtonTcpipv6;
        private System.Windows.Forms.GroupBox groupBoxTcpipv6;
        private System.Windows.Forms.TextBox textBoxTcpipv6Port;
        private System.Windows.Forms.TextBox textBoxIpv6address;
        private System.Windows.Forms.Label labelTcpipv6Port;
        private System.Windows.Forms.Label labelIpv6address;
    }
}
