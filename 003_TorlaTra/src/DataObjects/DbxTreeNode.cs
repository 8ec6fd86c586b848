/*
 * A WPF tree item that also holds a node type, its text, a link to its parent node, an access flag
 * and an optional count. The visible Header is rebuilt from the text and count whenever either
 * changes: it shows the text alone, or the text with the count in brackets. AddNode creates a
 * child, links it to this node and copies this node's access flag into it.
 */
using System.Windows.Controls;

namespace TorlaTra.DataObjects
{
    internal class DbxTreeNode : TreeViewItem
    {
        private DbxNodeType _nodeType;
        private DbxTreeNode _parentNode;
        private string _nodeText;
        private bool _userHasAccess;
        /// <summary>
        /// Minus one means "no count", so a new node's Header shows only its text until Count is
        /// set to zero or more.
        /// </summary>
        private long _count = -1;

        public DbxTreeNode(DbxNodeType nodeType, string nodeText)
        {
            NodeType = nodeType;
            NodeText = nodeText;
        }

        public DbxTreeNode AddNode(DbxNodeType nodeType, string nodeText)
        {
            DbxTreeNode t1 = new DbxTreeNode(nodeType, nodeText);
            t1.ParentNode = this;
            // The flag is copied once, when the child is created; changing the parent's
            // UserHasAccess afterwards does not reach children that already exist.
            t1._userHasAccess = _userHasAccess;
            this.Items.Add(t1);
            return t1;
        }

        public DbxNodeType NodeType
        {
            get { return _nodeType; }
            private set { _nodeType = value; }
        }

        public string NodeText
        {
            get { return _nodeText; }
            private set
            {
                _nodeText = value;
                // In the constructor _count is still -1, so Header is just the text; the bracketed
                // count appears only once Count has been assigned.
                if (_count >= 0)
                    this.Header = _nodeText + " (" + _count + ")";
                else
                    this.Header = _nodeText;
            }
        }

        public DbxTreeNode ParentNode
        {
            get { return _parentNode; }
            private set { _parentNode = value; }
        }


        public long Count
        {
            get { return _count; }
            set
            {
                // For example, setting Count to 5 on a node with text "Tables" gives the Header
                // "Tables (5)", setting it to 0 gives "Tables (0)", and setting it to any negative
                // value removes the bracketed part again.
                _count = value;
                if (_count >= 0)
                    this.Header = _nodeText + " (" + _count + ")";
                else
                    this.Header = _nodeText;
            }
        }
        internal bool UserHasAccess
        {
            get { return _userHasAccess; }
            set { _userHasAccess = value; }
        }
    }
}
