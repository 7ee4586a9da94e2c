namespace VelmeTor.TreeView.Containers
{
	/// <summary>
	/// Specifies whether the image of a hosted control has been captured.
	/// </summary>
	public enum ControlImageCaptured
	{
		/// <summary>No image is captured.</summary>
		None
	}
}
