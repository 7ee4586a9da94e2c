namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how hosted controls behave while the list scrolls.
	/// </summary>
	public enum ScrollMode
	{
		/// <summary>Hosted controls are hidden while scrolling.</summary>
		Default,
		/// <summary>Hosted controls stay visible while scrolling.</summary>
		ShowControls
	}
}
