namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents the method that handles a click on an object that can be cancelled.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectCancelClickEventArgs that contains the event data.</param>
	public delegate void ObjectCancelClickEventHandler(object sender, ObjectCancelClickEventArgs e);
}
