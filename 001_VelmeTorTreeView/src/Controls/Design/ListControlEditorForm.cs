/*
 * Edits a list's items in a modal dialog without touching the caller's list. The constructor adds
 * a clone of every item to a ListControl of its own, then wires a text box and Add and Remove
 * buttons to that list. After the dialog closes with OK, the caller reads the edited list through
 * the ListControl property. On Cancel, the edited list is simply dropped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Controls.Design
{
    /// <summary>
    /// Dialog of the ListControl designer: edits copies of a list's items in a list of its own
    /// (add, remove, text), which the designer takes over when the dialog closes with OK.
    /// </summary>
    public class ListControlEditorForm : Form
    {
        private ListControl listControl;
        private System.Windows.Forms.TextBox txtText;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Counter for the default names of added items. It starts at the original item count, so
        /// with 3 items the first Add creates "Item4".
        /// </summary>
        private int itemNumber;

        public ListControlEditorForm(ListControl list)
        {
            // Each item is added through Clone rather than shared with the caller's list.
            this.listControl = new ListControl();
            foreach (ListControlItem item in list.Items)
                this.listControl.Items.Add(item.Clone());
            this.itemNumber = list.Items.Count;

            this.listControl.SetBounds(8, 8, 200, 220);
            this.txtText = new System.Windows.Forms.TextBox();
            this.txtText.SetBounds(216, 8, 160, 20);
            this.btnAdd = new Button();
            this.btnAdd.Text = "Add";
            this.btnAdd.SetBounds(216, 36, 75, 23);
            this.btnRemove = new Button();
            this.btnRemove.Text = "Remove";
            this.btnRemove.SetBounds(301, 36, 75, 23);
            this.btnOK = new Button();
            this.btnOK.Text = "OK";
            // Setting DialogResult on a button closes the modal dialog with that result when the
            // button is clicked, with no Click handler needed.
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.SetBounds(216, 205, 75, 23);
            this.btnCancel = new Button();
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(301, 205, 75, 23);

            // The text box follows the selected item and writes its edits back to it.
            this.listControl.AfterSelect += delegate(object sender, ObjectEventArgs e)
            {
                // Setting the text here raises TextChanged, which writes the same text back to the
                // selected item.
                this.txtText.Text = (this.listControl.SelectedItem != null) ? this.listControl.SelectedItem.Text : "";
            };
            this.txtText.TextChanged += delegate(object sender, EventArgs e)
            {
                if (this.listControl.SelectedItem != null)
                    this.listControl.SelectedItem.Text = this.txtText.Text;
            };
            this.btnAdd.Click += delegate(object sender, EventArgs e)
            {
                // The counter is incremented before it is used and is never decremented on Remove,
                // so each Add creates a number not yet used in this dialog.
                ListControlItem item = new ListControlItem("Item" + (++this.itemNumber));
                this.listControl.Items.Add(item);
                this.listControl.SelectedItem = item;
            };
            this.btnRemove.Click += delegate(object sender, EventArgs e)
            {
                if (this.listControl.SelectedItem != null)
                    this.listControl.Items.Remove(this.listControl.SelectedItem);
            };

            this.Text = "ListControl Editor";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(384, 236);
            // AcceptButton and CancelButton let Enter and Escape close the dialog as OK or Cancel.
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Controls.AddRange(new Control[] { this.listControl, this.txtText, this.btnAdd, this.btnRemove, this.btnOK, this.btnCancel });
        }

        /// <summary>
        /// The list holding the edited items.
        /// </summary>
        public ListControl ListControl
        {
            get { return this.listControl; }
        }
    }
}
