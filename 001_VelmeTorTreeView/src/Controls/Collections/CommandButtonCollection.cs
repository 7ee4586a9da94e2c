namespace VelmeTor.TreeView.Controls.Collections {

using VelmeTor.TreeView.Collections;

/// <summary>
/// Holds the command buttons of a control's button strip.
/// </summary>
public class CommandButtonCollection : ObjectCollection {
    #region Constructors (2)

    public CommandButtonCollection() {
    }

    public CommandButtonCollection(object owner)
      : base (owner) {
    }

    #endregion

    #region Properties (1)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Controls.CommandButton in the collection by index.
    /// </summary>
    public new CommandButton this[int index] {
      get {
        return base[index] as CommandButton;
      }
    }

    #endregion Properties
  }
}
