using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;


namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Represents a customized tool tip control
    /// </summary>
    public class ToolTip : Form
    {
        #region Fields (10) 

        /// <summary>
        /// Both delays are in milliseconds. Assigning Style overwrites them with the style's
        /// values.
        /// </summary>
        private int _autoPopDelay = 5000;
        private int _initialDelay = 500;
        private ToolTipStyle _style;
        private VisualStyle _visualStyle = VisualStyle.Vista;
        private bool _useTheme;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// currentStyle is rebuilt before every paint from the defaults plus the theme or _style.
        /// Changes made to it directly do not last beyond one paint.
        /// </summary>
        private ToolTipStyle currentStyle;
        private Timer delayTimer;
        #region Members

        private int delayTimerValue;
        protected Timer showTimer;
        protected int showTimerValue;
        /// <summary>
        /// true means the current show effect fades in; false means it fades out.
        /// </summary>
        private bool visibleStatus;

        #endregion

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolTip"/> class
        /// </summary>
        public ToolTip()
            : base()
        {
            InitializeComponent();
            currentStyle = new ToolTipStyle();
            _style = new ToolTipStyle();

            // Each fade step is 50 ms. showTimer_Tick's 0.004-per-millisecond rate relies on this
            // interval.
            showTimer = new Timer();
            showTimer.Tick += new EventHandler(showTimer_Tick);
            showTimer.Interval = 50;
            showTimer.Enabled = false;
        }

        #endregion Constructors 

        #region Properties (7) 

        /// <summary>
        /// Gets or sets the period of time the ToolTip remains visible.
        /// </summary>
        public int AutoPopDelay
        {
            get
            {
                return _autoPopDelay;
            }
            set
            {
                _autoPopDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets the time that passes before the ToolTip appears.
        /// </summary>
        public int InitialDelay
        {
            get
            {
                return _initialDelay;
            }
            set
            {
                _initialDelay = value;
            }
        }

        /// <summary>
        /// Gets a value indicating that the tooltip form is shown without taking the focus
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                // The tooltip appears without taking focus away from the window the user is
                // working in.
                return true;
            }
        }

        /// <summary>
        /// Gets and sets the style settings of the control
        /// </summary>
        public ToolTipStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // A null Style is ignored, so _style is never null and UpdateSize can read
                // Style.Font.
                if (value != null)
                {
                    _style = value;
                    _autoPopDelay = _style.AutoPopDelay;
                    _initialDelay = _style.InitialDelay;
                }
            }
        }

        /// <summary>
		/// Gets or sets a value which determines whether the control will render according to current system theme and color scheme.
		/// </summary>
		[DefaultValue(false), Category("Appearance"), Description("Determines whether the control will render according to current system theme and color scheme.")]
        public bool UseTheme
        {
            get
            {
                return _useTheme;
            }
            set
            {
                if (_useTheme != value)
                {
                    _useTheme = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
		/// Gets or sets an enumeration that determines the renderer of the control.
		/// </summary>
		[DefaultValue(VisualStyle.Vista), Category("Appearance"), Description("Gets or sets an enumeration that determines the renderer of the control.")]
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

        #endregion Properties 

        #region Methods (7) 

        // Public Methods (2) 

        /// <summary>
        /// Ends the show effect
        /// </summary>
        public void EndShow()
        {
            if (showTimer.Enabled)
            {
                // Stops any fade in progress before hiding, so the next StartShow begins from
                // zero.
                showTimerValue = 0;
                showTimer.Enabled = false;
                showTimer.Stop();
            }
            this.Hide();
        }

        /// <summary>
        /// Starts the show effect
        /// </summary>
        public void StartShow(bool status)
        {
            // While a fade is running, further calls are ignored, even ones that ask for the other
            // direction.
            if (!showTimer.Enabled)
            {
                visibleStatus = status;
                showTimerValue = 0;
                showTimer.Start();
                showTimer.Enabled = true;
                if (visibleStatus)
                {
                    // A fade-in starts from fully transparent and a fade-out from fully opaque.
                    // The window is shown in both cases so the fade can be seen.
                    Opacity = 0;
                }
                else
                {
                    Opacity = 1;
                }
                this.Show();
            }
        }

        // Private Methods (4) 

        /// <summary>
		/// Handles the Tick event of the delayTimer control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data</param>
		private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Elapsed time counts up by the timer interval on each tick. Once it reaches
            // AutoPopDelay (default 5000 ms) the tooltip hides itself.
            delayTimerValue += delayTimer.Interval;
            if (delayTimerValue >= _autoPopDelay)
            {
                delayTimerValue = 0;
                EndShow();
            }
        }

        /// <summary>
        /// Release all the resources used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the component
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.delayTimer = new System.Windows.Forms.Timer(this.components);

            this.SuspendLayout();
            // 
            // delayTimer
            // 
            this.delayTimer.Tick += new EventHandler(this.delayTimer_Tick);
            // 
            // ToolTip
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Magenta;
            this.ClientSize = new Size(10, 10);
            // Mono focuses a form when shown, whatever ShowWithoutActivation says; a disabled form
            // cannot take the focus, so the focused control keeps it.
            this.Enabled = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MinimumSize = new Size(2, 2);
            this.Name = "ToolTip";
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "ToolTip";
            this.VisibleChanged += new EventHandler(this.ToolTip_VisibleChanged);
            this.TextChanged += new EventHandler(this.ToolTip_TextChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
		/// Paints the client area of the ToolTip control
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data</param>
		protected override void OnPaint(PaintEventArgs e)
        {
            RectangleF bounds = ClientRectangle;
            // The right and bottom edges shrink by one pixel so the border is drawn inside the
            // client area.
            bounds.Width--;
            bounds.Height--;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            UpdateColorStyle();
            Brush backBrush=null;

            // A flat fill, or two equal colors, is turned into a vertical gradient. The fade color
            // is the back color with its alpha lowered by one, so the fill still looks flat.
            if (currentStyle.FillStyle == FillStyle.Flat || currentStyle.BackColor == currentStyle.BackFadeColor)
            {
                currentStyle.FillStyle = FillStyle.BackwardVertical;
                int backFadeColorAlphaValue = 255; //Opaque

                if (!currentStyle.BackColor.IsEmpty)
                {
                    // An alpha of 0 minus 1 gives -1, which is clamped to 1 here. Color.FromArgb
                    // would throw for a negative alpha.
                    backFadeColorAlphaValue = currentStyle.BackColor.A - 1;
                    if (backFadeColorAlphaValue < 0)
                    {
                        backFadeColorAlphaValue = 1;
                    }
                    currentStyle.BackFadeColor = Color.FromArgb(backFadeColorAlphaValue, currentStyle.BackColor);
                }
                else if (!currentStyle.BackFadeColor.IsEmpty)
                {
                    backFadeColorAlphaValue = currentStyle.BackFadeColor.A - 1;
                    if (backFadeColorAlphaValue < 0)
                    {
                        backFadeColorAlphaValue = 1;
                    }
                    currentStyle.BackColor = Color.FromArgb(backFadeColorAlphaValue, currentStyle.BackFadeColor);
                }
            }

            backBrush = CommonMethods.GetDrawingBrush(bounds, currentStyle.BackColor, currentStyle.BackFadeColor, currentStyle.FillStyle);

            // The background is drawn one pixel shorter so it does not cover the bottom border
            // line. The height is put back afterwards for the border.
            bounds.Height--;
            CommonMethods.DrawBackground(e.Graphics, bounds, backBrush, currentStyle.BorderCornerShape, currentStyle.BorderCornerRadius, null);
            // The brush is created again on every paint, so it is disposed here each time.
            backBrush.Dispose();
            bounds.Height++;

            TextStyle textStyle = new TextStyle();
            textStyle.TextColor = currentStyle.TextColor;

            int textPadding = 2;
            Rectangle textBounds = ClientRectangle;
            // The text is drawn 2 px inside the client area, against the 5 px of padding
            // UpdateSize adds to the overall size.
            textBounds.Inflate(-textPadding, -textPadding);
            CommonMethods.DrawText(e.Graphics, Text, textBounds, Point.Empty, textStyle, false);

            // The border is drawn without anti-aliasing, after the text.
            e.Graphics.SmoothingMode = SmoothingMode.Default;
            CommonMethods.DrawBorder(e.Graphics, bounds, currentStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, currentStyle.BorderCornerRadius, currentStyle.BorderColor, null);
        }

        /// <summary>
        /// Sets the style with System colors
        /// </summary>
        private void SetClassicStyle()
        {
            currentStyle.BackColor = SystemColors.Window;
            currentStyle.BackFadeColor = SystemColors.Window;
            currentStyle.BorderColor = SystemColors.WindowFrame;
            currentStyle.TextColor = SystemColors.WindowText;
        }
        /// <summary>
        /// Sets the default style
        /// </summary>
        private void SetDefaultStyle()
        {
            currentStyle.BackColor = Color.FromArgb(255, 255, 192);
            currentStyle.BackFadeColor = Color.White;
            currentStyle.BorderColor = Color.FromArgb(206, 206, 206);
            currentStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Sets the style
        /// </summary>
        /// <param name="tStyle">The ToolTipStyle</param>
        private void SetStyle(ToolTipStyle tStyle)
        {
            if (tStyle != null)
            {
                if (!tStyle.BackColor.IsEmpty)
                {
                    currentStyle.BackColor = tStyle.BackColor;
                }
                if (!tStyle.BackFadeColor.IsEmpty)
                {
                    currentStyle.BackFadeColor = tStyle.BackFadeColor;
                }
                if (tStyle.BackImage != null)
                {
                    currentStyle.BackImage = tStyle.BackImage;
                }
                if (!tStyle.BorderColor.IsEmpty)
                {
                    currentStyle.BorderColor = tStyle.BorderColor;
                }
                // Each check below copies a setting from tStyle only when it differs from the
                // value treated here as the default. A setting that is deliberately equal to that
                // default, such as a radius of 3, is therefore never applied.
                if (tStyle.BorderCornerRadius != 3)
                {
                    currentStyle.BorderCornerRadius = tStyle.BorderCornerRadius;
                }
                if (tStyle.BorderCornerShape.IsBorderChanged())
                {
                    currentStyle.BorderCornerShape.SetCornerShape(tStyle.BorderCornerShape.TopLeft, tStyle.BorderCornerShape.TopRight, tStyle.BorderCornerShape.BottomLeft, tStyle.BorderCornerShape.BottomRight);
                }
                if (tStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = tStyle.FillStyle;
                }
                if (tStyle.Font != null && (tStyle.Font.Name != "Microsoft Sans Serif" || tStyle.Font.Size != 8f))
                {
                    currentStyle.Font = tStyle.Font;
                }
                if (!tStyle.TextColor.IsEmpty)
                {
                    currentStyle.TextColor = tStyle.TextColor;
                }
                if (tStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
                {
                    currentStyle.TextRendering = tStyle.TextRendering;
                }
                if (!tStyle.TextShadowColor.IsEmpty)
                {
                    currentStyle.TextShadowColor = tStyle.TextShadowColor;
                }
                if (tStyle.Transparency != 0) //Default transparency is 0 (opaque)
                {
                    currentStyle.Transparency = tStyle.Transparency;
                }
                if (tStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    currentStyle.TransparencyLevel = tStyle.TransparencyLevel;
                }
            }
            // Transparency is applied after merging: it scales the background alpha, and at
            // TransparencyLevel.Full also the border and text alphas.
            int alpha = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            if (alpha != 255) // 255 = opaque
            {
                currentStyle.BackColor = Color.FromArgb(alpha, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(alpha, currentStyle.BackFadeColor);
                if (currentStyle.TransparencyLevel == TransparencyLevel.Full)
                {
                    currentStyle.BorderColor = Color.FromArgb(alpha, currentStyle.BorderColor);
                    currentStyle.TextColor = Color.FromArgb(alpha, currentStyle.TextColor);
                    currentStyle.TextShadowColor = Color.FromArgb(alpha, currentStyle.TextShadowColor);
                }
            }
        }

        /// <summary>
        /// Sets the Vista color style
        /// </summary>
        private void SetVistaStyle()
        {
            currentStyle.BackColor = Color.FromArgb(228, 229, 240);
            currentStyle.BackFadeColor = Color.White;
            currentStyle.BorderColor = Color.FromArgb(118, 118, 118);
            currentStyle.TextColor = Color.FromArgb(87, 87, 87);
        }

        /// <summary>
        /// Sets the XP color style
        /// </summary>
        private void SetXPStyle()
        {
            currentStyle.BackColor = Color.FromArgb(255, 255, 225);
            currentStyle.BackFadeColor = currentStyle.BackColor;
            currentStyle.BorderColor = Color.Black;
            currentStyle.TextColor = Color.Black;
        }

        /// <summary>
		/// Handles the Tick event of the showTimer control
		/// </summary>
		/// <param name="sender">The source of the event</param>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data</param>
		private void showTimer_Tick(object sender, EventArgs e)
        {
            showTimerValue += showTimer.Interval;

            if (visibleStatus) //Fade in
            {
                // Opacity rises by 0.004 per millisecond, which is 0.2 per 50 ms tick. A full fade
                // takes five ticks, about 250 ms.
                double tmpOpacity = (double)showTimerValue * 0.004; //0.004 = 1 / (5 * 50)
                if (tmpOpacity < 1d) //Not fully visible yet
                {
                    this.Opacity = tmpOpacity;
                }
                else //Fully visible
                {
                    this.Opacity = 1d;
                    showTimerValue = 0;
                    showTimer.Enabled = false;
                    showTimer.Stop();
                }
            }
            else //Fade out
            {
                // A fade-out runs at the same rate in reverse. After five ticks the opacity
                // reaches 0 and the timer stops, but the window stays shown until the delay timer
                // or EndShow hides it.
                double tmpOpacity = 1d - ((double)showTimerValue * 0.004); //0.004 = 1 / (5 * 50)
                if (tmpOpacity > 0d) //Not fully transparent yet
                {
                    this.Opacity = tmpOpacity;
                }
                else //Fully transparent
                {
                    this.Opacity = 0d;
                    showTimerValue = 0;
                    showTimer.Enabled = false;
                    showTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Handles the ControlTextChanged and FormTextChanged events
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The EventArgs object that contains the event data</param>
        private void ToolTip_TextChanged(object sender, EventArgs e)
        {
            // The window is resized before repainting so the new text fits.
            this.UpdateSize();
            this.Invalidate(); //This will cause the control to repaint
        }

        /// <summary>
        /// Handles the VisibleChanged event of the control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data</param>
        private void ToolTip_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // Every time the tooltip becomes visible, the auto-pop countdown starts again from
                // zero. Hiding the tooltip stops the countdown.
                delayTimerValue = 0;
                delayTimer.Start();
                delayTimer.Enabled = true;
            }
            else
            {
                delayTimer.Enabled = false;
                delayTimer.Stop();
                delayTimerValue = 0;
            }
        }

        /// <summary>
        /// Updates the color style
        /// </summary>
        private void UpdateColorStyle()
        {
            // The style is reset and then the defaults are applied, so a theme or _style sets only
            // the colors it overrides on top of the default ones.
            currentStyle.Reset();
            SetDefaultStyle();
            if (_useTheme)
            {
                // A VisualStyle not handled below keeps the default colors.
                switch (_visualStyle)
                {
                    case VisualStyle.Classic:
                        SetClassicStyle();
                        break;
                    case VisualStyle.XP:
                        SetXPStyle();
                        break;
                    case VisualStyle.Vista:
                        SetVistaStyle();
                        break;
                }
            }
            else
            {
                SetStyle(_style);
            }
        }

        /// <summary>
        /// Updates the size of the control
        /// </summary>
        private void UpdateSize()
        {
            Size toolTipSize = Size.Empty;
            // Empty text gives a size of Size.Empty. MinimumSize then keeps the window at least
            // 2x2.
            if (!string.IsNullOrEmpty(Text))
            {
                int textPadding = 5;
                SizeF textRenderSize = SizeF.Empty;

                string[] lines = ControlBase.GetStrings(Text, new char[] { '\n' });
                int count = lines.Length;

                // A small bitmap supplies a Graphics object for measuring text before the window
                // has a handle.
                Bitmap bitmap = new Bitmap(2, 2);
                Graphics graphics = Graphics.FromImage(bitmap);

                for (int i = 0; i < count; i++)
                {
                    textRenderSize = graphics.MeasureString(lines[i], Style.Font);
                    if (toolTipSize.Width < textRenderSize.Width)
                    {
                        toolTipSize.Width = (int)textRenderSize.Width;
                    }
                }
                graphics.Dispose();
                bitmap.Dispose();
                // Height is the height of the last line measured times the number of lines, plus
                // padding. For example, 3 lines 13 px high give 3*13+5 = 44.
                toolTipSize = new Size(toolTipSize.Width + textPadding, (int)(textRenderSize.Height * count) + textPadding);
            }
            this.Size = toolTipSize;
        }

        #endregion Methods 
    }
}
