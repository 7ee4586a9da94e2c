namespace VelmeTor.TreeView.Controls.Collections {

using VelmeTor.TreeView.Collections;

/// <summary>
/// Holds the items of a ListControl.
/// </summary>
public class ListControlItemCollection : ObjectCollection {
    #region Constructors (2)

    public ListControlItemCollection() {
    }

    public ListControlItemCollection(object owner)
      : base (owner) {
    }

    #endregion

    #region Properties (1)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Controls.ListControlItem in the collection by index.
    /// </summary>
    public new ListControlItem this[int index] {
      get {
        return base[index] as ListControlItem;
      }
    }

    #endregion Properties
  }
}
