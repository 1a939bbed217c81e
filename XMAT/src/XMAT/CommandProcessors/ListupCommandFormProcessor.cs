/*
 * Runs a page definition in "listup" mode and writes its results to files. CreateValuesXmlDocument
 * builds the regular "columns" tree, and an optional "altColumns" tree, from the UI definition. It
 * also fills two converter dictionaries, keyed by slash-joined control id paths.
 * CreateRecordTemplateElement turns those trees into record templates. Inside DoListupProcess,
 * each appendListupRowValues element clones a template into a temporary record, setListupCellValue
 * elements fill its cells, and the record is flattened into one TSV line. Afterwards the listup
 * data XML built by CreateListupDataXmlDocument supplies column types for SortIfNeeded.
 * CreateRecordsPositionFile indexes each TSV line's byte offset, and SaveListupXmlDocument stores
 * timing, status and record counts.
 */
namespace XMAT.CommandProcessors
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Collections;
    using System.Xml;
    using System.Xml.XPath;
    using System.IO;
    using System.Text;
    using XMAT.CommandForms;
    using PbxCommunicator;
    using Util;
    using XMAT.CommandForms.BasicControls;
    using XMAT.CommandForms.RangeControls;
    using XMAT.Properties;
    using PbxCommunicator.SignalProcessor;
    using System.Linq;
    using System.Web;

    /// <summary>
    /// リストアップ処理を行うプロセッサ
    /// </summary>
    public class ListupCommandFormProcessor : CommandFormProcessor
    {
        /// <summary>
        /// listupデータを格納するディレクトリ
        /// </summary>
        public static readonly DirectoryInfo ListupDataDirectoryInfo;

        /// <summary>
        /// ListupReportFilesディレクトリ情報
        /// </summary>
        public static readonly DirectoryInfo ListupReportFilesDirectoryInfo;

        /// <summary>
        /// 不明な値であることを示すメッセージのフォーマット文字列
        /// </summary>
        private static readonly string unknownValueFormat = "Unknown Value : {0}";

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static ListupCommandFormProcessor()
        {
            // The static constructor runs once, before the class is first used. It resolves
            // "ListupData" next to the application's base directory (one level up) and creates it
            // if absent, so later code can assume the folder exists.
            ListupDataDirectoryInfo = new DirectoryInfo(string.Format(@"{0}\..\ListupData", AppDomain.CurrentDomain.BaseDirectory));
            if (!ListupDataDirectoryInfo.Exists)
            {
                ListupDataDirectoryInfo.Create();
            }

            // Same pattern for the report-file folder that DeleteReportFiles empties.
            ListupReportFilesDirectoryInfo = new DirectoryInfo(string.Format(@"{0}\..\ListupReportFiles", AppDomain.CurrentDomain.BaseDirectory));
            if (!ListupReportFilesDirectoryInfo.Exists)
            {
                ListupReportFilesDirectoryInfo.Create();
            }
        }

        /// <summary>
        /// ファイル名にまだ使われていない番号を取得する。
        /// </summary>
        /// <param name="directoryInfo">対象のディレクトリ</param>
        /// <param name="fileNamePrefix">ファイル名の先頭に含む文字列</param>
        /// <returns>使われていない番号</returns>
        public static int GetReportFileNameNombre(DirectoryInfo directoryInfo, string fileNamePrefix)
        {
            // Probes numbers from 1 upward and returns the first n for which no file matches
            // "{prefix}*({n})*.*". For example, with files "R (1).x" and "R (3).x" the probe for 1
            // finds a file, the probe for 2 finds none, so 2 is returned. The loop has no upper
            // bound; it ends only when a free number is found.
            int taskNo = 1;
            while (true)
            {
                if (directoryInfo.GetFiles(string.Format("{0}*({1})*.*", fileNamePrefix, taskNo)).Length == 0)
                {
                    return taskNo;
                }
                else
                {
                    taskNo++;
                }
            }
        }

        /// <summary>
        /// ListupReportFilesディレクトリのファイルを削除
        /// </summary>
        public static void DeleteReportFiles()
        {
            // Deletes every file in the report folder. A file that raises IOException, for example
            // because it is still open, is skipped so the rest are still removed. Other exception
            // types are not caught here.
            foreach (FileInfo fileInfo in ListupReportFilesDirectoryInfo.GetFiles())
            {
                try
                {
                    fileInfo.Delete();
                }
                catch (IOException)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// レコード数が更新された
        /// </summary>
        public event Action<int> RecordCountChanged;

        /// <summary>
        /// 中止操作時に処理を自動で中止するかどうかを取得
        /// </summary>
        public bool AutoCancel { get; protected set; }

        /// <summary>
        /// recordノードのパス
        /// </summary>
        private readonly string recordElementPath = string.Format(@"/{0}/{1}/", "values", "record");

        /// <summary>
        /// OutputDirectoryInfoを取得
        /// </summary>
        public readonly DirectoryInfo OutputDirectoryInfo;

        /// <summary>
        /// リストアップの成果物の情報を取得
        /// </summary>
        public readonly ListupReportFiles ListupReportFiles;

        /// <summary>
        /// 登録パターンのレコード数
        /// </summary>
        public int RegularRecordCount;

        /// <summary>
        /// データ変更パターンのレコード数
        /// </summary>
        public int AltRecordCount;

        /// <summary>
        /// 開始日時
        /// </summary>
        public DateTime StartDateTime = new DateTime();

        /// <summary>
        /// 登録パターンのcolumnsノード
        /// </summary>
        private XmlElement regularColumnsElement;

        /// <summary>
        /// 変更パターンのcolumnsノード
        /// </summary>
        private XmlElement altColumnsElement;

        /// <summary>
        /// リストアップをソートするかどうかを取得
        /// </summary>
        private bool isSortNeeded;

        /// <summary>
        /// RecordsのTSVファイルに書き込むTextWriter
        /// </summary>
        private TextWriter regularRecordsTextWriter;

        /// <summary>
        /// AltRecordsのTSVファイルに書き込むTextWriter
        /// </summary>
        private TextWriter altRecordsTextWriter;

        /// <summary>
        /// 非変更columnsのコントロール名・値の解析ディクショナリ
        /// </summary>
        private readonly Dictionary<string, IValueConverter> regularColumnsValueConverterDictionary;

        /// <summary>
        /// 変更columnsのコントロール名・値の解析ディクショナリ
        /// </summary>
        private readonly Dictionary<string, IValueConverter> altColumnsValueConverterDictionary;

        /// <summary>
        /// リストアップデータのXMLドキュメントを取得
        /// </summary>
        public XmlDocument ListupFileXmlDocument;

        /// <summary>
        /// Records.tsvの1レコード分のテンプレート
        /// </summary>
        private XmlElement regularRecordTemplateElement;

        /// <summary>
        /// AltRecords.tsvの1レコード分のテンプレート
        /// </summary>
        private XmlElement altRecordTemplateElement;

        /// <summary>
        /// 現在処理対象のrecordノードを取得、設定
        /// </summary>
        private XmlElement currentRowElement;

        /// <summary>
        /// 追加するリストアップ行を変更columns用として処理中
        /// </summary>
        private bool isAltColumnsRowAppending;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pbxConnection">PBXコネクション</param>
        /// <param name="directoryInfo">ページ定義ファイルがあるディレクトリ</param>
        /// <param name="name">リストアップ名</param>
        /// <param name="description">説明文</param>
        /// <param name="adoptiveFormatId">更新フォーマットを一致させる機種別フォーマットID</param>
        /// <param name="lang">言語コード</param>
        /// <param name="isShortName">ショートネームかどうか</param>
        /// <param name="cdlProcessor">Cプログラム一括定義ファイルのプロセッサ</param>
        /// <param name="outputDirectoryInfo">ファイル出力先ディレクトリ</param>
        public ListupCommandFormProcessor(PbxCommunicator.PBXConnection pbxConnection,
                                          DirectoryInfo directoryInfo,
                                          string name,
                                          string description,
                                          byte adoptiveFormatId,
                                          string lang,
                                          bool isShortName,
                                          CDLProcessor cdlProcessor,
                                          DirectoryInfo outputDirectoryInfo)
            : base(pbxConnection, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor)
        {
            // 出力ディレクトリの作成
            this.OutputDirectoryInfo = outputDirectoryInfo;
            // The output folder is created on construction, so the report FileInfo objects below
            // always point into an existing directory.
            if (!this.OutputDirectoryInfo.Exists)
            {
                this.OutputDirectoryInfo.Create();
            }

            // 成果物のファイル情報を作成
            ListupReportFiles = new ListupReportFiles(
                new FileInfo(Path.Combine(this.OutputDirectoryInfo.FullName, string.Format("{0}.xml", Name))),
                new FileInfo(Path.Combine(this.OutputDirectoryInfo.FullName, string.Format("{0}.records.tsv", Name))),
                new FileInfo(Path.Combine(this.OutputDirectoryInfo.FullName, string.Format("{0}.recordPositions.dat", Name))),
                new FileInfo(Path.Combine(this.OutputDirectoryInfo.FullName, string.Format("{0} alt.records.tsv", Name))),
                new FileInfo(Path.Combine(this.OutputDirectoryInfo.FullName, string.Format("{0} alt.recordPositions.dat", Name))));

            // 各リストのディクショナリ
            regularColumnsValueConverterDictionary = new Dictionary<string, IValueConverter>();
            // Both dictionaries start empty. CreateValuesXmlDocument fills them, and a key that
            // appears twice there makes Dictionary.Add throw.
            altColumnsValueConverterDictionary = new Dictionary<string, IValueConverter>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pbxConnection">PBXコネクション</param>
        /// <param name="directoryInfo">ページ定義ファイルがあるディレクトリ</param>
        /// <param name="name">リストアップ名</param>
        /// <param name="description">説明文</param>
        /// <param name="adoptiveFormatId">更新フォーマットを一致させる機種別フォーマットID</param>
        /// <param name="lang">言語コード</param>
        /// <param name="isShortName">ショートネームかどうか</param>
        /// <param name="cdlProcessor">Cプログラム一括定義ファイルのプロセッサ</param>
        public ListupCommandFormProcessor(PbxCommunicator.PBXConnection pbxConnection,
                                          DirectoryInfo directoryInfo,
                                          string name,
                                          string description,
                                          byte adoptiveFormatId,
                                          string lang,
                                          bool isShortName,
                                          CDLProcessor cdlProcessor)
            : this(pbxConnection, directoryInfo, name, description, adoptiveFormatId, lang, isShortName, cdlProcessor,
                   new DirectoryInfo(string.Format(@"{0}\{1}", ListupDataDirectoryInfo.FullName, pbxConnection.ConnectedPBX.PbxName)))
        {
        }

        /// <summary>
        /// 動作モードの名前を取得
        /// </summary>
        protected override string Mode
        {
            // The mode name that the base processor uses to pick listup-specific parts of the page
            // definition.
            get { return "listup"; }
        }

        /// <summary>
        /// 対象画面で指定されたかどうか判断する属性の名前を取得
        /// </summary>
        protected override string ModeCoverageAttributeName
        {
            // Attribute name that the base class checks to decide whether an element applies in
            // listup mode.
            get { return "modeCoverageListup"; }
        }

        /// <summary>
        /// 表示リストをデータファイルに書き出す処理を実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        /// <returns>処理結果</returns>
        protected override ProcessResult DoExportListDisplayToDataFileProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Exporting a list display to a data file is not available in listup mode, so this
            // override throws for every call.
            throw new ProcessException(processElement, Resources.Process_UnsupportedElement);
        }

        /// <summary>
        /// 画面定義ファイルを読み込む
        /// </summary>
        /// <param name="errorCaption">エラーメッセージのタイトル</param>
        /// <param name="errorText">エラーメッセージの本文</param>
        /// <returns>読み込めたかどうか</returns>
        public override bool LoadUIXmlDocument(out string errorCaption, out string errorText)
        {
            // The base load runs first. If it fails, its caption and text are passed through
            // unchanged and nothing listup-specific is read.
            if (!base.LoadUIXmlDocument(out errorCaption, out errorText))
            {
                return false;
            }

            // initProcessノードの取得
            UiInitProcessElement = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "initProcess")) as XmlElement;

            // The initProcess lookup above yields null when "listup/initProcess" is absent, and
            // loading still succeeds in that case.
            return true;
        }

        /// <summary>
        /// 画面項目XMLドキュメントを作成
        /// </summary>
        /// <param name="sysData">SYSDATAインスタンス</param>
        public override void CreateValuesXmlDocument(SysData sysData)
        {
            // The base call creates ValuesXml. Everything below appends to its document element,
            // so this call has to come first.
            base.CreateValuesXmlDocument(sysData);

            // rootElement is the values root. The "controls" and "columns" children added below
            // are the ones the initialization loop further down searches.
            var rootElement = ValuesXml.DocumentElement;

            // autoCancelの取得
            AutoCancel = bool.Parse(UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/@{1}", "listup", "autoCancel")).Value);

            // sort属性がtrueならソート、falseなら非ソート
            isSortNeeded = bool.Parse(UiXml.DocumentElement.SelectSingleNode(string.Format("listup/@sort")).Value);

            // GenerateListup.pclのcontrols処理
            ValuesControlsNode = rootElement.AppendChild(ValuesXml.CreateElement("controls"));
            // keyControls under listup is optional. When present, its children become the key
            // controls in "controls". createListupDataXmlKeyElement later copies them into the
            // listup document's key node.
            var keyControlsNode = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "keyControls"));
            if (keyControlsNode != null)
            {
                // AddValueNodes builds value nodes from the UI definition nodes under the given
                // values node.
                AddValueNodes(keyControlsNode.ChildNodes, ValuesControlsNode);
            }

            // registerListup.pclのcolumns処理一式
            regularColumnsElement = ValuesXml.CreateElement("columns");
            // The regular columns element lives under the values root. CreateListupDataXmlDocument
            // and CreateRecordTemplateElement read it later.
            ValuesXml.DocumentElement.AppendChild(regularColumnsElement);

            // ページ表示設定をコピー
            var listupElement = (XmlElement)UiXml.DocumentElement.SelectSingleNode("listup");
            // GetAttribute returns an empty string for an absent attribute, so these three
            // attributes are always written, possibly empty.
            regularColumnsElement.SetAttribute("pageViewType", listupElement.GetAttribute("pageViewType"));
            regularColumnsElement.SetAttribute("pageOrientation", listupElement.GetAttribute("pageOrientation"));
            regularColumnsElement.SetAttribute("pageColumnDefaultMaxWidth", listupElement.GetAttribute("pageColumnDefaultMaxWidth"));

            // registerListup.pclのkeyColumns
            var keyColumnsElement = ValuesXml.CreateElement("keyColumns");
            regularColumnsElement.AppendChild(keyColumnsElement);

            // registerListup.pclのnonKeyColumns
            var nonKeyColumnsElement = ValuesXml.CreateElement("nonKeyColumns");
            // Non-key counterpart of keyColumns.
            regularColumnsElement.AppendChild(nonKeyColumnsElement);

            // modeCoverageBatchがfalseのinput要素の子孫のmodeCoverageBatch属性をfalseにする
            foreach (XmlElement elem in UiXml.DocumentElement.SelectNodes(string.Format("//{0}[@{1}='{2}']//*", "input", "modeCoverageBatch", "false")))
            {
                // The UI definition itself is changed here: every descendant of an input whose
                // modeCoverageBatch is "false" gets the same value. This runs before the assign
                // sections are copied, so the copies see the updated attribute.
                elem.SetAttribute("modeCoverageBatch", "false");
            }

            //registerListup.pclのkeyColumns
            XmlNode assignElementNode = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "assign", "keyControls"));
            // assign/keyControls is optional. Without it, keyColumns stays empty.
            if (assignElementNode != null)
            {
                // Key controls from the assign page become the regular key columns.
                AddValueNodes(assignElementNode.ChildNodes, keyColumnsElement);

                // registerListupなのでGETノード不要
                XmlNode removeElementNode = keyColumnsElement.SelectSingleNode("GET");
                // SelectSingleNode returns only the first GET child, so a single GET node is
                // removed if present.
                if (removeElementNode != null)
                {
                    keyColumnsElement.RemoveChild(removeElementNode);
                }
            }

            // registerListup.pclのnonKeyColumns
            assignElementNode = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "assign", "nonKeyControls"));
            // assign/nonKeyControls is optional in the same way.
            if (assignElementNode != null)
            {
                // Non-key assign controls become the regular non-key columns.
                AddValueNodes(assignElementNode.ChildNodes, nonKeyColumnsElement);

                // registerListupなのでSETノードとDELノード不要
                XmlNode removeElement = nonKeyColumnsElement.SelectSingleNode("SET");
                // Removes the first SET child, if any.
                if (removeElement != null)
                {
                    nonKeyColumnsElement.RemoveChild(removeElement);
                }

                // Removes the first DEL child, if any.
                removeElement = nonKeyColumnsElement.SelectSingleNode("DEL");
                if (removeElement != null)
                {
                    // After this removal nonKeyColumns holds only value-bearing controls.
                    nonKeyColumnsElement.RemoveChild(removeElement);
                }
            }

            // registerListup.pclのボタンを削除（通常登録のみ）
            foreach (XmlElement elem in regularColumnsElement.SelectNodes(string.Format("*//*[@{0}='{1}']", "controlType", "button")))
            {
                // Removes every descendant below the first level of columns whose controlType is
                // "button". Buttons carry no value, so they are dropped before templates and
                // column types are derived. The alt columns are built from the UI definition
                // separately and are not touched by this loop.
                elem.ParentNode.RemoveChild(elem);
            }

            // driftListup.pclのcolumns処理一式
            var altColumnsNode = UiXml.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", "listup", "altColumns"));
            // The alt layout exists only when the definition has listup/altColumns. A non-null
            // altColumnsElement switches on the alt TSV, the alt count checks and the alt record
            // template.
            if (altColumnsNode != null)
            {
                // altColumns is appended after columns under the values root.
                altColumnsElement = ValuesXml.CreateElement("altColumns");
                // Appending it to the values root keeps it available for
                // CreateRecordTemplateElement and for the import in CreateListupDataXmlDocument.
                ValuesXml.DocumentElement.AppendChild(altColumnsElement);

                // 通常のカラム情報の属性をコピー
                foreach (XmlAttribute attribute in regularColumnsElement.Attributes)
                {
                    // Only the attributes (the page view settings) are copied from the regular
                    // columns; their children are not.
                    altColumnsElement.SetAttribute(attribute.Name, attribute.Value);
                }

                // driftListup.pclのkeyColumns
                var keyColumnsNode = altColumnsNode.SelectSingleNode("keyColumns");
                // keyColumnsNode is reused below for nonKeyColumns, and keyColumnsElement is
                // reassigned, so the regular columns' elements are no longer referenced after this
                // point.
                if (keyColumnsNode != null)
                {
                    // A new keyColumns element is created for altColumns. Unlike the regular
                    // columns, no GET/SET/DEL or button removal is applied here.
                    keyColumnsElement = ValuesXml.CreateElement("keyColumns");
                    altColumnsElement.AppendChild(keyColumnsElement);
                    // The alt key columns are copied straight from the definition's
                    // altColumns/keyColumns children.
                    AddValueNodes(keyColumnsNode.ChildNodes, keyColumnsElement);
                }

                // driftListup.pclのnonKeyColumns
                keyColumnsNode = altColumnsNode.SelectSingleNode("nonKeyColumns");
                // The non-key part of altColumns is optional as well.
                if (keyColumnsNode != null)
                {
                    // Creates the non-key container inside altColumns only when the definition
                    // provides one.
                    nonKeyColumnsElement = ValuesXml.CreateElement("nonKeyColumns");
                    altColumnsElement.AppendChild(nonKeyColumnsElement);
                    // Fills it from the definition's altColumns/nonKeyColumns children.
                    AddValueNodes(keyColumnsNode.ChildNodes, nonKeyColumnsElement);
                }
            }

            // 選択肢表示名のアクセスキーのアンドを文字列に含めない
            RemoveAccessKeyAmpersandFromCheckBoxSeriesLabelTextAttributes(regularColumnsElement);

            // 初期化(columns要素)
            foreach (XmlElement elem in rootElement.SelectNodes(string.Format("({0}//* | {1}//*)[@{2}]", "controls", "columns", "controlType")))
            {
                // columnMaxWidth属性を強制的に0にする
                elem.SetAttribute("columnMaxWidth", "0");

                // grid, horizontalGridのみの属性
                switch (elem.GetAttribute("controlType"))
                {
                    // The selection above matches only descendants of the "controls" and "columns"
                    // children. Descendants of altColumns therefore keep their own columnMaxWidth,
                    // hideEmptyRow and displayRowCount values.
                    case "grid":
                        {
                            // 空白行非表示属性をtrueにする
                            elem.SetAttribute("hideEmptyRow", "true");
                            break;
                        }

                    // A horizontalGrid is expected to have a "rows" child; every row under it gets
                    // the same zero width as the grid.
                    case "horizontalGrid":
                        {
                            // columnMaxWidth属性を強制的に0にする
                            foreach (XmlElement rowElement in elem.SelectSingleNode("rows").SelectNodes("row"))
                            {
                                // Each row's width is forced to 0, matching the element-level
                                // setting above.
                                rowElement.SetAttribute("columnMaxWidth", "0");
                            }

                            break;
                        }

                    // cdnGridのみの属性
                    case "cdnGrid":
                        // Every cdnGrid in controls or columns is set to show 10 rows, whatever
                        // the definition said.
                        elem.SetAttribute("displayRowCount", "10");
                        break;
                }
            }

            // Pairs each converter dictionary with the definition nodes that describe its columns.
            // The regular dictionary is fed from assign/keyControls and nonKeyControls. The alt
            // dictionary is fed from listup/altColumns keyColumns and nonKeyColumns. The pairing
            // follows the same sources used to build each columns tree, so converter keys match
            // record paths.
            var valueParseDictionaryDictionary = new Dictionary<Dictionary<string, IValueConverter>, XmlNodeList>
            {
                { regularColumnsValueConverterDictionary, UiXml.DocumentElement.SelectNodes(
                    string.Format("{0}/*[name()='{1}' or name()='{2}']", "assign", "keyControls", "nonKeyControls")) },
                { altColumnsValueConverterDictionary, UiXml.DocumentElement.SelectNodes(
                    string.Format("{0}/{1}/*[name()='{2}' or name()='{3}']", "listup", "altColumns", "keyColumns", "nonKeyColumns")) },
            };

            // 各項目情報の値変換ディクショナリを追加
            foreach (var pair in valueParseDictionaryDictionary)
            {
                // Each matched container contributes its own children; the container itself adds
                // no path segment.
                foreach (XmlNode node in pair.Value)
                {
                    // Starts with an empty path, so keys are ids relative to the record. A select
                    // "s1" inside group "g1" is keyed "g1/s1".
                    appendValueParseDictionary(pair.Key, node.ChildNodes, new List<string>());
                }
            }
        }

        /// <summary>
        /// valueParseDictionaryに値を追加
        /// </summary>
        /// <param name="pathAndValueConverterDictionary">パスと値変換IValueConverterのディクショナリ</param>
        /// <param name="columnNodeList">columns要素のノード</param>
        /// <param name="parentPathList">親のパスリスト</param>
        private void appendValueParseDictionary(Dictionary<string, IValueConverter> pathAndValueConverterDictionary, XmlNodeList columnNodeList, List<string> parentPathList)
        {
            // Walks the given definition nodes depth first. It adds a converter for each
            // value-converting control, keyed by the ids of its ancestors and itself joined with
            // "/".
            foreach (XmlNode node in columnNodeList)
            {
                var element = node as XmlElement;
                // Text, comment and other non-element nodes carry no control and are skipped.
                if (element == null)
                {
                    continue;
                }

                // Each element gets its own copy of the parent path, so siblings and their
                // subtrees never see each other's segments.
                var currentPathList = new List<string>(parentPathList);
                string id = element.GetAttribute("id");
                // An element without an id adds no segment. Its converter key, or its children's
                // keys, reuse the parent's path.
                if (!string.IsNullOrEmpty(id))
                {
                    currentPathList.Add(id);
                }

                // Example: parent path ["g1"] and id "s1" give "g1/s1".
                string elementFullPathWithoutColumnsNode = string.Join("/", currentPathList.ToArray());

                switch (element.Name)
                {
                    // 値の変換をしないコントロール
                    case "input":
                    // input and range only wrap other controls. Their children are keyed with this
                    // element's path; a child without its own id gets exactly the range's path.
                    // That matches DoSetListupCellValueProcess, which drops the last segment for
                    // cells under a range.
                    case "range":
                        // Recursing with currentPathList lets the wrapped controls inherit this
                        // element's id segment.
                        appendValueParseDictionary(pathAndValueConverterDictionary, element.ChildNodes, currentPathList);
                        break;

                    // A select maps stored option values to their labels.
                    case "select":
                        // The converter receives the element and the values controls node.
                        var selectValueConverter = new SelectValueConverter(element, ValuesControlsNode as XmlElement);

                        if (element.GetAttribute("style") == "radioButton")
                        {
                            // For radio-button selects, the access-key ampersand is stripped from
                            // labels so it does not show in the listup text.
                            selectValueConverter.RemoveAccessKeyAmpersandFromLabel();
                        }

                        // Dictionary.Add throws ArgumentException if two controls end up with the
                        // same path.
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode, selectValueConverter);
                        break;

                    case "colorBox":
                        // Color boxes get their own converter, built from the element and the
                        // values controls node.
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                            new ColorBoxValueConverter(element, ValuesControlsNode as XmlElement));
                        break;

                    case "subnetMask":
                        // Subnet masks use a converter that needs no definition data.
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode, new SubnetMaskValueConverter());
                        break;

                    case "checkBox":
                        // A check box converter built from the element.
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                            new CheckBoxValueConverter(element));
                        break;

                    case "maid":
                        // maid values are displayed padded to four digits.
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode, new ZeroPaddingValueConverter(4));
                        break;

                    case "dec":
                        // Only dec controls marked zeroPadding get a converter. The padding width
                        // comes from the max attribute. Other dec controls have no entry, so the
                        // lookup in DoSetListupCellValueProcess finds nothing for them.
                        if (element.GetAttribute("zeroPadding") == "true")
                        {
                            // GetPaddingDigitFromMaxValue turns the max attribute into the padding
                            // width.
                            pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                                new ZeroPaddingValueConverter(ZeroPaddingValueConverter.GetPaddingDigitFromMaxValue(element.GetAttribute("max"))));
                        }

                        // A dec without zeroPadding falls through with no entry.
                        break;

                    // group and cdnGrid have no value of their own; only their children are
                    // converted.
                    case "group":
                    case "cdnGrid":
                        // Recursion keeps this element's id in the path.
                        appendValueParseDictionary(pathAndValueConverterDictionary, element.ChildNodes, currentPathList);
                        break;

                    // Row ids for a tableGrid come from its last child. If that child is
                    // labelingRows, its children's ids are used. Otherwise its rowCount gives
                    // "repeatingRow1" to "repeatingRowN".
                    case "tableGrid":
                        // labelingRowsだけの場合はid属性値を取得、否であればrowCount属性値から1～nまでのrepeatingRow～を取得
                        var labelingRowsIdValues = new List<string>();
                        // "*[last()]" selects the tableGrid's last element child, and indexing [0]
                        // takes it. A tableGrid with no element children has none to index.
                        var lastOfTableGridElement = (XmlElement)element.SelectNodes("*[last()]")[0];
                        if (lastOfTableGridElement.Name == "labelingRows")
                        {
                            foreach (XmlElement labelingRowsElement in lastOfTableGridElement.SelectNodes("*"))
                            {
                                // Each labelingRows child contributes its id as a row segment.
                                labelingRowsIdValues.Add(labelingRowsElement.GetAttribute("id"));
                            }
                        }
                        else
                        {
                            // int.Parse throws if rowCount is absent or not a number. With
                            // rowCount 3 the ids are repeatingRow1, repeatingRow2 and
                            // repeatingRow3.
                            int rowCount = int.Parse(lastOfTableGridElement.GetAttribute("rowCount"));
                            foreach (int index in Enumerable.Range(1, rowCount))
                            {
                                // The generated row id is "repeatingRow" followed by the 1-based
                                // index.
                                labelingRowsIdValues.Add(string.Format("{0}{1}", "repeatingRow", index));
                            }
                        }

                        // Every grandchild of the tableGrid is treated as a row set and is
                        // registered once per row id. A control "c1" in tableGrid "t1" with row
                        // ids r1 and r2 is keyed "t1/r1/c1" and "t1/r2/c1".
                        foreach (XmlNode rowSetNode in element.SelectNodes("*/*"))
                        {
                            foreach (string idValue in labelingRowsIdValues)
                            {
                                // A fresh list per row id keeps the row segments from piling up
                                // across iterations.
                                var currentRowSetPathList = new List<string>(currentPathList);
                                currentRowSetPathList.Add(idValue);
                                // The row set's children are registered under the path that ends
                                // with the current row id.
                                appendValueParseDictionary(pathAndValueConverterDictionary, rowSetNode.ChildNodes, currentRowSetPathList);
                            }
                        }

                        break;

                    case "selectGroup":
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                            new SelectValueConverter(element, ValuesControlsNode as XmlElement));
                        // The inner controls inherit the selectGroup's path.
                        appendValueParseDictionary(pathAndValueConverterDictionary, element.SelectNodes("./*/*"), currentPathList);
                        break;

                    // A checkBoxGroup converts its own value, and its direct children are
                    // registered too.
                    case "checkBoxGroup":
                        pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                            new CheckBoxValueConverter(element));
                        // The group's direct children are registered under its path.
                        appendValueParseDictionary(pathAndValueConverterDictionary, element.ChildNodes, currentPathList);
                        break;

                    // A tab has a value of its own only when validateAllPages is "false". In that
                    // case the selected page is stored and converted like a select.
                    case "tab":
                        if (element.GetAttribute("validateAllPages") == "false")
                        {
                            // The tab's converter is a SelectValueConverter built from the tab
                            // element.
                            pathAndValueConverterDictionary.Add(elementFullPathWithoutColumnsNode,
                                new SelectValueConverter(element, ValuesControlsNode as XmlElement));
                        }

                        // Each page adds its id as a path segment, for example "tab1/page2/c1".
                        foreach (XmlElement page in element.SelectNodes("*"))
                        {
                            // A separate path list per page keeps page ids from accumulating
                            // across pages.
                            var idAppendedPathList = new List<string>();
                            idAppendedPathList.AddRange(currentPathList);
                            idAppendedPathList.Add(page.GetAttribute("id"));

                            // Only element children of the page are passed on, since "*" selects
                            // elements.
                            appendValueParseDictionary(pathAndValueConverterDictionary, page.SelectNodes("*"), idAppendedPathList);
                        }

                        break;

                    // Grid cells live under rows/row in records, so the literal segments "rows"
                    // and "row" are added. Cell keys take the form "grid1/rows/row/c1", whatever
                    // row they are in.
                    case "grid":
                        currentPathList.Add("rows");
                        currentPathList.Add("row");

                        // Key columns of the grid are optional.
                        var keyColumns = element.SelectSingleNode("keyColumns");
                        if (keyColumns != null)
                        {
                            // The grid's key cell controls are registered under the rows/row path.
                            appendValueParseDictionary(pathAndValueConverterDictionary, keyColumns.ChildNodes, currentPathList);
                        }

                        // Non-key columns of the grid are optional too.
                        var nonKeyColumns = element.SelectSingleNode("nonKeyColumns");
                        if (nonKeyColumns != null)
                        {
                            // The grid's non-key cell controls get the same rows/row path.
                            appendValueParseDictionary(pathAndValueConverterDictionary, nonKeyColumns.ChildNodes, currentPathList);
                        }

                        // Element names not listed in this switch get no converter and are not
                        // descended into.
                        break;
                }
            }
        }

        /// <summary>
        /// リストアップ処理
        /// </summary>
        /// <param name="doProcessFunc">リストアップの処理</param>
        /// <returns>処理結果</returns>
        public ProcessResult DoListupProcess(Func<ProcessResult> doProcessFunc)
        {
            try
            {
                // CreateText creates or overwrites the regular TSV. The writer stays open for the
                // whole run so each appended record adds one line.
                regularRecordsTextWriter = ListupReportFiles.RegularRecordsTsvFileInfo.CreateText();
                // The alt TSV is opened only when an alt layout exists, so altRecordsTextWriter
                // may stay null.
                if (altColumnsElement != null)
                {
                    // The alt writer serves records whose append element has altColumns="true".
                    altRecordsTextWriter = ListupReportFiles.AltRecordsTsvFileInfo.CreateText();
                }

                // doProcessFunc drives the page processing. Records reach the TSV files through
                // DoAppendListupRowValuesProcess while it runs.
                ProcessResult result = doProcessFunc();
                switch (result.Type)
                {
                    // 正常終了もしくはユーザーにより中止された場合
                    case ProcessResultType.NORMAL_END:
                    // For a normal end or a user cancel, an alt layout requires both counts to be
                    // zero or both to be non-zero. For example, 5 regular records with 0 alt
                    // records turn the result into an EXCEPTION.
                    case ProcessResultType.CANCELLED:
                        // Without an alt layout, no count pairing is checked.
                        if (altColumnsElement != null)
                        {
                            // 登録のみのレコード数
                            if (RegularRecordCount > 0 && AltRecordCount == 0)
                            {
                                // Regular records exist but no alt record was written.
                                return new ProcessResult(ProcessResultType.EXCEPTION, "Alt record count is 0 despite regular record count is not 0.");
                            }

                            // 変更のみのレコード数
                            if (RegularRecordCount == 0 && AltRecordCount > 0)
                            {
                                // Alt records exist but no regular record was written.
                                return new ProcessResult(ProcessResultType.EXCEPTION, "Regular record count is 0 despite alt record count is not 0.");
                            }
                        }

                        // Any other result type passes through unchanged.
                        break;
                }

                // This is either the original result or the replacement built for a count
                // mismatch.
                return result;
            }
            finally
            {
                // Clearing the current row here lets a later run start an appendListupRowValues
                // even if this run stopped mid-record. Without it, the nesting guard would throw.
                currentRowElement = null;

                // The regular writer is null only if CreateText itself threw.
                if (regularRecordsTextWriter != null)
                {
                    // Closing flushes the last lines, which CreateRecordsPositionFile and the
                    // sorter read afterwards.
                    regularRecordsTextWriter.Close();
                }

                // The alt writer is null when no alt layout exists.
                if (altRecordsTextWriter != null)
                {
                    // Closing the alt writer makes its last lines visible to the readers that run
                    // afterwards.
                    altRecordsTextWriter.Close();
                }
            }
        }

        /// <summary>
        /// 現在処理対象の処理要素のCプログラム送受信処理を再帰的に実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        /// <returns>処理結果</returns>
        protected override ProcessResult DoRecursiveProcess(XmlElement processElement, XmlNode currentNode)
        {
            // 中止操作されていれば処理を中止
            if (AutoCancel && FormStatus == FormStatusType.canceling)
            {
                // When AutoCancel is set, a pending cancel is honoured at every recursion step, so
                // a run stops at the next processed element rather than at the end.
                return new ProcessResult(ProcessResultType.CANCELLED, string.Empty);
            }

            // result is replaced in every branch of the switch below.
            ProcessResult result = new ProcessResult();

            switch (processElement.Name)
            {
                // appendListupRowValuesProcess
                case "appendListupRowValues":
                    // This processor is passed as the child processor, so the children of
                    // appendListupRowValues run through this override as well.
                    result = DoAppendListupRowValuesProcess(processElement, currentNode, this);
                    break;

                // setListupCellValueProcess
                case "setListupCellValue":
                    // setListupCellValue fills a cell of the record opened by
                    // appendListupRowValues.
                    result = DoSetListupCellValueProcess(processElement, currentNode);
                    break;
                default:
                    // All other element names are handled by the base processor.
                    result = base.DoRecursiveProcess(processElement, currentNode);
                    break;
            }

            // The result from whichever branch ran is returned as is.
            return result;
        }

        /// <summary>
        /// recordノードを追加して子要素を処理し、その結果をTSVファイルに1行書き込む
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        /// <param name="childNodesProcessor">子要素のプロセッサ</param>
        /// <returns>処理結果のインスタンス</returns>
        public ProcessResult DoAppendListupRowValuesProcess(XmlElement processElement, XmlNode currentNode, CommandProcessor childNodesProcessor)
        {
            // Records cannot nest. A second appendListupRowValues while one is open throws, since
            // currentRowElement is cleared only when a record finishes.
            if (currentRowElement != null)
            {
                throw new ProcessException(processElement, Resources.Process_MultiplyAppendListupRowValues);
            }

            // <record>
            currentRowElement = ValuesXml.CreateElement("record");
            // The record sits directly under the values root. Its cells' full paths therefore
            // start with "/values/record/", the prefix that DoSetListupCellValueProcess strips to
            // build converter keys.
            ValuesXml.DocumentElement.AppendChild(currentRowElement);

            // <columns>をコピー
            isAltColumnsRowAppending = processElement.GetAttribute("altColumns") == "true";
            // The record starts as a deep copy of the matching template, built by
            // CreateRecordTemplateElement. Every visible attribute starts as "false" and grids
            // already hold their rows.
            foreach (XmlNode node in (isAltColumnsRowAppending ? altRecordTemplateElement : regularRecordTemplateElement).ChildNodes)
            {
                // Deep copies keep each record's cells separate from the template.
                currentRowElement.AppendChild(node.CloneNode(true));
            }

            // 処理終了後にファイルに追記するTextWriter
            TextWriter recordTsvTextWriter = isAltColumnsRowAppending ? altRecordsTextWriter : regularRecordsTextWriter;

            // 子要素の処理
            ProcessResult result = childNodesProcessor.DoRecursiveProcessList(processElement.ChildNodes, currentNode);

            // Only a normal end writes a line and bumps a count. A cancelled or failed child run
            // discards the record without output.
            if (result.IsNormalEnd)
            {
                // レコードの値の一覧を取得
                var valueList = new List<string>();
                // Flattens the record into fields in document order. The field layout matches
                // GetRecordColumnTypeList, which the sorter relies on.
                getRecordsTextLineStringList(currentRowElement, valueList);

                // tsvに出力する各値
                var valueStringList = new List<string>();
                // Each field is cleaned individually before joining.
                foreach (string displayText in valueList)
                {
                    // 制御文字を'?'に置換
                    var tsvStringBuilder = new StringBuilder();
                    foreach (char c in displayText)
                    {
                        // Control characters, including tab, CR and LF, become '?'. A value
                        // therefore cannot split a field or a line: "a\tb" is written as "a?b".
                        // This keeps one record per line for the position file.
                        tsvStringBuilder.Append(char.IsControl(c) ? '?' : c);
                    }

                    // The cleaned text becomes one TSV field.
                    valueStringList.Add(tsvStringBuilder.ToString());
                }

                // TSVに1行書き込む
                recordTsvTextWriter.WriteLine(string.Join("\t", valueStringList.ToArray()));

                // レコード数を更新して通知
                if (isAltColumnsRowAppending)
                {
                    // The alt count is incremented after its line has been written.
                    AltRecordCount++;
                    if (RecordCountChanged != null)
                    {
                        // With an alt layout, listeners see the alt count.
                        RecordCountChanged(AltRecordCount);
                    }
                }
                else
                {
                    // The regular count is incremented after its line has been written.
                    RegularRecordCount++;
                    // Listeners get the regular count only when there is no alt layout.
                    if (RecordCountChanged != null && altColumnsElement == null)
                    {
                        // Without an alt layout, the regular count is the one reported.
                        RecordCountChanged(RegularRecordCount);
                    }
                }
            }

            // </record>
            ValuesXml.DocumentElement.RemoveChild(currentRowElement);
            // Both the node removal and this reset run for every returned result. If child
            // processing throws, they are skipped; DoListupProcess's finally block clears the
            // field, but the record node stays in ValuesXml.
            currentRowElement = null;

            // The child run's result is returned, whether or not a line was written.
            return result;
        }

        /// <summary>
        /// columns配下の要素値を登録・変更リストアップ用レコードに記録
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        /// <returns>処理結果のインスタンス</returns>
        public ProcessResult DoSetListupCellValueProcess(XmlElement processElement, XmlNode currentNode)
        {
            // A cell can only be set while a record is open.
            if (currentRowElement == null)
            {
                throw new ProcessException(processElement, Resources.Process_SetListupCellValueWithoutAppendListupRowValues);
            }

            // 要素名の取得
            string controlName = processElement.GetAttribute("column");
            // With evaluateColumn="true", the column attribute is an XPath evaluated against the
            // current node, and its string result is the column path.
            if (processElement.GetAttribute("evaluateColumn") == "true")
            {
                // The evaluated string replaces the literal column attribute.
                controlName = EvaluateXPathAsString(currentNode, controlName);
            }

            // 対象ノードの取得
            XmlNode targetNode = XmlUtil.GetNode(EvaluateXPathAsNodeIterator(currentRowElement, controlName));
            // The column path is evaluated relative to the open record, so it names nodes copied
            // from the template.
            if (targetNode == null)
            {
                // No node matched the column path.
                throw new ProcessException(processElement, string.Format(Resources.Process_ColumnNotFound, "select"));
            }

            switch (targetNode.Name)
            {
                // Structural nodes such as columns, rows and row hold no value and are rejected.
                case "columns":
                case "rows":
                case "row":
                    throw new ProcessException(processElement, string.Format(Resources.Process_ColumnNotFound, "select"));
            }

            // Any other match is treated as a control element and cast accordingly.
            var targetElement = (XmlElement)targetNode;
            // controlType decides below which attributes receive the value.
            string controlType = targetElement.GetAttribute("controlType");

            // visible格納
            bool visible = EvaluateXPathAsBool(currentNode, processElement.GetAttribute("visible"));
            // bool.ToString yields "True"/"False", so it is lowered to the "true"/"false" form
            // that getRecordsTextLineStringList compares against.
            targetElement.SetAttribute("visible", visible.ToString().ToLower());

            // Without a value attribute only visibility is updated. The cell keeps its template
            // value.
            if (!processElement.HasAttribute("value"))
            {
                // A visibility-only update counts as a normal result.
                return new ProcessResult();
            }

            // 要素値の取得
            string value = EvaluateXPathAsString(currentNode, processElement.GetAttribute("value"));

            // パース済みの値
            string parsedValue = string.Format(unknownValueFormat, value);

            // 値変換ディクショナリのキーを取得
            string elementPathWithoutColumnsNode = XmlUtil.GetNodeFullPath(targetElement).Substring(recordElementPath.Length);
            // Cells inside a range (its start or end part) share the range's converter, so the
            // last path segment is dropped. For example, "r1/start" becomes "r1".
            XmlElement parentElement = (XmlElement)targetElement.ParentNode;
            if (parentElement.GetAttribute("controlType") == "range")
            {
                // Remove cuts from the last '/' to the end of the key.
                elementPathWithoutColumnsNode = elementPathWithoutColumnsNode.Remove(elementPathWithoutColumnsNode.LastIndexOf('/'));
            }

            // 値変換オブジェクトを取得
            var valueParseDictionary = isAltColumnsRowAppending ? altColumnsValueConverterDictionary : regularColumnsValueConverterDictionary;
            IValueConverter valueConverter;
            // The alt or regular dictionary is chosen from the open record's kind. When no
            // converter exists, parsedValue keeps the "Unknown Value : ..." text.
            if (valueParseDictionary.TryGetValue(elementPathWithoutColumnsNode, out valueConverter))
            {
                // selectの場合は表示される選択肢の値のみ変換する
                var valueConverterAsSelectValueConverter = valueConverter as SelectValueConverter;
                // Select-type converters (select, selectGroup, tab) get special handling.
                if (valueConverterAsSelectValueConverter != null)
                {
                    int itemValueAsInt32;
                    // A select value is converted only if it parses as an int and that option is
                    // currently visible. Value "7" with option 7 hidden stays "Unknown Value : 7".
                    if (int.TryParse(value, out itemValueAsInt32) && valueConverterAsSelectValueConverter.IsOptionVisible(itemValueAsInt32))
                    {
                        // The visible option's label becomes the parsed value.
                        parsedValue = valueConverter.GetDisplayValue(value);
                    }
                }

                // selectでない場合は常に変換する
                else
                {
                    // Every other converter is applied to the raw value unconditionally.
                    parsedValue = valueConverter.GetDisplayValue(value);
                }
            }

            switch (controlType)
            {
                // Container types store nothing beyond visibility.
                case "group":
                case "page":
                case "grid":
                case "cdnGrid":
                case "tableGrid":
                    break;

                case "checkBoxGroup":
                case "selectGroup":
                    // Groups keep value and parsedValue as attributes because their children
                    // occupy the element content.
                    targetElement.SetAttribute("value", value);
                    targetElement.SetAttribute("parsedValue", parsedValue);
                    break;

                case "tab":
                    // Only a tab with its own selection (validateAllPages "false") stores a value.
                    if (targetElement.GetAttribute("validateAllPages") == "false")
                    {
                        targetElement.SetAttribute("value", value);
                        targetElement.SetAttribute("parsedValue", parsedValue);
                    }

                    // A tab with validateAllPages "true" stores nothing here.
                    break;

                case "checkBox":
                case "select":
                case "colorBox":
                case "subnetMask":
                case "maid":
                    // Simple converted controls hold the raw value as text and the display value
                    // as an attribute.
                    targetElement.InnerText = value;
                    targetElement.SetAttribute("parsedValue", parsedValue);
                    break;

                case "dec":
                    // A dec always stores its raw value.
                    targetElement.InnerText = value;

                    if (targetElement.GetAttribute("zeroPadding") == "true")
                    {
                        // parsedValue is stored only when a padding converter exists, matching the
                        // extra field written for zero-padded dec.
                        targetElement.SetAttribute("parsedValue", parsedValue);
                    }

                    break;

                case "text":
                    // For password text, only the mask is stored in both the text and parsedValue,
                    // so the raw value never reaches the record.
                    if (targetElement.GetAttribute("password") == "true")
                    {
                        // パスワードマスク用の文字列を設定
                        targetElement.InnerText = TextEvaluator.GetMaskedPasswordString(value, targetElement.GetAttribute("maxBytes"));
                        // parsedValue duplicates the mask, which becomes the extra field written
                        // for password text.
                        targetElement.SetAttribute("parsedValue", targetElement.InnerText);
                    }
                    else
                    {
                        // プレーンテキストを設定
                        targetElement.InnerText = value;
                    }

                    break;

                case "date":
                    DateTime dateTime;
                    // DateTime.TryParse uses the current culture. If parsing fails, parsedValue
                    // stays "Unknown Value : ...".
                    if (DateTime.TryParse(value, out dateTime))
                    {
                        // showDay is true only when the attribute reads "true".
                        bool showDay = targetElement.GetAttribute("showDay") == "true";
                        // The display format depends on whether the day is shown.
                        parsedValue = dateTime.ToString(DateEvaluator.GetDisplayFormat(showDay, true));
                    }

                    // The raw value is kept as text alongside the formatted date.
                    targetElement.InnerText = value;
                    // The formatted date, or the unknown-value text, goes into parsedValue.
                    targetElement.SetAttribute("parsedValue", parsedValue);
                    break;

                default:
                    // Other control types keep only the raw value.
                    targetElement.InnerText = value;
                    break;
            }

            // A normal result lets processing continue with the next element.
            return new ProcessResult();
        }

        /// <summary>
        /// target属性に応じた値変換ディクショナリから、SelectValueConverterインスタンスを取り出して返す
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        /// <returns>SelectValueConverterインスタンス</returns>
        private SelectValueConverter GetSelectValueConverter(XmlElement processElement, XmlNode currentNode)
        {
            // Both dictionaries are keyed by the same slash-joined paths built in
            // appendValueParseDictionary.
            Dictionary<string, IValueConverter> valueParseDictionary;

            // target picks the regular or alt dictionary. Any other target returns null, which
            // makes the callers fall back to the base implementation.
            switch (processElement.GetAttribute("target"))
            {
                case "listupColumn":
                    // "listupColumn" selects the regular columns' converters.
                    valueParseDictionary = regularColumnsValueConverterDictionary;
                    break;

                case "listupAltColumn":
                    // "listupAltColumn" selects the alt columns' converters.
                    valueParseDictionary = altColumnsValueConverterDictionary;
                    break;

                default:
                    // Any other target means the option change is not aimed at a listup column.
                    return null;
            }

            IValueConverter valueConverter;
            // The select attribute is used literally as the dictionary key, with no XPath
            // evaluation. It must look like "g1/s1".
            valueParseDictionary.TryGetValue(processElement.GetAttribute("select"), out valueConverter);

            // The result is null when no converter has that path, or when the converter there is
            // not a SelectValueConverter.
            return valueConverter as SelectValueConverter;
        }

        /// <summary>
        /// 選択肢の変更処理を実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        protected override void DoSetSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            // A listup-column target changes the converter's options, so later conversions use the
            // new labels.
            SelectValueConverter selectVC = GetSelectValueConverter(processElement, currentNode);

            if (selectVC != null)
            {
                // 値が0以上の整数の場合のみ設定
                int itemValue;
                // Only non-negative integer values are accepted. Anything else is ignored without
                // an error.
                if (int.TryParse(processElement.GetAttribute("value"), out itemValue) && itemValue >= 0)
                {
                    // The label is an XPath evaluated against the current node.
                    selectVC.SetOption(itemValue, EvaluateXPathAsString(currentNode, processElement.GetAttribute("label")));
                }
            }
            else
            {
                // Non-listup targets are handled by the base processor.
                base.DoSetSelectOptionProcess(processElement, currentNode);
            }
        }

        /// <summary>
        /// 選択肢の削除処理を実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        protected override void DoRemoveSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Same converter lookup as DoSetSelectOptionProcess.
            var selectVC = GetSelectValueConverter(processElement, currentNode);

            if (selectVC != null)
            {
                // 値の変換
                int itemValue;
                // Any parsable integer is removed, negatives included. Other values are ignored.
                if (int.TryParse(processElement.GetAttribute("value"), out itemValue))
                {
                    // Removes the option from the converter only.
                    selectVC.RemoveOption(itemValue);
                }
            }
            else
            {
                // Non-listup targets are handled by the base processor.
                base.DoRemoveSelectOptionProcess(processElement, currentNode);
            }
        }

        /// <summary>
        /// 選択肢の値を全て削除する処理を実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        protected override void DoClearSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Same converter lookup as the other option handlers.
            var selectVC = GetSelectValueConverter(processElement, currentNode);

            if (selectVC != null)
            {
                // Empties the converter's options. Until options are added again, select values
                // fail the visibility check and stay "Unknown Value".
                selectVC.ClearOptions();
            }
            else
            {
                // Non-listup targets are handled by the base processor.
                base.DoClearSelectOptionProcess(processElement, currentNode);
            }
        }

        /// <summary>
        /// 選択肢のインポート処理を実行
        /// </summary>
        /// <param name="processElement">処理要素</param>
        /// <param name="currentNode">カレントノード</param>
        protected override void DoImportSelectOptionProcess(XmlElement processElement, XmlNode currentNode)
        {
            // Same converter lookup as the other option handlers.
            SelectValueConverter selectVC = GetSelectValueConverter(processElement, currentNode);

            if (selectVC != null)
            {
                // from is an XPath evaluated against the current node, and it must select exactly
                // one element.
                XPathNodeIterator optionNodes = EvaluateXPathAsNodeIterator(currentNode, processElement.GetAttribute("from"));

                // More than one match is rejected before any option is imported.
                if (optionNodes.Count > 1)
                {
                    // 複数のノードが見つかった場合
                    throw new ProcessException(processElement, Resources.XPath_MultipleNodeFound);
                }

                // GetNode takes the single matched node, or null if there is none.
                XmlNode optionElement = XmlUtil.GetNode(optionNodes);

                // No node matched the from expression.
                if (optionElement == null)
                {
                    // 要素が見つからなかった場合
                    throw new ProcessException(processElement, string.Format(Resources.Process_AttributeTargetNotFound, "from"));
                }
                else if (optionElement.NodeType != XmlNodeType.Element)
                {
                    // 要素以外を指定した場合
                    throw new ProcessException(processElement, string.Format(Resources.Process_CannotSpecifyExceptElement, "from"));
                }

                // Only "option" children that carry a value attribute are imported.
                selectVC.ImportOptions(optionElement.SelectNodes(string.Format("*[name()='{0}' and @{1}]", "option", "value")));
            }
            else
            {
                // Non-listup targets are handled by the base processor.
                base.DoImportSelectOptionProcess(processElement, currentNode);
            }
        }

        /// <summary>
        /// XMAT.ListupDataドキュメントを初期化
        /// </summary>
        /// <param name="isAssignCommandRegisteredForQuickPro">assignコマンドがQuickProに登録されているか否かを示すbool値</param>
        public void CreateListupDataXmlDocument(bool isAssignCommandRegisteredForQuickPro)
        {
            // {画面名}.xml
            ListupFileXmlDocument = new XmlDocument();

            // Builds a new listup document that replaces any earlier one. SortIfNeeded and
            // SaveListupXmlDocument read this document afterwards.
            var rootElement = ListupFileXmlDocument.CreateElement("listupData");
            // The attributes set below include assignCommandName, which joins the first character
            // of the page directory name with Name minus its first character: directory "D1" and
            // name "L123" give "D123". inihbitBatchExport is "true" when the assign command is not
            // registered.
            ListupFileXmlDocument.AppendChild(rootElement);

            // ページ情報内でのname属性
            rootElement.SetAttribute("name", Name);

            // ページ情報内でのdescription属性
            rootElement.SetAttribute("description", Description);

            // assignCommandName属性。（ディレクトリ名の先頭文字と画面名の2文字目以降）
            rootElement.SetAttribute("assignCommandName", this.DirectoryInfo.Name[0].ToString() + Name.Substring(1));

            // batchDataRecordFormat属性
            rootElement.SetAttribute("batchDataRecordFormat",
                UiXml.DocumentElement.GetAttribute("batchDataRecordFormat"));

            // batchSystemType属性
            rootElement.SetAttribute("batchSystemType", SystemInformationManager.GetPbxTypeName(TargetPbxInformation));

            // batchVersion属性
            rootElement.SetAttribute("batchVersion", SystemInformationManager.GetSupportVersionString(LoginedPbxConnection, LoginedPbxConnection.ConnectedPbxInformation, this));

            // inihbitBatchExport属性。（assignコマンドが登録されていなければ一括出力を抑止する）
            rootElement.SetAttribute("inihbitBatchExport", isAssignCommandRegisteredForQuickPro ? "false" : "true");

            // pcproVersion属性
            rootElement.SetAttribute("pcproVersion", CommandProcessor.PcproVersionString);

            // loginPbxDataノードを、初期化したドキュメントのルートノードに追加
            rootElement.AppendChild(ListupFileXmlDocument.ImportNode(ValuesXml.DocumentElement.SelectSingleNode("loginPbxData"), true));

            // keyノードをルートノードに追加
            createListupDataXmlKeyElement(rootElement);

            // dateTimeノードを、初期化したドキュメントのルートノードに追加
            var dateTimeElement = ListupFileXmlDocument.CreateElement("dateTime");
            // dateTime receives only "start" here. SaveListupXmlDocument adds "end" and
            // "timeSpan".
            rootElement.AppendChild(dateTimeElement);
            // "G" gives the current culture's general date and long time, so the text depends on
            // the machine's culture.
            dateTimeElement.SetAttribute("start", StartDateTime.ToString("G"));

            // statusノードを、初期化したドキュメントのルートノードに追加
            rootElement.AppendChild(ListupFileXmlDocument.CreateElement("status"));

            // columnsノードを、初期化したドキュメントのルートノードに追加
            rootElement.AppendChild(ListupFileXmlDocument.ImportNode(regularColumnsElement, true));

            // altColumns is imported after columns only when the alt layout exists.
            if (altColumnsElement != null)
            {
                // altColumnsノードを、初期化したドキュメントのルートノードに追加
                rootElement.AppendChild(ListupFileXmlDocument.ImportNode(altColumnsElement, true));
            }

            // columnsノードとaltColumnsノードのkeyColumnsの全子孫ノードにisKeyControl属性を登録
            foreach (XmlElement columnsElement in rootElement
                .SelectNodes(string.Format("*[name()='{0}' or name()='{1}']/{2}//*", "columns", "altColumns", "keyColumns")))
            {
                // Every descendant of keyColumns in both column trees is marked isKeyControl. The
                // mark is set on the copies in the listup document, not in ValuesXml.
                columnsElement.SetAttribute("isKeyControl", "true");
            }

            // recordsノードをルートノードに追加
            rootElement.AppendChild(ListupFileXmlDocument.CreateElement("records"));
        }

        /// <summary>
        /// 画面情報のkeyノードをルートノードに追加
        /// </summary>
        /// <param name="documentElement">XMAT.ListupDataドキュメント</param>
        private void createListupDataXmlKeyElement(XmlElement documentElement)
        {
            // keyノードを初期化したドキュメントのドキュメントエレメントに追加
            var keyElement = ListupFileXmlDocument.CreateElement("key");
            // The key node holds a copy of the page's key controls with display values instead of
            // raw ones.
            documentElement.AppendChild(keyElement);

            // controlノードを全てXMAT.ListupDataの画面キーノードにコピー
            foreach (XmlNode keyControlNode in ValuesXml.DocumentElement.SelectNodes(string.Format("{0}/*", "controls")))
            {
                // Copies each control under values/controls into the key node.
                keyElement.AppendChild(ListupFileXmlDocument.ImportNode(keyControlNode, true));
            }

            // Ampersands used as access keys are stripped from the copied labels.
            RemoveAccessKeyAmpersandFromCheckBoxSeriesLabelTextAttributes(keyElement);

            // button要素を削除
            foreach (XmlNode buttonNode in keyElement.SelectNodes(string.Format(".//*[@{0}='{1}']", "controlType", "button")))
            {
                // Buttons carry no value and are removed from the copy.
                buttonNode.ParentNode.RemoveChild(buttonNode);
            }

            // listup画面キー要素から値変換ディクショナリを作成
            var valueParseDictionary = new Dictionary<string, IValueConverter>();
            // The starting path ["", "listupData", "key"] gives keys such as "/listupData/key/s1",
            // which match the full path of the copied nodes in this document.
            appendValueParseDictionary(valueParseDictionary,
                UiXml.DocumentElement.SelectNodes(string.Format("{0}/{1}/*", "listup", "keyControls")), new List<string> { string.Empty, "listupData", "key" });

            // keyノード下の全ノードに対して処理
            foreach (XmlElement element in keyElement.SelectNodes(".//*"))
            {
                var controlType = element.GetAttribute("controlType");

                // 画面項目値のパース
                string pathWithoutColumnsNode = XmlUtil.GetNodeFullPath(element);
                // The parent is checked to detect cells that sit inside a range.
                XmlElement parentElement = (XmlElement)element.ParentNode;
                // As in DoSetListupCellValueProcess, range parts drop their last segment to reach
                // the range's converter.
                if (parentElement.GetAttribute("controlType") == "range")
                {
                    // For example, "/listupData/key/r1/start" becomes "/listupData/key/r1".
                    pathWithoutColumnsNode = pathWithoutColumnsNode.Remove(pathWithoutColumnsNode.LastIndexOf('/'));
                }

                IValueConverter valueConverter;
                // Only elements with a converter get converted. Visibility is adjusted for all
                // controls afterwards.
                if (valueParseDictionary.TryGetValue(pathWithoutColumnsNode, out valueConverter))
                {
                    // Group and tab types store their value in this attribute.
                    XmlAttribute valueAttribute = element.GetAttributeNode("value");

                    switch (controlType)
                    {
                        // rangeは値を変換しない
                        case "range":
                            // A range has no value of its own; its parts are converted when the
                            // loop reaches them.
                            break;

                        case "checkBoxGroup":
                        case "selectGroup":
                            // The group's stored value is replaced by its display text.
                            valueAttribute.Value = valueConverter.GetDisplayValue(valueAttribute.Value);
                            break;

                        // A tab with validateAllPages "false" hides its unselected pages and shows
                        // its selection as text.
                        case "tab":
                            // 選択されていないタブページを非表示にする
                            if (element.GetAttribute("validateAllPages") == "false")
                            {
                                // Each element child of the tab is checked for the selected flag.
                                foreach (XmlElement tabPage in element.SelectNodes("*"))
                                {
                                    if (tabPage.GetAttribute("selected") == "true")
                                    {
                                        // The selected page stays visible.
                                        continue;
                                    }

                                    // Unselected pages are marked hidden.
                                    tabPage.SetAttribute("visible", "false");
                                }

                                // The tab's value attribute is replaced by its display text.
                                valueAttribute.Value = valueConverter.GetDisplayValue(valueAttribute.Value);
                            }

                            // A tab with validateAllPages "true" is left unchanged.
                            break;

                        // When a live form exists, the select's text comes from the control's
                        // evaluator instead of the converter.
                        case "select":
                            if (CommandForm != null)
                            {
                                var pathList = new List<string>();
                                // The name list runs from the document node down. For
                                // "/listupData/key/g1/s1" it becomes ["#document", "listupData",
                                // "key", "g1", "s1"]. Skip(3) and Take(Count - 3) then give
                                // "g1/s1" under values/controls.
                                pathList.Add(element.Name);

                                XmlNode parentNode = element.ParentNode;
                                // Walking up to the document node, whose ParentNode is null,
                                // collects every ancestor name.
                                while (parentNode != null)
                                {
                                    pathList.Insert(0, parentNode.Name);
                                    parentNode = parentNode.ParentNode;
                                }

                                // selectControl stays null if no control is found for the element.
                                SelectControl selectControl = null;

                                XmlElement preparentElement = (XmlElement)element.ParentNode;
                                // Range parts are resolved through their range control.
                                if (preparentElement.GetAttribute("controlType") == "range")
                                {
                                    // For range parts, Take(Count - 4) also drops "start" or
                                    // "end". "/listupData/key/r1/start" resolves to "r1", and the
                                    // part is picked by name below.
                                    var range = (RangeControl)GetControl((XmlElement)ValuesControlsNode.SelectSingleNode(string.Join("/", pathList.Skip(3).Take(pathList.Count - 4))));
                                    // The element name picks the start or end part of the range.
                                    switch (element.Name)
                                    {
                                        case "start":
                                            // The start part, if it is a SelectControl.
                                            selectControl = range.StartPartControl as SelectControl;
                                            break;

                                        case "end":
                                            // The end part, if it is a SelectControl.
                                            selectControl = range.EndPartControl as SelectControl;
                                            break;
                                    }
                                }
                                else
                                {
                                    // A select outside a range is looked up by its own path under
                                    // values/controls.
                                    selectControl = (SelectControl)GetControl((XmlElement)ValuesControlsNode.SelectSingleNode(string.Join("/", pathList.Skip(3).Take(pathList.Count - 3))));
                                }

                                // The control's evaluator supplies the text currently shown in the
                                // form.
                                element.InnerText = ((SelectEvaluator)selectControl.Evaluator).GetDisplayValue();
                            }
                            else
                            {
                                // Without a form, the converter translates the copied text.
                                element.InnerText = valueConverter.GetDisplayValue(element.InnerText);
                            }

                            break;

                        default:
                            // Every other converted control has its text replaced by its display
                            // value.
                            element.InnerText = valueConverter.GetDisplayValue(element.InnerText);
                            break;
                    }
                }

                // コントロールで、visible属性がtrueでも祖先ノードが非表示の場合はvisible属性をfalseにする
                if (string.IsNullOrEmpty(controlType))
                {
                    // Elements without controlType are not controls, so visibility is not checked
                    // for them.
                    continue;
                }

                var visibleAttribute = element.GetAttributeNode("visible");

                // Only elements currently marked visible "true" can be switched off.
                if (visibleAttribute == null || visibleAttribute.Value != "true")
                {
                    continue;
                }

                // The path is rewritten from listupData/key to values/controls to find the
                // original element. "/listupData/key/g1/s1" becomes "/values/controls/g1/s1".
                var valuesXmlElem = ValuesXml.SelectSingleNode(XmlUtil.GetNodeFullPath(element).Replace(string.Format("{0}/{1}", "listupData", "key"), string.Format("{0}/{1}", "values", "controls"))) as XmlElement;
                // The original element is checked against its ancestors in the UI definition.
                if (!Evaluator.IsValueElementVisibleToAncestorNode(valuesXmlElem, UiXml, false))
                {
                    // A control whose ancestor is hidden is marked hidden here too, even if its
                    // own flag said "true".
                    visibleAttribute.Value = "false";
                }
            }
        }

        /// <summary>
        /// Recordノードのテンプレートを作る
        /// </summary>
        public void CreateRecordTemplateElement()
        {
            // Templates are built from the values columns, so CreateValuesXmlDocument must have
            // run first. DoAppendListupRowValuesProcess clones these templates for every record.
            regularRecordTemplateElement = createRecordTemplateElement("recordTemplate", regularColumnsElement);

            // The alt template exists only when the alt layout exists.
            if (altColumnsElement != null)
            {
                // The alt template is named "altRecordTemplate" so it does not replace the regular
                // one.
                altRecordTemplateElement = createRecordTemplateElement("altRecordTemplate", altColumnsElement);
            }
        }

        /// <summary>
        /// Recordノードのテンプレートを作る
        /// </summary>
        /// <param name="templateElementName">テンプレート要素名</param>
        /// <param name="columnsElement">columnsノード</param>
        /// <returns>作成したテンプレートXmlElement</returns>
        private XmlElement createRecordTemplateElement(string templateElementName, XmlElement columnsElement)
        {
            // recordTemplateが作成済みの場合は削除
            var templateElement = ValuesXml.DocumentElement.SelectSingleNode(templateElementName) as XmlElement;
            // An earlier template of the same name is removed, so repeated calls leave exactly one
            // template per name under the values root.
            if (templateElement != null)
            {
                // The old template is detached from its parent.
                templateElement.ParentNode.RemoveChild(templateElement);
            }

            // テンプレート要素の追加
            templateElement = ValuesXml.CreateElement(templateElementName);
            // The template is appended under the values root.
            ValuesXml.DocumentElement.AppendChild(templateElement);

            // 2階層目の要素のみコピー
            foreach (XmlNode elem in columnsElement.SelectNodes("./*/*"))
            {
                // Copies the children of keyColumns and nonKeyColumns into one flat list, key
                // controls first in document order. This order is the field order of every TSV
                // line.
                templateElement.AppendChild(elem.CloneNode(true));
            }

            // 作成したテンプレートでのみの変更
            foreach (XmlNode elem in templateElement.SelectNodes(".//*[@controlType='grid']"))
            {
                // Grids are expected to have a "columns" definition and a "rows" container.
                XmlNode columnsNodeOfElem = elem.SelectSingleNode("columns");
                // The generated rows go into this container.
                XmlNode rowsNodeOfElem = elem.SelectSingleNode("rows");

                // maxRowCount分ループしてgridのcolumns配下のノードを全てgridのrows配下のrow配下にコピー
                for (int i = 0; i < int.Parse(elem.Attributes["maxRowCount"].Value); i++)
                {
                    var rowNode = ValuesXml.CreateElement("row");
                    rowsNodeOfElem.AppendChild(rowNode);
                    // Row indexes are 1-based: maxRowCount 3 gives rows 1, 2 and 3, each holding a
                    // copy of every column definition.
                    rowNode.SetAttribute("index", (i + 1).ToString());

                    foreach (XmlNode columnsNodeOfElemChildNode in columnsNodeOfElem.ChildNodes)
                    {
                        // Each row gets its own deep copy of the column definitions.
                        rowNode.AppendChild(columnsNodeOfElemChildNode.CloneNode(true));
                    }
                }

                // columnsノードの削除
                elem.RemoveChild(columnsNodeOfElem);
            }

            // rowの子要素にcolumnsのcontrolTypeを設定
            foreach (XmlNode elem in templateElement.SelectNodes(".//*[@controlType='horizontalGrid']"))
            {
                // Maps each column's element name to its controlType, so cells in rows can take on
                // the types of their columns.
                var columnNameAndControlTypeDictionary = new Dictionary<string, string>();
                foreach (XmlElement columnsElementOfGrid in elem.SelectNodes("columns/*"))
                {
                    // Duplicate column names make Add throw.
                    columnNameAndControlTypeDictionary.Add(columnsElementOfGrid.Name, columnsElementOfGrid.GetAttribute("controlType"));
                }

                foreach (XmlElement rowElement in elem.SelectNodes("rows/row/*"))
                {
                    // A cell whose name is not among the columns makes the indexer throw
                    // KeyNotFoundException.
                    rowElement.SetAttribute("controlType", columnNameAndControlTypeDictionary[rowElement.Name]);
                }
            }

            // Attribute removal runs after the grid loop because that loop still reads
            // maxRowCount.
            foreach (XmlElement elem in templateElement.SelectNodes(".//*"))
            {
                // 不要な属性を削除
                elem.RemoveAttribute("shortNameLabelText");
                // Label attributes are not needed in a record template.
                elem.RemoveAttribute("regularNameLabelText");
                // The on/off value attributes are removed as well.
                elem.RemoveAttribute("onValue");
                elem.RemoveAttribute("offValue");
                // Option lists are removed from the template.
                elem.RemoveAttribute("options");
                // maxRowCount has already been used to build the rows.
                elem.RemoveAttribute("maxRowCount");
            }

            // Every visible attribute starts as "false". A cell that no setListupCellValue touches
            // is written as "F".
            foreach (XmlNode elem in templateElement.SelectNodes(".//*/@visible"))
            {
                elem.InnerText = "false";
            }

            // The template stays attached under the values root and is also returned for cloning.
            return templateElement;
        }

        /// <summary>
        /// 再帰的に要素値の文字列を行末にすべて足します
        /// </summary>
        /// <param name="valueNode">ノード</param>
        /// <param name="valueList">要素の文字列リスト</param>
        private void getRecordsTextLineStringList(XmlNode valueNode, List<string> valueList)
        {
            // Appends fields for each child in document order. The layout per control mirrors
            // GetRecordColumnTypeList.
            foreach (XmlNode node in valueNode.ChildNodes)
            {
                // Every child is cast to XmlElement; records built from templates are expected to
                // contain only elements.
                var element = (XmlElement)node;

                // visible属性
                bool visible = element.GetAttribute("visible") == "true";

                // Every child first contributes a "T" or "F" visibility flag, controls and
                // non-controls alike.
                valueList.Add(visible ? "T" : "F");

                // controlType属性
                string controlType = element.GetAttribute("controlType");

                // A child without controlType contributes only its flag.
                if (string.IsNullOrEmpty(controlType))
                {
                    continue;
                }

                switch (controlType)
                {
                    // 直下のColumnsコントロールを再スキャン
                    case "group":
                    // Containers add their flag, then their children's fields.
                    case "page":
                    case "cdnGrid":
                        getRecordsTextLineStringList(node, valueList);
                        break;

                    // 値と表示値を追記してから、直下のColumnsコントロールを再スキャン
                    case "selectGroup":
                    case "checkBoxGroup":
                        // Value, then display value, then the children's fields.
                        valueList.Add(element.GetAttribute("value"));
                        valueList.Add(element.GetAttribute("parsedValue"));
                        getRecordsTextLineStringList(node, valueList);
                        break;

                    case "tab":
                        // A tab with validateAllPages "true" has no own value, so only its pages
                        // are scanned.
                        if (element.GetAttribute("validateAllPages") == "true")
                        {
                            // The pages are scanned for their controls' fields.
                            getRecordsTextLineStringList(node, valueList);
                        }
                        else
                        {
                            // A tab with its own selection adds value and display value before its
                            // pages.
                            valueList.Add(element.GetAttribute("value"));
                            valueList.Add(element.GetAttribute("parsedValue"));
                            getRecordsTextLineStringList(node, valueList);
                        }

                        // Both tab variants end here after their pages.
                        break;

                    // 各行のColumnsコントロールを再スキャン
                    case "grid":
                        // Each row's cells are flattened in turn, row 1 first.
                        foreach (XmlNode rowNode in node.SelectNodes(string.Format("{0}/{1}", "rows", "row")))
                        {
                            getRecordsTextLineStringList(rowNode, valueList);
                        }

                        // The grid's own visibility flag was already added before its rows.
                        break;

                    // 横に列挙する
                    case "horizontalGrid":
                        // gridNode横持ちをラインに追加していく
                        XmlNodeList columnNodes = node.SelectSingleNode("columns").SelectNodes("*");
                        // The rows whose cells are gathered under each column.
                        XmlNodeList rowNodes = node.SelectSingleNode("rows").SelectNodes("row");
                        // Output runs column by column. With 2 columns and 3 rows the order is
                        // c1r1, c1r2, c1r3, c2r1, c2r2, c2r3.
                        foreach (int index in Enumerable.Range(0, columnNodes.Count))
                        {
                            XmlNode columnNode = columnNodes[index];

                            // The cell at position index in each row is taken as that column's
                            // value for the row.
                            foreach (XmlElement rowNodeChildNode in rowNodes.Cast<XmlNode>().Select(rowNode => (XmlElement)rowNode.ChildNodes[index]))
                            {
                                // A shallow clone keeps the column's attributes, including
                                // controlType, with the cell's text and visibility. The clones go
                                // into the temporary record, which is discarded afterwards.
                                var copiedColumnNode = (XmlElement)columnNode.CloneNode(false);
                                // The clone carries the cell's text.
                                copiedColumnNode.InnerText = rowNodeChildNode.InnerText;
                                // The clone also takes the cell's visibility.
                                copiedColumnNode.SetAttribute("visible", rowNodeChildNode.GetAttribute("visible"));
                                // The clone is appended under its column node.
                                columnNode.AppendChild(copiedColumnNode);
                            }

                            // Flattening the column node emits a flag and value for each clone,
                            // one per row.
                            getRecordsTextLineStringList(columnNode, valueList);
                        }

                        // The horizontalGrid's own flag was added before its columns.
                        break;

                    // 各コントロールを再スキャン
                    case "range":
                        // A range adds, for each of its first and last children, a flag and the
                        // text. A select range adds each part's display value too. The range's own
                        // flag comes first.
                        var firstChildNode = (XmlElement)node.FirstChild;
                        // Whether the first part is a select decides the parsedValue fields for
                        // both parts.
                        bool isFirstChildNodeSelect = firstChildNode.GetAttribute("controlType") == "select";

                        // The start part's visibility flag.
                        visible = firstChildNode.GetAttribute("visible") == "true";
                        valueList.Add(visible ? "T" : "F");
                        // The start part's raw text.
                        valueList.Add(firstChildNode.InnerText);

                        if (isFirstChildNodeSelect)
                        {
                            // The start part's display value, added only for a select range.
                            valueList.Add(firstChildNode.GetAttribute("parsedValue"));
                        }

                        // The last child is taken as the end part.
                        var lastChildNode = (XmlElement)node.LastChild;

                        // The end part's visibility flag.
                        visible = lastChildNode.GetAttribute("visible") == "true";
                        valueList.Add(visible ? "T" : "F");
                        // The end part's raw text.
                        valueList.Add(lastChildNode.InnerText);

                        if (isFirstChildNodeSelect)
                        {
                            // The end part's display value, added only for a select range.
                            valueList.Add(lastChildNode.GetAttribute("parsedValue"));
                        }

                        // The range's fields are complete.
                        break;

                    // 各子要素を再スキャン
                    case "tableGrid":
                        // Each row set is flattened in turn.
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            getRecordsTextLineStringList(childNode, valueList);
                        }

                        // The tableGrid's own flag was added before its row sets.
                        break;

                    default:
                        // Plain controls add their text, then an optional display value depending
                        // on type.
                        valueList.Add(element.InnerText);

                        switch (controlType)
                        {
                            case "select":
                            case "checkBox":
                            case "colorBox":
                            case "subnetMask":
                            case "date":
                            case "maid":
                                // These types always add a second field, parsedValue, even when it
                                // is empty.
                                valueList.Add(element.GetAttribute("parsedValue"));
                                break;

                            case "dec":
                                // ゼロ埋めの場合は表示値も追加
                                if (element.GetAttribute("zeroPadding") == "true")
                                {
                                    // Matches the second column type added for zero-padded dec.
                                    valueList.Add(element.GetAttribute("parsedValue"));
                                }

                                // A dec without zeroPadding contributes its text only.
                                break;

                            case "text":
                                // パスワードの場合はマスク値も追加
                                if (element.GetAttribute("password") == "true")
                                {
                                    // The mask is added as a second field, as in
                                    // GetRecordColumnTypeList.
                                    valueList.Add(element.GetAttribute("parsedValue"));
                                }

                                // Plain text contributes its text only.
                                break;
                        }

                        // Types not listed in the inner switch contribute only their text.
                        break;
                }
            }
        }

        /// <summary>
        /// 出力終了したファイルの位置ファイルを作る
        /// </summary>
        public void CreateRecordsPositionFile()
        {
            // 登録パターンのファイルの位置ファイルを作成
            createRecordsPositionFile(ListupReportFiles.RegularRecordsTsvFileInfo, ListupReportFiles.RegularRecordPositionsDatFileInfo);

            // 変更パターンのファイルが存在する場合
            if (altColumnsElement != null)
            {
                // Run after DoListupProcess has closed the writers, so the files are complete.
                createRecordsPositionFile(ListupReportFiles.AltRecordsTsvFileInfo, ListupReportFiles.AltRecordPositionsDatFileInfo);
            }
        }

        /// <summary>
        /// 出力終了したファイルの位置ファイルを作る
        /// </summary>
        /// <param name="listupRecordsFileInfo">ファイル名.records.tsvのFileInfo</param>
        /// <param name="recordsPositionFileInfo">ファイル名.recordPositions.datのFileInfo</param>
        private static void createRecordsPositionFile(FileInfo listupRecordsFileInfo, FileInfo recordsPositionFileInfo)
        {
            // Each line was written by WriteLine, so its terminator is Environment.NewLine
            // ("\r\n", length 2 on Windows).
            int lenOfNewLine = Environment.NewLine.Length;
            // FileMode.Create truncates an existing position file.
            using (var recordsPositionFileWriter = new BinaryWriter(recordsPositionFileInfo.Open(FileMode.Create)))
            {
                // Writing starts at offset 0.
                recordsPositionFileWriter.Seek(0, SeekOrigin.Begin);
                using (StreamReader recordsFileReader = listupRecordsFileInfo.OpenText())
                {
                    // Writes one 8-byte offset for each line start. Lines "ab" and "c" with "\r\n"
                    // give offsets 0 and 4. The byte counts use UTF-8, the encoding CreateText
                    // writes.
                    long position = 0L;
                    while (!recordsFileReader.EndOfStream)
                    {
                        // The offset is written before the line is read, so it marks the line's
                        // start.
                        recordsPositionFileWriter.Write(position);
                        // The line's byte length in UTF-8.
                        position += Encoding.UTF8.GetByteCount(recordsFileReader.ReadLine());
                        // The terminator length is added so the next offset points past it.
                        position += lenOfNewLine;
                    }
                }
            }
        }

        /// <summary>
        /// TSVのレコードを内蔵ソート
        /// </summary>
        public void SortIfNeeded()
        {
            // Sorting happens only when the listup definition's sort attribute was "true".
            if (isSortNeeded)
            {
                // Column types come from ListupFileXmlDocument, so CreateListupDataXmlDocument
                // must have run before this call.
                sortListupRecordsFile(ListupReportFiles.RegularRecordsTsvFileInfo, ListupFileXmlDocument.DocumentElement.SelectSingleNode("columns"));
                if (altColumnsElement != null)
                {
                    // The alt TSV is sorted with the alt column types.
                    sortListupRecordsFile(ListupReportFiles.AltRecordsTsvFileInfo, ListupFileXmlDocument.DocumentElement.SelectSingleNode("altColumns"));
                }
            }
        }

        /// <summary>
        /// TSVのレコードを内蔵ソート
        /// </summary>
        /// <param name="listupRecordsFileInfo">リストアップのRecordsファイルのFileInfo</param>
        /// <param name="columnsNode">columnsノード</param>
        private static void sortListupRecordsFile(FileInfo listupRecordsFileInfo, XmlNode columnsNode)
        {
            // typeList gets one entry per TSV field, in field order. The sorter reads the fields
            // in that same order.
            var typeList = new List<RecordColumnType>();
            foreach (XmlNode node in columnsNode.ChildNodes)
            {
                // Children of columns are keyColumns and nonKeyColumns; their children are the
                // controls.
                typeList.AddRange(GetRecordColumnTypeList(node));
            }

            // The sort is done in place on the records file.
            ListupRecordsSorter.Sort(typeList, listupRecordsFileInfo);
        }

        /// <summary>
        /// ノードからRecordColumnTypeのリストを作成
        /// </summary>
        /// <param name="columnsDescendantNode">columnsDescendantノード</param>
        /// <returns>RecordColumnTypeのリスト</returns>
        public static List<RecordColumnType> GetRecordColumnTypeList(XmlNode columnsDescendantNode)
        {
            // Mirrors getRecordsTextLineStringList for one level of children and returns a
            // RecordColumnType for each field. Any change to the field layout there has to be
            // repeated here.
            var typeList = new List<RecordColumnType>();
            foreach (XmlNode node in columnsDescendantNode.ChildNodes)
            {
                // A field counts as key when the node has a keyColumns ancestor.
                bool isKeyControl = XmlUtil.HasAncestorNode(node, "keyColumns");

                // Each child is cast to XmlElement.
                var element = (XmlElement)node;

                // controlType属性
                string controlType = element.GetAttribute("controlType");

                // A child without controlType adds no type.
                if (!string.IsNullOrEmpty(controlType))
                {
                    string visibleAttributeValue = element.GetAttribute("visible");

                    // A Visible entry is added only for elements that have a visible attribute.
                    if (!string.IsNullOrEmpty(visibleAttributeValue))
                    {
                        typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.Visible));
                    }

                    switch (controlType)
                    {
                        // Containers contribute their children's types.
                        case "group":
                        case "page":
                        case "cdnGrid":
                            // Recursion continues into the container's children.
                            typeList.AddRange(GetRecordColumnTypeList(node));
                            break;

                        case "selectGroup":
                        case "checkBoxGroup":
                            // Value as an integer, display value as a string, then the children.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            // The group's children follow its two value types.
                            typeList.AddRange(GetRecordColumnTypeList(node));
                            break;

                        case "tab":
                            // Only a tab with its own selection has value fields.
                            if (element.GetAttribute("validateAllPages") == "false")
                            {
                                // The tab's selection as an integer, then its display text.
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            }

                            // Pages are always scanned, with or without tab value fields.
                            typeList.AddRange(GetRecordColumnTypeList(node));
                            break;

                        case "grid":
                            // gridの最大行数を取得
                            int maxRowCount = int.Parse(element.GetAttribute("maxRowCount"));

                            // 最初の行ノードを取得
                            XmlNode rowNode = element.FirstChild;
                            // The grid's first child is used as the row layout and repeated
                            // maxRowCount times. Two cells with two fields each and maxRowCount 3
                            // give 12 entries.
                            for (int rowIndex = 0; rowIndex < maxRowCount; rowIndex++)
                            {
                                typeList.AddRange(GetRecordColumnTypeList(rowNode));
                            }

                            // The grid's own Visible entry was added before its rows.
                            break;

                        case "horizontalGrid":
                            // gridの列要素をループする
                            XmlNodeList gridColumnNodes = element.SelectNodes(string.Format("{0}/*", "columns"));

                            // grid行要素をループする
                            XmlNodeList gridRowNodes = element.SelectNodes(string.Format("{0}/{1}", "rows", "row"));

                            // A temporary "row" holds one clone of the column per grid row, so
                            // each column's types repeat once per row, column by column, as in the
                            // TSV.
                            var tempColumns = element.OwnerDocument.CreateElement("row");
                            foreach (XmlNode gridColumnNode in gridColumnNodes)
                            {
                                foreach (XmlNode gridRowNode in gridRowNodes)
                                {
                                    // One deep clone per row.
                                    tempColumns.AppendChild(gridColumnNode.CloneNode(true));
                                }

                                // Types for the current column across all rows.
                                typeList.AddRange(GetRecordColumnTypeList(tempColumns));
                                // Clearing the temporary row readies it for the next column.
                                tempColumns.RemoveAll();
                            }

                            // The horizontalGrid's own Visible entry was added before its columns.
                            break;

                        case "range":
                            // Both range parts are typed by the first child's controlType.
                            string rangeControlType = ((XmlElement)element.FirstChild).GetAttribute("controlType");
                            // The value type of each part.
                            RecordColumnValueType valueType = GetRecordColumnValueType(rangeControlType);

                            // The start part gets Visible, then IntValue for selects, then its
                            // value type.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.Visible));
                            // A select start part gets an IntValue entry.
                            if (rangeControlType == "select")
                            {
                                // The integer entry for the start part.
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));
                            }

                            // The start part's value type.
                            typeList.Add(new RecordColumnType(element, isKeyControl, valueType));

                            // The end part repeats the same sequence as the start part.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.Visible));
                            if (rangeControlType == "select")
                            {
                                // The integer entry for the end part.
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));
                            }

                            // The end part's value type.
                            typeList.Add(new RecordColumnType(element, isKeyControl, valueType));
                            break;

                        case "checkBox":
                        case "select":
                        case "colorBox":
                        case "subnetMask":
                        case "date":
                        case "maid":
                            // These types have two fields, an integer value and a display string,
                            // matching the text and parsedValue pair in the TSV.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            break;

                        case "dec":
                            // A dec's raw value is typed as an integer.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.IntValue));

                            if (element.GetAttribute("zeroPadding") == "true")
                            {
                                // A zero-padded dec has a display string too.
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            }

                            break;

                        case "text":
                            // Plain text is one string field; password text adds the mask as a
                            // second string.
                            typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            if (element.GetAttribute("password") == "true")
                            {
                                // The mask field.
                                typeList.Add(new RecordColumnType(element, isKeyControl, RecordColumnValueType.StringValue));
                            }

                            break;

                        case "tableGrid":
                            // Each row set is typed in turn.
                            foreach (XmlNode childNode in element.ChildNodes)
                            {
                                typeList.AddRange(GetRecordColumnTypeList(childNode));
                            }

                            break;

                        default:
                            // Any other control type has one field, typed by
                            // GetRecordColumnValueType.
                            typeList.Add(new RecordColumnType(element, isKeyControl, GetRecordColumnValueType(controlType)));
                            break;
                    }
                }
            }

            return typeList;
        }

        /// <summary>
        /// 指定コントロールタグのRecordColumnValueTypeを返す
        /// </summary>
        /// <param name="controlType">コントロールタグ</param>
        /// <returns>指定コントロールのRecordColumnValueType</returns>
        public static RecordColumnValueType GetRecordColumnValueType(string controlType)
        {
            // Maps a control type to how its field is compared when sorting.
            switch (controlType)
            {
                case "tn":
                case "ugn":
                case "fpc":
                case "rt":
                case "lgrt":
                case "pc":
                case "maid":
                case "attn":
                case "lp":
                case "dec":
                case "connectionRt":
                case "internalRt":
                case "mixedRt":
                case "tk":
                    // These control types are typed as integers.
                    return RecordColumnValueType.IntValue;

                case "hex":
                    // hex is the only type mapped to hexadecimal.
                    return RecordColumnValueType.HexValue;

                case "stn":
                case "teln":
                case "dc":
                    // stn, teln and dc share the DcValue type.
                    return RecordColumnValueType.DcValue;

                default:
                    // Anything not listed, including an empty type, is a string.
                    return RecordColumnValueType.StringValue;
            }
        }

        /// <summary>
        /// XMAT.ListupDataドキュメントを保存
        /// </summary>
        /// <param name="status">プロセスの終了状態</param>
        public void SaveListupXmlDocument(string status)
        {
            // ListupDataXmlドキュメントのデータを更新
            var dateTimeElement = (XmlElement)ListupFileXmlDocument.DocumentElement.SelectSingleNode("dateTime");

            // endDateTimeノードにリストアップの終了時刻を代入
            dateTimeElement.SetAttribute("end", DateTime.Now.ToString("G"));

            // timeSpanノードにリストアップ処理にかかった時間を代入
            string timeSpan = "timeSpan";
            // Elapsed time since StartDateTime. The field defaults to DateTime.MinValue, so the
            // caller is expected to set it when the run starts. The end stamp above and this value
            // come from two separate DateTime.Now calls.
            TimeSpan timeSpanValue = DateTime.Now - StartDateTime;

            // 小数点以下を繰り上げ
            timeSpanValue = TimeSpan.FromSeconds(Math.Ceiling(timeSpanValue.TotalSeconds));

            // 経過時間を設定
            dateTimeElement.SetAttribute(timeSpan, timeSpanValue.ToString());

            // statusノードに終了状態を値として登録
            ListupFileXmlDocument.DocumentElement.SelectSingleNode("status").InnerText = status;

            // recordsノードにレコード件数を登録
            var recordsElement = ListupFileXmlDocument.DocumentElement.SelectSingleNode("records") as XmlElement;
            // count holds the regular record count.
            recordsElement.SetAttribute("count", RegularRecordCount.ToString());
            if (altColumnsElement != null)
            {
                // altCount is written only with an alt layout. GetListupRecordCount relies on this
                // pairing.
                recordsElement.SetAttribute("altCount", AltRecordCount.ToString());
            }

            // 作成したXMAT.ListupDataドキュメントを出力ディレクトリに保存
            ListupFileXmlDocument.Save(string.Format(@"{0}\{1}.xml", OutputDirectoryInfo.FullName, Name));
        }

        /// <summary>
        /// altColumnsノードを取得
        /// </summary>
        /// <param name="listupDataXmlDocument">XMAT.ListupDataドキュメント</param>
        /// <returns>XMLエレメント</returns>
        private static XmlElement getAltColumnsElement(XmlDocument listupDataXmlDocument)
        {
            // Returns null when the document has no altColumns.
            return listupDataXmlDocument.DocumentElement.SelectSingleNode("altColumns") as XmlElement;
        }

        /// <summary>
        /// XMAT.ListupDataドキュメントからcolumnsノードを取得
        /// </summary>
        /// <param name="listupDataXmlDocument">XMAT.ListupDataドキュメント</param>
        /// <param name="forBatch">一括フィードバック用かどうか</param>
        /// <returns>XMLエレメント</returns>
        public static XmlElement GetColumnsElement(XmlDocument listupDataXmlDocument, bool forBatch = false)
        {
            // The regular columns element of the listup document.
            var registerColumnsElement = listupDataXmlDocument.DocumentElement.SelectSingleNode("columns") as XmlElement;
            if (forBatch)
            {
                // Batch use always takes the regular columns.
                return registerColumnsElement;
            }

            // Otherwise the alt columns take precedence when present.
            return getAltColumnsElement(listupDataXmlDocument) ?? registerColumnsElement;
        }

        /// <summary>
        /// レコード数を取得
        /// </summary>
        /// <param name="listupDataXmlDocument">XMAT.ListupDataドキュメント</param>
        /// <param name="forBatch">一括フィードバックならtrue、個別フィードバックならfalse</param>
        /// <returns>レコード数</returns>
        public static int GetListupRecordCount(XmlDocument listupDataXmlDocument, bool forBatch = false)
        {
            // Picks the attribute the same way GetColumnsElement picks columns: "count" for batch
            // use or without altColumns, otherwise "altCount". int.Parse throws if the attribute
            // text is not a number.
            return int.Parse(listupDataXmlDocument.DocumentElement.SelectSingleNode("records").Attributes[forBatch || (getAltColumnsElement(listupDataXmlDocument) == null) ? "count" : "altCount"].InnerText);
        }

        /// <summary>
        /// 登録レコード数を取得
        /// </summary>
        /// <param name="listupDataXmlDocument">XMAT.ListupDataドキュメント</param>
        /// <returns>登録レコード数</returns>
        public static int GetListupRegularRecordCount(XmlDocument listupDataXmlDocument)
        {
            // Always reads the regular count, whatever the layout.
            return int.Parse(listupDataXmlDocument.DocumentElement.SelectSingleNode(string.Format("{0}/@{1}", "records", "count")).InnerText);
        }

        /// <summary>
        /// 出力ディレクトリから「名前(」で始まるファイルのFileInfoを列挙
        /// </summary>
        /// <returns>該当するファイルのFileInfo</returns>
        public IEnumerable<FileInfo> EnumeratePldFileInfo()
        {
            // Matches files in the output folder whose names start with Name followed by "(": Name
            // "L1" matches "L1(2).x".
            return OutputDirectoryInfo.EnumerateFiles(string.Format("{0}(*.*", Name));
        }
    }
}
