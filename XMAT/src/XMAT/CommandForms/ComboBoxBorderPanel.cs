/*
 * Frames a combo box with a one-pixel black border: the panel hosts the box at (1,1), sizes itself
 * to the box plus one pixel per side, resizes whenever the box's size changes, and paints the
 * frame only while the box is enabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace XMAT.CommandForms
{
	public class ComboBoxBorderPanel : Panel
	{
		private readonly ComboBox comboBox;
		private readonly Pen borderPen;
		private const int borderPenWidth = 1;

		public ComboBoxBorderPanel(ComboBox comboBox) : base()
		{
			this.comboBox = comboBox;
			this.borderPen = new Pen(Brushes.Black, ComboBoxBorderPanel.borderPenWidth);
			this.Disposed += (sender, e) => { borderPen.Dispose(); };

			// The panel takes over the box's margin and the box's own margin is cleared, so the
			// spacing around the framed pair stays as before.
			this.Margin = this.comboBox.Margin;
			this.Padding = Padding.Empty;
			this.comboBox.Margin = Padding.Empty;
			this.Controls.Add(this.comboBox);
			this.comboBox.SizeChanged += (sender, e) => { AdjustSize(); };
			AdjustSize();
		}

		public void AdjustSize()
		{
			this.Size = GetPreferredSize(Size.Empty);
			comboBox.Location = new Point(ComboBoxBorderPanel.borderPenWidth, ComboBoxBorderPanel.borderPenWidth);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// The proposed size is ignored; a 120x21 box gives a 122x23 panel.
			return new Size(comboBox.Width + ComboBoxBorderPanel.borderPenWidth * 2, comboBox.Height + ComboBoxBorderPanel.borderPenWidth * 2);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (comboBox.Enabled)
			{
				// Width - 1 and Height - 1 keep the right and bottom edges of the frame inside the
				// panel.
				e.Graphics.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
			}
		}
	}
}
