using System;
using XmlUtils;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelmeTor.Win32;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace VelmeTor
{
    /// <summary>
    /// Designer component that skins a form: once both FormToSkin and SkinData are set, outside
    /// design mode, Subclass attaches a SubclassWindow that takes over the form's non-client
    /// messages. Between BeginInit and EndInit the two setters only store their values, and EndInit
    /// does the single Subclass call.
    /// </summary>
    public class _FormSkin : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Hooks the form's window procedure to draw the frame from the Main image and to shape the
        /// window region from its corners. It also hit tests the caption, borders and system
        /// buttons and carries out button clicks. m_CurrentButton is shared: OnNcMouseMove sets it,
        /// HitTest clears it, OnNcPaint draws it and OnNcLButtonUp acts on it.
        /// </summary>
        private class SubclassWindow : NativeWindow
        {
            /// <summary>
            /// Frame thickness per side; the client area, the background slice, the window region
            /// and every hit-test band are derived from it. When skin data is present it is
            /// replaced by whatever TryGetRect leaves in rc.
            /// </summary>
            private RECT m_rcBorders = new RECT(15, 35, 15, 15);
            /// <summary>
            /// Vertical span of the caption band in window coordinates, from CaptionTop down to
            /// CaptionBottom; the icon is centered in it, the caption text fills it, and hit
            /// testing uses it for the caption and icon zones.
            /// </summary>
            private int m_szCaptionTop = 8;
            private int m_szCaptionBottom = 24;
            private Size m_szIcon = new Size(16, 16);
            private int m_szSpaceBetweenIconAndCaption = 5;
            private Color clrCaptionText = Color.FromArgb(255, 255, 255);
            /// <summary>
            /// X is measured from where the Main image would start if aligned to the window's right
            /// edge: strip left = window width - Main width + X. With a width of 400, a Main width
            /// of 200 and X = 60, the strip starts at 260.
            /// </summary>
            private Point m_ptSysButtons = new Point(60, 5);
            /// <summary>
            /// Offsets inside the button strip: [0, Maximize) is minimize, [Maximize, Close) is
            /// maximize and [Close, strip width) is close; painting and hover detection both slice
            /// the strip image at these points.
            /// </summary>
            private int m_szSysButtonsMaximizeOffset = 27;
            private int m_szSysButtonsCloseOffset = 49;

            private XmlProps   m_XmlData = null;
            private Image      m_imgBackground = null;
            private Image      m_imgMain = null;
            private Image      m_imgSysButtons = null;
            private Image      m_imgSysButtonsSel = null;
            private Font       m_fntCaptionFont = null;
            private Form       m_FormToSkin = null;
            /// <summary>
            /// Off-screen buffer the size of the window DC's visible bounds; OnNcPaint reallocates
            /// it whenever that size changes.
            /// </summary>
            private BufferedGraphics m_BufferedGraphics = null;

            /// <summary>
            /// Outlines of the four corner bitmaps of Main, in coordinates local to each corner;
            /// OnNcPaint translates the right and bottom ones into place when it builds the window
            /// region.
            /// </summary>
            private GraphicsPath m_PathLeftTop = null;
            private GraphicsPath m_PathLeftBottom = null;
            private GraphicsPath m_PathRightTop = null;
            private GraphicsPath m_PathRightBottom = null;

            private enum SysButtons { None, Close, Minimize, Maximize };
            /// <summary>
            /// Button under the cursor, or None; a repaint is requested whenever it changes so the
            /// highlighted slice follows the mouse.
            /// </summary>
            private SysButtons m_CurrentButton = SysButtons.None;
            /// <summary>
            /// Set around SetWindowLong in UpdateStyle so that the STYLECHANGED message this
            /// produces does not re-enter UpdateStyle.
            /// </summary>
            private bool       m_bStopStyle = false;

            public SubclassWindow(Form FormToSkin, XmlProps XmlData)
            {
                m_XmlData = XmlData;
                // The context is stored before the handle is assigned so that a non-client paint
                // triggered by the style change below can already allocate a buffer.
                m_BufferedContext = BufferedGraphicsManager.Current;
                m_FormToSkin = FormToSkin;

                //Subclass the window if it's already created
                if(m_FormToSkin.Handle != IntPtr.Zero)
                {
                    // Reading Form.Handle creates the window if needed, so the hook and the style
                    // change happen here, before the skin values below are read; messages that
                    // arrive meanwhile see the default borders and no images.
                    this.AssignHandle(FormToSkin.Handle);
                    this.UpdateStyle();
                }

                // Receives MainBorders from TryGetRect and is then converted to the RECT used
                // everywhere else.
                Rectangle rc = new Rectangle();

                if(m_XmlData != null)
                {
                    // An image that is not found stays null; painting then skips the frame and
                    // buttons, and hit testing skips the button strip.
                    if(!m_XmlData.TryGetImage("Main",            out m_imgMain))           m_imgMain = null;
                    if(!m_XmlData.TryGetImage("SysButtons",      out m_imgSysButtons))     m_imgSysButtons = null;
                    if(!m_XmlData.TryGetImage("SysButtonsSelect",out m_imgSysButtonsSel))  m_imgSysButtonsSel = null;

                    if(m_XmlData.TryGetInteger("CaptionTop", out int szCaptionTop)) m_szCaptionTop = szCaptionTop;
                    if(m_XmlData.TryGetInteger("CaptionBottom", out int szCaptionBottom)) m_szCaptionBottom = szCaptionBottom;

                    if(m_XmlData.TryGetSize("Icon", out Size szIcon)) m_szIcon = szIcon;

                    // The return value is not checked, so m_rcBorders takes rc as TryGetRect
                    // leaves it, replacing the default borders.
                    m_XmlData.TryGetRect("MainBorders",      out rc);
                    m_rcBorders = new RECT(rc);
                    if(m_XmlData.TryGetPoint("SysButtons", out Point ptSysButtons)) m_ptSysButtons = ptSysButtons;
                    if(m_XmlData.TryGetInteger("SysButtonsMaximizeOffset", out int szSysButtonsMaximizeOffset)) m_szSysButtonsMaximizeOffset = szSysButtonsMaximizeOffset;
                    if(m_XmlData.TryGetInteger("SysButtonsCloseOffset", out int szSysButtonsCloseOffset)) m_szSysButtonsCloseOffset = szSysButtonsCloseOffset;

                    if(m_XmlData.TryGetColor("CaptionFontColor", out Color clr)) clrCaptionText = clr;
                    m_XmlData.TryGetFont("CaptionFont", out m_fntCaptionFont);
                    if(m_XmlData.TryGetInteger("SpaceBetweenIconAndCaption", out int szSpaceBetweenIconAndCaption)) m_szSpaceBetweenIconAndCaption = szSpaceBetweenIconAndCaption;

                    // Each corner of Main, cut out at the border sizes, becomes a temporary bitmap
                    // traced into a GraphicsPath; only the path is kept, and the bitmap is
                    // disposed at once.
                    var bitmap = BmpUtils.GetLeftTopBitmap(m_imgMain, m_rcBorders);
                    m_PathLeftTop = BmpUtils.GraphicsPathFromImage(bitmap);
                    bitmap.Dispose();

                    bitmap = BmpUtils.GetRightTopBitmap(m_imgMain, m_rcBorders);
                    m_PathRightTop = BmpUtils.GraphicsPathFromImage(bitmap);
                    bitmap.Dispose();

                    bitmap = BmpUtils.GetLeftBottomBitmap(m_imgMain, m_rcBorders);
                    m_PathLeftBottom = BmpUtils.GraphicsPathFromImage(bitmap);
                    bitmap.Dispose();

                    bitmap = BmpUtils.GetRightBottomBitmap(m_imgMain, m_rcBorders);
                    m_PathRightBottom = BmpUtils.GraphicsPathFromImage(bitmap);
                    bitmap.Dispose();
                }

                // Do not use standard background if m_imgMain is defined
                // as it will compromise the performance
                if(m_imgMain != null && m_FormToSkin.BackgroundImage == null)
                {
                    // Copies the middle of Main, the image minus its borders, into its own bitmap
                    // and sets it as the form's stretched background. With Main at 200x150 and
                    // borders of L15 T35 R15 B15, a 170x100 slice is taken from (15,35). This
                    // happens only when the form has no background image of its own.
                    m_imgBackground = new Bitmap( m_imgMain.Width - m_rcBorders.Right - m_rcBorders.Left, m_imgMain.Height - m_rcBorders.Bottom - m_rcBorders.Top);
                    Graphics graphics = Graphics.FromImage(m_imgBackground);
                    Rectangle source = new Rectangle(m_rcBorders.Left, m_rcBorders.Top, m_imgMain.Width - m_rcBorders.Right - m_rcBorders.Left, m_imgMain.Height - m_rcBorders.Bottom - m_rcBorders.Top);
                    Rectangle target = new Rectangle(0, 0, m_imgBackground.Width, m_imgBackground.Height);
                    graphics.DrawImage(m_imgMain, target, source, GraphicsUnit.Pixel);
                    graphics.Dispose();

                    m_FormToSkin.BackgroundImage = m_imgBackground;
                    m_FormToSkin.BackgroundImageLayout = ImageLayout.Stretch;
                }
            }

            /// <summary>
            /// Releases the paint buffer when this object is collected.
            /// </summary>
            ~SubclassWindow()
            {
                if(m_BufferedGraphics != null)
                    m_BufferedGraphics.Dispose();
            }

            /// <summary>
            /// Window state as of the previous WINDOWPOSCHANGED, used to detect the step from
            /// Maximized to Normal.
            /// </summary>
            private FormWindowState LastState = FormWindowState.Normal;
            /// <summary>
            /// True only while the default procedure handles that restoring WINDOWPOSCHANGED, so
            /// the NCCALCSIZE it produces goes to the default procedure without the skin borders.
            /// </summary>
            private bool InRestoringMode = false;

            /// <summary>
            /// Skinning is off only for an MDI child that is maximized; all of its messages go
            /// straight to the default procedure.
            /// </summary>
            private bool IsProcessNcArea
            {
                get
                {
                    return m_FormToSkin != null &&
                    (m_FormToSkin.MdiParent == null ||
                     m_FormToSkin.WindowState != FormWindowState.Maximized);
                }
            }

            /// <summary>
            /// Removes WS_BORDER and WS_DLGFRAME, which together form the caption style, so Windows
            /// draws neither a caption nor a border of its own. SWP_FRAMECHANGED then makes Windows
            /// recalculate the frame without moving, sizing, activating or reordering the window.
            /// Nothing is sent when the style already lacks both bits, so a later STYLECHANGED does
            /// not loop.
            /// </summary>
            private void UpdateStyle()
            {
                if(m_bStopStyle) return;


                int dwStyle = Win32Api.GetWindowLong(this.Handle, GWLIndex.GWL_STYLE);
                int dwOldStyle = dwStyle;

                if((dwStyle & (int)WindowStyles.WS_BORDER) != 0)
                    dwStyle &= ~(int)WindowStyles.WS_BORDER;
                if((dwStyle & (int)WindowStyles.WS_DLGFRAME) != 0)
                    dwStyle &= ~(int)WindowStyles.WS_DLGFRAME;
        
                if(dwOldStyle != dwStyle)
                {
                    // SetWindowLong with GWL_STYLE sends WM_STYLECHANGED synchronously, which
                    // would call back into UpdateStyle without this guard.
                    m_bStopStyle = true;
                    Win32Api.SetWindowLong(m_FormToSkin.Handle, GWLIndex.GWL_STYLE, dwStyle);
                    m_bStopStyle = false;

                    // The -1 coordinates are ignored because of SWP_NOSIZE and SWP_NOMOVE; the
                    // call exists only for SWP_FRAMECHANGED, which makes Windows send NCCALCSIZE
                    // again.
                    Win32Api.SetWindowPos(m_FormToSkin.Handle, IntPtr.Zero, -1, -1, -1, -1, (uint)(SWPFlags.SWP_NOSIZE | SWPFlags.SWP_NOMOVE | SWPFlags.SWP_NOZORDER | SWPFlags.SWP_NOREDRAW | SWPFlags.SWP_NOACTIVATE | SWPFlags.SWP_FRAMECHANGED));
                }
            }

            /// <summary>
            /// A case that leaves processed false passes the message on to the default procedure,
            /// so the skin only replaces the handling it sets processed for.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                bool processed = false;

                if(this.IsProcessNcArea)
                {
                    switch ((Win32Messages)m.Msg)
                    {
                        case Win32Messages.STYLECHANGED:
                        {
                            UpdateStyle();
                            break;
                        }

                        // Activation messages are deliberately left to the default procedure;
                        // break without processed lets them through.
                        case Win32Messages.ACTIVATEAPP:
                        case Win32Messages.ACTIVATE:
                        case Win32Messages.NCACTIVATE:
                        case Win32Messages.MDIACTIVATE:
                        {
                            break;
                        }

                        // A press on the icon or the buttons is handled here; any other press goes on
                        // to the default procedure, so dragging and resizing still start.
                        case Win32Messages.NCLBUTTONDOWN:
                        {
                            processed = OnNcLButtonDown(m);
                            break;
                        }

                        // Every non-client mouse move is consumed after hover tracking, so the
                        // default procedure sees none of them.
                        case Win32Messages.NCMOUSEMOVE:
                        {
                            OnNcMouseMove(m);
                            m.Result = IntPtr.Zero;
                            processed = true;
                            break;
                        }

                        case Win32Messages.NCLBUTTONUP:
                        {
                            processed = OnNcLButtonUp(m);
                            break;
                        }

                        // A maximized window drops the shaped region so the whole rectangle shows.
                        // On the step from Maximized back to Normal, the default procedure runs
                        // here with InRestoringMode set, and the message is then marked processed
                        // so it is not handled a second time.
                        case Win32Messages.WINDOWPOSCHANGED:
                        {
                            if(m_FormToSkin.WindowState == FormWindowState.Maximized)
                                m_FormToSkin.Region = null;

                            if(m_FormToSkin.WindowState == FormWindowState.Normal &&                 
                               LastState == FormWindowState.Maximized)
                            {
                                this.InRestoringMode = true;
                                base.WndProc(ref m);
                                this.InRestoringMode = false;
                                processed = true;
                            }
                            LastState = m_FormToSkin.WindowState;

                            break;
                        }

                        // Invalidates the frame so the new caption is drawn; processed stays false
                        // so the default procedure still stores the text.
                        case Win32Messages.WM_SETTEXT:
                        {
                            Win32Api.RedrawWindow(m_FormToSkin.Handle, IntPtr.Zero, IntPtr.Zero, 
                                (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
                            break;
                        }

                        case Win32Messages.NCHITTEST:
                        {
                            // For NCHITTEST, LParam packs the screen x in its low word and y in
                            // its high word, which is how Point(int) splits it.
                            Point hit_pt = new Point(m.LParam.ToInt32());

                            // Points outside the form's bounds are left to the default procedure.
                            if(m_FormToSkin.Bounds.Contains(hit_pt))
                            {
                                m.Result = new IntPtr((int)HitTest(hit_pt)); // No mouse processing from the underlying functions
                                processed = true;
                            }
                        
                            break;
                        }

                        case Win32Messages.NCPAINT:
                        {
                            // The whole frame is painted by OnNcPaint, and processed keeps the
                            // default non-client painting from running over it.
                            OnNcPaint(m);
                            m.Result = new IntPtr(1);
                            processed = true;
                            break;
                        }

                        case Win32Messages.NCCALCSIZE:
                        {
                            if(this.InRestoringMode)
                                break;

                            // When WParam is 1, rect0 holds the proposed window rectangle on entry
                            // and must hold the client rectangle on return; other cases and MDI
                            // children go to the default procedure.
                            if(m.WParam == new IntPtr(1))
                            {
                                if(m_FormToSkin.MdiParent != null) break;

                                NCCALCSIZE_PARAMS nc = (NCCALCSIZE_PARAMS) m.GetLParam(typeof(NCCALCSIZE_PARAMS));
                                // The proposed client rectangle is shrunk by the skin borders, as
                                // FormSkin does, so the client area starts inside the drawn frame.
                                nc.rect0.Top += m_rcBorders.Top;
                                nc.rect0.Left += m_rcBorders.Left;
                                nc.rect0.Right -= m_rcBorders.Right;
                                nc.rect0.Bottom -= m_rcBorders.Bottom;

                                // Writes the changed rectangle back into the caller's structure;
                                // without this the border offsets would be lost.
                                Marshal.StructureToPtr(nc, m.LParam, true);
                                processed = true;
                            }

                            break;
                        }

                    }
                }

                if(!processed)
                    base.WndProc(ref m);
            }

            /// <summary>
            /// Paints the whole frame (borders, system buttons, icon and caption) into the
            /// off-screen buffer. It then copies the buffer to the window DC, clipped so the client
            /// rectangle is left untouched. The window region is rebuilt here too, but only when
            /// the size changes.
            /// </summary>
            private void OnNcPaint(Message m)
            {
                IntPtr hdc = Win32Api.GetWindowDC(m.HWnd);
                Graphics graph = Graphics.FromHdc(hdc);
                // The visible bounds of the window DC serve as the window's size in window
                // coordinates for all layout below.
                RectangleF visible = graph.VisibleClipBounds;
                Rectangle visible_clip = new Rectangle((int)visible.Left, (int)visible.Top, (int)visible.Width, (int)visible.Height);

                //Setup buffer and window region
                if(m_BufferedGraphics == null || m_CurrentCacheSize != visible_clip.Size)
                {
                    // The buffer and region are rebuilt only on the first paint or after a size
                    // change; on other paints the cached ones are reused.
                    if(m_BufferedGraphics != null) m_BufferedGraphics.Dispose();

                    m_BufferedGraphics = 
                        m_BufferedContext.Allocate(graph, new Rectangle(0, 0, visible_clip.Width, visible_clip.Height));

                    m_CurrentCacheSize = visible_clip.Size;

                    // Region = central band at full width + top and bottom strips between the
                    // corners + four corner outlines. For a 400x300 window with borders of L15 T35
                    // R15 B15, that gives a central band of (0,35,400,250), a top strip of
                    // (15,0,370,35) and a bottom strip of (15,285,370,15), with the right corners
                    // shifted to x = 385.
                    GraphicsPath path = new GraphicsPath();
                    //Central Part
                    path.AddRectangle(new Rectangle(0, m_rcBorders.Top, visible_clip.Width, visible_clip.Height - m_rcBorders.Top - m_rcBorders.Bottom));
                    //Top Part
                    path.AddRectangle(new Rectangle(m_rcBorders.Left, 0, visible_clip.Width - m_rcBorders.Left - m_rcBorders.Right, m_rcBorders.Top));
                    //Bottom Part
                    path.AddRectangle(new Rectangle(m_rcBorders.Left, visible_clip.Height - m_rcBorders.Bottom, visible_clip.Width - m_rcBorders.Left - m_rcBorders.Right, m_rcBorders.Bottom));
                    //Left-Top Corner
                    path.AddPath(m_PathLeftTop, true);
                    //Right-Top Corner
                    GraphicsPath path_RT = new GraphicsPath();
                    // The shared corner path is copied before it is transformed so the stored
                    // template keeps its local coordinates for the next rebuild.
                    path_RT.AddPath(m_PathRightTop, true);
                    Matrix mx = new Matrix();

                    // Moves the right-top outline to the right edge: x offset = width - right
                    // border.
                    mx.Translate((float)visible_clip.Width - (float)m_rcBorders.Right, 0);
                    path_RT.Transform(mx);
                    path.AddPath(path_RT, true);
                    path_RT.Dispose();

                    //Right-Bottom Corner
                    GraphicsPath path_RB = new GraphicsPath();
                    path_RB.AddPath(m_PathRightBottom, true);
                    // The matrix is reset before each corner so the translations do not add up.
                    mx.Reset();
                    mx.Translate((float)visible_clip.Width - (float)m_rcBorders.Right, (float)visible_clip.Height - (float)m_rcBorders.Bottom);
                    path_RB.Transform(mx);
                    path.AddPath(path_RB, true);
                    path_RB.Dispose();
                    //Left-Bottom Corner
                    GraphicsPath path_LB = new GraphicsPath();
                    path_LB.AddPath(m_PathLeftBottom, true);
                    mx.Reset();
                    mx.Translate(0, (float)visible_clip.Height - (float)m_rcBorders.Bottom);
                    path_LB.Transform(mx);
                    path.AddPath(path_LB, true);
                    path_LB.Dispose();

                    m_FormToSkin.Region = new Region(path);
                }



                // Without a Main image this X lets the caption rectangle run to the right edge of
                // the window.
                Point pt = new Point(visible_clip.Width, 0);

                if(m_imgMain != null)
                {
                    BmpUtils.DrawBorders(m_BufferedGraphics.Graphics, m_imgMain, visible_clip, m_rcBorders, false);

                    // Left edge of the button strip, using the same formula as HitTest and
                    // OnNcMouseMove so drawing and hit areas line up.
                    pt.X = visible_clip.Width - m_imgMain.Width + m_ptSysButtons.X;
                    pt.Y = m_ptSysButtons.Y;

                    if(m_imgSysButtons != null)
                    {
                        // The hovered button's slice is taken from the selected image and the rest
                        // of the strip from the normal image; with no hover the normal strip is
                        // drawn whole.
                        switch (m_CurrentButton)
                        {
                            case SysButtons.Close:
                            {
                                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons, 
                                    new Rectangle(pt.X, pt.Y, m_szSysButtonsCloseOffset, m_imgSysButtons.Height), 
                                    new Rectangle(0, 0, m_szSysButtonsCloseOffset, m_imgSysButtons.Height), GraphicsUnit.Pixel);

                                if(m_imgSysButtonsSel != null)
                                    m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel, 
                                        new Rectangle(pt.X + m_szSysButtonsCloseOffset, pt.Y, m_imgSysButtonsSel.Width - m_szSysButtonsCloseOffset, m_imgSysButtonsSel.Height), 
                                        new Rectangle(m_szSysButtonsCloseOffset, 0, m_imgSysButtonsSel.Width  - m_szSysButtonsCloseOffset, m_imgSysButtonsSel.Height), GraphicsUnit.Pixel);
                                break;
                            }

                            case SysButtons.Maximize:
                            {
                                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons, 
                                    new Rectangle(pt.X, pt.Y, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),
                                    new Rectangle(0, 0, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height), GraphicsUnit.Pixel);

                                if(m_imgSysButtonsSel != null)
                                    m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel, 
                                        new Rectangle(pt.X+m_szSysButtonsMaximizeOffset, pt.Y, m_szSysButtonsCloseOffset - m_szSysButtonsMaximizeOffset, m_imgSysButtonsSel.Height),
                                        new Rectangle(m_szSysButtonsMaximizeOffset, 0, m_szSysButtonsCloseOffset - m_szSysButtonsMaximizeOffset, m_imgSysButtonsSel.Height), 
                                        GraphicsUnit.Pixel);

                                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons, 
                                    new Rectangle(pt.X + m_szSysButtonsCloseOffset, pt.Y, m_imgSysButtons.Width - m_szSysButtonsCloseOffset, m_imgSysButtons.Height), 
                                    new Rectangle(m_szSysButtonsCloseOffset, 0, m_imgSysButtons.Width - m_szSysButtonsCloseOffset, m_imgSysButtons.Height), 
                                    GraphicsUnit.Pixel);
                                break;
                            }

                            case SysButtons.Minimize:
                            {
                                if(m_imgSysButtonsSel != null)
                                    m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel, 
                                        new Rectangle(pt.X, pt.Y, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),
                                        new Rectangle(0, 0, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height), GraphicsUnit.Pixel);

                                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons, 
                                    new Rectangle(pt.X + m_szSysButtonsMaximizeOffset, pt.Y, m_imgSysButtons.Width - m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height), 
                                    new Rectangle(m_szSysButtonsMaximizeOffset, 0, m_imgSysButtons.Width - m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height), 
                                    GraphicsUnit.Pixel);
                                break;
                            }

                            default:
                            {
                                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons, pt.X, pt.Y, m_imgSysButtons.Width, m_imgSysButtons.Height);
                                break;
                            }
                        }
                    }
                }

                //Draw Small Icon
                Icon icon = new Icon(m_FormToSkin.Icon, new Size(m_szIcon.Width, m_szIcon.Height));
                // Centers the icon in the caption band: y = top + (bottom - top - icon height) /
                // 2, which gives 8 + (24 - 8 - 16) / 2 = 8 with the defaults.
                m_BufferedGraphics.Graphics.DrawIcon(icon, new Rectangle(m_rcBorders.Left, m_szCaptionTop + (m_szCaptionBottom - m_szCaptionTop - m_szIcon.Height) / 2, m_szIcon.Width, m_szIcon.Height));
                icon.Dispose();

                //Draw Caption
                TextFormatFlags align = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping;
                // The caption runs from after the icon and the gap to the start of the button
                // strip. With the defaults, left = 15 + 16 + 5 = 36 and width = pt.X - 36;
                // EndEllipsis shortens text that does not fit.
                Rectangle CaptionRect = new Rectangle(m_rcBorders.Left + m_szIcon.Width + m_szSpaceBetweenIconAndCaption, m_szCaptionTop, pt.X - m_rcBorders.Left - m_szIcon.Width - m_szSpaceBetweenIconAndCaption, m_szCaptionBottom - m_szCaptionTop);
                TextRenderer.DrawText(m_BufferedGraphics.Graphics, m_FormToSkin.Text, m_fntCaptionFont, CaptionRect, clrCaptionText, align);

                // The clip is the frame ring only, the visible area minus the client rectangle, so
                // rendering the full buffer does not overwrite the client area.
                Region region = new Region(visible_clip);
                Rectangle main = new Rectangle(visible_clip.Left + m_rcBorders.Left, visible_clip.Top + m_rcBorders.Top, visible_clip.Width - m_rcBorders.Right - m_rcBorders.Left, visible_clip.Height - m_rcBorders.Bottom - m_rcBorders.Top);
                region.Exclude(main);

                IntPtr hrgn = region.GetHrgn(graph);
                Win32Api.SelectClipRgn(hdc, hrgn);
                // SelectClipRgn keeps its own copy of the region, so the HRGN can be released
                // right after selecting it.
                region.ReleaseHrgn(hrgn);

                // One blit of the whole buffer onto the window DC, limited by the clip region
                // selected above.
                m_BufferedGraphics.Render(graph);

                region.Dispose();
                graph.Dispose();
                // The DC from GetWindowDC has to be returned with ReleaseDC once the Graphics
                // wrapping it is disposed.
                Win32Api.ReleaseDC(m.HWnd, hdc);
            }

            /// <summary>
            /// Size of the current buffer and region; a different visible size makes OnNcPaint
            /// rebuild both.
            /// </summary>
            private Size m_CurrentCacheSize;
            /// <summary>
            /// Shared buffered graphics context taken from BufferedGraphicsManager.Current;
            /// OnNcPaint allocates the paint buffer from it.
            /// </summary>
            private BufferedGraphicsContext m_BufferedContext;

            /// <summary>
            /// Converts the screen point to window-relative coordinates and classifies it in order:
            /// button strip, middle band (client or left/right edge), top band (top edge, top
            /// corners, icon, caption) and bottom band. Anything else is HTNOWHERE. As a side
            /// effect, any result other than HTSYSMENU clears the hover and repaints the frame if
            /// it changed.
            /// </summary>
            private HitTestValues HitTest(Point pt)
            {
                Rectangle bnd = m_FormToSkin.Bounds;
                // Both the point and the bounds are shifted so the window's top-left corner
                // becomes (0,0) for the comparisons below.
                pt.Offset(-m_FormToSkin.Bounds.X, -m_FormToSkin.Bounds.Y);
                bnd.Offset(-bnd.X, -bnd.Y);

                HitTestValues nResult = HitTestValues.HTNOWHERE;

                Rectangle rcSysButtons = new Rectangle();
                if(m_imgMain != null && m_imgSysButtons != null)
                {
                    rcSysButtons.X = rcSysButtons.Y = 0;
                    rcSysButtons.Width  = m_imgSysButtons.Width;
                    rcSysButtons.Height = m_imgSysButtons.Height;
                    rcSysButtons.Offset(bnd.Width - m_imgMain.Width + m_ptSysButtons.X, m_ptSysButtons.Y);
                }

                // SysButtons should be hit tested before captions
                // As they can be within any bound rect
                if(m_imgSysButtons != null && rcSysButtons.Contains(pt))
                {
                    // The buttons report HTSYSMENU, so the press arrives in OnNcLButtonDown with
                    // that code and is consumed there instead of starting a drag.
                    nResult = HitTestValues.HTSYSMENU;
                }
                else if(pt.Y >= m_rcBorders.Top && pt.Y < bnd.Bottom - m_rcBorders.Bottom)
                {
                    nResult = HitTestValues.HTCLIENT;
                    if(pt.X >= 0 && pt.X < m_rcBorders.Left)
                        nResult = HitTestValues.HTLEFT;

                    if(pt.X >= bnd.Right - m_rcBorders.Right && pt.X < bnd.Right)
                        nResult = HitTestValues.HTRIGHT;
                }
                else if(pt.Y >= 0 && pt.Y < m_rcBorders.Top)
                {
                    // Inside the top band: above CaptionTop between the corners is the top edge;
                    // left or right of the borders are the top corners; the icon area opens the
                    // system menu; the rest of the caption band drags the window; anything below
                    // it counts as client.
                    if(pt.Y < m_szCaptionTop && pt.X >= m_rcBorders.Left && pt.X < bnd.Right - m_rcBorders.Right)
                        nResult = HitTestValues.HTTOP;
                    else if(pt.X    < m_rcBorders.Left)
                        nResult = HitTestValues.HTTOPLEFT;
                    else if(pt.X    > bnd.Right - m_rcBorders.Right)
                        nResult = HitTestValues.HTTOPRIGHT;
                    else if(pt.Y >= m_szCaptionTop && pt.Y  < m_szCaptionBottom && pt.X < m_rcBorders.Left + m_szIcon.Width)
                        nResult = HitTestValues.HTSYSMENU;
                    else if(pt.Y  < m_szCaptionBottom)
                        nResult = HitTestValues.HTCAPTION;
                    else
                        nResult = HitTestValues.HTCLIENT;
                }
                else if(pt.Y >= bnd.Bottom - m_rcBorders.Bottom && pt.Y < bnd.Bottom)
                {
                    // Inside the bottom band: between the side borders is the bottom edge; to the
                    // left is the bottom-left corner; anything else is the bottom-right corner.
                    if(pt.X >= m_rcBorders.Left && pt.X < bnd.Right - m_rcBorders.Right)
                        nResult = HitTestValues.HTBOTTOM;
                    else if(pt.X < m_rcBorders.Left)
                        nResult = HitTestValues.HTBOTTOMLEFT;
                    else
                        nResult = HitTestValues.HTBOTTOMRIGHT;
                }

                // For HTSYSMENU the hover is left as it is so that OnNcMouseMove, which knows
                // which button is under the cursor, decides it.
                SysButtons oldButton = m_CurrentButton;

                if(nResult != HitTestValues.HTSYSMENU)
                {
                    m_CurrentButton = SysButtons.None;
                    if(oldButton != m_CurrentButton)
                    {
                        // Repaint
                        Win32Api.RedrawWindow(m_FormToSkin.Handle, IntPtr.Zero, IntPtr.Zero, 
                            (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
                    }
                }

                return nResult;
            }

            /// <summary>
            /// Works out which button is under the cursor from the x offset inside the strip; a
            /// point exactly on a boundary gives None. With the strip at 260 and the defaults, x =
            /// 270 is minimize, x = 290 is maximize and x = 315 is close.
            /// </summary>
            private void OnNcMouseMove(Message m)
            {
                Point pt = new Point(m.LParam.ToInt32());
                Rectangle bnd = m_FormToSkin.Bounds;
                pt.Offset(-m_FormToSkin.Bounds.X, -m_FormToSkin.Bounds.Y);
                bnd.Offset(-bnd.X, -bnd.Y);

                SysButtons oldButton = m_CurrentButton;
                m_CurrentButton = SysButtons.None;
                if(m_imgMain != null && m_imgSysButtons != null)
                {
                    Rectangle rc = new Rectangle(0, 0, m_imgSysButtons.Width, m_imgSysButtons.Height);

                    rc.Offset(bnd.Width - m_imgMain.Width + m_ptSysButtons.X, m_ptSysButtons.Y);

                    if(rc.Contains(pt))
                    {
                        if(pt.X > rc.Left && pt.X < rc.Left + m_szSysButtonsMaximizeOffset)
                            m_CurrentButton = SysButtons.Minimize;
                        else if(pt.X > rc.Left + m_szSysButtonsMaximizeOffset && pt.X < rc.Left + m_szSysButtonsCloseOffset)
                            m_CurrentButton = SysButtons.Maximize;
                        else if(pt.X > rc.Left + m_szSysButtonsCloseOffset && pt.X < rc.Right)
                            m_CurrentButton = SysButtons.Close;
                        else
                            m_CurrentButton = SysButtons.None;
                    }

                    // A repaint is requested only when the hovered button changes, not on every
                    // move.
                    if(oldButton != m_CurrentButton)
                        Win32Api.RedrawWindow(m_FormToSkin.Handle, IntPtr.Zero, IntPtr.Zero, 
                            (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
                }
            }
            
            /// <summary>
            /// On an HTSYSMENU press inside the icon area, it shows the system menu at the cursor
            /// and sends the chosen command as WM_SYSCOMMAND. It returns true for every HTSYSMENU
            /// press, button presses included, so the default procedure never sees them; the
            /// buttons act on release.
            /// </summary>
            private bool OnNcLButtonDown(Message m)
            {
                if(m.WParam == new IntPtr((int)HitTestValues.HTSYSMENU))
                {
                    IntPtr hMenu = Win32Api.GetSystemMenu(m_FormToSkin.Handle, 0);
                    if(hMenu != IntPtr.Zero)
                    {
                        Point pt = new Point(m.LParam.ToInt32());

                        if(pt.Y >= m_FormToSkin.Bounds.Top + m_szCaptionTop             && pt.Y < m_FormToSkin.Bounds.Top + m_szCaptionBottom 
                            && pt.X >= m_FormToSkin.Bounds.Left + m_rcBorders.Left  && pt.X < m_FormToSkin.Bounds.Left + m_rcBorders.Left + m_szIcon.Width)
                        {
                            // TPM_RETURNCMD makes the call return the chosen item ID instead of
                            // posting WM_COMMAND, and it returns 0 when the menu is dismissed.
                            uint uRet = Win32Api.TrackPopupMenu(hMenu, (uint)(TPM.RETURNCMD), 
                                pt.X, pt.Y, 
                                0, m_FormToSkin.Handle, IntPtr.Zero);

                            if(uRet != 0)
                            {
                                Win32Api.SendMessage(m_FormToSkin.Handle, 
                                    (uint)Win32Messages.WM_SYSCOMMAND, new IntPtr(uRet), IntPtr.Zero);
                            }
                        }
                    }
                }

                return m.WParam == new IntPtr((int)HitTestValues.HTSYSMENU);
            }
            
            /// <summary>
            /// Carries out the action of the hovered button and returns true; with no hovered
            /// button it returns false so the default procedure handles the release.
            /// </summary>
            private bool OnNcLButtonUp(Message m)
            {
                switch (m_CurrentButton)
                {
                    case SysButtons.Close:
                    {
                        m_FormToSkin.Close();
                        return true;
                    }
                    case SysButtons.Maximize:
                    {
                        if(m_FormToSkin.WindowState == FormWindowState.Maximized)
                        {
                            // The region is cleared before restoring; OnNcPaint builds a new one
                            // once the frame size no longer matches the cached buffer size.
                            m_FormToSkin.Region = null;
                            m_CurrentButton = SysButtons.None;

                            m_FormToSkin.WindowState = FormWindowState.Normal;

                            m_FormToSkin.Refresh();
                        }
                        else if(m_FormToSkin.WindowState == FormWindowState.Normal || 
                            m_FormToSkin.WindowState == FormWindowState.Minimized)
                        {
                            m_CurrentButton = SysButtons.None;
                            m_FormToSkin.WindowState = FormWindowState.Maximized;
                        }
                        // Invalidates the frame so the strip is drawn without the highlight after
                        // the state change.
                        Win32Api.RedrawWindow(m_FormToSkin.Handle, IntPtr.Zero, IntPtr.Zero, 
                            (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
                        return true;
                    }
                    case SysButtons.Minimize:
                    {
                        // The hover is cleared before the state change so the next paint shows no
                        // highlighted button.
                        m_CurrentButton = SysButtons.None;
                        m_FormToSkin.WindowState = (m_FormToSkin.WindowState == FormWindowState.Minimized) 
                            ? FormWindowState.Normal 
                            : FormWindowState.Minimized;
                        return true;
                    }
                }

                return false;
            }
        }

        #region Public Properties
        /// <summary>
        /// Setting it outside BeginInit/EndInit calls Subclass at once, which hooks the form again
        /// with the new data if the form is already set.
        /// </summary>
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets or sets the skin xml data")]
        public XmlProps SkinData
        {
            get
            {
                return m_XmlData;
            }

            set
            {
                m_XmlData = value;
                if(!m_Initializing) Subclass();
            }
        }

        #endregion

        #region ISupportInitialize Members
        /// <summary>
        /// Called by designer-generated code before the properties are set; it only suppresses
        /// subclassing in the setters.
        /// </summary>
        public void BeginInit()
        {
            m_Initializing = true;
        }

        /// <summary>
        /// Ends the batch and calls Subclass once, after both FormToSkin and SkinData have been
        /// assigned.
        /// </summary>
        public void EndInit()
        {
            m_Initializing = false;
            Subclass();
        }
        #endregion

        #region Code data

        private System.ComponentModel.IContainer components = null;
        private XmlProps m_XmlData = null;
        private bool m_Initializing = false;
        /// <summary>
        /// Form whose window is hooked; set through FormToSkin.
        /// </summary>
        private Form m_FormToSkin = null;
        /// <summary>
        /// Most recent hook made by Subclass; each call stores a new SubclassWindow here.
        /// </summary>
        private SubclassWindow m_Subclass = null;

        #endregion

        #region Constructors

        public _FormSkin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding itself to the container lets the container's disposal reach this component.
        /// </summary>
        public _FormSkin(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container when disposing is true, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Properties
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets or sets the parent form which should be skinned")]
        public Form FormToSkin
        {
            get
            {
                return m_FormToSkin;
            }
            set
            {
                // Assigning the same form again is ignored so it is not hooked a second time.
                if(m_FormToSkin == value) return;

                m_FormToSkin = value;

                if(!m_Initializing) Subclass();
            }
        }
        #endregion

        /// <summary>
        /// Hooks only when a form and skin data are both set and the component is not in design
        /// mode; every qualifying call builds a new SubclassWindow from the current values.
        /// </summary>
        private void Subclass()
        {
            if(m_FormToSkin != null && m_XmlData != null && !DesignMode)
            {
                m_Subclass = new SubclassWindow(m_FormToSkin, m_XmlData);
            }
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
