using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Tree;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Tree.Style;
using VelmeTor.TreeView.Containers;
using TreeNodeCollection = VelmeTor.TreeView.Tree.Collections.TreeNodeCollection;

namespace VelmeTor.TreeView.Tree
{
	/// <summary>
	/// Represents a single node of the tree containing other child tree nodes.
	/// </summary>
	[TypeConverter(typeof(TreeNodeConverter))]
	public class TreeNode : ListBaseItem
	{
		#region Declarations.

		internal Rectangle _bounds;
		internal RectangleF _checkBoxRect;
		internal RectangleF _contentRect;
		private Control _control;
		private ControlAlignment _controlAlign;
		internal RectangleF _expandButtonRect;
		private bool _expanded;
		private PointF _expBoxPoint;
		private string _fullPath;
		internal RectangleF _imageRect;
		private TreeNodeCollection _nodes;
		internal TreeNode _parent;
		private bool _showControl;
		private bool _showPlusMinus;
		internal RectangleF _stateImageRect;
		internal RectangleF _textRect;
		internal SizeF _textSize;
		internal TreeView _treeView;

        /// <summary>
        /// The hosted control's bounds as they were when it was assigned; the same rectangle is
        /// passed to RemoveControl when the control is cleared.
        /// </summary>
        private Rectangle controlBounds;
		/// <summary>
		/// Carries the incoming node's check state from the Adding handler to the Added handler.
		/// </summary>
		private CheckState tempCheckState;

		#endregion

		#region Constructor.

		/// <summary>
		/// Initializes a new instance of the tree node class.
		/// </summary>
		public TreeNode() : base()
		{
			// Every constructor sets these same defaults before Initialize; keep them in step.
			this._expBoxPoint		= Point.Empty;
			this._showPlusMinus		= true;
			this._showControl		= true;
			this._bounds			= Rectangle.Empty;
			this._fullPath			= "";
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
            this.controlBounds      = Rectangle.Empty;

			Initialize(-1, -1, null);
		}

		/// <summary>
		/// Initializes a new instance of the TreeNode class using the given.
		/// </summary>
		/// <param name="text">String specifying the text of the tree node.</param>
		public TreeNode(string text) : base(text)
		{
			this._expBoxPoint		= Point.Empty;
			this._showPlusMinus		= true;
			this._showControl		= true;
			this._bounds			= Rectangle.Empty;
			this._fullPath			= "";
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
            this.controlBounds      = Rectangle.Empty;

			Initialize(-1, -1, null);
		}

		/// <summary>
		/// Initializes a new instance of the TreeNode class using the given.
		/// </summary>
		/// <param name="text">String specifying the text of the tree node.</param>
		/// <param name="childNodes">An array of child tree nodes.</param>
		public TreeNode(string text, TreeNode[] childNodes) : base(text)
		{
			this._expBoxPoint		= Point.Empty;
			this._showPlusMinus		= true;
			this._showControl		= true;
			this._bounds			= Rectangle.Empty;
			this._fullPath			= "";
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
            this.controlBounds      = Rectangle.Empty;

			Initialize(-1, -1, childNodes);
		}

		/// <summary>
		/// Initializes a new instance of the TreeNode class using the given.
		/// </summary>
		/// <param name="text">String specifying the text of the tree node.</param>
		/// <param name="imageIndex">Index value of the tree node image when the tree node is displayed in an unselected state.</param>
		/// <param name="selImageIndex">Index value of the tree node image when the tree node is displayed in a selected state.</param>
		public TreeNode(string text, int imageIndex, int selImageIndex) : base(text)
		{
			this._expBoxPoint		= Point.Empty;
			this._showPlusMinus		= true;
			this._showControl		= true;
			this._bounds			= Rectangle.Empty;
			this._fullPath			= "";
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
            this.controlBounds      = Rectangle.Empty;

			Initialize(imageIndex, selImageIndex, null);
		}

		/// <summary>
		/// Initializes a new instance of the TreeNode class using the given.
		/// </summary>
		/// <param name="text">String specifying the text of the tree node.</param>
		/// <param name="imageIndex">Index value of the tree node image when the tree node is displayed in an unselected state.</param>
		/// <param name="selImageIndex">Index value of the tree node image when the tree node is displayed in a selected state.</param>
		/// <param name="childNodes">An array of child tree nodes.</param>
		public TreeNode(string text,int imageIndex, int selImageIndex, TreeNode[] childNodes) : base(text)
		{
			this._expBoxPoint		= Point.Empty;
			this._showPlusMinus		= true;
			this._showControl		= true;
			this._bounds			= Rectangle.Empty;
			this._fullPath			= "";
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
            this.controlBounds      = Rectangle.Empty;

			Initialize(imageIndex, selImageIndex, childNodes);
		}

		#endregion


		#region Methods.

		/// <summary>
		/// Begins in-place editing of the tree node's label.
		/// </summary>
		public override void BeginEdit()
		{
			if(this.TreeView != null)
				this.TreeView.BeginEdit(this, String.Empty);
		}

		/// <summary>
		/// Begins in-place editing of the tree node's label.
		/// </summary>
		public override void BeginEdit(string key)
		{
			if(this.TreeView != null)
				this.TreeView.BeginEdit(this, key);
		}

		internal void ChangeCheckBoxVisible(bool newValue)
		{
			this._checkBoxVisible = newValue;
		}

