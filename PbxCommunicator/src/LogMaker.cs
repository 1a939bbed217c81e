/*
 * Builds the text of operation log lines. Headers come from a function name, a menu-style event
 * name and an optional user. Footers come from either a success flag with detail text or a
 * SendSignalResult. Event names lose their access-key markup first, through
 * GetAccessKeyRemovedString or the same steps repeated inline in MakeOpLogHeader. The
 * SendSignalResult footer overload formats its error fields and then hands off to the bool
 * overload.
 */
using System;

namespace PbxCommunicator
{
    /// <summary>
    /// ログを作成するクラス
    /// </summary>
    public static class LogMaker
    {
        /// <summary>
        /// ログのボーダーテキスト
        /// </summary>
        public const string Border = "------------------------------";

        /// <summary>
        /// 操作ログのヘッダを作成する
        /// </summary>
        /// <param name="funcName">機能名</param>
        /// <param name="eventName">操作名</param>
        /// <param name="loginUser">ログインユーザ</param>
        /// <returns></returns>
        public static string MakeHeader(string funcName, string eventName, string loginUser)
        {
            eventName = GetAccessKeyRemovedString(eventName);
            // For example funcName "Trunk", eventName "Save(&S)" and user "op1" give "Trunk Save
            // [op1]"; with no user the bracket part is left off.
            var result = string.Format("{0} {1}", funcName, eventName);

            if (!string.IsNullOrEmpty(loginUser))
            {
                result += string.Format(" [{0}]", loginUser);
            }

            return result;
        }

        /// <summary>
        /// 通知ログ用のアクセスキーを除去した文字列を取得する。
        /// </summary>
        /// <param name="source">操作イベント名</param>
        /// <returns>アクセスキーを除去した文字列</returns>
        public static string GetAccessKeyRemovedString(string source)
        {
            // Everything from "(&" onward is cut, so "Save(&S)" becomes "Save"; otherwise only
            // leading ampersands go, so "&Open" becomes "Open". A null source throws
            // NullReferenceException here.
            int bracketPos = source.IndexOf("(&");
            if (bracketPos >= 0)
            {
                return source.Substring(0, bracketPos);
            }
            else
            {
                return source.TrimStart(new char[] { '&' });
            }
        }

        /// <summary>
        /// 操作ログのヘッダを作成する
        /// </summary>
        /// <param name="cmdName">機能名</param>
        /// <param name="action">操作名</param>
        /// <param name="xmlInfo">入力情報</param>
        /// <param name="userId">ログインユーザ</param>
        /// <param name="startTime">開始時刻</param>
        /// <returns></returns>
        public static string MakeOpLogHeader(string cmdName, string action, string xmlInfo, string userId, string startTime)
        {
            int bracketPos = action.IndexOf("(&");
            if (bracketPos >= 0)
            {
                action = action.Substring(0, bracketPos);
            }
            else
            {
                action = action.TrimStart(new char[] { '&' });
            }

            var result = string.Format("{0} {1} {2}", cmdName, action, xmlInfo);

            if (!string.IsNullOrEmpty(userId))
            {
                result += string.Format(" [{0}]", userId);
            }

            // The start time and a trailing dash are appended in every case, even when startTime
            // is empty, e.g. "... [op1] 10:00:00 -".
            result += string.Format(" {0} -", startTime);

            return result;
        }

        /// <summary>
        /// ログのフッタを作成する
        /// </summary>
        /// <param name="sendSigResult">シグナル送受信結果</param>
        public static string MakeLogFooter(SendSignalResult sendSigResult)
        {
            // On failure the line holds the Abend text, then command.process, then Sts in at least
            // two and Errn in at least four uppercase hex digits, with Message on a new line. For
            // example Sts 5 and Errn 26 give "05:001A".
            if (sendSigResult.Value)
            {
                //正常終了
                return Properties.Resources.NormalEnd;
            }
            else
            {
                //AB終了
                return string.Format("{0}\t{1}.{2}\t{3, 0:X2}:{4, 0:X4}\n{5}", Properties.Resources.Abend, sendSigResult.Command, sendSigResult.Process, sendSigResult.Sts, sendSigResult.Errn, sendSigResult.Message);
            }
        }

        /// <summary>
        /// 操作ログのフッタを作成する
        /// </summary>
        /// <param name="isNormalEnd">正常終了か</param>
        /// <param name="detail">エラー詳細</param>
        /// <returns></returns>
        public static string MakeOpLogFooter(bool isNormalEnd, string detail)
        {
            var result = isNormalEnd ? Properties.Resources.NormalEnd : Properties.Resources.Abend;

            // A tab separates the result word from detail only when detail is non-empty, so
            // success yields the bare NormalEnd text.
            return string.Format("{0}{1}", result, string.IsNullOrEmpty(detail) ? string.Empty : "\t" + detail);
        }

        /// <summary>
        /// 操作ログのフッタを作成する
        /// </summary>
        /// <param name="sendSignalResult">操作結果</param>
        /// <returns></returns>
        public static string MakeOpLogFooter(SendSignalResult sendSignalResult)
        {
            // Detail is built only on failure, and CRLF pairs in Message are reduced to LF.
            var detail = sendSignalResult.Value ? string.Empty : string.Format("{0:X2}:{1:X4}\t{2}", sendSignalResult.Sts, sendSignalResult.Errn, sendSignalResult.Message.Replace("\r\n", "\n"));

            return MakeOpLogFooter(sendSignalResult.Value, detail);
        }
    }
}
