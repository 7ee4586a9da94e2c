namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents the method that handles an event that passes an object and can be cancelled.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectCancelEventArgs that contains the event data.</param>
	public delegate void ObjectCancelEventHandler(object sender, ObjectCancelEventArgs e);
}
