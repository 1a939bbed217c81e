/*
 * Gives a button a highlight color while it has focus and makes Enter move focus on like Tab.
 * ForcedPerformClick raises Click by calling OnClick directly.
 */
namespace XMAT.CommandForms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Personalized control by product specifications.
	/// </summary>
	public class XButton : Button
	{
		public XButton()
			: base()
		{
			this.BackColor = Control.DefaultBackColor;
			this.GotFocus += this.XButton_GotFocus;
			this.LostFocus += this.XButton_LostFocus;
		}

		private void XButton_GotFocus(Object sender, EventArgs e)
		{
			this.BackColor = XColors.ActiveControlBackColor;
		}

		private void XButton_LostFocus(Object sender, EventArgs e)
		{
			this.BackColor = Control.DefaultBackColor;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Shift+Enter is matched too but still sends a plain {TAB}, so both keys move focus
			// forward; returning true marks the key handled.
			if (keyData == Keys.Enter || keyData == (Keys.Shift | Keys.Enter))
			{
				SendKeys.SendWait("{TAB}");
				return (true);
			}

			return (base.ProcessDialogKey(keyData));
		}

		public void ForcedPerformClick()
		{
			this.OnClick(EventArgs.Empty);
		}
	}
}
