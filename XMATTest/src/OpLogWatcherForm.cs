/*
 * Shows a live tail of an operation log file in a read-only rich text box. The constructor finds
 * the file from a registry directory and the alias, and opens it at its end so that only text
 * written later appears. The Shown handler starts a background worker that polls every 500 ms and
 * uses Invoke to read and append on the UI thread. If the file disappears, the form reports it and
 * closes. Closing requests cancellation and closes the reader.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using XMAT.CommandForms;

namespace XMAT_Test
{
    public partial class OpLogWatcherForm : Form
    {
        /// <summary>
        /// Created in code and added without a cell, so it fills the free row 0 (the 100% row); the
        /// designer put the button bar in row 1.
        /// </summary>
        private readonly XMAT.CommandForms.XRichTextBox logRichTextBox;
        private readonly System.IO.FileInfo opLogFileInfo;
        /// <summary>
        /// Null when the file did not exist at construction, which is why FormClosing checks it.
        /// </summary>
        private readonly System.IO.StreamReader logFileStreamReader;
        private readonly System.ComponentModel.BackgroundWorker opLogFileWatchWorker;

        public OpLogWatcherForm(string aliasName)
        {
            this.InitializeComponent();
            ControlUtil.RegisterXmatCommonBehaviorEventHandlerToContols(this.tableLayoutPanel);

            this.Text += " : " + aliasName;
            this.logRichTextBox = new XMAT.CommandForms.XRichTextBox();
            this.logRichTextBox.Dock = DockStyle.Fill;
            this.logRichTextBox.ReadOnly = true;
            this.logRichTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.logRichTextBox.WordWrap = false;
            this.logRichTextBox.BorderStyle = BorderStyle.None;
            // ja-JP gets a Japanese monospace font, other cultures get Courier New, both at 9 pt.
            this.logRichTextBox.Font = new System.Drawing.Font(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? "ＭＳ ゴシック" : "Courier New", 9);
            this.logRichTextBox.LanguageOption = RichTextBoxLanguageOptions.AutoFontSizeAdjust;
            this.tableLayoutPanel.Controls.Add(this.logRichTextBox);

            // If the OpLogPath value is absent, GetValue returns the null default and
            // DirectoryInfo throws. Example: alias "A1" gives "A1Op.log" in that directory.
            this.opLogFileInfo = new FileInfo(Path.Combine(new DirectoryInfo((string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CALTETIX\IMXMAT\1.0", "OpLogPath", null)).FullName, string.Format("{0}Op.log", aliasName)));
            if (opLogFileInfo.Exists)
            {
                // Sharing Write and Delete lets another process keep appending to the file, and
                // delete it, while it is held open here.
                var fileStream = new System.IO.FileStream(opLogFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete);
                // Starting at the end skips the existing contents.
                fileStream.Seek(0, SeekOrigin.End);
                // Code page 932 (Shift-JIS) for ja-JP, 1252 otherwise.
                this.logFileStreamReader = new StreamReader(fileStream, Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.Name == "ja-JP" ? 932 : 1252));
            }
            this.opLogFileWatchWorker = new System.ComponentModel.BackgroundWorker();
            // Required for the CancelAsync call in FormClosing.
            this.opLogFileWatchWorker.WorkerSupportsCancellation = true;
        }

        private void OpLogWatcherForm_Shown(object sender, EventArgs e)
        {
            // Attached in Shown, when the window handle exists, which Invoke needs.
            this.opLogFileWatchWorker.DoWork += (sender2, e2) =>
            {
                while (!this.IsDisposed && !this.opLogFileWatchWorker.CancellationPending)
                {
                    // FileInfo caches Exists, so it must be refreshed on each pass to notice
                    // deletion.
                    this.opLogFileInfo.Refresh();
                    if (!opLogFileInfo.Exists)
                    {
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.quit();  // Main Form Thread 上で実行する
                        }));
                        // Ends the worker once quit has run.
                        return;
                    }
                    if (!this.logFileStreamReader.EndOfStream)
                    {
                        this.Invoke((MethodInvoker)(() =>
                        {
                            // ReadToEnd advances the stream position, so the next poll gets only
                            // newer text.
                            this.logRichTextBox.AppendText(this.logFileStreamReader.ReadToEnd());
                            if (this.tailCheckBox.Checked)
                            {
                                // Moving the caret to the last character and scrolling keeps the
                                // newest text visible, but only while Tail is checked.
                                this.logRichTextBox.Select(this.logRichTextBox.TextLength - 1, 0);
                                this.logRichTextBox.ScrollToCaret();
                            }
                        }));
                    }
                    Thread.Sleep(500);
                }
            };
            this.opLogFileWatchWorker.RunWorkerAsync();
            this.logRichTextBox.Select();
        }

        private void quit()
        {
            MessageBox.Show("It quits because the object log file was not found.");
            // Close raises FormClosing, which stops the worker and closes the reader.
            this.Close();
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            this.logRichTextBox.Clear();
        }

        private void OpLogWatcherForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.opLogFileWatchWorker != null)
            {
                // Only sets CancellationPending; the loop sees it at its next check, up to about
                // 500 ms later.
                opLogFileWatchWorker.CancelAsync();
            }
            if (this.logFileStreamReader != null)
            {
                this.logFileStreamReader.Close();
            }
        }

        private void topMostCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.TopMost = this.topMostCheckBox.Checked;
        }
    }
}
