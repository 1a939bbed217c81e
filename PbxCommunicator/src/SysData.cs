/*
 * Requests the system data signal from the connected switch and decodes its hex-encoded response
 * fields into properties. Read and ReadByCurrentThread both send the signal through the static
 * PbxConnection, which must be set beforehand, and they parse the response only on a normal end.
 * Parsing walks the SYSTEM_INFORMATION bytes in a fixed order, then the PBX_TYPE_INF bytes, then
 * OFFICE_NAME. The helper methods rely on properties that are set earlier in that walk (Phpbi,
 * SelfNodeLp, SrMgcInfo). Derived members such as MaxStnDig, AdjustedMaxMg, IsLpEffectiveValue and
 * IsGeographicRedundancy are computed from the stored raw values whenever they are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Collections;
using PbxCommunicator.SignalProcessor;


namespace PbxCommunicator
{
	public class SysData
	{
		#region 定数
        /// <summary>
        /// 常に存在する可能性のある最低のTN値
        /// </summary>
        public const int MinTn = 1;
        /// <summary>
        /// 常に存在する可能性のある最低のATTN値
        /// </summary>
        public const int MinAttn = 1;
        /// <summary>
        /// Keeps bits 0..5 of the station-digit byte, where bit n set means an (n+1)-digit number
        /// is allowed.
        /// </summary>
        protected int validStnBmp;
        /// <summary>
        /// ハント番号最大桁数
        /// </summary>
        public const int MAX_STN_DIG = 6;
        /// <summary>
        /// ハント番号最小桁数
        /// </summary>
        public const int MIN_STN_DIG = 1;
        /// <summary>
        /// 常に存在する可能性のある最低のEXT_RT値
        /// </summary>
        public const int MinExtRt = 1;
        /// <summary>
        /// EXT_RTの最大値制限
        /// </summary>
        public const int MAX_EXT_RT_LIMIT = 899;

        /// <summary>
        /// プライマリ五項目で設定できる最低のMG値
        /// </summary>
        public const int MinMg = 0;
		#endregion
		
		#region Members
		/// <summary>
		/// SysDataを保持します。
		/// </summary>
		public static PBXConnection PbxConnection;
		/// <summary>
		/// 実装されているLPの一覧
		/// </summary>
		protected List<int> effectiveLpValueList = new List<int>();
		#endregion

		#region Method
		/// <summary>
		/// SP LP CMP プロセッサ情報を取得します。
		/// </summary>
        public SendResultType Read(out string message)
		{
            byte sts; ushort errn;
            // Sends through the background path to the connected unit's FPC, and drops the status
            // and error codes from the failure result.
            return this.Read(PbxConnection.ConnectedPBX.Fpc, out message, out sts, out errn, true);
		}
        /// <summary>
        /// readByBackground chooses between the queued send and a send on the calling thread. On
        /// failure the signal's error details are copied out and the properties keep their previous
        /// values.
        /// </summary>
        public SendResultType Read(byte sendFpc, out string message, out byte sts, out ushort errn, bool readByBackground)
        {
            message = String.Empty;
            sts = 0;
            errn = 0;
            Signal signal = new Signal("SYS_DATA", ProcessIDs.SYS_DATA);
            signal.SendFPC = sendFpc;
            SendResultType ret =
                readByBackground ?
                PbxConnection.SendSignal(signal) :
                PbxConnection.SendSignalByCurrentThread(signal);
            if (ret != SendResultType.normalEnd)
            {
                message = signal.ErrorMessage;
                sts = signal.Sts;
                errn = signal.Errn;
                return ret;
            }

            this.parseSysDataContents(signal);

            return ret;
        }
        /// <summary>
        /// システム情報を同期的に取得します。
        /// </summary>
        public SendResultType ReadByCurrentThread(out string message, out byte sts, out ushort errn)
        {
            message = String.Empty;
            sts = 0;
            errn = 0;
            // Unlike the overload taking sendFpc, this path leaves SendFPC at the Signal's
            // default.
            Signal signal = new Signal("SYS_DATA", ProcessIDs.SYS_DATA);

            SendResultType ret = PbxConnection.SendSignalByCurrentThread(signal);
            if (ret != SendResultType.normalEnd)
            {
                message = signal.ErrorMessage;
                sts = signal.Sts;
                errn = signal.Errn;
                return ret;
            }

            this.parseSysDataContents(signal );

			return ret;
		}
        /// <summary>
        /// Any missing response key or malformed hex throws out of here, and properties set before
        /// the failure keep their new values.
        /// </summary>
        private void parseSysDataContents(Signal sysDataSignal)
        {
            this.FormatId = byte.Parse(sysDataSignal.Response["$FORMAT_ID"]);
            //SYSTEM_INFORMATION 取得タイプ(例) "FE015DFF021000020B240124000001FFFF"
            byte[] SInfoByteArray = new byte[32];
            // Converts the first 64 hex characters into 32 bytes, two characters per byte. A
            // shorter string makes Substring throw.
            for (int i = 0; i < SInfoByteArray.Length; i++)
                SInfoByteArray[i] = byte.Parse(sysDataSignal.Response["SYSTEM_INFORMATION"].Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(SInfoByteArray)))
            {
                // A raw byte of 0 gives -1 here. The later fields take 27 of the 32 bytes.
                this.MaxMg = reader.ReadByte() - 1;
                this.MaxTn = reader.ReadByte();
                this.MaxAttn = reader.ReadByte();
                this.validStnBmp = reader.ReadByte() & 0x3F;
                // BinaryReader reads little-endian, so bytes 0x10 0x00 give 16.
                this.MaxExtRt = reader.ReadUInt16();
                this.IsHotelMotel = ((reader.ReadByte() & 1) == 1);
                this.Phpbi = reader.ReadByte();
                // Subtraction binds tighter than shift, so this is (Phpbi - 0x30) >> 1. For
                // example, 0x34 gives 2, and values below 0x30 give 0.
                this.SelfNodeLp = (byte)(this.Phpbi >= 0x30 ? (this.Phpbi - 0x30 >> 1) : 0);
                reader.BaseStream.Position++;	// RFU
                this.Note3 = reader.ReadByte();
                this.SrMgcInfo = reader.ReadByte();
                this.HardwareInfo = reader.ReadByte();
                this.NodeInfo = reader.ReadByte();
                this.PbusOverIp = reader.ReadByte();
                this.SoftwareInfo = reader.ReadByte();
                this.OsInfo = reader.ReadByte();
                this.NcnSrv = reader.ReadByte();
                this.ReleaseType = reader.ReadByte();
                // Must run after Phpbi and SelfNodeLp are set, because the processor choice reads
                // both.
                this.SetProcessorSystemMounts(reader.ReadBytes(5));
                // Must run after SrMgcInfo is read, which happens earlier in this sequence.
                this.SetGeograInfo(reader.ReadBytes(3));
                this.CloudInfo = reader.ReadByte();				// RFU
            }
            // PBX-TYPE-INFORMATION 取得タイプ(例) "5FFF000F"
            byte[] PbxTypeInf = new byte[4];
            // Only the first three of the four parsed bytes are used below.
            for (int i = 0; i < PbxTypeInf.Length; i++)
                PbxTypeInf[i] = byte.Parse(sysDataSignal.Response["PBX_TYPE_INF"].Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(PbxTypeInf)))
            {
                this.PbxType0 = reader.ReadByte();
                this.SetLpMountingData(reader.ReadByte());
                this.SystemFlg = reader.ReadByte();
            }
            this.OfficeName = sysDataSignal.Response["OFFICE_NAME"];
        }
        /// <summary>
        /// LPの装置構成からmounting状態のLPの一覧を作成する。
        /// </summary>
        protected void SetLpMountingData(byte frmcnt)
        {
            // The byte holds four 2-bit fields, one per group of eight starting at 0, 8, 16 and
            // 24. For example, 0x0F yields {0, 4, 8, 12, 16, 24}.
            this.effectiveLpValueList.Clear();
            for (int frm = 0; frm < 31; frm += 8)
            {
                // Division binds tighter than shift, so the shift is frm/4: 0, 2, 4, 6. Field
                // values 0 and 1 both add only the group base.
                switch ((frmcnt >> frm / 4) & 3)
                {
                    case 0:
                    case 1:
                        this.effectiveLpValueList.Add(frm);
                        break;
                    case 2:
                        this.effectiveLpValueList.Add(frm + 4);
                        break;
                    case 3:
                        this.effectiveLpValueList.Add(frm);
                        this.effectiveLpValueList.Add(frm + 4);
                        break;
                }
            }
        }
        /// <summary>
        /// プロセッサ装置構成情報を取得し、プロパティにセットする。
        /// </summary>
        protected void SetProcessorSystemMounts(byte[] cpuConfig)
        {
            List<int> numList = new List<int>();
            // Splits 5 bytes into 20 two-bit values, low bits first within each byte. Value 0 is
            // the dualability flag, and values 2..19 map in order to the 18 PbxProcessors members.
            for (int i = 0; i < cpuConfig.Length; i++) for (int n = 0; n < 8; n += 2) numList.Add((cpuConfig[i] >> n) & 3);
            this.PbxProcessorSystemMounts = new Dictionary<PbxProcessors, List<bool>>();

            List<int> processorMounts = numList.Skip(2).ToList();
            foreach (PbxProcessors p in Enum.GetValues(typeof(PbxProcessors)))
            {
                // Bit 0 and bit 1 of each field become the two entries of the list. For example, x
                // = 2 gives [false, true].
                int x = processorMounts[(int)p];
                this.PbxProcessorSystemMounts.Add(p, new List<bool>() { (x & 1) == 1, (x & 2) == 2 });
            }


            this.Dualed = false;
            this.Dualable = numList.First() >= 1;
            this.PbxProcessor = null;
            this.PbxProcessorClass = "Unknown";

            // The default is not dual, with an unknown processor. Shelf value 0 copies dualability
            // straight through, and other recognised values choose a processor whose own two mount
            // bits decide Dualed.
            switch ( this.Phpbi )
            {
                case 0x00:		//=== 1-P FPC
                    this.Dualed = this.Dualable;
                    break;
                case 0x02:
                case 0x03:		//=== SP
                    this.PbxProcessor = PbxProcessors.sp;
                    this.PbxProcessorClass = "SP";
                    break;
                case 0x04:
                case 0x05:		//=== CMP
                    this.PbxProcessor = PbxProcessors.cmp;
                    this.PbxProcessorClass = "CMP";
                    break;
                default:
                    if ( 0x30 <= this.Phpbi && this.Phpbi <= 0x6d )
                    {
                        // Maps the LP slot to an enum member. For example, Phpbi 0x34 ->
                        // SelfNodeLp 2 -> 2 + 1 = 3 -> lp2, and 0x6D -> 30 -> 17 -> lp30.
                        this.PbxProcessor = (PbxProcessors)(2 + this.SelfNodeLp / 2);
                        this.PbxProcessorClass = "LP";
                    }
                    break;
            }
            // Dual operation means both mount bits of this node's processor are set, and it is
            // checked only when the system can be dualled.
            if ( this.Dualable )
                if ( this.PbxProcessor != null )
                    this.Dualed = this.PbxProcessorSystemMounts[this.PbxProcessor.Value].All(b => b);
        }
        protected void SetGeograInfo(byte[] geograInfo)
        {
            // The info is built only when SrMgcInfo is not 1 and bit 7 of the first byte is set.
            // Otherwise it stays null and IsGeographicRedundancy is false.
            this.GeograInfo = null;
            // 広域設定のSYSTEM情報上で使用しているのは$SRMGC-INFORMATION()。
            if (this.SrMgcInfo != 1 
                // サーバレス動作
                && ((geograInfo[0] >> 7) & 1) == 1)
            {
                this.GeograInfo = new GeographicRedundancyInfomation(geograInfo);
            }
        }
		#endregion

		#region Properties
		public int MaxTn { get; protected set; }
		public int MaxAttn { get; protected set; }
        /// <summary>
        /// SYSDATAから取得したハント番号の登録可能最大桁数を返します。
        /// </summary>
        public int MaxStnDig
        {
            get
            {
                // Returns the longest allowed length by scanning down from 6. For example, bitmap
                // 0x0C (bits 2 and 3) gives 4 here and 3 from MinStnDig. An empty bitmap falls
                // back to 6.
                for (int d = MAX_STN_DIG; d >= MIN_STN_DIG; d--)
                {
                    if (this.IsStnLengthValid(d)) return d;
                }
                return MAX_STN_DIG;
            }
        }
        /// <summary>
        /// SYSDATAから取得したハント番号の登録可能最小桁数を返します。
        /// </summary>
        public int MinStnDig
        {
            get
            {
                // Returns the shortest allowed length by scanning up from 1. An empty bitmap falls
                // back to 1.
                for (int d = MIN_STN_DIG; d <= MAX_STN_DIG; d++)
                {
                    if (this.IsStnLengthValid(d)) return d;
                }
                return MIN_STN_DIG;
            }
        }
        /// <summary>
        /// SYSDATAから取得したハント番号の登録可能範囲内であるかを返します。
        /// </summary>
        public bool IsStnDigValid(string stn)
        {
            return this.IsStnLengthValid(stn.Length);
        }
        /// <summary>
        /// SYSDATAから取得したハント番号の登録可能桁数であるかを返します。
        /// </summary>
        public bool IsStnLengthValid(int length)
        {
            // PBX-SPEC 4.9.7.1 AIM: ステーション・ハント番号 [STN]
            // ビット番号：　プライマリ５項目のみ登録可能：HASG-SM によって登録可能：７ヶタ以上
            // 　　0　　　 　　　　  　１ヶタ　　　　 　　　　 ０ヶタ
            // 　　1　　　 　　　　　　２ヶタ                １ヶタ
            // 　　2　　　 　　　　　　３ヶタ                ２ヶタ
            // 　　3　　　 　　　　　　４ヶタ                ３ヶタ
            // 　　4　　　 　　　　　　５ヶタ                ４ヶタ
            // 　　5　　　 　　　　　　６ヶタ                ５ヶタ
            BitArray bits = new BitArray(new byte[] { (byte)this.validStnBmp });
            // A single-byte BitArray has indexes 0..7, so a length outside 1..8 (for example, an
            // empty string) throws ArgumentOutOfRangeException. Lengths 7 and 8 are always false
            // because of the 0x3F mask.
            return bits[length - 1];
        }
        public int MaxExtRt { get; protected set; }
        /// <summary>
        /// Caps the reported value at 899, so 1000 becomes 899.
        /// </summary>
        public int AdjustedMaxExtRt { get { return Math.Min(this.MaxExtRt, MAX_EXT_RT_LIMIT); } }
        public int MaxMg { get; protected set; }
        /// <summary>
        /// Caps the reported value at 31, and the -1 from a zero byte passes through unchanged.
        /// </summary>
        public int AdjustedMaxMg { get { return Math.Min(this.MaxMg, 31); } }

		/// <summary>
		/// SYSDATAのFORMAT-IDを取得します。
		/// </summary>
		public byte FormatId { get; protected set; }
		/// <summary>
		/// OFFICE-NAMEを取得します。
		/// </summary>
		public string OfficeName { get; protected set; }
		/// <summary>
		/// ステーション、トランクがホテルであるかを返します。
		/// </summary>
		public bool IsHotelMotel { get; protected set; }
		/// <summary>
		/// シェルフタイプを取得します。
		/// </summary>
		public byte Phpbi { get; protected set; }
        /// <summary>
        /// このノードのLPマウント位置 (0..15)を取得します。
        /// </summary>
        public byte SelfNodeLp { get; protected set; }
        /// <summary>
        /// PBX-TYPE-INFORMATIONのPBXTYPE0を取得します。
        /// </summary>
        public byte PbxType0 { get; protected set; }
        /// <summary>
        /// 現在動作しているプログラムのリリース情報(日本販売向け/海外販売向け)
        /// </summary>
        public byte ReleaseType { get; protected set; }
        /// <summary>
        /// LPが実装されているかを返します。
        /// </summary>
        public bool IsLpEffectiveValue(int lp) { return this.effectiveLpValueList.Contains(lp); }
        /// <summary>
        /// SYSTEM_FLAG
        /// XCH回線をサーバとして使用しているかを返します。
        /// </summary>
        public byte SystemFlg { get; protected set; }
		/// <summary>
		/// ９－Ｎｏｔｅ－Ｎｏ．３、
		/// AVY-XCH の回線を自ノードのサーバーとして使用しているかを
		/// 示します。
		/// </summary>
        public byte Note3 { get; protected set; }
		public byte SrMgcInfo { get; protected set; }
        /// <summary>
        /// HARDWARE-INFORMATION を取得します。
        /// </summary>
        public byte HardwareInfo { get; protected set; }
		public byte NodeInfo { get; protected set; }
        /// <summary>
        /// PBUSOVERIP 
        /// </summary>
        public byte PbusOverIp { get; protected set; }
        /// <summary>
        /// SOFTWARE-INFORMATION を取得します。
        /// </summary>
        public byte SoftwareInfo { get; protected set; }
		public byte OsInfo { get; protected set; }
		public byte NcnSrv { get; protected set; }

		/// <summary>
		/// 自ノードのプロセッサを取得します。
		/// </summary>
		public PbxProcessors? PbxProcessor{ get; protected set; }
        /// <summary>
        /// プロセッサのクラスを取得(デバッグ用)します。
        /// </summary>
        public string PbxProcessorClass { get; protected set; }
		/// <summary>
		/// ノード内のプロセッサ装置構成情報を取得します。
		/// </summary>
		public Dictionary<PbxProcessors, List<bool>> PbxProcessorSystemMounts { get; protected set; }
		/// <summary>
		/// デュアル可能かを返します。
		/// </summary>
		public bool Dualable { get; protected set; }
		/// <summary>
		/// デュアル稼動中かを返します。
		/// </summary>
		public bool Dualed { get; protected set; }

		/// <summary>
		/// 広域冗長設定情報を取得します。
		/// </summary>
		public GeographicRedundancyInfomation GeograInfo { get; protected set; }
        /// <summary>
        /// 広域冗長中かを返します。
        /// </summary>
        public bool IsGeographicRedundancy { get { return this.GeograInfo != null; } }
		public byte CloudInfo { get; protected set; }		// added 2016/05/12
        #endregion

        #region サブクラス定義
        // PBX-SPEC 18.16.1.2 プライマリ
        public enum PbxProcessors
        { sp, cmp, lp0, lp2, lp4, lp6, lp8, lp10, lp12, lp14, lp16, lp18, lp20, lp22, lp24, lp26, lp28, lp30 }

		#region 広域冗長設定情報
		/// <summary>
		/// 広域冗長機能の設定情報
		/// </summary>
		public class GeographicRedundancyInfomation
		{
			public GeographicRedundancyInfomation(byte[] geograInfo)
			{
				// Stays -1 (IneffectiveMgcNumber) unless bit 7 of the third byte is set. Otherwise
				// the little-endian value is byte1 + (byte2 & 0x0F) * 256, so 0x05 and 0x82 give
				// 517.
				var selfMgcNumber = -1;
				if((geograInfo[2] & 0x80) == 0x80)
				{
					// PBX-SPEC 3.9.4.1.2 プライマリ
					selfMgcNumber = BitConverter.ToInt32(new List<byte>
						{ geograInfo[1], (byte)(geograInfo[2] &0x0f), 0x00, 0x00 }.ToArray(), 0);
				}
				// The MGC kind comes from the low nibble of the first byte and the operating mode
				// from its bit 6.
				this.SelfMgcData = new GeographicRedundancyInfomation.MgcData
					(
						mgcKind: (GeographicRedundancyInfomation.MgcData.MgcKinds)(geograInfo[0] & 0x0f),
						operatingMode: (GeographicRedundancyInfomation.MgcData.OperatingModes)((geograInfo[0] & 0x40) >> 6),
						selfMgcNumber: selfMgcNumber
					);
	
				// The list always starts with the main operating and main standby entries. A
				// redundant operating entry is appended only when bit 5 of the first byte is set,
				// giving two or three entries.
				this.OfficeDataChangeRegulationList = new List<GeographicRedundancyInfomation.MgcData>();
				// PBXのタイプは$SELP.TYPE=2fh:GW内にXCH回線があり、サーバレス動作の場合
				// 動作系MGC(1)と待機系MGC(0)は必ず表示。
				this.OfficeDataChangeRegulationList.Add(new GeographicRedundancyInfomation.MgcData(
					mgcKind: GeographicRedundancyInfomation.MgcData.MgcKinds.MainMgc,
					operatingMode: GeographicRedundancyInfomation.MgcData.OperatingModes.Operating));
				this.OfficeDataChangeRegulationList.Add(new GeographicRedundancyInfomation.MgcData(
					mgcKind: GeographicRedundancyInfomation.MgcData.MgcKinds.MainMgc,
					operatingMode: GeographicRedundancyInfomation.MgcData.OperatingModes.Standby));
				// SYSTEM.SYSTEM_FLAG.ビット5:1 のときのみ、冗長MG情報を表示する。
				// SYSTEM.SYSTEM_FLAGはPasolink1+1機能を使用しているときにビット5:1になる。
				if((geograInfo[0] &0x20)>>5 == 1)
				{
					// SYSTEM.SYSTEM_FLAG.Redudant Mg 運用/待機
					this.OfficeDataChangeRegulationList.Add(new GeographicRedundancyInfomation.MgcData(
						mgcKind: GeographicRedundancyInfomation.MgcData.MgcKinds.RedundantMgc,
						operatingMode: GeographicRedundancyInfomation.MgcData.OperatingModes.Operating));
				}
			}

			/// <summary>
			/// 切替抑止／切替不能かを返します。
			/// </summary>
			public MgcData SelfMgcData { get; protected set; }
            /// <summary>
            /// MGCの年号変更規制設定状態を取得します。
            /// </summary>
			public List<MgcData> OfficeDataChangeRegulationList { get; protected set; }

			/// <summary>
			/// MGCデータ
			/// </summary>
			public class MgcData
			{
				public enum MgcKinds
				{
					NotAvailable = 0x00,			// 不明
					MainMgc = 0x01,					// メイン
					RedundantMgc = 0x02,			// 冗長
					RemoteRedundantMgc = 0x03,		// リモート冗長 
					MainMgcRN = 0x04,				// メイン（RN)
					RedundantMgcRN = 0x05			// 冗長（RN）
				}
				public enum OperatingModes
				{
					Standby = 0x00,
					Operating = 0x01
				}
				/// <summary>
				/// Marks an MGC with no number and makes MgcNumberString return an empty string.
				/// </summary>
				public const int IneffectiveMgcNumber = -1;

				public MgcData(MgcKinds mgcKind, OperatingModes operatingMode, int selfMgcNumber = IneffectiveMgcNumber)
				{
					this.MgcKind = mgcKind;
					this.OperatingMode = operatingMode;
					this.MgcNumber = selfMgcNumber;
				}
				/// <summary>
				/// MGC種別を示す。
				/// </summary>
				public MgcKinds MgcKind { get; protected set; }
				/// <summary>
				/// 自MGCの動作系／待機系を示す。
				/// </summary>
				public OperatingModes OperatingMode { get; protected set; }
				/// <summary>
				/// 自MGCの冗長レベルを示す。
				/// </summary>
				public int MgcNumber { get; protected set; }
				/// <summary>
				/// 自MGCの冗長レベルを示す文字列（無効値の場合は空文字列）
				/// </summary>
				public string MgcNumberString
				{
					get
					{
						if (this.MgcNumber == IneffectiveMgcNumber)
						{
							return string.Empty;
						}
						return this.MgcNumber.ToString();
                    }
				}
			}
		}
		#endregion


		#endregion
	}
}
