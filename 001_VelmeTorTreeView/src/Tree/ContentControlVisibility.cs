namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies when the control of a cell is shown.
	/// </summary>
	public enum ContentControlVisibility
	{
		/// <summary>Never.</summary>
		None,
		/// <summary>When the cell is clicked.</summary>
		OnClick,
		/// <summary>When the cell is hovered.</summary>
		OnHover,
		/// <summary>Always.</summary>
		AlwaysVisible
	}
}
