/*
 * Modal dialog for editing a list of tool items. The item-taking constructor fills a private
 * collection with clones of the given items, and every edit (add, remove, reorder, reset, property
 * changes in the grid) acts on that copy, which is exposed through Items. The list box holds one
 * display name per item, at the same index as in the collection, and InitList rebuilds those names
 * from item order and type whenever the order changes. Selecting an entry points the property grid
 * at the item at that index, and with nothing selected the grid is hidden. OK closes with
 * DialogResult.OK, and Cancel closes through the form's CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Controls.Collections;
using ComboBox = System.Windows.Forms.ComboBox;

namespace VelmeTor.TreeView.Design
{
    public class ToolItemCollectionEditorForm : Form
    {
        // Fields
        private TreeView.Controls.Collections.ToolItemCollection _items;
        private Button btnAdd;
        private Button btnCancel;
        private Button btnMoveDown;
        private Button btnMoveUp;
        private Button btnOK;
        private Button btnRemove;
        private Button btnReset;
        private ComboBox chooseItem;
        private IContainer components;
        private ListBox itemList;
        private Label label1;
        private Label label2;
        private Label lblMessage;
        private Label lblProperties;
        private Panel panel1;
        private Panel panel2;
        private PropertyGrid propGrid;
        private Splitter splitter1;

        // Methods
        public ToolItemCollectionEditorForm()
        {
            this.components = null;
            this.InitializeComponent();
            // Preselects "Button", the first entry of the drop-down list, so btnAdd_Click always
            // finds a selected type.
            this.chooseItem.SelectedIndex = 0;
        }

        public ToolItemCollectionEditorForm( TreeView.Controls.Collections.ToolItemCollection items )
        {
            this.components = null;
            this.InitializeComponent();
            this.chooseItem.SelectedIndex = 0;
            this._items = new TreeView.Controls.Collections.ToolItemCollection();
            foreach ( ToolItemBase item in items )
            {
                // Each item is replaced by its Clone result, so grid edits apply to those objects
                // and not to the item objects passed in.
                this._items.Add( (ToolItemBase)item.Clone() );
            }
            this.InitList();
            this.UpdatePropertyGrid();
        }

        /// <summary>
        /// Creates an item of the chosen type, named by type plus the next number from GetToolID;
        /// for example, with two buttons already listed, a new button is named toolButton3. It then
        /// appends the item and selects it.
        /// </summary>
        private void btnAdd_Click( object sender, EventArgs e )
        {
            ToolItemBase newItem = null;
            switch ( this.chooseItem.SelectedItem.ToString() )
            {
                case "Label":
                    newItem = new ToolLabel( "toolLabel" + this.GetToolID( ToolItemType.Label ).ToString() );
                    break;

                case "Separator":
                    newItem = new ToolSeparator( "toolSeparator" + this.GetToolID( ToolItemType.Separator ).ToString() );
                    break;

                case "Button":
                // Any other choice falls through to creating a button.
                default:
                    newItem = new ToolButton( "toolButton" + this.GetToolID( ToolItemType.Button ).ToString() );
                    break;
            }
            // Goes through Items rather than _items so the collection is created if the
            // parameterless constructor left it null.
            this.Items.Add( newItem );
            this.itemList.Items.Add( newItem.Text );
            this.itemList.SelectedIndex = ( this.itemList.Items.Count - 1 );
            this.UpdatePropertyGrid();
        }

        /// <summary>
        /// Acts only when an entry other than the last is selected. It moves that item one place
        /// later and rebuilds the names, because they are numbered by position, then reselects the
        /// item at its new index.
        /// </summary>
        private void btnMoveDown_Click( object sender, EventArgs e )
        {
            int selectedIndex = this.itemList.SelectedIndex;
            if ( selectedIndex >= 0 && selectedIndex < this.itemList.Items.Count - 1 )
            {
                // Only touches the collection when the list index also exists there.
                if ( selectedIndex < this._items.Count )
                    this._items.SetChildIndex( this._items[ selectedIndex ], ( selectedIndex + 1 ) );

                this.InitList();
                this.itemList.SelectedIndex = ( selectedIndex + 1 );
                this.UpdatePropertyGrid();
            }
        }

        /// <summary>
        /// Mirror of btnMoveDown_Click: the first entry cannot move up, and any other item moves
        /// one place earlier before the names are rebuilt.
        /// </summary>
        private void btnMoveUp_Click( object sender, EventArgs e )
        {
            int selectedIndex = this.itemList.SelectedIndex;
            if ( selectedIndex > 0 )
            {
                if ( selectedIndex < this._items.Count )
                    this._items.SetChildIndex( this._items[ selectedIndex ], ( selectedIndex - 1 ) );

                this.InitList();
                this.itemList.SelectedIndex = ( selectedIndex - 1 );
                this.UpdatePropertyGrid();
            }
        }

        private void btnOK_Click( object sender, EventArgs e )
        {
            // Cancel needs no handler: its DialogResult together with the form's CancelButton
            // closes the dialog.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void btnRemove_Click( object sender, EventArgs e )
        {
            int selectedIndex = this.itemList.SelectedIndex;
            if ( selectedIndex >= 0 )
            {
                if ( selectedIndex < this._items.Count )
                    this._items.RemoveAt( selectedIndex );

                this.InitList();
                // Selects the previous entry; removing the first entry gives -1, which clears the
                // selection and hides the grid.
                this.itemList.SelectedIndex = ( selectedIndex - 1 );
                this.UpdatePropertyGrid();
            }
        }

        /// <summary>
        /// Empties both the working collection and the list; with no selection left, the grid is
        /// hidden.
        /// </summary>
        private void btnReset_Click( object sender, EventArgs e )
        {
            this._items.Clear();
            this.itemList.Items.Clear();
            this.UpdatePropertyGrid();
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( this.components != null ) )
                this.components.Dispose();

            base.Dispose( disposing );
        }

        /// <summary>
        /// Returns one more than the number of items of this type among the first
        /// itemList.Items.Count positions. Example: with Button, Label, Button listed, the next
        /// button ID is 3 and the next label ID is 2.
        /// </summary>
        private int GetToolID( ToolItemType type )
        {
            int iD = 1;
            for ( int i = 0; i < this.itemList.Items.Count; i++ )
            {
                if ( ( i < this._items.Count ) && ( this._items[ i ].ItemType == type ) )
                    iD++;
            }
            return iD;
        }

        /// <summary>
        /// Builds the layout. The left area holds the type chooser, the Add button and the item
        /// list. The right-docked panel holds the move and remove buttons, the property grid, and
        /// the message label at the grid's exact position and size. Ok and Cancel are the form's
        /// accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ToolItemCollectionEditorForm ) );
            this.btnReset = new Button();
            this.panel1 = new Panel();
            this.itemList = new ListBox();
            this.btnAdd = new Button();
            this.splitter1 = new Splitter();
            this.chooseItem = new ComboBox();
            this.panel2 = new Panel();
            this.propGrid = new PropertyGrid();
            this.lblProperties = new Label();
            this.btnRemove = new Button();
            this.btnMoveDown = new Button();
            this.btnMoveUp = new Button();
            this.lblMessage = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            base.SuspendLayout();
            this.btnReset.Location = new System.Drawing.Point( 20, 360 );
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size( 0x44, 0x18 );
            this.btnReset.TabIndex = 0x3e;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new EventHandler( this.btnReset_Click );
            this.panel1.Controls.Add( this.itemList );
            this.panel1.Controls.Add( this.btnAdd );
            this.panel1.Controls.Add( this.splitter1 );
            this.panel1.Controls.Add( this.chooseItem );
            this.panel1.Controls.Add( this.panel2 );
            this.panel1.Controls.Add( this.label1 );
            this.panel1.Location = new System.Drawing.Point( 12, 12 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 0x248, 320 );
            this.panel1.TabIndex = 60;
            this.itemList.FormattingEnabled = true;
            this.itemList.Location = new System.Drawing.Point( 8, 0x23 );
            this.itemList.Name = "itemList";
            this.itemList.Size = new System.Drawing.Size( 0x102, 0x115 );
            this.itemList.TabIndex = 0x41;
            this.itemList.SelectedIndexChanged += new EventHandler( this.itemList_SelectedIndexChanged );
            this.btnAdd.Location = new System.Drawing.Point( 0xd7, 8 );
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size( 0x33, 0x15 );
            this.btnAdd.TabIndex = 0x40;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler( this.btnAdd_Click );
            this.splitter1.Dock = DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point( 0x10d, 0 );
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size( 3, 320 );
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            this.chooseItem.DropDownStyle = ComboBoxStyle.DropDownList;
            this.chooseItem.FormattingEnabled = true;
            this.chooseItem.Items.AddRange( new object[] { "Button", "Label", "Separator" } );
            this.chooseItem.Location = new System.Drawing.Point( 0x47, 8 );
            this.chooseItem.Name = "chooseItem";
            this.chooseItem.Size = new System.Drawing.Size( 0x8a, 0x15 );
            this.chooseItem.TabIndex = 0x3f;
            this.panel2.Controls.Add( this.propGrid );
            this.panel2.Controls.Add( this.lblProperties );
            this.panel2.Controls.Add( this.btnRemove );
            this.panel2.Controls.Add( this.btnMoveDown );
            this.panel2.Controls.Add( this.btnMoveUp );
            this.panel2.Controls.Add( this.lblMessage );
            this.panel2.Dock = DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point( 0x110, 0 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 0x138, 320 );
            this.panel2.TabIndex = 0x22;
            this.propGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.propGrid.Cursor = Cursors.HSplit;
            this.propGrid.LineColor = SystemColors.ScrollBar;
            this.propGrid.Location = new System.Drawing.Point( 40, 0x18 );
            this.propGrid.Name = "propGrid";
            this.propGrid.Size = new System.Drawing.Size( 0x108, 0x120 );
            this.propGrid.TabIndex = 0x11;
            this.lblProperties.AutoSize = true;
            this.lblProperties.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0 );
            this.lblProperties.Location = new System.Drawing.Point( 0x38, 8 );
            this.lblProperties.Name = "lblProperties";
            this.lblProperties.Size = new System.Drawing.Size( 0x40, 13 );
            this.lblProperties.TabIndex = 0x1a;
            this.lblProperties.Text = "Properties";
            this.btnRemove.FlatStyle = FlatStyle.Flat;
            this.btnRemove.Image = (System.Drawing.Image)resources.GetObject( "btnRemove.Image" );
            this.btnRemove.Location = new System.Drawing.Point( 10, 0x56 );
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size( 0x18, 0x18 );
            this.btnRemove.TabIndex = 0x18;
            this.btnRemove.Click += new EventHandler( this.btnRemove_Click );
            this.btnMoveDown.FlatStyle = FlatStyle.Flat;
            this.btnMoveDown.Image = (System.Drawing.Image)resources.GetObject( "btnMoveDown.Image" );
            this.btnMoveDown.Location = new System.Drawing.Point( 10, 0x36 );
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size( 0x18, 0x18 );
            this.btnMoveDown.TabIndex = 0x17;
            this.btnMoveDown.Click += new EventHandler( this.btnMoveDown_Click );
            this.btnMoveUp.FlatStyle = FlatStyle.Flat;
            this.btnMoveUp.Image = (System.Drawing.Image)resources.GetObject( "btnMoveUp.Image" );
            this.btnMoveUp.Location = new System.Drawing.Point( 10, 0x18 );
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size( 0x18, 0x18 );
            this.btnMoveUp.TabIndex = 0x16;
            this.btnMoveUp.Click += new EventHandler( this.btnMoveUp_Click );
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.BorderStyle = BorderStyle.FixedSingle;
            this.lblMessage.Location = new System.Drawing.Point( 40, 0x18 );
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size( 0x108, 0x120 );
            this.lblMessage.TabIndex = 30;
            this.lblMessage.Text = "Select an item from the List";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 9, 11 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 0x3e, 13 );
            this.label1.TabIndex = 0x38;
            this.label1.Text = "Select item:";
            this.label2.BorderStyle = BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point( 20, 0x159 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size( 0x238, 2 );
            this.label2.TabIndex = 0x3b;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point( 0x20c, 360 );
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size( 0x40, 0x18 );
            this.btnCancel.TabIndex = 0x37;
            this.btnCancel.Text = "Cancel";
            this.btnOK.Location = new System.Drawing.Point( 0x1c4, 360 );
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size( 0x40, 0x18 );
            this.btnOK.TabIndex = 0x36;
            this.btnOK.Text = "Ok";
            this.btnOK.Click += new EventHandler( this.btnOK_Click );
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new System.Drawing.SizeF( 6f, 13f );
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new System.Drawing.Size( 0x261, 394 );
            base.Controls.Add( this.btnReset );
            base.Controls.Add( this.panel1 );
            base.Controls.Add( this.label2 );
            base.Controls.Add( this.btnCancel );
            base.Controls.Add( this.btnOK );
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ToolItemCollectionEditorForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ToolItem Collection Editor";
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            base.ResumeLayout( false );
        }

        /// <summary>
        /// Names are regenerated instead of read from item text. GetToolID only counts entries
        /// already added to the list during this loop, so the nth item of each type gets number n;
        /// for example, Button, Label, Button become toolButton1, toolLabel1, toolButton2.
        /// </summary>
        private void InitList()
        {
            this.itemList.Items.Clear();
            foreach ( ToolItemBase base2 in this._items )
            {
                switch ( base2.ItemType )
                {
                    case ToolItemType.Label:
                        this.itemList.Items.Add( "toolLabel" + this.GetToolID( ToolItemType.Label ).ToString() );
                        break;

                    case ToolItemType.Button:
                        this.itemList.Items.Add( "toolButton" + this.GetToolID( ToolItemType.Button ).ToString() );
                        break;

                    case ToolItemType.Separator:
                        this.itemList.Items.Add( "toolSeparator" + this.GetToolID( ToolItemType.Separator ).ToString() );
                        break;
                }
            }
        }

        private void itemList_SelectedIndexChanged( object sender, EventArgs e )
        {
            this.UpdatePropertyGrid();
        }

        /// <summary>
        /// Runs after each change to the list or selection. Hiding the grid uncovers lblMessage,
        /// which shares the grid's bounds and sits behind it because it was added to panel2 later.
        /// </summary>
        private void UpdatePropertyGrid()
        {
            if ( this.itemList.SelectedItem != null )
            {
                this.lblProperties.Text = this.itemList.SelectedItem.ToString() + " properties";
                this.lblProperties.Show();
                this.propGrid.Show();
                // The grid target changes only when the selected index also exists in the
                // collection.
                if ( ( this.itemList.SelectedIndex >= 0 ) && ( this.itemList.SelectedIndex < this._items.Count ) )
                    this.propGrid.SelectedObject = this._items[ this.itemList.SelectedIndex ];
            }
            else
            {
                this.lblProperties.Text = "Properties";
                this.lblProperties.Hide();
                this.propGrid.Hide();
            }
        }

        // Properties
        public TreeView.Controls.Collections.ToolItemCollection Items
        {
            // Creates an empty collection on first access when no constructor supplied one.
            get
            {
                if ( this._items == null )
                {
                    this._items = new TreeView.Controls.Collections.ToolItemCollection();
                }
                return this._items;
            }
        }
    }
}
