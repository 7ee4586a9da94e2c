namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies what the cells of a column hold.
	/// </summary>
	public enum ColumnContentType
	{
		/// <summary>Plain text.</summary>
		Text,
		/// <summary>A check box.</summary>
		CheckBox,
		/// <summary>A combo box.</summary>
		ComboBox,
		/// <summary>A hosted control.</summary>
		Control,
		/// <summary>Content drawn by the user.</summary>
		Custom,
		/// <summary>A date and time picker.</summary>
		DateTime,
		/// <summary>An image.</summary>
		Image,
		/// <summary>A numeric up-down control.</summary>
		NumericUpDown,
		/// <summary>A progress bar.</summary>
		ProgressBar,
		/// <summary>A text control.</summary>
		TextControl
	}
}
