/*
 * Runs the modal login dialog for a PBX that is picked from a list, or taken from SendSpritArgs
 * when SendStartFromRMAT is set. StartLogin saves the chosen name and takes a per-PBX mutex
 * without waiting. It then runs two BackgroundWorker stages while pumping the message loop with
 * Application.DoEvents. ReadPbxProfile checks whether the PBX is already in use and reloads its
 * profile. The designer-wired bgWorker then runs Login, which connects, reads PBX information,
 * filters the menu, checks NDM blocks and loads the account's command bitmap. Results cross
 * threads through the BackgroundResult fields and the worker's result struct; when
 * PbxConnection.Logined ends true, the form closes with DialogResult.OK.
 */
#pragma warning disable SA1306

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using XMAT.Properties;

namespace XMAT
{
    /// <summary>
    /// Closes with DialogResult.OK only after a successful login; the cancel button supplies
    /// DialogResult.Cancel, and every other outcome leaves the dialog open with its controls
    /// re-enabled.
    /// </summary>
    public class LoginForm : Form
    {
        /// <summary>
        /// マルチバイト文字のペーストを無視するテキストボックス
        /// </summary>
        private class MultiBytePasteIgnoreTextBox : TextBox
        {
            /// <summary>Shift-JISエンコーディング</summary>
            private static System.Text.Encoding sjisEncoding = System.Text.Encoding.GetEncoding(932);

            /// <summary>
            /// メッセージ受信
            /// </summary>
            /// <param name="m">メッセージ</param>
            protected override void WndProc(ref Message m)
            {
                // Only paste messages are inspected, so characters typed from the keyboard are
                // never filtered here.
                switch (m.Msg)
                {
                    case WindowMessage.PASTE:
                        /* 貼り付け */
                        string text = Clipboard.GetText();
                        // In Shift-JIS a single-byte character counts as one byte and a
                        // double-byte character as two, so the byte count equals Length only when
                        // the text has no double-byte characters. For example, "abc" gives 3 bytes
                        // for 3 characters and is pasted, while "aあ" gives 3 bytes for 2
                        // characters and is dropped. Empty clipboard text gives 0 and 0, so the
                        // paste goes through.
                        if (LoginForm.MultiBytePasteIgnoreTextBox.sjisEncoding.GetByteCount(text) != text.Length)
                        {
                            // Returning before base.WndProc discards the whole paste, including
                            // any single-byte part of the clipboard text.
                            return;
                        }

                        break;
                    default:
                        break;
                }

                // Every other message, and a paste that passed the check, gets the normal TextBox
                // handling.
                base.WndProc(ref m);
            }
        }
        #region フィールド
        /// <summary>PBXとの通信クラス</summary>
        private readonly PBXConnection PbxConnection;

        /// <summary>メニューデータコントローラー</summary>
        private readonly MenuDataController MenuDataController;

        /// <summary>[メモリデータコントローラー]</summary>
        private PbxDataController PbxDataController;

        /// <summary>ログイン対象のPBX名</summary>
        private string ConnectPbxName;

        /// <summary>バックグランドで処理した結果</summary>
        private BackgroundWorkerResult BackgroundResult;

        /// <summary>バックグランドで処理した結果のメッセージ種別</summary>
        private MessageBoxIcon BackgroundResultMessageType;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pbxConnection">PbxCommunicator</param>
        /// <param name="menuDataController">[メニューデータコントローラー]</param>
        /// <param name="pbxDataController">[メモリデータコントローラー]</param>
        public LoginForm(PBXConnection pbxConnection, MenuDataController menuDataController, PbxDataController pbxDataController)
        {
            // Must run first, because it creates labelCopyright, panelCopyright and listViewPbx,
            // which the lines below use.
            this.InitializeComponent();

            string copyright = MainForm.GetCopyrightByOemSetting();
            if (!string.IsNullOrEmpty(copyright))
            {
                this.labelCopyright.Text = copyright;
                this.panelCopyright.Visible = true;
            }

            this.PbxConnection = pbxConnection;
            this.MenuDataController = menuDataController;
            this.PbxDataController = pbxDataController;
            // The list view gets the controller here so that its Initialize call in LoginForm_Load
            // can fill it.
            this.listViewPbx.SetPbxDataController(this.PbxDataController);
        }
        #endregion
        #region イベントメソッド
        /// <summary>
        /// ログインフォームロード
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">発生したイベントのデータ</param>
        private void LoginForm_Load(object sender, EventArgs e)
        {
            // The item count checked next depends on this call having filled the list.
            this.listViewPbx.Initialize();

            // With no PBX to choose, input is disabled, but buttonCancel stays enabled so the
            // dialog can still be closed.
            if (this.listViewPbx.Items.Count > 0)
            {
                /* 最後に成功したログインアカウントを選択状態にする */
                SelectLastLoginAcount();
            }
            else
            {
                /* ログイン対象にPBXがない場合 */
                this.listViewPbx.Enabled = false;
                this.textBoxUserId.Enabled = false;
                this.textBoxPassword.Enabled = false;
                this.buttonLogin.Enabled = false;
            }
        }

