/*
 * Drop-down property-grid editor for a BorderVisibility value. EditValue shows a checked list
 * whose six entries have fixed positions (None, Left, Top, Right, Bottom, All) and are checked
 * from the flags of the current value. It waits for the drop-down to close, then rebuilds the
 * value from the checked entries. While the list is open, clb_ItemCheck keeps None and All in step
 * with the four side entries: None ends up checked when no side is, and All when every side is.
 * Both the handler and the result loop depend on those index positions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

namespace VelmeTor.TreeView.Style
{
    public class BorderVisibilityEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Re-entry guard: SetItemChecked inside the handler raises ItemCheck again, and while this
        /// is false those nested events are ignored.
        /// </summary>
        bool allowItemChanges = true;
        
        /// <summary>
        /// ItemCheck fires before the clicked entry changes. At this point e.NewValue is the state
        /// the entry is about to get, while GetItemChecked still reports its old state.
        /// </summary>
        private void clb_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CheckedListBox clb = (CheckedListBox)sender;
            // Ignores events from a list that does not yet hold all six entries.
            if (this.allowItemChanges && clb.Items.Count == 6)
            {
                allowItemChanges = false;

                switch (e.Index)
                {

                    // Checking None clears every entry. The pending check on None itself is
                    // applied after the handler returns, so None ends up as the only checked
                    // entry.
                    case 0:
                        if (e.NewValue == CheckState.Checked)
                        {
                            for (int i=0; i < clb.Items.Count; i++)
                            {
                                clb.SetItemChecked(i, false);
                            }
                        }
                        break;
                    // Checking All unchecks None and checks the four sides. Unchecking None or All
                    // changes nothing else.
                    case 5:
                        if (e.NewValue == CheckState.Checked)
                        {
                            clb.SetItemChecked(0, false);
                            for (int i = 1; i < clb.Items.Count - 1; i++)
                            {
                                clb.SetItemChecked(i, true);
                            }
                        }
                        break;
                    // For a side entry, this counts the checked sides as they will be after the
                    // click. The loop sees the clicked entry's old state, so adding one for a
                    // check or subtracting one for an uncheck corrects the count. Example: with
                    // Left, Top and Right checked, checking Bottom gives 3 + 1 = 4, so All is
                    // checked. Unchecking the only checked side gives 1 - 1 = 0, so None is
                    // checked.
                    default:
                        int checkCount = 0;
                            for (int i = 1; i < clb.Items.Count-1; i++)
                            {
                                if (clb.GetItemChecked(i))
                                {
                                    checkCount++;
                                }
                            }
                            if (e.NewValue == CheckState.Checked)
                            {
                                checkCount++;
                            }
                            else
                            {
                                checkCount--;
                            }
                            // None and All are cleared first and set again only at 0 or 4, so a
                            // partial selection leaves both unchecked.
                            clb.SetItemChecked(0, false);
                            clb.SetItemChecked(5, false);
                            switch (checkCount)
                            {
                                case 0:
                                    clb.SetItemChecked(0, true);
                                    break;
                                case 4:
                                    clb.SetItemChecked(5, true);
                                    break;
                            }
                        
                        break;
                }
                this.allowItemChanges = true;
            }
        }
        
        /// <summary>
        /// Returns null when no drop-down service is available. Otherwise the returned value is
        /// always rebuilt from the check states, even if the user changed nothing.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {            
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
            {
                return null;
            }
            
            // The handler is hooked before the entries are added; its six-entry check keeps it
            // inactive until the list is complete.
            CheckedListBox clb = new CheckedListBox();
            clb.ItemCheck += new ItemCheckEventHandler(clb_ItemCheck);
            
            BorderVisibility bv = (BorderVisibility)value;
            // None starts checked only when none of the four side flags is set.
            if ((bv & BorderVisibility.Left) <= 0 &&
                (bv & BorderVisibility.Top) <= 0 &&
                (bv & BorderVisibility.Right) <= 0 &&
                (bv & BorderVisibility.Bottom) <= 0)
            {
                clb.Items.Add("None", true);
            }
            else
            {
                clb.Items.Add("None", false);
            }
            if ((bv & BorderVisibility.Left) > 0)
            {
                clb.Items.Add("Left", true);
            }
            else
            {
                clb.Items.Add("Left", false);
            }
            if ((bv & BorderVisibility.Top) > 0)
            {
                clb.Items.Add("Top", true);
            }
            else
            {
                clb.Items.Add("Top", false);
            }
            if ((bv & BorderVisibility.Right) > 0)
            {
                clb.Items.Add("Right", true);
            }
            else
            {
                clb.Items.Add("Right", false);
            }
            if ((bv & BorderVisibility.Bottom) > 0)
            {
                clb.Items.Add("Bottom", true);
            }
            else
            {
                clb.Items.Add("Bottom", false);
            }
            // All starts checked only when all four side flags are set.
            if ((bv & BorderVisibility.Left) > 0 &&
                (bv & BorderVisibility.Top) > 0 &&
                (bv & BorderVisibility.Right) > 0 &&
                (bv & BorderVisibility.Bottom) > 0)
            {
                clb.Items.Add("All", true);
            }
            else
            {
                clb.Items.Add("All", false);
            }

            clb.Size = new Size(100, 100);
            // Returns once the drop-down is closed, after which the check states are final.
            edSvc.DropDownControl(clb);

            // Index 0 (None) adds no flag, so with no side checked the result stays None, and
            // index 5 ORs in All. Example: Left and Top checked give Left | Top.
            BorderVisibility result = BorderVisibility.None;
            IEnumerator enumerator = clb.CheckedIndices.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch ((int)enumerator.Current)
                {
                    case 1:
                        result = result | BorderVisibility.Left;
                        break;
                    case 2:
                        result = result | BorderVisibility.Top;
                        break;
                    case 3:
                        result = result | BorderVisibility.Right;
                        break;
                    case 4:
                        result = result | BorderVisibility.Bottom;
                        break;
                    case 5:
                        result = result | BorderVisibility.All;
                        break;
                    default:
                        break;
                }
            }

            // Unhooks the handler from the list created for this call.
            clb.ItemCheck -= new ItemCheckEventHandler(clb_ItemCheck);
            return result;
        }
        /// <summary>
        /// DropDown makes the property grid show an arrow that opens the list built in EditValue.
        /// </summary>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
        }
    }
}
