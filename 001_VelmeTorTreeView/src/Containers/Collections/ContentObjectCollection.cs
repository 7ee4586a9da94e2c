namespace VelmeTor.TreeView.Containers.Collections {

using VelmeTor.TreeView.Collections;

/// <summary>
/// Holds the content objects parsed from the XML markup of an item, a column or a container.
/// </summary>
public class ContentObjectCollection : ObjectCollection {
    #region Constructors (2)

    public ContentObjectCollection() {
    }

    public ContentObjectCollection(object owner)
      : base (owner) {
    }

    #endregion

    /// <summary>
    /// Empties the underlying list directly, without the collection's Clear path. The owners use it
    /// to drop the objects before the content is parsed again.
    /// </summary>
    internal void ClearAll() {
      List.Clear();
    }

    #region Properties (1)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Containers.ContentObject in the collection by index.
    /// </summary>
    public new ContentObject this[int index] {
      get {
        return base[index] as ContentObject;
      }
    }

    #endregion Properties
  }
}
