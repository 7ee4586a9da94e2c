namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies which part of a selected item is highlighted.
	/// </summary>
	public enum ListItemHighlightType
	{
		/// <summary>Nothing.</summary>
		None,
		/// <summary>The item without its indent.</summary>
		Partial,
		/// <summary>The whole row.</summary>
		Full,
		/// <summary>Only the text.</summary>
		TextOnly
	}
}
