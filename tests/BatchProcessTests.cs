/*
 * These xUnit tests drive the batch process window, its log, the log viewer and the batch editor
 * through their WinForms controls, all on the test thread's message loop. Most tests log in
 * through the shared helpers, add data files, click toolbar items by their text, then pump events
 * with PumpUntil until the background run ends and the expected message boxes have come up.
 * AnswerMessages runs a timer that answers every message box while a test waits, so a modal box
 * never stalls the pump; the texts it collects also count the boxes shown. Each NewLogFolder call
 * names a fresh temporary folder, so tests only share a log folder when they pass the same path on
 * purpose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using XMAT;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// XMAT's batch process window (BatchProcessForm driving BatchProcessor) on the DEMO sample data files
    /// (out/UI/DEMO/DEMO_batch_1.txt: 2 good records; DEMO_batch_2.txt: record on line 8 good, line 9 NO=100),
    /// its log (BatchProcessLogManager) and the log management window (BatchProcessLogViewer).
    /// </summary>
    public class BatchProcessTests
    {
        /// <summary>
        /// Resolved against the process's working directory when the class is first used, so the
        /// runner must start in a folder that has the UI folder as a sibling.
        /// </summary>
        private static readonly string DataFile1 = Path.GetFullPath("../UI/DEMO/DEMO_batch_1.txt");
        private static readonly string DataFile2 = Path.GetFullPath("../UI/DEMO/DEMO_batch_2.txt");

        // As LoginForm does; the main window is created first because it loads the menu data and Interval.xml.
        private static PBXConnection LogIn()
        {
            // Disposed at once: only what its constructor loads is wanted, not an open window.
            new MainForm(new string[0]).Dispose();
            return CommandFormEngineTests.LogIn();     // admin, a manager: every command of the menu data
        }

        private static string NewLogFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call yields a new name;
            // the folder itself is not created here.
            return Path.Combine(Path.GetTempPath(), "BatchProcessTests_" + Guid.NewGuid().ToString("N"));
        }

        private static void Click(Form form, string text)
        {
            // Only the form's top-level ToolStrips are searched, and the text must match exactly,
            // mnemonic ampersand included, which is why callers pass "&Pause"; First throws if no
            // item matches.
            form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Text == text).PerformClick();
        }

        /// <summary>Closes each message box that opens, answering Yes where it can, and keeps its text.</summary>
        private static Timer AnswerMessages(List<string> texts)
        {
            // A WinForms timer ticks on the UI thread, so it also fires inside a message box's own
            // modal loop and during PumpUntil's DoEvents.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the matches first, because clicking or closing a box changes
                // Application.OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The shown text sits in a non-public field, read by reflection so tests can
                    // both check the wording and count the boxes.
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    // Ampersands are removed before comparing, so "&Yes" matches; a box with no
                    // Yes button is just closed.
                    Button yes = DialogDriver.All(box).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null) yes.PerformClick(); else box.Close();
                }
            };
            timer.Start();
            // The caller disposes the returned timer, normally in a using block, which ends the
            // answering.
            return timer;
        }

        private static void PumpUntil(Func<bool> done)
        {
            // A sixty-second cap makes a hung run fail the assertion below instead of blocking the
            // whole test run.
            DateTime limit = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < limit)
            {
                // DoEvents runs queued window messages, timer ticks and callbacks posted to this
                // thread; the short sleep keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            // done is checked once more after the loop, so a timeout shows up as a failed
            // assertion.
            Assert.True(done());
        }

        private static string[] Row(Form form, int index)
        {
            DataGridView grid = DialogDriver.All(form).OfType<DataGridView>().First();
            // Convert.ToString turns a null cell value into an empty string; cells come back in
            // column order for the index-based checks.
            return grid.Rows[index].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray();
        }

        [Fact]
        public void OfflineCheckOfTwoDataFilesReportsTheBadRecordWithItsLine()
        {
            // Kept in a variable because the log it writes is read back after the form is
            // disposed.
            var logManager = new BatchProcessLogManager(NewLogFolder());
            var messages = new List<string>();
            using (var form = new BatchProcessForm(LogIn(), "en", false, null, logManager))
            using (AnswerMessages(messages))
            {
                form.Show();
                form.AddDataFiles(new[] { DataFile1, DataFile2 });
                Click(form, "Offline check");
                // Waiting for at least one answered box as well as for IsBusy to drop means the
                // run has reported its end before the rows are checked.
                PumpUntil(() => !form.IsBusy && messages.Count > 0);

                Assert.Equal(BatchProcessor.BatchProcessResult.Failed, form.LastResult);
                // Order, path, name, command, FPC, process, status, record, check, apply, error, message
                Assert.Equal(new[] { "DEMO", "Input check succeeded", "2", "2", "0" }, Row(form, 0).Skip(3).Take(1).Concat(Row(form, 0).Skip(6).Take(3)).Concat(Row(form, 0).Skip(10).Take(1)));
                // The same columns without the command: the second file's two records were checked
                // and one is in error.
                Assert.Equal(new[] { "Input check failed", "2", "2", "1" }, Row(form, 1).Skip(6).Take(3).Concat(Row(form, 1).Skip(10).Take(1)));
            }

            // The log of the run: one log, marked with an error; the detail of file 2 has line 9 as an input error on NO.
            LogTreeViewNode[] nodes;
            // Single at both levels asserts that this fresh folder holds exactly one group with
            // exactly one log in it.
            logManager.MakeLogNodes(out nodes);
            LogTreeViewNode log = (LogTreeViewNode)nodes.Single().Nodes.Cast<TreeNode>().Single();
            Assert.True(log.Tag.Result.HasError);
            // The log is read into a new work folder, and its detail files are then opened there
            // by path.
            string workDir = Path.Combine(NewLogFolder(), "read");
            ReadLog(logManager, log.Tag.FilePath, workDir);
            // The detail path is built from the work folder, the order number "2" and the command
            // name; reading with the batch file encoding keeps the text as written.
            string[] detail = File.ReadAllLines(BatchProcessLogManager.GetDetailLogPath(workDir, "2", "DEMO"), BatchProcessor.BatchFileEncoding);
            string[] bad = detail.Single(l => l.Split('\t')[2] == "9").Split('\t');
            Assert.Equal(new[] { "Input check", "Input error", "1" }, bad.Skip(3).Take(3));
            // Column 7 only has to be non-empty, so the exact wording of the error is not pinned.
            Assert.NotEqual("", bad[7]);
            // Column 4 is the same result column that reads "Input error" on the bad line.
            Assert.Equal("Normal end", detail.Single(l => l.Split('\t')[2] == "8").Split('\t')[4]);
        }

        private static List<string[]> ReadLog(BatchProcessLogManager logManager, string logFile, string workDir)
        {
            var rows = new List<string[]>();
            // ProgressChanged only fires when WorkerReportsProgress is set.
            var worker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
            worker.DoWork += (s, e) => logManager.ReadLog(worker, logFile, workDir);
            // Each report hands over a list of rows, appended in order; InLogShowing is set back
            // to false after every batch.
            worker.ProgressChanged += (s, e) => { rows.AddRange((List<string[]>)e.UserState); logManager.InLogShowing = false; };
            // A shown form gives this thread a WinForms synchronization context, so progress and
            // completion events come back here and run during PumpUntil.
            using (var form = new Form()) { form.Show(); worker.RunWorkerAsync(); PumpUntil(() => !worker.IsBusy); }
            return rows;
        }

        // The order file keeps the list (process, destination FPC, file); a file that is not one is refused.
        [Fact]
        public void OrderFileIsSavedAndOpenedAgain()
        {
            // A fixed name rather than a Guid folder, so each run overwrites the same file.
            string orderFile = Path.Combine(Path.GetTempPath(), "BatchProcessTests_order.txt");
            // No connection is passed: saving and opening an order file need no login here.
            using (var form = new BatchProcessForm(null, "en", false, null, new BatchProcessLogManager(NewLogFolder())))
            {
                form.Show();
                form.AddDataFiles(new[] { DataFile1, DataFile2 });
                DataGridView grid = DialogDriver.All(form).OfType<DataGridView>().First();
                // Cells 4 and 5 are FPC and process; changing them on the second row shows that
                // the reopened list really came from the file.
                grid.Rows[1].Cells[4].Value = "2";
                grid.Rows[1].Cells[5].Value = "DEL";
                Assert.True(form.SaveOrderFile(orderFile));
            }
            using (var form = new BatchProcessForm(null, "en", false, null, new BatchProcessLogManager(NewLogFolder())))
            {
                form.Show();
                Assert.True(form.OpenOrderFile(orderFile));
                // Columns 0 to 5 minus column 1, the machine-dependent full path: order, name,
                // command, FPC and process.
                Assert.Equal(new[] { "2", "DEMO_batch_2.txt", "DEMO", "2", "DEL" }, Row(form, 1).Take(6).Where((v, i) => i != 1));
                // A data file is refused as an order file, and the two loaded rows stay in place.
                Assert.False(form.OpenOrderFile(DataFile1));
                Assert.Equal(2, DialogDriver.All(form).OfType<DataGridView>().First().Rows.Count);
            }
        }

        [Fact]
        public void ApplyIsPausedAndAbortedOnTheUsersWord()
        {
            var messages = new List<string>();
            using (var form = new BatchProcessForm(LogIn(), "en", false, null, new BatchProcessLogManager(NewLogFolder())))
            using (AnswerMessages(messages))
            {
                form.Show();
                form.AddDataFiles(new[] { DataFile1 });
                Click(form, "Apply");                  // "Do you want to execute?" answered Yes
                Click(form, "&Pause");                 // before the worker passes its first check
                // Column 6 is the status, which reads "Paused" once the worker reaches its pause
                // point.
                PumpUntil(() => Row(form, 0)[6] == "Paused");
                Click(form, "&Abort");                 // "Do you want to abort?" answered Yes
                // Waits for a third box after the execute and abort confirmations.
                PumpUntil(() => !form.IsBusy && messages.Count >= 3);
                Assert.Equal(BatchProcessor.BatchProcessResult.Aborted, form.LastResult);
                // Contains rather than Equal, so only that word of the status text is pinned.
                Assert.Contains("aborted", Row(form, 0)[6]);
            }
        }

        [Fact]
        public void OnlineApplySendsTheRecordsAndCountsThem()
        {
            // Deleted first, so the transmitted entries read at the end come only from this run.
            File.Delete("PBX1.txt");    // the stand-in's command log
            var messages = new List<string>();
            using (var form = new BatchProcessForm(LogIn(), "en", false, null, new BatchProcessLogManager(NewLogFolder())))
            using (AnswerMessages(messages))
            {
                form.Show();
                form.AddDataFiles(new[] { DataFile1 });
                Click(form, "Apply");
                // At least two boxes: the execute confirmation and one more after it.
                PumpUntil(() => !form.IsBusy && messages.Count >= 2);
                Assert.Equal(BatchProcessor.BatchProcessResult.Succeeded, form.LastResult);
                // Columns 6 to 10 are status, record, check, apply and error: both records were
                // applied without error.
                Assert.Equal(new[] { "Apply succeeded", "2", "2", "2", "0" }, Row(form, 0).Skip(6).Take(5));
            }
            // Both records went out in SET requests: their NAME fields "FIRST" and "SECOND" in transmitted frames.
            string[] sent = File.ReadAllText("PBX1.txt").Split(new[] { "\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(entry => entry.Contains("Transmitted:")).ToArray();
            // Each byte sequence must appear within a single transmitted entry, not across two
            // entries.
            Assert.Contains(sent, entry => entry.Contains("46 49 52 53 54 00"));
            Assert.Contains(sent, entry => entry.Contains("53 45 43 4F 4E 44"));
        }

        [Fact]
        public void LogWindowListsTheRunFiltersItsRecordsExportsAndDeletesIt()
        {
            // The same folder is handed to three managers in turn, so the viewer and the later
            // manager see the log this run wrote.
            string folder = NewLogFolder();
            using (var form = new BatchProcessForm(LogIn(), "en", false, null, new BatchProcessLogManager(folder)))
            using (AnswerMessages(new List<string>()))
            {
                form.Show();
                form.AddDataFiles(new[] { DataFile2 });
                Click(form, "Offline check");
                // Only the end of the run is waited for; the boxes are answered but not counted.
                PumpUntil(() => !form.IsBusy);
            }

            using (var viewer = new BatchProcessLogViewer(new BatchProcessLogManager(folder)))
            using (AnswerMessages(new List<string>()))
            {
                viewer.Show();
                LogTreeView tree = DialogDriver.All(viewer).OfType<LogTreeView>().Single();
                LogTreeViewNode log = (LogTreeViewNode)tree.Nodes[0].Nodes[0];
                tree.SelectedNode = log;
                // OnKeyDown is protected, so it is invoked by reflection to act as pressing Return
                // on the selected log; the log grid is then checked.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { new KeyEventArgs(Keys.Return) });
                DataGridView logs = DialogDriver.All(viewer).OfType<DataGridView>().First(g => g.Name == "dataGridViewLogs");
                Assert.Equal("DEMO", logs.Rows[0].Cells[3].Value);
                logs.CurrentCell = logs.Rows[0].Cells[0];
                // Return on the first log row opens its detail records in the virtual-mode grid.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logs, new object[] { new KeyEventArgs(Keys.Return) });

                // The result column's filter: only the input error row stays.
                DataGridViewVirtualMode detail = DialogDriver.All(viewer).OfType<DataGridViewVirtualMode>().Single();
                Assert.Equal(2, detail.Rows.Count);
                var header = (DataGridViewVirtualMode.DataGridViewVirtualModeAutoFilterColumnHeaderCell)detail.Columns[4].HeaderCell;
                // The drop-down list is a private field of the base header cell, reached by
                // reflection; clicking its "Input error" item applies the filter.
                header.ShowDropDownList();
                var dropDown = (ContextMenuStrip)typeof(DataGridViewAutoFilter.DataGridViewAutoFilterColumnHeaderCell)
                    .GetField("dropDown", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(header);
                dropDown.Items.Cast<ToolStripItem>().First(i => i.Text == "Input error").PerformClick();
                // The filter can take effect later, so events are pumped until a single row
                // remains.
                PumpUntil(() => detail.Rows.Count == 1);
                Assert.Equal("9", detail.Rows[0].Cells[2].Value);
                viewer.Close();
            }

            // Export copies the log; delete removes it and its empty date folder.
            var manager = new BatchProcessLogManager(folder);
            LogTreeViewNode[] nodes;
            // A new manager reads the folder afresh after the viewer has closed.
            manager.MakeLogNodes(out nodes);
            LogTreeViewNode node = (LogTreeViewNode)nodes[0].Nodes[0];
            string exported = Path.Combine(Path.GetTempPath(), node.Name + ".zip");
            string error;
            Assert.True(manager.ExportLog(node, exported, out error), error);
            // Equal length is the only check made on the exported copy.
            Assert.Equal(new FileInfo(node.Tag.FilePath).Length, new FileInfo(exported).Length);
            Assert.True(manager.DeleteLogs(new List<LogTreeViewNode> { node }, out error), error);
            manager.MakeLogNodes(out nodes);
            // Empty: after the delete, neither the log nor its group node is listed.
            Assert.Empty(nodes);
        }

        // The batch editor, opened on a command's BatchCommandProcessor as XMATTest's test window opens it (nothing in XMAT
        // opens it): open a data file, check it, fix the bad record, check again.
        [Fact]
        public void BatchEditorOpensADataFileAndChecksTheEditedRecord()
        {
            PBXConnection connection = LogIn();
            PBXInformation information = connection.ConnectedPbxInformation;
            var processor = new XMAT.CommandProcessors.BatchCommandProcessor(connection, information, new DirectoryInfo("../UI/DEMO"), "DEMO", "",
                MainForm.GetConvertedFormatIdByEclipseMenu(connection, information, "DEMO", information.SysData.FormatId),
                "en", true, PbxCommunicator.SignalProcessor.Signal.DefaultCdlProcessor, false);
            string caption, text;
            // The text out-parameter doubles as the assertion message, so a load failure shows its
            // reason.
            Assert.True(processor.LoadAndCreateXmlDocuments(information.SysData, out caption, out text), text);

            using (var editor = new BatchEditorForm(processor))
            {
                editor.Show();
                // One pass of events lets the editor finish showing before its menu is used.
                Application.DoEvents();
                // File > Open, answering Mono's file dialog with the path
                using (DialogDriver.OnDialog(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", f =>
                {
                    // The dialog's editable drop-down combo box takes the file name; it is filled
                    // with the path before Open is clicked.
                    f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = DataFile2;
                    f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }))
                {
                    // The dialog opens inside this click; the using block keeps the dialog handler
                    // registered until the click returns.
                    DialogDriver.All(editor).OfType<MenuStrip>().SelectMany(m => m.Items.Cast<ToolStripMenuItem>())
                        .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).First(i => i.Name == "openToolStripMenuItem").PerformClick();
                }
                DataGridView grid = DialogDriver.All(editor).OfType<DataGridView>().Single(g => g.GetType().Name == "EditorDataGridView");
                Button check = DialogDriver.All(editor).OfType<Button>().Single(b => b.Name == "setButton");
                Assert.Equal("100", grid.Rows[1].Cells[0].Value);

                check.PerformClick();
                Assert.Equal("", grid.Rows[0].ErrorText);
                // Only the prefix of the bad row's error text is pinned.
                Assert.StartsWith("0 : ", grid.Rows[1].ErrorText);     // NO above its maximum

                // Setting NO to 4 clears both rows' errors on the next check.
                grid.Rows[1].Cells[0].Value = "4";
                check.PerformClick();
                Assert.Equal(new[] { "", "" }, new[] { grid.Rows[0].ErrorText, grid.Rows[1].ErrorText });

                // Behind a comment row, a record's result still selects the record's own row.
                grid.Rows[0].Cells[0].Value = "//";
                grid.Rows[1].Cells[0].Value = "100";
                check.PerformClick();
                DialogDriver.All(editor).OfType<ListView>().Single(l => l.Name == "resultListView").Items[0].Selected = true;
                // Row 0 is now a comment, so the record with NO 100 stays on row 1, which the
                // first result item must select.
                Assert.Equal(1, grid.CurrentCell.RowIndex);
                editor.Close();
            }
        }
    }
}
