/*
 * Builds a maintenance command form from the UI XML, turning each "maintenance/controls" node into
 * a bordered panel stacked in TopControlsContainerPanel, with only the first panel visible at the
 * start. Four parallel lists, indexed by the position of the controls node, hold each panel, its
 * id, its autoHideFollowingControls flag and its isolatedValidation flag. controlIndexDictionary
 * maps every control, including the start and end parts of range controls, to that same index.
 * Value changes, focus moves and validation all use this index to decide which panels to hide,
 * select or check. While a common button runs, a stopwatch and a 200 ms timer show the rounded
 * elapsed time in the status label. Initialize has to run before the index-based methods, because
 * they look up controlIndexDictionary.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PbxCommunicator;
using PbxCommunicator.SignalProcessor;
using XMAT.CommandProcessors;
using XMAT.CommandForms.RangeControls;
using XMAT.CommandForms.BasicControls;
using XMAT.CommandForms.GridControls;
using System.Collections.Generic;

namespace XMAT.CommandForms
{
    class MaintenanceCommandForm : CommandForm
    {
        /// <summary>
        /// Times common-button processing. It is reset and started in
        /// IndicateCommonButtonProcessingStart and stopped in IndicateCommonButtonProcessingDone,
        /// both only when IsAnyProcessDoing is false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "<保留中>")]
        private readonly Stopwatch commonButtonProcessingStopwatch;
        /// <summary>
        /// Refreshes the elapsed-time label while processing runs. ReflectControlValueChanged also
        /// reads its Enabled state to tell whether a common button is still processing.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "<保留中>")]
        private readonly Timer commonButtonProcessingTimer;
        /// <summary>
        /// Maps each control to the index of its controls node, so the index also picks the panel,
        /// id and flags in the parallel lists below. Filled in Initialize only after every control
        /// has been created.
        /// </summary>
        private readonly Dictionary<IControl, int> controlIndexDictionary = new Dictionary<IControl, int>();
        /// <summary>
        /// Index 0 is the first controls node and the only panel shown initially; each panel holds
        /// the sub-panel of controls and, when present, a common-button container.
        /// </summary>
        private readonly List<XContainerPanel> controlsPanelList = new List<XContainerPanel>();
        /// <summary>
        /// Node ids in panel order; SetControlsVisible turns an id into a panel index through this
        /// list.
        /// </summary>
        private readonly List<string> controlsIdList = new List<string>();
        /// <summary>
        /// Per panel: when true, a value change in that panel hides every later panel.
        /// </summary>
        private readonly List<bool> controlsAutoHideFollowingControlsList = new List<bool>();
        /// <summary>
        /// Per panel: when true, validation from that panel checks only its own controls, and
        /// validation from other panels skips it.
        /// </summary>
        private readonly List<bool> controlsIsolatedValidationList = new List<bool>();

        public MaintenanceCommandForm(MainForm mainForm, PBXConnection pbxConnection, System.IO.DirectoryInfo directoryInfo, string commandName, string commandDescription, byte adoptiveFormatId, string lang, bool isShortName, CDLProcessor cdlProcessor)
            : base(mainForm, new MaintenanceCommandFormProcessor(pbxConnection, directoryInfo, commandName, commandDescription, adoptiveFormatId, lang, isShortName, cdlProcessor))
        {
            // The shared common-buttons panel is hidden because CreateCommonButtonControl places
            // the buttons inside each controls panel instead.
            Size = new Size(700, 600);
            CommonButtonsPanel.Visible = false;
            dataAssignmentStatusLabel.Text = string.Empty;

            commonButtonProcessingStopwatch = new Stopwatch();
            commonButtonProcessingTimer = new Timer();
            commonButtonProcessingTimer.Interval = 200;
            commonButtonProcessingTimer.Tick += (sender, e) => updateElapsedTime();
        }

        private void updateElapsedTime()
        {
            // Rounds up to whole seconds, so an elapsed time of 1.2 s is shown as 00:00:02.
            dataAssignmentStatusLabel.Text = TimeSpan.FromSeconds(Math.Ceiling(commonButtonProcessingStopwatch.Elapsed.TotalSeconds)).ToString();
        }

        public override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            // Document order of these nodes fixes the panel indexes used by every list and by
            // controlIndexDictionary.
            XmlNodeList controlsNodes = CommandFormProcessor.UiXml.DocumentElement.SelectNodes(string.Format("{0}/{1}", "maintenance", "controls"));

            foreach (XmlNode controlsNode in controlsNodes)
            {
                try
                {
                    XContainerPanel controlsPanel = new XContainerPanel();
                    controlsPanel.BorderStyle = BorderStyle.FixedSingle;
                    // The XPath starts with //, so it matches a tab or readonlyTextArea element
                    // anywhere in the UI document, not only inside this controls node.
                    controlsPanel.Wrap = controlsNode.Attributes["wrap"].Value == "always" || controlsNode.SelectSingleNode(string.Format("//{0}|//{1}", "tab", "readonlyTextArea")) != null;

                    TopControlsContainerPanel.Controls.Add(controlsPanel);
                    // Only the first panel starts visible; later ones are shown through
                    // SetControlsVisible.
                    if (controlsPanelList.Count > 0)
                    {
                        controlsPanel.Visible = false;
                    }

                    controlsPanelList.Add(controlsPanel);
                    // The id is stored for lookups and also names the sub-panel below.
                    string id = controlsNode.Attributes["id"].InnerText;
                    controlsIdList.Add(id);
                    // Attribute values count as true only when they are exactly "true".
                    controlsAutoHideFollowingControlsList.Add(controlsNode.Attributes["autoHideFollowingControls"].InnerText == "true");
                    controlsIsolatedValidationList.Add(controlsNode.Attributes["isolatedValidation"].InnerText == "true");

                    XContainerPanel subControlsPanel = new XContainerPanel();
                    subControlsPanel.Name = id;
                    subControlsPanel.Padding = new Padding(3);
                    controlsPanel.Controls.Add(subControlsPanel);
                    // CreateControls can call CreateCommonButtonControl, which adds the button
                    // container to this controlsPanel as its second child, after subControlsPanel.
                    CreateControls(controlsNode, CommandFormProcessor.ValuesControlsNode, subControlsPanel);
                }
                catch (ControlException controlException)
                {
                    // Any panels added before the failing node stay in the form, but Initialize
                    // reports failure.
                    ShowExceptionDialog(controlException);
                    return false;
                }
            }

            // Second pass: a control's panel index is found by comparing its nearest "controls"
            // ancestor, by reference, against each node in controlsNodes.
            foreach (IControl control in ControlDictionary.Values)
            {
                XmlNode controlsNode = XmlUtil.GetAncestorNode(control.ControlElement, "controls");

                for (int i = 0; i < controlsNodes.Count; i++)
                {
                    if (controlsNode == controlsNodes[i])
                    {
                        controlIndexDictionary.Add(control, i);

                        // Start and end parts get the same index, so lookups made with either part
                        // find the range's panel.
                        RangeControl rangeControl = control as RangeControl;
                        if (rangeControl != null)
                        {
                            controlIndexDictionary.Add(rangeControl.StartPartControl, i);
                            controlIndexDictionary.Add(rangeControl.EndPartControl, i);
                        }
                    }
                }
            }

            return UpdateLabelText(true);
        }

        /// <summary>
        /// Creates one MaintenanceCommonButtonControl per child element of the button node, all in
        /// one new container.
        /// </summary>
        protected override void CreateCommonButtonControl(XmlNode controlNode, XmlNode valueParentNode)
        {
            XContainerPanel containerPanel = new XContainerPanel();
            // The last child of TopControlsContainerPanel is the controls panel that Initialize is
            // currently building, so the container becomes that panel's child at index 1.
            TopControlsContainerPanel.Controls[TopControlsContainerPanel.Controls.Count - 1].Controls.Add(containerPanel);

            foreach (XmlElement element in controlNode.SelectNodes("*"))
            {
                // The child's id attribute is used as a relative XPath under valueParentNode; when
                // nothing matches, SelectSingleNode returns null and the button gets a null value
                // element.
                XmlElement valueElement = (XmlElement)valueParentNode.SelectSingleNode(element.GetAttribute("id"));
                MaintenanceCommonButtonControl commonButtonControl = new MaintenanceCommonButtonControl(element, valueElement);

                containerPanel.Controls.Add(commonButtonControl);
                AddControlToDictionary(commonButtonControl);
            }
        }

        /// <summary>
        /// Does nothing in this form.
        /// </summary>
        public override void ApplyFormStatus()
        {
        }

        public override void ReflectControlValueChanged(IControl control)
        {
            // Controls whose value element sets this attribute to "false" never change panel
            // state.
            if (control.ValueElement.GetAttribute("reflectValueChangedToFormState") == "false")
            {
                return;
            }

            // The control must have been registered in Initialize; otherwise the dictionary
            // indexer throws KeyNotFoundException.
            int controlsIndex = controlIndexDictionary[control];

            // The status is cleared only when no common button is processing and the control is
            // not in the last panel. With 3 panels, a change in panel 2 gives 2 + 1 < 3, which is
            // false, so the status stays.
            if (!commonButtonProcessingTimer.Enabled && controlsIndex + 1 < controlsPanelList.Count)
            {
                SetStatusMessage(string.Empty);
                dataAssignmentStatusLabel.Text = string.Empty;
            }

            if (!controlsAutoHideFollowingControlsList[controlsIndex])
            {
                return;
            }

            // Every later panel is hidden, and each of its controls has its error display reset
            // according to its concrete type.
            for (int i = controlsIndex + 1; i < controlsPanelList.Count; i++)
            {
                controlsPanelList[i].Visible = false;

                // Scans the whole dictionary once for each hidden panel to find the controls with
                // that index.
                foreach (KeyValuePair<IControl, int> kvp in controlIndexDictionary)
                {
                    if (kvp.Value == i)
                    {
                        IControl c = kvp.Key;

                        if (c is BasicControl)
                        {
                            BasicControl basicControl = (BasicControl)c;
                            basicControl.ClearErrorMessage();
                            // Marking basic controls as Changed resets their evaluation state,
                            // together with clearing their error message.
                            basicControl.Evaluator.Status = ControlStatus.Changed;
                        }
                        else if (c is GridControl)
                        {
                            ((GridControl)c).ClearErrorStatus();
                        }
                        else if (c is CdnGridControl)
                        {
                            ((CdnGridControl)c).ClearAllCdnStatus();
                        }
                        else if (c is HorizontalGridControl)
                        {
                            ((HorizontalGridControl)c).ClearErrorStatus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread with Invoke, which blocks the caller until the focus change is
        /// done.
        /// </summary>
        public override void SelectFirstKeyInputControl()
        {
            Invoke((MethodInvoker)delegate
            {
                ScrollableContainerPanel.Focus();
                // Starting from ScrollableContainerPanel, this moves forward to the next tab stop,
                // descending into nested children and wrapping around.
                SelectNextControl(ScrollableContainerPanel, true, true, true, true);
            });
        }

        /// <summary>
        /// Returns false for an unknown id without touching any panel; otherwise the visibility is
        /// set on the UI thread.
        /// </summary>
        public bool SetControlsVisible(string id, bool visible)
        {
            int controlsIndex = controlsIdList.IndexOf(id);

            if (controlsIndex < 0)
            {
                return false;
            }

            Invoke((MethodInvoker)delegate
            {
                controlsPanelList[controlsIndex].Visible = visible;
            });

            return true;
        }

        /// <summary>
        /// Every registered non-button control is switched first, then every common button except
        /// the excluded one.
        /// </summary>
        public void SetControlsEnabledInCommonButtonProcess(bool enabled, MaintenanceCommonButtonControl excludeCommonButtonControl)
        {
            foreach (IControl c in controlIndexDictionary.Keys)
            {
                if (!(c is MaintenanceCommonButtonControl))
                {
                    SetControlEnabled(c, enabled);
                }
            }

            foreach (XContainerPanel containerPanel in controlsPanelList)
            {
                // Only panels that received a button container have two children, and that
                // container is always at index 1.
                if (containerPanel.Controls.Count == 2)
                {
                    foreach (MaintenanceCommonButtonControl commonButtonControl in containerPanel.Controls[1].Controls)
                    {
                        if (commonButtonControl != excludeCommonButtonControl)
                        {
                            // Re-enabling still keeps a button disabled when its value element
                            // says enabled="false"; excludeCommonButtonControl is left in its
                            // current state.
                            commonButtonControl.Enabled = enabled && (commonButtonControl.ValueElement.GetAttribute("enabled") != "false");
                        }
                    }
                }
            }

            if (enabled)
            {
                // Focus goes back to ControlsAndHelpSc only when controls are re-enabled.
                ControlsAndHelpSc.Focus();
            }
        }

        public void IndicateCommonButtonProcessingStart(string buttonText)
        {
            // The access-key marker is removed from the button text before it is shown in the
            // status message.
            SetStatusMessage(string.Format(Properties.Resources.Button_ProcessDoingMessageFormat, LogMaker.GetAccessKeyRemovedString(buttonText)));

            // If another process is already running, the stopwatch keeps counting from that
            // earlier start instead of being reset.
            if (!IsAnyProcessDoing)
            {
                commonButtonProcessingStopwatch.Reset();
                commonButtonProcessingStopwatch.Start();
                commonButtonProcessingTimer.Start();
            }
        }

        /// <summary>
        /// The status message depends on the button's status: aborting, pausing or any other.
        /// </summary>
        public void IndicateCommonButtonProcessingDone(ProcessResult processResult, MaintenanceCommonButtonControl commonButton)
        {
            string message = string.Empty;
            
            switch (commonButton.Status)
            {
                case MaintenanceCommonButtonControl.Statuses.aborting:
                    // When aborting ends in a transaction or condition error, no message is set
                    // here, so the existing status text remains.
                    if (processResult.Type != ProcessResultType.TRANSACTION_ERROR && processResult.Type != ProcessResultType.CONDITION_ERROR)
                    {
                        message = string.Format(Properties.Resources.Button_ProcessAbortedMessageFormat, commonButton.MainButtonText);
                    }

                    break;
                case MaintenanceCommonButtonControl.Statuses.pausing:
                    // After a pause, the message saved before the pause is restored when status
                    // messages come from the process element; otherwise the done message is shown.
                    if (CommandFormProcessor.IsSetStatusMessageFromProcessElement)
                    {
                        message = commonButton.BeforePauseStatusMessage;
                    }
                    else
                    {
                        message = string.Format(Properties.Resources.Button_ProcessDoneMessageFormat, commonButton.MainButtonText);
                    }

                    break;
                default:
                    // For other statuses, the done message appears only on a normal end and when
                    // the process element does not supply its own status message.
                    if (processResult.IsNormalEnd && !CommandFormProcessor.IsSetStatusMessageFromProcessElement)
                    {
                        message = string.Format(Properties.Resources.Button_ProcessDoneMessageFormat, commonButton.MainButtonText);
                    }

                    break;
            }

            // An empty message leaves the current status text unchanged.
            if (!string.IsNullOrEmpty(message))
            {
                SetStatusMessage(message);
            }

            // When the last process ends, the timer stops and one final update shows the total
            // rounded duration.
            if (!IsAnyProcessDoing)
            {
                commonButtonProcessingTimer.Stop();
                commonButtonProcessingStopwatch.Stop();
                updateElapsedTime();
            }
        }

        /// <summary>
        /// Tries to move focus into the first tab stop of the panel after the control's panel. It
        /// falls back to SelectFirstKeyInputControl when that panel is hidden, has no tab stop, or
        /// the control is in the last panel.
        /// </summary>
        public void SelectNextControlsPanel(IControl control)
        {
            int nextControlsIndex = controlIndexDictionary[control] + 1;

            if (nextControlsIndex < controlsPanelList.Count)
            {
                XContainerPanel controlsPanel = controlsPanelList[nextControlsIndex];
                if (controlsPanel.Visible && controlsPanel.SelectNextControl(controlsPanel, true, true, true, true))
                {
                    return;
                }
            }

            SelectFirstKeyInputControl();
        }

        /// <summary>
        /// Chooses which controls to validate by panel index. Example: with panels 0, 1 and 2,
        /// where panel 1 is isolated, a sender in panel 2 validates panels 0 and 2, and a sender in
        /// panel 1 validates only panel 1.
        /// </summary>
        public bool ValidateInputControls(IControl senderControl, bool isNonKeyCheck, out IControl firstErrorControl)
        {
            int senderControlsIndex = controlIndexDictionary[senderControl];

            Func<KeyValuePair<IControl, int>, bool> func;

            if (controlsIsolatedValidationList[senderControlsIndex])
            {
                func = kvp => kvp.Value == senderControlsIndex;
            }
            else
            {
                func = kvp => kvp.Value <= senderControlsIndex && !controlsIsolatedValidationList[kvp.Value];
            }

            // The keys include range start and end parts and common buttons, so all of them are
            // passed to the base validation when their panel is in scope.
            return base.ValidateInputControls(controlIndexDictionary.Where(func).Select(kvp => kvp.Key), isNonKeyCheck, out firstErrorControl);
        }
    }
}
