/*
 * Highlights an editable combo box while it has focus and turns Enter or Shift+Enter into a Tab
 * keystroke that moves focus on.
 */
namespace XMAT.CommandForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Util;

	/// <summary>
	/// Personalized ComboBox control by product specifications.
	/// </summary>
	public class XComboBox : ComboBox
	{
		public XComboBox()
			: base()
		{
			this.GotFocus += this.XComboBox_GotFocus;
			this.LostFocus += this.XComboBox_LostFocus;
		}

		private void XComboBox_GotFocus(object sender, EventArgs e)
		{
			this.BackColor = XColors.ActiveControlBackColor;
		}

		private void XComboBox_LostFocus(object sender, EventArgs e)
		{
			// When not focused, the box uses the system window color, not Control.DefaultBackColor
			// as XButton does.
			this.BackColor = SystemColors.Window;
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
