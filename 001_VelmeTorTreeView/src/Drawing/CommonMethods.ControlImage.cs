/*
 * Holds shared theme fields (SetXPStyle in the background form reads xpColorName) and a helper
 * that disposes the caller's old image and returns GetCloneBitmap's result, or null for a null or
 * hidden control.
 */
namespace VelmeTor.TreeView.Drawing {
    using VelmeTor.TreeView.Style;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class CommonMethods {
        public static bool themed = false;
        public static string xpColorName = string.Empty;
        public static string xpThemeName = string.Empty;

        public static Image SetControlImage(Control owner, Control ctrl, Image img) {
            if ((ctrl == null) || !ctrl.Visible) {
                return null;
            }
            if (img != null) {
                img.Dispose();
            }
            return GetCloneBitmap(owner, ctrl);
        }
    }
}
