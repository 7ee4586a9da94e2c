namespace VelmeTor.TreeView.Collections
{
	/// <summary>
	/// Represents the method that handles an event of the ObjectCollection.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectCollectionEventArgs that contains the event data.</param>
	public delegate void ObjectCollectionEventHandler(object sender, ObjectCollectionEventArgs e);
}
