namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies whether the text and the image of a tool item are displayed.
	/// </summary>
	public enum ToolDisplayStyle
	{
		/// <summary>Both text and image are displayed.</summary>
		All
	}
}
