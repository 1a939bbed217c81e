/*
 * Drives the XMAT main window inside the test process through xUnit facts. Each test builds a
 * MainForm subclass that exposes protected members and reads private fields by reflection, shows
 * it, logs in through the login dialog, clicks menu items, and checks titles, tree nodes, list
 * items and message texts. Dialogs that block the test's call are answered by a Script: a queue of
 * steps, each keyed to a form type, that a timer runs on the forms as they appear. Tests share
 * process-wide state (the PBX connection held by NativeMethodWrapper, files in the working
 * directory, user settings), so each one resets or restores what it changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MessageBoxGenerator;
using NativeMethods;
using PbxCommunicator;
using Xunit;
using XMAT;

namespace Tests
{
    /// <summary>
    /// The main window as its user drives it (XMAT MainForm), against the PBX stand-in (stubs/NativeMethods, PBX1,
    /// users admin and operator), the menu data in out/UI/DB and the MAT command stand-in (stubs/MatCommand).
    /// </summary>
    public class MainWindowTests
    {
        // The stand-in PBX's connection lives in this process: another test's session must not make a login here
        // find the PBX "already logged in".
        public MainWindowTests() { NativeMethodWrapper.Disconnect(); }

        /// <summary>The main window with its protected members reachable, as XMATTest's test build reaches them.</summary>
        private sealed class MainWindow : MainForm
        {
            /// <summary>
            /// Passes an empty argument array, so the window starts as if given no command-line
            /// arguments.
            /// </summary>
            public MainWindow() : base(new string[0]) { }
            public PBXConnection Connection { get { return PbxConnection; } }
            /// <summary>
            /// Hides the base Login so a test can call it; the login dialog opens during this call,
            /// so a Script step must already be queued to fill it in.
            /// </summary>
            public new bool Login() { return base.Login(); }
            /// <summary>
            /// Only LogoutResult.Success counts as true; any other result makes the test's
            /// Assert.True fail.
            /// </summary>
            public bool LogOut() { return base.Logout() == LogoutResult.Success; }
            public T Field<T>(string name)
            {
                // Looks the field up on MainForm itself, not on this subclass, public or not. A
                // misspelt name makes GetField return null, and GetValue then throws; a wrong T
                // throws InvalidCastException at the cast.
                return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(this);
            }
            public void Click(string menuItemName) { Field<ToolStripItem>(menuItemName).PerformClick(); }
            /// <summary>
            /// Only the top-level nodes, in tree order; a group's children, such as MSTS under "MAT
            /// commands", are not listed.
            /// </summary>
            public string[] TreeTexts() { return Field<TreeView>("treeViewCommandMenu").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); }
            /// <summary>
            /// One text per item in the window tab's list, in list order, e.g. {"DEMO", "MSTS"}
            /// after those two commands are launched.
            /// </summary>
            public string[] WindowTab() { return Field<ListView>("ChildItemsListView").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }
            protected override void Dispose(bool disposing)
            {
                // A failed test leaves no child window or connection behind for the next one.
                if (disposing && Connection.Logined)
                {
                    // The child items are closed first, while the connection is still up, and only
                    // then is the connection logged out; a window that never logged in skips both
                    // steps.
                    ForcedCloseAllChildItems();
                    Connection.Logout();
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Runs the steps in order, each on the last visible form it matches; a modal dialog's loop keeps the
        /// timer ticking, so a step can answer a dialog that an earlier step opened.
        /// </summary>
        private sealed class Script : IDisposable
        {
            /// <summary>
            /// Each entry pairs a test that picks the form with the action to run on it; the queue
            /// keeps the steps strictly in the order they were added.
            /// </summary>
            private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
            /// <summary>
            /// A Windows Forms timer: its Tick is dispatched by whatever message loop is running on
            /// the UI thread, including a modal dialog's, and at 100 ms a step runs within about a
            /// tenth of a second of its form becoming visible.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 100 };
            /// <summary>
            /// Forms a step has already run on; they stay claimed after their step leaves the
            /// queue, e.g. a login dialog still open after its fields were filled.
            /// </summary>
            private readonly List<Form> handled = new List<Form>();
            private readonly IDisposable watch;
            /// <summary>
            /// The text of each message box answered, in the order the boxes were answered.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            public Script()
            {
                // The predicate is re-evaluated against the current queue, so a form counts as
                // expected while a pending step would match it or once a step has run on it.
                watch = DialogDriver.Expect(f => handled.Contains(f) || steps.Any(step => step.Key(f)));
                timer.Tick += delegate
                {
                    // Only the head step is tried, so a later step never runs before an earlier
                    // one even when its form is already open.
                    if (steps.Count == 0) { return; }
                    var step = steps.Peek();
                    // The most recently opened visible form of the step's kind; if none is open
                    // yet the step stays queued and the next tick tries again.
                    var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && step.Key(f));
                    if (form == null) { return; }
                    // The step is dequeued only once its form exists, and that form is recorded
                    // before the action runs.
                    steps.Dequeue();
                    handled.Add(form);
                    // Run after this tick returns: the timer doesn't tick again while its handler runs, and the
                    // step may open a modal dialog that a later step answers.
                    form.BeginInvoke((MethodInvoker)(() => step.Value(form)));
                };
                timer.Start();
            }

            /// <summary>
            /// Matches by type test, so a form derived from T also matches; returns the script so
            /// steps can be chained before any tick runs.
            /// </summary>
            public Script On<T>(Action<T> action) where T : Form
            {
                steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T, f => action((T)f)));
                return this;
            }

            /// <summary>Reads the next message box and presses its button.</summary>
            public Script Answer(string button)
            {
                return On<FormMessageBox>(box =>
                {
                    // The message is recorded before the button is pressed; First throws if the
                    // box has no label named "MessageText" or no button with that text, which
                    // fails the test at that step.
                    Messages.Add(DialogDriver.All(box).OfType<Label>().First(l => l.Name == "MessageText").Text);
                    DialogDriver.All(box).OfType<Button>().First(b => b.Text == button).PerformClick();
                });
            }

            /// <summary>
            /// Tests check this after the call that opened the dialogs returns: false means some
            /// step's form never appeared.
            /// </summary>
            public bool Done { get { return steps.Count == 0; } }

            public void Dispose()
            {
                // The timer is stopped before the watch is released; any steps still queued are
                // dropped.
                timer.Dispose();
                watch.Dispose();
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws if no control has the name, and the cast throws if it has another type.
            return (T)DialogDriver.All(parent).First(c => c.Name == name);
        }

        /// <summary>Fills the login dialog and presses Login.</summary>
        private static Action<LoginForm> logIn(string userId)
        {
            return form =>
            {
                var pbxList = Find<ListView>(form, "listViewPbx");
                // Selects the PBX1 entry in the dialog's PBX list; First throws if that profile is
                // not listed.
                pbxList.Items.Cast<ListViewItem>().First(i => i.Text == "PBX1").Selected = true;
                Find<TextBox>(form, "textBoxUserId").Text = userId;
                // Every account these tests log in with is given the password "secret".
                Find<TextBox>(form, "textBoxPassword").Text = "secret";
                Find<Button>(form, "buttonLogin").PerformClick();
            };
        }

        private static MainWindow openAndLogIn(string userId)
        {
            var window = new MainWindow();
            // Shown before Login, so the login dialog opens over a visible main window.
            window.Show();
            // The script is disposed as soon as Login returns, so its timer does not outlive the
            // login; the caller owns the returned, logged-in window.
            using (new Script().On<LoginForm>(logIn(userId)))
            {
                Assert.True(window.Login());
            }
            return window;
        }

        [Fact]
        public void ProgramStartsThroughItsGatesAndOpensTheMainWindow()
        {
            // XMAT.exe as a user starts it: the install-mode gate, the instance limit, then the main window.
            using (var process = Process.Start(new ProcessStartInfo("mono", "XMAT.exe") { UseShellExecute = false }))
            {
                try
                {
                    string windows = string.Empty;
                    // Polls at most 100 times, 300 ms apart (about 30 s), and stops as soon as a
                    // window named "PCPro [Offline]" is listed.
                    for (int i = 0; i < 100 && !windows.Contains("\"PCPro [Offline]\""); i++)
                    {
                        System.Threading.Thread.Sleep(300);
                        // xwininfo -root -tree prints every X window with its name in quotes.
                        var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                        // The output is read to the end before WaitForExit, so the child never
                        // blocks on a full output pipe.
                        windows = xwininfo.StandardOutput.ReadToEnd();
                        xwininfo.WaitForExit();
                    }
                    Assert.Contains("\"PCPro [Offline]\"", windows);
                    // The program must still be running once its window is shown, i.e. it got past
                    // the startup gates instead of exiting.
                    Assert.False(process.HasExited);
                }
                finally
                {
                    // Killed in every case, passed or failed, so no copy keeps running into the
                    // next test.
                    process.Kill();
                }
            }
        }

        [Fact]
        public void LoginShowsThePbxAndBuildsTheCommandTreeByGradeThenLogsOut()
        {
            using (var window = openAndLogIn("admin"))
            {
                // The title names the PBX and the Online state; after logout it returns to "PCPro
                // [Offline]".
                Assert.Equal("PCPro - PBX1 [Online]", window.Text);
                Assert.Equal("PBX: PBX1", window.Field<ToolStripStatusLabel>("PbxStatusLabel").Text);
                Assert.Equal("Office: HEAD OFFICE", window.Field<ToolStripStatusLabel>("OfficeStatusLabel").Text);
                Assert.Equal(new[] { "Assign", "List up", "Maintenance", "Activation", "MAT commands" }, window.TreeTexts());
                // Login is disabled while a session is open.
                Assert.False(window.Field<ToolStripMenuItem>("LoginMenuItem").Enabled);

                Assert.True(window.LogOut());
                Assert.Equal("PCPro [Offline]", window.Text);
                Assert.Empty(window.TreeTexts());
                // Logout also closes the PBX connection, not only the session.
                Assert.False(window.Connection.Connected);
            }

            // operator's grade (5) allows DEMO and LDEMO only (its command bitmap), and no system-manager command.
            using (var window = openAndLogIn("operator"))
            {
                Assert.Equal(new[] { "Assign", "List up", "MAT commands" }, window.TreeTexts());
                Assert.False(window.Field<ToolStripMenuItem>("UserSettingMenuItem").Enabled);
                Assert.True(window.LogOut());
            }
        }

        [Fact]
        public void LoginToAPbxConnectedElsewhereIsRefused()
        {
            // Another connection to PBX1 is open (the stand-in keeps one connection).
            Assert.True(NativeMethodWrapper.ReadPbxProfile("PBX1"));
            // Opens the PBX's single connection here, before the window tries, so the window's
            // login is refused.
            Assert.True(NativeMethodWrapper.Connect());
            try
            {
                using (var window = new MainWindow())
                {
                    window.Show();
                    // Steps: fill the login dialog, answer the refusal box with OK, then cancel
                    // the login dialog shown again, which makes Login return false.
                    using (var script = new Script().On<LoginForm>(logIn("admin")).Answer("OK")
                        .On<LoginForm>(form => Find<Button>(form, "buttonCancel").PerformClick()))
                    {
                        Assert.False(window.Login());
                        // Exactly one message: the refusal is reported once and the cancel shows
                        // no box.
                        Assert.Equal(new[] { "Already logged in." }, script.Messages);
                    }
                    Assert.Equal("PCPro [Offline]", window.Text);
                }
            }
            finally
            {
                // Disconnected in finally, so a failed assertion still frees the PBX for the next
                // test.
                NativeMethodWrapper.Disconnect();
            }
        }

        [Fact]
        public void PbxProfilesAreAddedEditedAndDeletedThroughThePbxSettingsWithTheFieldChecks()
        {
            string[] listed = null;
            // Removes any TEST3 profile first, so the Add below starts from a list without it.
            new PbxCommunicator.DataController.PbxDataController().DeleteData("TEST3");     // left by an interrupted run
            using (var window = new MainWindow())
            {
                window.Show();
                // Each PbxForm step runs only after the previous message box is answered, because
                // the box's step sits between them in the queue and the PbxForm stays visible
                // throughout.
                using (var script = new Script()
                    .On<PbxForm>(form =>
                    {
                        Find<Button>(form, "buttonAdd").PerformClick();
                        Find<TextBox>(form, "textBoxPbxName").Text = "TEST3";
                        // "X" is refused as an FPC, giving the "There is invalid data." box; the
                        // next step corrects it to 3.
                        Find<TextBox>(form, "textBoxFpc").Text = "X";
                        Find<TextBox>(form, "textBoxIpaddress").Text = "127.0.0.1";
                        Find<Button>(form, "buttonSet").PerformClick();
                    }).Answer("OK")
                    .On<PbxForm>(form =>
                    {
                        Find<TextBox>(form, "textBoxFpc").Text = "3";
                        Find<Button>(form, "buttonSet").PerformClick();
                    }).Answer("OK")
                    .On<PbxForm>(form =>
                    {
                        Find<ListView>(form, "listViewPbx").Items.Cast<ListViewItem>().First(i => i.Text == "TEST3").Selected = true;
                        Find<TextBox>(form, "textBoxTcpPort").Text = "60031";
                        Find<Button>(form, "buttonSet").PerformClick();
                    }).Answer("OK")
                    .On<PbxForm>(form =>
                    {
                        // Listed again as the dialog and the login dialog list the profiles when they open.
                        var reread = new PbxCommunicator.DataController.PbxDataController();
                        reread.ReadAllData(false);
                        // One "Fpc:TcpPort" string per TEST3 profile read back, e.g. "3:60031"
                        // after the edit.
                        listed = reread.PbxNameArray.Where(n => n == "TEST3").Select(n => reread.GetPbxData(n).Fpc + ":" + reread.GetPbxData(n).TcpPort).ToArray();
                        Find<ListView>(form, "listViewPbx").Items.Cast<ListViewItem>().First(i => i.Text == "TEST3").Selected = true;
                        Find<Button>(form, "buttonDelete").PerformClick();
                    }).Answer("OK")
                    .On<PbxForm>(form => Find<Button>(form, "buttonClose").PerformClick()))
                {
                    // The PBX settings dialog opens during this click, and every queued step runs
                    // before the click returns.
                    window.Click("PbxSettingMenuItem");
                    Assert.True(script.Done);
                    // The bad FPC is refused once; then the save, the edit and the delete are confirmed.
                    Assert.Equal(new[] { "There is invalid data.", "Do you want to save the data?", "Do you want to save the data?", "Do you want to delete the data?" }, script.Messages);
                }
            }
            // Exactly one TEST3 profile was stored, with both the FPC from the add and the port
            // from the edit.
            Assert.Equal(new[] { "3:60031" }, listed);
            // After the delete, TEST3 is gone from the profiles NativeMethodWrapper lists.
            Assert.DoesNotContain(storedProfiles(), p => p.Alias == "TEST3");
        }

        /// <summary>The profiles as the PBX stand-in stores them.</summary>
        private static List<PbxProfile> storedProfiles()
        {
            var profiles = new List<PbxProfile>();
            // Fills the given list with the stored profiles.
            NativeMethodWrapper.ListupPbxProfile(profiles);
            return profiles;
        }

        [Fact]
        public void UsersLoginGradesAndPasswordChangeShowAndSendToThePbx()
        {
            string[] users = null;
            string[] grades = null;
            using (var window = openAndLogIn("admin"))
            using (var script = new Script()
                .On<UserForm>(form =>
                {
                    // One "user:third column" string per listed user, e.g. "operator:5".
                    users = Find<ListView>(form, "listViewUser").Items.Cast<ListViewItem>().Select(i => i.Text + ":" + i.SubItems[2].Text).ToArray();
                    Find<Button>(form, "buttonClose").PerformClick();
                })
                .On<LoginGradeForm>(form =>
                {
                    // Only grades whose third column is non-empty, each as its name followed by
                    // the second column, e.g. "5LDM".
                    grades = Find<ListView>(form, "listViewLoginGrade").Items.Cast<ListViewItem>().Where(i => i.SubItems[2].Text != "").Select(i => i.Text + i.SubItems[1].Text).ToArray();
                    Find<Button>(form, "buttonClose").PerformClick();
                })
                .On<PasswordForm>(form =>
                {
                    Find<TextBox>(form, "textBoxCurrent").Text = "secret";
                    Find<TextBox>(form, "textBoxNew").Text = "secret2";
                    Find<TextBox>(form, "textBoxConfirm").Text = "secret2";
                    Find<Button>(form, "buttonChange").PerformClick();
                }).Answer("OK"))
            {
                window.Click("UserSettingMenuItem");
                window.Click("LoginGradeSettingMenuItem");
                // Emptied before the password change, so any "Transmitted:" found afterwards was
                // written during that change.
                File.WriteAllText("PBX1.txt", "");
                window.Click("PasswordModifyMenuItem");
                Assert.True(script.Done);

                // The PBX's AUIDL LIST and ALGDL LIST answers, and the AUIDL SET of the new password.
                Assert.Equal(new[] { "admin:Manager", "operator:5", "netadmin:3" }, users);
                Assert.Equal(new[] { "5LDM", "3NDM" }, grades);
                // The open connection's account now holds the new password.
                Assert.Equal("secret2", window.Connection.loginAccount.Password);
                Assert.Contains("Transmitted:", File.ReadAllText("PBX1.txt"));
                Assert.True(window.LogOut());
            }
        }

        [Fact]
        public void ActivationConnectsWithoutLoginAndRunsItsCommand()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                string[] windowTab = null;
                bool connected = false;
                using (var script = new Script()
                    .On<ActivateForm>(form =>
                    {
                        Find<ListView>(form, "listViewPbx").Items.Cast<ListViewItem>().First(i => i.Text == "PBX1").Selected = true;
                        Find<RadioButton>(form, "radioButtonAACT").Checked = true;
                        // Execute returns before the next step runs; that step then finds the same
                        // ActivateForm still open.
                        Find<Button>(form, "buttonExecute").PerformClick();
                    })
                    .On<ActivateForm>(form =>
                    {
                        // AACT (a MAT command) runs on the connection; when it ends, the connection ends.
                        windowTab = window.WindowTab();
                        // Captured while the command's program is running, so the connection must
                        // be up without a login.
                        connected = window.Connection.Connected;
                        // Ends the MAT command programs for PBX1; the asserts below show this also
                        // closes the connection and empties the window tab.
                        window.Field<MainForm.MatCommandProcessManager>("MatCommandManager").ExitAllProcess("PBX1");
                    })
                    .On<ActivateForm>(form => Find<Button>(form, "buttonClose").PerformClick()))
                {
                    window.Click("ActivateMenuItem");
                    Assert.True(script.Done);
                }
                Assert.Equal(new[] { "AACT" }, windowTab);
                Assert.True(connected);
                Assert.False(window.Connection.Connected);
                Assert.Empty(window.WindowTab());
            }
        }

        [Fact]
        public void CommandsOpenFromTheCommandBoxTheTreeAndTheSearchTab()
        {
            using (var window = openAndLogIn("admin"))
            {
                // The command box: as wide as set, so a click lands in it; DEMO opens its assign form; the launch
                // history keeps it.
                Assert.Equal(160, window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Width);
                window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Text = "demo";
                // Presses only the button part of the split button, not its history drop-down.
                window.Field<ToolStripSplitButton>("toolStripSplitButtonLaunch").PerformButtonClick();
                Assert.Equal(new[] { "DEMO" }, window.WindowTab());
                // The assign form opened by DEMO is the last open form.
                Assert.IsType<XMAT.CommandForms.AssignCommandForm>(Application.OpenForms.Cast<Form>().Last());
                Assert.Equal(new[] { "DEMO" }, window.Field<ContextMenuStrip>("contextMenuStripCommandLaunchHistory").Items.Cast<ToolStripItem>().Select(i => i.Text));

                // The tree: Enter on the MAT command MSTS starts the MAT command program.
                var tree = window.Field<TreeView>("treeViewCommandMenu");
                // Single throws unless exactly one group and one child match.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "MAT commands").Nodes.Cast<TreeNode>().Single(n => n.Name == "MSTS");
                // Calls the tree's private key handler with Enter, as a key press on the selected
                // node would.
                typeof(MainForm).GetMethod("treeViewCommandMenu_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { tree, new KeyEventArgs(Keys.Enter) });
                Assert.Equal(new[] { "DEMO", "MSTS" }, window.WindowTab());

                // The search tab finds the commands whose name or title holds the keyword, and opens one.
                window.Field<TabControl>("TabControl").SelectedTab = window.Field<TabPage>("tabPageSearch");
                // Among the commands, only LDEMO's name or title holds "record list".
                window.Field<TextBox>("textBoxKeyword").Text = "record list";
                window.Field<Button>("buttonSearch").PerformClick();
                var results = window.Field<ListView>("listViewResult");
                Assert.Equal(new[] { "LDEMO" }, results.Items.Cast<ListViewItem>().Select(i => i.Text));
                // The result list's private double-click handler is called directly, opening LDEMO
                // as a third child item.
                typeof(MainForm).GetMethod("listViewResult_DoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { results, EventArgs.Empty });
                Assert.Equal(new[] { "DEMO", "MSTS", "LDEMO" }, window.WindowTab());

                // A name that no command has is refused.
                using (var script = new Script().Answer("OK"))
                {
                    window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Text = "NONE";
                    window.Field<ToolStripSplitButton>("toolStripSplitButtonLaunch").PerformButtonClick();
                    Assert.Equal(new[] { "The command does not exist." }, script.Messages);
                }
                Assert.True(window.LogOut());
                // Logging out closed all three child items.
                Assert.Empty(window.WindowTab());
            }
        }

        [Fact]
        public void RestartThisCommandClosesTheFormAndOpensTheCommandAgain()
        {
            // The flag is static and shared by the whole process, so its value is saved here and
            // restored in finally.
            bool debugging = MainForm.IsDebugFunctionEnabled;
            MainForm.IsDebugFunctionEnabled = true;
            try
            {
                using (var window = openAndLogIn("admin"))
                {
                    window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Text = "DEMO";
                    window.Field<ToolStripSplitButton>("toolStripSplitButtonLaunch").PerformButtonClick();
                    var form = Application.OpenForms.OfType<XMAT.CommandForms.AssignCommandForm>().Single();
                    var debug = (ToolStripMenuItem)form.MainMenuStrip.Items["debugToolStripMenuItem"];
                    // The restart item is on the command form's Debug menu, which exists only
                    // while the debug flag is on.
                    debug.DropDownItems["rebootThisCommandToolStripMenuItem"].PerformClick();
                    Assert.True(form.IsDisposed);
                    // A different, visible AssignCommandForm replaced the disposed one.
                    Assert.NotSame(form, Application.OpenForms.OfType<XMAT.CommandForms.AssignCommandForm>().Single(f => f.Visible));
                    // The window tab still lists one DEMO item, not two.
                    Assert.Equal(new[] { "DEMO" }, window.WindowTab());
                    Assert.True(window.LogOut());
                }
            }
            finally
            {
                MainForm.IsDebugFunctionEnabled = debugging;
            }
        }

        [Fact]
        public void TheWindowTabActivatesPlacesMinimizesRestoresAndClosesTheChildWindows()
        {
            using (var window = openAndLogIn("admin"))
            {
                window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Text = "DEMO";
                window.Field<ToolStripSplitButton>("toolStripSplitButtonLaunch").PerformButtonClick();
                window.Field<ToolStripTextBox>("toolStripTextBoxCommand").Text = "MSTS";
                window.Field<ToolStripSplitButton>("toolStripSplitButtonLaunch").PerformButtonClick();
                var form = Application.OpenForms.OfType<XMAT.CommandForms.AssignCommandForm>().Single();
                var list = window.Field<ListView>("ChildItemsListView");
                window.Field<TabControl>("TabControl").SelectedTab = window.Field<TabPage>("tabPageWindow");

                // The Window menu lists the child windows after its own items.
                var windowMenu = window.Field<ToolStripMenuItem>("WindowMenuItem");
                // The drop-down is opened before its items are read, as a user would open it.
                windowMenu.ShowDropDown();
                // The last two drop-down items are the child windows, in the order they were
                // opened.
                Assert.Equal(new[] { "DEMO", "MSTS" }, windowMenu.DropDownItems.Cast<ToolStripItem>().Reverse().Take(2).Reverse().Select(i => i.Text));
                // Saved before minimizing and restoring, as the base for the size set below.
                var bounds = form.DesktopBounds;
                // (Without a window manager, as under Xvfb, X keeps every window in its normal state.)
                window.Click("MinimizeAllMenuItem");
                windowMenu.ShowDropDown();
                window.Click("RestoreAllMenuItem");
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                // The selected window's place and size.
                list.Items[0].Focused = true;
                list.Items[0].Selected = true;
                // Each NumericUpDown change moves or resizes the selected window at once: X
                // becomes 40, width grows by 20, height and Y stay.
                window.Field<NumericUpDown>("numericUpDownX").Value = 40;
                window.Field<NumericUpDown>("numericUpDownWidth").Value = bounds.Width + 20;
                window.Field<NumericUpDown>("numericUpDownHeight").Value = bounds.Height;
                Assert.Equal(new System.Drawing.Rectangle(40, form.DesktopBounds.Y, bounds.Width + 20, bounds.Height), form.DesktopBounds);
                window.Field<Button>("activateSelectedItemButton").PerformClick();

                // Closing the MAT command's item ends its program.
                list.Items[0].Selected = false;
                list.Items[1].Focused = true;
                list.Items[1].Selected = true;
                window.Field<Button>("closeSelectedItemButton").PerformClick();
                Assert.Equal(new[] { "DEMO" }, window.WindowTab());

                windowMenu.ShowDropDown();
                window.Click("CloseAllMenuItem");
                Assert.Empty(window.WindowTab());
                // Close all disposed the DEMO form as well.
                Assert.True(form.IsDisposed);
                Assert.True(window.LogOut());
            }
        }

        [Fact]
        public void SendCommandInterfacesWritesTheResultPackageAndReportsAnInvalidRequest()
        {
            // A private static method, looked up by name; null here would fail at Invoke.
            var send = typeof(MainForm).GetMethod("sendCommandInterfaces", BindingFlags.Static | BindingFlags.NonPublic);
            using (var window = openAndLogIn("admin"))
            {
                // A valid request for SYS_DATA with a default FPC; invalid.xml leaves out the
                // attributes this one has and is expected to fail schema validation.
                File.WriteAllText("request.xml", "<signalDefinitions defaultFpc='1'><signal id='1' name='SYS_DATA'><request process='SYS_DATA' /></signal></signalDefinitions>");
                File.WriteAllText("invalid.xml", "<signalDefinitions><signal id='1'><request /></signal></signalDefinitions>");
                foreach (var request in new[] { "request.xml", "invalid.xml" })
                {
                    var arguments = new object[] { window.Connection, Path.GetFullPath(request), null, null };
                    // Invoke writes the two out arguments back into the array; arguments[3] then
                    // holds the package's path.
                    bool sent = (bool)send.Invoke(null, arguments);
                    using (var package = Package.Open((string)arguments[3], FileMode.Open, FileAccess.Read))
                    {
                        // Both the sent and the refused request produce the same three parts.
                        Assert.Equal(new[] { "/commandLog.txt", "/request.xml", "/result.xml" }, package.GetParts().Select(p => p.Uri.ToString()).OrderBy(u => u));
                        string result = new StreamReader(package.GetPart(new Uri("/result.xml", UriKind.Relative)).GetStream()).ReadToEnd();
                        if (request == "request.xml")
                        {
                            Assert.True(sent);
                            Assert.Contains("name=\"SYS_DATA\"", result);
                        }
                        else
                        {
                            // The schema's message is the package's last comment.
                            Assert.False(sent);
                            Assert.Contains("XmlSchemaValidationException : ", result);
                        }
                    }
                    // Deleted after the using has closed the package.
                    File.Delete((string)arguments[3]);
                }
                Assert.True(window.LogOut());
            }
        }

        [Fact]
        public void ScanAlarmTrafficAndAbortFollowTheStandInsFlags()
        {
            using (var window = openAndLogIn("admin"))
            {
                // Each item's state reads as "Enabled/Checked", e.g. "True/False" for an enabled,
                // unticked item.
                Func<string, string> state = name => window.Field<ToolStripMenuItem>(name).Enabled + "/" + window.Field<ToolStripMenuItem>(name).Checked;
                Func<string> states = () => string.Join(" ", new[] { "ScanStartMenuItem", "AlarmMenuItem", "TrafficMenuItem", "AbortCollectMenuItem" }.Select(state));

                // At first only scan can be used, and it is off.
                Assert.Equal("True/False False/False False/False False/False", states());
                window.Click("ScanStartMenuItem");
                Assert.Equal("True/True True/False True/False False/False", states());
                window.Click("AlarmMenuItem");
                // Starting the alarm turns scan off and disables it, and enables abort.
                Assert.Equal("False/True True/True True/False True/False", states());
                window.Click("TrafficMenuItem");
                // Traffic replaces the alarm: the alarm is unticked and traffic ticked.
                Assert.Equal("False/True True/False True/True True/False", states());
                window.Click("AbortCollectMenuItem");
                // Abort returns to the state after scan was started.
                Assert.Equal("True/True True/False True/False False/False", states());
                window.Click("ScanStartMenuItem");
                Assert.Equal("True/False False/False False/False False/False", states());
                Assert.True(window.LogOut());
                // After logout all four items are disabled and unticked.
                Assert.Equal("False/False False/False False/False False/False", states());
            }
        }

        [Fact]
        public void FileOpenShowsASavedListupReportWithItsRecords()
        {
            string file;
            using (var saved = ListupReportFormTests.OpenForm())
            {
                // Saves a listup report to a file and closes its form before the main window
                // opens.
                file = ListupReportFormTests.Export(saved, "Data");
            }
            using (var window = openAndLogIn("admin"))
            {
                // Mono's open-file dialog: the path typed into its file name box, then Open.
                using (DialogDriver.OnDialog(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", dialog =>
                {
                    // The file name box is the combo of exactly type ComboBox with an editable
                    // drop-down.
                    dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }))
                {
                    window.Click("OpenMenuItem");
                }
                var report = Application.OpenForms.OfType<XMAT.CommandForms.ListupReportForm>().Single();
                var grid = Find<DataGridView>(report, "recordsDataGridView");
                // Row 2 of the report's grid, columns 0 to 2.
                Assert.Equal(new object[] { "3", "A", "gamma" }, Enumerable.Range(0, 3).Select(c => grid[c, 2].Value));
                // The report's title is its window-tab text followed by " - PBX1".
                Assert.Equal(window.WindowTab().Single() + " - PBX1", report.Text);
                report.Close();
                Assert.True(window.LogOut());
            }
        }

        [Fact]
        public void SettingsTogglesVersionAndHelp()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                // Preventing unintended data change: the menu and the tool button follow each other.
                window.Click("preventUnintendedDataChangeMenuItem");
                // The first click turns it off, so it was on; the tool button follows the menu.
                Assert.False(window.PreventUnintendedDataChange);
                Assert.False(window.Field<ToolStripButton>("preventUnintendedDataChangeToolItem").Checked);
                window.Click("preventUnintendedDataChangeToolItem");
                // Clicking the tool button turns it back on, so the setting is left as it was
                // found.
                Assert.True(window.PreventUnintendedDataChange);

                // Two OK answers: the restart notice, then the version box.
                using (var script = new Script().Answer("OK").Answer("OK"))
                {
                    // The batch single-line setting takes effect after a restart.
                    window.Click("batchAlwaysTreatRecrodAsSingleLineMenuItem");
                    window.Click("VersionMenuItem");
                    // The version shown is the first line of the "version" file in the startup
                    // directory.
                    Assert.Equal(new[] { "The change takes effect when the application is restarted.", "PCPro\nVersion " + File.ReadLines(Path.Combine(Application.StartupPath, "version")).First() }, script.Messages);
                }
                Assert.True(window.Field<ToolStripMenuItem>("batchAlwaysTreatRecrodAsSingleLineMenuItem").Checked);

                // Compact mode shows only the menus, the tool bars and the status bar.
                window.Click("CompactModeMenuItem");
                // Compact mode hides the command menu panel; the second click shows it again.
                Assert.False(window.Field<Panel>("panelCmdMenu").Visible);
                window.Click("CompactModeMenuItem");
                Assert.True(window.Field<Panel>("panelCmdMenu").Visible);

                Assert.True(File.Exists(Path.Combine(Application.StartupPath, "../UI/Help_en.html")));
            }
        }

        [Fact]
        public void ExtensionalCharactersChosenAreInForceAfterARestart()
        {
            // Reaches the application's settings object by reflection, since it is not visible
            // from this assembly.
            object settings = typeof(MainForm).Assembly.GetType("XMAT.Properties.Settings").GetProperty("Default").GetValue(null);
            PropertyInfo setting = settings.GetType().GetProperty("ExtentionLang");
            // Both the stored setting and the value in force are saved, since the test changes
            // them process-wide; finally restores both.
            object kept = setting.GetValue(settings);
            var inForce = PbxCommunicator.SignalProcessor.CDLProcessor.ExtentionLang;
            try
            {
                using (var window = new MainWindow())
                using (var script = new Script().Answer("OK"))
                {
                    window.Show();
                    var menu = window.Field<ToolStripMenuItem>("ExtensionalCharactersMenuItem");
                    menu.ShowDropDown();
                    window.Field<ToolStripComboBox>("ExtensionalCharactorsComboBox").SelectedItem = "Turkish";
                    // Closing the drop-down commits the choice and shows the restart notice
                    // answered by the script.
                    menu.HideDropDown();
                    Assert.Equal(new[] { "The change takes effect when the application is restarted." }, script.Messages);
                    // The choice is not applied to the running program; None stays in force.
                    Assert.Equal(Util.ExtensionLangController.Lang.None, PbxCommunicator.SignalProcessor.CDLProcessor.ExtentionLang);
                }
                // The next start reads the user settings anew.
                settings.GetType().GetMethod("Reload").Invoke(settings, null);
                // Constructing the window alone applies the reloaded setting, so Turkish is then
                // in force.
                using (new MainWindow())
                {
                    Assert.Equal(Util.ExtensionLangController.Lang.Turkish, PbxCommunicator.SignalProcessor.CDLProcessor.ExtentionLang);
                }
            }
            finally
            {
                setting.SetValue(settings, kept);
                // Saved back so later runs start with the user's previous choice.
                settings.GetType().GetMethod("Save").Invoke(settings, null);
                PbxCommunicator.SignalProcessor.CDLProcessor.ExtentionLang = inForce;
            }
        }
    }
}
