namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the control of a node is aligned.
	/// </summary>
	public enum ControlAlignment
	{
		/// <summary>The control follows the node text.</summary>
		Default
	}
}
