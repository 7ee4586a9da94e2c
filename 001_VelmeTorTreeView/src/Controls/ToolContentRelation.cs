namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies how the text and the image of a tool item are placed relative to each other.
	/// </summary>
	public enum ToolContentRelation
	{
		/// <summary>Text and image are packed together.</summary>
		Package,
		/// <summary>Text and image are placed automatically.</summary>
		TextImageAuto
	}
}
