using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using PbxCommunicator.SignalProcessor;
using XMAT;
using XMAT.CommandForms;
using XMAT.CommandProcessors;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The command forms of XMAT (assign, list-up, maintenance) built from the sample command folders in out/UI
    /// (DEMO, LDEMO, MDEMO), logged in to the PBX stand-in (stubs/NativeMethods, profile PBX1, signal ADEMO), and
    /// driven through their controls as the user drives them.
    /// </summary>
    public class CommandFormEngineTests
    {
        private static readonly string bin = Path.GetDirectoryName(typeof(CommandFormEngineTests).Assembly.Location);
        private static readonly string ui = Path.GetFullPath(Path.Combine(bin, Path.Combine("..", "UI")));

        private static void Pump(Func<bool> done, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do { Application.DoEvents(); Thread.Sleep(10); } while (!done() && DateTime.Now < end);
        }

        // As LoginForm and MainForm do: the profile is read, the connection set up, logged in and its data read.
        internal static PBXConnection LogIn()
        {
            PBXConnection connection = SignalTests.LogIn();
            string message;
            Assert.True(connection.ReadPbxInformation(out message), message);
            return connection;
        }

        /// <summary>
        /// Opens a command of out/UI as the main window's ExecuteXmlCommand does. (XMAT reads the version file, the
        /// schemas and the menu data relative to Application.StartupPath, so the runner runs from out/Bin.)
        /// </summary>
        private static CommandForm Open(string formName, string folder)
        {
            PBXConnection connection = LogIn();
            var form = (CommandForm)Activator.CreateInstance(typeof(CommandForm).Assembly.GetType("XMAT.CommandForms." + formName), new MainForm(null), connection, new DirectoryInfo(Path.Combine(ui, folder)),
                folder, folder + " demo", (byte)1, "en", false, Signal.DefaultCdlProcessor);
            Assert.True(form.Initialize());
            form.Show();
            Pump(() => false, 500);
            return form;
        }

        private static Control Editor(CommandForm form, string id)
        {
            IControl control = form.ControlDictionary["/values/controls/" + id];
            var outer = (Control)control.GetType().GetProperty("OuterControl").GetValue(control);
            // The input box, or for a read-only text the label that shows the value (after its caption).
            List<Control> controls = new[] { outer }.Concat(Descendants(outer)).ToList();
            return controls.FirstOrDefault(c => c is TextBox || c is ComboBox || c is CheckBox) ?? controls.Last(c => c is Label);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child)) yield return grandChild;
            }
        }

        private static string Value(CommandForm form, string xpath)
        {
            XmlNode node = form.CommandFormProcessor.ValuesXml.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Clicks a common button of the assign form and waits until its process has ended: the status bar then
        /// no longer shows the "doing" message that the click put there.
        /// </summary>
        private static void Click(CommandForm form, string id, Func<bool> done)
        {
            ((Button)form.ControlDictionary["/values/controls/" + id]).PerformClick();
            string doing = form.GetStatusMessage();
            Pump(() => done() && form.GetStatusMessage() != doing);
        }

        /// <summary>While it lives, answers the modal dialogs (message boxes) that come up with their button named answer.</summary>
        private sealed class DialogAnswerer : IDisposable
        {
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            public int Count;

            public DialogAnswerer(string answer) : this(dialog => Descendants(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick())
            {
            }

            /// <summary>Answers each modal dialog with the given action (which must close it).</summary>
            public DialogAnswerer(Action<Form> answer)
            {
                timer.Tick += delegate
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        Count++;
                        answer(dialog);
                    }
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }

        [Fact]
        public void AssignFormGetsSetsAndDeletesTheRecordOfTheTypedNumber()
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0", "OpLogPath", Path.Combine(Path.GetTempPath(), "engineOpLog"));
            using (var form = Open("AssignCommandForm", "DEMO"))
            {
                Editor(form, "no").Text = "1";
                Click(form, "GET", () => form.FormStatus == FormStatusType.assigned);
                Assert.Equal(new[] { "FIRST", "192.168.0.10", "Station", "True" },
                    new[] { Editor(form, "name").Text, Editor(form, "address").Text, Editor(form, "kind").Text, ((CheckBox)Editor(form, "flag")).Checked.ToString() });

                Editor(form, "name").Text = "RENAMED";
                AllowDataChange(form);
                Click(form, "SET", () => form.FormStatus == FormStatusType.notReadYet);
                Assert.Equal("SET RENAMED 192.168.0.10", string.Join(" ", Value(form, "/values/signals/ADEMO/@process"),
                    Value(form, "/values/signals/ADEMO/request/NAME"), Value(form, "/values/signals/ADEMO/request/ADDRESS")));

                // The op log of the set holds the values sent.
                string opLog = File.ReadAllText(Path.Combine(Path.GetTempPath(), "engineOpLog", "PBX1Op.log"), System.Text.Encoding.GetEncoding(1252));
                Assert.Contains("DEMO Set DEMO_1.xml [admin]", opLog);
                Assert.Contains("NAME\tRENAMED", opLog);

                Click(form, "GET", () => form.FormStatus == FormStatusType.assigned);
                AllowDataChange(form);
                using (new DialogAnswerer("OK"))
                {
                    Click(form, "DEL", () => form.FormStatus == FormStatusType.notReadYet);
                }
                Assert.Equal(new[] { "Delete the record?" }, form.CommandFormProcessor.ShownMessageList);
                Assert.Equal("DEL 1", Value(form, "/values/signals/ADEMO/@process") + " " + Value(form, "/values/signals/ADEMO/request/NO"));

                // A number the PBX does not hold reads as not assigned.
                Editor(form, "no").Text = "3";
                Click(form, "GET", () => form.FormStatus == FormStatusType.notAssigned);
            }
        }

        [Fact]
        public void ValueOutOfRangeWrongCharacterOrEmptyFieldIsRefusedAndNothingIsSent()
        {
            using (var form = Open("AssignCommandForm", "DEMO"))
            using (var errorBoxes = new DialogAnswerer("OK"))
            {
                // Each refusal shows the input error box (answered here) and marks the control with its evaluator's message.
                var refused = new List<string>();
                foreach (string number in new[] { "100", "1a", "" })
                {
                    Editor(form, "no").Text = number;
                    ((Button)form.ControlDictionary["/values/controls/GET"]).PerformClick();
                    refused.Add(ErrorOf(form, "no"));
                }
                Assert.Equal(new[] { "TooLargerThanMaximum", "InvalidCharacterOrFormat", "NotOmissible" }, refused);
                Assert.Null(form.CommandFormProcessor.ValuesXml.SelectSingleNode("/values/signals/ADEMO"));

                Editor(form, "no").Text = "1";
                Click(form, "GET", () => form.FormStatus == FormStatusType.assigned);
                Editor(form, "name").Text = "bad_name!";
                AllowDataChange(form);
                ((Button)form.ControlDictionary["/values/controls/SET"]).PerformClick();
                Assert.Equal("InvalidCharacterOrFormat", ErrorOf(form, "name"));
                Assert.Equal("GET", Value(form, "/values/signals/ADEMO/@process"));
                Assert.Equal(4, errorBoxes.Count);
            }
        }

        /// <summary>
        /// Unchecks the form's "prevent unintended change of this data" item, as the user does before a set or a
        /// delete while the main window's prevention is on (its default).
        /// </summary>
        private static void AllowDataChange(CommandForm form)
        {
            var prevent = (ToolStripMenuItem)typeof(CommandForm).GetField("PreventIncorectChangeOfThisDataToolStripMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            if (prevent.Checked)
            {
                prevent.PerformClick();
            }
        }

        /// <summary>The resource name of the evaluator's error message of a control.</summary>
        private static string ErrorOf(CommandForm form, string id)
        {
            IControl control = form.ControlDictionary["/values/controls/" + id];
            var evaluator = (Evaluator)control.GetType().GetProperty("Evaluator", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(control);
            var resources = typeof(CommandForm).Assembly.GetType("XMAT.Properties.Resources");
            return resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(p => p.PropertyType == typeof(string))
                .First(p => (string)p.GetValue(null) == evaluator.ErrorMessage).Name;
        }

        [Fact]
        public void ListupFormWritesTheRecordsFromTheFirstNumberOn()
        {
            using (var form = Open("ListupCommandForm", "LDEMO"))
            {
                Editor(form, "start").Text = "2";
                var execute = (Button)typeof(ListupCommandForm).GetField("executeButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                execute.PerformClick();
                Pump(() => form.FormStatus == FormStatusType.normalEnd);
                var processor = (ListupCommandFormProcessor)form.CommandFormProcessor;
                Assert.Equal(1, processor.RegularRecordCount);
                Assert.Equal("T\t2\tT\t0\tNone\tT\t0\tOFF\tT\tSECOND\tT\t10.0.0.1",
                    File.ReadAllLines(Path.Combine(ListupCommandFormProcessor.ListupDataDirectoryInfo.FullName, "PBX1", "LDEMO.records.tsv")).Single());

                // The report window opens on the records written.
                ListupReportForm report = Application.OpenForms.OfType<ListupReportForm>().Single();
                try
                {
                    var grid = (DataGridView)typeof(ListupReportForm).GetField("recordsDataGridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(report);
                    Assert.Equal(1, grid.RowCount);
                    Assert.Contains("SECOND", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.FormattedValue)));
                }
                finally
                {
                    report.Close();
                }
            }
        }

        [Fact]
        public void MaintenanceFormRunsItsButtonShowsTheNextPanelAndItsBackgroundProcess()
        {
            using (var form = Open("MaintenanceCommandForm", "MDEMO"))
            {
                Pump(() => Value(form, "/values/variables/background") == "started");
                Assert.Equal("started", Value(form, "/values/variables/background"));
                Assert.False(Editor(form, "name").Parent.Parent.Parent.Visible);

                Editor(form, "no").Text = "2";
                var execute = form.ControlDictionary["/values/controls/EXECUTE"];
                execute.GetType().GetMethod("PerformMainButtonClick").Invoke(execute, null);
                Pump(() => Value(form, "/values/variables/reads") == "1" && Editor(form, "name").Visible);
                Assert.Equal(new[] { "SECOND", "1" }, new[] { Editor(form, "name").Text, Value(form, "/values/variables/reads") });
                Assert.True(Editor(form, "name").Visible);
            }
        }

        private static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string name)
        {
            return items.OfType<ToolStripMenuItem>().Select(item => item.Name == name ? item : MenuItem(item.DropDownItems, name)).FirstOrDefault(item => item != null);
        }

        [Fact]
        public void FormMenusSwitchShortAndLongLabelsAndShowTheHelpOfTheCommand()
        {
            using (var form = Open("AssignCommandForm", "DEMO"))
            {
                IControl number = form.ControlDictionary["/values/controls/no"];
                string shortLabel = number.LabelText;
                MenuItem(form.MainMenuStrip.Items, "switchDisplayFormMenuItem").PerformClick();
                Assert.Equal(new[] { "NO", "Number" }, new[] { shortLabel, number.LabelText });

                MenuItem(form.MainMenuStrip.Items, "helpMenuItem").PerformClick();
                var help = (RichTextBox)typeof(CommandForm).GetField("helpContentTextBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                Assert.True(form.ShowHelp && help.Visible);
                Assert.Equal("Assigns, changes or deletes a demo record.", help.Lines[0].Trim());
            }
        }

        [Fact]
        public void FormMenusCopyAndSaveTheValuesAndViewTheOpLog()
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0", "OpLogPath", Path.Combine(Path.GetTempPath(), "engineOpLog"));
            using (var form = Open("AssignCommandForm", "DEMO"))
            {
                Editor(form, "no").Text = "2";
                Click(form, "GET", () => form.FormStatus == FormStatusType.assigned);

                // Copy: the form, the PBX and each control's label and value, one a line.
                MenuItem(form.MainMenuStrip.Items, "copyValuesToClipBoardToolStripMenuItem").PerformClick();
                string[] copied = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.EndsWith("\tPBX1", copied[0]);
                Assert.Contains(copied, line => line.Contains("SECOND"));

                // Save: typed into the save dialog as a .csv name, the same lines are written as CSV.
                string saved = Path.Combine(Path.GetTempPath(), "engineValues.csv");
                File.Delete(saved);
                using (new DialogAnswerer(dialog =>
                {
                    Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = saved;
                    Descendants(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                }))
                {
                    MenuItem(form.MainMenuStrip.Items, "saveValuesToFileToolStripMenuItem").PerformClick();
                }
                string[] lines = File.ReadAllLines(saved);
                Assert.Equal(copied.Length, lines.Length);
                Assert.Equal(copied.Skip(1).Select(line => "\"\t" + line.Replace("\t", "\",\"\t") + "\""), lines.Skip(1));

                // View the op log (the get above wrote it): the stand-in hands it to the desktop's opener (xdg-open under Mono).
                // Where that can't start, ViewOpLog returns false, which the form lets pass
                // without a message (a message box would block this click).
                Assert.Contains("DEMO Get DEMO_1.xml [admin]", File.ReadAllText(Path.Combine(Path.GetTempPath(), "engineOpLog", "PBX1Op.log"), System.Text.Encoding.GetEncoding(1252)));
                MenuItem(form.MainMenuStrip.Items, "OpLogMenuItem").PerformClick();
            }
        }

        [Fact]
        public void DebugToolsStopAtBreakpointsSetNodeValuesShowTheXmlAndTheFailureOfAProcess()
        {
            MainForm.IsDebugFunctionEnabled = true;
            try
            {
                using (var form = Open("AssignCommandForm", "DEMO"))
                {
                    Assert.True(MenuItem(form.MainMenuStrip.Items, "debugToolStripMenuItem").Available);

                    // A process that fails (a setNodeValue whose target the UI XML misnames) shows the exception form,
                    // whose "UI XML" button shows the failing element in the XPath test window.
                    var failing = (XmlElement)form.CommandFormProcessor.UiXml.SelectSingleNode("//getButton//when/setNodeValue");
                    failing.SetAttribute("select", "/values/controls/missing");
                    string shown = null;
                    using (new DialogAnswerer(dialog =>
                    {
                        Descendants(dialog).OfType<Button>().First(b => b.Name == "showUiXmlButton").PerformClick();
                        Form viewer = dialog.OwnedForms.Single();
                        var marked = (XPathTest.XmlElementTreeNode)((TreeView)typeof(XPathTest.XPathTestForm).GetField("elementTreeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer)).SelectedNode;
                        shown = dialog.GetType().Name + ": " + Descendants(dialog).OfType<RichTextBox>().First().Lines[0] + " | " + viewer.Text + ": " + marked.XmlElement.OuterXml;
                        dialog.Close();
                    }))
                    {
                        Editor(form, "no").Text = "1";
                        Click(form, "GET", () => shown != null);
                    }
                    Assert.Equal("ExceptionForm: " + string.Format(ResourceText("Process_AttributeTargetNotFound"), "select") + " | XPathTestForm UI: " + failing.OuterXml, shown);
                    failing.SetAttribute("select", "/values/controls/kind");

                    // Breakpoints on (as the test build's debug menu turns them on): the debug form comes up before the
                    // first step; Step stops there; a breakpoint set in its UI tree on an element that can hold one (as
                    // the UI file marks it) stops there after Continue. Each stop shows the values in XPathTest's XPath test, enabled.
                    var choose = (XmlElement)form.CommandFormProcessor.UiXml.SelectSingleNode("//getButton//choose");
                    choose.SetAttribute("debug.breakEnabled", "false");
                    var seen = new List<string>();
                    CommandProcessor.BreakpointEnabled = true;
                    try
                    {
                        using (new DialogAnswerer(dialog =>
                        {
                            var tree = (TreeView)typeof(DebugForm).GetField("uiTreeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                            seen.Add(dialog.Text + " | " + tree.SelectedNode.Text + " | " + Descendants(dialog).OfType<XPathTest.XPathTestForm>().Count(f => f.Enabled));
                            ToolStripItem[] tools = Descendants(dialog).OfType<ToolStrip>().First(t => !(t is MenuStrip)).Items.Cast<ToolStripItem>().ToArray();
                            if (seen.Count == 2)
                            {
                                Func<TreeNodeCollection, TreeNode> find = null;
                                find = nodes => nodes.Cast<TreeNode>().Select(n => n.Tag == choose ? n : find(n.Nodes)).FirstOrDefault(n => n != null);
                                tree.SelectedNode = find(tree.Nodes);
                                tools.First(i => i.Text.StartsWith("Break")).PerformClick();
                            }
                            tools.First(i => i.Text.StartsWith(seen.Count == 1 ? "Step" : "Continue")).PerformClick();
                        }))
                        {
                            Editor(form, "no").Text = "1";
                            Click(form, "GET", () => form.FormStatus == FormStatusType.assigned);
                        }
                    }
                    finally
                    {
                        CommandProcessor.BreakpointEnabled = false;
                    }
                    Assert.Equal(new[] { "DEMO DebugBreakpointForm : Breakpoint settings | sendSignal | 1", "DEMO DebugBreakpointForm : Breaking in sendSignal | sendSignal | 1",
                        "DEMO DebugBreakpointForm : Breaking in choose | choose | 1" }, seen);
                    Assert.Equal("true", choose.GetAttribute("debug.breakEnabled"));

                    // Set node value: a path and a value typed, then Execute.
                    using (new DialogAnswerer(dialog =>
                    {
                        TextBox[] boxes = Descendants(dialog).OfType<TextBox>().ToArray();
                        boxes[0].Text = "/values/controls/name";
                        boxes[1].Text = "'DEBUGGED'";
                        Descendants(dialog).OfType<Button>().First(b => b.Text == "&Execute").PerformClick();
                    }))
                    {
                        MenuItem(form.MainMenuStrip.Items, "setNodeValueToolStripMenuItem").PerformClick();
                    }
                    Assert.Equal("DEBUGGED", Value(form, "/values/controls/name"));

                    // The values, UI and resource XML open in the XPath test window of XPathTest.
                    foreach (string item in new[] { "openValuesXmlWithXPathTestFormMenuItem", "openUiXmlWithXPathTestFormMenuItem", "openResourceXmlWithXPathTestFormMenuItem" })
                    {
                        MenuItem(form.MainMenuStrip.Items, item).PerformClick();
                    }
                    Assert.Equal(new[] { "DEMO <values> XPathTestForm", "DEMO <UI> XPathTestForm", "DEMO <resource> XPathTestForm" },
                        Application.OpenForms.OfType<XPathTest.XPathTestForm>().Select(f => f.Text).ToArray());
                    // They close with the command form.
                    form.Close();
                    Assert.Empty(Application.OpenForms.OfType<XPathTest.XPathTestForm>());
                }
            }
            finally
            {
                MainForm.IsDebugFunctionEnabled = false;
            }
        }

        /// <summary>An evaluator of XMAT (internal class) on one value element of a values document.</summary>
        private static Evaluator NewEvaluator(string className, XmlElement element)
        {
            Type type = typeof(Evaluator).Assembly.GetType("XMAT.CommandProcessors." + className);
            return (Evaluator)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { element, element, element }, null);
        }

        private static string SetValue(Evaluator evaluator, string value)
        {
            ValidateResult result = evaluator.SetValue(value);
            return result.IsError ? (result.IsDynamicValidationError ? "dynamic: " : "") + result.Message : "ok";
        }

        [Fact]
        public void EvaluatorsCheckRangesAgainstTheControlAndThePbxAndKeepTheirPartialValues()
        {
            var values = new XmlDocument();
            values.LoadXml("<values><loginPbxData><rt min='1' max='200'/></loginPbxData><controls>" +
                "<rt omissible='false'/><ip all0Valid='false' omissible='false'/><mask min='8' max='30' omissible='false'/></controls></values>");
            Func<string, XmlElement> control = name => (XmlElement)values.SelectSingleNode("/values/controls/" + name);

            // A route is 1..899 by the UI and 1..200 on this PBX: above 200 it is kept but flagged as refused by the PBX.
            Evaluator rt = NewEvaluator("RtEvaluator", control("rt"));
            Assert.Equal(new[] { "ok", "dynamic: " + ResourceText("InvalidValueBySystemData"), ResourceText("TooLargerThanMaximum") },
                new[] { SetValue(rt, "150"), SetValue(rt, "300"), SetValue(rt, "900") });

            // An IPv4 address keeps its octets; 0.0.0.0 is refused here, a fifth octet is no address.
            Evaluator ip = NewEvaluator("IpAddressEvaluator", control("ip"));
            Assert.Equal(new[] { "ok", ResourceText("IpAddressAll0IsInvalid"), ResourceText("InvalidCharacterOrFormat") },
                new[] { SetValue(ip, "192.168.0.10"), SetValue(ip, "0.0.0.0"), SetValue(ip, "1.2.3.4.5") });
            Assert.Equal("192 10", control("ip").GetAttribute("addressOctet1") + " " + control("ip").GetAttribute("addressOctet4"));

            // A subnet mask starts at its widest length, shows the dotted mask, and takes a dotted mask of contiguous ones.
            Evaluator mask = NewEvaluator("SubnetMaskEvaluator", control("mask"));
            Assert.Equal("/30(255.255.255.252)", mask.GetDisplayValue());
            Assert.Equal(new[] { "ok", ResourceText("InvalidValue") },
                new[] { mask.SetAttribute("address", "255.255.240.0").IsError ? "error" : "ok", mask.SetAttribute("address", "255.0.255.0").Message });
            Assert.Equal("20 255.255.240.0", mask.Value + " " + control("mask").GetAttribute("address"));
        }

        private static string ResourceText(string name)
        {
            return (string)typeof(Evaluator).Assembly.GetType("XMAT.Properties.Resources")
                .GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }
    }
}
