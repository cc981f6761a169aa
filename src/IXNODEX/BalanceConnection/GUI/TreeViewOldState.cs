using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The expanded nodes and the selected node of a tree view, taken before its nodes are built
    /// anew and put back afterwards. A node is found again by its tag (Equals) or else by its path
    /// of texts.
    /// </summary>
    public class TreeViewOldState
    {
        private readonly TreeView _treeView;
        private readonly HashSet<string> _expandedPaths = new HashSet<string>();
        private object _selectedTag;
        private string _selectedPath;

        private TreeViewOldState(TreeView treeView)
        {
            _treeView = treeView;
        }

        public static TreeViewOldState Build(TreeView treeView)
        {
            var state = new TreeViewOldState(treeView);
            foreach (var node in AllNodes(treeView.Nodes).Where(n => n.IsExpanded))
                state._expandedPaths.Add(PathOf(node));
            state._selectedTag = treeView.SelectedNode?.Tag;
            state._selectedPath = (treeView.SelectedNode == null ? null : PathOf(treeView.SelectedNode));
            return state;
        }

        /// <summary>
        /// The node with this tag is selected on Restore instead of the one selected before.
        /// </summary>
        public void SetNewSelected(object tag)
        {
            _selectedTag = tag;
            _selectedPath = null;
        }

        public void Restore(bool expansion, bool selection)
        {
            var nodes = AllNodes(_treeView.Nodes).ToList();
            if (expansion)
            {
                foreach (var node in nodes.Where(n => _expandedPaths.Contains(PathOf(n))))
                    node.Expand();
            }
            if (selection && (_selectedTag != null || _selectedPath != null))
            {
                var selected = nodes.FirstOrDefault(n => _selectedTag != null && Equals(n.Tag, _selectedTag))
                    ?? nodes.FirstOrDefault(n => _selectedPath != null && PathOf(n) == _selectedPath);
                if (selected != null) _treeView.SelectedNode = selected;
            }
        }

        /// <summary>
        /// The node's path of texts; Mono's FullPath throws for a node whose tree view it has not looked up yet.
        /// </summary>
        private static string PathOf(TreeNode node) => node.Parent == null ? node.Text : PathOf(node.Parent) + "\\" + node.Text;

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.Nodes))
                    yield return child;
            }
        }
    }
}
