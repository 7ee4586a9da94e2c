namespace VelmeTor.TreeView
{
	/// <summary>
	/// Specifies how a control handles drag-and-drop operations.
	/// </summary>
	public enum DragDropMode
	{
		/// <summary>No drag-and-drop operation is performed.</summary>
		None,
		/// <summary>The control moves the dragged items itself.</summary>
		Predefined,
		/// <summary>The control only tracks the drop position; the handlers do the rest.</summary>
		Custom
	}
}
