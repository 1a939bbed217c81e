// Stand-in for the log browser of another program (LogBrowser.exe, not part of this project): a window that lists
// the log files of one PBX: the detailed logs in Log\<PBX name> beside the program, the command log <PBX name>.txt
// in the system folder, and the op log <PBX name>Op.log in the folder of the registry value OpLogPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LogBrowser
{
    public class LogBrowserForm : Form
    {
        private readonly string pbxName;
        private readonly ListView listView = new ListView();

        public LogBrowserForm(string pbxName)
        {
            this.pbxName = pbxName;
            this.Text = "Log Browser : " + pbxName;
            this.Size = new System.Drawing.Size(720, 400);
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.Columns.Add("Name", 200);
            this.listView.Columns.Add("Size", 80, HorizontalAlignment.Right);
            this.listView.Columns.Add("Modified", 140);
            this.listView.Columns.Add("Folder", 280);
            this.Controls.Add(this.listView);
            this.KeyPreview = true;
            // F5 reads the folders again.
            this.KeyDown += (sender, e) => { if (e.KeyCode == Keys.F5) this.listLogFiles(); };
            this.listLogFiles();
        }

        /// <summary>The PBX's log files that exist now, newest first.</summary>
        private List<FileInfo> getLogFiles()
        {
            var files = new List<FileInfo>();
            var logDirectory = new DirectoryInfo(Path.Combine(Path.Combine(Application.StartupPath, "Log"), this.pbxName));
            if (logDirectory.Exists)
            {
                files.AddRange(logDirectory.GetFiles("*", SearchOption.AllDirectories));
            }
            var commandLog = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), this.pbxName + ".txt"));
            if (this.pbxName.Length > 0 && commandLog.Exists)
            {
                files.Add(commandLog);
            }
            var opLogPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0", "OpLogPath", null);
            if (opLogPath != null && File.Exists(Path.Combine(opLogPath, this.pbxName + "Op.log")))
            {
                files.Add(new FileInfo(Path.Combine(opLogPath, this.pbxName + "Op.log")));
            }
            files.Sort((a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime));
            return files;
        }

        private void listLogFiles()
        {
            this.listView.BeginUpdate();
            this.listView.Items.Clear();
            foreach (FileInfo file in this.getLogFiles())
            {
                this.listView.Items.Add(new ListViewItem(new[] {
                    file.Name, file.Length.ToString("#,0"), file.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss"), file.DirectoryName }));
            }
            this.listView.EndUpdate();
        }
    }
}
