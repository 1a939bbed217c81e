/*
 * Runs the command log viewer form end to end on logs written by real PBXConnection sessions. The
 * constructor registers a PBX profile under a random alias. Dispose closes any open forms and
 * removes the profile, the log, the temp folder and any culture change. Most tests first run
 * session() so that a log appears at LogPath, then open CommandLogViewerForm. The modal dialogs
 * the form raises are answered by answer(), a WinForms timer that offers each open modal form to a
 * queue of step functions. pumpUntil runs the message loop until a condition holds, and the
 * assertions read list views, tool strip items, the clipboard and written files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CDLModeSelect;
using CommandLogViewer;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using PbxCommunicator.SignalProcessor;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    /// <summary>
    /// The command log viewer started as its Main starts it, on command logs that the PBX stand-in writes while
    /// PbxCommunicator's PBXConnection talks to it. The viewer's modal dialogs are answered from a timer.
    /// </summary>
    public sealed class CommandLogViewerTests : IDisposable
    {
        /// <summary>
        /// The alias is random for each test instance, so each test gets its own profile entry and,
        /// through LogPath, its own log file.
        /// </summary>
        private readonly PbxProfile profile;
        /// <summary>
        /// A unique temp folder for each test; it holds dumps, the summary, the CDL copy and the
        /// xdg-open script, and Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "clv-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The thread's culture at construction; Dispose puts it back, so a culture set while a
        /// test runs does not carry into the next test on this thread.
        /// </summary>
        private readonly System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public CommandLogViewerTests()
        {
            // Only the IP address and TCP port carry values; the serial, speed, modem, phone and
            // IPv6 fields are empty strings.
            this.profile = new PbxProfile
            {
                Alias = "CLV" + Guid.NewGuid().ToString("N").Substring(0, 8), Fug = "0", Fpc = "1", ConnectionType = 2, SerialPort = "", Speed = "",
                Modem = "", Phone = "", IpAddress = "127.0.0.1", TcpPort = "60030", Ipv6Address = "", ClassName = "ICS-NEXT",
            };
            // Must run before any connect(), which reads the profile back by this alias.
            NativeMethodWrapper.AddPbxProfile(this.profile);
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            // The forms are copied with ToList first, because closing a form changes
            // Application.OpenForms during the loop.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
            // Lets the close messages run before the profile and files the forms may still use are
            // removed.
            Application.DoEvents();
            NativeMethodWrapper.DeletePbxProfile(this.profile.Alias);
            // File.Delete does not throw for a missing file, so a test that never wrote a log
            // still disposes cleanly.
            File.Delete(this.LogPath);
            Directory.Delete(this.folder, true);
            Thread.CurrentThread.CurrentCulture = this.culture;
        }

        /// <summary>The stand-in writes the command log as &lt;alias&gt;.txt in the system folder, the working folder here.</summary>
        private string LogPath => Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), this.profile.Alias + ".txt"));

        #region the PBX stand-in writes the log

        /// <summary>
        /// A session as the main window runs it: log in as admin, read ASYDL (normal end), ask AUIDL for an
        /// unknown user (no data), log out; then a login as an unknown user, which the PBX refuses (error).
        /// Ten records: five requests, each followed by its reply.
        /// </summary>
        private void session()
        {
            // The order of these calls fixes the order of the ten rows that the tests check by
            // index.
            var connection = this.connect("admin", out var message);
            Assert.True(connection.Logined, message);
            var asydl = new Signal("ASYDL", ProcessIDs.GET);
            asydl.AppendRequestAttributeRecord("SYS", "1");
            asydl.AppendRequestAttributeRecord("INDEX", "512");
            Assert.Equal(SendResultType.normalEnd, connection.SendSignal(asydl));
            var auidl = new Signal("AUIDL", ProcessIDs.GET);
            auidl.AppendRequestAttributeRecord("USER_NAME", "nobody");
            Assert.Equal(SendResultType.noData, connection.SendSignal(auidl));
            connection.Logout();
            // Same password as admin; the refusal of this second login is what produces the Error
            // reply in rows 8 and 9.
            Assert.False(this.connect("guest", out message).Logined);
        }

        private PBXConnection connect(string user, out string message)
        {
            // Loads the registered profile by alias before PbxData is built from it.
            NativeMethodWrapper.ReadPbxProfile(this.profile.Alias);
            var connection = new PBXConnection();
            connection.SetLoginPBX(new PbxData(this.profile));
            // Set after SetLoginPBX, because it reads the Fpc from the ConnectedPBX that call set.
            connection.ConnectedPbxInformation = new PBXInformation(connection.ConnectedPBX.Fpc, true);
            connection.SetAccount(user, "secret");
            // The login result comes back through Logined; the message is handed to the caller for
            // its assertion text.
            connection.Login(out message);
            return connection;
        }

        #endregion

        #region driving the viewer

        /// <summary>
        /// Answers the dialogs in the given order, each when it is open, from a timer. A dialog that the next step
        /// refuses, or that opens while a step runs (this timer doesn't tick then), fails the test (DialogDriver.Expect).
        /// </summary>
        private static Timer answer(params Func<Form, bool>[] steps)
        {
            // Steps are used strictly in order; only the head step is ever offered a form.
            var queue = new Queue<Func<Form, bool>>(steps);
            // Forms already answered; the watch keeps accepting them while they close.
            var handled = new List<Form>();
            // Forms the current head step turned down; it is cleared after each success, so the
            // next step may take them.
            var refused = new List<Form>();
            // The form being handed to a step right now; a dialog opened from inside that step is
            // none of the allowed cases.
            Form running = null;
            var timer = new Timer { Interval = 100 };
            // A form is allowed if it is being handled, was handled, or steps remain, none is
            // running and the head step has not refused it. Example: with cdlMode at the head, a
            // message box is refused, goes into refused, and the watch then rejects it.
            var watch = DialogDriver.Expect(f => f == running || handled.Contains(f) || (queue.Count > 0 && running == null && !refused.Contains(f)));
            timer.Tick += (s, e) =>
            {
                // Snapshot of visible modal forms, because a step may close or open forms while
                // the loop runs. The timer ticks inside a dialog's modal loop, which is how
                // ShowDialog calls get answered.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    // Once every step is used, forms left over are not touched, and the watch
                    // rejects any that are new.
                    if (queue.Count == 0) break;
                    running = form;
                    try
                    {
                        if (queue.Peek()(form))
                        {
                            queue.Dequeue();
                            handled.Add(form);
                            refused.Clear();
                        }
                        else refused.Add(form);
                    }
                    finally { running = null; }
                }
                // Stops ticking once the queue is empty, even before the caller disposes the
                // timer.
                if (queue.Count == 0) timer.Stop();
            };
            // The callers' using blocks dispose the timer, which also ends the watch, so dialogs
            // are only checked within that block.
            timer.Disposed += delegate { timer.Stop(); watch.Dispose(); };
            timer.Start();
            return timer;
        }

        private static Func<Form, bool> cdlMode()
        {
            return form =>
            {
                // Other forms return false, so the step stays at the head until the mode form
                // opens.
                if (!(form is CDLModeSelectForm)) return false;
                control<RadioButton>(form, "englishRadioButton").Checked = true;
                ((Button)form.AcceptButton).PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Maps the three operations to their radio buttons; an operation outside the map throws
        /// KeyNotFoundException inside the tick.
        /// </summary>
        private static Func<Form, bool> operation(SelectOperationForm.Operations operation)
        {
            return form =>
            {
                if (!(form is SelectOperationForm)) return false;
                var names = new Dictionary<SelectOperationForm.Operations, string>
                {
                    { SelectOperationForm.Operations.View, "viewRadioButton" },
                    { SelectOperationForm.Operations.Dump, "dumpRadioButton" },
                    { SelectOperationForm.Operations.Dump_Seperated, "dumpSeperatedRadioButton" },
                };
                control<RadioButton>(form, names[operation]).Checked = true;
                ((Button)form.AcceptButton).PerformClick();
                return true;
            };
        }

        /// <summary>Types the path into Mono's file dialog and presses Open (or Save).</summary>
        private static Func<Form, bool> file(string path)
        {
            return form =>
            {
                // Matched by full type name, since Mono's dialog form type is not public.
                if (form.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm") return false;
                // Picks the combo box whose exact type is ComboBox and whose style is DropDown,
                // which excludes derived combo types; First throws if there is none.
                form.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // One step serves both open and save dialogs by accepting either button caption.
                form.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                return true;
            };
        }

        /// <summary>Reads and closes Mono's message box.</summary>
        private static Func<Form, bool> message(Action<string> read)
        {
            return form =>
            {
                if (form.GetType().Name != "MessageBoxForm") return false;
                // The text is read from the private field by reflection; if the field is not
                // there, GetField returns null and the call throws.
                read((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                // Closed directly rather than through a button.
                form.Close();
                return true;
            };
        }

        private static void pumpUntil(Func<bool> done)
        {
            // A deadline of 20 seconds by the wall clock; the loop also stops as soon as
            // DialogDriver reports a rejected dialog.
            var end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end && !DialogDriver.Failed)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checks the condition once more, so a timeout or a rejected dialog fails here.
            Assert.True(done());
        }

        private static T control<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single throws on zero or several matches, and the cast
            // throws on a wrong control type.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static T item<T>(Form form, string name) where T : ToolStripItem
        {
            // Flattens items depth first, each item before its drop-down children, so menu items
            // nested at any depth are found.
            IEnumerable<ToolStripItem> all(ToolStripItemCollection items) =>
                items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? all(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()));
            // Single throws unless exactly one item in the form's tool strips has the name.
            return (T)DialogDriver.All(form).OfType<ToolStrip>().SelectMany(s => all(s.Items)).Single(i => i.Name == name);
        }

        private static List<ListViewItem> rows(Form viewer, string listViewName = "recordsListView")
        {
            // Defaults to the main records list; the detail tabs use the other names.
            return control<ListView>(viewer, listViewName).Items.Cast<ListViewItem>().ToList();
        }

        /// <summary>Starts the viewer as Main does without an argument: the CDL mode (en-US), the log file, View.</summary>
        private CommandLogViewerForm view(int expectedRows)
        {
            var viewer = new CommandLogViewerForm();
            // The three dialogs are answered in the order the form raises them once it is shown;
            // the timer is disposed only after the rows are in.
            using (answer(cdlMode(), file(this.LogPath), operation(SelectOperationForm.Operations.View)))
            {
                viewer.Show();
                // Waits for the exact row count, so a log with more or fewer records times out
                // here.
                pumpUntil(() => rows(viewer).Count == expectedRows);
            }
            // The viewer stays open for the caller; Dispose closes it.
            return viewer;
        }

        private static void select(Form viewer, int row)
        {
            rows(viewer)[row].Selected = true;
            // Lets any queued UI work from the selection run before the caller reads the detail
            // controls.
            Application.DoEvents();
        }

        #endregion

        [Fact]
        public void ViewShowsTheRecordsPairedWithTheirStatusAndDetail()
        {
            this.session();

            // Ten rows: five requests, each followed by its reply.
            var viewer = this.view(10);

            var records = rows(viewer);
            // Column 1 holds the signal name on both rows of each pair.
            Assert.Equal(new[] { "LOGIN", "LOGIN", "ASYDL", "ASYDL", "AUIDL", "AUIDL", "LOGOUT", "LOGOUT", "LOGIN", "LOGIN" }, records.Select(r => r.SubItems[1].Text));
            // Even rows are the requests; column 2 holds their process type.
            Assert.Equal(new[] { "LOGIN", "GET", "GET", "LOGOUT", "LOGIN" }, records.Where((r, i) => i % 2 == 0).Select(r => r.SubItems[2].Text));
            // Only reply rows carry a status in column 3; request rows show an empty string.
            Assert.Equal(new[] { "", "00:0000 NormalEnd", "", "00:0000 NormalEnd", "", "00:0001 NoData", "", "00:0000 NormalEnd", "", "01:0038 Error" }, records.Select(r => r.SubItems[3].Text));
            // Rows 3, 5 and 9 are the NormalEnd, NoData and Error replies, each with its own
            // colour.
            Assert.Equal(new[] { Color.Blue, Color.SlateGray, Color.Red }, new[] { 3, 5, 9 }.Select(i => records[i].SubItems[3].ForeColor));
            Assert.StartsWith("Total(Displayed) : 00:00:", item<ToolStripStatusLabel>(viewer, "totalElapsedTimeToolStripStatusLabel").Text);

            // The ASYDL request: its reply is marked, the time between them shown, and the detail tabs filled.
            select(viewer, 2);
            // Selecting request row 2 highlights its reply, row 3.
            Assert.Equal(Color.Orange, records[3].BackColor);
            Assert.StartsWith("Selected : 00:00:", item<ToolStripStatusLabel>(viewer, "selectedItemsElapsedTimeToolStripStatusLabel").Text);
            Assert.Equal("Adopted Format ID : 1", control<Label>(viewer, "adoptedFidLabel").Text);
            var attributes = rows(viewer, "attributesListView");
            Assert.Contains(attributes, a => a.Group.Name == "attributesReqListViewGroup" && a.Text == "INDEX" && a.SubItems[3].Text == "512");
            Assert.Contains(attributes, a => a.Group.Name == "attributesRspListViewGroup" && a.Text == "$RESPONSE_STATUS_ERR" && a.SubItems[3].Text == "0000");
            // First row of each byte list, value column.
            Assert.Equal("0C", rows(viewer, "rawBytesListView")[0].SubItems[1].Text);
            Assert.Equal("01", rows(viewer, "strippedBytesListView")[0].SubItems[1].Text);
            Assert.NotEmpty(rows(viewer, "cdlListView"));
            Assert.Contains("[Response] Result 00:0000", control<TextBox>(viewer, "messageTextBox").Text);
        }

        [Fact]
        public void CancellingTheCdlModeClosesTheViewer()
        {
            var viewer = new CommandLogViewerForm();
            // An inline step that presses Cancel on the mode form; no other dialog is expected.
            using (answer(form => { if (!(form is CDLModeSelectForm)) return false; form.CancelButton.PerformClick(); return true; }))
            {
                viewer.Show();
                // Cancelling must end with the viewer disposed, or pumpUntil times out.
                pumpUntil(() => viewer.IsDisposed);
            }
        }

        [Theory]
        [InlineData(SelectOperationForm.Operations.Dump, "request/individualPart", "01 00 02")]
        [InlineData(SelectOperationForm.Operations.Dump_Seperated, "request/separatedIndividualPart/attribute[@name='INDEX']/@parsedValue", "512")]
        public void DumpWritesThePairsAsSignalDefinitions(SelectOperationForm.Operations dump, string asydlRequestPart, string expected)
        {
            // The connection is never logged in.
            this.session();
            // Sent after the logout: the stand-in logs the request and an Error record, which pair with nothing.
            var connection = new PBXConnection();
            connection.SetLoginPBX(new PbxData(this.profile));
            connection.SendSignal(new Signal("LOGOUT", ProcessIDs.LOGOUT));
            var dumpPath = Path.Combine(this.folder, "dump.xml");
            string shown = null;

            var viewer = new CommandLogViewerForm();
            // Five dialogs in order: mode, log file, dump kind, dump file, and the closing message
            // whose text is captured.
            using (answer(cdlMode(), file(this.LogPath), operation(dump), file(dumpPath), message(text => shown = text)))
            {
                viewer.Show();
                // The viewer disposes itself once the dump is done.
                pumpUntil(() => viewer.IsDisposed);
            }

            // Five pairs are counted, one per request and reply; the two records that match
            // nothing are not.
            Assert.Equal($"The dump processing ended.{Environment.NewLine}{Environment.NewLine}5 records were output.", shown);
            var document = new XmlDocument();
            document.Load(dumpPath);
            Assert.Equal("signalDefinitions", document.DocumentElement.Name);
            Assert.Equal(new[] { "LOGIN", "ASYDL", "AUIDL", "LOGOUT", "LOGIN" }, document.SelectNodes("/*/*").Cast<XmlElement>().Select(e => e.GetAttribute("name")));
            // The inline data chooses where the ASYDL request's value sits: a single individual
            // part for Dump, or a parsed attribute value for the separated dump.
            Assert.Equal(expected, document.SelectSingleNode("/*/objectSignal[@name='ASYDL']/" + asydlRequestPart).InnerText);
            // The records that match nothing go out as XML comments with this prefix, in log
            // order: the request first, then the error.
            var unresolved = document.SelectNodes("/*/comment()").Cast<XmlComment>().Select(c => c.Value).Where(v => v.StartsWith("[Unresolved record]")).ToList();
            Assert.Equal(2, unresolved.Count);
            Assert.Contains("Transmitted:", unresolved[0]);
            Assert.Contains("Error:" + this.profile.Alias + " is not connected.", unresolved[1]);
        }

        [Fact]
        public void FollowModeShowsAppendedRecordsAndDumpsThem()
        {
            // An empty log must exist before the viewer is started on it.
            File.WriteAllText(this.LogPath, "");
            var dumpPath = Path.Combine(this.folder, "follow.xml");

            // Given a path, the viewer skips the mode, file and operation dialogs, hides Open and
            // shows Dump.
            var viewer = new CommandLogViewerForm(this.LogPath);
            viewer.Show();
            Assert.False(item<ToolStripMenuItem>(viewer, "openToolStripMenuItem").Visible);
            Assert.True(item<ToolStripMenuItem>(viewer, "dumpToolStripMenuItem").Visible);
            using (answer(file(Path.Combine(this.folder, "separated.xml"))))
            {
                // Turning on the separated dump asks for its output file.
                item<ToolStripMenuItem>(viewer, "dumpSeparatedMenuItem").PerformClick();
            }
            // Checking the other mode ends the separated dump and asks for the new one's file.
            using (answer(file(dumpPath)))
            {
                item<ToolStripMenuItem>(viewer, "dumpUnseparatedMenuItem").PerformClick();
            }
            Assert.False(item<ToolStripMenuItem>(viewer, "dumpSeparatedMenuItem").Checked);
            Assert.True(item<ToolStripMenuItem>(viewer, "dumpUnseparatedMenuItem").Checked);
            // Run only now, so every record is appended while the viewer is already following the
            // file.
            this.session();

            // The new records appear while the message loop runs; the last one is then selected.
            pumpUntil(() => rows(viewer).Count == 10);
            Assert.True(rows(viewer)[9].Selected);
            // The dump file is read only after Close, and it must hold all five pairs by then.
            viewer.Close();
            var document = new XmlDocument();
            document.Load(dumpPath);
            Assert.Equal(new[] { "LOGIN", "ASYDL", "AUIDL", "LOGOUT", "LOGIN" }, document.SelectNodes("/signalDefinitions/*").Cast<XmlElement>().Select(e => e.GetAttribute("name")));
        }

        [Fact]
        public void SearchSelectsTheNextAndPreviousMatch()
        {
            this.session();
            var viewer = this.view(10);
            // Moves to the first row, so the search starts from the top.
            item<ToolStripButton>(viewer, "headToolStripButton").PerformClick();

            Assert.True(item<ToolStripTextBox>(viewer, "searchToolStripTextBox").Width >= 100);
            // Lower-case text still finds the LOGIN rows.
            item<ToolStripTextBox>(viewer, "searchToolStripTextBox").Text = "login";
            item<ToolStripButton>(viewer, "nextToolStripButton").PerformClick();
            // Next from the head lands on row 1, then on row 8, and Previous goes back to row 1.
            Assert.True(rows(viewer)[1].Selected);
            item<ToolStripButton>(viewer, "nextToolStripButton").PerformClick();
            Assert.True(rows(viewer)[8].Selected);
            item<ToolStripButton>(viewer, "previousToolStripButton").PerformClick();
            Assert.True(rows(viewer)[1].Selected);
        }

        [Fact]
        public void CopyPutsTheDetailOrTheSignalDefinitionOnTheClipboard()
        {
            this.session();
            var viewer = this.view(10);
            select(viewer, 2);

            // With request row 2 selected, Copy gives tab-separated attribute lines, one of them
            // for INDEX.
            item<ToolStripMenuItem>(viewer, "copyToolStripMenuItem").PerformClick();
            Assert.Contains("INDEX\tWORD\t2\t512", Clipboard.GetText());
            item<ToolStripMenuItem>(viewer, "copyForSimatToolStripMenuItem").PerformClick();
            // The id grows with each copy in the same viewer: 1 here and 2 on the next copy.
            Assert.StartsWith("<objectSignal id=\"1\" name=\"ASYDL\">", Clipboard.GetText());
            Assert.Contains("<individualPart>", Clipboard.GetText());
            item<ToolStripMenuItem>(viewer, "copyForSimatSeparatedToolStripMenuItem").PerformClick();
            Assert.StartsWith("<objectSignal id=\"2\" name=\"ASYDL\">", Clipboard.GetText());
            Assert.Contains("<separatedIndividualPart>", Clipboard.GetText());
        }

        [Fact]
        public void ExportSummaryWritesOneLinePerRecord()
        {
            this.session();
            var viewer = this.view(10);
            var summaryPath = Path.Combine(this.folder, "summary.txt");

            using (answer(file(summaryPath)))
            {
                item<ToolStripMenuItem>(viewer, "exportSummaryToolStripMenuItem").PerformClick();
            }

            var lines = File.ReadAllLines(summaryPath);
            // One line per row, the ten requests and replies alike.
            Assert.Equal(10, lines.Length);
            // Row 5 is the AUIDL reply; its line ends with the name, process type and status,
            // separated by tabs.
            Assert.EndsWith("\tAUIDL\tGET\t00:0001 NoData", lines[5]);
        }

        [Fact]
        public void OpenWithEditorHandsTheLogToTheDesktopsOpener()
        {
            this.session();
            var viewer = this.view(10);
            // A stand-in xdg-open on PATH writes down the path that it was given.
            var opened = Path.Combine(this.folder, "opened.txt");
            var opener = Path.Combine(this.folder, "xdg-open");
            // The script writes to a .tmp file and renames it, so the result file appears only
            // when complete and pumpUntil never reads half of it.
            File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" > \"{opened}.tmp\" && mv \"{opened}.tmp\" \"{opened}\"\n");
            // The script has to be executable to be found through PATH.
            System.Diagnostics.Process.Start("chmod", $"+x \"{opener}\"").WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // The temp folder goes first on PATH, so this xdg-open is found before any other.
            Environment.SetEnvironmentVariable("PATH", this.folder + Path.PathSeparator + path);
            try
            {
                item<ToolStripMenuItem>(viewer, "openWithEditorToolStripMenuItem").PerformClick();
                pumpUntil(() => File.Exists(opened));
            }
            finally
            {
                // PATH is restored even if the wait fails, so later tests start the real programs
                // again.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // echo adds a newline, which is trimmed before comparing with the log path.
            Assert.Equal(this.LogPath, File.ReadAllText(opened).TrimEnd('\n'));
        }

        [Fact]
        public void OpenCdlDecodesWithTheChosenCdlAndItsErrorMessages()
        {
            this.session();
            var viewer = this.view(10);
            var cdl = Path.Combine(this.folder, "CDL");
            Directory.CreateDirectory(Path.Combine(cdl, "ErrorMessages"));
            // A CDL folder laid out like the default one: the data file and an ErrorMessages
            // folder beside it.
            File.Copy(Signal.ImxPbxDatFilePath, Path.Combine(cdl, "IMX_PBX.DAT"));
            foreach (var messages in Directory.GetFiles(Signal.ErrorMessagesDirectoryPath))
                File.WriteAllText(Path.Combine(cdl, "ErrorMessages", Path.GetFileName(messages)), File.ReadAllText(messages).Replace("The user ID is invalid.", "No such user here."));

            File.WriteAllText(Path.Combine(this.folder, "other.dat"), "");
            string shown = null;
            using (answer(file(Path.Combine(this.folder, "other.dat")), message(text => shown = text)))
                item<ToolStripMenuItem>(viewer, "openCDLToolStripMenuItem").PerformClick();
            // A file not named IMX_PBX.DAT is turned down with this message, and the CDL is not
            // changed.
            Assert.Equal("Select IMX_PBX.DAT file.", shown);
            using (answer(file(Path.Combine(cdl, "IMX_PBX.DAT"))))
                item<ToolStripMenuItem>(viewer, "openCDLToolStripMenuItem").PerformClick();

            // Row 8 is the refused guest login; its detail must show the replaced text, which is
            // only in the chosen folder.
            select(viewer, 8);
            Assert.Contains("[Response] Result 01:0038 No such user here.", control<TextBox>(viewer, "messageTextBox").Text);
        }

        [Fact]
        public void DumpRecordsForLogViewerGivesOneDocumentPerReply()
        {
            this.session();

            List<XmlDocument> documents;
            using (var viewer = new CommandLogViewerForm())
                documents = viewer.DumpRecordsForLogViewer(new FileStream(this.LogPath, FileMode.Open)).ToList();

            // One document per request and reply pair.
            Assert.Equal(5, documents.Count);
            // Each document's root starts with a comment, and the signal element is its last
            // child.
            Assert.All(documents, d => Assert.Equal(XmlNodeType.Comment, d.DocumentElement.FirstChild.NodeType));
            Assert.Equal(new[] { "LOGIN", "ASYDL", "AUIDL", "LOGOUT", "LOGIN" }, documents.Select(d => ((XmlElement)d.DocumentElement.LastChild).GetAttribute("name")));
            // The fifth pair is the refused login, whose response keeps the error number.
            Assert.Equal("0038", ((XmlElement)documents[4].SelectSingleNode("//response")).GetAttribute("errn"));
        }

        [Fact]
        public void ALineThatIsNotARecordShowsAsAnInvalidRowWithItsReason()
        {
            this.session();
            // The ASYDL reply again, with its parity byte spoilt.
            var lines = File.ReadAllLines(this.LogPath);
            // The appended text is lines[9] unchanged, then lines[10] with its last two characters
            // replaced by "00", then a blank line.
            var reply = lines[10];
            File.AppendAllText(this.LogPath, lines[9] + "\r\n" + reply.Substring(0, reply.Length - 2) + "00\r\n\r\n");

            // One more row than the session's ten; row 10 is the broken reply.
            var viewer = this.view(11);

            var invalid = rows(viewer)[10].SubItems[3];
            Assert.Equal("Parity code error", invalid.Text);
            Assert.Equal(Color.Red, invalid.ForeColor);
            // Invalid rows show the reason in the status column, in red bold.
            Assert.True(invalid.Font.Bold);
        }
    }
}
