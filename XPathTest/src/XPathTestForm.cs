/*
 * Shows a private copy of an XML document as a tree of elements and lets the user evaluate XPath
 * expressions against a chosen context element. The constructor copies the document, builds one
 * XmlElementTreeNode per element while filling a dictionary from element to tree node, and marks
 * the root as the current node. Evaluation starts from currentNode, and element and attribute
 * results are tagged with their tree node through that dictionary, so picking a result row selects
 * the matching tree node. HighlightElement maps an element of the caller's document onto the copy
 * by its position in document order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace XPathTest
{
	public partial class XPathTestForm : Form
	{
		public XPathTestForm( XmlDocument xmlDocument )
		{
			InitializeComponent();

			this.Text = this.GetType().Name;

			// The document and dictionary must exist before setXmlDocument, which loads into the
			// one and fills the other.
			this.xmlDocument = new XmlDocument();
			this.xmlElementTreeNodeDictionary = new Dictionary<XmlElement, XmlElementTreeNode>();
			this.setXmlDocument( xmlDocument );
		}

		/// <summary>
		/// Write-only switch for the menu strip that holds the File &gt; Save as... command.
		/// </summary>
		public bool MenuStripVisible
		{
			set { menuStrip.Visible = value; }
		}

		/// <summary>
		/// Clears both result lists, then evaluates the expression with the current node's element
		/// as the context node. Numbers, booleans and strings give one overview row; a node set
		/// gives an overview row with its count and one detail row per node.
		/// </summary>
		private void evaluateButton_Click( object sender, EventArgs e )
		{
			evaluateResultOverviewListView.Items.Clear();
			evaluateResultDetailListView.Items.Clear();

			XPathNavigator xpathNavigator = currentNode.XmlElement.CreateNavigator();
			object xpathResult;
			try
			{
				// Syntax errors in the expression arrive as XPathException, shown in a message
				// box, and leave both lists empty.
				xpathResult = xpathNavigator.Evaluate( xpathTextBox.Text );
			}
			catch( XPathException xpathException )
			{
				MessageBox.Show(
					xpathException.Message, xpathException.GetType().Name,
					MessageBoxButtons.OK, MessageBoxIcon.Error
				);
				return;
			}

			if( xpathResult is double || xpathResult is bool || xpathResult is string )
			{
				evaluateResultOverviewListView.Items.Add( new ListViewItem( new string[] { xpathResult.GetType().Name, xpathResult.ToString() } ) );
			}
			else if( xpathResult is XPathNodeIterator )
			{
				XPathNodeIterator xpathNodeIterator = xpathResult as XPathNodeIterator;
				evaluateResultOverviewListView.Items.Add(
					new ListViewItem( new string[] { xpathResult.GetType().Name, string.Format( "Count : {0}", xpathNodeIterator.Count ) } )
				);
				while( xpathNodeIterator.MoveNext() )
				{
					ListViewItem listViewItem;

					// Nodes backed by the DOM show their node type and inner text; an Element row
					// is tagged with its own tree node and an Attribute row with its owner
					// element's node, while other node types keep a null Tag.
					IHasXmlNode hasXmlNode = xpathNodeIterator.Current as IHasXmlNode;
					if( hasXmlNode != null )
					{
						XmlNode xmlNode = hasXmlNode.GetNode();
						listViewItem = new ListViewItem( new string[] { xmlNode.NodeType.ToString(), xmlNode.InnerText } );
						switch( xmlNode.NodeType )
						{
							// Every element of the copy is in the dictionary, since
							// appendXmlElementTreeNode visits the whole tree below the document
							// element.
							case XmlNodeType.Element: { listViewItem.Tag = xmlElementTreeNodeDictionary[(XmlElement)xmlNode]; break; }
							case XmlNodeType.Attribute: { listViewItem.Tag = xmlElementTreeNodeDictionary[((XmlAttribute)xmlNode).OwnerElement]; break; }
						}
					}
					else
					{
						listViewItem = new ListViewItem( new string[] { string.Empty, xpathNodeIterator.Current.InnerXml } );
					}

					evaluateResultDetailListView.Items.Add( listViewItem );
				}
			}
			else
			{
				throw new ApplicationException();
			}

			evaluateResultOverviewListView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
			evaluateResultDetailListView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
		}

		/// <summary>
		/// Saving to a memory stream and loading it back gives the form its own document, so Save
		/// as... writes this copy rather than the caller's document.
		/// </summary>
		private void setXmlDocument( XmlDocument sourceXmlDocument )
		{
			using( MemoryStream memoryStream = new MemoryStream() )
			{
				sourceXmlDocument.Save( memoryStream );
				// Save leaves the stream at its end and Load reads from the current position, so
				// the stream is rewound first.
				memoryStream.Position = 0;
				xmlDocument.Load( memoryStream );
			}

			appendXmlElementTreeNode( elementTreeView.Nodes, xmlDocument.DocumentElement );
			// Nodes[0] is the document element's node just added, which becomes the initial XPath
			// context.
			setCurrentNode( (XmlElementTreeNode)elementTreeView.Nodes[0] );
			elementTreeView.Nodes[0].Expand();
		}

		/// <summary>
		/// Adds a node for the element, registers it in the dictionary, then recurses into child
		/// elements only, so text, comments and other child nodes get no tree node.
		/// </summary>
		private void appendXmlElementTreeNode( TreeNodeCollection treeNodeCollection, XmlNode xmlNode )
		{
			XmlElementTreeNode xmlElementTreeNode = new XmlElementTreeNode( (XmlElement)xmlNode );

			xmlElementTreeNode.ContextMenuStrip = xmlElementTreeNodeContextMenuStrip;

			treeNodeCollection.Add( xmlElementTreeNode );
			xmlElementTreeNodeDictionary.Add( xmlElementTreeNode.XmlElement, xmlElementTreeNode );

			foreach( XmlNode childNode in xmlNode )
			{
				XmlElement childElement = childNode as XmlElement;
				if( childElement != null )
				{
					appendXmlElementTreeNode( xmlElementTreeNode.Nodes, childElement );
				}
			}
		}

		/// <summary>
		/// Refreshes the inner-text box and the attribute list for whichever node became selected,
		/// including selections made from code by the result list and highlighting.
		/// </summary>
		private void elementTreeView_AfterSelect( object sender, TreeViewEventArgs e )
		{
			e.Node.EnsureVisible();

			XmlElement xmlElement = ( (XmlElementTreeNode)e.Node ).XmlElement;

			innerTextTextBox.Text = xmlElement.InnerText;

			attributesListView.Items.Clear();
			ListViewGroup attributesListViewGroup = attributesListView.Groups["attributes"];
			foreach( XmlAttribute xmlAttribute in xmlElement.Attributes )
			{
				attributesListView.Items.Add(
					new ListViewItem(
						new string[] { xmlAttribute.Name, xmlAttribute.Value }, attributesListViewGroup
					)
				);
			}
			attributesListView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
		}

		private void setAsCurrentNodeToolStripMenuItem_Click( object sender, EventArgs e )
		{
			XmlElementTreeNode xmlElementTreeNode = elementTreeView.SelectedNode as XmlElementTreeNode;
			if( xmlElementTreeNode != null ) { setCurrentNode( xmlElementTreeNode ); }
		}

		/// <summary>
		/// Clears the style of the previous context node before styling the new one, so this path
		/// leaves one node marked as current.
		/// </summary>
		private void setCurrentNode( XmlElementTreeNode xmlElementTreeNode )
		{
			if( currentNode != null ) { currentNode.SetCurrentNodeStyle( false ); }
			currentNode = xmlElementTreeNode;
			xmlElementTreeNode.SetCurrentNodeStyle( true );
		}

		private void evaluateResultDetailListView_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Only a single selected row navigates; rows whose Tag is not a tree node, such as
			// text results, are ignored.
			if( evaluateResultDetailListView.SelectedItems.Count != 1 ) { return; }
			XmlElementTreeNode xmlElementTreeNode = evaluateResultDetailListView.SelectedItems[0].Tag as XmlElementTreeNode;
			if( xmlElementTreeNode != null )
			{
				elementTreeView.SelectedNode = xmlElementTreeNode;
				xmlElementTreeNode.EnsureVisible();
			}
		}

		/// <summary>
		/// F3 steps to the next detail row and Shift+F3 to the previous one; the form's KeyPreview
		/// lets this run whichever control has focus. With no single selection it starts at the
		/// first row, or the last with Shift. It stops at the ends: with 5 rows and row 4 selected,
		/// F3 gives 5, which is out of range, so nothing changes.
		/// </summary>
		private void XPathTestForm_KeyDown( object sender, KeyEventArgs e )
		{
			if( e.KeyCode != Keys.F3 || evaluateResultDetailListView.Items.Count < 1 ) { return; }

			int selectIndex = e.Shift ? evaluateResultDetailListView.Items.Count - 1 : 0;
			if( evaluateResultDetailListView.SelectedIndices.Count == 1 )
			{
				selectIndex = evaluateResultDetailListView.SelectedIndices[0] + ( e.Shift ? -1 : 1 );
			}
			if( selectIndex < 0 || selectIndex >= evaluateResultDetailListView.Items.Count ) { return; }

			evaluateResultDetailListView.Items[selectIndex].Selected = true;
			evaluateResultDetailListView.Items[selectIndex].EnsureVisible();
		}

		private void saveAsToolStripMenuItem_Click( object sender, EventArgs e )
		{
			if( saveFileDialog.ShowDialog() == DialogResult.OK )
			{
				try
				{
					xmlDocument.Save( saveFileDialog.FileName );
				}
				catch( Exception exception )
				{
					MessageBox.Show( exception.Message, "Faild in save file", MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
		}

		public bool HighlightElement( XmlElement targetXmlElement )
		{
			// XPathで特定のエレメントがヒットしない可能性があるので、
			// このメソッドではXPathで探すことはできない。

			// 指定エレメントのDOM順序を取得
			int elementCountForSpecifyElement = 0;
			foreach( XmlElement xmlElement in targetXmlElement.OwnerDocument.SelectNodes( "//*" ) )
			{
				if( xmlElement == targetXmlElement ) { break; }
				elementCountForSpecifyElement++;
			}

			// DOM順序をインデックスと見做して対象エレメントを取得。
			XmlElement xmlElementForTarget = (XmlElement)xmlDocument.SelectNodes( "//*" )[elementCountForSpecifyElement];

			return highlightElement( elementTreeView.Nodes, xmlElementForTarget );
		}

		/// <summary>
		/// Depth-first search over the tree; the first node wrapping the element is highlighted,
		/// selected, expanded and made current, and returning true stops the search at every level.
		/// </summary>
		private bool highlightElement( TreeNodeCollection treeNodeCollection, XmlElement xmlElement )
		{
			foreach( XmlElementTreeNode xmlElementTreeNode in treeNodeCollection )
			{
				if( xmlElementTreeNode.XmlElement == xmlElement )
				{
					xmlElementTreeNode.BackColor = Color.Yellow;
					xmlElementTreeNode.ForeColor = Color.Red;
					xmlElementTreeNode.TreeView.SelectedNode = xmlElementTreeNode;
					xmlElementTreeNode.Expand();
					xmlElementTreeNode.EnsureVisible();
					currentNode = xmlElementTreeNode;
					return true;
				}
				if( highlightElement( xmlElementTreeNode.Nodes, xmlElement ) ) { return true; }
			}

			return false;
		}



		private readonly XmlDocument xmlDocument;
		private XmlElementTreeNode currentNode;
		private readonly Dictionary<XmlElement, XmlElementTreeNode> xmlElementTreeNodeDictionary;
	}
}