        /// <summary>
        /// ログインボタンのClickイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">発生したイベントのデータ</param>
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // StartLogin is public, so it can also be started without a click; the
            // SendStartFromRMAT path needs no list selection.
            StartLogin();
        }
        #endregion

        /// <summary>
        /// ログイン開始
        /// </summary>
        public void StartLogin()
        {
            /* 呼出アプリケーションで起動したときはチェック不要 */
            if (!this.PbxConnection.SendStartFromRMAT &&
                 this.listViewPbx.SelectedItems.Count < 1)
            {
                /* PBXが選択されていない */
                MessageDialog.ShowWarning(this, Resources.MessageLoginPbxNotSpecified);
                // Nothing has been saved or locked yet, so returning here leaves no state behind.
                return;
            }

            string pbxName;
            if (this.PbxConnection.SendStartFromRMAT)
            {
                // On this path SendSpritArgs must hold at least three entries: the PBX name, the
                // user ID and the password, in that order. They are copied into the text boxes
                // because SetAccount later reads the credentials from there.
                pbxName = this.PbxConnection.SendSpritArgs[0];
                this.textBoxUserId.Text = this.PbxConnection.SendSpritArgs[1];
                this.textBoxPassword.Text = this.PbxConnection.SendSpritArgs[2];
            }
            else
            {
                pbxName = this.listViewPbx.SelectedItems[0].Text;
            }

            /*  ログインに成功したアカウント情報をローカルスコープ内に登録する。
             　(遅延登録を行うとログイン画面選択時にタイミングによっては前回の情報が表示されてしまうため。) */
            Settings.Default.LastLoginAcount = pbxName;
            // The name is saved before any later check, so it stays stored even if the profile
            // read or the login then fails.
            Settings.Default.Save();

            /* メモリデータ取得 */
            PbxData dataPbx = this.PbxDataController.GetPbxData(pbxName);
            // A missing or empty profile stops the login before any mutex is taken.
            if (dataPbx == null ||
                dataPbx.IsEmpty)
            {
                MessageDialog.ShowError(this, Resources.MessageReadPbxProfileFailed);
                return;
            }

            // WaitOne(0) tries the lock without blocking. If another holder already owns the
            // mutex, the user gets a warning at once instead of the UI freezing.
            Mutex loginMutex = dataPbx.CreateMutexForLogin();
            if (!loginMutex.WaitOne(0))
            {
                /* 相手PBXに既にログイン中の時 */
                MessageDialog.ShowWarning(this, Resources.MessageHasLogin);
                // Release is not needed here, because the mutex was never acquired.
                return;
            }

            // From here on the mutex is owned, so the finally block must release it on every exit,
            // including the early return after a failed profile read.
            try
            {
                this.Cursor = Cursors.WaitCursor;  //カーソル待機イントに変更
                // This disables the inputs, the buttons and the window's close menu, so nothing
                // can start a second login while DoEvents pumps messages.
                this.EnabledControls = false;

                /* プログレスバーを表示する */
                this.SetVisibleProgressBar(true);

                // Blocks, while still pumping messages, until the profile check and reload finish.
                // On failure, BackgroundResult and BackgroundResultMessageType hold the outcome.
                if (!this.ReadPbxProfile(dataPbx.PbxName))
                {
                    this.SetVisibleProgressBar(false);
                    // Exclamation marks the already-logged-in case and Hand marks a connect or
                    // profile failure. If the type is still None, no dialog is shown.
                    if (this.BackgroundResultMessageType == MessageBoxIcon.Exclamation)
                    {
                        MessageDialog.ShowWarning(this, this.BackgroundResult.message);
                    }
                    else if (this.BackgroundResultMessageType == MessageBoxIcon.Hand)
                    {
                        MessageDialog.ShowError(this, this.BackgroundResult.message);
                    }

                    this.Cursor = Cursors.Default;
                    this.EnabledControls = true;
                    return;
                }

                /* ログイン */

                /* PBX情報設定 */
                this.PbxConnection.SetLoginPBX(dataPbx);

                // This must follow SetLoginPBX, because ConnectedPBX.Fpc is read from the PBX just
                // set. It replaces any earlier ConnectedPbxInformation, which Login then fills in.
                this.PbxConnection.ConnectedPbxInformation = new PBXInformation(
                    this.PbxConnection.ConnectedPBX.Fpc,
                    true);

                /* アカウント設定 */
                this.PbxConnection.SetAccount(
                    this.textBoxUserId.Text,
                    this.textBoxPassword.Text);

                /* ログのサマリ取得 */
                MainForm.WriteLogForStartupSettings(this.PbxConnection);

                /* 処理終了判定 */
                this.bgWorker.RunWorkerAsync(new DoWorkArgs());
                // The completion handler is posted to this thread, so it runs inside
                // Application.DoEvents. The loop ends only once the worker has finished, and the
                // mutex is released after the result has been handled.
                while (this.bgWorker.IsBusy)
                {
                    Thread.Sleep(1);
                    Application.DoEvents();
                }
            }
            finally
            {
                loginMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// ログインを実行します。
        ///
        /// ●ログインフォームのみに存在する処理
        /// ・NDMブロックの仕様を取得する
        /// ・ログインアカウントの情報を取得する
        /// </summary>
        /// <returns>処理結果</returns>
        private BackgroundWorkerResult Login()
        {
            // result.value starts false and is set true only at the end, so every early return
            // reports failure with its message.
            BackgroundWorkerResult result;
            result.value = false;
            result.message = string.Empty;

            string errorMessages = string.Empty;
            result.sendResult = SendResultType.other;

            /* PbxCommunicator.PBXConnection.Login()・・・プリンタ、PBXの認識を行っているPbxControllerの初期化 */
            if (!this.PbxConnection.Login(out errorMessages))
            {
                // If the first connect fails, no Logout is called. Each later failure does log
                // out, as the Japanese comments say.
                MainForm.WriteLogForLoginSequence(this.PbxConnection, false, errorMessages);
                result.message = errorMessages;
                return result;
            }

            if (!this.PbxConnection.ReadPbxInformation(out errorMessages, true))
            {
                MainForm.WriteLogForLoginSequence(this.PbxConnection, false, errorMessages);

                /* ダイアルロックアウトしないように、ログアウト */
                this.PbxConnection.Logout();

                // The message puts the generic connect-failed text first and the communicator's
                // detail on the next line.
                result.message = string.Format("{0}\n{1}", Resources.MessageConnectFailed, errorMessages);
                return result;
            }

            /* メニューファイル１のフィルターを行う */
            if (!NativeMethodWrapper.FilterMenu(
                    (int)this.PbxConnection.ConnectedPBX.FormatID,
                    (UInt32)this.PbxConnection.ConnectedPbxInformation.UsedPbxType,
                    this.PbxConnection.ConnectedPbxInformation.ImatIssue))
            {
                // At this point result.message is still empty, so this log entry carries no error
                // detail.
                MainForm.WriteLogForLoginSequence(this.PbxConnection, false, result.message);

                /* ダイアルロックアウトしないように、ログアウト */
                this.PbxConnection.Logout();

                result.message = Resources.MessageFilterMenuFailed;
                return result;
            }

            /* PBXがNDMブロックを使用しているか確認して、PBXにその仕様を問い合わせて互換性の確認を行う。*/
            if (!this.CheckNDMBlockExists(out errorMessages))
            {
                MainForm.WriteLogForLoginSequence(this.PbxConnection, false, errorMessages);

                /* ダイアルロックアウトしないように、ログアウト */
                this.PbxConnection.Logout();

                result.message = string.Format("{0}\n{1}", Resources.MessageConnectFailed, errorMessages);
                return result;
            }

            /* ログインアカウントのメニュー用情報を取得して、設定する */
            if (!this.PbxConnection.loginAccount.IsManager)
            {
                if (!this.GetLoginGradeData(out errorMessages))
                {
                    MainForm.WriteLogForLoginSequence(this.PbxConnection, false, errorMessages);

                    /* ダイアルロックアウトしないように、ログアウト */
                    this.PbxConnection.Logout();

                    result.message = string.Format("{0}\n{1}", Resources.MessageConnectFailed, errorMessages);
                    return result;
                }

                // ConvertNewFormat reads the bitmap that GetLoginGradeData just stored, so this
                // check must follow it.
                if (!this.PbxConnection.loginAccount.CommandBitmap.IsNewFormat)
                {
                    /* 旧フォーマットの場合、その場で変換して書き込みを行う */
                    this.ConvertNewFormat();
                }
            }

            /* AUROLA BOX設定書込 */
            if (this.PbxConnection.ConnectedPbxInformation.UsedPbxType == PBXInformation.PBXType.AURORA &&
                                    32 <= this.PbxConnection.ConnectedPBX.FormatID &&
                                    Resources.Language.Equals("jp") &&
                                    this.PbxConnection.AuroraLoginControl())
            {
                /* aurora ログイン中 */
                result.message = Resources.MessageLoginedAurora;
            }

            // A success result may still carry a message, which the completion handler shows as a
            // warning rather than an error.
            result.value = true;
            MainForm.WriteLogForLoginSequence(this.PbxConnection, true, result.message);
            return result;
        }

        /// <summary>
        /// PBXがNDMブロックを使用しているか確認して、PBXにその仕様を問い合わせて互換性の確認を行います。
        /// </summary>
        /// <param name="message">エラー文(エラー時のみ設定する)</param>
        /// <returns>処理結果</returns>
        private bool CheckNDMBlockExists(out string message)
        {
            // The message is always assigned, so callers can use it even on success.
            message = string.Empty;

            /* Simulatorの場合は確認できないので、無条件でOKとしておく */
            if (this.PbxConnection.loginAccount.DataMemory.Equals(DataMemoryType.Simulator.ToString()))
            {
                // Simulator data memory cannot be queried, so NDM blocks are assumed to exist.
                this.PbxConnection.ConnectedPbxInformation.NDMBlockExists = true;
                return true;
            }

            /* DMの場合にもPBXのバージョンは確認しておいたほうが良いのかもしれないが、
             * とりあえずすべてのブロックからPBXのバージョンを取得できるようになっているので、
             * DMのブロックからのみ取得している */
            byte numberOfNDMBlock = 0;
            bool bRet = this.PbxConnection.ReadNetworkDataMemorySpec(ref numberOfNDMBlock, out message);

            if (bRet)
            {
                // The flag depends only on the block count. For example, 0 blocks gives false and
                // 3 gives true. When the read fails, the flag is left unchanged and the caller
                // logs out.
                this.PbxConnection.ConnectedPbxInformation.NDMBlockExists = (numberOfNDMBlock > 0);
            }

            return bRet;
        }

        /// <summary>
        /// ログインアカウントのメニュー用情報を取得して、設定します。
        /// </summary>
        /// <param name="message">エラー文</param>
        /// <returns>処理結果</returns>
        private bool GetLoginGradeData(out string message)
        {
            // The request is built from the account's grade and data memory type, and the read
            // fills in its CommandBitmap.
            LoginGradeData loginGradeData = new LoginGradeData(
                    this.PbxConnection.loginAccount.LoginGrade,
                    this.PbxConnection.loginAccount.DataMemory);

            /* ログイングレードのビットマップ情報を受信 */
            bool bRet = this.PbxConnection.ReadLoginGradeData(
                            loginGradeData,
                            out message);

            if (bRet)
            {
                // The account bitmap is replaced only on success, so a failed read leaves the
                // previous value.
                this.PbxConnection.loginAccount.CommandBitmap = loginGradeData.CommandBitmap;
            }

            return bRet;
        }

        /// <summary>
        /// 旧フォーマットのログイングレードを新フォーマットに変換して、
        /// ログイングレード管理テーブルとログインアカウントの情報に書き込みを行います。
        /// </summary>
        private void ConvertNewFormat()
        {
            // A fresh LoginGradeData holds the converted bitmap, which is both written to the PBX
            // and stored on the account.
            LoginGradeData loginGradeData = new LoginGradeData(this.PbxConnection.loginAccount.LoginGrade, this.PbxConnection.loginAccount.DataMemory);

            // The conversion takes the account's old-format bitmap and the connected PBX's
            // FormatID.
            loginGradeData.CommandBitmap = this.MenuDataController.ConvertNewFormat(
                this.PbxConnection.loginAccount.CommandBitmap,
                (UInt32)this.PbxConnection.ConnectedPBX.FormatID);

            // The write is attempted only when FormatID is 70 or above. Below that, the converted
            // bitmap lives only in memory for this session.
            if (this.PbxConnection.ConnectedPBX.FormatID >= 70)
            {
                /* FORMAT7.0以降では、ログイングレード管理テーブルに書き込み可能なので書き出しを行う */
                SendSignalResult sendResult = default(SendSignalResult);
                // The returned sendResult is not checked. The account bitmap below is updated
                // whether or not the write succeeded.
                this.PbxConnection.WriteLoginGradeData(loginGradeData, ref sendResult);
            }

            this.PbxConnection.loginAccount.CommandBitmap = loginGradeData.CommandBitmap;
        }

        /// <summary>
        /// バックグランドで処理したい内容を定義します。
        /// </summary>
        /// <param name="sender">イベントの発生先</param>
        /// <param name="e">発生したイベントの内容</param>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            /* 現在のスレッドのカルチャと、同じカルチャを設定する */
            DoWorkArgs doWorkArgs = (DoWorkArgs)e.Argument;
            // The worker thread adopts the cultures carried in DoWorkArgs, so Resources strings
            // that Login puts in its messages use the same language as the UI.
            Thread.CurrentThread.CurrentCulture = doWorkArgs.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = doWorkArgs.CurrentUICulture;

            // Login's struct becomes e.Result and is read back in bgWorker_RunWorkerCompleted on
            // the UI thread.
            e.Result = this.Login();
        }

        /// <summary>
        /// bgWorker_DoWorkの処理が終わった時に実行されます。
        /// </summary>
        /// <param name="sender">イベント発生先</param>
        /// <param name="e">発生したイベントの内容</param>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs on the UI thread during the DoEvents loop in StartLogin.
            BackgroundWorkerResult result = (BackgroundWorkerResult)e.Result;

            // If isSupportedSystem returns true, the Yes/No prompt is skipped; its default button
            // is No. Answering No logs out but leaves result.value true, so no error dialog
            // follows.
            if (result.value)
            {
                /* ログイン成功時 */

                /* システムチェック処理 */
                if (this.isSupportedSystem() || MessageBox.Show(
                    this,
                    Properties.Resources.MessageConfirmContinueProcess,
                    this.Text,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // スキャンコネクト要求送信
                    if (!NativeMethodWrapper.ScanConnect(
                            this.PbxConnection.ConnectedPBX.PbxName,
                            this.PbxConnection.ConnectedPBX.Fpc & 0xFF |
                                this.PbxConnection.ConnectedPBX.Fug << 11,
                            (int)this.PbxConnection.ConnectedPBX.FormatID))
                    {
                        // スキャンコネクト失敗
                        result.value = false;
                        // A failed scan connect turns the success into a failure and logs out, so
                        // the form stays open.
                        result.message = Resources.MessageScanConnectFailed;
                        this.PbxConnection.Logout();
                    }
                }
                else
                {
                    this.PbxConnection.Logout();
                }
            }

            /* プログレスバーを非表示にする */
            this.SetVisibleProgressBar(false);

            // The cursor is reset here on every outcome, because StartLogin does not reset it
            // after the worker.
            this.Cursor = Cursors.Default;  //カーソル矢印タイプに戻す

            // Only results whose value is false get the error dialog; the message of a successful
            // result is handled below.
            if (!result.value)
            {
                MessageDialog.ShowError(this, result.message);
            }

            /* 外部アプリケーションと連携してログインしたときには、遅延メッセージが
             * メインフォームの上に表示され、モーダルダイアログが機能しないような動きになるので、
             * ログインフォームは閉じるようにする */
            if (this.PbxConnection.Logined)
            {
                // A non-empty message on a logged-in result is a deferred notice, such as the
                // AURORA message from Login.
                if (!string.IsNullOrEmpty(result.message))
                {
                    /* 遅延メッセージの表示 */
                    MessageDialog.ShowWarning(this, result.message);
                }

                // Setting DialogResult closes the modal dialog, so EnabledControls is not restored
                // on this path.
                this.DialogResult = DialogResult.OK;
                return;
            }

            /* ボタン操作可能スタイルに戻す */
            this.EnabledControls = true;
            // After a failure, the controls come back enabled and focus returns to the PBX list
            // for another attempt.
            this.listViewPbx.Focus();
        }

        /// <summary>
        /// システムチェック処理
        /// </summary>
        /// <returns>T=サポート対象のシステム/F=サポート対象外のシステム</returns>
        private bool isSupportedSystem()
        {
            // An unsupported system is not rejected here. It is logged and reported as false, and
            // the caller then asks the user whether to continue.
            bool result = SystemInformationManager.IsSupportedSystem(this.PbxConnection);
            if (!result)
            {
                List<string> messages = new List<string>();
                messages.Add("Unknown System");
                // The log entry is filed under the connected PBX's name with the fixed text shown.
                MainForm.WriteGeneralLog(this.PbxConnection.ConnectedPBX.PbxName, "LOGIN warning", messages);
            }

            return result;
        }

        /// <summary>
        /// Gets or sets コントロールの使用可能状態の設定
        /// ＜使用可能状態＞
        /// ・PBXリスト
        /// ・ユーザー名
        /// ・Password
        /// ・ログインボタン
        /// ＜共通＞
        /// ・メニューバーの閉じるボタン制御
        /// </summary>
        /// <value>コントロールの使用可能状態を設定</value>
        private bool EnabledControls
        {
            // This property is set-only. Besides the five controls, it also enables or disables
            // the window's close menu through the form's handle, which therefore must already
            // exist.
            set
            {
                /* コントロール使用可能/使用不可 */
                NativeMethodWrapper.EnabledCloseMenu(this.Handle, value);
                this.listViewPbx.Enabled = value;
                this.textBoxUserId.Enabled = value;
                this.textBoxPassword.Enabled = value;
                this.buttonLogin.Enabled = value;
                this.buttonCancel.Enabled = value;
            }
        }

        /// <summary>
        /// 最後に成功したログインアカウントを選択状態の設定
        /// </summary>
        private void SelectLastLoginAcount()
        {
            // This only delegates to the list view, which picks the entry saved in
            // Settings.Default.LastLoginAcount.
            this.listViewPbx.SelectLastLoginAccount();
        }

        /// <summary>
        /// プロファイルを更新します
        /// </summary>
        /// <param name="PbxName">PBX名</param>
        /// <returns>処理結果</returns>
        private bool ReadPbxProfile(string PbxName)
        {
            // These fields are shared with both worker handlers. They are reset before every run,
            // so a stale result from an earlier attempt cannot leak through.
            this.ConnectPbxName = PbxName;
            this.BackgroundResultMessageType = MessageBoxIcon.None;
            this.BackgroundResult.value = false;
            this.BackgroundResult.message = string.Empty;

            DoWorkArgs doWorkArgs = new DoWorkArgs();

            // Each call creates its own worker, separate from the designer-wired bgWorker that
            // runs Login.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += this.ReadPbxProfile_DoWork;
            bgWorker.RunWorkerCompleted += this.ReadPbxProfile_RunWorkerCompleted;
            bgWorker.RunWorkerAsync(doWorkArgs);
            // Pumping messages lets ReadPbxProfile_RunWorkerCompleted run on this thread before
            // the loop ends, so the returned value includes the profile-reload outcome.
            while (bgWorker.IsBusy)
            {
                Thread.Sleep(1);
                Application.DoEvents();
            }

            return this.BackgroundResult.value;
        }

        /// <summary>
        /// プロフィール更新用バックグラウンドワーカーがRunWorkerAsyncを実行したときに発生します。
        /// </summary>
        /// <param name="sender">イベントの発生先</param>
        /// <param name="e">発生したイベントの内容</param>
        private void ReadPbxProfile_DoWork(object sender, DoWorkEventArgs e)
        {
            /* 現在のスレッドのカルチャと、同じカルチャを設定する */
            DoWorkArgs doWorkArgs = (DoWorkArgs)e.Argument;
            // The cultures from DoWorkArgs are applied so that Resources messages set on this
            // thread match the UI language.
            Thread.CurrentThread.CurrentCulture = doWorkArgs.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = doWorkArgs.CurrentUICulture;

            /* 【プロファイル更新】※呼出アプリケーションから起動したときは行わない
             * プロファイルをチェック、更新を行う。チェック処理を入れるのは、プロファイルを
             * 更新する前に他マシンからログインされているかをチェックするため。 */
            if (this.PbxConnection.SendStartFromRMAT)
            {
                /* 遅延メッセージ出さないので無問題 */
                this.BackgroundResult.value = true;
                return;
            }

            bool isConnected = false;
            // Failing to connect is reported as an error. isConnected set to true means a login
            // from another machine, which is reported as a warning.
            if (!NativeMethodWrapper.IsConnected(this.ConnectPbxName, ref isConnected))
            {
                /* プロファイルチェック失敗 */
                this.BackgroundResult.value = false;
                this.BackgroundResult.message = Resources.MessageConnectFailed;
                // Hand makes StartLogin show an error dialog; Exclamation, used below, makes it
                // show a warning.
                this.BackgroundResultMessageType = MessageBoxIcon.Hand;
                return;
            }

            /* 他マシンログイン中？ */
            if (isConnected)
            {
                /* 同一PBXにログイン中のため、処理を中断 */
                this.BackgroundResult.value = false;
                this.BackgroundResult.message = Resources.MessageHasLogin;
                this.BackgroundResultMessageType = MessageBoxIcon.Exclamation;
                return;
            }

            this.BackgroundResult.value = true;
        }

        /// <summary>
        /// プロフィール更新用バックグラウンドワーカーがDoWorkの実行が終了すると発生します。
        /// </summary>
        /// <param name="sender">イベントの発生先</param>
        /// <param name="e">発生したイベントの内容</param>
        private void ReadPbxProfile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The reload runs only after a successful check. Because this handler runs on the UI
            // thread inside the DoEvents loop, the UI is busy while it runs.
            if (this.BackgroundResult.value)
            {
                /* UIが停止するので、バックグランドで実行させない */
                if (!NativeMethodWrapper.ReadPbxProfile(this.ConnectPbxName))
                {
                    /* プロファイル更新失敗 */
                    this.BackgroundResult.value = false;
                    // The failure is written back into BackgroundResult, which ReadPbxProfile
                    // returns after its loop.
                    this.BackgroundResult.message = Resources.MessageReadPbxProfileFailed;
                    this.BackgroundResultMessageType = MessageBoxIcon.Hand;
                }
            }
        }

