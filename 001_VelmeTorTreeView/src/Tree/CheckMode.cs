namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the check boxes of the items behave.
	/// </summary>
	public enum CheckMode
	{
		/// <summary>A check box is checked or unchecked.</summary>
		TwoState,
		/// <summary>A click cycles a check box through unchecked, indeterminate and checked.</summary>
		ThreeState
	}
}
