/*
 * An auto-sized label in the form's label font that shows ampersands literally and starts with a
 * 3-pixel margin on every side.
 */
namespace XMAT.CommandForms
{
	using System.Windows.Forms;

	public class XHeaderLabel : Label
	{
		public XHeaderLabel()
			: base()
		{
			this.AutoSize = true;
			this.Font = CommandForm.GetControlFont(this, CommandForm.LabelFontStyle);
			this.UseMnemonic = false;
			this.Margin = XHeaderLabel.baseMargin;
		}

		private double bottomMarginFactor = 1;

		public new double BottomMarginFactor
		{
			get { return bottomMarginFactor; }
			set
			{
				this.bottomMarginFactor = value;
				// Only the bottom margin scales from the base of 3: a factor of 2 gives 6, and 0.5
				// gives 1 after truncation.
				this.Margin = new Padding(this.Margin.Left, this.Margin.Top, this.Margin.Right, (int)(value * XHeaderLabel.baseMargin.Bottom));
			}
		}

		private static readonly Padding baseMargin = new Padding(3);
	}
}
