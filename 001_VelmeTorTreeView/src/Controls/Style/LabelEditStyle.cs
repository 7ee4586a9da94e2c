using VelmeTor.TreeView.Style;
using System.Drawing;
using System.ComponentModel;

namespace VelmeTor.TreeView.Controls.Style
{
    /// <summary>
    /// Defines the LabelEditStyle class.
    /// </summary>
    [TypeConverter(typeof(LabelEditStyleConverter))]
    public class LabelEditStyle : BorderStyle
    {
        /// <summary>
        /// This class derives from BorderStyle, not BackgroundStyle, so Clone copies border
        /// properties instead of fill ones. The default font, Microsoft Sans Serif at 8 points, is
        /// repeated in Reset, IsStyleChanged and the DefaultValue on Font.
        /// </summary>
        private Color _backColor = Color.Empty;
        private Color _borderColor = Color.Empty;
        private Font _font = new Font("Microsoft Sans Serif", 8);
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
        private Color _textColor = Color.Empty;

        /// <summary>
        /// Makes a copy of the LabelEditStyle.
        /// </summary>
        /// <returns>The copy of the LabelEditStyle.</returns>
        public override object Clone()
        {
            LabelEditStyle newLabel = new LabelEditStyle();

            //clone the BorderStyle
            newLabel.BorderCornerRadius = this.BorderCornerRadius;
            // The shape is cloned so that the copy owns its own BorderCornerShape.
            newLabel.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
            newLabel.BorderLineStyle = this.BorderLineStyle;
            newLabel.BorderVisibility = this.BorderVisibility;

            //LabelEditStyle
            newLabel.Font = new Font(_font, _font.Style);
            newLabel.BackColor = _backColor;
            newLabel.BorderColor = _borderColor;
            newLabel.TextAlign = _textAlign;
            newLabel.TextColor = _textColor;
            return newLabel;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // Only the font's name and size are compared. A bold 8-point Microsoft Sans Serif
            // therefore counts as unchanged, and so does a null font.
            return base.IsStyleChanged() ||
                this.ShouldSerializeBackColor() ||
                this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeTextColor() ||
                this._font != null && (this._font.Name != "Microsoft Sans Serif" || this._font.Size != 8) ||
                this._textAlign != ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _backColor = Color.Empty;
            _borderColor = Color.Empty;
            _font = new Font("Microsoft Sans Serif", 8);
            _textAlign = ContentAlignment.MiddleLeft;
            _textColor = Color.Empty;
        }
        #region Reset方法

        /// <summary>
        /// The designer finds these methods by name through reflection. Font and TextAlign use
        /// DefaultValue attributes instead.
        /// </summary>
        private void ResetBackColor()
        {
            this.BackColor = Color.Empty;
        }

        private void ResetBorderColor()
        {
            this.BorderColor = Color.Empty;
        }

        private void ResetTextColor()
        {
            this.TextColor = Color.Empty;
        }

        #endregion

        #region ShouldSerializeXXX方法

        private bool ShouldSerializeBackColor()
        {
            return _backColor != Color.Empty;
        }

        private bool ShouldSerializeBorderColor()
        {
            return _borderColor != Color.Empty;
        }

        private bool ShouldSerializeTextColor()
        {
            return _textColor != Color.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the background color of the label edit.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    OnStyleChanged(new StyleEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the label edit.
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
        /// Gets or sets the font of the text displayed by the label.
        /// </summary>
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00")]
        [Description("The Font used to display text in the object.")]
        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Font does not overload this operator, so it compares references; an equal but
                // distinct Font still raises the event.
                if (_font != value)
                {
                    _font = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }
        /// <summary>
        /// Gets or sets the alignment of text in the label edit box.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        [Description("Determines the position of text within the object.")]
        public ContentAlignment TextAlign
        {
            get
            {
                return _textAlign;
            }
            set
            {
                if (_textAlign != value)
                {
                    _textAlign = value;
                    // Font and alignment changes pass StyleAction.Update, while colour changes use
                    // the one-argument form.
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text color of the label edit.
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
        #endregion
    }
}
