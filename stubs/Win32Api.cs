// STAND-IN, not the product's code: a managed Win32Api for builds outside Windows (Mono), where
// user32/gdi32 are absent. VelmeTorTreeView.csproj compiles this file instead of the P/Invoke
// Win32Api in src/VelmeTor/Win32.cs when $(OS) is not Windows_NT. Messages go through Mono's own
// window layer (the internal XplatUI, reached by reflection); a window DC is a bitmap the size of
// the window, copied onto the window's X windows once the message that drew into it is done.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace VelmeTor.Win32
{
  public static class Win32Api
  {
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
    private static readonly Assembly swf = typeof(Control).Assembly;
    private static readonly Type msgType = swf.GetType("System.Windows.Forms.Msg");
    private static readonly MethodInfo sendMessage = swf.GetType("System.Windows.Forms.XplatUI").GetMethod("SendMessage", Any, null,
      new Type[] { typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr) }, null);
    private static readonly Type hwndType = swf.GetType("System.Windows.Forms.Hwnd");

    /// <summary>Clip regions selected into window DCs not yet copied to the screen.</summary>
    private static readonly Dictionary<IntPtr, Region> clips = new Dictionary<IntPtr, Region>();
    private static readonly Dictionary<IntPtr, int> styles = new Dictionary<IntPtr, int>();

    public static IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
    {
      return (IntPtr)sendMessage.Invoke(null, new object[] { hWnd, Enum.ToObject(msgType, (int)Msg), wParam, lParam });
    }

    /// <summary>
    /// Invalidating the frame queues a WM_NCPAINT, as Windows does; Mono itself sends it only
    /// once while nobody lets its default handler run.
    /// </summary>
    public static bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags)
    {
      Control c = Control.FromHandle(hWnd);
      if (c == null || (flags & (uint)RedrawWindowFlags.RDW_FRAME) == 0 || (flags & (uint)RedrawWindowFlags.RDW_INVALIDATE) == 0)
        return false;
      c.BeginInvoke((MethodInvoker)delegate { if (!c.IsDisposed) SendMessage(hWnd, (uint)Win32Messages.NCPAINT, (IntPtr)1, IntPtr.Zero); });
      return true;
    }

    /// <summary>
    /// A DC over the whole window, frame included, at window coordinates 0,0: a bitmap of the
    /// window's size, put on the screen after the current message.
    /// </summary>
    public static IntPtr GetWindowDC(IntPtr hWnd)
    {
      Control c = Control.FromHandle(hWnd);
      Bitmap bmp = new Bitmap(Math.Max(c.Width, 1), Math.Max(c.Height, 1));
      Graphics g = Graphics.FromImage(bmp);
      IntPtr hdc = g.GetHdc();
      c.BeginInvoke((MethodInvoker)delegate
      {
        g.ReleaseHdc(hdc);
        g.Dispose();
        Region clip;
        clips.TryGetValue(hdc, out clip);
        clips.Remove(hdc);
        if (!c.IsDisposed && c.IsHandleCreated)
        {
          // The frame goes on the X window that holds the client window; where the client window
          // covers the frame (no non-client area), the same bitmap goes on it, shifted.
          object hwnd = hwndType.GetMethod("ObjectFromHandle", Any).Invoke(null, new object[] { hWnd });
          IntPtr whole = (IntPtr)hwndType.GetProperty("WholeWindow", Any).GetValue(hwnd, null);
          Point client = c.PointToScreen(Point.Empty);
          Point origin = c.Parent == null ? c.Location : c.Parent.PointToScreen(c.Location);
          Blit(whole, bmp, clip, Point.Empty);
          Blit(hWnd, bmp, clip, new Point(origin.X - client.X, origin.Y - client.Y));
          // The frame is valid now, as after a WM_NCPAINT on Windows; until then Mono holds back
          // the window's further paints.
          hwndType.GetMethod("ClearNcInvalidArea", Any).Invoke(hwnd, null);
        }
        if (clip != null)
          clip.Dispose();
        bmp.Dispose();
      });
      return hdc;
    }

    /// <summary>
    /// The bitmap behind a window DC is given back after the message, once it is on the screen.
    /// </summary>
    public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
    {
      return 1;
    }

    private static void Blit(IntPtr window, Bitmap bmp, Region clip, Point offset)
    {
      using (Graphics g = Graphics.FromHwnd(window))
      {
        g.TranslateTransform(offset.X, offset.Y);
        if (clip != null)
          g.Clip = clip;
        g.DrawImageUnscaled(bmp, 0, 0);
      }
    }

    public static int SelectClipRgn(IntPtr hdc, IntPtr hrgn)
    {
      clips[hdc] = Region.FromHrgn(hrgn);
      return 2; // SIMPLEREGION
    }

    /// <summary>
    /// Styles are the window's CreateParams until SetWindowLong replaces them.
    /// </summary>
    public static int GetWindowLong(IntPtr hWnd, GWLIndex nIndex)
    {
      int style;
      if (styles.TryGetValue(hWnd, out style))
        return style;
      Control c = Control.FromHandle(hWnd);
      return ((CreateParams)typeof(Control).GetProperty("CreateParams", Any).GetValue(c, null)).Style;
    }

    public static int SetWindowLong(IntPtr hWnd, GWLIndex nIndex, int dwNewLong)
    {
      int old = GetWindowLong(hWnd, nIndex);
      styles[hWnd] = dwNewLong;
      return old;
    }

    /// <summary>
    /// Only SWP_FRAMECHANGED does anything here: the frame is repainted.
    /// </summary>
    public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
    {
      if ((uFlags & (uint)SWPFlags.SWP_FRAMECHANGED) != 0)
        return RedrawWindow(hWnd, IntPtr.Zero, IntPtr.Zero, (uint)(RedrawWindowFlags.RDW_FRAME | RedrawWindowFlags.RDW_INVALIDATE));
      return true;
    }

    /// <summary>
    /// X11 windows under Mono have no system menu.
    /// </summary>
    public static IntPtr GetSystemMenu(IntPtr hWnd, int bRevert)
    {
      return IntPtr.Zero;
    }

    public static uint TrackPopupMenu(IntPtr hMenu, uint uFlags, int x, int y, int nReserved, IntPtr hWnd, IntPtr prcRect)
    {
      return 0;
    }
  }
}
