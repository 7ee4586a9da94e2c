namespace VelmeTor.TreeView.Controls.Collections {

using VelmeTor.TreeView.Collections;

/// <summary>
/// Holds the tool items of a control's tool strip.
/// </summary>
public class ToolItemCollection : ObjectCollection {
    #region Constructors (2)

    public ToolItemCollection() {
    }

    public ToolItemCollection(object owner)
      : base (owner) {
    }

    #endregion

    #region Properties (1)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Controls.ToolItemBase in the collection by index.
    /// </summary>
    public new ToolItemBase this[int index] {
      get {
        return base[index] as ToolItemBase;
      }
    }

    #endregion Properties
  }
}
