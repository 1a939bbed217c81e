/*
 * Flow layout panel for common buttons that fills its parent and grows or shrinks to its content.
 * Return moves focus between its controls, and data-change prevention is passed on to each
 * CommonButtonControl child.
 */
using System.Windows.Forms;
using System.Drawing;

namespace XMAT.CommandForms
{
    class XCommonButtonsPanel : FlowLayoutPanel
    {
        public XCommonButtonsPanel()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Dock = DockStyle.Fill;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // A positive proposed width is reduced by 2 before layout, for example 300 becomes
            // 298; a width of 0 is passed on unchanged.
            return base.GetPreferredSize(new Size(proposedSize.Width > 0 ? proposedSize.Width - 2 : proposedSize.Width, proposedSize.Height));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Shift+Return moves focus backwards, wrapping around. Handled stops any further
                // key processing.
                SelectNextControl(this, !e.Shift, true, true, true);
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Children that are not CommonButtonControl instances are skipped.
        /// </summary>
        public void SetDataChangePrevention(bool prevent)
        {
            foreach (var control in Controls)
            {
                var button = control as CommonButtonControl;

                if (button != null)
                {
                    button.SetDataChangePrevention(prevent);
                }
            }
        }
    }
}
