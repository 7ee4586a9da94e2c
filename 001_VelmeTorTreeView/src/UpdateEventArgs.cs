using System;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Represents a method that will handle an Update event of the System.Windows.Forms.TreeListView control.
	/// </summary>
	public class UpdateEventArgs
  {
    #region Private members

    /// <summary>Indicates the operation to do.</summary>
    private ActionType _action;
    /// <summary>Value.</summary>
    private object _object;

    #endregion

    #region Constructors

    /// <summary>Initializes a new instance of the UpdateEventArgs class.</summary>
    public UpdateEventArgs()
    {
			// Repaint is the default when no action is supplied; this type does not derive from
			// EventArgs.
			_action = ActionType.Repaint;
    }

    /// <summary>Initializes a new instance of the UpdateEventArgs class with the specified value.</summary>
    /// <param name="value">Value.</param>
    public UpdateEventArgs(object value)
    {
			_action = ActionType.Repaint;
			_object = value;
    }

		/// <summary>Initializes a new instance of the UpdateEventArgs class with the specified value.</summary>
		/// <param name="value">Value.</param>
		/// <param name="action">Indicates the operation to do.</param>
		public UpdateEventArgs(object value, ActionType action)
		{
			_action = ActionType.Repaint;
			_object = value;
			// The explicit action replaces the Repaint default set two lines above.
			_action = action;
		}

    #endregion

    #region Properties

		/// <summary>
		/// Gets the indicator for the operation to do.
		/// </summary>
		public ActionType Action
		{
			get{ return _action; }
		}

    /// <summary>
    /// Gets the argument of the update.
    /// </summary>
		public object Object
		{
			get{ return _object; }
		}
    #endregion
  }
}
