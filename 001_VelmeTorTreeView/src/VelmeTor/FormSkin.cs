/*
 * Draws the window frame from a skin image and supplied metrics in place of the system frame, and
 * handles the caption, the icon menu and three caption buttons itself. Setting SkinData loads
 * images, sizes and colors, builds four corner paths and fills the background from the middle of
 * the skin image. WndProc then shrinks the client area by the border sizes, paints the frame into
 * a buffer on each non-client paint, maps pointer positions to hit-test codes and turns releases
 * on the buttons strip into close, maximize and minimize actions. The hovered button lives in
 * m_CurrentButton, which the mouse-move and hit-test paths write and the painter and release
 * handler read. Bounds changes made through Form's API are dropped unless they go through this
 * class's Size, Width, Height or ClientSize setters or happen in design mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VelmeTor.Win32;
using XmlUtils;

namespace VelmeTor
{
  /// <summary>
  /// Represents form skin
  /// </summary>
  public class FormSkin : System.Windows.Forms.Form
  {

    #region Private members

    /// <summary>
    /// Back buffer structure.
    /// </summary>
    private BufferedGraphicsContext m_BufferedContext;
    /// <summary>
    /// Current cached size of the buffer.
    /// </summary>
    private Size m_CurrentCacheSize;
    /// <summary>
    /// Thickness of the frame on each side, in pixels. These values are subtracted from the window
    /// edges and are never used as coordinates. They size the client area, the hit-test zones and
    /// the slicing of the skin image.
    /// </summary>
    private RECT m_rcBorders = new RECT(15, 35, 15, 15);
    /// <summary>
    /// The caption band runs from m_szCaptionTop to m_szCaptionBottom in window coordinates. It
    /// places the icon and text, and it separates caption hits from the top border and the client
    /// area.
    /// </summary>
    private int m_szCaptionTop = 8;
    private int m_szCaptionBottom = 24;
    private Size m_szIcon = new Size(16, 16);
    private int m_szSpaceBetweenIconAndCaption = 5;
    private Color clrCaptionText = Color.FromArgb(255, 255, 255);
    /// <summary>
    /// Position of the buttons strip within the skin image. The image's right edge is aligned with
    /// the window's right edge, so the strip keeps its distance from the right side as the window
    /// widens.
    /// </summary>
    private Point m_ptSysButtons = new Point(60, 5);
    /// <summary>
    /// X offsets inside the buttons strip where the maximize and close columns begin. Minimize
    /// covers 0 up to the first offset, maximize the span between the two, and close the rest of
    /// the strip.
    /// </summary>
    private int m_szSysButtonsMaximizeOffset = 27;
    private int m_szSysButtonsCloseOffset = 49;
    /// <summary>
    /// Defines current place of the mouse
    /// </summary>
    private SysButtons m_CurrentButton = SysButtons.None;

    /// <summary>
    /// Images read from the skin. An image the skin lacks is left null, and the painter and hit
    /// test skip the parts that need it.
    /// </summary>
    private XmlProps m_XmlData = null;
    private Image m_imgBackground = null;
    private Image m_imgMain = null;
    private Image m_imgSysButtons = null;
    private Image m_imgSysButtonsSel = null;
    private Font m_fntCaptionFont = null;

    /// <summary>
    /// Off-screen buffer the frame is composed in. It is reallocated, together with the window
    /// region, whenever the window size changes.
    /// </summary>
    private BufferedGraphics m_BufferedGraphics = null;

    /// <summary>
    /// Corner outlines in corner-local coordinates. OnNcPaint translates them to their corners when
    /// it builds the window region.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath m_PathLeftTop = null;
    private System.Drawing.Drawing2D.GraphicsPath m_PathLeftBottom = null;
    private System.Drawing.Drawing2D.GraphicsPath m_PathRightTop = null;
    private System.Drawing.Drawing2D.GraphicsPath m_PathRightBottom = null;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FormSkin"/> class.
    /// </summary>
    public FormSkin()
    {
      InitializeComponent();

      // BufferedGraphicsManager.Current is the shared context, and OnNcPaint allocates the frame
      // buffer from it.
      m_BufferedContext = BufferedGraphicsManager.Current;
    }

    [Category("Behavior")]
    [Description("Gets or sets the skin xml data")]
    public XmlProps SkinData
    {
      get
      {
        return m_XmlData;
      }
      set
      {
        m_XmlData = value;
        // Assigning null stores it, but InitSkin then does nothing, so the previous skin's images,
        // metrics and corner paths stay in use.
        InitSkin();
      }
    }


    private void InitSkin()
    {
      Rectangle rc;

      // Integer, size, point and color values overwrite the field defaults only when the skin has
      // them, while images are reset to null when missing.
      if (m_XmlData != null)
      {
        // Images
        if (!m_XmlData.TryGetImage("Main", out m_imgMain)) m_imgMain = null;
        if (!m_XmlData.TryGetImage("SysButtons", out m_imgSysButtons)) m_imgSysButtons = null;
        if (!m_XmlData.TryGetImage("SysButtonsSelect", out m_imgSysButtonsSel)) m_imgSysButtonsSel = null;

        // Integers
        if (m_XmlData.TryGetInteger("CaptionTop", out int szCaptionTop)) m_szCaptionTop = szCaptionTop;
        if (m_XmlData.TryGetInteger("CaptionBottom", out int szCaptionBottom)) m_szCaptionBottom = szCaptionBottom;

        // Sizes
        if (m_XmlData.TryGetSize("Icon", out Size szIcon)) m_szIcon = szIcon;

        // Rectangles
        m_XmlData.TryGetRect("MainBorders", out rc);
        m_rcBorders = new RECT(rc);

        // Points
        if (m_XmlData.TryGetPoint("SysButtons", out Point ptSysButtons)) m_ptSysButtons = ptSysButtons;

        // Integers
        if (m_XmlData.TryGetInteger("SysButtonsMaximizeOffset", out int szSysButtonsMaximizeOffset)) m_szSysButtonsMaximizeOffset = szSysButtonsMaximizeOffset;
        if (m_XmlData.TryGetInteger("SysButtonsCloseOffset", out int szSysButtonsCloseOffset)) m_szSysButtonsCloseOffset = szSysButtonsCloseOffset;

        // Colors
        if (m_XmlData.TryGetColor("CaptionFontColor", out Color clr)) clrCaptionText = clr;

        // Fonts
        m_XmlData.TryGetFont("CaptionFont", out m_fntCaptionFont);

        // Integers
        if (m_XmlData.TryGetInteger("SpaceBetweenIconAndCaption", out int szSpaceBetweenIconAndCaption)) m_szSpaceBetweenIconAndCaption = szSpaceBetweenIconAndCaption;

        // Cache border corners
        Bitmap img = BmpUtils.GetLeftTopBitmap(m_imgMain, m_rcBorders);
        // Each corner bitmap is obtained from the main image and the border sizes, then turned
        // into a path kept for the window region. The bitmap is disposed at once, so only the
        // paths are retained.
        m_PathLeftTop = BmpUtils.GraphicsPathFromImage(img);
        img.Dispose();
        img = BmpUtils.GetRightTopBitmap(m_imgMain, m_rcBorders);
        m_PathRightTop = BmpUtils.GraphicsPathFromImage(img);
        img.Dispose();
        img = BmpUtils.GetLeftBottomBitmap(m_imgMain, m_rcBorders);
        m_PathLeftBottom = BmpUtils.GraphicsPathFromImage(img);
        img.Dispose();
        img = BmpUtils.GetRightBottomBitmap(m_imgMain, m_rcBorders);
        m_PathRightBottom = BmpUtils.GraphicsPathFromImage(img);
        img.Dispose();

        // The background is the part of the skin image inside the borders, stretched over the
        // client area. A background already set, including one from an earlier skin, is kept.
        // Example: a 200x150 image with borders 15 left, 35 top, 15 right and 15 bottom gives a
        // 170x100 bitmap copied from (15,35).
        if (m_imgMain != null && BackgroundImage == null)
        {
          m_imgBackground = new Bitmap(m_imgMain.Width - m_rcBorders.Right - m_rcBorders.Left, m_imgMain.Height - m_rcBorders.Bottom - m_rcBorders.Top);
          Graphics g = Graphics.FromImage(m_imgBackground);
          Rectangle rcSrc = new Rectangle(m_rcBorders.Left, m_rcBorders.Top, m_imgMain.Width - m_rcBorders.Right - m_rcBorders.Left, m_imgMain.Height - m_rcBorders.Bottom - m_rcBorders.Top);
          Rectangle rcDst = new Rectangle(0, 0, m_imgBackground.Width, m_imgBackground.Height);
          g.DrawImage(m_imgMain, rcDst, rcSrc, GraphicsUnit.Pixel);
          g.Dispose();
          BackgroundImage = m_imgBackground;
          BackgroundImageLayout = ImageLayout.Stretch;
        }
      }
    }

    #endregion

    #region Private Helper functions

    /// <summary>
    /// Invalidate NC areas to force redrawing of the border.
    /// </summary>
    private void RedrawFrame()
    {
      // RDW_FRAME together with RDW_INVALIDATE makes Windows send WM_NCPAINT, so every state
      // change is drawn by OnNcPaint.
      Win32Api.RedrawWindow(Handle, IntPtr.Zero, IntPtr.Zero, 
        (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
    }

    #endregion

    #region Message processing

    /// <summary>
    /// Non-client messages are answered here so the system never draws its own frame. A message
    /// that a case leaves unprocessed, and every message in design mode, goes to the base handler.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      // Skip processing messages in DesignMode
      if (DesignMode)
      {
        base.WndProc(ref m);
        return;
      }

      // bProcessed decides at the end whether the base handler runs. Each case sets it when it
      // answers the message itself.
      bool bProcessed = false;

      switch ((Win32Messages)m.Msg)
      {
        // Redraw border when activation state is changed
        case Win32Messages.ACTIVATE:
        case Win32Messages.ACTIVATEAPP:
        case Win32Messages.WM_MOUSEACTIVATE:
          // Activation messages still reach the base handler; the frame is only invalidated.
          RedrawFrame();
          break;

        // Redraw border when window text is changed
        case Win32Messages.WM_SETTEXT:
          // The message still goes to the base handler, so the text is stored, and the invalidated
          // frame then repaints with it.
          RedrawFrame();
          break;

        // Redraw border when window activation state is changed
        case Win32Messages.NCACTIVATE:
          RedrawFrame();
          // do not darken nonclient area if window is not active
          bProcessed = true;
          // Deactivation (wParam zero) returns nonzero, which lets it proceed. Because the message
          // never reaches the default handler, the system draws no inactive caption over the skin.
          if (m.WParam == IntPtr.Zero)
            m.Result = new IntPtr(1);       // tells Windows we will not change the active caption
          break;

        // Forbid nonclient painting
        case Win32Messages.NCPAINT:
          OnNcPaint(m);
          // OnNcPaint returns without calling the base handler, which keeps the system frame from
          // being drawn over the skin.
          m.Result = new IntPtr(1);
          bProcessed = true;
          break;

        // Calculate client area bounds
        case Win32Messages.NCCALCSIZE:
          // With wParam 1, lParam points to NCCALCSIZE_PARAMS whose first rectangle is the
          // proposed window rectangle, and shrinking it by the border sizes makes it the client
          // rectangle. Example: window (100,100)-(500,400) with borders 15, 35, 15, 15 gives
          // client (115,135)-(485,385), which is 370x250.
          if (m.WParam == (IntPtr)1)
          {    // wParam == 1
            // MDI children leave the message unprocessed, so the default handler sizes their
            // client area.
            if (MdiParent != null)
              break;
            NCCALCSIZE_PARAMS p = (NCCALCSIZE_PARAMS)m.GetLParam(typeof(NCCALCSIZE_PARAMS));
            WINDOWPOS? wPos = (WINDOWPOS?)Marshal.PtrToStructure(p.lppos, // lppos is NULL under Mono
                                                    typeof(WINDOWPOS));
            p.rect0.Top += m_rcBorders.Top;
            p.rect0.Left += m_rcBorders.Left;
            p.rect0.Right -= m_rcBorders.Right;
            p.rect0.Bottom -= m_rcBorders.Bottom;
            Marshal.StructureToPtr(p, m.LParam, true);
            bProcessed = true;
            m.Result = IntPtr.Zero;
          }
          else
          {            // wParam == 0
            // With wParam 0, lParam is a single RECT holding the window rectangle, and it is
            // shrunk the same way.
            RECT rc = (RECT)Marshal.PtrToStructure(m.LParam,
                                                    typeof(RECT));
            rc.Top += m_rcBorders.Top;
            rc.Left += m_rcBorders.Left;
            rc.Right -= m_rcBorders.Right;
            rc.Bottom -= m_rcBorders.Bottom;
            Marshal.StructureToPtr(rc, m.LParam, true);
            bProcessed = true;
            m.Result = IntPtr.Zero;
          }
          break;

        // Suppress themed non-client caption and frame drawing
        case Win32Messages.WM_NCUAHDRAWCAPTION:
        case Win32Messages.WM_NCUAHDRAWFRAME:
          bProcessed = true;
          break;

        case Win32Messages.NCHITTEST:
          {
            // lParam packs the screen x in its low 16 bits and y in its high 16 bits, which
            // Point(int) splits. Points outside Bounds go to the default handler.
            Point pt = new Point(m.LParam.ToInt32());
            if (this.Bounds.Contains(pt))
            {
              m.Result = (IntPtr)HitTest(pt);
              bProcessed = true;
            }
            break;
          }

        case Win32Messages.NCLBUTTONDOWN:
          // wParam carries the hit-test code that HitTest returned for the press point.
          bProcessed = OnNcLButtonDown(m);
          break;

        case Win32Messages.NCLBUTTONUP:
          bProcessed = OnNcLButtonUp(m);
          break;

        case Win32Messages.NCMOUSEMOVE:
          // Hover tracking is handled entirely here; the default handler never sees non-client
          // mouse moves.
          OnNcMouseMove(m);
          m.Result = IntPtr.Zero;
          bProcessed = true;
          break;
      }

      // Pass unprocessed messages to the default handler
      if (!bProcessed)
        base.WndProc(ref m);
    }

    /// <summary>
    /// On NC painting event handler.
    /// </summary>
    private void OnNcPaint(Message msg)
    {

      // GetWindowDC covers the whole window including the frame, so its visible clip bounds give
      // the full window size in window-relative coordinates.
      IntPtr ptrDC = Win32Api.GetWindowDC(msg.HWnd);

      // Create graphics
      Graphics g = Graphics.FromHdc(ptrDC);
      RectangleF rcrf = g.VisibleClipBounds;
      Rectangle rc = new Rectangle((int)rcrf.Left, (int)rcrf.Top, (int)rcrf.Width, (int)rcrf.Height);

      // Reset buffered graphics if necessary
      if (m_BufferedGraphics == null || m_CurrentCacheSize != rc.Size)
      {
        // The buffer and the region depend only on the window size, so both are rebuilt only when
        // the size differs from the cached one.
        if (m_BufferedGraphics != null)
          m_BufferedGraphics.Dispose();

        m_BufferedGraphics = m_BufferedContext.Allocate(g,
                    new Rectangle(0, 0, rc.Width, rc.Height));

        m_CurrentCacheSize = rc.Size;

        // Build region
        GraphicsPath gpClip = new GraphicsPath();
        // Add areas to clip
        gpClip.AddRectangle(new Rectangle(0, m_rcBorders.Top, rc.Width, rc.Height - m_rcBorders.Top - m_rcBorders.Bottom));
        // Along with the full-width middle band added above, the top and bottom strips span
        // between the corners, and the skin's corner paths fill the corners. Example for a 400x300
        // window with borders 15, 35, 15, 15: middle band (0,35,400,250), top strip (15,0,370,35),
        // bottom strip (15,285,370,15).
        gpClip.AddRectangle(new Rectangle(m_rcBorders.Left, 0, rc.Width - m_rcBorders.Left - m_rcBorders.Right, m_rcBorders.Top));
        gpClip.AddRectangle(new Rectangle(m_rcBorders.Left, rc.Height - m_rcBorders.Bottom, rc.Width - m_rcBorders.Left - m_rcBorders.Right, m_rcBorders.Bottom));
        if (m_PathLeftTop != null)
        {
          gpClip.AddPath(m_PathLeftTop, true);
        }
        // One matrix is reused for the three translated corners and reset between them. Right
        // corners move to width minus the right border, and bottom corners to height minus the
        // bottom border, giving (385,0), (385,285) and (0,285) in the 400x300 example.
        Matrix m = new Matrix();
        if (m_PathRightTop != null)
        {
          GraphicsPath gp = new GraphicsPath();
          gp.AddPath(m_PathRightTop, true);
          m.Translate(rc.Width - m_rcBorders.Right, 0);
          gp.Transform(m);
          gpClip.AddPath(gp, true);
          gp.Dispose();
        }
        if (m_PathRightBottom != null)
        {
          GraphicsPath gp = new GraphicsPath();
          gp.AddPath(m_PathRightBottom, true);
          m.Reset();
          m.Translate(rc.Width - m_rcBorders.Right, rc.Height - m_rcBorders.Bottom);
          gp.Transform(m);
          gpClip.AddPath(gp, true);
          gp.Dispose();
        }
        if (m_PathLeftBottom != null)
        {
          GraphicsPath gp = new GraphicsPath();
          gp.AddPath(m_PathLeftBottom, true);
          m.Reset();
          m.Translate(0, rc.Height - m_rcBorders.Bottom);
          gp.Transform(m);
          gpClip.AddPath(gp, true);
          gp.Dispose();

          Region = new Region(gpClip);
        }
      }

      // Draw caption and border stretching
      Point ptSysButtons = new Point(rc.Width, 0);
      // Without a main image, the buttons point stays at the right window edge, so the caption
      // text may run up to that edge.
      if (m_imgMain != null)
      {
        BmpUtils.DrawBorders(m_BufferedGraphics.Graphics, m_imgMain, rc, m_rcBorders, false);

        // Draw system buttons
        ptSysButtons.X = rc.Width - m_imgMain.Width + m_ptSysButtons.X;
        // The strip's x, computed just above, places the strip where it sits in the image once the
        // image's right edge meets the window's. A 400-wide window, a 200-wide image and a strip x
        // of 60 give 260.
        ptSysButtons.Y = m_ptSysButtons.Y;
        if (m_imgSysButtons != null)
        {
          // The hovered column is taken from the selected image and the other columns from the
          // normal image, split at the maximize and close offsets. With no hover, the whole normal
          // strip is drawn.
          switch (m_CurrentButton)
          {
            case SysButtons.Close:    // whole buttons area is selected
              m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons,
                new Rectangle(ptSysButtons.X, ptSysButtons.Y, m_szSysButtonsCloseOffset, m_imgSysButtons.Height),
                new Rectangle(0, 0, m_szSysButtonsCloseOffset, m_imgSysButtons.Height), GraphicsUnit.Pixel);
              if (m_imgSysButtonsSel != null)
                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel,
                  new Rectangle(ptSysButtons.X + m_szSysButtonsCloseOffset, ptSysButtons.Y, m_imgSysButtonsSel.Width - m_szSysButtonsCloseOffset, m_imgSysButtonsSel.Height),
                  new Rectangle(m_szSysButtonsCloseOffset, 0, m_imgSysButtonsSel.Width - m_szSysButtonsCloseOffset, m_imgSysButtonsSel.Height), GraphicsUnit.Pixel);

              break;
            case SysButtons.Maximize:
              // Minimize button is shown normal
              m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons,
                new Rectangle(ptSysButtons.X, ptSysButtons.Y, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),
                new Rectangle(0, 0, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),GraphicsUnit.Pixel);  
              // Maximize button is drawn on sel
              if (m_imgSysButtonsSel != null)
                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel,
                  new Rectangle(ptSysButtons.X + m_szSysButtonsMaximizeOffset, ptSysButtons.Y, m_szSysButtonsCloseOffset - m_szSysButtonsMaximizeOffset, m_imgSysButtonsSel.Height),
                  new Rectangle(m_szSysButtonsMaximizeOffset, 0, m_szSysButtonsCloseOffset - m_szSysButtonsMaximizeOffset, m_imgSysButtonsSel.Height), GraphicsUnit.Pixel);

              // Close button is drawn normal
              m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons,
                new Rectangle(ptSysButtons.X + m_szSysButtonsCloseOffset, ptSysButtons.Y, m_imgSysButtons.Width - m_szSysButtonsCloseOffset, m_imgSysButtons.Height),
                new Rectangle(m_szSysButtonsCloseOffset, 0, m_imgSysButtons.Width - m_szSysButtonsCloseOffset, m_imgSysButtons.Height), GraphicsUnit.Pixel);
              break;
            case SysButtons.Minimize:
              if (m_imgSysButtonsSel != null)
                m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtonsSel,
                  new Rectangle(ptSysButtons.X, ptSysButtons.Y, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),
                  new Rectangle(0, 0, m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),GraphicsUnit.Pixel);  
              // Maximize button is drawn on sel
              m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons,
                  new Rectangle(ptSysButtons.X + m_szSysButtonsMaximizeOffset, ptSysButtons.Y, m_imgSysButtons.Width - m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),
                  new Rectangle(m_szSysButtonsMaximizeOffset, 0, m_imgSysButtons.Width - m_szSysButtonsMaximizeOffset, m_imgSysButtons.Height),GraphicsUnit.Pixel);
              break;
            default:    // nothing is selected
              m_BufferedGraphics.Graphics.DrawImage(m_imgSysButtons,
                ptSysButtons.X, ptSysButtons.Y, m_imgSysButtons.Width, m_imgSysButtons.Height);
              break;
          }
        }
      }

      // Draw icon
      Icon icon = new Icon(Icon, new Size(m_szIcon.Width, m_szIcon.Height));
      // The icon is centered in the caption band: top 8, bottom 24 and a 16-pixel icon give y = 8
      // + (24 - 8 - 16) / 2 = 8, and x is the left border width. new Icon(Icon, size) picks the
      // image closest to the requested size and is disposed after drawing.
      m_BufferedGraphics.Graphics.DrawIcon(icon, new Rectangle(m_rcBorders.Left,
        m_szCaptionTop + (m_szCaptionBottom - m_szCaptionTop - m_szIcon.Height) / 2,
        m_szIcon.Width, m_szIcon.Height));
      icon.Dispose();

      // Draw text
      TextFormatFlags tff = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
        TextFormatFlags.PreserveGraphicsClipping;
      // The caption text runs from after the icon and spacing up to the buttons strip. Example:
      // left border 15, icon 16, spacing 5 and strip at 260 give x 36, width 224 and height 24 - 8
      // = 16; longer text is cut with an ellipsis.
      Rectangle rcCaption = new Rectangle(m_rcBorders.Left + m_szIcon.Width + m_szSpaceBetweenIconAndCaption,
        m_szCaptionTop, ptSysButtons.X - m_rcBorders.Left - m_szIcon.Width - m_szSpaceBetweenIconAndCaption,
        m_szCaptionBottom - m_szCaptionTop);
      TextRenderer.DrawText(m_BufferedGraphics.Graphics, Text, m_fntCaptionFont, rcCaption, clrCaptionText, tff);

      // Exclude client area from repainting
      Region region = new Region(rc);
      // Only the frame may be painted. The client rectangle is cut out of the window rectangle and
      // selected as the DC clip, so rendering the full buffer leaves client content untouched.
      // SelectClipRgn keeps its own copy of the region, which is why the handle can be released
      // right away.
      Rectangle rectToExclude = new Rectangle(rc.Left + m_rcBorders.Left,
          rc.Top + m_rcBorders.Top, rc.Width - m_rcBorders.Right - m_rcBorders.Left,
          rc.Height - m_rcBorders.Bottom - m_rcBorders.Top);
      region.Exclude(rectToExclude);
      IntPtr hRgn = region.GetHrgn(g);
      Win32Api.SelectClipRgn(ptrDC, hRgn);
      region.ReleaseHrgn(hRgn);

      // Flush to screen
      m_BufferedGraphics.Render(g);

      // Dispose objects
      region.Dispose();
      // The Graphics is disposed before ReleaseDC because it wraps the DC obtained above.
      g.Dispose();
      Win32Api.ReleaseDC(msg.HWnd, ptrDC);
    }

    /// <summary>
    /// Hit test for non-client area.
    /// </summary>
    /// <param name="pt">Point in screen coordinates.</param> 
    private HitTestValues HitTest(Point pt)
    {
      // The point and the bounds are made window-relative so every zone compares against border
      // sizes measured from (0,0).
      Rectangle rc = Bounds;
      pt.Offset(-Bounds.X, -Bounds.Y);
      rc.Offset(-rc.X, -rc.Y);

      HitTestValues htv = HitTestValues.HTNOWHERE;
      // Test system buttons
      Rectangle rcSysButtons = new Rectangle();
      // The buttons strip is located as in OnNcPaint. Without both images it stays empty and is
      // never hit.
      if (m_imgMain != null && m_imgSysButtons != null)
      {
        rcSysButtons.X = rcSysButtons.Y = 0;
        rcSysButtons.Width = m_imgSysButtons.Width;
        rcSysButtons.Height = m_imgSysButtons.Height;
        rcSysButtons.Offset(rc.Width - m_imgMain.Width + m_ptSysButtons.X, m_ptSysButtons.Y);
      }
      if (m_imgSysButtons != null && rcSysButtons.Contains(pt))
      {
        // The whole strip reports HTSYSMENU, and OnNcMouseMove works out which button is meant
        // from the x position.
        htv = HitTestValues.HTSYSMENU;
      }
      else
        if (pt.Y >= m_rcBorders.Top && pt.Y < rc.Bottom - m_rcBorders.Bottom)
        {
          // Rows between the top and bottom borders count as client unless they fall within the
          // left or right border width. For a 400x300 window with borders 15, 35, 15, 15, (5,100)
          // gives HTLEFT and (390,100) gives HTRIGHT.
          htv = HitTestValues.HTCLIENT;
          if (pt.X >= 0 && pt.X < m_rcBorders.Left)
            htv = HitTestValues.HTLEFT;
          if (pt.X >= rc.Right - m_rcBorders.Right && pt.X < rc.Right)
            htv = HitTestValues.HTRIGHT;
        }
        else
          if (pt.Y >= 0 && pt.Y < m_rcBorders.Top)
          {
            // In the top border rows, points above the caption band are the top edge, followed by
            // the corners, the icon, the caption band and the remaining rows. With caption 8 to 24
            // and a 16-pixel icon: (200,4) HTTOP, (5,20) HTTOPLEFT, (20,15) HTSYSMENU, (200,15)
            // HTCAPTION, (200,30) HTCLIENT.
            if (pt.Y < m_szCaptionTop && pt.X >= m_rcBorders.Left && pt.X < rc.Right - m_rcBorders.Right)
              htv = HitTestValues.HTTOP;
            else
              if (pt.X < m_rcBorders.Left)
                htv = HitTestValues.HTTOPLEFT;
              else
                if (pt.X > rc.Right - m_rcBorders.Right)
                  htv = HitTestValues.HTTOPRIGHT;
                else
                  if (pt.Y >= m_szCaptionTop && pt.Y < m_szCaptionBottom && pt.X < m_rcBorders.Left + m_szIcon.Width)
                    htv = HitTestValues.HTSYSMENU;
                  else
                    if (pt.Y < m_szCaptionBottom)
                      htv = HitTestValues.HTCAPTION;
                    else
                      htv = HitTestValues.HTCLIENT;
          }
          else
            if (pt.Y >= rc.Bottom - m_rcBorders.Bottom && pt.Y < rc.Bottom)
            {
              // In the bottom border rows, points between the corners are the bottom edge and the
              // corners lie outside it; a point matching no zone stays HTNOWHERE.
              if (pt.X >= m_rcBorders.Left && pt.X < rc.Right - m_rcBorders.Right)
                htv = HitTestValues.HTBOTTOM;
              else
                if (pt.X < m_rcBorders.Left)
                  htv = HitTestValues.HTBOTTOMLEFT;
                else
                  htv = HitTestValues.HTBOTTOMRIGHT;
            }

      // Any result other than HTSYSMENU means the pointer has left the strip and the icon, so a
      // hover highlight is cleared and the frame repainted. For HTSYSMENU, the hover set by
      // OnNcMouseMove is kept.
      SysButtons oldButton = m_CurrentButton;

      // Do not reset active btn
      if (!(htv == HitTestValues.HTSYSMENU))
      {
        m_CurrentButton = SysButtons.None;
        // Redraw to invalidate the states of buttons
        if (oldButton != m_CurrentButton)
          RedrawFrame();

        int iStyles = Win32Api.GetWindowLong(Handle, GWLIndex.GWL_STYLE);
      }
      return htv;
    }

    /// <summary>
    /// Hover state of the buttons strip; Minimize, Maximize and Close are its columns from left to
    /// right.
    /// </summary>
    private enum SysButtons
    {
      None = 0,
      Close = 1,
      Minimize = 2,
      Maximize = 3
    }

    private void OnNcMouseMove(Message m)
    {
      // lParam holds the screen point as in NCHITTEST, and it is made window-relative here.
      Point pt = new Point(m.LParam.ToInt32());
      Rectangle rc = Bounds;
      pt.Offset(-Bounds.X, -Bounds.Y);
      rc.Offset(-rc.X, -rc.Y);

      // Check hilight of the system buttons
      SysButtons oldActiveButton = m_CurrentButton;
      m_CurrentButton = SysButtons.None;
      // The hover is cleared first. Without both images it stays None and no repaint is requested.
      if (m_imgMain != null && m_imgSysButtons != null)
      {
        Rectangle rcSysButtons = new Rectangle(0, 0, m_imgSysButtons.Width, m_imgSysButtons.Height);
        rcSysButtons.Offset(rc.Width - m_imgMain.Width + m_ptSysButtons.X, m_ptSysButtons.Y);
        // The column is chosen by the x distance from the strip's left edge using strict
        // comparisons, so boundary pixels select nothing. With offsets 27 and 49 and the strip at
        // 260: x 270 is Minimize, 290 Maximize, 315 Close and 287 None.
        if (rcSysButtons.Contains(pt))
        {
          // Test 3 buttons
          if (pt.X > rcSysButtons.Left && pt.X < rcSysButtons.Left + m_szSysButtonsMaximizeOffset)
            m_CurrentButton = SysButtons.Minimize;
          else
            if (pt.X > rcSysButtons.Left + m_szSysButtonsMaximizeOffset && pt.X < rcSysButtons.Left + m_szSysButtonsCloseOffset)
              m_CurrentButton = SysButtons.Maximize;
            else
              if (pt.X > rcSysButtons.Left + m_szSysButtonsCloseOffset && pt.X < rcSysButtons.Right)
                m_CurrentButton = SysButtons.Close;
              else
                m_CurrentButton = SysButtons.None;
        }
        // Perform drawing if necessary
        if (oldActiveButton != m_CurrentButton)
          RedrawFrame();
      }
    }

    private bool OnNcLButtonDown(Message m)
    {
      // HTSYSMENU covers both the icon and the buttons strip. The menu opens only when the press,
      // in screen coordinates from lParam, lies on the icon, while presses on the strip wait for
      // the release.
      if (m.WParam == (IntPtr)HitTestValues.HTSYSMENU)
      {
        IntPtr hMenu = Win32Api.GetSystemMenu(Handle, 0);
        if (hMenu != IntPtr.Zero)
        {
          Point ptPopUp = new Point(m.LParam.ToInt32());
          if (ptPopUp.Y >= Bounds.Top + m_szCaptionTop && ptPopUp.Y < Bounds.Top + m_szCaptionBottom &&
            ptPopUp.X >= Bounds.Left + m_rcBorders.Left && ptPopUp.X < Bounds.Left + m_rcBorders.Left + m_szIcon.Width)
          {
            // RETURNCMD makes TrackPopupMenu return the chosen command id instead of posting it.
            // Zero means the menu was dismissed; any other id is sent back as WM_SYSCOMMAND so the
            // system carries it out.
            uint btnClicked = Win32Api.TrackPopupMenu(hMenu, (uint)TPM.RETURNCMD, ptPopUp.X, ptPopUp.Y, 0, Handle, IntPtr.Zero);
            if (btnClicked != 0)
            {
              Win32Api.SendMessage(Handle, (uint)Win32Messages.WM_SYSCOMMAND, (IntPtr)btnClicked, IntPtr.Zero);
            }
          }
        }
      }
      RedrawFrame();
      // A click on the icon or the buttons strip is handled here, so the default handler does not
      // open the system menu as well. Any other click goes on to it, so caption drags and border
      // resizes still start.
      return m.WParam == (IntPtr)HitTestValues.HTSYSMENU;
    }

    private bool OnNcLButtonUp(Message m)
    {
      // The action fires on button release, on the button under the release point.
      OnNcMouseMove(m);
      // OnNcMouseMove above refreshes m_CurrentButton from the release point. A release outside
      // the strip leaves it None, returns false and goes to the default handler.
      switch (m_CurrentButton)
      {
        case SysButtons.Close:
          Close();
          return true;
        case SysButtons.Maximize:
          if (WindowState == FormWindowState.Maximized)
          {
            // Restoring clears the window shape first, and OnNcPaint assigns a region again only
            // in its branch for a changed size. The hover is reset so the highlight does not carry
            // into the new state.
            Region = null;
            m_CurrentButton = SysButtons.None;
            WindowState = FormWindowState.Normal;
            Refresh();
          }
          else
          {
            if (WindowState == FormWindowState.Normal || WindowState == FormWindowState.Minimized)
            {
              m_CurrentButton = SysButtons.None;
              WindowState = FormWindowState.Maximized;
            }
          }
          RedrawFrame();
          return true;
        case SysButtons.Minimize:
          m_CurrentButton = SysButtons.None;
          // Minimize toggles: a minimized window is restored to normal, and any other state,
          // including maximized, is minimized.
          WindowState = (WindowState == FormWindowState.Minimized ? FormWindowState.Normal : FormWindowState.Minimized);
          return true;
      }
      return false;
    }

    #endregion


    #region SetSizeCore control block

    /// <summary>
    /// Set only while one of the hiding setters below runs. SetBoundsCore honors a bounds change
    /// only then or in design mode.
    /// </summary>
    private bool bSetSize = false;

   

    /// <summary>
    /// These properties hide the base ones rather than override them, so the guard applies only to
    /// calls through a FormSkin-typed reference. The same call through a Form or Control reference
    /// reaches SetBoundsCore with the flag clear and is dropped.
    /// </summary>
    public new Size Size
    {
      get { return base.Size; }
      set
      {
        bSetSize = true;
        base.Size = value;
        bSetSize = false;
      }
    }

    public new int Width
    {
      get
      {
        return base.Width;
      }
      set
      {
        bSetSize = true;
        base.Width = value;
        bSetSize = false;
      }
    }

    public new int Height
    {
      get
      {
        return base.Height;
      }
      set
      {
        bSetSize = true;
        base.Height = value;
        bSetSize = false;
      }
    }

    /// <summary>
    /// InitializeComponent's ClientSize assignment goes through this setter, which is what lets the
    /// designer's size take effect.
    /// </summary>
    public new Size ClientSize
    {
      get { return base.ClientSize;  }
      set
      {
        bSetSize = true;
        base.ClientSize = value;
        bSetSize = false;
      }
    }

    /// <summary>
    /// Calls made outside design mode and outside the flagged setters are ignored, so Location,
    /// Bounds and SetBounds have no effect on this form.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      if (DesignMode || bSetSize)
      {
        base.SetBoundsCore(x, y, width, height, specified);
      }
    }

    #endregion

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // FormSkin
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "FormSkin";
      this.Text = "FormSkin";
      this.ResumeLayout(false);
    }

    #endregion
  }
}
