/*
 * Shows a command log as a list of Transmitted, Received and Error records and decodes the
 * selected request and its response into attributes, stripped and raw byte dumps, and CDL records.
 * Each header line is matched by recordHeaderRegex, and the line after it is turned into a
 * SignalRecord that is stored as the Tag of a recordsListView row. Selecting a row finds its
 * partner with getPairSignalRecordIndex and passes the pair to displaySignalDetail. After
 * MainForm_Shown, a BackgroundWorker polls a reader placed at the end of the file and appends each
 * newly completed record through Invoke. Whenever dumpXmlWriter is open, paired requests and
 * responses are also written as signal-definition XML, using currentSignal and
 * holdingRequestRecordMatchForDump as the pending-request buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using CommandLogViewer.Properties;
using PbxCommunicator.SignalProcessor;
using Util;
using static PbxCommunicator.SignalProcessor.Signal;
using static CommandLogViewer.SelectOperationForm;
using CDLModeSelect;
using static CDLModeSelect.CDLModeSelectForm;

namespace CommandLogViewer
{
    public partial class CommandLogViewerForm : Form
    {
        #region private member

        /// <summary>
        /// Group 1 is an optional "MM/dd/yy " date with a trailing space and group 2 is the time,
        /// so Groups[1]+Groups[2] is the text of the Time column. Group 4 is the record kind, and
        /// group 5 is the rest of the header, which is only used for Error records.
        /// </summary>
        private static readonly Regex recordHeaderRegex = new Regex(@"^\[([0-9]{2}/[0-9]{2}/[0-9]{2} )?([0-9]{2}:[0-9]{2}:[0-9]{2}:[0-9]+)\](@ )?(Transmitted|Received|Error):(.*)$");

        /// <summary>
        /// Stays null until a log path arrives through the constructor or the Open dialog;
        /// MainForm_Shown uses null to decide whether to ask for one.
        /// </summary>
        private FileInfo logFileInfo = null;
        /// <summary>
        /// Positioned at the end of the log so the polling worker only sees text appended later.
        /// </summary>
        private StreamReader logFileStreamReader = null;

        /// <summary>
        /// Polls the log for appended records; it is cancelled from the FormClosed handler added in
        /// the constructor.
        /// </summary>
        private readonly BackgroundWorker readLogFileBackgroundWorker;

        /// <summary>
        /// Header match of the request held in currentSignal while dumping; it supplies the start
        /// time of the pair comment and the header of unresolved output.
        /// </summary>
        private Match holdingRequestRecordMatchForDump = null;

        /// <summary>
        /// Fixed set used by clearDetailData, copy, search and auto-selection; a new detail tab
        /// needs its list view added here to take part in these.
        /// </summary>
        private readonly IEnumerable<ListView> detailListViews; //any ListViews in the datail data panel.

        /// <summary>
        /// Anchor for searchListViewText: the next search starts after this item in the combined
        /// item list.
        /// </summary>
        private ListViewItem lastSelectedListViewItem = null;

        /// <summary>
        /// Shared by two flows: the detail panel keeps the decoded selected pair here for copy, and
        /// dumpRecord keeps the pending request here until its response arrives.
        /// </summary>
        private Signal currentSignal = null;
        /// <summary>
        /// Starts as Signal.DefaultCdlProcessor and is replaced by Open CDL; only records created
        /// after the change use the new processor.
        /// </summary>
        private CDLProcessor currentCDLProcessor;

        /// <summary>
        /// Non-null only while a dump is active; appendRecordsListViewItem and dumpRecord write to
        /// it whenever it is set.
        /// </summary>
        private XmlWriter dumpXmlWriter = null;

        /// <summary>
        /// Shared by the file dump and by the copy-to-clipboard output.
        /// </summary>
        private readonly XmlWriterSettings xmlWriterSettings;

        /// <summary>
        /// Passed through to WriteSignalDefinitionElementForSiMAT to choose the separated output
        /// form.
        /// </summary>
        private bool dumpWithSeparated = false;

        /// <summary>
        /// Running number given to each written signal definition; reset to 0 when a dump file is
        /// opened and reported in the end-of-dump message.
        /// </summary>
        private int dumpCount = 0;

        /// <summary>
        /// Culture picked in the CDL mode dialog; displaySignalDetail reapplies it to the UI thread
        /// before decoding.
        /// </summary>
        CultureInfo cdlModeCultureInfo = null;

        /// <summary>
        /// Index of the row currently highlighted in orange as the pair of the selection, or -1; it
        /// must be reset whenever the rows are cleared.
        /// </summary>
        private int lastPairRecordIndex = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the form with settings restored; the content panel stays disabled until
        /// MainForm_Shown has a log file.
        /// </summary>
        public CommandLogViewerForm()
        {
            // InitializeComponent must run first because every statement below touches
            // designer-created controls.
            this.InitializeComponent();
            // Mono lays the search box out 1 pixel wide without a minimum width.
            this.searchToolStripTextBox.TextBox.MinimumSize = new Size(100, 0);
            // The three View toggles are restored from saved settings before any handler can rely
            // on them.
            this.showTimeColumnToolStripMenuItem.Checked = Settings.Default.showTimeColumnToolStripMenuItem_Checked;
            this.showCommonAttributesToolStripMenuItem.Checked = Settings.Default.showCommonAttributesToolStripMenuItem_Checked;
            this.showVoidAttributesToolStripMenuItem.Checked = Settings.Default.showVoidAttributesToolStripMenuItem_Checked;
            // Reopens the dialog on the file name saved at the last close.
            this.openLogFileDialog.FileName = Settings.Default.openFileDialogFileName;
            // Saved widths are applied only when their count equals the column count, so a changed
            // column set falls back to header-size autosizing instead of indexing past the saved
            // list.
            if (Settings.Default.recordsListViewWidthCollection == null
             || Settings.Default.recordsListViewWidthCollection.Count != this.recordsListView.Columns.Count)
                this.recordsListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            else
                foreach (int columnIndex in Enumerable.Range(0, this.recordsListView.Columns.Count))
                    this.recordsListView.Columns[columnIndex].Width = int.Parse(Settings.Default.recordsListViewWidthCollection[columnIndex]);
            // Disabled so nothing can be selected before a log is loaded.
            this.toolStripContainer.ContentPanel.Enabled = false;
            // The live dump menu is hidden here and shown only by the path-taking constructor.
            this.dumpToolStripMenuItem.Visible = false;

            //any ListViews in the datail data panel.
            this.detailListViews = new List<ListView>
            {
                this.attributesListView,
                this.strippedBytesListView, this.rawBytesListView,
                this.cdlListView,
            };

            // The declaration is omitted so several definitions can be written under one root or
            // copied as a fragment.
            this.xmlWriterSettings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = true,
                // A decoded value may hold control characters (an encrypted PASSWORD): written as character references.
                CheckCharacters = false,
            };

            // Default folder for the log chooser, resolved for the running system.
            this.openLogFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);

            #region readLogFileBackgroundWorker

            // Cancellation is enabled so CancelAsync in FormClosed can end the polling loop.
            this.readLogFileBackgroundWorker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
            };
            // Runs on a worker thread; every UI change inside goes through Invoke.
            this.readLogFileBackgroundWorker.DoWork += (object sender, DoWorkEventArgs e) =>
            {
                // Carries a partial record from one poll to the next; readLogFile keeps only the
                // text after the last complete separator.
                string logBuffer = string.Empty;
                // Loops until the form is disposed or cancellation is requested, with one read
                // every 500 ms.
                while (!this.IsDisposed && !this.readLogFileBackgroundWorker.CancellationPending)
                {
                    // Refresh is needed because FileInfo caches Exists from its last query.
                    this.logFileInfo.Refresh();
                    // A deleted log ends the viewer: the message and Close run on the UI thread,
                    // and the worker returns without another read.
                    if (!this.logFileInfo.Exists)
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            MessageBox.Show("It quits because the object log file was deleted.");
                            this.Close();
                        });
                        return;
                    }

                    // Consumes whatever was appended since the last poll.
                    this.readLogFile(this.logFileStreamReader, ref logBuffer);
                    Thread.Sleep(500);
                }
            };

            #endregion

            // The default processor decodes records until a CDL file is chosen.
            this.currentCDLProcessor = Signal.DefaultCdlProcessor;

            #region overrride by replacing event handler to new a delegate method

            // The designer binds ClientSize to this setting on every property change; cancelling
            // the change while the window is maximized or minimized keeps the saved size equal to
            // the Normal-state size.
            Settings.Default.SettingChanging += (object sender, SettingChangingEventArgs e) =>
            { //to keep Normal state position and size at any final state.
                if (e.SettingName == "ClientSize" && this.WindowState != FormWindowState.Normal)
                    e.Cancel = true;
            };

            // Added after the designer's FormClosed handler, so the settings are saved before the
            // worker is stopped and the reader is closed.
            this.FormClosed += (object sender, FormClosedEventArgs e) =>
            {
                this.readLogFileBackgroundWorker.CancelAsync();
                if (this.logFileStreamReader != null) this.logFileStreamReader.Close();
            };

            #endregion
        }

        /// <summary>
        /// Used when a log path is supplied; chaining to the parameterless constructor restores
        /// settings first.
        /// </summary>
        public CommandLogViewerForm(string logFilePath)
            : this()
        {
            this.Name = "Command Log Viewer";
            this.logFileInfo = new FileInfo(logFilePath);
            // With the file fixed, Open is hidden and the live dump menu is offered instead.
            this.openToolStripMenuItem.Visible = false;
            this.dumpToolStripMenuItem.Visible = true;
            this.logFileToolStripStatusLabel.Text = logFilePath;
            // MainForm_Shown sees a non-null logFileInfo and skips the mode dialog.
            this.logFileStreamReader = createLogFileStreamReader();
        }

        #endregion

        #region General Purpose Methods

        /// <summary>
        /// Completes startup after the window appears; without a log path it asks for the CDL mode
        /// and a file, and it closes the viewer if either is cancelled.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (logFileInfo == null)
            {
                // The dialog chooses the culture and extension language used for decoding.
                using (var cdlModeSelectForm = new CDLModeSelectForm())
                {
                    if (cdlModeSelectForm.ShowDialog(this) == DialogResult.OK)
                    {
                        this.cdlModeCultureInfo = cdlModeSelectForm.LangCultureInfo;
                        // Set on the UI thread, where decoding runs.
                        Thread.CurrentThread.CurrentCulture = this.cdlModeCultureInfo;
                        CDLProcessor.ExtentionLang = cdlModeSelectForm.ExtentionLang;
                        // Runs the Open handler, which sets logFileInfo only when a file is chosen
                        // and loaded for viewing.
                        this.openToolStripMenuItem.PerformClick();

                        //ファイルダイアログでキャンセルした場合は、ログファイルのオープンに失敗するので、
                        // それなら viewer 終了
                        if (this.logFileInfo == null)
                        {
                            this.Close();
                            return;
                        }
                    }
                    else
                    {
                        this.Close();
                        return;
                    }
                }
            }

            // From here a log file is known, so the panel can take input.
            this.toolStripContainer.ContentPanel.Enabled = true;
            // Tail is CheckOnClick, so this click toggles it on and the last row is selected;
            // later appends keep following the end.
            this.tailStripButton.PerformClick();

            //log file change if restart.
            this.logFileStreamReader = createLogFileStreamReader();

            // Starts polling only after the reader exists, since DoWork reads logFileStreamReader
            // and logFileInfo directly.
            this.readLogFileBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Opens the log for reading while letting another process keep writing, renaming or
        /// deleting it, and places the reader at the end so only text written afterwards is read.
        /// </summary>
        private StreamReader createLogFileStreamReader()
        {
            var openedFileStream = new FileStream(
                logFileInfo.FullName,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read | FileShare.Write | FileShare.Delete);
            // Seeking to the end skips the content that loadLogFile has already listed.
            openedFileStream.Seek(0, SeekOrigin.End);
            return new StreamReader(openedFileStream);
        }

        /// <summary>
        /// Appends all new text to logBuffer and turns every complete record, ended by a blank
        /// line, into a row on the UI thread. For example, a buffer "H\r\nB\r\n\r\nX" yields one
        /// record with lines H and B and keeps "X" for the next poll.
        /// </summary>
        private void readLogFile(StreamReader logFileStreamReader, ref string logBuffer)
        {
            // Returns without touching the buffer or the selection when nothing was appended.
            if (logFileStreamReader.EndOfStream) return;

            logBuffer += logFileStreamReader.ReadToEnd();
            var searchBeginIndex = 0;
            int sepIndex;
            while ((sepIndex = logBuffer.IndexOf("\r\n\r\n", searchBeginIndex)) >= 0)
            {
                // The first line is the header; for Transmitted and Received records the second
                // line is the byte data.
                var recordLines = logBuffer.Substring(searchBeginIndex, sepIndex - searchBeginIndex).Split(new[] { "\r\n" }, StringSplitOptions.None);
                var match = recordHeaderRegex.Match(recordLines[0]);
                var commandBinaryData = string.Empty;
                // Error records have no byte line, so the empty string is passed for them.
                if (match.Groups[4].Value == "Transmitted" || match.Groups[4].Value == "Received") commandBinaryData = recordLines[1];
                // Blocks that do not match the header pattern are dropped; Invoke is required
                // because ListView rows must be added on the UI thread.
                if (match.Success) Invoke((MethodInvoker)delegate
                {
                    appendRecordsListViewItem(match, commandBinaryData);
                });
                // Moves past the four separator characters to the start of the next record.
                searchBeginIndex = sepIndex + "\r\n\r\n".Length;
            }

            // Removes only the consumed text, leaving a trailing partial record for the next call.
            logBuffer = logBuffer.Remove(0, searchBeginIndex);

            //レコード追加完了後に、tail が、ONになっていたら一番下の行にカーソルを移動する。
            Invoke((MethodInvoker)delegate
            {
                // Tail selection also refreshes the detail panel through
                // selectRecordsListViewItem; with no rows the index is -1 and nothing happens.
                if (this.tailStripButton.Checked) //backgroundworkder から UI thread へ渡す時は、this.Invoke で
                    selectRecordsListViewItem(this.recordsListView.Items.Count - 1);
            });
        }

        /// <summary>
        /// Reads a whole log file and, depending on the chosen operation, lists every record or
        /// dumps it as XML; the panel is disabled while this runs.
        /// </summary>
        private void loadLogFile(string fileName, Operations operation)
        {
            this.logFileToolStripStatusLabel.Text = fileName;
            this.clearDetailData();
            this.recordsListView.Items.Clear();
            this.totalElapsedTimeToolStripStatusLabel.Text = string.Empty;
            this.toolStripContainer.ContentPanel.Enabled = false;
            // Repaints now so the cleared view shows before the long read starts.
            this.Update();

            // BeginUpdate suspends list repaints while many rows are added; EndUpdate below
            // restores them.
            this.recordsListView.BeginUpdate();
            // ReadWrite sharing allows the log to be read while its writer still has it open.
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var fileStreamReader = new StreamReader(fileStream))
            {
                while (true)
                {
                    string line = fileStreamReader.ReadLine();
                    // Blank lines only separate records; the loop ends at end of stream.
                    if (string.IsNullOrEmpty(line))
                    {
                        if (fileStreamReader.EndOfStream) break;
                        else continue;
                    }

                    var match = recordHeaderRegex.Match(line);
                    if (match.Success)
                    {
                        // Every matched header consumes the following line as its byte data,
                        // including Error headers.
                        string commandBinaryData = fileStreamReader.ReadLine();
                        switch (operation)
                        {
                            default: break;
                            case Operations.View: appendRecordsListViewItem(match, commandBinaryData); break;
                            case Operations.Dump:
                            case Operations.Dump_Seperated: dumpRecord(match, commandBinaryData); break;
                        }
                    }
                }
            }
            this.resizeRecordsListViewColumns();
            this.recordsListView.EndUpdate();

            this.toolStripContainer.ContentPanel.Enabled = true;

            // A request still waiting at end of file has no response, so it is written as
            // unresolved.
            if (operation == Operations.Dump || operation == Operations.Dump_Seperated)
            {
                if (this.currentSignal != null)
                    this.dumpUnresolvedRecord(this.holdingRequestRecordMatchForDump, this.currentSignal);
            }
        }

        /// <summary>
        /// Lazily turns each record of a log stream, read with code page 932, into an XmlDocument;
        /// every record is dumped into its own in-memory root. Because it is an iterator, nothing
        /// runs until enumeration, and dumpWithSeparated stays true after the call.
        /// </summary>
        public IEnumerable<XmlDocument> DumpRecordsForLogViewer(Stream commandLogFileStream)
        {
            // dumpRecord writes to the dumpXmlWriter field, so the field is pointed at a
            // per-record writer and the earlier writer is put back after the last record has been
            // enumerated.
            var lastXmlWriter = dumpXmlWriter;
            dumpWithSeparated = true;

            using (var commandLogFileStreamReader = new StreamReader(commandLogFileStream, Encoding.GetEncoding(932)))
            {
                while (!commandLogFileStreamReader.EndOfStream)
                {
                    var line = commandLogFileStreamReader.ReadLine();
                    // Blank lines are skipped; lines that are not headers are ignored.
                    if (string.IsNullOrEmpty(line)) continue;

                    var match = recordHeaderRegex.Match(line);
                    if (!match.Success) continue;

                    using (var memoryStream = new MemoryStream())
                    {
                        // CheckCharacters is off so control characters in decoded values can be
                        // written.
                        using (dumpXmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings { CheckCharacters = false }))
                        {
                            dumpXmlWriter.WriteStartElement("root");
                            // The next line is taken as the byte data of this header.
                            dumpRecord(match, commandBinaryData: commandLogFileStreamReader.ReadLine());
                            dumpXmlWriter.WriteEndElement();
                        }
                        // Rewinds so the document can be loaded from the written bytes.
                        memoryStream.Seek(offset: default(long), loc: SeekOrigin.Begin);

                        // Skips a stream no longer than the UTF-8 preamble, since it holds no
                        // element to load.
                        if (!(memoryStream.Length > Encoding.UTF8.GetPreamble().Length)) continue;

                        var xmlDocument = new XmlDocument();
                        xmlDocument.Load(XmlReader.Create(memoryStream, new XmlReaderSettings { CheckCharacters = false }));
                        // A root with no children means dumpRecord only buffered a request, so
                        // nothing is returned for this record.
                        if (!xmlDocument.DocumentElement.HasChildNodes) continue;

                        // When all children are comments, which are what unresolved records
                        // produce, each comment is returned separately in its own root.
                        if (xmlDocument.DocumentElement.ChildNodes.OfType<XmlNode>()
                            .All((node) => { return node.NodeType == XmlNodeType.Comment; }))
                        {
                            foreach (XmlComment comment in xmlDocument.DocumentElement.ChildNodes)
                            {
                                var resultXmlDocument = new XmlDocument();
                                resultXmlDocument.AppendChild(resultXmlDocument.CreateElement("root"));
                                resultXmlDocument.DocumentElement.AppendChild(resultXmlDocument.ImportNode(comment, deep: true));
                                yield return resultXmlDocument;
                            }
                        }
                        else yield return xmlDocument;
                    }
                }
            }

            dumpXmlWriter = lastXmlWriter;
        }

        /// <summary>
        /// Pairs requests with the responses that follow them for dumping. A request is held in
        /// currentSignal; a matching response writes a time-range comment and one numbered
        /// definition; every other combination writes unresolved comments and clears the buffer.
        /// </summary>
        private void dumpRecord(Match match, string commandBinaryData)
        {
            var signalRecord = createSignalRecord(match, commandBinaryData, currentCDLProcessor);
            if (signalRecord.IsValid)
            {
                if (signalRecord.IsRsp)
                { //responce record
                    // A response with no held request cannot be paired.
                    if (this.currentSignal == null)
                    {
                        this.dumpUnresolvedRecord(match, signalRecord);
                    }
                    else
                    {
                        // A pair requires the same Name and ProcessID on both records.
                        if (signalRecord.Name == this.currentSignal.Name
                            && signalRecord.ProcessID == this.currentSignal.ProcessID)
                        { //Request/Response Record Found & Set.
                            Exception ex = null;
                            try
                            {
                                // SetResponseBytes can throw; the exception is kept so the pair is
                                // still reported below as unresolved.
                                this.currentSignal.SetResponseBytes(signalRecord.GetNoMarkerRawByteList().ToArray());
                            }
                            catch (Exception exception)
                            {
                                ex = exception;
                            }

                            // The comment shows the request time and the response time, each being
                            // the date followed by the time.
                            this.dumpXmlWriter.WriteComment($"{holdingRequestRecordMatchForDump.Groups[1].Value + holdingRequestRecordMatchForDump.Groups[2].Value} to {match.Groups[1].Value + match.Groups[2].Value}");
                            if (ex == null)
                                this.currentSignal.WriteSignalDefinitionElementForSiMAT(this.dumpWithSeparated, this.dumpXmlWriter, ++this.dumpCount);
                            else
                            {
                                dumpUnresolvedRecord(this.holdingRequestRecordMatchForDump, this.currentSignal);
                                dumpUnresolvedRecord(match, commandBinaryData);
                            }
                        }
                        else
                        {  //Requestに対してNameかProcessidの一致しないResponse
                            this.dumpUnresolvedRecord(this.holdingRequestRecordMatchForDump, this.currentSignal);
                            this.dumpUnresolvedRecord(match, signalRecord);
                        }
                    }

                    // Any response ends the held request, whether it was paired or not.
                    this.currentSignal = null;
                    this.holdingRequestRecordMatchForDump = null; //リクエストバッファの初期化
                }
                else
                { //request record
                    // A new request replaces any held one, so the older request is written as
                    // unresolved first.
                    if (this.currentSignal != null) //バッファリングした未発行(報告)のリクエスト/レスポンスを記録
                        this.dumpUnresolvedRecord(this.holdingRequestRecordMatchForDump, this.currentSignal);

                    // The request bytes are loaded without markers, as GetNoMarkerRawByteList
                    // returns them.
                    this.currentSignal = new Signal(signalRecord.Name, signalRecord.ProcessID, signalRecord.SendFpc, signalRecord.FormatID, currentCDLProcessor);
                    this.currentSignal.SetRequestBytes(signalRecord.GetNoMarkerRawByteList().ToArray());
                    this.holdingRequestRecordMatchForDump = match;
                }
            }
            else
            { //Request/Response Record Error
                // An invalid or Error record also ends the held request.
                if (this.currentSignal != null)
                { //バッファリングした未発行(報告)のリクエストを記録
                    this.dumpUnresolvedRecord(this.holdingRequestRecordMatchForDump, this.currentSignal);
                    this.currentSignal = null;
                    this.holdingRequestRecordMatchForDump = null; //リクエストバッファの初期化
                }
                this.dumpUnresolvedRecord(match, commandBinaryData);
            }
        }

        /// <summary>
        /// Writes one XML comment with the tab-separated header match and byte text; the other
        /// overloads build that text.
        /// </summary>
        private void dumpUnresolvedRecord(Match match, string commandBinaryData)
        {
            this.dumpXmlWriter.WriteComment($"[Unresolved record]\t{match.Value}\t{commandBinaryData}");
        }

        /// <summary>
        /// Builds the text from the record's format ID, name and process ID, then each raw byte as
        /// two hex digits; for example, bytes 0x0A 0xFF become "0A FF" after the ID text.
        /// </summary>
        private void dumpUnresolvedRecord(Match match, SignalRecord signalRecord)
        {
            var commandBinaryData = new List<string>();
            commandBinaryData.Add(string.Format("Format ID={0}, Name={1}, Process ID={2}",
                signalRecord.FormatID, signalRecord.Name, signalRecord.ProcessID.ToString()));
            
            foreach (var byteData in signalRecord.RawByteList)
                commandBinaryData.Add(byteData.ToString("X2"));

            this.dumpUnresolvedRecord(match, string.Join(" ", commandBinaryData.ToArray()));
        }

        /// <summary>
        /// Uses the held Signal's IDs and its request bytes; the response is not written.
        /// </summary>
        private void dumpUnresolvedRecord(Match match, Signal signal)
        {
            dumpUnresolvedRecord(match, $"Format ID={signal.FormatID}, Name={signal.Name}, Process ID={signal.ProcessID.ToString()}\t{signal.Request.GetBytesString()}");
        }

        /// <summary>
        /// Maps the kind in group 4 to a SignalRecord: Error records are built from the header
        /// text, and the other two are decoded from the byte line with the direction flag set for
        /// Received.
        /// </summary>
        private static SignalRecord createSignalRecord(Match match, string commandBinaryData, CDLProcessor cdlProcessor)
        {
            SignalRecord signalRecord;
            switch (match.Groups[4].Value) //Transmitted or Received or Error
            {
                case "Error": signalRecord = new SignalRecord(match.Groups[4].Value + ":" + match.Groups[5].Value); break;
                case "Transmitted": signalRecord = new SignalRecord(commandBinaryData, false, cdlProcessor); break;
                case "Received": signalRecord = new SignalRecord(commandBinaryData, true, cdlProcessor); break;
                // Any other kind throws; the header pattern only admits the three kinds above.
                default: throw new ApplicationException();
            }
            return signalRecord;
        }

        /// <summary>
        /// Decodes the record with the current CDL processor and adds it as a row.
        /// </summary>
        private void appendRecordsListViewItem(Match match, string commandBinaryData)
        {
            this.appendRecordsListViewItem(match, createSignalRecord(match, commandBinaryData, this.currentCDLProcessor));
        }

        /// <summary>
        /// Adds one row with Time, Name, Process and a colored Status cell, keeps the SignalRecord
        /// in Tag, updates the total elapsed time, and writes the pair to an open dump.
        /// </summary>
        private void appendRecordsListViewItem(Match match, SignalRecord signalRecord)
        {
            var item = new ListViewItem();
            // Must be false, or the per-cell color and bold font of the status cell would be
            // ignored.
            item.UseItemStyleForSubItems = false;
            item.Text = match.Groups[1].Value + match.Groups[2].Value;
            item.Tag = signalRecord;
            item.SubItems.Add(signalRecord.Name);
            item.SubItems.Add(signalRecord.Process);
            var statusListViewSubItem = new ListViewItem.ListViewSubItem(); item.SubItems.Add(statusListViewSubItem);
            var statusForeColor = Color.Black;
            var statusText = string.Empty;
            var statusFontIsBold = false;
            if (signalRecord.IsValid)
            {
                if (signalRecord.IsRsp)
                {
                    var sts = signalRecord.Sts;
                    // Sts 0x00 and 0x02 are read by Errn; any other Sts is shown as Error.
                    if (sts == 0x00 || sts == 0x02) //normal end or warning
                    {
                        switch (signalRecord.Errn)
                        {
                            case 0x0000: statusText = "NormalEnd"; statusForeColor = Color.Blue; break;
                            case 0x0001: statusText = "NoData"; statusForeColor = Color.SlateGray; break;
                            case 0x0002: statusText = "MoreData"; statusForeColor = Color.Green; break;
                            default: statusText = "Warning"; statusForeColor = Color.DarkKhaki; statusFontIsBold = true; break;
                        }
                    }
                    else //abended
                    {
                        statusText = "Error"; statusForeColor = Color.Red; statusFontIsBold = true;
                    }
                    // Prefixes the code; for example, Sts 0x00 with Errn 0x0002 gives "00:0002
                    // MoreData".
                    statusText = $"{signalRecord.Sts:X2}:{signalRecord.Errn:X4} {statusText}";
                }
            }
            else
            {
                // Invalid records show their own status text in red and bold.
                statusText = signalRecord.Status;
                statusForeColor = Color.Red;
                statusFontIsBold = true;
            }

            statusListViewSubItem.ForeColor = statusForeColor;
            statusListViewSubItem.Text = statusText;
            if (statusFontIsBold) statusListViewSubItem.Font = new Font(item.Font, FontStyle.Bold);

            this.recordsListView.Items.Add(item);

            //update Total Elapsed Time if items count greater than 1.
            if (this.recordsListView.Items.Count > 1)
            {
                // Measures from the first row to the newly added last row; if either time lacks a
                // date, parsing fails and the label is left unchanged.
                var elapsedTimeSpan = getElapsedTimeSpan(this.recordsListView.Items[0], this.recordsListView.Items[this.recordsListView.Items.Count - 1]);
                if (elapsedTimeSpan > TimeSpan.MinValue)
                    this.totalElapsedTimeToolStripStatusLabel.Text = $"Total(Displayed) : {elapsedTimeSpan.ToString()}";
            }

            // Only valid responses trigger dump output, and only while a dump writer is open.
            if (signalRecord.IsValid && signalRecord.IsRsp && this.dumpXmlWriter != null)
            {
                // Looks backward for the nearest valid request with the same name and process ID.
                int index = this.getPairSignalRecordIndex(item.Index, signalRecord);
                if (index >= 0)
                {
                    var pairRecordItem = this.recordsListView.Items[index];
                    var pairSignalRecord = ((SignalRecord)pairRecordItem.Tag);
                    // A fresh Signal is built so the pair is decoded without disturbing
                    // currentSignal.
                    var pairSignal = new Signal(pairSignalRecord.Name, pairSignalRecord.ProcessID, pairSignalRecord.SendFpc, pairSignalRecord.FormatID, currentCDLProcessor);
                    pairSignal.SetRequestBytes(pairSignalRecord.GetNoMarkerRawByteList().ToArray());
                    try
                    {
                        pairSignal.SetResponseBytes(signalRecord.GetNoMarkerRawByteList().ToArray());
                    }
                    catch (Exception)
                    {
                        // A response that fails to decode is written as unresolved and no
                        // definition is written.
                        this.dumpUnresolvedRecord(match, signalRecord);
                        return;
                    }
                    // The comment spans from the request row's time to this response's time.
                    this.dumpXmlWriter.WriteComment($"{pairRecordItem.SubItems[0].Text} to {item.SubItems[0].Text}");
                    pairSignal.WriteSignalDefinitionElementForSiMAT(this.dumpWithSeparated, this.dumpXmlWriter, ++this.dumpCount);
                }
            }
        }

        /// <summary>
        /// Empties the detail views and message box, drops currentSignal, and disables the copy
        /// commands, which require a decoded signal.
        /// </summary>
        private void clearDetailData()
        {
            this.messageTextBox.Text = string.Empty;
            foreach (var detailListView in this.detailListViews) detailListView.Items.Clear();
            currentSignal = null;
            copyToolStripMenuItem.Enabled = false;
            copyForSimatToolStripMenuItem.Enabled = false;
            copyForSimatSeparatedToolStripMenuItem.Enabled = false;
            this.selectedItemsElapsedTimeToolStripStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// Moves the orange pair highlight to the new selection, shows the elapsed time between the
        /// two rows, and rebuilds the detail panel; with no single selection only the resets run.
        /// </summary>
        private void recordsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            //clear selection information.
            copyToolStripMenuItem.Enabled = false;
            copyForSimatToolStripMenuItem.Enabled = false;
            copyForSimatSeparatedToolStripMenuItem.Enabled = false;
            this.selectedItemsElapsedTimeToolStripStatusLabel.Text = string.Empty;

            //restore last pair item selected.
            if (this.lastPairRecordIndex >= 0)
            {
                // Both the row and each of its cells are repainted, since cells keep their own
                // colors.
                var item = this.recordsListView.Items[this.lastPairRecordIndex];
                item.BackColor = SystemColors.Window;
                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    subItem.BackColor = item.BackColor;
                this.lastPairRecordIndex = -1;
            }

            if (recordsListView.SelectedItems.Count == 1)
            {
                this.clearDetailData();
                // The selected row may be a response. The call below swaps the arguments so that
                // displaySignalDetail always gets (request, response).
                SignalRecord selectedSignalRecord = (SignalRecord)this.recordsListView.SelectedItems[0].Tag;
                SignalRecord pairSignalRecord = null;

                //highlight pair.
                this.lastPairRecordIndex = getPairSignalRecordIndex(this.recordsListView.SelectedItems[0].Index, selectedSignalRecord);
                if (this.lastPairRecordIndex >= 0)
                {
                    var item = this.recordsListView.Items[this.lastPairRecordIndex];
                    item.BackColor = Color.Orange;
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                        subItem.BackColor = item.BackColor;
                    pairSignalRecord = (SignalRecord)item.Tag;

                    //calculate selection elapsed time.
                    var elapsedTimeSpan = getElapsedTimeSpan(this.recordsListView.SelectedItems[0], this.recordsListView.Items[this.lastPairRecordIndex]);
                    if (elapsedTimeSpan != TimeSpan.MinValue)
                        this.selectedItemsElapsedTimeToolStripStatusLabel.Text = $"Selected : {elapsedTimeSpan.ToString()}";
                }

                if (selectedSignalRecord.IsRsp)
                    this.displaySignalDetail(pairSignalRecord, selectedSignalRecord, true);
                else
                    this.displaySignalDetail(selectedSignalRecord, pairSignalRecord, false);

                // Makes the next search start after the selected record.
                lastSelectedListViewItem = recordsListView.SelectedItems[0];
                this.anyListView_SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Returns the absolute difference between the times of two rows, or TimeSpan.MinValue when
        /// either text does not parse. The format needs a date and exactly six fraction digits, for
        /// example "01/02/24 10:00:00:000001".
        /// </summary>
        private static TimeSpan getElapsedTimeSpan(ListViewItem item1, ListViewItem item2)
        {
            //TryParse datetime string which have format ""MM/dd/yy HH:mm:ss:ffffff"" into DateTime object.
            DateTime datetime1;
            if (!DateTime.TryParseExact(item1.SubItems[0].Text, "MM/dd/yy HH:mm:ss:ffffff", null, DateTimeStyles.None, out datetime1))
                return TimeSpan.MinValue;
            DateTime datetime2;
            if (!DateTime.TryParseExact(item2.SubItems[0].Text, "MM/dd/yy HH:mm:ss:ffffff", null, DateTimeStyles.None, out datetime2))
                return TimeSpan.MinValue;

            // The order of the arguments does not matter; the result is never negative.
            if (datetime1 < datetime2) return datetime2 - datetime1;
            else return datetime1 - datetime2;
        }

        /// <summary>
        /// Fills the detail tabs for a request and response pair, either of which may be null;
        /// isRsp picks which group gets the initial selection. Attribute and CDL output is built
        /// only from a valid request, since the Signal is created from its name, process ID and
        /// format ID.
        /// </summary>
        private void displaySignalDetail(SignalRecord reqSignalRecord, SignalRecord rspSignalRecord, bool isRsp)
        {
            // Cleared first so copy stays disabled if decoding fails below.
            this.currentSignal = null;
            copyToolStripMenuItem.Enabled = false;
            copyForSimatToolStripMenuItem.Enabled = false;
            copyForSimatSeparatedToolStripMenuItem.Enabled = false;

            //restore current culture info to prevent the mode mix up in loading time on guid.
            if (this.cdlModeCultureInfo != null)
                Thread.CurrentThread.CurrentCulture = this.cdlModeCultureInfo;

            #region Displaying Raw Bytes

            // Group 0 holds the request and group 1 the response in both byte views.
            if (reqSignalRecord != null)
            {
                displayBytesToListView(strippedBytesListView.Groups[0], reqSignalRecord.StrippedByteList);
                displayBytesToListView(rawBytesListView.Groups[0], reqSignalRecord.RawByteList);
                if (!string.IsNullOrEmpty(reqSignalRecord.Status))
                    this.messageTextBox.Text += $"[Request] {reqSignalRecord.Status}\r\n";
            }
            else this.messageTextBox.Text += "[Request] Record is not found.\r\n";
            if (rspSignalRecord != null)
            {
                displayBytesToListView(strippedBytesListView.Groups[1], rspSignalRecord.StrippedByteList);
                displayBytesToListView(rawBytesListView.Groups[1], rspSignalRecord.RawByteList);
                if (!string.IsNullOrEmpty(rspSignalRecord.Status))
                    this.messageTextBox.Text += $"[Response] {rspSignalRecord.Status}\r\n";
            }
            else this.messageTextBox.Text += "[Response] Record is not found.\r\n";

            // Sized to header text, so widths stay stable across records.
            this.strippedBytesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            this.rawBytesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

            #endregion

            #region Displaying Attribute List

            if (reqSignalRecord != null && reqSignalRecord.IsValid)
            {
                try
                {
                    // The Signal is created from the request IDs and currentCDLProcessor and
                    // chooses the format ID actually used, which the label shows.
                    currentSignal = new Signal(reqSignalRecord.Name, reqSignalRecord.ProcessID, reqSignalRecord.SendFpc, reqSignalRecord.FormatID, currentCDLProcessor);

                    this.adoptedFidLabel.Text = $"Adopted Format ID : {currentSignal.FormatID}";

                    #region Displaying CDL Records

                    this.cdlListView.Items.Clear();
                    // The request CDL list goes first so that its enumeration index 0 selects the
                    // Request group and 1 the Response group.
                    var cdlRecordLists = new List<CDLRecordList>();
                    cdlRecordLists.Add(this.currentSignal.Request.CdlRecords);
                    cdlRecordLists.Add(this.currentSignal.Response.CdlRecords);
                    foreach (var listWithGroupIndex in cdlRecordLists.Select((cdlRecords, groupIndex) => { return new { index = groupIndex, cdlRecords = cdlRecords }; }))
                    {
                        foreach (var record in listWithGroupIndex.cdlRecords)
                        {
                            var isCommonAttribute = record is AttributeRecord && ((AttributeRecord)record).IsCommonAttribute;
                            // Common attributes are hidden when the View option is off and
                            // otherwise shown in gray.
                            if (isCommonAttribute && !this.showCommonAttributesToolStripMenuItem.Checked) continue;
                            this.cdlListView.Items.Add(new ListViewItem
                            {
                                Text = record.ToString(),
                                Group = this.cdlListView.Groups[listWithGroupIndex.index],
                                ForeColor = isCommonAttribute ? Color.DarkGray : Color.Black,
                            });
                        }
                    }
                    this.cdlListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

                    #endregion

                    #region Displaying Request Attributes

                    byte[] rawBytes = reqSignalRecord.GetNoMarkerRawByteList().ToArray();
                    // A second Signal is used only to measure the bytes; GetBytes reports through
                    // its out parameter the first attribute the bytes could not fill.
                    var measuringSignal = new Signal(reqSignalRecord.Name, reqSignalRecord.ProcessID, reqSignalRecord.SendFpc, reqSignalRecord.FormatID, currentCDLProcessor);
                    measuringSignal.SetRequestBytes(rawBytes);
                    AttributeRecord lackedOrOverrunAttributeRecord = null;
                    var parsedByteListOfWhole = measuringSignal.Request.GetBytes(out lackedOrOverrunAttributeRecord);
                    if (lackedOrOverrunAttributeRecord != null) //lacked
                    {
                        // A missing attribute is shown as an extra row named "[Lacked] ..." with
                        // its type and size but no value.
                        lackedOrOverrunAttributeRecord = new AttributeRecord(
                            BaseRecord.RecordTypes.Attribute,
                            lackedOrOverrunAttributeRecord.AttributeType, lackedOrOverrunAttributeRecord.Size,
                            $"[Lacked] {lackedOrOverrunAttributeRecord.Name}", 0, 0, 0, string.Empty, CDLProcessor.ExtentionLang);
                        messageTextBox.Text += $"[Request] record lacks a '{lackedOrOverrunAttributeRecord.Name}' attribute.\r\n";
                    }
                    else
                    {
                        // Bytes past the parsed length are extra; for example, 12 stripped bytes
                        // with 10 parsed give a 2-byte "[Overrun Bytes]" row.
                        var overrunByteArray = reqSignalRecord.StrippedByteList.Skip(parsedByteListOfWhole.Length).ToArray();
                        if (overrunByteArray.Length > 0)
                        {
                            lackedOrOverrunAttributeRecord = new AttributeRecord(
                                BaseRecord.RecordTypes.Attribute,
                                AttributeRecord.AttributeTypes.BYTE, (ushort)overrunByteArray.Length,
                                "[Overrun Bytes]", 0, 0, 0, string.Empty, CDLProcessor.ExtentionLang);

                            // Parsing lets the extra bytes show as a value of the BYTE row.
                            lackedOrOverrunAttributeRecord.ParseValue(overrunByteArray);
                            messageTextBox.Text += $"[Request] overruns {overrunByteArray.Length} byte(s).\r\n";
                        }
                    }
                    // The displayed signal gets the same raw bytes as the measuring signal.
                    this.currentSignal.SetRequestBytes(rawBytes);
                    attributesListView.Items.Clear();
                    // The View option chooses whether void attributes are included.
                    this.displayAttributesToListView(
                            this.showVoidAttributesToolStripMenuItem.Checked ? this.currentSignal.Request.IndexedAttributeRecordListWithVoid : this.currentSignal.Request.IndexedAttributeRecordList,
                            attributesListView.Groups[0], lackedOrOverrunAttributeRecord);

                    #endregion

                    #region Displaying Response Attributes

                    // The response part runs only for a valid response; otherwise the Response
                    // group stays empty.
                    if (rspSignalRecord != null && rspSignalRecord.IsValid)
                    {
                        rawBytes = rspSignalRecord.GetNoMarkerRawByteList().ToArray();
                        measuringSignal.SetResponseBytes(rawBytes);
                        parsedByteListOfWhole = measuringSignal.Response.GetBytes(out lackedOrOverrunAttributeRecord);
                        if (lackedOrOverrunAttributeRecord != null) //lacked
                        {
                            lackedOrOverrunAttributeRecord = new AttributeRecord(
                                BaseRecord.RecordTypes.Attribute,
                                lackedOrOverrunAttributeRecord.AttributeType, lackedOrOverrunAttributeRecord.Size,
                                $"[Lacked] {lackedOrOverrunAttributeRecord.Name}", 0, 0, 0, string.Empty, CDLProcessor.ExtentionLang);
                            messageTextBox.Text += $"[Response] record lacks a '{lackedOrOverrunAttributeRecord.Name}' attribute.\r\n";
                        }
                        else
                        {
                            var overrunByteArray = rspSignalRecord.StrippedByteList.Skip(parsedByteListOfWhole.Length).ToArray();
                            if (overrunByteArray.Length > 0)
                            {
                                lackedOrOverrunAttributeRecord = new AttributeRecord(
                                    BaseRecord.RecordTypes.Attribute,
                                    AttributeRecord.AttributeTypes.BYTE, (ushort)overrunByteArray.Length,
                                    "[Overrun Bytes]", 0, 0, 0, string.Empty, CDLProcessor.ExtentionLang);

                                lackedOrOverrunAttributeRecord.ParseValue(overrunByteArray);
                                messageTextBox.Text += $"[Response] overruns {overrunByteArray.Length} byte(s).\r\n";
                            }
                        }
                        this.currentSignal.SetResponseBytes(rawBytes);

                        displayAttributesToListView(
                            this.showVoidAttributesToolStripMenuItem.Checked ? this.currentSignal.Response.IndexedAttributeRecordListWithVoid : this.currentSignal.Response.IndexedAttributeRecordList,
                            attributesListView.Groups[1], lackedOrOverrunAttributeRecord);
                        // The result line is appended last, after any lacked or overrun message.
                        messageTextBox.Text += $"[Response] Result {currentSignal.Sts:X2}:{currentSignal.Errn:X4} {currentSignal.ErrorMessage}";
                    }

                    #endregion

                    // Sized to content so long raw values are fully visible.
                    attributesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

                    #region Selecting requested attribute

                    foreach (var detailListView in this.detailListViews)
                    {
                        ListViewItem selectedItem = null;
                        // Selects the first row of the group for the side that was clicked, so the
                        // request or response stays in view.
                        var group = detailListView.Groups[isRsp ? 1 : 0];
                        if (group.Items.Count > 0) selectedItem = group.Items[0];
                        else if (attributesListView.Items.Count > 0) selectedItem = attributesListView.Items[0];
                        if (selectedItem != null)
                        {
                            selectedItem.Selected = true;
                            selectedItem.EnsureVisible();
                        }
                    }

                    #endregion

                    // Copy is enabled only when decoding has finished without a SignalException.
                    copyToolStripMenuItem.Enabled = true;
                    copyForSimatToolStripMenuItem.Enabled = true;
                    copyForSimatSeparatedToolStripMenuItem.Enabled = true;
                }
                catch (SignalException exception)
                {
                    // A decode failure is reported in the message box; byte dumps already added
                    // stay visible.
                    this.messageTextBox.Text += exception.Message + "\r\n";
                }
            }

            #endregion
        }

        /// <summary>
        /// Lays bytes out sixteen per row under an offset label, with an ASCII column in which
        /// control characters are shown as dots. For example, 20 bytes give row "000x" with 16
        /// cells and row "001x" with 4 cells.
        /// </summary>
        private static void displayBytesToListView(ListViewGroup listViewItemGroup, List<byte> byteList)
        {
            // A null list adds no rows.
            if (byteList == null) return;
            for (int lineIndex = 0; lineIndex <= byteList.Count / 16; lineIndex++)
            {
                var item = new ListViewItem
                {
                    Group = listViewItemGroup,
                    Text = $"{lineIndex:X3}x",
                };
                var asciiStringList = new List<string>();
                for (int byteIndex = 0; byteIndex < 16; byteIndex++)
                {
                    int index = lineIndex * 16 + byteIndex;
                    if (index >= byteList.Count)
                    {
                        // Short rows are padded with empty cells so the ASCII text always lands in
                        // the last column.
                        for (; byteIndex < 16; byteIndex++) item.SubItems.Add(string.Empty);
                        break;
                    }
                    var byteValue = byteList[index];
                    item.SubItems.Add(byteValue.ToString("X2"));
                    // Convert.ToChar maps a byte to the character with the same code, from 0 to
                    // 255.
                    var asciiChar = Convert.ToChar(byteValue);
                    asciiStringList.Add(char.IsControl(asciiChar) ? "." : asciiChar.ToString());
                }
                item.SubItems.Add(string.Join(" ", asciiStringList.ToArray()));
                // Rows are added to the group's own ListView, so one method serves both byte
                // views.
                listViewItemGroup.ListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Adds one row per attribute to attributesListView under the given group, then the lacked
        /// or overrun row in red if there is one.
        /// </summary>
        private void displayAttributesToListView(List<AttributeRecord> attributeRecordList, ListViewGroup listViewGroup, AttributeRecord lackedOrOverrunAttributeRecord)
        {
            // An empty list returns here, before the lacked or overrun row would be added.
            if (attributeRecordList.Count == 0) return;
            foreach (var attributeRecord in attributeRecordList)
            {
                // Same filter as the CDL tab: common attributes are hidden when the option is off.
                if (attributeRecord.IsCommonAttribute && !this.showCommonAttributesToolStripMenuItem.Checked) continue;

                var item = new ListViewItem(attributeRecord.Name)
                {
                    Group = listViewGroup,
                };
                item.SubItems.Add(attributeRecord.AttributeType.ToString());
                item.SubItems.Add(attributeRecord.Size.ToString());
                item.SubItems.Add(attributeRecord.ParsedValue);
                item.SubItems.Add(attributeRecord.GetCompiledByteString());
                item.ForeColor = attributeRecord.IsCommonAttribute ? Color.DarkGray : Color.Black;
                this.attributesListView.Items.Add(item);
            }

            if (lackedOrOverrunAttributeRecord != null)
                this.attributesListView.Items.Add(new ListViewItem(new[] {
                    lackedOrOverrunAttributeRecord.Name,
                    lackedOrOverrunAttributeRecord.AttributeType.ToString(),
                    lackedOrOverrunAttributeRecord.Size.ToString(),
                    lackedOrOverrunAttributeRecord.ParsedValue ?? string.Empty,
                    lackedOrOverrunAttributeRecord.GetCompiledByteString(),
                })
                {
                    Group = listViewGroup,
                    ForeColor = Color.Red
                });
        }

        /// <summary>
        /// Finds the nearest row in the search direction that is valid, has the same Name and
        /// ProcessID, and has the opposite direction. Returns -1 for an invalid record or when
        /// nothing matches.
        /// </summary>
        private int getPairSignalRecordIndex(int rowIndex, SignalRecord signalRecord)
        {
            if (!signalRecord.IsValid) return -1;
            // A response looks upward (-1) for its request and a request looks downward (+1) for
            // its response.
            var correction = signalRecord.IsRsp ? -1 : 1;
            var searchIndex = rowIndex + correction;
            while (searchIndex >= 0 && searchIndex < this.recordsListView.Items.Count)
            {
                var searchSignalRecord = (SignalRecord)this.recordsListView.Items[searchIndex].Tag;
                if (searchSignalRecord.IsValid
                    && searchSignalRecord.Name == signalRecord.Name
                    && searchSignalRecord.IsRsp != signalRecord.IsRsp
                    && searchSignalRecord.ProcessID == signalRecord.ProcessID) return searchIndex;
                searchIndex += correction;
            }
            return -1;
        }

        #endregion

        #region Event Handlers

        #region file menu item

        /// <summary>
        /// Closing also runs the FormClosed handlers, which save settings.
        /// </summary>
        private void quitToolStripMenuItem_Click(object sender, EventArgs e) { this.Close(); }

        /// <summary>
        /// Chooses a log file and either views it, which also sets up tailing, or dumps it to an
        /// XML file; files over 10 MB ask first, defaulting to No.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.openLogFileDialog.ShowDialog() == DialogResult.OK)
            {
                var fileInfo = new FileInfo(this.openLogFileDialog.FileName);
                // The limit is 1024 × 1024 × 10 = 10,485,760 bytes.
                if (fileInfo.Length > 1024 /*B*/ * 1024 /*KB*/ * 10 /*MB*/)
                {
                    var lines = new List<string> { "The size of the selected command log file exceeds 10MB.",
                                                   string.Empty,
                                                   "There is a possibility that it takes time for processing.",
                                                   "Or, there is a possibility where the memory is insufficient.",
                                                   string.Empty,
                                                   "Is processing continued?",
                                                 };
                    if (MessageBox.Show(string.Join(Environment.NewLine, lines.ToArray()), "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                }
                using (var formSelectOperation = new SelectOperationForm())
                {
                    if (formSelectOperation.ShowDialog() == DialogResult.OK)
                    {
                        // The previous highlight index would refer to rows that are about to be
                        // cleared.
                        this.lastPairRecordIndex = -1;
                        switch (formSelectOperation.SelectedOperation)
                        {
                            case Operations.View:
                                this.loadLogFile(this.openLogFileDialog.FileName, formSelectOperation.SelectedOperation);
                                // After the whole file is listed, the tail reader starts at the
                                // current end, so rows are not added twice.
                                this.logFileInfo = new FileInfo(this.openLogFileDialog.FileName);
                                this.logFileStreamReader = createLogFileStreamReader();
                                if (this.tailStripButton.Checked) selectRecordsListViewItem(this.recordsListView.Items.Count - 1); //最終行にフォーカスを移動
                                break;
                            case Operations.Dump:
                            case Operations.Dump_Seperated:
                                // A cancelled save dialog skips loading, but the end message is
                                // still shown with the current count.
                                if (this.openDumpXmlTextWriter(formSelectOperation.SelectedOperation == Operations.Dump_Seperated))
                                {
                                    this.currentSignal = null; //念のためクリア（次のレスポンスに繋げない仕組みだが、バグで残っていた場合を想定）
                                    this.loadLogFile(this.openLogFileDialog.FileName, formSelectOperation.SelectedOperation);
                                    // Closing writes the root end element and flushes the file.
                                    this.closeDumpXmlTextWriter();
                                }
                                MessageBox.Show($"The dump processing ended.{Environment.NewLine}{Environment.NewLine}{this.dumpCount} records were output.");
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file whose path is shown in the status bar with its associated application; it
        /// does nothing before a file is known.
        /// </summary>
        private void openWithEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.logFileToolStripStatusLabel.Text))
                FileHandler.ShowFileOrDirectoryInRelatedApplication(new FileInfo(this.logFileToolStripStatusLabel.Text));
        }

        /// <summary>
        /// Closes any open dump so its root element is ended, then saves column widths, View
        /// toggles and the last file name.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.closeDumpXmlTextWriter();

            #region save configuration

            // Widths are stored as strings, the form that the constructor parses back.
            Settings.Default.recordsListViewWidthCollection = new System.Collections.Specialized.StringCollection();
            Settings.Default.recordsListViewWidthCollection.AddRange(this.recordsListView.Columns.Cast<ColumnHeader>().Select((ColumnHeader columnHeader) => columnHeader.Width.ToString()).ToArray());
            Settings.Default.showTimeColumnToolStripMenuItem_Checked = this.showTimeColumnToolStripMenuItem.Checked;
            Settings.Default.showCommonAttributesToolStripMenuItem_Checked = this.showCommonAttributesToolStripMenuItem.Checked;
            Settings.Default.showVoidAttributesToolStripMenuItem_Checked = this.showVoidAttributesToolStripMenuItem.Checked;
            Settings.Default.openFileDialogFileName = this.openLogFileDialog.FileName;

            Settings.Default.Save();

            #endregion
        }

        #endregion

        #region edit menu item

        /// <summary>
        /// Copies the contents of list views that are visible and have rows; for controls on tab
        /// pages this is the list view on the shown tab, and each SetText replaces the previous
        /// clipboard text.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var listView in this.detailListViews)
                if (listView.Visible && listView.Items.Count > 0)
                    Clipboard.SetText(this.getListViewContentString(listView));
        }

        /// <summary>
        /// Builds the clipboard text: each non-empty group starts with "// header". Byte views give
        /// one line of all hex cells per group, and other views give one tab-separated line per
        /// row.
        /// </summary>
        private string getListViewContentString(ListView listView)
        {
            var lines = new List<string>();
            var isBytesView = listView == this.strippedBytesListView || listView == this.rawBytesListView;
            foreach (var group in listView.Groups.OfType<ListViewGroup>())
            {
                if (group.Items.Count > 0) lines.Add($"// {group.Header}");

                if (isBytesView)
                {
                    var binaries = new List<string>();
                    // Only the 16 hex columns are taken, skipping the offset label and the ASCII
                    // text; padding cells add empty entries.
                    foreach (var item in group.Items.OfType<ListViewItem>())
                        foreach (var subItem in item.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(16))
                            binaries.Add(subItem.Text);

                    lines.Add(string.Join(" ", binaries.ToArray()));
                }
                else
                {
                    foreach (var item in group.Items.OfType<ListViewItem>())
                    {
                        var columns = new List<string>();
                        foreach (ListViewItem.ListViewSubItem subItem in item.SubItems) columns.Add(subItem.Text);
                        lines.Add(string.Join("\t", columns.ToArray()));
                    }
                }
            }
            return string.Join(Environment.NewLine, lines.ToArray());
        }

        /// <summary>
        /// Copies the decoded selected pair as one signal-definition element; the separated form is
        /// chosen when the click comes from the Separated menu item.
        /// </summary>
        private void copyForSimatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.currentSignal == null) return;

            var dumpWithSeparated = sender == this.copyForSimatSeparatedToolStripMenuItem;

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var xmlTextWriter = XmlWriter.Create(streamWriter, this.xmlWriterSettings))
            {
                // This uses the shared dumpCount, so copies also advance the dump numbering.
                this.currentSignal.WriteSignalDefinitionElementForSiMAT(dumpWithSeparated, xmlTextWriter, ++this.dumpCount);
                // Flush pushes the XML into the memory stream before it is rewound and read.
                xmlTextWriter.Flush();
                using (var memoryStreamReader = new StreamReader(memoryStream))
                {
                    memoryStreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                    Clipboard.SetText(memoryStreamReader.ReadToEnd());
                }
            }
        }

        #endregion

        #region anything search(in detail panel visibled only)

        /// <summary>
        /// Enter searches forward and Shift+Enter backward.
        /// </summary>
        private void searchTextToolStripTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) if (e.Shift) this.previousToolStripButton.PerformClick(); else this.nextToolStripButton.PerformClick();
        }
        private void searchPreviousToolStripMenuItem_Click(object sender, EventArgs e) { this.searchListViewText(false); }
        private void searchNextToolStripMenuItem_Click(object sender, EventArgs e) { this.searchListViewText(true); }

        /// <summary>
        /// Case-insensitive substring search over every cell of the records list and the visible
        /// detail views, starting after the last selected item. It selects the first hit and
        /// returns true; it returns false at the end without wrapping, and an empty search text
        /// returns true.
        /// </summary>
        private bool searchListViewText(bool forward)
        {
            var searchString = this.searchToolStripTextBox.Text.ToUpper();
            if (string.IsNullOrEmpty(searchString)) return true;

            // An anchor in a hidden view is dropped because its items are not in the search list.
            if (this.lastSelectedListViewItem != null
                && this.lastSelectedListViewItem.ListView != null
                && !this.lastSelectedListViewItem.ListView.Visible)
                this.lastSelectedListViewItem = null;

            var searchListViews = new List<ListView>();
            searchListViews.Add(this.recordsListView);
            foreach (var listView in this.detailListViews) if (listView.Visible) searchListViews.Add(listView);

            var allItems = new List<ListViewItem>();
            foreach (var searchListView in searchListViews)
                foreach (var item in searchListView.Items.OfType<ListViewItem>())
                    allItems.Add(item);

            // Reversing the combined list makes the same forward loop search backward.
            if (!forward) allItems.Reverse();
            var startSearchIndex = 0;
            // If the anchor is not in the list, IndexOf gives -1 and the search starts at 0.
            if (this.lastSelectedListViewItem != null) startSearchIndex = allItems.IndexOf(this.lastSelectedListViewItem) + 1; //produces to search from + initialize -1
            for (int i = startSearchIndex; i < allItems.Count; i++)
            {
                foreach (ListViewItem.ListViewSubItem subItem in allItems[i].SubItems)
                {
                    if (subItem.Text.ToUpper().Contains(searchString))
                    {
                        allItems[i].Selected = true;
                        allItems[i].EnsureVisible();
                        lastSelectedListViewItem = allItems[i];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by the detail views and the records handler; it records a single selection as the
        /// search anchor.
        /// </summary>
        private void anyListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var senderListView = (ListView)sender;
            if (senderListView.SelectedItems.Count == 1) this.lastSelectedListViewItem = senderListView.SelectedItems[0];
        }

        #endregion

        #region tool bar buttons

        /// <summary>
        /// Selects the first row; it does nothing when the list is empty.
        /// </summary>
        private void headToolStripButton_Click(object sender, EventArgs e) { this.selectRecordsListViewItem(0); }

        /// <summary>
        /// Only turning Tail on moves to the last row; turning it off leaves the selection as it
        /// is.
        /// </summary>
        private void tailStripButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.tailStripButton.Checked) this.selectRecordsListViewItem(this.recordsListView.Items.Count - 1);
        }

        /// <summary>
        /// Selects and scrolls to one row and fills the detail panel by calling the selection
        /// handler directly; indexes outside the list, such as -1, are ignored.
        /// </summary>
        private void selectRecordsListViewItem(int itemIndex)
        {
            var totalNumberOfItems = this.recordsListView.Items.Count;
            if (totalNumberOfItems > 0 && totalNumberOfItems > itemIndex)
            {
                this.recordsListView.SelectedItems.Clear();
                this.recordsListView.Items[itemIndex].Selected = true;
                this.recordsListView.Items[itemIndex].EnsureVisible();
                this.recordsListView_SelectedIndexChanged(this.recordsListView, new EventArgs());
            }
        }

        /// <summary>
        /// Empties the records list only; the file position and tailing continue, so new records
        /// still appear.
        /// </summary>
        private void clearStripButton_Click(object sender, EventArgs e)
        {
            this.recordsListView.Items.Clear();
            this.lastPairRecordIndex = -1;
            this.clearDetailData();
            this.totalElapsedTimeToolStripStatusLabel.Text = string.Empty;
        }

        private void resizeColumnsStripButton_Click(object sender, EventArgs e) { this.resizeRecordsListViewColumns(); }

        /// <summary>
        /// Autosizes columns to their content, starting at column 1 when the time column is hidden
        /// so its width stays 0.
        /// </summary>
        private void resizeRecordsListViewColumns()
        {
            for (int columnIndex =
                this.showTimeColumnToolStripMenuItem.Checked
                    ? 0
                    : 1;      // 絶対時間列を隠して見せてないなら、１カラム目が時刻になるので１スタート
                columnIndex < this.recordsListView.Columns.Count;
                columnIndex++)
                this.recordsListView.Columns[columnIndex].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        #endregion

        #region dump setting

        /// <summary>
        /// Asks for a target file and opens a writer with a "signalDefinitions" root; it returns
        /// false and leaves the writer unset if the dialog is cancelled.
        /// </summary>
        private bool openDumpXmlTextWriter(bool dumpWithSeparated)
        {
            if (this.dumpSaveFileDialog.ShowDialog() != DialogResult.OK) return false;

            this.dumpXmlWriter = XmlWriter.Create(this.dumpSaveFileDialog.FileName, this.xmlWriterSettings);
            this.dumpXmlWriter.WriteStartElement("signalDefinitions");
            this.dumpWithSeparated = dumpWithSeparated;
            // Numbering restarts at 1 for each new dump file.
            this.dumpCount = 0;
            return true;
        }

        /// <summary>
        /// Ends the root element and closes the file; it is safe to call repeatedly because the
        /// field is nulled.
        /// </summary>
        private void closeDumpXmlTextWriter()
        {
            if (this.dumpXmlWriter != null)
            {
                this.dumpXmlWriter.WriteEndElement();
                this.dumpXmlWriter.Close();
                this.dumpXmlWriter = null;
            }
        }

        #endregion

        #region view menu items

        /// <summary>
        /// A width of 0 hides the time column; showing it again sizes it to the header.
        /// </summary>
        private void showTimeColumnToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (this.showTimeColumnToolStripMenuItem.Checked) this.recordsListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            else this.recordsListView.Columns[0].Width = 0;
        }

        /// <summary>
        /// Writes each records-list row as one tab-separated line of its cell texts to a chosen
        /// text file.
        /// </summary>
        private void exportSummaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = "Save Summary as";
                saveFileDialog.Filter = "Text File(*.txt)|*.txt";
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
                using (var streamWriter = File.CreateText(saveFileDialog.FileName))
                {
                    foreach (ListViewItem item in this.recordsListView.Items)
                    {
                        var columns = new List<string>();
                        foreach (ListViewItem.ListViewSubItem subItem in item.SubItems) columns.Add(subItem.Text);
                        streamWriter.WriteLine(string.Join("\t", columns.ToArray()));
                    }
                }
            }
        }

        #endregion

        #region dump menu item

        /// <summary>
        /// Checking one dump mode unchecks the other, whose handler then only closes the writer;
        /// the chosen mode then opens a new file. A cancelled dialog unchecks this item again,
        /// which re-enters the handler with Checked false.
        /// </summary>
        private void dumpUnseparatedMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.closeDumpXmlTextWriter();
            if (((ToolStripMenuItem)sender).Checked) this.dumpSeparatedMenuItem.Checked = false;
            if (((ToolStripMenuItem)sender).Checked && !this.openDumpXmlTextWriter(false)) this.dumpUnseparatedMenuItem.Checked = false;
        }

        /// <summary>
        /// Same as the unseparated handler but opens the writer in separated mode.
        /// </summary>
        private void dumpSeparatedMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.closeDumpXmlTextWriter();
            if (((ToolStripMenuItem)sender).Checked) this.dumpUnseparatedMenuItem.Checked = false;
            if (((ToolStripMenuItem)sender).Checked && !this.openDumpXmlTextWriter(true)) this.dumpSeparatedMenuItem.Checked = false;
        }

        /// <summary>
        /// Running the selection handler again rebuilds the detail panel with the new filter.
        /// </summary>
        private void showCommonAttributesToolStripMenuItem_CheckedChanged(object sender, EventArgs e) { this.recordsListView_SelectedIndexChanged(this.recordsListView, EventArgs.Empty); }

        private void showVoidAttributesToolStripMenuItem_CheckedChanged(object sender, EventArgs e) { this.recordsListView_SelectedIndexChanged(this.recordsListView, EventArgs.Empty); }

        #endregion

        /// <summary>
        /// Replaces the CDL processor from a chosen file that must have the expected file name. An
        /// ErrorMessages folder next to it is used when present; otherwise the default message path
        /// is kept.
        /// </summary>
        private void openCDLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var openCDLFileDialog = new OpenFileDialog())
            {
                openCDLFileDialog.Title = "Choose a CDL File.";
                openCDLFileDialog.FileName = "IMX_PBX.DAT";
                openCDLFileDialog.Filter = "Command Description Language File(*.dat)|*.dat";
                var errorMsgPath = ErrorMessagesDirectoryPath;

                if (openCDLFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (Path.GetFileName(openCDLFileDialog.FileName) != "IMX_PBX.DAT")
                    {
                        MessageBox.Show("Select IMX_PBX.DAT file.");
                        return;
                    }

                    var CDLFile = new FileInfo(openCDLFileDialog.FileName);
                    if (!CDLFile.Exists)
                    {
                        MessageBox.Show("IMX_PBX.DAT file is not found.");
                        return;
                    }

                    var errorMsgDir = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(CDLFile.FullName), "ErrorMessages"));
                    // A trailing backslash is added, matching the form of path the processor is
                    // given.
                    if (errorMsgDir.Exists)
                        errorMsgPath = errorMsgDir.FullName + @"\";

                    // Applies only to records decoded from now on; rows already listed keep their
                    // existing SignalRecord.
                    currentCDLProcessor = new CDLProcessor(openCDLFileDialog.FileName, errorMsgPath);
                }

            }
        }

        #endregion //event handlers

    }
}
