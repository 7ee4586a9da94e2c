namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies which value of an item a column filter compares.
	/// </summary>
	public enum FilterMatchCriteria
	{
		/// <summary>The text.</summary>
		byText,
		/// <summary>The key.</summary>
		byKey,
		/// <summary>The tag.</summary>
		byTag,
		/// <summary>The value.</summary>
		byValue
	}
}
