/*
 * Sends a request signal definition file over a PBX connection and builds a package that holds the
 * request, the parsed command log and the raw log text captured during the send. It also keeps the
 * child window rectangle spinners in step with the focused list item, using a flag so that
 * programmatic updates do not write back. It shows the command launch history menu and keeps the
 * two unintended data change toggles equal. It saves the chosen extension character set, applying
 * it at once only in debug mode.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using MenuNodeLib;
using XMAT.CommandProcessors;

namespace XMAT
{
    public partial class MainForm : Form
    {
        #region メソッドSendCommandInterfaces
        /// <summary>
        /// ファイルから命令定義を読み込んで送信する
        /// </summary>
        /// <param name="pbxConnection">接続</param>
        /// <param name="requestSignalDefinitionFilePath">要求命令定義ファイルのパス</param>
        /// <param name="message">メッセージ</param>
        /// <param name="tempResultPackageFilePath">成功でも失敗でも結果が書かれた、パッケージファイルの一時ファイルパス(scntrCd.txtに記録されている内容をxmlに変換してパッケージに格納)</param>
        /// <returns>true:送受成功、false:送受失敗</returns>
        static bool sendCommandInterfaces(
            PBXConnection pbxConnection,
            string requestSignalDefinitionFilePath,
            out string message,
            out string tempResultPackageFilePath)
        {
            // Stays false unless the document validates and the send succeeds, so a validation
            // failure is reported as a failure.
            bool isSuccess = false;
            XmlDocument xmlDocument = new XmlDocument();
            string fileName;
            bool isValidDocument = CommandProcessor.LoadAndValidateXmlDocument(
                xmlDocument,
                requestSignalDefinitionFilePath,
                Path.Combine(Signal.CdlDirectoryPath, "SignalDefinition.xsd"),
                out fileName,
                out message);
            // On a validation failure the send is skipped, but the log capture and result package
            // below are still produced, so the caller always gets a package path.
            if (!isValidDocument)
            {
                // Prefixes the validation message with the file name, so the result comment can
                // point to the file that failed.
                message = String.Format("{0} : {1}", fileName, message);
            }

            // 命令送受信で送ったコマンドを再度読み出して解析してコマンドログビューワ用のファイルを作る
            var stream = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), pbxConnection.ConnectedPBX.PbxName + ".txt"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            // Moving to the end before sending means the later ReadToEnd returns only text
            // appended during this send, not earlier entries; the share flags let the writer keep
            // appending while this handle is open.
            stream.Seek(0, SeekOrigin.End);

            if (isValidDocument)
            {
                // Replaces the message from validation with the one from the send.
                isSuccess = pbxConnection.SendCommandInterfaces(xmlDocument, out message);
            }

            // scntrCd.txtに追記された内容を一時ファイルにコピーする
            string commandLogFilePath = Util.FileHandler.CreateRandomTempFile("");
            Encoding enc = Encoding.GetEncoding(932); // Shift-JIS で保存されているファイルを読み込む
            // Disposing the reader also closes the log stream opened above.
            using (StreamReader sr = new StreamReader(stream, enc))
            using (StreamWriter sw = new StreamWriter(commandLogFilePath, false, enc)) // Shift-JIS で書き込む
            {
                // Copies only the appended part of the log into the temporary file that becomes
                // commandLog.txt.
                sw.Write(sr.ReadToEnd());
            }
            var commandLogDocument = new XmlDocument();
            // Root element that gathers signal definition nodes from every record parsed below.
            commandLogDocument.AppendChild(commandLogDocument.CreateElement("signalDefinitions"));
            // バッチ命令の場合、scntrCd.txtには複数の命令が書き込まれてしまうので、CommandLogViewに渡す前にparseしておく
            using (var viewer = new CommandLogViewer.CommandLogViewerForm())
            {
                // Each returned document is one record, so a batch that wrote several commands
                // gives several documents here.
                var documents = viewer.DumpRecordsForLogViewer(new FileStream(commandLogFilePath, FileMode.Open));
                foreach (var singleCommandLogDoc in documents)
                {
                    foreach (XmlNode signalDefinitionNode in singleCommandLogDoc.DocumentElement.ChildNodes)
                    {
                        // ImportNode with deep set to true copies each node and its subtree into
                        // commandLogDocument; nodes owned by another document cannot be appended
                        // directly.
                        commandLogDocument.DocumentElement.AppendChild(commandLogDocument.ImportNode(signalDefinitionNode, true));
                    }
                }
            }
            // The outcome is stored as an XML comment after the last signal definition, for
            // example the success text followed by the message from the send.
            commandLogDocument.DocumentElement.AppendChild(commandLogDocument.CreateComment(
                    String.Format("{0} {1}",
                    isSuccess ? Properties.Resources.Succeeded : Properties.Resources.Failed,
                    message)));
            string commandLogXmlFilePath = Util.FileHandler.CreateRandomTempFile("");
            commandLogDocument.Save(commandLogXmlFilePath);

            // 結果パッケージファイルを作る
            tempResultPackageFilePath = Util.FileHandler.CreateRandomTempFile("");
            // FileMode.Create overwrites the empty temporary file just created at this path.
            using (var package = System.IO.Packaging.Package.Open(tempResultPackageFilePath, FileMode.Create))
            {
                Util.ZipHandler.AppendPackagePart(package, requestSignalDefinitionFilePath, "text/xml", "request.xml");
                Util.ZipHandler.AppendPackagePart(package, commandLogXmlFilePath, "text/xml", "result.xml");
                Util.ZipHandler.AppendPackagePart(package, commandLogFilePath, "text/plain", "commandLog.txt");
            }
            // The two intermediate files are deleted only after the package is closed and holds
            // their content; the package file itself is left for the caller.
            File.Delete(commandLogFilePath);
            File.Delete(commandLogXmlFilePath);

            return isSuccess;
        }
        #endregion

        /// <summary>
        /// ウィンドウ矩形の値を子ウィンドウの矩形で更新する
        /// </summary>
        private void updateChildWindowRectangleValues()
        {
            // Setting the spinner values below raises ValueChanged; this flag makes
            // numericUpDownRectangle_ValueChanged return early so the values are not written back
            // to the window.
            isChildWindowRectangleUpdating = true;
            var item = ChildItemsListView.FocusedItem as ChildWindowListViewItem;
            Rectangle r = Rectangle.Empty;
            if (item != null)
            {
                try
                {
                    r = item.WindowRectangle;
                }
                catch (InvalidOperationException)
                {
                    // If the rectangle cannot be read, the item is treated as absent, so the
                    // spinners show zeros and the panel is disabled.
                    item = null;
                }
            }
            // With no usable item, r stays Rectangle.Empty, so all four spinners are set to 0.
            numericUpDownX.Value = r.X;
            numericUpDownY.Value = r.Y;
            numericUpDownWidth.Value = r.Width;
            numericUpDownHeight.Value = r.Height;
            tableLayoutPanelRectangle.Enabled = (item != null);
            // Cleared only after all four values are set, so no partial rectangle is applied.
            isChildWindowRectangleUpdating = false;
        }

        #region メソッドnumericUpDownRectangle_ValueChanged
        /// <summary>
        /// ウィンドウ矩形を変更する
        /// </summary>
        private void numericUpDownRectangle_ValueChanged(object sender, EventArgs e)
        {
            // Skips changes made by updateChildWindowRectangleValues.
            if (isChildWindowRectangleUpdating) return;
            var item = ChildItemsListView.FocusedItem as ChildWindowListViewItem;
            if (item == null) return;
            // The spinner decimals are cast to int; all four values are read, so editing one field
            // resends the whole rectangle.
            item.WindowRectangle = new Rectangle(
                (int)numericUpDownX.Value,
                (int)numericUpDownY.Value,
                (int)numericUpDownWidth.Value,
                (int)numericUpDownHeight.Value);
            ((Control)sender).Focus();
        }
        #endregion

        #region メソッドtoolStripTextBoxCommand_Enter
        /// <summary>
        /// メッセージ編集フィールド取得時に全選択する
        /// </summary>
        /// <param name="sender">送信側のメソッド</param>
        /// <param name="e">イベントパラメータ</param>
        private void toolStripTextBoxCommand_Enter(object sender, EventArgs e)
        {
            this.toolStripTextBoxCommand.SelectAll();
        }
        #endregion

        #region メソッドcommandNameInputToolStripMenuItem_Click
        /// <summary>
        /// メッセージ名編集フィールドの内容を全選択する
        /// </summary>
        /// <param name="sender">送信側のメソッド</param>
        /// <param name="e">イベントパラメータ</param>
        /// <remarks>メイン画面がアクティブなときのショートカットキーとイベントハンドラーの紐づけのため</remarks>
        private void commandNameInputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripTextBoxCommand.Focus();
            this.toolStripTextBoxCommand.SelectAll();
        }
        #endregion

        private void batchAlwaysTreatRecrodAsSingleLineMenuItem_Click(object sender, EventArgs e)
        {
            // Only shows the restart notice.
            MessageDialog.ShowMessage(this, Properties.Resources.MessageRestartApplication, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Cancelling the opening stops the history menu from appearing before login, so none of
        /// its items can be clicked.
        /// </summary>
        private void contextMenuStripCommandLaunchHistory_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // メニュー項目が未ログイン時にはメニューを描画しない(選択してもクリックイベントが発生しないようにする)
            if (!PbxConnection.Logined)
            {
                e.Cancel = true;
                return;
            }
        }

        private void toolStripSplitButtonLaunch_ButtonClick(object sender, EventArgs e)
        {
            // A null node means no command was found to launch.
            var commandNode = GetTargetCommandNode();
            if (commandNode != null)
            {
                ExecuteCommand(commandNode);
            }
            else
            {
                // 受信したコマンド名無しでEnterキーが押されると、発射しないでメッセージ編集フィールドにキーボードフォーカスを移動する。
                this.toolStripTextBoxCommand.Focus();
                this.toolStripTextBoxCommand.SelectAll();
            }
        }

        /// <summary>
        /// コマンド発射履歴のコンテキストメニューを表示してフォーカスを中に入れる
        /// </summary>
        public void ShowCommandLaunchHistoryContextMenuStrip()
        {
            // 処理キャンセル
            if (IsActivateFormShown)
            {
                // Does nothing while the activation form is shown.
                return;
            }

            // An empty history shows nothing and leaves the window state alone.
            if (this.contextMenuStripCommandLaunchHistory.Items.Count > 0)
            {
                // Restores a minimized window first so the menu appears over a visible form.
                if (WindowState == FormWindowState.Minimized)
                {
                    WindowState = FormWindowState.Normal;
                }
                Activate();

                // The button bounds are in tool strip coordinates, so they are converted to screen
                // coordinates for Show.
                System.Drawing.Point p1 =
                toolStripCommandLaunch.PointToScreen(toolStripSplitButtonLaunch.Bounds.Location);
                // Adding the button height places the menu's top left corner just below the split
                // button.
                this.contextMenuStripCommandLaunchHistory.Show(
                    p1.X,
                    p1.Y + toolStripSplitButtonLaunch.Height);
                this.contextMenuStripCommandLaunchHistory.Focus();

                // Selecting the first item lets arrow keys and Enter work at once without a mouse
                // click.
                this.contextMenuStripCommandLaunchHistory.Items[0].Select();
            }
        }

        /// <summary>
        /// コマンド発射履歴
        /// </summary>
        private void commandLaunchHistoryMenuItem_Click(object sender, EventArgs e)
        {
            ShowCommandLaunchHistoryContextMenuStrip();
        }

        /// <summary>
        /// 発射ボタン右端の矢印ボタン
        /// </summary>
        private void toolStripSplitButtonLaunch_DropDownOpening(object sender, EventArgs e)
        {
            ShowCommandLaunchHistoryContextMenuStrip();
        }

        /// <summary>
        /// ツールの不測のデータ書き換え防止の状態を同期する
        /// </summary>
        private void preventUnintendedDataChangeMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // This handler and the next copy the state each way, so toggling either control leaves
            // both equal.
            this.preventUnintendedDataChangeToolItem.Checked = this.preventUnintendedDataChangeMenuItem.Checked;
        }

        /// <summary>
        /// メニューの不測のデータ書き換え防止の状態を同期する
        /// </summary>
        private void preventUnintendedDataChangeToolItem_CheckedChanged(object sender, EventArgs e)
        {
            this.preventUnintendedDataChangeMenuItem.Checked = this.preventUnintendedDataChangeToolItem.Checked;
        }

        /// <summary>
        /// 拡張文字コードセットが変更されたら再起動を促すメッセージを表示する
        /// </summary>
        private void ExtensionalCharactersMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            // 選択は次回の起動に引き継ぐ
            Util.ExtensionLangController.Lang chosen = this.ConvertExtensionLangFromResourceToEnum(this.ExtensionalCharactorsComboBox.Text);
            // The value is saved whether or not it differs from the one in use, so the next start
            // uses it.
            Properties.Settings.Default.ExtentionLang = chosen;
            Properties.Settings.Default.Save();
            // DEBUG:モードの場合は警告を出さない
            if (IsDebugFunctionEnabled)
            {
                // Applies the choice at once by casting the combo box index to the enum, which
                // needs the combo items in the same order as the enum values.
                CDLProcessor.ExtentionLang = (Util.ExtensionLangController.Lang)this.ExtensionalCharactorsComboBox.SelectedIndex;
                return;
            }
            // A restart notice is shown only when the saved choice differs from the set currently
            // in use.
            if (chosen != CDLProcessor.ExtentionLang)
            {
                MessageDialog.ShowMessage(this, Properties.Resources.MessageRestartApplication, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        private string ConvertExtensionLangFromEnumToResource(Util.ExtensionLangController.Lang lang)
        {
            // Builds the resource key from the enum name, for example value None gives the key
            // ExtensionLangDispNameNone.
            return Properties.Resources.ResourceManager.GetString(string.Format("ExtensionLangDispName{0}", lang.ToString()));
        }

        private Util.ExtensionLangController.Lang ConvertExtensionLangFromResourceToEnum(string label)
        {
            // Scans every enum value and returns the first whose display name equals the label.
            foreach (Util.ExtensionLangController.Lang lang in Enum.GetValues(typeof(Util.ExtensionLangController.Lang)))
            {
                if (this.ConvertExtensionLangFromEnumToResource(lang) == label)
                {
                    return lang;
                }
            }
            // A label matching no display name, such as empty text, maps to None.
            return Util.ExtensionLangController.Lang.None;
        }

        /// <summary>
        /// Disposes the designer's component container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
