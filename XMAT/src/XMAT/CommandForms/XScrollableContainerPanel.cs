using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;

namespace XMAT.CommandForms
{
    /// <summary>
    /// A XContainerPanel that can be scrolled.
    /// </summary>
    public class XScrollableContainerPanel : XContainerPanel
    {
        /// <summary>
        /// Returned from the LayoutEngine override, so every layout pass of this panel goes through
        /// this engine instead of the default one.
        /// </summary>
        private readonly XScrollableContainerPanelLayoutEngine scrollableContainerPanelLayoutEngine;

        public XScrollableContainerPanel()
        {
            scrollableContainerPanelLayoutEngine = new XScrollableContainerPanelLayoutEngine();
            this.Dock = DockStyle.Fill;
            this.AutoScroll = true;
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                return scrollableContainerPanelLayoutEngine;
            }
        }

        /// <summary>
        /// Scrolls the active XGroupPanel or its active child into view without affecting the active control.
        /// </summary>
        public void ScrollToActiveObjectIntoView()
        {
            Control activeControl = ControlUtil.GetDeepActiveControl(this);
            if(activeControl == null)
            {
                return;
            }

            // When the active control has no parent it is scrolled to by itself; otherwise the
            // nearest XGroupPanel ancestor is scrolled to first, falling back to the direct parent
            // when there is none.
            Control activeGroupPanel = activeControl;
            if(activeControl.Parent != null)
            {
                activeGroupPanel = activeControl.Parent;
                for (Control parentControl = activeGroupPanel; parentControl != null; parentControl = parentControl.Parent)
                {
                    if(parentControl is XGroupPanel)
                    {
                        activeGroupPanel = parentControl;
                        break;
                    }
                }
            }
            this.ScrollControlIntoView(activeGroupPanel);
            
            // After the group panel is brought into view, the active control's own top-left corner
            // may still be outside the visible area, so it is scrolled to as a second step.
            if((activeControl != activeGroupPanel) && !this.RectangleToScreen(Rectangle.Empty).Contains(activeControl.PointToScreen(Point.Empty)))
            {
                this.ScrollControlIntoView(activeControl);
            }
        }

        /// <summary>
        /// Calculates the preferred size, leaving room for both scroll bars.
        /// </summary>
        /// <param name="proposedSize">The size available to the XScrollableContainerPanel.</param>
        /// <returns>The base preferred size within the area left by the scroll bars, plus the scroll bar sizes.</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // Both scroll bars are always subtracted, even when they are hidden, so the content is
            // sized as if they were shown and the layout does not shift when they appear.
            Size preferredSize = base.GetPreferredSize(
                new Size(proposedSize.Width - SystemInformation.VerticalScrollBarWidth, proposedSize.Height - SystemInformation.HorizontalScrollBarHeight));
            return new Size(preferredSize.Width + SystemInformation.VerticalScrollBarWidth, preferredSize.Height + SystemInformation.HorizontalScrollBarHeight);
        }

        /// <summary>
        /// Fix the issue where it calculates the wrong location due to the scrollbar position.
        /// </summary>
        protected override void SetChildControlLocation(Control childControl, Point location)
        {
            // A location measured from the top of the scrolled content is converted to client
            // coordinates, e.g. y = 300 with the vertical scroll at 120 places the child at 120.
            childControl.Location = new Point(location.X - (this.HorizontalScroll.Visible ? this.HorizontalScroll.Value : 0), location.Y - (this.VerticalScroll.Visible ? this.VerticalScroll.Value : 0));
        }

        public class XScrollableContainerPanelLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                XScrollableContainerPanel containerPanel = (XScrollableContainerPanel)container;

                // Suspending layout keeps the child moves below from starting nested layout
                // passes; scrolling runs inside the suspended block so it sees the final
                // positions.
                containerPanel.SuspendLayout();
                containerPanel.LayoutWithinSpecifiedSize(new Size(containerPanel.Width -
                    containerPanel.Margin.Horizontal - SystemInformation.VerticalScrollBarWidth,
                    containerPanel.Height - containerPanel.Margin.Vertical - SystemInformation.HorizontalScrollBarHeight));
                containerPanel.ScrollToActiveObjectIntoView();
                containerPanel.ResumeLayout();

                // Returning false means the parent of this panel is not asked to lay out again.
                return false; //Do Not Request another layout pass.
            }
        }
    }
}
