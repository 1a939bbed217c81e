/*
 * A tree node bound to one XmlElement, labelled with the element's start tag and attributes, that
 * switches between a highlighted current-node style and the default colours.
 */
using System.Windows.Forms;
using System.Xml;

namespace XPathTest
{
	public sealed class XmlElementTreeNode : TreeNode
	{
		public XmlElementTreeNode( XmlElement xmlElement ) : base()
		{
			if( xmlElement == null ) { throw new System.ArgumentNullException(); }

			xmlElement_ = xmlElement;
			base.Text = toNodeString( xmlElement );
		}

		public XmlElement XmlElement
		{
			get { return xmlElement_; }
		}

		public void SetCurrentNodeStyle( bool isCurrentNode )
		{
			if( isCurrentNode )
			{
				this.BackColor = System.Drawing.Color.Yellow;
				this.ForeColor = System.Drawing.Color.Red;

				// Reads this.TreeView, so the node must already be in a tree. The loop walks up
				// through every ancestor and expands each so the node can be reached; selecting
				// and scrolling happen only for this node and only once the tree's window handle
				// exists.
				bool canSetAfterSelectOnHandle = this.TreeView.IsHandleCreated;
				XmlElementTreeNode currentNode = this;
				while( currentNode != null )
				{
					currentNode.Expand();

					if( canSetAfterSelectOnHandle && currentNode == this )
					{
						currentNode.TreeView.SelectedNode = currentNode;
						currentNode.EnsureVisible();
					}

					currentNode = currentNode.Parent as XmlElementTreeNode;
				}
			}
			else
			{
				this.BackColor = System.Drawing.Color.Empty;
				this.ForeColor = System.Drawing.Color.Empty;

			}
		}

		/// <summary>
		/// The node's label: the element's start tag with its attributes, as &lt;name a="v"&gt;.
		/// </summary>
		private static string toNodeString( XmlElement xmlElement )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder( "<" + xmlElement.Name );
			foreach( XmlAttribute attribute in xmlElement.Attributes )
			{
				sb.AppendFormat( " {0}=\"{1}\"", attribute.Name, attribute.Value );
			}
			return sb.Append( ">" ).ToString();
		}

		private XmlElement xmlElement_;
	}
}
