namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies where TreeNode.Move moves a node.
	/// </summary>
	public enum TreeNodeMoveDirection
	{
		/// <summary>One place up among its siblings.</summary>
		Up,
		/// <summary>One place down among its siblings.</summary>
		Down,
		/// <summary>Out to its parent's level.</summary>
		Left,
		/// <summary>Into the sibling above it.</summary>
		Right,
		/// <summary>To the first place among its siblings.</summary>
		Top,
		/// <summary>To the last place among its siblings.</summary>
		Bottom
	}
}
