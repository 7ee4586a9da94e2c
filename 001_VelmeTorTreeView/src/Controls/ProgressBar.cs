/*
 * Draws a progress indicator inside a bordered custom control, horizontally or vertically, as a
 * continuous fill, a row of blocks, or a moving marquee segment. Value is clamped to
 * Minimum..Maximum, and every accepted change repaints and raises ValueChanged; Increment and
 * PerformStep both go through that setter. Each paint first rebuilds the effective colors in
 * currentProgressColorStyle, starting from defaults and then applying either the visual-style
 * theme or the user's ColorStyle. It then draws the background, the progress and the border, in
 * that order. A Windows Forms timer runs only while ProgressStyle is Marquee; it advances the
 * marquee position and invalidates the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Design;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Progress bar control whose look comes from a merged color style and whose fill is computed
    /// from the base class's client rectangle on every paint.
    /// </summary>
    [ Designer(typeof(ControlBaseDesigner)), ToolboxBitmap(typeof(ProgressBar)) ]
    public class ProgressBar : CommonControlBase
    {
        /// <summary>
        /// Style set by the user or the designer. It is merged into the effective style only when
        /// UseTheme is false, and it is serialized only when it reports a change.
        /// </summary>
        private VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle _colorStyle;
        private int _blockSize = 10;
        private int _blockSpacing = 2;
        protected int _minimum;
        protected int _maximum = 100;
        private Orientation _orientation;
        private ProgressBarStyle _progressStyle = ProgressBarStyle.Continuous;
        protected int _step = 10;
        protected int _value;
        /// <summary>
        /// Left edge, in pixels, of the marquee segment. It moves only on timer ticks and goes back
        /// to 0 when the style leaves Marquee.
        /// </summary>
        private int currentMarqueePos;
        /// <summary>
        /// Effective colors used for drawing. They are reset and rebuilt by UpdateColorStyle on
        /// every paint, so direct edits to this object do not survive the next paint.
        /// </summary>
        protected VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle currentProgressColorStyle;
        private Timer marqueeTimer;
        /// <summary>
        /// Pixels the marquee segment moves per tick; with the 50 ms interval that is 5 pixels
        /// every 50 ms.
        /// </summary>
        private int marqueeTimerValue = 5;

        public event EventHandler ValueChanged;

        public ProgressBar()
        {
            this.Initialize();
        }

        /// <summary>
        /// Draws the outline last in OnPaint, so it sits on top of the background and the progress
        /// fill.
        /// </summary>
        protected override void DrawControlBorder(Graphics g)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            // Shrinks the rectangle by one pixel so that lines drawn along the right and bottom
            // edges stay inside the control.
            clientRectangle.Width--;
            clientRectangle.Height--;
            CommonMethods.DrawBorder(g, clientRectangle, base.currentFormatStyle.BorderCornerShape, base.currentFormatStyle.BorderVisibility, base.currentFormatStyle.BorderLineStyle, base.currentFormatStyle.BorderCornerRadius, this.currentProgressColorStyle.BorderColor, null);
        }

        /// <summary>
        /// The local clientRect is the fill area being drawn, while this.clientRect is the field
        /// holding the full inner area; the code reads the field for the bounds and the clipping
        /// limits.
        /// </summary>
        private void DrawProgress(Graphics g)
        {
            RectangleF clientRect = base.clientRect;
            if (this._orientation == Orientation.Horizontal)
            {
                // Fill width scales with the value's offset from the minimum over the range.
                // Example: client width 100, minimum 50, value 100, maximum 150 gives width 50. A
                // maximum equal to the minimum makes this an integer division by zero.
                clientRect.Width = ((this.clientRect.Width * (this._value - this._minimum)) / (this._maximum - this._minimum));
                if (this.currentProgressColorStyle.BarImage == null)
                {
                    // Only a horizontal gradient fill loses its bottom pixel row; a bar image
                    // keeps the full height.
                    clientRect.Height--;
                }
                if (base.RightToLeft == RightToLeft.Yes)
                {
                    // In right-to-left mode the fill is anchored to the right edge. Example: area
                    // X 0, width 100, fill 40 gives X 60.
                    clientRect.X = (this.clientRect.X + this.clientRect.Width) - clientRect.Width;
                }
            }
            else
            {
                // Vertical fill uses the same ratio on the height. Without right-to-left it grows
                // downward from the top edge.
                clientRect.Height = ((this.clientRect.Height * (this._value - this._minimum)) / (this._maximum - this._minimum));
                if (base.RightToLeft == RightToLeft.Yes)
                {
                    // For a vertical bar, RightToLeft.Yes anchors the fill to the bottom, so it
                    // grows upward.
                    clientRect.Y = (this.clientRect.Y + this.clientRect.Height) - clientRect.Height;
                }
            }
            // Distance from the start of one block to the start of the next.
            int blockPitch = this._blockSize + this._blockSpacing;
            switch (this._progressStyle)
            {
                case ProgressBarStyle.Blocks:
                {
                    int blockCount = 0;
                    if (this._orientation == Orientation.Horizontal)
                    {
                        // Counts only whole pitches that fit in the fill, rounded down. Example:
                        // fill 50, block 10, spacing 2 gives pitch 12 and 4 blocks, at offsets 0,
                        // 12, 24 and 36.
                        blockCount = (int) (clientRect.Width / ((float) blockPitch));
                        // Turns the fill rectangle into a single block, which the loop below then
                        // moves along.
                        clientRect.Width = this._blockSize;
                        if (base.RightToLeft == RightToLeft.Yes)
                        {
                            // In right-to-left mode the first block starts at the right end of the
                            // full area and the loop steps leftward.
                            clientRect.X = (this.clientRect.X + this.clientRect.Width) - clientRect.Width;
                        }
                    }
                    else
                    {
                        blockCount = (int) (clientRect.Height / ((float) blockPitch));
                        clientRect.Height = this._blockSize;
                        if (base.RightToLeft == RightToLeft.Yes)
                        {
                            clientRect.Y = (this.clientRect.Y + this.clientRect.Height) - clientRect.Height;
                        }
                    }
                    if (this._orientation == Orientation.Horizontal)
                    {
                        int blockIndex = 0;
                        while (blockIndex < blockCount)
                        {
                            if (base.RightToLeft == RightToLeft.Yes)
                            {
                                if (clientRect.X < this.clientRect.X)
                                {
                                    // Pins a block that would start before the left edge of the
                                    // area to that edge, so it is never drawn outside the control.
                                    clientRect.X = this.clientRect.X;
                                }
                                this.DrawProgressValue(g, clientRect);
                                clientRect.X -= blockPitch;
                            }
                            else
                            {
                                // Clips the last block so that it ends at the right edge of the
                                // full area instead of running past it.
                                if ((clientRect.X + clientRect.Width) > (this.clientRect.X + this.clientRect.Width))
                                {
                                    clientRect.Width = (this.clientRect.X + this.clientRect.Width) - clientRect.X;
                                }
                                this.DrawProgressValue(g, clientRect);
                                clientRect.X += blockPitch;
                            }
                            blockIndex++;
                        }
                        break;
                    }
                    // Vertical blocks follow the same scheme along Y: they step down from the top,
                    // or, in right-to-left mode, up from the bottom with a clamp at the top edge.
                    for (int i = 0; i < blockCount; i++)
                    {
                        if (base.RightToLeft == RightToLeft.Yes)
                        {
                            if (clientRect.Y < this.clientRect.Y)
                            {
                                clientRect.Y = this.clientRect.Y;
                            }
                            this.DrawProgressValue(g, clientRect);
                            clientRect.Y -= blockPitch;
                        }
                        else
                        {
                            if ((clientRect.Y + clientRect.Height) > (this.clientRect.Y + this.clientRect.Height))
                            {
                                clientRect.Height = (this.clientRect.Y + this.clientRect.Height) - clientRect.Y;
                            }
                            this.DrawProgressValue(g, clientRect);
                            clientRect.Y += blockPitch;
                        }
                    }
                    break;
                }
                case ProgressBarStyle.Marquee:
                    // The marquee ignores Value and draws a 10-pixel-wide segment over the full
                    // area height, starting at the position kept by the timer.
                    clientRect = base.clientRect;
                    clientRect.X = this.currentMarqueePos;
                    clientRect.Width = 10f;
                    this.DrawProgressValue(g, clientRect);
                    return;

                default:
                    this.DrawProgressValue(g, clientRect);
                    return;
            }
        }

        /// <summary>
        /// Fills one rectangle, either with the bar image at square corners and the control's
        /// alpha, or with a gradient between the progress color and its fade color.
        /// </summary>
        private void DrawProgressValue(Graphics g, RectangleF rect)
        {
            if (this.currentProgressColorStyle.BarImage != null)
            {
                CommonMethods.DrawBackground(g, rect, this.currentProgressColorStyle.BarImage, new VelmeTor.TreeView.Style.BorderCornerShape(VelmeTor.TreeView.Style.CornerShape.Squared), base.currentFormatStyle.BorderCornerRadius, CommonMethods.GetAlphaValue(base.currentColorStyle.Transparency), null);
            }
            else
            {
                CommonMethods.DrawGradient(g, rect, this.currentProgressColorStyle.ProgressColor, this.currentProgressColorStyle.ProgressFadeColor, base.currentColorStyle.FillStyle);
            }
        }

        /// <summary>
        /// Runs layout first so the returned size includes the XP inset of the current visual
        /// style.
        /// </summary>
        public Size GetContentSize()
        {
            this.UpdateLayout();
            return this.clientRect.Size;
        }

        /// <summary>
        /// Rebuilds the effective style before returning it. The returned object is the live one,
        /// so it is overwritten on the next rebuild.
        /// </summary>
        public VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle GetCurrentColorStyle()
        {
            this.UpdateColorStyle();
            return this.currentProgressColorStyle;
        }

        /// <summary>
        /// Goes through Value, so the result is clamped and ValueChanged fires only if the clamped
        /// value differs. A negative amount moves the bar back.
        /// </summary>
        public void Increment(int value)
        {
            this.Value += value;
        }

        private void Initialize()
        {
            // The effective style must exist before any paint, because UpdateColorStyle resets it
            // without checking for null.
            this.currentProgressColorStyle = new VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle();
            // Assigning through the property subscribes OnStyleChanged to the new style's
            // StyleChanged event.
            this.ColorStyle = new VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle();
            this.marqueeTimer = new Timer();
            this.marqueeTimer.Tick += new EventHandler(this.marqueeTimer_Tick);
            this.marqueeTimer.Interval = 50;
            // The timer stays off here; only a change of ProgressStyle to Marquee starts it.
            this.marqueeTimer.Enabled = false;
            base.Size = new Size(0x4b, 0x12);
        }

        /// <summary>
        /// Moves the segment and wraps it. Example: area X 2, width 71, step 5; once the position
        /// passes 73 it snaps back to 2. A position left of the area snaps to the area's left edge.
        /// </summary>
        private void marqueeTimer_Tick(object sender, EventArgs e)
        {
            this.currentMarqueePos += this.marqueeTimerValue;
            if (this.currentMarqueePos < this.clientRect.X)
            {
                this.currentMarqueePos = (int) this.clientRect.X;
            }
            else if (this.currentMarqueePos > (this.clientRect.X + this.clientRect.Width))
            {
                this.currentMarqueePos = (int) this.clientRect.X;
            }
            // Requests a repaint so the segment shows at its new position.
            base.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Colors are rebuilt before any drawing, so theme or style changes since the last
            // paint take effect now.
            this.UpdateColorStyle();
            this.DrawControlBackground(e.Graphics);
            this.DrawProgress(e.Graphics);
            this.DrawControlBorder(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            // Layout is updated before base.OnResize raises Resize, so handlers of that event see
            // the new client rectangle.
            this.UpdateLayout();
            base.OnResize(e);
        }

        /// <summary>
        /// The sender argument is ignored; the event always reports this control as the sender.
        /// </summary>
        protected virtual void OnValueChanged(object sender, EventArgs e)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Adds Step through the Value setter, with the same clamping and change check as
        /// Increment.
        /// </summary>
        public void PerformStep()
        {
            this.Value += this._step;
        }

        protected override void ResetColorStyle()
        {
            // Clears the user style and repaints; the paint rebuilds the effective colors from it.
            this.ColorStyle.Reset();
            this.Invalidate();
        }

        protected override void SetClassicColorStyle()
        {
            base.SetClassicColorStyle();
            // Classic mode uses the system control color for the background and the active caption
            // color for both ends of the progress gradient.
            base.currentColorStyle.BackColor = SystemColors.Control;
            base.currentColorStyle.BackFadeColor = SystemColors.Control;
            this.currentProgressColorStyle.ProgressColor = SystemColors.ActiveCaption;
            this.currentProgressColorStyle.ProgressFadeColor = SystemColors.ActiveCaption;
        }

        /// <summary>
        /// Merges cStyle into currentStyle one property at a time, copying only values that differ
        /// from their unset marker, and then applies the transparency alpha.
        /// </summary>
        protected void SetColorStyle(VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle currentStyle, VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle cStyle)
        {
            if (cStyle != null)
            {
                if (!cStyle.BackColor.IsEmpty)
                {
                    currentStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty)
                {
                    currentStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BarImage != null)
                {
                    currentStyle.BarImage = cStyle.BarImage;
                }
                if (!cStyle.BorderColor.IsEmpty)
                {
                    currentStyle.BorderColor = cStyle.BorderColor;
                }
                // A FillStyle of BackwardVertical is treated as unset and never overrides the
                // current fill style. Likewise, Transparency 0 and TransparencyLevel Partial are
                // never copied.
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.ProgressColor.IsEmpty)
                {
                    currentStyle.ProgressColor = cStyle.ProgressColor;
                }
                if (!cStyle.ProgressFadeColor.IsEmpty)
                {
                    currentStyle.ProgressFadeColor = cStyle.ProgressFadeColor;
                }
                if (cStyle.Transparency != 0)
                {
                    currentStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    currentStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
            }
            int alphaValue = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            // Alpha 0xff is fully opaque, so no color is rewritten. Otherwise the background
            // colors always take the new alpha, keeping their RGB. Example: alpha 128 turns opaque
            // white into white at alpha 128.
            if (alphaValue != 0xff)
            {
                currentStyle.BackColor = Color.FromArgb(alphaValue, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(alphaValue, currentStyle.BackFadeColor);
                // Only Full transparency also fades the border and the progress colors; at any
                // other level they stay opaque.
                if (currentStyle.TransparencyLevel == TransparencyLevel.Full)
                {
                    currentStyle.BorderColor = Color.FromArgb(alphaValue, currentStyle.BorderColor);
                    currentStyle.ProgressColor = Color.FromArgb(alphaValue, currentStyle.ProgressColor);
                    currentStyle.ProgressFadeColor = Color.FromArgb(alphaValue, currentStyle.ProgressFadeColor);
                }
            }
        }

        /// <summary>
        /// Baseline used before every theme or user style is applied. ProgressFadeColor is left as
        /// Reset leaves it.
        /// </summary>
        protected override void SetDefaultColorStyle()
        {
            base.SetDefaultColorStyle();
            this.currentProgressColorStyle.BackColor = Color.White;
            this.currentProgressColorStyle.BackFadeColor = Color.White;
            this.currentProgressColorStyle.BorderColor = Color.Gray;
            this.currentProgressColorStyle.ProgressColor = Color.Green;
        }

        protected override void SetVistaColorStyle()
        {
            base.SetVistaColorStyle();
            // Setting a bar image makes DrawProgressValue draw the image instead of the gradient.
            this.currentProgressColorStyle.BarImage = this.GetResource("ProgressVista");
            base.currentColorStyle.BorderColor = Color.FromArgb(0xb2, 0xb2, 0xb2);
        }

        protected override void SetXPColorStyle()
        {
            base.SetXPColorStyle();
            // When the theme name is empty, XP mode falls back to the default colors and sets no
            // bar image.
            if (CommonMethods.xpThemeName == "")
            {
                this.SetDefaultColorStyle();
            }
            else
            {
                string xpColorName = CommonMethods.xpColorName;
                // Chooses the bar image by color scheme name. Any scheme other than the two named
                // here gets the blue image.
                if (xpColorName == "homestead")
                {
                    this.currentProgressColorStyle.BarImage = this.GetResource("ProgressXPOlive");
                }
                else if (xpColorName == "metallic")
                {
                    this.currentProgressColorStyle.BarImage = this.GetResource("ProgressXPSilver");
                }
                else
                {
                    this.currentProgressColorStyle.BarImage = this.GetResource("ProgressXPBlue");
                }
                base.currentColorStyle.BorderColor = Color.FromArgb(0x68, 0x68, 0x68);
            }
        }

        protected override bool ShouldSerializeColorStyle()
        {
            // The designer writes ColorStyle to code only when a style object exists and reports a
            // change.
            return ((this._colorStyle != null) && this._colorStyle.IsStyleChanged());
        }

        protected override void UpdateColorStyle()
        {
            // Both styles are reset and then rebuilt from defaults, so no value from a previous
            // paint remains.
            base.currentColorStyle.Reset();
            this.currentProgressColorStyle.Reset();
            this.SetDefaultColorStyle();
            // With UseTheme on, the theme for the visual style is applied and the user's
            // ColorStyle is not merged at all.
            if (base.UseTheme)
            {
                CommonMethods.GetActiveTheme();
            }
            if (base.UseTheme)
            {
                switch (base.VisualStyle)
                {
                    case VelmeTor.TreeView.Style.VisualStyle.Classic:
                        this.SetClassicColorStyle();
                        break;

                    case VelmeTor.TreeView.Style.VisualStyle.XP:
                        this.SetXPColorStyle();
                        break;

                    case VelmeTor.TreeView.Style.VisualStyle.Vista:
                        this.SetVistaColorStyle();
                        break;
                }
            }
            else
            {
                // The user style is merged into the progress style first, and that result is then
                // merged into the base color style.
                this.SetColorStyle(this.currentProgressColorStyle, this._colorStyle);
                base.SetColorStyle(base.currentColorStyle, this.currentProgressColorStyle);
            }
        }

        /// <summary>
        /// Recreate rebuilds the window handle before the relayout. Update only relayouts and
        /// refreshes the designer, and any other action only relayouts.
        /// </summary>
        protected override void UpdateControlFromStyle(VelmeTor.TreeView.Style.StyleAction action)
        {
            switch (action)
            {
                case VelmeTor.TreeView.Style.StyleAction.Update:
                    this.UpdateLayout();
                    this.UpdateControlInDesigner();
                    return;

                case VelmeTor.TreeView.Style.StyleAction.Recreate:
                    this.RecreateHandle();
                    this.UpdateLayout();
                    this.UpdateControlInDesigner();
                    return;
            }
            this.UpdateLayout();
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            if (base.VisualStyle == VelmeTor.TreeView.Style.VisualStyle.XP)
            {
                // In XP mode the drawing area is inset by 2 pixels on each side. Example: a 100 by
                // 20 area at (0,0) becomes 96 by 16 at (2,2).
                this.clientRect.Inflate(-2, -2);
            }
            base.Invalidate();
        }

        [DefaultValue(10), Description("Determines the size of blocks displayed, in pixels. Used only when ProgressStyle is set to Blocks."), Category("Appearance")]
        public int BlockSize
        {
            get
            {
                return this._blockSize;
            }
            set
            {
                // Repaints only on a real change. Block size and spacing matter only for the
                // Blocks style.
                if (this._blockSize != value)
                {
                    this._blockSize = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance"), Description("Determines the space between blocks, in pixels. Used only when ProgressStyle is set to Blocks."), DefaultValue(2)]
        public int BlockSpacing
        {
            get
            {
                return this._blockSpacing;
            }
            set
            {
                if (this._blockSpacing != value)
                {
                    this._blockSpacing = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Style"), Description("Gets or sets the drawing style of the control.")]
        public VelmeTor.TreeView.Controls.Style.ProgressBarColorStyle ColorStyle
        {
            get
            {
                return this._colorStyle;
            }
            set
            {
                // Unsubscribes from the old style before subscribing to the new one, so only the
                // current style can raise OnStyleChanged. Assigning the same instance again does
                // nothing.
                if (this._colorStyle != value)
                {
                    if (this._colorStyle != null)
                    {
                        this._colorStyle.StyleChanged -= new VelmeTor.TreeView.Style.StyleEventHandler(this.OnStyleChanged);
                    }
                    this._colorStyle = value;
                    if (this._colorStyle != null)
                    {
                        this._colorStyle.StyleChanged += new VelmeTor.TreeView.Style.StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }

        [DefaultValue(100), Description("Gets or sets the maximum value of the range of the control."), Category("Behavior")]
        public int Maximum
        {
            get
            {
                return this._maximum;
            }
            set
            {
                if (this._maximum != value)
                {
                    // Keeps Maximum at or above Minimum. Example: with Minimum 0, setting Maximum
                    // to -10 stores 0.
                    if (value < this._minimum)
                    {
                        value = this._minimum;
                    }
                    this._maximum = value;
                }
            }
        }

        [Category("Behavior"), DefaultValue(0), Description("Gets or sets the minimum value of the range of the control.")]
        public int Minimum
        {
            get
            {
                return this._minimum;
            }
            set
            {
                if (this._minimum != value)
                {
                    // Raising Minimum above Maximum raises Maximum to match. Example: with range
                    // 0..100, setting Minimum to 150 gives a range of 150..150.
                    if (this._maximum < value)
                    {
                        this._maximum = value;
                    }
                    this._minimum = value;
                }
            }
        }

        [DefaultValue(0), Description("Determines whether the progress is displayed horizontally or vertically."), Category("Appearance")]
        public Orientation Orientation
        {
            get
            {
                return this._orientation;
            }
            set
            {
                // Repaints only when the orientation actually changes.
                if (this._orientation != value)
                {
                    this._orientation = value;
                    this.Invalidate();
                }
            }
        }

        [Description("Represents the visual appearance of the ProgressBar."), Category("Appearance"), DefaultValue(1)]
        public ProgressBarStyle ProgressStyle
        {
            get
            {
                return this._progressStyle;
            }
            set
            {
                if (this._progressStyle != value)
                {
                    this._progressStyle = value;
                    // Switching to Marquee starts the timer. Switching away stops it and puts the
                    // segment back at position 0, so the next marquee starts from the left.
                    if (this._progressStyle == ProgressBarStyle.Marquee)
                    {
                        if (!this.marqueeTimer.Enabled)
                        {
                            this.marqueeTimer.Start();
                            this.marqueeTimer.Enabled = true;
                        }
                    }
                    else if (this.marqueeTimer.Enabled)
                    {
                        this.marqueeTimer.Enabled = false;
                        this.marqueeTimer.Stop();
                        this.currentMarqueePos = 0;
                    }
                    this.Invalidate();
                }
            }
        }

        [DefaultValue(10), Description("Gets or sets the amount by which the current position of the progress bar is increased."), Category("Behavior")]
        public int Step
        {
            get
            {
                return this._step;
            }
            set
            {
                // No range check is made; PerformStep adds the step as given, and Value's clamping
                // then applies.
                if (this._step != value)
                {
                    this._step = value;
                }
            }
        }

        [Category("Behavior"), DefaultValue(0), Description("Gets or sets the current position of the progress bar.")]
        public int Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // The value is clamped before the change check. So setting something past a limit
                // while already at that limit is a no-op, and no event fires.
                if (value < this._minimum)
                {
                    value = this._minimum;
                }
                if (value > this._maximum)
                {
                    value = this._maximum;
                }
                // Example with range 0..100: setting 150 stores 100, repaints and raises
                // ValueChanged after the repaint request.
                if (this._value != value)
                {
                    this._value = value;
                    this.Invalidate();
                    this.OnValueChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
