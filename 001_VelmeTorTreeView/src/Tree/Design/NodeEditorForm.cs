/*
 * Builds a fixed-size dialog from a second tree, a text box and five buttons, all placed with
 * absolute pixel bounds. The second tree is filled from the given tree's top-level nodes.
 * Selecting a node loads its text into the text box, and typing in the box writes back into the
 * selected node, so the two stay in step. The add buttons create a new numbered node under or
 * beside the selection, falling back to the root list, and then select it. OK and Cancel only set
 * DialogResult; the caller reads the edited nodes through TreeView.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TreeNodeCollection = VelmeTor.TreeView.Tree.Collections.TreeNodeCollection;

namespace VelmeTor.TreeView.Tree.Design
{
    /// <summary>
    /// Dialog of the TreeNodeCollectionEditor: edits copies of a tree's nodes in a tree of its
    /// own (add child, add sibling, remove, text), which the editor takes over when the dialog
    /// closes with OK.
    /// </summary>
    public class NodeEditorForm : Form
    {
        private TreeView treeView;
        private System.Windows.Forms.TextBox txtText;
        private Button btnAddChild;
        private Button btnAddSibling;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Counts created nodes for their default names; it starts at 0 and is never lowered, so
        /// removed numbers are not reused.
        /// </summary>
        private int nodeNumber;

        public NodeEditorForm(TreeView tree)
        {
            this.treeView = new TreeView();
            // Only the top-level collection is walked; anything below each node comes from what
            // Clone returns, and the passed tree's collection is not changed here.
            foreach (TreeNode node in tree.Nodes)
                this.treeView.Nodes.Add(node.Clone());

            this.treeView.SetBounds(8, 8, 220, 240);
            this.txtText = new System.Windows.Forms.TextBox();
            this.txtText.SetBounds(236, 8, 180, 20);
            this.btnAddChild = NewButton("Add child", 236, 36);
            this.btnAddSibling = NewButton("Add sibling", 236, 64);
            this.btnRemove = NewButton("Remove", 236, 92);
            this.btnOK = NewButton("OK", 236, 225);
            // In a modal dialog, clicking a button with a DialogResult closes the form with that
            // result, so no click handler is needed for OK or Cancel.
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel = NewButton("Cancel", 326, 225);
            this.btnCancel.DialogResult = DialogResult.Cancel;

            // The text box follows the selected node and writes its edits back to it.
            this.treeView.AfterSelect += delegate(object sender, ObjectEventArgs e)
            {
                // Setting Text here fires the TextChanged handler below, which writes the same
                // text back into the newly selected node.
                this.txtText.Text = (this.treeView.SelectedNode != null) ? this.treeView.SelectedNode.Text : "";
            };
            this.txtText.TextChanged += delegate(object sender, EventArgs e)
            {
                if (this.treeView.SelectedNode != null)
                    this.treeView.SelectedNode.Text = this.txtText.Text;
            };
            this.btnAddChild.Click += delegate(object sender, EventArgs e)
            {
                TreeNode parent = this.treeView.SelectedNode;
                // With no selection the new node goes to the root list; otherwise the parent is
                // expanded so the selected child is visible.
                this.AddNode((parent != null) ? parent.Nodes : this.treeView.Nodes);
                if (parent != null)
                    parent.Expand();
            };
            this.btnAddSibling.Click += delegate(object sender, EventArgs e)
            {
                TreeNode selected = this.treeView.SelectedNode;
                // A root-level node, or no selection at all, puts the sibling into the root
                // collection.
                this.AddNode(((selected != null) && (selected.Parent != null)) ? selected.Parent.Nodes : this.treeView.Nodes);
            };
            this.btnRemove.Click += delegate(object sender, EventArgs e)
            {
                TreeNode selected = this.treeView.SelectedNode;
                // The node is removed from whichever collection holds it; with no selection
                // nothing happens.
                if (selected != null)
                    (selected.Parent != null ? selected.Parent.Nodes : this.treeView.Nodes).Remove(selected);
            };

            this.Text = "TreeNode Editor";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(424, 256);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Controls.AddRange(new Control[] { this.treeView, this.txtText, this.btnAddChild, this.btnAddSibling, this.btnRemove, this.btnOK, this.btnCancel });
        }

        /// <summary>
        /// The tree holding the edited nodes.
        /// </summary>
        public TreeView TreeView
        {
            get { return this.treeView; }
        }

        private static Button NewButton(string text, int x, int y)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, y, 84, 23);
            return button;
        }

        private void AddNode(TreeNodeCollection nodes)
        {
            // Pre-increment makes the first name Node1, the next Node2.
            TreeNode node = new TreeNode("Node" + (++this.nodeNumber));
            nodes.Add(node);
            // Selecting the node raises AfterSelect, so the text box shows the new name ready for
            // editing.
            this.treeView.SelectedNode = node;
        }
    }
}
