using System.Drawing;
using System.Drawing.Text;

namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Carries the text settings the drawing methods need for one piece of text: font, alignment,
    /// rendering, colours, an optional texture image and the underline. It is filled by the caller
    /// just before drawing and raises no events.
    /// </summary>
    public class TextStyle
    {
        private ContentAlignment _alignment = ContentAlignment.MiddleLeft;
        private Font _font = new Font("Microsoft Sans Serif", 8f);
        private Image _image;
        private TextRenderingHint _rendering = TextRenderingHint.SystemDefault;
        private Color _shadowColor = Color.Empty;
        private Color _textColor = Color.Black;
        private Color _underlineColor = Color.Empty;
        private LineStyle _underlineStyle = LineStyle.None;

        /// <summary>
        /// Gets or sets the position of the text within its rectangle.
        /// </summary>
        public ContentAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// Gets or sets the font of the text.
        /// </summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Gets or sets an image that fills the text instead of TextColor.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Gets or sets the quality of text rendering.
        /// </summary>
        public TextRenderingHint Rendering
        {
            get { return _rendering; }
            set { _rendering = value; }
        }

        /// <summary>
        /// Gets or sets the color of the text shadow. The shadow is not drawn when it equals
        /// TextColor.
        /// </summary>
        public Color ShadowColor
        {
            get { return _shadowColor; }
            set { _shadowColor = value; }
        }

        /// <summary>
        /// Gets or sets the text color.
        /// </summary>
        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the underline.
        /// </summary>
        public Color UnderlineColor
        {
            get { return _underlineColor; }
            set { _underlineColor = value; }
        }

        /// <summary>
        /// Gets or sets the style of the line drawn under the text; None draws no line.
        /// </summary>
        public LineStyle UnderlineStyle
        {
            get { return _underlineStyle; }
            set { _underlineStyle = value; }
        }
    }
}
