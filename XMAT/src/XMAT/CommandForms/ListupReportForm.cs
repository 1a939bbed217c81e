/*
 * Displays a saved listup report as a grid of records in a window, and exports such reports to
 * files, either from this form or in bulk from package files. Construction copies the source
 * report files and loads the copied data XML. It builds grid columns from the copy's columns or
 * altColumns element, sizes the grid to the record count, and opens a record reader that the form
 * keeps open until it closes. The static export path loads each package's data XML, derives record
 * counts and file name prefixes, and asks the settings form to confirm overwrites. It then writes
 * each report, split across files in parallel, while a one-second timer reports progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.XPath;
using XMAT.CommandProcessors;

namespace XMAT.CommandForms
{
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        /// <summary>
        /// Set by either constructor; the package constructor fills it through the out parameter of
        /// the ListupReportFiles constructor.
        /// </summary>
        public readonly string CommandName;

        /// <summary>
        /// Loaded from the copied report files in Initialize; regularColumnsElement and
        /// altColumnsElement point into this document.
        /// </summary>
        public XmlDocument DataXmlDocument { get; private set; }
        /// <summary>
        /// Reads the non-batch records of the copied files and is disposed in
        /// ListupReportForm_FormClosed.
        /// </summary>
        private RecordReader recordReader;
        private ElementHostController elementHostController;
        private List<ToolStripItem> toolStripItemList;
        /// <summary>
        /// Non-batch record count read from the data XML; initializeRecordsControls uses it as the
        /// grid's row count.
        /// </summary>
        private int listupRecordCount;
        private int exportedRecordCount;
        private int recordCountToExport;
        /// <summary>
        /// Disposed on close only when it is non-null.
        /// </summary>
        private ExportSettingsForm exportSettingsForm;
        private ListupReportFiles copiedListupReportFiles;
        /// <summary>
        /// Initialize always builds regularRecordDataGridViewColumnList from this element, whether
        /// or not an altColumns element exists.
        /// </summary>
        private XmlElement regularColumnsElement;
        /// <summary>
        /// When present, this element replaces the regular columns as the source of the displayed
        /// grid columns and the settings tree.
        /// </summary>
        private XmlElement altColumnsElement;
        /// <summary>
        /// Built with a throwaway TreeView, so creating these columns adds nothing to the visible
        /// settings tree.
        /// </summary>
        private List<RecordDataGridViewColumn> regularRecordDataGridViewColumnList;
        /// <summary>
        /// True when the status element's text equals the DataStatusCancelEnd resource; the status
        /// label then shows the cannot-export message and the title gets a cancelled marker.
        /// </summary>
        private bool isCancelledListupData;

        private IContainer components;
        private DoubleBufferedDataGridView recordsDataGridView;
        private ToolStripContainer toolStripContainer;
        private Panel recordsPanel;
        private SplitContainer recordsSplitContainer;
        private FlowLayoutPanel recordsBottomFlowLayoutPanel;
        private TextBox findKeywordTextBox;
        private CheckBox findColumnCheckBox;
        private FlowLayoutPanel recordsTopFlowLayoutPanel;
        private Button moveFirstButton;
        private Button movePreviousButton;
        private Button moveNextButton;
        private Button moveLastButton;
        private Label recordsRowCountLabel;
        private ToolStripStatusLabel toolStripStatusLabel;
        private ComboBox findMethodComboBox;
        private RecordColumnsDisplaySettingsTreeView recordColumnsDisplaySettingsTreeView;
        private NumericUpDown currentRowIndexNumericUpDown;
        private XButton searchNextButton;
        private XButton searchPrevButton;
        private ToolStripDropDownButton abortExportingToolStripButton;
        private StatusStrip statusStrip;
        private Control recordFormViewElementHost;
        private Control conditionElementHost;
        private TableLayoutPanel contentTableLayoutPanel;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem exportAndOpenFileToolStripMenuItem;
        private ToolStripMenuItem conditionToolStripMenuItem;
        private ToolStripSeparator viewToolStripSeparator1;
        private ToolStripMenuItem simpleRecordViewToolStripMenuItem;
        private ToolStripSeparator viewToolStripSeparator2;
        private ToolStripMenuItem recordColumnsDisplaySettringToolStripMenuItem;
        private ToolStripSeparator columnsToolStripSeparator;
        private ToolStripMenuItem resizeRecordColumnsToolStripMenuItem;
        private ToolStripMenuItem autoResizeRecordColumnsToolStripMenuItem;
        private ToolStripMenuItem windowPlacementMenuStripItem;
        private ToolStripMenuItem findNextToolStripMenuItem;
        private ToolStripMenuItem findPreviousToolStripMenuItem;
        private MenuStrip menuStrip;
        private ToolStripMenuItem commandNameInputMenuItem;
        private ToolStripSeparator windowToolStripSeparator;
        private ToolStripMenuItem windowToolStripMenuItem;

        /// <summary>
        /// True only when debug functions are off and the root element's inihbitBatchExport
        /// attribute is exactly "true".
        /// </summary>
        public bool IsInhibitBatchExport { get; private set; }

        /// <summary>
        /// Taken from the columns element's pageViewType attribute, falling back to "tableView"
        /// when that attribute is empty.
        /// </summary>
        public string XpsPageViewType { get; private set; }

        /// <summary>
        /// Follows the grid, whose row count initializeRecordsControls sets from listupRecordCount.
        /// </summary>
        public int RecordCount { get { return recordsDataGridView.RowCount; } }

        public ListupReportForm()
        {
            InitializeComponent();
            // The window menu and the window-placement item are shown only when debug functions
            // are enabled.
            if (XMAT.MainForm.IsDebugFunctionEnabled)
            {
                windowToolStripMenuItem.Visible = true;
                windowPlacementMenuStripItem.Visible = true;
                WindowPlacementHandler.AddMenuItemForWindowPlacement(this, windowPlacementMenuStripItem, windowPlacementMenuStripItem);
            }
            else
            {
                windowToolStripMenuItem.Visible = false;
                windowPlacementMenuStripItem.Visible = false;
            }
            // The separator and the command name item stay hidden and disabled in both modes.
            windowToolStripSeparator.Visible = false;
            this.commandNameInputMenuItem.Visible = false;
            this.commandNameInputMenuItem.Enabled = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the designer controls exist before
        /// Initialize uses them.
        /// </summary>
        public ListupReportForm(string commandName, ListupReportFiles listupReportFiles)
            : this()
        {
            CommandName = commandName;
            this.Initialize(listupReportFiles);
        }

        /// <summary>
        /// The package's ListupReportFiles supplies the command name, and its files are deleted
        /// when the form closes; Initialize works on its own copy of them.
        /// </summary>
        public ListupReportForm(Package sourcePackage)
            : this()
        {
            ListupReportFiles listupReportFiles = new ListupReportFiles(sourcePackage, out this.CommandName);
            this.FormClosed +=
                delegate(object sender, FormClosedEventArgs e)
                {
                    listupReportFiles.DeleteFiles();
                };
            this.Initialize(listupReportFiles);
        }

        #region レポートのエクスポート

        /// <summary>
        /// Returns false when the user declines the overwrite or when the final counts show the
        /// export stopped early, and true otherwise. Exceptions from writing propagate after the
        /// files in existsExportFileList are deleted. The temporary report files built from the
        /// packages are deleted in the finally block once the write loop ends.
        /// </summary>
        public static bool ExportListupDataFile(Form ownerForm, FileInfo[] pldFileInfoArray, Func<bool> abortConsiderFunc, Action<string, string> setProgressAction, ExportSettingsForm exportSettingsForm)
        {
            List<ListupReportFiles> listupReportFilesList = new List<ListupReportFiles>();
            List<XmlDocument> listupDataXmlDocumentList = new List<XmlDocument>();
            List<int> listupRecordCountList = new List<int>();
            List<string> pageViewTypeList = new List<string>();
            foreach (FileInfo pldFileInfo in pldFileInfoArray)
            {
                // The package stays open only while ListupReportFiles is built and the data XML is
                // read; the finally block disposes it even when loading throws.
                Package package = Package.Open(pldFileInfo.FullName, FileMode.Open);
                try
                {
                    string commandName;
                    ListupReportFiles listupReportFiles = new ListupReportFiles(package, out commandName);
                    listupReportFilesList.Add(listupReportFiles);
                    XmlDocument listupDataXmlDocument = new XmlDocument();
                    listupDataXmlDocument.Load(listupReportFiles.ListupDataXmlFileInfo.FullName);
                    listupDataXmlDocumentList.Add(listupDataXmlDocument);
                    // The batch format counts only regular records; other formats use the
                    // non-batch record count.
                    listupRecordCountList.Add(exportSettingsForm.IsBatchFormatSelected ? ListupCommandFormProcessor.GetListupRegularRecordCount(listupDataXmlDocument) : ListupCommandFormProcessor.GetListupRecordCount(listupDataXmlDocument, false));
                    pageViewTypeList.Add(ListupCommandFormProcessor.GetColumnsElement(listupDataXmlDocument, false).GetAttribute("pageViewType"));
                }
                finally
                {
                    if (package != null)
                    {
                        ((IDisposable)package).Dispose();
                    }
                }
            }
            List<string> exportFileNamePrefixList = new List<string>();
            // A second pass, so every list stays aligned by index with pldFileInfoArray.
            foreach (int index in Enumerable.Range(0, pldFileInfoArray.Length))
            {
                DateTime dateTime;
                // If parsing fails, the out parameter is left at DateTime's default value and the
                // prefix is built with that.
                DateTime.TryParse(listupDataXmlDocumentList[index].DocumentElement.SelectSingleNode("dateTime" + "/" + "@" + "start").InnerText, out dateTime);

                // The prefix combines the accountName of loginPbxData, the package file name
                // without extension, and the start time.
                exportFileNamePrefixList.Add(CommandProcessor.GetFileNameFrom(listupDataXmlDocumentList[index].DocumentElement.SelectSingleNode("loginPbxData").Attributes["accountName"].InnerText, Path.GetFileNameWithoutExtension(pldFileInfoArray[index].Name), dateTime));
            }

            List<string> existsExportFileList;
            // On refusal it returns before any file is deleted or written.
            if (!exportSettingsForm.ConfirmOverrideWhenAnyFileExists(ownerForm, exportFileNamePrefixList, listupRecordCountList, pageViewTypeList, out existsExportFileList))
            {
                return false;
            }

            // Files that already exist are removed before writing begins.
            existsExportFileList.ForEach(exportFileFullName => File.Delete(exportFileFullName));

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            int exportedRecordCount = 0;
            int recordToExportCount = 0;
            // Incremented before each file, so it equals fileToExportCount only if the loop
            // reaches the last file.
            int processingDataFileIndex = 0;        // 1 origin.
            int fileToExportCount = pldFileInfoArray.Length;
            // Runs on a timer thread and reads the captured locals. Elapsed time is rounded up to
            // whole seconds, so 2.1 seconds shows as 00:00:03.
            TimerCallback timerCallback = delegate(object objectState)
            {
                setProgressAction(TimeSpan.FromSeconds(Math.Ceiling(stopwatch.Elapsed.TotalSeconds)).ToString(), string.Format("{0} / {1} {2}, {3} / {4} {5}", exportedRecordCount, recordToExportCount, Properties.Resources.ListupRecord, processingDataFileIndex, fileToExportCount, Properties.Resources.ListupData));
            };
            // A due time of 0 and a period of 1000 ms report once at once and then every second;
            // disposing the timer at the end of the using block stops further callbacks.
            using (System.Threading.Timer timer = new System.Threading.Timer(timerCallback, null, 0, 1000))
            {
                try
                {
                    foreach (int index in Enumerable.Range(0, pldFileInfoArray.Length))
                    {
                        processingDataFileIndex++;
                        // The record counts restart for each file, while the file index
                        // accumulates across files.
                        exportedRecordCount = 0;
                        recordToExportCount = listupRecordCountList[index];
                        // Parallel split writers call the increment concurrently, which is why it
                        // goes through Interlocked.
                        exportListupDataFile(exportFileNamePrefixList[index], listupReportFilesList[index], exportSettingsForm, recordToExportCount, abortConsiderFunc, () => { Interlocked.Increment(ref exportedRecordCount); });
                    }
                }
                catch (Exception ex)
                {
                    existsExportFileList.ForEach(exportFileFullName => File.Delete(exportFileFullName));
                    throw ex;
                }
                finally
                {
                    foreach (ListupReportFiles listupReportFiles in listupReportFilesList)
                    {
                        listupReportFiles.DeleteFiles();
                    }
                }
            }
            // One last progress report after the timer is disposed, so the final counts are
            // displayed.
            timerCallback(null);
            // Only the last file's counts are compared here. For example, 500 records to export
            // with 320 written after an abort returns false, and the files in existsExportFileList
            // are deleted.
            if ((exportedRecordCount != recordToExportCount) || processingDataFileIndex != fileToExportCount)
            {
                existsExportFileList.ForEach(exportFileFullName => File.Delete(exportFileFullName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits recordCount across exportFileCount output files, each covering up to
        /// RecordCountInFile records, and writes them in parallel with at most
        /// MaxDegreeOfParallelism workers.
        /// </summary>
        private static void exportListupDataFile(string exportFileNamePrefix, ListupReportFiles listupReportFiles, ExportSettingsForm exportSettingsForm, int recordCount, Func<bool> abortConsiderFunc, Action incrementExportedCountAction)
        {
            XmlDocument listupDataXmlDocument = new XmlDocument();
            listupDataXmlDocument.Load(listupReportFiles.ListupDataXmlFileInfo.FullName);
            XmlElement columnsElement = ListupCommandFormProcessor.GetColumnsElement(listupDataXmlDocument, false);

            string pageViewType = columnsElement.GetAttribute("pageViewType");
            if (string.IsNullOrEmpty(pageViewType))
            {
                pageViewType = "tableView";
            }
            // Landscape applies only when the attribute is exactly "landscape"; any other value
            // gives portrait.
            bool isLandscape = (columnsElement.GetAttribute("pageOrientation") == "landscape");

            int exportFileCount = exportSettingsForm.GetExportFileCount(recordCount);
            try
            {
                // Parallel.For bodies run on pool threads that need not carry the caller's
                // culture, so it is captured here and applied in each body to keep formatting and
                // resources consistent.
                CultureInfo currentThreadCulture = Thread.CurrentThread.CurrentCulture;
                CultureInfo currentThreadUICulture = Thread.CurrentThread.CurrentUICulture;
                Parallel.For(0, exportFileCount, new ParallelOptions() { MaxDegreeOfParallelism = exportSettingsForm.MaxDegreeOfParallelism },
                    splitFileIndex =>
                    {
                        Thread.CurrentThread.CurrentCulture = currentThreadCulture;
                        Thread.CurrentThread.CurrentUICulture = currentThreadUICulture;

                        // splitFileIndex + 1 makes the file numbers passed for naming start at 1.
                        string exportFileName = exportSettingsForm.GetExportFileFullName(exportFileNamePrefix, splitFileIndex + 1, exportFileCount);
                        // Each split gets its own reader, so parallel workers never share one; it
                        // is disposed once that split is written.
                        using (RecordReader recordReader = listupReportFiles.CreateRecordReader(exportSettingsForm.IsBatchFormatSelected))
                        {
                            // FilterIndex 1 selects the batch column set (ModeCoverageBatch
                            // columns); any other index keeps the columns not marked invisible.
                            ReportExporter reportExporter = createReportExporter(listupDataXmlDocument, recordReader, CreateRecordsDataGridViewColumnList(listupDataXmlDocument, exportSettingsForm.FilterIndex == 1), pageViewType, isLandscape, exportSettingsForm.FilterIndex, false, listupReportFiles);
                            // The record range is inclusive. With RecordCountInFile 1000 and
                            // recordCount 2500, split 2 covers 2000 to min(3000, 2500) - 1 = 2499.
                            reportExporter.SetSplitParameters(splitFileIndex, exportFileCount, splitFileIndex * exportSettingsForm.RecordCountInFile, Math.Min((splitFileIndex + 1) * exportSettingsForm.RecordCountInFile, recordCount) - 1, exportSettingsForm.XpsPageCountInDocumentSequence);
                            reportExporter.WriteReportFile(exportFileName, abortConsiderFunc, incrementExportedCountAction);
                        }
                    });
            }
            catch (AggregateException ax)
            {
                // Rethrows the first inner exception, so callers see the failing writer's
                // exception type instead of AggregateException.
                throw ax.InnerExceptions[0];
            }
        }
        #endregion

        private void Initialize(ListupReportFiles sourceListupReportFiles)
        {
            base.Font = CommandForm.GetControlFont(this);
            statusStrip.Font = CommandForm.GetControlFont(statusStrip);
            ControlUtil.RegisterXmatCommonBehaviorEventHandlerToContols(this);
            recordsSplitContainer.Panel2Collapsed = true;

            // Whatever GetReportFileNameNombre returns is wrapped in parentheses; the same string
            // is passed to the copy and appended to the window title.
            string titleAppendixString = string.Format("({0})", XMAT.CommandProcessors.ListupCommandFormProcessor.GetReportFileNameNombre(XMAT.CommandProcessors.ListupCommandFormProcessor.ListupReportFilesDirectoryInfo, CommandName));
            // Everything after this line reads the copy, never sourceListupReportFiles.
            this.copiedListupReportFiles = ListupReportFiles.CopyAndCreate(sourceListupReportFiles, CommandName, titleAppendixString);

            // ビュー再生用ファイルを破壊されないようにするための前処理。
            DataXmlDocument = new XmlDocument();
            DataXmlDocument.Load(copiedListupReportFiles.ListupDataXmlFileInfo.FullName);
            regularColumnsElement = DataXmlDocument.DocumentElement.SelectSingleNode("columns") as XmlElement;
            altColumnsElement = DataXmlDocument.DocumentElement.SelectSingleNode("altColumns") as XmlElement;

            this.listupRecordCount = ListupCommandFormProcessor.GetListupRecordCount(DataXmlDocument, false);
            XmlElement cancelInfoElement = DataXmlDocument.DocumentElement.SelectSingleNode("status") as XmlElement;
            // The data XML must contain a status element; its text alone decides the cancelled
            // state.
            this.isCancelledListupData = cancelInfoElement.InnerText == XMAT.Properties.Resources.DataStatusCancelEnd;
            if (isCancelledListupData)
            {
                toolStripStatusLabel.Text = XMAT.Properties.Resources.Listup_CannotExportBecauseCancelled;
            }

            // FileInfo.OpenRead opens with read-only sharing, so this handle keeps the copied data
            // file from being deleted until FormClosed closes it.
            FileStream fileStreamForPreventDelete = copiedListupReportFiles.ListupDataXmlFileInfo.OpenRead();
            this.FormClosed += delegate(object sender, FormClosedEventArgs e) { fileStreamForPreventDelete.Close(); };

            // The title is the command name, then the Listup_Cancelled text in parentheses when
            // cancelled, then " Listup Report" and the appendix.
            string windowText = string.Format("{0}{1} Listup Report{2}", CommandName, isCancelledListupData ? string.Format("({0})", Properties.Resources.Listup_Cancelled) : string.Empty, titleAppendixString);
            this.Name = windowText;
            this.Text = windowText;

            this.recordReader = copiedListupReportFiles.CreateRecordReader(false);

            this.regularRecordDataGridViewColumnList = new List<RecordDataGridViewColumn>();
            int columnIndex = 0;
            // This TreeView only supplies a node collection for the column builder; its nodes are
            // discarded.
            TreeView workColumnTreeView = new TreeView();
            foreach (XmlNode childColumnsElement in regularColumnsElement.ChildNodes)
            {
                // columnIndex is passed by ref, so numbering continues across child column groups
                // instead of restarting at 0.
                regularRecordDataGridViewColumnList.AddRange(createRecordsDataGridViewColumnList(childColumnsElement.ChildNodes, ref columnIndex, string.Empty, string.Empty, workColumnTreeView.Nodes));
            }

            // Must run after listupRecordCount is set, because it uses that count as the grid's
            // RowCount.
            initializeRecordsControls();

            List<RecordDataGridViewColumn> visibleColumnList = new List<RecordDataGridViewColumn>();
            foreach (RecordDataGridViewColumn column in recordsDataGridView.Columns)
            {
                // The XPath excludes a column when it or any ancestor element has visible="false".
                if (column.ColumnElement.SelectNodes("ancestor-or-self::*/@visible[.='false']").Count == 0)
                {
                    visibleColumnList.Add(column);
                }
            }

            XmlElement columnsElement = ListupCommandFormProcessor.GetColumnsElement(this.DataXmlDocument, false);
            this.initializeElementHostController(visibleColumnList, columnsElement);

            // Debug mode ignores the inhibit attribute, so batch export stays allowed there.
            this.IsInhibitBatchExport = (MainForm.IsDebugFunctionEnabled == false) && (DataXmlDocument.DocumentElement.GetAttribute("inihbitBatchExport") == "true");
            this.XpsPageViewType = columnsElement.GetAttribute("pageViewType");
            if(this.XpsPageViewType.Length == 0)
            {
                this.XpsPageViewType = "tableView";
            }

            // Sends TVM_GETIMAGELIST with TVSIL_STATE to get the tree view's state image list,
            // which holds the checkbox images, and registers a handler for the tree view's
            // Disposed event.
            this.recordColumnsDisplaySettingsTreeView_CheckBoxesImageListHandle = WindowMessage.SendMessage(this.recordColumnsDisplaySettingsTreeView.Handle, TVM_GETIMAGELIST, new IntPtr(TVSIL_STATE), IntPtr.Zero);
            this.recordColumnsDisplaySettingsTreeView.Disposed += new EventHandler(recordColumnsDisplaySettingsTreeView_Disposed);

            // Collects every item under the menu strip, including nested drop-down items.
            this.toolStripItemList = ControlUtil.GetAllDescendantToolStripItems(menuStrip);
        }

        /// <summary>
        /// Public and static so the exporter can build columns without a form. forBatch selects
        /// both the columns element and the filter: batch keeps ModeCoverageBatch columns, and
        /// non-batch drops columns hidden by a visible="false" attribute on themselves or an
        /// ancestor. Document order is preserved.
        /// </summary>
        public static List<RecordDataGridViewColumn> CreateRecordsDataGridViewColumnList(XmlDocument listupDataXmlDocument, bool forBatch)
        {
            List<RecordDataGridViewColumn> regularRecordDataGridViewColumnList = new List<RecordDataGridViewColumn>();
            int columnIndex = 0;

            XmlElement columnsElement = XMAT.CommandProcessors.ListupCommandFormProcessor.GetColumnsElement(listupDataXmlDocument, forBatch);
            foreach (XmlNode childColumnsElement in columnsElement.ChildNodes)
            {
                regularRecordDataGridViewColumnList.AddRange(createRecordsDataGridViewColumnList(childColumnsElement.ChildNodes, ref columnIndex, string.Empty, string.Empty, new TreeView().Nodes));
            }
            Predicate<RecordDataGridViewColumn> wherePredicate;
            if (forBatch)
            {
                wherePredicate = column => { return column.ModeCoverageBatch; };
            }
            else
            {
                wherePredicate = column => { return column.ColumnElement.SelectNodes("ancestor-or-self::*/@visible[.='false']").Count == 0; };
            }
            return regularRecordDataGridViewColumnList.Where(column => wherePredicate(column)).ToList();
        }

        private void ListupReportForm_Shown(object sender, EventArgs e)
        {
            // Splits the records area evenly between its two panels.
            recordsSplitContainer.SplitterDistance = recordsSplitContainer.Width / 2;

            // Up to 1000 columns, Ctrl+R is bound to automatic resizing and a DisplayedCells
            // resize runs now; from 1001 columns, Ctrl+R goes to the manual resize item and no
            // resize runs.
            if (recordsDataGridView.Columns.Count <= 1000)
            {
                autoResizeRecordColumnsToolStripMenuItem.ShortcutKeys = Keys.R | Keys.Control;
                autoResizeRecordColumnsToolStripMenuItem.Visible = true;
                autoResizeRecordColumnsToolStripMenuItem.Enabled = true;
                recordsDataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
            else
            {
                // 一括カラム調整は使用できない
                resizeRecordColumnsToolStripMenuItem.ShortcutKeys = Keys.R | Keys.Control;
                resizeRecordColumnsToolStripMenuItem.Visible = true;
                resizeRecordColumnsToolStripMenuItem.Enabled = true;
            }

            this.recordsDataGridView.Focus();
        }

        private void ListupReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while the abort-export button is visible.
            e.Cancel = this.abortExportingToolStripButton.Visible;
        }

        private void ListupReportForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the record reader opened in Initialize.
            this.recordReader.Dispose();
            if (this.exportSettingsForm != null)
            {
                this.exportSettingsForm.Dispose();
            }
        }

        #region レコードの表示関連

        /// <summary>
        /// Builds the displayed grid columns and fills the settings tree's first root node with
        /// them, then sizes the header and rows.
        /// </summary>
        private void initializeRecordsControls()
        {
            this.recordsDataGridView.GridColor = recordsDataGridViewCellBorderPen.Color;
            this.recordsDataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            this.recordsDataGridView.DefaultCellStyle.SelectionBackColor = XColors.ActiveControlBackColor;
            this.recordsDataGridView.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.recordsDataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(this.recordsDataGridView.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);

            int columnIndex = 0;
            // Uses altColumns when the document has one, otherwise the regular columns.
            foreach (XmlNode childColumnsElement in (altColumnsElement ?? regularColumnsElement).ChildNodes)
            {
                foreach (RecordDataGridViewColumn column in createRecordsDataGridViewColumnList(childColumnsElement.ChildNodes, ref columnIndex, string.Empty, string.Empty, this.recordColumnsDisplaySettingsTreeView.Nodes[0].Nodes))
                {
                    this.recordsDataGridView.Columns.Add(column);
                }
            }

            this.recordColumnsDisplaySettingsTreeView.Nodes[0].Expand();

            // Only visible columns count toward the header line count, but every column is
            // initialized with the grid's Graphics.
            int columnHeaderLineCountMax = 1;
            using (Graphics g = this.recordsDataGridView.CreateGraphics())
            {
                foreach (DataGridViewColumn column in this.recordsDataGridView.Columns)
                {
                    RecordDataGridViewColumn recordColumn = (RecordDataGridViewColumn)column;
                    if (column.Visible)
                    {
                        columnHeaderLineCountMax = Math.Max(columnHeaderLineCountMax, recordColumn.ShortNameLabelTextList.Count);
                    }
                    recordColumn.Initialize(g);
                }
            }

            // With a 12-pixel font and three header lines, the height is (12 + 4) * 3 + 1 = 49; a
            // single line gives 16 + 2 = 18.
            this.recordsDataGridView.ColumnHeadersHeight = (this.recordsDataGridView.DefaultCellStyle.Font.Height + 4) * columnHeaderLineCountMax + (((columnHeaderLineCountMax == 1) ? 2 : 1));
            this.recordsDataGridView.RowCount = this.listupRecordCount;
            this.recordsRowCountLabel.Text = " / " + this.recordsDataGridView.RowCount;
            // The row-number control's maximum matches the row count.
            this.currentRowIndexNumericUpDown.Maximum = this.recordsDataGridView.RowCount;

            // Searches start in partial-match mode.
            this.findMethodComboBox.SelectedIndex = (int)FindMethod.PartialMatch;
        }

        #endregion

        #region TreeNodeをクリック（値をクリック）したときの、チェックボックスの選択動作

        #region TreeView Checkbox image

        /// <summary>
        /// Imported from comctl32 to destroy an image list given its handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("comctl32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool ImageList_Destroy(IntPtr hImageList);

        /// <summary>
        /// Set in Initialize from the tree view's state image list.
        /// </summary>
        private IntPtr recordColumnsDisplaySettingsTreeView_CheckBoxesImageListHandle;
        private const uint TV_FIRST = 0x1100;
        /// <summary>
        /// Evaluates to 0x1108, the tree-view message that returns one of the control's image
        /// lists.
        /// </summary>
        private const uint TVM_GETIMAGELIST = TV_FIRST + 8;
        /// <summary>
        /// Selects the state image list in TVM_GETIMAGELIST.
        /// </summary>
        private const int TVSIL_STATE = 2;

        #endregion TreeView Checkbox image
        #endregion

        #region Grid 選択時に1文字ずつ移動
        DataGridViewCell lastCurrentCell;
        #endregion
    }
}
