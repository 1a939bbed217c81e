/*
 * Extends TreeView with a multi-selection kept in selectedNodes, separate from the single focused
 * SelectedNode. OnAfterSelect rebuilds the set after each focus change. With Shift it selects
 * every node shown between the anchor selectBaseNode and the new node, with Ctrl it toggles the
 * node, and otherwise it replaces the set. OnNodeMouseClick repeats the Ctrl and plain cases for
 * clicks on the node that already has focus. The control is owner-drawn, so OnDrawNode paints
 * members of selectedNodes in selection colors, and Refresh follows every change. Nodes at a level
 * listed in cannotSelectNodeLevels never enter the set, and SelectedNodes returns it in display
 * order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace XMAT
{
    public class LogTreeView : TreeView
    {
        /// <summary>
        /// 選択されているすべてのノードを取得する
        /// </summary>
        /// 
        /// <remarks>
        /// 親ノードのIndexでソートしてから子ノードのIndexでソートすることで、
        /// ノードを選択する順番に依らず、選択されているノードがIndexの昇順で返される
        /// </remarks>
        public List<LogTreeViewNode> SelectedNodes
        {
            // Sorts the live list in place and returns that same instance, not a copy, so callers
            // see and can alter the control's own selection.
            get
            {
                // List.Sort is not stable, so the parent-index pass does not survive the second
                // pass; the order comes from SortNodes alone, which compares the index paths from
                // the root.
                selectedNodes.Sort(SortNodesByParentNodeIndex);
                selectedNodes.Sort(SortNodes);
                return selectedNodes;
            }
        }

        //選択されている領域の始点
        private TreeNode selectBaseNode;

        //選択されているすべてノード
        private List<LogTreeViewNode> selectedNodes;

        //選択を行ってはいけない階層
        private readonly List<int> cannotSelectNodeLevels;

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        public LogTreeView()
        {
            //初期化
            selectedNodes = new List<LogTreeViewNode>();

            // Level 0 is the only entry, so top-level nodes (those directly in the control's
            // Nodes) are never selected, whichever way a selection is made.
            cannotSelectNodeLevels = new List<int>();
            cannotSelectNodeLevels.Add(0);    // ルートノードは選択できないようにする

            // Owner-drawn text lets OnDrawNode highlight every node in selectedNodes, where the
            // native control would only highlight the single SelectedNode.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }

        /// <summary>
        /// 選択が行われた後に発生するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // This is an exact comparison: Ctrl+Shift matches neither flag, so that combination
            // takes the plain replace branch below.
            bool controlKeyIsDown = ModifierKeys == Keys.Control;   //Ctrlキー押下状態
            bool shiftKeyIsDown = ModifierKeys == Keys.Shift;       //Shiftキー押下状態

            // Without an anchor, Shift falls through to the plain branch. This branch never moves
            // selectBaseNode, so repeated Shift selections all extend from the same anchor.
            if (shiftKeyIsDown && selectBaseNode != null)
            {
                //Shiftキーが押下されている場合は、始点ノードから選択位置ノードまでの間に存在するノードを選択する

                TreeNode startNode;     //複数選択する際の始点
                TreeNode endNode;       //複数選択する際の終点

                //ノードの下から、同じ親ノードの下にあるノードを取得する
                TreeNode topNode = selectBaseNode;
                TreeNode bottomNode = e.Node;
                TreeNode lowerLevelNode = topNode;
                TreeNode higherLevelNode = bottomNode;
                // Lifts both nodes to ancestors on one level that share a parent. Example: with
                // the anchor at index path [0,1] and the clicked node at [0,3,2], bottomNode
                // climbs to [0,3], whose parent [0] is also topNode's parent, so the loop stops
                // with siblings [0,1] and [0,3]. If one node is an ancestor of the other, both end
                // on that ancestor.
                while (!(topNode.Level == 0 && bottomNode.Level == 0))
                {
                    //Levelが深いノードは一つ上の階層のノードに置き換え、上位階層ノードは下位階層ノードから離れていく
                    if (topNode.Level < bottomNode.Level)
                    {
                        // The loop body is empty: the deeper node climbs until its level equals
                        // topNode's.
                        for (; topNode.Level < bottomNode.Level; bottomNode = bottomNode.Parent) ;
                    }
                    else if (bottomNode.Level < topNode.Level)
                    {
                        for (; bottomNode.Level < topNode.Level; topNode = topNode.Parent) ;
                    }
                    else
                    {
                        // Same level but different parents: both climb one level and the parent
                        // test runs again.
                        if (topNode.Parent != bottomNode.Parent)
                        {
                            bottomNode = bottomNode.Parent;
                            topNode = topNode.Parent;
                        }
                    }

                    //同じ親ノードを共有しているノードが選択された場合は、それ以上、上の階層にあるノードのチェックを行わない
                    if (topNode.Parent == bottomNode.Parent)
                    {
                        break;
                    }
                }

                //始点と終点を決める
                if (topNode.Index < bottomNode.Index)
                {
                    // The anchor's branch comes first among the siblings, so the range runs from
                    // the anchor down to the clicked node. lowerLevelNode and higherLevelNode are
                    // the first and last sibling whose subtrees get collected.
                    startNode = selectBaseNode;
                    endNode = e.Node;
                    lowerLevelNode = topNode;
                    higherLevelNode = bottomNode;
                }
                else if (topNode.Index > bottomNode.Index)
                {
                    // The clicked node's branch comes first, so the roles swap.
                    startNode = e.Node;
                    endNode = selectBaseNode;
                    lowerLevelNode = bottomNode;
                    higherLevelNode = topNode;
                }
                else
                {
                    // topNode and bottomNode are one node here. Either one of the two selected
                    // nodes is an ancestor of the other, and that ancestor becomes the start, or
                    // both are the same node.
                    if (selectBaseNode.Level != e.Node.Level)
                    {
                        startNode = selectBaseNode.Level < e.Node.Level ? selectBaseNode : e.Node;
                        endNode = selectBaseNode.Level < e.Node.Level ? e.Node : selectBaseNode;
                    }
                    else
                    {
                        // Same level on the same branch means the anchor and the clicked node are
                        // one node, so start and end coincide.
                        startNode = selectBaseNode.Index < e.Node.Index ? selectBaseNode : e.Node;
                        endNode = selectBaseNode.Index < e.Node.Index ? e.Node : selectBaseNode;
                    }
                    // Only the shared node is walked; the trimming below narrows its subtree to
                    // the span from start to end.
                    lowerLevelNode = bottomNode;
                    higherLevelNode = bottomNode;
                }

                //選択されているノードのコレクションを取得する
                selectedNodes.Clear();
                // Adds each sibling from lowerLevelNode to higherLevelNode with all its
                // descendants, a superset of the range that the removals below trim. In the [0,1]
                // to [0,3,2] example this gathers [0,1], [0,2], [0,3] and their subtrees.
                TreeNode currentNode = lowerLevelNode;
                while (true)
                {
                    selectedNodes.Add((LogTreeViewNode)currentNode);
                    // endNode's descendants come after it in display order, so they are not added
                    // when a sibling is itself the end.
                    if (currentNode != endNode)
                    {
                        //終端ノードでない場合は、子ノードのうち始点ノード以降あるすべてのノードを、選択されているノードに追加する
                        AddChildNodesToSelectedNodes(currentNode);
                    }

                    // Stops at the last sibling. higherLevelNode's index is never below
                    // lowerLevelNode's, so NextNode is not null before this stop.
                    if (currentNode.Index >= higherLevelNode.Index)
                    {
                        break;
                    }

                    currentNode = currentNode.NextNode;
                }

                //始点ノードから始点ノードの先祖ノードまでの間にあるノードを、選択されているノードから削除する
                if (lowerLevelNode != startNode)
                {
                    // startNode lies below lowerLevelNode, so lowerLevelNode and every node shown
                    // between it and startNode come before the range and are dropped.
                    selectedNodes.Remove((LogTreeViewNode)lowerLevelNode);

                    DeleteUpperNode(lowerLevelNode, startNode);
                }

                //終点ノードから終点ノードの子ノードまでの間にあるノードを、選択されているノードから削除する
                if (higherLevelNode != endNode)
                {
                    // endNode lies inside higherLevelNode's subtree. DeleteBottomNode drops
                    // endNode's descendants and the later children at each level along its branch,
                    // while higherLevelNode and endNode's other ancestors stay.
                    this.DeleteBottomNode(higherLevelNode, endNode);
                }

                //選択が禁止されているノードをリストアップ
                List<LogTreeViewNode> removeNodes = new List<LogTreeViewNode>();
                // The sibling walk adds nodes without checking them, so top-level nodes get in
                // when the two branches meet at level 0. They are listed first because removing
                // from selectedNodes inside its own foreach would throw.
                foreach (LogTreeViewNode selectedNode in selectedNodes)
                {
                    if (!IsPossibleSelectNode(selectedNode))
                    {
                        removeNodes.Add(selectedNode);
                    }
                }

                //リストアップしたノードを選択ノードのコレクションから削除する
                foreach (LogTreeViewNode removeNode in removeNodes)
                {
                    selectedNodes.Remove(removeNode);
                }
            }
            else if (controlKeyIsDown)
            {
                // Ctrl toggles membership. A node that cannot be selected is never added but still
                // becomes the anchor.
                if (selectedNodes.Contains((LogTreeViewNode)e.Node))
                {
                    selectedNodes.Remove((LogTreeViewNode)e.Node);
                }
                else
                {
                    if (IsPossibleSelectNode(e.Node))
                    {
                        selectedNodes.Add((LogTreeViewNode)e.Node);
                    }
                }

                selectBaseNode = e.Node;
            }
            else
            {
                // With no modifier the set becomes just this node, or stays empty for a top-level
                // node.
                selectedNodes.Clear();

                if (IsPossibleSelectNode(e.Node))
                {
                    selectedNodes.Add((LogTreeViewNode)e.Node);
                }

                selectBaseNode = e.Node;
            }

            //Refreshメソッドを呼び出すことにより、OnDrawNodeメソッドが呼び出される
            Refresh();

            // base raises AfterSelect, so its handlers see the rebuilt selectedNodes and the
            // repainted control.
            base.OnAfterSelect(e);
        }

        /// <summary>
        /// ノードを描画する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);

            // Nothing is painted for a node with empty bounds.
            if (e.Node.Bounds.IsEmpty)
            {
                return;
            }

            Color backColor = e.Node.BackColor;
            Color foreColor = e.Node.ForeColor;

            // The highlight follows membership in selectedNodes, not the native selected state, so
            // several nodes can appear selected.
            if (selectedNodes.Contains((LogTreeViewNode)e.Node))
            {
                backColor = ((LogTreeViewNode)e.Node).SelectionBackColor;
                foreColor = ((LogTreeViewNode)e.Node).SelectionForeColor;

                // Color.Empty is the unset default that LogTreeViewNode starts with.
                if (backColor == Color.Empty)
                {
                    //背景色を指定していない場合は、システムの選択色を使用する
                    backColor = SystemColors.Highlight;
                }
                if (foreColor == Color.Empty)
                {
                    //前景色を指定していない場合は、システムの選択色を使用する
                    foreColor = SystemColors.HighlightText;
                }

                //DrawStringメソッドカは選択色がうまく適用できないため、
                //文字が書かれている部分の選択色は選択色用のいろを使って描画する
                using (Brush backBrush = new SolidBrush(backColor))
                {
                    //描画されている文字のサイズを取得する
                    SizeF fontSize = e.Graphics.MeasureString(e.Node.Text, e.Node.NodeFont ?? Font);
                    //描画されている文字のサイズに合わせて、背景色を描画する
                    Rectangle backBounds = new Rectangle(e.Node.Bounds.X, e.Node.Bounds.Y, (int)System.Math.Ceiling(fontSize.Width), e.Node.Bounds.Height);
                    // The fill is only as wide as the measured text, rounded up (57.3 px becomes
                    // 58), not the full row.
                    e.Graphics.FillRectangle(backBrush, backBounds);
                }
                //文字を描画する
                using (Brush foreBrush = new SolidBrush(foreColor))
                {
                    //描画されている文字のサイズを取得する
                    SizeF fontSize = e.Graphics.MeasureString(e.Node.Text, e.Node.NodeFont ?? Font);
                    //描画されている文字のサイズよりFill表示する
                    Rectangle foreBounds = new Rectangle(e.Node.Bounds.X, e.Node.Bounds.Y, (int)System.Math.Ceiling(fontSize.Width), e.Node.Bounds.Height);
                    e.Graphics.DrawString(e.Node.Text, Font, foreBrush, foreBounds);
                }
            }
            else
            {
                //背景色を指定していない場合は、コントロールの色を使用する
                backColor = e.Node.BackColor;
                foreColor = e.Node.ForeColor;

                // Node colors left unset fall back to the control's colors.
                if (backColor == Color.Empty)
                {
                    backColor = BackColor;
                }
                if (foreColor == Color.Empty)
                {
                    foreColor = ForeColor;
                }

                //グラフィックスを描画する

                //DrawStringメソッドカは選択色がうまく適用できないため、
                //文字が書かれている部分の選択色は選択色用のいろを使って描画する
                using (Brush backBrush = new SolidBrush(backColor))
                {
                    //描画されている文字のサイズを取得する
                    SizeF fontSize = e.Graphics.MeasureString(e.Node.Text, e.Node.NodeFont ?? Font);
                    //描画されている文字のサイズに合わせて、背景色を描画する
                    Rectangle backBounds = new Rectangle(e.Node.Bounds.X, e.Node.Bounds.Y, (int)System.Math.Ceiling(fontSize.Width), e.Node.Bounds.Height);
                    e.Graphics.FillRectangle(backBrush, backBounds);
                }
                //文字を描画する
                using (Brush foreBrush = new SolidBrush(foreColor))
                {
                    //描画されている文字のサイズを取得する
                    SizeF fontSize = e.Graphics.MeasureString(e.Node.Text, e.Node.NodeFont ?? Font);
                    //描画されている文字のサイズよりFill表示する
                    Rectangle foreBounds = new Rectangle(e.Node.Bounds.X, e.Node.Bounds.Y, (int)System.Math.Ceiling(fontSize.Width), e.Node.Bounds.Height);
                    e.Graphics.DrawString(e.Node.Text, Font, foreBrush, foreBounds);
                }

                // An unselected node without the native selected state stops here; only the native
                // selected node goes on to the focus check.
                if ((e.State & TreeNodeStates.Selected) == 0)
                {
                    return;
                }
            }

            //フォーカスがあるノードの周りにフォーカスを表す線を描画する
            if (Focused && SelectedNode != null && SelectedNode == e.Node)
            {
                //描画されている文字のサイズを取得する
                SizeF fontSize = e.Graphics.MeasureString(e.Node.Text, e.Node.NodeFont ?? Font);
                //描画されている文字のサイズよりFill表示する
                Rectangle foreBounds = new Rectangle(e.Node.Bounds.X, e.Node.Bounds.Y, (int)System.Math.Ceiling(fontSize.Width), e.Node.Bounds.Height);
                // The focus rectangle covers the same text-width area. It is drawn only while the
                // control has focus and only on SelectedNode, whether or not that node is in
                // selectedNodes.
                ControlPaint.DrawFocusRectangle(e.Graphics, foreBounds, SystemColors.ControlText, BackColor);
            }
        }

        /// <summary>
        /// ノードをマウスでクリックしたときに発生するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // Exact comparisons, as in OnAfterSelect.
            bool controlKeyIsDown = ModifierKeys == Keys.Control;   //Ctrlキー押下状態
            bool shiftKeyIsDown = ModifierKeys == Keys.Shift;       //Shiftキー押下状態

            if (e.Button == MouseButtons.Left)
            {
                // Acts only on clicks on the label text; Shift-clicks and clicks elsewhere in the
                // row are not handled here.
                if ((this.HitTest(e.Location).Location & TreeViewHitTestLocations.Label) != 0 && !shiftKeyIsDown)
                {
                    //クリックされているのがノードであり、シフトキーが押下されていない場合

                    if (controlKeyIsDown)
                    {
                        //Ctrlキーが押下されている場合

                        if (e.Node == SelectedNode)
                        {
                            //フォーカスがあるのがこのノードの場合
                            if (selectedNodes.Contains((LogTreeViewNode)e.Node))
                            {
                                // A Ctrl-click on the focused node toggles it as OnAfterSelect's
                                // Ctrl branch does, but leaves selectBaseNode unchanged.
                                selectedNodes.Remove((LogTreeViewNode)e.Node);
                            }
                            else
                            {
                                if (IsPossibleSelectNode(e.Node))
                                {
                                    selectedNodes.Add((LogTreeViewNode)e.Node);
                                }
                            }

                            Refresh();
                        }
                    }
                    else
                    {
                        // A plain click on the focused node collapses the set to that node; the
                        // anchor is unchanged.
                        if (e.Node == SelectedNode)
                        {
                            //フォーカスがあるのがこのノードの場合
                            selectedNodes.Clear();

                            if (IsPossibleSelectNode(e.Node))
                            {
                                selectedNodes.Add((LogTreeViewNode)e.Node);
                            }

                            Refresh();
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                //ノードを右クリックしたときは、右クリックされたノードにフォーカスを当てる
                if (!selectedNodes.Contains((LogTreeViewNode)e.Node))
                {
                    // Setting SelectedNode runs OnAfterSelect, which with no modifier makes this
                    // node the only selection. Right-clicking a node already in the set keeps both
                    // the set and the focus as they are.
                    SelectedNode = e.Node;
                }
            }

            base.OnNodeMouseClick(e);
        }

        /// <summary>
        /// 選択を行える状態にあるかを判定する。
        /// /// ノード選択を行わない属性を持っている場合は、選択を行えないと判定される。
        /// </summary>
        /// <param name="node">判定するノード</param>
        /// <returns>選択を行える状態にある場合はTrue、行えない状態にある場合はFalse</returns>
        private bool IsPossibleSelectNode(TreeNode node)
        {
            // True unless the node's depth is listed; with only level 0 listed, every nested node
            // qualifies.
            return !cannotSelectNodeLevels.Contains(node.Level);
        }

        /// <summary>
        /// 対象の親ノードの子ノードで、選択を行えるものを一覧に追加する
        /// </summary>
        /// <param name="parentNode">判定を行う親ノード</param>
        private void AddChildNodesToSelectedNodes(TreeNode parentNode)
        {
            // Recurses into every child even when that child is skipped, so selectable
            // grandchildren are still added.
            foreach (TreeNode node in parentNode.Nodes)
            {
                if (IsPossibleSelectNode(node))
                {
                    selectedNodes.Add((LogTreeViewNode)node);
                }

                AddChildNodesToSelectedNodes(node);
            }
        }

        /// <summary>
        /// 子ノードを持つノードを選択したときに、選択した上方向のノードから
        /// 対象の親ノードまでのすべてノードを選択ノードコレクションから削除する。
        /// </summary>
        /// <param name="parentNode">対象の親ノード</param>
        /// <param name="selectedTopNode">選択した上方向のノード</param>
        /// <returns>
        /// Falseの場合は、対象の親ノードまでのすべてノードを削除完了した状態であることを表す。
        /// 同時に、再帰呼び出し処理も終了する。
        /// </returns>
        private bool DeleteUpperNode(TreeNode parentNode, TreeNode selectedTopNode)
        {
            // Stays true while selectedTopNode has not been met; the caller keeps walking only
            // while this is true.
            var startNotFound = true;

            foreach (TreeNode node in parentNode.Nodes)
            {
                if (!startNotFound)
                {
                    break;
                }

                // Reaching selectedTopNode ends the removal: it and all later nodes stay selected.
                if (node == selectedTopNode)
                {
                    startNotFound = false;
                    break;
                }

                // Removal runs in pre-order, so ancestors of selectedTopNode are removed on the
                // way down. Example: parent [0,1] with children [0,1,0] and [0,1,1] and start
                // [0,1,1,0]. [0,1,0] and its subtree go, then [0,1,1], then the walk stops at
                // [0,1,1,0].
                selectedNodes.Remove((LogTreeViewNode)node);

                //再帰呼び出し
                startNotFound = DeleteUpperNode(node, selectedTopNode);
            }

            return startNotFound;
        }

        /// <summary>
        /// 子ノードを持つノードを選択したときに、選択した下方向のノードから子ノードの最後のノードまで
        /// のすべてのノードを、選択したノードのコレクションから削除する。
        /// </summary>
        /// <param name="parentNode">対象の親ノード</param>
        /// <param name="selectedBottomNode">選択した下方向のノード</param>
        /// <returns>
        /// Falseの場合は、親ノードから子ノードの最後のノードまでのすべてのノードを削除完了した状態であることを表す。
        /// 同時に、再帰呼び出し処理も終了する。
        /// </returns>
        private bool DeleteBottomNode(TreeNode parentNode, TreeNode selectedBottomNode)
        {
            // Pre-order walk. Once selectedBottomNode itself is seen, its descendants are removed,
            // and every later node is removed together with its subtree.
            bool removeSelectedBottomNode = false;

            foreach (TreeNode node in parentNode.Nodes)
            {
                if (removeSelectedBottomNode)
                {
                    DeleteBottomNode(node, selectedBottomNode);
                    // Runs only for children after the branch that holds selectedBottomNode, so
                    // each such child lies past the range.
                    selectedNodes.Remove((LogTreeViewNode)node);
                }
                else if (node.Level == selectedBottomNode.Level)
                {
                    // Matches on identity, so only selectedBottomNode itself triggers the removal.
                    if (node == selectedBottomNode)
                    {
                        removeSelectedBottomNode = true;
                        RemoveChildNodesFromSelectedNodes(node);
                    }
                }
                else
                {
                    //再帰呼び出し
                    removeSelectedBottomNode = DeleteBottomNode(node, selectedBottomNode);
                }
            }

            // True once selectedBottomNode has been met in this subtree, which tells the caller to
            // remove its own later children.
            return removeSelectedBottomNode;
        }

        /// <summary>
        /// ノードの親ノードのIndexによるソート
        /// </summary>
        /// <param name="x">比較するノードX</param>
        /// <param name="y">比較するノードY</param>
        /// <returns>-1:X<Y 0:X=Y 1:X>Y</returns>
        private static int SortNodesByParentNodeIndex(LogTreeViewNode x, LogTreeViewNode y)
        {
            // Top-level nodes have no parent and compare equal to everything.
            int returnValue = 0;

            if (x.Parent != null && y.Parent != null)
            {
                if (x.Parent.Index < y.Parent.Index)
                {
                    returnValue = -1;
                }
                else if (x.Parent.Index > y.Parent.Index)
                {
                    returnValue = 1;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// ノードのIndexによるソート
        /// </summary>
        /// <param name="x">比較するノードX</param>
        /// <param name="y">比較するノードY</param>
        /// <returns>-1:X<Y 0:X=Y 1:X>Y</returns>
        /// 
        /// <remarks>
        /// このメソッドが実行されるときは、親ノードが別一致であることしか保証されない
        /// </remarks>
        private static int SortNodes(LogTreeViewNode x, LogTreeViewNode y)
        {
            int returnValue = 0;

            // Compares the index paths from the root, so the order follows the display order and
            // an ancestor comes before its descendants.
            List<int> xPath = GetIndexPath(x);
            List<int> yPath = GetIndexPath(y);
            // Compares entry by entry: [0,3] against [0,2,5] gives 1 at the second entry.
            for (int i = 0; i < xPath.Count && i < yPath.Count && returnValue == 0; i++)
            {
                returnValue = xPath[i] < yPath[i] ? -1 : (xPath[i] > yPath[i] ? 1 : 0);
            }
            if (returnValue == 0)
            {
                // A shorter path that matched so far belongs to an ancestor, so [0,2] sorts before
                // [0,2,1]; equal paths mean the same node.
                returnValue = xPath.Count < yPath.Count ? -1 : (xPath.Count > yPath.Count ? 1 : 0);
            }

            return returnValue;
        }

        /// <summary>
        /// Builds the indices from the top level down, e.g. [1,4] for child 4 of top-level node 1.
        /// </summary>
        private static List<int> GetIndexPath(TreeNode node)
        {
            List<int> path = new List<int>();
            for (; node != null; node = node.Parent)
            {
                path.Insert(0, node.Index);
            }
            return path;
        }

        /// <summary>
        /// Removes every descendant at any depth; List.Remove just returns false for a node not in
        /// the list.
        /// </summary>
        private void RemoveChildNodesFromSelectedNodes(TreeNode parentNode)
        {
            foreach (TreeNode node in parentNode.Nodes)
            {
                selectedNodes.Remove((LogTreeViewNode)node);
                RemoveChildNodesFromSelectedNodes(node);
            }
        }
    }
}
