/*
 * Holds one operator's credentials and permissions: the ID fixed at construction, a changeable
 * password, permitted function data, login grade and command bitmap. IsManager and
 * EncryptedPassword are worked out again on every read from LoginGrade and Password.
 */
using PbxCommunicator.DataController;

namespace PbxCommunicator
{
    /// <summary>
    /// 操作者情報
    /// </summary>
    public class Account
    {
        #region public
        /// <summary>
        /// ユーザID
        /// </summary>
        public readonly string UserID;
        /// <summary>
        /// パスワード
        /// </summary>
        public string Password;
        /// <summary>
        /// ユーザに許可されている機能データ
        /// </summary>
        public string DataMemory;
        /// <summary>
        /// ユーザのログイングレード
        /// </summary>
        public string LoginGrade;
        /// <summary>
        /// ユーザに許可されている実行コマンドビットマップ
        /// </summary>
        public CommandBitmap CommandBitmap = new CommandBitmap();
        /// <summary>
        /// このユーザの管理者権限有無を取得する
        /// </summary>
        public bool IsManager
        {
            get
            {
                var grade = (byte)0;
                // TryParse leaves 0 when parsing fails, so a null, empty, non-numeric or
                // out-of-range grade such as "300" also counts as manager.
                byte.TryParse(LoginGrade, out grade);
                
                return grade == 0;
            }
        }

        public Account(string userID, string password)
        {
            this.UserID = userID;
            this.Password = password;
        }
        #endregion

        #region private
        /// <summary>
        /// 暗号化済みパスワードを取得
        /// </summary>
        public string EncryptedPassword
        {
            // Nothing is cached, so a changed Password shows up on the next read.
            get { return UserData.EncryptPassword(this.Password); }
        }
        #endregion
    }
}
