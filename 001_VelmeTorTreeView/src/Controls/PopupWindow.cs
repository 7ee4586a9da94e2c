/*
 * A drop-down that hosts one control through a ToolStripControlHost and paints its own background
 * and border from color and format styles. On every paint, UpdateColorStyle and UpdateFormatStyle
 * rebuild currentColorStyle and currentFormatStyle in layers: a reset, then defaults, then either
 * theme colors or the user's style objects. The corner shape is then forced to squared before
 * drawing. Style objects raise StyleChanged, which UpdateControlFromStyle turns into a handle
 * recreation, a re-layout or a repaint. On close, the content's Text is kept as Value, and keys
 * other than Escape are left to the focused content.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls {
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class PopupWindow : ToolStripDropDown {
        /// <summary>
        /// User color overrides; stays null until the ColorStyle getter creates one or a non-null
        /// style is assigned.
        /// </summary>
        private ControlColorStyle _colorStyle;
        private Control _content;
        private ControlFormatStyle _formatStyle;
        private Boolean _useTheme;
        private Object _value;
        private VisualStyle _visualStyle = VisualStyle.Vista;
        
        /// <summary>
        /// Inner area worked out by UpdateLayout, inset from displayRect, which holds the full
        /// ClientRectangle.
        /// </summary>
        protected Rectangle clientRect = new Rectangle(0,0,0,0);
        /// <summary>
        /// Effective styles actually used for drawing; rebuilt from scratch on each paint, so edits
        /// made to them directly do not last.
        /// </summary>
        protected ControlColorStyle currentColorStyle;
        protected ControlFormatStyle currentFormatStyle;
        protected Rectangle displayRect = new Rectangle(0,0,0,0);
        
        private ToolStripControlHost host;

       
        #region ----------------------------------------Constructors----------------------------------------
        public PopupWindow(Control content) {

            Initialize(content, null, null);
        }

        public PopupWindow(Control content, ControlColorStyle cStyle, ControlFormatStyle fStyle) {

            Initialize(content, cStyle, fStyle);
        }

       

        #endregion


        #region ----------------------------------------Methods----------------------------------------
        /// <summary>
        /// Width and height shrink by one so the right and bottom edges fall inside the control.
        /// The brush rectangle is grown by one on every side so a gradient covers the whole shape:
        /// for a 100x50 client area the shape is 0,0,99,49 and the brush spans -1,-1,101,51. The
        /// brush is created here and disposed once drawing ends.
        /// </summary>
        protected void DrawControlBackground(Graphics g) {
           
            Rectangle adjRectangle = ClientRectangle;
            adjRectangle.Width--;
            adjRectangle.Height--;
            Rectangle fillRectangle = adjRectangle;
            fillRectangle.Inflate(1,1);
            Brush br = CommonMethods.GetDrawingBrush(fillRectangle, currentColorStyle.BackColor, currentColorStyle.BackFadeColor,
                currentColorStyle.FillStyle);

            CommonMethods.DrawBackground(g, adjRectangle, br, currentFormatStyle.BorderCornerShape, currentFormatStyle.BorderCornerRadius,
                null);

            br.Dispose();
        }

       

        /// <summary>
        /// Uses the same one-pixel shrink as the background so the border lines up with the filled
        /// shape.
        /// </summary>
        protected void DrawControlBorder(Graphics g) {
            Rectangle adjRectangle = ClientRectangle;
            adjRectangle.Width--;
            adjRectangle.Height--;
            CommonMethods.DrawBorder(g, adjRectangle, currentFormatStyle.BorderCornerShape, currentFormatStyle.BorderVisibility,
                currentFormatStyle.BorderLineStyle, currentFormatStyle.BorderCornerRadius, currentColorStyle.BorderColor,
                null);
        }

       
        #region Miscellaneous Methods

        /// <summary>
        /// The ColorStyle and FormatStyle setters ignore null, so a null cStyle leaves _colorStyle
        /// null. A null fStyle is replaced by a fresh ControlFormatStyle, so _formatStyle is set
        /// and subscribed once construction ends.
        /// </summary>
        private void Initialize(Control content, ControlColorStyle cStyle, ControlFormatStyle fStyle) {
            host = new ToolStripControlHost(content);
            // A transparent back color lets the painted rounded background show instead of a solid
            // fill.
            BackColor = Color.Transparent;
            // With no padding or margin on the host, the content sits directly against the
            // drop-down's edges.
            host.Padding = host.Margin = Padding.Empty;

            currentColorStyle = new ControlColorStyle();
            currentFormatStyle = new ControlFormatStyle();
         
            ColorStyle = cStyle;
            FormatStyle = fStyle;

            currentFormatStyle = new ControlFormatStyle();
            FormatStyle = fStyle ?? new ControlFormatStyle();
            _content = content;

            Items.Add(host);
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e) {
            // Read before the base close runs, so Value holds the content's text as it was at the
            // moment of closing.
            _value = _content.Text;

            // Mono hands the keyboard back only when a drop-down is dismissed by a click outside,
            // not when it is closed in code, and would keep every key of the form.
            PropertyInfo keyboardActive = typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.Instance | BindingFlags.NonPublic);
            // The property is looked up by reflection, so a runtime without it yields null and the
            // reset is skipped.
            if(keyboardActive != null)
                keyboardActive.SetValue(this, false, null);

            base.OnClosed(e);
        }

        /// <summary>
        /// Rebuilding both styles here means any change to the style objects, UseTheme or
        /// VisualStyle shows on the next paint. The squared corners are set after the rebuild, so
        /// they override any shape from FormatStyle for drawing. UpdateLayout does not do this,
        /// because it rebuilds the format style itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            UpdateColorStyle();
            UpdateFormatStyle();

            currentFormatStyle.BorderCornerShape.SetCornerShape(CornerShape.Squared);

            DrawControlBackground(e.Graphics);
            DrawControlBorder(e.Graphics);
        }

        /// <summary>
        /// Handler attached to both the color and the format style objects by their property
        /// setters and getters.
        /// </summary>
        protected void OnStyleChanged(object sender, StyleEventArgs e) {
            UpdateControlFromStyle(e.Action);
        }

        /// <summary>
        /// Keys other than Escape go on to the focused content, as they do on Windows; Mono hands
        /// them to the drop-down first, whose item navigation would swallow them.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            // Returning false marks the key as unhandled, so it continues to the content. Escape,
            // and any key while focus is outside the content, takes the base path instead.
            if(keyData != Keys.Escape && _content.ContainsFocus)
                return false;

            return base.ProcessDialogKey(keyData);
        }

        protected virtual void SetClassicColorStyle() {

            currentColorStyle.BackColor = SystemColors.Window;
            currentColorStyle.BackFadeColor = SystemColors.Window;
            currentColorStyle.BorderColor = SystemColors.WindowFrame;
            currentColorStyle.FocusFrameColor = SystemColors.ControlLightLight;
            currentColorStyle.TextColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Merges overrides onto currentStyle. Each property is copied only when it differs from
        /// its unset marker: an empty color, a null image, BackwardVertical fill, zero transparency
        /// or Partial level. A value equal to its marker therefore keeps whatever the defaults
        /// already put there.
        /// </summary>
        protected void SetColorStyle(ControlColorStyle currentStyle, ControlColorStyle cStyle) {
            if (cStyle != null) {
                if (!cStyle.BackColor.IsEmpty) {
                    currentStyle.BackColor = cStyle.BackColor;
                }
                if (!cStyle.BackFadeColor.IsEmpty) {
                    currentStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BackImage != null) {
                    currentStyle.BackImage = cStyle.BackImage;
                }
                if (!cStyle.BorderColor.IsEmpty) {
                    currentStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical) {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }
                if (!cStyle.FocusFrameColor.IsEmpty) {
                    currentStyle.FocusFrameColor = cStyle.FocusFrameColor;
                }
                if (!cStyle.TextColor.IsEmpty) {
                    currentStyle.TextColor = cStyle.TextColor;
                }
                if (!cStyle.TextShadowColor.IsEmpty) {
                    currentStyle.TextShadowColor = cStyle.TextShadowColor;
                }
                if (cStyle.Transparency != 0) {
                    currentStyle.Transparency = cStyle.Transparency;
                }
                if (cStyle.TransparencyLevel != TransparencyLevel.Partial) {
                    currentStyle.TransparencyLevel = cStyle.TransparencyLevel;
                }
            }

            // Alpha is applied even when cStyle is null, using the transparency already in
            // currentStyle. At 255 no color is touched. Otherwise the back colors always get the
            // alpha, and Full level also gives it to the border, focus, text and shadow colors.
            Int32 alpha = CommonMethods.GetAlphaValue(currentStyle.Transparency);
            
            if (alpha != 255) {
                currentStyle.BackColor = Color.FromArgb(alpha, currentStyle.BackColor);
                currentStyle.BackFadeColor = Color.FromArgb(alpha, currentStyle.BackFadeColor);
                
                if(currentStyle.TransparencyLevel == TransparencyLevel.Full) {
                    currentStyle.BorderColor = Color.FromArgb(alpha, currentStyle.BorderColor);
                    currentStyle.FocusFrameColor = Color.FromArgb(alpha, currentStyle.FocusFrameColor);
                    currentStyle.TextColor = Color.FromArgb(alpha, currentStyle.TextColor);
                    currentStyle.TextShadowColor = Color.FromArgb(alpha, currentStyle.TextShadowColor);
                }
            }

            

        }

        /// <summary>
        /// Base layer that UpdateColorStyle lays down after each reset, before theme or user
        /// overrides.
        /// </summary>
        protected virtual void SetDefaultColorStyle() {

            currentColorStyle.BackColor = Color.White;
            currentColorStyle.BackFadeColor = Color.White;
            currentColorStyle.BorderColor = Color.FromArgb(206, 206, 206);
            currentColorStyle.FocusFrameColor = Color.Gray;
            currentColorStyle.TextColor = Color.Black;
        }

        /// <summary>
        /// Defaults applied before the FormatStyle merge; note that 7 differs from the radius
        /// marker 3 used in SetFormatStyle.
        /// </summary>
        protected virtual void SetDefaultFormatStyle() {
            currentFormatStyle.BorderCornerRadius = 7;
            currentFormatStyle.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Same marker scheme as SetColorStyle. Because SetDefaultFormatStyle has already set
        /// radius 7, a FormatStyle radius of 3 counts as unset and the effective radius stays 7,
        /// while a radius of 5 replaces it.
        /// </summary>
        protected void SetFormatStyle(ControlFormatStyle currentStyle, ControlFormatStyle fStyle) {
            if(fStyle != null) {
                if(fStyle.BorderCornerRadius != 3) {
                    currentStyle.BorderCornerRadius = fStyle.BorderCornerRadius;
                }

                // Corners are copied only when the source shape reports a change, so an unchanged
                // shape keeps the reset corners.
                if(fStyle.BorderCornerShape.IsBorderChanged()) {
                    currentStyle.BorderCornerShape.SetCornerShape(fStyle.BorderCornerShape.TopLeft, fStyle.BorderCornerShape.TopRight,
                        fStyle.BorderCornerShape.BottomLeft, fStyle.BorderCornerShape.BottomRight);
                }
                if(fStyle.BorderLineStyle != LineStyle.Solid) {
                    currentStyle.BorderLineStyle = fStyle.BorderLineStyle;
                }
                if(fStyle.BorderVisibility != BorderVisibility.All) {
                    currentStyle.BorderVisibility = fStyle.BorderVisibility;
                }
                // The font counts as set when its name or size differs from the marker font; both
                // must match for it to be ignored.
                if(fStyle.Font != null && (fStyle.Font.Name != "Microsoft Sans Serif" || fStyle.Font.Size != 8f)) {
                    currentStyle.Font = fStyle.Font;
                }
                if(fStyle.TextAlign != ContentAlignment.MiddleLeft) {
                    currentStyle.TextAlign = fStyle.TextAlign;
                }
                if(fStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault) {
                    currentStyle.TextRendering = fStyle.TextRendering;
                }
            }
        }

        /// <summary>
        /// Sets only border and focus colors, so the white back colors from SetDefaultColorStyle
        /// remain.
        /// </summary>
        protected virtual void SetVistaColorStyle() {

            currentColorStyle.BorderColor = Color.FromArgb(211, 211, 211);
            currentColorStyle.FocusFrameColor = Color.Gray;
        }

        /// <summary>
        /// Reads CommonMethods theme fields after UpdateColorStyle has called GetActiveTheme. An
        /// empty theme name falls back to the default colors. Otherwise the "homestead" color
        /// scheme gets one border color and every other scheme gets another.
        /// </summary>
        protected virtual void SetXPColorStyle() {
            if (CommonMethods.xpThemeName == "") {
                SetDefaultColorStyle();
            } else {
                switch (CommonMethods.xpColorName) {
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

        /// <summary>
        /// With UseTheme on, the theme colors stand alone: _colorStyle and its transparency are not
        /// merged in. With it off, the user's overrides and alpha are applied over the defaults.
        /// </summary>
        protected virtual void UpdateColorStyle() {
            currentColorStyle.Reset();
            SetDefaultColorStyle();
            if (_useTheme == true) {
                CommonMethods.GetActiveTheme();
                switch (_visualStyle) {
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
            } else {
                SetColorStyle(currentColorStyle, _colorStyle);
            }
        }

        /// <summary>
        /// Recreate rebuilds the handle and then the layout, and Update only recomputes the layout.
        /// Any other action, such as the Repaint sent by UseTheme and VisualStyle, just
        /// invalidates.
        /// </summary>
        protected void UpdateControlFromStyle(StyleAction action) {
            switch (action) {
                case StyleAction.Recreate:
                    RecreateHandle();
                    UpdateLayout();
                    break;

                case StyleAction.Update:
                    UpdateLayout();
                    break;

                default:
                    Invalidate();
                    break;

            }
        }

        /// <summary>
        /// Starting from a reset means properties cleared in FormatStyle fall back to defaults
        /// rather than keeping old values.
        /// </summary>
        protected virtual void UpdateFormatStyle() {
            currentFormatStyle.Reset();
            SetDefaultFormatStyle();
            SetFormatStyle(currentFormatStyle, _formatStyle);
        }
        
        /// <summary>
        /// With all corners squared, clientRect is inset by 2 on each side. Otherwise it is inset
        /// by half the radius, using integer division. With radius 7 the inset is 3, so a 100x50
        /// area gives clientRect 3,3,94,44.
        /// </summary>
        public virtual void UpdateLayout() {
            UpdateFormatStyle();
            displayRect = ClientRectangle;
            clientRect = displayRect;
            
            if (currentFormatStyle.BorderCornerShape.IsAllSquared) {
                clientRect.Inflate(-2, -2);
            } else {
                clientRect.Inflate(-currentFormatStyle.BorderCornerRadius / 2, -currentFormatStyle.BorderCornerRadius / 2);
            }
        }
        #endregion

        #endregion




        #region --------------------------------------Properties--------------------------------------
        [Category("Style"), Description("Gets or sets the drawing style of the control.")]
        public ControlColorStyle ColorStyle {

            // Created lazily and subscribed at once, so reading the property always returns a
            // live, hooked style.
            get {
                if (_colorStyle == null) {
                    _colorStyle = new ControlColorStyle();
                    _colorStyle.StyleChanged += OnStyleChanged;

                }

                return _colorStyle;
            }

            set {
                // Null and the same instance are ignored. Otherwise the handler moves from the old
                // object to the new one, so only one style raises repaints.
                if (value != null && _colorStyle != value) {
                    if (_colorStyle != null) {
                        _colorStyle.StyleChanged -= OnStyleChanged;

                    }
                    _colorStyle = value;
                    if (_colorStyle != null) {
                        _colorStyle.StyleChanged += OnStyleChanged;
                    }
                }
            }
        }

        public Control Content{
            get { return _content; }
        }

        [Category("Style"), Description("Gets or sets the format style of the control.")]
        public ControlFormatStyle FormatStyle {

            // Same lazy creation and subscription as ColorStyle.
            get {
                if (_formatStyle == null) {
                    _formatStyle = new ControlFormatStyle();
                    _formatStyle.StyleChanged += OnStyleChanged;
                }
                return _formatStyle;
            }

            set {
                if (value != null && _formatStyle != value) {
                    if (_formatStyle != null) {
                        _formatStyle.StyleChanged -= OnStyleChanged;

                    }
                    _formatStyle = value;
                    if (_formatStyle != null) {
                        _formatStyle.StyleChanged += OnStyleChanged;
                    }
                }
            }
        }

        [Category("Appearance"), Description("Determines whether the control will render according to current system theme and color scheme."), DefaultValue(false)]
        public virtual Boolean UseTheme {
            get { return _useTheme; }

            // Repaints only when the value actually changes.
            set {
                if (_useTheme != value) {
                    _useTheme = value;
                    UpdateControlFromStyle(StyleAction.Repaint);
                }

            }

        }

        /// <summary>
        /// Null until the drop-down has closed once.
        /// </summary>
        public Object Value {
            get { return _value; }
        }

        [Category("Appearance"), Description("Gets or sets an enumeration that determines the renderer of the control."), DefaultValue(VisualStyle.Vista)]
        public virtual VisualStyle VisualStyle {

            get { return _visualStyle; }

            // Like UseTheme, a change only triggers a repaint; the colors for the new style are
            // chosen at paint time.
            set {
                if (_visualStyle != value) {
                    _visualStyle = value;
                    UpdateControlFromStyle(StyleAction.Repaint);
                }

            }


        }

        #endregion

       
    }

}
