namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies whether a column is fixed at one side of the list.
	/// </summary>
	public enum ColumnFixedType
	{
		/// <summary>The column scrolls with the list.</summary>
		None,
		/// <summary>The column stays at the left side.</summary>
		Left,
		/// <summary>The column stays at the right side.</summary>
		Right
	}
}
