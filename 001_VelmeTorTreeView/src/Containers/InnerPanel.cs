using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Containers
{
    using VelmeTor.TreeView.Design;

    /// <summary>
    /// Hidden from the toolbox and given its own designer.
    /// </summary>
    [Designer(typeof(ContentPanelDesigner)), ToolboxItem(false)]
    public class InnerPanel : Control
    {
        public InnerPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Must be set before BackColor becomes Color.Transparent. Control rejects a
            // transparent back colour without this style.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Mono focuses a selectable control on a click, which would take the focus from the
            // list that hosts the panel; the list focuses itself.
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (Visible)
            {
                var r = ClientRectangle;
                r.Width -= 1;
                r.Height -= 1;
                var pen = new Pen(Color.Green, 1);
                pen.Dispose();
            }
            base.OnPaint(pe);
        }
    }
}
