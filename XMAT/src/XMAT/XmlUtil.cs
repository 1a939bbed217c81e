/*
 * Static helpers that pull XmlNode objects out of XPath iterators, build a slash-separated path
 * for a node, and search a node's ancestors by name.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace XMAT
{
    public static class XmlUtil
    {
        /// <summary>
        /// XPathNodeIteratorに含まれる1つのノードを返す。0～1個含まれていない場合はnullを返す。
        /// </summary>
        public static XmlNode GetNode(XPathNodeIterator it)
        {
            // Count is checked before MoveNext, so zero matches or more than one both return null.
            if (it.Count == 1 && it.MoveNext()) { return GetCurrentNode(it); }
            else { return null; }
        }

        /// <summary>
        /// XPathNodeIteratorのノードを返す。
        /// </summary>
        public static XmlNode GetCurrentNode(XPathNodeIterator it)
        {
            // The current navigator must wrap an XmlNode. Otherwise the cast yields null and
            // GetNode throws NullReferenceException.
            return (it.Current as IHasXmlNode).GetNode();
        }

        /// <summary>
        /// XmlNodeのフルパスを修得する
        /// </summary>
        public static string GetNodeFullPath(XmlNode node)
        {
            // OwnerDocumentがないと動かない
            if (node.OwnerDocument == null) { return string.Empty; }

            // For element b under root a the result is "/a/b". An attribute's ParentNode is null,
            // so it gives just "/name".
            var path = node.Name;
            var root = node.OwnerDocument.DocumentElement;

            // 親を辿っていく
            for (XmlNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                path = parent.Name + "/" + path;
                // Stopping at the document element keeps the document node's own name out of the
                // path.
                if (parent == root) { break; } // rootから先は見ない。
            }

            return "/" + path;
        }

        /// <summary>
        /// XPathNodeIteratorの先頭のノードのフルパスを修得する
        /// </summary>
        public static string GetNodeFullPath(XPathNodeIterator it) { return it.MoveNext() ? GetNodeFullPath(GetCurrentNode(it)) : string.Empty; }

        /// <summary>
        /// 指定した名前に該当する、祖先ノードを取得する
        /// </summary>
        public static XmlNode GetAncestorNode(XmlNode node, string ancestorNodeName)
        {
            XmlNode parent = null;
            // Only element and attribute nodes start the search, and the node itself is never
            // matched. Any other node type returns null.
            switch (node.NodeType)
            {
                case XmlNodeType.Element: parent = node.ParentNode; break;
                case XmlNodeType.Attribute: parent = (node as XmlAttribute).OwnerElement; break;
            }

            while (parent != null)
            {
                if (parent.Name == ancestorNodeName) { return parent; }
                parent = parent.ParentNode;
            }

            return null;
        }

        /// <summary>
        /// 指定した名前に該当する、祖先ノードがあるかどうか
        /// </summary>
        public static bool HasAncestorNode(this XmlNode node, string ancestorNodeName)
        {
            // An extension-method form of GetAncestorNode.
            return GetAncestorNode(node, ancestorNodeName) != null;
        }

        /// <summary>
        /// Unlike GetAncestorNode, this checks the node itself first and recurses upward. It
        /// returns false at null or at any node type other than element or attribute.
        /// </summary>
        public static bool HasAncestorOrSelfNode(XmlNode node, string nodeName)
        {
            if (node == null) { return false; }
            if (node.Name == nodeName) { return true; }

            switch (node.NodeType)
            {
                case XmlNodeType.Element: return HasAncestorOrSelfNode(node.ParentNode, nodeName);
                case XmlNodeType.Attribute: return HasAncestorOrSelfNode((node as XmlAttribute).OwnerElement, nodeName);
                default: return false;
            }
        }
    }
}
