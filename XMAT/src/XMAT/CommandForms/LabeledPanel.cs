/*
 * Provides a self-sizing, top-down, non-wrapping panel whose first child is a header label that
 * callers can retitle, recolor or collapse.
 */
using System.Drawing;
using System.Windows.Forms;

namespace XMAT.CommandForms
{
    class LabeledPanel : FlowLayoutPanel
    {
        XHeaderLabel label;

        public LabeledPanel()
            : base()
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Dock = DockStyle.None;
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;

            label = new XHeaderLabel();
            this.Controls.Add(label);
        }

        public void SetLabelText(string text)
        {
            label.Text = text;
        }

        public string GetLabelText()
        {
            return label.Text;
        }

        public void SetLabelColor(Color color)
        {
            label.ForeColor = color;
        }

        /// <summary>
        /// Collapses the label to zero size and margin instead of hiding it, so it stays in the
        /// control collection while taking no space.
        /// </summary>
        public void HideLabel()
        {
            label.AutoSize = false;
            label.Size = Size.Empty;
            label.Margin = Padding.Empty;
        }
    }
}
