/*
 * Works out what kind of exchange is at a given FPC and fills in its type, subtype, platform, node
 * mode, release type and material issue, which callers read afterwards. A read starts from system
 * data loaded through SysData.Read. Depending on the format id, it then either maps the newer
 * fields directly or asks the exchange with a SYSST request, and may finally send DISS or
 * DISS_SVNEXT requests for the material issue. Every request goes through sendSignal, which stamps
 * the FPC and sends either in the background or on the current thread, as fixed at construction.
 * SetUsedPbxType must run after the other properties are set, since it reduces them to a single
 * PBXType value. A substitute connection builds the same information from supplied values without
 * sending anything.
 */
using System;
using System.Text;
using PbxCommunicator.SignalProcessor;

namespace PbxCommunicator
{
    /// <summary>
    /// Holds the identity of one exchange, addressed by its FPC. The properties have protected
    /// setters, so only read() and derived classes such as the substitute fill them.
    /// </summary>
    public class PBXInformation
    {
        public enum PbxTypes
        {
            Unknown,
            SV7000Aurora,
            APEX7600i,
            SR_MGC,
            SV7000,
            SV8500,
            SV7000SS,
            SV9500,
            Peldarel900,
            Peldarel600,
            Peldarel900PD
        }

        /// <summary>
        /// Taken from SysData.PbxType0: the values 1 to 5 map in order to M140 through M180_SE, and
        /// any other value leaves Unknown.
        /// </summary>
        public enum PbxSubTypes
        {
            Unknown,    //!< 不明
            M140,       //!< M140
            M160,       //!< M160
            M180_LN,    //!< M180 標準モデル
            M180_ISW,   //!< M180 ISW モデル
            M180_SE,    //!< M180 SE モデル
        }

		// ＰＢＸ本体の動作するＯＳ種別定義
        public enum PbxPlatforms
        {
            /// <summary>
            /// Set from SysData.SoftwareInfo only when the format id is 70 or more; for older
            /// formats it stays Unknown. read() never assigns Concerto.
            /// </summary>
            Unknown,
            Legacy,		// Legacy OS (SV7000 系)
            SVNext,		// SVNext OS (SV8500 系)
            Concerto
        }

		// ＰＢＸ本体の動作するＯＳの種別定義
        public enum PbxPlatformSubTypes
        {
            /// <summary>
            /// Chosen only when the platform is SVNext, from SysData.OsInfo 0 or 1.
            /// </summary>
            Unknown,
            MontaVista,	// MontaVista/CELL  (SV7000 系)
            RedHat		// RedHat/VmWare    (SV8500 系)
        }

        /// <summary>
        /// read() assigns this only for an SV9500 with format id 70 or more; TYPE4 differs from
        /// TYPE2 only by a nonzero CloudInfo.
        /// </summary>
        public enum ReleaseTypes
        {
            Unknown,
            TYPE1,
            TYPE2,
            TYPE4
        }

        public enum NcnServices
        {
            /// <summary>
            /// Mapped from SysData.NcnSrv 0, 1 and 2 in newer formats; older formats leave Unknown.
            /// </summary>
            Unknown,
            InService,
            OutOfService
        }

        public enum SuperMcMgModes
        {
            /// <summary>
            /// Newer formats map NodeInfo 0 or 1 to NotUsed, 2 to CCN and 3 to RN. Older formats
            /// take the low two bits of Note3, where 0 is NotUsed, 1 is RN and 3 is CCN.
            /// </summary>
            Unknown,
            NotUsed,
            CCN,
            RN
        }

        public enum PBXType
        {
            /// <summary>
            /// Every member except NONE occupies its own bit, from bit 0 to bit 27, so members can
            /// be combined into masks; SetUsedPbxType itself assigns exactly one member at a time.
            /// </summary>
            NONE           = 0, // 初期値用

            OTHER          = 1 << 0,
            M180SE         = 1 << 1,

            AURORA         = 1 << 2,

            APEX_NEAX_OTHER= 1 << 3,
            APEX_NEAX_RN   = 1 << 4,

            SV7000_OTHER   = 1 << 5,
            SV7000_SRMGC   = 1 << 6,
            SV7000_CCN     = 1 << 7,
            SV7000_RN      = 1 << 8,

            SV8500_OTHER   = 1 << 9,
            SV8500_SRMGC   = 1 << 10,
            SV8500_CCN     = 1 << 11,
            SV8500_RN      = 1 << 12,
            SV8500_UMG     = 1 << 13,

            SV9500_TYPE1_OTHER   = 1 << 14,
            SV9500_TYPE1_SRMGC   = 1 << 15,
            SV9500_TYPE1_CCN     = 1 << 16,
            SV9500_TYPE1_RN      = 1 << 17,
            SV9500_TYPE1_UMG     = 1 << 18,

