/*
 * A ListView whose mouse-up on empty space reselects the focused item, so clicking blank area
 * keeps a selection.
 */
using System;
using System.Windows.Forms;

namespace XMAT
{
    public class ForcedSelectItemListView : ListView
    {
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (HitTest(e.X, e.Y).Location.CompareTo(ListViewHitTestLocations.None) == 0 && FocusedItem != null)
            {
                FocusedItem.Selected = true;
            }
        }

    }
}
