/*
 * Loads the device database XML into a static list of SystemInfo records and answers lookups
 * against it. Each record holds a PBX type's display and enum names, its release type,
 * display-to-enum maps for sub types and Mc/Mg modes, two feature flags, and a FID-sorted list of
 * release/issue entries. Load must run first: it refills the list and builds the irregular-version
 * controller that GetSupportVersionString reads without a null check. Lookups resolve a
 * PBXInformation to one SystemInfo through GetSystemInfo and then map enum values to display
 * names, FIDs to releases, or command data FIDs to a "start - end" supported-version string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PbxCommunicator;
using PbxCommunicator.DataController;
using XMAT.CommandProcessors;

namespace XMAT
{
    /// <summary>
    /// システム情報管理機能。
    /// </summary>
    public class SystemInformationManager
    {
        #region 定数
        /// <summary>
        /// GetPbxTypeName and GetSupportVersionString return this marker when a lookup fails, and
        /// IsSupportedSystem compares against it.
        /// </summary>
        public const string StrUnknown = "-";    // データが未確定の場合に設定する文字列
        public const string DevicesXmlFileName = "Devices.xml";

        public const string DEVICES = "devices";        // 各言語ファイルのルート名
        /// <summary>
        /// Load reads only the child of the root named by one of these two values, picking EN only
        /// when the resource language is exactly "en".
        /// </summary>
        public const string JP = "jp";
        public const string EN = "en";

        /// <summary>
        /// Together with JP or EN it forms the XPath "jp/device" or "en/device" that selects one
        /// record per device element.
        /// </summary>
        public const string DEVICE = "device";   // 内部情報取得に使用

        /// <summary>
        /// Sub types are read from the path PbxSubType/SelectData under each device element.
        /// </summary>
        public const string PBX_SUB_TYPE = "PbxSubType";     // 内部情報取得に使用
        public const string SELECT_DATA = "SelectData";      // 内部情報取得に使用
        /// <summary>
        /// Modes are read from the path SuperMcMg/SuperMcMgMode, and HotelMotel and SrMgc are flags
        /// that count only by their presence.
        /// </summary>
        public const string SUPER_MC_MG_MODE = "SuperMcMgMode";      // 内部情報取得に使用
        public const string SUPER_MC_MG = "SuperMcMg";      // 内部情報取得に使用
        public const string HOTEL_MOTEL = "HotelMotel";      // 内部情報取得に使用
        public const string SR_MGC = "SrMgc";      // 内部情報取得に使用
        /// <summary>
        /// Release data is read from Releases/Release elements, each holding issue children.
        /// </summary>
        public const string RELEASES = "Releases";      // 内部情報取得に使用
        public const string RELEASE = "Release";      // 内部情報取得に使用
        public const string ISSUE = "issue";      // 内部情報取得に使用

        /// <summary>
        /// Fid is a child element whose text is the format id; the other names are attributes.
        /// </summary>
        public const string FID = "Fid";      // 内部情報取得に使用
        public const string NAME = "name";    // 内部情報取得に使用
        public const string ENUM_NAME = "enumName"; // 内部情報取得に使用
        public const string RELEASE_TYPE = "releaseType"; // 内部情報取得に使用
        public const string VALUE = "value";    // 内部情報取得に使用
        #endregion

        #region 列挙型
        /// <summary>
        /// 特殊な支障Version回避クラス
        /// </summary>
        public class IrregularSupportVersionController
        {
            /// <summary>
            /// The file is looked up in the UI folder beside the startup folder, and it may be
            /// absent.
            /// </summary>
            public const string IrregularSupportVersionFileName = "IrregularSupportVersions.xml";
            public const string COMMAND = "command";
            public const string UI = "ui";
            public const string DEVICE = "device";
            public const string JP = "jp";
            public const string EN = "en";
            public const string NAME = "name";
            public const string FID = "fid";

            /// <summary>
            /// Filled by readIrregularSupportVersion; when the file is missing it stays an empty
            /// document with no root element.
            /// </summary>
            private XmlDocument supportVersionXml;
            private List<IrregularSupportVersionData> irregularSupportVersionList;
            /// <summary>
            /// Set by GetIrregularSuportVersion just before List.Find, because the isSearchTarget
            /// predicate reads its search key from these fields.
            /// </summary>
            private string searchCommand = string.Empty;
            private string searchFid = string.Empty;

            private static string irregularSupportVersionFilePath
            {
                get
                {
                    // Resolves to "<StartupPath>\..\UI\IrregularSupportVersions.xml", so the UI
                    // folder is a sibling of the startup folder.
                    return string.Format("{0}\\..\\UI\\{1}", System.Windows.Forms.Application.StartupPath, IrregularSupportVersionFileName);
                }
            }

            /// <summary>
            /// 特殊な回避の支障Versionを作る
            /// </summary>
            /// <returns>作成成功：true 作成失敗：false</returns>
            public bool MakeIrregularSupportVersions()
            {
                // The list is recreated on each call, so calling again replaces earlier entries
                // instead of adding to them.
                this.irregularSupportVersionList = new List<IrregularSupportVersionData>();

                /* ●ファイル読み込み */
                if (!this.readIrregularSupportVersion())
                {
                    // A missing folder or denied access ends here with false, while a missing file
                    // alone is reported as success.
                    return false;
                }

                // After a FileNotFoundException the document has no root, so the method returns
                // true with an empty list and every later lookup finds nothing.
                if (this.supportVersionXml.DocumentElement != null)
                {
                    /* ●コマンド抽出 */
                    try
                    {
                        // Expected shape is root > command[name] > ui[fid] > device[name] >
                        // language element, and each ui element yields one entry.
                        foreach (XmlNode commandNode in this.supportVersionXml.DocumentElement.SelectNodes(COMMAND))
                        {
                            /* ●UI名抽出 */
                            foreach (XmlNode uiNode in commandNode.SelectNodes(UI))
                            {
                                /* ●機種名抽出 */
                                XmlNodeList deviceNodeList = uiNode.SelectNodes(DEVICE);
                                // Maps a device's display name to the version text shown for it.
                                Dictionary<string, string> supportVersionDict = new Dictionary<string, string>();
                                foreach (XmlNode deviceNode in deviceNodeList)
                                {
                                    /* ●表示用支障Versionをディクショナリに登録 */
                                    supportVersionDict.Add(((XmlElement)deviceNode).GetAttribute(NAME), deviceNode.SelectSingleNode(string.Format("{0}", Properties.Resources.Language)).InnerText);
                                }

                                // GetAttribute returns an empty string for a missing attribute, so
                                // an entry without name or fid is stored under an empty key.
                                this.irregularSupportVersionList.Add(new IrregularSupportVersionData(((XmlElement)commandNode).GetAttribute(NAME), ((XmlElement)uiNode).GetAttribute(FID), supportVersionDict));
                            }
                        }
                    }
                    catch (System.Xml.XPath.XPathException)
                    {
                        // Only XPath errors are turned into false; other exceptions from the loop
                        // propagate to Load.
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// 特殊な回避の支障Versionの読み込み
            /// </summary>
            /// <returns>成功：true 失敗：false</returns>
            private bool readIrregularSupportVersion()
            {
                // A fresh document each call, so a failed read leaves an empty document rather
                // than the previous contents.
                this.supportVersionXml = new XmlDocument();
                try
                {
                    // The reader is disposed once Load has consumed it.
                    using (XmlReader itemsReader = XmlReader.Create(irregularSupportVersionFilePath))
                    {
                        this.supportVersionXml.Load(itemsReader);
                    }
                }
                catch (FileNotFoundException)
                {
                    // 問題はないので、trueを返して終了
                    return true;
                }
                catch (DirectoryNotFoundException)
                {
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 特殊な回避の支障Version取得
            /// </summary>
            /// <param name="command">コマンド名</param>
            /// <param name="fid">FID</param>
            /// <param name="device">機種名</param>
            /// <returns>特殊な回避の支障Version</returns>
            public string GetIrregularSuportVersion(string command, string fid, string device)
            {
                // An empty result means there is no override, and the caller checks this with
                // IsNullOrEmpty.
                string supportVersion = string.Empty;

                this.searchCommand = command;
                this.searchFid = fid;

                // Find returns the first match in file order, or null; when two entries share a
                // command and fid, the later one is never used.
                IrregularSupportVersionData irregularSupportVersion = this.irregularSupportVersionList.Find(this.isSearchTarget);

                if (irregularSupportVersion != null)
                {
                    // The device key is the display PbxTypeName, so the XML device names must
                    // match the display names in Devices.xml for the current language.
                    if (irregularSupportVersion.DisplaySupportVersionDict.ContainsKey(device))
                    {
                        supportVersion = irregularSupportVersion.DisplaySupportVersionDict[device];
                    }
                }

                return supportVersion;
            }

            private bool isSearchTarget(IrregularSupportVersionData supportVersionData)
            {
                // This is an exact string comparison, and the caller passes the fid as
                // byte.ToString(); the XML fid must therefore be written like "5" and not "05".
                return (supportVersionData.CommandName == searchCommand && supportVersionData.UiFid == searchFid);
            }

            /// <summary>
            /// 特殊な回避の支障Versionデータクラス
            /// </summary>
            private class IrregularSupportVersionData
            {
                /// <summary>
                /// コマンド名
                /// </summary>
                public readonly string CommandName;

                /// <summary>
                /// UI用FID
                /// </summary>
                public readonly string UiFid;

                /// <summary>
                /// 支障Version表示用ディクショナリ
                /// </summary>
                public readonly Dictionary<string, string> DisplaySupportVersionDict;

                /// <summary>
                /// データクラスのコンストラクタ
                /// </summary>
                /// <param name="commandName">コマンド名</param>
                /// <param name="uiFid">UI用FID</param>
                /// <param name="displaySupportVersionDict">支障Version</param>
                public IrregularSupportVersionData(string commandName, string uiFid, Dictionary<string, string> displaySupportVersionDict)
                {
                    // The dictionary is stored by reference and not copied.
                    this.CommandName = commandName;
                    this.UiFid = uiFid;
                    this.DisplaySupportVersionDict = displaySupportVersionDict;
                }
            }
        }
        #endregion

        /// <summary>
        /// Null until Load runs; each Load replaces it with a new instance.
        /// </summary>
        private static SystemInformationManager.IrregularSupportVersionController irregularSupportVersionController;

        /// <summary>
        /// データベースへのパス。
        /// </summary>
        private static string systemInfoDatabasePath
        {
            get
            {
                // The default path is "<CurrentRegionPath>\DB\Devices.xml", and the prerelease
                // copy replaces it only when a prerelease environment is set and that file exists.
                string path = string.Format("{0}\\DB\\{1}", MainForm.CurrentRegionPath, DevicesXmlFileName);
                if (MainForm.PrereleaseEnvBaseDirInfo != null)
                {
                    string prereleasePath = string.Format("{0}\\DB\\{1}", MainForm.PrereleaseEnvCurrentRegionPath, DevicesXmlFileName);
                    if (File.Exists(prereleasePath))
                    {
                        path = prereleasePath;
                    }
                }
                return path;
            }
        }

        #region メンバ変数
        /// <summary>
        /// Static and shared by all callers; Load clears and refills it in file order, and that
        /// order decides which entry GetSystemInfo finds first.
        /// </summary>
        private static List<SystemInfo> systemInfoList = new List<SystemInfo>();    // システムの持つ可変情報を設定するリスト

        /// <summary>
        /// システムの持つ可変情報を設定するリストプロパティ。
        /// </summary>
        public static List<SystemInfo> SystemInfoList
        {
            // Returns the live list, not a copy, so callers see the next Load's contents.
            get { return systemInfoList; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// データベースからシステム情報をロードする。
        /// </summary>
        /// <returns>処理の成否。</returns>
        public static bool Load()
        {
            // Because the list is cleared first, a load that fails at file reading leaves it
            // empty.
            systemInfoList.Clear();

            /* データベースファイルを読み込む */
            XmlDocument xmlFile = new XmlDocument();
            try
            {
                using (XmlReader reader = XmlReader.Create(systemInfoDatabasePath))
                {
                    xmlFile.Load(reader);
                }
            }
            catch (FileNotFoundException)
            {
                // Only these two exceptions become false; other read or parse errors propagate to
                // the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            /* 読み込んだ中身を処理する */
            string lang = Properties.Resources.Language.Equals(EN) ? EN : JP;
            XmlNodeList deviceNodeList = xmlFile.DocumentElement.SelectNodes(string.Format("{0}/{1}", lang, DEVICE));
            foreach (XmlNode deviceNode in deviceNodeList)
            {
                string pbxTypeName = ((XmlElement)deviceNode).GetAttribute(NAME);
                string pbxTypeEnumName = ((XmlElement)deviceNode).GetAttribute(ENUM_NAME);

                string releaseType = string.Empty;
                // When the attribute is absent the record keeps an empty release type, which
                // GetSystemInfo can then match only for a PBX whose release type is Unknown.
                if (((XmlElement)deviceNode).HasAttribute(RELEASE_TYPE))
                {
                    releaseType = ((XmlElement)deviceNode).GetAttribute(RELEASE_TYPE);
                }

                #region PbxSubTypeの読み取り
                // Maps display name to enum member name, with an empty enum name when the
                // attribute is absent; a repeated display name makes Dictionary.Add throw.
                XmlNodeList pbxSubTypeNodeList = deviceNode.SelectNodes(string.Format("{0}/{1}", PBX_SUB_TYPE, SELECT_DATA));
                Dictionary<string, string> pbxSubTypeDict = new Dictionary<string, string>();
                foreach (XmlNode pbxSubTypeNode in pbxSubTypeNodeList)
                {
                    string dispPbxSubType = ((XmlElement)pbxSubTypeNode).GetAttribute(NAME);
                    string enumName = ((XmlElement)pbxSubTypeNode).HasAttribute(ENUM_NAME) ? ((XmlElement)pbxSubTypeNode).GetAttribute(ENUM_NAME) : string.Empty;
                    pbxSubTypeDict.Add(dispPbxSubType, enumName);
                }
                #endregion

                #region Mc,Mg,Spの種類取得
                // Same display-to-enum mapping as the sub types, used later by
                // GetSuperMcMgModeName and SystemInfo.GetSuperMcMgMode.
                XmlNodeList superMcMgModeNodeList = deviceNode.SelectNodes(string.Format("{0}/{1}", SUPER_MC_MG, SUPER_MC_MG_MODE));
                Dictionary<string, string> superMcMgModeDict = new Dictionary<string, string>();
                foreach (XmlNode superMcMgModeNode in superMcMgModeNodeList)
                {
                    string dispSuperMcMgMode = ((XmlElement)superMcMgModeNode).GetAttribute(NAME);
                    string enumName = ((XmlElement)superMcMgModeNode).HasAttribute(ENUM_NAME) ? ((XmlElement)superMcMgModeNode).GetAttribute(ENUM_NAME) : string.Empty;
                    superMcMgModeDict.Add(dispSuperMcMgMode, enumName);
                }
                #endregion

                #region ホテル・モテル対応かどうか
                // Only the presence of the element counts, and its contents are ignored.
                bool isEnableHotelMotel = deviceNode.SelectSingleNode(HOTEL_MOTEL) != null;
                #endregion

                #region SRMGC対応かどうか
                bool isEnableSrMgc = deviceNode.SelectSingleNode(SR_MGC) != null;
                #endregion

                #region リリース情報
                // Each issue under a Release becomes one ReleaseInfo carrying the Release's name,
                // so a Release without issue children adds nothing.
                XmlNodeList releaseNodeList = deviceNode.SelectNodes(string.Format("{0}/{1}", RELEASES, RELEASE));
                var releaseInfoList = new ReleaseInfoList();
                foreach (XmlNode releaseNode in releaseNodeList)
                {
                    string release = ((XmlElement)releaseNode).GetAttribute(NAME);

                    XmlNodeList itemNodeList = releaseNode.SelectNodes(ISSUE);
                    foreach (XmlNode itemNode in itemNodeList)
                    {
                        string issue = ((XmlElement)itemNode).HasAttribute(VALUE) ? ((XmlElement)itemNode).GetAttribute(VALUE) : string.Empty;
                        // Every issue element needs a Fid child, because SelectSingleNode returns
                        // null for a missing one and InnerText is read directly.
                        string fid = itemNode.SelectSingleNode(FID).InnerText;
                        releaseInfoList.Add(release, issue, fid);
                    }
                }

                // Sorting by numeric FID is required: GetStartFid scans forward, GetEndFid scans
                // backward, and getSupportVersionString reads the entry after the end FID, all
                // assuming ascending order.
                releaseInfoList.Sort();

                #endregion

                systemInfoList.Add(new SystemInfo(pbxTypeName, pbxTypeEnumName, releaseType, pbxSubTypeDict, superMcMgModeDict, isEnableHotelMotel, isEnableSrMgc, releaseInfoList));
            }

            // 特殊な回避の支障Versionを作る
            irregularSupportVersionController = new IrregularSupportVersionController();
            // A failure here makes Load return false even though systemInfoList is already filled.
            if (!irregularSupportVersionController.MakeIrregularSupportVersions())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// PbxType取得(アイテム)メソッド。
        /// </summary>
        /// <param name="pbxInformation">Pbx情報</param>
        /// <returns>pbx情報</returns>
        public static string GetPbxTypeName(PBXInformation pbxInformation)
        {
            // Stays "-" when no record matches the PBX's type and release type.
            string pbxTypeName = StrUnknown;

            SystemInfo systemInfo = GetSystemInfo(pbxInformation);

            if (systemInfo != null)
            {
                pbxTypeName = systemInfo.PbxTypeName;
            }

            return pbxTypeName;
        }

        /// <summary>
        /// 検索に使用するPbxTypeを取得する。
        /// </summary>
        /// <param name="pbxInformation">Pbx情報</param>
        /// <returns>pbx情報</returns>
        private static PBXInformation.PbxTypes convertPbxType(PBXInformation pbxInformation)
        {
            // Only the Peldarel900-on-Concerto pair is remapped, and every other type passes
            // through unchanged.
            PBXInformation.PbxTypes pbxType = pbxInformation.PbxType;

            // Peldarel900 on the Concerto platform is listed in the database under the
            // Peldarel900PD type.
            if ((pbxInformation.PbxType == PBXInformation.PbxTypes.Peldarel900) && (pbxInformation.PbxPlatform == PBXInformation.PbxPlatforms.Concerto))
            {
                pbxType = PBXInformation.PbxTypes.Peldarel900PD;
            }

            return pbxType;
        }

        /// <summary>
        /// PbxSubTypeNameを取得する
        /// </summary>
        /// <param name="pbxInformation">Pbx情報</param>
        /// <param name="pbxSubType">対応したPbxSubTypeEnum値</param>
        /// <returns>成功：PbxSubTypeNameName 失敗：string,Empty</returns>
        public static string GetPbxSubTypeName(PBXInformation pbxInformation, PBXInformation.PbxSubTypes pbxSubType)
        {
            // The loop has no break, so when several display names map to the same enum name, the
            // last matching key visited is returned.
            string name = string.Empty;

            SystemInfo systemInfo = GetSystemInfo(pbxInformation);

            if (systemInfo != null)
            {
                foreach (string key in systemInfo.PbxSubType.Keys)
                {
                    // Matching goes through the enum's ToString, so the enumName values in the XML
                    // must spell the enum member names exactly.
                    if (systemInfo.PbxSubType[key] == pbxSubType.ToString())
                    {
                        name = key;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// SuperMcMgModeNameを取得する
        /// </summary>
        /// <param name="pbxInformation">Pbx情報</param>
        /// <param name="superMcMgMode">対応したSuperMcMgModeEnum値</param>
        /// <returns>成功：SuperMcMgModeName 失敗：string,Empty</returns>
        public static string GetSuperMcMgModeName(PBXInformation pbxInformation, PBXInformation.SuperMcMgModes superMcMgMode)
        {
            // Works like GetPbxSubTypeName, with an empty string when no record or mode matches.
            string name = string.Empty;

            SystemInfo systemInfo = GetSystemInfo(pbxInformation);

            if (systemInfo != null)
            {
                foreach (string key in systemInfo.SuperMcMgMode.Keys)
                {
                    if (systemInfo.SuperMcMgMode[key] == superMcMgMode.ToString())
                    {
                        name = key;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// FIDからReleaseを取得する
        /// </summary>
        /// <param name="pbxInformation">PBX情報</param>
        /// <param name="fid">FID</param>
        /// <returns>成功：ReleaseNumber 失敗：string,Empty</returns>
        public static string GetRelease(PBXInformation pbxInformation, byte fid)
        {
            // Because the list is sorted, this returns the release of the lowest-indexed entry
            // with that FID, or an empty string when none has it.
            string release = string.Empty;

            SystemInfo systemInfo = GetSystemInfo(pbxInformation);

            if (systemInfo != null)
            {
                foreach (ReleaseInfo releaseInfo in systemInfo.ReleaseInfoList)
                {
                    if (releaseInfo.byteFormatId == fid)
                    {
                        release = releaseInfo.Release;
                        break;
                    }
                }
            }

            return release;
        }

        /// <summary>
        /// 対応バージョン取得
        /// </summary>
        /// <param name="pbxConnection">pbx接続情報</param>
        /// <param name="pbxInformation">pbx情報</param>
        /// <param name="commandProcessor">コマンド処理クラス</param>
        /// <returns>対応バージョン</returns>
        public static string GetSupportVersionString(PBXConnection pbxConnection, PBXInformation pbxInformation, CommandProcessor commandProcessor)
        {
            #region 機種の支障バージョン取得
            // A PBX with no matching record gets "-" before any file scan.
            SystemInfo systemInfo = GetSystemInfo(pbxInformation);
            if (systemInfo == null)
            {
                return StrUnknown;
            }
            #endregion

            #region 支障FIDを取得する
            // The directory name takes its first character from the processor's folder name and
            // the rest from the processor name; for a folder "Abc" and a name "aBC" it becomes
            // "ABC".
            string directoryName0 = commandProcessor.DirectoryInfo.Name[0].ToString();
            string directoryName1AndLater = commandProcessor.Name.Substring(1);
            string directoryName = directoryName0 + directoryName1AndLater;

            FileInfo targetFile = null;
            FileInfo nextFile = null;

            // Data file infos keyed by FID in ascending order.
            SortedDictionary<byte, FileInfo> dict = CommandProcessor.GetXmlFileInfos(directoryName, commandProcessor.DirectoryInfo);
            // targetFile ends as the last file whose FID is at most AdoptiveFormatId, and nextFile
            // as the first one above it; with keys 3, 7 and 12 and an adoptive FID of 8, target is
            // 7 and next is 12.
            foreach (byte fid in dict.Keys)
            {
                if (fid > commandProcessor.AdoptiveFormatId)
                {
                    nextFile = dict[fid];
                    break;
                }

                targetFile = dict[fid];
            }

            byte targetFid = 0;
            byte nextFid = 0;
            // Fails when the target's FID can't be parsed, or when a next file exists and its FID
            // can't be parsed; with no next file, nextFid stays 0, which GetEndFid treats as an
            // open upper end.
            if (!GetFormatIdNum(targetFile.Name, out targetFid) || !(nextFile == null || GetFormatIdNum(nextFile.Name, out nextFid)))
            {
                return string.Empty;
            }
            #endregion

            #region 対応バージョンに異常状態があるかどうか
            // A non-empty override from IrregularSupportVersions.xml is returned as-is and skips
            // the range calculation.
            string irregularSupportVersion = irregularSupportVersionController.GetIrregularSuportVersion(directoryName, targetFid.ToString(), systemInfo.PbxTypeName);
            if (!string.IsNullOrEmpty(irregularSupportVersion))
            {
                return irregularSupportVersion;
            }
            #endregion

            #region 機種依存の参照メニュー変更FIDを取得
            // The menu detail is found by command id, the PBX type in use and the system's current
            // format id, and it supplies StartFid and EndFid.
            string commandId = MainForm.MenuDataController.AllCommandDatas.GetIdByName(commandProcessor.Name);

            DetailData detailData = MainForm.MenuDataController.AllDetailDatas.Find(commandId, pbxInformation.UsedPbxType, pbxInformation.SysData.FormatId);

            // 負荷軽減のため、ここでFIDチェックをする
            if (detailData == null)
            {
                return StrUnknown;
            }
            #endregion

            #region PBXの対応バージョンFIDチェック
            ReleaseInfoList systemReleaseInfoList = systemInfo.ReleaseInfoList;

            // The connected PBX's own FormatID must appear in its device's release list, or the
            // result is "-".
            if (!systemReleaseInfoList.ContainsFid(pbxInformation.FormatID))
            {
                return StrUnknown;
            }
            #endregion

            /* ★対応バージョンを取得するFID */
            byte startFid = GetStartFid(systemReleaseInfoList, targetFid, byte.Parse(detailData.StartFid));
            byte endFid = GetEndFid(systemReleaseInfoList, nextFid, string.IsNullOrEmpty(detailData.EndFid) ? (byte)0 : byte.Parse(detailData.EndFid));

            #region   対応バージョンFIDチェック
            // An endFid of 0 means an open range, so it is the only end value exempt from the
            // membership check.
            if (!systemReleaseInfoList.ContainsFid(startFid) || (endFid > 0 && !systemReleaseInfoList.ContainsFid(endFid)))
            {
                return StrUnknown;
            }
            #endregion

            /* ★対応バージョン取得 */
            return getSupportVersionString(systemReleaseInfoList, startFid, endFid);
        }

        /// <summary>
        /// 対応バージョン取得(文字列)
        /// </summary>
        /// <param name="releaseInfoList">対応バージョン格納リスト</param>
        /// <param name="startFid">開始fid</param>
        /// <param name="endFid">終了fid</param>
        /// <returns>対応バージョン</returns>
        private static string getSupportVersionString(ReleaseInfoList releaseInfoList, byte startFid, byte endFid)
        {
            #region startFidを元に、startReleaseとstartIssueを取得する処理
            // An FID missing from the list leaves both release and issue empty.
            string startRelease;
            string startIssue;
            GetReleaseAndIssue(releaseInfoList, startFid, out startRelease, out startIssue);
            #endregion

            #region endFidを元に、releaseとissueを取得する処理
            string endRelease;
            string endIssue;
            GetReleaseAndIssue(releaseInfoList, endFid, out endRelease, out endIssue);
            #endregion

            #region Issue（XX.XX）の表示が必要かどうか
            // IndexOf returns -1 when endFid is 0 or not listed, so isLastFid is then false unless
            // the list is empty.
            int indexOfEndFid = releaseInfoList.IndexOf(endFid);
            // When the end FID is the newest entry, the range reaches the latest issue, and its
            // end issue is later shown as "xx.xx".
            bool isLastFid = (indexOfEndFid == releaseInfoList.Count - 1);

            bool showIssue = false;

            if (isLastFid)
            {
                showIssue = true;
            }
            else if (!string.IsNullOrEmpty(startIssue) && double.Parse(startIssue) > 1)
            {
                showIssue = true;
            }
            else if ((endFid > 0) && (double.Parse(releaseInfoList[indexOfEndFid + 1].Issue) > 1))
            {
                showIssue = true;
            }
            #endregion

            #region 支障情報取得
            if (showIssue)
            {
                if (isLastFid)
                {
                    endIssue = "xx.xx";
                }
                else if (indexOfEndFid >= 0 && releaseInfoList[indexOfEndFid].Release != releaseInfoList[indexOfEndFid + 1].Release)
                { 
                    endIssue = "99.99";
                }
                else if (endFid > 0)
                {
                    // The end issue becomes one step below the next entry's issue: "03.05" gives
                    // "03.04", and "03.00" borrows from the major number to give "02.99".
                    string targetIssue = releaseInfoList[indexOfEndFid + 1].Issue;
                    int issueMajorNumber = int.Parse(targetIssue.Split('.')[0]);
                    int issueMinorNumber = int.Parse(targetIssue.Split('.')[1]);

                    if (issueMinorNumber == 0)
                    {
                        issueMajorNumber--;
                        issueMinorNumber = 99;
                    }
                    else
                    {
                        issueMinorNumber--;
                    }
                    // D2 pads each part to two digits, so 2 and 99 become "02.99".
                    endIssue = string.Format("{0:D2}.{1:D2}", issueMajorNumber, issueMinorNumber);
                }

                startIssue = "(" + startIssue + ")";
                endIssue = "(" + endIssue + ")";
            }
            else
            {
                startIssue = string.Empty;
                endIssue = string.Empty;
            }

            // An open range drops the end part completely, giving output such as "R5(02.00) - ".
            if (endFid == 0)
            {
                endRelease = string.Empty;
                endIssue = string.Empty;
            }

            // For example, a start of "R5" with "(02.00)" and an end of "R7" with "(03.04)" give
            // "R5(02.00) - R7(03.04)", and "R5 - R7" when issues are hidden.
            return (string.Format("{0}{1} - {2}{3}", startRelease, startIssue, endRelease, endIssue));
            #endregion
        }

        /// <summary>
        /// 対応バージョンを取得するFIDの開始FIDを取得
        /// </summary>
        /// <param name="releaseInfoList">対応バージョン格納リスト</param>
        /// <param name="targetFid">対象FID</param>
        /// <param name="menuStartFid">メニュー情報.開始FID</param>
        /// <returns>対応バージョン取得FID</returns>
        private static byte GetStartFid(ReleaseInfoList releaseInfoList, byte targetFid, byte menuStartFid)
        {
            byte tmpFid = 0;

            /* 対象FIDとメニュー情報.開始FID比較 */
            tmpFid = Math.Max(targetFid, menuStartFid);

            /* リスト先頭のFIDと比較 */
            byte beginFid = releaseInfoList[0].byteFormatId;
            tmpFid = Math.Max(tmpFid, beginFid);

            // Rounds up to the nearest listed FID: with listed FIDs 2, 5 and 9 and a max of 4, the
            // result is 5; a value above every listed FID stays unchanged and then fails the
            // caller's ContainsFid check.
            foreach (var releaseInfo in releaseInfoList)
            {
                // 対象FID以上の一番近いFIDを返す
                if (tmpFid <= releaseInfo.byteFormatId)
                {
                    tmpFid = releaseInfo.byteFormatId;
                    break;
                }
            }

            return (tmpFid);
        }

        /// <summary>
        /// 対応バージョンを取得するFIDの終了FIDを取得
        /// </summary>
        /// <param name="releaseInfoList">リリース情報のリスト</param>
        /// <param name="nextFid">Nextコマンドのデータの先頭FID</param>
        /// <param name="menuEndFid">メニュー情報.終了FID</param>
        /// <returns>対応バージョン取得FID</returns>
        private static byte GetEndFid(ReleaseInfoList releaseInfoList, byte nextFid, byte menuEndFid)
        {
            byte tmpFid = 0;

            // With no next data file, the menu's end FID is used when it is set, and otherwise the
            // result stays 0, which means open-ended.
            if (nextFid == 0)
            {
                if (menuEndFid > 0)
                {
                    tmpFid = menuEndFid;
                }
            }
            else
            {
                // The data file covers FIDs up to one below the next file's FID, unless the menu's
                // end FID comes earlier; with a next FID of 9 and a menu end of 0, the end becomes
                // 8.
                if ((menuEndFid == 0) || (nextFid <= menuEndFid))
                {
                    tmpFid = (byte)(nextFid - 1);
                }
                else
                {
                    tmpFid = menuEndFid;
                }
            }

            #region ReleaseInfoの内容を見て、一致するものがあれば、一番近いものを採用する処理
            // Rounds down to the nearest listed FID by scanning from the end: with listed FIDs 2,
            // 5 and 9, a value of 8 becomes 5.
            for (int i = releaseInfoList.Count - 1; i >= 0; i--)
            {
                ReleaseInfo releaseInfo = releaseInfoList[i];
                if (tmpFid >= releaseInfo.byteFormatId)
                {
                    tmpFid = releaseInfo.byteFormatId;
                    break;
                }
            }
            #endregion

            return (tmpFid);
        }

        /// <summary>
        /// 対応バージョンを取得する処理
        /// </summary>
        /// <param name="releaseInfoList">対応バージョン情報</param>
        /// <param name="fid">FID</param>
        /// <param name="release">RELEASE情報</param>
        /// <param name="issue">ISSUE情報</param>
        private static void GetReleaseAndIssue(ReleaseInfoList releaseInfoList, byte fid, out string release, out string issue)
        {
            // Both outputs stay empty when no entry carries the FID, and the first entry with a
            // matching FID wins.
            release = string.Empty;
            issue = string.Empty;
            foreach (var releaseInfo in releaseInfoList)
            {
                if (releaseInfo.byteFormatId == fid)
                {
                    release = releaseInfo.Release;
                    issue = releaseInfo.Issue;
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// システム情報取得
        /// </summary>
        /// <param name="pbxInformation">pbx情報</param>
        /// <returns>システム情報</returns>
        private static SystemInfo GetSystemInfo(PBXInformation pbxInformation)
        {
            // Uses the remapped type, so a Peldarel900 on Concerto matches a Peldarel900PD record.
            PBXInformation.PbxTypes pbxType = convertPbxType(pbxInformation);
            SystemInfo targetSystemInfo = null;
            foreach (SystemInfo systemInfo in SystemInfoList)
            {
                // リリースごとのリスト取得のチェック
                if (pbxType.ToString() == systemInfo.PbxTypeEnumName)
                {
                    // An Unknown release type accepts the first record of the matching type in
                    // file order; otherwise the record's releaseType attribute must equal the
                    // enum's name.
                    if (pbxInformation.ReleaseType == PBXInformation.ReleaseTypes.Unknown)
                    {
                        targetSystemInfo = systemInfo;
                        break;
                    }
                    else if (pbxInformation.ReleaseType.ToString() == systemInfo.ReleaseType)
                    {
                        targetSystemInfo = systemInfo;
                        break;
                    }
                }
            }

            return targetSystemInfo;
        }

        /// <summary>
        /// XML ファイル名（installer から取得したファイル名でもOK）から FormatID 取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>FormatID</returns>
        public static string GetFormatId(string fileName)
        {
            // Takes the text after the last underscore of the name without extension, so
            // "Cmd_12.xml" gives "12".
            string shortName = Path.GetFileNameWithoutExtension(fileName);
            int idx = shortName.LastIndexOf("_") + 1;
            string fid = string.Empty;
            // Without an underscore, LastIndexOf gives -1, idx becomes 0, and the result is an
            // empty string.
            if (idx > 0)
            {
                fid = shortName.Substring(idx);
            }
            return fid;
        }

        /// <summary>
        /// XML ファイル名（installer から取得したファイル名でもOK）から FormatID 取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="fidNum">数値化した FormatID</param>
        /// <returns>true:成功, false:失敗</returns>
        public static bool GetFormatIdNum(string fileName, out byte fidNum)
        {
            string fid = GetFormatId(fileName);
            // Fails for an empty id, for non-numeric text, and for values above 255.
            return byte.TryParse(fid, out fidNum);
        }

        /// <summary>
        /// ERAを取得できるシステムかどうかをチェックする
        /// </summary>
        /// <param name="connectedPbxConnection">接続中のPBX情報</param>
        /// <returns>ERAを取得できるかどうか</returns>
        public static bool IsSupportedSystem(PBXConnection connectedPbxConnection)
        {
            // Peldarel900 and Peldarel600 count as supported even without a database entry. Any
            // other unknown type does not.
            if (GetPbxTypeName(connectedPbxConnection.ConnectedPbxInformation) == StrUnknown)
            {
                if (connectedPbxConnection.ConnectedPbxInformation.PbxType == PBXInformation.PbxTypes.Peldarel900 || connectedPbxConnection.ConnectedPbxInformation.PbxType == PBXInformation.PbxTypes.Peldarel600)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A known type is supported only when the system's current format id maps to a
                // release in that type's list.
                if (GetRelease(connectedPbxConnection.ConnectedPbxInformation, connectedPbxConnection.ConnectedPbxInformation.SysData.FormatId) == string.Empty)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// システム情報コンテナ
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        /// The constructor replaces the field initializers, so each record holds the exact objects
        /// built by Load.
        /// </summary>
        public readonly string PbxTypeName = string.Empty;

        public readonly string PbxTypeEnumName = string.Empty;

        public readonly string ReleaseType = string.Empty;

        public readonly Dictionary<string, string> PbxSubType = new Dictionary<string, string>();

        public readonly Dictionary<string, string> SuperMcMgMode = new Dictionary<string, string>();

        public readonly bool IsEnableHotelMotel;

        public readonly bool IsEnableSrMgc;

        /// <summary>
        /// Kept sorted by FID because Load sorts it before constructing the record.
        /// </summary>
        public readonly ReleaseInfoList ReleaseInfoList = new ReleaseInfoList();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemInfo(string pbxTypeName, string pbxTypeEnumName, string releaseType, Dictionary<string, string> pbxSubTypeDict, Dictionary<string, string> superMcMgMode, bool enableHotelMotel, bool enableSrMgc, ReleaseInfoList releaseInfoList)
        {
            PbxTypeName = pbxTypeName;
            PbxTypeEnumName = pbxTypeEnumName;
            ReleaseType = releaseType;
            PbxSubType = pbxSubTypeDict;
            SuperMcMgMode = superMcMgMode;
            IsEnableHotelMotel = enableHotelMotel;
            IsEnableSrMgc = enableSrMgc;
            ReleaseInfoList = releaseInfoList;
        }
        /// <summary>
        /// PbxTypeを文字列で受け取り、PBXInformation.PbxTypesのEnum値に変換して返す
        /// </summary>
        /// <returns>PBXInformation.PbxTypesのEnum値</returns>
        public PBXInformation.PbxTypes GetPbxType()
        {
            // Unknown is returned when PbxTypeEnumName is empty or names no member, because
            // Enum.Parse throws ArgumentException for both and the comparison is case-sensitive.
            PBXInformation.PbxTypes pbxType = PBXInformation.PbxTypes.Unknown;
            try
            {
                pbxType = (PBXInformation.PbxTypes)Enum.Parse(typeof(PBXInformation.PbxTypes), PbxTypeEnumName);
            }
            catch (ArgumentException)
            {
                // 指定文字列がEnum型に存在しない場合の考慮
            }

            return pbxType;
        }

        /// <summary>
        /// PbxSubTypeを文字列で受け取り、PBXInformation.PbxSubTypesのEnum値に変換して返す
        /// </summary>
        /// <param name="pbxSubTypeName">PbxSubType名</param>
        /// <returns>PBXInformation.PbxSubTypesのEnum値</returns>
        public PBXInformation.PbxSubTypes GetPbxSubType(string pbxSubTypeName)
        {
            PBXInformation.PbxSubTypes pbxSubType = PBXInformation.PbxSubTypes.Unknown;
            // Compares the keys against the display name and parses the stored enum name; an empty
            // enum name from a missing attribute gives Unknown.
            foreach (string name in PbxSubType.Keys)
            {
                if (name == pbxSubTypeName)
                {
                    try
                    {
                        pbxSubType = (PBXInformation.PbxSubTypes)Enum.Parse(typeof(PBXInformation.PbxSubTypes), PbxSubType[name]);
                        break;
                    }
                    catch (ArgumentException)
                    {
                        // 指定文字列がEnum型に存在しない場合の考慮
                        break;
                    }
                }
            }

            return pbxSubType;
        }

        /// <summary>
        /// ReleaseTypeを文字列で受け取り、PBXInformation.ReleaseTypesのEnum値に変換して返す
        /// </summary>
        /// <returns>PBXInformation.ReleaseTypesのEnum値</returns>
        public PBXInformation.ReleaseTypes GetReleaseType()
        {
            // A record without a releaseType attribute holds an empty string here and yields
            // Unknown.
            PBXInformation.ReleaseTypes releaseType = PBXInformation.ReleaseTypes.Unknown;
            try
            {
                releaseType = (PBXInformation.ReleaseTypes)Enum.Parse(typeof(PBXInformation.ReleaseTypes), ReleaseType);
            }
            catch (ArgumentException)
            {
                // 指定文字列がEnum型に存在しない場合の考慮
            }

            return releaseType;
        }

        /// <summary>
        /// MC、MgModeを文字列で受け取り、PBXInformation.SuperMcMgModesのEnum値に変換して返す
        /// </summary>
        ///<param name="superMcMgMode">SuperMcMgMode名</param>
        /// <returns>PBXInformation.SuperMcMgModesのEnum値</returns>
        public PBXInformation.SuperMcMgModes GetSuperMcMgMode(string superMcMgMode)
        {
            // NotUsed is the result when no display name matches or the stored name can't be
            // parsed.
            PBXInformation.SuperMcMgModes superMcMgModeEnum = PBXInformation.SuperMcMgModes.NotUsed;
            foreach (string name in SuperMcMgMode.Keys)
            {
                if (name == superMcMgMode)
                {
                    try
                    {
                        superMcMgModeEnum = (PBXInformation.SuperMcMgModes)Enum.Parse(typeof(PBXInformation.SuperMcMgModes), SuperMcMgMode[name]);
                        break;
                    }
                    catch (ArgumentException)
                    {
                        // 指定文字列がEnum型に存在しない場合の考慮
                        break;
                    }
                }
            }

            return superMcMgModeEnum;
        }

        /// <summary>
        /// ReleaseとIssueから、対応するFormatIDを取得する。
        /// </summary>
        /// <param name="release">Release名</param>
        /// <param name="issue">Issue名</param>
        /// <returns>対応するFormatID。対応するものが見つからない時は1。</returns>
        public byte GetFormatId(string release, decimal issue)
        {
            // Falls back to 1 when no entry of the release qualifies.
            byte FormatId = 1;

            // A copy is reversed so that the shared sorted list keeps its order, and the scan runs
            // from the highest FID down.
            var list = new List<ReleaseInfo>(this.ReleaseInfoList);
            list.Reverse();
            foreach (ReleaseInfo info in list)
            {
                if (info.Release != release)
                {
                    continue;
                }
                // Takes the highest FID whose issue is at most the requested one: with issues
                // "01.00", "02.00" and "03.00" at FIDs 4, 6 and 8, a request for 2.5 skips 8 and
                // returns 6.
                if (!string.IsNullOrEmpty(info.Issue))
                {
                    decimal num;
                    if (!decimal.TryParse(info.Issue, out num) || num > issue)
                    {
                        continue;
                    }
                    FormatId = info.byteFormatId;
                    break;
                }
                // An entry without an issue matches its release immediately.
                FormatId = info.byteFormatId;
                break;
            }

            return FormatId;
        }

        public override string ToString()
        {
            // The display name is also the text this object shows wherever it is converted to a
            // string.
            return PbxTypeName;
        }
    }

    /// <summary>
    /// Holds one issue entry of a release, with the format id kept as text from the Fid element.
    /// </summary>
    public class ReleaseInfo
    {
        public readonly string Release;
        public readonly string Issue;
        public readonly string FormatId;
        /// <summary>
        /// Parsed again on every access and not cached, and it is the value used for all sorting
        /// and FID comparisons.
        /// </summary>
        public byte byteFormatId
        {
            get
            {
                byte formatId = 1;
                byte.TryParse(this.FormatId, out formatId);
                return formatId;
            }
        }
        public ReleaseInfo(string release, string issue, string formatId)
        {
            this.Release = release;
            this.Issue = issue;
            this.FormatId = formatId;
        }
    }
    public class ReleaseInfoList : List<ReleaseInfo>
    {
        /// <summary>
        /// Hides List.Add so that callers pass the three strings; the base Add remains reachable
        /// through a List&lt;ReleaseInfo&gt; reference.
        /// </summary>
        public new void Add(string release, string issue, string formatId)
        {
            base.Add(new ReleaseInfo(release, issue, formatId));
        }

        public new void Sort()
        {
            // Subtracting two bytes promoted to int gives a result from -255 to 255 with no
            // overflow; List.Sort is not stable, so entries with equal FIDs may change order.
            base.Sort((x, y) => x.byteFormatId - y.byteFormatId);
        }

        /// <summary>
        /// Linear scan that returns the first index with the FID, or -1 when none has it;
        /// ContainsFid and getSupportVersionString rely on that -1.
        /// </summary>
        public int IndexOf(byte formatId)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].byteFormatId == formatId)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool ContainsFid(byte formatId)
        {
            return IndexOf(formatId) >= 0;
        }
    }
}