        /// <summary>
        /// Changes the check box state.
        /// </summary>
        /// <param name="newValue">New check state.</param>
		internal void ChangeCheckState(CheckState newValue)
		{
            // Only Checked sets _checked; Indeterminate counts as not checked. This path bypasses
            // NodeChanging and CheckedNodes.
            if (newValue == CheckState.Checked)
                this._checked = true;
            else
                this._checked = false;

			this._checkState = newValue;
		}

        /// <summary>
        /// Changes the tree node selection for the selected state.
        /// </summary>
        /// <param name="newValue">New tree node state.</param>
		internal void ChangeSelected(bool newValue)
		{
			// Deselecting is always allowed; selecting requires CanSelect.
			if(!newValue || this.CanSelect)
				this._selected = newValue;
		}

        /// <summary>
        /// Changes the plus/minus buttons displaying.
        /// </summary>
        /// <param name="newValue">New state.</param>
		internal void ChangeShowPlusMinus(bool newValue)
		{
			this._showPlusMinus = newValue;
		}

        /// <summary>
        /// Changes the visible of the tree node.
        /// </summary>
        /// <param name="newValue">New state.</param>
		internal void ChangeVisible(bool newValue)
		{
			// Visibility cascades to every descendant, not just to direct children.
			this._visible = newValue;

			foreach(TreeNode node in this._nodes)
				node.ChangeVisible(newValue);
		}

		/// <summary>
		/// Creates an exact copy of this tree node object. 
		/// </summary>
		/// <returns>An TreeNode that represents the cloned TreeNode.</returns>
		public override object Clone()
		{
			// The copy has no parent or tree view, so the property setters below only change local
			// state. Layout rectangles, expanded state and the hosted control are not copied.
			TreeNode newNode = new TreeNode();

			//ListItem properties.
			newNode.CanSelect		= this.CanSelect;
			newNode.CheckBoxVisible	= this.CheckBoxVisible;
			newNode.CheckState		= this.CheckState;
			// Content, images, Tag and ContextMenu are assigned as-is; only the styles are cloned.
			newNode.Content			= this.Content;
			newNode.ContextMenu		= this.ContextMenu;
			newNode.Enabled			= this.Enabled;
			newNode.Image			= this.Image;
			newNode.ImageIndex		= this.ImageIndex;
			newNode.Key				= this.Key; 
			newNode.Selected		= this.Selected;
			newNode.SelectedImage	= this.SelectedImage;
			newNode.SelectedImageIndex	= this.SelectedImageIndex;
			newNode.StateImage		= this.StateImage;
			newNode.StateImageIndex	= this.StateImageIndex;
			newNode.Tag				= this.Tag;
			newNode.TagString		= this.TagString;
			newNode.Text			= this.Text;
			newNode.ToolTip			= this.ToolTip;
			newNode.SortTag			= this.SortTag;
			newNode.Visible			= this.Visible;
			newNode.StyleFromParent	= this.StyleFromParent;

			//Styles.
			if(this.DisabledStyle != null)
				newNode.DisabledStyle = (ListItemColorStyle)this.DisabledStyle.Clone();
			
			if(this.FocusedStyle != null)
				newNode.FocusedStyle = (ListItemColorStyle)this.FocusedStyle.Clone();

			if(this.FormatStyle != null)
				newNode.FormatStyle	= (ListItemFormatStyle)this.FormatStyle.Clone();

			if(this.HoverStyle != null)
				newNode.HoverStyle = (ListItemColorStyle)this.HoverStyle.Clone();

			if(this.NormalStyle != null)
				newNode.NormalStyle = (ListItemColorStyle)this.NormalStyle.Clone();
			
			if(this.SelectedStyle != null)
				newNode.SelectedStyle = (ListItemColorStyle)this.SelectedStyle.Clone();

			//TreeNode properties.
			newNode.ControlAlign	= this._controlAlign;
			newNode.ShowPlusMinus	= this._showPlusMinus;
			newNode.ShowControl		= this._showControl;

			if(this._nodes.Count > 0)
			{
				// Children are cloned recursively and added through Nodes, so the Adding and Added
				// handlers give them this copy as parent.
				for(int node = 0; node < this._nodes.Count; node++)
					newNode.Nodes.Add((TreeNode)this._nodes[node].Clone());
			}

			return newNode;
		}

		/// <summary>
		/// Collapses the tree node.
		/// </summary>
		public void Collapse()
		{
			this.Collapse(true);
		}

		internal void Collapse(bool allowUpdate)
		{
			// Collapsing a hidden node is ignored unless the tree view is in design mode.
			if((this.Visible || this.IsDesignOnly()) && this._expanded)
			{
				bool cancel = false;

				if(this.TreeView != null)
					cancel = this.TreeView.NodeChanging(this, "Collapse");

				if(!cancel)
				{	
					// The flag changes before UpdateLayout, so the layout sees the new state.
					// NodeChanged then runs before the public event.
					this._expanded = false;
					
					if(this.TreeView != null)
					{
						//Hide nodes.
						if(allowUpdate)
							this.TreeView.UpdateLayout(this, false);
					
						// Only the collapse path refreshes focus, passing this node, because its
						// descendants stop being shown.
						this.TreeView.RefreshFocus(this);
						this.TreeView.NodeChanged(this, "Collapse");
						this.TreeView.CallEvent(this, "Collapse");
					}
				}
			}
		}

