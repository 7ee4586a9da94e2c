/*
 * A skinned context menu: ContextMenuSkinExt keeps its items through the inherited Menu.MenuItems
 * and its skin values in private fields that InitSkin fills from an XmlUtils.XmlProps object. Show
 * sizes a borderless topmost MenuForm from the item count and the widest measured text line, then
 * shows it. While open, the form holds mouse capture, finds the hovered row by stepping a
 * fixed-height rectangle in OnMouseMove, and repaints through an off-screen bitmap. A left or
 * right button release clicks the hovered item and closes the form; a press outside its bounds or
 * a focus loss also closes it. The form reads the owner's fields on each move and paint, so a skin
 * reload shows at the next repaint.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace VelmeTor
{
	public class ContextMenuSkinExt
        : System.Windows.Forms.Menu
    {
        /// <summary>
        /// Popup window that draws and hit-tests the owner's items; one instance is created per
        /// Show call and closes itself.
        /// </summary>
        private class MenuForm
            : System.Windows.Forms.Form
        {
            /// <summary>
            /// Source of the items and of every skin value; read live on each mouse move and paint
            /// rather than copied.
            /// </summary>
            private ContextMenuSkinExt m_Owner = null;
            /// <summary>
            /// Hovered item, or null when the pointer is on no row; OnMouseMove writes it, OnPaint
            /// uses it for the highlight and hover colours, OnMouseUp clicks it.
            /// </summary>
            private System.Windows.Forms.MenuItem m_SelectedItem = null;

            /// <summary>
            /// Position and size are not set here; Show assigns them before the form is shown.
            /// </summary>
            public MenuForm(ContextMenuSkinExt Owner)
            {
                m_Owner = Owner;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
            }

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                // Capturing the mouse sends events to this form even when the pointer is outside
                // it, which lets OnMouseDown see coordinates outside the bounds.
                this.Capture = true;
            }

            protected override void OnClosed(EventArgs e)
            {
                base.OnClosed(e);
                this.Capture = false;
            }
            
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
 
                // A press with either button outside the client area closes the menu without
                // clicking anything; X equal to Width still counts as inside because the test uses
                // greater-than.
                if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
                    if ((e.X < 0) || (e.X > this.Width) || (e.Y < 0) || (e.Y > this.Height))
                    {
                        this.Capture = false;
                        Close();
                    }
            }

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);

                // Any left or right release closes the menu, with or without a hovered item, so
                // releasing away from every row dismisses it with no action.
                if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
                {
                    if (m_SelectedItem != null)
                        m_SelectedItem.PerformClick();
                    this.Capture = false;
                    Close();
                }
			}

			protected override void OnLostFocus(EventArgs e)
			{
				base.OnLostFocus(e);
                // Under Mono, Close raises LostFocus again while it disposes the form.
                if (!Disposing)
                    Close();
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
                Rectangle rcBorders = m_Owner.m_rcItemSelectionBorders;
                Rectangle rcOuter = m_Owner.m_rcMenuExtRect;
                // Rows start at the Left and Top of m_rcMenuExtRect and are one item height tall;
                // with height 40 and Top 5, row 0 covers y 5 to 45 and row 1 covers 45 to 85, so y
                // = 50 selects the second item.
                RectangleF rcItem = new RectangleF(0, 0, this.Width - rcOuter.Left - rcOuter.Right, m_Owner.m_iItemHeight);
                rcItem.Offset(rcOuter.Left, rcOuter.Top);
                // The previous hover is kept so the form repaints only when the hovered item
                // actually changes.
                MenuItem oldItem = m_SelectedItem;
                m_SelectedItem = null;

                foreach (MenuItem item in m_Owner.MenuItems)
				{
                    if ((e.X >= rcItem.Left) && (e.X < rcItem.Right) && (e.Y >= rcItem.Top) && (e.Y < rcItem.Bottom))
                    {
                        m_SelectedItem = item;
                        break;
                    }
                    // Move the test rectangle down one row; if no row matches, m_SelectedItem
                    // stays null.
                    rcItem.Offset(0, rcItem.Height);
				}

                if (oldItem != m_SelectedItem)
                    this.Invalidate();

				base.OnMouseMove(e);
			}

            protected override void OnPaint(PaintEventArgs e)
            {
                // Everything is drawn into a bitmap first and then copied in a single DrawImage,
                // so the window receives only the finished frame.
                Bitmap bmpDest = new Bitmap(this.Width, this.Height);
                Graphics g = Graphics.FromImage(bmpDest);

// skin background
                if (m_Owner.m_imgMenuExt != null)
                    BmpUtils.DrawBorders(g, m_Owner.m_imgMenuExt, this.ClientRectangle, (Win32.RECT)m_Owner.m_rcMenuExtRect, true);
                else
                {
                    System.Drawing.SolidBrush sb = new SolidBrush(Color.White);
                    g.FillRectangle(sb, this.ClientRectangle);
                    sb.Dispose();
                }
// skin icon back
                if (m_Owner.m_imgIconBack != null)
                {
                    // The icon back image is drawn at its natural size at IconBackOffset, and
                    // MenuImage is centred on it; a 48x48 back with a 32x32 image puts the image 8
                    // pixels in from each edge. MenuImage is not drawn at all when there is no
                    // icon back image.
                    Rectangle rcHeaderImageRect = new Rectangle(m_Owner.IconBackOffset().X, m_Owner.IconBackOffset().Y, m_Owner.m_imgIconBack.Width, m_Owner.m_imgIconBack.Height);
                    g.DrawImage(m_Owner.m_imgIconBack, rcHeaderImageRect);
					if (m_Owner.m_imgImage != null)
					{
						//От краев изоброжения
						RectangleF newSz = new RectangleF(rcHeaderImageRect.Left, rcHeaderImageRect.Top, rcHeaderImageRect.Width, rcHeaderImageRect.Height);
						newSz.Offset((rcHeaderImageRect.Width - (float)m_Owner.m_imgImage.Width) / 2, (rcHeaderImageRect.Height - (float)m_Owner.m_imgImage.Height) / 2);
						newSz.Width = m_Owner.m_imgImage.Width;
						newSz.Height = m_Owner.m_imgImage.Height;
						//Рисуем картинку в центре
						g.DrawImage(m_Owner.m_imgImage, newSz);
					}
                }

// draw menu items
                //Инициализируем новые параметры прямоугольника
                //Inicialize rectangle
                Rectangle rcBorders = m_Owner.m_rcItemSelectionBorders;
                Rectangle rcOuter = m_Owner.m_rcMenuExtRect;
                // The checked image's width is reserved from the text width for every row,
                // including unchecked rows.
                int iCheckWidth = 0;
                if (m_Owner.m_imgChecked != null)
					iCheckWidth = m_Owner.m_imgChecked.Width;
                // The text row is inset by the selection borders and by the outer margins on both
                // sides, then shifted by the outer Left and Top so it lines up with the hit-test
                // rows in OnMouseMove.
                RectangleF rcItem = new RectangleF(rcBorders.Left, 0, this.Width - rcBorders.Left - rcBorders.Right - rcOuter.Left - rcOuter.Right, m_Owner.m_iItemHeight);
                rcItem.Offset(rcOuter.Left, rcOuter.Top);
                SolidBrush textBrush = new SolidBrush(m_Owner.m_clrItemColor);
                SolidBrush textBrushDescr = new SolidBrush(m_Owner.m_clrItemDescrColor);
                SolidBrush textBrushHover = new SolidBrush(m_Owner.m_clrItemHoverColor);
                SolidBrush textBrushDescrHover = new SolidBrush(m_Owner.m_clrItemHoverDescrColor);

                foreach (MenuItem item in m_Owner.MenuItems)
				{
                    //Строка сепаратор
                    if (m_Owner.m_imgItemSeparator != null)
						if (item != m_Owner.MenuItems[m_Owner.MenuItems.Count - 1])
						{
							RectangleF sepRect = rcItem;
							sepRect.Offset(0, m_Owner.m_iItemHeight);
							sepRect.Offset(0, -(m_Owner.m_imgItemSeparator.Height / 2));
							g.DrawImage(m_Owner.m_imgItemSeparator, new Rectangle((int)sepRect.Left, (int)sepRect.Top, (int)sepRect.Width, m_Owner.m_imgItemSeparator.Height));
						}

                    //Выделение при наведении подсвечиваем
					if (item == m_SelectedItem)
		                if (m_Owner.m_imgItemSelection != null)
						{
							// The highlight is widened back out by the selection borders, so it
							// starts at the outer margin instead of at the text inset.
							Rectangle dest = new Rectangle((int)rcItem.Left - rcBorders.Left, (int)rcItem.Top, (int)rcItem.Width + rcBorders.Left + rcBorders.Right, (int)rcItem.Height);
							BmpUtils.DrawBorders(g, m_Owner.m_imgItemSelection, dest, (Win32.RECT)rcBorders, true);
						}
                        
					// Выделенные points, checkboxes, R.Buttons
					if (item.Checked)
					{
						if (m_Owner.m_imgChecked != null)
						{
							// Check images sit at the right end of the row and are centred
							// vertically by integer division; a 16-pixel image in a 40-pixel row
							// gets a top offset of 12.
							int checkTop = (m_Owner.m_iItemHeight - m_Owner.m_imgChecked.Height) / 2;
							Rectangle checkDest = new Rectangle((int)rcItem.Right - m_Owner.m_imgChecked.Width, (int)rcItem.Top + checkTop, m_Owner.m_imgChecked.Width, m_Owner.m_imgChecked.Height);
							g.DrawImage(m_Owner.m_imgChecked, checkDest);
						}
					}
					else
						//Простые checkobxes, points и др.
					{
						if (m_Owner.m_imgUnchecked != null)
						{
							int checkTop = (m_Owner.m_iItemHeight - m_Owner.m_imgUnchecked.Height) / 2;
							Rectangle checkDest = new Rectangle((int)rcItem.Right - m_Owner.m_imgUnchecked.Width, (int)rcItem.Top + checkTop, m_Owner.m_imgUnchecked.Width, m_Owner.m_imgUnchecked.Height);
							g.DrawImage(m_Owner.m_imgUnchecked, checkDest);
						}
					}

                    //Текст в центре пунктов меню
                    string[] arrText = item.Text.Split(new char[] { '\n' });
                    SizeF textSize = new SizeF(0, 0);
                    if (arrText.Count() > 0)
						textSize = g.MeasureString(arrText[0], m_Owner.m_fntFont,(int)rcItem.Width - m_Owner.m_iSpaceBeforeCheck - iCheckWidth);
					SizeF textDescrSize = new SizeF(0, 0);
                    if (arrText.Count() > 1)
						textDescrSize = g.MeasureString(arrText[1], m_Owner.m_fntDescrFont, (int)rcItem.Width - m_Owner.m_iSpaceBeforeCheck - iCheckWidth);
					float textFullSize = textSize.Height + textDescrSize.Height;
					// Caption and description are centred together as one block; heights of 16 and
					// 14 in a 40-pixel row give a top offset of 5.
					float textTop = (m_Owner.m_iItemHeight - textFullSize) / 2;
					RectangleF rcText = rcItem;
                    rcText.Y += textTop;
                    rcText.Width -= m_Owner.m_iSpaceBeforeCheck + iCheckWidth;
                    if (arrText.Count() > 0)
						if (item == m_SelectedItem)
							g.DrawString(arrText[0], m_Owner.m_fntFont, textBrushHover, rcText);
						else
							g.DrawString(arrText[0], m_Owner.m_fntFont, textBrush, rcText);
                    // The description starts right below the caption's measured height.
                    rcText.Y += textSize.Height;
                    if (arrText.Count() > 1)
						if (item == m_SelectedItem)
							g.DrawString(arrText[1], m_Owner.m_fntDescrFont, textBrushDescrHover, rcText);
						else
							g.DrawString(arrText[1], m_Owner.m_fntDescrFont, textBrushDescr, rcText);
                        
                    // Advance to the next row using the same step as the hit test.
                    rcItem.Offset(0, m_Owner.m_iItemHeight);
				}
                textBrush.Dispose();
                textBrushDescr.Dispose();
                textBrushHover.Dispose();
                textBrushDescrHover.Dispose();

                g.Dispose();
                e.Graphics.DrawImage(bmpDest, new Point(0, 0));
                bmpDest.Dispose();
            }

            /// <summary>
            /// Left empty because OnPaint covers the whole client area from its bitmap, so erasing
            /// first would only add a blank frame.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {
                //Do nothing
            }
        }

        /// <summary>
        /// Starts with no items; items are added later through MenuItems.
        /// </summary>
        public ContextMenuSkinExt()
            : base(null)
        {
        }

		~ContextMenuSkinExt()
		{
		}

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

		/// <summary>
		/// The form's Location is set directly with manual start position; its height is the item
		/// count times the item height plus the Top and Bottom margins, so 3 items of 40 with
		/// margins of 5 give 130.
		/// </summary>
		public void Show(Control control, Point pos, LeftRightAlignment alignment)
        {
            // Create a form and show it.
            MenuForm mf = new MenuForm(this);
            mf.Location = pos;
            mf.StartPosition = FormStartPosition.Manual;
                        
            //Создаем фрэйм нужной высоты
            //Calculate heights
            mf.Height = MenuItems.Count * m_iItemHeight + m_rcMenuExtRect.Top + m_rcMenuExtRect.Bottom;
            mf.TopMost = true;

            // This Graphics is used only for measuring; reading Handle creates the form's window
            // before it is shown.
            Graphics g = Graphics.FromHwnd(mf.Handle);
            // Измеряем длину длиннейшей строки, чтобы отрисовать фрэйм нужного размера
            // Measure for the longest string to set frame width
            float fMaxWidth = 0;
            //Разделяем коментарии
            //Split commentes
            foreach (MenuItem item in MenuItems)
			{
                string[] arrText = item.Text.Split(new char[] { '\n' });
                
				SizeF textSize = new SizeF(0, 0);
                if (arrText.Count() > 0)
					textSize = g.MeasureString(arrText[0], m_fntFont, Screen.PrimaryScreen.Bounds.Width);
                if (textSize.Width > fMaxWidth)
					fMaxWidth = textSize.Width;
					
				SizeF textDescrSize = new SizeF(0, 0);
                if (arrText.Count() > 1)
					textDescrSize = g.MeasureString(arrText[1], m_fntDescrFont, Screen.PrimaryScreen.Bounds.Width);
                if (textDescrSize.Width > fMaxWidth)
					fMaxWidth = textDescrSize.Width;
			}
            g.Dispose();
            // When no line measures wider than zero, for example when there are no items or every
            // text is empty, the form is disposed and nothing appears.
            if (fMaxWidth > 0)
			{
				if (m_imgChecked != null)
					fMaxWidth += m_imgChecked.Width;
				// The widest line of 120.4 plus a 16-pixel checked image gives 136.4, truncated to
				// 136; adding 1, outer Left and Right of 5 each, zero selection borders and a
				// spacing of 20 yields a width of 167.
				mf.Width = (int)fMaxWidth + 1 + m_rcMenuExtRect.Left + m_rcMenuExtRect.Right + m_rcItemSelectionBorders.Left + m_rcItemSelectionBorders.Right + m_iSpaceBeforeCheck;
				mf.Show();
			}
            else
                mf.Dispose();
		}
        
        /// <summary>
        /// Image drawn centred on the icon back image; it is ignored when no icon back image is
        /// loaded.
        /// </summary>
        Image m_imgImage;
		[DescriptionAttribute("Gets or sets the Image")]
		[Category("Appearance")]
		public Image MenuImage
		{
			get
			{
				return m_imgImage;
			}
			set
			{
				m_imgImage = value;
			}
		}

        #region Внутренние объекты скина

        /// <summary>
        /// Объект класса XmlProps, который обебает стандартный механизм разборов XMl скинов
        /// </summary>
        private XmlUtils.XmlProps m_XmlData = null;


        private Image m_imgMenuExt = null;
        /// <summary>
        /// Margin rectangle whose Left, Top, Right and Bottom Show, OnMouseMove and OnPaint all
        /// use, so changing how one of them reads it misaligns hover and drawing.
        /// </summary>
        private Rectangle m_rcMenuExtRect = new Rectangle(0, 0, 0, 0);
        private Font m_fntFont = new Font("Arial", 14, FontStyle.Regular);
        private Font m_fntDescrFont = new Font("Arial", 12, FontStyle.Regular);
        private Color m_clrItemColor = Color.Black;
        private Color m_clrItemDescrColor = Color.Black;
        private Color m_clrItemHoverColor = Color.Black;
        private Color m_clrItemHoverDescrColor = Color.Black;

        private Image m_imgItemSeparator = null;
        private Image m_imgItemSelection = null;
        private Rectangle m_rcItemSelectionBorders = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Fixed row height shared by Show's height, the hit test and painting; these three must
        /// keep using the same value.
        /// </summary>
        private int m_iItemHeight = 40;

        private Image m_imgIconBack = null;
        private Point m_ptIconBackOffset = new Point(0, 0);
        
        private Image m_imgChecked = null;
        private Image m_imgUnchecked = null;

        /// <summary>
        /// Gap between the text and the check image; OnPaint subtracts it from the text width and
        /// Show adds it to the form width.
        /// </summary>
        private int m_iSpaceBeforeCheck = 20;
		#endregion

		#region Процедуры

		[DescriptionAttribute("Gets or sets the skin xml data")]
		[Category("Behavior")]
		public XmlUtils.XmlProps SkinData
		{
			get
			{
				return m_XmlData;
			}

			set
			{
				// The handler is removed from the previous XmlProps first, so reparsing that
				// object no longer reloads this menu; setting null resets every value to its
				// default through InitSkin.
				if (m_XmlData != null)
				{
					m_XmlData.OnParseFileEnd -= new EventHandler(m_XmlData_OnParseFileEnd);
				}
				m_XmlData = value;
				if (m_XmlData != null)
					m_XmlData.OnParseFileEnd += new EventHandler(m_XmlData_OnParseFileEnd);
				InitSkin();
			}
		}

        /// <summary>
        /// Offset of the icon back image from the form's top-left corner.
        /// </summary>
        Point IconBackOffset()
        {
            return m_ptIconBackOffset;
        }

        /// <summary>
        /// With skin data present, each image, rectangle, point and font falls back to its default
        /// when its key is not found. The four colours and the item height take whatever the Try
        /// methods output. With no skin data, every value returns to its default; the images and
        /// fonts of the skin data are the skin data's own and are not disposed.
        /// </summary>
        private void InitSkin()
        {
            if (m_XmlData != null)
            {
                if (!m_XmlData.TryGetImage("MenuExt", out m_imgMenuExt))
                    m_imgMenuExt = null;
                if (!m_XmlData.TryGetRect("MenuExtBorders", out m_rcMenuExtRect))
                    m_rcMenuExtRect = new Rectangle(0, 0, 0, 0);
                if (!m_XmlData.TryGetImage("MenuExtItemSeparator", out m_imgItemSeparator))
                    m_imgItemSeparator = null;
                if (!m_XmlData.TryGetImage("MenuExtItemSelection", out m_imgItemSelection))
                    m_imgItemSelection = null;
                if (!m_XmlData.TryGetRect("MenuExtItemSelectionBorders", out m_rcItemSelectionBorders))
                    m_rcItemSelectionBorders = new Rectangle(0, 0, 0, 0);
                if (!m_XmlData.TryGetFont("MenuExtItemText", out m_fntFont))
                    m_fntFont = new Font("Arial", 14, FontStyle.Regular);
                if (!m_XmlData.TryGetFont("MenuExtItemDescrText", out m_fntDescrFont))
                    m_fntDescrFont = new Font("Arial", 12, FontStyle.Regular);
                if (!m_XmlData.TryGetColor("MenuExtItemTextNormal", out m_clrItemColor))
                    m_clrItemColor = Color.Black;
                if (!m_XmlData.TryGetColor("MenuExtItemTextHover", out m_clrItemHoverColor))
                    m_clrItemHoverColor = Color.Black;
                if (!m_XmlData.TryGetColor("MenuExtItemTextDescrNormal", out m_clrItemDescrColor))
                    m_clrItemDescrColor = Color.Black;
                if (!m_XmlData.TryGetColor("MenuExtItemTextDescrHover", out m_clrItemHoverDescrColor))
                    m_clrItemHoverDescrColor = Color.Black;
                if (!m_XmlData.TryGetInteger("MenuExtItemHeight", out m_iItemHeight))
                    m_iItemHeight = 40;
                if (!m_XmlData.TryGetImage("MenuExtIconBack", out m_imgIconBack))
                    m_imgIconBack = null;
                if (!m_XmlData.TryGetPoint("MenuExtIconBackOffset", out m_ptIconBackOffset))
                    m_ptIconBackOffset = new Point(0, 0);
                if (!m_XmlData.TryGetImage("MenuExtChecked", out m_imgChecked))
                    m_imgChecked = null;
                if (!m_XmlData.TryGetImage("MenuExtUnchecked", out m_imgUnchecked))
                    m_imgUnchecked = null;
                if (!m_XmlData.TryGetInteger("MenuExtSpaceBeforeCheck", out m_iSpaceBeforeCheck))
                    m_iSpaceBeforeCheck = 20;
					
            }
            else
            {
                m_imgMenuExt = null;

                m_rcMenuExtRect = new Rectangle(0, 0, 0, 0);
                m_imgItemSeparator = null;
                m_imgItemSelection = null;

                m_rcItemSelectionBorders = new Rectangle(0, 0, 0, 0);
                m_fntFont = new Font("Arial", 14, FontStyle.Regular);
                m_fntDescrFont = new Font("Arial", 12, FontStyle.Regular);
                m_clrItemColor = Color.Black;
                m_clrItemDescrColor = Color.Black;
                m_clrItemHoverColor = Color.Black;
                m_clrItemHoverDescrColor = Color.Black;
                m_iItemHeight = 40;
                m_imgIconBack = null;
                m_ptIconBackOffset = new Point(0, 0);
                m_imgChecked = null;
                m_imgUnchecked = null;
                m_iSpaceBeforeCheck = 20;
            }
        }


        /// <summary>
        /// Reparsing the skin file reloads every value; an open MenuForm picks them up at its next
        /// paint.
        /// </summary>
        private void m_XmlData_OnParseFileEnd(object sender, EventArgs e)
        {
            InitSkin();
        }

		#endregion
    }
    
}
