/*
 * Holds one PBX's connection settings as editable strings and converts them to and from the
 * NativeMethods.PbxProfile structure: the profile constructor reads a profile in, and the Profile
 * property builds a new one from the fields. Only the fields belonging to the selected connection
 * type are carried across in either direction, and the Is*Connect properties decide which type
 * that is by comparing ConnectType with the enum's decimal text. The IsValid* members each check
 * one field and return a resource error message, or an empty string when the field passes.
 * IsValidFpc, IsValidIpAddress and IsValidTcpPort also rewrite their field into a normalized form,
 * so reading them changes the object. CreateMutexForLogin builds a machine-wide named mutex from
 * PbxName and the current Windows user.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net;

namespace PbxCommunicator.DataController
{
    public class PbxData
    {
        public string PbxName;              // 交換機名称
        public string Fug;                  // 付加装置群番号
        public string Fpc;                  // 付加装置番号
        public string ConnectType;          // 接続方式
        public string IpAddress;            // IPアドレス
        public string TcpPort;              // TCPポート番号
        public string SerialPort;           // シリアルポート
        public string Speed;                // 通信速度
        public string Modem;                // モデム名
        public string Phone;                // 電話番号
        public string PbxClass;             // 交換機クラス
        public string Ipv6Address;          // IPv6アドレス

        #region 構造
        public PbxData()
        {
            Clear();
        }
        /// <summary>
        /// Copies a native profile into the string fields; ConnectionType is stored as its decimal
        /// text (a uint such as 2 becomes "2"), which is the same form the Is*Connect properties
        /// compare against.
        /// </summary>
        public PbxData(NativeMethods.PbxProfile profile)
        {
            PbxName = profile.Alias;
            Fug = profile.Fug;
            Fpc = profile.Fpc;
            ConnectType = profile.ConnectionType.ToString();

            // 各接続タイプの項目を設定する
            SerialPort = string.Empty;
            // The serial and IPv4/IPv6 fields are reset before the branch so that only the
            // matching connection type leaves values in them.
            Speed = string.Empty;
            IpAddress = string.Empty;
            TcpPort = string.Empty;
            Ipv6Address = string.Empty;

            if (profile.ConnectionType.Equals((uint)ConnectionType.SerialDirect))
            {
                SerialPort = profile.SerialPort;
                Speed = profile.Speed;
            }
            else if (profile.ConnectionType.Equals((uint)ConnectionType.SerialDialup))
            {
                Modem = profile.Modem;
                Phone = profile.Phone;
            }
            else if (profile.ConnectionType.Equals((uint)ConnectionType.TcpIp))
            {
                IpAddress = profile.IpAddress;
                TcpPort = profile.TcpPort;
            }
            else if (profile.ConnectionType.Equals((uint)ConnectionType.TcpIpv6))
            {
                Ipv6Address = profile.Ipv6Address;
                TcpPort = profile.TcpPort;
            }
            PbxClass = profile.ClassName;
        }
        #endregion

        #region プロパティ


        // 交換機情報(PbxProfile構造体)
        public NativeMethods.PbxProfile Profile
        {
            get
            {
                NativeMethods.PbxProfile ret = new NativeMethods.PbxProfile();
                ret.Alias = PbxName;
                ret.Fug = Fug;
                ret.Fpc = Fpc;
                // ConnectType must hold a plain decimal number here; uint.Parse throws on an empty
                // or non-numeric value, for example right after Clear().
                ret.ConnectionType = uint.Parse(ConnectType);
                ret.SerialPort = string.Empty;
                ret.Speed = string.Empty;
                ret.IpAddress = string.Empty;
                ret.TcpPort = string.Empty;
                ret.Ipv6Address = string.Empty;
                // 各接続設定を設定する
                if (IsSerialDirectConnect)
                {
                    ret.SerialPort = SerialPort;
                    ret.Speed = Speed;
                }
                else if (IsSerialDialupConnect)
                {
                    ret.Modem = Modem;
                    ret.Phone = Phone;
                }
                else if (IsTcpIpConnect)
                {
                    ret.IpAddress = IpAddress;
                    ret.TcpPort = TcpPort;
                }
                else if (IsTcpIpv6Connect)
                {
                    ret.Ipv6Address = Ipv6Address;
                    ret.TcpPort = TcpPort;
                }
                ret.ClassName = PbxClass;

                return ret;
            }
        }

        /// <summary>
        /// Sets all twelve fields to empty strings, which also makes IsEmpty true.
        /// </summary>
        public void Clear()
        {
            PbxName = string.Empty;
            Fug = string.Empty;
            Fpc = string.Empty;
            ConnectType = string.Empty;
            IpAddress = string.Empty;
            TcpPort = string.Empty;
            SerialPort = string.Empty;
            Speed = string.Empty;
            Modem = string.Empty;
            Phone = string.Empty;
            PbxClass = string.Empty;
            Ipv6Address = string.Empty;

        }

        public bool IsEmpty
        {
            // Emptiness is judged by the name alone; the other fields are ignored.
            get { return string.IsNullOrEmpty(PbxName); }
        }

        // 交換機名称が正しいか確認し、エラーメッセージを生成する
        public string IsValidPbxName
        {
            get
            {
                if (string.IsNullOrEmpty(PbxName))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }

                System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");
                // Length is counted in Shift_JIS bytes, not characters, so a full-width character
                // counts as 2 and at most 8 of them fit in the 16-byte limit.
                if (sjisEnc.GetByteCount(PbxName) > 16)
                {
                    return PbxCommunicator.Properties.Resources.ErrorLengthOver;
                }
                byte[] bs = sjisEnc.GetBytes(PbxName);
                // Characters that Shift_JIS cannot represent come back as a replacement when
                // decoded, so a mismatch with the input means the name holds an unencodable
                // character.
                string reverseString = sjisEnc.GetString(bs);       // 変換後の文字列
                if(PbxName != reverseString)
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }
                List<char> notAllowChars = new List<char>(Path.GetInvalidFileNameChars());
                // Beyond the characters invalid in file names, space, comma, period, semicolon and
                // DEL are also refused.
                notAllowChars.AddRange(new char[] { ' ', ',' ,'.' ,';' ,'\x7F'});
                              
                if (PbxName.IndexOfAny(notAllowChars.ToArray()) >= 0)
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }
                // システムで使用できないワードは利用しない
                if (IsSystemErrWord(PbxName))
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }
                    
                return string.Empty;
            }
        }

        // 付加装置群番号が正しいか確認し、エラーメッセージを生成する
        public string IsValidFug
        {
            get
            {
                if (string.IsNullOrEmpty(Fug))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUnselection;
                }

                return string.Empty;
            }
        }

        // 付加装置番号が正しいか確認し、エラーメッセージを生成する
        public string IsValidFpc
        {
            get
            {
                if (string.IsNullOrEmpty(Fpc))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }
                else if(Fpc.Length > 3)
                {
                    return PbxCommunicator.Properties.Resources.ErrorLengthOver;
                }
                uint num;
                if (uint.TryParse(Fpc, out num))
                {
                    // Accepted range is 0 to 253; a negative value such as "-1" fails uint parsing
                    // and is reported as a restricted character instead.
                    if (num > 253)
                    {
                        return string.Format(PbxCommunicator.Properties.Resources.ErrorOutsideRange, 0, 253);
                    }
                    // Reading this property rewrites Fpc into its canonical form, e.g. "007"
                    // becomes "7".
                    Fpc = num.ToString();
                }
                else
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }

                return string.Empty;
            }
        }

        // 接続方法が正しいか確認し、エラーメッセージを生成する
        public string IsValidConnection
        {
            get
            {
                if (string.IsNullOrEmpty(ConnectType))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUnselection;
                }

                return string.Empty;
            }
        }

        // IPアドレスが正しいか確認し、エラーメッセージを生成する
        public string IsValidIpAddress
        {
            get
            {
                if (string.IsNullOrEmpty(IpAddress))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }

                // Each of the four groups is limited to 1 to 3 digits; the range is enforced by
                // the byte parsing below.
                Regex rx = new Regex(@"^(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})$");
                Match match = rx.Match(IpAddress);
                if (match.Success)
                {
                    List<byte> num = new List<byte>();
                    // Groups[0] is the whole match, so this loop visits only the four octet
                    // groups, indices 1 to 4.
                    for (int i = 1; i < match.Groups.Count; ++i)
                    {
                        byte n;
                        if (!byte.TryParse(match.Groups[i].Value, out n))
                        {
                            return string.Format(PbxCommunicator.Properties.Resources.ErrorOutsideRange, 0, 255);
                        }
                        num.Add(n);
                    }
                    IpAddress = string.Format("{0}.{1}.{2}.{3}", num[0], num[1], num[2], num[3]);
                }
                else
                {
                    return PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
                }
                return string.Empty;

            }
        }

        // IPv6アドレスが正しいか確認し、エラーメッセージを生成する
        public string IsValidIpv6Address(string Ipv6Address_Data)
        {

            if (string.IsNullOrEmpty(Ipv6Address_Data))
            {
                return PbxCommunicator.Properties.Resources.ErrorUninput;
            }

            if (Ipv6Address_Data.Contains(":"))
            {
                Regex rx = new Regex(@"(^[:0-9A-Fa-f]+$)");

                if(rx.Match(Ipv6Address_Data).Success)
                {
                    // Expands a leading or trailing "::" first; any input still starting with a
                    // colon afterwards, such as ":1:2:3:4:5:6:7:8", is refused.
                    string ColonReplaceData = ReplaceColondata(Ipv6Address_Data);

                    if (ColonReplaceData.StartsWith(":") == true)
                    {
                        return PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
                    }

                    IPAddress ipAddr;

                    if(IPAddress.TryParse(ColonReplaceData, out ipAddr) == true)
                    {
                        // The unspecified address "::" is refused even though it parses. For "::"
                        // the helper returns "::0", which parses to IPv6Any and so lands here.
                        if(IPAddress.IPv6Any.Equals(ipAddr) == false)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
                        }
                    }
                    else
                    {
                        return PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
                    }
                }
                else
                {
                    return PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
                }
            }
            else
            {
                return  PbxCommunicator.Properties.Resources.ErrorFormatInvalid;
            }
        }

        /// <summary>
        /// Puts an explicit 0 group in place of a "::" that sits at either end of the address.
        /// Split count 9 means eight real groups plus one extra empty element from the end "::",
        /// e.g. "::1:2:3:4:5:6:7" splits into 9 parts and becomes "0:1:2:3:4:5:6:7"; otherwise the
        /// "::" is kept and a 0 is added beside it, e.g. "::1" becomes "0::1".
        /// </summary>
        public string ReplaceColondata(string Ipv6Address_Data)
        {
            string[] colondata = Ipv6Address_Data.Split(':');

            string ColonReplaceData = Ipv6Address_Data;

            //一番左の要素長が0の場合は、コロンを書き換える
            if(Ipv6Address_Data.StartsWith("::"))
            {
                if (colondata.Length == 9)
                {
                    // string.Replace rewrites every "::" in the text, not only the leading one.
                    ColonReplaceData = Ipv6Address_Data.Replace("::", "0:");
                }
                else
                {
                    ColonReplaceData = Ipv6Address_Data.Replace("::", "0::");
                }
            }

            // This branch also works from the original input, so when an address both starts and
            // ends with "::" only this rewrite is returned.
            if(Ipv6Address_Data.EndsWith("::") == true)
            {
                if (colondata.Length == 9)
                {
                    ColonReplaceData = Ipv6Address_Data.Replace("::", ":0");
                }
                else
                {
                    ColonReplaceData = Ipv6Address_Data.Replace("::", "::0");
                }
            }

            return ColonReplaceData;
        }

        // TCPポート番号が正しいか確認し、エラーメッセージを生成する
        public string IsValidTcpPort
        {
            get
            {
                if (string.IsNullOrEmpty(TcpPort))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }
                else if(TcpPort.Length > 5)
                {
                    return PbxCommunicator.Properties.Resources.ErrorLengthOver;
                }
                uint num;
                if (uint.TryParse(TcpPort, out num))
                {
                    if (num > 65535)
                    {
                        return string.Format(PbxCommunicator.Properties.Resources.ErrorOutsideRange, 0, 65535);
                    }
                    // Reading this property normalizes the stored port, e.g. "08080" becomes
                    // "8080".
                    TcpPort = num.ToString();
                }
                else
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }
                return string.Empty;

            }
        }

        // 直結ポート番号が正しいか確認し、エラーメッセージを生成する
        public string IsValidSerialPort
        {
            get
            {
                if (string.IsNullOrEmpty(SerialPort))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUnselection;
                }
                return string.Empty;
            }
        }

        // 通信速度が正しいか確認し、エラーメッセージを生成する
        public string IsValidSpeed
        {
            get
            {
                if (string.IsNullOrEmpty(Speed))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUnselection;
                }
                return string.Empty;
            }
        }

        // モデム名が正しいか確認し、エラーメッセージを生成する
        public string IsValidModemName
        {
            get
            {
                if (string.IsNullOrEmpty(Modem))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }
                
                System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");
                int length = sjisEnc.GetByteCount(this.Modem);

                // Like the PBX name, the modem name is measured in Shift_JIS bytes, so 25
                // full-width characters already reach the 50-byte limit.
                if (length > 50)
                {
                    return PbxCommunicator.Properties.Resources.ErrorLengthOver;
                }

                return string.Empty;
            }
        }

        // 電話番号が正しいか確認し、エラーメッセージを生成する
        public string IsValidPhoneNumber
        {
            get
            {
                if (string.IsNullOrEmpty(Phone))
                {
                    return PbxCommunicator.Properties.Resources.ErrorUninput;
                }
                else if(Phone.Length > 50)
                {
                    return PbxCommunicator.Properties.Resources.ErrorLengthOver;
                }
                Regex rx = new Regex(@"^[0-9#\*\(\)\-\,]+$");
                Match match = rx.Match(this.Phone);

                if (!match.Success)
                {
                    return PbxCommunicator.Properties.Resources.ErrorRestrictionChar;
                }

                return string.Empty;
            }


        }

        // 選択された接続方法により判定する（連携用）
        public bool IsTcpIpConnect
        {
            // The "D" format gives the enum value as plain decimal text, the same form the profile
            // constructor stores in ConnectType.
            get { return string.Equals(ConnectType, ((int)ConnectionType.TcpIp).ToString("D")); }
        }
        public bool IsSerialDirectConnect
        {
            get { return string.Equals(ConnectType, ((int)ConnectionType.SerialDirect).ToString("D")); }
        }
        public bool IsSerialDialupConnect
        {
            get { return string.Equals(ConnectType, ((int)ConnectionType.SerialDialup).ToString("D")); }
        }
        public bool IsTcpIpv6Connect
        {
            get { return string.Equals(ConnectType, ((int)ConnectionType.TcpIpv6).ToString("D")); }
        }

        /// <summary>
        /// Splits the comma-separated resource list and compares each entry with the upper-cased
        /// input, so the check ignores the input's case. Entries must be written in upper case and
        /// without spaces around the commas to match.
        /// </summary>
        private bool IsSystemErrWord(string inputStr)
        {
            string[] systemErrWord = Properties.Resources.AliasSystemErrWord.Split(',');
            string upInputStr = inputStr.ToUpper();
            foreach(string word in systemErrWord)
            {
                if(word == upInputStr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a named mutex in the Global namespace without taking ownership, so every session
        /// on the machine shares one mutex for each pair of PBX name and user name. The caller must
        /// acquire it with WaitOne, release it and dispose of it.
        /// </summary>
        public Mutex CreateMutexForLogin()
        {
            return new Mutex(false, @"Global\" + string.Format("PCPro attempting to login to {0} by {1}", PbxName, Environment.UserName));
        }
        #endregion
    }
}
