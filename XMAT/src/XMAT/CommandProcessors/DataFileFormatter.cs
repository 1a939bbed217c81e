/*
 * Lays out column header labels for a tab-separated data file from an XML list of control
 * definitions, and reads and writes the framed batch files that carry those headers.
 * AppendHeaderFieldData walks the controls recursively with a shared column and row cursor and
 * fills HeaderPointAndLabelDictionary. GetHeaderLabelRowList then turns that dictionary into a
 * rectangular grid of rows. BatchDataFileFormatter overrides the walk so that only value-bearing
 * fields get labels, and wraps them in a marker block holding command, system type and version. In
 * vertical-grid mode its constructor also builds a point list that maps each field of a flat
 * record to a cell of a multi-line record; ReadDataFileRecord and
 * GetVerticalGridRowFormattedRecordValuesRowList use that list to convert between the two forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace XMAT.CommandProcessors
{
    /// <summary>
    /// Turns a list of control elements into a header grid in which container controls sit one row
    /// above the columns they span.
    /// </summary>
    public class DataFileFormatter
    {
        /// <summary>
        /// Prefix that marks a line as a comment. readValidLineValues skips any line that starts
        /// with it, and each header block line written by this code starts with it.
        /// </summary>
        public const string COMMENT_ROW_HEADER = "//";

        /// <summary>
        /// Root control elements that each header and record layout walk starts from.
        /// </summary>
        protected readonly XmlNodeList ValueNodeList;
        /// <summary>
        /// Chooses the attribute that hides a control. When true, the modeCoverageBatch attribute
        /// decides; when false, the visible attribute decides.
        /// </summary>
        protected readonly bool IsInvisibleColumnOutput;
        /// <summary>
        /// When true, each row of a grid or tableGrid gets its own header row instead of being
        /// repeated side by side on one row.
        /// </summary>
        public readonly bool IsDataFormatVerticalGridRow;

        /// <summary>
        /// Maps a (column, row) cell to its label text. It is rebuilt on every
        /// GetHeaderLabelRowList call, so it is null until the first call.
        /// </summary>
        protected Dictionary<System.Drawing.Point, string> HeaderPointAndLabelDictionary;

        /// <summary>
        /// Public form: uses the visible attribute and the horizontal grid layout.
        /// </summary>
        public DataFileFormatter(XmlNodeList valueNodeList)
        {
            ValueNodeList = valueNodeList;
            IsInvisibleColumnOutput = false;
            IsDataFormatVerticalGridRow = false;
        }

        /// <summary>
        /// Chains to the public constructor and then overwrites both flags, which a readonly field
        /// allows inside a constructor.
        /// </summary>
        protected DataFileFormatter(XmlNodeList valueNodeList, bool isInvisibleColumnOutput, bool isDataFormatVerticalGridRow) : this(valueNodeList)
        {
            IsInvisibleColumnOutput = isInvisibleColumnOutput;
            // The application setting BPAlwaysTreatRecrodAsSingleLine overrides the caller: when
            // it is true, the vertical layout is off whatever isDataFormatVerticalGridRow says.
            IsDataFormatVerticalGridRow = !Properties.Settings.Default.BPAlwaysTreatRecrodAsSingleLine & isDataFormatVerticalGridRow;
        }

        /// <summary>
        /// Returns the header as rows of equal length, one string per cell, padding cells that no
        /// control wrote with empty strings.
        /// </summary>
        public List<List<String>> GetHeaderLabelRowList(bool appendCommentRowHeader)
        {
            // A fresh dictionary is needed on every call because Dictionary.Add in the walk throws
            // when a cell key already exists.
            HeaderPointAndLabelDictionary = new Dictionary<System.Drawing.Point, String>();

            int columnIndex = 0;
            int rowIndex = 0;
            // Calls the virtual walk, so a subclass override decides where the labels go.
            AppendHeaderFieldData(ValueNodeList, ref columnIndex, ref rowIndex, string.Empty);

            // Starting at -1 means that when no control produces a label, both loops below run
            // zero times and an empty list is returned.
            int maxColumnIndex = -1;
            int maxRowIndex = -1;
            foreach (System.Drawing.Point point in HeaderPointAndLabelDictionary.Keys)
            {
                maxColumnIndex = Math.Max(maxColumnIndex, point.X);
                maxRowIndex = Math.Max(maxRowIndex, point.Y);
            }

            List<List<String>> headerLabelRowList = new List<List<string>>();
            for (int r = 0; r <= maxRowIndex; r++)
            {
                List<string> row = new List<string>();
                for (int c = 0; c <= maxColumnIndex; c++)
                {
                    String label;
                    // TryGetValue leaves label null for a cell with no entry, and the next line
                    // turns that into an empty string. For example, labels at (0,0) and (2,1) give
                    // two rows of three cells each.
                    HeaderPointAndLabelDictionary.TryGetValue(new System.Drawing.Point(c, r), out label);
                    row.Add(label == null ? string.Empty : label);
                }
                headerLabelRowList.Add(row);
            }

            // Only the first cell of each row gets the prefix, so a reader that splits on tabs
            // sees the entire line as a comment. Any row that exists has at least one cell, so
            // row[0] is always valid here.
            if (appendCommentRowHeader)
            {
                foreach (List<string> row in headerLabelRowList)
                {
                    row[0] = COMMENT_ROW_HEADER + row[0];
                }
            }

            return headerLabelRowList;
        }

        /// <summary>
        /// Places a label for each qualifying element of valueNodeList, starting at columnIndex on
        /// rowIndex, and moves columnIndex past the columns it used. It returns how many columns
        /// the list took up, and callers use that number to move their own cursor. rowIndex is
        /// never changed here; nested rows are reached through a separate mutableRowIndex.
        /// </summary>
        protected virtual int AppendHeaderFieldData(XmlNodeList valueNodeList, ref int columnIndex, ref int rowIndex, string labelSuffix)
        {
            int headerItemCount = 0;
            int mutableColumnIndex;
            int mutableRowIndex;

            foreach (XmlNode node in valueNodeList)
            {
                // Text, comment and other non-element nodes are skipped, so they take up no
                // column.
                XmlElement element = node as XmlElement;
                if (element == null)
                { // Element以外はコメント
                    continue;
                }

                // An element with an empty or missing controlType, or one of the three button
                // types, takes up no column and its children are not visited.
                string controlType = element.GetAttribute("controlType");
                if (String.IsNullOrEmpty(controlType)
                    || controlType == "getButton"
                    || controlType == "setButton"
                    || controlType == "delButton")
                { // ヘッダーを作らないコントロールタイプ
                    continue;
                }

                // In batch output, an element marked modeCoverageBatch="false" is dropped along
                // with its whole subtree. Otherwise an element marked visible="false" is dropped.
                // Any other value, or a missing attribute, keeps the element.
                if (IsInvisibleColumnOutput)
                {
                    if (element.GetAttribute("modeCoverageBatch") == "false")
                    {
                        continue;
                    }
                } else
                {
                    if (element.GetAttribute("visible") == "false") {
                        continue;
                    }
                }

                // Any non-empty isKeyControl value, even "false", adds the "*" key marker to the
                // label.
                String keyHeader = String.IsNullOrEmpty(element.GetAttribute("isKeyControl")) ? string.Empty : "*";

                // Every element that passes the filters gets its own label at the current cell,
                // including containers. The label is the marker, then shortNameLabelText, then the
                // inherited suffix.
                HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex), String.Format("{0}{1}{2}", keyHeader, element.GetAttribute("shortNameLabelText"), labelSuffix));
                // The "*" pattern selects only child elements, in document order.
                XmlNodeList childNodeList = element.SelectNodes("*");
                switch (controlType)
                {
                    // Plain containers put their children one row lower, starting under their own
                    // label. The container's label therefore covers as many columns as its
                    // children use and takes none of its own.
                    case "group":
                    case "cdnGrid":
                    case "page":
                        mutableColumnIndex = columnIndex;
                        mutableRowIndex = rowIndex + 1;
                        int itemCountInGroup = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                        columnIndex += itemCountInGroup;
                        headerItemCount += itemCountInGroup;
                        break;
                    // These groups keep a column of their own, and their children start one column
                    // to the right. For example, a checkBoxGroup at column 2 with three plain
                    // options puts its label at column 2 and the options at columns 3 to 5 on the
                    // next row, then moves the cursor to 6.
                    case "checkBoxGroup":
                    case "selectGroup":
                        mutableColumnIndex = columnIndex + 1;
                        mutableRowIndex = rowIndex + 1;
                        int itemCountInCheckboxGroup = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                        columnIndex += (itemCountInCheckboxGroup + 1);
                        headerItemCount += (itemCountInCheckboxGroup + 1);
                        break;
                    // validateAllPages="true" lays the tab out like a plain container. Any other
                    // value lays it out like a checkBoxGroup, with a column of its own.
                    case "tab":
                        if (element.GetAttribute("validateAllPages") == "true")
                        {
                            mutableColumnIndex = columnIndex;
                            mutableRowIndex = rowIndex + 1;
                            int itemCountInTab = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                            columnIndex += itemCountInTab;
                            headerItemCount += itemCountInTab;
                        }
                        else
                        {
                            mutableColumnIndex = columnIndex + 1;
                            mutableRowIndex = rowIndex + 1;
                            int itemCountInTab = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                            columnIndex += (itemCountInTab + 1);
                            headerItemCount += (itemCountInTab + 1);
                        }
                        break;
                    // A range uses two columns under its label, a start label and an end label on
                    // the next row. Both carry only the key marker and a resource text, not the
                    // element's name.
                    case "range":
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex + 1), keyHeader + Properties.Resources.Range_Start);
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex + 1, rowIndex + 1), keyHeader + Properties.Resources.Range_End);
                        headerItemCount += 2;
                        columnIndex += 2;
                        break;
                    case "grid":
                        // int.Parse throws when maxRowCount is missing or not an integer;
                        // GetAttribute returns an empty string for a missing attribute.
                        int maxRowCount = int.Parse(element.GetAttribute("maxRowCount"));
                        XmlNodeList gridColumnNodeList = element.SelectNodes(String.Format("{0}/*", "columns"));

                        // Sets the row number in each label suffix. "from0" gives [0], [1] and so
                        // on, "from1" gives [1], [2] and so on, and any other value leaves
                        // rowIndexPlus null, so no suffix is added.
                        int? rowIndexPlus = null;
                        switch (element.GetAttribute("showRowIndex"))
                        {
                            case "from0":
                                rowIndexPlus = -1;
                                break;
                            case "from1":
                                rowIndexPlus = 0;
                                break;
                        }

                        string gridColumnNodeLabelSuffix = string.Empty;

                        // Vertical layout: grid row r goes on header row rowIndex + r, and every
                        // row starts at the same column. For example, maxRowCount 2 with three
                        // columns and "from1" puts the labels with [1] on rowIndex+1, the labels
                        // with [2] on rowIndex+2, and moves the cursor by 3.
                        if (IsDataFormatVerticalGridRow)
                        {
                            int itemCountInVrticalGrid = 0;
                            for (int r = 1; r <= maxRowCount; r++)
                            {
                                if (rowIndexPlus != null)
                                {
                                    gridColumnNodeLabelSuffix = String.Format("[{0}]", (r + rowIndexPlus));
                                }
                                mutableColumnIndex = columnIndex;
                                mutableRowIndex = rowIndex + r;
                                // Every row has the same column elements, so the count from the
                                // last row is the width of the grid. With maxRowCount 0 the width
                                // is 0.
                                itemCountInVrticalGrid = AppendHeaderFieldData(gridColumnNodeList, ref mutableColumnIndex, ref mutableRowIndex, gridColumnNodeLabelSuffix);
                            }
                            headerItemCount += itemCountInVrticalGrid;
                            columnIndex += itemCountInVrticalGrid;
                        }
                        else
                        {
                            // Horizontal layout: all rows share the row below the grid label, and
                            // the cursor itself moves forward, so the same example takes six
                            // columns, [1] labels first and then [2] labels.
                            mutableRowIndex = rowIndex + 1;
                            for (int r = 1; r <= maxRowCount; r++)
                            {
                                if (rowIndexPlus != null)
                                {
                                    gridColumnNodeLabelSuffix = String.Format("[{0}]", (r + rowIndexPlus));
                                }
                                int itemCountInGrid = AppendHeaderFieldData(gridColumnNodeList, ref columnIndex, ref mutableRowIndex, gridColumnNodeLabelSuffix);
                                headerItemCount += itemCountInGrid;
                            }
                        }
                        break;
                    // Lays out the grid with each column element's label on the row below the grid
                    // label and that column's child values on the row after. Each column label is
                    // given rowCount columns of width.
                    case "horizontalGrid":
                        int rowCount = int.Parse(element.GetAttribute("rowCount"));

                        mutableColumnIndex = columnIndex;
                        int labelRowIndex = rowIndex + 1;
                        int valueRowIndex = labelRowIndex + 1;

                        // First the column element is passed as a node list, selected from its
                        // parent by its element name, so that it is labelled on labelRowIndex.
                        // Then the label cursor is moved so that the next column's label starts
                        // rowCount columns further on, as long as a column takes one column of its
                        // own.
                        foreach (XmlElement childElement in element.SelectSingleNode("columns").SelectNodes("*"))
                        {
                            // ラベル作成
                            AppendHeaderFieldData(childElement.ParentNode.SelectNodes(childElement.Name), ref mutableColumnIndex, ref labelRowIndex, labelSuffix);
                            // For example, with rowCount 3 and a plain column element, the label
                            // goes to c, the walk moves the cursor to c+1, and this line moves it
                            // to c+3.
                            mutableColumnIndex += (rowCount - 1);
                            // 要素値作成
                            int itemCountInGrid = AppendHeaderFieldData(childElement.SelectNodes("*"), ref columnIndex, ref valueRowIndex, labelSuffix);
                            headerItemCount += itemCountInGrid;
                        }
                        break;
                    // Each child node of a tableGrid is treated as a table row. Its own child
                    // nodes are its fields, and the row's shortNameLabelText becomes a bracketed
                    // label suffix.
                    case "tableGrid":
                        if (IsDataFormatVerticalGridRow)
                        {
                            int itemCountInTableGrid = 0;
                            // Vertical layout: each table row gets its own header row. Like grid,
                            // the width is taken from the last row.
                            for (int r = 1; r <= element.ChildNodes.Count; r++)
                            {
                                mutableColumnIndex = columnIndex;
                                mutableRowIndex = rowIndex + r;
                                itemCountInTableGrid = AppendHeaderFieldData(element.ChildNodes[r - 1].ChildNodes, ref mutableColumnIndex, ref mutableRowIndex, GetTableGridColumnLabelSuffix(element.ChildNodes[r - 1]));
                            }
                            headerItemCount += itemCountInTableGrid;
                            columnIndex += itemCountInTableGrid;
                        }
                        else
                        {
                            // Horizontal layout: all table rows share one header row, and the
                            // column cursor moves across them.
                            mutableRowIndex = rowIndex + 1;
                            for (int r = 1; r <= element.ChildNodes.Count; r++)
                            {
                                int itemCountInTableGrid = AppendHeaderFieldData(element.ChildNodes[r - 1].ChildNodes, ref columnIndex, ref mutableRowIndex, GetTableGridColumnLabelSuffix(element.ChildNodes[r - 1]));
                                headerItemCount += itemCountInTableGrid;
                            }
                        }
                        break;
                    // Any other controlType is a single value field that takes one column.
                    default:
                        columnIndex += 1;
                        headerItemCount++;
                        break;
                }
            }
            return headerItemCount;
        }

        /// <summary>
        /// Returns "[name]" from a table row's shortNameLabelText, or an empty string when the
        /// attribute is missing or empty. The node is cast to XmlElement, so a non-element node
        /// passed here throws InvalidCastException.
        /// </summary>
        protected static String GetTableGridColumnLabelSuffix(XmlNode rowNode)
        {
            string shortTableNameLabelText = ((XmlElement)rowNode).GetAttribute("shortNameLabelText");
            if (String.IsNullOrEmpty(shortTableNameLabelText))
            {
                return string.Empty;
            }
            return String.Format("[{0}]", shortTableNameLabelText);
        }
    }

    /// バッチコマンドファイルのフォーマッタです。
    /// 記入済みのバッチファイルを読み込むために使用します。
    public class BatchDataFileFormatter : DataFileFormatter
    {
        /// <summary>
        /// Lines that frame the header block of a batch file. Each one starts with
        /// COMMENT_ROW_HEADER, so the record reader skips them.
        /// </summary>
        private static class Literals
        {
            public const string DO_NOT_CHANGE_START = "//--- Don't Change:Start -----------------------------//";
            public const string DO_NOT_CHANGE_END = "//--- Don't Change:End -------------------------------//";
            public const string COMMAND_LABEL = "//\tCommand:";
            public const string SYSTEM_TYPE_LABEL = "//\tSystem Type:";
            public const string VERSION_LABEL = "//\tVersion:";
        }

        /// <summary>
        /// Immutable result of parsing a batch file's header block.
        /// </summary>
        public class HeaderInformation
        {
            public readonly string Command;
            public readonly string SystemType;
            public readonly string Version;
            /// <summary>
            /// True when exactly one column label row sits between the version line and the end
            /// marker.
            /// </summary>
            public readonly bool IsSingleLineColumnHeader;

            public HeaderInformation(string command, string systemType, string version, bool isSingleLineColumnHeader)
            {
                this.Command = command;
                this.SystemType = systemType;
                this.Version = version;
                this.IsSingleLineColumnHeader = isSingleLineColumnHeader;
            }
        }

        /// <summary>
        /// Line reader over a file that counts lines and can be rewound to the start.
        /// </summary>
        public class DataFileReader : IDisposable
        {
            private readonly StreamReader streamReader;
            /// <summary>
            /// The number of the last line read, starting at 1. SeekToBegin sets it to 0, so the
            /// first ReadLine gives 1. A ReadLine that hits end of file still adds 1.
            /// </summary>
            private int lineIndex = -1;

            public int LineIndex
            {
                get
                {
                    return this.lineIndex;
                }
            }

            /// <summary>
            /// Opens the file through StreamReader, which throws if the file cannot be opened, and
            /// then calls SeekToBegin so that lineIndex starts at 0.
            /// </summary>
            public DataFileReader(String path)
            {
                streamReader = new StreamReader(path);
                SeekToBegin();
            }

            /// <summary>
            /// Rewinds so the file can be scanned again, as the static header and record helpers do
            /// before each scan.
            /// </summary>
            public void SeekToBegin()
            {
                streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                // StreamReader keeps text it has already buffered. Without this line, the reads
                // after the Seek would return that old text and not the start of the file.
                streamReader.DiscardBufferedData();
                lineIndex = 0;
            }

            /// <summary>
            /// Adds to the counter before reading, so LineIndex names the line this call returned.
            /// </summary>
            public String ReadLine()
            {
                ++lineIndex;
                return streamReader.ReadLine();
            }

            public void Dispose()
            {
                if (streamReader != null)
                {
                    streamReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Holds one (column, row) cell per field of a flat record, in record order. It is built
        /// only in vertical mode and is null otherwise.
        /// </summary>
        private readonly List<System.Drawing.Point> verticalGridRowRecordFieldPointList;
        /// <summary>
        /// Number of lines one record takes in vertical mode; it is 0 otherwise.
        /// </summary>
        public readonly int VerticalGridRowCount;
        /// <summary>
        /// Width of the vertical record grid, the highest point X plus one; it is 0 outside
        /// vertical mode.
        /// </summary>
        private readonly int verticalGridRowMaxColumnCount;

        /// <summary>
        /// Rewinds and scans in order for the start marker, then the command, system type and
        /// version lines, then the end marker. It returns null if any of them is not found before
        /// end of file. Lines that match none of these are skipped.
        /// </summary>
        public static HeaderInformation ReadDataFileStreamHeaderInformation(DataFileReader dataFileReader)
        {
            dataFileReader.SeekToBegin();

            if (readDataFileStreamTo(dataFileReader, Literals.DO_NOT_CHANGE_START) == null)
            {
                return null;
            }

            String rowText = readDataFileStreamTo(dataFileReader, Literals.COMMAND_LABEL);
            if (rowText == null)
            {
                return null;
            }
            // Skips the label and one more character, the separator before the value cell, then
            // trims. A line that holds exactly the label and nothing after it makes Substring
            // throw.
            String command = rowText.Substring(Literals.COMMAND_LABEL.Length + 1).Trim();

            rowText = readDataFileStreamTo(dataFileReader, Literals.SYSTEM_TYPE_LABEL);
            if (rowText == null)
            {
                return null;
            }
            String systemType = rowText.Substring(Literals.SYSTEM_TYPE_LABEL.Length + 1).Trim();

            rowText = readDataFileStreamTo(dataFileReader, Literals.VERSION_LABEL);
            if (rowText == null)
            {
                return null;
            }
            String version = rowText.Substring(Literals.VERSION_LABEL.Length + 1).Trim();

            // Line number of the version line. The distance to the end marker is used below to
            // count label rows.
            int headerRowStartIndex = dataFileReader.LineIndex;
            rowText = readDataFileStreamTo(dataFileReader, Literals.DO_NOT_CHANGE_END);
            if (rowText == null)
            {
                return null;
            }

            return new HeaderInformation(command, systemType, version, dataFileReader.LineIndex - headerRowStartIndex - 2 == 1);
        }

        /// <summary>
        /// Leaves the reader on the line after the end marker, ready for ReadDataFileRecord. It
        /// returns false when the end marker is not found, and the reader is then at end of file.
        /// </summary>
        public static bool SeekDataFileStreamToFirstRecord(DataFileReader dataFileReader)
        {
            dataFileReader.SeekToBegin();

            return readDataFileStreamTo(dataFileReader, Literals.DO_NOT_CHANGE_END) != null;
        }

        /// <summary>
        /// Reads lines until one starts with target. It returns that line, or null at end of file,
        /// and leaves the reader just after the returned line.
        /// </summary>
        private static String readDataFileStreamTo(DataFileReader dataFileReader, String target)
        {
            String rowText;

            do
            {
                rowText = dataFileReader.ReadLine();
            } while (rowText != null && !rowText.StartsWith(target));

            return rowText;
        }

        /// <summary>
        /// Always uses the modeCoverageBatch attribute for hiding. In vertical mode it builds the
        /// field point list once, from cell (0,0), and sizes the record grid from it.
        /// </summary>
        public BatchDataFileFormatter(XmlNodeList valueNodeList, bool isDataFormatVerticalGridRow) : base(valueNodeList, true, isDataFormatVerticalGridRow)
        {
            if (IsDataFormatVerticalGridRow)
            {
                verticalGridRowRecordFieldPointList = new List<System.Drawing.Point>();

                int columnIndex = 0;
                int rowIndex = 0;
                appendRecordFieldPointList(ValueNodeList, ref columnIndex, ref rowIndex);

                VerticalGridRowCount = 0;
                verticalGridRowMaxColumnCount = 0;
                foreach (System.Drawing.Point point in verticalGridRowRecordFieldPointList)
                {
                    VerticalGridRowCount = Math.Max(VerticalGridRowCount, point.Y);
                    verticalGridRowMaxColumnCount = Math.Max(verticalGridRowMaxColumnCount, point.X);
                }
                // The maxima are zero-based indexes and become counts here. With no fields at all,
                // both counts end up as 1.
                VerticalGridRowCount++;
                verticalGridRowMaxColumnCount++;
            }
        }

        /// <summary>
        /// Builds the whole header block as rows of cells, in the order
        /// ReadDataFileStreamHeaderInformation expects: start marker, command, system type and
        /// version rows, a lone "//" row, the column labels and then the end marker. Trim throws if
        /// any argument is null.
        /// </summary>
        public List<List<String>> GetHeaderLabelRowList(String commandName, String systemType, String version)
        {
            List<List<String>> fullHeaderRowList = new List<List<string>>();

            fullHeaderRowList.Add(new List<String>(new String[] { Literals.DO_NOT_CHANGE_START }));
            fullHeaderRowList.Add(new List<String>(new String[] { Literals.COMMAND_LABEL, commandName.Trim() }));
            fullHeaderRowList.Add(new List<String>(new String[] { Literals.SYSTEM_TYPE_LABEL, systemType.Trim() }));
            fullHeaderRowList.Add(new List<String>(new String[] { Literals.VERSION_LABEL, version.Trim() }));
            // This single-cell row is the one that the "- 2" in
            // ReadDataFileStreamHeaderInformation allows for; removing it would change how
            // IsSingleLineColumnHeader is read back.
            fullHeaderRowList.Add(new List<String>(new String[] { COMMENT_ROW_HEADER }));
            // This dispatches to the override below, so the labels follow the record field layout,
            // with "//" put before each label row.
            fullHeaderRowList.AddRange(GetHeaderLabelRowList(true));
            fullHeaderRowList.Add(new List<String>(new String[] { Literals.DO_NOT_CHANGE_END }));

            return fullHeaderRowList;
        }

        /// <summary>
        /// Spreads one flat record over VerticalGridRowCount rows. Value p goes to the cell of
        /// point p. Only valid in vertical mode, and oneLineValueList needs at least as many
        /// entries as there are points; extra entries are ignored.
        /// </summary>
        public List<List<String>> GetVerticalGridRowFormattedRecordValuesRowList(List<string> oneLineValueList)
        {
            // Indexed [column, row] to match Point X and Y.
            string[,] values = new string[verticalGridRowMaxColumnCount, VerticalGridRowCount];

            for (int p = 0; p < verticalGridRowRecordFieldPointList.Count; p++)
            {
                System.Drawing.Point point = verticalGridRowRecordFieldPointList[p];
                values[point.X, point.Y] = oneLineValueList[p];
            }

            List<List<string>> formattedRecordValueList = new List<List<String>>();

            for (int rowIndex = 0; rowIndex < VerticalGridRowCount; rowIndex++)
            {
                List<string> rowList = new List<string>();
                for (int columnIndex = 0; columnIndex < verticalGridRowMaxColumnCount; columnIndex++)
                {
                    // A cell that no field maps to stays null in the output.
                    rowList.Add(values[columnIndex, rowIndex]);
                }
                formattedRecordValueList.Add(rowList);
            }

            return formattedRecordValueList;
        }

        /// <summary>
        /// Records a cell for every value-bearing field in record order, moving columnIndex the
        /// same way the override AppendHeaderFieldData does in vertical mode. That way the flat
        /// value at index p and the header label share the same cell. It returns the number of
        /// columns used, and rowIndex is never changed.
        /// </summary>
        private int appendRecordFieldPointList(XmlNodeList valueNodeList, ref int columnIndex, ref int rowIndex)
        {
            int headerItemCount = 0;
            foreach (XmlNode node in valueNodeList)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                { // Element以外はコメント
                    continue;
                }

                string controlType = element.GetAttribute("controlType");
                if (String.IsNullOrEmpty(controlType)
                    || controlType == "getButton"
                    || controlType == "setButton"
                    || controlType == "delButton")
                { // ヘッダーを作らないコントロールタイプ
                    continue;
                }

                if (IsInvisibleColumnOutput)
                {
                    if (element.GetAttribute("modeCoverageBatch") == "false")
                    {
                        continue;
                    }
                }
                else
                {
                    if (element.GetAttribute("visible") == "false")
                    {
                        continue;
                    }
                }

                XmlNodeList childNodeList = element.SelectNodes("*");
                switch (controlType)
                {
                    // Plain containers hold no value of their own; their children continue on the
                    // same row.
                    case "group":
                    case "cdnGrid":
                    case "page":
                        headerItemCount += appendRecordFieldPointList(childNodeList, ref columnIndex, ref rowIndex);
                        break;
                    // The group itself holds a value, so it gets a cell before its children,
                    // matching the extra column in the header.
                    case "checkBoxGroup":
                    case "selectGroup":
                        verticalGridRowRecordFieldPointList.Add(new System.Drawing.Point(columnIndex++, rowIndex));
                        headerItemCount++;
                        headerItemCount += appendRecordFieldPointList(childNodeList, ref columnIndex, ref rowIndex);
                        break;
                    case "tab":
                        if (element.GetAttribute("validateAllPages") == "true")
                        {
                            headerItemCount += appendRecordFieldPointList(childNodeList, ref columnIndex, ref rowIndex);
                        }
                        else
                        {
                            verticalGridRowRecordFieldPointList.Add(new System.Drawing.Point(columnIndex++, rowIndex));
                            headerItemCount++;
                            headerItemCount += appendRecordFieldPointList(childNodeList, ref columnIndex, ref rowIndex);
                        }
                        break;
                    // A range's start and end values take two adjacent cells.
                    case "range":
                        verticalGridRowRecordFieldPointList.Add(new System.Drawing.Point(columnIndex++, rowIndex));
                        verticalGridRowRecordFieldPointList.Add(new System.Drawing.Point(columnIndex++, rowIndex));
                        headerItemCount += 2;
                        break;
                    // Grid rows are always stacked here, row r on rowIndex + r with r starting at
                    // 0, so the first grid row shares the current row. The width comes from the
                    // last row.
                    case "grid":
                        int maxRowCount = int.Parse(element.GetAttribute("maxRowCount"));
                        XmlNodeList gridColumnNodeList = element.SelectNodes(String.Format("{0}/*", "columns"));

                        int itemCountInGrid = 0;
                        for (int r = 0; r < maxRowCount; r++)
                        {
                            int mutableColumnIndex = columnIndex;
                            int mutableRowIndex = rowIndex + r;
                            itemCountInGrid = appendRecordFieldPointList(gridColumnNodeList, ref mutableColumnIndex, ref mutableRowIndex);
                        }
                        columnIndex += itemCountInGrid;
                        headerItemCount += itemCountInGrid;
                        break;
                    // Each column's child values go left to right on the current row, and column
                    // labels get no cells, as in the override.
                    case "horizontalGrid":
                        foreach (XmlElement childElement in element.SelectSingleNode("columns").SelectNodes("*"))
                        {
                            headerItemCount += appendRecordFieldPointList(childElement.SelectNodes("*"), ref columnIndex, ref rowIndex);
                        }
                        break;
                    // Each table row goes on rowIndex + r starting from 0, like grid, with the
                    // width taken from the last row.
                    case "tableGrid":
                        int itemCountInTableGrid = 0;
                        for (int r = 0; r < element.ChildNodes.Count; r++)
                        {
                            int mutableColumnIndex = columnIndex;
                            int mutableRowIndex = rowIndex + r;
                            itemCountInTableGrid = appendRecordFieldPointList(element.ChildNodes[r].ChildNodes, ref mutableColumnIndex, ref mutableRowIndex);
                        }
                        columnIndex += itemCountInTableGrid;
                        headerItemCount += itemCountInTableGrid;
                        break;
                    // A leaf field takes one cell and moves the cursor by one.
                    default:
                        verticalGridRowRecordFieldPointList.Add(new System.Drawing.Point(columnIndex++, rowIndex));
                        headerItemCount++;
                        break;
                }
            }
            return headerItemCount;
        }

        /// <summary>
        /// Keeps the base filtering, but places a label only for value-bearing fields, all on the
        /// current row, so a single-line header has one label per value in a flat record.
        /// Containers get no label of their own. In vertical mode, grid and tableGrid rows move
        /// down from rowIndex instead of starting one row below.
        /// </summary>
        protected override int AppendHeaderFieldData(XmlNodeList valueNodeList, ref int columnIndex, ref int rowIndex, string labelSuffix)
        {
            int headerItemCount = 0;
            int mutableColumnIndex;
            int mutableRowIndex;

            foreach (XmlNode node in valueNodeList)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                { // Element以外はコメント
                    continue;
                }

                string controlType = element.GetAttribute("controlType");
                if (String.IsNullOrEmpty(controlType)
                    || controlType == "getButton"
                    || controlType == "setButton"
                    || controlType == "delButton")
                { // ヘッダーを作らないコントロールタイプ
                    continue;
                }

                if (IsInvisibleColumnOutput)
                {
                    if (element.GetAttribute("modeCoverageBatch") == "false")
                    {
                        continue;
                    }
                }
                else
                {
                    if (element.GetAttribute("visible") == "false")
                    {
                        continue;
                    }
                }

                String keyHeader = String.IsNullOrEmpty(element.GetAttribute("isKeyControl")) ? string.Empty : "*";

                XmlNodeList childNodeList = element.SelectNodes("*");
                switch (controlType)
                {
                    // No label for the container, and its children stay on the same row and
                    // column.
                    case "group":
                    case "cdnGrid":
                    case "page":
                        mutableColumnIndex = columnIndex;
                        mutableRowIndex = rowIndex;
                        int itemCountInGroup = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                        columnIndex += itemCountInGroup;
                        headerItemCount += itemCountInGroup;
                        break;
                    // Labels the group's own value at the current column, then its options start
                    // one column to the right on the same row.
                    case "checkBoxGroup":
                    case "selectGroup":
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex), String.Format("{0}{1}{2}", keyHeader, element.GetAttribute("shortNameLabelText"), labelSuffix));

                        mutableColumnIndex = columnIndex + 1;
                        mutableRowIndex = rowIndex;
                        int itemCountInCheckboxGroup = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                        columnIndex += (itemCountInCheckboxGroup + 1);
                        headerItemCount += (itemCountInCheckboxGroup + 1);
                        break;
                    // As in the base walk, validateAllPages="true" makes the tab a plain container
                    // with no label. Otherwise it gets a label and a column, like a checkBoxGroup.
                    case "tab":
                        if (element.GetAttribute("validateAllPages") == "true")
                        {
                            mutableColumnIndex = columnIndex;
                            mutableRowIndex = rowIndex;
                            int itemCountInTab = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                            columnIndex += itemCountInTab;
                            headerItemCount += itemCountInTab;
                        }
                        else
                        {
                            HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex), String.Format("{0}{1}{2}", keyHeader, element.GetAttribute("shortNameLabelText"), labelSuffix));

                            mutableColumnIndex = columnIndex + 1;
                            mutableRowIndex = rowIndex;
                            int itemCountInTab = AppendHeaderFieldData(childNodeList, ref mutableColumnIndex, ref mutableRowIndex, labelSuffix);
                            columnIndex += (itemCountInTab + 1);
                            headerItemCount += (itemCountInTab + 1);
                            break;
                        }
                        break;
                    // Both halves carry the range's own name followed by a colon, such as "*Name:"
                    // followed by the start or end resource text, because no range label sits
                    // above them.
                    case "range":
                        String rangeHeader = String.Format("{0}{1}{2}:", keyHeader, element.GetAttribute("shortNameLabelText"), labelSuffix);
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex), rangeHeader + Properties.Resources.Range_Start);
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex + 1, rowIndex), rangeHeader + Properties.Resources.Range_End);
                        headerItemCount += 2;
                        columnIndex += 2;
                        break;
                    // Same row numbering as the base grid, but without a grid label and with no
                    // row shift.
                    case "grid":
                        int maxRowCount = int.Parse(element.GetAttribute("maxRowCount"));
                        XmlNodeList gridColumnNodeList = element.SelectNodes(String.Format("{0}/*", "columns"));

                        int? rowIndexPlus = null;
                        switch (element.GetAttribute("showRowIndex"))
                        {
                            case "from0":
                                rowIndexPlus = -1;
                                break;
                            case "from1":
                                rowIndexPlus = 0;
                                break;
                        }

                        string gridColumnNodeLabelSuffix = string.Empty;

                        if (IsDataFormatVerticalGridRow)
                        {
                            int itemCountInGrid = 0;
                            for (int r = 1; r <= maxRowCount; r++)
                            {
                                if (rowIndexPlus != null)
                                {
                                    gridColumnNodeLabelSuffix = String.Format("[{0}]", (r + rowIndexPlus));
                                }
                                mutableColumnIndex = columnIndex;
                                // Row r goes on rowIndex + r - 1, so the first grid row shares the
                                // current row. This matches appendRecordFieldPointList.
                                mutableRowIndex = rowIndex + (r - 1);
                                itemCountInGrid = AppendHeaderFieldData(gridColumnNodeList, ref mutableColumnIndex, ref mutableRowIndex, gridColumnNodeLabelSuffix);
                            }
                            headerItemCount += itemCountInGrid;
                            columnIndex += itemCountInGrid;
                        }
                        else
                        {
                            // Horizontal layout: all rows stay on the current row, and columnIndex
                            // moves across them.
                            mutableRowIndex = rowIndex;
                            for (int r = 1; r <= maxRowCount; r++)
                            {
                                if (rowIndexPlus != null)
                                {
                                    gridColumnNodeLabelSuffix = String.Format("[{0}]", (r + rowIndexPlus));
                                }
                                int itemCountInGrid = AppendHeaderFieldData(gridColumnNodeList, ref columnIndex, ref mutableRowIndex, gridColumnNodeLabelSuffix);
                                headerItemCount += itemCountInGrid;
                            }
                        }
                        break;
                    // Flattens every column's child values onto the current row, and names each
                    // one after its column so that labels of different columns do not collide.
                    case "horizontalGrid":
                        mutableRowIndex = rowIndex;

                        foreach (XmlElement childElement in element.SelectSingleNode("columns").SelectNodes("*"))
                        {
                            // For example, a column named "A" with a child named "x" gives the
                            // label "A/x".
                            string columnHeaderPrefix = childElement.GetAttribute("shortNameLabelText") + "/";
                            XmlNodeList labelRecordList = childElement.SelectNodes("*");

                            foreach (XmlElement childChildElement in labelRecordList)
                            {   // ヘッダ名をラベルに登録
                                // The prefix is written into the XML attribute itself so that the
                                // recursive call picks it up when it builds the label.
                                childChildElement.SetAttribute("shortNameLabelText", columnHeaderPrefix + childChildElement.GetAttribute("shortNameLabelText"));
                            }

                            int itemCountInGrid = AppendHeaderFieldData(labelRecordList, ref columnIndex, ref mutableRowIndex, labelSuffix);
                            headerItemCount += itemCountInGrid;

                            foreach (XmlElement childChildElement in labelRecordList)
                            {   // 登録したヘッダ名のラベルを元に戻す
                                // Cuts off the prefix again so that the document's
                                // shortNameLabelText values are as before for later walks.
                                childChildElement.SetAttribute("shortNameLabelText", childChildElement.GetAttribute("shortNameLabelText").Substring(columnHeaderPrefix.Length));
                            }
                        }
                        break;
                    // Same row numbering as grid: in vertical mode table row r goes on rowIndex +
                    // r - 1. Otherwise all rows share the current row.
                    case "tableGrid":                            
                        if (IsDataFormatVerticalGridRow)
                        {
                            int itemCountInTableGrid = 0;
                            for (int r = 1; r <= element.ChildNodes.Count; r++)
                            {
                                mutableColumnIndex = columnIndex;
                                mutableRowIndex = rowIndex + (r - 1);
                                itemCountInTableGrid = AppendHeaderFieldData(element.ChildNodes[r - 1].ChildNodes, ref mutableColumnIndex, ref mutableRowIndex, GetTableGridColumnLabelSuffix(element.ChildNodes[r - 1]));
                            }
                            headerItemCount += itemCountInTableGrid;
                            columnIndex += itemCountInTableGrid;
                        }
                        else
                        {
                            mutableRowIndex = rowIndex;
                            for (int r = 1; r <= element.ChildNodes.Count; r++)
                            {
                                int itemCountInTableGrid = AppendHeaderFieldData(element.ChildNodes[r - 1].ChildNodes, ref columnIndex, ref mutableRowIndex, GetTableGridColumnLabelSuffix(element.ChildNodes[r - 1]));
                                headerItemCount += itemCountInTableGrid;
                            }
                        }
                        break;
                    // Leaf field: one label at the current cell.
                    default:
                        HeaderPointAndLabelDictionary.Add(new System.Drawing.Point(columnIndex, rowIndex), String.Format("{0}{1}{2}", keyHeader, element.GetAttribute("shortNameLabelText"), labelSuffix));
                        columnIndex += 1;
                        headerItemCount++;
                        break;
                }
            }
            return headerItemCount;
        }

        /// <summary>
        /// Reads the next record as a flat value list, in record order, from a reader that is
        /// already past the header. lineIndex receives the line number of the first line read for
        /// the record. It returns null when end of file is reached before the record is complete.
        /// </summary>
        public List<string> ReadDataFileRecord(DataFileReader dataFileReader, out int lineIndex)
        {
            lineIndex = -1;
            List<string> oneLineValueList = new List<string>();

            if (IsDataFormatVerticalGridRow)
            {
                // In vertical mode a record is VerticalGridRowCount consecutive non-comment lines,
                // which are collected into a [column, row] grid.
                string[,] values = new string[verticalGridRowMaxColumnCount, VerticalGridRowCount];

                for (int rowIndex = 0; rowIndex < VerticalGridRowCount; rowIndex++)
                {
                    string[] lineValues = readValidLineValues(dataFileReader);
                    // Taken after the first read, even if that read hit end of file, so the caller
                    // always gets a position for error messages.
                    if (lineIndex < 0)
                    {
                        lineIndex = dataFileReader.LineIndex;
                    }

                    // A record cut short by end of file is dropped as a whole.
                    if (lineValues == null)
                    {
                        return null;
                    }

                    int columnIndex = 0;
                    // Cells beyond verticalGridRowMaxColumnCount are ignored, and missing cells
                    // are filled with empty strings. An empty line therefore becomes a row of
                    // empty values.
                    while (columnIndex < lineValues.Length && columnIndex < verticalGridRowMaxColumnCount)
                    {
                        values[columnIndex, rowIndex] = lineValues[columnIndex];
                        columnIndex++;
                    }
                    while (columnIndex < verticalGridRowMaxColumnCount)
                    {
                        values[columnIndex, rowIndex] = String.Empty;
                        columnIndex++;
                    }
                }

                // Collects the cells in point-list order, which turns the grid back into a
                // single-line record.
                foreach (System.Drawing.Point point in verticalGridRowRecordFieldPointList)
                {
                    oneLineValueList.Add(values[point.X, point.Y]);
                }
            }
            else
            {
                // In single-line mode, one line is one record and its cells are passed through
                // unchanged.
                String[] lineValues = readValidLineValues(dataFileReader);
                lineIndex = dataFileReader.LineIndex;
                if (lineValues == null)
                {
                    return null;
                }
                oneLineValueList.AddRange(lineValues);
            }

            return oneLineValueList;
        }

        /// <summary>
        /// Returns the tab-separated cells of the next line that is not a comment, or null at end
        /// of file. An empty line is not skipped: it returns a zero-length array and so counts as a
        /// record line.
        /// </summary>
        private String[] readValidLineValues(DataFileReader dataFileReader)
        {
            String line;

            do
            {
                line = dataFileReader.ReadLine();
                if (line == null)
                {
                    break;
                }
                else if (line.StartsWith(COMMENT_ROW_HEADER))
                {
                    // continue in a do-while(true) goes back to the constant condition, so comment
                    // lines are skipped until a data line or end of file.
                    continue;
                }
                else if (String.IsNullOrEmpty(line))
                {
                    return new String[0];
                }

                // A line with no tab gives a single cell. A whitespace-only line is not empty, so
                // it is split and not treated as an empty record.
                return line.Split(new char[] { '\t' });
            } while (true);

            // Reached only by the break at end of file.
            return null;
        }
    }
}
