using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView.Controls.Collections;
using VelmeTor.TreeView.Controls.Design;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Represents a Windows combo box control.
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    [Designer(typeof(ComboBoxDesigner))]
    public class ComboBox : DropDownControl
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ComboBox"/> class.
        /// </summary>
        public ComboBox()
		{
			Initialize();
		}
		#region Protected Methods

        /// <summary>
        /// Releases the unmanaged resources used by the 
        /// <see cref="ComboBox"/> and its child controls and optionally releases
        /// the managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and
        /// unmanaged resources; <b>false</b> to release only unmanaged
        /// resources.</param>
        protected override void Dispose(bool disposing)
		{
			// Handlers are detached here because the list and popup were wired in Initialize;
			// leaving them attached would keep this control reachable from those objects after
			// disposal.
			if(listCtrl != null)
			{
				listCtrl.GotFocus -= new EventHandler(OnListControlGotFocus);
				listCtrl.KeyDown -= new KeyEventHandler(OnListControlKeyDown);
				listCtrl.MouseDown -= new MouseEventHandler(OnListControlMouseDown);
				listCtrl.ItemAdded -= new ObjectEventHandler(OnListControlItemAdded);
				listCtrl.ItemRemoved -= new ObjectEventHandler(OnListControlItemRemoved);
				listCtrl.Items.Cleared -= new EventHandler(OnListControlItemsCleared);
			}

			if(_popupWindow != null)
			{
				_popupWindow.Closing -= new ToolStripDropDownClosingEventHandler(OnPopupWindowClosing);
				_popupWindow.Opening -= new System.ComponentModel.CancelEventHandler(OnPopupWindowOpening);
				_popupWindow.VisibleChanged -= new EventHandler(OnPopupWindowVisibleChanged);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the image displayed by the specified item.
		/// </summary>
		/// <param name="item">The item whose image is retrieved.</param>
		protected Image GetItemImage(ListControlItem item)
		{
			if(item != null && item.Image != null)
				return item.Image;

			return null;
		}

		/// <summary>
		/// Gets the item image from the image list.
		/// </summary>
		/// <param name="item">The current item.</param>
		protected Image GetItemImageFromList(ListControlItem item)
		{
			if(item != null && ImageList != null)
			{
				int imgIndex = ImageIndex;

				if(item.ImageIndex >= 0)
					imgIndex = item.ImageIndex;

				if(imgIndex >= 0 && imgIndex < ImageList.Images.Count)
					return ImageList.Images[imgIndex];
			}

			return null;
		}

        /// <summary>
        /// Determines wheter dropdown control has the focus.
        /// </summary>
        /// <returns><b>True</b> if dropdown control has the focus otherwise returns <b>false</b>.</returns>
        protected override bool IsDropDownFocused()
        {
            return listCtrl != null && listCtrl.Focused;
        }

        /// <summary>
        /// Processes the drop down button parameters.
        /// </summary>
        protected override void ProcessDropDownButton()
		{
			if(_popupWindow != null && listCtrl != null && Parent != null)
			{
				if(_expanded)
				{
					// The popup is anchored one pixel below the control's bottom edge, converted
					// from parent client coordinates to screen coordinates because
					// ToolStripDropDown.Show takes a screen point.
					Point ptPopup = Parent.PointToScreen(new Point(Left, Bottom + 1));
					Size popupSize = new Size(_dropDownWidth, _dropDownHeight);
					
					if(listCtrl.VisibleCount > 0)
					{
						ControlFormatStyle style = listCtrl.GetCurrentFormatStyle();
						float averageItemHeight = listCtrl.GetAverageItemHeight();

						// The height is capped at MaxDropDownItems rows plus the top and bottom
						// border radius, e.g. 7 items of 15.0 px with radius 1 gives 105 + 2 =
						// 107.
						int maxDropDownHeight = (int)(averageItemHeight * _maxDropDownItems);
						maxDropDownHeight += (2 * style.BorderCornerRadius);

						// DropDownHeight only shrinks to the cap here; a smaller DropDownHeight is
						// kept as is.
						if(popupSize.Height > maxDropDownHeight)
							popupSize.Height= maxDropDownHeight;

						// Rounds down to whole rows so no partial item shows, but never below one
						// row, e.g. 107 / 15.0 gives 7 rows, so 105 + 2 = 107; a height under one
						// row still yields 15 + 2 = 17.
						if(_integralHeight)
						{
							int visibleItems = (int)(popupSize.Height / averageItemHeight);

							if(visibleItems <= 0)
								visibleItems = 1;

							popupSize.Height = (int)(visibleItems * averageItemHeight);
							popupSize.Height += (2 * style.BorderCornerRadius);
						}
					}
					else
						popupSize.Height = Height;

					// The popup is never narrower than the combo box itself, whatever
					// DropDownWidth says.
					if(popupSize.Width < Width)
						popupSize.Width = Width;

					listCtrl.Size = popupSize;
					// The list is synced to the committed selection before showing, so an item
					// highlighted during an earlier cancelled drop-down is not kept.
					listCtrl.SelectedItem = SelectedItem;
					currentSelectedItem = SelectedItem;
					listCtrl.Visible = true;
					// The popup is sized from the list after assignment, so both end up with the
					// same size.
					_popupWindow.Size = listCtrl.Size;

					_popupWindow.Show(ptPopup);

					// Focus moves to the list so Return reaches OnListControlKeyDown and
					// IsDropDownFocused reports true.
					listCtrl.Focus();
				}
				else
					_popupWindow.Hide();
			}
		}

		/// <summary>
		/// Processes the selected item from the drop down list.
		/// </summary>
		/// <param name="item">The selected item.</param>
		private void ProcessSelectedItem(ListControlItem item)
		{
			if(item != null)
			{
				// The pick is only staged here; SelectedItem is committed in OnPopupWindowClosing,
				// and only if closing is not cancelled.
				currentSelectedItem = item;

				if(_popupWindow != null)
					_popupWindow.Close(ToolStripDropDownCloseReason.ItemClicked);
			}
		}

		/// <summary>
		/// Updates the size of the content relative to other elements 
		/// that are part of the element size.
		/// </summary>
		/// <returns>
		/// The updated size of the content.
		/// </returns>
		protected override SizeF UpdateContentSize()
		{
			SizeF contentSize = base.UpdateContentSize();

			if(listCtrl != null)
			{
				listCtrl.UpdateLayout();

				Size imgSize = listCtrl.GetMaxImageSize();

				// Any non-empty maximum image size is replaced by a fixed 16x16 slot, so the
				// content is at least 16 px high whatever the real image sizes are.
				if(imgSize.IsEmpty == false)
				{
					imgSize = new Size(16, 16);

					if(contentSize.Height < imgSize.Height)
						contentSize.Height = imgSize.Height;
				}
			}

			return contentSize;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Updates the layout of the combo box and its drop down list.
		/// </summary>
		public override void UpdateLayout()
		{
			base.UpdateLayout();
			// Cleared first so that with no item images OnPaint skips drawing and the text keeps
			// its full width.
			imgRect = RectangleF.Empty;

			if(listCtrl != null)
			{
				// The list is given this control's theme settings before its own layout, so the
				// drop-down matches the combo box.
				listCtrl.UseTheme = UseTheme;
				listCtrl.VisualStyle = VisualStyle;
				listCtrl.UpdateLayout();

				Size imgSize = listCtrl.GetMaxImageSize();

				if(imgSize.IsEmpty == false)
				{
					imgSize = new Size(16, 16);
					// The 16x16 image sits 2 px in from the content's left edge, centred
					// vertically; the text is then pushed right by the image width plus a 4 px
					// gap, e.g. 16 + 4 = 20 px.
					imgRect = new RectangleF(contentRect.X + 2f,
						contentRect.Y + (contentRect.Height - imgSize.Height) / 2f,
						imgSize.Width, imgSize.Height);
					textRect.X += imgSize.Width + 4;
					textRect.Width -= imgSize.Width + 4;
				}
			}
		}

		#endregion
	
		#region Private Methods

		/// <summary>
		/// Initializes the <see cref="ComboBox"/>.
		/// </summary>
		private void Initialize()
		{
			listCtrl = new ListControl();
			listCtrl.Size = new Size(150, 150);
			listCtrl.FormatStyle.BorderCornerRadius = 1;
			listCtrl.FormatStyle.BorderCornerShape.SetCornerShape(CornerShape.Squared);
			listCtrl.GotFocus += new EventHandler(OnListControlGotFocus);
			listCtrl.KeyDown += new KeyEventHandler(OnListControlKeyDown);
			listCtrl.MouseDown += new MouseEventHandler(OnListControlMouseDown);
			listCtrl.ItemAdded += new ObjectEventHandler(OnListControlItemAdded);
			listCtrl.ItemRemoved += new ObjectEventHandler(OnListControlItemRemoved);
			listCtrl.Items.Cleared += new EventHandler(OnListControlItemsCleared);
			
			// The popup hosts the list directly with no padding, margin or shadow, so its size
			// equals the list size set in ProcessDropDownButton.
			_popupWindow = new PopupWindow(listCtrl);
			_popupWindow.Padding = _popupWindow.Margin = Padding.Empty;
			_popupWindow.DropShadowEnabled = false;
			_popupWindow.Closing += new ToolStripDropDownClosingEventHandler(OnPopupWindowClosing);
			_popupWindow.Opening += new System.ComponentModel.CancelEventHandler(OnPopupWindowOpening);
			_popupWindow.VisibleChanged += new EventHandler(OnPopupWindowVisibleChanged);
		}

		/// <summary>
		/// Raises the <see cref="GotFocus"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		private void OnListControlGotFocus(object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="ItemAdded"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="ObjectEventArgs"/> that contains event data.</param>
		private void OnListControlItemAdded(object sender, ObjectEventArgs e)
		{
			// redraw combobox
			UpdateControlInDesigner();
		}

		/// <summary>
		/// Raises the <see cref="ItemRemoved"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="ObjectEventArgs"/> that contains event data.</param>
		private void OnListControlItemRemoved(object sender, ObjectEventArgs e)
		{
			// redraw combobox
			UpdateControlInDesigner();
		}

		/// <summary>
		/// Raises the <see cref="Cleared"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		private void OnListControlItemsCleared(object sender, EventArgs e)
		{
			// redraw combobox
			UpdateControlInDesigner();
		}

		/// <summary>
		/// Raises the <see cref="KeyDown"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains event data.</param>
		private void OnListControlKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyData == Keys.Return)
			{
				// The highlighted item is staged only while expanded; Return on a closed list just
				// collapses and refocuses.
				if(Expanded == true && listCtrl != null)
					ProcessSelectedItem(listCtrl.SelectedItem);

				// Setting Expanded to false hides the popup, which fires Closing and commits the
				// staged item.
				Expanded = false;

				if(Expanded == true && listCtrl != null)
					listCtrl.Focus();
				else
					Focus();
			}
		}

		/// <summary>
		/// Raises the <see cref="MouseDown"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains event data.</param>
		private void OnListControlMouseDown(object sender, MouseEventArgs e)
		{
			// A click on empty space gives a null item, which ProcessSelectedItem ignores, leaving
			// the popup open.
			ProcessSelectedItem(listCtrl.GetItemAt(e.X, e.Y));
		}

		/// <summary>
		/// Raises the <see cref="Paint"/> event.
		/// </summary>
		/// <param name="e">A
		/// <see cref="PaintEventArgs"/> that contains event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			// The image is drawn only when layout reserved an image slot and an item is selected.
			if(allowPaint == 0 && SelectedItem != null && imgRect.IsEmpty == false)
			{
				bool itemImgFromList = false;
				// An image set directly on the item wins over the image list, and the item's own
				// ImageIndex wins over the control's ImageIndex.
				Image img = GetItemImage(SelectedItem);

				if(img == null)
				{
					img = GetItemImageFromList(SelectedItem);
					itemImgFromList = true;
				}

				if(img != null)
				{
					CommonMethods.DrawImage(e.Graphics, imgRect, img,
						CommonMethods.GetAlphaValue(currentColorStyle.Transparency));

					// Only the image list result is disposed here; the image set on the item is
					// left alone.
					if(itemImgFromList)
						img.Dispose();
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Closing"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">ToolStripDropDownClosingEventArgs that contains event data.</param>
		private void OnPopupWindowClosing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			ObjectCancelEventArgs popupArgs = new ObjectCancelEventArgs(SelectedItem);
			// Subscribers can cancel the close through OnDropDownClosing; on cancel the popup
			// stays open and the staged item is not committed.
			OnDropDownClosing(popupArgs);
			e.Cancel = popupArgs.Cancel;

			if(e.Cancel == false)
			{
				// gets currently selected item
				if(e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
					SelectedItem = currentSelectedItem;

				OnDropDownClosed(new ObjectEventArgs(SelectedItem));

				// The displayed text follows the committed item and is emptied when none is
				// selected.
				if(SelectedItem != null)
					Text = SelectedItem.Text;
				else
					Text = string.Empty;

				Invalidate();
			}
		}

		/// <summary>
		/// Raises the <see cref="Opening"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">CancelEventArgs that contains event data.</param>

		private void OnPopupWindowOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ObjectCancelEventArgs popupArgs = new ObjectCancelEventArgs(SelectedItem);
			OnDropDownOpening(popupArgs);
			// A cancelled opening skips OnDropDownOpened and the popup is not shown.
			e.Cancel = popupArgs.Cancel;

			if(e.Cancel == false)
				OnDropDownOpened(new ObjectEventArgs(SelectedItem));
		}

		/// <summary>
		/// Raises the <see cref="VisibleChanged"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		private void OnPopupWindowVisibleChanged(object sender, EventArgs e)
		{
			// if popup window is visible => _expanded = true
			_expanded = _popupWindow.Visible;
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Occurs when selected index property is changed.
		/// </summary>
		public event ObjectEventHandler SelectedIndexChanged;

		/// <summary>
		/// Raises the <see cref="SelectedIndexChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="ObjectEventArgs"/> that contains event data.</param>
		protected virtual void OnSelectedIndexChanged(ObjectEventArgs e)
		{
			if(SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}
		
		/// <summary>
		/// Occurs when selected item property is changed.
		/// </summary>
		public event ObjectEventHandler SelectedItemChanged;

		/// <summary>
		/// Raises the <see cref="SelectedItemChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="ObjectEventArgs"/> that contains event data.</param>
		protected virtual void OnSelectedItemChanged(ObjectEventArgs e)
		{
			if(SelectedItemChanged != null)
				SelectedItemChanged(this, e);
		}

		/// <summary>
		/// Occurs when text of the combo box control is changed.
		/// </summary>
		public event EventHandler TextUpdate;

		/// <summary>
		/// Raises the <see cref="TextUpdate"/> event.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		protected virtual void OnTextUpdate(object sender, EventArgs e)
        {
            if (TextUpdate != null)
                TextUpdate(this, e);
		}

		#endregion

		#region Public Properties

		private ListControlItem _selectedItem;
		private bool _sorted;
		private int _dropDownHeight = 100;
		private int _dropDownWidth = 100;
		private bool _integralHeight = true;
		private int _maxDropDownItems = 7;

		private ListControlItem currentSelectedItem;
		private ListControl listCtrl;

		/// <summary>
		/// Gets or sets the height of drop-down window.
		/// </summary>
		[Description("Specifies the height of drop-down window.")]
		[Category("Behavior")]
		[DefaultValue(100)]
		public int DropDownHeight
		{
			get { return _dropDownHeight; }
			set
			{
				if(_dropDownHeight != value)
				{
					_dropDownHeight = value;

					if(listCtrl != null)
						listCtrl.Height = _dropDownHeight;
				}
			}
		}

		/// <summary>
		/// Gets the drop down list control.
		/// </summary>
		[Description("Gets the drop down list control.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListControl DropDownList
		{
			get { return listCtrl; }
		}

		/// <summary>
		/// Gets or sets the width of drop-down window.
		/// </summary>
		[Description("Specifies the width of drop-down window.")]
		[Category("Behavior")]
		[DefaultValue(100)]
		public int DropDownWidth
		{
			get { return _dropDownWidth; }
			set
			{
				if(_dropDownWidth != value)
				{
					_dropDownWidth = value;

					if(listCtrl != null)
						listCtrl.Width = _dropDownWidth;
				}
			}
		}

		/// <summary>
		/// Gets or sets the image list index value of the default image that is 
		/// displayed by the item.
		/// </summary>
		[Description("Gets or sets the image-list index value of the default image that is displayed by the item.")]
		[Category("Appearance")]
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get
			{
				if(listCtrl != null)
					return listCtrl.ImageIndex;

				return -1;
			}
			set
			{
				if(listCtrl != null && listCtrl.ImageIndex != value)
				{
					listCtrl.ImageIndex = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Defines the image list for the contained items in the control.
		/// </summary>
		[Description("Defines the image list for contained items in the control.")]
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get
			{
				if(listCtrl != null)
					return listCtrl.ImageList;

				return null;
			}
			set
			{
				if(listCtrl != null && listCtrl.ImageList != value)
				{
					listCtrl.ImageList = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the combo box
		/// should resize its drop-down window to avoid
		/// showing partial items.
		/// </summary>
		[Description("Determines whether the combo box should resize its drop-down window to avoid showing partial items.")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool IntegralHeight
		{
			get { return _integralHeight; }
			set
			{
				if(_integralHeight != value)
				{
					_integralHeight = value;
					
					if(listCtrl != null)
						listCtrl.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets the collection of items contained in the control.
		/// </summary>
		[Description("Gets the collection of items that are assigned to the control.")]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListControlItemCollection Items
		{
			get
			{
				if(listCtrl != null)
					return listCtrl.Items;

				// A fresh empty collection is returned when there is no list, so items added to it
				// are not kept.
				return new ListControlItemCollection();
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of items that
		/// can be displayed in drop-down window.
		/// </summary>
		[Description("Specifies the maximum number of items displayed in drop-down window.")]
		[Category("Behavior")]
		[DefaultValue(7)]
		public int MaxDropDownItems
		{
			get { return _maxDropDownItems; }
			set
			{
				if(_maxDropDownItems != value)
				{
					_maxDropDownItems = value;

					if(listCtrl != null)
						listCtrl.UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets index specifying the 
		/// currently selected item.
		/// </summary>
		[Description("Gets or sets the index specifying the currently selected item.")]
		[Category("Data")]
		[DefaultValue(-1)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public int SelectedIndex
		{
			get
			{
				if(listCtrl != null && listCtrl.SelectedItem != null)
					return listCtrl.SelectedItem.Index;

				return -1;
			}
			set
			{
				// Has no effect when the value is unchanged or out of range; SelectedItem raises
				// the change events.
				if(listCtrl != null && SelectedIndex != value && 
					value >= 0 && value < listCtrl.Items.Count)
				{
					SelectedItem = listCtrl.Items[value];
				}
			}
		}

		/// <summary>
		/// Gets or sets currently selected item in the combo box.
		/// </summary>
		[Description("Gets or sets currently selected item in the combo box.")]
		[Category("Data")]
		[DefaultValue(null)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListControlItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if(listCtrl != null && _selectedItem != value)
				{
					// The backing field and the list's selection are set together so they stay the
					// same.
					_selectedItem = listCtrl.SelectedItem = value;

					if(_selectedItem != null)
						OnSelectedItemChanged(new ObjectEventArgs(_selectedItem));

					Text = _selectedItem != null ? _selectedItem.Text : string.Empty;
					OnSelectedIndexChanged(new ObjectEventArgs(SelectedIndex));
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets wheter items in
		/// drop-down window are sorted.
		/// </summary>
		[Description("Specifies whether items in drop-down window are sorted.")]
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool Sorted
		{
			get { return _sorted; }
			set
			{
				if(_sorted != value)
				{
					_sorted = value;

					// Turning Sorted off does not restore the previous order.
					if(listCtrl != null)
						listCtrl.Sorting = _sorted ? SortOrder.Ascending : SortOrder.None;
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[Browsable(false)]
		public override string Text
		{
			get { return base.Text; }
			set 
			{ 
				// TextUpdate fires only on an actual change.
				if(base.Text != value)
				{
					base.Text = value;
					OnTextUpdate(this, EventArgs.Empty);
				}
			}
		}

		#endregion
    }
}
