using System;
using System.Windows.Forms;

namespace XMAT_Test
{
    /// <summary>
    /// Contents of the TEST tab: the language and adoptive FID, and one group each for a UI XML
    /// command, a WIN-MAT command and a CDL signal. MainForm_Test wires the controls.
    /// </summary>
    public partial class TestTabPageContents : UserControl
    {
        private Control lastFocusedControl;

        public TestTabPageContents()
        {
            InitializeComponent();

            // The control that last got the focus is remembered, so that the tab can give it back.
            foreach (Control control in new Control[] {
                langJpRadioButton, langEnRadioButton, adoptiveFidNumericUpDown,
                UiCustomCommandCheckBox, UiCommandNameComboBox, UiCustomCommandNameComboBox, UiChooseFolderButton, UiNameListRefreshButton,
                UiCommandTypeComboBox, DestFpcNumericUpDown, UiBatchCommandEditorCheckBox, UiCommandExecuteButton,
                winMatCommandNameTextBox, winMatExecuteButton,
                cdlCommandNameComboBox, cdlFidComboBox, cdlProcessComboBox, cdlExecuteButton })
            {
                control.Enter += (sender, e) => { lastFocusedControl = (Control)sender; };
            }
        }

        /// <summary>
        /// Focuses the control that had the focus last, or the first control when none had it yet.
        /// </summary>
        public void FocusLastFocusedControl()
        {
            if (lastFocusedControl != null)
            {
                lastFocusedControl.Focus();
            }
            else
            {
                SelectNextControl(null, true, true, true, false);
            }
        }
    }
}
