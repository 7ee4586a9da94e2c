/*
 * Draws the borderless busy indicator run by BackgroundThread: an optional image above a text
 * followed by a percentage or by cycling dots. CalculateLayout computes DisplaySize, imageRect and
 * textRect from the merged style. Every paint rebuilds currentStyle through UpdateStyle, which
 * starts from defaults and applies either a theme palette or the caller's style. A WinForms timer
 * polls the owning thread's events to close the form or to advance the dots and repaint. The form
 * does not take activation, both through ShowWithoutActivation and by answering mouse activation
 * with no-activate.
 */
namespace VelmeTor.TreeView.Tree {
    using VelmeTor.TreeView.Drawing;
    using VelmeTor.TreeView.Style;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Security.Permissions;
    using System.Windows.Forms;

    internal class BackgroundThreadForm : Form {
        private Size _displaySize;
        private BackgroundProcessStyle _style;
        private bool _useTheme;
        private VisualStyle _visualStyle;
        private IContainer components;
        /// <summary>
        /// Set once the image is registered with ImageAnimator, so AnimateImage registers it only a
        /// single time.
        /// </summary>
        private bool currentlyAnimating;
        /// <summary>
        /// Working copy rebuilt by UpdateStyle on each layout and paint; _style is the caller's
        /// style that gets merged into it.
        /// </summary>
        private BackgroundProcessStyle currentStyle;
        protected RectangleF imageRect;
        private const int MA_NOACTIVATE = 3;
        private BackgroundThread parentThread;
        private System.Windows.Forms.Timer processTimer;
        protected RectangleF textRect;
        private const int WM_MOUSEACTIVATE = 0x21;

        /// <summary>
        /// With no thread, CalculateLayout and OnPaint return early, so DisplaySize stays empty and
        /// nothing is drawn.
        /// </summary>
        internal BackgroundThreadForm() {
            this._displaySize = Size.Empty;
            this._visualStyle = VisualStyle.Vista;
            this.imageRect = RectangleF.Empty;
            this.textRect = RectangleF.Empty;
            this.Initialize(null, null);
        }

        internal BackgroundThreadForm(BackgroundThread thread, BackgroundProcessStyle bStyle) {
            this._displaySize = Size.Empty;
            this._visualStyle = VisualStyle.Vista;
            this.imageRect = RectangleF.Empty;
            this.textRect = RectangleF.Empty;
            this.Initialize(thread, bStyle);
        }

        /// <summary>
        /// OnFrameChanged does nothing, so an animated image advances only when OnPaint calls
        /// UpdateFrames, and those paints come from the timer's Invalidate.
        /// </summary>
        public void AnimateImage() {
            if (!this.currentlyAnimating && ImageAnimator.CanAnimate(this.currentStyle.Image)) {
                ImageAnimator.Animate(this.currentStyle.Image, new EventHandler(this.OnFrameChanged));
                this.currentlyAnimating = true;
            }
        }

