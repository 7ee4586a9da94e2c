namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies which characters can be typed into a TextControl.
	/// </summary>
	public enum CharacterMode
	{
		/// <summary>Any character.</summary>
		AlphaNumeric,
		/// <summary>Only a number.</summary>
		Numeric,
		/// <summary>Only letters.</summary>
		Textual
	}
}