		/// <summary>
		/// Collapses all the child tree nodes for a tree node.
		/// </summary>
		public void CollapseAll()
		{
			if(this.TreeView != null)
				this.TreeView.SuspendUpdate();

			// Only this node and its direct children are collapsed. Passing false skips per-node
			// layout, and the list is rebuilt once before updates resume.
			this.Collapse(false);
			
			foreach(TreeNode node in this._nodes)
				node.Collapse(false);
			
			if(this.TreeView != null)
			{
				this.TreeView.UpdateCurrentList();
				this.TreeView.ResumeUpdate();
			}		
		}		

		/// <summary>
		/// Release the resources used by this object.
		/// </summary>
		public override void Dispose()
		{
			// Only this node's own collection handlers are detached; child nodes and the hosted
			// control are left as they are.
			if(this._nodes != null)
			{
				this._nodes.Adding		-= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionAdding);
				this._nodes.Added		-= new ObjectCollectionEventHandler(this.OnNodeCollectionAdded);
				this._nodes.Clearing	-= new System.ComponentModel.CancelEventHandler(this.OnNodeCollectionClearing);
				this._nodes.Cleared		-= new EventHandler(this.OnNodeCollectionCleared);
				this._nodes.IndexChanged-= new ObjectCollectionEventHandler(this.OnNodeCollectionIndexChanged);
				this._nodes.Removing	-= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionRemoving);
				this._nodes.Removed		-= new ObjectCollectionEventHandler(this.OnNodeCollectionRemoved);
			}

