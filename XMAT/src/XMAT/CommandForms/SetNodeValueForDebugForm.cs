/*
 * A modal dialog for choosing one element or attribute in an XML document and entering a value for
 * it; the caller reads SelectString and ValueString after Execute or Cancel closes it. When shown,
 * it fills a tree view from the document and evaluates the XPath box, which defaults to "/values".
 * Typing an XPath re-evaluates it, puts the node's current text or an error into the value box,
 * and selects the matching tree node, while clicking a tree node writes that node's XPath back
 * into the box.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace XMAT.CommandForms {
	public class SetNodeValueForDebugForm : Form {
		private readonly XmlDocument valuesXml;
		/// <summary>
		/// True while the XPath text is being evaluated, so that the AfterSelect raised by
		/// selecting a tree node does not rewrite the XPath box that is being typed in.
		/// </summary>
		private bool selectTextBoxTextChanging;

		public SetNodeValueForDebugForm(XmlDocument valuesXml) {
			this.InitializeComponent();
			this.valuesXml = valuesXml;
		}

		#region Event handler

		private void SetNodeValueForDebugForm_Shown(object sender, EventArgs e) {
			this.valuesNodeTreeView.Nodes.Clear();
			// On the document, "*" matches only the root element, so the tree has a single top
			// node.
			appendValuesNode(this.valuesNodeTreeView.Nodes, this.valuesXml.SelectNodes("*"));
			this.valuesNodeTreeView.TopNode.Expand();
			if(this.selectAttributeTextBox.Text.Length == 0) {
				this.selectAttributeTextBox.Text = "/values";
			}
			// Called directly because TextChanged fires only when the text above actually changed,
			// and a text already in the box must still be evaluated.
			this.selectTextBox_TextChanged(null, null);
			this.selectAttributeTextBox.Focus();
			this.selectAttributeTextBox.Select(this.selectAttributeTextBox.Text.Length, 0);
		}

		private void valuesNodeTreeView_AfterSelect(object sender, TreeViewEventArgs e) {
			if(!this.selectTextBoxTextChanging) {
				this.selectAttributeTextBox.Text = getXPathString(e.Node);
			}
		}
		#endregion

		public string SelectString {
			get { return this.selectAttributeTextBox.Text; }
		}

		public string ValueString {
			get { return this.valueTextBox.Text; }
		}

		#region Support method

		private static void appendValuesNode(TreeNodeCollection treeNodeCollection, XmlNodeList xmlNodeList) {
			foreach(XmlElement xmlElement in xmlNodeList) {
				// The Tag keeps the XmlElement itself, and getTreeNode later finds tree nodes by
				// comparing this reference.
				var appendTreeNode = new TreeNode() { Text = xmlElement.Name, ForeColor = Color.FromArgb(0xa3, 0x15, 0x15), Tag = xmlElement };
				treeNodeCollection.Add(appendTreeNode);

				foreach(XmlAttribute xmlAttribute in xmlElement.Attributes) {
					appendTreeNode.Nodes.Add(new TreeNode() { Text = string.Format("@{0}", xmlAttribute.Name), ForeColor = Color.Red, Tag = xmlAttribute });
				}
				// Only child elements are recursed into, so text and comment nodes never appear in
				// the tree.
				appendValuesNode(appendTreeNode.Nodes, xmlElement.SelectNodes("*"));
			}
		}

		private void selectTextBox_TextChanged(object sender, EventArgs e) {
			this.selectTextBoxTextChanging = true;
			// Cleared first so that the value from an earlier evaluation never stays when this one
			// fails.
			this.valueTextBox.Text = string.Empty;
			try {
				var selectXmlNodes = this.valuesXml.SelectNodes(this.selectAttributeTextBox.Text);
				// For example, "//item" matching three elements shows "Choose a single node.(3
				// node selected.)".
				if(selectXmlNodes.Count != 1) {
					this.valueTextBox.ForeColor = Color.Red;
					this.valueTextBox.Text = string.Format("Choose a single node.({0} node selected.)", selectXmlNodes.Count);
					return;
				}

				var selectXmlNode = selectXmlNodes[0];
				if((selectXmlNode.NodeType != XmlNodeType.Element) && (selectXmlNode.NodeType != XmlNodeType.Attribute)) {
					this.valueTextBox.ForeColor = Color.Red;
					this.valueTextBox.Text = "A specified node must be an element or an attribute.";
					return;
				}
				// An attribute or an element without child elements gets its current InnerText
				// shown in quotes; an element with child elements leaves the box empty.
				if(selectXmlNode.SelectNodes("*").Count == 0) {
					this.valueTextBox.Text = string.Format("'{0}'", this.valuesXml.SelectSingleNode(this.selectAttributeTextBox.Text).InnerText);
				}
				this.valueTextBox.ForeColor = Color.Blue;
				var selectTreeNode = getTreeNode(this.valuesNodeTreeView.Nodes, selectXmlNode);
				if(selectTreeNode != null) {
					this.valuesNodeTreeView.SelectedNode = selectTreeNode;
				}
			} catch(Exception exception) {
				this.valueTextBox.ForeColor = Color.Red;
				this.valueTextBox.Text = string.Format("{0} : {1}", exception.GetType().Name, exception.Message);
			} finally {
				this.selectTextBoxTextChanging = false;
			}
		}

		/// <summary>
		///  Returns the XPath string for the specified tree node.
		/// </summary>
		/// <param name="treeNode"></param>
		/// <returns></returns>
		private static string getXPathString(TreeNode treeNode) {
			var treeNodeElement = treeNode.Tag as XmlElement;
			var treeNodeAttribute = treeNode.Tag as XmlAttribute;
			if(treeNodeElement == null) {
				treeNodeElement = treeNodeAttribute.OwnerElement;
			}

			// For three "item" elements, the third gives "(//item)[3]", and its "id" attribute
			// gives "(//item)[3]/@id"; a name that is unique in the document keeps the bare
			// "//name" form.
			var xpathString = string.Format("//{0}", treeNodeElement.Name);
			var nodes = treeNodeElement.OwnerDocument.SelectNodes(xpathString);
			if(nodes.Count > 1) {
				foreach(var i in Enumerable.Range(0, nodes.Count)) {
					if(treeNodeElement == nodes[i]) {
						xpathString = string.Format("({0})[{1}]", xpathString, i + 1);
						break;
					}
				}
			}
			return (treeNodeAttribute != null) ? string.Format("{0}/@{1}", xpathString, treeNodeAttribute.Name) : xpathString;
		}

		/// <summary>
		///  Gets the tree node with the specified XmlNode from the specified TreeNodeCollection.
		/// </summary>
		/// <param name="treeNodeCollection"></param>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		private static TreeNode getTreeNode(TreeNodeCollection treeNodeCollection, XmlNode xmlNode) {
			// Searches depth first and returns the first tree node whose Tag is the same node
			// reference, or null if no tree node holds it.
			foreach(TreeNode treeNode in treeNodeCollection) {
				if(treeNode.Tag == xmlNode) {
					return treeNode;
				}
				var returnTreeNode = getTreeNode(treeNode.Nodes, xmlNode);
				if(returnTreeNode != null) {
					return returnTreeNode;
				}
			}
			return null;
		}
		#endregion

		protected override void Dispose(bool disposing) {
			if(disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows form designer generated code

		/// <summary>
		/// The tree view sits in the only percent-sized row, so it takes all height the text boxes
		/// and buttons leave free.
		/// </summary>
		private void InitializeComponent() {
			this.valuesNodeTreeView = new TreeView();
			this.selectAttributeTextBox = new TextBox();
			this.valueTextBox = new TextBox();

			var topTableLayoutPanel = new TableLayoutPanel();
			var valuesXmLabel = new Label();
			var selectAttributeLabel = new Label();
			var valueAttributeLabel = new Label();
			var executeButton = new Button();
			var cancelButton = new Button();
			topTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			#region " topTableLayoutPanel "

			topTableLayoutPanel.ColumnCount = 2;
			topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			topTableLayoutPanel.Controls.Add(valuesXmLabel, 0, 0);
			topTableLayoutPanel.Controls.Add(this.valuesNodeTreeView, 1, 0);
			topTableLayoutPanel.Controls.Add(selectAttributeLabel, 0, 1);
			topTableLayoutPanel.Controls.Add(this.selectAttributeTextBox, 1, 1);
			topTableLayoutPanel.Controls.Add(valueAttributeLabel, 0, 2);
			topTableLayoutPanel.Controls.Add(this.valueTextBox, 1, 2);
			topTableLayoutPanel.Controls.Add(executeButton, 0, 3);
			topTableLayoutPanel.Controls.Add(cancelButton, 1, 3);
			topTableLayoutPanel.Dock = DockStyle.Fill;
			topTableLayoutPanel.Location = new Point(0, 0);
			topTableLayoutPanel.Name = "topTableLayoutPanel";
			topTableLayoutPanel.RowCount = 4;
			topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			topTableLayoutPanel.RowStyles.Add(new RowStyle());
			topTableLayoutPanel.RowStyles.Add(new RowStyle());
			topTableLayoutPanel.RowStyles.Add(new RowStyle());
			topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
			topTableLayoutPanel.Size = new Size(592, 376);
			topTableLayoutPanel.TabIndex = 0;

			#endregion

			#region " valuesXmLabel "

			valuesXmLabel.Anchor = AnchorStyles.Left;
			valuesXmLabel.AutoSize = true;
			valuesXmLabel.Location = new Point(3, 136);
			valuesXmLabel.Name = "valuesXmLabel";
			valuesXmLabel.Size = new Size(66, 12);
			valuesXmLabel.TabIndex = 0;
			valuesXmLabel.Text = "Values XML";

			#endregion

			#region " valuesNodeTreeView "

			this.valuesNodeTreeView.Dock = DockStyle.Fill;
			this.valuesNodeTreeView.HideSelection = false;
			this.valuesNodeTreeView.Location = new Point(79, 3);
			this.valuesNodeTreeView.Name = "valuesNodeTreeView";
			this.valuesNodeTreeView.Size = new Size(510, 278);
			this.valuesNodeTreeView.TabIndex = 0;
			this.valuesNodeTreeView.AfterSelect += this.valuesNodeTreeView_AfterSelect;

			#endregion

			#region " selectAttributeLabel "

			selectAttributeLabel.Anchor = AnchorStyles.Left;
			selectAttributeLabel.AutoSize = true;
			selectAttributeLabel.Location = new Point(3, 290);
			selectAttributeLabel.Name = "selectAttributeLabel";
			selectAttributeLabel.Size = new Size(44, 12);
			selectAttributeLabel.TabIndex = 0;
			selectAttributeLabel.Text = "@select";

			#endregion

			#region " selectAttributeTextBox "

			this.selectAttributeTextBox.Dock = DockStyle.Fill;
			this.selectAttributeTextBox.Location = new Point(79, 287);
			this.selectAttributeTextBox.Name = "selectAttributeTextBox";
			this.selectAttributeTextBox.Size = new Size(510, 19);
			this.selectAttributeTextBox.TabIndex = 0;
			this.selectAttributeTextBox.TextChanged += this.selectTextBox_TextChanged;

			#endregion

			#region " valueAttributeLabel "

			valueAttributeLabel.Anchor = AnchorStyles.Left;
			valueAttributeLabel.AutoSize = true;
			valueAttributeLabel.Location = new Point(3, 315);
			valueAttributeLabel.Name = "valueAttributeLabel";
			valueAttributeLabel.Size = new Size(40, 12);
			valueAttributeLabel.TabIndex = 0;
			valueAttributeLabel.Text = "@value";

			#endregion

			#region " valueTextBox "

			this.valueTextBox.Dock = DockStyle.Fill;
			this.valueTextBox.ForeColor = Color.Blue;
			this.valueTextBox.Location = new Point(79, 312);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.Size = new Size(510, 19);
			this.valueTextBox.TabIndex = 0;

			#endregion

			#region " executeButton "

			executeButton.AutoSize = true;
			executeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			executeButton.DialogResult = DialogResult.OK;
			executeButton.Location = new Point(10, 344);
			executeButton.Margin = new Padding(10);
			executeButton.Name = "executeButton";
			executeButton.Size = new Size(56, 22);
			executeButton.TabIndex = 0;
			executeButton.Text = "&Execute";
			executeButton.UseVisualStyleBackColor = true;

			#endregion

			#region " cancelButton "

			cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cancelButton.AutoSize = true;
			cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(532, 344);
			cancelButton.Margin = new Padding(10);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(50, 22);
			cancelButton.TabIndex = 0;
			cancelButton.Text = "&Cancel";
			cancelButton.UseVisualStyleBackColor = true;

			#endregion
			#region " SetNodeValueForDebugForm "

			this.AcceptButton = executeButton;
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = cancelButton;
			this.ClientSize = new Size(592, 376);
			this.Controls.Add(topTableLayoutPanel);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetNodeValueForDebugForm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "SetNodeValueForDebugForm";
			this.Shown += this.SetNodeValueForDebugForm_Shown;
			topTableLayoutPanel.ResumeLayout(false);
			topTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			#endregion
		}

		#endregion

		#region Windows form designer Field

		private System.ComponentModel.IContainer components;
		private TextBox valueTextBox;
		private TextBox selectAttributeTextBox;
		private TreeView valuesNodeTreeView;

		#endregion
	}
}