            // SV9500 TYPE2 おおよび TYPE4 は TYPE2 以降の分割とする。
            SV9500_TYPE2_LATER_OTHER   = 1 << 19,
            /// <summary>
            /// SetUsedPbxType uses these members for any SV9500 whose release type is not TYPE1,
            /// which covers TYPE2, TYPE4 and Unknown.
            /// </summary>
            SV9500_TYPE2_LATER_SRMGC   = 1 << 20,
            SV9500_TYPE2_LATER_CCN     = 1 << 21,
            SV9500_TYPE2_LATER_RN      = 1 << 22,
            SV9500_TYPE2_LATER_UMG     = 1 << 23,

            // SV9500 Type 1 / Type 2 CCN/RN の地域冗長構成を追加する.
            SV9500_TYPE1_GEOGRA_CCN    = 1 << 24, //SV9500 Type1 CCN 対向障害切替対応
            /// <summary>
            /// The GEOGRA members replace the plain CCN or RN members when
            /// SysData.IsGeographicRedundancy is true.
            /// </summary>
            SV9500_TYPE1_GEOGRA_RN     = 1 << 25, //SV9500 Type1 RN 対向障害切替対応
            SV9500_TYPE2_LATER_GEOGRA_CCN      = 1 << 26, //SV9500 Type2 CCN 対向障害切替対応
            SV9500_TYPE2_LATER_GEOGRA_RN       = 1 << 27, //SV9500 Type2 RN 対向障害切替対応

        }

        public string UnitToBeRedundant
        {
            // Becomes "Server" when bit 0 of SysData.ReleaseType is set; otherwise it keeps the
            // "CPU" default that read() assigns first.
            get;
            protected set;
        }

        public bool MonitorGuestsFromHost
        {
            // True when bit 1 of SysData.ReleaseType is set; read() resets it to false at the
            // start of every read.
            get;
            protected set;
        }

        public string CloudType
        {
            // Stays "NotCloudModel" unless SysData.CloudInfo is positive, in which case it becomes
            // "ADDON" followed by that number; for example, CloudInfo 3 gives "ADDON3".
            get;
            protected set;
        }

        public PbxTypes PbxType
        {
            get;
            protected set;
        }

        public PbxSubTypes PbxSubType
        {
            get;
            protected set;
        }

        public PbxPlatforms PbxPlatform
        {
            get;
            protected set;
        }

        public PbxPlatformSubTypes PbxPlatFormSubType
        {
            get;
            protected set;
        }

        public NcnServices NcnSrv
        {
            get;
            protected set;
        }

        public SuperMcMgModes SuperMcMgMode
        {
            get;
            protected set;
        }

        // SRMGC 構成
        public bool IsSrMgc
        {
            // For format id 70 or more this is true when SrMgcInfo is 1; for older formats it is
            // true when the SYSST value is 1. read() does not reset it in its opening defaults.
            get;
            protected set;
        }

        public byte ImatIssueLow
        {
            // Minor part of the material issue. Both parts stay 0 when no issue request is sent or
            // the request fails.
            get;
            protected set;
        }

        public byte ImatIssueHigh
        {
            get;
            protected set;
        }

        public string ImatIssueString
        {
            // Each part is written as two zero-padded digits: high 9 and low 5 give "09.05".
            get { return string.Format("{0:D2}.{1:D2}", ImatIssueHigh, ImatIssueLow); }
        }

        public double ImatIssue
        {
            // Adds the low part as hundredths to the high part; for example, 9 and 5 give 9.05.
            get { return ImatIssueHigh + ImatIssueLow * 0.01; }
        }

        public ReleaseTypes  ReleaseType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Address of the exchange. It is written into every outgoing signal and passed to
        /// SysData.Read.
        /// </summary>
        public readonly byte   Fpc;
        /// <summary>
        /// Source of the raw fields that read() interprets; the protected constructor replaces it
        /// with a caller-supplied instance.
        /// </summary>
        public readonly SysData SysData;
        /// <summary>
        /// read() never sets this; only the substitute sets it to true.
        /// </summary>
        public bool NDMBlockExists = false;
        /// <summary>
        /// Result of SetUsedPbxType; it stays NONE (0) until that method runs.
        /// </summary>
        public PBXType UsedPbxType;

        /// <summary>
        /// read() does not touch this; the substitute sets it from the given format id.
        /// </summary>
        public byte FormatID = 1;

        public PBXInformation(byte fpc,bool readByBackground = true)
        {
            // readByBackground defaults to true, which selects SendSignal over
            // SendSignalByCurrentThread; the flag is also passed through to SysData.Read.
            Fpc = fpc;
            SysData = new SysData();
            this.readByBackground = readByBackground;
        }

