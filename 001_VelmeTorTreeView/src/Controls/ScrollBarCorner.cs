using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using VelmeTor.TreeView.Style;
using System.ComponentModel.Design.Serialization;

namespace VelmeTor.TreeView.Controls
{
    //Used to resolve the flicker issue of the horizontal scrollbar and vertical scrollbar.
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class ScrollBarCorner : Control
    {
        /// <summary>
        /// Together with UserPaint and AllPaintingInWmPaint, double buffering paints the corner
        /// off-screen in one pass, so the area where the two scrollbars meet does not flicker.
        /// </summary>
        public ScrollBarCorner()
        {
            //optimize drawing
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            //support transparent background color
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // The corner only fills space and must never take keyboard focus.
            this.TabStop = false;
        }
    }
}
