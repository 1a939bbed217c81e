/*
 * Turns string-valued connection settings for one PBX into typed fields. The constructor sets
 * ConnectType first. It then parses only the TCP/IP fields (address, port, endpoint) or only the
 * serial fields (COM port, baud rate), leaving the other set null or zero. The two format bytes
 * are parsed in every case, and Fut is derived from Fug on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PbxCommunicator.Properties;
using PbxCommunicator.DataController;

namespace PbxCommunicator
{
    /// <summary>
    /// PBXを表すオブジェクト
    /// </summary>
    public class PBX
    {
        #region public
        /// <summary>
        /// PBX名
        /// </summary>
        public readonly string PbxName;
        /// <summary>
        /// 接続先情報
        /// </summary>
        public readonly string ConnectType;
        /// <summary>
        /// IPアドレス
        /// </summary>
        public readonly IPAddress IPAddress;
        /// <summary>
        /// ポート番号
        /// </summary>
        public readonly Int32 Port;
        /// <summary>
        /// COMポート番号(COM1など)
        /// </summary>
        public readonly string ComPort;
        /// <summary>
        /// ボーレート
        /// </summary>
        public readonly int Baudrate;

        /// <summary>
        /// IPアドレスとポートをまとめたもの
        /// </summary>
        public readonly IPEndPoint IPEndPoint;
        /// <summary>
        /// フォーマットコード(論理通信ID)
        /// </summary>
        public readonly byte Fpc;
        /// <summary>
        /// システムユニットID
        /// </summary>
        public readonly byte Fug;
        /// <summary>
        /// フォーマットID
        /// </summary>
        public Byte FormatID = 1;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PBX(string pbxName, string connType, string ipAddress, string port, string comPort, string baudrate, string fpc, string fug)
        {
            this.PbxName = pbxName;
            this.ConnectType = connType;
            // ConnectType must already be set here, because IsTcpIpConnect and
            // IsSerialDirectConnect compare against it.
            if (this.IsTcpIpConnect)
            {
                //IPアドレス
                var ipAddDetails = new List<byte>();
                foreach (var ipItem in ipAddress.Split('.'))
                {
                    ipAddDetails.Add(byte.Parse(ipItem));
                }
                this.IPAddress = new IPAddress(ipAddDetails.ToArray());
                this.Port = int.Parse(port);
                //IPエンドポイント
                this.IPEndPoint = new IPEndPoint(this.IPAddress, this.Port);
            }
            else if (this.IsSerialDirectConnect)
            {
                this.ComPort = comPort;
                this.Baudrate = int.Parse(baudrate);
            }
            
            // Parsed even when ConnectType matches neither type; a null, non-numeric or above-255
            // value throws.
            this.Fpc = byte.Parse(fpc);
            this.Fug = byte.Parse(fug);
        }

        /// <summary>
        /// 論理系ID
        /// </summary>
        public byte Fut
        {
            // Shifts Fug left three bits and keeps the low eight, e.g. Fug 3 gives 24 and Fug 32
            // gives 0.
            get { return (byte)(Fug << 3); }
        }

        /// <summary>
        /// IP接続の場合はTRUE
        /// </summary>
        public bool IsTcpIpConnect
        {
            // ConnectType must equal the enum's integer value as plain decimal text; padded or
            // zero-prefixed forms do not match.
            get { return string.Equals(this.ConnectType, ((int)ConnectionType.TcpIp).ToString("D")); }
        }

        /// <summary>
        /// シリアル直結の場合はTRUE
        /// </summary>
        public bool IsSerialDirectConnect
        {
            get { return string.Equals(this.ConnectType, ((int)ConnectionType.SerialDirect).ToString("D")); }
        }

        #endregion
    }
}
