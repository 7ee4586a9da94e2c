namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies how the up and down buttons of the NumericUpDown control are placed.
	/// </summary>
	public enum NumericButtonAlignment
	{
		/// <summary>Both buttons stacked on the right.</summary>
		UpDownRight,
		/// <summary>Both buttons stacked on the left.</summary>
		UpDownLeft,
		/// <summary>One button on each side of the text.</summary>
		Horizontal,
		/// <summary>One button above and one below the text.</summary>
		Vertical
	}
}
