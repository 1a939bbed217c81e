using NativeMethods;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommandLogViewer;
using Microsoft.Win32;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using Xunit;
using XMAT;
using XMAT.CommandForms;
using XMAT_Test;

namespace Tests
{
    /// <summary>
    /// XMATTest's test build of the main window (MainForm_Test) as its user drives it: it logs in by itself when shown
    /// (admin on PBX1 of the PBX stand-in), runs the stock commands of out/UI from its TEST tab, sends a CDL signal
    /// and opens the tools of its Debug menu.
    /// </summary>
    public sealed class XMATTestTests : IDisposable
    {
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        private readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "xmattest-" + Guid.NewGuid().ToString("N"));
        private const string RegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0";
        private readonly object oldOpLogPath = Registry.GetValue(RegKey, "OpLogPath", null);

        public XMATTestTests()
        {
            Directory.CreateDirectory(this.folder);
            // The stand-in PBX's connection lives in this process: another test's session must not make this
            // login find the PBX "already logged in".
            NativeMethodWrapper.Disconnect();
        }

        public void Dispose()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
            Application.DoEvents();
            Thread.CurrentThread.CurrentCulture = this.culture;
            Thread.CurrentThread.CurrentUICulture = this.uiCulture;
            Directory.Delete(this.folder, true);
            if (this.oldOpLogPath != null)
                Registry.SetValue(RegKey, "OpLogPath", this.oldOpLogPath);
            else
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\IMXMAT\1.0", true))
                    key?.DeleteValue("OpLogPath", false);
        }

        private static T field<T>(object o, Type type, string name)
        {
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        private static void pumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end && !DialogDriver.Failed)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>Starts the window as Main does; when shown it opens the login dialog, answered here as admin.</summary>
        private static MainForm_Test start(out TestTabPageContents tab)
        {
            var window = new MainForm_Test(new string[0]);
            using (DialogDriver.OnDialog(f => f is LoginForm, form =>
            {
                var all = DialogDriver.All(form).ToList();
                ((ListView)all.First(c => c.Name == "listViewPbx")).Items.Cast<ListViewItem>().First(i => i.Text == "PBX1").Selected = true;
                all.First(c => c.Name == "textBoxUserId").Text = "admin";
                all.First(c => c.Name == "textBoxPassword").Text = "secret";
                ((Button)all.First(c => c.Name == "buttonLogin")).PerformClick();
            }))
            {
                window.Show();
                pumpUntil(() => field<PBXConnection>(window, typeof(MainForm), "PbxConnection").Logined);
            }
            tab = field<TestTabPageContents>(window, typeof(MainForm_Test), "testTabPageContent");
            return window;
        }

        private static string[] windowTab(MainForm window)
        {
            return field<ListView>(window, typeof(MainForm), "ChildItemsListView").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        private static ToolStripMenuItem debugMenu(MainForm window, params string[] path)
        {
            var item = field<ToolStripMenuItem>(window, typeof(MainForm), "DebugToolStripMenuItem");
            foreach (string text in path)
            {
                item = item.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == text);
            }
            return item;
        }

        private static void select(ComboBox comboBox, string text)
        {
            comboBox.SelectedItem = comboBox.Items.Cast<object>().First(o => o.ToString() == text);
        }

        /// <summary>Chooses a command and its type on the TEST tab and presses Execute.</summary>
        private static void execute(TestTabPageContents tab, string command, string type)
        {
            select(tab.UiCustomCommandCheckBox.Checked ? tab.UiCustomCommandNameComboBox : tab.UiCommandNameComboBox, command);
            select(tab.UiCommandTypeComboBox, type);
            tab.UiCommandExecuteButton.PerformClick();
        }

        private static T child<T>(string text) where T : Form
        {
            return Application.OpenForms.OfType<T>().Single(f => f.Text == text);
        }

        /// <summary>The recent custom folders, which the program's settings keep and the TEST tab reads when built.</summary>
        private static void setRecentFolders(params string[] folders)
        {
            var settings = typeof(MainForm_Test).Assembly.GetType("XMAT_Test.Properties.Settings").GetProperty("Default").GetValue(null);
            var collection = new StringCollection();
            collection.AddRange(folders);
            settings.GetType().GetProperty("CustomUIRecentlyUsedFolders").SetValue(settings, collection);
        }

        /// <summary>Reads the next message box (Mono's) and presses OK.</summary>
        private static System.Windows.Forms.Timer answerMessageBox(List<string> messages)
        {
            return DialogDriver.OnDialog(f => f.GetType().Name == "MessageBoxForm", box =>
            {
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                DialogDriver.All(box).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
        }

        [Fact]
        public void ACommandRunsFromACustomFolderAndAFolderWithoutCommandsIsReported()
        {
            string custom = Path.Combine(this.folder, "custom");
            Directory.CreateDirectory(Path.Combine(custom, "DEMO"));
            foreach (string file in Directory.GetFiles(Path.Combine("..", "UI", "DEMO")))
                File.Copy(file, Path.Combine(custom, "DEMO", Path.GetFileName(file)));
            // A command folder chosen instead of the folder that holds it: no command folder in it.
            string noCommand = Path.Combine(custom, "DEMO");
            setRecentFolders(custom, noCommand);

            TestTabPageContents tab;
            using (var window = start(out tab))
            {
                tab.UiCustomCommandCheckBox.Checked = true;
                Assert.True(tab.UiCustomCommandFlowLayoutPanel.Visible);
                execute(tab, "DEMO", "Assign");
                Assert.Equal(new DirectoryInfo(Path.Combine(custom, "DEMO")).FullName, child<AssignCommandForm>("DEMO - PBX1").CommandFormProcessor.DirectoryInfo.FullName);

                var messages = new List<string>();
                using (answerMessageBox(messages))
                {
                    tab.UiCustomCommandFolderContextMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == noCommand).PerformClick();
                }
                Assert.Equal(new[] { string.Format("No UI XML command is found in '{0}'.", new DirectoryInfo(noCommand).FullName) }, messages);
                Assert.Empty(tab.UiCustomCommandNameComboBox.Items);
                tab.UiCommandExecuteButton.PerformClick();
                Assert.Equal(new[] { "DEMO" }, windowTab(window));
                // The folder just chosen comes first in the recent folders.
                Assert.Equal(new[] { noCommand, custom }, tab.UiCustomCommandFolderContextMenu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                window.Close();
            }
        }

        [Fact]
        public void ACdlSignalIsFilledSentAndItsReplyShown()
        {
            TestTabPageContents tab;
            using (var window = start(out tab))
            {
                select(tab.cdlCommandNameComboBox, "ADEMO");
                Assert.Equal("0601", tab.cdlOidDisplayLabel.Text);
                select(tab.cdlFidComboBox, "1");
                select(tab.cdlProcessComboBox, "GET");
                Assert.Equal("Demo record", tab.cdlDescDisplayLabel.Text);
                tab.cdlExecuteButton.PerformClick();

                var form = child<CdlCommandForm>("ADEMO GET (FID 1) - PBX1");
                Assert.Equal(new[] { "ADEMO GET (FID 1)" }, windowTab(window));
                var request = DialogDriver.All(form).OfType<DataGridView>().Single(g => g.GetType().Name == "ReqAttributesDataGridView");
                var reply = DialogDriver.All(form).OfType<DataGridView>().Single(g => g != request);
                var send = DialogDriver.All(form).OfType<Button>().Single(b => b.Text == "Send");
                Assert.False(send.Enabled);
                // The request asks for its one attribute; the value is typed and confirmed with Enter.
                Assert.Equal("NO", request.Rows[0].Cells[0].Value);
                request.CurrentCell = request.Rows[0].Cells[3];
                request.BeginEdit(true);
                request.EditingControl.Text = "1";
                var enter = Message.Create(request.EditingControl.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.Return, IntPtr.Zero);
                request.EditingControl.PreProcessMessage(ref enter);
                Assert.True(send.Enabled);

                send.PerformClick();
                Assert.StartsWith("normalEnd : STS 00, ERRN 0000", DialogDriver.All(form).OfType<Label>().Single(l => l.Name == "responseStatusLabel").Text);
                Assert.Equal(new[] { "NO=1", "KIND=1", "NAME=FIRST", "FLAG=1", "ADDRESS=192.168.0.10" },
                    reply.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[3].Value));
                // A value changed again must be confirmed again before it is sent.
                request.BeginEdit(true);
                request.EditingControl.Text = "2";
                Assert.False(send.Enabled);
                window.Close();
            }
        }

        [Fact]
        public void TheDebugMenuShowsThePbxAndTheLiveLogsAndClosesTheChildWindows()
        {
            // The op log of PBX1 in the folder named by the registry value OpLogPath.
            Registry.SetValue(RegKey, "OpLogPath", this.folder);
            string opLog = Path.Combine(this.folder, "PBX1Op.log");
            File.WriteAllText(opLog, "before\r\n");

            TestTabPageContents tab;
            using (var window = start(out tab))
            {
                var groups = new List<string>();
                using (DialogDriver.OnDialog(f => f is PbxInformationForm, form =>
                {
                    var list = DialogDriver.All(form).OfType<ListView>().Single();
                    groups.AddRange(list.Items.Cast<ListViewItem>().Select(i => i.Group.Header + ":" + i.Text + "=" + i.SubItems[1].Text));
                    form.Close();
                }))
                {
                    debugMenu(window, "PBX Information").PerformClick();
                }
                Assert.Contains("PBX:Office Name=HEAD OFFICE", groups);
                Assert.Contains("PBX:Format ID=130", groups);

                // The viewer follows the command log that the PBX stand-in writes (PBX1.txt in the working folder).
                debugMenu(window, "Command Log", "Viewer").PerformClick();
                var viewer = child<CommandLogViewerForm>("Command Log Viewer");
                var records = DialogDriver.All(viewer).OfType<ListView>().Single(l => l.Name == "recordsListView");
                // It shows what is written after it opened: a signal and its reply.
                var signal = new Signal("ADEMO", ProcessIDs.GET);
                signal.AppendRequestAttributeRecord("NO", "2");
                Assert.Equal(SendResultType.normalEnd, field<PBXConnection>(window, typeof(MainForm), "PbxConnection").SendSignal(signal));
                pumpUntil(() => records.Items.Count == 2);

                debugMenu(window, "OpLog Watcher").PerformClick();
                var watcher = Application.OpenForms.OfType<OpLogWatcherForm>().Single();
                File.AppendAllText(opLog, "written while watched\r\n");
                var text = DialogDriver.All(watcher).OfType<RichTextBox>().Single();
                pumpUntil(() => text.Text.Contains("written while watched"));
                Assert.DoesNotContain("before", text.Text);

                // Export for analysis is offered since ExportDataForAnalysis.exe stands beside the program. It is not
                // opened here: its form reads the install folders once per process (ExportDataForAnalysisTests).
                Assert.Equal(Keys.Control | Keys.E, debugMenu(window, "Export Data for Analysis").ShortcutKeys);

                // The periodic GC shows the working set in the status bar (the GDI count needs user32, absent under Mono).
                debugMenu(window, "Periodic GC.Collect()").PerformClick();
                pumpUntil(() => field<ToolStripStatusLabel>(window, typeof(MainForm), "EmptyStatusLabel").Text.StartsWith("WorkingSet : "));

                Assert.Equal(new[] { "Command Log Viewer", watcher.Text }, windowTab(window));
                debugMenu(window, "Forced Close All Child Items").PerformClick();
                Assert.Empty(windowTab(window));
                Assert.Empty(Application.OpenForms.OfType<CommandLogViewerForm>());
                window.Close();
            }
        }

        [Fact]
        public void LoginShowsTheTestTabAndItsStockCommandsRunInEachLanguage()
        {
            TestTabPageContents tab;
            using (var window = start(out tab))
            {
                Assert.Equal("[TEST:1.0.0.0]PCPro - PBX1 [Online]", window.Text);
                Assert.Equal("TEST", field<TabControl>(window, typeof(MainForm), "TabControl").SelectedTab.Text);
                Assert.Equal(new[] { "DEMO", "LDEMO", "MDEMO" }, tab.UiCommandNameComboBox.Items.Cast<object>().Select(o => o.ToString()));
                Assert.True(tab.langEnRadioButton.Checked);

                // Listup is offered only for a command with both an assign and a list-up part.
                select(tab.UiCommandNameComboBox, "DEMO");
                Assert.Equal(new[] { "Assign", "Batch_Offline", "Batch_Online" }, tab.UiCommandTypeComboBox.Items.Cast<object>().Select(o => o.ToString()));
                execute(tab, "DEMO", "Assign");
                execute(tab, "LDEMO", "Listup");
                execute(tab, "MDEMO", "Maintenance");
                Assert.Equal("en", child<AssignCommandForm>("DEMO - PBX1").CommandFormProcessor.Lang);
                Assert.Equal("en", child<ListupCommandForm>("LDEMO - PBX1").CommandFormProcessor.Lang);
                Assert.Equal("en", child<CommandForm>("MDEMO - PBX1").CommandFormProcessor.Lang);
                execute(tab, "DEMO", "Batch_Offline");
                pumpUntil(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "OFF_DEMO - PBX1" && f.Visible));
                // The batch form lists one row per field of the command, after its init process ran.
                Assert.NotEmpty(DialogDriver.All(child<Form>("OFF_DEMO - PBX1")).OfType<DataGridView>().Single().Rows);
                Assert.Equal(new[] { "DEMO", "LDEMO", "MDEMO", "OFF_DEMO" }, windowTab(window));
                debugMenu(window, "Forced Close All Child Items").PerformClick();

                tab.langJpRadioButton.PerformClick();
                Assert.Equal("ja-JP", Thread.CurrentThread.CurrentUICulture.Name);
                execute(tab, "DEMO", "Assign");
                execute(tab, "LDEMO", "Listup");
                Assert.Equal("jp", child<AssignCommandForm>("DEMO - PBX1").CommandFormProcessor.Lang);
                Assert.Equal("jp", child<ListupCommandForm>("LDEMO - PBX1").CommandFormProcessor.Lang);
                // Online, the batch form can also apply the record; it reads the destination node first.
                execute(tab, "DEMO", "Batch_Online");
                pumpUntil(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "ON_DEMO - PBX1" && f.Visible));
                // A record is read from the PBX: its number typed, Validate&Apply chosen, Get pressed.
                var batch = child<Form>("ON_DEMO - PBX1");
                var rows = DialogDriver.All(batch).OfType<DataGridView>().Single();
                rows.Rows[0].Cells["ColumnValue"].Value = "1";
                DialogDriver.All(batch).OfType<RadioButton>().Single(r => r.Name == "validateAndApplyRadioButton").Checked = true;
                var messages = new List<string>();
                using (answerMessageBox(messages))
                {
                    DialogDriver.All(batch).OfType<Button>().Single(b => b.Name == "getButton").PerformClick();
                }
                Assert.Equal(new[] { "Result : Succeed (NORMAL_END)" }, messages);
                Assert.Equal(new[] { "NO=1", "KIND=1", "FLAG=1", "NAME=FIRST", "ADDR=192.168.0.10" },
                    rows.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value + "=" + r.Cells["ColumnValue"].Value));
                Assert.Equal(new[] { "DEMO", "LDEMO", "ON_DEMO" }, windowTab(window));
                window.Close();
            }
        }
    }
}
