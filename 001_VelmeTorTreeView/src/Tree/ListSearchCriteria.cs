namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies which value of an item a search compares.
	/// </summary>
	public enum ListSearchCriteria
	{
		/// <summary>The key.</summary>
		byKey,
		/// <summary>The full path.</summary>
		byPath,
		/// <summary>The tag string.</summary>
		byTagString
	}
}
