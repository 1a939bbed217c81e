/*
 * Drives the export form of ExportDataForAnalysis end to end against a fixed tree of sample log
 * files. ExportDataForAnalysisFolders is one instance shared by every test of the class through
 * xUnit's class fixture. It writes the files, points the registry value OpLogPath at an install
 * folder and makes the temporary root the working directory, and its Dispose undoes all three.
 * Each test opens the form, moves from the consent page to the options page by clicking named
 * buttons, and then checks lists and check boxes. An export is answered from a WinForms timer,
 * because the click blocks until its modal dialogs close, and the package it writes is opened with
 * System.IO.Packaging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using ExportDataForAnalysis;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The folders of one run of ExportDataForAnalysis: a standard folder ("SV9500 PCPro(User Mode)" in the working folder, as
    /// ProgramFilesX86 is "" under Mono) with two accounts, the command-interface log "PBX1.txt" in the working
    /// folder, and an install folder named by the registry value OpLogPath with one account and Bin\version.
    /// CollectionFileInfo reads them once (static ctor), so they are set up before the first form.
    /// </summary>
    public sealed class ExportDataForAnalysisFolders : IDisposable
    {
        /// <summary>
        /// Full key path for Registry.GetValue and SetValue; Dispose opens the same key by its
        /// subpath below LocalMachine.
        /// </summary>
        const string RegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0";
        /// <summary>
        /// A new name for each fixture, so runs cannot collide; the "N" format gives 32 hex digits
        /// without hyphens. Everything the fixture creates lies below this folder, so one recursive
        /// delete removes it all.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "export003-" + Guid.NewGuid().ToString("N"));
        public string Install => Path.Combine(Root, "inst");
        /// <summary>
        /// The field initializer runs before the constructor body changes the working directory, so
        /// this holds the caller's directory for Dispose.
        /// </summary>
        readonly string oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Null when OpLogPath did not exist; Dispose then deletes the value instead of restoring
        /// it.
        /// </summary>
        readonly object oldOpLogPath;

        public ExportDataForAnalysisFolders()
        {
            var std = "SV9500 PCPro(User Mode)";
            // The paths are relative to Root. PBX1 has files in most categories, PBX2 has only an
            // operation log, and PBX3 exists only in the install folder, so the tests can tell
            // accounts and folders apart.
            foreach (var file in new[] { std + "/Log/PBX1/general.log", std + "/Log/PBX1/ui.log", std + "/Log/exception.log",
                std + "/IMXMAT/OpLog/PBX1Op.log", std + "/IMXMAT/OpLog/PBX1Scan.log", std + "/IMXMAT/OpLog/PBX2Op.log",
                std + "/IMXMAT/DB/PbxProfile.mdb", std + "/ListupData/PBX1/l.csv", std + "/IMXMAT/ListupData/Input/PBX1/in.csv",
                std + "/BatchProcessLog/PBX1/sub/b.log", std + "/IMXMAT/Data/PBX1/cmd/c.log", "PBX1.txt",
                "inst/Bin/version", "inst/Log/PBX3/general.log", "inst/IMXMAT/OpLog/PBX3Op.log" })
            {
                var path = Path.Combine(Root, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Each file holds its own relative path, except version, which holds the version
                // text that the export test reads back.
                File.WriteAllText(path, file.EndsWith("version") ? "1.0.0" : file);
            }
            // Mono reads this variable to find where its registry is stored; it is set only when
            // unset, so a location given by the environment wins.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            // Read before it is overwritten, so Dispose can put it back.
            oldOpLogPath = Registry.GetValue(RegKey, "OpLogPath", null);
            Registry.SetValue(RegKey, "OpLogPath", Path.Combine(Install, "IMXMAT", "OpLog"));
            // Done last, because the standard folder and PBX1.txt are looked up relative to the
            // working folder.
            Environment.CurrentDirectory = Root;
        }

        public void Dispose()
        {
            // Restored first, so Root is no longer the working directory when it is deleted below.
            Environment.CurrentDirectory = oldDirectory;
            if (oldOpLogPath != null)
                Registry.SetValue(RegKey, "OpLogPath", oldOpLogPath);
            else
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\IMXMAT\1.0", true))
                    key?.DeleteValue("OpLogPath", false);
            // Also removes any exported packages, and the registry store when MONO_REGISTRY_PATH
            // was pointed inside Root.
            Directory.Delete(Root, true);
        }
    }

    public class ExportDataForAnalysisTests : IClassFixture<ExportDataForAnalysisFolders>
    {
        /// <summary>
        /// The header under which the form groups and packages the standard folder's accounts; it
        /// is not the folder name the fixture creates.
        /// </summary>
        const string Std = "Program Files/SV9500 PCPro(User Mode)";
        readonly ExportDataForAnalysisFolders folders;
        /// <summary>
        /// Every test gets the same fixture instance, so a test that changes the folders must
        /// restore them, as the missing-log test does in its finally block.
        /// </summary>
        public ExportDataForAnalysisTests(ExportDataForAnalysisFolders folders) { this.folders = folders; }

        // As Main starts it.
        static ExportDataForAnalysisForm start()
        {
            var form = new ExportDataForAnalysisForm();
            form.Show();
            // Lets the messages queued by Show, such as Load and layout, run before the test reads
            // any controls.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Searches nested controls too; Single throws unless exactly one control has that name.
        /// </summary>
        static T find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        static void click(Form form, string name) => find<Button>(form, name).PerformClick();

        /// <summary>
        /// Reads the same resource strings the form shows, so the assertions follow its current UI
        /// culture.
        /// </summary>
        static string resource(string name) =>
            new ResourceManager("ExportDataForAnalysis.Properties.Resources", typeof(ExportDataForAnalysisForm).Assembly).GetString(name);

        // Clicks Export and answers its modal dialogs from a timer as a user would: types the file name into the
        // save dialog and presses Save, then reads and closes the message box. Returns its caption and text.
        static (string Caption, string Text) export(Form form, string fileName)
        {
            (string, string) message = (null, null);
            // Tick runs on the UI thread inside the modal loops started by the click, which is the
            // only way to act while PerformClick has not returned.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Every visible form other than the main one counts as a dialog; ToList takes a
                // copy because pressing a button closes a form and changes OpenForms.
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
                {
                    // The save dialog is recognised by an editable ComboBox of exactly that type
                    // that holds the file name; any other form is taken to be the message box.
                    var fileNameBox = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
                    if (fileNameBox != null)
                        fileNameBox.Text = fileName;
                    else
                    {
                        // Stopped before the message box is closed, so no later tick acts after
                        // the export has finished.
                        timer.Stop();
                        // The caption is the form's Text; the body is read from the message box's
                        // private field msgbox_text by reflection.
                        message = (dialog.Text, (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
                    }
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            // Started before the click, because the click does not return until the last dialog is
            // closed.
            timer.Start();
            click(form, "exportButton");
            timer.Dispose();
            // Stays (null, null) when no message box appeared.
            return message;
        }

        [Fact]
        public void DeclineCloses()
        {
            var form = start();
            click(form, "declineButton");
            // Declining disposes the form rather than only hiding it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AgreeShowsTheAccountsByFolderAndTheOptions()
        {
            using (var form = start())
            {
                Assert.False(find<Control>(form, "rightTableLayoutPanel").Visible);
                click(form, "acceptButton");
                Assert.False(find<Control>(form, "leftTableLayoutPanel").Visible);
                Assert.True(find<Control>(form, "rightTableLayoutPanel").Visible);

                var list = find<ListView>(form, "aliasListView");
                // Drops everything up to and including the first separator, e.g.
                // /tmp/export003-x/inst becomes tmp/export003-x/inst.
                var install = folders.Install.Substring(folders.Install.IndexOf(Path.DirectorySeparatorChar) + 1);
                // Two groups, the standard folder first, each listing the account names found in
                // that folder.
                Assert.Equal(new[] { Std + ": PBX1 PBX2", install + ": PBX3" },
                    list.Groups.Cast<ListViewGroup>().Select(g => g.Header + ": " + string.Join(" ", g.Items.Cast<ListViewItem>().Select(i => i.Text))));
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));
                click(form, "uncheckAllButton");
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.False(i.Checked));
                click(form, "checkAllButton");
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));

                foreach (var name in new[] { "pcInformationCheckBox", "connectionAccountCheckBox", "listupDataCheckBox", "individualCommandOpLogCheckBox", "quickProCheckBox" })
                    Assert.True(find<CheckBox>(form, name).Visible && find<CheckBox>(form, name).Checked, name);
            }
        }

        [Fact]
        public void ExportWritesThePartsOfTheCheckedAccounts()
        {
            // Has no extension; the form appends .pad, as the Package.Open call below expects.
            var fileName = Path.Combine(folders.Root, "package");
            using (var form = start())
            {
                click(form, "acceptButton");
                find<CheckBox>(form, "pcInformationCheckBox").Checked = false;
                find<CheckBox>(form, "quickProCheckBox").Checked = false;
                // With PBX2 unchecked, none of its files may appear among the package parts.
                find<ListView>(form, "aliasListView").Items.Cast<ListViewItem>().Single(i => i.Text == "PBX2").Checked = false;

                var message = export(form, fileName);
                // A successful export reports in a box that carries the form's own caption.
                Assert.Equal((form.Text, resource("Message_ExportCompleted")), message);
            }

            var install = folders.Install.Substring(folders.Install.IndexOf(Path.DirectorySeparatorChar) + 1);
            using (var package = Package.Open(fileName + ".pad", FileMode.Open, FileAccess.Read))
            {
                // Parts are unescaped and sorted, because part URIs escape spaces and parentheses
                // and their order is not fixed. Each file goes under its folder header, account
                // and category, e.g. Log/PBX1/general.log becomes PBX1/General/general.log, while
                // the BatchProcessLog file appears nowhere.
                Assert.Equal(new[] { "/version", "/" + Std + "/PbxProfile.mdb", "/" + Std + "/exception.log",
                    "/" + Std + "/PBX1/General/general.log", "/" + Std + "/PBX1/OpLog/PBX1Op.log", "/" + Std + "/PBX1/ScanLog/PBX1Scan.log",
                    "/" + Std + "/PBX1/CommandInterfaceLog/PBX1.txt", "/" + Std + "/PBX1/Listup/in.csv", "/" + Std + "/PBX1/Listup/l.csv",
                    "/" + Std + "/PBX1/IndividualCommandLog/cmd/c.log", "/" + Std + "/PBX1/IndividualUICommandLog/ui.log",
                    "/" + install + "/PBX3/General/general.log", "/" + install + "/PBX3/OpLog/PBX3Op.log" }.OrderBy(s => s),
                    package.GetParts().Select(p => Uri.UnescapeDataString(p.Uri.ToString())).OrderBy(s => s));
                // The version part holds the content of Bin\version unchanged.
                using (var reader = new StreamReader(package.GetPart(new Uri("/version", UriKind.Relative)).GetStream()))
                    Assert.Equal("1.0.0", reader.ReadToEnd());
            }
        }

        [Fact]
        public void ExportWithAMissingLogFolderReportsTheFailure()
        {
            // The install folder's Log directory, which holds PBX3's general.log.
            var log = Path.Combine(folders.Install, "Log");
            using (var form = start())
            {
                click(form, "acceptButton");
                find<CheckBox>(form, "pcInformationCheckBox").Checked = false;
                // Moved after the form has listed the accounts, so PBX3 is still checked and the
                // export reaches a directory that is gone.
                Directory.Move(log, log + ".away");
                try
                {
                    var message = export(form, Path.Combine(folders.Root, "failed"));
                    // A failure uses the resource text as its caption, and the message begins with
                    // the exception's type name.
                    Assert.Equal(resource("Message_FailedInExport"), message.Caption);
                    Assert.StartsWith("DirectoryNotFoundException:", message.Text);
                }
                finally
                {
                    // Put back in finally, because later tests share the same folders.
                    Directory.Move(log + ".away", log);
                }
            }
        }
    }
}
