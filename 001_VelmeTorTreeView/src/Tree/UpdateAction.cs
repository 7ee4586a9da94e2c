using System;

namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies which parts of the layout are updated.
	/// </summary>
	[Flags]
	public enum UpdateAction
	{
		/// <summary>The positions after a horizontal scroll.</summary>
		UpdateHorizontal = 0x01,
		/// <summary>The layout of the whole list.</summary>
		UpdateComplete = 0x02,
		/// <summary>The flat list and the sizes, with the hosted controls.</summary>
		Update = 0x04,
		/// <summary>The positions after a vertical scroll, with the hosted controls.</summary>
		UpdateVertical = 0x08,
		/// <summary>Everything.</summary>
		All = UpdateHorizontal | UpdateComplete | Update | UpdateVertical
	}
}
