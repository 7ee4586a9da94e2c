using System.ComponentModel;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the colours of a control: the background of BackgroundStyle plus a back image and
    /// the border, drop marker, focus frame, text and text shadow colours. Color.Empty is the unset
    /// colour.
    /// </summary>
    [TypeConverter(typeof(ControlColorStyleConverter))]
    public class ControlColorStyle : BackgroundStyle
    {
        private Image _backImage;
        private Color _borderColor = Color.Empty;
        private Color _dropMarkerColor = Color.Empty;
        private Color _focusFrameColor = Color.Empty;
        private Color _textColor = Color.Empty;
        private Color _textShadowColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the ControlColorStyle.
        /// </summary>
        /// <returns>The copy of the ControlColorStyle.</returns>
        public override object Clone()
        {
            // The image is assigned by reference and is shared with the copy.
            ControlColorStyle newControlColorStyle = new ControlColorStyle();

            //clone the BackgroundStyle
            newControlColorStyle.BackColor = this.BackColor;
            newControlColorStyle.BackFadeColor = this.BackFadeColor;
            newControlColorStyle.FillStyle = this.FillStyle;
            newControlColorStyle.Transparency = this.Transparency;
            newControlColorStyle.TransparencyLevel = this.TransparencyLevel;

            //ControlColorStyle
            newControlColorStyle.BackImage = _backImage;
            newControlColorStyle.BorderColor = _borderColor;
            newControlColorStyle.DropMarkerColor = _dropMarkerColor;
            newControlColorStyle.FocusFrameColor = _focusFrameColor;
            newControlColorStyle.TextColor = _textColor;
            newControlColorStyle.TextShadowColor = _textShadowColor;
            return newControlColorStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeDropMarkerColor() ||
                this.ShouldSerializeFocusFrameColor() ||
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
            _dropMarkerColor = Color.Empty;
            _focusFrameColor = Color.Empty;
            _textColor = Color.Empty;
            _textShadowColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetDropMarkerColor()
        {
            this.DropMarkerColor = Color.Empty;
        }

        private void ResetFocusFrameColor()
        {
            this.FocusFrameColor = Color.Empty;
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

        private bool ShouldSerializeDropMarkerColor()
        {
            return _dropMarkerColor != Color.Empty;
        }

        private bool ShouldSerializeFocusFrameColor()
        {
            return _focusFrameColor != Color.Empty;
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
        /// Gets or sets the color of the drop marker shown while dragging.
        /// </summary>
        public Color DropMarkerColor
        {
            get
            {
                return _dropMarkerColor;
            }
            set
            {
                if (_dropMarkerColor != value)
                {
                    _dropMarkerColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the focus frame.
        /// </summary>
        public Color FocusFrameColor
        {
            get
            {
                return _focusFrameColor;
            }
            set
            {
                if (_focusFrameColor != value)
                {
                    _focusFrameColor = value;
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
