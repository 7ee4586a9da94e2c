namespace VelmeTor.TreeView.Containers
{
	/// <summary>
	/// Specifies the kind of a content object of the XML markup.
	/// </summary>
	public enum ContentObjectType
	{
		/// <summary>Text.</summary>
		Text,
		/// <summary>A line break.</summary>
		Break,
		/// <summary>A cell that is laid out as part of its parent.</summary>
		Cell,
		/// <summary>A paragraph or div holding other objects.</summary>
		Container,
		/// <summary>A hosted control.</summary>
		Control,
		/// <summary>A font change.</summary>
		Font,
		/// <summary>A font style change.</summary>
		FontStyle,
		/// <summary>A hyperlink.</summary>
		HyperLink,
		/// <summary>An image.</summary>
		Image,
		/// <summary>A table.</summary>
		Table,
		/// <summary>A table cell (td).</summary>
		TableCell,
		/// <summary>A table row (tr).</summary>
		TableRow
	}
}
