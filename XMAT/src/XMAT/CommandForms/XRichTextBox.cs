namespace XMAT.CommandForms
{
	using System.Windows.Forms;

	/// <summary>
	/// Personalized control by product specifications: a rich text box in the font of the
	/// command forms' controls.
	/// </summary>
	public class XRichTextBox : RichTextBox
	{
		public XRichTextBox()
			: base()
		{
			this.Font = CommandForm.GetControlFont(this);
		}
	}
}