        protected PBXInformation(byte fpc, SysData sysData)
            : this(fpc)
        {
            // Chains to the public constructor, which creates a default SysData, and then swaps in
            // the one given; the background flag keeps its default of true.
            SysData = sysData;
        }

        private SendResultType sendSignal(PBXConnection pbxConnection, Signal signal)
        {
            // Every request is addressed to this exchange, whatever FPC the caller put in the
            // signal.
            signal.SendFPC = this.Fpc;
            if ( this.readByBackground == true )
            {
                return pbxConnection.SendSignal(signal);
            }
            else
            {
                return pbxConnection.SendSignalByCurrentThread(signal);
            }
        }

        /// <summary>
        /// 通信でＰＢＸ情報を取得する
        /// </summary>
        /// <param name="pbxConnection">ＰＢＸとの通信情報</param>
        /// <param name="message">エラー時のメッセージ</param>
        /// <param name="readObjectSignal">SYSST,DISS信号で対象 PBX の情報を読み取るか。</param>
        /// <returns></returns>
        public SendResultType Read(PBXConnection pbxConnection, out string message, bool readObjectSignal = true)
        {
            // The ST and ERRN values are discarded here. Passing readObjectSignal as false skips
            // the SYSST, DISS and DISS_SVNEXT requests, so only SysData fields are used. This
            // overload calls the private read directly rather than the virtual overload.
            byte dummys;
            ushort dummyu;
            return this.read(pbxConnection, out message, out dummys, out dummyu, readObjectSignal);
        }

        /// <summary>
        /// 通信でＰＢＸ情報を取得する
        /// </summary>
        /// <param name="pbxConnection">ＰＢＸとの通信情報</param>
        /// <param name="message">エラー時のメッセージ</param>
        /// <param name="sts">信号受信時の ST の値。</param>
        /// <param name="errn">信号受信時の ERRN の値。</param>
        public virtual SendResultType Read(PBXConnection pbxConnection, out string message, out byte sts, out ushort errn)
        {
            // This overload always sends the follow-up requests.
            return this.read(pbxConnection, out message, out sts, out errn, true);
        }

