namespace XMAT.CommandForms
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Class that manages standard colors for Form and pseudo control colors.
	/// </summary>
	public static class XColors
	{
		/// <summary>
		/// Background color in enabled input control when has focus input.
		/// </summary>
		public static readonly Color ActiveControlBackColor = Color.FromArgb(208, 255, 255);
		/// <summary>
		/// Background color in enabled input control when has error and has focus input.
		/// </summary>
		public static readonly Color ActiveErrorControlBackColor = Color.MistyRose;
		/// <summary>
		/// Label text color is specified fixed value.
		/// </summary>
		public static readonly Color LabelForeColor = Control.DefaultForeColor;
		/// <summary>
		/// Label text color when has error.
		/// </summary>
		public static readonly Color ErrorLabelForeColor = Color.Red;
		/// <summary>
		/// Label text color when set empty value to input control or restored last command executed.
		/// </summary>
		public static readonly Color ModifiedLabelForeColor = Control.DefaultForeColor;
		/// <summary>
		/// Colors for grid cell borders and column header backgrounds; they are not tied to the
		/// focus or error states above.
		/// </summary>
		public static readonly Color DataGridViewCellBorderColor = Color.FromArgb(127, 157, 185);
		public static readonly Color DataGridViewColumnHeaderCellBackColor = Color.FromArgb(194, 211, 252);
	}
}
