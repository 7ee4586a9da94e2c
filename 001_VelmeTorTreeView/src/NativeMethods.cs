/*
 * Declares Win32 entry points in gdi32, UxTheme and user32, along with the message and flag
 * constants they take. ShowInactive uses two of these calls to show a form as a topmost window
 * without activating it.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace VelmeTor.TreeView
{
	/// <summary>
	/// Provides methods to call unmanaged code.
	/// </summary>
	public class NativeMethods
  {
		#region Constants

    /// <summary>
    /// ORs the three print flags (0x10 | 0x04 | 0x02 = 0x16), so WM_PRINT draws the client area,
    /// the non-client area and the child windows.
    /// </summary>
    internal const int COMBINED_PRINTFLAGS  = PRF_CHILDREN |
      PRF_CLIENT | PRF_NON_CLIENT;

		private const int HWND_TOPMOST = -1;

		private const int PRF_CHILDREN      = 0x00000010;
    private const int PRF_CLIENT        = 0x00000004;
    private const int PRF_NON_CLIENT    = 0x00000002;

		private const int SW_SHOWNOACTIVATE = 4;

		private const uint SWP_NOACTIVATE = 0x0010;

    internal const int WM_PRINT             = 0x0317;

    #endregion

    #region Methods

    [DllImport("gdi32.dll")] 
    public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, 
      int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop); 

    /// <summary>
    /// The three StringBuilder buffers need at least as much capacity as the character counts
    /// passed with them.
    /// </summary>
    [DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
    internal extern static int GetCurrentThemeName(
      StringBuilder pszThemeFileName, int dwMaxNameChars, StringBuilder
      pszColorBuff, int cchMaxColorChars, StringBuilder pszSizeBuff, int
      cchMaxSizeChars);

    [DllImport("UxTheme.dll")]
    internal extern static bool IsAppThemed();

    [DllImport("USER32.DLL")]
    internal extern static int SendMessage(
        IntPtr hWnd,
        int Msg,
        IntPtr wParam,
        int lParam);

		/// <summary>
		/// The window handle is declared as int, so callers convert it with ToInt32.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="SetWindowPos")]
		internal extern static bool SetWindowPos(
			int hWnd, 
			int hWndInsertAfter,
			int X,
			int Y,
			int cx,
			int cy,
			uint uFlags);

    [DllImport("USER32.DLL", EntryPoint="ShowWindow")]
    internal extern static bool ShowWindow(
       IntPtr hWnd, 
       int nCmdShow);

		/// <summary>
		/// Only shows a window.
		/// </summary>
		/// <remarks>
		/// Displays a form as topmost window not activated. (Form.Show() activates window).
		/// </remarks>
		/// <param name="f">The form to show.</param>
		public static void ShowInactive(Form f)
		{
			ShowWindow(f.Handle, SW_SHOWNOACTIVATE);
			// Reuses the form's current bounds so only its z-order changes; SWP_NOACTIVATE keeps
			// focus where it was.
			SetWindowPos(f.Handle.ToInt32(), HWND_TOPMOST, f.Left, f.Top,
				f.Width, f.Height, SWP_NOACTIVATE);
		}

		#endregion

	}
}
