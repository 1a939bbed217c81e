/*
 * Help-pane behavior and the processing wrapper for CommandForm. The help menu toggles a split
 * pane 300 pixels wide, and keyword search highlights and steps through regex matches in the help
 * text. DoProcess runs XML process lists through the processor. It counts entries with
 * backgroundProcessWorkerCount, locks and unlocks the close menu around foreground work, and turns
 * known exceptions into EXCEPTION results after showing them. Error dialogs and message boxes are
 * marshalled to the UI thread.
 */
namespace XMAT.CommandForms {

    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    using PbxCommunicator;
    using SignalProcessor = PbxCommunicator.SignalProcessor;

    using XMAT.CommandForms.List;
    using XMAT.CommandProcessors;

    partial class CommandForm {

        private void CmdHelpMenuItem_Click(object sender, System.EventArgs e) {

            // CheckOnClick has already toggled the item, so this reads the new state. Unless the
            // window is maximized it is widened by 300 pixels when showing help and narrowed by
            // 300 when hiding it. When shown, the splitter goes to half of the client width.
            bool menuItemIsChecked = ((ToolStripMenuItem)sender).Checked;
            if (WindowState != FormWindowState.Maximized) {
                Size = new System.Drawing.Size(this.Width + (menuItemIsChecked ? 300 : -300), this.Height);
            }
            ControlsAndHelpSc.Panel2Collapsed = !menuItemIsChecked;
            ControlsAndHelpSc.SplitterDistance = menuItemIsChecked ?  ControlsAndHelpSc.ClientSize.Width / 2 : 0;

            helpMenuItem.Checked = menuItemIsChecked;
        }

        /// <summary>
        /// The keyword comes from the focused control when there is one: a label, a column or bit
        /// header, a CDN function, a tab caption, or a horizontal grid's search text. A focused
        /// control of any other type ends the search. If no control is focused, the combo text is
        /// used.
        /// </summary>
        private void helpSearchMenuItem_Click(object sender, System.EventArgs e) {
            if(ControlsAndHelpSc.Panel2Collapsed) {
                helpMenuItem.PerformClick();
            }

            string searchKeyword = helpKeywordComboBox.Text;
            foreach(var control in ControlDictionary.Values) {
                if(control.IsFocused) {
                    if(control is XMAT.CommandForms.BasicControls.BasicControl || control is RangeControls.RangeControl || control is SelectGroupControl || control is CheckBoxGroupControl || control is SequentialNumberGridControls.SequentialNumberGridControl || control is ButtonControl) {
                        searchKeyword = control.LabelText;
                    } else if(control is GridControls.GridControl) {
                        searchKeyword = ((GridControls.GridControl)control).GetCurrentColumnHeaderText();
                    } else if(control is List.ListViewControl) {
                        searchKeyword = ((List.ListViewControl)control).LabelText;
                    } else if(control is CdnGridControl) {
                        searchKeyword = ((CdnGridControl)control).GetCurrentCdnFuncString();
                    } else if(control is BitArrayControl) {
                        searchKeyword = ((BitArrayControl)control).GetCurrentBitHeaderText();
                    } else if(control is XTabControl) {
                        searchKeyword = ((XTabControl)control).SelectedTab.Text;
                    } else if(control is HorizontalGridControl) {
                        searchKeyword = ((HorizontalGridControl)control).GetTextForSearchHelp();
                    } else {
                        return;
                    }
                    break;
                }
            }
            if (string.IsNullOrEmpty(searchKeyword)) { return; } // still Empty, break

            // A new keyword only replaces the combo text, whose TextChanged selects the first
            // match. An unchanged keyword steps forward when this item's shortcut is F3 and
            // backward otherwise.
            if (helpKeywordComboBox.Text != searchKeyword) {
                helpKeywordComboBox.Text = searchKeyword;
            }else if(((ToolStripMenuItem)sender).ShortcutKeys == System.Windows.Forms.Keys.F3) {
                helpNextBtn_Click(helpNextButton, new System.EventArgs());
            } else {
                helpPrevButton_Click(helpPrevButton, new System.EventArgs());
            }
        }

        #region help_keyword_reference

