namespace VelmeTor.TreeView.Containers.Collections {

using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Containers.Style;

/// <summary>
/// Holds the named styles of the XML markup, looked up by their Key from "id" in a style string.
/// </summary>
public class ContentObjectStyleCollection : ObjectCollection {
    #region Constructors (2)

    public ContentObjectStyleCollection() {
    }

    public ContentObjectStyleCollection(object owner)
      : base (owner) {
    }

    #endregion

    #region Properties (2)

    /// <summary>
    /// Gets the VelmeTor.TreeView.Containers.Style.ContentObjectStyle in the collection by Key.
    /// </summary>
    public ContentObjectStyle this[string key] {
      get {
        //Return null if Key is empty
        if(key != null && key != "") {
          //Search for style with specified Key and return style if found
          for(int i = 0; i < this.InnerList.Count; i++) {
            if(this[i].Key == key) {
              return this[i];
            }
          }
        }
        //No style found - return null reference
        return null;
      }
    }

    /// <summary>
    /// Gets the VelmeTor.TreeView.Containers.Style.ContentObjectStyle in the collection by index.
    /// </summary>
    public new ContentObjectStyle this[int index] {
      get {
        return base[index] as ContentObjectStyle;
      }
    }

    #endregion Properties
  }
}
