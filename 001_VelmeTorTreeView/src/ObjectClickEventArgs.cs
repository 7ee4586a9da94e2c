using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Describes the arguments passed to a handler for click event.
	/// </summary>
	public class ObjectClickEventArgs : ObjectEventArgs
	{
		#region Private members

		/// <summary>Indicates which mouse button was pressed.</summary>
		private MouseButtons _button;
		/// <summary>Gets the coordinates of the mouse click.</summary>
		private Point _position;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ObjectClickEventArgs class.
		/// </summary>
		public ObjectClickEventArgs()
		{
			// With no arguments Object is null, Action is Repaint, Button is None and Position is
			// Empty.
			_position = Point.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the ObjectClickEventArgs class.
		/// </summary>
		/// <param name="value">Value passed to the event handler.</param>
		/// <param name="button">Indicates which mouse button was pressed.</param>
		/// <param name="position">Coordinates of the mouse click.</param>
		public ObjectClickEventArgs(object value, MouseButtons button, Point position):
			base(value)
		{
			// The Empty assignment is replaced by the argument on the next lines, so Position
			// always equals the passed point.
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
