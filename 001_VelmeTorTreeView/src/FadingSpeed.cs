namespace VelmeTor.TreeView
{
	/// <summary>
	/// Specifies the speed of the fading effect.
	/// </summary>
	public enum FadingSpeed
	{
		/// <summary>The slowest fading.</summary>
		VerySlow,
		/// <summary>Slow fading.</summary>
		Slow,
		/// <summary>Normal fading.</summary>
		Normal,
		/// <summary>Fast fading.</summary>
		Fast,
		/// <summary>The fastest fading.</summary>
		VeryFast
	}
}