        /// <summary>
        /// 通信でＰＢＸ情報を取得する
        /// </summary>
        /// <param name="pbxConnection">ＰＢＸとの通信情報</param>
        /// <param name="message">エラー時のメッセージ</param>
        /// <param name="sts">信号受信時の ST の値(信号受信成功時、sts は取得されません)。</param>
        /// <param name="errn">信号受信時の ERRN の値(信号受信成功時、errn は取得されません)。</param>
        /// <param name="readObjectSignal">SYSST,DISS信号で対象 PBX の情報を読み取るか。</param>
        private SendResultType read(PBXConnection pbxConnection, out string message, out byte sts, out ushort errn, bool readObjectSignal)
        {
            // Defaults are set first, so a failed or partial read never leaves values from an
            // earlier read. SuperMcMgMode and IsSrMgc are not reset here and keep their earlier
            // values until a branch below assigns them.
            this.PbxType = PbxTypes.Unknown;
            this.PbxSubType = PbxSubTypes.Unknown;
            this.PbxPlatform = PbxPlatforms.Unknown;
            this.PbxPlatFormSubType = PbxPlatformSubTypes.Unknown;
            this.NcnSrv = NcnServices.Unknown;
            this.ReleaseType = ReleaseTypes.Unknown;
            this.UnitToBeRedundant = "CPU";
            this.MonitorGuestsFromHost = false;
            this.CloudType = "NotCloudModel";
            this.ImatIssueLow = 0;
            this.ImatIssueHigh = 0;

            SendResultType rslt;

            // 相手PBXの形態を取得
            rslt = this.SysData.Read(this.Fpc, out message, out sts, out errn, readByBackground);

            // If the system data cannot be read, the result is returned at once, with every field
            // left at the defaults above.
            if (rslt != SendResultType.normalEnd)
            {
                return rslt;
            }

            // Format id 70 or more carries the hardware, software, OS, node and SRMGC fields
            // directly, so no SYSST request is needed.
            if (this.SysData.FormatId >= 70)
            {
                if (this.SysData.SystemFlg == 0)
                {
                    // HardwareInfo 1 to 5 select APEX7600i, SV7000, SV8500, SV7000SS and SV9500;
                    // any other value leaves Unknown.
                    switch (this.SysData.HardwareInfo)
                    {
                        case 1:
                            this.PbxType = PbxTypes.APEX7600i;
                            break;
                        case 2:
                            this.PbxType = PbxTypes.SV7000;
                            break;
                        case 3:
                            this.PbxType = PbxTypes.SV8500;
                            break;
                        case 4:
                            this.PbxType = PbxTypes.SV7000SS;
                            break;
                        case 5:
                            this.PbxType = PbxTypes.SV9500;
                            break;

                    }
                }
                else if (this.SysData.SystemFlg == 1)
                {
                    // SystemFlg 1 ignores the hardware info; a SystemFlg other than 0 or 1 leaves
                    // the type Unknown.
                    this.PbxType = PbxTypes.SV7000Aurora;
                }

                switch (this.SysData.SoftwareInfo)
                {
                    case 0:
                        this.PbxPlatform = PbxPlatforms.Unknown;
                        break;
                    case 1:
                        this.PbxPlatform = PbxPlatforms.Legacy;
                        break;
                    case 2:
                        this.PbxPlatform = PbxPlatforms.SVNext;
                        // Only SoftwareInfo 2 looks at OsInfo; for any other value the platform
                        // subtype stays Unknown.
                        switch (this.SysData.OsInfo)
                        {
                            case 0:
                                this.PbxPlatFormSubType = PbxPlatformSubTypes.MontaVista;
                                break;
                            case 1:
                                this.PbxPlatFormSubType = PbxPlatformSubTypes.RedHat;
                                break;
                        }
                        break;
                }

                switch (this.SysData.NcnSrv)
                {
                    case 0:
                        this.NcnSrv = NcnServices.Unknown;
                        break;

                    case 1:
                        this.NcnSrv = NcnServices.InService;
                        break;

                    case 2:
                        this.NcnSrv = NcnServices.OutOfService;
                        break;

                }

                // NodeInfo 0 and 1 both mean NotUsed; values above 3 leave the earlier mode in
                // place.
                switch (this.SysData.NodeInfo)
                {
                    case 0:
                    case 1:
                        this.SuperMcMgMode = SuperMcMgModes.NotUsed;
                        break;

                    case 2:
                        this.SuperMcMgMode = SuperMcMgModes.CCN;
                        break;

                    case 3:
                        this.SuperMcMgMode = SuperMcMgModes.RN;
                        break;

                }

                this.IsSrMgc = this.SysData.SrMgcInfo == 1;

                if (this.PbxType == PbxTypes.SV9500)
                {
                    // Only bit 0 matters. For example, ReleaseType 3 with CloudInfo 2 gives TYPE4,
                    // while ReleaseType 2 gives TYPE1 whatever CloudInfo holds.
                    switch (this.SysData.ReleaseType & 1)
                    {
                        case 0:
                            this.ReleaseType = ReleaseTypes.TYPE1;
                            break;

                        case 1:
                            this.ReleaseType = (this.SysData.CloudInfo == 0) ? ReleaseTypes.TYPE2 : ReleaseTypes.TYPE4;
                            break;
                    }
                }
            }
            else
            {
                // Stays 0 when the format id is below 18 or readObjectSignal is false. With
                // readObjectSignal true, a 0 counts as APEX7600i and as not SRMGC.
                byte mgCType = 0;

                if (this.SysData.FormatId >= 18)
                {
                    if (readObjectSignal)
                    {
                        rslt = this.ReadSysStMgcType(pbxConnection, out mgCType, out message, out sts, out errn);

                        if (rslt != SendResultType.normalEnd)
                        {
                            // A failed SYSST request returns immediately, before the subtype,
                            // redundancy fields and issue are filled in.
                            return rslt;
                        }
                    }
                }

                if (this.SysData.SystemFlg == 1)
                {
                    if (readObjectSignal)
                    {
                        // With the SYSST value available, SystemFlg 1 yields SV7000Aurora only for
                        // the values 1 or 2; without it, the flag alone decides.
                        if (mgCType == 1 || mgCType == 2)
                        {
                            this.PbxType = PbxTypes.SV7000Aurora;
                        }
                    }
                    else
                    {
                        this.PbxType = PbxTypes.SV7000Aurora;
                    }
                }
                else
                {
                    if (readObjectSignal)
                    {
                        // 0 gives APEX7600i, 1 or 2 gives SV7000, and anything else leaves
                        // Unknown.
                        switch (mgCType)
                        {
                            case 0:
                                this.PbxType = PbxTypes.APEX7600i;
                                break;
                            case 1:
                            case 2:
                                this.PbxType = PbxTypes.SV7000;
                                break;
                        }
                    }
                }

                // Only the low two bits count; the value 2 matches no case and leaves the earlier
                // mode in place.
                switch (this.SysData.Note3 & 0x03)
                {

                    case 0:
                        this.SuperMcMgMode = SuperMcMgModes.NotUsed;
                        break;

                    case 1:
                        this.SuperMcMgMode = SuperMcMgModes.RN;
                        break;

                    case 3:
                        this.SuperMcMgMode = SuperMcMgModes.CCN;
                        break;

                }

                // The value 1 marks SRMGC; the value 2 still gives SV7000 but not SRMGC.
                this.IsSrMgc = mgCType == 1;
            }

            // Applied for both format branches; the subtype later affects the DISS_SVNEXT request
            // and SetUsedPbxType.
            switch (this.SysData.PbxType0)
            {
                case 1:
                    this.PbxSubType = PbxSubTypes.M140;
                    break;

                case 2:
                    this.PbxSubType = PbxSubTypes.M160;
                    break;

                case 3:
                    this.PbxSubType = PbxSubTypes.M180_LN;
                    break;

                case 4:
                    this.PbxSubType = PbxSubTypes.M180_ISW;
                    break;

                case 5:
                    this.PbxSubType = PbxSubTypes.M180_SE;
                    break;

            }

            // These three checks also run for older formats, using whatever SysData holds in those
            // fields.
            if ((this.SysData.ReleaseType & 1) != 0)
            {
                this.UnitToBeRedundant = "Server";
            }

            if ((this.SysData.ReleaseType & 2) == 2)
            {
                this.MonitorGuestsFromHost = true;
            }

            if (this.SysData.CloudInfo > 0)
            {
                this.CloudType = string.Format("ADDON{0}", this.SysData.CloudInfo);
            }

            // SVNext platforms and SV8500 read the issue through DISS_SVNEXT, and SV7000Aurora
            // reads none; every other type, including Unknown, uses DISS. Both requests are
            // skipped when readObjectSignal is false.
            if (this.PbxPlatform == PbxPlatforms.SVNext || this.PbxType == PbxTypes.SV8500)
            {
                // SVNEXT の場合の材料バージョンを読み取る
                if (readObjectSignal)
                {
                    rslt = this.ReadSvNextMatIssue(pbxConnection, out message, out sts, out errn);
                }
            }
            else if (this.PbxType != PbxTypes.SV7000Aurora)
            {
                // SVNEXT 以外の材料バージョンを読み取る
                if (readObjectSignal)
                {
                    rslt = this.ReadMatIssue(pbxConnection, out message, out sts, out errn);
                }
            }

            // Runs even when the issue request failed, so UsedPbxType reflects the types found so
            // far; the issue request's result is what gets returned.
            SetUsedPbxType();

            return rslt;
        }

