namespace VelmeTor.TreeView.Tree.Collections {

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using VelmeTor.TreeView.Tree.Design;

public class TreeNodeCollectionEditor : UITypeEditor {
    #region Constructors (1)

    /// <summary>
    /// Initializes a new instance of the <see cref="TreeNodeCollectionEditor"/> class.
    /// </summary>
    public TreeNodeCollectionEditor() {
    }

    #endregion Constructors

    #region Methods (2)

    // Public Methods (2) 

    /// <summary>
    /// Edits the value.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="provider">The provider.</param>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

      // Returns null when no editor service is available.
      if (edSvc == null) {
        return null;
      }
      TreeNodeCollection col = (TreeNodeCollection)value;
      // A collection owned by something other than a TreeView is returned unchanged, without
      // opening the dialog.
      if (!(col.Owner is TreeView)) {
        return col;
      }
      TreeView trView = (TreeView)col.Owner;
      NodeEditorForm editor = new NodeEditorForm(trView);
      // Cancel, or a dialog that has no tree, leaves the nodes as they were.
      if (edSvc.ShowDialog(editor) != System.Windows.Forms.DialogResult.OK || editor.TreeView == null) {
        return col;
      }
      //Now update data for container control
      trView.SuspendUpdate(); //Avoid repaint tree every time
      // The existing nodes are replaced by clones of the edited ones, so the owner never shares
      // node objects with the dialog's tree.
      trView.Nodes.Clear();
      foreach (TreeNode node in editor.TreeView.Nodes) {
        trView.Nodes.Add(node.Clone());
      }
      trView.ResumeUpdate(); //Resume repaint

      return trView.Nodes;
    }

    /// <summary>
    /// Gets the edit style.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns></returns>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    #endregion Methods
  }
}
