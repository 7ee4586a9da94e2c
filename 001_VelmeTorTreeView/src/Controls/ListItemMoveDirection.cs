namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies where ListControlItem.Move moves an item.
	/// </summary>
	public enum ListItemMoveDirection
	{
		/// <summary>One place up.</summary>
		Up,
		/// <summary>One place down.</summary>
		Down,
		/// <summary>To the first place.</summary>
		Top,
		/// <summary>To the last place.</summary>
		Bottom
	}
}
