using MessageBoxGenerator;
using System.Windows.Forms;

namespace XMAT
{
    /// <summary>
    /// メッセージダイアログ
    /// </summary>
    public static class MessageDialog
    {
        /// <summary>
        /// エラーメッセージを表示します(OKボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowError(Form owner, string message, string title)
        {
            // All dialogs default to the first button: OK for OK and OKCancel, Yes for
            // YesNoCancel. Hand is the error icon.
            return ShowMessage(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 情報メッセージを表示します
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowInformation(Form owner, string message, string title)
        {
            return ShowMessage(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 警告メッセージを表示します
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowWarning(Form owner, string message, string title)
        {
            return ShowMessage(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 確認メッセージを表示します(OKCancelボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowConfirm(Form owner, string message, string title)
        {
            // Returns OK or Cancel; closing the dialog is reported by FormMessageBox, which is not
            // shown here.
            return ShowMessage(owner, message, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 確認メッセージを表示します(YesNoCancelボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowConfirmYesNoCancel(Form owner, string message, string title)
        {
            return ShowMessage(owner, message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// エラーメッセージを表示します(OKボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowError(Form owner, string message)
        {
            // The short overloads use the owner's caption as the title, so owner must not be null
            // here.
            return ShowError(owner, message, owner.Text);
        }

        /// <summary>
        /// 情報メッセージを表示します
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowInformation(Form owner, string message)
        {
            return ShowInformation(owner, message, owner.Text);
        }

        /// <summary>
        /// 警告メッセージを表示します
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowWarning(Form owner, string message)
        {
            return ShowWarning(owner, message, owner.Text);
        }

        /// <summary>
        /// 確認メッセージを表示します(OKCancelボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowConfirm(Form owner, string message)
        {
            return ShowConfirm(owner, message, owner.Text);
        }

        /// <summary>
        /// 確認メッセージを表示します(YesNoCancelボタンのみ)
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowConfirmYesNoCancel(Form owner, string message)
        {
            return ShowConfirmYesNoCancel(owner, message, owner.Text);
        }

        /// <summary>
        /// メッセージを表示します
        /// </summary>
        /// <param name="owner">親フォーム</param>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="messageBoxIcon">アイコン</param>
        /// <param name="defaultButton">デフォルトボタン</param>
        /// <returns>ダイアログ結果値</returns>
        public static DialogResult ShowMessage(Form owner, string message, string title, MessageBoxButtons buttons, MessageBoxIcon messageBoxIcon, MessageBoxDefaultButton defaultButton)
        {
            // A new FormMessageBox is created for each call and disposed once Show returns its
            // result.
            using (FormMessageBox mbg = new FormMessageBox(owner))
            {
                return mbg.Show(message, title, buttons, messageBoxIcon, defaultButton);
            }
        }
    }
}
