using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the colours of a control header. Unlike ControlColorStyle it has no focus frame
    /// colour. Color.Empty is the unset colour.
    /// </summary>
    [TypeConverter(typeof(ControlHeaderColorStyleConverter))]
    public class ControlHeaderColorStyle : BackgroundStyle
    {
        private Image _backImage;
        private Color _borderColor = Color.Empty;
        private Color _textColor = Color.Empty;
        private Color _textShadowColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the ControlHeaderColorStyle.
        /// </summary>
        /// <returns>The copy of the ControlHeaderColorStyle.</returns>
        public override object Clone()
        {
            // The image is assigned by reference and is shared with the copy.
            ControlHeaderColorStyle newControlHeaderColorStyle = new ControlHeaderColorStyle();

            //clone the BackgroundStyle
            newControlHeaderColorStyle.BackColor = this.BackColor;
            newControlHeaderColorStyle.BackFadeColor = this.BackFadeColor;
            newControlHeaderColorStyle.FillStyle = this.FillStyle;
            newControlHeaderColorStyle.Transparency = this.Transparency;
            newControlHeaderColorStyle.TransparencyLevel = this.TransparencyLevel;

            //ControlHeaderColorStyle
            newControlHeaderColorStyle.BackImage = _backImage;
            newControlHeaderColorStyle.BorderColor = _borderColor;
            newControlHeaderColorStyle.TextColor = _textColor;
            newControlHeaderColorStyle.TextShadowColor = _textShadowColor;
            return newControlHeaderColorStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeTextColor() ||
                this.ShouldSerializeTextShadowColor() ||
                this._backImage != null;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly, not through the setters, so these assignments raise no
            // StyleChanged of their own.
            base.Reset();
            _backImage = null;
            _borderColor = Color.Empty;
            _textColor = Color.Empty;
            _textShadowColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        private void ResetTextShadowColor()
        {
            this.TextShadowColor = Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeTextColor()
        {
            return _textColor != Color.Empty;
        }

        private bool ShouldSerializeTextShadowColor()
        {
            return _textShadowColor != Color.Empty;
        }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        [DefaultValue(null)]
        public Image BackImage
        {
            get
            {
                return _backImage;
            }
            set
            {
                if (_backImage != value)
                {
                    _backImage = value;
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
        /// Gets or sets the text color.
        /// </summary>
        public Color TextColor
        {
            get
            {
                return _textColor;
            }
            set
            {
                if (_textColor != value)
                {
                    _textColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the shadow color of the text.
        /// </summary>
        public Color TextShadowColor
        {
            get
            {
                return _textShadowColor;
            }
            set
            {
                if (_textShadowColor != value)
                {
                    _textShadowColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }
    }
}
