/*
 * Tests XMAT's list-up report window against a small data set that OpenForm writes to a new
 * temporary folder: column definitions in XML, tab-separated records, and a binary index of each
 * record's byte offset. The tests reach private controls and internal Properties classes by
 * reflection and act through them as a user would: moving between records, searching, hiding
 * columns, exporting and closing. Export answers the export settings dialog through DialogDriver,
 * then pumps messages until the export ends. OpenForm stores its folder in the static dir, which
 * Export reuses, so Export must follow OpenForm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using XMAT.CommandForms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The list-up report window of XMAT, opened on records made here (listupData.xml, records.tsv,
    /// recordPositions.dat) and driven through its controls.
    /// </summary>
    public class ListupReportFormTests
    {
        /// <summary>
        /// Designer controls are private instance fields; this throws when no field has that name.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The folder of the last OpenForm call; xUnit runs a class's tests one at a time, so one
        /// static field is enough.
        /// </summary>
        private static string dir;

        /// <summary>The internal XMAT.Properties.Resources and Settings, read through reflection.</summary>
        private static object Property(string typeName, string name, object owner = null)
        {
            Type type = typeof(ListupReportForm).Assembly.GetType(typeName);
            // Static properties such as Default are read with a null owner; instance properties
            // need one.
            return type.GetProperty(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Three records of: key dec, select (raw+display), text, group/checkBox, grid of 2 rows.</summary>
        internal static ListupReportForm OpenForm(int extraRecordCount = 0)
        {
            // A new folder for each call, so each export's out folder starts empty.
            dir = Path.Combine(Path.GetTempPath(), "lrf" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The records count must equal the lines written below, 3 + extraRecordCount. The
            // columns are the key No, a select Kind, a text Name, a group Grp with a Flag check
            // box, and a grid G of two rows of Val.
            File.WriteAllText(Path.Combine(dir, "listupData.xml"), @"<listupData name='LSTX' description='Test list' inihbitBatchExport='false' assignCommandName='ASGX' batchSystemType='S' batchVersion='1'>
<key><no controlType='dec' visible='true' shortNameLabelText='No'>1</no></key><status>Normal end</status><dateTime start='2026/12/13 10:00:00' timeSpan='00:00:01'/>
<loginPbxData accountName='acct' officeName='office'/><records count='" + (3 + extraRecordCount) + @"'/>
<columns pageViewType='tableView' pageOrientation='landscape'>
<keyColumns><no controlType='dec' visible='true' shortNameLabelText='No' regularNameLabelText='Number'/></keyColumns>
<nonKeyColumns><kind controlType='select' visible='true' shortNameLabelText='Kind' regularNameLabelText='Kind'/><name controlType='text' visible='true' shortNameLabelText='Name' regularNameLabelText='Name'/>
<grp controlType='group' visible='true' shortNameLabelText='Grp' regularNameLabelText='Group'><flag controlType='checkBox' visible='true' shortNameLabelText='Flag' regularNameLabelText='Flag'/></grp>
<g controlType='grid' visible='true' maxRowCount='2' shortNameLabelText='G' regularNameLabelText='Grid'><columns><val controlType='dec' visible='true' shortNameLabelText='Val' regularNameLabelText='Value'/></columns><rows/></g>
</nonKeyColumns></columns></listupData>");
            var positions = new List<long>();
            var records = new StringBuilder();
            long position = 0;
            // Every value follows a T/F visibility flag. The select and check box columns carry a
            // raw and a display value, and the group, the grid and each grid row have a flag of
            // their own. The first record's second grid row is flagged F, so its cell shows empty.
            foreach (string line in new[] {
                "T\t1\tT\t0\tA\tT\talpha\tT\tT\t1\tOn\tT\tT\t10\tF\t",
                "T\t2\tT\t1\tB\tT\tbeta\tT\tT\t0\tOff\tT\tT\t20\tT\t21",
                "T\t3\tT\t0\tA\tT\tgamma\tT\tT\t1\tOn\tT\tF\t\tF\t" }.Concat(Enumerable.Repeat("T\t9\tT\t0\tA\tT\tmore\tT\tT\t1\tOn\tT\tF\t\tF\t", extraRecordCount)))
            {
                // The offset at which this line starts, taken before the line is counted.
                positions.Add(position);
                records.Append(line).Append(Environment.NewLine);
                // Counts UTF-8 bytes including the newline, e.g. the first line has 36 ASCII
                // characters, so the second record starts at 37 with "\n" or at 38 with "\r\n".
                position += Encoding.UTF8.GetByteCount(line + Environment.NewLine);
            }
            // Written without a BOM, so offset 0 is the first byte of the first record, as the
            // offsets assume.
            File.WriteAllText(Path.Combine(dir, "records.tsv"), records.ToString(), new UTF8Encoding(false));
            using (var writer = new BinaryWriter(File.Create(Path.Combine(dir, "recordPositions.dat"))))
            {
                // Each offset is written as an 8-byte long, in record order.
                positions.ForEach(writer.Write);
            }
            var form = new ListupReportForm("LSTX", new ListupReportFiles(new FileInfo(Path.Combine(dir, "listupData.xml")),
                new FileInfo(Path.Combine(dir, "records.tsv")), new FileInfo(Path.Combine(dir, "recordPositions.dat")), null, null));
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void RecordsGridShowsTheRecordsMovesAndShowsOrHidesColumns()
        {
            using (var form = OpenForm())
            {
                var grid = Field<DataGridView>(form, "recordsDataGridView");
                // Tooltips hold the regular names, with the group or grid first and a newline
                // before the column; grid columns are numbered by row, [1] and [2].
                Assert.Equal("Number,Kind,Name,Group/Flag,Grid/Value[1],Grid/Value[2]", string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.ToolTipText.Replace("\n", "/"))));
                Assert.Equal(3, grid.RowCount);
                // Row 1 is the second record, showing the display values B and Off, not the raw 1
                // and 0.
                Assert.Equal(new object[] { "2", "B", "beta", "Off", "20", "21" }, Enumerable.Range(0, 6).Select(c => grid[c, 1].Value));
                Assert.Equal("", grid[5, 0].Value);     // visible flag F

                grid.CurrentCell = grid[0, 0];
                var number = Field<NumericUpDown>(form, "currentRowIndexNumericUpDown");
                Field<Button>(form, "moveNextButton").PerformClick();
                Assert.Equal(1, grid.CurrentCell.RowIndex);
                // The number box is 1-based: row index 1 shows 2, and setting it to 3 selects row
                // index 2.
                Assert.Equal(2, number.Value);
                Field<Button>(form, "moveLastButton").PerformClick();
                Assert.Equal(2, grid.CurrentCell.RowIndex);
                Field<Button>(form, "movePreviousButton").PerformClick();
                Assert.Equal(1, grid.CurrentCell.RowIndex);
                Field<Button>(form, "moveFirstButton").PerformClick();
                Assert.Equal(0, grid.CurrentCell.RowIndex);
                number.Value = 3;
                Assert.Equal(2, grid.CurrentCell.RowIndex);

                grid.Columns[2].Width = 300;
                Field<ToolStripMenuItem>(form, "resizeRecordColumnsToolStripMenuItem").PerformClick();
                // Resizing shrinks the widened column back towards its content.
                Assert.True(grid.Columns[2].Width < 300);
                Field<ToolStripMenuItem>(form, "autoResizeRecordColumnsToolStripMenuItem").PerformClick();
                Assert.Equal(DataGridViewAutoSizeColumnsMode.DisplayedCells, grid.AutoSizeColumnsMode);

                var root = Field<TreeView>(form, "recordColumnsDisplaySettingsTreeView").Nodes[0];
                // The tree uses the short names.
                Assert.Equal("No,Kind,Name,Grp(Flag),G(Val[1],Val[2])", string.Join(",", root.Nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count == 0 ? "" : "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text)) + ")"))));
                root.Nodes[4].Checked = false;      // the grid node hides both of its columns
                Assert.False(grid.Columns[4].Visible || grid.Columns[5].Visible);
                root.Nodes[4].Nodes[1].Checked = true;
                // Checking one grid row again checks its parent and shows only that row's column.
                Assert.True(grid.Columns[5].Visible && root.Nodes[4].Checked && !grid.Columns[4].Visible);
            }
        }

        [Fact]
        public void FindMovesToTheKeywordBothWaysAndReportsAMissingOne()
        {
            using (var form = OpenForm())
            {
                var grid = Field<DataGridView>(form, "recordsDataGridView");
                var keyword = Field<TextBox>(form, "findKeywordTextBox");
                grid.CurrentCell = grid[0, 0];
                keyword.Text = "gam";
                Field<Button>(form, "searchNextButton").PerformClick();
                // Searching forward from row 0 finds gamma in the Name column, index 2, of row 2.
                Assert.Equal(new[] { 2, 2 }, new[] { grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex });
                keyword.Text = "alp";
                Field<Button>(form, "searchPrevButton").PerformClick();
                // Searching backward from there finds alpha in row 0.
                Assert.Equal(new[] { 2, 0 }, new[] { grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex });

                string message = null;
                keyword.Text = "zzz";
                // Any modal form counts as the not-found message; its control texts are joined and
                // the form is closed.
                using (DialogDriver.OnDialog(f => f.Modal, dialog => { message = string.Join("|", DialogDriver.All(dialog).Select(c => c.Text)); dialog.Close(); }))
                {
                    Field<Button>(form, "searchNextButton").PerformClick();
                }
                Assert.Contains((string)Property("XMAT.Properties.Resources", "Listup_Find_KeywordNotFound"), message);
                // A failed search leaves the current cell where it was.
                Assert.Equal(new[] { 2, 0 }, new[] { grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex });
            }
        }

        /// <summary>Chooses the file type in the export settings dialog and runs the export from the menu.</summary>
        internal static string Export(ListupReportForm form, string fileType, string menuItem = "exportToolStripMenuItem", bool aborts = false)
        {
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            object settings = Property("XMAT.Properties.Settings", "Default");
            // Points the internal settings at out, so the single file found below is this
            // export's.
            settings.GetType().GetProperty("ListupExport_OutputDirectoryPath").SetValue(settings, outDir);
            using (DialogDriver.OnDialog(f => f is ExportSettingsForm, dialog =>
            {
                var fileTypes = Field<ComboBox>(dialog, "fileTypeComboBox");
                // Picks the first entry that starts with fileType, e.g. "CSV".
                fileTypes.SelectedIndex = fileTypes.Items.Cast<string>().ToList().FindIndex(s => s.StartsWith(fileType));
                Field<TextBox>(dialog, "fileNameTextBox").Text = "report";
                ((Button)dialog.AcceptButton).PerformClick();
            }))
            {
                // The click returns once the settings dialog has closed; the export itself may
                // still be running.
                Field<ToolStripMenuItem>(form, menuItem).PerformClick();
            }
            var abort = Field<ToolStripDropDownButton>(form, "abortExportingToolStripButton");
            if (aborts)
            {
                abort.PerformClick();
            }
            // While the abort button is visible the export counts as running; messages are pumped
            // for up to 20 seconds so its progress reaches the form.
            for (DateTime until = DateTime.Now.AddSeconds(20); abort.Visible && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            {
                Application.DoEvents();
            }
            // Single throws unless exactly one file was written.
            return Directory.GetFiles(outDir).Single();
        }

        [Theory]
        [InlineData("CSV", "\"\t2\",\"\tB\",\"\tbeta\",\"\tOff\",\"\t20\",\"\t21\"")]
        [InlineData("Batch", "2\t1\tbeta\t0\t20\t21")]
        [InlineData("Operation", "beta")]
        public void ExportWritesTheRecordsInTheChosenFormat(string fileType, string expected)
        {
            using (var form = OpenForm())
            {
                string file = Export(form, fileType);
                Assert.Equal((string)Property("XMAT.Properties.Resources", "ExportStatusDone"), Field<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
                // The Batch file is read as UTF-16.
                string text = fileType == "Batch" ? File.ReadAllText(file, Encoding.Unicode) : File.ReadAllText(file);
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public void ExportedDataPackageOpensAsAReportWindowAgain()
        {
            string file;
            using (var form = OpenForm())
            {
                file = Export(form, "Data");
            }
            // The Data export is a package that the form's package constructor opens again.
            using (var package = System.IO.Packaging.Package.Open(file, FileMode.Open))
            using (var reopened = new ListupReportForm(package))
            {
                reopened.Show();
                var grid = Field<DataGridView>(reopened, "recordsDataGridView");
                Assert.Equal("LSTX", reopened.CommandName);
                Assert.Equal(new object[] { "3", "A", "gamma" }, Enumerable.Range(0, 3).Select(c => grid[c, 2].Value));
            }
        }

        [Fact]
        public void AbortStopsTheExport()
        {
            // 30000 extra records keep the export running long enough for the abort to take
            // effect.
            using (var form = OpenForm(30000))
            {
                string file = Export(form, "CSV", aborts: true);
                Assert.Equal((string)Property("XMAT.Properties.Resources", "ExportStatusAborted"), Field<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
                // Fewer lines than records show that it stopped early.
                Assert.True(File.ReadAllLines(file).Length < 30000);
            }
        }

        [Fact]
        public void ExportAndOpenWritesTheFileThenHandsItToTheDesktopsOpener()
        {
            using (var form = OpenForm())
            {
                // A stand-in xdg-open first on PATH writes down the path that it was given; an error box is closed.
                string opener = Path.Combine(dir, "xdg-open"), opened = opener + ".txt", path = Environment.GetEnvironmentVariable("PATH");
                // Writes to a temporary name and then renames, so the test never reads a
                // half-written file.
                File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" > \"{opened}.tmp\" && mv \"{opened}.tmp\" \"{opened}\"\n");
                // The script must be executable, which needs chmod on a Unix system.
                System.Diagnostics.Process.Start("chmod", $"+x \"{opener}\"").WaitForExit();
                // Put first on PATH, so this opener is found before any other.
                Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
                try
                {
                    // The settings dialog is left to Export; any other modal form is closed.
                    using (DialogDriver.OnDialog(f => f.Modal && !(f is ExportSettingsForm), dialog => dialog.Close()))
                    {
                        string file = Export(form, "CSV", "exportAndOpenFileToolStripMenuItem");
                        // The opener runs as a separate process, so its output is awaited for up
                        // to 5 seconds.
                        for (DateTime until = DateTime.Now.AddSeconds(5); !File.Exists(opened) && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                        {
                            Application.DoEvents();
                        }
                        // echo appends a newline, which is trimmed before comparing.
                        Assert.Equal(file, File.ReadAllText(opened).TrimEnd('\n'));
                    }
                }
                finally
                {
                    // PATH is restored even when an assert fails.
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }

        [Fact]
        public void CloseSavesTheWindowSizeUnderItsSettingsId()
        {
            using (var form = OpenForm())
            {
                // The item that MainForm.AppendChildItemToManage makes for each child window.
                Type itemType = typeof(XMAT.MainForm).GetNestedTypes(BindingFlags.NonPublic).Single(t => t.Name == "ChildFormWindowListViewItem");
                // The item is created only for what its constructor does to the form, with the
                // form and its Name as arguments; the result is discarded.
                Activator.CreateInstance(itemType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { form, form.Name }, null);
                form.Size = new System.Drawing.Size(777, 555);
                Application.DoEvents();
                // The close item is looked for among the drop-down items of the top-level menus.
                form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(item => item.DropDownItems.OfType<ToolStripMenuItem>()).First(item => item.Name == "closeToolStripMenuItem").PerformClick();
                Assert.True(form.IsDisposed);
                // The settings file is named after the command name followed by " Listup Report".
                string settingsFile = Path.Combine(Application.LocalUserAppDataPath, "ChildFormSettings", "LSTX Listup Report.xml");
                Assert.Contains("width=\"777\"", File.ReadAllText(settingsFile));
            }
        }
    }
}
