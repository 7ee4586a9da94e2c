using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using VelmeTor.TreeView;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// The base class that provided a skinned user control, 
    /// included drawing styles.
    /// </summary>
    public abstract class CommonControlBase : System.Windows.Forms.Control, System.ComponentModel.ISupportInitialize
    {
        //----------------------------Field Region----------------------------//
        Image _backgroundImage;
        BackgroundImageSpace _backImageSpace = BackgroundImageSpace.Control;
        ControlColorStyle _colorStyle;
        ControlFormatStyle _formatStyle;
        /// <summary>
        /// The initial value must match DefaultValue, or the designer will serialize the property
        /// needlessly.
        /// </summary>
        VisualStyle _visualStyle = VisualStyle.Vista;
        bool _useTheme = false;

        /// <summary>
        /// Nesting counters for SuspendUpdate/ResumeUpdate; zero means not suspended.
        /// </summary>
        protected int allowPaint = 0;
        protected int allowUpdate = 0;

        protected const int contentSpacing = 2;
        /// <summary>
        /// Both rectangles stay Empty until UpdateLayout runs. Background image drawing reads them.
        /// </summary>
        protected Rectangle clientRect = Rectangle.Empty;
        protected Rectangle displayRect = Rectangle.Empty;

        /// <summary>
        /// These working copies are rebuilt from defaults, theme and user style on every update.
        /// Drawing reads these, never the user-set ColorStyle/FormatStyle.
        /// </summary>
        protected ControlColorStyle currentColorStyle;
        protected ControlFormatStyle currentFormatStyle;

        #region Constructor and Destructor

        /// <summary>
        /// Constructs a common control base object.
        /// </summary>
        public CommonControlBase()
            : base()
        {
            this.Initialize();
        }

        #endregion

        #region  Event handling

        /// <summary>
        /// Handles the GotFocus event of the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            // A repaint is needed because border colors depend on focus.
            this.Invalidate();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Handles the LostFocus event of the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            this.Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Handles the StyleChanged event of the control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnStyleChanged(object sender, StyleEventArgs e)
        {
            // Changes from either style object go through the same path as property changes.
            this.UpdateControlFromStyle(e.Action);
        }

        /// <summary>
        /// Should override the dispose to release unused resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The handlers are unhooked so the style objects no longer hold a reference to this
            // control. Removal with a new delegate works because delegates compare by target and
            // method.
            if (_colorStyle != null)
            {
                _colorStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }

            if (_formatStyle != null)
            {
                _formatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Property Region

        /// <summary>
        /// Gets or sets the background image displayed in the control.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("The background image used for the control.")]
        public Image BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set
            {
                // The comparison is by reference, so reassigning the same Image instance does not
                // repaint.
                if (_backgroundImage != value)
                {
                    _backgroundImage = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the space, where background image inside, will layout.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BackgroundImageSpace.Control)]
        [Description("Gets or sets the space at which background image will be drawn.")]
        public BackgroundImageSpace BackgroundImageSpace
        {
            get
            {
                return _backImageSpace;
            }
            set
            {
                if (_backImageSpace != value)
                {
                    _backImageSpace = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawing style of the control.
        /// </summary>
        [Category("Style")]
        [Description("Gets or sets the drawing style of the control.")]
        public ControlColorStyle ColorStyle
        {
            get
            {
                return _colorStyle;
            }
            set
            {
                // Null is ignored and the old style kept. Assigning a style hooks its events but
                // does not itself relayout or repaint.
                if (value != null && _colorStyle != value)
                {
                    if (_colorStyle != null)
                    {
                        // The handler is unhooked from the old style so its later changes no
                        // longer reach this control.
                        _colorStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }

                    _colorStyle = value;
                    if (_colorStyle != null)
                    {
                        _colorStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the format style of the control.
        /// </summary>
        [Category("Style")]
        [Description("Gets or sets the format style of the control.")]
        public ControlFormatStyle FormatStyle
        {
            get
            {
                return _formatStyle;
            }
            set
            {
                // As with ColorStyle, null is ignored and the previous style stays hooked.
                if (value != null && _formatStyle != value)
                {
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged -= new StyleEventHandler(this.OnStyleChanged);
                    }

                    _formatStyle = value;
                    if (_formatStyle != null)
                    {
                        _formatStyle.StyleChanged += new StyleEventHandler(this.OnStyleChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control will draw its background according to the current visual style.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Determines whether the control will render according to current system theme and color scheme.")]
        public virtual bool UseTheme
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

                    // Theme changes only repaint. The next paint is expected to rebuild the color
                    // style.
                    this.UpdateControlFromStyle(StyleAction.Repaint);
                }
            }
        }

        /// <summary>
        /// Gets or sets an enumeration that determines the renderer of the control.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets an enumeration that determines the renderer of the control.")]
        [DefaultValue(VisualStyle.Vista)]
        public virtual VisualStyle VisualStyle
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

                    this.UpdateControlFromStyle(StyleAction.Repaint);
                }
            }
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Prepares the control to be initialized.
        /// </summary>
        public virtual void BeginInit()
        {
        }

        /// <summary>
        /// Marks the control as initialized.
        /// </summary>
        public virtual void EndInit()
        {
            // Layout runs once, after the designer has set all properties.
            this.UpdateLayout();
        }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Draws the background image of the control, according to the background image's layout.
        /// </summary>
        /// <param name="g">The graphics used to paint.</param>
        protected void DrawBackgroundImage(Graphics g)
        {
            // Nothing is drawn without an image or when the layout is None. BackgroundImageLayout
            // is the base Control property.
            if (this.BackgroundImage == null ||
                    this.BackgroundImageLayout == ImageLayout.None)
            {
                return;
            }

            Rectangle drawRect = displayRect;
            // Client space draws inside the inset client rectangle instead of the whole control.
            if (_backImageSpace == BackgroundImageSpace.Client)
            {
                drawRect = clientRect;
            }

            Rectangle boundRect = drawRect;
            // Shrinking by one pixel keeps the clip path's right and bottom edges on the same
            // pixels as the border, which is drawn on a rectangle shrunk the same way. For
            // example, 100x50 becomes 99x49.
            boundRect.Width--;
            boundRect.Height--;

            //note: graphics clipping
            GraphicsPath clipPath = CommonMethods.GetDrawingPath((RectangleF)boundRect, this.currentFormatStyle.BorderCornerShape, this.currentFormatStyle.BorderCornerRadius);
            // SetClip builds the clip region from the path, so the path can be disposed right
            // after.
            g.SetClip(clipPath);
            clipPath.Dispose();

            //note: using color matrix to make the background image transparent
            ImageAttributes imageAttributes = new ImageAttributes();
            // The image's alpha follows the color style's Transparency, applied through a color
            // matrix.
            imageAttributes.SetColorMatrix(CommonMethods.MakeTransparentImage(CommonMethods.GetAlphaValue(currentColorStyle.Transparency)));

            switch (this.BackgroundImageLayout)
            {
                case ImageLayout.Tile:
                    // A TextureBrush tiles from the graphics origin, not from drawRect, so the
                    // tiles line up with the control's origin.
                    TextureBrush textureBrush = new TextureBrush(this.BackgroundImage, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), imageAttributes);
                    textureBrush.WrapMode = WrapMode.Tile;
                    g.FillRectangle(textureBrush, drawRect);
                    textureBrush.Dispose();
                    break;
                case ImageLayout.Center:
                    // The offset goes negative when the image is larger than the area. For
                    // example, a width of 100 and an image width of 140 give X - 20, and the clip
                    // trims the overflow.
                    g.DrawImage(this.BackgroundImage,
                        new Rectangle(drawRect.X + (drawRect.Width - BackgroundImage.Width) / 2,
                        drawRect.Y + (drawRect.Height - BackgroundImage.Height) / 2,
                        BackgroundImage.Width,
                        BackgroundImage.Height), 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAttributes);
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(this.BackgroundImage, drawRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAttributes);
                    break;
                case ImageLayout.Zoom:
                    float ratio = 1.0f;
                    // Zoom compares aspect ratios by cross-multiplying in long, so large sizes
                    // cannot overflow int. If the area is relatively wider than the image, height
                    // limits the scale. For example, a 200x100 area and a 50x50 image give 10000
                    // >= 5000, so ratio = 2 and the image is drawn 100x100 at X + 50.
                    if ((long)drawRect.Width * BackgroundImage.Height >= (long)drawRect.Height * BackgroundImage.Width)
                    {
                        ratio = (float)drawRect.Height / (float)BackgroundImage.Height;
                    }
                    else
                    {
                        ratio = (float)drawRect.Width / (float)BackgroundImage.Width;
                    }
                    g.DrawImage(this.BackgroundImage,
                        new Rectangle(drawRect.X + (drawRect.Width - (int)(BackgroundImage.Width * ratio)) / 2,
                        drawRect.Y + (drawRect.Height - (int)(BackgroundImage.Height * ratio)) / 2,
                        (int)(BackgroundImage.Width * ratio),
                        (int)(BackgroundImage.Height * ratio)),
                        0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAttributes);
                    break;
            }

            imageAttributes.Dispose();
            // The clip is cleared so later drawing, such as the border, is not cut to the rounded
            // shape.
            g.ResetClip();
        }

        /// <summary>
        /// Draws the background of the control.
        /// </summary>
        /// <param name="g">The graphics used to paint.</param>
        protected virtual void DrawControlBackground(Graphics g)
        {
            //note: rectangle offset
            Rectangle rect = this.ClientRectangle;
            // The outline rectangle is one pixel smaller than the client area. fillRect is then
            // grown by one on every side. For example, a 100x50 client gives rect (0,0,99,49) and
            // fillRect (-1,-1,101,51).
            rect.Width--;
            rect.Height--;
            Rectangle fillRect = rect;
            fillRect.Inflate(1, 1);

            Brush brush = CommonMethods.GetDrawingBrush(fillRect, this.currentColorStyle.BackColor, this.currentColorStyle.BackFadeColor, this.currentColorStyle.FillStyle);
            CommonMethods.DrawBackground(g, rect, brush, this.currentFormatStyle.BorderCornerShape, this.currentFormatStyle.BorderCornerRadius, null);
            brush.Dispose();

            // The image is drawn after the fill so it sits on top of the background.
            this.DrawBackgroundImage(g);
        }

        /// <summary>
        /// Draws the border of the control.
        /// </summary>
        /// <param name="g">The graphics used to paint.</param>
        protected virtual void DrawControlBorder(Graphics g)
        {
            this.DrawControlBorder(g, false);
        }

        /// <summary>
        /// Draws the border of the control, in addition, applying a special style if required.
        /// </summary>
        /// <param name="g">The graphics used to paint.</param>
        /// <param name="applyVistaStyle">Whether apply the special style.</param>
        protected virtual void DrawControlBorder(Graphics g, bool applyVistaStyle)
        {
            //note: rectangle offset
            Rectangle rect = this.ClientRectangle;
            rect.Width--;
            rect.Height--;

            CommonMethods.DrawBorder(g, rect, this.currentFormatStyle.BorderCornerShape, this.currentFormatStyle.BorderVisibility, this.currentFormatStyle.BorderLineStyle, this.currentFormatStyle.BorderCornerRadius, this.currentColorStyle.BorderColor, null);

            // The extra top edge is drawn only when the caller asks for it and the theme is on in
            // Vista mode. Its color switches on focus.
            if (applyVistaStyle && this.UseTheme && this.VisualStyle == VisualStyle.Vista)
            {
                if (this.IsControlFocused())
                {
                    CommonMethods.DrawBorder(g, rect, this.currentFormatStyle.BorderCornerShape, BorderVisibility.Top, this.currentFormatStyle.BorderLineStyle, this.currentFormatStyle.BorderCornerRadius, Color.FromArgb(61, 123, 173), null);
                }
                else
                {
                    CommonMethods.DrawBorder(g, rect, this.currentFormatStyle.BorderCornerShape, BorderVisibility.Top, this.currentFormatStyle.BorderLineStyle, this.currentFormatStyle.BorderCornerRadius, Color.FromArgb(171, 173, 179), null);
                }
            }
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// Returns the size of the text measured as ControlBase does; lines limits the number of
        /// lines measured (0 measures every line).
        /// </summary>
        protected static SizeF GetTextSize(Graphics g, string text, Font formatFont, int lines)
        {
            // The measuring is left to ControlBase. A lines value of 0 measures every line.
            return ControlBase.GetTextSize(g, text, formatFont, lines);
        }

        /// <summary>
        /// Returns the size of every line of the text.
        /// </summary>
        protected static SizeF GetTextSize(Graphics g, string text, Font formatFont)
        {
            return ControlBase.GetTextSize(g, text, formatFont, 0);
        }

        /// <summary>
        /// Updates the layout of control and suspend performing update.
        /// </summary>
        public virtual void SuspendUpdate()
        {
            this.SuspendUpdate(true);
        }

        /// <summary>
        /// Updates the layout of control and suspend performing update.
        /// </summary>
        /// <param name="includeDrawing">Indicates that whether to suspend updating the drawing.</param>
        public virtual void SuspendUpdate(bool includeDrawing)
        {
            // With includeDrawing false, only allowUpdate is counted. The matching ResumeUpdate
            // must pass the same flag or the paint count drifts.
            if(includeDrawing) this.allowPaint++;
            this.allowUpdate++;            
        }

        /// <summary>
        /// Resumes the update of control. When all suspend activities are finished, aplay updating the control's layout.
        /// </summary>
        public virtual void ResumeUpdate()
        {
            this.ResumeUpdate(true);
        }

        /// <summary>
        /// Resumes the update of control. When all suspend activities are finished, aplay updating the control's layout.
        /// </summary>
        /// <param name="includeDrawing">Indicates that whether to resume updating the drawing.</param>
        public virtual void ResumeUpdate(bool includeDrawing)
        {
            if(includeDrawing)
            {
                this.allowPaint--;
                // The counters are clamped at zero, so an extra Resume without a matching Suspend
                // cannot leave them negative. A negative count would block the next layout.
                if (this.allowPaint < 0) this.allowPaint = 0;
            }

            this.allowUpdate--;
            if (this.allowUpdate < 0) this.allowUpdate = 0;
            // Layout runs only when the outermost Resume brings the count back to zero, so nested
            // Suspend/Resume pairs lay out once.
            if (this.allowUpdate == 0)
            {
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Gets the client rectangle of the control.
        /// </summary>
        /// <returns></returns>
        public virtual Rectangle GetClientRect()
        {
            return this.clientRect;
        }

        /// <summary>
        /// Gets the display rectangle of the control.
        /// </summary>
        /// <returns></returns>
        public virtual Rectangle GetDisplayRect()
        {
            return this.displayRect;
        }

        /// <summary>
        /// Gets the current color style according to whether this control uses theme.
        /// </summary>
        /// <returns>Returns the current color style.</returns>
        public ControlColorStyle GetCurrentColorStyle()
        {
            // Every call rebuilds currentColorStyle from scratch.
            this.UpdateColorStyle();
            return this.currentColorStyle;
        }

        /// <summary>
        /// Gets the current format style the previousely set one or the default one.
        /// </summary>
        /// <returns>Returns the current format style.</returns>
        public ControlFormatStyle GetCurrentFormatStyle()
        {
            // Every call rebuilds currentFormatStyle from scratch.
            this.UpdateFormatStyle();
            return this.currentFormatStyle;
        }

        /// <summary>
        /// Gets the horizontal alignment matching a content alignment.
        /// </summary>
        /// <param name="align">The content alignment to convert.</param>
        /// <returns>Returns the matching horizontal alignment.</returns>
        protected HorizontalAlignment GetHorizontalAlignment(ContentAlignment align)
        {
            // Left is returned for every left alignment and any other value.
            switch (align)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return HorizontalAlignment.Center;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Gets a bundled image resource by its name.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <returns>Returns the image, or null if the name is unknown.</returns>
        protected Bitmap GetResource(string resourceName)
        {
            // An unknown name returns null, so callers must check the result.
            switch (resourceName)
            {
                case "CheckSelectedVista":
                    return Resources.Check_Selected_W6;
                case "CheckIndeterminateVista":
                    return Resources.Check_Indeterminate_W6;
                case "CheckNormalVista":
                    return Resources.Check_Normal_W6;
                case "ProgressXPBlue":
                    return Resources.Progress_XP_Blue;
                case "ProgressXPOlive":
                    return Resources.Progress_XP_Olive;
                case "ProgressXPSilver":
                    return Resources.Progress_XP_Silver;
                case "ProgressVista":
                    return Resources.Progress_W6;
                case "ItemVistaDeselected":
                    return Resources.item_vista_deselected;
                case "ItemVistaHovered":
                    return Resources.item_vista_hovered;
                case "ItemVistaHoverSelected":
                    return Resources.item_vista_hoversel;
                case "ItemVistaSelected":
                    return Resources.item_vista_selected;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Updates the layout of control.
        /// </summary>
        public virtual void UpdateLayout()
        {
            // The format style is rebuilt first because the client rectangle depends on its corner
            // shape and radius.
            this.UpdateFormatStyle();

            this.displayRect = ClientRectangle;
            clientRect = this.displayRect;
            // Square corners get a fixed inset of contentSpacing. Rounded corners get half the
            // radius, using integer division that truncates. For example, a 100x50 control gives
            // (2,2,96,46) when squared, or (5,5,90,40) with radius 10; a radius of 3 gives an
            // inset of 1.
            if (this.currentFormatStyle.BorderCornerShape.IsAllSquared)
            {
                this.clientRect.Inflate(-contentSpacing, -contentSpacing);
            }
            else
            {
                this.clientRect.Inflate(-currentFormatStyle.BorderCornerRadius / 2, -currentFormatStyle.BorderCornerRadius / 2);
            }
        }

        /// <summary>
        /// Determines whether the control has focused.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsControlFocused()
        {
            bool isFocused = this.Focused;

            return isFocused;
        }

        /// <summary>
        /// Applies the changes to the control.
        /// </summary>
        /// <param name="action">The enumeration indicates which change has made to the control.</param>
        protected virtual void UpdateControlFromStyle(StyleAction action)
        {
            switch (action)
            {
                case StyleAction.Recreate:
                    // The handle is recreated only in the designer. At runtime a Recreate acts
                    // like Update.
                    if (this.DesignMode)
                    {
                        this.RecreateHandle();
                    }
                    this.UpdateLayout();
                    this.UpdateControlInDesigner();
                    break;
                case StyleAction.Update:
                    this.UpdateLayout();
                    this.UpdateControlInDesigner();
                    break;
                // Repaint and any other action only invalidate and do no layout.
                default:
                    this.Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Updates the control in the designer.
        /// </summary>
        protected void UpdateControlInDesigner()
        {
            // This notifies the designer that the control changed, so it refreshes and
            // reserializes. It does nothing at runtime.
            if (DesignMode)
            {
                IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                componentChangeService.OnComponentChanged(this, null, null, null);
            }
        }

        /// <summary>
        /// Selects the control in the designer.
        /// </summary>
        protected void SelectControl()
        {
            if (DesignMode)
            {
                ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
                // SetSelectedComponents takes a collection, so the control is wrapped in a
                // one-item list.
                ArrayList selectedCollection = new ArrayList();
                selectedCollection.Add(this);
                selectionService.SetSelectedComponents(selectedCollection);
            }
        }

        #region Updating Style Methods

        /// <summary>
        /// Sets the classic color style to the current style.
        /// </summary>
        protected virtual void SetClassicColorStyle() //classic mode
        {
            currentColorStyle.BackColor = SystemColors.Window;
            currentColorStyle.BackFadeColor = SystemColors.Window;
            currentColorStyle.BorderColor = SystemColors.WindowFrame;
            currentColorStyle.FocusFrameColor = SystemColors.ControlLightLight;
            currentColorStyle.TextColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Sets the color style to a specified style.
        /// </summary>
        /// <param name="currentStyle">The target color style object need to be set.</param>
        /// <param name="cStyle">The color style used to apply.</param>
        protected void SetColorStyle(BackgroundStyle currentStyle, BackgroundStyle cStyle)
        {
            // A user property is copied only when it differs from its "not set" marker: an empty
            // color, BackwardVertical fill, or zero transparency or level. A user style that holds
            // a marker value keeps whatever currentStyle already has.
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

                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }

                if (cStyle.Transparency != 0)
                {
                    currentStyle.Transparency = cStyle.Transparency;
                }

                if (cStyle.TransparencyLevel != 0)
                {
                    currentStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
            }

            // Alpha is applied after the merge and even when cStyle is null. An alpha of 255 means
            // opaque, so the colors are left untouched.
            int a = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            if (a != 255)
            {
                currentStyle.BackColor = Color.FromArgb(a, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(a, currentStyle.BackFadeColor);
            }
        }

        /// <summary>
        /// Sets the color style to a specified style.
        /// </summary>
        /// <param name="currentStyle">The target color style object need to be set.</param>
        /// <param name="cStyle">The color style used to apply.</param>
        protected void SetColorStyle(ControlColorStyle currentStyle, ControlColorStyle cStyle)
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

                if (cStyle.BackImage != null)
                {
                    currentStyle.BackImage = cStyle.BackImage;
                }

                if (!cStyle.BorderColor.IsEmpty)
                {
                    currentStyle.BorderColor = cStyle.BorderColor;
                }

                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }

                if (!cStyle.FocusFrameColor.IsEmpty)
                {
                    currentStyle.FocusFrameColor = cStyle.FocusFrameColor;
                }

                if (!cStyle.TextColor.IsEmpty)
                {
                    currentStyle.TextColor = cStyle.TextColor;
                }

                if (!cStyle.TextShadowColor.IsEmpty)
                {
                    currentStyle.TextShadowColor = cStyle.TextShadowColor;
                }

                if (cStyle.Transparency != 0)
                {
                    currentStyle.Transparency = cStyle.Transparency;
                }

                if (cStyle.TransparencyLevel != 0)
                {
                    currentStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
            }

            int a = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            if (a != 255)
            {
                currentStyle.BackColor = Color.FromArgb(a, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(a, currentStyle.BackFadeColor);

                // With Full transparency, border, focus frame, text and text shadow colors fade
                // with the background. Otherwise only the two back colors fade.
                if (currentStyle.TransparencyLevel == TransparencyLevel.Full)
                {
                    currentStyle.BorderColor = Color.FromArgb(a, currentStyle.BorderColor);
                    currentStyle.FocusFrameColor = Color.FromArgb(a, currentStyle.FocusFrameColor);
                    currentStyle.TextColor = Color.FromArgb(a, currentStyle.TextColor);
                    currentStyle.TextShadowColor = Color.FromArgb(a, currentStyle.TextShadowColor);
                }
            }
        }

        /// <summary>
        /// Sets the default color style to the current style.
        /// </summary>
        protected virtual void SetDefaultColorStyle() //default mode
        {
            // These are the base colors that every theme branch starts from before overriding
            // parts.
            currentColorStyle.BackColor = Color.White;
            currentColorStyle.BackFadeColor = Color.White;
            currentColorStyle.BorderColor = Color.FromArgb(206, 206, 206);
            currentColorStyle.FocusFrameColor = Color.Gray;
            currentColorStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Sets the default format style to the current style.
        /// </summary>
        protected virtual void SetDefaultFormatStyle()
        {
        }

        /// <summary>
        /// Sets the format style to a specified style.
        /// </summary>
        /// <param name="currentStyle">The target format style object need to be set.</param>
        /// <param name="fStyle">The format style used to apply.</param>
        protected void SetFormatStyle(ControlFormatStyle currentStyle, ControlFormatStyle fStyle)
        {
            if (fStyle != null)
            {
                // Each check below treats one value as "not set" and copies the rest: radius 3,
                // Solid lines, All borders, MiddleLeft, SystemDefault and the 8pt Microsoft Sans
                // Serif font. Choosing one of those values in the user style therefore leaves the
                // current value in place.
                if (fStyle.BorderCornerRadius != 3)
                {
                    currentStyle.BorderCornerRadius = fStyle.BorderCornerRadius;
                }

                // The corners are copied one by one only when the user style reports a changed
                // corner shape.
                if (fStyle.BorderCornerShape.IsBorderChanged())
                {
                    currentStyle.BorderCornerShape.SetCornerShape(fStyle.BorderCornerShape.TopLeft,
                        fStyle.BorderCornerShape.TopRight, fStyle.BorderCornerShape.BottomLeft,
                        fStyle.BorderCornerShape.BottomRight);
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
                    // The font is taken only when its name or size differs from the 8pt Microsoft
                    // Sans Serif.
                    if (fStyle.Font.Name != "Microsoft Sans Serif" ||
                        fStyle.Font.Size != 8.0f)
                    {
                        currentStyle.Font = fStyle.Font;
                    }
                }

                if (fStyle.TextAlign != ContentAlignment.MiddleLeft)
                {
                    currentStyle.TextAlign = fStyle.TextAlign;
                }

                if (fStyle.TextRendering != TextRenderingHint.SystemDefault)
                {
                    currentStyle.TextRendering = fStyle.TextRendering;
                }
            }
        }

        /// <summary>
        /// Sets the Vista visual color style to the current style.
        /// </summary>
        protected virtual void SetVistaColorStyle()
        {
            // The border color depends on focus. That is why focus changes invalidate the control.
            if (IsControlFocused())
            {
                currentColorStyle.BorderColor = Color.FromArgb(181, 207, 231);
            }
            else
            {
                currentColorStyle.BorderColor = Color.FromArgb(226, 227, 234);
            }
            currentColorStyle.FocusFrameColor = Color.Gray;
        }

        /// <summary>
        /// Sets the XP visual color style to the current style.
        /// </summary>
        protected virtual void SetXPColorStyle()
        {
            // A disabled control gets fixed grey colors regardless of the XP color scheme.
            if (!this.Enabled)
            {
                currentColorStyle.BackColor = Color.White;
                currentColorStyle.BackFadeColor = Color.White;
                currentColorStyle.BorderColor = Color.FromArgb(206, 206, 206);
                currentColorStyle.FocusFrameColor = Color.Gray;
                currentColorStyle.TextColor = Color.Gray;
            }
            else
            {
                // An empty theme name gives the plain default colors. Otherwise the border color
                // follows the XP color name.
                if (CommonMethods.xpThemeName == "")
                {
                    this.SetDefaultColorStyle();
                }
                else
                {
                    switch (CommonMethods.xpColorName)
                    {
                        case "homestead":
                            currentColorStyle.BorderColor = Color.FromArgb(164, 185, 127);
                            break;
                        default:
                            currentColorStyle.BorderColor = Color.FromArgb(127, 157, 185);
                            break;
                    }
                    currentColorStyle.FocusFrameColor = Color.Black;
                }
            }
        }

        #endregion

        #region Serializing Methods

        /// <summary>
        /// Determines whether the color style has changed and need to be serialized.
        /// </summary>
        /// <returns>Returns true if user has defined the style; otherwise, false.</returns>
        protected virtual bool ShouldSerializeColorStyle()
        {
            // Only a style the user changed is written by the designer.
            if (_colorStyle != null)
            {
                return _colorStyle.IsStyleChanged();
            }
            return false;
        }

        /// <summary>
        /// Determines whether the format style has changed and need to be serialized.
        /// </summary>
        /// <returns>Returns true if user has defined the style; otherwise, false.</returns>
        protected virtual bool ShouldSerializeFormatStyle()
        {
            if (_formatStyle != null)
            {
                return _formatStyle.IsStyleChanged();
            }
            return false;
        }

        /// <summary>
        /// Resets the color style to the default one.
        /// </summary>
        protected virtual void ResetColorStyle()
        {
            // The color reset only repaints. The format reset needs a layout because insets depend
            // on corner shape and radius.
            ColorStyle.Reset();
            UpdateControlFromStyle(StyleAction.Repaint);
        }

        /// <summary>
        /// Resets the format style to the default one.
        /// </summary>
        protected virtual void ResetFormatStyle()
        {
            FormatStyle.Reset();
            UpdateControlFromStyle(StyleAction.Update);
        }

        #endregion

        #region Initialization and Finalization Methods

        /// <summary>
        /// Initialize the control with common start up methods.
        /// </summary>
        private void Initialize()
        {
            this.InitializeComponent();

            // These styles make the control paint itself fully in WM_PAINT into a back buffer.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // SupportsTransparentBackColor must be set before BackColor becomes Transparent;
            // Control rejects a transparent back color without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;

            // Both the working copies and the user styles are created here. Together with the
            // setters ignoring null, this keeps ColorStyle and FormatStyle non-null after
            // construction.
            this.currentColorStyle = new ControlColorStyle();
            ColorStyle = new ControlColorStyle();

            this.currentFormatStyle = new ControlFormatStyle();
            FormatStyle = new ControlFormatStyle();
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Updates current color style.
        /// </summary>
        protected virtual void UpdateColorStyle()
        {
            // The copy is reset and defaults are reapplied, so values from an earlier theme or
            // style do not carry over.
            this.currentColorStyle.Reset();

            SetDefaultColorStyle();

            // With the theme on, the user's ColorStyle is ignored entirely. With it off, the user
            // style is merged over the defaults.
            if (this._useTheme)
            {
                // This is called before the switch, ahead of SetXPColorStyle reading
                // CommonMethods' theme name and color name fields.
                CommonMethods.GetActiveTheme();

                switch (this._visualStyle)
                {
                    case VisualStyle.Classic:
                        SetClassicColorStyle();
                        break;
                    case VisualStyle.XP:
                        SetXPColorStyle();
                        break;
                    case VisualStyle.Vista:
                        SetVistaColorStyle();
                        break;
                }
            }
            else
            {
                SetColorStyle(currentColorStyle, this._colorStyle);
            }
        }

        /// <summary>
        /// Updates current format style.
        /// </summary>
        protected virtual void UpdateFormatStyle()
        {
            // Reset, then subclass defaults, then the user style, so user values win over
            // defaults.
            this.currentFormatStyle.Reset();

            SetDefaultFormatStyle();

            SetFormatStyle(currentFormatStyle, this._formatStyle);
        }

        #endregion

        #endregion
    }
}
