/*
 * Highlights a check box while it has focus and makes Enter, with or without Shift, send a Tab
 * keystroke that moves focus on.
 */
namespace XMAT.CommandForms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Personalized control by product specifications.
	/// </summary>
	public class XCheckBox : CheckBox
	{
		public XCheckBox()
			: base()
		{
			this.GotFocus += this.XCheckBox_GotFocus;
			this.Validated += this.XCheckBox_Validated;
		}

		private void XCheckBox_GotFocus(Object sender, EventArgs e)
		{
			this.BackColor = XColors.ActiveControlBackColor;
		}

		/// <summary>
		/// The color is reset on Validated rather than on LostFocus, so the highlight stays if
		/// validation is cancelled.
		/// </summary>
		private void XCheckBox_Validated(object sender, EventArgs e)
		{
			this.BackColor = Control.DefaultBackColor;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Return || keyData == (Keys.Shift | Keys.Return))
			{
				SendKeys.SendWait("{TAB}");
				return (true);
			}

			return (base.ProcessDialogKey(keyData));
		}
	}
}
