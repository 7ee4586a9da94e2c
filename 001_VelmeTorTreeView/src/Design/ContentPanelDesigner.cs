/*
 * Design-time behaviour for the content panel. The panel shows a selection frame but cannot be
 * moved or resized, and mouse input over it at design time is never passed to the panel itself.
 */
#region Using Directives

using System.ComponentModel;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


#endregion

namespace VelmeTor.TreeView.Design
{
    #region Class ContentPanelDesigner

    /// <summary>
    /// Designer for the content panel; the panel is locked and not hit-testable.
    /// </summary>
    public class ContentPanelDesigner : ControlBaseDesigner
    {
        #region Overrides

        protected override bool GetHitTest(System.Drawing.Point point)
        {
            return false;
        }

        #endregion

        #region Properties

        public override SelectionRules SelectionRules
        {
            get
            {
                return SelectionRules.Visible | SelectionRules.Locked;
            }
        }

        #endregion
    }

    #endregion
}
