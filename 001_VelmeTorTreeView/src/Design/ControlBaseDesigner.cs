/*
 * Designer for a control that hosts child controls at design time; after the base designer filters
 * the properties, it removes BackColor, ForeColor and Font from the property list.
 */
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using VelmeTor.TreeView.Controls;

namespace VelmeTor.TreeView.Design
{
    public class ControlBaseDesigner : ParentControlDesigner
    {
        // Methods
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            properties.Remove("BackColor");
            properties.Remove("ForeColor");
            properties.Remove("Font");
        }
    }
}
