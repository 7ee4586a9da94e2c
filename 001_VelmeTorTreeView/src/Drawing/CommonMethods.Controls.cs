/*
 * Static drawing helpers that paint the tree view's embedded controls and glyphs onto a Graphics:
 * check boxes, expand boxes, combo boxes, date-time pickers, numeric up-downs, gradients and
 * images. Most public drawers take a layout rect and a scroll offset that is subtracted first,
 * then read the control's current color and format styles and paint in layers, so later layers
 * cover earlier ones. For the combo box and date-time picker, a flag chooses between painting the
 * full chrome and painting only the content; private helpers fill and outline the drop-down button
 * strip and the numeric text region. Brushes and pens created for a call are disposed before it
 * returns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Style;
using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
using NumericUpDown = VelmeTor.TreeView.Controls.NumericUpDown;
using BorderStyle = VelmeTor.TreeView.Style.BorderStyle;

namespace VelmeTor.TreeView.Drawing
{
    public partial class CommonMethods
    {
        #region Controls Drawing methods
        /// <summary>
        /// Paints a check box glyph for the given state. If the style has an image for that state,
        /// the image is drawn; otherwise the code draws a filled frame and, for checked or
        /// indeterminate states, a two-segment tick whose pen width and inset depend on vStyle.
        /// Nothing is drawn when style is null or rect has no area.
        /// </summary>
        public static void DrawCheckBoxButton(Graphics g, RectangleF rect, Point shiftPos,
            CheckBoxButtonStyle style, CheckState state, VisualStyle vStyle)
        {
            if ((style != null) && (rect.Width > 0) && (rect.Height > 0))
            {
                // The scroll offset is subtracted on both axes to move rect from content
                // coordinates to the visible area; rect at (40,30) with shiftPos (10,0) draws at
                // (30,30).
                rect.X -= shiftPos.X;
                rect.Y -= shiftPos.Y;

                Image img = null;
                // Any state other than Checked and Indeterminate falls through to the unchecked
                // image.
                switch (state)
                {
                    //For checked state take the checked image of the button
                    case CheckState.Checked:
                        img = style.CheckedImage;
                        break;
                    //For indeterminate state take the indeterminate image of the button
                    case CheckState.Indeterminate:
                        img = style.IndeterminateImage;
                        break;
                    //For unchecked state take the unchecked image of the button
                    default:
                        img = style.UncheckedImage;
                        break;
                }
                //If we have image, then - draw it, if not - draw check box
                if (img != null)
                {
                    // The style's transparency becomes an alpha value through GetAlphaValue;
                    // DrawImage takes the plain path only when that value is exactly 255.
                    DrawImage(g, rect, img, GetAlphaValue(style.Transparency));
                }
                else
                {
                    // The rounded path, with corner radius 2, is built from rect before any
                    // inflation, so the Inflate call further down changes only the tick geometry
                    // and not the frame.
                    BorderCornerShape shape = new BorderCornerShape(CornerShape.Rounded);
                    GraphicsPath cbPath = GetDrawingPath(rect, shape, 2);
                    Pen cbPen = new Pen(style.BorderColor, 1);
                    Brush cbBrush = GetBrush(rect, style.FillStyle, style.BackColor, style.BackFadeColor);
                    SmoothingMode oldMode = g.SmoothingMode;
                    // Classic paints a square frame with smoothing set to Default so the one-pixel
                    // outline stays crisp, then restores the old mode. Width and height are
                    // reduced by 1 because DrawRectangle's outline extends one pixel past the
                    // given size.
                    if (vStyle == VisualStyle.Classic)
                    {
                        g.SmoothingMode = SmoothingMode.Default;
                        g.FillRectangle(cbBrush, rect);
                        g.DrawRectangle(cbPen, rect.X, rect.Y, (float)(rect.Width - 1), (float)(rect.Height - 1));
                        g.SmoothingMode = oldMode;
                    }
                    else
                    {
                        // The other styles fill and stroke the rounded path at the caller's
                        // smoothing mode. Growing rect by 1 here is partly undone by the -3 inset
                        // below: a 13-pixel box becomes 15, then 9.
                        rect.Inflate(1, 1);
                        g.FillPath(cbBrush, cbPath);
                        g.DrawPath(cbPen, cbPath);
                    }
                    
                    // The frame pen is reused for the tick: 1.25 wide, or 1.55 for Vista. In the
                    // unchecked state its color stays BorderColor, but no tick is drawn.
                    cbPen.Width = 1.25F;
                    if (vStyle == VisualStyle.Vista)
                    {
                        cbPen.Width = 1.55F;
                    }

                    switch (state)
                    {
                        case CheckState.Checked:
                            cbPen.Color = style.CheckColor;
                            break;
                        case CheckState.Indeterminate:
                            // The indeterminate state draws the same tick shape, with the check
                            // color passed through ChangeColor with 35 so that it differs from the
                            // checked tick.
                            cbPen.Color = ChangeColor(style.CheckColor, 35, true);
                            break;
                    }
                    
                    if ((state == CheckState.Checked) || (state == CheckState.Indeterminate))
                    {
                        // The tick area is inset from the frame. For Classic, a 13x13 box at (0,0)
                        // becomes (2,2,9,9), then moves up 1 to (2,1,9,9), and its width becomes 8
                        // below.
                        if (vStyle == VisualStyle.Classic) 
                        {
                            rect.Inflate(-2, -2);
                            rect.Y -= 1;
                        }
                        else 
                        {
                            rect.Inflate(-3, -3);
                            rect.X += 0.5F;
                            rect.Y -= 0.5F;
                        }

                        // Continuing the Classic example with (2,1,8,9): the first stroke runs
                        // from (2,5.5) down to (4.67,10), and the second runs from there up to
                        // (10,2). The tick's low point sits a third of the way across.
                        rect.Width -= 1;

                        //Draw check symbol for indeterminate and checked states
                        // in undependence off selected style of tree
                        g.DrawLine(cbPen, rect.X, (rect.Y + (rect.Height / 2)),
                            (rect.X + (rect.Width / 3)), (rect.Y + rect.Height));
                        g.DrawLine(cbPen, rect.X + (rect.Width / 3), rect.Y + rect.Height,
                            rect.X + rect.Width, rect.Y + 1);
                    }
                    //After all draw - dispose created objects
                    cbBrush.Dispose();
                    cbPen.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies alignment, text color, font, shadow color and rendering from the control's
        /// current styles into a new TextStyle, then forwards to the overload that takes an
        /// explicit TextStyle. A null control draws nothing.
        /// </summary>
        public static void DrawComboBox(Graphics g, ComboBox ctrl, string value,
            RectangleF rect, Point shiftPos, bool flag)
        {
            if (ctrl != null)
            {
                ControlColorStyle colorStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle formatStyle = ctrl.GetCurrentFormatStyle();

                TextStyle tStyle = new TextStyle();
                tStyle.Alignment = formatStyle.TextAlign;
                tStyle.TextColor = colorStyle.TextColor;
                tStyle.Font = formatStyle.Font;
                tStyle.ShadowColor = colorStyle.TextShadowColor;
                tStyle.Rendering = formatStyle.TextRendering;

                DrawComboBox(g, ctrl, value, rect, shiftPos, tStyle, flag);
            }
        }

        /// <summary>
        /// Paints a combo box at rect, shifted by shiftPos. When flag is true, the full chrome is
        /// drawn: background, background image, drop-down button strip, border and command buttons.
        /// When flag is false, only the value text and the selected item's image are drawn over
        /// what is already there. Layers go background, text, strip, border, buttons and then
        /// image, so later layers cover earlier ones.
        /// </summary>
        public static void DrawComboBox(Graphics g, ComboBox ctrl, string value,
            RectangleF rect, Point shiftPos, TextStyle tStyle, bool flag)
        {
            if ((ctrl != null) && (rect.Width > 0) && (rect.Height > 0))
            {
                rect.X -= shiftPos.X;
                rect.Y -= shiftPos.Y;

                //Find display rectangle
                Rectangle displayRect = ctrl.GetDisplayRect();
                // The control's display, client, strip, text, image and button rectangles are
                // relative to the control, so each is moved by the already shifted rect origin.
                // The int cast truncates, so rect.X of 12.7 moves displayRect by 12.
                displayRect.X += (int)rect.X;
                displayRect.Y += (int)rect.Y;

                //Find common rectangle
                Rectangle clientRect = ctrl.GetClientRect();
                clientRect.X += (int)rect.X;
                clientRect.Y += (int)rect.Y;

                RectangleF buttonStripRect = ctrl.ButtonStripSpace;
                buttonStripRect.X += rect.X;
                buttonStripRect.Y += rect.Y;

                ControlColorStyle colorStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle formatStyle = ctrl.GetCurrentFormatStyle();
                ControlStripStyle btnStripStyle = ctrl.GetCurrentButtonStripStyle();
                CommandButtonColorStyle btnStyle = ctrl.GetCurrentButtonColorStyle();
                CommandButtonFormatStyle btnFormat = ctrl.GetCurrentButtonFormatStyle();
                
                if (flag)
                {
                    // The background rect is 1 pixel smaller in each dimension so that it matches
                    // the border drawn later. The brush is built over that rect grown by 1 on
                    // every side, so a gradient's end colors fall just outside the painted area.
                    RectangleF redrawRect = rect;
                    redrawRect.Width -= 1;
                    redrawRect.Height -= 1;

                    RectangleF backColorRect = redrawRect;
                    backColorRect.Inflate(1, 1);

                    Brush b = GetDrawingBrush(backColorRect, colorStyle.BackColor,
                        colorStyle.BackFadeColor, colorStyle.FillStyle);

                    DrawBackground(g, redrawRect, b, formatStyle.BorderCornerShape,
                        formatStyle.BorderCornerRadius, null);

                    // The brush is released as soon as the background is filled;
                    // DrawBackgroundImage works from the styles and does not use this brush.
                    b.Dispose();

                    //Draw system control background
                    DrawBackgroundImage(g, displayRect, clientRect, ctrl.BackgroundImage,
                        ctrl.BackgroundImageLayout, ctrl.BackgroundImageSpace, colorStyle, formatStyle);
                }

                //Draw value
                if (!string.IsNullOrEmpty(value))
                {
                    RectangleF textDrawRect = ctrl.TextRect;
                    textDrawRect.X += rect.X;
                    textDrawRect.Y += rect.Y;

                    // The text is centred vertically in TextRect, with a 2-pixel inset on each
                    // side. With TextRect at Y 0 and height 20 and a text height of 14, valueRect
                    // starts at Y 3, is 14 high and is 4 narrower than TextRect. Point.Empty is
                    // passed because rect is already shifted.
                    SizeF sz = ControlBase.GetTextSize(g, value, formatStyle.Font, 1);

                    RectangleF valueRect = new RectangleF(textDrawRect.X + 2, textDrawRect.Y +
                        (textDrawRect.Height - sz.Height) / 2, textDrawRect.Width - 4, sz.Height);

                    DrawText(g, value, valueRect, Point.Empty, tStyle, false, false);
                }
                
                // Vista paints the strip background, then the outer border, and then the strip
                // border last, so the strip's full outline sits on top of the outer border. The
                // other styles draw the strip background and its left divider first and let the
                // outer border paint over where they overlap.
                if (ctrl.VisualStyle == VisualStyle.Vista)
                {
                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBackground(g, displayRect, buttonStripRect,
                            btnStripStyle, formatStyle);
                    }

                    if (flag)
                    {
                        // Shrinking rect here affects only its size. The later button and image
                        // positions use rect.X and rect.Y, which stay unchanged.
                        rect.Width -= 1;
                        rect.Height -= 1;
                        DrawBorder(g, rect, formatStyle.BorderCornerShape, formatStyle.BorderVisibility,
                            formatStyle.BorderLineStyle, formatStyle.BorderCornerRadius,
                            colorStyle.BorderColor, null);
                    }
                    
                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBorder(g, displayRect, buttonStripRect, btnStripStyle,
                            formatStyle, ctrl.VisualStyle);
                    }
                }
                else
                {
                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBackground(g, displayRect, buttonStripRect,
                            btnStripStyle, formatStyle);
                        DrawDropDownButtonStripBorder(g, displayRect, buttonStripRect, btnStripStyle,
                            formatStyle, ctrl.VisualStyle);
                    }

                    if (flag)
                    {
                        rect.Width -= 1;
                        rect.Height -= 1;
                        DrawBorder(g, rect, formatStyle.BorderCornerShape, formatStyle.BorderVisibility,
                            formatStyle.BorderLineStyle, formatStyle.BorderCornerRadius,
                            colorStyle.BorderColor, null);
                    }
                }

                // No buttons are drawn when the button visibility is None. Each visible button is
                // drawn only if its shifted left edge lies strictly to the right of the strip's
                // left edge, so a button starting at or before the strip start is not painted.
                if (flag && (btnFormat.Visibility != CommandButtonVisibility.None))
                {
                    RectangleF btnRect = RectangleF.Empty;
                    foreach (CommandButton btn in ctrl.Buttons)
                    {
                        btnRect = btn.Bounds;
                        btnRect.X += rect.X;
                        btnRect.Y += rect.Y;

                        if (btn.Visible && (btnRect.X > buttonStripRect.X))
                        {
                            DrawButton(g, btn, btnRect, btnStyle, btnFormat, Orientation.Vertical,
                                ctrl.ButtonImageList, ctrl.VisualStyle, true);
                        }
                    }
                }

                if ((ctrl.SelectedItem != null) && (!ctrl.ImageRect.IsEmpty))
                {
                    // The selected item's own Image is used as it is and is not disposed here.
                    // When that image is null, an index is taken from the ImageList: the item's
                    // ImageIndex when it is 0 or more, otherwise the control's ImageIndex. An
                    // image fetched this way is disposed after drawing. For example, control index
                    // 2 with item index -1 picks image 2, and an index outside the list draws
                    // nothing.
                    bool isImgDispose = false;
                    Image img = ctrl.SelectedItem.Image;
                    if (img == null)
                    {
                        if (ctrl.ImageList != null)
                        {
                            int idx = ctrl.ImageIndex;
                            if (ctrl.SelectedItem.ImageIndex >= 0)
                            {
                                idx = ctrl.SelectedItem.ImageIndex;
                            }

                            if ((idx >= 0) && (idx < ctrl.ImageList.Images.Count))
                            {
                                img = ctrl.ImageList.Images[idx];
                            }

                            // The flag is set whenever an ImageList exists, even if no index
                            // matched; in that case img stays null, so nothing is drawn or
                            // disposed.
                            isImgDispose = true;
                        }
                    }

                    if (img != null)
                    {
                        RectangleF imgRect = ctrl.ImageRect;
                        imgRect.X += rect.X;
                        imgRect.Y += rect.Y;

                        DrawImage(g, imgRect, img, GetAlphaValue(colorStyle.Transparency));
                        if (isImgDispose)
                        {
                            img.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the control's window to paint itself, including the non-client area, the client
        /// area and its children, into the device context of g. The HDC obtained from GetHdc must
        /// be released before g is used again, because GDI+ refuses drawing calls on a Graphics
        /// while its HDC is held.
        /// </summary>
        public static void DrawControl(Graphics g, Control ctrl)
        {
            IntPtr ptrDC = ctrl.Handle;

            IntPtr displayDC = g.GetHdc();

            //WM_PRINT with PRF_NONCLIENT | PRF_CLIENT | PRF_CHILDREN
            NativeMethods.SendMessage(ptrDC, 0x0317, displayDC,
                       0x0002 | 0x0004 | 0x0010);
            g.ReleaseHdc(displayDC);
        }

        /// <summary>
        /// Works like the combo box entry point: builds a TextStyle from the current color and
        /// format styles and forwards it, and draws nothing for a null control.
        /// </summary>
        public static void DrawDateTimePicker(Graphics g, DateTimePicker ctrl, string value,
            RectangleF rect, Point shiftPos, bool flag)
        {
            if (ctrl != null)
            {
                ControlColorStyle colorStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle formatStyle = ctrl.GetCurrentFormatStyle();

                TextStyle tStyle = new TextStyle();
                tStyle.Alignment = formatStyle.TextAlign;
                tStyle.TextColor = colorStyle.TextColor;
                tStyle.Font = formatStyle.Font;
                tStyle.ShadowColor = colorStyle.TextShadowColor;
                tStyle.Rendering = formatStyle.TextRendering;

                DrawDateTimePicker(g, ctrl, value, rect, shiftPos, tStyle, flag);
            }
        }

        /// <summary>
        /// Uses the same layering and flag behavior as the combo box drawer: background and
        /// background image, value text, button strip, border and command buttons. There is no
        /// selected-item image step here.
        /// </summary>
        public static void DrawDateTimePicker(Graphics g, DateTimePicker ctrl, string value,
            RectangleF rect, Point shiftPos, TextStyle tStyle, bool flag)
        {
            if ((ctrl != null) && (rect.Width > 0) && (rect.Height > 0))
            {
                rect.X -= shiftPos.X;
                rect.Y -= shiftPos.Y;

                //Find display rectangle
                Rectangle displayRect = ctrl.GetDisplayRect();
                displayRect.X += (int)rect.X;
                displayRect.Y += (int)rect.Y;

                //Find common rectangle
                Rectangle clientRect = ctrl.GetClientRect();
                clientRect.X += (int)rect.X;
                clientRect.Y += (int)rect.Y;

                RectangleF buttonStripRect = ctrl.ButtonStripSpace;
                buttonStripRect.X += rect.X;
                buttonStripRect.Y += rect.Y;

                ControlColorStyle colorStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle formatStyle = ctrl.GetCurrentFormatStyle();
                ControlStripStyle btnStripStyle = ctrl.GetCurrentButtonStripStyle();
                CommandButtonColorStyle btnStyle = ctrl.GetCurrentButtonColorStyle();
                CommandButtonFormatStyle btnFormat = ctrl.GetCurrentButtonFormatStyle();
                
                if (flag)
                {
                    RectangleF redrawRect = rect;
                    redrawRect.Width -= 1;
                    redrawRect.Height -= 1;

                    RectangleF backColorRect = redrawRect;
                    backColorRect.Inflate(1, 1);

                    Brush b = GetDrawingBrush(backColorRect, colorStyle.BackColor,
                        colorStyle.BackFadeColor, colorStyle.FillStyle);

                    DrawBackground(g, redrawRect, b, formatStyle.BorderCornerShape,
                        formatStyle.BorderCornerRadius, null);

                    b.Dispose();

                    //Draw system control background
                    DrawBackgroundImage(g, displayRect, clientRect, ctrl.BackgroundImage,
                        ctrl.BackgroundImageLayout, ctrl.BackgroundImageSpace, colorStyle, formatStyle);
                }

                //Draw value
                if (!string.IsNullOrEmpty(value))
                {
                    RectangleF textDrawRect = ctrl.TextRect;
                    textDrawRect.X += rect.X;
                    textDrawRect.Y += rect.Y;

                    SizeF sz = ControlBase.GetTextSize(g, value, formatStyle.Font, 1);

                    RectangleF valueRect = new RectangleF(textDrawRect.X + 2, textDrawRect.Y +
                        (textDrawRect.Height - sz.Height) / 2, textDrawRect.Width - 4, sz.Height);

                    DrawText(g, value, valueRect, Point.Empty, tStyle, false, false);
                }

                // Vista again draws the strip border after the outer border, and the other styles
                // draw it before; this mirrors the combo box so both controls show the same edges.
                if (ctrl.VisualStyle == VisualStyle.Vista)
                {
                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBackground(g, displayRect, buttonStripRect,
                            btnStripStyle, formatStyle);
                    }

                    if (flag)
                    {
                        rect.Width -= 1;
                        rect.Height -= 1;
                        DrawBorder(g, rect, formatStyle.BorderCornerShape, formatStyle.BorderVisibility,
                            formatStyle.BorderLineStyle, formatStyle.BorderCornerRadius,
                            colorStyle.BorderColor, null);
                    }

                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBorder(g, displayRect, buttonStripRect, btnStripStyle,
                            formatStyle, ctrl.VisualStyle);
                    }
                }
                else
                {
                    if (flag && (!buttonStripRect.IsEmpty))
                    {
                        DrawDropDownButtonStripBackground(g, displayRect, buttonStripRect,
                            btnStripStyle, formatStyle);
                        DrawDropDownButtonStripBorder(g, displayRect, buttonStripRect, btnStripStyle,
                            formatStyle, ctrl.VisualStyle);
                    }

                    if (flag)
                    {
                        rect.Width -= 1;
                        rect.Height -= 1;
                        DrawBorder(g, rect, formatStyle.BorderCornerShape, formatStyle.BorderVisibility,
                            formatStyle.BorderLineStyle, formatStyle.BorderCornerRadius,
                            colorStyle.BorderColor, null);
                    }
                }

                if (flag && (btnFormat.Visibility != CommandButtonVisibility.None))
                {
                    RectangleF btnRect = RectangleF.Empty;
                    foreach (CommandButton btn in ctrl.Buttons)
                    {
                        btnRect = btn.Bounds;
                        btnRect.X += rect.X;
                        btnRect.Y += rect.Y;

                        if (btn.Visible && (btnRect.X > buttonStripRect.X))
                        {
                            DrawButton(g, btn, btnRect, btnStyle, btnFormat, Orientation.Vertical,
                                ctrl.ButtonImageList, ctrl.VisualStyle, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the region from the strip's left edge to the control's right edge, over the
        /// control's height minus 1. With the control at X 0 and width 100 and the strip at X 80,
        /// backRect is X 80, width 20. A solid brush is used when both colors match or FillStyle is
        /// Flat. Otherwise the gradient spans the whole control rect grown by 1, so the strip shows
        /// only its own slice of a control-wide gradient.
        /// </summary>
        private static void DrawDropDownButtonStripBackground(Graphics g, RectangleF ctrlRect,
            RectangleF btnStripRect, BackgroundStyle cStyle, BorderStyle fStyle)
        {
            RectangleF backRect = ctrlRect;
            backRect.X = btnStripRect.X;
            backRect.Width = ctrlRect.X + ctrlRect.Width - btnStripRect.X;
            backRect.Height -= 1;

            RectangleF backColorRect = ctrlRect;
            backColorRect.Inflate(1, 1);

            Brush b = null;
            if ((cStyle.BackColor == cStyle.BackFadeColor) || (cStyle.FillStyle == FillStyle.Flat))
            {
                b = new SolidBrush(cStyle.BackColor);
            }
            else
            {
                b = new LinearGradientBrush(backColorRect, cStyle.BackColor, cStyle.BackFadeColor,
                    GetGradientAngle(cStyle.FillStyle), false);
            }

            DrawBackground(g, backRect, b, fStyle.BorderCornerShape,
                fStyle.BorderCornerRadius, null);

            b.Dispose();
        }

        /// <summary>
        /// Uses the same horizontal span as the strip background, shrunk by 1 in width and height
        /// so the outline stays inside. Vista outlines every side of the strip; the other styles
        /// draw only its left edge, as a divider between the text and the buttons.
        /// </summary>
        private static void DrawDropDownButtonStripBorder(Graphics g, RectangleF ctrlRect,
            RectangleF btnStripRect, ControlStripStyle cStyle, BorderStyle fStyle,
            VisualStyle vStyle)
        {
            RectangleF borderRect = ctrlRect;
            borderRect.X = btnStripRect.X;
            borderRect.Width = ctrlRect.X + ctrlRect.Width - btnStripRect.X;
            borderRect.Width -= 1;
            borderRect.Height -= 1;

            BorderVisibility borderVisibility = BorderVisibility.Left;
            if (vStyle == VisualStyle.Vista)
            {
                borderVisibility = BorderVisibility.All;
            }

            DrawBorder(g, borderRect, fStyle.BorderCornerShape, borderVisibility,
                fStyle.BorderLineStyle, fStyle.BorderCornerRadius,
                cStyle.BorderColor, null);
        }

        /// <summary>
        /// Forwards with rightToLeft set to false, so the Vista arrows use the left-to-right
        /// layout.
        /// </summary>
        public static void DrawExpandBoxButton(Graphics g, RectangleF rect, Point shiftPos,
            ExpandBoxStyle style, bool expanded, VisualStyle vStyle)
        {
            DrawExpandBoxButton(g, rect, shiftPos, style, expanded, vStyle, false);
        }

        /// <summary>
        /// Draws an expand or collapse glyph. If the style has an image for the state, the image is
        /// drawn; otherwise the code draws a frame (square for Classic, rounded for XP) and then a
        /// sign whose shape depends on vStyle. Only the X part of shiftPos is applied; its Y part
        /// is ignored. A null style or an empty rect draws nothing.
        /// </summary>
        public static void DrawExpandBoxButton(Graphics g, RectangleF rect, Point shiftPos,
            ExpandBoxStyle style, bool expanded, VisualStyle vStyle, bool rightToLeft)
        {
            if ((style == null) || (rect.Width <= 0) || (rect.Height <= 0))
            {
                return;
            }

            rect.X -= shiftPos.X;

            Image img = null;

            //Define style
            if (expanded)
            {
                img = style.ExpandImage;
            }
            else
            {
                img = style.CollapseImage;
            }

            //If we have image, then - draw it, if not - draw expand box
            if (img != null)
            {
                DrawImage(g, rect, img, GetAlphaValue(style.Transparency));
            }
            else
            {
                GraphicsPath boxPath = null;
                Pen boxPen = new Pen(style.BorderColor, 1);
                Brush boxBrush = GetBrush(rect, style.FillStyle, style.BackColor, style.BackFadeColor);
                // Vista and the other styles have no case here, so no frame is drawn for them; the
                // brush is still created and then disposed.
                switch (vStyle)
                {
                    case VisualStyle.Classic:
                        g.FillRectangle(boxBrush, rect);
                        g.DrawRectangle(boxPen, rect.X, rect.Y, (float)(rect.Width - 1), (float)(rect.Height - 1));
                        break;
                    case VisualStyle.XP:
                        BorderCornerShape shape = new BorderCornerShape(CornerShape.Rounded);
                        boxPath = GetDrawingPath(rect, shape, 2);
                        g.FillPath(boxBrush, boxPath);
                        g.DrawPath(boxPen, boxPath);
                        boxPath.Dispose();
                        break;
                }
                boxBrush.Dispose();

                // The sign area is inset from the frame. Classic example: a 9x9 box at (0,0)
                // becomes (1,1,7,7), then (2.1,2.1,4.8,4.8) after the -1.1 inset. The horizontal
                // bar runs from x 2.1 to 5.9 at y 4.5; the -1 on the end points keeps the bars off
                // the frame.
                rect.Inflate(-1, -1);
                
                //Define pen and create GraphicsPath for Arrow
                boxPath = new GraphicsPath();
                // The pen keeps its width of 1 and switches to ButtonColor for the sign. The
                // current smoothing mode is saved so that it can be restored after the switch.
                boxPen.Color = style.ButtonColor;
                SmoothingMode mode = g.SmoothingMode;
                switch (vStyle)
                {
                    case VisualStyle.Classic:
                        g.SmoothingMode = SmoothingMode.Default;
                        rect.Inflate(-1.1F, -1.1F);

                        if (!expanded)
                        {
                            //Draw a plus sign
                            g.DrawLine(boxPen, rect.X, (rect.Y + (rect.Height / 2)),
                                (rect.X + rect.Width - 1), (rect.Y + (rect.Height / 2)));
                            g.DrawLine(boxPen, rect.X + rect.Width / 2, rect.Y,
                                rect.X + rect.Width / 2, (rect.Y + rect.Height - 1));
                        }
                        else
                        {
                            //Draw a dash sign
                            g.DrawLine(boxPen, rect.X, (rect.Y + (rect.Height / 2)),
                                (rect.X + rect.Width - 1), (rect.Y + (rect.Height / 2)));
                        }
                        break;
                    // A collapsed Vista glyph is an open chevron drawn with smoothing, in
                    // ButtonColor adjusted by ChangeColor with 25, then closed by a vertical edge.
                    // For rect (0,0,8,8) left to right, the lines run (2,0) to (6,4) to (2,8), and
                    // the closing edge is at x 2.
                    case VisualStyle.Vista:
                        rect.Inflate(-0.5F, -0.5F);
                        if (!expanded)
                        {
                            boxPen.Color = ChangeColor(boxPen.Color, 25, true);
                            
                            //Draw a right triangle
                            if (rightToLeft)
                            {
                                g.DrawLine(boxPen, rect.X + rect.Width * 3 / 4, rect.Y + rect.Height,
                                    rect.X + rect.Width / 4, (rect.Y + rect.Height / 2));
                                g.DrawLine(boxPen, rect.X + rect.Width / 4, rect.Y + (rect.Height / 2),
                                    (rect.X + rect.Width * 3 / 4), rect.Y);
                            }
                            else
                            {
                                g.DrawLine(boxPen, rect.X + rect.Width / 4, rect.Y,
                                    (rect.X + rect.Width * 3 / 4), (rect.Y + (rect.Height / 2)));
                                g.DrawLine(boxPen, rect.X + rect.Width * 3 / 4, (rect.Y + (rect.Height / 2)),
                                    (rect.X + rect.Width / 4), rect.Y + rect.Height);
                            }

                            // Smoothing is switched off for the closing vertical edge so it lands
                            // on whole pixels. The right-to-left edge is offset by 0.5 for the
                            // same alignment.
                            g.SmoothingMode = SmoothingMode.Default;
                            if (rightToLeft)
                            {
                                g.DrawLine(boxPen, rect.X + .5F + rect.Width * 3 / 4, rect.Y + .5F,
                                    rect.X + .5F + rect.Width * 3 / 4, rect.Y + rect.Height);
                            }
                            else
                            {
                                g.DrawLine(boxPen, rect.X + rect.Width / 4, rect.Y + rect.Height,
                                    rect.X + rect.Width / 4, rect.Y);
                            }
                            g.SmoothingMode = mode;
                        }
                        else
                        {
                            // An expanded Vista glyph is a filled right triangle in the
                            // bottom-right corner, or the bottom-left corner for right-to-left.
                            // For rect (0,0,8,8), its vertices are (2,8), (8,2) and (8,8), or
                            // mirrored as (6,8), (0,8) and (0,2).
                            Brush b = GetBrush(rect, FillStyle.Flat,
                                style.ButtonColor, style.ButtonColor);

                            //Draw a down triangle
                            if (!rightToLeft)
                            {
                                boxPath.AddLine(rect.X + rect.Width / 4, rect.Y + rect.Height,
                                    rect.X + rect.Width, (rect.Y + rect.Height / 4));
                                boxPath.AddLine(rect.X + rect.Width, rect.Y + rect.Height / 4,
                                    rect.X + rect.Width, rect.Y + rect.Height);
                                boxPath.AddLine(rect.X + rect.Width, rect.Y + rect.Height,
                                    rect.X + rect.Width / 4, rect.Y + rect.Height);
                            }
                            else
                            {
                                boxPath.AddLine(rect.X + rect.Width * 3 / 4, rect.Y + rect.Height,
                                    rect.X, rect.Y + rect.Height);
                                boxPath.AddLine(rect.X, rect.Y + rect.Height,
                                    rect.X, rect.Y + rect.Height / 4);
                                boxPath.AddLine(rect.X, rect.Y + rect.Height / 4, rect.X + rect.Width * 3 / 4,
                                    rect.Y + rect.Height);
                            }

                            g.FillPath(b, boxPath);

                            b.Dispose();
                            boxPath.Dispose();
                        }
                        break;
                    // XP and any other style inset 2 more pixels and draw bars across the full
                    // width and height, without the -1 trimming that Classic uses.
                    default :
                        rect.Inflate(-2, -2);
                        if (expanded)
                        {
                            //Draw a dash sign
                            g.DrawLine(boxPen, rect.X, (rect.Y + (rect.Height / 2)),
                                (rect.X + rect.Width), (rect.Y + (rect.Height / 2)));
                        }
                        else
                        {
                            //Draw a plus sign
                            g.DrawLine(boxPen, rect.X, (rect.Y + (rect.Height / 2)),
                                (rect.X + rect.Width), (rect.Y + (rect.Height / 2)));
                            g.DrawLine(boxPen, rect.X + rect.Width / 2, rect.Y,
                                rect.X + rect.Width / 2, (rect.Y + rect.Height));
                        }
                        break;
                }
                // Restores the smoothing mode saved before the switch, which also covers the
                // Classic branch: it changes the mode and does not reset it itself.
                g.SmoothingMode = mode;

                boxPen.Dispose();
            }
        }

        /// <summary>
        /// Converts the fill style to an angle with GetGradientAngle and forwards to the
        /// angle-based overload.
        /// </summary>
        public static void DrawGradient(Graphics g, RectangleF rect, Color firstColor,
            Color secondColor, FillStyle fillMode)
        {
            DrawGradient(g, rect, firstColor, secondColor, GetGradientAngle(fillMode));
        }

        /// <summary>
        /// Fills rect with a flat color when angle is -1 or both colors are equal; otherwise it
        /// uses a linear gradient at that angle. The gradient bounds are rect grown by 1 pixel, so
        /// the end colors lie just outside the filled area.
        /// </summary>
        public static void DrawGradient(Graphics g, RectangleF rect, Color firstColor,
            Color secondColor, int angle)
        {
            RectangleF drawRect = rect;
            drawRect.Inflate(1, 1);
            Brush b = null;
            if ((angle == -1) || (firstColor == secondColor))
            {
                b = new SolidBrush(firstColor);
            }
            else
            {
                b = new LinearGradientBrush(drawRect, firstColor, secondColor, angle, false);
            }

            g.FillRectangle(b, rect);

            b.Dispose();
        }

        /// <summary>
        /// A null image draws nothing. At alpha 255 the image is drawn scaled into rect as it is.
        /// Any other alpha draws the whole source image through a color matrix from
        /// MakeTransparentImage, still scaled into rect, and the ImageAttributes object is disposed
        /// afterwards.
        /// </summary>
        public static void DrawImage(Graphics g, Rectangle rect, Image img, int alpha)
        {
            if (img != null)
            {
                if (alpha == 255)
                {
                    g.DrawImage(img, rect);
                }
                else
                {
                    //Work image
                    ImageAttributes ia = new ImageAttributes();
                    ia.SetColorMatrix(MakeTransparentImage(alpha));
                    g.DrawImage(img, rect, 0, 0, img.Width, img.Height,
                        GraphicsUnit.Pixel, ia);

                    ia.Dispose();
                }
            }
        }

        /// <summary>
        /// Converts the float rect with ConvertToIntRect and then uses the integer overload, so its
        /// alpha and null behavior are the same.
        /// </summary>
        public static void DrawImage(Graphics g, RectangleF rect, Image img, int alpha)
        {
            DrawImage(g, ConvertToIntRect(rect), img, alpha);
        }

        /// <summary>
        /// Paints the background and a partial border around the text part of a numeric up-down;
        /// the region's shape depends on btnAlign. Horizontal uses the text's X and width with left
        /// and right edges. UpDownLeft runs from 2 pixels left of the text to the right edge, with
        /// a left edge. Vertical uses the text's Y and height with top and bottom edges. Any other
        /// value spans from the display's left edge to the text's right edge, with a right edge;
        /// for example, display X 0 and text X 4, width 76 gives width 80.
        /// </summary>
        private static void DrawNumericTextRegion(Graphics g, RectangleF displayRect,
            RectangleF textRect, NumericButtonAlignment btnAlign, BackgroundStyle cStyle,
            BorderStyle fStyle, ControlStripStyle btnStripStyle)
        {
            RectangleF backRect = displayRect;
            BorderVisibility borderVisibility = BorderVisibility.All;

            switch (btnAlign)
            {
                case NumericButtonAlignment.Horizontal :
                    backRect.X = textRect.X;
                    backRect.Width = textRect.Width;
                    borderVisibility = BorderVisibility.Left | BorderVisibility.Right;
                    break;
                case NumericButtonAlignment.UpDownLeft :
                    backRect.X = textRect.X - 2;
                    backRect.Width = displayRect.X + displayRect.Width - backRect.X;
                    borderVisibility = BorderVisibility.Left;
                    break;
                case NumericButtonAlignment.Vertical :
                    backRect.Y = textRect.Y;
                    backRect.Height = textRect.Height;
                    borderVisibility = BorderVisibility.Bottom | BorderVisibility.Top;
                    break;
                default :
                    backRect.Width = textRect.X + textRect.Width - backRect.X;
                    borderVisibility = BorderVisibility.Right;
                    break;
            }

            // The brush spans the region grown by 1 pixel on each side. The background is filled
            // before the border so the border stays on top, and the border color comes from the
            // button strip style rather than the control's color style.
            RectangleF backColorRect = backRect;
            backColorRect.Inflate(1, 1);

            Brush b = GetDrawingBrush(backColorRect, cStyle.BackColor,
                cStyle.BackFadeColor, cStyle.FillStyle);

            DrawBackground(g, backRect, b, fStyle.BorderCornerShape,
                fStyle.BorderCornerRadius, null);

            b.Dispose();

            DrawBorder(g, backRect, fStyle.BorderCornerShape, borderVisibility,
                fStyle.BorderLineStyle, fStyle.BorderCornerRadius, btnStripStyle.BorderColor, null);
        }

        /// <summary>
        /// Builds a TextStyle from the control's current styles and forwards it together with the
        /// decimal value; a null control draws nothing. In the forwarded call, tStyle comes before
        /// rect, which differs from the other drawers' argument order.
        /// </summary>
        public static void DrawNumericUpDown(Graphics g, NumericUpDown ctrl, decimal value,
            RectangleF rect, Point shiftPos, bool flag)
        {
            if (ctrl != null)
            {
                ControlColorStyle colorStyle = ctrl.GetCurrentColorStyle();
                ControlFormatStyle formatStyle = ctrl.GetCurrentFormatStyle();

                TextStyle tStyle = new TextStyle();
                tStyle.Alignment = formatStyle.TextAlign;
                tStyle.TextColor = colorStyle.TextColor;
                tStyle.Font = formatStyle.Font;
                tStyle.ShadowColor = colorStyle.TextShadowColor;
                tStyle.Rendering = formatStyle.TextRendering;

                DrawNumericUpDown(g, ctrl, value, tStyle, rect, shiftPos, flag);
            }
        }
        #endregion
    }
}
