/*
 * Runs a two-step Windows Forms dialog that exports selected log and configuration files into one
 * package file. The constructor fills a checkable list, grouping alias names under their base
 * paths from CollectionFileInfo, and the accept button swaps the notice panel for the options
 * panel. On export, exportCore opens the package and stores it in a field that appendPackagePart
 * writes parts into. It then walks each group's checked items and filters file kinds through the
 * option check boxes. Each part is copied to a temporary file before being streamed in, and the
 * package is closed even if a step throws.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.IO.Packaging;
using ExportDataForAnalysis.Properties;
using Util;

namespace ExportDataForAnalysis
{
	public class ExportDataForAnalysisForm : Form
	{
		/// <summary>
		/// Set by exportCore and read by appendPackagePart, so parts can only be appended while
		/// exportCore holds the package open.
		/// </summary>
		private Package exportPackage;

		private System.ComponentModel.IContainer components;

		private ListView aliasListView;
		private SaveFileDialog saveFileDialog;

		private TableLayoutPanel leftTableLayoutPanel;

		private TableLayoutPanel rightTableLayoutPanel;
		private Panel leftButtonsPanel;
		private Panel rightButtonsPanel;
		private Button declineButton;

		private CheckBox pcInformationCheckBox;
		private CheckBox connectionAccountCheckBox;
		private GroupBox eachAccountPanelGroupBox;
		private Button checkAllButton;
		private Button uncheckAllButton;
		private CheckBox listupDataCheckBox;
		private CheckBox individualCommandOpLogCheckBox;
		private CheckBox quickProCheckBox;

		public ExportDataForAnalysisForm()
		{
			this.InitializeComponent();

			// Adds one list item per alias name; aliases sharing a base path land in the same
			// group.
			foreach (var item in CollectionFileInfo.BasePathLogFilesDictionary)
				foreach (var seemsPbxAliasName in item.Value.SeemsPbxAliasNames)
					this.appendPbxLogFileListViewItem(item.Key, seemsPbxAliasName, item.Value);

			// A width of -1 sizes the column to its longest item, so this must run after the items
			// are added.
			this.aliasListView.Columns[0].Width = -1;

			// Gives the decline button initial focus, so pressing Enter on the freshly shown
			// notice declines it.
			this.Shown += (sender, e) => this.declineButton.Focus();
		}

		private void appendPbxLogFileListViewItem(string basePath, string aliasName, CollectionFileInfoEachBasePath collectionFileInfoEachBasePath)
		{
			ListViewGroup group = null;
			// Finds the group by a linear search on Name. The first alias of a base path creates
			// the group, and later aliases reuse it.
			foreach (var item in this.aliasListView.Groups)
				if ((item as ListViewGroup).Name == basePath)
				{
					group = item as ListViewGroup;
					break;
				}

			if (group == null)
			{
				// The group's Tag carries the per-base-path info that exportCore casts back to
				// reach the profile file and the log directory.
				group = new ListViewGroup
					{
						Header = CollectionFileInfo.BasePathLabelDictionary[basePath],
						Name = basePath,
						Tag = collectionFileInfoEachBasePath
					};
				this.aliasListView.Groups.Add(group);
			}

			// The item's Tag is the classification-to-files dictionary that exportCore iterates.
			// Every item starts checked.
			this.aliasListView.Items.Add(new ListViewItem(aliasName)
			{
				Group = group,
				Tag = collectionFileInfoEachBasePath.GetCollectionFileInfoDictionary(aliasName),
				Checked = true
			});
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			this.leftTableLayoutPanel.Visible = false;
			this.rightTableLayoutPanel.Visible = true;
			this.pcInformationCheckBox.Focus();
		}

		private void declineButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void exportButton_Click(object sender, EventArgs e)
		{
			// The default name is eight date digits, a space and six time digits. The dialog
			// appends the "pad" default extension.
			this.saveFileDialog.FileName = DateTime.Now.ToString("yyyyMMdd HHmmss");

			if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			try
			{
				this.exportCore(this.saveFileDialog.FileName);
			}
			catch (Exception exception)
			{
				// Any failure reports the exception type and message and suppresses the completion
				// message.
				MessageBox.Show(String.Format("{0}:{1}", exception.GetType().Name, exception.Message), ExportDataForAnalysis.Properties.Resources.Message_FailedInExport, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			MessageBox.Show(ExportDataForAnalysis.Properties.Resources.Message_ExportCompleted, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void exportCore(string fileName)
		{
			// FileMode.Create overwrites an existing file at the chosen path.
			var exportPackage = this.exportPackage = Package.Open(fileName, FileMode.Create);
			try
			{

				// The version part is written whatever the check boxes say; appendPackagePart
				// silently skips a missing source.
				this.appendPackagePart(CollectionFileInfo.VersionFileInfo, "version", "text/plain");
				if (this.pcInformationCheckBox.Checked)
					this.appendSystemInfoPackagePart();

				foreach (ListViewGroup group in this.aliasListView.Groups)
				{
					var baseInfo = (group.Tag as CollectionFileInfoEachBasePath);

					bool anyAliasChecked = false;
					foreach (ListViewItem item in group.Items)
						if (item.Checked)
						{
							anyAliasChecked = true;
							break;
						}
					// A group with no checked alias is skipped entirely, including its shared
					// profile database and exception files.
					if (!anyAliasChecked)
						continue;

					if (this.connectionAccountCheckBox.Checked)
						this.appendPackagePart(baseInfo.PbxProfileMdbFileInfo, Path.Combine(group.Header, "PbxProfile.mdb"), "application/octet-stream");
					foreach (var fileInfo in baseInfo.LogBaseDirectoryInfo.GetFiles().Where(fileInfo => fileInfo.Name.StartsWith("exception")))
						this.appendPackagePart(fileInfo, Path.Combine(group.Header, fileInfo.Name), "application/octet-stream");

					foreach (ListViewItem item in group.Items)
						if (item.Checked)
						{
							var aliasName = item.Text;
							foreach (KeyValuePair<CollectionFileClassifications, List<FileInfo>> fileInfoPair in item.Tag as Dictionary<CollectionFileClassifications, List<FileInfo>>)
							{
								var type = fileInfoPair.Key;
								// continue moves to the next classification when its check box is
								// cleared. Both individual-log kinds share one box, and unlisted
								// kinds are always included.
								switch (type)
								{
								case CollectionFileClassifications.Listup: if (!this.listupDataCheckBox.Checked) continue; break;
								case CollectionFileClassifications.QuickPro: if (!this.quickProCheckBox.Checked) continue; break;
								case CollectionFileClassifications.IndividualCommandLog:
								case CollectionFileClassifications.IndividualUICommandLog: if (!this.individualCommandOpLogCheckBox.Checked) continue; break;
								}

								foreach (FileInfo fileInfo in fileInfoPair.Value)
								{
									// The file lists were built when the form opened, so each file
									// is re-checked before use.
									fileInfo.Refresh();
									if (fileInfo.Exists)
									{
										List<string> componentList = new List<string> { fileInfo.Name };
										// Collects the directories between the file and the alias
										// folder, then reverses the list. A QuickPro file
										// alias/sub/x/a.log gives [a.log, x, sub, QuickPro, alias,
										// header], which becomes
										// header/alias/QuickPro/sub/x/a.log.
										if ((type == CollectionFileClassifications.QuickPro || type == CollectionFileClassifications.IndividualCommandLog)
											&& fileInfo.Directory.Name != aliasName)
											for (var di = fileInfo.Directory; di.Name != aliasName; di = di.Parent)
												componentList.Add(di.Name);

										componentList.AddRange(new List<string>{ type.ToString(), aliasName, group.Header });
										componentList.Reverse();
										this.appendPackagePart(fileInfo, Path.Combine(componentList.ToArray()), "text/plain");
									}
								}
							}
						}
				}
			}
			finally
			{
				// Closing writes the package out and releases the file, and sits in finally so
				// this happens when a part throws as well.
				if (exportPackage != null)
					exportPackage.Close();
			}
		}

		private void exitButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void appendSystemInfoPackagePart()
		{
			var process = new Process
			{
				StartInfo =
				{
					FileName = Environment.GetEnvironmentVariable("ComSpec"),
					CreateNoWindow =true,
					UseShellExecute = false,
					RedirectStandardInput = false,
					RedirectStandardOutput = true,
					Arguments = "/C systeminfo.exe"
				}
			};
			process.Start();
			// Reading all output before WaitForExit keeps the child from stalling on a full output
			// pipe.
			var result = process.StandardOutput.ReadToEnd();
			process.WaitForExit();

			// The captured text goes through a temp file because appendPackagePart takes a
			// FileInfo. The temp file is removed once appended.
			var tempFileInfo = new FileInfo(FileHandler.CreateRandomTempFile(""));
			using (var streamWriter = tempFileInfo.CreateText())
				streamWriter.Write(result);
			this.appendPackagePart(tempFileInfo, "SystemInformation.txt", "text/plain");
			tempFileInfo.Delete();
		}

		private void appendPackagePart(FileInfo sourceFileInfo, string pathInPackage, string contentType)
		{
			sourceFileInfo.Refresh();
			if (!sourceFileInfo.Exists)
				return;

			var uri = PackUriHelper.CreatePartUri(new Uri(pathInPackage, UriKind.Relative) );
			// CreatePart throws if the same part name was already added, and that exception
			// surfaces in exportButton_Click's error message.
			var packagePartStream = this.exportPackage.CreatePart(uri, contentType, CompressionOption.Normal).GetStream();
			var tempFileName = FileHandler.CreateRandomTempFile("");
			// The part is filled from a temporary copy rather than from the live source file.
			sourceFileInfo.CopyTo(tempFileName, true);

			using (var fileStream = new FileStream(tempFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				var buffer = new byte[1000];
				int readedLength;
				// Copies in 1000-byte chunks until Read returns 0.
				while ((readedLength = fileStream.Read(buffer, 0, buffer.Length)) > 0)
					packagePartStream.Write(buffer, 0, readedLength);
			}
			File.Delete(tempFileName);
		}

		private void checkAllButton_Click(object sender, EventArgs e)
		{
			// Applies across every group, not just one base path.
			foreach (ListViewItem item in this.aliasListView.Items)
				item.Checked = true;
		}

		private void uncheckAllButton_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.aliasListView.Items)
				item.Checked = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built layout. Texts, sizes and visibility come from the resource file through
		/// ApplyResources.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDataForAnalysisForm));
			this.leftTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			var noticeTitleLabel = new System.Windows.Forms.Label();
			var noticeBodyLabel = new System.Windows.Forms.Label();
			this.leftButtonsPanel = new System.Windows.Forms.Panel();
			var acceptButton = new System.Windows.Forms.Button();
			this.declineButton = new System.Windows.Forms.Button();
			var topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.rightTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			var collectiveDataFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.pcInformationCheckBox = new System.Windows.Forms.CheckBox();
			this.connectionAccountCheckBox = new System.Windows.Forms.CheckBox();
			this.eachAccountPanelGroupBox = new System.Windows.Forms.GroupBox();
			var eachAccountTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			var eachAccountFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.aliasListView = new System.Windows.Forms.ListView();
			var columnHeader1 = new System.Windows.Forms.ColumnHeader();
			var aliasListViewButtonsFlowLayoutPane = new System.Windows.Forms.FlowLayoutPanel();
			this.checkAllButton = new System.Windows.Forms.Button();
			this.uncheckAllButton = new System.Windows.Forms.Button();
			var additionalDataflowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.listupDataCheckBox = new System.Windows.Forms.CheckBox();
			this.individualCommandOpLogCheckBox = new System.Windows.Forms.CheckBox();
			this.quickProCheckBox = new System.Windows.Forms.CheckBox();
			this.rightButtonsPanel = new System.Windows.Forms.Panel();
			var exportButton = new System.Windows.Forms.Button();
			var exitButton = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			topTableLayoutPanel.SuspendLayout();
			this.leftTableLayoutPanel.SuspendLayout();
			this.leftButtonsPanel.SuspendLayout();
			this.rightTableLayoutPanel.SuspendLayout();
			collectiveDataFlowLayoutPanel.SuspendLayout();
			this.eachAccountPanelGroupBox.SuspendLayout();
			eachAccountTableLayoutPanel.SuspendLayout();
			eachAccountFlowLayoutPanel.SuspendLayout();
			aliasListViewButtonsFlowLayoutPane.SuspendLayout();
			additionalDataflowLayoutPanel.SuspendLayout();
			this.rightButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnHeader1
			// 
			resources.ApplyResources(columnHeader1, "columnHeader1");
			// 
			// acceptButton
			// 
			resources.ApplyResources(acceptButton, "acceptButton");
			acceptButton.Name = "acceptButton";
			acceptButton.UseVisualStyleBackColor = false;
			acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// topTableLayoutPanel
			// 
			resources.ApplyResources(topTableLayoutPanel, "topTableLayoutPanel");
			topTableLayoutPanel.Controls.Add(this.leftTableLayoutPanel, 0, 0);
			topTableLayoutPanel.Controls.Add(this.rightTableLayoutPanel, 1, 0);
			topTableLayoutPanel.Name = "topTableLayoutPanel";
			// 
			// leftTableLayoutPanel
			// 
			resources.ApplyResources(this.leftTableLayoutPanel, "leftTableLayoutPanel");
			this.leftTableLayoutPanel.Controls.Add(noticeTitleLabel, 0, 0);
			this.leftTableLayoutPanel.Controls.Add(noticeBodyLabel, 0, 1);
			this.leftTableLayoutPanel.Controls.Add(this.leftButtonsPanel, 0, 2);
			this.leftTableLayoutPanel.Name = "leftTableLayoutPanel";
			// 
			// noticeTitleLabel
			// 
			resources.ApplyResources(noticeTitleLabel, "noticeTitleLabel");
			noticeTitleLabel.Name = "noticeTitleLabel";
			// 
			// noticeBodyLabel
			// 
			resources.ApplyResources(noticeBodyLabel, "noticeBodyLabel");
			noticeBodyLabel.MaximumSize = new System.Drawing.Size(400, 0);
			noticeBodyLabel.Name = "noticeBodyLabel";
			// 
			// leftButtonsPanel
			// 
			this.leftButtonsPanel.Controls.Add(acceptButton);
			this.leftButtonsPanel.Controls.Add(this.declineButton);
			resources.ApplyResources(this.leftButtonsPanel, "leftButtonsPanel");
			this.leftButtonsPanel.Name = "leftButtonsPanel";
			// 
			// declineButton
			// 
			resources.ApplyResources(this.declineButton, "declineButton");
			this.declineButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.declineButton.Name = "declineButton";
			this.declineButton.UseVisualStyleBackColor = false;
			this.declineButton.Click += new System.EventHandler(this.declineButton_Click);
			// 
			// rightTableLayoutPanel
			// 
			resources.ApplyResources(this.rightTableLayoutPanel, "rightTableLayoutPanel");
			this.rightTableLayoutPanel.Controls.Add(collectiveDataFlowLayoutPanel, 0, 0);
			this.rightTableLayoutPanel.Controls.Add(this.eachAccountPanelGroupBox, 0, 1);
			this.rightTableLayoutPanel.Controls.Add(this.rightButtonsPanel, 0, 2);
			this.rightTableLayoutPanel.Name = "rightTableLayoutPanel";
			// 
			// collectiveDataFlowLayoutPanel
			// 
			resources.ApplyResources(collectiveDataFlowLayoutPanel, "collectiveDataFlowLayoutPanel");
			collectiveDataFlowLayoutPanel.Controls.Add(this.pcInformationCheckBox);
			collectiveDataFlowLayoutPanel.Controls.Add(this.connectionAccountCheckBox);
			collectiveDataFlowLayoutPanel.Name = "collectiveDataFlowLayoutPanel";
			// 
			// pcInformationCheckBox
			// 
			resources.ApplyResources(this.pcInformationCheckBox, "pcInformationCheckBox");
			this.pcInformationCheckBox.Checked = true;
			this.pcInformationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.pcInformationCheckBox.Name = "pcInformationCheckBox";
			this.pcInformationCheckBox.UseVisualStyleBackColor = true;
			// 
			// connectionAccountCheckBox
			// 
			resources.ApplyResources(this.connectionAccountCheckBox, "connectionAccountCheckBox");
			this.connectionAccountCheckBox.Checked = true;
			this.connectionAccountCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.connectionAccountCheckBox.Name = "connectionAccountCheckBox";
			this.connectionAccountCheckBox.UseVisualStyleBackColor = true;
			// 
			// eachAccountPanelGroupBox
			// 
			resources.ApplyResources(this.eachAccountPanelGroupBox, "eachAccountPanelGroupBox");
			this.eachAccountPanelGroupBox.Controls.Add(eachAccountTableLayoutPanel);
			this.eachAccountPanelGroupBox.Name = "eachAccountPanelGroupBox";
			this.eachAccountPanelGroupBox.TabStop = false;
			// 
			// eachAccountTableLayoutPanel
			// 
			resources.ApplyResources(eachAccountTableLayoutPanel, "eachAccountTableLayoutPanel");
			eachAccountTableLayoutPanel.Controls.Add(eachAccountFlowLayoutPanel, 0, 0);
			eachAccountTableLayoutPanel.Controls.Add(additionalDataflowLayoutPanel, 0, 1);
			eachAccountTableLayoutPanel.Name = "eachAccountTableLayoutPanel";
			// 
			// eachAccountFlowLayoutPanel
			// 
			resources.ApplyResources(eachAccountFlowLayoutPanel, "eachAccountFlowLayoutPanel");
			eachAccountFlowLayoutPanel.Controls.Add(this.aliasListView);
			eachAccountFlowLayoutPanel.Controls.Add(aliasListViewButtonsFlowLayoutPane);
			eachAccountFlowLayoutPanel.Name = "eachAccountFlowLayoutPanel";
			// 
			// aliasListView
			// 
			this.aliasListView.CheckBoxes = true;
			this.aliasListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
			resources.ApplyResources(this.aliasListView, "aliasListView");
			this.aliasListView.MinimumSize = new System.Drawing.Size(300, 200);
			this.aliasListView.Name = "aliasListView";
			this.aliasListView.UseCompatibleStateImageBehavior = false;
			this.aliasListView.View = System.Windows.Forms.View.Details;
			// 
			// aliasListViewButtonsFlowLayoutPane
			// 
			resources.ApplyResources(aliasListViewButtonsFlowLayoutPane, "aliasListViewButtonsFlowLayoutPane");
			aliasListViewButtonsFlowLayoutPane.Controls.Add(this.checkAllButton);
			aliasListViewButtonsFlowLayoutPane.Controls.Add(this.uncheckAllButton);
			aliasListViewButtonsFlowLayoutPane.Name = "aliasListViewButtonsFlowLayoutPane";
			// 
			// checkAllButton
			// 
			resources.ApplyResources(this.checkAllButton, "checkAllButton");
			this.checkAllButton.Name = "checkAllButton";
			this.checkAllButton.UseVisualStyleBackColor = true;
			this.checkAllButton.Click += new System.EventHandler(this.checkAllButton_Click);
			// 
			// uncheckAllButton
			// 
			resources.ApplyResources(this.uncheckAllButton, "uncheckAllButton");
			this.uncheckAllButton.Name = "uncheckAllButton";
			this.uncheckAllButton.UseVisualStyleBackColor = true;
			this.uncheckAllButton.Click += new System.EventHandler(this.uncheckAllButton_Click);
			// 
			// additionalDataflowLayoutPanel
			// 
			resources.ApplyResources(additionalDataflowLayoutPanel, "additionalDataflowLayoutPanel");
			additionalDataflowLayoutPanel.Controls.Add(this.listupDataCheckBox);
			additionalDataflowLayoutPanel.Controls.Add(this.individualCommandOpLogCheckBox);
			additionalDataflowLayoutPanel.Controls.Add(this.quickProCheckBox);
			additionalDataflowLayoutPanel.Name = "additionalDataflowLayoutPanel";
			// 
			// listupDataCheckBox
			// 
			resources.ApplyResources(this.listupDataCheckBox, "listupDataCheckBox");
			this.listupDataCheckBox.Checked = true;
			this.listupDataCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.listupDataCheckBox.Name = "listupDataCheckBox";
			this.listupDataCheckBox.UseVisualStyleBackColor = true;
			// 
			// individualCommandOpLogCheckBox
			// 
			resources.ApplyResources(this.individualCommandOpLogCheckBox, "individualCommandOpLogCheckBox");
			this.individualCommandOpLogCheckBox.Checked = true;
			this.individualCommandOpLogCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.individualCommandOpLogCheckBox.Name = "individualCommandOpLogCheckBox";
			this.individualCommandOpLogCheckBox.UseVisualStyleBackColor = true;
			// 
			// quickProCheckBox
			// 
			resources.ApplyResources(this.quickProCheckBox, "quickProCheckBox");
			this.quickProCheckBox.Checked = true;
			this.quickProCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.quickProCheckBox.Name = "quickProCheckBox";
			this.quickProCheckBox.UseVisualStyleBackColor = true;
			// 
			// rightButtonsPanel
			// 
			resources.ApplyResources(this.rightButtonsPanel, "rightButtonsPanel");
			this.rightButtonsPanel.Controls.Add(exportButton);
			this.rightButtonsPanel.Controls.Add(exitButton);
			this.rightButtonsPanel.Name = "rightButtonsPanel";
			// 
			// exportButton
			// 
			resources.ApplyResources(exportButton, "exportButton");
			exportButton.Name = "exportButton";
			exportButton.UseVisualStyleBackColor = false;
			exportButton.Click += new System.EventHandler(this.exportButton_Click);
			// 
			// exitButton
			// 
			exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(exitButton, "exitButton");
			exitButton.Name = "exitButton";
			exitButton.UseVisualStyleBackColor = false;
			exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "pad";
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// ExportDataForAnalysisForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(topTableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportDataForAnalysisForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			topTableLayoutPanel.ResumeLayout(false);
			topTableLayoutPanel.PerformLayout();
			this.leftTableLayoutPanel.ResumeLayout(false);
			this.leftTableLayoutPanel.PerformLayout();
			this.leftButtonsPanel.ResumeLayout(false);
			this.leftButtonsPanel.PerformLayout();
			this.rightTableLayoutPanel.ResumeLayout(false);
			this.rightTableLayoutPanel.PerformLayout();
			collectiveDataFlowLayoutPanel.ResumeLayout(false);
			collectiveDataFlowLayoutPanel.PerformLayout();
			this.eachAccountPanelGroupBox.ResumeLayout(false);
			this.eachAccountPanelGroupBox.PerformLayout();
			eachAccountTableLayoutPanel.ResumeLayout(false);
			eachAccountTableLayoutPanel.PerformLayout();
			eachAccountFlowLayoutPanel.ResumeLayout(false);
			eachAccountFlowLayoutPanel.PerformLayout();
			aliasListViewButtonsFlowLayoutPane.ResumeLayout(false);
			aliasListViewButtonsFlowLayoutPane.PerformLayout();
			additionalDataflowLayoutPanel.ResumeLayout(false);
			additionalDataflowLayoutPanel.PerformLayout();
			this.rightButtonsPanel.ResumeLayout(false);
			this.rightButtonsPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
