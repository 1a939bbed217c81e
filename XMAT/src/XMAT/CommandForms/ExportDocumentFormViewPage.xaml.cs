/*
 * Page that stacks content vertically inside the base page's scroll viewer and reports overflow by
 * comparing the stack's measured size with the viewer's rendered size.
 */
using System.Windows.Controls;

namespace XMAT.CommandForms {
    public class ExportDocumentFormViewPage : ExportDocumentBasePage {
        public readonly StackPanel ContentStackPanel;
        public ExportDocumentFormViewPage() {
            ContentStackPanel = new StackPanel() { Orientation = Orientation.Vertical };

            this.ContentScrollViewer.Content = this.ContentStackPanel;
        }

        #region BasePageからOverride
        public override bool IsContentHeightOverflowed {
            get {
                // DesiredSize is only set by a layout measure pass, and an exactly equal height
                // already counts as overflow.
                return ContentStackPanel.DesiredSize.Height >= ContentScrollViewer.ActualHeight;
            }
        }

        public override bool IsContentWidthOverflowed {
            get {
                return ContentStackPanel.DesiredSize.Width >= ContentScrollViewer.ActualWidth;
            }
        }
        #endregion
    }
}
