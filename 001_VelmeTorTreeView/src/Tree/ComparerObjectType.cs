namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Specifies how the sort tags of the items are compared.
	/// </summary>
	public enum ComparerObjectType
	{
		/// <summary>As strings.</summary>
		String,
		/// <summary>As integer numbers.</summary>
		Integer,
		/// <summary>As floating-point numbers.</summary>
		Double
	}
}
