namespace VelmeTor.TreeView
{
	/// <summary>
	/// Specifies the fading effect used while an item is hovered.
	/// </summary>
	public enum FadingEffect
	{
		/// <summary>The hovered item changes its look at once.</summary>
		Default,
		/// <summary>The hovered item fades in and out.</summary>
		Office2007
	}
}
