using System;
using System.ComponentModel;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Holds the shape of each of the four corners of a border. Rounded on every corner is the
    /// default; IsBorderChanged reports any other combination.
    /// </summary>
    [TypeConverter(typeof(BorderCornerShapeConverter))]
    public class BorderCornerShape : ICloneable
    {
        private CornerShape _bottomLeft = CornerShape.Rounded;
        private CornerShape _bottomRight = CornerShape.Rounded;
        private CornerShape _topLeft = CornerShape.Rounded;
        private CornerShape _topRight = CornerShape.Rounded;

        /// <summary>
        /// Occurs when the shape of a corner changes.
        /// </summary>
        public event StyleEventHandler BorderCornerChanged;

        /// <summary>
        /// Initializes a new instance of the BorderCornerShape class with rounded corners.
        /// </summary>
        public BorderCornerShape()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BorderCornerShape class with one shape for all corners.
        /// </summary>
        /// <param name="shape">The shape of the four corners.</param>
        public BorderCornerShape(CornerShape shape)
        {
            _bottomLeft = shape;
            _bottomRight = shape;
            _topLeft = shape;
            _topRight = shape;
        }

        /// <summary>
        /// Makes a copy of the BorderCornerShape. The copy has no subscribers.
        /// </summary>
        /// <returns>The copy of the BorderCornerShape.</returns>
        public virtual object Clone()
        {
            BorderCornerShape newShape = new BorderCornerShape();
            newShape.SetCornerShape(_topLeft, _topRight, _bottomLeft, _bottomRight);
            return newShape;
        }

        /// <summary>
        /// Checks whether all four corners have the given shape.
        /// </summary>
        /// <param name="shape">The shape to compare with.</param>
        /// <returns>true if every corner has that shape; false otherwise.</returns>
        public bool IsAllCorners(CornerShape shape)
        {
            return _topLeft == shape && _topRight == shape &&
                _bottomLeft == shape && _bottomRight == shape;
        }

        /// <summary>
        /// Checks if any corner differs from the rounded default.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public bool IsBorderChanged()
        {
            return !IsAllCorners(CornerShape.Rounded);
        }

        /// <summary>
        /// Raises the BorderCornerChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected virtual void OnBorderCornerChanged(StyleEventArgs e)
        {
            if (BorderCornerChanged != null)
            {
                BorderCornerChanged(this, e);
            }
        }

        /// <summary>
        /// Restores the rounded corners. Fields are written directly, so no event is raised.
        /// </summary>
        public void Reset()
        {
            _bottomLeft = CornerShape.Rounded;
            _bottomRight = CornerShape.Rounded;
            _topLeft = CornerShape.Rounded;
            _topRight = CornerShape.Rounded;
        }

        /// <summary>
        /// Sets one shape for all four corners.
        /// </summary>
        /// <param name="shape">The shape of the four corners.</param>
        public void SetCornerShape(CornerShape shape)
        {
            SetCornerShape(shape, shape, shape, shape);
        }

        /// <summary>
        /// Sets the shape of each corner. BorderCornerChanged is raised once, and only when a
        /// corner actually changes.
        /// </summary>
        public void SetCornerShape(CornerShape topLeft, CornerShape topRight, CornerShape bottomLeft, CornerShape bottomRight)
        {
            if (_topLeft != topLeft || _topRight != topRight ||
                _bottomLeft != bottomLeft || _bottomRight != bottomRight)
            {
                _topLeft = topLeft;
                _topRight = topRight;
                _bottomLeft = bottomLeft;
                _bottomRight = bottomRight;
                OnBorderCornerChanged(new StyleEventArgs(this, StyleAction.Recreate));
            }
        }

        /// <summary>
        /// Gets a value indicating whether all four corners are squared.
        /// </summary>
        [Browsable(false)]
        public bool IsAllSquared
        {
            get { return IsAllCorners(CornerShape.Squared); }
        }

        /// <summary>
        /// Gets or sets the shape of the bottom left corner.
        /// </summary>
        [DefaultValue(CornerShape.Rounded)]
        public CornerShape BottomLeft
        {
            get { return _bottomLeft; }
            set { SetCornerShape(_topLeft, _topRight, value, _bottomRight); }
        }

        /// <summary>
        /// Gets or sets the shape of the bottom right corner.
        /// </summary>
        [DefaultValue(CornerShape.Rounded)]
        public CornerShape BottomRight
        {
            get { return _bottomRight; }
            set { SetCornerShape(_topLeft, _topRight, _bottomLeft, value); }
        }

        /// <summary>
        /// Gets or sets the shape of the top left corner.
        /// </summary>
        [DefaultValue(CornerShape.Rounded)]
        public CornerShape TopLeft
        {
            get { return _topLeft; }
            set { SetCornerShape(value, _topRight, _bottomLeft, _bottomRight); }
        }

        /// <summary>
        /// Gets or sets the shape of the top right corner.
        /// </summary>
        [DefaultValue(CornerShape.Rounded)]
        public CornerShape TopRight
        {
            get { return _topRight; }
            set { SetCornerShape(_topLeft, value, _bottomLeft, _bottomRight); }
        }
    }
}
