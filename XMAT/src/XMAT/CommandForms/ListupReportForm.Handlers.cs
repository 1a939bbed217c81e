/*
 * Builds the record grid's columns and a matching check tree from the column XML, exports records
 * to files on worker threads, hosts the optional WPF views, and handles record navigation, search
 * and column visibility. Column building walks the XML recursively with one counter passed by ref,
 * so each column learns where its visible flag and value sit in a record's field array.
 * getCellValue later reads those positions both for display and for find. Export takes its
 * settings from a modal dialog, then a BackgroundWorker runs Parallel.For over the split files
 * while a UI timer polls a shared record counter and the abort flag. The tree's check handlers
 * keep parents, children and column visibility in step, and a flag guards against reentry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using XMAT.CommandProcessors;
using XMAT.Properties;

namespace XMAT.CommandForms
{
    /// <summary>
    /// The interactive half of the listup report window: the handlers that InitializeComponent
    /// wires, the record columns, the exporter choice and the WPF views.
    /// </summary>
    public partial class ListupReportForm : Form, IFormSettingsStorable
    {
        /// <summary>
        /// The order of the items of findMethodComboBox.
        /// </summary>
        private enum FindMethod
        {
            /// <summary>
            /// find casts findMethodComboBox.SelectedIndex to this enum, so the order of these
            /// values must match the combo items. Any index outside them, including -1 for no
            /// selection, falls to the default branch, which is the partial match.
            /// </summary>
            ExactMatch,
            PartialMatch,
            ForwardMatch,
            BackwardMatch
        }

        /// <summary>
        /// The record form view, the condition view and the XPS exports are WPF. Where WPF is not
        /// installed (Mono) the two views stay empty panels and only the WinForms jobs are offered.
        /// </summary>
        private static readonly bool isWpfAvailable = isAssemblyLoadable("WindowsFormsIntegration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");

        /// <summary>
        /// The abort button and the export start write this on the UI thread, and the export
        /// threads poll it through a lambda, so it is volatile to make each poll see the latest
        /// value.
        /// </summary>
        private volatile bool isExportAborted;
        /// <summary>
        /// Set while AfterCheck changes other nodes' Checked, so the BeforeCheck and AfterCheck
        /// events raised by those changes return at once instead of recursing or cancelling.
        /// </summary>
        private bool isTreeNodeCheckChanging;

        /// <summary>
        /// One settings file for every report window of the same command; Name also carries the
        /// report number, which changes each time.
        /// </summary>
        public string FormSettingsID
        {
            get { return string.Format("{0} Listup Report", CommandName); }
        }

        /// <summary>
        /// Each call adds another Click handler, so calling it twice runs the action twice per
        /// click. The separator copies the visibility that the window placement item has at the
        /// time of the call and is not updated later.
        /// </summary>
        public void SetCommandNameInputMenuItemAction(Action action)
        {
            this.commandNameInputMenuItem.Click += delegate(object sender, EventArgs e) { action(); };
            this.commandNameInputMenuItem.Visible = true;
            this.commandNameInputMenuItem.Enabled = true;
            this.windowToolStripSeparator.Visible = this.windowPlacementMenuStripItem.Visible;
            this.windowToolStripMenuItem.Visible = true;
        }

        #region レコード列の作成

        /// <summary>
        /// A raw (pre-display) field follows the visible flag for these controls, as
        /// ListupCommandFormProcessor writes the records: the value, then its display text.
        /// </summary>
        public static bool HasRawField(XmlElement column)
        {
            // Returns true when the column writes two fields after its visible flag instead of
            // one, and createRecordDataGridViewColumn advances the field counter by 2 or 1 to
            // match. dec counts only with zeroPadding="true" and text only with password="true".
            // Any other control type, including an empty one, has no raw field.
            switch (column.GetAttribute("controlType"))
            {
                case "select":
                case "checkBox":
                case "colorBox":
                case "subnetMask":
                case "date":
                case "maid":
                    return true;
                case "dec":
                    return column.GetAttribute("zeroPadding") == "true";
                case "text":
                    return column.GetAttribute("password") == "true";
                default:
                    return false;
            }
        }

        /// <summary>
        /// Walks the column elements in the order the records file holds their fields: every
        /// element has a visible flag (T/F) first, containers then hold their children, grids their
        /// rows. One tree node stands for each element with a controlType, so the tree has the depth
        /// of the column header labels.
        /// </summary>
        private static IEnumerable<RecordDataGridViewColumn> createRecordsDataGridViewColumnList(XmlNodeList columnNodeList, ref int fieldIndex, string shortNameRowIndex, string regularNameRowIndex, TreeNodeCollection treeNodeCollection)
        {
            List<RecordDataGridViewColumn> columnList = new List<RecordDataGridViewColumn>();
            foreach (XmlNode columnNode in columnNodeList)
            {
                XmlElement columnElement = (XmlElement)columnNode;
                // Every element, even one without a controlType, uses one field for its visible
                // flag. The index is taken before the skip below so the counter stays aligned with
                // the record layout.
                int tsvFieldStartIndex = fieldIndex++;
                string controlType = columnElement.GetAttribute("controlType");
                // An element without a controlType gets no tree node and no column, and its
                // children are not walked.
                if (string.IsNullOrEmpty(controlType))
                {
                    continue;
                }

                // The node label is the short name, with "[row]" appended when a grid passes a row
                // index down, e.g. "Name[2]".
                TreeNode treeNode = createColumnTreeNode(columnElement, columnElement.GetAttribute("shortNameLabelText"), shortNameRowIndex);
                treeNodeCollection.Add(treeNode);
                switch (controlType)
                {
                    // Pure containers: after their visible flag they add no column of their own,
                    // only their children's columns, with the children's nodes nested under this
                    // node.
                    case "group":
                    case "page":
                    case "cdnGrid":
                        columnList.AddRange(createRecordsDataGridViewColumnList(columnElement.ChildNodes, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode.Nodes));
                        break;

                    // These have a value column of their own, always with a raw field, which is
                    // followed in the record by the fields of their children.
                    case "selectGroup":
                    case "checkBoxGroup":
                        columnList.Add(createRecordDataGridViewColumn(columnElement, tsvFieldStartIndex, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode, true));
                        columnList.AddRange(createRecordsDataGridViewColumnList(columnElement.ChildNodes, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode.Nodes));
                        break;

                    case "tab":
                        // A tab that validates all pages has no value fields of its own.
                        if (columnElement.GetAttribute("validateAllPages") != "true")
                        {
                            columnList.Add(createRecordDataGridViewColumn(columnElement, tsvFieldStartIndex, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode, true));
                        }
                        columnList.AddRange(createRecordsDataGridViewColumnList(columnElement.ChildNodes, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode.Nodes));
                        break;

                    case "grid":
                        // The records hold maxRowCount rows of the grid's columns.
                        XmlNodeList gridColumnNodeList = columnElement.SelectSingleNode("columns").ChildNodes;
                        // maxRowCount is parsed on every loop test and must hold an integer. The
                        // loop nests rows outside and columns inside, so grid columns A and B with
                        // maxRowCount 2 give A[1], B[1], A[2], B[2].
                        for (int rowIndex = 0; rowIndex < int.Parse(columnElement.GetAttribute("maxRowCount")); rowIndex++)
                        {
                            // Each row adds its nodes to the same grid node, so the tree lists the
                            // repeated cells side by side under it.
                            columnList.AddRange(createRecordsDataGridViewColumnList(gridColumnNodeList, ref fieldIndex, (rowIndex + 1).ToString(), (rowIndex + 1).ToString(), treeNode.Nodes));
                        }
                        break;

                    case "horizontalGrid":
                        // Column by column, each over all rows.
                        int showRowOffset = columnElement.GetAttribute("showRowIndex") == "from0" ? 0 : 1;
                        // The row count comes from the number of rows/row elements, not from an
                        // attribute.
                        int rowCount = columnElement.SelectNodes("rows/row").Count;
                        // This is the opposite nesting to grid: with columns A and B and two rows
                        // numbered from 1, the order is A[1], A[2], B[1], B[2].
                        foreach (XmlElement gridColumnElement in columnElement.SelectNodes("columns/*"))
                        {
                            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                            {
                                // "self::*" selects the column element alone, so the recursive
                                // walk treats it as a one-item list and it uses its own visible
                                // flag again for each row.
                                columnList.AddRange(createRecordsDataGridViewColumnList(gridColumnElement.SelectNodes("self::*"), ref fieldIndex, (rowIndex + showRowOffset).ToString(), (rowIndex + showRowOffset).ToString(), treeNode.Nodes));
                            }
                        }
                        break;

                    case "range":
                        // Start and end each have a visible flag and a value; a select range also
                        // has the raw value.
                        bool isSelectRange = ((XmlElement)columnElement.FirstChild).GetAttribute("controlType") == "select";
                        // Only the first and last children are used. Any middle children are
                        // neither shown nor counted in the field index. Each used child lays out a
                        // visible flag, then a raw value for a select range, then the value.
                        foreach (XmlElement rangeChildElement in new XmlElement[] { (XmlElement)columnElement.FirstChild, (XmlElement)columnElement.LastChild })
                        {
                            // A child named "start" takes the Range_Start label and any other
                            // child the Range_End label.
                            TreeNode rangeChildTreeNode = createColumnTreeNode(rangeChildElement, rangeChildElement.Name == "start" ? Resources.Range_Start : Resources.Range_End, shortNameRowIndex);
                            treeNode.Nodes.Add(rangeChildTreeNode);
                            // The child's visible flag is counted here, because these children do
                            // not pass through the recursive walk that would otherwise count it.
                            int rangeChildFieldStartIndex = fieldIndex++;
                            columnList.Add(createRecordDataGridViewColumn(rangeChildElement, rangeChildFieldStartIndex, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, rangeChildTreeNode, isSelectRange));
                        }
                        break;

                    case "tableGrid":
                        // Each child is a row whose short and regular labels become the suffix for
                        // its cells. The row elements themselves take no field and no tree node,
                        // because only their children are walked.
                        foreach (XmlElement rowElement in columnElement.ChildNodes)
                        {
                            columnList.AddRange(createRecordsDataGridViewColumnList(rowElement.ChildNodes, ref fieldIndex, rowElement.GetAttribute("shortNameLabelText"), rowElement.GetAttribute("regularNameLabelText"), treeNode.Nodes));
                        }
                        break;

                    default:
                        // A leaf control takes one value column, with a raw field when HasRawField
                        // says so.
                        columnList.Add(createRecordDataGridViewColumn(columnElement, tsvFieldStartIndex, ref fieldIndex, shortNameRowIndex, regularNameRowIndex, treeNode, HasRawField(columnElement)));
                        break;
                }
            }
            return columnList;
        }

        private static TreeNode createColumnTreeNode(XmlElement columnElement, string labelText, string rowIndex)
        {
            // Without a row index the label stands alone. The node starts checked unless the
            // element or any of its ancestors carries visible="false", so a hidden group hides
            // every column beneath it.
            TreeNode treeNode = new TreeNode(string.IsNullOrEmpty(rowIndex) ? labelText : string.Format("{0}[{1}]", labelText, rowIndex));
            // Checked before the node joins the tree view, so no check event is raised.
            treeNode.Checked = columnElement.SelectNodes("ancestor-or-self::*/@visible[.='false']").Count == 0;
            return treeNode;
        }

        /// <summary>
        /// The value field follows the visible flag, after the raw field when there is one.
        /// </summary>
        private static RecordDataGridViewColumn createRecordDataGridViewColumn(XmlElement columnElement, int tsvFieldStartIndex, ref int fieldIndex, string shortNameRowIndex, string regularNameRowIndex, TreeNode treeNode, bool hasRawField)
        {
            // The column gets its visible-flag position and whether a raw field follows. The Tag
            // link lets the tree check handlers find the column to show or hide.
            RecordDataGridViewColumn column = new RecordDataGridViewColumn(columnElement, tsvFieldStartIndex, shortNameRowIndex, regularNameRowIndex, treeNode, hasRawField);
            treeNode.Tag = column;
            // Moves the shared counter past the raw and value fields. For example, a visible flag
            // at 10 leaves the counter at 11; a raw field at 11 and a value at 12 then leave it at
            // 13 for the next element.
            fieldIndex += hasRawField ? 2 : 1;
            return column;
        }

        #endregion

        #region エクスポート

        /// <summary>
        /// ExportSettingsForm lists Batch, CSV, XPS, OpLog and Data, then (PCPro_Test only) TSV and
        /// the six XPS views; without batch export every index is one lower.
        /// </summary>
        private static ReportExporter createReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, string pageViewType, bool isLandscape, int filterIndex, bool isInhibitBatchExport, ListupReportFiles listupReportFiles)
        {
            // Without batch export the dialog has no Batch entry, so the first entry is CSV and
            // its filterIndex 1 is shifted to 2. Otherwise filterIndex 1 means Batch. The numbers
            // start at 1.
            int fileTypeNumber = isInhibitBatchExport ? filterIndex + 1 : filterIndex;
            switch (fileTypeNumber)
            {
                case 1:
                    return new BatchTableTextReportExporter(listupDataXmlDocument, recordReader, columnList);
                case 2:
                    return new TableTextReportExporter(listupDataXmlDocument, recordReader, columnList, TextReportExporter.TextFileTypes.CommaSeparatedValuesForExcel);
                case 3:
                    // The regular XPS entry uses the window's page view type and the orientation
                    // taken from the columns element.
                    return createXpsReportExporter(listupDataXmlDocument, recordReader, columnList, pageViewType, isLandscape);
                case 4:
                    return new OpLogTextReportExporter(listupDataXmlDocument, recordReader, columnList, TextReportExporter.TextFileTypes.Text);
                case 5:
                    return new PackageReportExporter(listupDataXmlDocument, recordReader, columnList, listupReportFiles);
                case 6:
                    return new TableTextReportExporter(listupDataXmlDocument, recordReader, columnList, TextReportExporter.TextFileTypes.TabSeparatedValues);
                // Each pair of test entries is portrait then landscape: 7 and 8 are the table
                // view, 9 and 10 the form view, 11 and 12 the text view.
                case 7:
                case 8:
                    return createXpsReportExporter(listupDataXmlDocument, recordReader, columnList, "tableView", fileTypeNumber == 8);
                case 9:
                case 10:
                    return createXpsReportExporter(listupDataXmlDocument, recordReader, columnList, "formView", fileTypeNumber == 10);
                case 11:
                case 12:
                    return createXpsReportExporter(listupDataXmlDocument, recordReader, columnList, "textView", fileTypeNumber == 12);
                // Any number outside 1 to 12 throws. For example, filterIndex 12 with batch export
                // inhibited becomes 13.
                default:
                    throw new ArgumentOutOfRangeException("filterIndex");
            }
        }

        /// <summary>
        /// Kept apart so that the text exports are compiled without loading WPF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ReportExporter createXpsReportExporter(XmlDocument listupDataXmlDocument, RecordReader recordReader, List<RecordDataGridViewColumn> columnList, string pageViewType, bool isLandscape)
        {
            // Any page view type other than formView or textView, including null, falls to the
            // table view.
            PageOrientation pageOrientation = isLandscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            switch (pageViewType)
            {
                case "formView":
                    return new FormViewXpsReportExporter(listupDataXmlDocument, recordReader, columnList, pageOrientation);
                case "textView":
                    return new TextViewXpsReportExporter(listupDataXmlDocument, recordReader, columnList, pageOrientation);
                default:
                    return new TableViewXpsReportExporter(listupDataXmlDocument, recordReader, columnList, pageOrientation);
            }
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.export(false);
        }

        /// <summary>
        /// Runs the same export, then opens the first written file once the export completes
        /// without error or abort.
        /// </summary>
        private void exportAndOpenFileInRelatedApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.export(true);
        }

        private void abortExportingToolStripButton_Click(object sender, EventArgs e)
        {
            // This only raises the flag. The workers stop at their next poll, and
            // RunWorkerCompleted reports the abort. The button stays disabled until the next
            // export enables it again.
            this.isExportAborted = true;
            this.abortExportingToolStripButton.Enabled = false;
            this.toolStripStatusLabel.Text = Resources.ExportStatusAborting;
        }

        /// <summary>
        /// Writes the export files on a worker thread, split as the settings say, while the status
        /// bar shows the progress and the abort button. The batch format takes the regular records
        /// and their batch columns; the others the records and columns this window shows.
        /// </summary>
        private void export(bool opensFileInRelatedApplication)
        {
            // Export is refused while the listup data is marked as cancelled.
            if (this.isCancelledListupData)
            {
                MessageDialog.ShowWarning(this, Resources.Listup_CannotExportBecauseCancelled, this.Text);
                return;
            }

            // The settings dialog is created once and reused, so its choices carry over between
            // exports from this window.
            if (this.exportSettingsForm == null)
            {
                this.exportSettingsForm = new ExportSettingsForm(this);
            }
            if (this.exportSettingsForm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            bool isBatchFormat = this.exportSettingsForm.IsBatchFormatSelected;
            // The batch format uses the regular columns marked for batch coverage. The other
            // formats use a new list from CreateRecordsDataGridViewColumnList with false.
            List<RecordDataGridViewColumn> columnList = isBatchFormat ? this.regularRecordDataGridViewColumnList.Where(column => column.ModeCoverageBatch).ToList() : CreateRecordsDataGridViewColumnList(this.DataXmlDocument, false);
            // Any value other than "landscape", including a missing attribute, gives portrait.
            bool isLandscape = ListupCommandFormProcessor.GetColumnsElement(this.DataXmlDocument, false).GetAttribute("pageOrientation") == "landscape";
            int filterIndex = this.exportSettingsForm.FilterIndex;
            int recordCountInFile = this.exportSettingsForm.RecordCountInFile;
            int xpsPageCountInDocumentSequence = this.exportSettingsForm.XpsPageCountInDocumentSequence;
            // Batch export counts the regular records; the other formats count the listup records
            // this window shows.
            this.recordCountToExport = isBatchFormat ? ListupCommandFormProcessor.GetListupRegularRecordCount(this.DataXmlDocument) : this.listupRecordCount;
            this.exportedRecordCount = 0;
            this.isExportAborted = false;
            int exportFileCount = this.exportSettingsForm.GetExportFileCount(this.recordCountToExport);
            // All file names are built up front, numbered from 1, so each parallel job picks its
            // own name by split index.
            List<string> exportFileNameList = Enumerable.Range(0, exportFileCount).Select(splitFileIndex => this.exportSettingsForm.GetExportFileFullName(this.exportSettingsForm.FileNamePrefix, splitFileIndex + 1, exportFileCount)).ToList();
            ParallelOptions parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = this.exportSettingsForm.MaxDegreeOfParallelism };

            // Records each tool strip item's enabled state before disabling them all, so
            // completion restores exactly that state instead of enabling everything.
            Dictionary<ToolStripItem, bool> toolStripItemEnabledDictionary = this.toolStripItemList.ToDictionary(toolStripItem => toolStripItem, toolStripItem => toolStripItem.Enabled);
            this.toolStripItemList.ForEach(toolStripItem => toolStripItem.Enabled = false);
            // A WinForms timer ticks on the UI thread, so it can set the label directly. Every 500
            // ms it shows the counters that the workers update.
            System.Windows.Forms.Timer progressTimer = new System.Windows.Forms.Timer() { Interval = 500 };
            progressTimer.Tick += delegate(object timerSender, EventArgs timerEventArgs)
            {
                this.toolStripStatusLabel.Text = string.Format("{0} {1} / {2} {3}", Resources.ExportStatusDoing, this.exportedRecordCount, this.recordCountToExport, Resources.Listup_Records);
            };

            // The writers run on pool threads, which take this thread's cultures as exportListupDataFile does.
            CultureInfo currentThreadCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo currentThreadUICulture = Thread.CurrentThread.CurrentUICulture;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate(object workerSender, DoWorkEventArgs workerArgs)
            {
                try
                {
                    // Runs one job per split file, at most MaxDegreeOfParallelism at a time. Each
                    // job takes a RecordReader from CreateRecordReader and disposes it when its
                    // file is written.
                    Parallel.For(0, exportFileCount, parallelOptions, splitFileIndex =>
                    {
                        Thread.CurrentThread.CurrentCulture = currentThreadCulture;
                        Thread.CurrentThread.CurrentUICulture = currentThreadUICulture;
                        using (RecordReader recordReader = this.copiedListupReportFiles.CreateRecordReader(isBatchFormat))
                        {
                            ReportExporter reportExporter = createReportExporter(this.DataXmlDocument, recordReader, columnList, this.XpsPageViewType, isLandscape, filterIndex, this.IsInhibitBatchExport, this.copiedListupReportFiles);
                            // File i covers records from i*recordCountInFile through
                            // min((i+1)*recordCountInFile, total) - 1, both ends inclusive. With
                            // 2500 records and 1000 per file, index 2 covers 2000 to 2499.
                            reportExporter.SetSplitParameters(splitFileIndex, exportFileCount, splitFileIndex * recordCountInFile, Math.Min((splitFileIndex + 1) * recordCountInFile, this.recordCountToExport) - 1, xpsPageCountInDocumentSequence);
                            // The exporter polls the abort lambda and calls the increment callback
                            // once per record. Interlocked keeps the shared count exact across
                            // files written in parallel.
                            reportExporter.WriteReportFile(exportFileNameList[splitFileIndex], () => this.isExportAborted, () => { Interlocked.Increment(ref this.exportedRecordCount); });
                        }
                    });
                }
                catch (AggregateException ax)
                {
                    // Only the first inner exception is rethrown, so the completion handler shows
                    // that message rather than the aggregate wrapper's.
                    throw ax.InnerExceptions[0];
                }
            };
            // This runs on the UI thread after DoWork ends, whether the work finished, threw or
            // was aborted.
            worker.RunWorkerCompleted += delegate(object workerSender, RunWorkerCompletedEventArgs completedArgs)
            {
                progressTimer.Stop();
                progressTimer.Dispose();
                this.abortExportingToolStripButton.Visible = false;
                this.toolStripItemList.ForEach(toolStripItem => toolStripItem.Enabled = toolStripItemEnabledDictionary[toolStripItem]);
                if (completedArgs.Error != null)
                {
                    this.toolStripStatusLabel.Text = Resources.Listup_FailedInExport;
                    MessageDialog.ShowError(this, string.Format("{0}\n\n{1}", Resources.Listup_FailedInExport, completedArgs.Error.Message), this.Text);
                    return;
                }
                // A count short of the total is reported as aborted even when the flag was not
                // set.
                if (this.isExportAborted || this.exportedRecordCount != this.recordCountToExport)
                {
                    this.toolStripStatusLabel.Text = Resources.ExportStatusAborted;
                    return;
                }
                this.toolStripStatusLabel.Text = Resources.ExportStatusDone;
                if (opensFileInRelatedApplication)
                {
                    try
                    {
                        // Only the first split file is opened. A Win32Exception from opening it is
                        // shown as an error and does not change the status.
                        Util.FileHandler.ShowFileOrDirectoryInRelatedApplication(new System.IO.FileInfo(exportFileNameList[0]));
                    }
                    catch (Win32Exception ex)
                    {
                        MessageDialog.ShowError(this, ex.Message, this.Text);
                    }
                }
            };

            // The status and abort button are set before RunWorkerAsync, so the abort is available
            // as soon as the workers start.
            this.toolStripStatusLabel.Text = Resources.ExportStatusDoing;
            this.abortExportingToolStripButton.Enabled = true;
            this.abortExportingToolStripButton.Visible = true;
            progressTimer.Start();
            worker.RunWorkerAsync();
        }

        #endregion

        #region WPF のビュー

        /// <summary>
        /// Any exception while loading counts as unavailable, not only a missing assembly.
        /// </summary>
        private static bool isAssemblyLoadable(string assemblyName)
        {
            try
            {
                Assembly.Load(assemblyName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Called by InitializeComponent for the two ElementHost fields.
        /// </summary>
        private static Control createElementHost()
        {
            // Without WPF a plain Panel fills the slot, so the designer code still gets a Control.
            // The ElementHost casts in the methods below rely on WPF being available.
            return isWpfAvailable ? createWpfElementHost() : new Panel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Control createWpfElementHost()
        {
            // NoInlining keeps the ElementHost type out of createElementHost, so the JIT does not
            // need WindowsFormsIntegration when that method runs without WPF.
            return new ElementHost();
        }

        /// <summary>
        /// Called by Initialize. Without WPF the condition view is hidden and the record form view
        /// cannot be chosen.
        /// </summary>
        private void initializeElementHostController(List<RecordDataGridViewColumn> visibleColumnList, XmlElement columnsElement)
        {
            if (isWpfAvailable)
            {
                this.createElementHostController(visibleColumnList, columnsElement);
                return;
            }
            // Without WPF, elementHostController stays null, which the current-cell handler tests
            // before using the record form view.
            this.conditionToolStripMenuItem.Checked = false;
            this.conditionToolStripMenuItem.Enabled = false;
            this.simpleRecordViewToolStripMenuItem.Enabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createElementHostController(List<RecordDataGridViewColumn> visibleColumnList, XmlElement columnsElement)
        {
            // Only "portrait" gives portrait; any other value, including a missing attribute,
            // gives landscape. The condition view is attached once, here.
            this.elementHostController = new ElementHostController(this.DataXmlDocument, this.recordReader, visibleColumnList, (columnsElement.GetAttribute("pageOrientation") == "portrait") ? PageOrientation.Portrait : PageOrientation.Landscape);

            ((ElementHost)this.conditionElementHost).Child = this.elementHostController.ReportConditionUIElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void showRecordFormView(int recordIndex)
        {
            ((ElementHost)this.recordFormViewElementHost).Child = this.elementHostController.CreateRecordFormViewControl(recordIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void indicateRecordFormViewColumn(RecordDataGridViewColumn column)
        {
            this.elementHostController.Indicate(column);
        }

        private void conditionToolStripItem_CheckedChanged(object sender, EventArgs e)
        {
            // The condition view simply follows the menu item's check.
            this.conditionElementHost.Visible = this.conditionToolStripMenuItem.Checked;
        }

        private void simpleRecordViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The record form view and the column tree share the right pane.
            if (this.simpleRecordViewToolStripMenuItem.Checked)
            {
                this.recordColumnsDisplaySettringToolStripMenuItem.Checked = false;
            }
            // The pane layout is applied first, and then the view is filled right away for the
            // current cell. CurrentCellChanged rebuilds it only when the cell changes, so it would
            // not run while the cell stays where it is.
            this.applyRecordsSplitContainerPanel2();
            DataGridViewCell currentCell = this.recordsDataGridView.CurrentCell;
            if (this.simpleRecordViewToolStripMenuItem.Checked && currentCell != null)
            {
                this.showRecordFormView(currentCell.RowIndex);
                this.indicateRecordFormViewColumn((RecordDataGridViewColumn)this.recordsDataGridView.Columns[currentCell.ColumnIndex]);
            }
        }

        private void recordColumnsDisplaySettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.recordColumnsDisplaySettringToolStripMenuItem.Checked)
            {
                this.simpleRecordViewToolStripMenuItem.Checked = false;
            }
            this.applyRecordsSplitContainerPanel2();
        }

        private void applyRecordsSplitContainerPanel2()
        {
            // The handlers above uncheck the other item whenever one is checked. Panel 2 collapses
            // only when neither is checked.
            this.recordColumnsDisplaySettingsTreeView.Visible = this.recordColumnsDisplaySettringToolStripMenuItem.Checked;
            this.recordFormViewElementHost.Visible = this.simpleRecordViewToolStripMenuItem.Checked;
            this.recordsSplitContainer.Panel2Collapsed = !(this.recordColumnsDisplaySettringToolStripMenuItem.Checked || this.simpleRecordViewToolStripMenuItem.Checked);
        }

        #endregion

        #region レコードの表示

        private void recordsDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Column headers are drawn as the tree of their labels.
            if (e.RowIndex == -1 && e.ColumnIndex >= 0)
            {
                ((RecordDataGridViewColumn)this.recordsDataGridView.Columns[e.ColumnIndex]).PaintColumnHeader(e);
                // Handled suppresses the default header painting, which would draw over the custom
                // labels.
                e.Handled = true;
            }
        }

        private void recordsDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // CellValueNeeded is raised only in virtual mode, so every displayed value is fetched
            // on demand from the record reader.
            e.Value = this.getCellValue(e.RowIndex, (RecordDataGridViewColumn)this.recordsDataGridView.Columns[e.ColumnIndex]);
        }

        /// <summary>
        /// A field whose visible flag is not "T" shows nothing, as in the record form view.
        /// </summary>
        private string getCellValue(int rowIndex, RecordDataGridViewColumn column)
        {
            // The whole field array of the record is read for each cell, and it is indexed by the
            // positions fixed when the columns were built.
            string[] fieldArray = this.recordReader.ReadRecordFieldArray(rowIndex);
            return fieldArray[column.VisibleFieldIndex] == "T" ? fieldArray[column.ValueFieldIndex] : string.Empty;
        }

        private void recordsDataGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell currentCell = this.recordsDataGridView.CurrentCell;
            if (currentCell == null)
            {
                return;
            }

            // The up-down shows a one-based row number; setting it selects the same row again.
            this.currentRowIndexNumericUpDown.Value = currentCell.RowIndex + 1;
            if (this.elementHostController != null && this.simpleRecordViewToolStripMenuItem.Checked)
            {
                // The record form view is rebuilt only when the row changes.
                if (this.lastCurrentCell == null || this.lastCurrentCell.RowIndex != currentCell.RowIndex)
                {
                    this.showRecordFormView(currentCell.RowIndex);
                }
                this.indicateRecordFormViewColumn((RecordDataGridViewColumn)this.recordsDataGridView.Columns[currentCell.ColumnIndex]);
            }
            // Stored after the checks, so the next change compares its row against this cell's
            // row.
            this.lastCurrentCell = currentCell;
        }

        private void recordsDataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            // A parent label is centered over all its columns, so it moves with them.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                this.invalidateColumnHeaders();
            }
        }

        private void recordsDataGridView_SizeChanged(object sender, EventArgs e)
        {
            // A size change alters the visible header band, so the whole band is repainted.
            this.invalidateColumnHeaders();
        }

        private void invalidateColumnHeaders()
        {
            // Only the header band, from the top down to ColumnHeadersHeight, is invalidated, not
            // the cells.
            this.recordsDataGridView.Invalidate(new Rectangle(0, 0, this.recordsDataGridView.Width, this.recordsDataGridView.ColumnHeadersHeight));
        }

        /// <summary>
        /// Out-of-range indices are ignored. The current column is kept, else the first visible one.
        /// </summary>
        private void setCurrentCell(int rowIndex)
        {
            if (rowIndex >= this.recordsDataGridView.RowCount || rowIndex < 0)
            {
                return;
            }

            if (this.recordsDataGridView.CurrentCell != null)
            {
                this.setCurrentCell(rowIndex, this.recordsDataGridView.CurrentCell.ColumnIndex);
                return;
            }
            // Display order, not column index, decides which visible column comes first. With no
            // visible column the call does nothing.
            DataGridViewColumn firstVisibleColumn = this.recordsDataGridView.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible).OrderBy(column => column.DisplayIndex).FirstOrDefault();
            if (firstVisibleColumn != null)
            {
                this.setCurrentCell(rowIndex, firstVisibleColumn.Index);
            }
        }

        private void setCurrentCell(int rowIndex, int columnIndex)
        {
            // Setting CurrentCell raises CurrentCellChanged, which updates the up-down and the
            // record form view. An off-screen cell is then scrolled to the first displayed
            // position.
            this.recordsDataGridView.CurrentCell = this.recordsDataGridView[columnIndex, rowIndex];
            if (!this.recordsDataGridView.CurrentCell.Displayed)
            {
                this.recordsDataGridView.FirstDisplayedCell = this.recordsDataGridView.CurrentCell;
            }
        }

        private void currentRowIndexNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The up-down is one-based. Setting the cell writes the same value back through
            // CurrentCellChanged, and an unchanged Value raises no ValueChanged, so the round trip
            // ends there.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value - 1);
        }

        private void moveFirstButton_Click(object sender, EventArgs e)
        {
            this.setCurrentCell(0);
        }

        private void movePreviousButton_Click(object sender, EventArgs e)
        {
            // The up-down value is one-based, so subtracting 2 gives the previous row's index.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value - 2);
        }

        private void moveNextButton_Click(object sender, EventArgs e)
        {
            // The up-down holds row index + 1, so its value is already the index of the next row.
            // Past the last row, setCurrentCell ignores it.
            this.setCurrentCell((int)this.currentRowIndexNumericUpDown.Value);
        }

        private void moveLastButton_Click(object sender, EventArgs e)
        {
            // With no rows this is -1, which setCurrentCell ignores.
            this.setCurrentCell(this.recordsDataGridView.RowCount - 1);
        }

        private void resizeRecordColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sizes the columns once to their displayed cells. Later scrolling does not resize
            // them.
            this.recordsDataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }

        private void autoResizeRecordColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // When checked, the grid keeps resizing to the displayed cells as they change. When
            // unchecked, the widths stay as they are.
            this.recordsDataGridView.AutoSizeColumnsMode = this.autoResizeRecordColumnsToolStripMenuItem.Checked ? DataGridViewAutoSizeColumnsMode.DisplayedCells : DataGridViewAutoSizeColumnsMode.None;
        }

        #endregion

        #region 検索

        private void findKeywordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter finds the next match, Shift+Enter the previous one.
            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress keeps the Enter key from also reaching the text box.
                e.SuppressKeyPress = true;
                this.find(!e.Shift);
            }
        }

        private void searchNextButton_Click(object sender, EventArgs e)
        {
            this.find(true);
        }

        private void searchPrevButton_Click(object sender, EventArgs e)
        {
            this.find(false);
        }

        private void findNextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.find(true);
        }

        private void findPreviousToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.find(false);
        }

        /// <summary>
        /// Searches the shown values cell by cell from the current cell, row by row, over the
        /// visible columns (or the current column only), up to the last or the first record.
        /// </summary>
        private void find(bool isForward)
        {
            string keyword = this.findKeywordTextBox.Text;
            if (keyword.Length == 0 || this.recordsDataGridView.RowCount == 0)
            {
                return;
            }

            DataGridViewCell currentCell = this.recordsDataGridView.CurrentCell;
            // With the current-column box checked, only the current cell's column is searched, but
            // without a current cell the box is ignored. Hidden columns are never searched, and
            // the order follows display order.
            List<RecordDataGridViewColumn> columnList = this.recordsDataGridView.Columns.Cast<RecordDataGridViewColumn>()
                .Where(column => column.Visible && (!this.findColumnCheckBox.Checked || currentCell == null || column.Index == currentCell.ColumnIndex))
                .OrderBy(column => column.DisplayIndex).ToList();
            if (columnList.Count == 0)
            {
                return;
            }

            Func<string, bool> isMatch;
            switch ((FindMethod)this.findMethodComboBox.SelectedIndex)
            {
                case FindMethod.ExactMatch:
                    // Exact, forward and backward matches compare ordinally and are
                    // case-sensitive. The default partial match uses string.Contains, which is
                    // also ordinal.
                    isMatch = value => value == keyword;
                    break;
                case FindMethod.ForwardMatch:
                    isMatch = value => value.StartsWith(keyword, StringComparison.Ordinal);
                    break;
                case FindMethod.BackwardMatch:
                    isMatch = value => value.EndsWith(keyword, StringComparison.Ordinal);
                    break;
                default:
                    isMatch = value => value.Contains(keyword);
                    break;
            }

            string statusText = this.toolStripStatusLabel.Text;
            this.toolStripStatusLabel.Text = Resources.Listup_Find_Doing;
            // Update repaints the status strip now, because the search loop holds the UI thread
            // until it ends.
            this.statusStrip.Update();
            this.Cursor = Cursors.WaitCursor;
            try
            {
                int step = isForward ? 1 : -1;
                // Without a current cell the search starts just outside the column list, so the
                // first step lands on the first column of row 0 going forward, or the last column
                // of the last row going back. If the current column is not in the list, FindIndex
                // gives -1 and a forward search starts at that row's first column.
                int rowIndex = currentCell == null ? (isForward ? 0 : this.recordsDataGridView.RowCount - 1) : currentCell.RowIndex;
                int columnPosition = currentCell == null ? (isForward ? -1 : columnList.Count) : columnList.FindIndex(column => column.Index == currentCell.ColumnIndex);
                for (; ; )
                {
                    // The step comes before the test, so the current cell itself is skipped and a
                    // repeated search moves on to the next match.
                    columnPosition += step;
                    // Running off either end of the column list moves one row and wraps to that
                    // row's first or last column. Going forward with 3 columns, position 3 in row
                    // 4 becomes position 0 in row 5.
                    if (columnPosition < 0 || columnPosition >= columnList.Count)
                    {
                        rowIndex += step;
                        // The search does not wrap past the last or first record; it ends with the
                        // not-found message.
                        if (rowIndex < 0 || rowIndex >= this.recordsDataGridView.RowCount)
                        {
                            break;
                        }
                        columnPosition = isForward ? 0 : columnList.Count - 1;
                    }
                    if (isMatch(this.getCellValue(rowIndex, columnList[columnPosition])))
                    {
                        // The earlier status text is restored whether or not a match is found.
                        this.toolStripStatusLabel.Text = statusText;
                        this.setCurrentCell(rowIndex, columnList[columnPosition].Index);
                        return;
                    }
                }
            }
            finally
            {
                // The cursor is reset even if reading a record throws.
                this.Cursor = Cursors.Default;
            }

            this.toolStripStatusLabel.Text = statusText;
            MessageDialog.ShowInformation(this, Resources.Listup_Find_KeywordNotFound, this.Text);
        }

        private void ListupReportForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F moves to the keyword box.
            if (e.KeyData == (Keys.Control | Keys.F))
            {
                e.SuppressKeyPress = true;
                this.findKeywordTextBox.Focus();
                this.findKeywordTextBox.SelectAll();
            }
        }

        #endregion

        #region 列の表示設定

        private void recordColumnsDisplaySettingsTreeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Changes made by AfterCheck are never cancelled.
            if (this.isTreeNodeCheckChanging)
            {
                return;
            }

            // The last shown column cannot be hidden: the column header needs one.
            if (e.Node.Checked && !getDescendantTreeNodes(this.recordColumnsDisplaySettingsTreeView.Nodes[0]).Any(treeNode => treeNode.Checked && treeNode.Nodes.Count == 0 && treeNode != e.Node && !getDescendantTreeNodes(e.Node).Contains(treeNode)))
            {
                // Only leaves under the first root node are counted. For example, unchecking a
                // group whose subtree holds every checked leaf is refused.
                e.Cancel = true;
            }
        }

        private void recordColumnsDisplaySettingsTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (this.isTreeNodeCheckChanging)
            {
                return;
            }

            // The flag makes the cascaded Checked changes below skip both handlers, so the cascade
            // runs once for each user change.
            this.isTreeNodeCheckChanging = true;
            try
            {
                // A node's columns follow it; a checked node shows its parents, and a parent that
                // has no column of its own hides with its last child.
                foreach (TreeNode descendantTreeNode in getDescendantTreeNodes(e.Node))
                {
                    // Every descendant takes the node's new state.
                    descendantTreeNode.Checked = e.Node.Checked;
                }
                for (TreeNode parentTreeNode = e.Node.Parent; parentTreeNode != null; parentTreeNode = parentTreeNode.Parent)
                {
                    if (e.Node.Checked)
                    {
                        // Checking a node shows every ancestor up to the root.
                        parentTreeNode.Checked = true;
                    }
                    else if (parentTreeNode.Tag == null && parentTreeNode.Parent != null)
                    {
                        // On uncheck, an ancestor without a column (Tag null) other than the root
                        // stays checked only while one of its children is. Ancestors that own a
                        // column, such as a selectGroup, and the root keep their own check.
                        parentTreeNode.Checked = parentTreeNode.Nodes.Cast<TreeNode>().Any(childTreeNode => childTreeNode.Checked);
                    }
                }
            }
            finally
            {
                this.isTreeNodeCheckChanging = false;
            }

            // Every column then takes its node's check, and the header is sized for the deepest
            // label stack among the visible columns. With a font height of 12 and three lines it
            // is (12+4)*3+1 = 49 pixels; with one line it is 16+2 = 18.
            int columnHeaderLineCountMax = 1;
            foreach (TreeNode treeNode in getDescendantTreeNodes(this.recordColumnsDisplaySettingsTreeView.Nodes[0]))
            {
                RecordDataGridViewColumn column = treeNode.Tag as RecordDataGridViewColumn;
                if (column != null)
                {
                    column.Visible = treeNode.Checked;
                    if (column.Visible)
                    {
                        columnHeaderLineCountMax = Math.Max(columnHeaderLineCountMax, column.ShortNameLabelTextList.Count);
                    }
                }
            }
            // As initializeRecordsControls sets it.
            this.recordsDataGridView.ColumnHeadersHeight = (this.recordsDataGridView.DefaultCellStyle.Font.Height + 4) * columnHeaderLineCountMax + (((columnHeaderLineCountMax == 1) ? 2 : 1));
            // A full invalidation repaints both the cells and the headers for the new set of
            // columns.
            this.recordsDataGridView.Invalidate();
        }

        /// <summary>
        /// Returns all descendants in pre-order, not including the node itself.
        /// </summary>
        private static List<TreeNode> getDescendantTreeNodes(TreeNode treeNode)
        {
            List<TreeNode> treeNodeList = new List<TreeNode>();
            foreach (TreeNode childTreeNode in treeNode.Nodes)
            {
                treeNodeList.Add(childTreeNode);
                treeNodeList.AddRange(getDescendantTreeNodes(childTreeNode));
            }
            return treeNodeList;
        }

        private void recordColumnsDisplaySettingsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selecting a shown column moves the grid to it.
            RecordDataGridViewColumn column = e.Node.Tag as RecordDataGridViewColumn;
            if (column == null || !column.Visible)
            {
                return;
            }
            // With no rows there is no cell to select, so the grid only scrolls the column into
            // view.
            if (this.recordsDataGridView.RowCount == 0)
            {
                this.recordsDataGridView.FirstDisplayedScrollingColumnIndex = column.Index;
                return;
            }
            // Keeps the current row, or uses row 0 when there is no current cell.
            this.setCurrentCell(this.recordsDataGridView.CurrentCell == null ? 0 : this.recordsDataGridView.CurrentCell.RowIndex, column.Index);
        }

        private void recordColumnsDisplaySettingsTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // A click on the label of a node checks or unchecks it, as a click on its box does.
            TreeViewHitTestInfo hitTestInfo = this.recordColumnsDisplaySettingsTreeView.HitTest(e.Location);
            if (e.Button == MouseButtons.Left && hitTestInfo.Node != null && hitTestInfo.Location == TreeViewHitTestLocations.Label)
            {
                // Setting Checked raises BeforeCheck and AfterCheck just as a box click does, so
                // the last-column rule and the cascade apply here too.
                hitTestInfo.Node.Checked = !hitTestInfo.Node.Checked;
            }
        }

        private void recordColumnsDisplaySettingsTreeView_Disposed(object sender, EventArgs e)
        {
            // The state image list of the check boxes is not released by the tree view itself.
            if (this.recordColumnsDisplaySettingsTreeView_CheckBoxesImageListHandle != IntPtr.Zero)
            {
                // The handle is compared with IntPtr.Zero so that an image list never obtained is
                // not destroyed.
                ImageList_Destroy(this.recordColumnsDisplaySettingsTreeView_CheckBoxesImageListHandle);
            }
        }

        #endregion

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes this report window only.
            this.Close();
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the application's help, not a page for this window.
            MainForm.ShowHelp();
        }
    }
}
