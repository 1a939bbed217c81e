/*
 * Provides a flat, list-only combo box in the form's control font that can size itself to its
 * widest item. When it sits in a ComboBoxBorderPanel, it keeps that panel's size and frame in step
 * with its own width and enabled state.
 */
namespace XMAT.CommandForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Util;

	/// <summary>
	/// Personalized DropDownCombobox control by product specifications.
	/// </summary>
	public class XDropDownComboBox : ComboBox
	{
		/// <summary>
		/// Created once in the constructor and disposed with the control; it is used only to
		/// measure item text.
		/// </summary>
		private Graphics graphics;

		// Constructor.
		public XDropDownComboBox()
			: base()
		{
			this.graphics = this.CreateGraphics();
			this.Disposed += (sender, e) => { graphics.Dispose(); };

			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.Font = CommandForm.GetControlFont(this);
			this.ImeMode = ImeMode.Disable;

			this.FlatStyle = FlatStyle.Flat;
			this.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.AutoCompleteMode = AutoCompleteMode.Append;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			this.BackColor =
				this.Enabled ? SystemColors.Window : SystemColors.Control;
			// A disabled box gets a grey background and no tab stop, and the border panel repaints
			// so that its frame disappears.
			this.SetStyle(ControlStyles.UserMouse, !this.Enabled);
			this.TabStop = this.Enabled;
			ComboBoxBorderPanel borderPanel = this.Parent as ComboBoxBorderPanel;
			if (borderPanel != null) borderPanel.Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.Enabled)
			{
				base.OnKeyDown(e);
			}
			else
			{
				// While the box is disabled, every key is swallowed, but Tab and Enter still send
				// a Tab so that focus passes on.
				e.Handled = true;
				switch (e.KeyCode)
				{
					case Keys.Tab:
					case Keys.Enter:
						SendKeys.SendWait("{TAB}");
						break;
					default:
						e.SuppressKeyPress = true;
						break;
				}
			}
		}

		public void AdjustWidth()
		{
			int oldWidth = this.Width;
			float maxItemWidth = 0;
			// All items must be strings. For example, if the widest item measures 80.6 pixels, the
			// width becomes 80 plus the drop-down button width; with no items, only the button
			// width remains.
			foreach (string s in this.Items)
			{
				maxItemWidth = Math.Max(maxItemWidth,
					graphics.MeasureString(s, this.Font).Width);
			}
			this.Width = (int)maxItemWidth + WindowsAPI.ComboBoxDropDownButtonWidth;
			ComboBoxBorderPanel borderPanel = this.Parent as ComboBoxBorderPanel;
			if (borderPanel != null) borderPanel.AdjustSize();
			if (oldWidth != this.Width) this.Invalidate();
		}
	}
}