        /// <summary>
        /// Grows MinimumSize to fit the image and the measured text, stacks the two when both
        /// exist, adds padding, then centers each part. Example with a 32x32 image, text measured
        /// 100x13 and padding 7: the content is 100 wide by 32 + 2*13 = 58 high, giving 114x72
        /// overall. imageRect X = 7 + (100 - 32)/2 = 41 and Y = 7 + (58 - 32)/2 - 13 = 7. textRect
        /// X = 7 and Y = 7 + (58 - 13)/2 + 16 = 45.5.
        /// </summary>
        private void CalculateLayout() {
            if (this.parentThread != null) {
                this.UpdateStyle();
                SizeF empty = SizeF.Empty;
                Graphics graphics = this.CreateGraphics();
                string text = this.currentStyle.Text;
                if (string.IsNullOrEmpty(text)) {
                    text = "Loading";
                }
                // Starts from MinimumSize, which InitializeComponent sets to 2x2.
                this._displaySize = this.MinimumSize;
                if (this.currentStyle.Image != null) {
                    if (this._displaySize.Width < this.currentStyle.Image.Width) {
                        this._displaySize.Width = this.currentStyle.Image.Width;
                    }
                    if (this._displaySize.Height < this.currentStyle.Image.Height) {
                        this._displaySize.Height = this.currentStyle.Image.Height;
                    }
                }
                if (!string.IsNullOrEmpty(text)) {
                    // The extra characters widen the measurement so the suffix OnPaint appends
                    // will fit. The longer padding reserves room for a percentage instead of dots.
                    if (this.parentThread.ShowProgress) {
                        empty = graphics.MeasureString(text + "aaaaa", this.currentStyle.Font);
                    } else {
                        empty = graphics.MeasureString(text + "aa", this.currentStyle.Font);
                    }
                    if (this._displaySize.Width < empty.Width) {
                        this._displaySize.Width = (int)empty.Width;
                    }
                    if (this.currentStyle.Image != null) {
                        // With an image, two text heights are added to the image height, leaving a
                        // row for the text beneath it.
                        this._displaySize.Height += 2 * ((int)empty.Height);
                    } else if (this._displaySize.Height < empty.Height) {
                        this._displaySize.Height = (int)empty.Height;
                    }
                }
                this._displaySize = new Size((this._displaySize.Width + this.currentStyle.Padding.Left) + this.currentStyle.Padding.Right, (this._displaySize.Height + this.currentStyle.Padding.Top) + this.currentStyle.Padding.Bottom);
                this.imageRect = Rectangle.Empty;
                if (this.currentStyle.Image != null) {
                    this.imageRect = new RectangleF((float)(this.currentStyle.Padding.Left + (((this._displaySize.Width - (this.currentStyle.Padding.Left + this.currentStyle.Padding.Right)) - this.currentStyle.Image.Width) / 2)), (float)(this.currentStyle.Padding.Top + (((this._displaySize.Height - (this.currentStyle.Padding.Top + this.currentStyle.Padding.Bottom)) - this.currentStyle.Image.Height) / 2)), (float)this.currentStyle.Image.Width, (float)this.currentStyle.Image.Height);
                    if (!string.IsNullOrEmpty(text)) {
                        // Lifts the image by one text height to make room for the text row below.
                        this.imageRect.Y -= empty.Height;
                    }
                }
                this.textRect = Rectangle.Empty;
                if (!string.IsNullOrEmpty(text)) {
                    this.textRect = new RectangleF(this.currentStyle.Padding.Left + ((((this._displaySize.Width - (this.currentStyle.Padding.Left + this.currentStyle.Padding.Right)) - empty.Width) / 2f)), this.currentStyle.Padding.Top + ((((this._displaySize.Height - (this.currentStyle.Padding.Top + this.currentStyle.Padding.Bottom)) - empty.Height) / 2f)), empty.Width, empty.Height);
                    if (this.currentStyle.Image != null) {
                        // Drops the text by half the image height so it sits under the centered
                        // image.
                        this.textRect.Y += (float)(this.currentStyle.Image.Height / 2);
                    }
                }
                graphics.Dispose();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// These styles enable double-buffered owner drawing. currentStyle and parentThread must be
        /// assigned before CalculateLayout, which reads currentStyle and returns early without a
        /// thread.
        /// </summary>
        private void Initialize(BackgroundThread thread, BackgroundProcessStyle bStyle) {
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.InitializeComponent();
            this.currentStyle = new BackgroundProcessStyle();
            if (bStyle != null) {
                this._style = bStyle;
            } else {
                this._style = new BackgroundProcessStyle();
            }
            this.Size = this.MinimumSize;
            this.parentThread = thread;
            this.CalculateLayout();
        }

        /// <summary>
        /// The timer starts enabled with the default WinForms interval, so polling begins as soon
        /// as the form's message loop runs. Manual start position keeps the Location that
        /// BackgroundThread sets.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.processTimer = new System.Windows.Forms.Timer(this.components);
            base.SuspendLayout();
            this.processTimer.Enabled = true;
            this.processTimer.Tick += new EventHandler(this.processTimer_Tick);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x8f, 0x68);
            base.FormBorderStyle = FormBorderStyle.None;
            this.MinimumSize = new Size(2, 2);
            base.Name = "BackgroundThreadForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "BackgroundThreadForm";
            base.ResumeLayout(false);
        }

