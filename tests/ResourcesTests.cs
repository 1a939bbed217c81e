/*
 * Checks that XMAT's windows show the texts of their resources and that its format strings place
 * every argument they are given. The first test subclasses MainForm to reach its protected
 * connection, login and logout, then clicks the main menu items that open modal dialogs. A
 * WinForms timer finds each expected dialog, reads one known control's text and closes it; the
 * login dialog is filled in and submitted instead, so that later menu items run logged in. Further
 * windows are then built directly and read, and all collected texts are compared in order. The
 * second test formats listed resources with marker arguments and looks for each marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using PbxCommunicator;
using XMAT;
using XMAT.CommandForms;
using XMAT.CommandProcessors;
using Xunit;

namespace Tests
{
    /// <summary>XMAT's resources: each window opens with the texts of its .resx, and the format strings take their arguments.</summary>
    public class ResourcesTests
    {
        /// <summary>
        /// Exposes MainForm's protected connection, login and logout for the test; the base
        /// constructor gets an empty argument array.
        /// </summary>
        private sealed class MainWindow : MainForm
        {
            public MainWindow() : base(new string[0]) { }
            public PBXConnection Connection { get { return PbxConnection; } }
            public new bool Login() { return base.Login(); }
            /// <summary>
            /// Logout's result is reduced to true only for LogoutResult.Success.
            /// </summary>
            public bool LogOut() { return base.Logout() == LogoutResult.Success; }
        }

        /// <summary>The Text of the form's control of that name, or of the control or tool strip item in its field.</summary>
        private static string TextOf(Form form, string field)
        {
            // A control found by name anywhere in the form wins. Otherwise the name is looked up
            // as a field, which also reaches tool strip items that are not controls.
            Control control = DialogDriver.All(form).FirstOrDefault(c => c.Name == field);
            if (control != null) { return control.Text; }
            // The loop walks from the form's own type down through its bases, because DeclaredOnly
            // finds only fields declared on one type. It has no end test: a name found in no type
            // ends when BaseType becomes null, with an exception.
            for (Type type = form.GetType(); ; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    object item = info.GetValue(form);
                    // Text is read by reflection because the field may hold a Control or a
                    // ToolStripItem, and each declares its own Text property.
                    return (string)item.GetType().GetProperty("Text").GetValue(item);
                }
            }
        }

        /// <summary>
        /// The menu items are non-public fields declared on MainForm itself, so they are looked up
        /// on typeof(MainForm), not the subclass. PerformClick runs the item's handler, which for a
        /// modal dialog returns only after the timer has closed it.
        /// </summary>
        private static void Click(MainForm window, string menuItem)
        {
            ((ToolStripItem)typeof(MainForm).GetField(menuItem, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).PerformClick();
        }

        [Fact]
        public void EachWindowOpensWithTheTextsOfItsResources()
        {
            var texts = new List<string>();
            // Application.DoEvents lets pending messages run before the text is read. Each entry
            // is the form's type name, ": " and the text.
            Action<Form, string> read = (form, label) => { Application.DoEvents(); texts.Add(form.GetType().Name + ": " + TextOf(form, label)); };
            // Each dialog that the main window opens modally is read and closed (the login dialog logs in).
            var labels = new Dictionary<Type, string> { { typeof(ActivateForm), "labelPbx" }, { typeof(PbxForm), "labelPhone" }, { typeof(LoginForm), "labelUserId" },
                { typeof(UserForm), "labelLoginGrade" }, { typeof(LoginGradeForm), "labelCommand" }, { typeof(PasswordForm), "labelCurrent" }, { typeof(BatchProcessLogViewer), "toolStripLabelRecord" } };
            // The timer closes the modal dialogs: its Tick keeps firing on the UI thread every 100
            // ms while a dialog's modal loop runs.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The last visible open form whose type is still in labels is taken; a type that
                // was already handled no longer matches.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && labels.ContainsKey(f.GetType()));
                if (dialog == null) { return; }
                string label = labels[dialog.GetType()];
                // The type is removed at once, so later ticks ignore this dialog while the queued
                // delegate waits to run; the empty dictionary is asserted after the menu clicks.
                labels.Remove(dialog.GetType());
                // BeginInvoke queues the read and close to run after this tick handler has
                // returned.
                dialog.BeginInvoke((MethodInvoker)delegate
                {
                    read(dialog, label);
                    if (!(dialog is LoginForm)) { dialog.Close(); return; }
                    // The login dialog is driven instead of closed: PBX1 is selected, admin and
                    // secret are entered, and the login button is clicked.
                    DialogDriver.All(dialog).OfType<ListView>().First().Items.Cast<ListViewItem>().First(i => i.Text == "PBX1").Selected = true;
                    TextBox[] boxes = DialogDriver.All(dialog).OfType<TextBox>().ToArray();
                    boxes.First(b => b.Name == "textBoxUserId").Text = "admin";
                    boxes.First(b => b.Name == "textBoxPassword").Text = "secret";
                    DialogDriver.All(dialog).OfType<Button>().First(b => b.Name == "buttonLogin").PerformClick();
                });
            };
            using (timer)
            using (var window = new MainWindow())
            {
                // The timer starts before anything opens, so it is already running when the first
                // modal dialog appears.
                timer.Start();
                window.Show();
                read(window, "labelWidth");
                Click(window, "ActivateMenuItem");
                Click(window, "PbxSettingMenuItem");
                // Login opens the login dialog, which the timer fills in. The click order here has
                // to match the order of the expected texts at the end.
                Assert.True(window.Login());
                Click(window, "UserSettingMenuItem");
                Click(window, "LoginGradeSettingMenuItem");
                Click(window, "PasswordModifyMenuItem");
                Click(window, "LogManagementMenuItem");
                // Every dialog type has been seen only if each click opened its dialog.
                Assert.Empty(labels);

                // The DEMO assign form from the command box, and the windows that its processor's XML opens.
                ((ToolStripTextBox)typeof(MainForm).GetField("toolStripTextBoxCommand", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).Text = "DEMO";
                ((ToolStripSplitButton)typeof(MainForm).GetField("toolStripSplitButtonLaunch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).PerformButtonClick();
                // Launching the command DEMO opens exactly one CommandForm; its processor's UI and
                // values XML are reused by the forms built below.
                var command = Application.OpenForms.OfType<CommandForm>().Single();
                read(command, "helpMenuItem");
                var processor = command.CommandFormProcessor;
                PBXInformation information = window.Connection.ConnectedPbxInformation;
                // The batch processor uses the same session and PBX information with DEMO's UI
                // folder, and it is loaded before BatchEditorForm is built from it.
                var batch = new BatchCommandProcessor(window.Connection, information, new DirectoryInfo("../UI/DEMO"), "DEMO", "",
                    MainForm.GetConvertedFormatIdByEclipseMenu(window.Connection, information, "DEMO", information.SysData.FormatId),
                    "en", true, PbxCommunicator.SignalProcessor.Signal.DefaultCdlProcessor, false);
                string caption, message;
                Assert.True(batch.LoadAndCreateXmlDocuments(information.SysData, out caption, out message), message);
                // As a breakpoint opens it: at the step that runs, with the values XML beside it.
                var debug = new DebugForm(processor.UiXml, processor.ValuesXml);
                // The current node is the first sendSignal element of the UI XML, with the root of
                // the values XML beside it.
                debug.SetCurrentNode((XmlElement)processor.UiXml.SelectSingleNode("//sendSignal"), processor.ValuesXml.DocumentElement);
                debug.SetTitle("DEMO", "Breakpoint settings");
                // The batch editor as XMATTest's test window opens it; the report window without records; the export settings as the log viewer opens them
                // (with an output folder saved, or they open the folder browser at once).
                object settings = typeof(MainForm).Assembly.GetType("XMAT.Properties.Settings").GetProperty("Default").GetValue(null);
                // The setting is written through reflection on the Settings class's Default
                // instance, before ExportSettingsForm is created.
                settings.GetType().GetProperty("ListupExport_OutputDirectoryPath").SetValue(settings, Path.GetTempPath());
                var forms = new Dictionary<Form, string> {
                    { new ExceptionForm("DEMO", "Value out of range.", "ProcessException", processor.UiXml, processor.ValuesXml, processor.UiXml.DocumentElement, true), "headerLabel" },
                    { debug, "stepToolStripButton" },
                    { new BatchEditorForm(batch), "findLabel" },
                    { new ListupReportForm(), "findLabel" },
                    { new ExportSettingsForm(false, string.Empty), "fileTypeLabel" } };
                // The forms are enumerated in the order they were added; each is shown, read and
                // disposed before the next.
                foreach (var form in forms)
                {
                    form.Key.Show();
                    read(form.Key, form.Value);
                    form.Key.Dispose();
                }
                command.Close();
                // The command form is closed first, then the session is logged out.
                Assert.True(window.LogOut());
            }
            // The expected texts follow the order of the read calls: main window, the seven
            // dialogs in click order, the command form, then the five forms built directly.
            Assert.Equal(new[] { "MainWindow: Width", "ActivateForm: &PBX:", "PbxForm: P&hone number:", "LoginForm: &User ID:", "UserForm: Login &grade:",
                "LoginGradeForm: &Commands:", "PasswordForm: &Current password:", "BatchProcessLogViewer: Records", "AssignCommandForm: &Help",
                "ExceptionForm: An error occurred.", "DebugForm: Step (F10)", "BatchEditorForm: Find:", "ListupReportForm: Find:", "ExportSettingsForm: File &type:" }, texts);
        }

        [Fact]
        public void FormatStringsShowEachArgumentTheirCallersPass()
        {
            // The resources that the code passes to string.Format, with the number of arguments it gives them.
            var formats = new Dictionary<string, int> {
                { "AuthorityError", 1 }, { "Button_ProcessAbortedMessageFormat", 1 }, { "Button_ProcessDoingMessageFormat", 1 }, { "Button_ProcessDoneMessageFormat", 1 },
                { "Button_ProcessPausingMessageFormat", 1 }, { "CommonButtonDuplicated", 1 }, { "FaildInInitProcess", 2 }, { "Grid_ColumnNotFound", 1 },
                { "Grid_RowInformationFormat", 3 }, { "Grid_RowInformation_RowCountFormat", 2 }, { "LensAll0IsInvalid", 1 }, { "Listup_RecordCountFormat", 1 },
                { "MessageBatchProcessorNotSupportSpecifyPbx", 2 }, { "MessageErrorExectionCountOver", 1 }, { "MessageErrorRecordExceedMaxCount", 1 },
                { "MessageErrorSameUserOtherSession", 1 }, { "MessageInstallMode", 2 }, { "MessageStartFailedUnmatchedParmission", 1 },
                { "Process_AttributeTargetNotFound", 1 }, { "Process_BeyondTheSpecifiedNumberOfRows", 2 }, { "Process_CannotSpecifyExceptElement", 1 },
                { "Process_CannotSpecifyExceptVariablesDecsendantsInAttribute", 1 }, { "Process_ColumnNotFound", 1 }, { "Process_FileCharCodeUnmatched", 1 },
                { "Process_InvalidAttributeValue", 1 }, { "Process_MultipleNodeFound", 1 }, { "Process_SignalNotFound", 1 }, { "TitleLogManager", 1 } };
            // The Resources class's ResourceManager property is read by reflection, with both
            // public and non-public static flags.
            var resources = (ResourceManager)typeof(MainForm).Assembly.GetType("XMAT.Properties.Resources").GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            foreach (var format in formats)
            {
                // Each argument is a distinct marker, for example "<arg0>" and "<arg1>" for
                // FaildInInitProcess, so that each one's presence in the result can be checked.
                object[] arguments = Enumerable.Range(0, format.Value).Select(i => (object)("<arg" + i + ">")).ToArray();
                // string.Format throws a FormatException when the text refers to an index past the
                // arguments given, so a resource that needs more arguments than its callers pass
                // also fails here.
                string text = string.Format(resources.GetString(format.Key), arguments);
                // A text that leaves out one of its arguments fails this check.
                Assert.All(arguments, argument => Assert.Contains((string)argument, text));
            }
        }
    }
}
