namespace XMAT.CommandForms
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Layout;

	/// <summary>
	/// Container that processes child controls and wrapping of controls.
	/// </summary>
	public class XContainerPanel : Panel, IXContainerPanel
	{
		/// <summary>
		/// List managed child controls, exclude child controls of it contained inside.
		/// </summary>
		public List<Control> ChildControlList;

		/// <summary>
		/// When true, the preferred width can grow to the proposed width instead of staying at the
		/// content width. See GetPreferredSize.
		/// </summary>
		private readonly bool isWidthExpandable;
		private readonly bool isHeightExpandable;
		/// <summary>
		/// Per-child wrap flag used for children that are neither a RadioButton nor an
		/// IXContainerPanel. It defaults to false when a child is added.
		/// </summary>
		private readonly Dictionary<Control, bool> childControlWrapDictionary;
		private readonly XContainerPanelCustomLayoutEngine containerPanelLayoutEngine;

		/// <summary>
		/// Constructor.
		/// </summary>
		public XContainerPanel()
			: this(false, false)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="isWidthExpandable">Whether width can extend to container outside.</param>
		/// <param name="isHeightExpandable">Whether height can extend to container outside.</param>
		public XContainerPanel(bool isWidthExpandable, bool isHeightExpandable)
			: base()
		{
			this.containerPanelLayoutEngine = new XContainerPanelCustomLayoutEngine();

			this.ResizeRedraw = true;
			this.TabStop = false;
			this.ChildControlList = new List<Control>();
			this.childControlWrapDictionary = new Dictionary<Control, bool>();
			this.ControlAdded += this.XContainerPanel_ControlAdded;
			this.ControlRemoved += this.XContainerPanel_ControlRemoved;
			this.isWidthExpandable = isWidthExpandable;
			this.isHeightExpandable = isHeightExpandable;
			// Wrap is on by default, so when this panel sits inside another it starts on a new
			// row.
			this.Wrap = true;
		}

		private void XContainerPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			this.ChildControlList.Add(e.Control);
			// A wrap value set before the control was added is kept.
			if (!this.childControlWrapDictionary.ContainsKey(e.Control))
				this.childControlWrapDictionary.Add(e.Control, false);
		}

		private void XContainerPanel_ControlRemoved(object sender, ControlEventArgs e)
		{
			this.ChildControlList.Remove(e.Control);
			this.childControlWrapDictionary.Remove(e.Control);
		}

		/// <summary>
		/// To easily understand program flow during debugging,
		/// label the layout functions of each child control and self.
		/// </summary>
		/// <param name="childControl">The child control.</param>
		/// <param name="wrap">Whether to wrap.</param>
		public void SetChildControlWrap(Control childControl, bool wrap)
		{
			// The indexer also works for a control that is not a child, but only children are ever
			// read during layout.
			this.childControlWrapDictionary[childControl] = wrap;
		}

		/// <summary>
		/// Layout the child controls within the specified size and extend its if need.
		/// Call this method from the container's side.
		/// </summary>
		/// <param name="size">Layout to fit this size.</param>
		public virtual void LayoutWithinSpecifiedSize(Size size)
		{
			// Calculates the location that should be assume from the size
			// the admitted.
			Dictionary<Control, Rectangle> assumedControlLocationDictionary =
				this.GetAssumedControlRectangleDictionary(size, null);

			// Move each control to its calculated location.
			foreach (KeyValuePair<Control, Rectangle> kvp in assumedControlLocationDictionary)
			{
				// Nested containers get a full layout at their assigned size; plain controls are
				// just resized.
				this.SetChildControlLocation(kvp.Key, kvp.Value.Location);
				IXContainerPanel childContainer = kvp.Key as IXContainerPanel;
				if (childContainer != null)
					childContainer.LayoutWithinSpecifiedSize(kvp.Value.Size);
				else
					kvp.Key.Size = kvp.Value.Size;
			}

			// With AutoScroll on, the panel keeps its given size and the content scrolls instead.
			if (this.AutoScroll == false)
			{
				// To equal width are child controls.
				this.Size = this.GetPreferredSize(
					size, assumedControlLocationDictionary);
				// Description:
				//		XMAT's container panels are generally required to equal width, that
				//		is extended width to container outside. Therefore it's okay to set
				//		the size, not specified size. The reason is XMAT organizes a command
				//		form that is composed of container panels like a puzzle.
				//		
				//		However, Setting the Size of some container panels is problematic.
				//		Set "flowLayoutPanel.Width = x" sets "x + flowLayoutPanel.Padding.Right".
				//		Set "groupPanel.Width = x" sets "x - 2".
				//
				//		The bad example is don't set "XGroupPanel.Dock = DockStyle.Fill".
				//		If you set it, may be having child controls of some container inside
				//		a XGroupPanel layout may be hidden. 
			}
		}

		/// <summary>
		/// Overridden method to change the location controls.
		/// For some controls, the location setting has some problem.
		/// Focused textBox is one of the samples.
		/// </summary>
		/// <param name="childControl">The child control.</param>
		/// <param name="location">The setting location.</param>
		protected virtual void SetChildControlLocation(Control childControl, Point location)
		{
			childControl.Location = location;
		}

		/// <summary>
		/// Whether to show child controls from the left like FlowLayoutPanel.
		/// In XMAT, the value when the control is container is set true basically.
		/// </summary>
		public bool Wrap { get; set; }

		/// <summary>
		/// To be able to expand child controls depending on height of outside.
		/// </summary>
		public bool IsHeightExpandable
		{
			get { return this.isHeightExpandable; }
		}

		/// <summary>
		/// Calculates whether what is capable of moves the child control and, returns size.
		/// </summary>
		/// <param name="proposedSize">The specified size.</param>
		/// <returns>Size that can put all child controls displayed within specified size.</returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			// Call by the other container. Computed the control be less than specified size.
			// May be return Size.Empty.
			Dictionary<Control, Rectangle> assumedControlLocationDictionary =
				this.GetAssumedControlRectangleDictionary(proposedSize, null);
			
			return this.GetPreferredSize(proposedSize, assumedControlLocationDictionary);
		}

		/// <summary>
		/// Calculates whether what is capable of moves the child control and, returns size.
		/// </summary>
		/// <param name="proposedSize"></param>
		/// <param name="assumedControlRectangleDictionary"></param>
		/// <returns>Size that can put all child controls displayed within specified size.</returns>
		protected virtual Size GetPreferredSize(Size proposedSize, Dictionary<Control, Rectangle> assumedControlRectangleDictionary)
		{
			// A panel with no visible children reports an empty size.
			if (assumedControlRectangleDictionary.Count == 0) return Size.Empty;

			int width = assumedControlRectangleDictionary.Max(
				kvp => kvp.Value.Right + kvp.Key.Margin.Right) + this.Padding.Right + this.BorderDoubleSize.Width;

			// Expansion to the proposed width is skipped while the form is sizing to its preferred
			// size; otherwise that size would never shrink.
			return new Size(this.isWidthExpandable && this.CommandForm.IsFormSizingToPreferred == false
					? Math.Max(width, proposedSize.Width) : width,
				assumedControlRectangleDictionary.Max(
					kvp => kvp.Value.Bottom + kvp.Key.Margin.Bottom) + this.Padding.Bottom + this.BorderDoubleSize.Height);
		}

		protected Size BorderSize { get; private set; }

		protected Size BorderDoubleSize { get; private set; }

		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set
			{
				base.BorderStyle = value;
				switch (base.BorderStyle)
				{
					case BorderStyle.FixedSingle:
						this.BorderSize = SystemInformation.BorderSize;
						break;
					case BorderStyle.Fixed3D:
						this.BorderSize = SystemInformation.Border3DSize;
						break;
					default:
						this.BorderSize = Size.Empty;
						break;
				}
				// Both sides count, so FixedSingle with a 1px border adds 2px to each dimension.
				this.BorderDoubleSize = new Size(BorderSize.Width * 2, BorderSize.Height * 2);
			}
		}

		/// <summary>
		/// Layout pass: each visible child goes right of the last one if it fits, or else to a new
		/// row under the lowest bottom so far. Unless heights were given, any spare height is then
		/// spread and the method calls itself once more with per-control heights.
		/// </summary>
		protected virtual Dictionary<Control, Rectangle> GetAssumedControlRectangleDictionary(Size proposedSize, Dictionary<Control, int> controlPreferredHeightSpecifiedDictionary)
		{
			// Calculates the position where the child control can put.
			Dictionary<Control, Rectangle> assumedControlLocationDictionary =
				new Dictionary<Control, Rectangle>();
			List<List<Control>> assumedControlListListInWidth =
				new List<List<Control>>();

			foreach (Control childControl in this.ChildControlList)
			{
				if (childControl.Visible == false) continue;
				
				// Height 0 leaves the child to pick its own preferred height.
				int childPreferredHeight = 0;
				if (controlPreferredHeightSpecifiedDictionary != null)
					controlPreferredHeightSpecifiedDictionary.TryGetValue(
						childControl, out childPreferredHeight);

				// Clamped at 0 so a tiny proposal never passes a negative width.
				int targetProposedWidth = Math.Max(0, proposedSize.Width - this.BorderDoubleSize.Width - this.Padding.Horizontal - childControl.Margin.Horizontal);
				// LastOrDefault on a Dictionary relies on insertion order with no removals, which
				// holds because the dictionary is built fresh here.
				KeyValuePair<Control, Rectangle> lastAssumedControlRectangleKvp =
					assumedControlLocationDictionary.LastOrDefault();

				// Description:
				//		In the initial determination generated "assumedChildControlRectangle".
				//		If the child control has child control inside, in order for the child control
				//		to calculate its own layout, have sent by the specified "width" the letter subtracted a value only padding.
				if (lastAssumedControlRectangleKvp.Key == null)
				{
					// Initial
					Rectangle assumedChildControlRectangle =
						new Rectangle(
							new Point(this.Padding.Left + childControl.Margin.Left,
								this.Padding.Top + childControl.Margin.Top),
							childControl.GetPreferredSize(
								new Size(targetProposedWidth, childPreferredHeight)));

					assumedControlLocationDictionary.Add(childControl, assumedChildControlRectangle);
					assumedControlListListInWidth.Add(new List<Control> { childControl });
					continue;
				}

				IXContainerPanel childContainerPanel = childControl as IXContainerPanel;
				bool wrap = false;
				// Radio buttons always start a new row, so each option sits on its own line.
				if (childControl is RadioButton)
					wrap = true;
				else if (childContainerPanel != null) wrap = childContainerPanel.Wrap;
				else this.childControlWrapDictionary.TryGetValue(childControl, out wrap);

				if (wrap == false)
				{
					// Measured from the outer edge, including the right margin, of the last placed
					// control.
					int lastAssumedControlRectangleRight = lastAssumedControlRectangleKvp.Value.Right + lastAssumedControlRectangleKvp.Key.Margin.Right;
					int sisterRemainderWidth = proposedSize.Width -
						lastAssumedControlRectangleRight - childControl.Margin.Horizontal - this.Padding.Right - this.BorderSize.Width;
					// Same-row placement uses the unconstrained preferred width, so a control that
					// wraps its own content is never squeezed.
					Size childPreferredSize = childControl.GetPreferredSize(
						new Size(int.MaxValue, childPreferredHeight));
					// Example: proposed 300, last right edge 200, margins 6, right padding 3 and
					// border 1 leave 90. A 90px child fits, a 91px child moves to a new row.
					if (sisterRemainderWidth >= childPreferredSize.Width)
					{
						// If the following child control can be displayed in the remainder width horizontally,
						// consider the location of horizontally.
						Rectangle assumedChildControlRectangle =
							new Rectangle(new Point(
								lastAssumedControlRectangleRight + childControl.Margin.Left,
								lastAssumedControlRectangleKvp.Value.Y - lastAssumedControlRectangleKvp.Key.Margin.Top + childControl.Margin.Top),
								childPreferredSize);

						assumedControlLocationDictionary.Add(childControl, assumedChildControlRectangle);
						assumedControlListListInWidth.Last().Add(childControl);
						continue;
					}
				}

				// Otherwise, requires newline.
				// Location of below the longest child control of the child control of the line above of this control is considered.
				// Description:
				//		The child control of the following line may not be longest.
				Rectangle assumedChildControlRectangle2 =
					new Rectangle(new Point(
						this.Padding.Left + childControl.Margin.Left,
						assumedControlLocationDictionary.Max(
							controlRectangleKvp => controlRectangleKvp.Value.Bottom +
								controlRectangleKvp.Key.Margin.Bottom) + childControl.Margin.Top),
						childControl.GetPreferredSize(
							new Size(targetProposedWidth, childPreferredHeight)));

				assumedControlLocationDictionary.Add(childControl, assumedChildControlRectangle2);
				assumedControlListListInWidth.Add(new List<Control> { childControl });
			}

			// On the second pass, with given heights, the result is returned without
			// redistributing again, which ends the recursion.
			if (assumedControlLocationDictionary.Count == 0
				|| controlPreferredHeightSpecifiedDictionary != null) return assumedControlLocationDictionary;
			
			// Spare height is measured below the last row only.
			int remainderHeight = proposedSize.Height - assumedControlListListInWidth.Last().Max(
				control => assumedControlLocationDictionary[control].Bottom + control.Margin.Bottom)
				- this.Padding.Bottom - this.BorderSize.Height;
			if (remainderHeight <= 0) return assumedControlLocationDictionary;

			// Distributes the remainder height to child controls.
			controlPreferredHeightSpecifiedDictionary = new Dictionary<Control, int>();
			int counter = 0;
			Dictionary<Control, int> thisPreferredHeightDictionary = new Dictionary<Control, int>();
			foreach (List<Control> controlList in assumedControlListListInWidth)
			{
				bool isControlListIncludingHeightExpandableControl = false;
				// Controls shorter than their row's tallest get the difference as well, so
				// expanded rows fill out evenly.
				int maxBottom = controlList.Max(control => assumedControlLocationDictionary[control].Bottom + control.Margin.Bottom);
				foreach (Control control in controlList)
				{
					List<Control> allDescendantOrSelfControlList = new List<Control> { control };
					allDescendantOrSelfControlList.AddRange(control.GetAllDescendantControls());
					// A row counts if any control in it, or anything inside one, is a
					// height-expandable container.
					if (allDescendantOrSelfControlList.Any(
						descendantOrSelfControl =>
						descendantOrSelfControl is IXContainerPanel && ((IXContainerPanel)descendantOrSelfControl).IsHeightExpandable))
					{
						isControlListIncludingHeightExpandableControl = true;
						controlPreferredHeightSpecifiedDictionary.Add(control, 0);
						thisPreferredHeightDictionary.Add(control, maxBottom - assumedControlLocationDictionary[control].Bottom - control.Margin.Bottom);
					}
				}

				if (isControlListIncludingHeightExpandableControl)
					counter++;
			}
			
			if (counter == 0) return assumedControlLocationDictionary;

			// Integer division splits the spare height evenly between rows. 100px over 3 rows
			// gives 33 each, and the 1px remainder is left unused.
			int remainderHeightPerControl = remainderHeight / counter;
			foreach (Control control in controlPreferredHeightSpecifiedDictionary.Keys.ToList())
				controlPreferredHeightSpecifiedDictionary[control] =
					assumedControlLocationDictionary[control].Height +
					thisPreferredHeightDictionary[control] + remainderHeightPerControl;

			// A second pass with fixed heights lets the new sizes move the rows below them.
			return GetAssumedControlRectangleDictionary(proposedSize, controlPreferredHeightSpecifiedDictionary);

		}

		/// <summary>
		/// To access form instance directly.
		/// </summary>
		public CommandForm CommandForm
		{
			// Null until the panel is on a CommandForm; GetPreferredSize reads it when
			// width-expandable, so it must be on the form by then.
			get { return this.FindForm() as CommandForm; }
		}

		/// <summary>
		/// Layout engine defined for diagnosis.
		/// This object doesn't do anything.
		/// </summary>
		public override LayoutEngine LayoutEngine
		{
			get { return this.containerPanelLayoutEngine; }
		}

		/// <summary>
		/// Returning true without arranging anything disables WinForms' built-in layout; positions
		/// only change through LayoutWithinSpecifiedSize.
		/// </summary>
		public class XContainerPanelCustomLayoutEngine : LayoutEngine
		{
			/// <summary>
			/// Returns true.
			/// </summary>
			/// <param name="container">Object for layout.</param>
			/// <param name="layoutEventArgs">Event argument for layout.</param>
			/// <returns>True.</returns>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				return true;
			}
		}
	}
}
