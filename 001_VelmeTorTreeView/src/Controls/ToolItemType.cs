namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies the kind of a tool item.
	/// </summary>
	public enum ToolItemType
	{
		/// <summary>A ToolButton.</summary>
		Button,
		/// <summary>A ToolLabel.</summary>
		Label,
		/// <summary>A ToolSeparator.</summary>
		Separator
	}
}
