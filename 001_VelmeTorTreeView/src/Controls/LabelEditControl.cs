using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Controls.Style;
using BorderStyle = System.Windows.Forms.BorderStyle;

namespace VelmeTor.TreeView.Controls
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class LabelEditControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Edit-box control that will be used with this control
        /// </summary>
        [ToolboxItem(false)]
        [DesignTimeVisible(false)]
        public class EditBox : System.Windows.Forms.TextBox
        {
            private System.Windows.Forms.Control _parent;
            private System.Windows.Forms.Keys _pressedKey;
            
            public EditBox()
            {
                // Keys.Cancel marks that no ending key has been pressed yet.
                _pressedKey = Keys.Cancel;
                Initialize(null);
            }

            public EditBox(System.Windows.Forms.Control parent)
            {
                _pressedKey = Keys.Cancel;
                Initialize(parent);
            }

            private void Initialize(System.Windows.Forms.Control parent)
            {
                _parent = parent;
                this.BorderStyle = BorderStyle.None;
                this.Multiline = false;
            }

            //
            // Summary:
            //     Raises the System.Windows.Forms.Control.VisibleChanged event.
            //
            // Parameters:
            //   e:
            //     An System.EventArgs that contains the event data.
            protected override void OnVisibleChanged(EventArgs e)
            {
                // Each time the box is shown for a new edit, the recorded key is reset to Cancel.
                // If focus is lost without Return or Escape, PressedKey then reads Cancel and not
                // the key from an earlier session.
                if (this.Visible == true)
                {
                    _pressedKey = Keys.Cancel;
                }

                base.OnVisibleChanged(e);
            }            

            //
            // Summary:
            //     Processes a command key.
            //
            // Parameters:
            //   msg:
            //     A System.Windows.Forms.Message, passed by reference, that represents the
            //     window message to process.
            //
            //   keyData:
            //     One of the System.Windows.Forms.Keys values that represents the key to
            //     process.
            //
            // Returns:
            //     true if the character was processed by the control; otherwise, false.
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // 256 and 260 are the Win32 WM_KEYDOWN and WM_SYSKEYDOWN messages. Every key
                // pressed while editing is recorded, so PressedKey holds the last key, and only
                // Return or Escape end the edit.
                if (msg.Msg == 256 || msg.Msg == 260) // WM_KEYDOWN || WM_SYSKEYDOWN
                {
                    _pressedKey = keyData;

                    switch (keyData)
                    {
                        case Keys.Return:
                        case Keys.Escape:
                            if (_parent != null)
                            {
                                // Moving focus to the parent makes the text box lose focus, and
                                // the owner can use that to finish editing. When there is no
                                // parent, the key is still swallowed but focus stays here.
                                _parent.Focus(); // Moves focus from text box 
                            }
                            // Returning true stops Return and Escape from reaching the form, so
                            // they do not trigger its accept or cancel buttons or beep.
                            return true;
                    }
                }

                return base.ProcessCmdKey(ref msg, keyData);
            }

            /// <summary>
            /// Gets the key pressed to exit edit-mode
            /// </summary>
            public Keys PressedKey
            {
                get { return _pressedKey; }
            }
        }
       
        #region Members
        /// <summary>
        /// Allow multiple lines of text to be typed into edit-box
        /// </summary>
        private bool _multiline;

        /// <summary>
        /// Parent control
        /// </summary>
        private System.Windows.Forms.Control _parent;

        /// <summary>
        /// Refrenced object
        /// </summary>
        private object _relatedObject;

        /// <summary>
        /// Draw style to be used for drawing the control
        /// </summary>
        private LabelEditStyle _style;

        /// <summary>
        /// Edit box
        /// </summary>
        private LabelEditControl.EditBox _textBox;

        /// <summary>
        /// Make the control to be drawn as per current system theme
        /// </summary>
        private bool _useTheme;

        /// <summary>
        /// Visual style of control
        /// </summary>
        private VisualStyle _visualStyle = VisualStyle.Vista;

        /// <summary>
        /// Client rectangle
        /// </summary>
        protected System.Drawing.Rectangle clientRect = Rectangle.Empty;

        /// <summary>
        /// Current draw style
        /// </summary>
        private LabelEditStyle currentStyle;

        /// <summary>
        /// Display rectangle
        /// </summary>
        protected System.Drawing.Rectangle displayRect = Rectangle.Empty;

        /// <summary>
        /// Text size
        /// </summary>
        private SizeF textSize = new SizeF(25, 25);
        #endregion

        #region Constructor
        public LabelEditControl(System.Windows.Forms.Control parent)
            : base()
        {
            // UserPaint with double buffering means OnPaint draws the whole rounded background and
            // border itself, and the edit box is laid over it.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            
            // Store reference to parent
            _parent = parent;
            
            // The edit box gets the parent, not this control, so Return and Escape move focus out
            // of the whole inline editor.
            _textBox = new LabelEditControl.EditBox(parent);
            _textBox.Name = "textBox1";
            _textBox.Size = new Size(150, 22);
            _textBox.Location = new Point(2, 2);
            _textBox.Text = "";            
            this.Controls.Add(_textBox);

            // currentStyle has to exist before the Style setter runs, because that setter calls
            // UpdateLayout, which writes into currentStyle.
            currentStyle = new LabelEditStyle();
            this.Style = new LabelEditStyle();

            this.TabStop = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the height the control needs around the edit box, using the same allowance as
        /// UpdateControlSize: +4 when all corners are square, otherwise +radius, then -1 for an odd
        /// radius. The width passes through unchanged.
        /// </summary>
        private Size DetermineControlMinSize(int currentWidth, int currentHeight)
        {
            if (_textBox != null)
            {
                currentHeight = _textBox.Height;

                if (currentStyle.BorderCornerShape.IsAllSquared)
                {
                    currentHeight += 4;
                }
                else
                {
                    currentHeight += currentStyle.BorderCornerRadius;
                }

                if (currentStyle.BorderCornerRadius % 2 != 0)
                {
                    currentHeight -= 1;
                }
            }

            return new Size(currentWidth, currentHeight);
        }

        /// <summary>
        /// Draw control background
        /// </summary>
        /// <param name="g">Graphics</param>
        protected void DrawControlBackground(System.Drawing.Graphics g)
        {
            System.Drawing.Rectangle r = this.ClientRectangle;
            // Width and height are shrunk by one so the right and bottom border strokes land
            // inside the client area instead of being clipped.
            r.Width -= 1;
            r.Height -= 1;

            System.Drawing.Rectangle r2 = r;
            // The brush rectangle is inflated by one so the flat fill covers the full path area.
            r2.Inflate(1, 1);            
            Brush h = CommonMethods.GetDrawingBrush(r2, currentStyle.BackColor,currentStyle.BackColor, FillStyle.Flat);
            CommonMethods.DrawBackground(g, r, h, currentStyle.BorderCornerShape, currentStyle.BorderCornerRadius, null);
            h.Dispose();
        }

        /// <summary>
        /// Draw control border
        /// </summary>
        /// <param name="g">Graphics to draw on</param>
        protected void DrawControlBorder(System.Drawing.Graphics g)
        {
            System.Drawing.Rectangle r = this.ClientRectangle;
            r.Width -= 1;
            r.Height -= 1;

            CommonMethods.DrawBorder(g, r,
                currentStyle.BorderCornerShape,
                currentStyle.BorderVisibility,
                LineStyle.Solid, 
                currentStyle.BorderCornerRadius,
                currentStyle.BorderColor,
                null);
        }


        /// <summary>
        /// Gets the size of text
        /// </summary>
        /// <returns>Size of text</returns>
        public SizeF GetTextSize()
        {
            return this.textSize;
        }        

        /// <summary>
        /// Raises the System.Windows.Forms.Control.Paint event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The style is recomputed on every paint, so theme and VisualStyle changes, which only
            // invalidate, take effect at the next paint.
            this.UpdateStyle();
            this.DrawControlBackground(e.Graphics);
            this.DrawControlBorder(e.Graphics);            
        }

        /// <summary>
        /// Resizes child controls on control resize
        /// Raises the System.Windows.Forms.Control.Resize event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnResize(System.EventArgs e)
        {
            this.UpdateLayout();
            base.OnResize(e);
        }

        protected void OnStyleChanged(object sender, StyleEventArgs e)
        {
            switch (e.Action)
            {
                case StyleAction.Recreate:
                    // Does not call DoneCreation() Suspend/ResumeLayout() etc

                    this.RecreateHandle();
                    this.UpdateLayout();
                    break;

                case StyleAction.Update:
                    this.UpdateLayout();
                    break;

                default:
                    this.Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Perform actual bounds change
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="specified"></param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Determine control minimum size
            height = Math.Max(height, DetermineControlMinSize(width, height).Height);

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Set classic style
        /// </summary>
        private void SetClassicStyle()
        {
            currentStyle.BackColor = SystemColors.Window;
            currentStyle.BorderColor = SystemColors.WindowFrame;
            currentStyle.TextColor = SystemColors.WindowText;           
            currentStyle.BorderCornerRadius = 2;
        }

        /// <summary>
        /// Set default style
        /// </summary>
        private void SetDefaultStyle()
        {
            currentStyle.BackColor = Color.White;
            currentStyle.BorderColor = Color.Black;
            currentStyle.TextColor = Color.Black;            
            currentStyle.BorderCornerRadius = 2;
        }

        /// <summary>
        /// Set style
        /// </summary>
        /// <param name="tStyle"></param>
        private void SetStyle(LabelEditStyle tStyle)
        {
            // Only members that differ from their "unset" values are copied: empty colors, a
            // radius of 3, unchanged corner shapes and BorderVisibility.All. This means a user
            // style cannot force any of those exact values over the defaults.
            if (tStyle != null)
            {
                if (!tStyle.BackColor.IsEmpty)
                {
                    currentStyle.BackColor = tStyle.BackColor;
                }

                if (!tStyle.BorderColor.IsEmpty)
                {
                    currentStyle.BorderColor = tStyle.BorderColor;
                }

                // A radius of exactly 3 is treated as "not set", so the default radius of 2 stays
                // in place.
                if (tStyle.BorderCornerRadius != 3)
                {
                    currentStyle.BorderCornerRadius = tStyle.BorderCornerRadius;
                }

                if (tStyle.BorderCornerShape.IsBorderChanged())
                {
                    currentStyle.BorderCornerShape.SetCornerShape(tStyle.BorderCornerShape.TopLeft, tStyle.BorderCornerShape.TopRight, tStyle.BorderCornerShape.BottomLeft, tStyle.BorderCornerShape.BottomRight);
                }

                if (tStyle.BorderVisibility != BorderVisibility.All)
                {
                    currentStyle.BorderVisibility = tStyle.BorderVisibility;
                }

                if (!tStyle.TextColor.IsEmpty)
                {
                    currentStyle.TextColor = tStyle.TextColor;
                }
            }
        }

        /// <summary>
        /// Set Vista style
        /// </summary>
        private void SetVistaStyle()
        {
            currentStyle.BackColor = Color.White;
            currentStyle.BorderColor = Color.FromArgb(81, 179, 225);
            currentStyle.TextColor = Color.Black;            
            currentStyle.BorderCornerRadius = 2;
        }

        /// <summary>
        /// Set Xp style
        /// </summary>
        private void SetXPStyle()
        {
            currentStyle.BackColor = Color.White;
            currentStyle.BorderColor = Color.Black;
            currentStyle.TextColor = Color.Black;            
            currentStyle.BorderCornerRadius = 2;
        }

        /// <summary>
        /// Update control size according to text size etc...
        /// </summary>
        public void UpdateControlSize()
        {
            // Width is the measured text plus one "a" width plus one pixel, so the box has room
            // for the next typed character. Height comes from a scratch single-line TextBox at
            // this font, minus 2. For example, text 60 wide and "a" 7 wide gives width 68; the
            // border allowance is added after that.
            if (_textBox != null)
            {
                Bitmap b = new Bitmap(2, 2);
                Graphics g = Graphics.FromImage(b);
                this.textSize = g.MeasureString(_textBox.Text, _textBox.Font);
                // MeasureString returns floats; the sum is cast to int below, so fractional widths
                // are truncated, not rounded.
                this.textSize.Width += g.MeasureString("a", _textBox.Font).Width + 1; // Add a+ extra pixel at the end (a fix for clipped text on some machines due to smoothing mode anti alias)
                g.Dispose();
                b.Dispose();

                TextBox b2 = new TextBox();
                b2.Font = _textBox.Font;
                b2.Multiline = false;
                b2.Size = new Size((int)this.textSize.Width, (int)this.textSize.Height);
                // A single-line TextBox ignores the requested height and sizes itself from its
                // font, so reading Size.Height back gives the font-based line height, not the
                // measured text height.
                this.textSize.Height = b2.Size.Height - 2;
                    
                Size s = new Size((int)(this.textSize.Width), (int)(this.textSize.Height));

                // Update draw style
                this.UpdateStyle();

                // Add border width to control height and width
                if (currentStyle.BorderCornerShape.IsAllSquared)
                {
                    s = new Size(s.Width + 4, s.Height + 4);
                }
                else
                {
                    // Container Width + Corder Radius + Border Width (1) on each side
                    // Container Height + Corder Radius + Border Width (1) on each side
                    s = new Size(s.Width + currentStyle.BorderCornerRadius, s.Height + currentStyle.BorderCornerRadius);
                }

                // Adjust control size with reference to border's width
                if (currentStyle.BorderCornerRadius % 2 != 0)
                {
                    s = new Size(s.Width-1, s.Height-1);
                }

                // Setting Size runs SetBoundsCore and OnResize, and OnResize already calls
                // UpdateLayout. The explicit call below runs layout again even when the size did
                // not change.
                this.Size = s;
                
                // Update control layout
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Update layout of this control
        /// </summary>
        public void UpdateLayout()
        {
            // Update control style
            this.UpdateStyle();

            // Calculate display box
            this.displayRect = ClientRectangle;
            this.clientRect = displayRect;
            // Inflate client rectangle
            if (currentStyle.BorderCornerShape.IsAllSquared)
            {
                this.clientRect.Inflate(-2, -2);
            }
            else
            {
                this.clientRect.Inflate(-(currentStyle.BorderCornerRadius / 2), -(currentStyle.BorderCornerRadius / 2));
            }

            if (_textBox != null)
            {
                _textBox.Bounds = new Rectangle(this.clientRect.X + 1, this.clientRect.Y + 1, this.clientRect.Width - 2, this.clientRect.Height - 2);
            }

            this.Invalidate();
        }

        /// <summary>
        /// Update draw style
        /// </summary>
        private void UpdateStyle()
        {
            // The style is rebuilt from scratch on every call: reset, then defaults, then either
            // the theme colors or the user's style on top. This lets values from an earlier theme
            // or style drop out when settings change.
            currentStyle.Reset();
            this.SetDefaultStyle();

            if (_useTheme)
            {
                // A visual style not listed here keeps the defaults. While a theme is in use, the
                // user's Style is ignored entirely.
                switch (_visualStyle)
                {
                    case VisualStyle.Classic:
                        this.SetClassicStyle();
                        break;

                    case VisualStyle.XP:
                        this.SetXPStyle();
                        break;

                    case VisualStyle.Vista:
                        this.SetVistaStyle();
                        break;
                }
            }
            else
            {
                this.SetStyle(_style);
            }

            if (_textBox != null)
            {
                _textBox.BackColor = currentStyle.BackColor;
                _textBox.ForeColor = currentStyle.TextColor;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the edit-box control used by this control
        /// </summary>
        public EditBox Content
        {
            get { return _textBox; }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                if (_textBox != null)
                {
                    // The edit box font is kept in step with this control's font, since
                    // UpdateControlSize measures using the edit box font.
                    _textBox.Font = base.Font;
                }
            }
        }

        /// <summary>
        /// Gets and sets the multiline status of this control
        /// Allow multiple lines of text to be typed into edit-box
        /// </summary>
        public bool Multiline
        {
            get
            {
                return _multiline;
            }
            set
            {
                _multiline = value;
                if (_textBox != null)
                {
                    _textBox.Multiline = _multiline;
                }
            }
        }

        /// <summary>
        /// Gets the key pressed to exit edit-mode
        /// </summary>
        public Keys PressedKey
        {
            get
            {
                if (_textBox != null)
                {
                    return _textBox.PressedKey;
                }

                // With no edit box, this reads as a cancelled edit.
                return Keys.Cancel;
            }
        }

        public object RelatedObject
        {
            get { return _relatedObject; }
            set { _relatedObject = value; }
        }

        /// <summary>
        /// Gets or sets the drawing style of the control.
        /// </summary>
        [Description("Gets or sets the drawing style of the control.")]
        [Category("Style")]
        public LabelEditStyle Style
        {
            get
            {
                return this._style;
            }
            set
            {
                // A null value is ignored and the current style stays. When the style is replaced,
                // the handler is moved to the new instance so the old style no longer drives this
                // control.
                if (value != null)
                {
                    if (this._style != value)
                    {
                        if (this._style != null)
                        {
                            this._style.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                        }
                        this._style = value;
                        if (this._style != null)
                        {
                            this._style.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                        }
                        this.UpdateLayout();
                    }
                }
            }
        }

        [Category("Appearance")]
        [Description("Determines whether the control will render according to current system theme and color scheme.")]
        [DefaultValue(false)]
        public bool UseTheme
        {
            get
            {
                return _useTheme;
            }
            set
            {
                // This only repaints and does not resize or move the edit box. Callers should run
                // UpdateControlSize or UpdateLayout if a border or radius change needs new bounds.
                if (_useTheme != value)
                {
                    _useTheme = value;
                    this.Invalidate();
                }
            }
        }

        [Description("Gets or sets an enumeration that determines the renderer of the control.")]
        [Category("Appearance")]
        [DefaultValue(VisualStyle.Vista)]
        public VisualStyle VisualStyle
        {
            get
            {
                return _visualStyle;
            }
            set
            {
                if (_visualStyle != value)
                {
                    _visualStyle = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
    }
}
