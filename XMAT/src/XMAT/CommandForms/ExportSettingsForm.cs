/*
 * Collects an output directory, file name prefix, export format and per-file record limit, then
 * turns those choices into output file names and file counts. A static constructor loads positive
 * integer defaults from the settings XML once. Each instance builds the format list and a parallel
 * list of per-format record limits. fileTypeComboBox_SelectedIndexChanged uses that list to cap
 * and reset the records-per-file spinner. When the user clicks execute, the input is validated,
 * existing target files can be confirmed and deleted, and the directory is saved to user settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;
using XMAT.Properties;
using XMAT.CommandProcessors;
using System.Xml;

namespace XMAT.CommandForms
{
    public partial class ExportSettingsForm : Form
    {
        /// <summary>
        /// Built-in defaults; the static constructor replaces each one only when the settings
        /// document holds a positive integer under the matching key.
        /// </summary>
        private static readonly int defaultMaxDegreeOfParallelism = 10;
        private static readonly int defaultMaxPageCountInEachDocumentSequence = 100;
        private static readonly int defaultTableViewMaxRecrodCountInEachFile = 100000;
        private static readonly int defaultFormViewMaxRecrodCountInEachFile = 1000;
        private static readonly int defaultTextViewMaxRecrodCountInEachFile = 1000;
        /// <summary>
        /// Holds one entry per combo item, in the same order. A value of 0 marks a format that is
        /// never split, and for it the spinner limit falls back to exportRecordCount.
        /// </summary>
        private readonly List<int> maxRecordCountInEachFileByFileTypeList;
        /// <summary>
        /// Shared by every instance: written on each selection change and read by the constructor,
        /// which reselects the same item by its display text.
        /// </summary>
        private static String latestSelectedFileTypeText = String.Empty;
        /// <summary>
        /// Stays 0 unless the ListupReportForm constructor sets it; it is used as the limit for
        /// unsplit formats and as the record count in the overwrite check.
        /// </summary>
        private int exportRecordCount;

        /// <summary>
        /// Runs once before first use of the type; if the settings document is null, all built-in
        /// defaults stay as they are.
        /// </summary>
        static ExportSettingsForm()
        {
            XmlDocument settingsDocument = MainForm.PCProSettingsXmlDocument;
            if(settingsDocument != null)
            {
                // The default is returned unless the node is an element whose text parses as an
                // integer greater than zero. For example, text "0", "-5", "abc" or a missing node
                // all give defaultValue.
                Func<string, int, int> getValidInt32 =(xpath, defaultValue) => (settingsDocument.DocumentElement.SelectSingleNode(xpath) is XmlElement element && int.TryParse(element.InnerText, out int value) && (value > 0) ? value : defaultValue);

                ExportSettingsForm.defaultMaxDegreeOfParallelism = getValidInt32("Listup/Export/TaskScheduler.MaxDegreeOfParallelism", ExportSettingsForm.defaultMaxDegreeOfParallelism);
                ExportSettingsForm.defaultMaxPageCountInEachDocumentSequence = getValidInt32("Listup/Export/Xps/MaxPageCountInEachDocumentSequence", ExportSettingsForm.defaultMaxPageCountInEachDocumentSequence);
                ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile = getValidInt32("Listup/Export/Xps/TableView.MaxRecrodCountInEachFile", ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile);
                ExportSettingsForm.defaultFormViewMaxRecrodCountInEachFile = getValidInt32("Listup/Export/Xps/FormView.MaxRecrodCountInEachFile", ExportSettingsForm.defaultFormViewMaxRecrodCountInEachFile);
                ExportSettingsForm.defaultTextViewMaxRecrodCountInEachFile = getValidInt32("Listup/Export/Xps/TextView.MaxRecrodCountInEachFile", ExportSettingsForm.defaultTextViewMaxRecrodCountInEachFile);
            }
        }

        /// <summary>
        /// Any view type other than the three names, including null or empty, gets the table view
        /// limit.
        /// </summary>
        private static int getXpsPageViewTypeMaxRecordCountInFiles(String xpsPageViewType)
        {
            switch(xpsPageViewType)
            {
                case "tableView": return ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile;
                case "formView": return ExportSettingsForm.defaultFormViewMaxRecrodCountInEachFile;
                case "textView": return ExportSettingsForm.defaultTextViewMaxRecrodCountInEachFile;
                default: return ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile;
            }
        }

        public ExportSettingsForm(bool isInhibitBatchExport, String xpsPageViewType)
        {
            this.InitializeComponent();

            // The designer caps these spinners at 99 and 999, and NumericUpDown throws
            // ArgumentOutOfRangeException for a Value above Maximum.
            this.maxDegreeOfParallelismNumericUpDown.Value = ExportSettingsForm.defaultMaxDegreeOfParallelism;
            this.xpsPageCountInFixedDocumentNumericUpDown.Value = ExportSettingsForm.defaultMaxPageCountInEachDocumentSequence;
            this.outputDirectoryContentLabel.Text = Settings.Default.ListupExport_OutputDirectoryPath;

            List<String> fileTypeTextList = new List<String>();
            this.maxRecordCountInEachFileByFileTypeList = new List<int>();
            // This must be read before the selection at 445–451, because that selection raises
            // SelectedIndexChanged, which rewrites Maximum.
            int maximumRecordCountInFile = (int)this.recordsInFileNumericUpDown.Maximum;

            // When batch export is allowed, the batch entry takes index 0, so every later format,
            // and FilterIndex, moves up by one.
            if(!isInhibitBatchExport)
            {
                fileTypeTextList.Add(Resources.Listup_ExportFilter_Batch);
                this.maxRecordCountInEachFileByFileTypeList.Add(maximumRecordCountInFile);
            }
            fileTypeTextList.Add(Resources.Listup_ExportFilter_CSV);
            this.maxRecordCountInEachFileByFileTypeList.Add(maximumRecordCountInFile);
            fileTypeTextList.Add(Resources.Listup_ExportFilter_XPS);
            this.maxRecordCountInEachFileByFileTypeList.Add(ExportSettingsForm.getXpsPageViewTypeMaxRecordCountInFiles(xpsPageViewType));
            fileTypeTextList.Add(Resources.Listup_ExportFilter_OpLog);
            this.maxRecordCountInEachFileByFileTypeList.Add(maximumRecordCountInFile);
            fileTypeTextList.Add(Resources.Listup_ExportFilter_Data);
            this.maxRecordCountInEachFileByFileTypeList.Add(0);

            // The tab-separated and fixed-orientation XPS entries, and the split controls, appear
            // only when the application's product name equals this test value.
            Boolean debugBuildCondition = (Application.ProductName == "PCPro_Test");
            if(debugBuildCondition)
            {
                fileTypeTextList.AddRange(new String[]{
                    "Tab Separated Values(*.txt)|*.txt",
                    "XPS TableView Portrait(*.xps)|*.xps",
                    "XPS TableView Landscape(*.xps)|*.xps",
                    "XPS FormView Portrait(*.xps)|*.xps",
                    "XPS FormView Landscape(*.xps)|*.xps",
                    "XPS TextView Portrait(*.xps)|*.xps",
                    "XPS TextView Landscape(*.xps)|*.xps"});
                // These seven limits pair one-to-one with the seven strings above: tab-separated
                // gets the general maximum, and each portrait/landscape XPS pair gets its view's
                // limit.
                this.maxRecordCountInEachFileByFileTypeList.AddRange(new int[] {
                    maximumRecordCountInFile,
                    ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile,
                    ExportSettingsForm.defaultTableViewMaxRecrodCountInEachFile,
                    ExportSettingsForm.defaultFormViewMaxRecrodCountInEachFile,
                    ExportSettingsForm.defaultFormViewMaxRecrodCountInEachFile,
                    ExportSettingsForm.defaultTextViewMaxRecrodCountInEachFile,
                    ExportSettingsForm.defaultTextViewMaxRecrodCountInEachFile});

                this.splitCheckBox.Visible = true;
                this.splitContentFlowLayoutPanel.Visible = true;
            }

            // The full "label|pattern" strings are kept in Tag so GetExportFileFullName can read
            // the extension. The combo itself shows only the text before the first '|'.
            this.fileTypeComboBox.Tag = fileTypeTextList;
            fileTypeTextList.ForEach(fileTypeString =>
            {
                this.fileTypeComboBox.Items.Add(fileTypeString.Split(new Char[] { '|' }).First());
            });

            // The earlier choice is restored only if this list contains it; for example, it will
            // be missing if batch was chosen before but is now inhibited. Either branch raises
            // SelectedIndexChanged while exportRecordCount is still 0.
            if(this.fileTypeComboBox.Items.IndexOf(latestSelectedFileTypeText) >= 0)
            {
                this.fileTypeComboBox.Text = latestSelectedFileTypeText;
            }
            else
            {
                this.fileTypeComboBox.SelectedIndex = 0;
            }

            // The file name controls are hidden by default, and only the ListupReportForm overload
            // shows them. Their visibility also turns on the name checks in validateInputItems and
            // the overwrite handling in executeButton_Click.
            this.fileNameLabel.Visible = false;
            this.fileNameTextBox.Visible = false;
            this.splitDebugTableLayoutPanel.Visible = debugBuildCondition;
        }

        public ExportSettingsForm(ListupReportForm listupReportForm)
            : this (listupReportForm.IsInhibitBatchExport, listupReportForm.XpsPageViewType)
        {
            this.exportRecordCount = listupReportForm.RecordCount;
            // The handler is rerun now that exportRecordCount is known. Without it, an unsplit
            // format would keep a spinner limit of 0.
            this.fileTypeComboBox_SelectedIndexChanged(this, EventArgs.Empty);
            // On a failed parse, startDateTime is DateTime.MinValue.
            DateTime.TryParse(listupReportForm.DataXmlDocument.DocumentElement.SelectSingleNode(string.Format("{0}/@{1}", "dateTime", "start")).InnerText, out DateTime startDateTime);
            // The data document must contain a dateTime element with a start attribute and a
            // loginPbxData element with an accountName attribute. Otherwise a null node is
            // dereferenced and a NullReferenceException is thrown.
            this.fileNameTextBox.Text = CommandProcessor.GetFileNameFrom(listupReportForm.DataXmlDocument.DocumentElement.SelectSingleNode("loginPbxData").Attributes["accountName"].InnerText, listupReportForm.CommandName, startDateTime);
            this.fileNameLabel.Visible = true;
            this.fileNameTextBox.Visible = true;
        }

        private String directoryPath
        {
            get
            {
                return this.outputDirectoryContentLabel.Text;
            }
        }

        /// <summary>
        /// Returns the selected position plus one. With batch allowed, CSV is 2; with batch
        /// inhibited, CSV is 1.
        /// </summary>
        public int FilterIndex
        {
            get
            {
                return this.fileTypeComboBox.SelectedIndex + 1;
            }
        }
        
        /// <summary>
        /// Compares the shown label, which is the text before '|', as a prefix of the full batch
        /// filter string.
        /// </summary>
        public Boolean IsBatchFormatSelected
        {
            get
            {
                return Resources.Listup_ExportFilter_Batch.StartsWith(this.fileTypeComboBox.Text);
            }
        }

        public String FileNamePrefix
        {
            get
            {
                return this.fileNameTextBox.Text;
            }
        }

        public int MaxDegreeOfParallelism
        {
            get
            {
                return (int)this.maxDegreeOfParallelismNumericUpDown.Value;
            }
        }

        public int XpsPageCountInDocumentSequence
        {
            get
            {
                return (int)this.xpsPageCountInFixedDocumentNumericUpDown.Value;
            }
        }

        /// <summary>
        /// With splitting off, this returns the spinner's current Maximum, which the selection
        /// handler set to the format's limit or to the report's record count.
        /// </summary>
        public int RecordCountInFile
        {
            get
            {
                return (int)(this.splitCheckBox.Checked ? this.recordsInFileNumericUpDown.Value : this.recordsInFileNumericUpDown.Maximum);
            }
        }

        /// <summary>
        /// Rounds up records divided by the per-file value: 2,500 records at 1,000 per file gives
        /// 3. When splitting is off or the data format is selected, the result is always 1.
        /// </summary>
        public int GetExportFileCount(int recordCount)
        {
            return ((this.splitCheckBox.Checked && ! Resources.Listup_ExportFilter_Data.StartsWith(this.fileTypeComboBox.Text)) ? (int)Math.Ceiling(recordCount / this.recordsInFileNumericUpDown.Value) : 1);
        }

        /// <summary>
        /// Only the plain XPS entry uses the view limit, with integer division: 250,000 records
        /// with a table limit of 100,000 gives 2. All other entries go to the one-argument
        /// overload.
        /// </summary>
        public int GetExportFileCount(int recordCount, String xpsPageViewType)
        {
            return ((this.fileTypeComboBox.Text == Resources.Listup_ExportFilter_XPS) ? (recordCount / ExportSettingsForm.getXpsPageViewTypeMaxRecordCountInFiles(xpsPageViewType)) : this.GetExportFileCount(recordCount));
        }

        /// <summary>
        /// The index is zero-padded to the width of the count, so index 3 of 12 becomes "
        /// (03of12)", and a count of 1 adds no suffix. The extension is the text after the last '.'
        /// of the selected Tag pattern, so "*.xps" gives "xps".
        /// </summary>
        public String GetExportFileFullName(String fileNamePrefix, int splitFileIndex, int splitFileCount)
        {
            return Path.Combine(this.directoryPath, String.Format("{0}{1}.{2}",
                fileNamePrefix,
                (splitFileCount == 1 ? String.Empty : String.Format(" ({0}of{1})", splitFileIndex.ToString().PadLeft(splitFileCount.ToString().Length, '0'), splitFileCount)),
                ((List<String>)this.fileTypeComboBox.Tag)[this.fileTypeComboBox.SelectedIndex].Split(new Char[] { '.' }).Last()));
        }

        /// <summary>
        /// Throws ArgumentException unless all three lists have the same length. The out list gets
        /// every planned name before the existence check, so a false return still carries it.
        /// </summary>
        public Boolean ConfirmOverrideWhenAnyFileExists(Form ownerForm, List<String> fileNamePrefixList, List<int> recordCountList, List<String> xpsPageViewTypeList, out List<String> exportFileFullNameList)
        {
            exportFileFullNameList = new List<String>();
            if(fileNamePrefixList.Count != recordCountList.Count || fileNamePrefixList.Count != xpsPageViewTypeList.Count)
            {
                throw new ArgumentException();
            }

            foreach(int indexOfCommandLists in Enumerable.Range(0, fileNamePrefixList.Count))
            {
                int exportFileCount = this.GetExportFileCount(recordCountList[indexOfCommandLists], xpsPageViewTypeList[indexOfCommandLists]);
                foreach(int splitFileIndex in Enumerable.Range(1, exportFileCount))
                {
                    // The name is already rooted in directoryPath. When that path is absolute,
                    // Path.Combine returns the second argument unchanged.
                    exportFileFullNameList.Add(Path.Combine(this.directoryPath, this.GetExportFileFullName(fileNamePrefixList[indexOfCommandLists], splitFileIndex, exportFileCount)));
                }
            }

            if(exportFileFullNameList.Any(exportFileFullName => File.Exists(exportFileFullName)))
            {
                DialogResult overwriteAnswer = DialogResult.No;
                // Invoke shows the question on ownerForm's UI thread, so callers may be on a
                // worker thread. The answer counts as No unless Yes is chosen, and No is the
                // default button.
                ownerForm.Invoke(new MethodInvoker(() => overwriteAnswer = MessageBox.Show(ownerForm, Resources.MessageFileOverrideConfirmation, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)));
                if(overwriteAnswer != DialogResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If the saved directory is missing, the label is cleared and the folder picker opens at
        /// once. Otherwise the picker starts at the saved folder.
        /// </summary>
        private void ExportSettingsForm_Shown(object sender, EventArgs e)
        {
            if (!Directory.Exists(this.directoryPath))
            {
                this.outputDirectoryContentLabel.Text = String.Empty;
                this.changeDirectoryButton.PerformClick();
            }
            else
            {
                this.folderBrowserDialog.SelectedPath = this.outputDirectoryContentLabel.Text;
            }

            if(this.fileNameTextBox.Visible)
            {
                this.fileNameTextBox.Focus();
            }
            else
            {
                this.fileTypeComboBox.Focus();
            }
        }

        private void changeDirectoryButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                this.outputDirectoryContentLabel.Text = this.folderBrowserDialog.SelectedPath;
            }
        }

        private void fileTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This also runs during construction, so merely opening the form records its initial
            // selection for later instances.
            ExportSettingsForm.latestSelectedFileTypeText = this.fileTypeComboBox.Text;

            int maxRecordCountInSplitFile = this.maxRecordCountInEachFileByFileTypeList[this.fileTypeComboBox.SelectedIndex];
            // For a zero-limit format, splitting is disabled and the limit becomes the whole
            // record count, which is 0 without a report form.
            if (maxRecordCountInSplitFile == 0)
            {
                this.splitCheckBox.Enabled = false;
                this.recordsInFileNumericUpDown.Enabled = false;
                maxRecordCountInSplitFile = this.exportRecordCount;
            }
            else
            {
                this.splitCheckBox.Enabled = true;
                this.recordsInFileNumericUpDown.Enabled = this.splitCheckBox.Checked;
            }
            // Maximum is set before Value so the new Value cannot exceed it. Any count the user
            // typed is replaced with the full limit on every format change.
            this.recordsInFileNumericUpDown.Maximum = maxRecordCountInSplitFile;
            this.recordsInFileNumericUpDown.Value = maxRecordCountInSplitFile;
        }

        private void splitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.recordsInFileNumericUpDown.Enabled = this.splitCheckBox.Checked;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: empty path, then missing directory,
        /// then, only if the name box is visible, an empty name or any character from
        /// GetInvalidFileNameChars.
        /// </summary>
        private Boolean validateInputItems(out String errorMessage)
        {
            errorMessage = String.Empty;

            if (this.directoryPath.Length == 0)
            {
                errorMessage = Resources.MessageInvalidDirectory;
                return false;
            }

            if (!Directory.Exists(this.directoryPath))
            {
                errorMessage = Resources.MessageDirectoryDoesNotExists;
                return false;
            }

            if (this.fileNameTextBox.Visible)
            {
                if (this.fileNameTextBox.Text.Length == 0)
                {
                    errorMessage = Resources.MessageInvalidFileName;
                    return false;
                }

                if (Path.GetInvalidFileNameChars().Any(invalidChar => this.fileNameTextBox.Text.Contains(invalidChar)))
                {
                    errorMessage = Resources.MessageInvalidFileName;
                    return false;
                }
            }

            return true;
        }

        private void executeButton_Click(object sender, EventArgs e)
        {
            String errorMessage;
            if (!this.validateInputItems(out errorMessage))
            {
                MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The designer gives this button DialogResult.OK, so resetting it to None keeps
                // the dialog open after a failed check.
                this.DialogResult = DialogResult.None;
                return;
            }

            if (this.fileNameTextBox.Visible)
            {
                List<String> exportFileFullNameList = new List<string>();
                // A single entry with an empty view type is passed, so a plain XPS choice is
                // counted with the table view limit.
                if(!this.ConfirmOverrideWhenAnyFileExists(this, new List<String>{ this.fileNameTextBox.Text }, new List<int>{ this.exportRecordCount }, new List<string> { String.Empty }, out exportFileFullNameList))
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }

                // Files the user agreed to overwrite are removed here, and a failure to delete any
                // one of them is silently ignored.
                exportFileFullNameList.ForEach(exportFileFullName =>
                {
                    try
                    {
                        File.Delete(exportFileFullName);
                    }
                    catch { }
                });
            }

            // The directory is saved only on this path, so cancelling leaves the stored directory
            // unchanged even if the picker changed the label.
            Settings.Default.ListupExport_OutputDirectoryPath = this.outputDirectoryContentLabel.Text;
            Settings.Default.Save();

            this.Close();
        }

        /// <summary>
        /// The designer sets this button's DialogResult to Cancel, so the caller sees Cancel after
        /// Close.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
