using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls {  
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public partial class ScrollBar : UserControl {
        
    }
}
