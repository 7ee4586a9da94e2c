namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents the method that handles an event that passes an object.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An ObjectEventArgs that contains the event data.</param>
	public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