        private void OnFrameChanged(object o, EventArgs e) {
        }

        /// <summary>
        /// Rebuilding currentStyle on each paint makes theme changes show at once. The brush spans
        /// the full client area. The rectangle then shrinks by one pixel for the background and
        /// border shapes, so the outline on the right and bottom edges stays inside the window.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (this.parentThread == null) {
                return;
            }
            this.UpdateStyle();
            Rectangle clientRectangle = base.ClientRectangle;
            Brush drawingBrush = CommonMethods.GetDrawingBrush(clientRectangle, this.currentStyle.BackColor, this.currentStyle.BackFadeColor, this.currentStyle.FillStyle);
            clientRectangle.Width--;
            clientRectangle.Height--;
            CommonMethods.DrawBackground(e.Graphics, clientRectangle, drawingBrush, this.currentStyle.BorderCornerShape, this.currentStyle.BorderCornerRadius, null);
            drawingBrush.Dispose();
            if (this.currentStyle.Image != null) {
                this.AnimateImage();
                ImageAnimator.UpdateFrames();
                CommonMethods.DrawImage(e.Graphics, this.imageRect, this.currentStyle.Image, 0xff);
            }
            string s = this.currentStyle.Text;
            if (string.IsNullOrEmpty(s)) {
                s = "Loading";
            }
            if (!string.IsNullOrEmpty(s)) {
                TextStyle textStyle = new TextStyle();
                textStyle.TextColor = this.currentStyle.TextColor;
                textStyle.Font = this.currentStyle.Font;
                string text = s + " ";
                if (this.parentThread.ShowProgress) {
                    text = text + this.parentThread.Progress.ToString() + "%";
                } else {
                    // Without a percentage the timer raises Progress by one per tick, so the
                    // suffix repeats every six ticks. Remainders 1 and 2 give two dots, 3 and 4
                    // give three, and 0 and 5 give one; for example, progress 9 gives "Loading
                    // ...".
                    switch (this.parentThread.Progress % 6) {
                        case 1:
                        case 2:
                            text = text + "..";
                            break;

                        case 3:
                        case 4:
                            text = text + "...";
                            break;

                        default:
                            text = text + ".";
                            break;
                    }
                }
                CommonMethods.DrawText(e.Graphics, text, this.textRect, Point.Empty, textStyle, false);
            }
            e.Graphics.SmoothingMode = SmoothingMode.Default;
            CommonMethods.DrawBorder(e.Graphics, clientRectangle, this.currentStyle.BorderCornerShape, BorderVisibility.All, LineStyle.Solid, this.currentStyle.BorderCornerRadius, this.currentStyle.BorderColor, null);
        }

        /// <summary>
        /// Close is checked before update, so a pending close wins over another repaint; closing
        /// ends Application.Run in BackgroundThread. Without a percentage, the tick itself advances
        /// Progress, which drives the dots and, through its setter, signals UpdateEvent again.
        /// </summary>
        private void processTimer_Tick(object sender, EventArgs e) {
            if (this.parentThread != null) {
                if (this.parentThread.CloseEvent.WaitOne(0, false)) {
                    this.Close();
                } else if (this.parentThread.UpdateEvent.WaitOne(0, false)) {
                    if (!this.parentThread.ShowProgress) {
                        this.parentThread.Progress++;
                    }
                    base.Invalidate();
                }
            }
        }

        private void SetClassicStyle() {
            this.currentStyle.BackColor = SystemColors.Window;
            this.currentStyle.BackFadeColor = SystemColors.Window;
            this.currentStyle.BorderColor = SystemColors.WindowFrame;
            this.currentStyle.TextColor = SystemColors.ControlText;
        }

        private void SetDefaultStyle() {
            this.currentStyle.BackColor = Color.LightGray;
            this.currentStyle.BackFadeColor = Color.White;
            this.currentStyle.BorderColor = Color.FromArgb(0xce, 0xce, 0xce);
            this.currentStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Each property is copied only when it differs from a fixed sentinel: an empty color, a
        /// null image, radius 7, BackwardVertical fill, 8 pt Microsoft Sans Serif, padding 7,
        /// SystemDefault rendering, zero transparency or Partial level. Choosing exactly a sentinel
        /// value therefore keeps what currentStyle already holds.
        /// </summary>
        private void SetStyle(BackgroundProcessStyle bStyle) {
            if (bStyle != null) {
                if (!bStyle.BackColor.IsEmpty) {
                    this.currentStyle.BackColor = bStyle.BackColor;
                }
                if (!bStyle.BackFadeColor.IsEmpty) {
                    this.currentStyle.BackFadeColor = bStyle.BackFadeColor;
                }
                if (bStyle.Image != null) {
                    this.currentStyle.Image = bStyle.Image;
                }
                if (!bStyle.BorderColor.IsEmpty) {
                    this.currentStyle.BorderColor = bStyle.BorderColor;
                }
                if (bStyle.BorderCornerRadius != 7) {
                    this.currentStyle.BorderCornerRadius = bStyle.BorderCornerRadius;
                }
                if (bStyle.BorderCornerShape.IsBorderChanged()) {
                    this.currentStyle.BorderCornerShape.SetCornerShape(bStyle.BorderCornerShape.TopLeft, bStyle.BorderCornerShape.TopRight, bStyle.BorderCornerShape.BottomLeft, bStyle.BorderCornerShape.BottomRight);
                }
                if (bStyle.FillStyle != FillStyle.BackwardVertical) {
                    this.currentStyle.FillStyle = bStyle.FillStyle;
                }
                if ((bStyle.Font != null) && ((bStyle.Font.Name != "Microsoft Sans Serif") || (bStyle.Font.Size != 8f))) {
                    this.currentStyle.Font = bStyle.Font;
                }
                if (!bStyle.Padding.Equals(new Padding(7))) {
                    this.currentStyle.Padding = bStyle.Padding;
                }
                if (!string.IsNullOrEmpty(bStyle.Text)) {
                    this.currentStyle.Text = bStyle.Text;
                }
                if (!bStyle.TextColor.IsEmpty) {
                    this.currentStyle.TextColor = bStyle.TextColor;
                }
                if (bStyle.TextRendering != TextRenderingHint.SystemDefault) {
                    this.currentStyle.TextRendering = bStyle.TextRendering;
                }
                if (!bStyle.TextShadowColor.IsEmpty) {
                    this.currentStyle.TextShadowColor = bStyle.TextShadowColor;
                }
                if (bStyle.Transparency != 0) {
                    this.currentStyle.Transparency = bStyle.Transparency;
                }
                if (bStyle.TransparencyLevel != TransparencyLevel.Partial) {
                    this.currentStyle.TransparencyLevel = bStyle.TransparencyLevel;
                }
            }
            // Alpha is applied after merging, even for a null style. A non-opaque value goes on
            // both fill colors, and at the Full level also on the border, text and text shadow
            // colors.
            int alphaValue = CommonMethods.GetAlphaValue(this.currentStyle.Transparency);
            if (alphaValue != 0xff) {
                this.currentStyle.BackColor = Color.FromArgb(alphaValue, this.currentStyle.BackColor);
                this.currentStyle.BackFadeColor = Color.FromArgb(alphaValue, this.currentStyle.BackFadeColor);
                if (this.currentStyle.TransparencyLevel == TransparencyLevel.Full) {
                    this.currentStyle.BorderColor = Color.FromArgb(alphaValue, this.currentStyle.BorderColor);
                    this.currentStyle.TextColor = Color.FromArgb(alphaValue, this.currentStyle.TextColor);
                    this.currentStyle.TextShadowColor = Color.FromArgb(alphaValue, this.currentStyle.TextShadowColor);
                }
            }
        }

        private void SetVistaStyle() {
            this.currentStyle.BackColor = Color.FromArgb(0x80, 0xd5, 0xef, 0xfc);
            this.currentStyle.BackFadeColor = Color.White;
            this.currentStyle.BorderColor = Color.FromArgb(0xd3, 0xd3, 0xd3);
            this.currentStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Colors come from the shared CommonMethods.xpColorName; any name other than the two
        /// checked gets the last palette.
        /// </summary>
        private void SetXPStyle() {
            string str = CommonMethods.xpColorName;
            if (str == "homestead") {
                this.currentStyle.BackColor = Color.FromArgb(0x40, 0x93, 160, 0x70);
                this.currentStyle.BorderColor = Color.FromArgb(0xa4, 0xb9, 0x7f);
            } else if (str == "metallic") {
                this.currentStyle.BackColor = Color.FromArgb(0x40, 0xb2, 180, 0xbf);
                this.currentStyle.BorderColor = Color.FromArgb(0x7f, 0x9d, 0xb9);
            } else {
                this.currentStyle.BackColor = Color.FromArgb(0x40, 0x31, 0x6a, 0xc5);
                this.currentStyle.BorderColor = Color.FromArgb(0x7f, 0x9d, 0xb9);
            }
            this.currentStyle.BackFadeColor = Color.White;
            this.currentStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Always starts from Reset and the default palette. With a theme, the Classic, XP or Vista
        /// palette is applied and the method returns, so the caller's style and its transparency
        /// are skipped. An unlisted VisualStyle keeps the default palette.
        /// </summary>
        private void UpdateStyle() {
            this.currentStyle.Reset();
            this.SetDefaultStyle();
            if (this._useTheme) {
                switch (this._visualStyle) {
                    case VisualStyle.Classic:
                        this.SetClassicStyle();
                        return;

                    case VisualStyle.XP:
                        this.SetXPStyle();
                        return;

                    case VisualStyle.Vista:
                        this.SetVistaStyle();
                        return;

                    default:
                        return;
                }
            }
            this.SetStyle(this._style);
        }

        /// <summary>
        /// Answers WM_MOUSEACTIVATE with MA_NOACTIVATE, so clicking the indicator does not activate
        /// it. All other messages go to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if (m.Msg == 0x21) {
                m.Result = (IntPtr)3;
            } else {
                base.WndProc(ref m);
            }
        }

        internal Size DisplaySize {
            get {
                return this._displaySize;
            }
        }

        protected override bool ShowWithoutActivation {
            get {
                return true;
            }
        }

        /// <summary>
        /// A null value is ignored. A new style recomputes the layout, while UseTheme and
        /// VisualStyle only invalidate.
        /// </summary>
        public BackgroundProcessStyle Style {
            get {
                return this._style;
            }
            set {
                if (value != null) {
                    this._style = value;
                    this.CalculateLayout();
                }
            }
        }

        [DefaultValue(false), Category("Appearance")]
        public bool UseTheme {
            get {
                return this._useTheme;
            }
            set {
                if (this._useTheme != value) {
                    this._useTheme = value;
                    base.Invalidate();
                }
            }
        }

        [Category("Appearance"), DefaultValue(1), Description("Specifies the visual style of the form.")]
        public VisualStyle VisualStyle {
            get {
                return this._visualStyle;
            }
            set {
                if (this._visualStyle != value) {
                    this._visualStyle = value;
                    base.Invalidate();
                }
            }
        }
    }
}
