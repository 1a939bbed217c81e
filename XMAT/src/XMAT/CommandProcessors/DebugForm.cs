/*
 * Shows the UI XML document as a tree, marks elements that carry a debug.breakEnabled attribute
 * with breakpoint icons, and lets the user toggle that attribute and edit debug.breakCondition on
 * the selected element. The constructor builds the tree once. SetCurrentNode then selects the tree
 * node whose Tag is the executing element, and embeds a fresh XPathTestForm over the values
 * document with the current node highlighted. Each tree node's Tag holds the XmlElement itself, so
 * edits go straight into the passed-in document and lookups compare by reference. Continue and
 * Step both close the form, and IsStepping tells the caller which one was chosen.
 */
#region -using-

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace XMAT.CommandProcessors
{
    public partial class DebugForm : Form
    {
        #region -Member Variables-

        // UI panel xml doc
        private XmlDocument uiXmlDocument;

        // Values panel xml doc
        private XmlDocument valuesXmlDocument;

        // Currently executing node
        private TreeNode currentProcessTreeNode;

        // Xpath test form
        private XPathTest.XPathTestForm valuesXPathTestForm;

        #endregion 

        #region -Properties-

        /// <summary>
        /// Set to true only by the Step button and reset to false each time the form is shown, so
        /// once the form closes it tells whether the user stepped rather than continued.
        /// </summary>
        public bool IsStepping { get; private set; }

        #endregion

        #region -Constructors-

        /// <summary>
        /// The breakpoint tree is built here from uiXmlDocument; the values panel stays empty until
        /// SetCurrentNode is called.
        /// </summary>
        public DebugForm(XmlDocument uiXmlDocument, XmlDocument valuesXmlDocument)
        {
            InitializeComponent();

            this.uiXmlDocument = uiXmlDocument;
            this.valuesXmlDocument = valuesXmlDocument;

            setUiTreeView();
        }

        #endregion 

        #region -Methods-

        public void SetTitle(string commandName, string status)
        {
            // For example, commandName "Save" and status "Paused" give the title "Save
            // DebugBreakpointForm : Paused".
            this.Text = string.Format("{0} DebugBreakpointForm : {1}", commandName, status);
        }

        #region Delegate Methods

        private void setUiTreeView()
        {
            // Recursion starts at the root element, so the tree has exactly one top-level node,
            // which is expanded to show its children.
            this.setUiTreeNode(this.uiXmlDocument.DocumentElement, this.uiTreeView.Nodes);

            this.uiTreeView.Nodes[0].Expand();
        }

        private void setUiTreeNode(XmlElement uiXmlElement, TreeNodeCollection treeNodeCollection)
        {
            string nodeName = uiXmlElement.Name;
            bool hasBreakpoint = uiXmlElement.HasAttribute("debug.breakEnabled");

            // Add Node
            TreeNode treeNode = new TreeNode(nodeName);
            // Storing the element itself lets later searches match tree nodes to elements by
            // reference rather than by name or path.
            treeNode.Tag = uiXmlElement;
            if (hasBreakpoint)
            {
                // Any attribute value other than "true", such as "false", shows the no-breakpoint
                // icon.
                treeNode.ImageKey = (uiXmlElement.GetAttribute("debug.breakEnabled") == "true") ? "BreakPointEnabled" : "BreakPointNone";
                treeNode.SelectedImageKey = treeNode.ImageKey;
            }
            else
            {
                // Elements without the attribute are greyed out and never get breakpoint controls
                // when selected.
                treeNode.ForeColor = SystemColors.InactiveCaption;
            }

            string id = uiXmlElement.GetAttribute("id");
            if (!string.IsNullOrEmpty(id))
            {
                // For example, element "button" with id "ok" is labelled button id="ok"; without
                // an id the label is just the element name.
                treeNode.Text = string.Format("{0} id=\"{1}\"", nodeName, id);
            }

            treeNodeCollection.Add(treeNode);

            // Add Child Nodes
            foreach (XmlElement childUiXmlElement in uiXmlElement.SelectNodes("*"))
            {
                // The XPath "*" selects only child elements, so text and comment nodes get no tree
                // nodes, and recursion depth follows the XML nesting depth.
                this.setUiTreeNode(childUiXmlElement, treeNode.Nodes);
            }

        }

        public void SetCurrentNode(XmlElement processElement, XmlNode valuesCurrentNode)
        {
            // Set current level
            // Collapse all nodes because there may be new nodes.
            this.uiTreeView.CollapseAll();
            // Cleared first so that, if processElement is not in the tree, the Current button does
            // nothing instead of jumping to a stale node.
            this.currentProcessTreeNode = null;
            this.setCurrentProcessElement(processElement, this.uiTreeView.Nodes);

            // Set current node
            if (this.valuesXPathTestForm != null)
            {
                this.splitContainer.Panel2.Controls.Remove(this.valuesXPathTestForm);
                // The previous viewer is removed and disposed before the new one is built, so
                // Panel2 holds one viewer at a time.
                this.valuesXPathTestForm.Dispose();
            }
            this.valuesXPathTestForm = new XPathTest.XPathTestForm(valuesXmlDocument);
            // A Form must be made non-top-level before it can be added as a child control; with no
            // border and no menu it reads as a plain panel.
            this.valuesXPathTestForm.TopLevel = false;
            this.valuesXPathTestForm.Dock = DockStyle.Fill;
            this.valuesXPathTestForm.FormBorderStyle = FormBorderStyle.None;
            this.valuesXPathTestForm.MenuStripVisible = false;
            this.splitContainer.Panel2.Controls.Add(this.valuesXPathTestForm);
            this.valuesXPathTestForm.Show();

            // Highlight
            XmlElement valuesCurrentElement = valuesCurrentNode as XmlElement;
            if (valuesCurrentElement == null)
            {
                MessageBox.Show("Cannot point current node because it is not an element.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returns before highlighting, because HighlightElement takes an XmlElement.
                return;
            }

            // A false result is reported as the element having been removed from the values
            // document.
            if (!this.valuesXPathTestForm.HighlightElement(valuesCurrentElement))
            {
                MessageBox.Show("Current Node is removed from Values XML.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Depth-first search comparing each node's Tag by reference. The break ends only the loop
        /// at the matching level, so enclosing levels go on scanning their remaining siblings;
        /// because each element has a single node, the selection is not changed again.
        /// </summary>
        private void setCurrentProcessElement(XmlElement processElement, TreeNodeCollection treeNodeCollection)
        {
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                if (treeNode.Tag == processElement)
                {
                    treeNode.TreeView.SelectedNode = treeNode;
                    this.currentProcessTreeNode = treeNode;
                    break;
                }

                this.setCurrentProcessElement(processElement, treeNode.Nodes);
            }
        }

        #endregion

        #region Event Handler

        #region form

        private void DebugForm_Shown(object sender, EventArgs e)
        {
            // Cleared on every showing, so a Step choice made at the previous break does not carry
            // over.
            this.IsStepping = false;
            // Mono's modal loop disables every other Form, the embedded values form included, so it is enabled again.
            if (this.valuesXPathTestForm != null)
            {
                this.valuesXPathTestForm.Enabled = true;
            }
        }

        #endregion

        #region uiTreeView
        
        private void uiTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            XmlElement processElement = (XmlElement)e.Node.Tag;
            this.showOuterXml(processElement, this.uiContentsRichTextBox);

            // The breakpoint button, menu item and condition box appear only for elements with the
            // attribute, and they are loaded from that element's current values.
            if (processElement.HasAttribute("debug.breakEnabled"))
            {
                this.breakEnabledToolStripButton.Visible = true;
                this.breakEnabledToolStripButton.Checked = (processElement.GetAttribute("debug.breakEnabled") == "true");
                this.breakEnabledToolStripMenuItem.Visible = true;
                this.breakEnabledToolStripMenuItem.Enabled = true;
                this.breakEnabledToolStripMenuItem.Checked = this.breakEnabledToolStripButton.Checked;
                this.breakConditionToolStripTextBox.Visible = true;
                // The text is written back to the element only when Enter is pressed in the box.
                this.breakConditionToolStripTextBox.Text = processElement.GetAttribute("debug.breakCondition");
            }
            else
            {
                this.breakEnabledToolStripButton.Visible = false;
                this.breakEnabledToolStripMenuItem.Visible = false;
                this.breakEnabledToolStripMenuItem.Enabled = false;
                this.breakConditionToolStripTextBox.Visible = false;
            }
        }

        private XmlElement getSelectedProcessElement()
        {
            // Returns null when no node is selected.
            if ((this.uiTreeView == null) || (this.uiTreeView.SelectedNode == null))
            {
                return null;
            }
            else
            {
                return this.uiTreeView.SelectedNode.Tag as XmlElement;
            }
        }

        private void showOuterXml(XmlElement xmlElement, RichTextBox richTextBox)
        {
            // Previous contents are cleared so the box always holds just the selected element.
            richTextBox.ResetText();

            using (MemoryStream stream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                // The writer is disposed before the stream is read, so its buffered output is
                // flushed into the stream first.
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    xmlElement.WriteTo(writer);
                }
                // Writing leaves the position at the end, so the stream is rewound before reading
                // it back.
                stream.Seek(0, SeekOrigin.Begin);
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    richTextBox.AppendText(streamReader.ReadToEnd());
                }
            }
        }

        #endregion

        #region toolbar

        private void continueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu items forward to the toolbar buttons, so the F5 and F10 shortcuts and the
            // buttons run the same handler.
            this.continueToolStripButton.PerformClick();
        }

        private void stepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.stepToolStripButton.PerformClick();
        }

        private void continueToolStripButton_Click(object sender, EventArgs e)
        {
            // Closes with IsStepping still false, which the caller reads as Continue.
            this.Close();
        }

        private void stepToolStripButton_Click(object sender, EventArgs e)
        {
            // Set before closing so the caller sees true once the form has closed.
            this.IsStepping = true;
            this.Close();
        }

        private void prevBreakpointToolStripButton_Click(object sender, EventArgs e)
        {
            // XPath union results come in document order, so the last match is the nearest enabled
            // breakpoint before the selection. Example: if the root and an earlier sibling s are
            // both enabled, both match and s is picked because it comes later in the document.
            XmlElement processElement = (XmlElement)this.uiTreeView.SelectedNode.Tag;
            XmlNodeList foundNodes =
                processElement.SelectNodes(string.Format("(ancestor::* | preceding::*)[@{0}='true']", "debug.breakEnabled"));
            if (foundNodes.Count > 0)
            {
                this.uiTreeView.SelectedNode =
                    this.getUiTreeNode(this.uiTreeView.Nodes[0], (XmlElement)foundNodes[foundNodes.Count - 1]);
            }
        }

        private void currentBreakpointToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.currentProcessTreeNode != null)
            {
                this.currentProcessTreeNode.TreeView.SelectedNode = this.currentProcessTreeNode;
            }
        }

        private void nextBreakpointToolStripButton_Click(object sender, EventArgs e)
        {
            // Descendants and following elements are in document order, so the first match is the
            // nearest enabled breakpoint after the selection; the selected element itself is never
            // a match.
            XmlElement processElement = (XmlElement)this.uiTreeView.SelectedNode.Tag;
            XmlNodeList foundNodes =
                processElement.SelectNodes(string.Format("(descendant::* | following::*)[@{0}='true']", "debug.breakEnabled"));
            if (foundNodes.Count > 0)
            {
                this.uiTreeView.SelectedNode =
                    this.getUiTreeNode(this.uiTreeView.Nodes[0], (XmlElement)foundNodes[0]);
            }
        }

        /// <summary>
        /// Depth-first search of the subtree under treeNode; returns null when the element has no
        /// node there.
        /// </summary>
        private TreeNode getUiTreeNode(TreeNode treeNode, XmlElement processElement)
        {
            if ((XmlElement)treeNode.Tag == processElement)
            {
                return treeNode;
            }

            foreach (TreeNode childNode in treeNode.Nodes)
            {
                TreeNode foundNode = this.getUiTreeNode(childNode, processElement);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        private void breakEnabledToolStripButton_Click(object sender, EventArgs e)
        {
            XmlElement processElement = getSelectedProcessElement();

            // Stores "true" or "false", the lowercased bool text, so the prev and next XPath
            // tests, which compare against 'true', see the change at once.
            processElement.SetAttribute("debug.breakEnabled",
                this.breakEnabledToolStripButton.Checked.ToString().ToLower());
            this.uiTreeView.SelectedNode.ImageKey =
                (this.breakEnabledToolStripButton.Checked) ? "BreakPointEnabled" : "BreakPointNone";
            this.uiTreeView.SelectedNode.SelectedImageKey =
                this.uiTreeView.SelectedNode.ImageKey;
            // Keeps the menu item's check mark in step with the button.
            this.breakEnabledToolStripMenuItem.Checked = this.breakEnabledToolStripButton.Checked;
        }

        private void breakEnabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The button's own CheckOnClick toggles its Checked state, and its handler then writes
            // the attribute and syncs this menu item.
            this.breakEnabledToolStripButton.PerformClick();
        }

        private void breakConditionToolStripTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits the condition; other keys just edit the text box.
            if (e.KeyCode == Keys.Enter)
            {
                XmlElement processElement = getSelectedProcessElement();

                // The condition text is stored on the element exactly as typed.
                processElement.SetAttribute("debug.breakCondition",
                    this.breakConditionToolStripTextBox.Text);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