        private System.Text.RegularExpressions.MatchCollection getHelpMatches() {
            // パターン文字列を記述
            var pattern = System.Text.RegularExpressions.Regex.Escape(helpKeywordComboBox.Text);

            if (string.IsNullOrEmpty(pattern)) { return null; }

            // マッチオブジェクトを取得
            return System.Text.RegularExpressions.Regex.Matches(
                helpContentTextBox.Text,
                pattern,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        }

        private void selectHelpMatchingText(System.Text.RegularExpressions.Match match) {
            // The selection is first collapsed at the match start, then extended over the match.
            helpContentTextBox.Select(match.Index, 0);
            helpContentTextBox.Select(match.Index, match.Length);
        }
        
        private System.Text.RegularExpressions.MatchCollection highlightHelpMatchesText(bool isFocused) {

            // The user's selection is saved and restored around the recoloring, because each
            // highlight is applied by selecting a match.
            var userSelectionStart = helpContentTextBox.SelectionStart;
            var userSelectionLength = helpContentTextBox.SelectionLength;

            helpContentTextBox.SelectAll();
            // Every background is reset first so that highlights from an earlier keyword
            // disappear.
            helpContentTextBox.SelectionBackColor = isFocused ? XColors.ActiveControlBackColor : System.Drawing.SystemColors.Window;

            helpContentTextBox.DeselectAll();
            var matches = getHelpMatches();
            if (matches != null && matches.Count > 0) {

                foreach (System.Text.RegularExpressions.Match m in matches) { //selection find
                    helpContentTextBox.Select(m.Index, m.Length);
                    helpContentTextBox.SelectionBackColor = System.Drawing.Color.Yellow;
                }
            }

            helpContentTextBox.Select(userSelectionStart, userSelectionLength);
            return matches;
        }

        #endregion

        #region Control の名前を取得する便利メソッド

        public string GetLabelText(XmlElement controlElement) {
            return this.CommandFormProcessor.GetLabelText(controlElement);
        }

        #endregion

        #region ControlFormLogic の呼び出し

        public ProcessResult DoProcess(XmlNodeList processNodeList) {
            // Runs against the values document root.
            return DoProcess(processNodeList, this.CommandFormProcessor.ValuesXml.DocumentElement); ;
        }

        public ProcessResult DoProcess(XmlNodeList processNodeList, XmlNode currentNode) {

            // When closing, the close menu is unlocked again and an empty result is returned
            // without running anything.
            if (this.IsClosing) {
                this.Invoke(new MethodInvoker(() => {
                    SetMainFrameState(this.Handle, true);
                }));
                return new ProcessResult();
            }

            // Equality means no foreground process is running yet. For example, on the first call
            // from the init worker, entry 0 equals worker 0, so the error box is cleared, the
            // close menu locked and the op-log start time recorded. A nested call sees 1 versus 0
            // and skips this.
            if (DoProcessEntryCount == backgroundProcessWorkerCount) {
                this.Invoke(new MethodInvoker(() => {
                    errnTextBox.Clear();
                    errnTextBox.Visible = false;
                    SetMainFrameState(this.Handle, false); // this.Enabledで制御するとcloseの時、画面が切り替わるので、ExitProcess実行後に再度GUIを解放する。
                }));
                StartDateTimeForOpLog = System.DateTime.Now;
            }

            ProcessResult result = new ProcessResult();

            try {
                System.Threading.Interlocked.Increment(ref DoProcessEntryCount);
                result = this.CommandFormProcessor.DoProcess(processNodeList, currentNode);
            } catch (ProcessException ex) {
                ShowExceptionDialog(ex);
                // Each caught exception type is shown to the user, then returned as an EXCEPTION
                // result carrying its message; other exception types propagate.
                result = new ProcessResult(ProcessResultType.EXCEPTION, ex.Message);
            } catch (SignalProcessor.SignalExceptionLackAttribute ex) {
                ShowMessageBoxInvoke(string.Format("{0}\n{1}", ex.Message, ex.AttributeRecord.ToString()), ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = new ProcessResult(ProcessResultType.EXCEPTION, ex.Message);
            } catch (SignalProcessor.SignalException ex) {
                ShowMessageBoxInvoke(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = new ProcessResult(ProcessResultType.EXCEPTION, ex.Message);
            } catch (XPathExceptionEx ex) {
                ShowMessageBoxInvoke(string.Format("{0}\n{1}", ex.Message, ex.XPath), ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = new ProcessResult(ProcessResultType.EXCEPTION, ex.Message);
            } finally {
                // Decremented in finally so that the count stays balanced even when an exception
                // escapes.
                System.Threading.Interlocked.Decrement(ref DoProcessEntryCount);
            }

            if (!this.IsDisposed) {
                // Checked after the decrement; equality now means the last foreground process has
                // finished. List columns are resized, the close menu is unlocked, and the form
                // closes if the exit command ran.
                if (DoProcessEntryCount == backgroundProcessWorkerCount) {
                    this.Invoke(new MethodInvoker(() => {
                        foreach (IControl control in this.ControlDictionary.Values.Where(control => control is ListViewControl)) {
                            ((ListViewControl)control).ResizeColumnsByCharWidthAsNeeded();
                        }

                        SetMainFrameState(this.Handle, true); // this.Enabledで制御するとcloseの時、画面が切り替わるので、ExitProcess実行後に再度GUIを解放する。
                        if (this.CommandFormProcessor.IsExitCommandProcessed) {
                            this.IsClosing = true;
                            this.Close();
                        }
                    }));
                }
            }

            return result;
        }

        public void ShowMessageBoxInvoke(string messageBoxText, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon) {
            // Marshalled to the UI thread and skipped once the form is disposed.
            if (!this.IsDisposed) {
                this.Invoke(new MethodInvoker(() => {
                    MessageBox.Show(messageBoxText, caption, messageBoxButtons, messageBoxIcon);
                }));
            }
        }

        /// <summary>
        /// Only ProcessException and ControlException are accepted, because the dialog shows the UI
        /// XML element where the error occurred. Any other type throws ApplicationException. The
        /// dialog is modal and runs on the UI thread.
        /// </summary>
        protected void ShowExceptionDialog(System.Exception exception) {
            if (!this.IsDisposed) {
                string caption = exception.GetType().Name;
                XmlElement exceptionOccuredUiXmlElement = null;
                if (exception is ProcessException) {
                    exceptionOccuredUiXmlElement = ((ProcessException)exception).ProcessElement;
                } else if (exception is ControlException) {
                    exceptionOccuredUiXmlElement = ((ControlException)exception).ControlElement;
                } else {
                    throw new System.ApplicationException("Unsupported exception has passed.");
                }

                MethodInvoker showingMethod = new MethodInvoker(() => {
                    ExceptionForm exceptionForm = new ExceptionForm(
                        this.CommandFormProcessor.Name,
                        exception.Message,
                        caption,
                        this.CommandFormProcessor.UiXml,
                        this.CommandFormProcessor.ValuesXml,
                        exceptionOccuredUiXmlElement,
                        XMAT.MainForm.IsDebugFunctionEnabled,
                        null, null);
                    // Debugger Attach中であればウィンドウをアクティブにする
                    if (System.Diagnostics.Debugger.IsAttached) {
                        this.Activate();
                    }
                    exceptionForm.ShowDialog();
                    exceptionForm.Dispose();
                });
                if (this.InvokeRequired) {
                    this.Invoke(showingMethod);
                } else {
                    showingMethod();
                }
            }
        }

        /// <summary>
        /// <para>CommandFormProcessorと双方向同期を取るプロパティです。</para>
        /// </summary>
        public FormStatusType FormStatus {
            get { return this.CommandFormProcessor.FormStatus; }
            set { this.CommandFormProcessor.FormStatus = value; }
        }

        #endregion

        #region EncodingConvert

        public void SetErrnTextBox(string text, bool visible) {
            // Carriage returns are stripped before line feeds become Environment.NewLine, so
            // "a\r\nb" and "a\nb" both end up with a single line break.
            errnTextBox.Text = text.Replace("\r", string.Empty).Replace("\n", System.Environment.NewLine);
            errnTextBox.Visible = visible;
        }
        #endregion


        private void switchDisplayFormMenuItem_Click(object sender, System.EventArgs e) {
            // Flips between short and long label names for the whole form.
            UpdateLabelText(!this.CommandFormProcessor.IsShortName);
        }

    }
}
