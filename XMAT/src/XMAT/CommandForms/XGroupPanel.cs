namespace XMAT.CommandForms
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Panel that draw a box display child controls.
	/// </summary>
	public class XGroupPanel : XContainerPanel
	{
		/// <summary>
		/// Children have to be added to HeaderPanel or BodyPanel. Adding one to the group itself
		/// throws.
		/// </summary>
		public readonly XContainerPanel HeaderPanel;

		public readonly XContainerPanel BodyPanel;
		
		private readonly Pen borderPen;

		private const int borderPenWidth = 1;

		public XGroupPanel() : base()
		{
			this.borderPen = new Pen(Brushes.DimGray, XGroupPanel.borderPenWidth);
			this.Disposed += (sender, e) => { borderPen.Dispose(); };

			this.ResizeRedraw = true;
			this.SetStyle(ControlStyles.Selectable, false);
			this.TabStop = false;
			this.Wrap = true;

			this.HeaderPanel = new XContainerPanel { Margin = new Padding(3, 0, 3, 0) };
			this.HeaderPanel.Location = new Point(
				this.Padding.Left + this.HeaderPanel.Margin.Left, this.Padding.Top + this.HeaderPanel.Margin.Top);
			this.HeaderPanel.ControlAdded += this.HeaderPanel_ControlAdded;
			this.BodyPanel = new XContainerPanel();
			this.BodyPanel.Location = new Point(
				this.Padding.Left + this.BodyPanel.Margin.Left, 0);
			this.Controls.Add(this.HeaderPanel);
			this.Controls.Add(this.BodyPanel);
			// Subscribed after the two inner panels are added, so only later additions throw.
			this.ControlAdded += this.XGroupPanel_ControlAdded;
		}

		public XGroupPanel(bool isLocateToBottom) : this()
		{
			// When false, the group stays on the same row as the control before it if there is
			// room.
			this.Wrap = isLocateToBottom;
		}

		private void XGroupPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			throw new ApplicationException(
				"Could not append control to Controls.\n" +
				"Must be add to HeaderPanel or BodyPanel.");
		}

		private void HeaderPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			// Anchor None stops header children from being stretched or pinned when the header
			// panel is resized.
			e.Control.Anchor = AnchorStyles.None;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.BodyPanel.Visible)
			{
				// The box starts halfway down the header so the title looks set into the top edge.
				// Without a visible body no box is drawn.
				int controlY = this.Padding.Top + this.HeaderPanel.Margin.Top + this.HeaderPanel.Height / 2;
				e.Graphics.DrawRectangle(this.borderPen, 0, controlY, this.Width - 1, this.Height - controlY - 1);
			}
		}

		/// <summary>
		/// Places the header, then the body below it. The body width is at least the header width,
		/// and it gets all the remaining height. Any spare height is not shared out like in the
		/// base layout.
		/// </summary>
		protected override Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(
			Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
		{
			// Description:
			//		Currently flowLayoutPanel.GetPreferredSize doesn't consider that there is borderPenWidth,
			//		Call "HeaderFlowLayoutPanel.GetPreferredSize" with an extended "proposedSize".
			//
			// ".Width - XGroupPanel.borderPenWidth * 2" to distinguish  between clicking of title and
			// clicking of outside box. For example it seems possible to click a children inside this object.
			//		
			Dictionary<Control, Rectangle> assumedControlLocationDictionary =
				new Dictionary<Control, Rectangle>();
			// When the body is hidden, only the header takes part in the preferred size.
			int width = proposedSize.Width - Padding.Horizontal;
			Rectangle assumedHeaderControlRectangle =
				new Rectangle(HeaderPanel.Location,
					HeaderPanel.GetPreferredSize(new Size(width - HeaderPanel.Margin.Horizontal, 0)));
			assumedControlLocationDictionary.Add(this.HeaderPanel, assumedHeaderControlRectangle);
			if (this.BodyPanel == null || this.BodyPanel.Visible == false)
				return assumedControlLocationDictionary;

			// Description:
			//		We recognized as "HeaderPanel" the child control that was added.
			//		Don't add child controls directly to "XGroupPanel" but it can be designed that deals with it in this way.
			//		Differentiate not by the sequence or the name but type or method in order to avoid confusion.

			// Because the width was specified, so specified part of size is meaningless.
			int top = assumedHeaderControlRectangle.Bottom + this.HeaderPanel.Margin.Bottom + this.BodyPanel.Margin.Top;
			assumedControlLocationDictionary.Add(this.BodyPanel,
					new Rectangle(new Point(this.BodyPanel.Location.X, top),
						this.BodyPanel.GetPreferredSize(
							new Size(Math.Max(width, assumedHeaderControlRectangle.Width) - this.BodyPanel.Margin.Horizontal, proposedSize.Height - top - this.BodyPanel.Margin.Bottom - this.Padding.Bottom))));
			return assumedControlLocationDictionary;
		}
	}
}
