using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Defines the format of a control: the border of BorderStyle plus the font, text alignment and
    /// text rendering. The default font, Microsoft Sans Serif at 8 points, is repeated in Reset,
    /// IsStyleChanged and the DefaultValue on Font.
    /// </summary>
    [TypeConverter(typeof(ControlFormatStyleConverter))]
    public class ControlFormatStyle : BorderStyle
    {
        private Font _font = new Font("Microsoft Sans Serif", 8f);
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
        private TextRenderingHint _textRendering = TextRenderingHint.SystemDefault;

        /// <summary>
        /// Makes a copy of the ControlFormatStyle.
        /// </summary>
        /// <returns>The copy of the ControlFormatStyle.</returns>
        public override object Clone()
        {
            ControlFormatStyle newFormat = new ControlFormatStyle();

            //clone the BorderStyle
            newFormat.BorderCornerRadius = this.BorderCornerRadius;
            newFormat.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
            newFormat.BorderLineStyle = this.BorderLineStyle;
            newFormat.BorderVisibility = this.BorderVisibility;

            //ControlFormatStyle
            newFormat.Font = new Font(_font, _font.Style);
            newFormat.TextAlign = _textAlign;
            newFormat.TextRendering = _textRendering;
            return newFormat;
        }

        /// <summary>
        /// Checks if the style is changed.
        /// </summary>
        /// <returns>true if it is changed; false otherwise.</returns>
        public override bool IsStyleChanged()
        {
            // Only the font's name and size are compared, and a null font counts as unchanged.
            return base.IsStyleChanged() ||
                this._font != null && (this._font.Name != "Microsoft Sans Serif" || this._font.Size != 8) ||
                this._textAlign != ContentAlignment.MiddleLeft ||
                this._textRendering != TextRenderingHint.SystemDefault;
        }

        /// <summary>
        /// Restores the style to its default state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _font = new Font("Microsoft Sans Serif", 8f);
            _textAlign = ContentAlignment.MiddleLeft;
            _textRendering = TextRenderingHint.SystemDefault;
        }

        /// <summary>
        /// Gets or sets the font of the text.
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
                if (_font != value)
                {
                    _font = value;
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text.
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
                    OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
                }
            }
        }

        /// <summary>
        /// Gets or sets the quality of text rendering.
        /// </summary>
        [DefaultValue(TextRenderingHint.SystemDefault)]
        [Description("Specifies the quality of text rendering.")]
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
    }
}
