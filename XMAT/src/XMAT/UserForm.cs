/*
 * Manages the user accounts held on a connected PBX through a Windows Forms dialog that lists,
 * adds and deletes users. The caller builds the form with a connection and calls ListupUserData,
 * which fills the user and login-grade controllers. Load then copies the controllers' data into
 * the list and into two grade combo boxes, one for local (LDM) and one for network (NDM) memory.
 * Add widens the form to show the detail panel, and Set validates, confirms and sends the new user
 * on a BackgroundWorker. While that worker runs, the click handler pumps messages, and the
 * completion handler writes an operation log and updates the list. Delete follows the same worker,
 * log and list-update path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

using PbxCommunicator;
using PbxCommunicator.DataController;

using NativeMethods;

namespace XMAT
{
	/// <summary>
	/// Dialog form that keeps two controllers, a list sorter and two precomputed window sizes as
	/// shared state for all its handlers.
	/// </summary>
	public class UserForm : Form
	{
		/// <summary>
		/// Used to check whether the connected PBX has an NDM block and to put the logged-in
		/// account's user ID into every operation log header.
		/// </summary>
		private readonly PBXConnection PbxConnection;

		/// <summary>
		/// Created in Load and attached to the list; the column-click handler changes its column
		/// before each sort.
		/// </summary>
		private UserListViewSorter UserListViewSorter;

		/// <summary>
		/// ユーザデータコントローラ
		/// </summary>
		private UserDataController UserDataController;
		/// <summary>
		/// ログイン権限データコントローラ
		/// </summary>
		private LoginGradeDataController LoginGradeDataController;

		/// <summary>
		/// 通常サイズ
		/// </summary>
		private Size UsuallySize;
		/// <summary>
		/// 詳細表示時のサイズ
		/// </summary>
		private Size EnhancedSize;

		/// <summary>
		/// コンポーネントコンテナ
		/// </summary>
		private IContainer components;

		/// <summary>
		/// "Close" ボタン
		/// </summary>
		private Button buttonClose;
		/// <summary>
		/// "詳細" パネル
		/// </summary>
		private Panel panelDetail;
		/// <summary>
		/// "データメモリ" GroupBox
		/// </summary>
		private GroupBox groupBoxDataMemory;
		/// <summary>
		/// "ネットワーク" RadioButton
		/// </summary>
		private RadioButton radioButtonNetwork;
		/// <summary>
		/// "ローカル" RadioButton
		/// </summary>
		private RadioButton radioButtonLocal;
		/// <summary>
		/// "パスワード確認" TextBox
		/// </summary>
		private TextBox textBoxPasswordConfirm;
		/// <summary>
		/// "パスワード確認" Label
		/// </summary>
		private Label labelPasswordConfirm;
		/// <summary>
		/// "ユーザID" Label
		/// </summary>
		private Label labelUserId;
		/// <summary>
		/// "ユーザID" TextBox
		/// </summary>
		private TextBox textBoxUserId;
		/// <summary>
		/// "設定" ボタン
		/// </summary>
		private Button buttonSet;
		/// <summary>
		/// "パスワード" TextBox
		/// </summary>
		private TextBox textBoxPassword;
		/// <summary>
		/// "ログイン権限" Label
		/// </summary>
		private Label labelLoginGrade;
		/// <summary>
		/// "パスワード" Label
		/// </summary>
		private Label labelPassword;
		/// <summary>
		/// "ユーザリスト" パネル
		/// </summary>
		private Panel panelKey;
		/// <summary>
		/// "ユーザリスト" ListView
		/// </summary>
		private ListView listViewUser;
		/// <summary>
		/// "ユーザリスト" データヘッダ  ( ユーザID )
		/// </summary>
		private ColumnHeader columnHeader1;
		/// <summary>
		/// "ユーザリスト" データヘッダ  ( データメモリ )
		/// </summary>
		private ColumnHeader columnHeader2;
		/// <summary>
		/// "ユーザリスト" データヘッダ  ( ログイン権限 )
		/// </summary>
		private ColumnHeader columnHeader3;
		/// <summary>
		/// "追加" ボタン
		/// </summary>
		private Button buttonAdd;
		/// <summary>
		/// "ユーザ" Label
		/// </summary>
		private Label labelUser;
		/// <summary>
		/// "削除" ボタン
		/// </summary>
		private Button buttonDelete;
		/// <summary>
		/// 入力エラーハイライト用のProvider
		/// </summary>
		private ErrorProvider errorProvider1;
		/// <summary>
		/// ログイン権限の候補 ( ローカルメモリ )
		/// </summary>
		private ComboBox comboBoxLoginGradeLocal;
		/// <summary>
		/// ログイン権限の候補 ( ネットワークメモリ )
		/// </summary>
		private ComboBox comboBoxLoginGradeNetwork;
		/// <summary>
		/// "キャンセル" ボタン
		/// </summary>
		private Button buttonCancel;

		#region フォーム

		/// <summary>
		/// InitializeComponent must run first, because the size calculation below reads panel sizes
		/// and positions that the designer code sets.
		/// </summary>
		public UserForm(PBXConnection pbxConnection, MenuDataController menuDataController)
		{
			this.InitializeComponent();

			this.PbxConnection = pbxConnection;

			this.UserDataController = new UserDataController(pbxConnection);
			this.LoginGradeDataController = new LoginGradeDataController(pbxConnection, menuDataController);

			this.UsuallySize = this.Size;
			// The widened size adds the detail panel's width plus the list panel's left margin;
			// for example, a 300-wide form with a 250-wide detail panel and a list panel at X 10
			// widens to 560, with the height unchanged.
			this.EnhancedSize = new Size(this.Size.Width + this.panelDetail.Size.Width + this.panelKey.Location.X, this.Size.Height);
		}

		/// <summary>
		/// Reads users first and reads login grades only if that succeeded, so the returned result
		/// and message come from the first read that failed, or from the grade read when both
		/// succeed.
		/// </summary>
		public SendResultType ListupUserData(out string message)
		{
			SendResultType sendResult = this.UserDataController.ListupData(out message);
			if (sendResult == SendResultType.normalEnd)
			{
				sendResult = this.LoginGradeDataController.ListupData(out message);
			}

			if (sendResult != SendResultType.normalEnd)
			{
				// Puts the read-failure resource text on its own line above the controller's
				// message, e.g. "<failure text>\n<controller message>".
				message = string.Format("{0}\n{1}", Properties.Resources.MessageReadUserDataFailed, message);
			}

			return sendResult;
		}

		private void UserForm_Load(object sender, EventArgs e)
		{
			this.UserListViewSorter = new UserListViewSorter();
			this.listViewUser.ListViewItemSorter = this.UserListViewSorter;

			if (this.UserDataController.DataExists)
			{
				foreach (UserData data in this.UserDataController.UserArray)
				{
					ListViewItem item = new ListViewItem(data.UserId);
					// The list shows the enum name, so a user with IsNDM true displays "NDM" and
					// every other user displays "LDM".
					DataMemoryType dataMemoryType = data.IsNDM ? DataMemoryType.NDM : DataMemoryType.LDM;
					item.SubItems.Add(dataMemoryType.ToString());
					// Manager-grade users show the localized manager text instead of their raw
					// grade string.
					string loginGrade = data.IsManagerGrade ? Properties.Resources.LoginGradeManager : data.LoginGrade;
					item.SubItems.Add(loginGrade);

					this.listViewUser.Items.Add(item);
				}
			}

			DataTable ldmTable = new DataTable("GradeLdmTable");
			ldmTable.Columns.Add("Display", typeof(string));
			ldmTable.Columns.Add("Value", typeof(string));
			// Every grade table starts with the manager row, whose value is "0". This makes index
			// 0 of each combo the manager choice and index 1 the first real grade, which
			// buttonAdd_Click relies on.
			ldmTable.Rows.Add(Properties.Resources.LoginGradeManager, "0");
			if (this.LoginGradeDataController.LocalDataExists)
			{
				foreach (LoginGradeData dataGrade in this.LoginGradeDataController.LoginGradeArray)
				{
					// Both tables filter the one shared grade array, matching each entry's
					// DataMemory string against the enum name.
					if (dataGrade.DataMemory.Equals(DataMemoryType.LDM.ToString()))
					{
						ldmTable.Rows.Add(dataGrade.LoginGrade, dataGrade.LoginGrade);
					}
				}
			}
			// GetDetailData later reads SelectedValue, which returns the "Value" column ("0" for
			// manager, otherwise the grade itself).
			this.comboBoxLoginGradeLocal.DataSource = ldmTable;
			this.comboBoxLoginGradeLocal.DisplayMember = "Display";
			this.comboBoxLoginGradeLocal.ValueMember = "Value";

			DataTable ndmTable = new DataTable("GradeNdmTable");
			ndmTable.Columns.Add("Display", typeof(string));
			ndmTable.Columns.Add("Value", typeof(string));
			ndmTable.Rows.Add(Properties.Resources.LoginGradeManager, "0");
			if (this.LoginGradeDataController.NetworkDataExists)
			{
				foreach (LoginGradeData dataGrade in this.LoginGradeDataController.LoginGradeArray)
				{
					if (dataGrade.DataMemory.Equals(DataMemoryType.NDM.ToString()))
					{
						ndmTable.Rows.Add(dataGrade.LoginGrade, dataGrade.LoginGrade);
					}
				}
			}
			this.comboBoxLoginGradeNetwork.DataSource = ndmTable;
			this.comboBoxLoginGradeNetwork.DisplayMember = "Display";
			this.comboBoxLoginGradeNetwork.ValueMember = "Value";
		}

		private void UserForm_Activated(object sender, EventArgs e)
		{
			// The handler unsubscribes itself, so its work runs only on the first activation and
			// not each time the dialog regains focus.
			this.Activated -= this.UserForm_Activated;

			if (this.listViewUser.Items.Count > 0)
			{
				this.listViewUser.Items[0].Selected = true;
				this.listViewUser.Items[0].Focused = true;
				// The detail panel stays disabled until Add is pressed.
				this.panelDetail.Enabled = false;
			}
			else
			{
				// With no users there is nothing to select, so the dialog opens straight into the
				// add panel.
				this.buttonAdd.PerformClick();
			}
		}

		#endregion

		#region パネルユーザリスト

		/// <summary>
		/// リストヘッダのクリック  ( ソートの実施 )
		/// </summary>
		private void listViewUser_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// The column index is cast directly to the sorter's column enum, so that enum's order
			// must match the three header columns.
			this.UserListViewSorter.Column = (UserListViewSorter.HeaderColumn)e.Column;
			this.listViewUser.Sort();
		}

		/// <summary>
		/// マウスアップ  ( ListViewの空白部分をクリック  ==  クリックしたアイテムの選択を解除できなくする )
		/// </summary>
		private void listViewUser_MouseUp(object sender, MouseEventArgs e)
		{
			ListViewItem selectedItem = this.listViewUser.FocusedItem;
			// HitTest reports None for a click on the blank area. Re-selecting the focused item
			// stops such a click from leaving the list with no selection, which Delete and
			// HideDetail depend on.
			if (this.listViewUser.HitTest(e.X, e.Y).Location.CompareTo(ListViewHitTestLocations.None) == 0 && selectedItem != null)
			{
				selectedItem.Selected = true;
			}
		}

		#endregion

		#region パネル詳細

		/// <summary>
		/// データメモリ ( LDM )  ラジオボタン選択肢変更時
		/// </summary>
		private void radioButtonLdm_CheckedChanged(object sender, EventArgs e)
		{
			// Each radio handler shows only the grade combo that belongs to the memory type being
			// checked.
			this.comboBoxLoginGradeLocal.Visible = this.radioButtonLocal.Checked;
		}

		/// <summary>
		/// データメモリ ( NDM )  ラジオボタン選択肢変更時
		/// </summary>
		private void radioButtonNdm_CheckedChanged(object sender, EventArgs e)
		{
			this.comboBoxLoginGradeNetwork.Visible = this.radioButtonNetwork.Checked;
		}

		#endregion

		#region ボタン "追加"

		/// <summary>
		/// "追加" ボタンクリック  ( 項目が空欄の詳細を表示 )
		/// </summary>
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// Resets every detail field so a new entry starts blank.
			this.textBoxUserId.Text = string.Empty;
			this.radioButtonLocal.Checked = true;
			int index = 0;
			// Selects the first non-manager grade only when local user data exists and the combo
			// has more than the manager row; otherwise it selects index 0 (manager).
			if (this.UserDataController.LocalDataExists && this.comboBoxLoginGradeLocal.Items.Count > 1)
			{
				index = 1;
			}
			this.comboBoxLoginGradeLocal.SelectedIndex = index;

			index = 0;
			if (this.UserDataController.NetworkDataExists && this.comboBoxLoginGradeNetwork.Items.Count > 1)
			{
				index = 1;
			}
			this.comboBoxLoginGradeNetwork.SelectedIndex = index;
			this.textBoxPassword.Text = string.Empty;
			this.textBoxPasswordConfirm.Text = string.Empty;

			this.textBoxUserId.Enabled = true;
			this.radioButtonLocal.Enabled = true;
			// Network memory can be chosen only when the connected PBX reports an NDM block.
			this.radioButtonNetwork.Enabled = this.PbxConnection.ConnectedPbxInformation.NDMBlockExists;
			this.comboBoxLoginGradeLocal.Enabled = this.UserDataController.LocalDataExists;
			this.comboBoxLoginGradeNetwork.Enabled = this.UserDataController.NetworkDataExists;
			// Visibility is set here explicitly, because setting radioButtonLocal.Checked raises
			// CheckedChanged only when the value actually changes.
			this.comboBoxLoginGradeLocal.Visible = true;
			this.comboBoxLoginGradeNetwork.Visible = false;
			this.labelPassword.Visible = true;
			this.labelPasswordConfirm.Visible = true;
			this.textBoxPassword.Visible = true;
			this.textBoxPasswordConfirm.Visible = true;

			this.ShowDetail();
		}

		#endregion

		#region ボタン "設定"

		/// <summary>
		/// "設定" ボタンクリック  ( ユーザデータの設定 )
		/// </summary>
		private void buttonSet_Click(object sender, EventArgs e)
		{
			// エラー情報の初期化
			this.ClearError();

			// 入力された情報の取得
			UserData data = this.GetDetailData();

			// 入力された情報のチェック
			if (!this.IsValidDetailData(data))
			{
				// Validation has already marked each bad field and focused the first one; this
				// warning is the only other feedback.
				MessageDialog.ShowWarning(this, Properties.Resources.MessageInvalidDataExist);
				return;
			}

			// 設定の確認
			if (MessageDialog.ShowConfirm(this, Properties.Resources.MessageDataSet) == DialogResult.Cancel)
			{
				return;
			}

			// ネットワーク処理での設定
			this.Cursor = Cursors.WaitCursor;
			// Disables both panels, the Close button and the window's close menu, so the form
			// cannot be edited or closed while the send is in progress.
			this.EnabledControls = false;

			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += this.bgWorkerSet_DoWork;
			worker.RunWorkerCompleted += this.bgWorkerSet_RunWorkerCompleted;
			DoWorkArgs arg = new DoWorkArgs(data);
			worker.RunWorkerAsync(arg);
			// Waits for the worker while DoEvents keeps the UI painting and lets the completion
			// callback, which is posted to this UI thread, run before the click handler returns.
			while (worker.IsBusy)
			{
				Thread.Sleep(1);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Runs on a worker thread. It applies the cultures carried in DoWorkArgs so that messages
		/// built during the send use the same language as the UI.
		/// </summary>
		private void bgWorkerSet_DoWork(object sender, DoWorkEventArgs e)
		{
			DoWorkArgs args = (DoWorkArgs)e.Argument;
			Thread.CurrentThread.CurrentCulture = args.CurrentCulture;
			Thread.CurrentThread.CurrentUICulture = args.CurrentUICulture;

			UserData data = (UserData)args.Data;
			SendSignalResult sendSignalResult = new SendSignalResult();
			// The controller reports success, error number and message through the ref result,
			// which is handed to the completion handler via e.Result.
			this.UserDataController.AppendData(data, ref sendSignalResult);

			e.Result = sendSignalResult;
		}

		private void bgWorkerSet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the UI thread and re-enables the controls before any dialog is shown.
			this.Cursor = Cursors.Default;
			this.EnabledControls = true;

			SendSignalResult sendSignalResult = (SendSignalResult)e.Result;

			// 詳細部分から 設定する UserDataオブジェクト を取得
			UserData data = this.GetDetailData();

			string logHeader = LogMaker.MakeHeader(this.Text, this.buttonSet.Text, this.PbxConnection.loginAccount.UserID);

			List<string> logList = new List<string>();
			this.AddLogBody(data, ref logList);
			logList.Add(LogMaker.MakeLogFooter(sendSignalResult));
			logList.Add("\n");

			// The log is written for both success and failure; the footer records the outcome.
			NativeMethodWrapper.WriteOpLog(logHeader, string.Join("\n", logList.ToArray()));

			if (sendSignalResult.Value)
			{
				// ユーザリストを更新
				ListViewItem item = new ListViewItem(data.UserId);

				// Uses the DataMemory string ("LDM" or "NDM") straight from the entered data.
				item.SubItems.Add(data.DataMemory);
				string loginGrade = data.IsManagerGrade ? Properties.Resources.LoginGradeManager : data.LoginGrade;
				item.SubItems.Add(loginGrade);

				this.listViewUser.Items.Add(item);
				item.Selected = true;
				item.Focused = true;

				// パネル ユーザリスト を表示
				this.HideDetail();
			}
			else
			{
				// A data-already-used error from the PBX means the user ID is a duplicate, so the
				// ID field is highlighted as if validation had failed.
				if (sendSignalResult.Errn == (ushort)SendResultTypicalErrn.dataIsAlreadyUsed)
				{
					// ユーザID重複エラーのハイライト表示
					this.errorProvider1.SetError(this.textBoxUserId, Properties.Resources.ErrorExist);
					this.labelUserId.ForeColor = Color.Red;
					this.textBoxUserId.Focus();
				}
				else
				{
					// エラーのメッセージ表示
					this.buttonSet.Focus();
				}
				string message = string.Format("{0}\n{1}", Properties.Resources.MessageDataSetFailed, sendSignalResult.Message);
				MessageDialog.ShowError(this, message);
			}
		}

		/// <summary>
		/// ユーザ設定结果のログ本文
		/// </summary>
		private void AddLogBody(UserData data, ref List<string> logList)
		{
			// Builds label-tab-value log lines; the password is always written as eight asterisks,
			// never as the entered text.
			logList.Add(string.Format("{0}\t{1}", this.labelUserId.Text, data.UserId));
			logList.Add(string.Format("{0}\t{1}", this.groupBoxDataMemory.Text, data.DataMemory));
			logList.Add(string.Format("{0}\t********", this.labelPassword.Text));	// パスワードを *** で表示
			string loginGrade = Properties.Resources.LoginGradeManager;
			byte keyData;
			// The grade is logged as text only when it parses as a byte above zero. For example,
			// "0" logs the manager text, "3" logs "3", and "300" or an empty string logs the
			// manager text because byte.TryParse fails.
			if (byte.TryParse(data.LoginGrade, out keyData) && keyData > 0)
			{
				loginGrade = data.LoginGrade;
			}
			logList.Add(string.Format("{0}\t{1}", this.labelLoginGrade.Text, loginGrade)); 
		}

		#endregion

		#region ボタン "キャンセル"

		/// <summary>
		/// "キャンセル" ボタンクリック  ( パネル ユーザリスト を表示 )
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// エラー情報の初期化
			this.ClearError();

			// 詳細表示を戻る
			this.HideDetail();
		}

		/// <summary>
		/// パネル詳細の表示
		/// </summary>
		private void ShowDetail()
		{
			// Cancel is enabled only if users exist to return to; with an empty list the detail
			// panel cannot be left without adding a user.
			this.buttonCancel.Enabled = this.listViewUser.Items.Count > 0;

			this.Size = this.EnhancedSize;		// 画面サイズの変更
			this.panelDetail.Enabled = true;	// 詳細有効化
			this.listViewUser.Enabled = false;	// リスト無効化
			this.buttonAdd.Enabled = false;		// 追加無効化
			this.buttonDelete.Enabled = false;	// 削除無効化

			this.textBoxUserId.Focus();
		}

		/// <summary>
		/// パネル詳細の非表示
		/// </summary>
		private void HideDetail()
		{
			// Restores the narrow size and re-enables the list panel controls in the reverse order
			// of ShowDetail.
			this.Size = this.UsuallySize;		// 画面サイズの変更
			this.panelDetail.Enabled = false;	// 詳細無効化
			this.listViewUser.Enabled = true;	// リスト有効化
			this.buttonAdd.Enabled = true;		// 追加有効化
			this.buttonDelete.Enabled = true;	// 削除有効化

			// 選択中のユーザを表示
			this.listViewUser.Focus();
			// Scrolls the selected user into view when one exists, such as the user just added.
			if (this.listViewUser.SelectedItems.Count > 0)
			{
				this.listViewUser.SelectedItems[0].EnsureVisible();
			}
		}

		#endregion

		/// <summary>
		/// 詳細部分で入力された取得
		/// </summary>
		private UserData GetDetailData()
		{
			// Leaves the memory type and grade empty if no radio is checked or no combo item is
			// selected; the UserData validity properties judge such values.
			string dataMemory = string.Empty;
			string loginGrade = string.Empty;
			if (this.radioButtonLocal.Checked)
			{
				dataMemory = DataMemoryType.LDM.ToString();
				if (this.comboBoxLoginGradeLocal.SelectedIndex >= 0)
				{
					loginGrade = this.comboBoxLoginGradeLocal.SelectedValue.ToString();
				}
			}
			else if (this.radioButtonNetwork.Checked)
			{
				dataMemory = DataMemoryType.NDM.ToString();
				if (this.comboBoxLoginGradeNetwork.SelectedIndex >= 0)
				{
					loginGrade = this.comboBoxLoginGradeNetwork.SelectedValue.ToString();
				}
			}
			return new UserData(this.textBoxUserId.Text, dataMemory, loginGrade, this.textBoxPassword.Text, this.textBoxPasswordConfirm.Text);
		}

		/// <summary>
		/// 詳細部分で入力された内容のエラーチェック
		/// </summary>
		private bool IsValidDetailData(UserData data)
		{
			// Checks all three fields so that each bad one is marked. The result flag ensures
			// focus goes only to the first failing field, in the order ID, password, confirmation.
			bool result = true;

			// ユーザIDのチェック
			string error = data.IsValidUserId;
			if (!string.IsNullOrEmpty(error))
			{
				result = false;
			}
			/* 既存ユーザと同名はエラー */
			else if (this.UserDataController.IsAlreadyDataExists(data.UserId))
			{
				error = Properties.Resources.ErrorExist;
				result = false;
			}

			if (!result)
			{
				this.errorProvider1.SetError(this.textBoxUserId, error);
				this.labelUserId.ForeColor = Color.Red;
				this.textBoxUserId.Focus();
			}

			// パスワードのチェック
			error = data.IsValidPassword;
			if (!string.IsNullOrEmpty(error))
			{
				this.errorProvider1.SetError(this.textBoxPassword, error);
				this.labelPassword.ForeColor = Color.Red;
				if (result)
				{
					this.textBoxPassword.Focus();
					result = false;
				}
			}

			// パスワード確認のチェック
			error = data.IsValidPasswordConfirm;
			if (!string.IsNullOrEmpty(error))
			{
				this.errorProvider1.SetError(this.textBoxPasswordConfirm, error);
				this.labelPasswordConfirm.ForeColor = Color.Red;
				if (result)
				{
					this.textBoxPasswordConfirm.Focus();
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// "削除" ボタン選択時
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			// Looks up the selected row's user ID in the controller; if the user is no longer
			// found, it returns without prompting.
			if (this.listViewUser.SelectedItems.Count > 0)
			{
				ListViewItem item = this.listViewUser.SelectedItems[0];
				UserData data = this.UserDataController.GetUserData(item.Text);
				if (data == null)
				{
					return;
				}

				// 削除の確認
				if (MessageDialog.ShowConfirm(this, Properties.Resources.MessageDataDelete) == DialogResult.Cancel)
				{
					return;
				}

				// ネットワーク処理での削除
				this.Cursor = Cursors.WaitCursor;
				this.EnabledControls = false;

				BackgroundWorker worker = new BackgroundWorker();
				worker.DoWork += this.bgWorkerDelete_DoWork;
				worker.RunWorkerCompleted += this.bgWorkerDelete_RunWorkerCompleted;
				DoWorkArgs arg = new DoWorkArgs(data);
				worker.RunWorkerAsync(arg);
				// Uses the same wait-and-pump loop as the Set button, so the completion handler
				// runs before this click handler returns.
				while (worker.IsBusy)
				{
					Thread.Sleep(1);
					Application.DoEvents();
				}
			}
		}
		private void bgWorkerDelete_DoWork(object sender, DoWorkEventArgs e)
		{
			DoWorkArgs args = (DoWorkArgs)e.Argument;
			Thread.CurrentThread.CurrentCulture = args.CurrentCulture;
			Thread.CurrentThread.CurrentUICulture = args.CurrentUICulture;

			UserData data = (UserData)args.Data;
			SendSignalResult sendSignalResult = new SendSignalResult();
			// Deletion reports its outcome through the ref result in the same way as AppendData.
			this.UserDataController.DeleteData(data, ref sendSignalResult);

			e.Result = sendSignalResult;
		}
		private void bgWorkerDelete_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Cursor = Cursors.Default;
			this.EnabledControls = true;

			SendSignalResult sendSignalResult = (SendSignalResult)e.Result;

			// 削除対象の ListViewItem を取得
			ListViewItem item = this.listViewUser.SelectedItems[0];

			string logHeader = LogMaker.MakeHeader(this.Text, this.buttonDelete.Text, this.PbxConnection.loginAccount.UserID);

			List<string> logList = new List<string>();
			logList.Add(string.Format("{0}\t{1}", this.labelUserId.Text, item.Text));
			logList.Add(LogMaker.MakeLogFooter(sendSignalResult));
			logList.Add("\n");

			NativeMethodWrapper.WriteOpLog(logHeader, string.Join("\n", logList.ToArray()));

			if (sendSignalResult.Value)
			{
				// ListViewItemの削除
				int index = item.Index;
				item.Remove();

				// 隣のユーザを選択
				if (this.listViewUser.Items.Count > 0)
				{
					if (index >= this.listViewUser.Items.Count)
					{
						index--;
					}
					this.listViewUser.Items[index].Selected = true;
					this.listViewUser.Focus();
					this.listViewUser.SelectedItems[0].EnsureVisible();
				}
				else
				{
					// After the last user is deleted, the list is disabled and the add panel
					// opens, as on first activation with no users.
					this.listViewUser.Enabled = false;

					this.buttonAdd.PerformClick();
				}
			}
			else
			{
				this.buttonDelete.Focus();
				string message = string.Format("{0}\n{1}", Properties.Resources.MessageDataDeleteFailed, sendSignalResult.Message);
				MessageDialog.ShowError(this, message);
			}
		}

		#region ボタン "Close"

		/// <summary>
		/// "Close" ボタンクリック  ( Close )
		/// </summary>
		private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#endregion

		#region タキストボックス入力の文字列変更イベント

		/// <summary>
		/// ユーザIDのTextChanged
		/// </summary>
		private void textBoxUserId_TextChanged(object sender, EventArgs e)
		{
			// Editing a field clears that field's error icon and red label so stale errors do not
			// remain while the user types.
			this.errorProvider1.SetError(this.textBoxUserId, string.Empty);
			this.labelUserId.ForeColor = SystemColors.WindowText;
		}

		/// <summary>
		/// パスワードのTextChanged
		/// </summary>
		private void textBoxPassword_TextChanged(object sender, EventArgs e)
		{
			this.errorProvider1.SetError(this.textBoxPassword, string.Empty);
			this.labelPassword.ForeColor = SystemColors.WindowText;
		}

		/// <summary>
		/// パスワード確認のTextChanged
		/// </summary>
		private void textBoxPasswordConfirm_TextChanged(object sender, EventArgs e)
		{
			this.errorProvider1.SetError(this.textBoxPasswordConfirm, string.Empty);
			this.labelPasswordConfirm.ForeColor = SystemColors.WindowText;
		}

		#endregion

		#region 入力エラー

		/// <summary>
		/// 入力エラーのクリア
		/// </summary>
		private void ClearError()
		{
			// Clears every error icon and resets all three labels before a new validation or a
			// cancel.
			this.errorProvider1.Clear();
			this.labelUserId.ForeColor = SystemColors.WindowText;
			this.labelPassword.ForeColor = SystemColors.WindowText;
			this.labelPasswordConfirm.ForeColor = SystemColors.WindowText;
		}

		#endregion

		#region コントロールの有効/無効切替

		/// <summary>
		/// コントロールの有効/無効切替
		/// </summary>
		private bool EnabledControls
		{
			// Write-only switch that also passes the form handle and the flag to EnabledCloseMenu,
			// so the window's close command follows the same state as the Close button.
			set
			{
				NativeMethodWrapper.EnabledCloseMenu(this.Handle, value);
				this.panelKey.Enabled = value;
				this.panelDetail.Enabled = value;
				this.buttonClose.Enabled = value;
			}
		}

		#endregion

		#region フォームデザイナ

		/// <summary>
		/// 使用中のリソースの破棄
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer's component container, which owns the ErrorProvider, before
			// the base form's own cleanup.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// コントロールの初期化
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UserForm));
			this.buttonClose = new Button();
			this.panelDetail = new Panel();
			this.buttonCancel = new Button();
			this.comboBoxLoginGradeNetwork = new ComboBox();
			this.comboBoxLoginGradeLocal = new ComboBox();
			this.groupBoxDataMemory = new GroupBox();
			this.radioButtonNetwork = new RadioButton();
			this.radioButtonLocal = new RadioButton();
			this.textBoxPasswordConfirm = new TextBox();
			this.labelPasswordConfirm = new Label();
			this.textBoxUserId = new TextBox();
			this.labelUserId = new Label();
			this.buttonSet = new Button();
			this.textBoxPassword = new TextBox();
			this.labelLoginGrade = new Label();
			this.labelPassword = new Label();
			this.panelKey = new Panel();
			this.listViewUser = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.buttonAdd = new Button();
			this.labelUser = new Label();
			this.buttonDelete = new Button();
			this.errorProvider1 = new ErrorProvider(this.components);
			this.panelDetail.SuspendLayout();
			this.groupBoxDataMemory.SuspendLayout();
			this.panelKey.SuspendLayout();
			((ISupportInitialize)this.errorProvider1).BeginInit();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
			// 
			// panelDetail
			// 
			this.panelDetail.BorderStyle = BorderStyle.Fixed3D;
			this.panelDetail.Controls.Add(this.buttonCancel);
			this.panelDetail.Controls.Add(this.comboBoxLoginGradeNetwork);
			this.panelDetail.Controls.Add(this.comboBoxLoginGradeLocal);
			this.panelDetail.Controls.Add(this.groupBoxDataMemory);
			this.panelDetail.Controls.Add(this.textBoxPasswordConfirm);
			this.panelDetail.Controls.Add(this.labelPasswordConfirm);
			this.panelDetail.Controls.Add(this.textBoxUserId);
			this.panelDetail.Controls.Add(this.labelUserId);
			this.panelDetail.Controls.Add(this.buttonSet);
			this.panelDetail.Controls.Add(this.textBoxPassword);
			this.panelDetail.Controls.Add(this.labelLoginGrade);
			this.panelDetail.Controls.Add(this.labelPassword);
			resources.ApplyResources(this.panelDetail, "panelDetail");
			this.panelDetail.Name = "panelDetail";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			// 
			// comboBoxLoginGradeNetwork
			// 
			this.comboBoxLoginGradeNetwork.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLoginGradeNetwork.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxLoginGradeNetwork, "comboBoxLoginGradeNetwork");
			this.comboBoxLoginGradeNetwork.Name = "comboBoxLoginGradeNetwork";
			// 
			// comboBoxLoginGradeLocal
			// 
			this.comboBoxLoginGradeLocal.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLoginGradeLocal.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxLoginGradeLocal, "comboBoxLoginGradeLocal");
			this.comboBoxLoginGradeLocal.Name = "comboBoxLoginGradeLocal";
			// 
			// groupBoxDataMemory
			// 
			this.groupBoxDataMemory.Controls.Add(this.radioButtonNetwork);
			this.groupBoxDataMemory.Controls.Add(this.radioButtonLocal);
			resources.ApplyResources(this.groupBoxDataMemory, "groupBoxDataMemory");
			this.groupBoxDataMemory.Name = "groupBoxDataMemory";
			this.groupBoxDataMemory.TabStop = false;
			// 
			// radioButtonNetwork
			// 
			resources.ApplyResources(this.radioButtonNetwork, "radioButtonNetwork");
			this.radioButtonNetwork.Name = "radioButtonNetwork";
			this.radioButtonNetwork.TabStop = true;
			this.radioButtonNetwork.UseVisualStyleBackColor = true;
			this.radioButtonNetwork.CheckedChanged += new EventHandler(this.radioButtonNdm_CheckedChanged);
			// 
			// radioButtonLocal
			// 
			resources.ApplyResources(this.radioButtonLocal, "radioButtonLocal");
			this.radioButtonLocal.Name = "radioButtonLocal";
			this.radioButtonLocal.TabStop = true;
			this.radioButtonLocal.UseVisualStyleBackColor = true;
			this.radioButtonLocal.CheckedChanged += new EventHandler(this.radioButtonLdm_CheckedChanged);
			// 
			// textBoxPasswordConfirm
			// 
			resources.ApplyResources(this.textBoxPasswordConfirm, "textBoxPasswordConfirm");
			this.textBoxPasswordConfirm.Name = "textBoxPasswordConfirm";
			this.textBoxPasswordConfirm.TextChanged += new EventHandler(this.textBoxPasswordConfirm_TextChanged);
			// 
			// labelPasswordConfirm
			// 
			resources.ApplyResources(this.labelPasswordConfirm, "labelPasswordConfirm");
			this.labelPasswordConfirm.Name = "labelPasswordConfirm";
			// 
			// textBoxUserId
			// 
			resources.ApplyResources(this.textBoxUserId, "textBoxUserId");
			this.textBoxUserId.Name = "textBoxUserId";
			this.textBoxUserId.TextChanged += new EventHandler(this.textBoxUserId_TextChanged);
			// 
			// labelUserId
			// 
			resources.ApplyResources(this.labelUserId, "labelUserId");
			this.labelUserId.Name = "labelUserId";
			// 
			// buttonSet
			// 
			resources.ApplyResources(this.buttonSet, "buttonSet");
			this.buttonSet.Name = "buttonSet";
			this.buttonSet.UseVisualStyleBackColor = true;
			this.buttonSet.Click += new EventHandler(this.buttonSet_Click);
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.TextChanged += new EventHandler(this.textBoxPassword_TextChanged);
			// 
			// labelLoginGrade
			// 
			resources.ApplyResources(this.labelLoginGrade, "labelLoginGrade");
			this.labelLoginGrade.Name = "labelLoginGrade";
			// 
			// labelPassword
			// 
			resources.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.Name = "labelPassword";
			// 
			// panelKey
			// 
			this.panelKey.BorderStyle = BorderStyle.Fixed3D;
			this.panelKey.Controls.Add(this.listViewUser);
			this.panelKey.Controls.Add(this.buttonAdd);
			this.panelKey.Controls.Add(this.labelUser);
			this.panelKey.Controls.Add(this.buttonDelete);
			resources.ApplyResources(this.panelKey, "panelKey");
			this.panelKey.Name = "panelKey";
			// 
			// listViewUser
			// 
			this.listViewUser.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
			this.listViewUser.FullRowSelect = true;
			this.listViewUser.HideSelection = false;
			resources.ApplyResources(this.listViewUser, "listViewUser");
			this.listViewUser.MultiSelect = false;
			this.listViewUser.Name = "listViewUser";
			this.listViewUser.ShowItemToolTips = true;
			this.listViewUser.UseCompatibleStateImageBehavior = false;
			this.listViewUser.View = View.Details;
			this.listViewUser.ColumnClick += new ColumnClickEventHandler(this.listViewUser_ColumnClick);
			this.listViewUser.MouseUp += new MouseEventHandler(this.listViewUser_MouseUp);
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
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			// 
			// labelUser
			// 
			resources.ApplyResources(this.labelUser, "labelUser");
			this.labelUser.Name = "labelUser";
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.errorProvider1.ContainerControl = this;
			// 
			// UserForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.panelDetail);
			this.Controls.Add(this.panelKey);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserForm";
			this.ShowInTaskbar = false;
			this.Activated += new EventHandler(this.UserForm_Activated);
			this.Load += new EventHandler(this.UserForm_Load);
			this.panelDetail.ResumeLayout(false);
			this.panelDetail.PerformLayout();
			this.groupBoxDataMemory.ResumeLayout(false);
			this.groupBoxDataMemory.PerformLayout();
			this.panelKey.ResumeLayout(false);
			this.panelKey.PerformLayout();
			((ISupportInitialize)this.errorProvider1).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
