/*
 * Shows a tri-state check box on each tree node by using the node's image index (Off, On, Middle)
 * as its check state. A click on a node's icon or text, or Space on the selected node, toggles the
 * node through NodeChecked. NodeChecked copies the new image down to every descendant, and sets
 * Checked only on nodes with no children. It then walks up to the root, recomputing each
 * ancestor's image from its children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CheckedTreeViewLib
{
    [ToolboxBitmap(typeof(TreeView))]
    public partial class CheckedTreeView : TreeView
    {
        /// <summary>
        /// The values double as image indices, so their order must match the SetKeyName calls in
        /// InitializeComponent.
        /// </summary>
        public enum CheckImage
        {
            Off,
            On,
            Middle
        }

        public CheckedTreeView()
        {
            InitializeComponent();

            ImageList = imageList;
            ImageIndex = SelectedImageIndex = (int)CheckImage.Off;
        }

        protected override ControlCollection CreateControlsInstance()
        {
            return base.CreateControlsInstance();
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            int imgWidth = e.Node.TreeView.ImageList.ImageSize.Width;
            // The node's bounds are widened to the left by one image width so a click on the icon
            // counts. For example, X 40 with 16-pixel images starts the hit area at 24.
            Rectangle r = new Rectangle(e.Node.Bounds.X - imgWidth, e.Node.Bounds.Y,
                e.Node.Bounds.Width + imgWidth, e.Node.Bounds.Height);

            if (r.Contains(e.X, e.Y))
            {
                // Off and Middle both become On, so clicking a partly checked parent checks its
                // whole subtree.
                NodeChecked(e.Node, !(e.Node.ImageIndex == (int)CheckImage.On));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space)
            {
                if (SelectedNode != null)
                {
                    NodeChecked(SelectedNode, !(SelectedNode.ImageIndex == (int)CheckImage.On));
                }
            }
        }

        public void NodeChecked(TreeNode node, Boolean check)
        {
            node.SelectedImageIndex = node.ImageIndex = check ? (int)CheckImage.On : (int)CheckImage.Off;

            if (node.Nodes.Count > 0)
            {
                SetChildNodeImage(node);
            }
            else
            {
                node.Checked = check;
            }

            SetParentNodeImage(node);
        }

        private void SetChildNodeImage(TreeNode node)
        {
            foreach (TreeNode n in node.Nodes)
            {
                n.ImageIndex = node.ImageIndex;
                n.SelectedImageIndex = node.SelectedImageIndex;
                if (n.Nodes.Count > 0)
                {
                    SetChildNodeImage(n);
                }
                else
                {
                    n.Checked = n.ImageIndex == (int)CheckImage.On;
                }
            }
        }

        private void SetParentNodeImage(TreeNode node)
        {
            TreeNode parent = node.Parent;

            if (parent == null)
            {
                return;
            }
            // The loop includes the changed node itself. Siblings On, On, Off give Middle, and the
            // loop stops at the first mismatch.
            CheckImage setting = (CheckImage)node.ImageIndex;
            foreach  (TreeNode n in parent.Nodes)
            {
                // A sibling whose image index is outside the enum is reset to Off before the
                // comparison.
                if (!Enum.IsDefined(typeof(CheckImage), n.ImageIndex))
                {
                    n.ImageIndex = (int)CheckImage.Off;
                }
                if (n.ImageIndex != (int)setting)
                {
                    setting = CheckImage.Middle;
                    break;
                }
            }
            parent.SelectedImageIndex = parent.ImageIndex = (int)setting;

            // The recursion ends when a node with no parent is reached.
            SetParentNodeImage(parent);
        }
    }
}
