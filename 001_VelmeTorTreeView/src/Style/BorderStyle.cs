using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Base of the format styles: the corner radius and shapes, line style and visible sides of a
    /// border. The defaults are a radius of 3, rounded corners, Solid and All; the field
    /// initialisers, Reset and IsStyleChanged repeat them.
    /// </summary>
    public class BorderStyle : ICloneable, IDisposable
    {
        /// <summary>
        /// Occurs when a property of the style changes.
        /// </summary>
        public event StyleEventHandler StyleChanged;

        private int _borderCornerRadius = 3;
        private BorderCornerShape _borderCornerShape;
        private LineStyle _borderLineStyle = LineStyle.Solid;
        private BorderVisibility _borderVisibility = BorderVisibility.All;

        /// <summary>
        /// Initializes a new instance of the BorderStyle class.
        /// </summary>
        public BorderStyle()
        {
            // Goes through the property, so the shape's changes are forwarded from the start.
            this.BorderCornerShape = new BorderCornerShape();
        }

        /// <summary>
        /// Makes a copy of the BorderStyle.
        /// </summary>
        /// <returns>The copy of the BorderStyle.</returns>
        public virtual object Clone()
        {
            BorderStyle newStyle = new BorderStyle();
            newStyle.BorderCornerRadius = _borderCornerRadius;
            newStyle.BorderCornerShape = (BorderCornerShape)_borderCornerShape.Clone();
            newStyle.BorderLineStyle = _borderLineStyle;
            newStyle.BorderVisibility = _borderVisibility;
            return newStyle;
        }

        /// <summary>
        /// Releases the style.
        /// </summary>
        public virtual void Dispose()
        {
            // This only detaches from the shape's event; the shape itself is not disposed here.
            if (_borderCornerShape != null)
            {
                _borderCornerShape.BorderCornerChanged -= new StyleEventHandler(OnBorderCornerChanged);
            }
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public virtual bool IsStyleChanged()
        {
            return this.ShouldSerializeBorderCornerShape() ||
                _borderCornerRadius != 3 ||
                _borderLineStyle != LineStyle.Solid ||
                _borderVisibility != BorderVisibility.All;
        }

        /// <summary>
        /// Re-raises a change of the corner shapes as StyleAction.Recreate, because the outline
        /// must be rebuilt.
        /// </summary>
        protected void OnBorderCornerChanged(object sender, StyleEventArgs e)
        {
            OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
        }

        /// <summary>
        /// Raises the StyleChanged event.
        /// </summary>
        /// <param name="e">The StyleEventArgs.</param>
        protected virtual void OnStyleChanged(StyleEventArgs e)
        {
            if (StyleChanged != null)
            {
                StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public virtual void Reset()
        {
            // The shape is reset in place, so its subscription stays; nothing raises StyleChanged.
            _borderCornerRadius = 3;
            _borderCornerShape.Reset();
            _borderLineStyle = LineStyle.Solid;
            _borderVisibility = BorderVisibility.All;
        }

        private void ResetBorderCornerShape()
        {
            this.BorderCornerShape.Reset();
        }

        private bool ShouldSerializeBorderCornerShape()
        {
            return _borderCornerShape != null && _borderCornerShape.IsBorderChanged();
        }

        /// <summary>
        /// Gets or sets the radius of rounded and chamfered corners.
        /// </summary>
        [DefaultValue(3)]
        [Description("Specifies the radius of the border corners.")]
        public int BorderCornerRadius
        {
            get
            {
                return _borderCornerRadius;
            }
            set
            {
                // Values outside 1 to 255 are ignored silently.
                if (_borderCornerRadius != value && value >= 1 && value <= 255)
                {
                    _borderCornerRadius = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the shape of each border corner.
        /// </summary>
        [Description("Specifies the shape of the border corners.")]
        public BorderCornerShape BorderCornerShape
        {
            get
            {
                return _borderCornerShape;
            }
            set
            {
                // A null value is ignored. The old shape is detached before the new one is
                // attached, so a replaced shape stops forwarding its changes.
                if (value != null)
                {
                    if (_borderCornerShape != null)
                    {
                        _borderCornerShape.BorderCornerChanged -= new StyleEventHandler(OnBorderCornerChanged);
                    }
                    _borderCornerShape = value;
                    _borderCornerShape.BorderCornerChanged += new StyleEventHandler(OnBorderCornerChanged);
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style of the border.
        /// </summary>
        [DefaultValue(LineStyle.Solid)]
        [Description("Specifies the line style of the border.")]
        public LineStyle BorderLineStyle
        {
            get
            {
                return _borderLineStyle;
            }
            set
            {
                if (_borderLineStyle != value)
                {
                    _borderLineStyle = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the sides of the border that are drawn.
        /// </summary>
        [DefaultValue(BorderVisibility.All)]
        [Description("Specifies the visible sides of the border.")]
        [Editor(typeof(BorderVisibilityEditor), typeof(UITypeEditor))]
        public BorderVisibility BorderVisibility
        {
            get
            {
                return _borderVisibility;
            }
            set
            {
                if (_borderVisibility != value)
                {
                    _borderVisibility = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }
    }
}