			base.Dispose();
		}

		/// <summary>
		/// Ends in-place editing of the tree node's label text.
		/// </summary>
		public override void EndEdit()
		{
			if(this.TreeView != null)
				this.TreeView.EndEdit(this);
		}

		/// <summary>
		/// Makes sure the tree node is completely visible, if possible.
		/// </summary>
		public void EnsureVisible()
		{
			if(this.TreeView != null)
				this.TreeView.EnsureVisible(this);
		}

		/// <summary>
		/// Makes sure the tree node is completely visible, if possible, and to the specified position.
		/// </summary>
		/// <param name="position">Node position.</param>
		public void EnsureVisible(VerticalAlignment position)
		{
			if(this.TreeView != null)
				this.TreeView.EnsureVisible(this, position);
		}

		/// <summary>
		/// Expands the tree node.
		/// </summary>
		public void Expand()
		{
			this.Expand(true);
		}

		internal void Expand(bool allowUpdate)
		{
			// A node without children never expands. Hidden nodes change only while the tree view
			// is in design mode.
			if((this.Visible || this.IsDesignOnly()) && (!this._expanded && this._nodes.Count > 0))
			{
				bool cancel = false;

				if(this.TreeView != null)
					cancel = this.TreeView.NodeChanging(this, "Expand");

				if(!cancel)
				{
					this._expanded = true;
						
					if(this.TreeView != null)
					{
						//Show nodes.
						if(allowUpdate)
							this.TreeView.UpdateLayout(this, true);

						this.TreeView.NodeChanged(this, "Expand");
						this.TreeView.CallEvent(this, "Expand");
					}
				}
			}
		}

		/// <summary>
		/// Expands all the child tree nodes for a tree node.
		/// </summary>
		public void ExpandAll()
		{
			if(this.TreeView != null)
				this.TreeView.SuspendUpdate();

			// Only this node and its direct children are expanded, with layout deferred to the
			// single UpdateCurrentList call below.
			this.Expand(false);
			
			foreach(TreeNode node in this._nodes)
				node.Expand(false);
			
			if(this.TreeView != null)
			{
				this.TreeView.UpdateCurrentList();
				this.TreeView.ResumeUpdate();
			}
		}

		/// <summary>
		/// Gets the number of child tree node in the tree node collection.
		/// </summary>
		/// <param name="childNodes">Specifies that the count includes all the descendants of the tree node.</param>
		/// <returns>Integer value representation of the number of child tree node.</returns>
		public int GetNodeCount(bool childNodes)
		{
			// For example, two children with three children each give 2 without descendants and 8
			// with them.
			int totalNodesCount = this._nodes.Count;

			if(childNodes)
			{
				foreach(TreeNode node in this._nodes)
					totalNodesCount += node.GetNodeCount(childNodes);
			}

			return totalNodesCount;
		}

		/// <summary>
		/// Initializes a tree node object.
		/// </summary>
		/// <param name="imageIndex">Index value of the tree node image when the tree node is displayed in an unselected state.</param>
		/// <param name="selImageIndex">Index value of the tree node image when the tree node is displayed in a selected state.</param>
		/// <param name="childNodes">An array of objects of type TreeNode to be added to collection.</param>
		private void Initialize(int imageIndex, int selImageIndex, TreeNode[] childNodes)
		{
			// The handlers are attached before any children are added, so the initial children get
			// their parent set by OnNodeCollectionAdded.
			this._nodes	= new TreeNodeCollection(this);

			//Handlers.
			this._nodes.Adding		+= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionAdding);
			this._nodes.Added		+= new ObjectCollectionEventHandler(this.OnNodeCollectionAdded);
			this._nodes.Clearing	+= new System.ComponentModel.CancelEventHandler(this.OnNodeCollectionClearing);
			this._nodes.Cleared		+= new EventHandler(this.OnNodeCollectionCleared);
			this._nodes.IndexChanged+= new ObjectCollectionEventHandler(this.OnNodeCollectionIndexChanged);
			this._nodes.Removing	+= new ObjectCollectionCancelEventHandler(this.OnNodeCollectionRemoving);
			this._nodes.Removed		+= new ObjectCollectionEventHandler(this.OnNodeCollectionRemoved);

			this.ImageIndex	= imageIndex;
			this.SelectedImageIndex	= selImageIndex;

			if(childNodes != null)
			{
				for(int node = 0; node < childNodes.Length; node++)
					this._nodes.Add(childNodes[node]);
			}
		}

		private bool IsDesignOnly()
		{
			return this.TreeView != null && this.TreeView.IsDesignOnly();
		}

		internal bool IsParentExpanded()
		{	
			// A root node counts as having an expanded parent chain.
			for(TreeNode p = this.Parent; p != null; p = p.Parent) 
				if (!p.IsExpanded) 
					return false;
			
			return true;
		}

		/// <summary>
		/// Retrieves a value indicating whether the tree node is in visible or hidden state.
		/// </summary>
		/// <returns><c>true</c> if the tree node is in visible or hidden state, otherwise <c>false</c>.</returns>
		public override bool IsVisible()
		{
			// Empty bounds, meaning the node has not been laid out or was reset, always count as
			// not visible.
			if(this.Visible && this.TreeView != null && !this._bounds.IsEmpty)
			{
				Rectangle clientRect	= this.TreeView.GetClientRect();	
				Rectangle itemRect		= this._bounds;
				// _bounds is in scrolled content coordinates, so the vertical scroll offset is
				// subtracted. For example, Y 200 with scroll 150 gives client Y 50. The whole
				// rectangle must fit in the client area.
				itemRect.Y = itemRect.Y - this.TreeView.GetScrollPos().Y;

				return clientRect.Contains(itemRect);
			}

			return false;
		}

		/// <summary>
		/// Changes the position of the tree node in the hierarchical tree view structure.
		/// </summary>
		/// <param name="direction">Tree node moving direction.</param>
		public void Move(TreeNodeMoveDirection direction)
		{
			if(this.TreeView != null)
				this.TreeView.SuspendUpdate();

			// Moves go through Insert and Add, and the Adding handler first removes the node from
			// its old collection. The node selected beforehand is captured here and restored once
			// updates resume.
			TreeNode previous	= null;
			TreeNode selectedNode = null;		
			if (this.TreeView != null)
				selectedNode = this.TreeView.SelectedNode;
			
			switch(direction)
			{
				case TreeNodeMoveDirection.Left:
					if(this._parent != null)
					{
						// The former parent's index is unaffected by removing its child, so the
						// node lands directly after it among the grandparent's children, or among
						// the tree view's roots.
						previous = this._parent;

						if(this._parent.Parent == null) 
						{
							if (this.TreeView != null)
								this.TreeView.Nodes.Insert(previous.Index + 1, this);
						}
						else
							previous.Parent.Nodes.Insert(previous.Index + 1, this);

						if(this.TreeView != null)
							this.TreeView.UpdateFlatList();
					}

					break;

				case TreeNodeMoveDirection.Top:
					if(this._parent != null)
						this._parent.Nodes.SetChildIndex(this, 0);
					else
					{
						if (this.TreeView != null)
							this.TreeView.Nodes.SetChildIndex(this, 0);
					}

					break;

				case TreeNodeMoveDirection.Right:
					if(this.PrevNode != null)
					{
						// The node becomes the last child of its preceding sibling. That sibling
						// is expanded so the moved node stays shown.
						previous = this.PrevNode;
						previous.Nodes.Add(this);

						if(!previous.IsExpanded)
							previous.Expand();
					
						if(this.TreeView != null)
							this.TreeView.UpdateFlatList();
					}

					break;

				case TreeNodeMoveDirection.Bottom:
					if(this._parent != null)
						this._parent.Nodes.SetChildIndex(this, this._parent.Nodes.Count-1);
					else
					{
						if (this.TreeView != null)
							this.TreeView.Nodes.SetChildIndex(this, this.TreeView.Nodes.Count-1);
					}

					break;

				case TreeNodeMoveDirection.Up:
					if(this._parent != null)
						this._parent.Nodes.SetChildIndex(this, this.Index-1);
					else
					{
						if (this.TreeView != null)
							this.TreeView.Nodes.SetChildIndex(this, this.Index-1);
					}
					
					break;

				case TreeNodeMoveDirection.Down:
					if(this._parent != null)
						this._parent.Nodes.SetChildIndex(this, this.Index+1);
					else
					{
						if (this.TreeView != null)
							this.TreeView.Nodes.SetChildIndex(this, this.Index+1);
					}

					break;
			}			
		
			if(this.TreeView != null)
			{
				this.TreeView.ResumeUpdate();
				this.TreeView.SelectedNode = selectedNode;
			}
		}

		#region TreeNodeCollection events.

		private void OnNodeCollectionAdded(object sender, ObjectCollectionEventArgs e)
		{
			if(e.Value is TreeNode)
			{
				TreeNode node = (TreeNode)e.Value;

				node._parent		= this;
				node._treeView		= this.TreeView;
				// ChangeCheckState is used instead of the CheckState setter, so adding a node
				// raises no CheckState change notification and does not touch the tree view's
				// CheckedNodes.
				node.ChangeCheckState(this.tempCheckState);

				if(this.TreeView != null)
					this.TreeView.NodeChanged(node, "Added");
			}
		}

		private void OnNodeCollectionAdding(object sender, ObjectCollectionCancelEventArgs e)
		{
			// Only TreeNode values may enter the collection; anything else cancels the add.
			if(!(e.Value is TreeNode))
			{
				e.Cancel = true;
				return;
			}
			
			TreeNode newNode = (TreeNode)e.Value;
			// A true result cancels the add and skips the capture and detach below. Outside a tree
			// view there is no NodeChanging to ask, so the add goes on.
			bool cancel = e.Cancel = this.TreeView != null && this.TreeView.NodeChanging(newNode, "Adding");
		
			if(!cancel)
			{
				//Keep the check state of the node being added.
				this.tempCheckState = newNode.CheckState;

				// The node is detached from its previous parent or from the tree view root
				// before this add completes, so it never sits in two collections at once.
				if(newNode.Parent != null)
					newNode.Parent.Nodes.Remove(newNode);
				else if(newNode.TreeView != null)
					newNode.TreeView.Nodes.Remove(newNode);
			}
		}

		private void OnNodeCollectionCleared(object sender, EventArgs e)
		{
			// Runs after the collection is emptied, ending the update suspension around the clear.
			// Clearing first hands the collection to ClearNodeCollection.
			if(this.TreeView != null)
				this.TreeView.ResumeUpdate();
		}

		private void OnNodeCollectionClearing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this.TreeView != null)
				this.TreeView.ClearNodeCollection(this._nodes);
		}

		private void OnNodeCollectionIndexChanged(object sender, ObjectCollectionEventArgs e)
		{
			if(this.TreeView != null)
				this.TreeView.UpdateFlatList();
		}

		private void OnNodeCollectionRemoved(object sender, ObjectCollectionEventArgs e)
		{
			if(e.Value is TreeNode)
			{
				TreeNode node = (TreeNode)e.Value;

				if(this.TreeView != null)
					this.TreeView.NodeChanged(node, "Removed");
				else
					node._parent = null;
			}
		}

		private void OnNodeCollectionRemoving(object sender, ObjectCollectionCancelEventArgs e)
		{
			if(!(e.Value is TreeNode))
				e.Cancel = true;
			else if(this.TreeView != null)
				e.Cancel = this.TreeView.NodeChanging((TreeNode)e.Value, "Removing");
		}

		#endregion

		/// <summary>
		/// Removes the tree node from tree node collection.
		/// </summary>
		public void Remove()
		{
			if(this._parent != null)
				this._parent.Nodes.Remove(this);
			else if(this.TreeView != null)
				this.TreeView.Nodes.Remove(this);
		}

		/// <summary>
		/// Repaints the tree node object.
		/// </summary>
		public override void RepaintParent()
		{
			if(this.TreeView != null)
				this.TreeView.Invalidate();
		}

		/// <summary>
		/// Repaints the tree node object.
		/// </summary>
		/// <param name="onlyItemBounds"><c>true</c> if repaint only on selected tree node, otherwise <c>false</c>.</param>
		protected override void RepaintParent(bool onlyItemBounds)
		{
			if(!onlyItemBounds)
				this.RepaintParent();
			else if(this.TreeView != null)
			{
				Point scrollPoint		= this.TreeView.GetScrollPos();
				Rectangle clientRect	= this.TreeView.GetClientRect();
				// Invalidates a full-width band with 2 pixels of margin above and below. For
				// example, bounds Y 100, height 20 and scroll 40 give Y 58 and height 24.
				Rectangle itemRect		= new Rectangle(clientRect.X, this._bounds.Y - scrollPoint.Y - 2, clientRect.Width, this._bounds.Height + 4);
				this.TreeView.Invalidate(itemRect);
			}
		}

		/// <summary>
		/// Clears every cached rectangle, so the next layout pass recomputes them. Until then,
		/// IsVisible returns false.
		/// </summary>
		internal void ResetLayout()
		{
			this._bounds			= Rectangle.Empty;
			this._checkBoxRect		= RectangleF.Empty;
			this._contentRect		= RectangleF.Empty;
			this._expandButtonRect	= RectangleF.Empty;
			this._imageRect			= RectangleF.Empty;
			this._stateImageRect	= RectangleF.Empty;
			this._textRect			= RectangleF.Empty;
			this._textSize			= SizeF.Empty;
		
			//Content layout.
			foreach(ContentObject cntObj in this.ContentObjects)
			{
				cntObj.Bounds = RectangleF.Empty;
				cntObj.ContentBounds = RectangleF.Empty;
			}
		}

		/// <summary>
		/// Toggles the tree node status between expanded and collapsed.
		/// </summary>
		public void Toggle()
		{
			// This reads the field directly rather than IsExpanded, so it does not reset a
			// childless node's flag.
			if(this._expanded) 
				this.Collapse();
			else
				this.Expand();
		}

		/// <summary>
		/// Update the tree node.
		/// </summary>
		public override void UpdateParent()
		{
			if(this.TreeView != null)
				this.TreeView.UpdateCurrentView();
		}

		#endregion


		#region Properties.

		/// <summary>
		/// Retrieves a value specifies the bounding rectangle of the tree node.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the bounds of the tree node.")]
		public override Rectangle	Bounds { get{return this._bounds;} }

		public void SetBounds(Rectangle Bounds)
		{
			this._bounds = Bounds;
		}

		/// <summary>
		/// Gets the check box rectangle of the tree node.
		/// </summary>
		[Browsable(false)]
		public RectangleF CheckBoxRect { get{return this._checkBoxRect;} }

		/// <summary>
		/// Gets or sets the check state of the tree node.
		/// </summary>
		[DefaultValue(CheckState.Unchecked)]
		[Description("Gets or sets a value representing the current state of the check box of the tree node.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Behavior")]
		public override CheckState CheckState
		{
			set
			{
                // Assigning the current value does nothing. Without a tree view only the field
                // changes; with one, NodeChanging can veto the change.
                if (this._checkState != value)
                {
                    if (this.TreeView == null)
					{
						this._checkState = value;
					}
					else
					{
						bool cancel = this.TreeView.NodeChanging(this, "CheckState");

						if(!cancel)
						{
							this._checkState = value;

							switch(this._checkState)
							{
								case CheckState.Unchecked:
									this.TreeView.CheckedNodes.Remove(this);
									break;

								case CheckState.Checked:
									this.TreeView.CheckedNodes.Add(this);
									break;

								case CheckState.Indeterminate:
									// PreserveCheckState is set only around this removal and
									// cleared straight after. That flag is the only difference
									// from the Unchecked case.
									this.TreeView.PreserveCheckState = true;
									this.TreeView.CheckedNodes.Remove(this);
									this.TreeView.PreserveCheckState = false;
									break;
							}

							this.TreeView.NodeChanged(this, "CheckState");
						}
					}
                }
			}
			get{return this._checkState;}
		}
		
		/// <summary>
		/// Gets the content rectangle of tree node.
		/// </summary>
		[Browsable(false)]
		public RectangleF ContentRect { get{return this._contentRect;} }

		/// <summary>
		/// Gets the content object of the tree node programmatically.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		internal ContentObject ContentStructure { get{return this._contentStructure;} }
		
		/// <summary>
		/// Gets or sets a value specifying the tree node's associated control.
		/// </summary>
		[DefaultValue(null)]
		[Description("Gets or sets the Control associated with this tree node.")]
		[Browsable(false)]
		[Category("Behavior")]
		public Control Control
		{
			set
			{
                if (this._control != value)
                {
                    // Clearing or replacing the control removes the old one from Controls and asks
                    // the tree view to remove it at the bounds recorded when it was assigned.
                    if (Controls.Contains(this._control))
                        Controls.Remove(this._control);

                    if (this.TreeView != null)
                        this.TreeView.RemoveControl(this._control, this.controlBounds);
                }

				this._control = value;
				
				if(this._control != null)
				{
                    // Recorded for the later RemoveControl call. It is not updated if the control
                    // moves afterwards.
                    this.controlBounds = this._control.Bounds;
                    if (!Controls.Contains(this._control))
                        Controls.Add(this._control);
                }

				this.UpdateParent();
			}
			get{return this._control;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating the alignment of the control inside the tree node.
		/// </summary>
		[Description("Gets or sets the alignment of the control inside the tree node space.")]
		[DefaultValue(ControlAlignment.Default)]
		[Category("Behavior")]
		public VelmeTor.TreeView.Tree.ControlAlignment ControlAlign
		{
			set
			{
				if(this._controlAlign != value)
				{
					this._controlAlign = value;
					this.UpdateParent();
				}
			}
			get{return this._controlAlign;}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether the item can respond to user interaction.")]
		public override bool Enabled {
			get {
				return base.Enabled;
			}
			set {
				// The enabled state is mirrored onto the hosted control, if there is one.
				base.Enabled = value;
				if (this._control != null) {
					this._control.Enabled = value;
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating the expand button rectangle.
		/// </summary>
		[Browsable(false)]
		public RectangleF ExpandButtonRect { get{return this._expandButtonRect;} }
		
		internal PointF ExpBoxPoint{ 
			get { return this._expBoxPoint;} 
			set { this._expBoxPoint = value;}
		}

		/// <summary>
		/// Gets the first child tree node in the tree node collection.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the first child tree node in the tree node collection.")]
		public TreeNode FirstNode
		{
			get
			{
				if(this._nodes.Count > 0)
					return this._nodes[0] as TreeNode;

				return null;
			}
		}

		/// <summary>
		/// Gets the position of the node in the flat node collection.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the position of the node in the flat node collection.")]
		public override int FlatIndex
		{
			get
			{
				if(this.TreeView != null && this.TreeView.FlatNodes != null)
					return this.TreeView.FlatNodes.IndexOf(this);

				return base.FlatIndex;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the tree node contains focus.
		/// </summary>
		[Description("Gets a value indicating whether the item has the keyboard focus.")]
		[Browsable(false)]
		public override bool Focused
		{
			get
			{
				// The node reports focus only while the tree view itself has focus.
				if(this.TreeView != null && this.TreeView.Focused && this.TreeView.FocusedNode == this)
					return true;
				return base.Focused;
			}
		}

		/// <summary>
		/// Gets the object full path.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the path from the root tree node to the current tree node.")]
		public string FullPath
		{
			get
			{
				// Rebuilt on every read; the field only holds the last result.
				this._fullPath = this.Text;
			
				if(this.TreeView != null)
				{
					// Each ancestor's text and the separator are prefixed in turn. For example,
					// root "A", child "B", this node "C" and separator "\" give "A\B\C". Without a
					// tree view the result is just Text.
					for(TreeNode ascendent = this._parent; ascendent != null; ascendent = ascendent.Parent)
						this._fullPath = this._fullPath.Insert(0, ascendent.Text + this.TreeView.PathSeparator);
				}

				return this._fullPath;
			}
		}

		/// <summary>
		/// Gets a value indicating the image rectangle of tree node.
		/// </summary>
		[Browsable(false)]
		public RectangleF ImageRect { get{return this._imageRect;} }
	
		/// <summary>
		/// Gets the position of the tree node in the tree node collection.
		/// </summary>
		[Description("Gets the position of the tree node in the node collection.")]
		[Browsable(false)]
		public override int	Index
		{
			get
			{
				// Computed with IndexOf on each read. A node with neither a parent nor a tree view
				// falls back to base.Index.
				if(this._parent != null)
					return this._parent.Nodes.IndexOf(this);
				else if(this.TreeView != null)
					return this.TreeView.Nodes.IndexOf(this);

				return base.Index;
			}
		}
	
		/// <summary>
		/// Gets a value indicating whether the tree node is in an editable state.
		/// </summary>
		[Description("Gets a value indicating whether the tree node is in an editable state.")]
		[DefaultValue(false)]
		[Browsable(false)]
		public bool IsEditing { get{return this.TreeView != null && this.TreeView.EditInProcess;} }

		/// <summary>
		/// Gets a value indicating whether the tree node is in an expanded state or if its nodes are hidden.
		/// </summary>
		[Description("Gets a value indicating whether the tree node is in the expanded state.")]
		[DefaultValue(false)]
		[Browsable(false)]
		public bool IsExpanded
		{
			get
			{
				//If no nodes have been added, the node cannot be in an expanded state so return false.
				if(this._nodes.Count == 0)
					this._expanded = false;

				//Otherwise return the expanded state which may be true or false.
				return this._expanded;
			}
		} 
		
		/// <summary>
		/// Gets a value indicating whether the tree node is in a selected state.
		/// </summary>
		[Description("Gets a value indicating whether the tree node is in the selected state.")]
		[Browsable(false)]
		[DefaultValue(false)]
		public bool IsSelected { get{return this.Selected;} }

		/// <summary>
		/// Gets a value indicating the last tree node child.
		/// </summary>
		[Description("Gets the last child tree node.")]
		[Browsable(false)]
		public TreeNode LastNode
		{
			get
			{
				if(this._nodes.Count > 0)
					return this._nodes[this._nodes.Count - 1] as TreeNode;

				return null;
			}
		}

		/// <summary>
		/// Retrieves the level value of the tree node in the tree view structure.
		/// </summary>
		[Description("Gets the level of tree node in the tree view structure.")]
		public int	Level
		{
			get
			{
				// Root nodes are at level 0.
				int currentLevel = 0;

				for(TreeNode parent = this.Parent; parent != null; parent = parent.Parent)
					currentLevel++;
				
				return currentLevel;
			}
		}

		/// <summary>
		/// Gets the next sibling tree node.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the next sibling tree node.")]
		public TreeNode NextNode
		{
			get
			{
				if(this._parent != null)
				{
					// Index is evaluated twice, and each evaluation is a linear search.
					if(this.Index+1 < this._parent.Nodes.Count)
						return this._parent.Nodes[this.Index+1];
				}
				else if(this.TreeView != null && this.Index+1 < this.TreeView.Nodes.Count)
						return this.TreeView.Nodes[this.Index+1];

				return null;
			}
		}

		/// <summary>
		/// Gets the next visible node in the tree view structure.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the next visible tree node.")]
		public TreeNode NextVisibleNode
		{
			get
			{				
				if(this.TreeView != null)
				{
					Point scrollPoint = this.TreeView.GetScrollPos();
					// Hit-tests just inside the right edge, 2*NodeSpacing below the node, in
					// client coordinates. For example, X 10, width 100, Y 60, height 20, spacing 3
					// and scroll 0 give the point (108, 86).
					TreeNode next = this.TreeView.GetNodeAt(this._bounds.X+this._bounds.Width-2, this._bounds.Y + this._bounds.Height + 2*this.TreeView.NodeSpacing - scrollPoint.Y);
			
					// The found node is returned only if its bounds, less the scroll offset, lie
					// wholly inside the client rectangle.
					if(next != null && this.TreeView.ClientRectangle.Contains(new Rectangle(next.Bounds.X, next.Bounds.Y - scrollPoint.Y, next.Bounds.Width, next.Bounds.Height)))
						return next;
				}

				return null;
			}
		}
	
		/// <summary>
		/// Gets a value specifying the collection of child tree nodes.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the collection of tree nodes assigned to the current tree node.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeNodeCollection Nodes { get{return this._nodes;} }
	
		/// <summary>
		/// Gets the parent tree node.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the parent tree node of the current tree node.")]
		public TreeNode Parent { get{return this._parent;} }
	
		/// <summary>
		/// Gets the previous sibling tree node.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the previous sibling tree node.")]
		public TreeNode	PrevNode
		{
			get
			{
				// For a root node without a tree view, neither branch applies and null is
				// returned.
				if(this.Index > 0)
				{
					if(this._parent != null)
						return this._parent.Nodes[this.Index-1];
					else if(this.TreeView != null)
						return this.TreeView.Nodes[this.Index-1];
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the previous visible node in the tree view structure.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the previous visible tree node.")]
		public TreeNode	PrevVisibleNode
		{
			get
			{
				if(this.TreeView != null)
				{
					Point scrollPoint = this.TreeView.GetScrollPos();
					// Same hit test as NextVisibleNode, but 2*NodeSpacing above the node's top
					// edge.
					TreeNode previous = this.TreeView.GetNodeAt(this._bounds.X+this._bounds.Width-2, this._bounds.Y - 2*this.TreeView.NodeSpacing - scrollPoint.Y);
			
					if(previous != null && this.TreeView.ClientRectangle.Contains(new Rectangle(previous.Bounds.X, previous.Bounds.Y - scrollPoint.Y, previous.Bounds.Width, previous.Bounds.Height)))
						return previous;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tree node is in a selected state.
		/// </summary>
		public override bool Selected {
			get {
				return base.Selected;
			}
			set {
				if(base.Selected != value)
				{
					if(!value || this.CanSelect)
					{
						// Selecting is refused when the tree view's selection mode is None;
						// deselecting is still allowed.
						if(value && this.TreeView != null && this.TreeView.SelectionMode == SelectionMode.None)
							return;

						// While the tree view has PreserveSelection set, a deselect request is
						// ignored; a select request always goes through.
						if(value || this.TreeView == null || !this.TreeView.PreserveSelection)
						{
							base.Selected = value;
							
							if(this.TreeView != null)
							{
								if(value)
								{
									// ChangeSelection runs before the node is added to
									// SelectedNodes. Contains guards against duplicate entries.
									this.TreeView.ChangeSelection(this);
							
									if(!this.TreeView.SelectedNodes.Contains(this))
										this.TreeView.SelectedNodes.Add(this);
								}
								else if(this.TreeView.SelectedNodes.Contains(this))
									this.TreeView.SelectedNodes.Remove(this);
						
								// Raised on both selection and deselection.
								this.TreeView.CallEvent(this, "Selected");
							}		
						}		
					}
				}
			}
		}
	
		/// <summary>
		/// Gets or sets a value specifying whether the tree node's associated control is visible.
		/// </summary>
		[Description("Gets or sets a value indicating whether the control contained in tree node is visible.")]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool ShowControl
		{
			set
			{
				if(this._showControl != value)
				{
					this._showControl = value;

					if(this.TreeView != null)
						this.TreeView.UpdateCurrentView();
				}
			}
			get{return this._showControl;}
		}
	
		/// <summary>
		/// Gets or sets a value specifying whether the plus and minus buttons are shown next to tree node that contain child tree nodes.
		/// </summary>
		[Description("Gets or sets a value indicating whether expand/collapse buttons are displayed next to tree node that contain child tree nodes.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ShowPlusMinus
		{
			set
			{
				if(this._showPlusMinus != value)
				{
					this._showPlusMinus = value;
					this.UpdateParent();
				}
			}
			get{return this._showPlusMinus;}
		}
	
		/// <summary>
		/// Gets a value indicating the current state of the tree node.
		/// </summary>
		[Browsable(false)]
		[Description("Gets a value indicating the current state of the node.")]
		public override ObjectState State
		{
			get
			{
				if(this.TreeView != null)
				{
					if(!this.Enabled)
						return ObjectState.Disabled;

					if(this.Focused)
						return ObjectState.Focused;

					if(this.Selected)
						return ObjectState.Selected;

					// While hoverStop is set, hover never overrides the base state. Priority is
					// Disabled, then Focused, then Selected, then Hovered.
					if(this.TreeView.hoverStop)
						return base.State;
                    else
                    {
                        if (this.TreeView.GetHoverNode() == this)
                            return ObjectState.Hovered;
                    }

					return base.State;
				}

				return base.State;
			}
		}

		/// <summary>
		/// Gets the state image rectangle of tree node.
		/// </summary>
		[Browsable(false)]
		public RectangleF StateImageRect { get{return this._stateImageRect;} }

		/// <summary>
		/// Gets the text rectangle of the tree node.
		/// </summary>
		[Browsable(false)]
		public RectangleF TextRect { get{return this._textRect;} }
	
		/// <summary>
		/// Gets the text size size of the tree node.
		/// </summary>
		[Browsable(false)]
		public SizeF TextSize { get{return this._textSize;} }

		/// <summary>
		/// Gets the parent tree view a tree node is associated with.
		/// </summary>
		[Browsable(false)]
		[Description("Gets the parent tree view that the tree node is assigned to.")]
		public TreeView	TreeView
		{
			get
			{
				if(this._treeView == null)
				{
					// Resolved lazily from the nearest ancestor that has a tree view, then cached
					// in _treeView.
					for(TreeNode ancestor = this.Parent; this._treeView == null && ancestor != null; ancestor = ancestor.Parent)
						this._treeView = ancestor.TreeView;
				}
	
				return this._treeView;
			}
		}

		public override bool Visible {
			get {
				return _visible;
			}
			set {
				// Setting the current value again skips the cascade and the relayout.
				if (_visible != value) {
					this.ChangeVisible(value);
					this.UpdateParent();
				}
			}
		}

		#endregion

	}
}