        /// <summary>
        /// 対象 PBX の材料バージョンを読み取る
        /// </summary>
        /// <param name="pbxConnection">ＰＢＸとの通信情報</param>
        /// <param name="message">発生したエラー情報</param>
        private SendResultType ReadMatIssue(PBXConnection pbxConnection, out string message, out byte sts, out ushort errn)
        {
            // The issue parts are read from index 4 of the response attributes.
            Signal signal = new Signal("DISS", ProcessIDs.GET);
            signal.AppendRequestAttributeRecord("TYPE", "1");
            SendResultType rslt = this.sendSignal(pbxConnection, signal);
            if (rslt == SendResultType.normalEnd)
            {
                // byte.Parse throws if the response value is not a whole number from 0 to 255.
                this.ImatIssueLow = byte.Parse(signal.Response["ISSUE_LOW", new int[] { 4 }]);
                this.ImatIssueHigh = byte.Parse(signal.Response["ISSUE_HIGH", new int[] { 4 }]);
            }
            // The message is copied on success as well, so callers get whatever ErrorMessage
            // holds.
            message = signal.ErrorMessage;
            sts = signal.Sts;
            errn = signal.Errn;
            return rslt;
        }

        /// <summary>
        /// 対象 SVNEXT システム の材料バージョンを読み取る
        /// </summary>
        /// <param name="pbxConnection">ＰＢＸとの通信情報</param>
        /// <param name="message">発生したエラー情報</param>
        private SendResultType ReadSvNextMatIssue(PBXConnection pbxConnection, out string message, out byte sts, out ushort errn)
        {
            // Defaults returned when the pages are read without an error.
            message = string.Empty;
            sts = 0;
            errn = 0;

            // Starts at page "1"; each response supplies the next value to request.
            string nextFile = "1";
            string ITEM_MATERIAL = "MAIN";
            SendResultType rslt;

            // Loops while the exchange answers moreData. It stops when the MAIN row is found, when
            // noData arrives, or when an error occurs.
            while (true)
            {
                Signal signal = new Signal("DISS_SVNEXT", ProcessIDs.GET);
                signal.AppendRequestAttributeRecord("TYPE", "1");
                signal.AppendRequestAttributeRecord("NEXT_FILE", nextFile);

                // From format id 120 the request names the processor: "1" for an M180_SE subtype
                // and "0" otherwise.
                if( this.SysData.FormatId >= 120)
                {
                    signal.AppendRequestAttributeRecord("PROCESSOR", this.PbxSubType == PbxSubTypes.M180_SE?"1":"0");
                }

                rslt = this.sendSignal(pbxConnection, signal);

                // noData ends the search as a success even when no MAIN row was seen, leaving the
                // issue at 0.00.
                if (rslt == SendResultType.noData)
                {
                    rslt = SendResultType.normalEnd;
                    break;
                }

                // Any result other than normalEnd or moreData is an error, and its ST, ERRN and
                // message are returned.
                if (rslt != SendResultType.normalEnd && rslt != SendResultType.moreData)
                {
                    message = signal.ErrorMessage;
                    sts = signal.Sts;
                    errn = signal.Errn;
                    break;
                }

                nextFile = signal.Response["NEXT_FILE"];
                // A page has CNT rows, and row i holds LENGTH minus 2 display pieces that are
                // joined into one line.
                for (int i = 0; i < int.Parse(signal.Response["CNT"]); i++)
                {
                    StringBuilder buffer = new StringBuilder();
                    for (int j = 0; j < (int.Parse(signal.Response["LENGTH", new int[] { i }]) - 2); j++)
                    {
                        buffer.Append(signal.Response["DISPLAY_INFORMATION", new int[] { i, j }]);
                    }
                    // Each row is tab separated: the first field names the item and the third
                    // holds the issue text.
                    string[] values = buffer.ToString().Split(new char[] { '\t' });
                    if (values.Length >= 3 && values[0] == ITEM_MATERIAL)
                    {
                        string matIssue = values[2];
                        byte MatIssueLow;
                        byte MatIssueHigh;
                        // The issue text must be at least five characters long, with numbers at
                        // positions 0–1 and 3–4; for example, "09.05" gives high 9 and low 5. A
                        // row that fails this test is skipped.
                        if (matIssue.Length >= 5 && byte.TryParse(matIssue.Substring(0, 2), out MatIssueHigh) && byte.TryParse(matIssue.Substring(3, 2), out MatIssueLow))
                        {
                            this.ImatIssueLow = MatIssueLow;
                            this.ImatIssueHigh = MatIssueHigh;
                            // Forcing normalEnd makes the check below leave the outer loop as
                            // well.
                            rslt = SendResultType.normalEnd;
                            break;
                        }
                    }
                }
                // After a page without a match, only moreData requests another page; normalEnd
                // here means the last page was read without finding MAIN.
                if (rslt != SendResultType.moreData)
                {
                    break;
                }
            }
            return rslt;
        }

