/*
 * Builds an assignment command form that splits its controls into a bordered key panel and a
 * non-key panel, and splits the shared button row into a non-key half on the left and a key half
 * on the right. Initialize fills both panels from the "assign/keyControls" and
 * "assign/nonKeyControls" sections of the UI XML. Each common button goes to the half that matches
 * its own class. ApplyFormStatus shows, hides and enables the non-key side and the set and delete
 * buttons according to FormStatus, and an edit to a key control resets the form to notReadYet. The
 * prevent-unintended-change option combines a main-form setting with a per-form menu check, and
 * together they gate the non-key buttons.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PbxCommunicator;
using XMAT.Properties;
using XMAT.CommandProcessors;
using XMAT.CommandForms.GridControls;
using System.Xml;
using System.IO;

namespace XMAT.CommandForms
{
    public class AssignCommandForm : CommandForm
    {
        readonly XContainerPanel KeyControlsPanel;
        readonly XContainerPanel NonKeyControlsPanel;
        readonly XCommonButtonsPanel NonKeyButtonsPanel;
        readonly XCommonButtonsPanel KeyButtonsPanel;

        /// <summary>
        /// Read once from the main form in the constructor. When it is false, the per-form menu
        /// item and its status label stay hidden and the per-form check has no effect.
        /// </summary>
        readonly bool preventUnintendedDataChangeEnabled;
        public bool PreventUnintendedChangeThisDataEnabled
        {
            get
            {
                // True only when the main-form setting was on at construction and the menu item is
                // checked. For example, with the setting on but the item unchecked this is false,
                // so non-key buttons may be enabled.
                return preventUnintendedDataChangeEnabled &&
                    PreventIncorectChangeOfThisDataToolStripMenuItem.Checked;
            }
        }

        public AssignCommandForm(
            MainForm mainForm,
            PBXConnection pbxConnection,
            DirectoryInfo directoryInfo,
            string commandName,
            string commandDescription,
            byte adoptiveFormatId,
            string lang,
            bool isShortName,
            PbxCommunicator.SignalProcessor.CDLProcessor cdlProcessor)
            :
            base(
                mainForm,
                new CommandProcessors.CommandFormProcessor(
                    pbxConnection, directoryInfo, commandName, commandDescription, adoptiveFormatId, lang, isShortName, cdlProcessor))
        {
            windowStateNormalSize = this.Size;

            // The key panel is added first, so it precedes the non-key panel in
            // TopControlsContainerPanel's control collection.
            KeyControlsPanel = new XContainerPanel(true, false) { 
                Name = "keyControlsPanel",
                Padding = new Padding(3),
                BorderStyle = BorderStyle.FixedSingle
            };
            TopControlsContainerPanel.Controls.Add(KeyControlsPanel);

            NonKeyControlsPanel = new XContainerPanel() {
                Name = "nonKeyControlsPanel",
                Padding = new Padding(3),
            };
            TopControlsContainerPanel.Controls.Add(NonKeyControlsPanel);

            // Rebuilds the shared button row as two equal 50% columns: non-key buttons go in
            // column 0 and key buttons in column 1.
            CommonButtonsPanel.ColumnStyles.Clear();
            CommonButtonsPanel.ColumnCount = 2;
            CommonButtonsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            CommonButtonsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            NonKeyButtonsPanel = new XCommonButtonsPanel() { Name = "nonKeyButtonsPanel" };
            CommonButtonsPanel.Controls.Add(NonKeyButtonsPanel);
            CommonButtonsPanel.SetCellPosition(NonKeyButtonsPanel, new TableLayoutPanelCellPosition(0, 0));
            KeyButtonsPanel = new XCommonButtonsPanel() { Name = "keyButtonsPanel" };
            CommonButtonsPanel.Controls.Add(KeyButtonsPanel);
            CommonButtonsPanel.SetCellPosition(KeyButtonsPanel, new TableLayoutPanelCellPosition(1, 0));

            preventUnintendedDataChangeEnabled = mainForm.PreventUnintendedDataChange;

            // Toggling the per-form menu item re-runs ApplyFormStatus, so button enabling and the
            // prevention status label follow the new checked state straight away.
            PreventIncorectChangeOfThisDataToolStripMenuItem.Click += delegate(object sender, EventArgs e)
            {
                ApplyFormStatus();
            };
        }

        /// <summary>
        /// Returns false when base initialization fails, or when a ControlException is raised while
        /// either panel is built; the exception is shown in a dialog rather than rethrown. Key
        /// controls are built before non-key ones, and both are bound to the same
        /// ValuesControlsNode.
        /// </summary>
        public override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }

            try
            {
                CreateControls(CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode
                    (string.Format("{0}/{1}", "assign", "keyControls")),
                    CommandFormProcessor.ValuesControlsNode, KeyControlsPanel);
                CreateControls(CommandFormProcessor.UiXml.DocumentElement.SelectSingleNode
                    (string.Format("{0}/{1}", "assign", "nonKeyControls")),
                    CommandFormProcessor.ValuesControlsNode, NonKeyControlsPanel);
            }
            catch (ControlException ce)
            {
                ShowExceptionDialog(ce);
                return false;
            }

            return UpdateLabelText(true);
        }

        public bool IsModifiable
        {
            get
            {
                return CommandFormProcessor.IsModifiable;
            }
        }

        /// <summary>
        /// Enables a non-key control only if neither its value element nor any ancestor of it
        /// carries enabled='false'. For example, a control whose enclosing group value element has
        /// enabled='false' stays disabled even while the record is editable.
        /// </summary>
        private void enableNonKeyControlsPanel()
        {
            foreach (IControl xControl in ControlDictionary.Values)
            {
                if (xControl.ControlClass == ControlType.NonKeyControl &&
                    0 == xControl.ValueElement.SelectNodes("ancestor-or-self::*/@enabled[.='false']").Count)
                {
                    xControl.SetEnabled(true);
                }
            }
        }

        /// <summary>
        /// Unlike the enable path, this disables every non-key control regardless of its enabled
        /// attributes.
        /// </summary>
        private void disableNonKeyControlsPanel()
        {
            foreach (IControl xControl in ControlDictionary.Values)
            {
                if (xControl.ControlClass == ControlType.NonKeyControl)
                {
                    xControl.SetEnabled(false);
                }
            }
        }

        /// <summary>
        /// Hides the prevention menu item and status label first, and shows them again only in
        /// branches that call setPreventDataChangeItemsStyle(true). As a result, notReadYet, or a
        /// FormStatus value the switch does not handle, leaves them hidden. Forms without assign
        /// key controls skip the data status label and show both the set and delete buttons with
        /// the non-key controls enabled.
        /// </summary>
        public override void ApplyFormStatus()
        {
            setPreventDataChangeItemsStyle(false);

            if (!CommandFormProcessor.HasAssignKeyControls)
            {
                NonKeyControlsPanel.Visible = true;
                NonKeyButtonsPanel.Visible = true;
                NonKeyButtonsPanel.SetDataChangePrevention(PreventUnintendedChangeThisDataEnabled);

                dataAssignmentStatusLabel.Visible = false; 
                messageStatusStrip.BorderSides = ToolStripStatusLabelBorderSides.None;
                enableNonKeyControlsPanel();

                SetCommonButtonVisible("delButton", true);
                SetCommonButtonVisible("setButton", true);

                setPreventDataChangeItemsStyle(true);
            }
            else
            {
                // Stays empty for a FormStatus value not handled below, which leaves only the
                // DataStatusLabel prefix in the label.
                string statusLabelText = string.Empty;
                switch (FormStatus)
                {
                    case FormStatusType.notReadYet:
                        // Before a read there is no record to edit, so the whole non-key side is
                        // hidden and the per-form prevention check is switched back on for the
                        // next record.
                        NonKeyControlsPanel.Visible = false;
                        NonKeyButtonsPanel.Visible = false;

                        statusLabelText = Resources.DataStatusNotReadYet;
                        dataAssignmentStatusLabel.Image = null;

                        SetUnintendedDataChangePreventionEnabled();
                        break;

                    case FormStatusType.notAssigned:
                        NonKeyControlsPanel.Visible = true;
                        NonKeyButtonsPanel.Visible = true;
                        NonKeyButtonsPanel.SetDataChangePrevention(PreventUnintendedChangeThisDataEnabled);
                        enableNonKeyControlsPanel();

                        // No data exists to delete yet, so only the set button is offered.
                        SetCommonButtonVisible("delButton", false);
                        SetCommonButtonVisible("setButton", true);

                        statusLabelText = Resources.DataStatusNotAssigned;
                        dataAssignmentStatusLabel.Image = Resources.DataNotAssigned;
                        setPreventDataChangeItemsStyle(true);
                        break;

                    case FormStatusType.assigned:
                        NonKeyControlsPanel.Visible = true;
                        NonKeyButtonsPanel.Visible = true;
                        NonKeyButtonsPanel.SetDataChangePrevention(PreventUnintendedChangeThisDataEnabled);

                        SetCommonButtonVisible("delButton", true);

                        // A read-only record keeps its values visible but disables the non-key
                        // controls and hides set, while delete stays available.
                        if (IsModifiable)
                        {
                            enableNonKeyControlsPanel();
                            SetCommonButtonVisible("setButton", true);
                        }
                        else
                        {
                            disableNonKeyControlsPanel();
                            SetCommonButtonVisible("setButton", false);
                        }

                        statusLabelText = Resources.DataStatusAssigned;
                        dataAssignmentStatusLabel.Image = Resources.DataAssigned;
                        setPreventDataChangeItemsStyle(true);
                        break;
                }

                dataAssignmentStatusLabel.Text = Resources.DataStatusLabel + statusLabelText;
            }
        }

        /// <summary>
        /// Only checks the per-form menu item; whether the item and its label are visible is
        /// decided separately by setPreventDataChangeItemsStyle.
        /// </summary>
        public void SetUnintendedDataChangePreventionEnabled()
        {
            PreventIncorectChangeOfThisDataToolStripMenuItem.Checked = true;
        }

        /// <summary>
        /// The status label also requires the item to be checked. For example, with the main
        /// setting on, available true and the item unchecked, the menu item is shown but the label
        /// is hidden.
        /// </summary>
        void setPreventDataChangeItemsStyle(bool available)
        {
            bool isAvailable = preventUnintendedDataChangeEnabled && available;

            PreventIncorectChangeOfThisDataToolStripMenuItem.Visible = isAvailable;
            PreventIncorectChangeOfThisDataToolStripMenuItem.Enabled = isAvailable;
            PreventUnintendedChangeOfThisDataStripStatusLabel.Visible = isAvailable && PreventIncorectChangeOfThisDataToolStripMenuItem.Checked;
        }

        /// <summary>
        /// A key edit means the loaded record no longer matches the key, so the message is cleared
        /// and the form drops to notReadYet, which hides the non-key side until the next read.
        /// Non-key edits are ignored here.
        /// </summary>
        public override void ReflectControlValueChanged(IControl control)
        {
            if (control.ControlClass == ControlType.KeyControl)
            {
                SetStatusMessage(string.Empty);
                ApplyFormStatus(FormStatusType.notReadYet);
            }
        }

        /// <summary>
        /// Each element child becomes a CommonButtonControl. Its value node is found by evaluating
        /// the button's id attribute as an XPath relative to valueParentNode. Non-element children
        /// such as comments or whitespace are skipped.
        /// </summary>
        protected override void CreateCommonButtonControl(XmlNode controlNode, XmlNode valueParentNode)
        {
            foreach (XmlNode childNode in controlNode.ChildNodes)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                XmlElement buttonNode = (XmlElement)childNode;
                XmlElement targetValueNode = (XmlElement)valueParentNode.SelectSingleNode(buttonNode.GetAttribute("id"));

                ButtonControl commonButtonControl = new CommonButtonControl(buttonNode, targetValueNode);

                (commonButtonControl.ControlClass == ControlType.KeyCommonButton ? KeyButtonsPanel : NonKeyButtonsPanel).Controls.Add(commonButtonControl);

                // Only getButton, setButton and delButton are registered under their element name
                // in CommonButtonDictionary. Every button, including any others, is added to the
                // general control dictionary below.
                switch (childNode.Name)
                {
                    case "getButton":
                    case "setButton":
                    case "delButton":
                        CommonButtonDictionary.Add(buttonNode.Name, commonButtonControl);
                        break;
                }

                AddControlToDictionary(commonButtonControl);
            }
        }

        /// <summary>
        /// IsFocusChanging is true only while SelectNextControl runs. That call searches forward
        /// from the key panel for the first tab-stop control, descends into nested containers and
        /// wraps around.
        /// </summary>
        public override void SelectFirstKeyInputControl()
        {
            IsFocusChanging = true;
            
            SelectNextControl(KeyControlsPanel, true, true, true, true);
            
            IsFocusChanging = false;
        }

        /// <summary>
        /// Returns false, after clearing IsFocusChanging, when no control inside the non-key panel
        /// ends up active, for example when all non-key controls are disabled. The assigned-record
        /// path in CommonButtonControl then falls back to the key panel.
        /// </summary>
        public bool SelectFirstNonKeyInputControl()
        {
            IsFocusChanging = true;

            SelectNextControl(NonKeyControlsPanel, true, true, true, true);

            if (ControlUtil.GetDeepActiveControl(NonKeyControlsPanel) == null)
            {
                IsFocusChanging = false;
                return false;
            }

            // Only the first focused, visible control is examined. If it is a grid or a horizontal
            // grid, focus moves into its first cell instead of staying on the grid itself.
            foreach (IControl xControl in ControlDictionary.Values)
            {
                if (xControl.IsFocused && xControl.IsVisibleToAncestorContainer)
                {
                    GridControl gridControl = xControl as GridControl;
                    if (gridControl != null)
                    {
                        gridControl.FocusFirstCell();
                        break;
                    }

                    HorizontalGridControl horizontalGridControl = xControl as HorizontalGridControl;
                    if (horizontalGridControl != null)
                    {
                        horizontalGridControl.FocusFirstCell();
                    }

                    break;
                }
            }
            IsFocusChanging = false;
            return true;
        }
    }
}
