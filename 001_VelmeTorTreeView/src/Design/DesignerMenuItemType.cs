namespace VelmeTor.TreeView.Design
{
	/// <summary>
	/// Specifies how a designer menu item is drawn.
	/// </summary>
	public enum DesignerMenuItemType
	{
		/// <summary>A normal item.</summary>
		Normal,
		/// <summary>The header of the menu.</summary>
		Header,
		/// <summary>A section caption.</summary>
		Section,
		/// <summary>A separator line.</summary>
		Separator,
		/// <summary>A disabled item.</summary>
		Disabled
	}
}