        /// <summary>
        /// Returns the first SYSTEM_DATA_0 value as mgcType. On failure mgcType stays 0 and ST and
        /// ERRN are filled from the signal.
        /// </summary>
        private SendResultType ReadSysStMgcType(PBXConnection pbxConnection, out byte mgcType, out string message, out byte sts, out ushort errn)
        {
            mgcType = 0;
            sts = 0;
            errn = 0;

            // 対象PBXのSYSST情報を取得
            Signal signal = new Signal("SYSST", ProcessIDs.GET);

            // From format id 22 the request carries FPC 0.
            if (this.SysData.FormatId >= 22)
            {
                signal.AppendRequestAttributeRecord("FPC", "0");
            }

            SendResultType rslt = this.sendSignal(pbxConnection, signal);

            if (rslt == SendResultType.normalEnd)
            {
                mgcType = byte.Parse(signal.Response["SYSTEM_DATA_0", new int[] { 0 }]);
            }
            else
            {
                sts = signal.Sts;
                errn = signal.Errn;
            }
            message = signal.ErrorMessage;

            return rslt;
        }

        /// <summary>
        /// Fixed at construction: true routes requests through SendSignal and false through
        /// SendSignalByCurrentThread; the flag is also passed to SysData.Read.
        /// </summary>
        private readonly bool readByBackground;

