using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using VelmeTor.TreeView.Style;
using System.ComponentModel.Design.Serialization;

namespace VelmeTor.TreeView.Controls
{
    //This class was used to resolve the flicker issue of the scrollbar
    internal class ScrollBarButton : Control
    {
        internal ScrollBarButton()
        {
            //optimize drawing
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            //support transparent background color
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // A transparent back color is accepted only because SupportsTransparentBackColor was
            // set just above; setting it first would throw.
            this.BackColor = System.Drawing.Color.Transparent;
            this.TabStop = false;
        }

        /// <summary>
        /// Repaint the whole button on every resize, so a style that draws relative to the size
        /// never keeps stale pixels from the old bounds.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            this.Invalidate();
            base.OnResize(e);
        }
    }
}
