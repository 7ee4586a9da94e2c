namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies what the month calendar displays.
	/// </summary>
	public enum CalendarDisplayMode
	{
		/// <summary>The days of a month are displayed.</summary>
		Day,
		/// <summary>The month view is displayed.</summary>
		Month,
		/// <summary>The months of a year are displayed.</summary>
		Year,
		/// <summary>The years of a decade are displayed.</summary>
		Decade
	}
}
