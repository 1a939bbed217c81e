/*
 * Manages a list of PBX connection entries together with a detail editor for the selected entry.
 * ReadPbxData loads modems and entries into a PbxDataController, and the same controller instance
 * is handed to the list view. On Load the combo boxes are filled. On the first activation either
 * the first entry is selected or the form enters add mode. Selecting an entry copies its fields
 * into the editor, and Set validates those fields through PbxData, normalizes an IPv6 address,
 * then appends or updates through the controller. IsAdding and SelectedItem are the form's own
 * state, linking add mode, Set and Cancel.
 */
namespace XMAT
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Windows.Forms;

    using NativeMethods;
    using PbxCommunicator.DataController;

    /// <summary>PBX情報設定画面クラス</summary>
    public partial class PbxForm : Form
    {
        /// <summary>PBXデータコントローラー</summary>
        private PbxDataController PbxDataController;

        /// <summary>選択リストビュー</summary>
        private ListViewItem SelectedItem;

        /// <summary>追加モードフラグ</summary>
        private bool IsAdding;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PbxForm()
        {
            // The designer controls must exist before the list view is given the controller below,
            // so this call has to come first.
            InitializeComponent();
            this.PbxDataController = new PbxCommunicator.DataController.PbxDataController();
            // The list view receives the same controller instance this form reads and writes, so
            // both see the same entries.
            this.listViewPbx.SetPbxDataController(this.PbxDataController);
        }

        /// <summary>
        /// PBXデータ情報を読み込みます。
        /// </summary>
        /// <param name="startFromRMAT">現在認証済みのアカウント情報も読み込みます</param>
        /// <returns>処理結果(true:正常終了、false:異常終了)</returns>
        public bool ReadPbxData(bool startFromRMAT)
        {
            // Modems are listed first because PbxForm_Load later reads ModemExists and
            // ModemNameArray; if this fails, the entry data is not read at all.
            if (!this.PbxDataController.ListupModem())
            {
                return false;
            }

            // The flag is passed through unchanged; per the summary, true also loads the currently
            // authenticated account.
            if (!this.PbxDataController.ReadAllData(startFromRMAT))
            {
                return false;
            }

            // True only when both steps succeeded; the caller gets false from whichever step
            // failed first.
            return true;
        }

        #region event
        /// <summary>表示イベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void PbxForm_Load(object sender, EventArgs e)
        {
            // PBXリストビュー初期化
            this.listViewPbx.Initialize();

            // Fugコンボボックス初期化
            DataTable fugTable = new DataTable("FugTable");
            // Display and Value hold the same text, so SelectedValue is compared against strings
            // such as "3", matching the string PbxData.Fug.
            fugTable.Columns.Add("Display", typeof(string));
            fugTable.Columns.Add("Value", typeof(string));
            // The bound is inclusive, giving five rows, "0" through "4".
            for (int intIndex = 0; intIndex <= 4; intIndex++)
            {
                fugTable.Rows.Add(new object[] { intIndex.ToString(), intIndex.ToString() });
            }

            // Binding to a DataTable means SelectedValue resolves through the "Value" column set
            // just below.
            this.comboBoxFug.DataSource = fugTable;
            this.comboBoxFug.DisplayMember = "Display";
            this.comboBoxFug.ValueMember = "Value";

            // Serial PortComボボックス初期化
            string[] serialPortArray = { "COM1", "COM2", "COM3", "COM4" };
            // The port list is fixed at four names, so a stored SerialPort outside COM1..COM4
            // finds no matching row when selected by value.
            DataTable serialTable = new DataTable("ComTable");
            serialTable.Columns.Add("Display", typeof(string));
            serialTable.Columns.Add("Value", typeof(string));
            foreach (string comName in serialPortArray)
            {
                serialTable.Rows.Add(new object[] { comName, comName});
            }

            this.comboBoxSerialPort.DataSource = serialTable;
            this.comboBoxSerialPort.DisplayMember = "Display";
            this.comboBoxSerialPort.ValueMember = "Value";

            // SpeedComボボックス初期化
            string[] speedArray = { "1200", "2400", "4800", "9600" };
            // Only 1200 to 9600 are offered; stored speeds of 300 or 600 are blanked when an entry
            // is shown, because no row matches them.
            DataTable speedTable = new DataTable("SpeedTable");
            speedTable.Columns.Add("Display", typeof(string));
            speedTable.Columns.Add("Value", typeof(string));
            foreach (string speedValue in speedArray)
            {
                speedTable.Rows.Add(new object[] { speedValue, speedValue });
            }

            // All three combos use the same Display/Value column pattern, so every SelectedValue
            // in this form is a string.
            this.comboBoxSpeed.DataSource = speedTable;
            this.comboBoxSpeed.DisplayMember = "Display";
            this.comboBoxSpeed.ValueMember = "Value";

            // モデムコンボボックス初期化
            if (this.PbxDataController.ModemExists)
            {
                // Names go into Items directly rather than a DataSource; the designer marks this
                // combo Sorted and leaves it editable, so Modem is read back through Text, not
                // SelectedValue.
                foreach (string modemName in this.PbxDataController.ModemNameArray)
                {
                    this.comboBoxModem.Items.Add(modemName);
                }
            }
        }

        /// <summary>フォーカス取得イベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void PbxForm_Activated(object sender, EventArgs e)
        {
            // フォーカス取得イベント除外
            this.Activated -= new System.EventHandler(this.PbxForm_Activated);

            // 先頭PBXデータ選択/未選択
            if (this.listViewPbx.Items.Count > 0)
            {
                // The Activated handler has already unsubscribed itself, so this runs only on the
                // first activation. Selecting item 0 raises SelectedIndexChanged, which fills the
                // editor; with an empty list the else branch clicks Add so the user starts by
                // creating an entry.
                this.listViewPbx.Items[0].Selected = true;
                // Focused as well as Selected, so keyboard navigation in the list starts from this
                // item.
                this.listViewPbx.Items[0].Focused = true;
            }
            else
            {
                // 追加モード
                this.buttonAdd.PerformClick();
            }
        }

        /// <summary>PBXリストビュー選択イベント(SelectedIndexChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void listViewPbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, for example when Add deselects;
            // with no selection the editor is left as it is.
            if (this.listViewPbx.SelectedItems.Count > 0)
            {
                // エラー表示を解除
                this.ClearError();

                // 選択PBXデータ
                PbxData selectItem = this.PbxDataController.GetPbxData(this.listViewPbx.SelectedItems[0].Text);

                // PBX名
                this.textBoxPbxName.Text = selectItem.PbxName;

                // FUG
                this.comboBoxFug.SelectedValue = selectItem.Fug;

                // FPC
                this.textBoxFpc.Text = selectItem.Fpc;

                // IpAddress
                this.textBoxIpaddress.Text = selectItem.IpAddress;

                // Ipv6Address
                this.textBoxIpv6address.Text = selectItem.Ipv6Address;

                // 通信種別
                this.radioButtonTcpip.Checked = selectItem.IsTcpIpConnect;
                // Setting a radio button's Checked raises its CheckedChanged handler, which shows
                // or hides the matching group box.
                this.radioButtonTcpipv6.Checked = selectItem.IsTcpIpv6Connect;

                // TCP
                if (selectItem.IsTcpIpConnect)
                {
                    // PbxData keeps a single TcpPort for both TCP/IP and IPv6, so only the box for
                    // the entry's own type gets the stored port.
                    this.textBoxTcpPort.Text = selectItem.TcpPort;
                }
                else
                {
                    // Any non-TCP/IP entry shows the default port 60000, ready if the user
                    // switches type.
                    this.textBoxTcpPort.Text = "60000";
                }

                // TCPIPv6
                if (selectItem.IsTcpIpv6Connect)
                {
                    // Same shared TcpPort field as above, shown in the IPv6 port box only for IPv6
                    // entries.
                    this.textBoxTcpipv6Port.Text = selectItem.TcpPort;
                }
                else
                {
                    // Default port for the IPv6 box when the entry is another type.
                    this.textBoxTcpipv6Port.Text = "60000";
                }

                // All four radio flags are assigned, so after this exactly the flags of the stored
                // entry decide which button is checked.
                this.radioButtonSerialDirect.Checked = selectItem.IsSerialDirectConnect;
                this.radioButtonSerialDialup.Checked = selectItem.IsSerialDialupConnect;

                // SERIAL
                if (selectItem.IsSerialDirectConnect)
                {
                    // SerialPort
                    this.comboBoxSerialPort.SelectedValue = selectItem.SerialPort;

                    // Speed
                    if (selectItem.Speed.Equals("300") || selectItem.Speed.Equals("600"))
                    {
                        // 対象外なのでブランク指定
                        selectItem.Speed = string.Empty;
                        // SelectedValue "" matches no row, so the speed combo is left without a
                        // valid selection; GetDetailData then skips Speed because SelectedIndex is
                        // below zero.
                        this.comboBoxSpeed.SelectedValue = selectItem.Speed;
                    }
                    else
                    {
                        // A speed such as "9600" selects the matching row by value.
                        this.comboBoxSpeed.SelectedValue = selectItem.Speed;
                    }
                }
                else
                {
                    // Non-serial entries show the defaults COM1 and 4800, the same values Add
                    // uses.
                    this.comboBoxSerialPort.SelectedValue = "COM1";
                    this.comboBoxSpeed.SelectedValue = "4800";
                }

                // SERIALDIALUP
                this.comboBoxModem.Text = selectItem.Modem;
                // Modem and phone are filled for every entry type; for other types they show
                // whatever PbxData holds.
                this.textBoxPhone.Text = selectItem.Phone;

                // Visibility is set again from the radio buttons, because a radio that was already
                // checked raises no CheckedChanged when reassigned the same value.
                this.groupBoxTcpip.Visible = this.radioButtonTcpip.Checked;
                this.groupBoxSerialDirect.Visible = this.radioButtonSerialDirect.Checked;
                this.groupBoxSerialDialup.Visible = this.radioButtonSerialDialup.Checked;                
                // Hiding a group raises its VisibleChanged handler, which clears that group's
                // error icons and red labels.
                this.groupBoxTcpipv6.Visible = this.radioButtonTcpipv6.Checked;

                // Showing an existing entry ends any add mode visually; Cancel is only meaningful
                // while adding.
                this.buttonCancel.Visible = false;
                // Remembered so Cancel can return to this entry after add mode.
                this.SelectedItem = this.listViewPbx.SelectedItems[0];
            }
        }

        /// <summary>追加ボタン・クリックイベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // エラー表示を解除
            this.ClearError();

            // Deselecting makes the editor independent of any entry; the resulting
            // SelectedIndexChanged finds no selection and changes nothing.
            if (this.listViewPbx.SelectedItems.Count > 0)
            {
                this.listViewPbx.SelectedItems[0].Selected = false;
            }

            // PBX名(初期値設定)
            this.textBoxPbxName.Text = string.Empty;

            // FUG(初期値設定)
            this.comboBoxFug.SelectedIndex = 0;

            // FPC
            this.textBoxFpc.Text = string.Empty;

            // 通信種別(初期値設定)
            this.radioButtonTcpip.Checked = true;

            // IP Address
            this.textBoxIpaddress.Text = string.Empty;

            // IPv6 Address
            this.textBoxIpv6address.Text = string.Empty;

            // TCP(初期値設定)
            this.textBoxTcpPort.Text = "60000";
            // Both port boxes get 60000, so switching to IPv6 during add starts from the same
            // default.
            this.textBoxTcpipv6Port.Text = "60000";

            // SERIAL(初期値設定)
            this.comboBoxSerialPort.SelectedValue = "COM1";
            // Same serial defaults as shown for non-serial entries, COM1 at 4800.
            this.comboBoxSpeed.SelectedValue = "4800";

            // SERIALDIALUP(初期値設定)
            this.comboBoxModem.Text = string.Empty;
            // Modem text is cleared directly since this combo is not bound; typed names are
            // allowed.
            this.textBoxPhone.Text = string.Empty;

            // The defaults select TCP/IP, so only its group is shown here.
            this.groupBoxTcpip.Visible = true;
            this.groupBoxSerialDirect.Visible = false;
            this.groupBoxSerialDialup.Visible = false;

            // Set explicitly so the IPv6 group is hidden even if the TCP/IP radio was already
            // checked and raised no event.
            this.groupBoxTcpipv6.Visible = false;

            // The list, Add and Delete are locked while adding so the user cannot switch entries
            // mid-edit; AddData or Cancel unlock them.
            this.listViewPbx.Enabled = false;
            this.buttonAdd.Enabled = false;
            this.buttonDelete.Enabled = false;
            this.buttonCancel.Visible = true;
            // Cancel is enabled only when entries exist to go back to. With an empty list the user
            // must add one, or close the form.
            this.buttonCancel.Enabled = this.listViewPbx.Items.Count > 0;

            // Focus starts on the name, the first field the validator checks.
            this.textBoxPbxName.Focus();
            // Set reads this to decide between AddData and UpdateData.
            this.IsAdding = true;
        }
        #endregion

        #region control event
        /// <summary>
        /// Each of the four radio handlers runs for both the newly checked and the newly unchecked
        /// button, so one group appears and the other hides.
        /// </summary>
        private void radioButtonTcpip_CheckedChanged(object sender, EventArgs e)
        {
            this.groupBoxTcpip.Visible = this.radioButtonTcpip.Checked;
        }

        private void radioButtonSerialDirect_CheckedChanged(object sender, EventArgs e)
        {
            this.groupBoxSerialDirect.Visible = this.radioButtonSerialDirect.Checked;
        }

        private void radioButtonSerialDialup_CheckedChanged(object sender, EventArgs e)
        {
            this.groupBoxSerialDialup.Visible = this.radioButtonSerialDialup.Checked;
        }

        private void radioButtonTcpipv6_CheckedChanged(object sender, EventArgs e)
        {
            this.groupBoxTcpipv6.Visible = this.radioButtonTcpipv6.Checked;
        }

        /// <summary>
        /// Runs when the TCP/IP group hides, so errors left on hidden fields do not remain after a
        /// type change.
        /// </summary>
        private void groupBoxTcpip_VisibleChanged(object sender, EventArgs e)
        {
            // 非表示
            if (!this.groupBoxTcpip.Visible)
            {
                // IpAddress/TCP
                this.errorProvider1.SetError(this.textBoxIpaddress, string.Empty);
                // Passing an empty string removes the ErrorProvider icon from that control.
                this.errorProvider1.SetError(this.textBoxTcpPort, string.Empty);
                // Labels turn red on error (see IsValidTcpIpData), so they are reset to the normal
                // text colour here.
                this.labelIpaddress.ForeColor = System.Drawing.SystemColors.WindowText;
                this.labelTcpPort.ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        /// <summary>
        /// Same clearing as for the TCP/IP group, for the modem and phone fields.
        /// </summary>
        private void groupBoxSerialDialup_VisibleChanged(object sender, EventArgs e)
        {
            // 非表示
            if (!this.groupBoxSerialDialup.Visible)
            {
                // Modme/PhoneNumber
                this.errorProvider1.SetError(this.comboBoxModem, string.Empty);
                this.errorProvider1.SetError(this.textBoxPhone, string.Empty);
                this.labelModem.ForeColor = System.Drawing.SystemColors.WindowText;
                this.labelPhone.ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        /// <summary>
        /// Same clearing for the IPv6 address and port fields.
        /// </summary>
        private void groupBoxTcpipv6_VisibleChanged(object sender, EventArgs e)
        {
            // 非表示
            if (!this.groupBoxTcpipv6.Visible)
            {
                // IpAddress/TCP
                this.errorProvider1.SetError(this.textBoxIpv6address, string.Empty);
                this.errorProvider1.SetError(this.textBoxTcpipv6Port, string.Empty);
                this.labelIpv6address.ForeColor = System.Drawing.SystemColors.WindowText;
                this.labelTcpipv6Port.ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        #endregion

        #region private メソッド
        /// <summary>詳細の入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="isUpdate">更新ならばtrue/それ以外ならばfalse</param>
        /// <returns>妥当な値ならばtrue/それ以外(入力必須チェック時を含む)ならばfalse</returns>
        private bool IsValidDetailData(PbxData data, bool isUpdate)
        {
            // Starts true and turns false at the first failing field. Later checks still run so
            // every invalid field gets an icon, but only the first one found gets focus.
            bool result = true;

            // PBX名
            string errorMessage = data.IsValidPbxName;
            // The duplicate search runs only when the name itself passed IsValidPbxName, so a
            // single message is shown for the name.
            if (string.IsNullOrEmpty(errorMessage)
                && (this.listViewPbx.Items.Count > 0))
            {
                // PBX名重複チェック
                foreach (ListViewItem pbxItem in this.listViewPbx.Items)
                {
                    // When updating, the edited entry is skipped so that keeping its own name is
                    // not reported as a duplicate. This applies only when an item is selected.
                    if (isUpdate && (this.listViewPbx.SelectedItems.Count > 0))
                    {
                        // 更新処理では自身は除外
                        if (this.listViewPbx.SelectedItems[0].Equals(pbxItem))
                        {
                            // When updating, the edited entry is compared by item identity and
                            // skipped, so keeping its own name is not a duplicate.
                            continue;
                        }
                    }

                    // Comparison ignores case: "pbx1" entered while "PBX1" exists is reported with
                    // ErrorExist.
                    if (data.PbxName.ToUpper().Equals(pbxItem.Text.ToUpper()))
                    {
                        // 名前重複
                        errorMessage = XMAT.Properties.Resources.ErrorExist;
                        // One match is enough; the rest of the list is not scanned.
                        break;
                    }
                }
            }

            // PBX名エラー
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // The message comes either from IsValidPbxName or from the duplicate check above.
                this.errorProvider1.SetError(this.textBoxPbxName, errorMessage);
                this.labelPbxName.ForeColor = System.Drawing.Color.Red;

                // Focus only if no earlier field failed; the name is checked first, so here this
                // is always the first failure.
                if (result)
                {
                    this.textBoxPbxName.Focus();
                    result = false;
                }
            }

            // FPC
            errorMessage = data.IsValidFpc;
            // FPC is checked whatever the name result was.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxFpc, errorMessage);
                this.labelFpc.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxFpc.Focus();
                    result = false;
                }
            }

            // 通信種別
            IsValidConnectionData(data, ref result);

            return result;
        }

        /// <summary>通信種別の入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="result">チェック結果</param>
        private void IsValidConnectionData(PbxData data, ref bool result)
        {
            // Only the fields of the chosen connection type are checked, in the order TCP/IP,
            // dialup, direct, IPv6; GetDetailData filled only that type's fields.
            if (data.IsTcpIpConnect)
            {
                IsValidTcpIpData(data, ref result);
            }
            else if (data.IsSerialDialupConnect)
            {
                IsValidSerialDialupData(data, ref result);
            }
            else if (data.IsSerialDirectConnect)
            {
                IsValidSerialDirectData(data, ref result);
            }
            else if (data.IsTcpIpv6Connect)
            {
                IsValidTcpIpv6Data(data, ref result);
            }
        }

        /// <summary>TCPIPの入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="result">チェック結果</param>
        private void IsValidTcpIpData(PbxData data, ref bool result)
        {
            // IpAddress
            string errorMessage = data.IsValidIpAddress;
            // Each type-specific check below follows the same pattern: icon on the control, red
            // label, and focus only for the first failure across the whole form.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxIpaddress, errorMessage);
                this.labelIpaddress.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxIpaddress.Focus();
                    result = false;
                }
            }

            // TCP
            errorMessage = data.IsValidTcpPort;
            // The TCP/IP port is read from PbxData.TcpPort, which GetDetailData fills from
            // textBoxTcpPort.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxTcpPort, errorMessage);
                this.labelTcpPort.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxTcpPort.Focus();
                    result = false;
                }
            }
        }

        /// <summary>SERIALDIALUPの入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="result">チェック結果</param>
        private void IsValidSerialDialupData(PbxData data, ref bool result)
        {
            // Modem
            string errorMessage = data.IsValidModemName;
            // The modem name is whatever text is in the editable combo, whether typed or picked
            // from the list.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.comboBoxModem, errorMessage);
                this.labelModem.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.comboBoxModem.Focus();
                    result = false;
                }
            }

            // PhoneNamber
            errorMessage = data.IsValidPhoneNumber;
            // Phone checks run even when the modem already failed, so both can show icons at once.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxPhone, errorMessage);
                this.labelPhone.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxPhone.Focus();
                    result = false;
                }
            }
        }

        /// <summary>SERIALDIRECTの入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="result">チェック結果</param>
        private void IsValidSerialDirectData(PbxData data, ref bool result)
        {
            // SerialPort
            string errorMessage = data.IsValidSerialPort;
            // The port comes from the bound combo; an empty value is possible when nothing was
            // selected.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.comboBoxSerialPort, errorMessage);
                this.labelSerialPort.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.comboBoxSerialPort.Focus();
                    result = false;
                }
            }

            // Speed
            errorMessage = data.IsValidSpeed;
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // The speed error icon is placed on labelBps, not on the combo;
                // comboBoxSpeed_SelectedIndexChanged clears it from the same label.
                this.errorProvider1.SetError(this.labelBps, errorMessage);
                this.labelSpeed.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.comboBoxSpeed.Focus();
                    result = false;
                }
            }
        }

        /// <summary>IPv6の入力値の妥当性チェック</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="result">チェック結果</param>
        public void IsValidTcpIpv6Data(PbxData data, ref bool result)
        {
            // Unlike the other checks this is a method taking the address; the text is validated
            // before Set normalizes it.
            string errorMessage = data.IsValidIpv6Address(data.Ipv6Address);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxIpv6address, errorMessage);
                this.labelIpv6address.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxIpv6address.Focus();
                    result = false;
                }
            }

            // TCP
            errorMessage = data.IsValidTcpPort;
            // IPv6 uses the same IsValidTcpPort, because GetDetailData puts the IPv6 port into
            // TcpPort; the icon goes on the IPv6 port box instead.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.errorProvider1.SetError(this.textBoxTcpipv6Port, errorMessage);
                this.labelTcpipv6Port.ForeColor = System.Drawing.Color.Red;

                if (result)
                {
                    this.textBoxTcpipv6Port.Focus();
                    result = false;
                }
            }
        }

        /// <summary>設定ボタン・クリックイベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            // エラー表示を解除
            this.ClearError();

            // 詳細画面の情報
            PbxData updatePbxData = this.GetDetailData();
            // Not adding means the editor shows a selected entry, so Set updates it.
            bool isUpdate = !this.IsAdding;

            // 入力チェックを行う
            if (!this.IsValidDetailData(updatePbxData, isUpdate))
            {
                // 入力エラー
                MessageDialog.ShowWarning(this, XMAT.Properties.Resources.MessageInvalidDataExist);
                return;
            }

            // Normalization happens only after validation passes, so the parsing in
            // Format_IPv6Address works on text already accepted by IsValidIpv6Address.
            if (this.radioButtonTcpipv6.Checked == true)
            {
                // The result of ReplaceColondata is what gets expanded and compressed below.
                string temp = updatePbxData.ReplaceColondata(updatePbxData.Ipv6Address);
                // The stored address becomes lowercase, without leading zeros and with the longest
                // zero run written as "::".
                updatePbxData.Ipv6Address = Format_IPv6Address(temp);
            }

            // 更新/追加処理
            bool result = false;
            if (isUpdate)
            {
                // UpdateData asks for confirmation itself and may turn into an add when the name
                // changed.
                result = this.UpdateData(updatePbxData);
            }
            else
            {
                // 追加処理
                result = this.AddData(updatePbxData, false);
                // Add mode ends only on success; after a cancel or failure the user stays in add
                // mode with the inputs intact.
                if (result)
                {
                    this.IsAdding = false;
                    this.buttonCancel.Visible = false;
                }
            }

            // On success the list takes focus and the selected entry is scrolled into view.
            if (result == true)
            {
                // AddData has already selected the new item, and UpdateData keeps the edited one
                // selected.
                this.listViewPbx.Focus();
                if (this.listViewPbx.SelectedItems.Count > 0)
                {
                    this.listViewPbx.SelectedItems[0].EnsureVisible();
                }
            }
        }

        /// <summary>追加処理</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <param name="isProcChanged">処理変更フラグ</param>
        /// <returns>処理結果(true/false)</returns>
        private bool AddData(PbxData data, bool isProcChanged)
        {
            // isProcChanged is true when UpdateData already asked Yes/No/Cancel, so the second
            // confirmation is skipped.
            if (!isProcChanged
                && (MessageDialog.ShowConfirm(this, XMAT.Properties.Resources.MessageDataSet) == System.Windows.Forms.DialogResult.Cancel))
            {
                return false;
            }

            // 新規アカウント情報
            if (!this.PbxDataController.AppendData(data))
            {
                // The list is changed only after the controller accepted the entry, so the two
                // stay in step on failure.
                MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataSetFailed);
                return false;
            }

            // 一覧にデータ追加
            ListViewItem listPbxItem = new ListViewItem(data.PbxName);
            // The item text is the PBX name, the key later passed to GetPbxData, UpdateData and
            // DeleteData.
            this.listViewPbx.Items.Add(listPbxItem);

            // 選択状態
            listPbxItem.Selected = true;
            // Selecting the new item raises SelectedIndexChanged, which reloads the editor from
            // the controller and hides Cancel.
            listPbxItem.Focused = true;

            // Undoes the locks set when add mode began.
            this.listViewPbx.Enabled = true;
            this.buttonAdd.Enabled = true;
            this.buttonDelete.Enabled = true;

            // Set uses true to leave add mode.
            return true;
        }

        /// <summary>変更処理</summary>
        /// <param name="data">詳細データエンティティ</param>
        /// <returns>処理結果(true/false)</returns>
        private bool UpdateData(PbxData data)
        {
            // An update needs the selected item for the old name; without one the action reports
            // failure.
            if (this.listViewPbx.SelectedItems.Count == 0)
            {
                MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataSetFailed);
                return false;
            }

            var selectedItem = this.listViewPbx.SelectedItems[0];
            string oldPbxName = selectedItem.Text;
            // A rename is detected ignoring case, so changing only letter case takes the plain
            // confirmation path below.
            if (!oldPbxName.ToUpper().Equals(data.PbxName.ToUpper()))
            {
                // "名前の変更により、追加設定されます。" 
                // 新PBX名と異なるならば選択ダイアログ表示
                DialogResult result = MessageDialog.ShowConfirmYesNoCancel(this, XMAT.Properties.Resources.MessageChangedPbxName);

                // YES(再度、名前を含め設定リクエスト確認)
                if (result == DialogResult.Yes)
                {
                    // Yes stores the data as a new entry under the new name and leaves the old
                    // entry in place; No falls through and renames the existing entry.
                    return this.AddData(data, true);
                }

                // 変更無し
                if (result == DialogResult.Cancel)
                {
                    // Cancel leaves the entry and the editor unchanged.
                    return false;
                }
            }
            else
            {
                // 現状のPBX名と変更なし状態なら "設定を反映しますか。"
                if (MessageDialog.ShowConfirm(this, XMAT.Properties.Resources.MessageDataSet) == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }
            }

            // 更新対象のPBXが接続中かチェック
            bool isConnected = false;
            // The connection state is queried for the old name, the one the existing entry is
            // known by.
            if (!NativeMethodWrapper.IsConnected(oldPbxName, ref isConnected))
            {
                // Pbx接続の処理に失敗した場合
                MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataSetFailed);
                // A failure of the query itself also blocks the update.
                return false;
            }

            // 接続中の場合メッセージ表示して抜ける
            if (isConnected)
            {
                // Connected entries cannot be changed; nothing has been written yet at this point.
                MessageDialog.ShowWarning(this, XMAT.Properties.Resources.MessageCannotSetConnected);
                return false;
            }

            // The controller finds the entry by its old name and replaces it with the new data.
            if (!this.PbxDataController.UpdateData(oldPbxName, data))
            {
                MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataSetFailed);
                return false;
            }

            // Case-sensitive, unlike the earlier check, so a case-only rename such as "pbx1" to
            // "PBX1" still updates the list text and re-sorts.
            if (!oldPbxName.Equals(data.PbxName))
            {
                selectedItem.Text = data.PbxName;
                // Renaming can change the position, so the list is sorted again.
                this.listViewPbx.Sort();

                // 設定のLastLoginAcountの値を更新する。
                if(this.IsLastLoginAcountName(oldPbxName) == true)
                {
                    // The remembered last-login account follows the rename so it still names an
                    // existing entry.
                    XMAT.Properties.Settings.Default.LastLoginAcount = data.PbxName;
                    XMAT.Properties.Settings.Default.Save();
                }
            }
            return true;
        }

        /// <summary>キャンセルボタン・クリックイベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // エラー表示を解除
            this.ClearError();

            // Undoes the locks set when add mode began.
            this.listViewPbx.Enabled = true;
            this.buttonAdd.Enabled = true;
            this.buttonDelete.Enabled = true;

            // SelectedItem is the entry last shown before Add; reselecting it raises
            // SelectedIndexChanged, which refills the editor from stored data and discards the
            // unsaved inputs.
            this.SelectedItem.Selected = true;
            this.listViewPbx.Focus();

            this.buttonCancel.Visible = false;

            // Add mode ends so a later Set updates instead of adding.
            this.IsAdding = false;
        }

        /// <summary>PBXデータを取得</summary>
        /// <returns>PBXデータ</returns>
        private PbxData GetDetailData()
        {
            // Only the name, FUG, FPC and the fields of the checked connection type are set;
            // fields of the other types keep PbxData's own defaults.
            PbxData result = new PbxData();

            // PBX名
            result.PbxName = this.textBoxPbxName.Text;

            // FUG
            if (this.comboBoxFug.SelectedIndex >= 0)
            {
                // Skipped when nothing is selected, leaving Fug at its PbxData default.
                result.Fug = this.comboBoxFug.SelectedValue.ToString();
            }

            // FPC
            result.Fpc = this.textBoxFpc.Text;

            // ConnectType is stored as the enum's integer written in decimal ("D"), not as its
            // name.
            if (this.radioButtonTcpip.Checked)
            {
                // 通信種別のTCPIP DIRECT
                result.ConnectType = ((int)ConnectionType.TcpIp).ToString("D");

                // IpAddress
                result.IpAddress = this.textBoxIpaddress.Text;

                // TCP
                result.TcpPort = this.textBoxTcpPort.Text;
            }
            else if (this.radioButtonSerialDirect.Checked)
            {
                // 通信種別のSERIAL DIRECT
                result.ConnectType = ((int)ConnectionType.SerialDirect).ToString("D");

                // SerialPort
                if (this.comboBoxSerialPort.SelectedIndex >= 0)
                {
                    // With no selection SerialPort is not set, and IsValidSerialPort decides what
                    // that means.
                    result.SerialPort = this.comboBoxSerialPort.SelectedValue.ToString();
                }

                // Speed
                if (this.comboBoxSpeed.SelectedIndex >= 0)
                {
                    // This is where a blanked 300 or 600 speed ends up unset.
                    result.Speed = this.comboBoxSpeed.SelectedValue.ToString();
                }
            }
            else if (this.radioButtonSerialDialup.Checked)
            {
                // 通信種別のSERIAL DIALUP
                result.ConnectType = ((int)ConnectionType.SerialDialup).ToString("D");

                // Modem
                result.Modem = this.comboBoxModem.Text;

                // phone number
                result.Phone = this.textBoxPhone.Text;
            }
            else if (this.radioButtonTcpipv6.Checked)
            {
                // 通信種別のTCPIPv6 DIRECT
                result.ConnectType = ((int)ConnectionType.TcpIpv6).ToString("D");

                // Ipv6Address
                result.Ipv6Address = this.textBoxIpv6address.Text;

                // TCP
                result.TcpPort = this.textBoxTcpipv6Port.Text;
            }
            // The caller validates this object; it is not yet stored anywhere.
            return result;
        }

        /// <summary>削除ボタン・クリックイベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Does nothing without a selection; MultiSelect is off, so there is at most one
            // selected item.
            if (this.listViewPbx.SelectedItems.Count > 0)
            {
                ListViewItem deleteItem = this.listViewPbx.SelectedItems[0];
                // The index is saved before removal so the neighbour can be selected afterwards.
                int selectIndex = deleteItem.Index;

                // 削除確認
                if (MessageDialog.ShowConfirm(this, XMAT.Properties.Resources.MessageDataDelete) == System.Windows.Forms.DialogResult.Cancel)
                {
                    // キャンセル
                    return;
                }

                // 削除対象のPBXが接続中かチェック
                bool isConnected = false;
                // Entries currently connected are protected from deletion; a failing query also
                // stops the delete.
                if (!NativeMethodWrapper.IsConnected(deleteItem.Text, ref isConnected))
                {
                    // Pbx接続の処理に失敗した場合
                    MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataDeleteFailed);
                    return;
                }

                // 接続中の場合メッセージ表示して抜ける
                if (isConnected)
                {
                    MessageDialog.ShowWarning(this, XMAT.Properties.Resources.MessageCannotDelConnected);
                    return;
                }

                // 指定されているPBX名の情報を削除する
                if (!this.PbxDataController.DeleteData(deleteItem.Text))
                {
                    MessageDialog.ShowError(this, XMAT.Properties.Resources.MessageDataDeleteFailed);
                    return;
                }

                // PBX名削除処理
                string pbxName = deleteItem.Text;
                // The list item is removed only after the controller deleted the entry, so list
                // and data stay in step.
                deleteItem.Remove();

                // 設定のLastLoginAcountの値を更新する。
                if (this.IsLastLoginAcountName(pbxName) == true)
                {
                    // A deleted entry must not stay as the last-login account, so the setting is
                    // cleared and saved.
                    XMAT.Properties.Settings.Default.LastLoginAcount = string.Empty;
                    XMAT.Properties.Settings.Default.Save();
                }

                // Selection moves to the entry that took the deleted one's place, or to the
                // previous one when the last was removed. Example: three items, delete index 2,
                // count becomes 2, index 2 is out of range, so index 1 is selected.
                if (this.listViewPbx.Items.Count > 0)
                {
                    // 存在の有無でItemの選択位置が異なる。
                    if (selectIndex >= this.listViewPbx.Items.Count)
                    {
                        // 末尾データを削除した場合
                        selectIndex--;
                    }

                    // 削除後のデータを選択します。
                    this.listViewPbx.Items[selectIndex].Selected = true;
                    // Focus returns to the list so the new selection is visible and usable from
                    // the keyboard.
                    this.listViewPbx.Focus();
                    // Scrolls the list so the newly selected entry is in view.
                    this.listViewPbx.SelectedItems[0].EnsureVisible();
                }
                else
                {
                    // PBX登録情報が無くなった場合はボタンは押下できない
                    this.listViewPbx.Enabled = false;

                    // "最初に登録処理に移る画面表示"
                    this.buttonAdd.PerformClick();
                }
            }
        }

        /// <summary>閉じるボタン・クリックイベント</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // OKボタン(最終問合せは実施済み)
            if (this.listViewPbx.Items.Count > 0)
            {
                // OK is returned only when at least one entry exists; with an empty list the
                // dialog result keeps its default.
                this.DialogResult = DialogResult.OK;
            }

            // Edits not yet saved with Set are not stored on close.
            this.Close();
        }

        /// <summary>PBX名(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxPbxName_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxPbxName, string.Empty);
            // Editing a field clears only that field's error; the remaining errors stay until the
            // next Set, Add, Cancel or selection.
            this.labelPbxName.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>FPC(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxFpc_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxFpc, string.Empty);
            // Same per-field clearing for FPC.
            this.labelFpc.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>IpAddress(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxIpaddress_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxIpaddress, string.Empty);
            // Same per-field clearing for the IPv4 address.
            this.labelIpaddress.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>TCP(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxTcpPort_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxTcpPort, string.Empty);
            // Same per-field clearing for the TCP/IP port.
            this.labelTcpPort.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>Ipv6Address(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxIpv6address_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxIpv6address, string.Empty);
            // Same per-field clearing for the IPv6 address.
            this.labelIpv6address.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>TCP(TextChanged)</summary>
        /// <param name="sender">ソース</param>
        /// <param name="e">イベント データ</param>
        private void textBoxTcpipv6Port_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxTcpipv6Port, string.Empty);
            // Same per-field clearing for the IPv6 port.
            this.labelTcpipv6Port.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>
        /// Picking a modem from the list clears its error.
        /// </summary>
        private void comboBoxModem_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.comboBoxModem, string.Empty);
            this.labelModem.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>
        /// TextUpdate fires on typing in the editable combo, so typing a name also clears the modem
        /// error.
        /// </summary>
        private void comboBoxModem_TextUpdate(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.comboBoxModem, string.Empty);
            this.labelModem.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        private void textBoxPhone_TextChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.textBoxPhone, string.Empty);
            // Same per-field clearing for the phone number.
            this.labelPhone.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>エラー表示を解除</summary>
        private void ClearError()
        {
            // Clear removes every icon at once; the label colours are reset one by one below
            // because the provider does not control them.
            this.errorProvider1.Clear();
            this.labelPbxName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelFpc.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelIpaddress.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelTcpPort.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelModem.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelPhone.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelIpv6address.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelTcpipv6Port.ForeColor = System.Drawing.SystemColors.WindowText;
        }
        #endregion

        private void comboBoxSerialPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.comboBoxSerialPort, string.Empty);
            // Same per-field clearing for the serial port.
            this.labelSerialPort.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        private void comboBoxSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 入力エラー
            this.errorProvider1.SetError(this.labelBps, string.Empty);
            // Clears the icon from labelBps, where IsValidSerialDirectData places the speed error.
            this.labelSpeed.ForeColor = System.Drawing.SystemColors.WindowText;
        }

        /// <summary>
        /// 指定された名前が最後にログインしたアカウントかを判定します
        /// </summary>
        /// <param name="PbxName">PBX名</param>
        /// <returns>最後にログインしたアカウント名:true,それ以外:false</returns>
        private bool IsLastLoginAcountName(string PbxName)
        {
            // Reload reads the saved settings first, so the comparison uses the stored value
            // rather than a copy cached in memory.
            XMAT.Properties.Settings.Default.Reload();
            // The comparison is case-sensitive, so "pbx1" does not match a stored "PBX1".
            if (XMAT.Properties.Settings.Default.LastLoginAcount.Equals(PbxName) == true)
            {
                return true; 
            }
            return false;
        }

        /// <summary>
        /// IPv6 アドレスを算出
        /// </summary>
        /// <param name="Ipv6Addr_valid">Ipv6アドレス</param>
        /// <returns>IPv6 アドレス</returns>
        public string Format_IPv6Address(string Ipv6Addr_valid)
        {
            // Two steps: expand the address to eight normalized hex fields, then write the longest
            // run of zero fields as "::".
            string[] Format_IpAddr = this.Format_IPv6Address_Eight_Field(Ipv6Addr_valid);

            return this.Format_IPv6Address_Zero_Compression(Format_IpAddr);
        }

        /// <summary>
        /// IPv6 アドレス（8つのフィールド表記）
        /// </summary>
        /// <param name="Ipv6Addr_valid">IPv6アドレス</param>
        /// <returns>IPv6 アドレス</returns>
        private string[] Format_IPv6Address_Eight_Field(string Ipv6Addr_valid)
        {
            // All eight fields start as "0", so the fields left out by "::" stay zero after the
            // known parts are copied in.
            string[] Conversion_IPv6Address = { "0", "0", "0", "0", "0", "0", "0", "0" };
            // A full address without "::" splits into exactly eight parts.
            string[] split_element = Ipv6Addr_valid.Split(':');
            int colonPosition = 0;

            // Only the full form is copied directly; any "::" goes to the left/right split below.
            if ((split_element.Length == 8) && (!Ipv6Addr_valid.Contains("::")))
            {
                // The eight parts are copied in order.
                Array.Copy(split_element, Conversion_IPv6Address, 8);
            }
            else
            {
                // アドレス ("2001::000a") を左と右に分割
                colonPosition = Ipv6Addr_valid.IndexOf("::", 0);

                // Text before "::" fills the fields from the front; for "2001::000a" the left part
                // "2001" goes to field 0.
                string[] leftSplit = Ipv6Addr_valid.Substring(0, colonPosition).Split(':');
                for(int i = 0; i < leftSplit.Length; i++)
                {
                    Conversion_IPv6Address[i] = leftSplit[i];

                }

                // Text after "::" fills the fields from the back; for "2001::000a" the right part
                // "000a" goes to field 7.
                string[] rightSplit = Ipv6Addr_valid.Substring(colonPosition + 2).Split(':');
                int right_count = rightSplit.Length - 1;
                int address_count = Conversion_IPv6Address.Length - 1;

                // Walks both arrays from the end, so the last right part goes to field 7, the one
                // before it to field 6, and so on.
                while (right_count >= 0)
                {
                    Conversion_IPv6Address[address_count] = rightSplit[right_count];
                    right_count--;
                    address_count--;
                }
            }

            // Each field is parsed as hex and written back in lowercase without leading zeros:
            // "000a" becomes "a", "0000" becomes "0", "DB8" becomes "db8".
            for (int i = 0; i < Conversion_IPv6Address.Length; i++)
            {
                // 16進数表記を正規化(先頭の0を除去)
                Conversion_IPv6Address[i] = Convert.ToString(Convert.ToInt32(Conversion_IPv6Address[i], 16), 16);
            }

            // The eight normalized fields go to the compression step.
            return Conversion_IPv6Address;
        }

        /// <summary>
        /// IPv6 アドレス（ゼロ短縮変換）
        /// </summary>
        /// <param name="Ipv6addr_formal_element">IPアドレスフォーマット要素</param>
        /// <returns>IPv6 アドレス</returns>
        private string Format_IPv6Address_Zero_Compression(string[] Ipv6addr_formal_element)
        {
            //IPアドレスフォーマット要素を結合
            string FormatAddressViewStr = string.Join(":", Ipv6addr_formal_element);

            // A mask with one character per field is built: "0" for a zero field, "1" otherwise.
            // For 2001:0:0:0:0:0:0:a the mask is "10000001".
            int element_num = 0;
            string conversionStr = "";

            //IPアドレスフォーマット要素数分回す
            while (element_num < Ipv6addr_formal_element.Length)
            {
                // 0なら0、それ以外なら1
                // 0以外の要素が"1"に置き換わることで"0"がある位置を判定しやすくする
                if (Ipv6addr_formal_element[element_num] == "0")
                {
                    conversionStr += "0";
                }
                else
                {
                    conversionStr += "1";
                }
                element_num++;
            }

            // Start and length of the longest zero run found so far; with the strict comparison
            // below, the first of two equally long runs is kept.
            int longestZeroRunStart = 0;
            int zeroFieldLength = 0;
            int afterRunIndex;
            // zero圧縮処理
            int index1 = 0, index2 = 0, maxLen = 0;

            // Each pass finds one run of zeros in the mask. For "10000001": index1=1, the next "1"
            // is at 7, length 6, so maxLen=6 and start=1; then index1=8 ends the loop.
            while (index1 < conversionStr.Length)
            {
                // IPアドレスの先頭から”0”を判定し続ける
                index1 = conversionStr.IndexOf("0", index1);

                // 存在しなければ処理終了
                if (index1 == -1)
                {
                    // No further zero field, so the search is done.
                    break;
                }

                // 存在していれば次の"1"の位置を検索して格納する
                // "1"が存在しなければ末尾までを"0"が連続する範囲とする
                index2 = conversionStr.IndexOf("1", index1);
                if (index2 == -1)
                {
                    // A run that reaches the last field ends at the mask length.
                    index2 = (conversionStr.Length);
                }

                // "0"が連続する文字数を算出
                zeroFieldLength = index2 - index1;

                // "0"が連続する文字数が最大の箇所を保持
                if (maxLen < zeroFieldLength)
                {
                    // Only a strictly longer run replaces the stored one.
                    maxLen = zeroFieldLength;
                    longestZeroRunStart = index1;
                }

                // "0"が連続する箇所の検索は終了しているので
                // 次の検索予定箇所は直近の"1"の次の位置となる
                index1 = index2 + 1;
            }

            // "0"が連続する箇所が無ければ短縮しない
            if ((maxLen == 0) || (maxLen == 1))
            {
                // With no zero field, or a run of only one, the joined eight fields are returned
                // unchanged, e.g. "2001:db8:0:1:0:1:0:1".
                return FormatAddressViewStr;
            }

            int beforeIndex = 0;
            int afterOffset = 0;
            ArrayList array_Before_Zero_Compression = new ArrayList();
            ArrayList array_After_Zero_Compression = new ArrayList();

            // 圧縮対象前
            while (longestZeroRunStart > beforeIndex)
            {
                // Copies the fields before the run; for the example only "2001".
                array_Before_Zero_Compression.Add(Ipv6addr_formal_element[beforeIndex]);
                beforeIndex++;
            }

            // 圧縮対象後
            afterRunIndex = longestZeroRunStart + maxLen;
            // Copies the fields after the run, starting at start + length; for the example start 1
            // + length 6 = 7, giving "a", so the result is "2001::a". An all-zero address has both
            // lists empty and gives "::".
            while ((Ipv6addr_formal_element.Length - afterRunIndex) > afterOffset)
            {
                array_After_Zero_Compression.Add(Ipv6addr_formal_element[afterRunIndex + afterOffset]);
                afterOffset++;
            }

            // IPアドレスを成形
            return string.Join(":", array_Before_Zero_Compression.ToArray()) + "::" + string.Join(":", array_After_Zero_Compression.ToArray());
        }
    }
}
