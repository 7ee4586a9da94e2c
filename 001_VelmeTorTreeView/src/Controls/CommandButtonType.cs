namespace VelmeTor.TreeView.Controls
{
	/// <summary>
	/// Specifies the type of a command button, which sets the glyph drawn on it.
	/// </summary>
	public enum CommandButtonType
	{
		/// <summary>A plain button.</summary>
		Default,
		/// <summary>A drop-down arrow.</summary>
		Arrow,
		/// <summary>Collapses downwards.</summary>
		CollapseDown,
		/// <summary>Collapses upwards.</summary>
		CollapseUp,
		/// <summary>Moves to the next item.</summary>
		MoveNext,
		/// <summary>Moves to the next page.</summary>
		MoveNextLarge,
		/// <summary>Moves to the previous item.</summary>
		MovePrev,
		/// <summary>Moves to the previous page.</summary>
		MovePrevLarge,
		/// <summary>Collapses a split.</summary>
		SplitCollapse,
		/// <summary>Splits horizontally.</summary>
		SplitHorizontal,
		/// <summary>Splits vertically.</summary>
		SplitVertical,
		/// <summary>Swaps two parts.</summary>
		SwapButton,
		/// <summary>Closes a tab.</summary>
		TabClose,
		/// <summary>Scrolls the tabs to the left.</summary>
		TabScrollLeft,
		/// <summary>Scrolls the tabs to the right.</summary>
		TabScrollRight,
		/// <summary>Opens the tab selector.</summary>
		TabSelector
	}
}
