/*
 * A bordered text input that hosts an EditBox child and paints its own background and border
 * around it. Each paint and size pass rebuilds the effective styles from scratch. UpdateColorStyle
 * and UpdateFormatStyle reset the current styles and apply defaults, then apply either theme
 * colors or the user's ColorStyle and FormatStyle, and push the resulting font, alignment and
 * colors onto the inner box. UpdateControlSize derives the height from the measured text plus
 * border padding, SetBoundsCore enforces it on every resize, and UpdateLayout places the inner box
 * inside the client area. Focus changes on the inner box trigger repaints so the border can
 * reflect them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Controls.Design;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Style;
using BorderStyle = System.Windows.Forms.BorderStyle;

namespace VelmeTor.TreeView.Controls
{
    [Designer(typeof(TextControlDesigner)), ToolboxBitmap(typeof(TextControl))]
    public class TextControl : CommonControlBase
    {
        #region Embedded Classes
        /// <summary>
        /// Borderless TextBox placed inside a TextControl. It filters typed characters according to
        /// the parent's CharacterMode and does no filtering when it sits in any other parent.
        /// </summary>
        [ToolboxItem(false), Designer(typeof(InnerEditBoxDesigner))]
        public class EditBox : TextBox
        {

            #region Constructors


            public EditBox()
            {
                Initialize();
            }
            #endregion

            #region Methods


            private void Initialize()
            {
                this.BorderStyle = BorderStyle.None;
                this.Multiline = false;
            }



            /// <summary>
            /// The base handler runs first, so KeyPress subscribers see every key. The filter
            /// afterwards only marks rejected keys as handled, which stops the TextBox from
            /// inserting them. Modes other than Numeric and Textual fall through the switch and
            /// accept any key.
            /// </summary>
            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                base.OnKeyPress(e);

                if (this.Parent is TextControl)
                {
                    TextControl parentControl = this.Parent as TextControl;

                    switch (parentControl.CharacterMode)
                    {
                        case CharacterMode.Numeric:
                            this.ProcessNumericInput(parentControl, e);
                            break;
                        case CharacterMode.Textual:
                            this.ProcessTextualInput(parentControl, e);
                            break;
                    }
                }
            }

            /// <summary>
            /// Accepts digits, backspace, the current culture's decimal separator, group separator
            /// and negative sign, and a space when AllowSpace is set; every other key is
            /// suppressed. For example, under a culture whose decimal separator is a comma, ',' is
            /// accepted. Each key is checked on its own, not the resulting text.
            /// </summary>
            private void ProcessNumericInput(TextControl parentControl, KeyPressEventArgs e)
            {
                System.Globalization.NumberFormatInfo format = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
                String decimalSeparator = format.NumberDecimalSeparator;
                String numberGroupSeparator = format.NumberGroupSeparator;
                String negativeSign = format.NegativeSign;
                String keyInput = e.KeyChar.ToString();

                if (Char.IsDigit(e.KeyChar)
                    || keyInput.Equals(decimalSeparator)
                    || keyInput.Equals(numberGroupSeparator)
                    || keyInput.Equals(negativeSign)
                    || e.KeyChar == (char)Keys.Back
                    || (parentControl.AllowSpace && e.KeyChar == ' '))
                { }
                else
                {
                    e.Handled = true;
                }
            }

            /// <summary>
            /// The reverse of numeric mode: any digit is rejected and all other characters,
            /// including space, pass.
            /// </summary>
            private void ProcessTextualInput(TextControl parentControl, KeyPressEventArgs e)
            {
                if (Char.IsDigit(e.KeyChar))
                {
                    e.Handled = true;
                }
            }

            #endregion
        }
        #endregion

        #region Private/Protected Fields

        private bool _allowSpace = false;
        private CharacterMode _characterMode;
        private TextControlColorStyle _colorStyle = null;
        private TextControlFormatStyle _formatStyle = null;
        private bool _multiline = false;
        /// <summary>
        /// Effective styles rebuilt on each update. The text styles collect the merged result,
        /// which is then copied into the base class's currentColorStyle and currentFormatStyle for
        /// drawing.
        /// </summary>
        protected TextControlColorStyle currentTextColorStyle;
        protected TextControlFormatStyle currentTextFormatStyle;
        private EditBox _textBox = null;
        /// <summary>
        /// Inner text area in client coordinates. UpdateTextLayout recomputes it and TextRect
        /// exposes it; it is empty until the first layout pass with allowUpdate at zero.
        /// </summary>
        protected RectangleF textRect = RectangleF.Empty;

        #endregion

        #region Properties

        [DefaultValue(false)]
        [Category("Data"), Description("Determines whether space character is allowed.")]
        public bool AllowSpace
        {
            get { return _allowSpace; }
            set { _allowSpace = value; }
        }


        [Category("Behavior"), Description("Determines the type of characters that can be inserted.")]
        [DefaultValue(0)]
        public CharacterMode CharacterMode
        {
            get { return _characterMode; }
            // Switching mode clears the text, since characters already typed may not be allowed
            // under the new mode. Assigning the same mode keeps the text.
            set
            {
                if (_characterMode != value)
                {
                    _characterMode = value;
                    this.Text = String.Empty;
                }
            }
        }

        [Category("Style"), Description("Gets or sets the drawing style of the text control.")]
        public TextControlColorStyle ColorStyle
        {
            // Created on first read and subscribed to the style-change handler, so callers never
            // get null here.
            get
            {
                if (_colorStyle == null)
                {
                    _colorStyle = new TextControlColorStyle();
                    _colorStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                }
                return _colorStyle;
            }
            // Null is ignored. The old style is unsubscribed before the new one is attached, so
            // changes to a replaced style no longer reach this control.
            set
            {
                if (value == null)
                {
                    return;
                }
                if (_colorStyle != value)
                {
                    if (_colorStyle != null)
                    {
                        _colorStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                    }
                    _colorStyle = value;
                    if (_colorStyle != null)
                    {
                        _colorStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                    }
                }
            }
        }

        public TextControl.EditBox Content
        {
            get { return _textBox; }
        }

        [Category("Style"), Description("Gets or sets the format style of the text control.")]
        public TextControlFormatStyle FormatStyle
        {
            get { return _formatStyle; }
            // Same rules as ColorStyle: null is ignored and the handler moves from the old style
            // to the new one. There is no lazy creation; Initialize assigns the first instance.
            set
            {
                if (value == null)
                {
                    return;
                }
                if (_formatStyle != value)
                {
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                    }
                    _formatStyle = value;
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged += new StyleEventHandler(OnStyleChanged);
                    }
                }
            }
        }

        [DefaultValue(false)]
        [Category("Behavior"), Description("Determines whether text can span to more then one line.")]
        public bool Multiline
        {
            get
            {
                return _multiline;
            }
            // Changing the mode recreates the handle and mirrors the flag onto the inner box. It
            // then recomputes the height from the measured text and re-lays out, so leaving
            // multiline snaps the control back to one line's height.
            set
            {
                if (_multiline != value)
                {
                    _multiline = value;
                    RecreateHandle();

                    if (_textBox != null)
                    {
                        _textBox.Multiline = _multiline;
                    }
                    SizeF textSize = this.UpdateControlSize();
                    this.Height = (int)textSize.Height;
                    this.UpdateLayout();
                    this.UpdateControlInDesigner();
                }
            }
        }


        /// <summary>
        /// The inner box holds the live text; base.Text is only a fallback before the box exists.
        /// The setter writes both so they stay equal.
        /// </summary>
        public override string Text
        {
            get
            {
                if (_textBox != null)
                {
                    return _textBox.Text;
                }
                return base.Text;
            }
            set
            {
                if (_textBox != null)
                {
                    base.Text = _textBox.Text = value;
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        [Browsable(false)]
        [Description("Gets the bounds of the text.")]
        public RectangleF TextRect
        {
            get { return textRect; }
        }

        #endregion

        #region Events
        #endregion

        #region Constructors

        public TextControl()
            : base()
        {
            this.Initialize();
        }

        /// <summary>
        /// Detaches the focus handlers that Initialize attached, before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_textBox != null)
            {
                _textBox.GotFocus -= new EventHandler(this.OnEditBoxGotFocus);
                _textBox.LostFocus -= new EventHandler(this.OnEditBoxLostFocus);
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The border rectangle is shrunk by one pixel so the right and bottom edges fall inside
        /// the client area, while the brush area grows by one on each side. A 100x20 client gives a
        /// 99x19 border and a 101x21 brush rectangle starting at (-1,-1). Both brush colors are the
        /// back color. The brush is created on each paint and disposed here.
        /// </summary>
        protected override void DrawControlBackground(Graphics g)
        {
            Rectangle borderRect = this.ClientRectangle;
            borderRect.Width -= 1;
            borderRect.Height -= 1;

            Rectangle gradientRect = borderRect;
            gradientRect.Inflate(1, 1);

            Brush backBrush = CommonMethods.GetDrawingBrush(gradientRect, currentColorStyle.BackColor, currentColorStyle.BackColor,
                currentColorStyle.FillStyle);
            CommonMethods.DrawBackground(g, borderRect, backBrush, currentFormatStyle.BorderCornerShape, currentFormatStyle.BorderCornerRadius);
            backBrush.Dispose();
        }

        /// <summary>
        /// Measures the current text, or the placeholder 'TextControl' when it is empty, on a
        /// throwaway 2x2 bitmap. It truncates and adds one pixel to each dimension, so 60.7x13.2
        /// becomes 61x14. Unlike UpdateControlSize, it adds no border padding.
        /// </summary>
        public Size GetContentSize()
        {
            Size textSize = Size.Empty;
            UpdateFormatStyle();

            string text = this.Text;
            if(String.IsNullOrEmpty(text))
            {
                text = "TextControl";
            }

            Bitmap image = new Bitmap(2,2);
            Graphics g = Graphics.FromImage(image);
            SizeF textSizeF = GetTextSize(g, text, currentTextFormatStyle.Font);
            textSize.Width = (int)textSizeF.Width + 1;
            textSize.Height = (int)textSizeF.Height + 1;
            g.Dispose();
            image.Dispose();

            return textSize;
        }

        /// <summary>
        /// Rebuilds the effective color style before returning it, so the result reflects the
        /// current theme and ColorStyle rather than the values from the last paint.
        /// </summary>
        public TextControlColorStyle GetCurrentColorStyle()
        {
            UpdateColorStyle();
            return currentTextColorStyle;
        }

        /// <summary>
        /// Rebuilds the merged format style first, for the same reason as GetCurrentColorStyle.
        /// </summary>
        public TextControlFormatStyle GetCurrentFormatStyle()
        {
            UpdateFormatStyle();
            return currentTextFormatStyle;
        }

        /// <summary>
        /// The inner box is created and added first because later setters and layout code use it.
        /// The current style objects must exist before any paint or size pass calls
        /// UpdateColorStyle or UpdateFormatStyle. The outer control is not a tab stop; focus that
        /// reaches it is handed to the inner box in OnGotFocus.
        /// </summary>
        private void Initialize()
        {
            _textBox = new EditBox();
            _textBox.Size = new Size(150, 22);
            _textBox.Location = new Point(2, 2);
            _textBox.Text = String.Empty;

            _textBox.GotFocus += new EventHandler(this.OnEditBoxGotFocus);
            _textBox.LostFocus += new EventHandler(this.OnEditBoxLostFocus);
            this.Controls.Add(_textBox);

            currentTextColorStyle = new TextControlColorStyle();
            this.ColorStyle = new TextControlColorStyle();

            currentTextFormatStyle = new TextControlFormatStyle();

            this.FormatStyle = new TextControlFormatStyle();

            this.TabStop = false;
        }

        /// <summary>
        /// Counts the control as focused when either it or its inner box has focus;
        /// SetVistaColorStyle uses this to pick the border color.
        /// </summary>
        public override bool IsControlFocused()
        {
            return (base.Focused || (_textBox != null && _textBox.Focused));
        }

        /// <summary>
        /// Repaints so the border is redrawn with the focus-dependent color.
        /// </summary>
        private void OnEditBoxGotFocus(object sender, EventArgs e)
        {
            this.Invalidate();
        }


        private void OnEditBoxLostFocus(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Forwards focus to the inner box so typing goes there. The base handler is not called.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_textBox != null)
            {
                _textBox.Show();
                _textBox.Focus();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Styles are rebuilt right before drawing, so the background and border use the latest
        /// theme and style values. When allowPaint is not zero, only the base paint runs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (allowPaint == 0)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                UpdateColorStyle();
                UpdateFormatStyle();

                DrawControlBackground(e.Graphics);
                DrawControlBorder(e.Graphics, true);
            }
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            this.UpdateLayout();
            base.OnResize(e);
        }

        /// <summary>
        /// Colors do not enter the size calculation, so a repaint is enough.
        /// </summary>
        protected override void ResetColorStyle()
        {
            this.ColorStyle.Reset();
            this.Invalidate();
        }

        /// <summary>
        /// Font and corner values feed the measured size, so the reset goes through
        /// UpdateControlFromStyle to recompute the height.
        /// </summary>
        protected override void ResetFormatStyle()
        {
            this.FormatStyle.Reset();
            this.UpdateControlFromStyle(StyleAction.Update);
        }

        /// <summary>
        /// Copies the merged text colors into the base color style that the drawing code reads.
        /// </summary>
        private void SetBaseColorStyle(ControlColorStyle currentStyle, TextControlColorStyle cStyle)
        {
            if (cStyle == null)
            {
                return;
            }
            currentStyle.BackColor = cStyle.BackColor;
            currentStyle.BorderColor = cStyle.BorderColor;
            currentStyle.TextColor = cStyle.TextColor;
        }

        /// <summary>
        /// Gives the base style a Clone of the corner shape rather than the text style's own
        /// instance.
        /// </summary>
        private void SetBaseFormatStyle(ControlFormatStyle currentStyle, TextControlFormatStyle fStyle)
        {
            if (fStyle == null)
            {
                return;
            }
            currentStyle.BorderCornerRadius = fStyle.BorderCornerRadius;
            currentStyle.BorderCornerShape = (BorderCornerShape)fStyle.BorderCornerShape.Clone();
            currentStyle.BorderLineStyle = fStyle.BorderLineStyle;
            currentStyle.BorderVisibility = fStyle.BorderVisibility;
            currentStyle.Font = fStyle.Font;
            currentStyle.TextAlign = fStyle.TextAlign;
        }
        /// <summary>
        /// Height comes from the content. Single-line controls always take the measured height;
        /// multiline controls may grow but not shrink below it. With a content height of 18, a
        /// requested 40 gives 18 single-line and 40 multiline, and a requested 10 gives 18 in both.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            SizeF contentSize = this.UpdateControlSize();
            if (!_multiline)
            {
                height = (int)contentSize.Height;
            }
            else
            {
                if (height < contentSize.Height)
                {
                    height = (int)contentSize.Height;
                }
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Classic colors come from the system colors; the text color goes to the text style.
        /// </summary>
        protected override void SetClassicColorStyle()
        {
            currentColorStyle.BackColor = SystemColors.Window;
            currentColorStyle.BorderColor = SystemColors.WindowFrame;
            currentTextColorStyle.TextColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Baseline colors applied at the start of every UpdateColorStyle, before theme or user
        /// values.
        /// </summary>
        protected override void SetDefaultColorStyle()
        {
            currentColorStyle.BackColor = Color.White;
            currentColorStyle.BorderColor = Color.FromArgb(206, 206, 206);

            currentTextColorStyle.BackColor = Color.White;
            currentTextColorStyle.BorderColor = Color.FromArgb(206, 206, 206);
            currentTextColorStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Copies only values that differ from the ones tested here: a radius of 3, an unchanged
        /// corner shape, a solid line, all borders visible, the font name and 8-point size checked
        /// below, and middle-left alignment. A value equal to one of these leaves the current style
        /// as Reset and SetDefaultFormatStyle left it.
        /// </summary>
        protected void SetFormatStyle(TextControlFormatStyle currentStyle, TextControlFormatStyle fStyle)
        {
            if (fStyle == null)
            {
                return;
            }
            if (fStyle.BorderCornerRadius != 3)
            {
                currentStyle.BorderCornerRadius = fStyle.BorderCornerRadius;
            }
            if (fStyle.BorderCornerShape.IsBorderChanged())
            {
                currentStyle.BorderCornerShape.SetCornerShape(fStyle.BorderCornerShape.TopLeft, fStyle.BorderCornerShape.TopRight,
                    fStyle.BorderCornerShape.BottomLeft, fStyle.BorderCornerShape.BottomRight);
            }
            if (fStyle.BorderLineStyle != LineStyle.Solid)
            {
                currentStyle.BorderLineStyle = fStyle.BorderLineStyle;
            }
            if (fStyle.BorderVisibility != BorderVisibility.All)
            {
                currentStyle.BorderVisibility = fStyle.BorderVisibility;
            }
            if (fStyle.Font != null)
            {
                if (!(fStyle.Font.Name == "Microsoft Sans Serif" && fStyle.Font.Size == 8.0f))
                {
                    currentStyle.Font = fStyle.Font;
                }
            }
            if (fStyle.TextAlign != ContentAlignment.MiddleLeft)
            {
                currentStyle.TextAlign = fStyle.TextAlign;
            }
        }

        /// <summary>
        /// An empty color means unset and is skipped, so only colors the user assigned override the
        /// defaults.
        /// </summary>
        protected void SetTextColorStyle(TextControlColorStyle currentStyle, TextControlColorStyle cStyle)
        {
            if (cStyle == null)
            {
                return;
            }
            if (!cStyle.BackColor.IsEmpty)
            {
                currentStyle.BackColor = cStyle.BackColor;
            }
            if (!cStyle.BorderColor.IsEmpty)
            {
                currentStyle.BorderColor = cStyle.BorderColor;
            }
            if (!cStyle.TextColor.IsEmpty)
            {
                currentStyle.TextColor = cStyle.TextColor;
            }
        }

        /// <summary>
        /// The border color depends on focus. OnEditBoxGotFocus and OnEditBoxLostFocus invalidate,
        /// so this is re-evaluated on each focus change.
        /// </summary>
        protected override void SetVistaColorStyle()
        {
            if (this.IsControlFocused())
            {
                currentColorStyle.BorderColor = Color.FromArgb(181, 207, 231);
            }
            else
            {
                currentColorStyle.BorderColor = Color.FromArgb(219, 223, 230);
            }
            currentColorStyle.FocusFrameColor = Color.Gray;
        }

        /// <summary>
        /// An empty theme name falls back to the default colors. Otherwise the 'homestead' color
        /// scheme gets its own border color and every other scheme shares one.
        /// </summary>
        protected override void SetXPColorStyle()
        {
            base.SetXPColorStyle();

            string themeName = CommonMethods.xpThemeName;
            string colorName = CommonMethods.xpColorName;
            if (themeName == "")
            {
                this.SetDefaultColorStyle();
            }
            else
            {
                switch (colorName)
                {
                    case "homestead":
                        currentColorStyle.BorderColor = Color.FromArgb(164, 185, 127);
                        break;
                    default:
                        currentColorStyle.BorderColor = Color.FromArgb(127, 157, 185);
                        break;
                }
            }
        }

        /// <summary>
        /// The designer writes ColorStyle only when it exists and reports changes, which keeps
        /// unchanged styles out of generated code.
        /// </summary>
        protected override bool ShouldSerializeColorStyle()
        {
            return ((_colorStyle != null) && _colorStyle.IsStyleChanged());
        }

        protected override bool ShouldSerializeFormatStyle()
        {
            return ((_formatStyle != null) && _formatStyle.IsStyleChanged());
        }

        /// <summary>
        /// Rebuilds colors from scratch: reset, then defaults, then either the theme's colors or,
        /// with UseTheme off, the user's ColorStyle merged into the text style and copied to the
        /// base style. With UseTheme on, ColorStyle is not read. The result is pushed onto the
        /// inner box.
        /// </summary>
        protected override void UpdateColorStyle()
        {
            currentColorStyle.Reset();
            currentTextColorStyle.Reset();
            this.SetDefaultColorStyle();

            if (UseTheme)
            {
                CommonMethods.GetActiveTheme();
                switch (VisualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicColorStyle();
                        break;
                    case VisualStyle.XP:
                        this.SetXPColorStyle();
                        break;
                    case VisualStyle.Vista:
                        this.SetVistaColorStyle();
                        break;
                }
            }
            else
            {
                SetTextColorStyle(currentTextColorStyle, _colorStyle);
                SetBaseColorStyle(currentColorStyle, currentTextColorStyle);
            }

            if (_textBox != null)
            {
                _textBox.BackColor = currentColorStyle.BackColor;
                _textBox.ForeColor = currentColorStyle.TextColor;
            }
        }

        /// <summary>
        /// Recreate and Update both recompute the height from the measured text and refresh the
        /// designer; Recreate rebuilds the handle first. Any other action only repaints.
        /// </summary>
        protected override void UpdateControlFromStyle(StyleAction action)
        {
            SizeF layoutSize = SizeF.Empty;
            switch (action)
            {
                case StyleAction.Recreate:
                    RecreateHandle();
                    layoutSize = UpdateControlSize();
                    Height = (int)layoutSize.Height;
                    this.UpdateControlInDesigner();
                    break;
                case StyleAction.Update:
                    layoutSize = UpdateControlSize();
                    Height = (int)layoutSize.Height;
                    this.UpdateControlInDesigner();
                    break;
                default:
                    Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Measures like GetContentSize but keeps the fractions and adds border padding: 4 pixels
        /// when all corners are square, otherwise the corner radius. A 60.5x13.2 measurement
        /// becomes 61.5x14.2, then 65.5x18.2 with square corners or 66.5x19.2 with radius 5.
        /// Callers truncate the height to an int.
        /// </summary>
        private SizeF UpdateControlSize()
        {
            SizeF textSize = SizeF.Empty;
            UpdateFormatStyle();

            string text = this.Text;
            if (String.IsNullOrEmpty(text))
            {
                text = "TextControl";
            }

            Bitmap image = new Bitmap(2, 2);
            Graphics g = Graphics.FromImage(image);
            SizeF textSizeF = GetTextSize(g, text, currentTextFormatStyle.Font);
            textSize.Width = textSizeF.Width + 1.0f;
            textSize.Height = textSizeF.Height + 1.0f;
            g.Dispose();
            image.Dispose();

            if (currentTextFormatStyle.BorderCornerShape.IsAllSquared)
            {
                textSize.Width += 4.0f;
                textSize.Height += 4.0f;
                return textSize;
            }
            else
            {
                textSize.Width += currentTextFormatStyle.BorderCornerRadius;
                textSize.Height += currentTextFormatStyle.BorderCornerRadius;
                return textSize;
            }
        }

        /// <summary>
        /// Uses the same reset, default and merge order as UpdateColorStyle, then sends the font
        /// and alignment to the inner box. UpdateControlSize calls this, so each measurement also
        /// refreshes the inner box.
        /// </summary>
        protected override void UpdateFormatStyle()
        {
            currentFormatStyle.Reset();
            currentTextFormatStyle.Reset();
            this.SetDefaultFormatStyle();
            SetFormatStyle(currentTextFormatStyle, _formatStyle);
            SetBaseFormatStyle(currentFormatStyle, currentTextFormatStyle);
            if (_textBox != null)
            {
                _textBox.Font = currentFormatStyle.Font;
                _textBox.TextAlign = GetHorizontalAlignment(currentFormatStyle.TextAlign);
            }
        }


        /// <summary>
        /// The text rectangle and inner box bounds are cleared and rebuilt only when allowUpdate is
        /// zero; the repaint happens either way.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            if (allowUpdate == 0)
            {
                this.textRect = RectangleF.Empty;
                _textBox.Bounds = Rectangle.Empty;
                UpdateTextLayout();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Insets clientRect by 2 pixels horizontally and 1 vertically, so a 150x20 client
        /// rectangle at (0,0) places the box at (2,1) with size 146x18.
        /// </summary>
        private void UpdateTextLayout()
        {
            if (_textBox != null)
            {
                textRect = clientRect;
                textRect.Inflate(-2.0f, -1.0f);
                _textBox.Bounds = CommonMethods.ConvertToIntRect(textRect);
                _textBox.Font = currentTextFormatStyle.Font;
                _textBox.TextAlign = GetHorizontalAlignment(currentTextFormatStyle.TextAlign);
            }
        }

        #endregion
    }
}
