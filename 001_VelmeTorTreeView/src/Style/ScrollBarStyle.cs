using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the colours of a scroll bar: the track background of BackgroundStyle plus the arrow,
    /// border and button colours and the fill of the buttons. Color.Empty is the unset colour.
    /// </summary>
    [TypeConverter(typeof(ScrollBarStyleConverter))]
    public class ScrollBarStyle : BackgroundStyle
    {
        private Color _arrowColor = Color.Empty;
        private Color _borderColor = Color.Empty;
        private Color _buttonColor = Color.Empty;
        private Color _buttonFadeColor = Color.Empty;
        private FillStyle _buttonFillStyle = FillStyle.BackwardDiagonal;

        /// <summary>
        /// Makes a copy of the ScrollBarStyle.
        /// </summary>
        /// <returns>The copy of the ScrollBarStyle.</returns>
        public override object Clone()
        {
            ScrollBarStyle newScrollBarStyle = new ScrollBarStyle();

            //clone the BackgroundStyle
            newScrollBarStyle.BackColor = this.BackColor;
            newScrollBarStyle.BackFadeColor = this.BackFadeColor;
            newScrollBarStyle.FillStyle = this.FillStyle;
            newScrollBarStyle.Transparency = this.Transparency;
            newScrollBarStyle.TransparencyLevel = this.TransparencyLevel;

            //ScrollBarStyle
            newScrollBarStyle.ArrowColor = _arrowColor;
            newScrollBarStyle.BorderColor = _borderColor;
            newScrollBarStyle.ButtonColor = _buttonColor;
            newScrollBarStyle.ButtonFadeColor = _buttonFadeColor;
            newScrollBarStyle.ButtonFillStyle = _buttonFillStyle;
            return newScrollBarStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() ||
                this.ShouldSerializeArrowColor() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeButtonColor() ||
                this.ShouldSerializeButtonFadeColor() ||
                this._buttonFillStyle != FillStyle.BackwardDiagonal;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly, not through the setters, so these assignments raise no
            // StyleChanged of their own.
            base.Reset();
            _arrowColor = Color.Empty;
            _borderColor = Color.Empty;
            _buttonColor = Color.Empty;
            _buttonFadeColor = Color.Empty;
            _buttonFillStyle = FillStyle.BackwardDiagonal;
        }

        private void ResetArrowColor()
        {
            this.ArrowColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetButtonColor()
        {
            this.ButtonColor = Color.Empty;
        }

        private void ResetButtonFadeColor()
        {
            this.ButtonFadeColor = Color.Empty;
        }

        private bool ShouldSerializeArrowColor()
        {
            return _arrowColor != Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeButtonColor()
        {
            return _buttonColor != Color.Empty;
        }

        private bool ShouldSerializeButtonFadeColor()
        {
            return _buttonFadeColor != Color.Empty;
        }

        /// <summary>
        /// Gets or sets the color of the arrows.
        /// </summary>
        public Color ArrowColor
        {
            get
            {
                return _arrowColor;
            }
            set
            {
                if (_arrowColor != value)
                {
                    _arrowColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the buttons and thumb.
        /// </summary>
        public Color ButtonColor
        {
            get
            {
                return _buttonColor;
            }
            set
            {
                if (_buttonColor != value)
                {
                    _buttonColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the second color of the button gradient.
        /// </summary>
        public Color ButtonFadeColor
        {
            get
            {
                return _buttonFadeColor;
            }
            set
            {
                if (_buttonFadeColor != value)
                {
                    _buttonFadeColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets how the buttons and thumb are filled.
        /// </summary>
        [DefaultValue(FillStyle.BackwardDiagonal)]
        public FillStyle ButtonFillStyle
        {
            get
            {
                return _buttonFillStyle;
            }
            set
            {
                if (_buttonFillStyle != value)
                {
                    _buttonFillStyle = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }
    }
}