        /// <summary>
        /// プログレスバーの表示を設定する
        /// </summary>
        /// <param name="isVisibled">プログレスバーを表示させる時はT、非表示の場合はF</param>
        private void SetVisibleProgressBar(bool isVisibled)
        {
            // Both items sit in the status strip. The bar uses marquee style, so showing it is
            // enough, with no progress value to update.
            this.labelLogin.Visible = isVisibled;
            this.progressBarLogin.Visible = isVisibled;
        }

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true。破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose; the base class handles the child
            // controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>必要なデザイナー変数です。</summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelPbx;
        private System.Windows.Forms.Label labelUserId;
        /// <summary>
        /// The user ID box uses the paste filter above, so double-byte text cannot be pasted into
        /// it.
        /// </summary>
        private LoginForm.MultiBytePasteIgnoreTextBox textBoxUserId;
        private System.Windows.Forms.Label labelPassword;
        /// <summary>
        /// The password box uses the same paste filter as the user ID box.
        /// </summary>
        private LoginForm.MultiBytePasteIgnoreTextBox textBoxPassword;
        private System.Windows.Forms.Button buttonLogin;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// A custom list view that is given the data controller in the constructor and is filled in
        /// LoginForm_Load.
        /// </summary>
        private PbxListView listViewPbx;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        /// <summary>
        /// Wired in InitializeComponent to bgWorker_DoWork and bgWorker_RunWorkerCompleted, and
        /// started once per login attempt by StartLogin.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgWorker;
        private System.Windows.Forms.StatusStrip statusLogin;
        private System.Windows.Forms.ToolStripStatusLabel labelLogin;
        private System.Windows.Forms.ToolStripProgressBar progressBarLogin;
        private System.Windows.Forms.Panel panelCopyright;
        private System.Windows.Forms.Label labelCopyright;

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.labelPbx = new System.Windows.Forms.Label();
            this.labelUserId = new System.Windows.Forms.Label();
            this.textBoxUserId = new LoginForm.MultiBytePasteIgnoreTextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new LoginForm.MultiBytePasteIgnoreTextBox();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listViewPbx = new PbxListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.bgWorker = new System.ComponentModel.BackgroundWorker();
            this.statusLogin = new System.Windows.Forms.StatusStrip();
            this.labelLogin = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBarLogin = new System.Windows.Forms.ToolStripProgressBar();
            this.panelCopyright = new System.Windows.Forms.Panel();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.statusLogin.SuspendLayout();
            this.panelCopyright.SuspendLayout();
            this.SuspendLayout();
            //
            // labelPbx
            //
            resources.ApplyResources(this.labelPbx, "labelPbx");
            this.labelPbx.Name = "labelPbx";
            //
            // labelUserId
            //
            resources.ApplyResources(this.labelUserId, "labelUserId");
            this.labelUserId.Name = "labelUserId";
            //
            // textBoxUserId
            //
            resources.ApplyResources(this.textBoxUserId, "textBoxUserId");
            this.textBoxUserId.Name = "textBoxUserId";
            //
            // labelPassword
            //
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            //
            // textBoxPassword
            //
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            //
            // buttonLogin
            //
            this.buttonLogin.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.buttonLogin, "buttonLogin");
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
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
            // bgWorker
            //
            this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
            this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
            //
            // statusLogin
            //
            this.statusLogin.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelLogin,
            this.progressBarLogin});
            this.statusLogin.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.statusLogin, "statusLogin");
            this.statusLogin.Name = "statusLogin";
            this.statusLogin.SizingGrip = false;
            //
            // labelLogin
            //
            this.labelLogin.Name = "labelLogin";
            resources.ApplyResources(this.labelLogin, "labelLogin");
            //
            // progressBarLogin
            //
            this.progressBarLogin.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.progressBarLogin.MarqueeAnimationSpeed = 50;
            this.progressBarLogin.Name = "progressBarLogin";
            resources.ApplyResources(this.progressBarLogin, "progressBarLogin");
            this.progressBarLogin.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            //
            // panelCopyright
            //
            this.panelCopyright.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCopyright.Controls.Add(this.labelCopyright);
            resources.ApplyResources(this.panelCopyright, "panelCopyright");
            this.panelCopyright.Name = "panelCopyright";
            //
            // labelCopyright
            //
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            //
            // LoginForm
            //
            this.AcceptButton = this.buttonLogin;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelCopyright);
            this.Controls.Add(this.statusLogin);
            this.Controls.Add(this.listViewPbx);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxUserId);
            this.Controls.Add(this.labelUserId);
            this.Controls.Add(this.labelPbx);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.statusLogin.ResumeLayout(false);
            this.statusLogin.PerformLayout();
            this.panelCopyright.ResumeLayout(false);
            this.panelCopyright.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
