using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Describes the arguments passed to a handler for event that must return
	/// a value whether event can be cancelled.
	/// </summary>
	public class ObjectCancelClickEventArgs : ObjectCancelEventArgs
	{
		#region Private members

		/// <summary>Indicates which mouse button was pressed.</summary>
		private MouseButtons _button;
		/// <summary>Gets the coordinates of the mouse click.</summary>
		private Point _position;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectCancelClickEventArgs class.
		/// </summary>
		public ObjectCancelClickEventArgs()
		{
			// Position starts as Point.Empty and Button as MouseButtons.None, so a handler can
			// tell that no click data was supplied.
			_position = Point.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCancelClickEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="button">Indicates which mouse button was pressed.</param>
		/// <param name="position">Coordinates of the mouse click.</param>
		public ObjectCancelClickEventArgs(object value, MouseButtons button, Point position):
			base(value)
		{
			// The Empty assignment is overwritten at once by the position argument; only the final
			// value matters.
			_position = Point.Empty;
			_button = button;
			_position = position;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectCancelClickEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="button">Indicates which mouse button was pressed.</param>
		/// <param name="position">Coordinates of the mouse click.</param>
		/// <param name="cancel">True if the event should be canceled; otherwise, false.</param>
		public ObjectCancelClickEventArgs(object value, MouseButtons button, Point position, bool cancel):
			base(value, cancel)
		{
			// Same overwrite pattern; here cancel is passed to the base, so a handler sees it
			// already set and may clear it.
			_position = Point.Empty;
			_button = button;
			_position = position;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating which mouse button was pressed.
		/// </summary>
		public MouseButtons Button
		{
			// Read-only: handlers can inspect the click but only Cancel on the base can be
			// changed.
			get { return _button; }
		}

		/// <summary>
		/// Gets the coordinates of the mouse click.
		/// </summary>
		public Point Position
		{
			get { return _position; }
		}

		#endregion
	}
}
