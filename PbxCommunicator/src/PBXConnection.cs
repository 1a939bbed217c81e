/*
 * Manages one session with a PBX: it connects through the native wrapper, logs in or connects
 * without logging in, reads the PBX's own-terminal data, and exchanges named request/response
 * signals for user IDs, login grades and system data. Every exchange goes through the private
 * SendSignal(signal, byBackground), which holds a lock shared by all instances, serialises the
 * request, calls the native send and stores the response back into the Signal. The expected order
 * is SetLoginPBX and SetAccount, then Login or ConnectWithoutLogin, then ReadPbxInformation with
 * readObjectSignal true before the dictionary getters are useful. Those getters return null unless
 * Logined is true. SendCommandInterfaces replays a list of signals described in XML, one after
 * another on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using PbxCommunicator.DataController;
using NativeMethods;
using PbxCommunicator.SignalProcessor;
using System.Xml;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace PbxCommunicator
{
    /// <summary>
    /// PBXとの通信を行なう
    /// </summary>
    public class PBXConnection
    {
        /// <summary>
        /// Starts not logged in; Connected keeps its default false until Connect succeeds.
        /// </summary>
        public PBXConnection()
        {
            Logined = false;
        }

        /// <summary>
        /// PBXに接続しているかどうか
        /// </summary>
        public bool Connected { get; protected set; }

        /// <summary>
        /// ログインに使用したアカウント情報
        /// </summary>
        public Account loginAccount;

        /// <summary>
        /// ログイン処理が完了したかどうかのフラグ
        /// </summary>
        public bool Logined;

        /// <summary>
        /// ASYDLから読み込んだ自端末のファシリティポイントコード
        /// </summary>
        public byte AsydlFpc { get; private set; }

        /// <summary>
        /// 接続しているPBXの情報
        /// </summary>
        public PBX ConnectedPBX;

        /// <summary>
        /// 接続しているPBXの詳細情報
        /// </summary>
        public PBXInformation ConnectedPbxInformation;

        /// <summary>
        /// 接続できるPBXをシステムマネージャに限定するかどうか
        /// </summary>
        public bool IsLoginAcceptSystemManagerOnly;

        /// <summary>
        /// トランク番号拡張の有無
        /// </summary>
        public bool TkExpansionEnabled { get; protected set; }

        /// <summary>
        /// TCP通信に接続するPBX情報を入力する。
        /// </summary>
        /// <param name="data">PBX情報</param>
        public void SetLoginPBX(PbxCommunicator.DataController.PbxData data)
        {
            // Copies the connection settings into a new PBX object; Connect, the send path and the
            // format-ID updates after login all read this object, so it must be set first.
            this.ConnectedPBX = new PBX(data.PbxName, data.ConnectType, data.IpAddress, data.TcpPort, data.SerialPort, data.Speed, data.Fpc, data.Fug);
        }

        /// <summary>
        /// ログイン認証情報を入力する。
        /// </summary>
        /// <param name="userID">ユーザーID</param>
        /// <param name="password">パスワード</param>
        public void SetAccount(string userID, string password)
        {
            // Login sends UserID and EncryptedPassword from this account, so it must be set before
            // Login; ConnectWithoutLogin replaces it with an account that has empty strings.
            this.loginAccount = new Account(userID, password);
        }

        /// <summary>
        /// RMATで起動したかどうか
        /// RMATから起動した場合、ポップアップメニューの起動を抑止する
        /// </summary>
        private bool StartFromRMAT;
        public bool SendStartFromRMAT { set { this.StartFromRMAT = value; } get { return this.StartFromRMAT; } }
        /// <summary>
        /// 送信するシグナル名称の一部
        /// </summary>
        private string[] args;
        public string[] SendArgs { set { this.args = value; } get { return this.args; } }
        /// <summary>
        /// 分割メニューを送信する場合のシグナル名称
        /// </summary>
        private string[] splitArgs;
        public string[] SendSpritArgs { set { this.splitArgs = value; } get { return this.splitArgs; } }

        /// <summary>
        /// PbxCommunicationライブラリがPbxに接続する。
        /// ログイン認証情報と接続先はメソッドSetLoginPBXとSetAccountで指定する。
        /// </summary>
        /// <param name="message">処理結果から生成されたメッセージ。</param>
        /// <returns>真(成功)　偽(失敗)</returns>
        private bool Connect(out string message)
        {
            // The message stays empty on success, so callers can show it without checking the
            // result first.
            message = string.Empty;

            bool connectResult = NativeMethodWrapper.Connect();
            if (connectResult == false)
            {
                message = PbxCommunicator.Properties.Resources.MessageConnectFailed;
                return false;
            }
            // Publishes the target PBX on Signal as a static value, so every Signal built after
            // this point sees the current connection.
            Signal.LoginPBX = ConnectedPBX;
            Connected = true;
            return true;
        }

        /// <summary>
        /// 切断する
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            bool disconnectResult = NativeMethodWrapper.Disconnect();
            // A failed disconnect leaves Connected true, and a successful one sets it false even
            // if it was already false.
            Connected = !disconnectResult;
            return disconnectResult;
        }

        /// <summary>
        /// 強制切断する
        /// </summary>
        /// <returns></returns>
        public bool CompulsoryDisconnect()
        {
            // Clears Logined whatever the disconnect result, so the dictionary getters return null
            // from then on.
            bool disconnectResult = Disconnect();
            this.Logined = false;
            return disconnectResult;
        }

        /// <summary>
        /// 認証をせずにPbxCommunicationライブラリがPbxに接続する。
        /// </summary>
        /// <param name="message">処理結果から生成されたメッセージ。</param>
        /// <returns>真(成功)　偽(失敗)</returns>
        public bool ConnectWithoutLogin(out string message)
        {
            // Connect's failure message is passed straight through in this case, with no prefix.
            if (Connect(out message) == false) { return false; }

            //サーバ側から見た自端末データの読込


            SetAccount(string.Empty, string.Empty);

            // Reads with readObjectSignal false, so ReadSelfFpc and ReadTkExpansionEnabled are
            // skipped and only the basic data is loaded. On failure the connection is closed and
            // the failed-connect text is put before the reason.
            if (this.ReadPbxInformation(out message, false) == false)
            {
                this.Disconnect();
                message = string.Format("{0}\n{1}", Properties.Resources.MessageConnectFailed, message);
                return false;
            }
            // No LOGIN response exists on this path, so the format ID is taken from the SysData
            // just read. Logined stays false, so the dictionary getters still return null after
            // this method.
            this.ConnectedPBX.FormatID = this.ConnectedPbxInformation.SysData.FormatId;
            this.ConnectedPbxInformation.FormatID = this.ConnectedPbxInformation.SysData.FormatId;
            return true;
        }

        /// <summary>
        /// PbxCommunicationライブラリがPbxにログインする。
        /// ログイン認証情報と接続先はメソッドSetLoginPBXとSetAccountで指定する。
        /// </summary>
        /// <param name="message">処理結果から生成されたメッセージ。</param>
        /// <returns>真(成功)　偽(失敗)</returns>
        public bool Login(out string message)
        {
            // Connect must succeed before any signal is sent. ConnectedPBX and
            // ConnectedPbxInformation must already be assigned, because both are written below.
            if (Connect(out message) == false)
            {
                return false;
            }

            Signal s = new Signal("LOGIN", ProcessIDs.LOGIN);

            s.AppendRequestAttributeRecord("USER_ID", this.loginAccount.UserID);
            s.AppendRequestAttributeRecord("PASSWORD", this.loginAccount.EncryptedPassword);

            SendResultType ret = SendSignal(s);
            message = s.ErrorMessage;
            if (ret != SendResultType.normalEnd)
            {
                // Only these two error numbers are replaced with the invalid user ID or password
                // text. Any other failure keeps the signal's own ErrorMessage. In both cases the
                // transport is then closed.
                if (s.Errn == 0x38 || s.Errn == 0x39)
                {
                    message = string.Format("{0}\n{1}", Properties.Resources.MessageConnectFailed, Properties.Resources.MessageUserIdPasswordInvalid);
                }
                this.Disconnect();
                return false;
            }
            // $FORMAT_ID is parsed as a decimal byte and written to both the PBX and the
            // information object, so signals sent later use the same format.
            ConnectedPBX.FormatID = byte.Parse(s.Response["$FORMAT_ID"]);
            ConnectedPbxInformation.FormatID = byte.Parse(s.Response["$FORMAT_ID"]);
            int grade = 0;
            DataMemoryType dataMemoryType = DataMemoryType.LDM;
            // GRADE is read only when the format ID is 12 or more; older formats keep grade 0 and
            // LDM. The low 7 bits hold the grade and the top bit picks the memory type: for
            // example 0x85 gives grade 5 and NDM, and 0x03 gives grade 3 and LDM.
            if (ConnectedPBX.FormatID >= 12)
            {
                byte b = byte.Parse(s.Response["GRADE"]);
                grade = b & 0x7f;
                dataMemoryType = (b >> 7) == 0 ? DataMemoryType.LDM : DataMemoryType.NDM;
            }

            // Only grade 0 is accepted while the system-manager-only restriction is on. Logout
            // sends LOGOUT and disconnects, so the session does not stay half open.
            if (grade != 0 && IsLoginAcceptSystemManagerOnly)
            {
                message = Properties.Resources.LoginAsSystemManager;
                this.Logout();
                return false;
            }

            // The grade and memory type are stored as strings. DataMemory is later cut to its
            // first character to build command names such as AUIDL or ALGDN.
            loginAccount.LoginGrade = grade.ToString();
            loginAccount.DataMemory = dataMemoryType.ToString();

            this.Logined = true;

            return true;
        }

        /// <summary>
        /// Pbxとの通信を終了する
        /// </summary>
        /// <returns></returns>
        public bool Logout()
        {

            // LOGOUT is sent without checking its result, and the connection is closed either way,
            // so Logout always returns true.
            Signal s = new Signal("LOGOUT", ProcessIDs.LOGOUT);

            SendSignal(s);

            this.Disconnect();


            this.Logined = false;
            return true;
        }

        /// <summary>
        /// This lock is static, so sends from every PBXConnection instance in the process are
        /// serialised, not just sends from this object.
        /// </summary>
        private static readonly object sendSignalSyncObject = new object();

        /// <summary>
        /// シグナルをバックグラウンドスレッドでPbxへ送信する。
        /// 送信は排他制御される。
        /// </summary>
        /// <param name="signal">送信するシグナル。送信結果(SendResult)は本メソッドで格納する。</param>
        /// <returns></returns>
        public SendResultType SendSignal(Signal signal)
        {
            // Runs the native call on a worker thread while the caller's thread keeps pumping
            // window messages.
            return this.SendSignal(signal, true);
        }

        /// <summary>
        /// 呼び出し元のスレッドでシグナルをPbxへ送信する。
        /// 送信は排他制御される。
        /// </summary>
        /// <param name="signal">送信するシグナル。送信結果(SendResult)は本メソッドで格納する。</param>
        /// <returns></returns>
        public SendResultType SendSignalByCurrentThread(Signal signal)
        {
            // Runs the native call directly on the caller's thread with no message pumping; the
            // XML replay path uses this.
            return this.SendSignal(signal, false);
        }

        /// <summary>
        /// Carries the request, the signal and the response between the sending thread and the
        /// worker. ResponseBytes starts as an empty array, so SetResponseBytes gets an empty
        /// buffer, not null, if the native call never fills it.
        /// </summary>
        private class SignalSentAndReceiveData
        {
            public byte[] RequestBytes;
            public Signal Signal;
            public byte[] ResponseBytes = new byte[0];
        }

        private SendResultType SendSignal(Signal signal, bool byBackground)
        {
            // The result is reset first, so a result left over from an earlier send of the same
            // Signal object is not reported again.
            signal.SendResult = SendResultType.sendNotYet;

            // Waits up to 10000 ms for the shared lock. On timeout nothing is sent, and the signal
            // is marked with the waiting-timeout result and message.
            if (Monitor.TryEnter(PBXConnection.sendSignalSyncObject, 10000) == false)
            {
                signal.SendResult = SendResultType.commandTransmissionWaitingTimeout;
                signal.ErrorMessage = Properties.Resources.CommandTransmissionWaitingTimeout;
                return SendResultType.commandTransmissionWaitingTimeout;
            }

            SendResultType ret;
            try
            {
                SignalSentAndReceiveData ssard = new SignalSentAndReceiveData();
                ssard.Signal = signal;

                PbxCommunicator.SignalProcessor.AttributeRecord aRecord;
                // GetBytes reports the first required attribute that has no value through aRecord.
                // In that case a SignalExceptionLackAttribute naming it is thrown before anything
                // is sent, and the finally block still releases the lock.
                ssard.RequestBytes = ssard.Signal.Request.GetBytes(out aRecord);
                if (aRecord != null)
                {
                    throw new PbxCommunicator.SignalProcessor.SignalExceptionLackAttribute(string.Format(Properties.Resources.RequiredAttributeNotFound
                        , aRecord.Name)
                        , aRecord);
                }

                // The worker is polled every millisecond, and Application.DoEvents keeps the
                // window responsive during the wait. The lock is held for the whole time.
                if (byBackground)
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(this.backGroundWorker_DoWork);
                    worker.RunWorkerAsync(ssard);
                    while (worker.IsBusy)
                    {
                        Thread.Sleep(1);
                        Application.DoEvents();
                    }
                }
                else
                {
                    this.sendSignalViaNativeMethod(ssard);
                }

                // The Signal itself turns the raw response into the returned result.
                ret = ssard.Signal.SetResponseBytes(ssard.ResponseBytes);

                // This fallback runs after every send, whatever ret is. A successful signal can
                // therefore carry the unexpected-error text, so callers must judge success from
                // the return value, not from ErrorMessage.
                if (signal.ErrorMessage == string.Empty)
                {
                    signal.ErrorMessage = Properties.Resources.MessageUnexpectedError;
                }
            }
            finally
            {
                Monitor.Exit(PBXConnection.sendSignalSyncObject);
            }

            return ret;
        }

        private void backGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            SignalSentAndReceiveData ssard = (SignalSentAndReceiveData)e.Argument;
            this.sendSignalViaNativeMethod(ssard);
        }

        private void sendSignalViaNativeMethod(SignalSentAndReceiveData signalSentAndReceiveData)
        {
            string diagnosticInfo = string.Empty;

            int signalFormatID = signalSentAndReceiveData.Signal.FormatID;
            // A signal whose format is below 0x15 is sent with format 0x15 when the connected PBX
            // is at 0x15 or above. For example, a signal of format 0x10 to a PBX of format 0x16
            // goes out as 0x15.
            if (signalFormatID < 0x15 && this.ConnectedPBX.FormatID >= 0x15)
            {
                signalFormatID = 0x15;
            }
            try
            {
                // The second argument packs FPC and FUG into one int: the low 8 bits are the FPC
                // and the FUG starts at bit 11. For example, FPC 3 and FUG 2 give 3 | (2 << 11) =
                // 4099. The timeout is converted from seconds to milliseconds.
                if (NativeMethodWrapper.SendDataProcSignal(
                    ConnectedPBX.PbxName
                    , ((int)ConnectedPBX.Fpc & 0xff) | ((int)ConnectedPBX.Fug << 11)
                    , signalFormatID
                    , signalSentAndReceiveData.Signal.SendFPC
                    , signalSentAndReceiveData.Signal.Timeout * 1000
                    , (int)signalSentAndReceiveData.Signal.ProcessID
                    , signalSentAndReceiveData.Signal.Name
                    , signalSentAndReceiveData.Signal.ObjectID
                    , signalSentAndReceiveData.RequestBytes
                    , ref signalSentAndReceiveData.ResponseBytes
                    , ref diagnosticInfo) == false)
                {
                    // A false return from the native call is reported as timeout or other abnormal
                    // end, with the native diagnostic text as the message.
                    signalSentAndReceiveData.Signal.SendResult = SendResultType.timeoutOrOtherAbend;
                    signalSentAndReceiveData.Signal.ErrorMessage = diagnosticInfo;
                }
            }
            catch
            {
                // Any exception from the native call is swallowed here and recorded as failed, so
                // it never reaches the lock owner or the worker.
                signalSentAndReceiveData.Signal.SendResult = SendResultType.failed;
                signalSentAndReceiveData.Signal.ErrorMessage = diagnosticInfo;
            }
        }

        /// <summary>
        /// PBXから自端末データを読込む
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="readObjectSignal">
        /// オブジェクト共通属性シグナル応答から自端末データを読込むか否か
        /// ログイン直後はfalseとし、SysData等が必要になったタイミングでtrueとして再度実行する事
        /// </param>
        /// <returns>処理結果</returns>
        public bool ReadPbxInformation(out string message, bool readObjectSignal = true)
        {
            // Points the static SysData back at this connection before reading, because the read
            // may send further signals through it.
            SysData.PbxConnection = this;
            // An exception during the read is turned into false, and the message stays empty in
            // that case.
            message = string.Empty;
            SendResultType result = SendResultType.timeoutOrOtherAbend;
            try
            {
                result = this.ReadSelfPbxInformation(out message, readObjectSignal);
            }
            catch
            {
                return false;
            }
            return result == SendResultType.normalEnd ? true : false;
        }

        /// <summary>
        /// PBXから自端末データを読込む
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="readObjectSignal"></param>
        /// <returns>処理結果</returns>
        public SendResultType ReadSelfPbxInformation(out string message, bool readObjectSignal)
        {
            #region 自端末のファシリティポイントコードとトランク番号拡張の読込
            SendResultType result;
            // The FPC read and the trunk-expansion read happen only on the full read. Each one
            // stops the sequence at its first failure, so the PBX information is not read after a
            // failed step.
            if (readObjectSignal)
            {
                result = this.ReadSelfFpc(out message);
                if (result != SendResultType.normalEnd) { return result; }

                result = this.ReadTkExpansionEnabled(out message);
                if (result != SendResultType.normalEnd) { return result; }
            }
            #endregion

            // The remaining data is read by PBXInformation itself, and it sends its signals back
            // through this connection.
            result = this.ConnectedPbxInformation.Read(this, out message, readObjectSignal);

            return result;
        }

        /// <summary>
        /// 自端末のファシリティポイントコードを読込む
        /// </summary>
        private SendResultType ReadSelfFpc(out string message)
        {
            Signal s = new Signal("ASYDL", ProcessIDs.GET);
            // Reads one system data byte from table 1 at index 512. FDATA is hexadecimal, so "0A"
            // gives 10.
            s.AppendRequestAttributeRecord("SYS", "1");
            s.AppendRequestAttributeRecord("INDEX", "512");

            SendResultType result = SendSignal(s);
            if (result == SendResultType.normalEnd)
            {
                AsydlFpc = byte.Parse(s.Response["FDATA"], NumberStyles.HexNumber);
                // A zero FPC read from the PBX while the connection settings give a non-zero FPC
                // is treated as a mismatch for a stand-alone system. The specific message is
                // returned and the generic signal message is not used.
                if (AsydlFpc == 0 && ConnectedPBX.Fpc != 0)
                {
                    message = Properties.Resources.MessageFpcSettingsMismatchInStandAloneSystem;
                    return SendResultType.error;
                }
            }
            message = s.ErrorMessage;
            return result;
        }

        /// <summary>
        /// トランク番号拡張の有無を読込む
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private SendResultType ReadTkExpansionEnabled(out string message)
        {
            const string SignalName = "RSVI";
            Signal s = new Signal(SignalName, ProcessIDs.GET);
            // Reads system value 1327. Only the response BIT equal to "1" turns trunk number
            // expansion on, and the flag stays unchanged if the read fails.
            s.AppendRequestAttributeRecord("SVI", "1327");

            SendResultType result = SendSignal(s);
            if (result == SendResultType.normalEnd)
            {
                TkExpansionEnabled = s.Response["BIT"] == "1";
            }
            message = s.ErrorMessage;
            return result;
        }

        /// <summary>
        /// PBXからユーザデータを読込む
        /// </summary>
        /// <param name="userData">ユーザデータ</param>
        /// <returns></returns>
        public bool ReadUserData(UserData userData, out string message)
        {
            // The command is AUID plus the first character of the memory type, for example "LDM"
            // gives AUIDL. An empty DataMemory makes Substring throw.
            Signal s = new Signal("AUID" + userData.DataMemory.Substring(0, 1), ProcessIDs.GET);

            s.AppendRequestAttributeRecord("USER_NAME", userData.UserId);

            SendResultType ret = SendSignal(s);
            message = s.ErrorMessage;
            if (ret != SendResultType.normalEnd)
            {
                return false;
            }
            // Only the grade is copied back; the other fields of userData are left as they were.
            userData.LoginGrade = s.Response["GRADE"];

            return true;
        }

        /// <summary>
        /// PBXへユーザデータを書き込む
        /// </summary>
        /// <param name="userData">ユーザデータ</param>
        public void WriteUserData(UserData userData, ref SendSignalResult sendSigResult)
        {
            // Sends the encrypted password and grade under the user name. On failure, the command,
            // process, status, error number and message are copied into the caller's result for
            // display.
            Signal s = new Signal("AUID" + userData.DataMemory.Substring(0, 1), ProcessIDs.SET);

            s.AppendRequestAttributeRecord("USER_NAME", userData.UserId);
            s.AppendRequestAttributeRecord("PASSWORD", userData.EncryptedPassword);
            s.AppendRequestAttributeRecord("GRADE", userData.LoginGrade);

            SendResultType sendResult = SendSignal(s);

            if (sendResult == SendResultType.normalEnd)
            {
                sendSigResult.Value = true;
                return;
            }
            else
            {
                sendSigResult.Value = false;
                sendSigResult.Command = s.Name;
                sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s.ProcessID); ;
                sendSigResult.Sts = s.Sts;
                sendSigResult.Errn = s.Errn;
                sendSigResult.Message = s.ErrorMessage;
            }
        }

        /// <summary>
        /// PBXからユーザデータを削除する
        /// </summary>
        /// <param name="userData">ユーザデータ</param>
        public void DeleteUserData(UserData userData, ref SendSignalResult sendSigResult)
        {
            // The same pattern as the write, but this one also records the SendResultType in the
            // result.
            Signal s = new Signal("AUID" + userData.DataMemory.Substring(0, 1), ProcessIDs.DEL);

            s.AppendRequestAttributeRecord("USER_NAME", userData.UserId);

            SendResultType sendResult = SendSignal(s);

            if (sendResult == SendResultType.normalEnd)
            {
                sendSigResult.Value = true;
                return;
            }
            else
            {
                sendSigResult.Value = false;
                sendSigResult.Command = s.Name;
                sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s.ProcessID); ;
                sendSigResult.Sts = s.Sts;
                sendSigResult.Errn = s.Errn;
                sendSigResult.Message = s.ErrorMessage;
                sendSigResult.SendResultType= sendResult;

            }
        }
        /// <summary>
        /// PBXから定義済みのユーザデータをリストアップさせる。
        /// </summary>
        /// <param name="userDataList">ユーザデータリスト</param>
        public SendResultType ListupUserData(UserDataList userDataList, string dataMemoryType, out string message)
        {
            #region コマンド名称
            string commandName = "AUID";
            commandName += dataMemoryType.Substring(0, 1);
            #endregion

            SendResultType ret;
            // Paging starts from "0". Each reply that says more data follows supplies
            // NEXT_USER_ID_NO, and the next request sends it back.
            string nextUserIDNo = "0";
            do
            {
                Signal s = new Signal(commandName, ProcessIDs.LIST);

                s.AppendRequestAttributeRecord("NEXT_USER_ID_NO", nextUserIDNo);

                ret = SendSignal(s);

                message = s.ErrorMessage;

                // Both normal end and more data carry entries. CNT gives how many indexed
                // USER_NAME[i]/GRADE[i] pairs this page holds.
                if (ret == SendResultType.normalEnd || ret == SendResultType.moreData)
                {
                    int attrCnt = int.Parse(s.Response["CNT"]);
                    for (int i = 0; i < attrCnt; i++)
                    {
                        #region ユーザデータセット
                        UserData userData = new UserData(s.Response[string.Format("USER_NAME[{0}]", i)], dataMemoryType);

                        userData.LoginGrade = s.Response[string.Format("GRADE[{0}]", i)];

                        // Entries are appended to the caller's list as each page arrives. If a
                        // later page fails, the earlier pages remain in the list, and the failing
                        // result is returned.
                        userDataList.Add(userData);

                        #endregion
                    }
                    if (ret == SendResultType.moreData)
                    {
                        nextUserIDNo = s.Response["NEXT_USER_ID_NO"];
                    }
                }
            } while (ret == SendResultType.moreData);

            return ret;
        }
        /// <summary>
        /// PBXに入力された文字列と重複するユーザ名がないかをPBXへ問い合わせる
        /// </summary>
        /// <param name="userId">ユーザ名</param>
        /// <param name="sendSigResult"></param>
        public void CheckUserId(string userId, ref SendSignalResult sendSigResult)
        {
            // RNET returns the FPC of every node, CNT of them, and the user name is then checked
            // on each one in turn.
            Signal s = new Signal("RNET", ProcessIDs.GET);

            SendResultType sendResult = SendSignal(s);

            if (sendResult != SendResultType.normalEnd)
            {
                sendSigResult.Value = false;
                sendSigResult.Command = s.Name;
                sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s.ProcessID); ;
                sendSigResult.Sts = s.Sts;
                sendSigResult.Errn = s.Errn;
                sendSigResult.Message = s.ErrorMessage;
                return;
            }

            int cnt = int.Parse(s.Response["CNT"]);

            List<string> doubleRegistrationFpcList = new List<string>();

            for (int i = 0; i < cnt; i++)
            {
                string fpc = s.Response[string.Format("FPC[{0}]", i)];

                // The check always uses the AUIDN command, whichever memory type the user will be
                // stored in.
                Signal s2 = new Signal("AUIDN", ProcessIDs.CHK);

                s2.AppendRequestAttributeRecord("FPC", fpc);
                s2.AppendRequestAttributeRecord("USER_NAME", userId);

                sendResult = SendSignal(s2);

                if (sendResult != SendResultType.normalEnd)
                {
                    #region 同名ユーザあり
                    sendSigResult.Value = false;
                    sendSigResult.Command = s2.Name;
                    sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s2.ProcessID); ;
                    sendSigResult.Sts = s2.Sts;
                    sendSigResult.Errn = s2.Errn;
                    sendSigResult.Message = s2.ErrorMessage;
                    // A data-already-used error means the name exists on that node, so its FPC is
                    // collected and the loop goes on. Any other error stops at once, with the
                    // failing FPC added to the message.
                    if (s2.Errn == (ushort)SendResultTypicalErrn.dataIsAlreadyUsed)
                    {
                        doubleRegistrationFpcList.Add(fpc);
                    }
                    else
                    {
                        sendSigResult.Message = s2.ErrorMessage + "\r\n" + "FPC : " + fpc;
                        return;
                    }
                    #endregion
                }
            }

            // When duplicates were found, Value stays false from the failure branch and the
            // message lists every such FPC, for example "FPC : 1,4". Value becomes true only when
            // every node accepted the name.
            if (doubleRegistrationFpcList.Count > 0)
            {
                sendSigResult.Message = Properties.Resources.MessageDoubleRegistration + "\r\n" + "FPC : " + string.Join(",", doubleRegistrationFpcList.ToArray());
            }
            else
            {
                sendSigResult.Value = true;
            }

        }

        /// <summary>
        /// ログイングレードを指定し、コマンドビットマップを取得する
        /// </summary>
        /// <param name="loginGradeData">ログイングレードデータ</param>
        /// <returns></returns>
        public bool ReadLoginGradeData(LoginGradeData loginGradeData, out string message)
        {
            // Command ALGD plus the first character of the memory type, for example ALGDL.
            Signal s = new Signal("ALGD" + loginGradeData.DataMemory.Substring(0, 1), ProcessIDs.GET);

            s.AppendRequestAttributeRecord("GRADE", loginGradeData.LoginGrade);

            SendResultType ret = SendSignal(s);

            message = s.ErrorMessage;
            if (ret != SendResultType.normalEnd)
            {
                return false;
            }
            #region コマンドビットマップ
            // Reads exactly CommandCount indexed COMMAND_NAME values, removes their spaces and
            // appends them to the existing bitmap list, which is not cleared first.
            for (int i = 0; i < LoginGradeData.CommandCount; i++)
            {
                string commandName = s.Response["COMMAND_NAME", i];
                loginGradeData.CommandBitmap.Add(commandName.Replace(" ", ""));
            }
            #endregion

            return true;
        }

        /// <summary>
        /// ログイングレードを追加する
        /// </summary>
        /// <param name="loginGradeData">ログイングレードデータ</param>
        public void WriteLoginGradeData(LoginGradeData loginGradeData, ref SendSignalResult sendSigResult)
        {
            Signal s = new Signal("ALGD" + loginGradeData.DataMemory.Substring(0, 1), ProcessIDs.SET);

            s.AppendRequestAttributeRecord("GRADE", loginGradeData.LoginGrade);

            // One COMMAND_NAME attribute is appended for each bitmap entry, in list order.
            for (int i = 0; i < loginGradeData.CommandBitmap.Count; i++)
            {
                s.AppendRequestAttributeRecord("COMMAND_NAME", loginGradeData.CommandBitmap[i]);
            }
            SendResultType sendResult = SendSignal(s);

            if (sendResult == SendResultType.normalEnd)
            {
                sendSigResult.Value = true;
                return;
            }
            else
            {
                sendSigResult.Value = false;
                sendSigResult.Command = s.Name;
                sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s.ProcessID); ;
                sendSigResult.Sts = s.Sts;
                sendSigResult.Errn = s.Errn;
                sendSigResult.Message = s.ErrorMessage;
            }
        }

        /// <summary>
        /// ログイングレードを削除する
        /// </summary>
        /// <param name="loginGradeData">ログイングレードデータ</param>
        public void DeleteLoginGradeData(LoginGradeData loginGradeData, ref SendSignalResult sendSigResult)
        {
            Signal s = new Signal("ALGD" + loginGradeData.DataMemory.Substring(0, 1), ProcessIDs.DEL);

            s.AppendRequestAttributeRecord("GRADE", loginGradeData.LoginGrade);

            SendResultType sendResult = SendSignal(s);

            // A no-data result also counts as success, so deleting a grade that is not there is
            // not reported as an error.
            if (sendResult == SendResultType.normalEnd || sendResult == SendResultType.noData)
            {
                sendSigResult.Value = true;
                return;
            }
            else
            {
                sendSigResult.Value = false;
                sendSigResult.Command = s.Name;
                sendSigResult.Process = Enum.GetName(typeof(ProcessIDs), s.ProcessID); ;
                sendSigResult.Sts = s.Sts;
                sendSigResult.Errn = s.Errn;
                sendSigResult.Message = s.ErrorMessage;
            }
        }
        /// <summary>
        /// PBXから定義済みのログイングレードデータをリストアップさせる。
        /// </summary>
        /// <param name="loginGradeDataList">ログイングレードリスト</param>
        public SendResultType ListupLoginGradeData(LoginGradeDataList loginGradeDataList, string dataMemoryType, out string message)
        {
            #region コマンド名称
            string commandName = "ALGD";
            commandName += dataMemoryType.Substring(0, 1);
            #endregion
            SendResultType ret;
            string nextGrade = "0";
            do
            {
                Signal s = new Signal(commandName, ProcessIDs.LIST);

                // Each page asks for the full grade range from MinGrade to MaxGrade. NEXT_GRADE
                // starts at "0" and then takes the value from each more-data reply.
                s.AppendRequestAttributeRecord("START_GRADE", LoginGradeData.MinGrade.ToString());
                s.AppendRequestAttributeRecord("END_GRADE", LoginGradeData.MaxGrade.ToString());
                s.AppendRequestAttributeRecord("NEXT_GRADE", nextGrade);

                ret = SendSignal(s);

                message = s.ErrorMessage;

                if (ret == SendResultType.normalEnd || ret == SendResultType.moreData)
                {
                    int attrCnt = int.Parse(s.Response["CNT"]);
                    for (int i = 0; i < attrCnt; i++)
                    {
                        #region ログイングレードデータセット
                        LoginGradeData loginGradeData;
                        string idx = string.Format("GRADE[{0}]", i);
                        loginGradeData = new LoginGradeData(s.Response[idx], dataMemoryType);

                        #region コマンドビットマップ
                        for (int j = 0; j < LoginGradeData.CommandCount; j++)
                        {
                            // The outer index i selects the grade's COMMAND_NAME[i] group and j
                            // selects the command within it. CommandCount names are read for every
                            // grade.
                            idx = string.Format("COMMAND_NAME[{0}]", i);
                            string grantedCommandName = s.Response[idx, j];

                            loginGradeData.CommandBitmap.Add(grantedCommandName.Replace(" ", ""));
                        }
                        #endregion

                        // Grades are appended page by page, and pages already added stay in the
                        // list when a later page fails.
                        loginGradeDataList.Add(loginGradeData);

                        #endregion
                    }

                    if (ret == SendResultType.moreData)
                    {
                        nextGrade = s.Response["NEXT_GRADE"];
                    }
                }

            } while (ret == SendResultType.moreData);

            return ret;
        }

        /// <summary>
        /// ネットデータメモリのブロック数を取得する
        /// </summary>
        /// <param name="memoryBlock">ブロック数</param>
        /// <param name="message">処理結果</param>
        /// <returns></returns>
        public bool ReadNetworkDataMemorySpec(ref byte memoryBlock, out string message)
        {
            Signal s = new Signal("ASYDL", ProcessIDs.GET);
            // Reads table 1 at index 514. The hexadecimal FDATA becomes the block count, and
            // memoryBlock is left unchanged on failure.
            s.AppendRequestAttributeRecord("SYS", "1");
            s.AppendRequestAttributeRecord("INDEX", "514");

            SendResultType result = SendSignal(s);
            message = s.ErrorMessage;
            if (result != SendResultType.normalEnd)
            {
                return false;
            }
            memoryBlock = byte.Parse(s.Response["FDATA"], NumberStyles.HexNumber);
            return true;
        }

        /// <summary>
        /// Aurora出荷時、思わぬADMINからの初期ログインにより以降ログインできない状況となる問題へ対応する機能
        /// </summary>
        /// <returns></returns>
        public bool AuroraLoginControl()
        {
            bool retValue = false;

            #region login-control読込

            Signal s = new Signal("ASYDL", ProcessIDs.GET);
            s.AppendRequestAttributeRecord("SYS", "1");
            s.AppendRequestAttributeRecord("INDEX", "534");

            if (SendSignal(s) == SendResultType.normalEnd)
            {
                // Reads table 1 index 534 from DATA (not FDATA) as a hex byte. Bit 5 clear means
                // admin login is still allowed.
                byte buf = byte.Parse(s.Response["DATA"], NumberStyles.HexNumber);

                #region アドミンログインが許可されているとき、ADMINからのログインを不許可にする
                if ((buf >> 5 & 0x01) == 0)
                {
                    #region Login-control書込

                    Signal ss = new Signal("ASYDL", ProcessIDs.SET);
                    ss.AppendRequestAttributeRecord("SYS", "1");
                    ss.AppendRequestAttributeRecord("INDEX", "534");
                    // Adding 0x20 sets bit 5, which was just found clear, so no other bit changes.
                    // For example, 0x41 is written back as "61".
                    var data = string.Format("{0:X2}", buf + (0x20));
                    ss.AppendRequestAttributeRecord("DATA", data);

                    if (SendSignal(ss) == SendResultType.normalEnd)
                    {
                        // Returns true only when the bit had to be set and the write succeeded. If
                        // the bit was already set, or the read failed, the result is false.
                        retValue = true;
                    }
                    #endregion
                }
                #endregion
            }
            #endregion

            return retValue;
        }

        /// <summary>
        /// PBX情報をKeyValuePairのディクショナリで取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPbxPropertiesDictionary()
        {

            // Returns null unless Login has succeeded, so callers must check for null. The values
            // come from the last ReadPbxInformation, so they are only current after a full read.
            if (!Logined)
            { return null; }

            // Every value is turned into a string for display. phpbi is shown as two hex digits,
            // and PBUS over IP shows True for any non-zero value.
            return new Dictionary<string, string>
                {
                    { "Used PBX Type",        ConnectedPbxInformation.UsedPbxType.ToString() },
                    { "PBX Type",             ConnectedPbxInformation.PbxType.ToString() },
                    { "PBX Sub Type",         ConnectedPbxInformation.PbxSubType.ToString() },
                    { "Platform",             ConnectedPbxInformation.PbxPlatform.ToString() },
                    { "Platform Sub Type",    ConnectedPbxInformation.PbxPlatFormSubType.ToString() },
                    { "Super MC/MG",          ConnectedPbxInformation.SuperMcMgMode.ToString() },
                    { "Format ID",            ConnectedPbxInformation.SysData.FormatId.ToString() },
                    { "IMAT Issue",           ConnectedPbxInformation.ImatIssueString },
                    { "Fusion Point Code",    AsydlFpc.ToString() },
                    { "NCN Service",          ConnectedPbxInformation.NcnSrv.ToString() },
                    { "Hotel/Motel",          ConnectedPbxInformation.SysData.IsHotelMotel.ToString() },
                    { "SR-MGC",               ConnectedPbxInformation.IsSrMgc.ToString() },
                    { "Office Name",          ConnectedPbxInformation.SysData.OfficeName },
                    { "PBUS over IP",         (ConnectedPbxInformation.SysData.PbusOverIp != 0).ToString() },
                    { "Release Type",         ConnectedPbxInformation.ReleaseType.ToString() },
                    { "phpbi",                ConnectedPbxInformation.SysData.Phpbi.ToString("X2") },
                    { "LP",                   ConnectedPbxInformation.SysData.SelfNodeLp.ToString() },
                    { "Trunk Number Expansion",    this.TkExpansionEnabled.ToString() },
                    { "Processor Class",      ConnectedPbxInformation.SysData.PbxProcessorClass },
                    { "Unit to be Redundant",      ConnectedPbxInformation.UnitToBeRedundant },
                    { "Monitor Guests from Host",      ConnectedPbxInformation.MonitorGuestsFromHost.ToString() },
                    { "Geographic Redundancy", ConnectedPbxInformation.SysData.IsGeographicRedundancy.ToString() },
                    { "Cloud Type", ConnectedPbxInformation.CloudType }
                };
        }
        /// <summary>
        /// PBX共通数値に関する情報をKeyValuePairのディクショナリで取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPbxCommonAttributeLimitationDictionary()
        {

            if (!Logined)
            { return null; }

            SysData d = this.ConnectedPbxInformation.SysData;

            List<string> effectiveStationDigitList = new List<string>();
            // Checks every station digit length from MIN_STN_DIG to MAX_STN_DIG inclusive and
            // lists only those SysData accepts, comma separated.
            for (int i = SysData.MIN_STN_DIG; i <= SysData.MAX_STN_DIG; i++)
            {
                if (d.IsStnLengthValid(i)) { effectiveStationDigitList.Add(i.ToString()); }
            }

            List<int> effectiveLpList = new List<int>();
            // Enumerable.Range(0, 31) covers LP numbers 0 through 30; the ones SysData marks
            // effective are listed.
            foreach (int lpIndex in Enumerable.Range(0, 31))
            {
                if (d.IsLpEffectiveValue(lpIndex)) { effectiveLpList.Add(lpIndex); }
            }

            // Each range is shown as the class minimum and this PBX's maximum, for example "1 -
            // 64" when MinTn is 1 and MaxTn is 64.
            return new Dictionary<string, string>
                {
                    { "Tenant Number",          string.Format("{0} - {1}", SysData.MinTn, d.MaxTn ) },
                    { "Attendant Number",       string.Format("{0} - {1}", SysData.MinAttn, d.MaxAttn ) },
                    { "Station Digit",          string.Join(", ", effectiveStationDigitList.ToArray() ) },
                    { "External Route Number",  string.Format("{0} - {1}", SysData.MinExtRt, d.MaxExtRt ) },
                    { "Module Group",           string.Format("{0} - {1}", SysData.MinMg, d.MaxMg ) },
                    { "Effective LP Number",    string.Join(", ", effectiveLpList ) }
                };
        }

        /// <summary>
        /// PBXに搭載された装置の情報をKeyValuePairのディクショナリで取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetProcessorSystemMountsDictionary()
        {
            if (!Logined)
            { return null; }

            Dictionary<string, string> retDictionary = new Dictionary<string, string>
            {
                { "Dualable",        this.ConnectedPbxInformation.SysData.Dualable.ToString() },
                { "Dualed",        this.ConnectedPbxInformation.SysData.Dualed.ToString() }
            };

            // Each processor key is upper-cased, and Value[0] and Value[1] give the mount state in
            // system 0 and system 1, so every list must hold at least two entries.
            foreach (KeyValuePair<SysData.PbxProcessors, List<bool>> processorMount in this.ConnectedPbxInformation.SysData.PbxProcessorSystemMounts)
            {
                bool isEffectiveValue = true;
                string key = processorMount.Key.ToString().ToUpper();
                // For LP keys, the digits after "LP" are parsed as the LP number, for example
                // "LP3" gives 3, and its effectiveness is checked. Every other processor is
                // reported as effective.
                if (key.StartsWith("LP"))
                {
                    isEffectiveValue = this.ConnectedPbxInformation.SysData.IsLpEffectiveValue(int.Parse(key.Substring(2)));
                }
                retDictionary.Add(key
                    , string.Format("System0={0}, System1={1}, Effective={2}"
                    , processorMount.Value[0]
                    , processorMount.Value[1]
                    , isEffectiveValue));
            }
            return retDictionary;
        }

        /// <summary>
        /// GeographicRedundancy情報をKeyValuePairのディクショナリで取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetGeograInfoDictionary()
        {
            if (!Logined)
            { return null; }

            // Shows the kind, operating mode and number of this node's own MGC.
            Dictionary<string, string> retDictionary = new Dictionary<string, string>
            {
                {"MGC Kind", this.ConnectedPbxInformation.SysData.GeograInfo.SelfMgcData.MgcKind.ToString()},
                {"Operating Mode", this.ConnectedPbxInformation.SysData.GeograInfo.SelfMgcData.OperatingMode.ToString() },
                {"Self MGC Number", this.ConnectedPbxInformation.SysData.GeograInfo.SelfMgcData.MgcNumberString }
            };

            List<string> geoRemoteStringList = new List<string>();
            // Each regulated MGC is shown as "Kind(Mode)", and the entries are joined with commas
            // into a single value.
            foreach (SysData.GeographicRedundancyInfomation.MgcData mgcData in this.ConnectedPbxInformation.SysData.GeograInfo.OfficeDataChangeRegulationList)
            {
                geoRemoteStringList.Add(string.Format("{0}({1})", mgcData.MgcKind.ToString(), mgcData.OperatingMode.ToString()));
            }
            retDictionary.Add("Office Data Change Regulation", string.Join(", ", geoRemoteStringList.ToArray()));

            return retDictionary;
        }

        /// <summary>
        /// 指定されたコマンドインターフェースを指定された順に送信する
        /// </summary>
        /// <param name="requestDocument">送信データするコマンド情報入りのXML</param>
        /// <param name="message">送信失敗時の理由</param>
        /// <returns></returns>
        public bool SendCommandInterfaces(XmlDocument requestDocument, out string message)
        {
            // The success text is set first and replaced only on failure, so a document with no
            // child elements returns true with that text.
            message = Properties.Resources.MessageSendCommandInterfacesSucceeded;

            XmlAttribute attrDefaultFpc = requestDocument.DocumentElement.GetAttributeNode("defaultFpc");
            // The root's defaultFpc and defaultInterval apply to every signal element that does
            // not override them. A missing attribute means 0, and the interval is a sleep in
            // milliseconds.
            byte defaultFpc = attrDefaultFpc == null ? (byte)0 : byte.Parse(attrDefaultFpc.Value);

            XmlAttribute attrDefaultInterval = requestDocument.DocumentElement.GetAttributeNode("defaultInterval");
            int defaultInterval = attrDefaultInterval == null ? 0 : int.Parse(attrDefaultInterval.Value);

            // Child elements are sent in document order, and replay stops at the first one that
            // gets no response or throws.
            foreach (XmlElement signalElement in requestDocument.DocumentElement.SelectNodes("*"))
            {
                string sid = signalElement.GetAttribute("id");
                try
                {
                    SendResultType sendResult = this.sendCommandInterface(signalElement, defaultFpc, defaultInterval);
                    // Any result that still counts as a received response lets replay continue,
                    // even if it is an error reply; the check is left to
                    // Signal.IsResponseReceived.
                    if (Signal.IsResponseReceived(sendResult) == false)
                    {
                        message = sendResult.ToString();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from parsing or sending are reported with the element's id, the
                    // exception type name and its text.
                    message = string.Format("{0} {1} {2}", sid, ex.GetType().Name, ex.Message);
                    return false;
                }
            }

            return true;
        }

        private SendResultType sendCommandInterface(XmlElement signalElement, byte fpc, int interval)
        {
            // Each signal element must have a request child; without one, reqElement is null and
            // the next line throws, which the caller reports for that id.
            XmlElement reqElement = (XmlElement)signalElement.SelectSingleNode("request");
            XmlAttribute attrFpc = reqElement.GetAttributeNode("fpc");
            if (attrFpc != null)
            {
                fpc = byte.Parse(attrFpc.Value);
            }
            // The process attribute must be a ProcessIDs name exactly as spelled in the enum, or
            // Enum.Parse throws.
            ProcessIDs processID = (ProcessIDs)(Enum.Parse(typeof(ProcessIDs), reqElement.GetAttribute("process")));
            ushort objectId = 0;
            string signalName;
            // An objectSignal element takes its name from the CDL lookup of its hexadecimal
            // objectId at the PBX format. Any other element is named after its process.
            if (signalElement.Name == "objectSignal")
            {
                objectId = ushort.Parse(reqElement.GetAttribute("objectId"), NumberStyles.HexNumber);
                signalName = Signal.DefaultCdlProcessor.GetSignalName(objectId, this.ConnectedPBX.FormatID, processID, false);
            }
            else
            {
                signalName = processID.ToString();
            }
            Signal s = new Signal(signalName, processID, fpc, this.ConnectedPBX.FormatID);

            XmlNode reqPartElement = reqElement.SelectSingleNode("*");
            if (reqPartElement != null)
            {
                // In the separated form, every attribute except those of type VOID is added by
                // name, and each one must carry parsedValue.
                if (reqPartElement.Name == "separatedIndividualPart")
                {
                    foreach (XmlElement attrElement in reqPartElement.SelectNodes("attribute[@type!='VOID']"))
                    {
                        XmlAttribute attrParsedValue = attrElement.GetAttributeNode("parsedValue");
                        if (attrParsedValue == null)
                        {
                            throw new SignalException("separatedIndividualPart/attribute needs @parsedValue");
                        }
                        s.AppendRequestAttributeRecord(attrElement.GetAttribute("name"), attrParsedValue.Value);
                    }
                }
                else
                {
                    //エンストリップ前のバイト列は sendfpc|0|formatid|0|processid|0|0|objectIdL|objectIdH であること
                    List<byte> requestBytes = new List<byte> { s.SendFPC, 0x00, s.FormatID, 0x00, (byte)processID, 0x00, 0x00 };
                    // For object signals the object ID is added low byte first, so 0x1234 adds
                    // 0x34 then 0x12.
                    if (Signal.IsObjectSignal(processID))
                    {
                        requestBytes.Add((byte)(objectId & 0xff));
                        requestBytes.Add((byte)((objectId >> 8) & 0xff));
                    }
                    // Newlines become spaces and double spaces are collapsed once before splitting
                    // on single spaces. An empty token, for example from a leading space, makes
                    // byte.Parse throw, and the caller reports that as this element's failure.
                    string[] hexValues = reqElement.InnerText.Replace("\n", " ").Replace("  ", " ").Split(' ');
                    foreach (string hexValue in hexValues)
                    {
                        requestBytes.Add(byte.Parse(hexValue, NumberStyles.HexNumber));
                    }
                    // The header and the payload bytes are passed through EnstripBytes before they
                    // are set as the request.
                    s.SetRequestBytes(Signal.EnstripBytes(requestBytes).ToArray());
                }
            }

            SendResultType sendResult;
            // Sent on the current thread, so replay runs without the message pumping used by the
            // background path.
            sendResult = this.SendSignalByCurrentThread(s);
            XmlAttribute attrInterval = signalElement.GetAttributeNode("interval");
            if (attrInterval != null)
            {
                interval = int.Parse(attrInterval.Value);
            }
            // The element's own interval overrides the default, and the wait happens after every
            // send, successful or not.
            System.Threading.Thread.Sleep(interval);
            return sendResult;
        }
    }
}
