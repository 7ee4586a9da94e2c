using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the look of the popup a list shows while it is busy: the background of
    /// BackgroundStyle plus an image, a border with corner radius and shapes, the padding, and the
    /// text with its font, colours and rendering. The radius and padding default to 7, the values
    /// BackgroundThreadForm takes as unset.
    /// </summary>
    [TypeConverter(typeof(BackgroundProcessStyleConverter))]
    public class BackgroundProcessStyle : BackgroundStyle
    {
        private Color _borderColor = Color.Empty;
        private int _borderCornerRadius = 7;
        private BorderCornerShape _borderCornerShape;
        private Font _font = new Font("Microsoft Sans Serif", 8f);
        private Image _image;
        private Padding _padding = new Padding(7);
        private string _text = string.Empty;
        private Color _textColor = Color.Empty;
        private TextRenderingHint _textRendering = TextRenderingHint.SystemDefault;
        private Color _textShadowColor = Color.Empty;

        /// <summary>
        /// Initializes a new instance of the BackgroundProcessStyle class.
        /// </summary>
        public BackgroundProcessStyle()
        {
            // Goes through the property, so the shape's changes are forwarded from the start.
            this.BorderCornerShape = new BorderCornerShape();
        }

        /// <summary>
        /// Makes a copy of the BackgroundProcessStyle.
        /// </summary>
        /// <returns>The copy of the BackgroundProcessStyle.</returns>
        public override object Clone()
        {
            // The image is shared with the copy; the corner shape and the font are not.
            BackgroundProcessStyle newStyle = new BackgroundProcessStyle();

            //clone the BackgroundStyle
            newStyle.BackColor = this.BackColor;
            newStyle.BackFadeColor = this.BackFadeColor;
            newStyle.FillStyle = this.FillStyle;
            newStyle.Transparency = this.Transparency;
            newStyle.TransparencyLevel = this.TransparencyLevel;

            //BackgroundProcessStyle
            newStyle.BorderColor = _borderColor;
            newStyle.BorderCornerRadius = _borderCornerRadius;
            newStyle.BorderCornerShape = (BorderCornerShape)_borderCornerShape.Clone();
            newStyle.Font = new Font(_font, _font.Style);
            newStyle.Image = _image;
            newStyle.Padding = _padding;
            newStyle.Text = _text;
            newStyle.TextColor = _textColor;
            newStyle.TextRendering = _textRendering;
            newStyle.TextShadowColor = _textShadowColor;
            return newStyle;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // Only the font's name and size are compared, and a null font counts as unchanged.
            return base.IsStyleChanged() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeBorderCornerShape() ||
                this.ShouldSerializePadding() ||
                this.ShouldSerializeTextColor() ||
                this.ShouldSerializeTextShadowColor() ||
                this._borderCornerRadius != 7 ||
                this._font != null && (this._font.Name != "Microsoft Sans Serif" || this._font.Size != 8f) ||
                this._image != null ||
                !string.IsNullOrEmpty(this._text) ||
                this._textRendering != TextRenderingHint.SystemDefault;
        }

        /// <summary>
        /// Re-raises a change of the corner shapes as StyleAction.Recreate, because the outline
        /// of the popup must be rebuilt.
        /// </summary>
        protected void OnBorderCornerChanged(object sender, StyleEventArgs e)
        {
            OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            // Fields are written directly and the shape is reset in place, so nothing here raises
            // StyleChanged.
            base.Reset();
            _borderColor = Color.Empty;
            _borderCornerRadius = 7;
            _borderCornerShape.Reset();
            _font = new Font("Microsoft Sans Serif", 8f);
            _image = null;
            _padding = new Padding(7);
            _text = string.Empty;
            _textColor = Color.Empty;
            _textRendering = TextRenderingHint.SystemDefault;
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

        private void ResetBorderCornerShape()
        {
            this.BorderCornerShape.Reset();
        }

        private void ResetPadding()
        {
            this.Padding = new Padding(7);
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

        private bool ShouldSerializeBorderCornerShape()
        {
            return _borderCornerShape != null && _borderCornerShape.IsBorderChanged();
        }

        private bool ShouldSerializePadding()
        {
            return !_padding.Equals(new Padding(7));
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
        /// Gets or sets the radius of rounded and chamfered corners.
        /// </summary>
        [DefaultValue(7)]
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
        /// Gets or sets the font of the text.
        /// </summary>
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00")]
        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                if (_font != value)
                {
                    _font = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image shown beside the text; an animated image is animated.
        /// </summary>
        [DefaultValue(null)]
        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the spacings between the content and the popup borders.
        /// </summary>
        public Padding Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // A single negative side rejects the whole value without an exception.
                if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
                {
                    _padding = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text shown in the popup; when empty the popup shows "Loading".
        /// </summary>
        [DefaultValue("")]
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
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
        /// Gets or sets the quality of text rendering.
        /// </summary>
        [DefaultValue(TextRenderingHint.SystemDefault)]
        public TextRenderingHint TextRendering
        {
            get
            {
                return _textRendering;
            }
            set
            {
                if (_textRendering != value)
                {
                    _textRendering = value;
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
