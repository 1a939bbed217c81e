/*
 * Page that lays out table grids side by side, each wrapped in a margin border, inside the base
 * page's scroll viewer with the horizontal bar hidden. Grids move between pages through
 * AddContentGrid and RemoveContentGrid, and the overflow checks compare the measured strip with
 * the viewer.
 */
using System.Windows;
using System.Windows.Controls;

namespace XMAT.CommandForms {
    public class ExportDocumentTableViewPage : ExportDocumentBasePage {
        public readonly StackPanel ContentGridStackPanel;
        public ExportDocumentTableViewPage(Grid contentGrid) {
            ContentGridStackPanel = new StackPanel { 
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Orientation = Orientation.Horizontal,
            };
            ContentScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            ContentScrollViewer.Content = ContentGridStackPanel;
            this.AddContentGrid(contentGrid);
        }
        public void AddContentGrid(Grid contentGrid) {
            // The 10-unit margin is part of the measured size, so a 300-wide grid adds 320 to
            // DesiredSize.Width.
            ContentGridStackPanel.Children.Add(new Border {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin=new Thickness(10),
                Child = contentGrid,
            });
        }
        /// <summary>
        /// 単票形式は派生クラスの役目だが、
        /// 一覧形式は移し替えなどの機能で移動する際にContentGridの親Borderを取得して親Border含めて削除する必要があるのでこの実装でいいかな…
        /// </summary>
        public void RemoveContentGrid(Grid contentGrid) {
            // The grid must have been added through AddContentGrid, because its parent has to be
            // the wrapping Border.
            Border parentBorder = (Border)contentGrid.Parent;
            this.ContentGridStackPanel.Children.Remove(parentBorder);
            // Detaching the grid frees it to be added to another page's border.
            parentBorder.Child = null;
        }

        #region BasePageからOverride
        public override bool IsContentHeightOverflowed {
            get {
                return ContentGridStackPanel.DesiredSize.Height >= ContentScrollViewer.ActualHeight;
            }
        }

        public override bool IsContentWidthOverflowed {
            get {
                return ContentGridStackPanel.DesiredSize.Width >= ContentScrollViewer.ActualWidth;
            }
        }
        #endregion
    }
}
