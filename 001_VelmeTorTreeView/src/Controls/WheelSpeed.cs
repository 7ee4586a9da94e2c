namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies how far one mouse wheel step scrolls.
	/// </summary>
	public enum WheelSpeed
	{
		/// <summary>The shortest step.</summary>
		VerySlow,
		/// <summary>A short step.</summary>
		Slow,
		/// <summary>A normal step.</summary>
		Normal,
		/// <summary>A long step.</summary>
		Fast,
		/// <summary>The longest step.</summary>
		VeryFast
	}
}
