namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents the method that handles an Update event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An UpdateEventArgs that contains the event data.</param>
	public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
}
