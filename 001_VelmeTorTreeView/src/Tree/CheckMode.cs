namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the check boxes of the items behave.
	/// </summary>
	public enum CheckMode
	{
		/// <summary>A check box is checked or unchecked.</summary>
		TwoState,
		/// <summary>A check box follows its children and can be indeterminate.</summary>
		ThreeState
	}
}
