namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the filter strings of a column are combined.
	/// </summary>
	public enum FilterMode
	{
		/// <summary>An item passes when any string matches.</summary>
		Or,
		/// <summary>An item passes when every string matches.</summary>
		And
	}
}
