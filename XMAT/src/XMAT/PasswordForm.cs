/*
 * Changes the login password of the account held by a PBXConnection. The constructor seeds a
 * UserData from that account. Clicking the change button validates the three text boxes, asks for
 * confirmation, then runs the update on a BackgroundWorker while the click handler keeps pumping
 * messages. The worker deletes the user record and writes it again. The completion handler logs
 * the attempt with masked values, then either stores the new password and closes with OK or shows
 * why it failed. UserData is shared state: validation writes the typed passwords into it, and the
 * worker sends it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PbxCommunicator;
using PbxCommunicator.DataController;
using NativeMethods;

namespace XMAT
{
    /// <summary>
    /// XMAT Pro ログインパスワード変更処理クラス
    /// </summary>
    public partial class PasswordForm : Form
    {
        #region メンバ変数定義

        private readonly PBXConnection PbxConnection;
        private readonly UserData UserData;

        #endregion

        /// <summary>
        /// コンストラクタ(初期化)
        /// </summary>
        public PasswordForm(PBXConnection pbxConnection)
        {
            InitializeComponent();

            this.PbxConnection = pbxConnection;

            // Both password fields start as the current password; IsValidInputValue overwrites
            // them with the typed values before anything is sent.
            this.UserData = new UserData(PbxConnection.loginAccount.UserID, 
                                     PbxConnection.loginAccount.DataMemory,
                                     PbxConnection.loginAccount.LoginGrade,
                                     PbxConnection.loginAccount.Password,
                                     PbxConnection.loginAccount.Password);


        }

        #region フォームイベント処理
        /// <summary>
        /// パスワード変更ボタンクリックイベント
        /// </summary>
        private void buttonChange_Click(object sender, EventArgs e)
        {
            //エラーメッセージを消去
            ClearError();

            //入力チェック
            if (!IsValidInputValue())
            {
                MessageDialog.ShowWarning(this, Properties.Resources.MessageInvalidDataExist);
                return;
            }

            // The update runs only when the user answers OK; any other answer leaves the dialog
            // open with the inputs unchanged.
            if (MessageDialog.ShowConfirm(this, Properties.Resources.MessageModifyPassword) == System.Windows.Forms.DialogResult.OK)
            {
                //Controlの無効化
                this.Cursor = Cursors.WaitCursor;
                // Disabling the form blocks another click while the worker is busy; calling
                // RunWorkerAsync on a busy BackgroundWorker throws InvalidOperationException.
                this.Enabled = false;

                // バックグラウンドで非同期にパスワード更新を実施
                var doWorkArgs = new DoWorkArgs();
                bgWorker.RunWorkerAsync(doWorkArgs);

                // The handler waits here until the worker finishes. DoEvents lets
                // RunWorkerCompleted, which is posted back to this thread, run inside the loop, so
                // the result has been handled by the time the click handler returns.
                while (bgWorker.IsBusy)
                {
                    System.Threading.Thread.Sleep(1);
                    Application.DoEvents();
                }
            }
        }

        #endregion

        #region その他のメソッド
        /// <summary>
        /// パスワード更新処理を実施します
        /// </summary>
        private void ChangePassword(ref SendSignalResult sendSigResult)
        {
            //Password情報の削除
            PbxConnection.DeleteUserData(UserData, ref sendSigResult);

            // The write runs only after a successful delete; if the delete fails, its result is
            // what the completion handler reports.
            if (sendSigResult.Value)
            {
                //Password情報の登録
                PbxConnection.WriteUserData(UserData, ref sendSigResult);
            }
        }

        #region 入力チェック

        /// <summary>
        /// 画面の入力チェックを実施します。
        /// </summary>
        /// <returns>True:チェック結果が正常 Flase:チェック結果が異常</returns>
        private Boolean IsValidInputValue()
        {
            // All three fields are checked even after one fails, so every problem is marked at
            // once. Focus moves only while isValid is still true, so it lands on the first bad box
            // in the order current, new, confirm.
            Boolean isValid = true;

            //現在のパスワード：空欄
            String currentPassword = textBoxCurrent.Text;
            if (String.IsNullOrEmpty(currentPassword))
            {
                errorProvider1.SetError(textBoxCurrent, Properties.Resources.ErrorUninput);
                isValid = false;
            }
            //アカウント情報のパスワードと相違
            else if (!String.Equals(currentPassword, PbxConnection.loginAccount.Password))
            {
                // String.Equals on two strings is ordinal, so the typed password must match the
                // cached login password exactly, including case.
                errorProvider1.SetError(textBoxCurrent, Properties.Resources.ErrorDisagreement);
                isValid = false;
            }

            // エラーがあった場合はラベルを赤に変更する
            if (!isValid)
            {   
                labelCurrent.ForeColor = Color.Red;
                textBoxCurrent.Focus();
            }

            // The typed value must be stored before reading IsValidPassword, because that property
            // judges UserData.Password and returns an error text, or an empty string when the
            // value is acceptable.
            UserData.Password = textBoxNew.Text;
            String errMsg = UserData.IsValidPassword;
            if (!String.IsNullOrEmpty(errMsg))
            {
                errorProvider1.SetError(textBoxNew, errMsg);
                labelNew.ForeColor = Color.Red;
                if (isValid)
                {
                    textBoxNew.Focus();
                    isValid = false;
                }
            }
            //変更後のパスワード：現在のパスワードと相違ない
            else if (String.Equals(UserData.Password, currentPassword))
            {
                // This is checked only after UserData accepted the new password. A new password
                // that equals the typed current one is rejected as no change.
                errorProvider1.SetError(textBoxNew, Properties.Resources.ErrorNoChange);
                labelNew.ForeColor = Color.Red;
                if (isValid)
                {
                    textBoxNew.Focus();
                    isValid = false;
                }
            }

            //変更後のパスワード再入力：空欄
            UserData.PasswordConfirm = textBoxConfirm.Text;
            // As with the new password, an empty message means the confirmation value passed.
            errMsg = UserData.IsValidPasswordConfirm;
            if (!String.IsNullOrEmpty(errMsg))
            {
                errorProvider1.SetError(textBoxConfirm, errMsg);
                labelConfirm.ForeColor = Color.Red;
                if (isValid)
                {
                    textBoxConfirm.Focus();
                    isValid = false;
                }
            }
            
            return isValid;
        }

        /// <summary>
        /// Each TextChanged handler clears only its own box's mark and label colour. Errors on the
        /// other boxes stay visible until the next click, when ClearError resets them all.
        /// </summary>
        private void textBoxCurrent_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(textBoxCurrent, String.Empty);
            labelCurrent.ForeColor = SystemColors.WindowText;
        }

        private void textBoxNew_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(textBoxNew, String.Empty);
            labelNew.ForeColor = SystemColors.WindowText;
        }

        private void textBoxConfirm_TextChanged(object sender, EventArgs e)
        {
            errorProvider1.SetError(textBoxConfirm, String.Empty);
            labelConfirm.ForeColor = SystemColors.WindowText;
        }

        private void ClearError()
        {
            errorProvider1.Clear();
            labelCurrent.ForeColor = SystemColors.WindowText;
            labelNew.ForeColor = SystemColors.WindowText;
            labelConfirm.ForeColor = SystemColors.WindowText;
        }
        #endregion

        #region 他スレッド処理
        /// <summary>
        ///  BackgroundWorkerがRunWorkerAsyncメソッドを呼び出したときに発生するイベント
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a worker thread. Copying the cultures from DoWorkArgs makes resource
            // lookups and formatting there follow those cultures.
            var doWorkArgs = (DoWorkArgs)e.Argument;
            System.Threading.Thread.CurrentThread.CurrentCulture = doWorkArgs.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = doWorkArgs.CurrentUICulture;

            // パスワード更新処理
            var sendSigRet = new SendSignalResult();
            ChangePassword(ref sendSigRet);

            // The result is passed to bgWorker_RunWorkerCompleted, which casts it back to
            // SendSignalResult.
            e.Result = sendSigRet;
        }


        /// <summary>
        /// RunWorkerAsyncで開始したバックグラウド処理が完了、またはキャンセルしたときに発生するイベント
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Controlの有効化
            this.Cursor = Cursors.Default;
            // The form is re-enabled before the log is written and before any message box is
            // shown.
            this.Enabled = true;

            //処理実行
            var sendSigRet = (SendSignalResult)e.Result;

            //Log記録
            var title = LogMaker.MakeHeader(this.Text, buttonChange.Text, PbxConnection.loginAccount.UserID);
            List<String> body = new List<String>();
            // Only the labels are logged, with asterisks in place of the passwords.
            body.Add(String.Format("{0}\t********", labelCurrent.Text));
            body.Add(String.Format("{0}\t********", labelNew.Text));
            body.Add(LogMaker.MakeLogFooter(sendSigRet));
            body.Add("\n");
            NativeMethodWrapper.WriteOpLog(title, String.Join("\n", body.ToArray()));

            if (sendSigRet.Value)
            {
                // The cached password is updated only on success, so later checks compare against
                // the new value. Setting DialogResult closes the modal dialog.
                PbxConnection.loginAccount.Password = UserData.Password;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.buttonChange.Focus();

                String message = String.Format("{0}\n{1}", Properties.Resources.MessageChangePasswordFailed, sendSigRet.Message);
                // A timeout or other abnormal end is shown as a warning, and any other failure as
                // an error. Both show the result's message under the generic failure text.
                if (sendSigRet.SendResultType == SendResultType.timeoutOrOtherAbend)
                {
                    MessageDialog.ShowWarning(this, message);
                }
                else
                {
                    MessageDialog.ShowError(this, message);
                }
            }

        }
        #endregion

        #endregion
    }
}
