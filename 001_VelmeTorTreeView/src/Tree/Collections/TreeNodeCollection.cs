namespace VelmeTor.TreeView.Tree.Collections {

using System.ComponentModel;
using System.Drawing.Design;
using VelmeTor.TreeView.Collections;

/// <summary>
/// Makes the designer open this collection through the modal node editor instead of the default
/// collection editor.
/// </summary>
[Editor(typeof(TreeNodeCollectionEditor), typeof(UITypeEditor))]
public class TreeNodeCollection : ObjectCollection {
    #region Constructors (3)

    public TreeNodeCollection() {
    }

    public TreeNodeCollection(VelmeTor.TreeView.Tree.TreeView owner)
      : base(owner) {
    }

    public TreeNodeCollection(object owner)
      : base (owner) {
    }

    #endregion

    /// <summary>
    /// Empties the underlying list directly, without the collection's Clear path. The tree uses it
    /// to reset its selected nodes.
    /// </summary>
    internal void ClearAll() {
      List.Clear();
    }

    #region Properties (2)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Tree.TreeNode in the collection by Key.
    /// </summary>
    public TreeNode this[string key] {
      get {
        //Return null if Key is empty
        if(key != null && key != "") {
          //Search for node with specified Key and return node if found
          for(int i = 0; i < this.InnerList.Count; i++) {
            // Returns the first node whose Key matches, so later nodes with the same key cannot be
            // reached through this indexer.
            if(this[i].Key == key) {
              return this[i];
            }
          }
        }
        //No node found - return null reference
        return null;
      }
    }

    /// <summary>
    /// Gets the VelmeTor.TreeView.Tree.TreeNode in the collection by index.
    /// </summary>
    public new TreeNode this[int index] {
      get {
        // return the child node at this index
        return base[index] as TreeNode;
      }
    }

    #endregion Properties
  }
}
