/*
 * Shows login grades as list rows and edits each grade's allowed commands in a checkbox tree. Rows
 * for grades 1 to MaxGrade are built for LDM and, when the connected PBX reports an NDM block, for
 * NDM too. Selecting a row loads that grade's command bitmap into the tree under TopNode. Set and
 * Delete hand the row's data to LoginGradeDataController on a BackgroundWorker, and their
 * completion handlers write an operation log and update the row. Every tree walk here treats nodes
 * with an empty Name as groups to recurse into, and named nodes as commands whose Tag holds the
 * function code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using PbxCommunicator;
using DataController = PbxCommunicator.DataController;
using NativeMethods;
using Resources = XMAT.Properties.Resources;

namespace XMAT
{
  /// <summary>
  /// ログイン設定画面
  /// </summary>
  public partial class LoginGradeForm : Form
  {
    #region Field

    /// <summary>PBXプロパティ</summary>
    private readonly PBXConnection PbxConnection;

    /// <summary>TreeViewの根ノード</summary>
    private readonly TreeNode TopNode;

    /// <summary>件数表示用列ソート</summary>
    private LoginGradeListViewSorter LoginGradeListViewSorter;

    /// <summary>ログイン設定データコントローラ</summary>
    private DataController.LoginGradeDataController LoginGradeDataController;

    #endregion

    #region Constructor

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="pbxConnection">PBXコネクションクラス</param>
    /// <param name="menuDataController">メニューデータコントローラクラス</param>
    /// <param name="topNode">TreeViewの根ノード</param>
    public LoginGradeForm(PBXConnection pbxConnection, DataController.MenuDataController menuDataController, TreeNode topNode)
    {
      this.InitializeComponent();

      this.PbxConnection = pbxConnection;
      this.TopNode = topNode;
      // The form keeps no grade data itself. Every lookup, update and delete goes through this
      // controller, which is built from the same connection and menu data controller passed in.
      this.LoginGradeDataController = new DataController.LoginGradeDataController(pbxConnection, menuDataController);
    }

    #endregion

    #region Methods

    /// <summary>
    /// ログイン設定データのリストアップを実行します。
    /// </summary>
    /// <param name="message">エラーメッセージ</param>
    /// <returns>リストアップ結果</returns>
    public SendResultType ListupLoginGradeData(out string message)
    {
      // When the result is normalEnd the controller's message is passed back unchanged. Otherwise
      // the read-failed resource text is put in front of it on its own line.
      SendResultType result = this.LoginGradeDataController.ListupData(out message);
      if(result != SendResultType.normalEnd)
      {
        message = string.Format("{0}\n{1}", Resources.MessageReadLoginGradeDataFailed, message);
      }

      return result;
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// ログイン権設定画面でロードされた場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void LoginGradeForm_Load(object sender, EventArgs e)
    {
      // One sorter instance is kept in a field so listViewLoginGrade_ColumnClick can change its
      // Column and re-sort.
      this.LoginGradeListViewSorter = new LoginGradeListViewSorter();
      this.listViewLoginGrade.ListViewItemSorter = this.LoginGradeListViewSorter;
      
      // LDM rows are always added, so the list holds MaxGrade rows, or twice that when NDM rows
      // follow.
      this.AddListviewItems(DataController.DataMemoryType.LDM.ToString());
      if(this.PbxConnection.ConnectedPbxInformation.NDMBlockExists)
      {
        this.AddListviewItems(DataController.DataMemoryType.NDM.ToString());
      }

      // The same TopNode instance is later walked by SetNodeCheckBox, SetBitmapValue and
      // CheckedNodeExists. The tree they read is therefore the one shown.
      this.checkedTreeViewCommand.Nodes.Add(this.TopNode);

      this.checkedTreeViewCommand.SelectedNode = this.TopNode;
      this.checkedTreeViewCommand.SelectedNode.Expand();
    }

    /// <summary>
    /// ListViewにログイン権情報を追加します。
    /// </summary>
    /// <param name="dataMemoryType">データメモリ種別</param>
    private void AddListviewItems(string dataMemoryType)
    {
      // Grades run from 1 to MaxGrade inclusive. With a MaxGrade of 3, the rows would be "1", "2"
      // and "3" for each memory type.
      for(int grade = 1; grade <= DataController.LoginGradeData.MaxGrade; grade ++)
      {
        DataController.LoginGradeData loginGradeData = this.LoginGradeDataController.GetLoginGradeData(grade.ToString(), dataMemoryType);

        // Row layout is grade text, then data memory type, then the exist marker. The HeaderColumn
        // values used elsewhere index into this order, and so do the fixed indexes 0 and 1 in the
        // completion handlers.
        ListViewItem item = new ListViewItem(grade.ToString());
        item.SubItems.Add(dataMemoryType);
        if(loginGradeData != null)
        {
          item.SubItems.Add(Resources.StringExist);
        }
        else
        {
          item.SubItems.Add(string.Empty);
          // Grades with no stored data are shown in gray. The completion handlers switch rows
          // between black and gray as data is written or deleted.
          item.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Gray);
        }

        this.listViewLoginGrade.Items.Add(item);
      }
    }

    /// <summary>
    /// ログイン権設定画面をアクティブにした場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void LoginGradeForm_Activated(object sender, EventArgs e)
    {
      // The handler detaches itself, so the first row is selected automatically only on the first
      // activation and not each time the form regains focus.
      this.Activated -= this.LoginGradeForm_Activated;

      // Selecting row 0 raises SelectedIndexChanged, which fills the command tree for that row.
      // With no rows, the list is disabled instead.
      if(this.listViewLoginGrade.Items.Count > 0)
      {
        this.listViewLoginGrade.Items[0].Selected = true;
        this.listViewLoginGrade.Items[0].Focused = true;
      }
      else
      {
        this.listViewLoginGrade.Enabled = false;
      }
    }

    /// <summary>
    /// リストビュー列が押された場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void listViewLoginGrade_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // The clicked column index is cast straight to HeaderColumn, so the enum values must match
      // the column positions.
      this.LoginGradeListViewSorter.Column = (LoginGradeListViewSorter.HeaderColumn)e.Column;
      this.listViewLoginGrade.Sort();
    }

    /// <summary>
    /// リストビュー内のフォーカス行以外をマウスのアップでクリックした場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void listViewLoginGrade_MouseUp(object sender, MouseEventArgs e)
    {
      // A click that hits no item re-selects the focused row, so a row stays selected and the tree
      // and buttons keep matching a grade.
      if(this.listViewLoginGrade.HitTest(e.X, e.Y).Location.CompareTo(ListViewHitTestLocations.None) == 0
        && this.listViewLoginGrade.FocusedItem != null)
      {
        this.listViewLoginGrade.FocusedItem.Selected = true;
      }
    }

    /// <summary>
    /// リストビュー選択行が変更された場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void listViewLoginGrade_SelectedIndexChanged(object sender, EventArgs e)
    {
      // This event also fires when the selection is cleared. InitializeCommandTree then does
      // nothing and the tree keeps its last state.
      this.InitializeCommandTree();
    }

    /// <summary>
    /// CommandTreeの情報を初期化します。
    /// </summary>
    private void InitializeCommandTree()
    {
      if(this.listViewLoginGrade.SelectedItems.Count > 0)
      {
        ListViewItem selectedItem = this.listViewLoginGrade.SelectedItems[0];
        string grade = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.LoginGrade].Text;
        string dataMemoryType = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.DataMemory].Text;
        DataController.LoginGradeData loginGradeData = this.LoginGradeDataController.GetLoginGradeData(grade, dataMemoryType);

        // AfterCheck is detached while checks are set from stored data, so loading a grade does
        // not enable the Restore button. It is reattached right after.
        this.checkedTreeViewCommand.AfterCheck -= this.checkedTreeViewCommand_AfterCheck;

        if(loginGradeData != null)
        {
          this.SetNodeCheckBox(this.TopNode, loginGradeData);
          this.buttonDelete.Enabled = true;
        }
        else
        {
          // A grade with no data shows every command unchecked, and Delete is disabled because
          // there is nothing to remove.
          this.checkedTreeViewCommand.NodeChecked(this.TopNode, false);
          this.buttonDelete.Enabled = false;
        }

        this.checkedTreeViewCommand.AfterCheck += this.checkedTreeViewCommand_AfterCheck;

        // Restore starts disabled because the tree now matches the stored data.
        this.buttonRestore.Enabled = false;
      }
    }

    /// <summary>
    /// CommandTreeのチェックボクスの状態を設定します。
    /// </summary>
    /// <param name="node">ノード</param>
    /// <param name="data">ログイン権設定データ</param>
    private void SetNodeCheckBox(TreeNode node, DataController.LoginGradeData data)
    {
      foreach(TreeNode subNode in node.Nodes)
      {
        // Group nodes have no Name and only pass the walk down. Only named nodes are set from the
        // bitmap.
        if(string.IsNullOrEmpty(subNode.Name))
        {
          this.SetNodeCheckBox(subNode, data);
        }
        else
        {
          // The node's Tag string is the function code looked up in the bitmap.
          string functionCode = subNode.Tag.ToString();
          bool check = data.CommandBitmap.IsExecutableCommand(functionCode);

          // NodeChecked内でチェックボクスが操作されると再度イベント発生するのでチェックの有無に依存しないメソッド呼び出しを行う
          // 当関数CheckedNodeExists()参照
          this.checkedTreeViewCommand.NodeChecked(subNode, check);
        }
      }
    }

    /// <summary>
    /// 設定ボタンを押下した場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void buttonSet_Click(object sender, EventArgs e)
    {
      // With no selected row the click does nothing.
      if(this.listViewLoginGrade.SelectedItems.Count > 0)
      {
        ListViewItem selectedItem = this.listViewLoginGrade.SelectedItems[0];
        string grade = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.LoginGrade].Text;
        string dataMemoryType = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.DataMemory].Text;

        // ビットマップを初期化する前に呼ぶと必要な箇所までオール0で初期化されてしまうので
        // 先にビットマップを初期化しておかなければならない
        DataController.CommandBitmap bitmap = new DataController.CommandBitmap();
        bitmap.MakePlainData();
        // Every named node writes its state, true or false, into the plain bitmap. The bitmap
        // therefore mirrors the whole tree, not just the checked nodes.
        this.SetBitmapValue(this.TopNode, ref bitmap);

        // The row's grade and memory type identify which record UpdateData writes.
        DataController.LoginGradeData data = new DataController.LoginGradeData(grade, dataMemoryType);
        data.CommandBitmap = bitmap;

        // 1つも許可していない場合は警告表示して終了
        if(!this.CheckedNodeExists(this.TopNode))
        {
          // A grade with no allowed command cannot be set. Clearing all permissions is done with
          // Delete instead.
          MessageDialog.ShowWarning(this, Resources.MessageExecuteCommandNotSpecified);
          return;
        }

        // 確認ダイアログ表示
        if(MessageDialog.ShowConfirm(this, Resources.MessageDataSet) == DialogResult.Cancel)
        {
          return;
        }

        // 書込み処理
        this.Cursor = Cursors.WaitCursor;
        // Panels, Close button and the system close menu are disabled for the write. This stops
        // the message pumping below from starting another operation or closing the form.
        this.EnabledControls = false;
        BackgroundWorker bgWorker = new BackgroundWorker();
        bgWorker.DoWork += this.bgWorkerSet_DoWork;
        bgWorker.RunWorkerCompleted += this.bgWorkerSet_RunWorkerCompleted;
        DoWorkArgs arg = new DoWorkArgs(data);
        // DoWorkArgs carries the data along with the cultures that the DoWork handler applies to
        // the worker thread.
        bgWorker.RunWorkerAsync(arg);

        // The click handler stays here, pumping messages, until the worker finishes. The UI keeps
        // painting and the completion event can be delivered on the UI thread.
        while(bgWorker.IsBusy)
        {
          Thread.Sleep(1);
          Application.DoEvents();
        }
      }
    }

    /// <summary>
    /// 書込み処理を実行します。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void bgWorkerSet_DoWork(object sender, DoWorkEventArgs e)
    {
      DoWorkArgs arg = (DoWorkArgs)e.Argument;
      // The worker thread takes on the UI thread's cultures, so culture-dependent text built
      // during the write matches the UI language.
      Thread.CurrentThread.CurrentCulture = arg.CurrentCulture;
      Thread.CurrentThread.CurrentUICulture = arg.CurrentUICulture;

      DataController.LoginGradeData data = (DataController.LoginGradeData)arg.Data;
      SendSignalResult sendSignalResult = new SendSignalResult();
      // UpdateData reports success and message through the ref result, which is handed back to the
      // completion handler via e.Result.
      this.LoginGradeDataController.UpdateData(data, ref sendSignalResult);

      e.Result = sendSignalResult;
    }

    /// <summary>
    /// 書込み処理完了時に実行されるイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void bgWorkerSet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Controls are re-enabled before the result is read, so they are usable again on both the
      // success and the failure path.
      this.Cursor = Cursors.Default;
      this.EnabledControls = true;

      SendSignalResult sendSignalResult = (SendSignalResult)e.Result;

      // 事前にチェックしているためListViewItemが選択できない状態はあり得ないが一応.
      ListViewItem selectedItem = this.listViewLoginGrade.SelectedItems[0];
      // These fixed indexes assume grade is column 0 and memory type column 1, as AddListviewItems
      // builds the rows.
      int gradeSubIndex = 0;
      int dataMemoryTypeSubIndex = 1;
      string grade = selectedItem.SubItems[gradeSubIndex].Text;
      string dataMemoryType = selectedItem.SubItems[dataMemoryTypeSubIndex].Text;

      // The log header combines the form title, the pressed button's caption and the logged-in
      // user ID.
      string header = LogMaker.MakeHeader(this.Text, this.buttonSet.Text, this.PbxConnection.loginAccount.UserID);

      List<string> bodyList = new List<string>();
      // Each body line is a column header and its value separated by a tab. The result footer and
      // a trailing newline entry follow, and all entries are joined with newlines.
      bodyList.Add(string.Format("{0}\t{1}", this.listViewLoginGrade.Columns[gradeSubIndex].Text, grade));
      bodyList.Add(string.Format("{0}\t{1}", this.listViewLoginGrade.Columns[dataMemoryTypeSubIndex].Text, dataMemoryType));
      bodyList.Add(LogMaker.MakeLogFooter(sendSignalResult));
      bodyList.Add("\n");

      // The operation log is written whether the send succeeded or failed.
      NativeMethodWrapper.WriteOpLog(header, string.Join("\n", bodyList.ToArray()));

      // On success the row is marked as existing and drawn black, and Delete becomes available.
      // Restore is disabled because the tree now equals what was written.
      if(sendSignalResult.Value)
      {
        this.buttonRestore.Enabled = false;
        this.buttonDelete.Enabled = true;
        selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.Exist].Text = Resources.StringExist;
        selectedItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Black);
        this.listViewLoginGrade.Focus();

        if(this.listViewLoginGrade.SelectedItems.Count > 0)
        {
          this.listViewLoginGrade.SelectedItems[0].EnsureVisible();
        }
      }
      else
      {
        // On failure the tree keeps the user's checks and focus returns to Set, so the write can
        // be retried.
        this.buttonSet.Focus();

        string message = string.Format("{0}\n{1}", Resources.MessageDataSetFailed, sendSignalResult.Message);
        MessageDialog.ShowError(this, message);
      }
    }

    /// <summary>
    /// ログイン権の許可が1つでも設定されているかを返します。
    /// </summary>
    /// <param name="parentNode">親ノード</param>
    /// <returns>true:許可設定あり false:許可設定なし</returns>
    private bool CheckedNodeExists(TreeNode parentNode)
    {
      // The search is depth-first and returns true at the first checked named node. Group nodes'
      // own Checked state is never tested.
      bool exists = false;
      foreach(TreeNode node in parentNode.Nodes)
      {
        if(string.IsNullOrEmpty(node.Name))
        {
          // A false from a group can only overwrite a false, because the loop breaks as soon as
          // exists becomes true. For example, an unchecked group followed by a checked command
          // gives false, then true, then stops.
          exists = this.CheckedNodeExists(node);
        }
        else
        { 
          if(node.Checked)
          {
            exists = true;
          }
        }

        if(exists)
        {
          // 1つでも見つかったら以降は探す必要なし
          break;
        }
      }

      return exists;
    }

    /// <summary>
    /// ログイン権ビットマップの値を設定します。
    /// </summary>
    /// <param name="parentNode">親ノード</param>
    /// <param name="bitmap">ログイン権ビットマップ</param>
    private void SetBitmapValue(TreeNode parentNode, ref DataController.CommandBitmap bitmap)
    {
      // This walk uses the same group and command convention as SetNodeCheckBox, so reading and
      // writing cover the same nodes.
      foreach(TreeNode node in parentNode.Nodes)
      {
        if(string.IsNullOrEmpty(node.Name))
        {
          this.SetBitmapValue(node, ref bitmap);
        }
        else
        {
          string functionCode = node.Tag.ToString();
          bitmap.SetExecutableCommand(functionCode, node.Checked);
        }
      }
    }

    /// <summary>
    /// 削除ボタンを押下した場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void buttonDelete_Click(object sender, EventArgs e)
    {
      // The Delete button is enabled only when the selected grade has data, as set by
      // InitializeCommandTree. The record is fetched before the confirmation.
      if(this.listViewLoginGrade.SelectedItems.Count > 0)
      {
        ListViewItem selectedItem = this.listViewLoginGrade.SelectedItems[0];
        string grade = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.LoginGrade].Text;
        string dataMemoryType = selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.DataMemory].Text;
        DataController.LoginGradeData data = this.LoginGradeDataController.GetLoginGradeData(grade, dataMemoryType);

        // 確認ダイアログ表示
        if(MessageDialog.ShowConfirm(this, Resources.MessageDataDelete) == DialogResult.Cancel)
        {
          return;
        }

        // 削除処理
        this.Cursor = Cursors.WaitCursor;
        // Delete uses the same disable, background work and message pump pattern as Set, with its
        // own DoWork and completion handlers.
        this.EnabledControls = false;
        BackgroundWorker bgWorker = new BackgroundWorker();
        bgWorker.DoWork += this.bgWorkerDelete_DoWork;
        bgWorker.RunWorkerCompleted += this.bgWorkerDelete_RunWorkerCompleted;
        DoWorkArgs arg = new DoWorkArgs(data);
        bgWorker.RunWorkerAsync(arg);

        while(bgWorker.IsBusy)
        {
          Thread.Sleep(1);
          Application.DoEvents();
        }
      }
    }

    /// <summary>
    /// 削除処理を実行します。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void bgWorkerDelete_DoWork(object sender, DoWorkEventArgs e)
    {
      DoWorkArgs arg = (DoWorkArgs)e.Argument;
      Thread.CurrentThread.CurrentCulture = arg.CurrentCulture;
      Thread.CurrentThread.CurrentUICulture = arg.CurrentUICulture;

      DataController.LoginGradeData data = (DataController.LoginGradeData)arg.Data;
      SendSignalResult sendSignalResult = new SendSignalResult();
      // DeleteData reports its outcome through the ref result, which returns via e.Result.
      this.LoginGradeDataController.DeleteData(data, ref sendSignalResult);

      e.Result = sendSignalResult;
    }

    /// <summary>
    /// 削除処理完了時に実行されるイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void bgWorkerDelete_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      this.Cursor = Cursors.Default;
      this.EnabledControls = true;

      SendSignalResult sendSignalResult = (SendSignalResult)e.Result;

      // 事前にチェックしているためListViewItemが選択できない状態はあり得ないが一応.
      ListViewItem selectedItem = this.listViewLoginGrade.SelectedItems[0];
      int gradeSubIndex = 0;
      int dataMemoryTypeSubIndex = 1;
      string grade = selectedItem.SubItems[gradeSubIndex].Text;
      string dataMemoryType = selectedItem.SubItems[dataMemoryTypeSubIndex].Text;

      // The log format matches the Set handler, with the Delete button caption in the header.
      string header = LogMaker.MakeHeader(this.Text, this.buttonDelete.Text, this.PbxConnection.loginAccount.UserID);

      List<string> bodyList = new List<string>();
      bodyList.Add(string.Format("{0}\t{1}", this.listViewLoginGrade.Columns[gradeSubIndex].Text, grade));
      bodyList.Add(string.Format("{0}\t{1}", this.listViewLoginGrade.Columns[dataMemoryTypeSubIndex].Text, dataMemoryType));
      bodyList.Add(LogMaker.MakeLogFooter(sendSignalResult));
      bodyList.Add("\n");

      NativeMethodWrapper.WriteOpLog(header, string.Join("\n", bodyList.ToArray()));

      if(sendSignalResult.Value)
      {
        // The check states are cleared from the top because the grade no longer has data.
        // AfterCheck stays attached here, and Restore is disabled afterwards, so any event raised
        // by the clearing does not leave Restore enabled.
        this.checkedTreeViewCommand.NodeChecked(this.TopNode, false);

        this.buttonRestore.Enabled = false;
        this.buttonDelete.Enabled = false;
        // The exist marker is cleared and the row turns gray, matching how AddListviewItems shows
        // grades without data.
        selectedItem.SubItems[(int)LoginGradeListViewSorter.HeaderColumn.Exist].Text = string.Empty;
        selectedItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Gray);
        this.listViewLoginGrade.Focus();
      }
      else
      {
        // On failure the checks and row state are left unchanged and focus returns to Delete.
        this.buttonDelete.Focus();

        string message = string.Format("{0}\n{1}", Resources.MessageDataDeleteFailed, sendSignalResult.Message);
        MessageDialog.ShowError(this, message);
      }
    }

    /// <summary>
    /// 閉じるボタンを押下した場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void buttonClose_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// CheckedTreeViewが展開された場合に発生するイベントハンドラです。
    /// フォーカス行でない場合は選択行を変更します。。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void checkedTreeViewCommand_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      // Expanding a node that is not selected first makes it the selected node. The Load handler
      // has already set SelectedNode to TopNode before this comparison can run.
      if(!this.checkedTreeViewCommand.SelectedNode.Equals(e.Node))
      {
        this.checkedTreeViewCommand.SelectedNode = e.Node;
      }
    }

    /// <summary>
    /// CheckedTreeViewが折り畳まれた場合に発生するイベントハンドラです。
    /// フォーカス行でない場合は選択行を変更します。。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void checkedTreeViewCommand_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
      // Collapsing follows the same rule as expanding: the node being collapsed becomes selected.
      if(!this.checkedTreeViewCommand.SelectedNode.Equals(e.Node))
      {
        this.checkedTreeViewCommand.SelectedNode = e.Node;
      }
    }

    /// <summary>
    /// CheckedTreeViewのチェックボックスがオンになった場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void checkedTreeViewCommand_AfterCheck(object sender, TreeViewEventArgs e)
    {
      // Any check change by the user enables Restore. Changes made while loading a grade do not
      // reach here, because the handler is detached then.
      this.buttonRestore.Enabled = true;
    }

    /// <summary>
    /// CheckedTreeViewの設定値を戻すボタンを押下した場合に発生するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生元のオブジェクト</param>
    /// <param name="e">イベントデータ</param>
    private void buttonRestore_Click(object sender, EventArgs e)
    {
      // The tree is reloaded from the controller's data for the selected row.
      this.InitializeCommandTree();
      // InitializeCommandTree does nothing when no row is selected, so Restore is disabled here
      // for that case too.
      this.buttonRestore.Enabled = false;
      this.checkedTreeViewCommand.Focus();
    }

    /// <summary>
    /// <para>コントロールの有効性を設定します。</para>
    /// <para>閉じるボタン操作用メニューの有効/無効もここで設定します。</para>
    /// </summary>
    private bool EnabledControls
    {
      set
      {
        // The property is write-only. One value toggles the system close menu, both panels and the
        // Close button together.
        NativeMethodWrapper.EnabledCloseMenu(this.Handle, value);
        this.panelKey.Enabled = value;
        this.panelDetail.Enabled = value;
        this.buttonClose.Enabled = value;
      }
    }

    #endregion
  }
}
