/*
 * A date picker in the form's control font that handles background erasing itself: it fills the
 * client area with BackColor and skips the default handling.
 */
using System.Drawing;
using System.Windows.Forms;

namespace XMAT.CommandForms
{
	class XDateTimePicker : DateTimePicker
	{
		public XDateTimePicker() : base()
		{
			this.Font = CommandForm.GetControlFont(this);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WindowMessage.ERASEBKGND:
					Graphics g = Graphics.FromHdc(m.WParam);
					SolidBrush b = new SolidBrush(this.BackColor);
					g.FillRectangle(b, this.ClientRectangle);
					b.Dispose();
					g.Dispose();
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
	}
}
