namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how typed keys search the items.
	/// </summary>
	public enum KeySearchMode
	{
		/// <summary>Typed keys do not search.</summary>
		None,
		/// <summary>Typed keys search for an item whose text starts with them.</summary>
		Partial,
		/// <summary>Typed keys search for an item whose whole text matches them.</summary>
		Full
	}
}
