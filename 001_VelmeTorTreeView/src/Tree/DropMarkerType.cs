namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the drop marker is drawn.
	/// </summary>
	public enum DropMarkerType
	{
		/// <summary>Across the whole width of the list.</summary>
		Full,
		/// <summary>From the indent of the target item.</summary>
		Partial
	}
}
