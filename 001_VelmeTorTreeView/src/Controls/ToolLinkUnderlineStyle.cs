namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies when the text of a link label is underlined.
	/// </summary>
	public enum ToolLinkUnderlineStyle
	{
		/// <summary>The link is always underlined.</summary>
		Always
	}
}
