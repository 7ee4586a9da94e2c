namespace VelmeTor.TreeView.Tree {

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Collections;
using VelmeTor.TreeView.Tree.Collections;
using VelmeTor.TreeView.Tree.Style;

public partial class TreeView : ListBase {
    #region Properties (9)

    /// <summary>
    /// Gets or sets the tree node that is currently selected in the tree view control.
    /// </summary>
    [DefaultValue(null),
    Browsable(false),
    Category("Behavior"),
    Description("Gets or sets the tree node that is currently selected in the tree view control."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TreeNode SelectedNode {
      get {
        return _selectedNode;
      }
      set {
        // With SelectionMode None, assigning a node is silently ignored and the current selection
        // stays as it is.
        if (SelectionMode != SelectionMode.None) {
          MakeNodeSelection(value);
        }
      }
    }

    /// <summary>
    /// Gets the collection of selected tree nodes.
    /// </summary>
    [Browsable(false),
    Category("Behavior"),
    Description("Gets the collection of selected tree nodes."),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public VelmeTor.TreeView.Tree.Collections.TreeNodeCollection SelectedNodes {
      get {
        return _selectedNodes;
      }
    }

    /// <summary>
    /// Gets or sets the drawing style of selected tree node.
    /// </summary>
    [Category("Node Style"),
    Description("Gets or sets the drawing style of selected tree node."),]
    public ListItemColorStyle SelectedNodeStyle {
      get {
        return _selectedItemStyle;
      }
      set {
        SetItemStyle(ref _selectedItemStyle, value);
      }
    }

    /// <summary>
    /// Gets or sets the method in which items are selected in the control.
    /// </summary>
    [DefaultValue(SelectionMode.One),
    Category("Behavior"),
    Description("Gets or sets the method in which items are selected in the control."),
    ]
    public override SelectionMode SelectionMode {
      get {
        return base.SelectionMode;
      }
      set {
        // If value is None - clear current selection
        if (value == SelectionMode.None) {
          // In None mode the selection is cleared every time the setter runs, even when the mode
          // was already None. This keeps nodes, the previous node and the last item from staying
          // marked as selected.
          UpdateNodeProperties("Selected", false);
          if (prevSelNode != null) {
            prevSelNode.Selected = false;
            prevSelNode = null;
          }
          _selectedNodes.ClearAll();
          lastSelectedItem = null;
        }
        // Any real change of mode empties the selected collection. This stops a multiple selection
        // from outliving a switch to a single-selection mode.
        if (_selectionMode != value) {
          _selectionMode = value;
          _selectedNodes.ClearAll();
          OnSelectionModeChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Determines whether tree view hierarchy should be displayed like flat list, without indent for nodes.
    /// </summary>
    [DefaultValue(false),
    Category("Appearance"),
    Description("Determines whether tree view hierarchy should be displayed like flat list, without indent for nodes.")
    ]
    public bool ShowFlatList {
      get {
        return _showFlatList;
      }
      set {
        if (_showFlatList != value) {
          _showFlatList = value;
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether lines are drawn between tree nodes in the tree view control.
    /// </summary>
    [DefaultValue(true),
    Category("Appearance"),
    Description("Gets or sets a value indicating whether lines are drawn between tree nodes in the tree view control.")]
    public bool ShowLines {
      get {
        return _showLines;
      }
      set {
        if (_showLines != value) {
          _showLines = value;
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether expand/collapse buttons are displayed next to tree nodes that contain child tree nodes.
    /// </summary>
    [DefaultValue(true),
    Category("Appearance"),
    Description("Gets or sets a value indicating whether expand/collapse buttons are displayed next to tree nodes that contain child tree nodes.")]
    public bool ShowPlusMinus {
      get {
        return _showPlusMinus;
      }
      set {
        if (_showPlusMinus != value) {
          _showPlusMinus = value;
          // The new ShowPlusMinus value is pushed to the nodes before the layout is rebuilt, so
          // the layout uses the new button setting.
          UpdateNodeProperties("ShowPlusMinus", value, true);
          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Gets the first fully-visible tree node in the tree view control.
    /// </summary>
    [DefaultValue(null),
    Browsable(false),
    Category("Behavior"),
    Description("Gets the first fully-visible tree node in the tree view control.")]
    public TreeNode TopNode {
      get {
        TreeNode node = null;
        int i = 0;
        // Probes one point every 5 pixels down the middle of the client area until a node is hit.
        // For example, a client height of 100 allows at most 20 probes.
        while (node == null && i < panelClientRect.Height) {
          node = GetNodeAt(panelClientRect.Width / 2, panelClientRect.Y + i, "Full", true);
          i += 5;
          // A hit that is not fully visible is skipped while rows remain to probe. On the last
          // probe it is kept, so a partly visible node can be returned rather than null.
          if (node != null && !node.IsVisible() && i < panelClientRect.Height) {
            node = null;
          }
        }
        return node;
      }
    }

    /// <summary>
    /// Gets the number of tree nodes that can be fully visible in the tree view control.
    /// </summary>
    [DefaultValue(0),
    Browsable(false),
    Category("Behavior"),
    Description("Gets the number of tree nodes that can be fully visible in the tree view control.")
    ]
    public int VisibleCount {
      get {
        // The count is rebuilt from the current list on every read, so it is always fresh.
        _visibleCount = 0;
        foreach (TreeNode node in _currentList) {
          Rectangle nodeRect = node.Bounds;
          // Only vertical fit counts. X and Width are forced to the client area's values and Y is
          // shifted by the scroll offset.
          nodeRect.X = panelClientRect.X;
          nodeRect.Y -= scrollPos.Y;
          nodeRect.Width = panelClientRect.Width;
          if (!node.Bounds.IsEmpty && panelClientRect.Contains(nodeRect)) {
            _visibleCount++;
          }
        }
        return _visibleCount;
      }
    }

    #endregion Properties
  }
}
