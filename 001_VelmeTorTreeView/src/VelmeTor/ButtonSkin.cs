/*
 * A skinned button control that paints one of five state images (normal, hover, pressed, disabled,
 * focused default) through BmpUtils.DrawBorders and centres its text in a per-state colour.
 * Images, borders, font and colours come from an XmlProps object assigned to SkinData. LoadSkin
 * reads them at once, or waits until EndInit if SkinData is set between BeginInit and EndInit.
 * Mouse and keyboard handlers set the m_bDown, m_bHover and m_bDownKey flags and call Invalidate,
 * and OnPaint picks the image from those flags plus Enabled and Focused. The Click event declared
 * here hides Control.Click and is raised directly by these handlers. A state with no image gets a
 * plain white fill instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XmlUtils;
using VelmeTor.Win32;

namespace VelmeTor
{
  /// <summary>
  /// Summary description for ButtonSkin.
  /// </summary>
  public class ButtonSkin : System.Windows.Forms.Control, ISupportInitialize
  {
    #region Data members

    private XmlUtils.XmlProps m_XmlData;

    private Font m_fntButton = null;

    private Image m_imgNormal = null; // Normal button image

    private Image m_imgHover = null; // Mouse hover button image

    private Image m_imgDown = null; // Button pressed image

    private Image m_imgDisabled = null;  // Disabled button image

    private Image m_imgDefault = null;

    /// <summary>
    /// Corner and edge sizes passed to DrawBorders. These values are used until LoadSkin replaces
    /// them with the skin's ButtonBorders.
    /// </summary>
    private RECT m_rcBorders = new RECT (5, 5, 5, 8);

    private Color m_clrNormal = Color.FromArgb(0, 0, 0);

    private Color m_clrHover = Color.FromArgb(0, 0, 0);

    private Color m_clrDown = Color.FromArgb(0, 0, 0);

    private Color m_clrDisabled = Color.FromArgb(0, 0, 0);

    private Color m_clrDefault = Color.FromArgb(0, 0, 0);

    /// <summary>
    /// Set while the left mouse button is held after a press on the control.
    /// </summary>
    private bool m_bDown = false;

    /// <summary>
    /// Set while Space is held. It is drawn like a press but is tracked apart from the mouse flags.
    /// </summary>
    private bool m_bDownKey = false;

    /// <summary>
    /// True while the pointer is over the control, or during a left-button drag, while it is inside
    /// the bounds.
    /// </summary>
    private bool m_bHover = false;

    #endregion

    #region Constructor and Destructor

    public ButtonSkin ()
    {
      // ResizeRedraw matters because the stretched border image depends on the size.
      // SupportsTransparentBackColor must be set before the transparent BackColor below, or
      // WinForms rejects that colour.
      SetStyle (ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle (ControlStyles.AllPaintingInWmPaint, true);
      SetStyle (ControlStyles.ResizeRedraw, true);
			
      BackColor = Color.Transparent;
      TabStop = true;
    }

    #endregion

    /// <summary>
    /// True between BeginInit and EndInit, so designer code can set SkinData without loading the
    /// skin before the other properties are set.
    /// </summary>
    private bool m_Initializing = false;

    #region Support Methods

    private void LoadSkin ()
    {
      Rectangle rc = new Rectangle ();
      if (m_XmlData != null)
      {
				// A failed image lookup leaves the field null. That makes OnPaint use the white
				// fallback for that state.
				if (!m_XmlData.TryGetImage ("ButtonNormal", out m_imgNormal))
					m_imgNormal = null;

				if (!m_XmlData.TryGetImage ("ButtonHover", out m_imgHover))
					m_imgHover = null;

				if (!m_XmlData.TryGetImage ("ButtonDown", out m_imgDown))
					m_imgDown = null;

				if (!m_XmlData.TryGetImage ("ButtonDisabled", out m_imgDisabled))
					m_imgDisabled = null;

				if (!m_XmlData.TryGetImage ("ButtonDefault", out m_imgDefault))
					m_imgDefault = null;

				// The return value is not tested, so whenever skin data is present m_rcBorders
				// takes whatever rc holds afterwards.
				m_XmlData.TryGetRect ("ButtonBorders", out rc);
				m_rcBorders = (RECT) rc;

				if (!m_XmlData.TryGetFont ("ButtonFont", out m_fntButton))
					m_fntButton = null;

				// Colours are only replaced on success, so a missing key keeps the previous
				// colour, black by default. These keys share names with the image keys but are
				// looked up as colours.
				if (m_XmlData.TryGetColor ("ButtonNormal", out Color clrNormal)) m_clrNormal = clrNormal;
				if (m_XmlData.TryGetColor ("ButtonHover", out Color clrHover)) m_clrHover = clrHover;
				if (m_XmlData.TryGetColor ("ButtonDisabled", out Color clrDisabled)) m_clrDisabled = clrDisabled;
				if (m_XmlData.TryGetColor ("ButtonDefault", out Color clrDefault)) m_clrDefault = clrDefault;
				if (m_XmlData.TryGetColor ("ButtonDown", out Color clrDown)) m_clrDown = clrDown;
      }
    }

    [Category("Behavior")]
    [Description("Gets or sets the skin xml data")]
    public XmlUtils.XmlProps SkinData
    {
      get {    return m_XmlData;      }
      set
      {
        m_XmlData = value;
        if (!m_Initializing)
          LoadSkin ();
      }
    }

    public void BeginInit()
    {
      m_Initializing = true;
    }

    public void EndInit()
    {
      m_Initializing = false;

      LoadSkin ();
    }

    #endregion

    #region Events of the button

    protected override void OnMouseMove(MouseEventArgs mevent)
    {
      // This runs only during a left-button drag started on the control. Dragging out clears
      // m_bHover, so a release outside gives no click. The bounds test counts X == Width as
      // inside.
      if (mevent.Button == MouseButtons.Left && m_bDown)
      {
        if (mevent.X >= 0 && mevent.Y >=0 
					&& mevent.X <= Width && mevent.Y <= Height)
        {
          m_bHover = true;
          Invalidate();
        }
        else
        {
          m_bHover = false;
          Invalidate();
        }
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      m_bHover = true;
      Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      m_bHover = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs mevent)
    {
      if (mevent.Button == MouseButtons.Left)
      {
        m_bDown = true;
        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // Click fires only if the press began here and the pointer is still over the control.
        // m_bDown is cleared either way.
        if (m_bDown && m_bHover && Click != null)
        {
          Click(this, new EventArgs());
        }
        m_bDown = false;
        Invalidate();
      }
    }

    #endregion

    #region Keyboard event functions

    /// <summary>
    /// The focused-default image depends on Focused, so a change in focus needs a repaint.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
      Invalidate();
      base.OnGotFocus (e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      Invalidate();
      base.OnLostFocus (e);
    }


    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
      // Space only shows the pressed image here and clicks on key up. Enter clicks at once on key
      // down.
      if (e.KeyCode == Keys.Space)
      {
        m_bDownKey = true;
        Invalidate();
      }
      else if (e.KeyCode == Keys.Enter)
      {
        if (Focused && Click != null)
          Click (this, new EventArgs());
      }
      base.OnKeyDown (e);
    }

    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Space)
      {
        m_bDownKey = false;
        Invalidate();

        if (Focused && Click != null)
          Click (this, new EventArgs());
      }
      base.OnKeyUp (e);
    }

    #endregion


    #region Drawing function of the control

    /// <summary>
    /// The branches are tested in this order: disabled, Space held, focused and idle, hover, hover
    /// while pressed, then normal. For example, if the control is focused with m_bDown true and
    /// m_bHover false (dragged out), the default branch fails on !m_bDown and the hover branches
    /// fail. The normal image is drawn.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent)
    {
      // The text is centred on both axes within the whole client rectangle.
      StringFormat sf = new StringFormat();
      sf.LineAlignment = StringAlignment.Center;
      sf.Alignment = StringAlignment.Center;

      pevent.Graphics.SmoothingMode = SmoothingMode.HighQuality;

      bool bpaint = false;

      if (! Enabled)
      {
        if (m_imgDisabled != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgDisabled, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          // The state's text colour and skin font are used; the control's own Font is used when the
          // skin has no font and in the fallback below.
          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrDisabled);

						// The skin font is used when present, and the control's Font otherwise.
						pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
					}
				}
        else
          bpaint = true;
			}
      else if (m_bDownKey)
      {
        // Space held takes priority over mouse hover and focus, so the pressed image shows even
        // with the pointer away.
        if (m_imgDown != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgDown, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrDown);

            pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
          }
				}
        else
          bpaint = true;
			}
			else if (Focused && ! m_bHover && ! m_bDown)
			{
        if (m_imgDefault != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgDefault, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrDefault);

            pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
          }
				}
        else
          bpaint = true;
			}
			else if (m_bHover && ! m_bDown)
			{
        if (m_imgHover != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgHover, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrHover);

            pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
          }
				}
        else
          bpaint = true;
			}
			else if (m_bHover && m_bDown)
			{
        if (m_imgDown != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgDown, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrDown);

            pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
          }
				}
        else
          bpaint = true;
			}
			else
			{
        // This branch also covers a press dragged outside the control, which shows the normal
        // image.
        if (m_imgNormal != null)
        {
          BmpUtils.DrawBorders (pevent.Graphics, m_imgNormal, 
            new Rectangle (0, 0, Width, Height), m_rcBorders, true);

          if (Text != "")
          {
            Brush brush = new SolidBrush (m_clrNormal);

						pevent.Graphics.DrawString (Text, m_fntButton ?? Font, brush, 
							new RectangleF (0, 0, Width, Height), sf);
            brush.Dispose ();
          }
				}
        else
          bpaint = true;
      }

      // Fallback when the state has no skin image: white fill with text in ForeColor.
      if (bpaint)
      {
        // The fallback ignores the skin colours and skin font and uses ForeColor and Font.
        // base.OnPaint, which raises the Paint event, is called only on this path.
        pevent.Graphics.FillRectangle (Brushes.White, new Rectangle (0, 0, Width, Height));
        if (Text != "")
        {
          Brush brush = new SolidBrush (ForeColor);

          pevent.Graphics.DrawString (Text, Font, brush, 
            new RectangleF (0, 0, Width, Height), sf);
        }
        base.OnPaint (pevent);
      }
    }

    #endregion

    #region Events exposed from the button

    /// <summary>
    /// Both the mouse and keyboard handlers raise this event directly. A null check comes before
    /// each raise, so nothing happens with no subscribers.
    /// </summary>
    public event System.EventHandler Click;

    #endregion
  }
}
