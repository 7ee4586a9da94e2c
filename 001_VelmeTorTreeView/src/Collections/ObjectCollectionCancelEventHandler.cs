namespace VelmeTor.TreeView.Collections
{
	/// <summary>
	/// Represents the method that handles an event of the ObjectCollection that can be cancelled.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectCollectionCancelEventArgs that contains the event data.</param>
	public delegate void ObjectCollectionCancelEventHandler(object sender, ObjectCollectionCancelEventArgs e);
}
