namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents the method that handles a click on an object.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectClickEventArgs that contains the event data.</param>
	public delegate void ObjectClickEventHandler(object sender, ObjectClickEventArgs e);
}
