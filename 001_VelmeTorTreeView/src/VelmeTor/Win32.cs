using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace VelmeTor.Win32
{
  /// <summary>
  /// Win32 RECT. The skin classes also keep border widths in it (Left, Top, Right, Bottom).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct RECT
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public RECT(int left, int top, int right, int bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }

    /// <summary>
    /// Takes the edges of the rectangle, so a skin rect written as left/top/right/bottom comes
    /// back as the same four numbers.
    /// </summary>
    public RECT(Rectangle rc)
      : this(rc.Left, rc.Top, rc.Right, rc.Bottom)
    {
    }

    public static explicit operator RECT(Rectangle rc)
    {
      return new RECT(rc);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct WINDOWPOS
  {
    public IntPtr hwnd;
    public IntPtr hwndInsertAfter;
    public int x;
    public int y;
    public int cx;
    public int cy;
    public uint flags;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NCCALCSIZE_PARAMS
  {
    public RECT rect0;
    public RECT rect1;
    public RECT rect2;
    public IntPtr lppos;
  }

  public enum Win32Messages
  {
    ACTIVATE = 0x0006,
    WM_SETTEXT = 0x000C,
    ACTIVATEAPP = 0x001C,
    WM_MOUSEACTIVATE = 0x0021,
    WINDOWPOSCHANGED = 0x0047,
    STYLECHANGED = 0x007D,
    NCCALCSIZE = 0x0083,
    NCHITTEST = 0x0084,
    NCPAINT = 0x0085,
    NCACTIVATE = 0x0086,
    NCMOUSEMOVE = 0x00A0,
    NCLBUTTONDOWN = 0x00A1,
    NCLBUTTONUP = 0x00A2,
    WM_NCUAHDRAWCAPTION = 0x00AE,
    WM_NCUAHDRAWFRAME = 0x00AF,
    WM_SYSCOMMAND = 0x0112,
    MDIACTIVATE = 0x0222
  }

  public enum HitTestValues
  {
    HTNOWHERE = 0,
    HTCLIENT = 1,
    HTCAPTION = 2,
    HTSYSMENU = 3,
    HTLEFT = 10,
    HTRIGHT = 11,
    HTTOP = 12,
    HTTOPLEFT = 13,
    HTTOPRIGHT = 14,
    HTBOTTOM = 15,
    HTBOTTOMLEFT = 16,
    HTBOTTOMRIGHT = 17
  }

  [Flags]
  public enum RedrawWindowFlags : uint
  {
    RDW_INVALIDATE = 0x0001,
    RDW_FRAME = 0x0400
  }

  public enum GWLIndex
  {
    GWL_STYLE = -16
  }

  [Flags]
  public enum WindowStyles : uint
  {
    WS_DLGFRAME = 0x00400000,
    WS_BORDER = 0x00800000
  }

  [Flags]
  public enum SWPFlags : uint
  {
    SWP_NOSIZE = 0x0001,
    SWP_NOMOVE = 0x0002,
    SWP_NOZORDER = 0x0004,
    SWP_NOREDRAW = 0x0008,
    SWP_NOACTIVATE = 0x0010,
    SWP_FRAMECHANGED = 0x0020
  }

  [Flags]
  public enum TPM : uint
  {
    RETURNCMD = 0x0100
  }

#if !WIN32_STUB
  // Under Mono there is no user32: the project file compiles stubs/Win32Api.cs instead.
  public static class Win32Api
  {
    [DllImport("user32.dll")]
    public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

    [DllImport("user32.dll")]
    public static extern IntPtr GetWindowDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

    [DllImport("user32.dll")]
    public static extern int GetWindowLong(IntPtr hWnd, GWLIndex nIndex);

    [DllImport("user32.dll")]
    public static extern int SetWindowLong(IntPtr hWnd, GWLIndex nIndex, int dwNewLong);

    [DllImport("user32.dll")]
    public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("user32.dll")]
    public static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);

    [DllImport("user32.dll")]
    public static extern uint TrackPopupMenu(IntPtr hMenu, uint uFlags, int x, int y, int nReserved, IntPtr hWnd, IntPtr prcRect);

    [DllImport("user32.dll")]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
  }
#endif
}