        /// <summary>
        /// Derives one PBXType from the type, subtype, release type, SRMGC flag and node mode. An
        /// M180_SE subtype takes precedence over every type, and within each family SRMGC takes
        /// precedence over CCN and RN. For example, an SV9500 with TYPE2, not SRMGC, in CCN mode
        /// and with geographic redundancy gives SV9500_TYPE2_LATER_GEOGRA_CCN.
        /// </summary>
        protected void SetUsedPbxType()
        {
            // Default for types with no branch below, such as SV7000SS or Unknown.
            this.UsedPbxType = PBXType.OTHER;
            if (this.PbxSubType == PbxSubTypes.M180_SE)
            {
                // M180_SE on SV8500 or SV9500 gives a UMG member; with any other type it gives
                // M180SE.
                switch (this.PbxType)
                {
                    case PbxTypes.SV8500:
                        this.UsedPbxType = PBXType.SV8500_UMG;
                        break;

                    case PbxTypes.SV9500:
                        this.UsedPbxType = (this.ReleaseType == ReleaseTypes.TYPE1 ? PBXType.SV9500_TYPE1_UMG : PBXType.SV9500_TYPE2_LATER_UMG);
                        break;

                    default:
                        this.UsedPbxType = PBXType.M180SE;
                        break;
                }
            }
            else if (this.PbxType == PbxTypes.SV7000Aurora)
            {
                this.UsedPbxType = PBXType.AURORA;
            }
            else if (this.PbxType == PbxTypes.APEX7600i)
            {
                // APEX7600i only distinguishes RN; CCN falls into APEX_NEAX_OTHER.
                if (this.SuperMcMgMode == SuperMcMgModes.RN)
                {
                    this.UsedPbxType = PBXType.APEX_NEAX_RN;
                }
                else
                {
                    this.UsedPbxType = PBXType.APEX_NEAX_OTHER;
                }
            }
            else if (this.PbxType == PbxTypes.SV7000)
            {
                if (this.IsSrMgc)
                {
                    this.UsedPbxType = PBXType.SV7000_SRMGC;
                }
                else if (this.SuperMcMgMode == SuperMcMgModes.CCN)
                {
                    this.UsedPbxType = PBXType.SV7000_CCN;
                }
                else if (this.SuperMcMgMode == SuperMcMgModes.RN)
                {
                    this.UsedPbxType = PBXType.SV7000_RN;
                }
                else
                {
                    this.UsedPbxType = PBXType.SV7000_OTHER;
                }
            }
            else if (this.PbxType == PbxTypes.SV9500)
            {
                // Any release type other than TYPE1, including Unknown, falls through to the
                // TYPE2_LATER members.
                if (this.ReleaseType == ReleaseTypes.TYPE1)
                {
                    if (this.IsSrMgc)
                    {
                        this.UsedPbxType = PBXType.SV9500_TYPE1_SRMGC;
                    }
                    else if (this.SuperMcMgMode == SuperMcMgModes.CCN)
                    {
                        this.UsedPbxType = this.SysData.IsGeographicRedundancy ? PBXType.SV9500_TYPE1_GEOGRA_CCN : PBXType.SV9500_TYPE1_CCN;
                    }
                    else if (this.SuperMcMgMode == SuperMcMgModes.RN)
                    {
                        this.UsedPbxType = this.SysData.IsGeographicRedundancy ? PBXType.SV9500_TYPE1_GEOGRA_RN : PBXType.SV9500_TYPE1_RN;
                    }
                    else
                    {
                        this.UsedPbxType = PBXType.SV9500_TYPE1_OTHER;
                    }
                }
                else
                { //LATER
                    if (this.IsSrMgc)
                    {
                        this.UsedPbxType = PBXType.SV9500_TYPE2_LATER_SRMGC;
                    }
                    else if (this.SuperMcMgMode == SuperMcMgModes.CCN)
                    {
                        this.UsedPbxType = this.SysData.IsGeographicRedundancy ? PBXType.SV9500_TYPE2_LATER_GEOGRA_CCN : PBXType.SV9500_TYPE2_LATER_CCN;
                    }
                    else if (this.SuperMcMgMode == SuperMcMgModes.RN)
                    {
                        this.UsedPbxType = this.SysData.IsGeographicRedundancy ? PBXType.SV9500_TYPE2_LATER_GEOGRA_RN : PBXType.SV9500_TYPE2_LATER_RN;
                    }
                    else
                    {
                        this.UsedPbxType = PBXType.SV9500_TYPE2_LATER_OTHER;
                    }
                }
            }
            else if (this.PbxType == PbxTypes.SV8500 || this.PbxPlatform == PbxPlatforms.SVNext)
            {
                // This branch also catches an SVNext platform whose type matched none of the
                // branches above, such as Unknown hardware on SVNext.
                if (this.IsSrMgc)
                {
                    this.UsedPbxType = PBXType.SV8500_SRMGC;
                }
                else if (this.SuperMcMgMode == SuperMcMgModes.CCN)
                {
                    this.UsedPbxType = PBXType.SV8500_CCN;
                }
                else if (this.SuperMcMgMode == SuperMcMgModes.RN)
                {
                    this.UsedPbxType = PBXType.SV8500_RN;
                }
                else
                {
                    this.UsedPbxType = PBXType.SV8500_OTHER;
                }
            }
        }
    }

