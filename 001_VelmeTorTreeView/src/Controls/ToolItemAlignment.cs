namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies how a tool item is aligned in its parent control.
	/// </summary>
	public enum ToolItemAlignment
	{
		/// <summary>The item follows the items before it.</summary>
		Default
	}
}
