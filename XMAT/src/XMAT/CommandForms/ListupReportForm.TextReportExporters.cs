/*
 * Exports a listup result, held as an XML document plus a record reader, to text report files in
 * tab-separated, CSV or plain-text form. The base exporter reads command, login, time and status
 * values from the document when constructed. SetSplitParameters then fixes the file's inclusive
 * record range and its place among split files. The public WriteReportFile stores the abort and
 * progress callbacks, runs the format's own writer and sets StatusString from how many records
 * were counted. Every text exporter writes the same '//'-led header of command, status and visible
 * input conditions before its body. The table exporters write one line, or several for vertical
 * batch data, per record from chosen field indexes, while the operation-log exporter walks the
 * column schema per record and consumes the record's fields in step with it to print an indented
 * tree of labels, values and grids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        public abstract partial class ReportExporter
        {
            /// <summary>
            /// Total records of the listup result, shown in the header's result row; the batch
            /// exporter replaces the value computed in the base constructor.
            /// </summary>
            public int ListupRecordCount { get; protected set; }

            /// <summary>
            /// Set to the doing resource when WriteReportFile starts, then to done or aborted when
            /// it ends.
            /// </summary>
            public string StatusString { get; private set; }
            /// <summary>
            /// These are meaningful only after SetSplitParameters; the file index is zero-based and
            /// both record indexes are inclusive, so From 0 and To 99 cover 100 records.
            /// </summary>
            protected int SplittedFileIndex { get; private set; }
            protected int SplittedFileCount { get; private set; }
            protected int ExportFromRecordIndex { get; private set; }
            protected int ExportToRecordIndex { get; private set; }
            protected string SplittedFileIndexAndCountString { get; private set; }

            public string TargetReportFilePath { get; private set; }

            /// <summary>
            /// Reads everything the header needs from the document once, so the write methods only
            /// format strings. The document needs a loginPbxData element with accountName and
            /// officeName attributes, plus dateTime and status elements; if any is missing, the
            /// lookups here throw on null.
            /// </summary>
            protected ReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList)
            {
                ListupDataXmlDocument = listupDataXmlDocument;
                RecordReader = recordReader;
                ListupDataDocumentElement = ListupDataXmlDocument.DocumentElement;
                ListupDataKeyElement = (XmlElement)ListupDataDocumentElement.SelectSingleNode("key");
                // The type test works inside the base constructor because the runtime type is
                // already the derived one, so a batch exporter gets its batch-specific columns and
                // count here.
                ListupDataColumnsElement = XMAT.CommandProcessors.ListupCommandFormProcessor.GetColumnsElement(ListupDataXmlDocument, this is BatchTableTextReportExporter);

                OutputRecordDataGridViewColumnList = columnList;

                ListupRecordCount = ListupCommandFormProcessor.GetListupRecordCount(ListupDataXmlDocument, this is BatchTableTextReportExporter);

                CommandNameString = ListupDataDocumentElement.GetAttribute("name");
                CommandNameWithDescriptionString = string.Format("{0} : {1}", CommandNameString, ListupDataDocumentElement.GetAttribute("description"));
                AccountNameString = ListupDataDocumentElement.SelectSingleNode("loginPbxData").Attributes["accountName"].InnerText;
                OfficeNameString = ListupDataDocumentElement.SelectSingleNode("loginPbxData").Attributes["officeName"].InnerText;

                XmlElement dateTimeElement = ListupDataDocumentElement.SelectSingleNode("dateTime") as XmlElement;
                DateTimeReportString = dateTimeElement.GetAttribute("start");
                DateTimeWithElapsedTimeReportString = string.Format("{0} ({1})", DateTimeReportString, dateTimeElement.GetAttribute("timeSpan"));
                // Formatted with the count computed just above; a later change to
                // ListupRecordCount does not reach this string.
                StatusReportString = string.Format("{0} ({1} {2})", ListupDataDocumentElement.SelectSingleNode("status").InnerText, ListupRecordCount, XMAT.Properties.Resources.Listup_Records);
            }

            /// <summary>
            /// Must run before WriteReportFile, because the range and split count drive both the
            /// header's result row and the record loops.
            /// </summary>
            public void SetSplitParameters(int splittedFileIndex, int splittedFileCount, int exportStartRecordIndex, int exportToRecordIndex, int xpsPageNumberInFixedDocument)
            {
                SplittedFileIndex = splittedFileIndex;
                SplittedFileCount = splittedFileCount;
                ExportFromRecordIndex = exportStartRecordIndex;
                ExportToRecordIndex = exportToRecordIndex;
                XpsPageCountInFixedDocument = xpsPageNumberInFixedDocument;
                // One-based for display: index 0 of 3 files gives "1 / 3".
                SplittedFileIndexAndCountString = string.Format("{0} / {1}", splittedFileIndex + 1, splittedFileCount);
            }

            /// <summary>
            /// The export counts as done only when every record in the inclusive range was counted.
            /// For example, From 100 and To 199 need ExportedRecordNumber 100, so an abort check
            /// that returns early leaves the status aborted.
            /// </summary>
            public void WriteReportFile(string targetFilePath, Func<bool> abortConsiderFunc, Action incrementExportedCountAction)
            {
                DateTime executedDateTime;
                DateTime.TryParse(DateTimeReportString, out executedDateTime);

                TargetReportFilePath = targetFilePath;
                AbortConsiderFunc = abortConsiderFunc;
                IncrementExportedCountAction = incrementExportedCountAction;

                // Reset on every call so the completion check below compares only records counted
                // during this write.
                ExportedRecordNumber = 0;
                StatusString = XMAT.Properties.Resources.ExportStatusDoing;
                try
                {
                    WriteReportFile(TargetReportFilePath);
                    if (ExportToRecordIndex - ExportFromRecordIndex + 1 == ExportedRecordNumber)
                    {
                        StatusString = XMAT.Properties.Resources.ExportStatusDone;
                    }
                    else
                    {
                        StatusString = XMAT.Properties.Resources.ExportStatusAborted;
                    }
                }
                catch
                {
                    // A failure in the writer marks the export aborted and still propagates to the
                    // caller.
                    StatusString = XMAT.Properties.Resources.ExportStatusAborted;
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the shared header and line writing on top of the base state; a subclass supplies
        /// only the body that follows the header.
        /// </summary>
        public abstract class TextReportExporter : ReportExporter
        {
            public enum TextFileTypes
            {
                TabSeparatedValues,
                CommaSeparatedValuesForExcel,
                Text
            }

            /// <summary>
            /// Picks the line formatter once; Text joins with tabs like TSV, and an enum value
            /// outside these cases leaves writeLineAction null.
            /// </summary>
            protected TextReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, TextFileTypes textFileType)
                : base(listupDataXmlDocument, recordReader, columnList)
            {
                switch (textFileType)
                {
                    case TextFileTypes.TabSeparatedValues:
                    case TextFileTypes.Text:
                        // The lambda reads the streamWriter field when it is called, not when it
                        // is built, so lines can be written only while WriteReportFile holds a
                        // writer open.
                        writeLineAction = stringList => { streamWriter.WriteLine(string.Join("\t", stringList.ToArray())); };
                        break;
                    case TextFileTypes.CommaSeparatedValuesForExcel:
                        writeLineAction = stringList => { streamWriter.WriteLine(CommandForm.GetCsvLineString(stringList)); };
                        break;
                }
            }

            /// <summary>
            /// Creates or overwrites the file as UTF-8 with Encoding.UTF8's byte order mark;
            /// disposing the writer at the end of the using block flushes the lines.
            /// </summary>
            protected override void WriteReportFile(string fileName)
            {
                using (streamWriter = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    WriteReportFileContents();
                }
            }

            /// <summary>
            /// Writes, in order: banner, command, account, office, execution time, result, an empty
            /// '//' row, the visible conditions and a closing banner, then the subclass body. Each
            /// header line's first cell is '//'.
            /// </summary>
            protected void WriteReportFileContents()
            {
                WriteLine(string.Format("//--- {0}{1} -------------------------------//", string.Empty, Resources.Listup_Condition));
                WriteLine(COMMENT_ROW_HEADER_STRING, Resources.Listup_Command, CommandNameWithDescriptionString);
                writeStatusRows();
                // For one file the result row uses the prebuilt status. For split files it adds
                // this file's one-based record span and position: From 0 and To 99 of 250 records
                // in file 1 of 3 give the status, then "(1 - 100 / 250", the records word, ", 1 /
                // 3" and the file word. When From equals To, only one number appears.
                WriteLine(
                    COMMENT_ROW_HEADER_STRING, 
                    Resources.Listup_Result, 
                    SplittedFileCount == 1
                        ? StatusReportString
                        : string.Format("{0} ({1} / {2} {3}, {4} {5})",
                            ListupDataDocumentElement.SelectSingleNode("status").InnerText,
                            ExportFromRecordIndex == ExportToRecordIndex ? (ExportFromRecordIndex + 1).ToString() : string.Format("{0} - {1}", ExportFromRecordIndex + 1, ExportToRecordIndex + 1),
                            ListupRecordCount,
                            Resources.Listup_Records,
                            SplittedFileIndexAndCountString,
                            Resources.Listup_File)
                    );
                WriteLine(COMMENT_ROW_HEADER_STRING);
                writeConditionRows();
                WriteLine("//----------------------------------------------------//");
                WriteReportContentsBody();
            }

            /// <summary>
            /// Runs after the closing banner while the writer is open; each implementation here
            /// runs the record loop with its abort and progress calls.
            /// </summary>
            protected abstract void WriteReportContentsBody();

            /// <summary>
            /// One list becomes one output line through the formatter chosen in the constructor.
            /// </summary>
            protected void WriteLine(System.Collections.Generic.List<string> stringList)
            {
                writeLineAction(stringList);
            }

            /// <summary>
            /// Packs its arguments into a list; called with no arguments, it writes a line with no
            /// fields, which tab joining turns into an empty line.
            /// </summary>
            protected virtual void WriteLine(params string[] itemStringArray)
            {
                List<string> stringList = new List<string>();
                foreach (var itemString in itemStringArray)
                {
                    stringList.Add(itemString);
                }
                WriteLine(stringList);
            }
            /// <summary>
            /// Each row has three cells: the '//' marker, a label resource and a value.
            /// </summary>
            private void writeStatusRows()
            {
                WriteLine(COMMENT_ROW_HEADER_STRING, Resources.Listup_ConnectionAccount, AccountNameString);
                WriteLine(COMMENT_ROW_HEADER_STRING, Resources.Listup_OfficeName, OfficeNameString);
                WriteLine(COMMENT_ROW_HEADER_STRING, Resources.Listup_ExecutedDate, DateTimeWithElapsedTimeReportString);
            }

            private void writeConditionRows()
            {
                // Starts the condition tree at the key element's children with no indentation.
                writeConditionRow(0, ListupDataKeyElement.ChildNodes);
            }

            /// <summary>
            /// Recursively writes one row per visible condition, indenting each level with one
            /// empty cell after the '//' marker. Controls with children recurse with nestCount + 1.
            /// Every child must be an element, because the cast below throws otherwise.
            /// </summary>
            private void writeConditionRow(int nestCount, XmlNodeList conditionNodeList)
            {
                foreach (XmlNode label in conditionNodeList)
                {
                    XmlElement labelElement = (XmlElement)label;

                    string firstRowVisibleString = labelElement.GetAttribute("visible");

                    // A condition shows only when visible is present and parses as true. A missing
                    // or empty attribute hides it with its whole subtree, and text other than true
                    // or false makes bool.Parse throw.
                    if (string.IsNullOrEmpty(firstRowVisibleString) || !bool.Parse(firstRowVisibleString))
                    {
                        continue;
                    }

                    List<string> stringList = new List<string>();
                    {
                        stringList.Add(COMMENT_ROW_HEADER_STRING);
                        for (int i = 0; i < nestCount; i++)
                        {
                            stringList.Add(string.Empty);
                        }
                        // For example, nestCount 1 and label Mode give the cells //, empty, "Mode
                        // :".
                        stringList.Add(labelElement.GetAttribute("shortNameLabelText") + " :");

                        string firstControlType = labelElement.GetAttribute("controlType");

                        switch (firstControlType)
                        {
                            // grid and list conditions produce no row.
                            case "grid":
                            case "list":
                                break;
                            // Containers: the label row has no value cell, and the children follow
                            // one level deeper.
                            case "group":
                            case "page":
                            case "cdnGrid":
                                {
                                    WriteLine(stringList);
                                    writeConditionRow(nestCount + 1, label.ChildNodes);
                                }
                                break;
                            // These write their own value beside the label before their children.
                            case "checkBoxGroup":
                            case "selectGroup":
                                {
                                    stringList.Add(labelElement.GetAttribute("value"));
                                    WriteLine(stringList);
                                    writeConditionRow(nestCount + 1, label.ChildNodes);
                                }
                                break;
                            case "tab":
                                {
                                    // Only an exact "true" drops the value cell; any other text,
                                    // or none, keeps it.
                                    if (labelElement.GetAttribute("validateAllPages") != "true")
                                    {
                                        stringList.Add(labelElement.GetAttribute("value"));
                                    }
                                    WriteLine(stringList);
                                    writeConditionRow(nestCount + 1, label.ChildNodes);
                                }
                                break;
                            case "range":
                                {
                                    {
                                        // The first and last child are start and end, so 10 and 20
                                        // give "10 - 20"; a child that is not an element makes the
                                        // as-cast null and InnerText throw.
                                        XmlElement startElement = labelElement.FirstChild as XmlElement;
                                        XmlElement endElement = labelElement.LastChild as XmlElement;
                                        stringList.Add(string.Format("{0} - {1}", startElement.InnerText, endElement.InnerText));
                                        WriteLine(stringList);
                                    }
                                }
                                break;
                            // Writes the label row, then one row per shown cell, one level deeper
                            // than the label. Cell Port in row 2 gives "Port[2]:", and an empty
                            // row label leaves just "Port:".
                            case "tableGrid":
                                {
                                    WriteLine(stringList);
                                    foreach (XmlElement rowElement in labelElement.ChildNodes)
                                    {
                                        string rowLabel = rowElement.GetAttribute("shortNameLabelText");
                                        foreach (XmlElement cellElement in rowElement.ChildNodes)
                                        {
                                            // Unlike the condition elements above, a cell is
                                            // hidden only by an explicit "false"; a missing
                                            // attribute keeps it.
                                            if (cellElement.GetAttribute("visible") == "false")
                                            {
                                                continue;
                                            }
                                            List<string> cellStringList = new List<string>() { COMMENT_ROW_HEADER_STRING };
                                            foreach (int i in Enumerable.Range(0, nestCount + 1))
                                            {
                                                cellStringList.Add(string.Empty);
                                            }
                                            string cellLabel = cellElement.GetAttribute("shortNameLabelText");
                                            if (!string.IsNullOrEmpty(rowLabel))
                                            {
                                                cellLabel = string.Format("{0}[{1}]", cellLabel, rowLabel);
                                            }
                                            cellLabel += ":";
                                            cellStringList.Add(cellLabel);
                                            cellStringList.Add(cellElement.InnerText);
                                            WriteLine(cellStringList);
                                        }
                                    }
                                }
                                break;
                            default:
                                {
                                    stringList.Add(labelElement.InnerText);
                                    WriteLine(stringList);
                                }
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Assigned only for the span of WriteReportFile's using block; the line formatter
            /// writes through it.
            /// </summary>
            protected System.IO.StreamWriter streamWriter;
            protected const string COMMENT_ROW_HEADER_STRING = "//";

            private readonly Action<List<string>> writeLineAction;
        }

        /// <summary>
        /// Writes the body as a table: header label rows from DataFileFormatter over the columns
        /// element's grandchildren, then one line per record.
        /// </summary>
        public class TableTextReportExporter : TextReportExporter
        {
            public TableTextReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, TextFileTypes textFileType)
                : base(listupDataXmlDocument, recordReader, columnList, textFileType)
            {
            }

            protected override void WriteReportContentsBody()
            {
                DataFileFormatter dataFileFormatter = (new DataFileFormatter(ListupDataColumnsElement.SelectNodes("*/*")));
                foreach (var labelLine in dataFileFormatter.GetHeaderLabelRowList(true))
                {
                    WriteLine(labelLine);
                }
                WriteRecordRows();
            }
            /// <summary>
            /// The batch exporter overrides this, and each body method reaches the override through
            /// virtual dispatch.
            /// </summary>
            protected  virtual void WriteRecordRows()
            {
                List<string> stringList = new List<string>();
                for (int recordIndex = ExportFromRecordIndex; recordIndex <= ExportToRecordIndex; recordIndex++)
                {
                    // Checked before each record; returning here leaves ExportedRecordNumber below
                    // the range size, so the caller marks the export aborted.
                    if (AbortConsiderFunc())
                    {
                        return;
                    }
                    // The count and progress callback run before the read, so a record that reads
                    // as null is counted before the loop stops.
                    ExportedRecordNumber++;
                    IncrementExportedCountAction();
                    var valueFieldArray = RecordReader.ReadRecordFieldArrayWithoutCache(recordIndex);

                    if (valueFieldArray == null)
                    {
                        break;
                    }

                    {
                        // The list is reused across records; clearing it is possible because
                        // WriteLine formats and writes the list before returning.
                        stringList.Clear();
                        foreach (var recordColumn in OutputRecordDataGridViewColumnList)
                        {
                            // ValueFieldIndex maps each output column to a position in the
                            // record's field array, so the column list sets the output order.
                            stringList.Add(valueFieldArray[recordColumn.ValueFieldIndex]);
                        }
                        WriteLine(stringList);
                    }
                }
            }
        }

        /// <summary>
        /// Writes batch data as tab-separated text, either one line per record or several
        /// formatter-built lines per record for the verticalGridRow format.
        /// </summary>
        public class BatchTableTextReportExporter : TableTextReportExporter
        {
            private readonly BatchDataFileFormatter batchDataFileFormat;

            public BatchTableTextReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader,
                List<RecordDataGridViewColumn> columnList)
                : base(listupDataXmlDocument, recordReader, columnList, TextFileTypes.TabSeparatedValues)
            {
                // The formatter gets the columns element's grandchildren and whether
                // batchDataRecordFormat is exactly "verticalGridRow".
                batchDataFileFormat = new BatchDataFileFormatter(ListupDataDocumentElement.SelectNodes(string.Format("{0}/*/*", "columns")), ListupDataDocumentElement.GetAttribute("batchDataRecordFormat") == "verticalGridRow");
                // Replaces the base count after the base constructor ran. StatusReportString, used
                // when there is one file, keeps the earlier value; the split-file result row reads
                // this one.
                ListupRecordCount = XMAT.CommandProcessors.ListupCommandFormProcessor.GetListupRegularRecordCount(listupDataXmlDocument);
            }

            /// <summary>
            /// Same flow as the text writer but with Encoding.Unicode, which is UTF-16
            /// little-endian.
            /// </summary>
            protected override void WriteReportFile(string fileName)
            {
                using (streamWriter = new StreamWriter(fileName, false, Encoding.Unicode))
                {
                    WriteReportFileContents();
                }
            }

            protected override void WriteReportContentsBody()
            {
                // Header rows come from the batch formatter, fed the assignCommandName,
                // batchSystemType and batchVersion attributes.
                foreach (var labelLine in batchDataFileFormat.GetHeaderLabelRowList(
                    ListupDataDocumentElement.GetAttribute("assignCommandName"),
                    ListupDataDocumentElement.GetAttribute("batchSystemType"),
                    ListupDataDocumentElement.GetAttribute("batchVersion")))
                {
                    WriteLine(labelLine);
                }
                WriteRecordRows();
            }

            protected override void WriteRecordRows()
            {
                // The layout follows the flag the formatter was built with.
                if (batchDataFileFormat.IsDataFormatVerticalGridRow)
                {
                    writeRecordRowsAsVerticalGridRow();
                }
                else
                {
                    writeRecordRowsAsOneLine();
                }
            }

            private void writeRecordRowsAsOneLine()
            {
                List<string> stringList = new List<string>();
                for (int recordIndex = ExportFromRecordIndex; recordIndex <= ExportToRecordIndex; recordIndex++)
                {
                    if (AbortConsiderFunc())
                    {
                        return;
                    }
                    ExportedRecordNumber++;
                    IncrementExportedCountAction();
                    string[] valueFieldArray = RecordReader.ReadRecordFieldArrayWithoutCache(recordIndex);
                    if (valueFieldArray == null)
                    {
                        break;
                    }
                    stringList.Clear();
                    foreach (var recordColumn in OutputRecordDataGridViewColumnList)
                    {
                        // When RawValueFieldIndex is set, its field is exported instead of the
                        // field at ValueFieldIndex.
                        int arrayIndex = recordColumn.RawValueFieldIndex ?? recordColumn.ValueFieldIndex;
                        stringList.Add(valueFieldArray[arrayIndex]);
                    }
                    WriteLine(stringList);
                }
            }

            /// <summary>
            /// Collects one record's values in column order and lets the formatter split them into
            /// rows; each returned row is written as its own line.
            /// </summary>
            private void writeRecordRowsAsVerticalGridRow()
            {
                List<string> valueStringList = new List<string>();
                for (int recordIndex = ExportFromRecordIndex; recordIndex <= ExportToRecordIndex; recordIndex++)
                {
                    if (AbortConsiderFunc())
                    {
                        return;
                    }
                    ExportedRecordNumber++;
                    IncrementExportedCountAction();
                    string[] valueFieldArray = RecordReader.ReadRecordFieldArrayWithoutCache(recordIndex);
                    if (valueFieldArray == null)
                    {
                        break;
                    }
                    valueStringList.Clear();
                    foreach (RecordDataGridViewColumn recordColumn in OutputRecordDataGridViewColumnList)
                    {
                        int arrayIndex = recordColumn.RawValueFieldIndex ?? recordColumn.ValueFieldIndex;
                        valueStringList.Add(valueFieldArray[arrayIndex]);
                    }
                    foreach (var rowStringList in batchDataFileFormat.GetVerticalGridRowFormattedRecordValuesRowList(valueStringList))
                    {
                        WriteLine(rowStringList);
                    }
                }
            }
        }


        private partial class OpLogTextReportExporter : TextReportExporter
        {
            /// <summary>
            /// Indentation depth of the log tree; it is -1 between top-level containers, so the
            /// first nesting step brings it to 0.
            /// </summary>
            private int currentNestCount;
            /// <summary>
            /// Cursor over the current record's fields, shared by every write method. Each control
            /// consumes a set number of fields in schema order, even when hidden, so schema walk
            /// and record layout stay aligned; one missing or extra MoveNext shifts every later
            /// value.
            /// </summary>
            private IEnumerator<string> valueFieldsEnumerator;

            /// <summary>
            /// True for TSV and CSV, where a grid becomes a header line plus one line per row;
            /// false for Text, where a grid is rendered as table-style text lines.
            /// </summary>
            private readonly bool gridIsSepratedValues;

            public OpLogTextReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader,
                List<RecordDataGridViewColumn> columnList,
                TextFileTypes textFileType)
                : base(listupDataXmlDocument, recordReader, columnList, textFileType)
            {
                gridIsSepratedValues = textFileType != TextFileTypes.Text;
            }

            /// <summary>
            /// For each record in the range: check abort, count it, read its fields, walk the
            /// column schema, then write an empty line to separate records.
            /// </summary>
            protected override void WriteReportContentsBody()
            {
                currentNestCount = -1;
                for (int recordIndex = ExportFromRecordIndex; recordIndex <= ExportToRecordIndex; recordIndex++)
                {
                    if (AbortConsiderFunc())
                    {
                        return;
                    }
                    ExportedRecordNumber++;
                    IncrementExportedCountAction();
                    var valueFieldArray = RecordReader.ReadRecordFieldArrayWithoutCache(recordIndex);

                    if (valueFieldArray == null)
                    {
                        break;
                    }

                    // A new enumerator starts before the first field, so this MoveNext puts it on
                    // field 0, the first control's flag.
                    valueFieldsEnumerator = new List<string>(valueFieldArray).GetEnumerator();
                    valueFieldsEnumerator.MoveNext();

                    // Each direct child of the columns element acts as a container whose element
                    // children are top-level controls; depth goes from -1 to 0 for them and back.
                    foreach (XmlElement child in ListupDataColumnsElement.ChildNodes)
                    {
                        writeChildControlsContent(child, true);
                    }
                    WriteLine();
                }
            }

            /// <summary>
            /// Callers run inside writeChildControlsContent, where depth is at least 0;
            /// Enumerable.Range throws for a negative count.
            /// </summary>
            private void writeNestedLine(params string[] itemStringArray)
            {
                List<string> stringList = new List<string>();
                Enumerable.Range(0, currentNestCount).ToList().ForEach(index => stringList.Add(string.Empty));
                itemStringArray.ToList().ForEach(itemString => stringList.Add(itemString));
                WriteLine(stringList);
            }

            /// <summary>
            /// Raises the depth for the children and restores it afterwards, so nesting level
            /// equals indentation; a null parent writes nothing and leaves the depth unchanged.
            /// </summary>
            private void writeChildControlsContent(XmlElement parentElement, bool parentVisible)
            {
                currentNestCount++;
                if (parentElement != null)
                    foreach (XmlElement columnElement in parentElement.SelectNodes("*"))
                        writeControlContent(columnElement, parentVisible);
                currentNestCount--;
            }

            private void writeControlContent(XmlElement columnElement, bool parentVisible)
            {
                // A control shows only when its parent does, its flag field is "T" and visible is
                // not "false". The MoveNext on the same line always runs and leaves the cursor on
                // the control's next field.
                bool visible = parentVisible && valueFieldsEnumerator.Current == "T" && columnElement.GetAttribute("visible") != "false"; valueFieldsEnumerator.MoveNext();
                string label = columnElement.GetAttribute("shortNameLabelText");
                string controlType = columnElement.GetAttribute("controlType");
                switch (controlType)
                {
                    // No value field; hidden containers still recurse so their children consume
                    // their fields.
                    case "group":
                    case "page":
                        if (visible) writeNestedLine(string.Format("[{0}]", label));
                        writeChildControlsContent(columnElement, visible);
                        break;
                    // Layout: flag, one skipped field, the value, then the children's fields.
                    case "selectGroup":
                    case "checkBoxGroup":
                        valueFieldsEnumerator.MoveNext();
                        if (visible) writeNestedLine(string.Format("[{0}]", label), valueFieldsEnumerator.Current);
                        valueFieldsEnumerator.MoveNext();
                        writeChildControlsContent(columnElement, visible);
                        break;
                    case "tab":
                        // With validateAllPages "true" the tab has no value fields; otherwise it
                        // reads like a selectGroup.
                        if (columnElement.GetAttribute("validateAllPages") == "true")
                        {
                            if (visible) writeNestedLine(string.Format("[{0}]", label));
                        }
                        else
                        {
                            valueFieldsEnumerator.MoveNext();
                            if (visible) writeNestedLine(string.Format("[{0}]", label), valueFieldsEnumerator.Current);
                            valueFieldsEnumerator.MoveNext();
                        }
                        writeChildControlsContent(columnElement, visible);
                        break;
                    // Each grid method consumes all of its cell fields, whether or not the grid is
                    // shown.
                    case "grid":
                        writeGridControlContent(columnElement, label, visible);
                        break;
                    case "horizontalGrid":
                        writeHorizontalGridControlContent(columnElement, label, visible);
                        break;
                    case "cdnGrid":
                        writeCdnGridControlContent(columnElement, label, visible);
                        break;
                    case "tableGrid":
                        writeTableGridControlContent(columnElement, label, visible);
                        break;
                    // Raw-field presence is read from the first child and applied to both ends.
                    // After the flag come a label field, an optional raw field and the start
                    // value, then the same for the end: 5 fields without raw fields, 7 with.
                    // Visibility is then reset from the end element's visible attribute alone,
                    // replacing the value built from parent and flag.
                    case "range":
                        bool hasRawField = HasRawField((XmlElement)columnElement.FirstChild);
                        valueFieldsEnumerator.MoveNext(); // column label;
                        if (hasRawField) valueFieldsEnumerator.MoveNext();
                        string firstValue = valueFieldsEnumerator.Current; valueFieldsEnumerator.MoveNext(); visible = ((XmlElement)columnElement.LastChild).GetAttribute("visible") == "true"; valueFieldsEnumerator.MoveNext(); // column label;
                        if (hasRawField) valueFieldsEnumerator.MoveNext();
                        if (visible) writeNestedLine(label, string.Format("{0} - {1}", firstValue, valueFieldsEnumerator.Current));
                        valueFieldsEnumerator.MoveNext(); // column label;
                        break;
                    // Layout: flag, one skipped field, the value; the trailing MoveNext runs even
                    // when hidden.
                    case "select":
                    case "checkBox":
                    case "colorBox":
                    case "subnetMask":
                    case "date":
                    case "maid":
                        valueFieldsEnumerator.MoveNext(); if (visible) writeNestedLine(label, valueFieldsEnumerator.Current); valueFieldsEnumerator.MoveNext();
                        break;
                    case "dec":
                        // zeroPadding "true" adds one field before the value, giving 3 fields
                        // instead of 2; the final MoveNext is a separate statement and always
                        // runs.
                        if (columnElement.GetAttribute("zeroPadding") == "true") valueFieldsEnumerator.MoveNext();
                        if (visible) writeNestedLine(label, valueFieldsEnumerator.Current); valueFieldsEnumerator.MoveNext();
                        break;
                    case "text":
                        // password "true" likewise adds one leading field, and the value after it
                        // is the one written.
                        if (columnElement.GetAttribute("password") == "true") valueFieldsEnumerator.MoveNext();
                        if (visible) writeNestedLine(label, valueFieldsEnumerator.Current);
                        valueFieldsEnumerator.MoveNext();
                        break;
                    default:
                        // Any other type is a flag followed by its value.
                        if (visible) writeNestedLine(label, valueFieldsEnumerator.Current);
                        valueFieldsEnumerator.MoveNext();
                        break;
                }
            }

            /// <summary>
            /// Reads every cell from the record before anything is written, because cells are
            /// consumed even when the grid or a column is hidden; visibility is applied only at
            /// output.
            /// </summary>
            private void writeGridControlContent(XmlElement columnElement, string label, bool visible)
            {
                int showRowIndexLabelOffset;
                // from0 and from1 add a leading row-index column numbered from 0 or 1; any other
                // value, or none, gives -1 and no index column.
                switch (columnElement.GetAttribute("showRowIndex"))
                {
                    case "from0":
                        showRowIndexLabelOffset = 0;
                        break;
                    case "from1":
                        showRowIndexLabelOffset = 1;
                        break;
                    default:
                        showRowIndexLabelOffset = -1;
                        break;
                }

                List<string> gridHeaderLabelStringList = new List<string>();
                List<bool> rightAlignmentList = new List<bool>();

                if (showRowIndexLabelOffset != -1)
                {
                    gridHeaderLabelStringList.Add(columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText"));
                    rightAlignmentList.Add(true);
                }

                var gridColumnNodeList = columnElement.SelectNodes(string.Format("{0}/*", "columns"));
                var columnVisibleList = new List<bool>();
                foreach (XmlElement gridColumn in gridColumnNodeList)
                {
                    // A grid column shows only when visible is exactly "true", unlike controls,
                    // which only "false" hides.
                    bool columnVisible = gridColumn.GetAttribute("visible") == "true";
                    columnVisibleList.Add((columnVisible));
                    if (columnVisible)
                    {
                        // Key columns get a "*" before their label; IntValue columns are
                        // right-aligned in Text output.
                        gridHeaderLabelStringList.Add(string.Format("{0}{1}", gridColumn.GetAttribute("isKeyColumn") == "true" ? "*" : string.Empty, gridColumn.GetAttribute("shortNameLabelText")));
                        rightAlignmentList.Add(ListupCommandFormProcessor.GetRecordColumnValueType(gridColumn.GetAttribute("controlType")) == RecordColumnValueType.IntValue);
                    }
                }

                bool isHideEmptyRow = columnElement.GetAttribute("hideEmptyRow") == "true";
                // int.Parse throws when maxRowCount is missing or not numeric; exactly that many
                // rows are read from the record.
                int maxRowCount = int.Parse(columnElement.GetAttribute("maxRowCount"));

                List<List<string>> rowStringListList = new List<List<string>>();

                Enumerable.Range(0, maxRowCount).ToList().ForEach(rowIndex =>
                {
                    List<string> rowStringList = new List<string>();
                    if (showRowIndexLabelOffset != -1)
                    {
                        // For example, rowIndex 0 with from1 gives "[1]".
                        rowStringList.Add(string.Format("[{0}]", rowIndex + showRowIndexLabelOffset));
                    }
                    bool hasValueInRow = false;
                    foreach (var columnIndex in Enumerable.Range(0, gridColumnNodeList.Count))
                    {
                        // Each cell is a flag, an optional raw field and a value, read column by
                        // column for each row, hidden columns included; an unflagged shown cell
                        // prints empty.
                        bool columnHasValue= valueFieldsEnumerator.Current == "T";
                        valueFieldsEnumerator.MoveNext(); // column valueExists;
                        hasValueInRow |= columnHasValue;
                        if (HasRawField((XmlElement)gridColumnNodeList[columnIndex]))
                        {
                            valueFieldsEnumerator.MoveNext();
                        }
                        if (columnVisibleList[columnIndex])
                        {
                            rowStringList.Add(columnHasValue
                                ? valueFieldsEnumerator.Current
                                : string.Empty);
                        }
                        valueFieldsEnumerator.MoveNext(); // column value;
                    }

                    // With hideEmptyRow, a row is dropped when no cell, hidden columns included,
                    // had a "T" flag.
                    if (hasValueInRow || !isHideEmptyRow)
                    {
                        rowStringListList.Add(rowStringList);
                    }
                });
                if (visible)
                {
                    writeNestedLine(string.Format("[{0}]", label));
                    // TSV and CSV: the header and each row become separate lines at the current
                    // depth.
                    if (gridIsSepratedValues)
                    {
                        writeNestedLine(gridHeaderLabelStringList.ToArray());
                        rowStringListList.ForEach(rowStringList => writeNestedLine(rowStringList.ToArray()));
                    }
                    else
                    {
                        // Text: the table helper fills outputStringList with formatted lines, and
                        // each line is written as a single indented cell.
                        List<string> outputStringList = new List<string>();
                        CommandProcessor.AppendTableStyleOpLogText(ref outputStringList, string.Empty, rightAlignmentList, gridHeaderLabelStringList, rowStringListList);
                        outputStringList.ForEach(outputString => writeNestedLine(outputString));
                    }
                }
            }

            /// <summary>
            /// Transposes the schema: each grid column becomes an output row led by its label, and
            /// the header cells number the grid's rows.
            /// </summary>
            private void writeHorizontalGridControlContent(XmlElement columnElement, string label, bool visible)
            {
                XmlNodeList columnNodeList = columnElement.SelectNodes(string.Format("{0}/*", "columns"));

                List<string> gridHeaderLabelStringList = new List<string>() { columnElement.GetAttribute("topLeftHeaderCellShortNameLabelText") };
                List<bool> rightAlignmentList = new List<bool>() { false };

                int rowCount = int.Parse(columnElement.GetAttribute("rowCount"));
                // Numbering starts at 0 for from0 and at 1 for anything else, so rowCount 3 gives
                // 1, 2, 3.
                int showRowIndexLabelOffset = columnElement.GetAttribute("showRowIndex") == "from0" ? 0 : 1;
                foreach (int col in Enumerable.Range(showRowIndexLabelOffset, rowCount))
                {
                    gridHeaderLabelStringList.Add(col.ToString());
                    rightAlignmentList.Add(true);
                }

                List<List<string>> rowStringListList = new List<List<string>>();
                foreach (int row in Enumerable.Range(0, columnNodeList.Count))
                {
                    XmlElement columnElementOfGrid = columnNodeList[row] as XmlElement;
                    bool visibleColumnOfGrid = columnElementOfGrid.GetAttribute("visible") == "true";
                    List<string> rowStringList = new List<string>() { columnElementOfGrid.GetAttribute("shortNameLabelText") };
                    // The XPath selects the (row + 1)-th cell of every rows/row element, so fields
                    // are read column by column across all rows.
                    foreach (object colRow in columnElement.SelectNodes(string.Format("{0}/{1}/*[{2}]", "rows", "row", row + 1)))
                    {
                        XmlNode cellColumn = (XmlNode)colRow;
                        // Each cell takes two fields: the flag is skipped without being tested,
                        // and the value is written whatever the flag says.
                        valueFieldsEnumerator.MoveNext(); // column valueExists;
                        rowStringList.Add(valueFieldsEnumerator.Current);
                        valueFieldsEnumerator.MoveNext(); // column value;
                    }
                    // Hidden columns have already consumed their fields above; only their output
                    // row is dropped.
                    if (visibleColumnOfGrid)
                        rowStringListList.Add(rowStringList);
                }
                if (visible)
                {
                    writeNestedLine(string.Format("[{0}]", label));
                    if (gridIsSepratedValues)
                    {
                        writeNestedLine(gridHeaderLabelStringList.ToArray());
                        rowStringListList.ForEach(rowStringList => writeNestedLine(rowStringList.ToArray()));
                    }
                    else
                    {
                        List<string> outputStringList = new List<string>();
                        CommandProcessor.AppendTableStyleOpLogText(ref outputStringList, string.Empty, rightAlignmentList, gridHeaderLabelStringList, rowStringListList);
                        outputStringList.ForEach(outputString => writeNestedLine(outputString));
                    }
                }
            }

            /// <summary>
            /// The label line is written before any field is read, and rows are kept only for
            /// children whose flag is "T".
            /// </summary>
            private void writeCdnGridControlContent(XmlElement columnElement, string label, bool visible)
            {
                if (visible)
                {
                    writeNestedLine(string.Format("[{0}]", label));
                }
                List<List<string>> rowStringListList = new List<List<string>>();
                // Numbering counts every child, so with three children and the second unflagged,
                // the rows are numbered 1 and 3.
                int dtmfIndex = 1;
                foreach (XmlElement dtmfElement in columnElement.SelectNodes("*"))
                {
                    bool valueExists = valueFieldsEnumerator.Current == "T"; valueFieldsEnumerator.MoveNext(); // hasValue;
                    if (valueExists)
                    {
                        rowStringListList.Add(new List<string>() { (dtmfIndex).ToString(), dtmfElement.GetAttribute("shortNameLabelText"), valueFieldsEnumerator.Current, });
                    }
                    valueFieldsEnumerator.MoveNext(); // column value;
                    ++dtmfIndex;
                }
                if (visible)
                {
                    // Fixed header from the CdnGridControlDGV column-name enum, with the middle
                    // column left-aligned in Text output.
                    List<string> gridHeaderLabelStringList = new List<string>() { CdnGridControlDGV.ColumnNames.CDN.ToString(), CdnGridControlDGV.ColumnNames.FUNC.ToString(), CdnGridControlDGV.ColumnNames.DATA.ToString() }; List<bool> rightAlignmentList = new List<bool>() { true, false, true };
                    if (gridIsSepratedValues)
                    {
                        writeNestedLine(gridHeaderLabelStringList.ToArray());
                        rowStringListList.ForEach(rowStringList => writeNestedLine(rowStringList.ToArray()));
                    }
                    else
                    {
                        List<string> outputStringList = new List<string>();
                        CommandProcessor.AppendTableStyleOpLogText(ref outputStringList, string.Empty, rightAlignmentList, gridHeaderLabelStringList, rowStringListList);
                        outputStringList.ForEach(outputString => writeNestedLine(outputString));
                    }
                }
            }
        }
    }
}