    /// <summary>
    /// A connection that carries fixed exchange information supplied by the caller instead of
    /// reading it from an exchange.
    /// </summary>
    public class SubstitutivePBXConnection : PBXConnection
    {
        public SubstitutivePBXConnection(byte fpc, PBXInformation.PbxTypes pbxType, PBXInformation.PbxSubTypes pbxSubType,
            PBXInformation.ReleaseTypes releaseType,
            PBXInformation.PbxPlatforms pbxPlatform, PBXInformation.SuperMcMgModes superMcMgMode,
            byte imatIssueHigh, byte imatIssueLow, byte fid, int maxMg, int maxTn, int maxAttn,
            int validStnBmp, int maxExtRt, bool isHotelMotel)
        {
            // The PBX entry is built from empty strings and the FPC text; the FPC is the only
            // value taken from the arguments.
            this.ConnectedPBX = new PBX(string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,fpc.ToString(),"0");
            this.TkExpansionEnabled = true;
            // The information is complete on construction, so no read is needed before use.
            this.ConnectedPbxInformation = new SubstitutivePbxInformation(fpc, pbxType,
                pbxSubType, releaseType, pbxPlatform, superMcMgMode, imatIssueHigh,
                imatIssueLow, fid, maxMg, maxTn, maxAttn, validStnBmp, maxExtRt, isHotelMotel);

        }

        /// <summary>
        /// Fills the properties directly and derives UsedPbxType at once; reading through the
        /// four-out overload is refused.
        /// </summary>
        public class SubstitutivePbxInformation : PBXInformation
        {
            private class SubstitutiveSysData : SysData
            {
                /// <summary>
                /// Stores the supplied limits and format id in SysData, so code that consults
                /// SysData sees them.
                /// </summary>
                public SubstitutiveSysData(byte fid, int maxMg, int maxTn, int maxAttn, int validStnBmp, int maxExtRt, bool isHotelMotel)
                {
                    this.FormatId = fid;
                    this.MaxMg = maxMg;
                    this.MaxTn = maxTn;
                    this.MaxAttn = maxAttn;
                    this.validStnBmp = validStnBmp;
                    this.MaxExtRt = maxExtRt;
                    this.IsHotelMotel = isHotelMotel;
                    // The mounting data is filled with these constants rather than read from an
                    // exchange.
                    this.SetLpMountingData(255);

                    this.SetProcessorSystemMounts( new byte[] { 255,
                                                            255,
                                                            255,
                                                            255,
                                                            255 });

                    this.GeograInfo = null;
                }
            }

            /// <summary>
            /// Passes a prepared SysData to the protected base constructor, so the background flag
            /// keeps the default of true.
            /// </summary>
            internal SubstitutivePbxInformation(byte fpc, PbxTypes pbxType, PbxSubTypes pbxSubType,
                ReleaseTypes releaseType,
                PbxPlatforms pbxPlatform, SuperMcMgModes superMcMgMode, byte imatIssueHigh,
                byte imatIssueLow, byte fid, int maxMg, int maxTn, int maxAttn, int validStnBmp, int maxExtRt, bool isHotelMotel)
                : base(fpc, new SubstitutiveSysData(fid, maxMg, maxTn, maxAttn, validStnBmp, maxExtRt, isHotelMotel))
            {
                this.PbxType = pbxType;
                this.PbxSubType = pbxSubType;
                this.ReleaseType = releaseType;
                this.PbxPlatform = pbxPlatform;
                this.SuperMcMgMode = superMcMgMode;
                this.CloudType = "NotCloudModel";
                this.ImatIssueHigh = imatIssueHigh;
                this.ImatIssueLow = imatIssueLow;
                this.FormatID = fid;
                this.NDMBlockExists = true;

                // Mirrors read(): TYPE2 and TYPE4 give "Server" and everything else gives "CPU";
                // guest monitoring is always false here.
                switch (this.ReleaseType)
                {
                    case ReleaseTypes.TYPE2:
                    case ReleaseTypes.TYPE4:
                        this.UnitToBeRedundant = "Server";
                        this.MonitorGuestsFromHost = false;
                        break;

                    case ReleaseTypes.TYPE1:
                    default:
                        this.UnitToBeRedundant = "CPU";
                        this.MonitorGuestsFromHost = false;
                        break;

                }
                // Must follow the assignments above, since it reads PbxType, PbxSubType,
                // ReleaseType and SuperMcMgMode. IsSrMgc is never set here, so no SRMGC member can
                // result.
                this.SetUsedPbxType();
            }


            public override SendResultType Read(PBXConnection pbxConnection, out string message, out byte sts, out ushort errn)
            {
                // Calling this overload always throws; the values must come from the constructor.
                throw new ApplicationException("Could not Read at Substitutive PBX.");
            }
        }
    }
}
