/*
 * Reads and writes a tree view, its nodes, the controls hosted in nodes and the style settings of
 * each, as indented XML. Saving starts at WriteTreeView, which writes the tree's own attributes,
 * then a TreeStyle block for any tree-level style that has changed, then the nodes recursively
 * through SaveNodes; nearly every value is written only when it differs from a fixed default.
 * Loading is one forward pass in LoadTreeView over an XmlTextReader. It dispatches each element by
 * its lower-cased name and keeps the open node, control, drop-down list, calendar, list item and
 * image list in local variables, so the object an element is applied to depends on which of these
 * is open when it is read. Because names are compared in lower case, the PascalCase names written
 * on save still match the lower-case constants and literals on load. Expanded nodes are only noted
 * during the pass and expanded once every node exists.
 */
namespace VelmeTor.TreeView.Serialization
{
    using VelmeTor.TreeView.Controls;
    using VelmeTor.TreeView.Style;
    using VelmeTor.TreeView.Tree;
    using VelmeTor.TreeView.Collections;
    using VelmeTor.TreeView.Tree.Collections;
    using VelmeTor.TreeView.Tree.Style;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using CheckBox = VelmeTor.TreeView.Controls.CheckBox;
    using ComboBox = VelmeTor.TreeView.Controls.ComboBox;
    using Control = System.Windows.Forms.Control;
    using DateTimePicker = VelmeTor.TreeView.Controls.DateTimePicker;
    using ImageList = System.Windows.Forms.ImageList;
    using ListControl = VelmeTor.TreeView.Controls.ListControl;
    using MonthCalendar = VelmeTor.TreeView.Controls.MonthCalendar;
    using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
    using TreeNodeCollection = VelmeTor.TreeView.Tree.Collections.TreeNodeCollection;
    using TreeView = VelmeTor.TreeView.Tree.TreeView;

    /// <summary>
    /// Adds the tree-specific parts on top of ListBaseSerializer, whose helpers (SaveItemAtt,
    /// SaveListAtt, SetControlAtt, WriteColorAtt and the Get... value parsers) handle the settings
    /// shared with list controls, items and hosted controls. It declares no instance fields, so
    /// every load or save works only through its arguments and local variables.
    /// </summary>
    public class TreeViewSerializer : ListBaseSerializer
    {
        /// <summary>
        /// Attribute names as the load helpers compare them. Each reader name is lower-cased before
        /// its switch, so these must be all lower case to match; for example NodePosColor, written
        /// by SaveTreeViewColorStyle, arrives as nodeposcolor.
        /// </summary>
        private const string styleNodePosColorAtt = "nodeposcolor";
        private const string treeNodeShowPlusMinusAtt = "showplusminus";
        private const string treeViewIndentAtt = "indent";
        private const string treeViewNodeSpacingAtt = "nodespacing";
        private const string treeViewPathSeparatorAtt = "pathseparator";
        private const string treeViewShowLinesAtt = "showlines";
        private const string treeViewShowPlusMinusAtt = "showplusminus";

        /// <summary>
        /// True when at least one of the thirteen tree-level styles exists and reports a change;
        /// WriteTreeView writes the TreeStyle element only then. A null style counts as unchanged,
        /// so a tree whose styles are all null or all at their defaults gets no TreeStyle element.
        /// The || chain stops at the first changed style it finds.
        /// </summary>
        private bool IsTreeStyleChanged(TreeView tree) => 
            ((((((tree.BackgroundProcessStyle != null) && tree.BackgroundProcessStyle.IsStyleChanged()) || ((tree.CheckBoxStyle != null) && tree.CheckBoxStyle.IsStyleChanged())) || (((tree.ColorStyle != null) && tree.ColorStyle.IsStyleChanged()) || ((tree.ExpandBoxStyle != null) && tree.ExpandBoxStyle.IsStyleChanged()))) || ((((tree.FormatStyle != null) && tree.FormatStyle.IsStyleChanged()) || ((tree.ScrollBarStyle != null) && tree.ScrollBarStyle.IsStyleChanged())) || (((tree.ToolTipStyle != null) && tree.ToolTipStyle.IsStyleChanged()) || ((tree.DisabledNodeStyle != null) && tree.DisabledNodeStyle.IsStyleChanged())))) || ((((tree.FocusedNodeStyle != null) && tree.FocusedNodeStyle.IsStyleChanged()) || ((tree.HoverNodeStyle != null) && tree.HoverNodeStyle.IsStyleChanged())) || (((tree.SelectedNodeStyle != null) && tree.SelectedNodeStyle.IsStyleChanged()) || ((tree.NormalNodeStyle != null) && tree.NormalNodeStyle.IsStyleChanged())))) || ((tree.NodeFormatStyle != null) && tree.NodeFormatStyle.IsStyleChanged());

        /// <summary>
        /// Reads the stream as UTF-8, matching the encoding SaveToStream writes. Text that is
        /// plain ASCII reads the same.
        /// </summary>
        public void LoadFromStream(TreeView tree, Stream s)
        {
            // The XmlTextReader is handed to LoadTreeView, which closes it when reading ends.
            this.LoadTreeView(tree, new XmlTextReader(new StreamReader(s, Encoding.UTF8)));
        }

        public void LoadFromXml(TreeView tree, string fileName)
        {
            // Without a StreamReader in between, the XmlTextReader takes the encoding from the
            // byte order mark or the XML declaration, so a file written as UTF-8 by SaveToXml
            // reads back the same. A missing file makes File.OpenRead throw here, before
            // LoadTreeView runs, so the tree keeps its current nodes.
            this.LoadTreeView(tree, new XmlTextReader(File.OpenRead(fileName)));
        }

        /// <summary>
        /// Replaces the tree's content with what the reader holds. The locals are the parse state:
        /// parentNode is the innermost Node element still open, node the one whose styles and
        /// controls are being read, parentCtrl the open Control, list and calendar a drop-down list
        /// or calendar open inside that control, item the open list item, and image and imageList
        /// the picture and image list being built. Elements that match no case, such as the
        /// TreeStyle and TreeNodeStyle wrappers, are passed over while their children are still
        /// read and dispatched.
        /// </summary>
        private void LoadTreeView(TreeView tree, XmlTextReader reader)
        {
            // A null reader leaves the tree untouched, with no update suspended.
            if (reader != null)
            {
                TreeNode node = null;
                TreeNode parentNode = null;
                MonthCalendar calendar = null;
                ListControl list = null;
                Control parentCtrl = null;
                ListControlItem item = null;
                Control control = null;
                Image image = null;
                ImageList imageList = null;
                ArrayList expandedNodes = new ArrayList();
                // Name of the element opened last, cleared at every end tag; the Text case uses it
                // to tell an Image element's content from any other text.
                string nodeKind = string.Empty;
                // A null resolver keeps the reader from fetching external resources named in the
                // document, such as a DTD.
                reader.XmlResolver = null;
                // Updates are held off while nodes are added one at a time, and released only
                // after expansion at the end. The old nodes are cleared and the tree reset before
                // the first Read, so a load replaces the tree's content rather than adding to it.
                tree.SuspendUpdate();
                tree.Nodes.Clear();
                tree.Reset();
                // Reading stops at the first exception, for example a Convert.ToInt32 on a value
                // that is not a whole number; the collapse, expansion and ResumeUpdate after this
                // block still run, so nodes already closed keep their place.
                try
                {
                    // One forward pass over the document. The attribute helpers leave the reader
                    // positioned on an attribute, and the next Read continues from there to the
                    // following XML node.
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // Kept in its original case; the Text case lower-cases it when
                                // comparing.
                                nodeKind = reader.Name;
                                switch (reader.Name.ToLower())
                                {
                                    // TreeView is the root element and comes first, so the tree's
                                    // CheckBoxes and ShowPlusMinus are already loaded when the
                                    // first Node copies them as defaults.
                                    case "treeview":
                                        this.SetTreeViewAtt(tree, reader);
                                        break;

                                    // This element and CheckBoxStyle below always apply to the
                                    // tree, whatever control happens to be open.
                                    case "backgroundprocessstyle":
                                        this.SetBackgroundProcessStyleAtt(tree, reader);
                                        break;

                                    case "checkboxstyle":
                                        this.SetCheckBoxStyleAtt(tree, reader);
                                        break;

                                    // ColorStyle is shared by the tree and the hosted controls, so
                                    // the target is chosen by what is open: an open drop-down list
                                    // first, then a drop-down calendar, then the open control if
                                    // it derives from CommonControlBase, and the tree only when
                                    // none of these applies. For example, a ColorStyle inside the
                                    // drop-down list of a ComboBox goes to list, not to the
                                    // ComboBox itself. A ColorStyle read while some other kind of
                                    // control is open also falls through to the tree.
                                    case "colorstyle":
                                        if (list != null)
                                        {
                                            this.SetControlColorStyleAtt(list.ColorStyle, reader);
                                        }
                                        else if (calendar != null)
                                        {
                                            this.SetControlColorStyleAtt(calendar.ColorStyle, reader);
                                        }
                                        else if ((parentCtrl != null) && (parentCtrl is CommonControlBase))
                                        {
                                            this.SetControlColorStyleAtt((parentCtrl as CommonControlBase).ColorStyle, reader);
                                        }
                                        else
                                        {
                                            this.SetColorStyleAtt(tree, reader);
                                        }
                                        break;

                                    // Same choice of target as ColorStyle: open list, then
                                    // calendar, then a CommonControlBase control, then the tree's
                                    // own FormatStyle.
                                    case "formatstyle":
                                        if (list != null)
                                        {
                                            this.SetControlFormatStyleAtt(list.FormatStyle, reader);
                                        }
                                        else if (calendar != null)
                                        {
                                            this.SetControlFormatStyleAtt(calendar.FormatStyle, reader);
                                        }
                                        else if ((parentCtrl != null) && (parentCtrl is CommonControlBase))
                                        {
                                            this.SetControlFormatStyleAtt((parentCtrl as CommonControlBase).FormatStyle, reader);
                                        }
                                        else
                                        {
                                            this.SetFormatStyleAtt(tree, reader);
                                        }
                                        break;

                                    case "expandboxstyle":
                                        this.SetExpandBoxStyleAtt(tree, reader);
                                        break;

                                    // Scroll bar styles go to an open drop-down list, else to any
                                    // open control (no CommonControlBase test here), else to the
                                    // tree.
                                    case ctrlScrollBarStyleAtt:
                                        if (list != null)
                                        {
                                            this.SetScrollBarStyleAtt((Control) list, reader);
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetScrollBarStyleAtt(parentCtrl, reader);
                                        }
                                        else
                                        {
                                            this.SetScrollBarStyleAtt(tree, reader);
                                        }
                                        break;

                                    // Tooltip styles use the same order as scroll bar styles:
                                    // list, then any open control, then the tree.
                                    case ctrlToolTipStyleAtt:
                                        if (list != null)
                                        {
                                            this.SetToolTipStyleAtt((Control) list, reader);
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetToolTipStyleAtt(parentCtrl, reader);
                                        }
                                        else
                                        {
                                            this.SetToolTipStyleAtt(tree, reader);
                                        }
                                        break;

                                    // The node gets its parent and tree set straight on the
                                    // fields, and takes its check box visibility and plus/minus
                                    // setting from the tree as defaults; SetTreeNodeAtt below
                                    // overrides them when the element has its own CheckBoxVisible
                                    // or ShowPlusMinus attribute. A child joins its parent's Nodes
                                    // here at its start tag, while a root node is added to the
                                    // tree only at its end tag.
                                    case "node":
                                        node = new TreeNode {
                                            _parent = parentNode,
                                            _treeView = tree,
                                            CheckBoxVisible = tree.CheckBoxes,
                                            ShowPlusMinus = tree.ShowPlusMinus
                                        };
                                        if (parentNode != null)
                                        {
                                            parentNode.Nodes.Add(node);
                                        }
                                        // The new node becomes the innermost open node, so every
                                        // Node element read before its end tag becomes one of its
                                        // children.
                                        parentNode = node;
                                        // Expanding needs the child nodes, so the node is only
                                        // noted here and expanded once the whole tree is read.
                                        if (reader.GetAttribute("Expanded") != null)
                                        {
                                            expandedNodes.Add(node);
                                        }
                                        // Attributes are applied after the node already knows its
                                        // parent and tree.
                                        this.SetTreeNodeAtt(node, reader);
                                        // The Contains checks keep each node at most once in
                                        // CheckedNodes and in SelectedNodes.
                                        if (node.Checked && !tree.CheckedNodes.Contains(node))
                                        {
                                            tree.CheckedNodes.Add(node);
                                        }
                                        if (node.Selected && !tree.SelectedNodes.Contains(node))
                                        {
                                            tree.SelectedNodes.Add(node);
                                        }
                                        break;

                                    // The numbers 0 to 4 pick Normal, Disabled, Focused, Hover and
                                    // Selected in SetNodeColorStyleAtt, the order
                                    // SaveTreeNodeColorStyle also uses. Inside TreeStyle no Node
                                    // is open yet and node is null, so these set the tree-wide
                                    // node styles; inside a node's TreeNodeStyle they set that
                                    // node's own styles.
                                    case "normalnodecolorstyle":
                                        this.SetNodeColorStyleAtt(tree, node, 0, reader);
                                        break;

                                    case "disablednodecolorstyle":
                                        this.SetNodeColorStyleAtt(tree, node, 1, reader);
                                        break;

                                    case "focusednodecolorstyle":
                                        this.SetNodeColorStyleAtt(tree, node, 2, reader);
                                        break;

                                    case "hovernodecolorstyle":
                                        this.SetNodeColorStyleAtt(tree, node, 3, reader);
                                        break;

                                    case "selectednodecolorstyle":
                                        this.SetNodeColorStyleAtt(tree, node, 4, reader);
                                        break;

                                    // node is also null after any child Node has closed, until the
                                    // next Node opens. SaveNodes writes TreeNodeStyle before a
                                    // node's Controls and child Nodes, so the format style is read
                                    // while node still refers to its owner.
                                    case "nodeformatstyle":
                                        this.SetNodeFormatStyleAtt(tree, node, reader);
                                        break;

                                    // The control built from this element stays open in parentCtrl
                                    // until its end tag, which attaches it to the open node.
                                    case ctrlControlAtt:
                                        parentCtrl = this.SetControlAtt(reader);
                                        break;

                                    // Only a ListControl is kept as the open drop-down list; any
                                    // other control built here is dropped, and control is just a
                                    // temporary.
                                    case ctrlDropDownListAtt:
                                        control = this.SetControlAtt(reader);
                                        if (control is ListControl)
                                        {
                                            list = (ListControl) control;
                                        }
                                        control = null;
                                        break;

                                    // Likewise for a drop-down calendar, which is kept only when
                                    // it is a MonthCalendar.
                                    case ctrlDropDownCalendarAtt:
                                        control = this.SetControlAtt(reader);
                                        if (control is MonthCalendar)
                                        {
                                            calendar = (MonthCalendar) control;
                                        }
                                        control = null;
                                        break;

                                    // The new item goes to the open drop-down list first, else to
                                    // the open control when that is a ListControl; with neither,
                                    // it is still created and given its attributes but belongs to
                                    // no list. Its attributes are set after it has joined the
                                    // list.
                                    case ctrlItemAtt:
                                        item = new ListControlItem();
                                        if (list != null)
                                        {
                                            list.Items.Add(item);
                                        }
                                        else if ((parentCtrl != null) && (parentCtrl is ListControl))
                                        {
                                            (parentCtrl as ListControl).Items.Add(item);
                                        }
                                        this.SetListControlItemAtt(item, reader);
                                        break;

                                    // A fresh image list gathers the Image elements that follow
                                    // and is given to its owner at the ImageList end tag.
                                    case ctrlImageListAtt:
                                        imageList = new ImageList();
                                        break;

                                    // Applied only when the open control is a CheckBox; otherwise
                                    // the element has no effect.
                                    case ctrlCheckButtonStyleAtt:
                                        if (parentCtrl is CheckBox)
                                        {
                                            this.SetCheckButtonStyleAtt((parentCtrl as CheckBox).CheckButtonStyle, reader);
                                        }
                                        break;

                                    case ctrlControlStripStyleAtt:
                                        this.SetControlStripStyleAtt(parentCtrl, reader);
                                        break;

                                    // Button format styles go to an open calendar before the open
                                    // control; with neither open they have no effect.
                                    case ctrlButtonFormatStyleAtt:
                                    case ctrlHeaderButtonFormatStyleAtt:
                                        if (calendar != null)
                                        {
                                            this.SetCommandButtonFormatStyleAtt((Control) calendar, reader);
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetCommandButtonFormatStyleAtt(parentCtrl, reader);
                                        }
                                        break;

                                    case ctrlDisabledButtonStyleAtt:
                                    case ctrlHoverButtonStyleAtt:
                                    case ctrlNormalButtonStyleAtt:
                                    case ctrlSelectedButtonStyleAtt:
                                    case ctrlDisabledHeaderButtonStyleAtt:
                                    case ctrlHoverHeaderButtonStyleAtt:
                                    case ctrlNormalHeaderButtonStyleAtt:
                                    case ctrlSelectedHeaderButtonStyleAtt:
                                        // The lower-cased element name tells the helper which of
                                        // the eight button and header button states to set, with
                                        // the same calendar-then-control order as above.
                                        if (calendar != null)
                                        {
                                            this.SetCommandButtonColorStyleAtt((Control) calendar, reader, reader.Name.ToLower());
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetCommandButtonColorStyleAtt(parentCtrl, reader, reader.Name.ToLower());
                                        }
                                        break;

                                    case ctrlDisabledItemStyleAtt:
                                    case ctrlHoverItemStyleAtt:
                                    case ctrlNormalItemStyleAtt:
                                    case ctrlSelectedItemStyleAtt:
                                        // Item color styles go to the open list item, or to the
                                        // open control when no item is open.
                                        if (item != null)
                                        {
                                            this.SetControlItemColorStyleAtt((object) item, reader, reader.Name.ToLower());
                                        }
                                        else
                                        {
                                            this.SetControlItemColorStyleAtt((object) parentCtrl, reader, reader.Name.ToLower());
                                        }
                                        break;

                                    case ctrlItemFormatStyleAtt:
                                        // The cast to object gives both operands of ?? the common
                                        // type object, so a ListControlItem and a Control can be
                                        // combined; the item wins when one is open.
                                        this.SetControlItemFormatStyleAtt(item ?? (object) parentCtrl, reader);
                                        break;

                                    case ctrlDisabledHeaderStyleAtt:
                                    case ctrlHoverHeaderStyleAtt:
                                    case ctrlNormalHeaderStyleAtt:
                                    case ctrlSelectedHeaderStyleAtt:
                                    case ctrlMonthHeaderStyleAtt:
                                        // Header color styles, including the month header, follow
                                        // the calendar-then-control order and pass the element
                                        // name to pick the state.
                                        if (calendar != null)
                                        {
                                            this.SetControlHeaderColorStyleAtt((Control) calendar, reader, reader.Name.ToLower());
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetControlHeaderColorStyleAtt(parentCtrl, reader, reader.Name.ToLower());
                                        }
                                        break;

                                    case ctrlHeaderFormatStyleAtt:
                                        if (calendar != null)
                                        {
                                            this.SetControlHeaderFormatStyleAtt((Control) calendar, reader);
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetControlHeaderFormatStyleAtt(parentCtrl, reader);
                                        }
                                        break;

                                    // The five date styles use the same calendar-then-control
                                    // order, with the lower-cased element name choosing which date
                                    // state is set.
                                    case ctrlHoverDateStyleAtt:
                                    case ctrlNormalDateStyleAtt:
                                    case ctrlSelectedDateStyleAtt:
                                    case ctrlTodayDateStyleAtt:
                                    case ctrlTrailingDateStyleAtt:
                                        if (calendar != null)
                                        {
                                            this.SetControlColorStyleAtt((Control) calendar, reader, reader.Name.ToLower());
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetControlColorStyleAtt(parentCtrl, reader, reader.Name.ToLower());
                                        }
                                        break;

                                    case "dateformatstyle":
                                        if (calendar != null)
                                        {
                                            this.SetDateFormatStyleAtt((Control) calendar, reader);
                                        }
                                        else if (parentCtrl != null)
                                        {
                                            this.SetDateFormatStyleAtt(parentCtrl, reader);
                                        }
                                        break;

                                    // These three style elements are handed to the open control as
                                    // it stands.
                                    case ctrlProgressBarColorStyleAtt:
                                        this.SetProgressBarColorStyleAtt(parentCtrl, reader);
                                        break;

                                    case ctrlTextControlColorStyleAtt:
                                        this.SetTextControlColorStyleAtt(parentCtrl, reader);
                                        break;

                                    case ctrlTextControlFormatStyleAtt:
                                        this.SetTextControlFormatStyleAtt(parentCtrl, reader);
                                        break;
                                }
                                break;

                            // Text is acted on only inside an Image element, whose content
                            // ControlBase.StringToImage turns into an image; text inside any other
                            // element is ignored.
                            case XmlNodeType.Text:
                                if (nodeKind.ToLower() == "image")
                                {
                                    image = ControlBase.StringToImage(reader.Value);
                                }
                                break;

                            case XmlNodeType.EndElement:
                                // Clearing nodeKind at every end tag keeps later text from being
                                // taken as the content of an Image element that has already
                                // closed.
                                nodeKind = string.Empty;
                                switch (reader.Name.ToLower())
                                {
                                    // The closing node is the innermost open one, and its parent
                                    // becomes innermost again. For a root A holding a child B: at
                                    // B's end tag node is B and parentNode becomes A, which is not
                                    // null, so nothing is added; at A's end tag node is A and
                                    // parentNode becomes null, so A is added to tree.Nodes. B was
                                    // already added to A's Nodes at its start tag.
                                    case "node":
                                        node = parentNode;
                                        if (node != null)
                                        {
                                            parentNode = node.Parent;
                                            if (parentNode == null)
                                            {
                                                tree.Nodes.Add(node);
                                            }
                                        }
                                        node = null;
                                        break;

                                    // The control is attached to the Node still open. SaveNodes
                                    // writes Controls before a node's child Nodes, which keeps
                                    // node set at this point; after a child has closed, node would
                                    // be null and the control would be attached to none.
                                    case ctrlControlAtt:
                                        if ((parentCtrl != null) && (node != null))
                                        {
                                            node.Controls.Add(parentCtrl);
                                        }
                                        parentCtrl = null;
                                        break;

                                    // With the item closed, later item styles fall back to the
                                    // open control.
                                    case ctrlItemAtt:
                                        item = null;
                                        break;

                                    // The list read from the file is copied into the open
                                    // ComboBox's own drop-down list through SetContentControlAtt
                                    // and then released; when the open control is not a ComboBox,
                                    // it is released without being used.
                                    case ctrlDropDownListAtt:
                                        if (((list != null) && (parentCtrl != null)) && (parentCtrl is ComboBox))
                                        {
                                            this.SetContentControlAtt((parentCtrl as ComboBox).DropDownList, list);
                                        }
                                        list = null;
                                        break;

                                    // Same for a calendar, which is copied into the open
                                    // DateTimePicker's own drop-down calendar.
                                    case ctrlDropDownCalendarAtt:
                                        if (((calendar != null) && (parentCtrl != null)) && (parentCtrl is DateTimePicker))
                                        {
                                            this.SetContentControlAtt((parentCtrl as DateTimePicker).DropDownCalendar, calendar);
                                        }
                                        calendar = null;
                                        break;

                                    // The finished image list goes to the innermost open owner:
                                    // the drop-down list, else the open control when it is a
                                    // ComboBox or a ListControl (any other open control leaves it
                                    // unassigned), else the open node, else the tree. An ImageList
                                    // placed before any Node therefore becomes the tree's image
                                    // list.
                                    case ctrlImageListAtt:
                                        if (imageList != null)
                                        {
                                            if (list != null)
                                            {
                                                list.ImageList = imageList;
                                            }
                                            else if (parentCtrl != null)
                                            {
                                                if (parentCtrl is ComboBox)
                                                {
                                                    (parentCtrl as ComboBox).ImageList = imageList;
                                                }
                                                else if (parentCtrl is ListControl)
                                                {
                                                    (parentCtrl as ListControl).ImageList = imageList;
                                                }
                                            }
                                            else if (node != null)
                                            {
                                                node.ImageList = imageList;
                                            }
                                            else if (tree != null)
                                            {
                                                tree.ImageList = imageList;
                                            }
                                        }
                                        imageList = null;
                                        break;

                                    // An image is added only while an image list is open; the
                                    // decoded image is cleared either way, so it cannot reach a
                                    // later list.
                                    case "image":
                                        if ((image != null) && (imageList != null))
                                        {
                                            imageList.Images.Add(image);
                                        }
                                        image = null;
                                        break;
                                }
                                break;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // The reader, and with it the underlying input, is closed even when reading
                    // stopped early.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                // Every node is collapsed after loading, then the nodes saved as expanded are
                // expanded again, parents before their children.
                tree.CollapseAll();
                foreach (TreeNode expandedNode in expandedNodes)
                {
                    expandedNode.Expand();
                }
                // Runs after the expansion, so expanding happens while updates are still held.
                tree.ResumeUpdate();
            }
        }

        /// <summary>
        /// Writes each control of a node's Controls collection as a Control element at the given
        /// level. Each element starts and ends its own line; objects that are not controls, and
        /// control types SaveControl does not know, write nothing.
        /// </summary>
        private void SaveControls(ObjectCollection controls, XmlTextWriter textWriter, int level)
        {
            foreach (object obj in controls)
            {
                if (obj is Control)
                {
                    this.SaveControl((Control) obj, textWriter, level);
                }
            }
        }

        /// <summary>
        /// Writes each node of the collection as a Node element and recurses into child collections
        /// at level + 2, one level for the Nodes wrapper and one for the nodes inside it. Within a
        /// Node the order is TreeNodeStyle, then Controls, then Nodes, and LoadTreeView depends on
        /// it: it applies styles and controls to the last opened node, which it forgets once a
        /// child node closes. For a root node at level 2 the start tag gets two tabs, TreeNodeStyle
        /// and Controls three, and their contents four.
        /// </summary>
        private void SaveNodes(TreeView tree, TreeNodeCollection nodeCollection, XmlTextWriter textWriter, int level)
        {
            foreach (TreeNode node in nodeCollection)
            {
                // Tabs and line breaks are written raw and only lay out the file; LoadTreeView
                // acts on elements, text and end tags, not on this whitespace.
                for (int i = 0; i < level; i++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("Node");
                // Every attribute of the Node has to be written now, before the first WriteRaw
                // below, because raw output ends the start tag.
                this.SaveTreeNodeAtt(tree, node, textWriter);
                // TreeNodeStyle is written only when the node's color or format style differs from
                // its defaults; the two helpers then write only the sub-styles that changed.
                if (this.IsItemColorStyleChanged(node) || this.IsItemFormatStyleChanged(node))
                {
                    textWriter.WriteRaw("\r\n");
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteStartElement("TreeNodeStyle");
                    textWriter.WriteRaw("\r\n");
                    this.SaveTreeNodeColorStyle(tree, node, textWriter, level + 2);
                    this.SaveTreeNodeFormatStyle(tree, node, textWriter, level + 2);
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteFullEndElement();
                    // With no child nodes to follow, the line is broken here so the Node end tag
                    // lines up under its start tag.
                    if (node.Nodes.Count == 0)
                    {
                        textWriter.WriteRaw("\r\n");
                        for (int i = 0; i < level; i++)
                        {
                            textWriter.WriteRaw("\t");
                        }
                    }
                }
                // flag records that Controls or Nodes content was written, so the Node end tag
                // goes on a new line at the node's indentation.
                bool flag = false;
                if (node.Controls.Count > 0)
                {
                    flag = true;
                    textWriter.WriteRaw("\r\n");
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteStartElement("Controls");
                    // Each control goes at level + 2, one level inside the Controls wrapper.
                    this.SaveControls(node.Controls, textWriter, level + 2);
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteFullEndElement();
                }
                if (node.Nodes.Count > 0)
                {
                    flag = true;
                    textWriter.WriteRaw("\r\n");
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteStartElement("Nodes");
                    textWriter.WriteRaw("\r\n");
                    // The children are written by the same method, so any depth is handled; the
                    // tree's depth sets the recursion depth.
                    this.SaveNodes(tree, node.Nodes, textWriter, level + 2);
                    for (int i = 0; i < (level + 1); i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteFullEndElement();
                    textWriter.WriteRaw("\r\n");
                    for (int i = 0; i < level; i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                }
                if (flag)
                {
                    textWriter.WriteRaw("\r\n");
                    for (int i = 0; i < level; i++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                }
                // A full end element always writes a separate end tag. LoadTreeView needs the Node
                // end tag to close the node, and XmlTextReader reports no end tag for an element
                // written in the empty form.
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// The StreamWriter and XmlTextWriter write into the caller's stream; with closeOnEnd false
        /// WriteTreeView only flushes, so the stream stays open for the caller.
        /// </summary>
        public void SaveToStream(TreeView tree, Stream s, bool closeOnEnd)
        {
            this.WriteTreeView(tree, new XmlTextWriter(new StreamWriter(s, Encoding.UTF8)), closeOnEnd);
        }

        public void SaveToXml(TreeView tree, string fileName)
        {
            // This constructor creates the file, replacing one already there, and passing true
            // makes WriteTreeView close it when done.
            this.WriteTreeView(tree, new XmlTextWriter(fileName, Encoding.UTF8), true);
        }

        /// <summary>
        /// ShowControl and ShowPlusMinus are written only when false, because true is their
        /// default. Expanded is written only for an expanded node.
        /// </summary>
        private void SaveTreeNodeAtt(TreeView tree, TreeNode node, XmlTextWriter textWriter)
        {
            // SaveItemAtt writes the attributes a node shares with list items; the tree-specific
            // ones follow.
            this.SaveItemAtt(node, textWriter);
            if (node.IsExpanded)
            {
                // The written value is True, but LoadTreeView only checks that an Expanded
                // attribute is present, not what it says.
                textWriter.WriteAttributeString("Expanded", node.IsExpanded.ToString());
            }
            if (!node.ShowControl)
            {
                textWriter.WriteAttributeString("ShowControl", node.ShowControl.ToString());
            }
            if (!node.ShowPlusMinus)
            {
                textWriter.WriteAttributeString("ShowPlusMinus", node.ShowPlusMinus.ToString());
            }
        }

        /// <summary>
        /// Writes the five color styles of a node, or, with node null as WriteTreeView passes,
        /// those the tree applies to all nodes. i runs from 0 to 4 and the switch maps 0, through
        /// default, to Normal, then 1 to Disabled, 2 to Focused, 3 to Hover and 4 to Selected. The
        /// element names lower-case to the cases LoadTreeView maps back to the same numbers.
        /// </summary>
        private void SaveTreeNodeColorStyle(TreeView tree, TreeNode node, XmlTextWriter textWriter, int level)
        {
            ListItemColorStyle style = null;
            string localName = "";
            for (int i = 0; i < 5; i++)
            {
                switch (i)
                {
                    case 1:
                        if (node == null)
                        {
                            style = tree.DisabledNodeStyle;
                        }
                        else
                        {
                            style = node.DisabledStyle;
                        }
                        localName = "DisabledNodeColorStyle";
                        break;

                    case 2:
                        if (node == null)
                        {
                            style = tree.FocusedNodeStyle;
                        }
                        else
                        {
                            style = node.FocusedStyle;
                        }
                        localName = "FocusedNodeColorStyle";
                        break;

                    case 3:
                        if (node == null)
                        {
                            style = tree.HoverNodeStyle;
                        }
                        else
                        {
                            style = node.HoverStyle;
                        }
                        localName = "HoverNodeColorStyle";
                        break;

                    case 4:
                        if (node == null)
                        {
                            style = tree.SelectedNodeStyle;
                        }
                        else
                        {
                            style = node.SelectedStyle;
                        }
                        localName = "SelectedNodeColorStyle";
                        break;

                    default:
                        if (node == null)
                        {
                            style = tree.NormalNodeStyle;
                        }
                        else
                        {
                            style = node.NormalStyle;
                        }
                        localName = "NormalNodeColorStyle";
                        break;
                }
                // Unchanged styles are skipped entirely. Empty colours, BackwardVertical fill,
                // zero transparency and TransparencyLevel.Partial are their defaults and are not
                // written.
                if ((style != null) && style.IsStyleChanged())
                {
                    // Each style element takes one line at the given indentation and ends with its
                    // own line break.
                    for (int j = 0; j < level; j++)
                    {
                        textWriter.WriteRaw("\t");
                    }
                    textWriter.WriteStartElement(localName);
                    // Unlike the tree's ColorStyle, node color styles carry an UnderlineColor and
                    // no LineColor or NodePosColor; SetNodeColorStyleAtt reads the same set back.
                    if (!style.BackColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "BackColor", style.BackColor);
                    }
                    if (!style.BackFadeColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "BackFadeColor", style.BackFadeColor);
                    }
                    if (!style.BorderColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "BorderColor", style.BorderColor);
                    }
                    if (style.FillStyle != FillStyle.BackwardVertical)
                    {
                        textWriter.WriteAttributeString("FillStyle", style.FillStyle.ToString());
                    }
                    if (!style.FocusFrameColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "FocusFrameColor", style.FocusFrameColor);
                    }
                    if (!style.TextColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "TextColor", style.TextColor);
                    }
                    if (!style.TextShadowColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "TextShadowColor", style.TextShadowColor);
                    }
                    if (style.Transparency > 0)
                    {
                        textWriter.WriteAttributeString("Transparency", style.Transparency.ToString());
                    }
                    if (style.TransparencyLevel != TransparencyLevel.Partial)
                    {
                        textWriter.WriteAttributeString("TransparencyLevel", style.TransparencyLevel.ToString());
                    }
                    if (!style.UnderlineColor.IsEmpty)
                    {
                        this.WriteColorAtt(textWriter, "UnderlineColor", style.UnderlineColor);
                    }
                    textWriter.WriteFullEndElement();
                    textWriter.WriteRaw("\r\n");
                }
            }
        }

        /// <summary>
        /// Writes the node's format style, or with node null the tree's NodeFormatStyle, as one
        /// NodeFormatStyle element. Each attribute is compared with a fixed default and left out
        /// when equal: a corner radius of 3, solid border lines, all borders visible, the font name
        /// and 8-point size checked below, a scale factor of 100 by 100, an empty image size,
        /// padding of 2 on every side, middle-left text, system-default rendering and no underline.
        /// </summary>
        private void SaveTreeNodeFormatStyle(TreeView tree, TreeNode node, XmlTextWriter textWriter, int level)
        {
            ListItemFormatStyle style = null;
            if (node == null)
            {
                style = tree.NodeFormatStyle;
            }
            else
            {
                style = node.FormatStyle;
            }
            if ((style != null) && style.IsStyleChanged())
            {
                string str = "";
                for (int i = 0; i < level; i++)
                {
                    textWriter.WriteRaw("\t");
                }
                textWriter.WriteStartElement("NodeFormatStyle");
                if (style.BorderCornerRadius != 3)
                {
                    textWriter.WriteAttributeString("BorderCornerRadius", style.BorderCornerRadius.ToString());
                }
                // Four equal corners are written as one value; otherwise all four are listed in
                // the order TopLeft, TopRight, BottomRight, BottomLeft, the order in which the
                // loader asks GetCornerShape for indexes 0 to 3.
                if (style.BorderCornerShape.IsBorderChanged())
                {
                    if (style.BorderCornerShape.IsAllCorners(style.BorderCornerShape.TopLeft))
                    {
                        textWriter.WriteAttributeString("BorderCornerShape", style.BorderCornerShape.TopLeft.ToString());
                    }
                    else
                    {
                        textWriter.WriteAttributeString("BorderCornerShape", style.BorderCornerShape.TopLeft.ToString() + "," + style.BorderCornerShape.TopRight.ToString() + "," + style.BorderCornerShape.BottomRight.ToString() + "," + style.BorderCornerShape.BottomLeft.ToString());
                    }
                }
                if (style.BorderLineStyle != LineStyle.Solid)
                {
                    textWriter.WriteAttributeString("BorderLineStyle", style.BorderLineStyle.ToString());
                }
                // All is left out and None is written as a word; any other mix is listed in the
                // order Left, Top, Right, Bottom, each flag tested with a bitwise and. For
                // example, Left together with Bottom gives "Left,Bottom".
                if (style.BorderVisibility != BorderVisibility.All)
                {
                    if (style.BorderVisibility == BorderVisibility.None)
                    {
                        textWriter.WriteAttributeString("BorderVisibility", "None");
                    }
                    else
                    {
                        str = "";
                        if ((style.BorderVisibility & BorderVisibility.Left) > BorderVisibility.None)
                        {
                            // A comma goes in only before a second or later name, so the list has
                            // no leading comma.
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Left";
                        }
                        if ((style.BorderVisibility & BorderVisibility.Top) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Top";
                        }
                        if ((style.BorderVisibility & BorderVisibility.Right) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Right";
                        }
                        if ((style.BorderVisibility & BorderVisibility.Bottom) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Bottom";
                        }
                        textWriter.WriteAttributeString("BorderVisibility", str);
                    }
                }
                // The font is written whole once either its name or its size differs, so a change
                // of size alone still records the name and style letters.
                if ((style.Font.Name != "Microsoft Sans Serif") || (style.Font.Size != 8f))
                {
                    // The format is name, size, then a style code: b for bold or r for regular,
                    // followed by any of i, s and u (the lower case ControlBase.GetFontAtt reads).
                    // For example, a 10-point bold italic Arial font is written as "Arial,10,bi".
                    str = style.Font.Name + "," + style.Font.Size.ToString(CultureInfo.InvariantCulture) + ",";
                    if (style.Font.Bold)
                    {
                        str = str + "b";
                    }
                    else
                    {
                        str = str + "r";
                    }
                    if (style.Font.Italic)
                    {
                        str = str + "i";
                    }
                    if (style.Font.Strikeout)
                    {
                        str = str + "s";
                    }
                    if (style.Font.Underline)
                    {
                        str = str + "u";
                    }
                    textWriter.WriteAttributeString("Font", str);
                }
                // Both values are written as two numbers separated by a comma and a space; a scale
                // of 120 across and 80 down gives "120, 80".
                if (style.ImageScaleFactor != new Point(100, 100))
                {
                    textWriter.WriteAttributeString("ImageScaleFactor", style.ImageScaleFactor.X.ToString() + ", " + style.ImageScaleFactor.Y.ToString());
                }
                if (!style.ImageSize.IsEmpty)
                {
                    textWriter.WriteAttributeString("ImageSize", style.ImageSize.Width.ToString() + ", " + style.ImageSize.Height.ToString());
                }
                // Written when any side differs from 2, always as all four sides in the order
                // Left, Top, Right, Bottom; for example 4 on the left and right with 2 on the top
                // and bottom gives "4,2,4,2".
                if ((((style.Padding.Left != 2) || (style.Padding.Top != 2)) || (style.Padding.Right != 2)) || (style.Padding.Bottom != 2))
                {
                    textWriter.WriteAttributeString("Padding", style.Padding.Left.ToString() + "," + style.Padding.Top.ToString() + "," + style.Padding.Right.ToString() + "," + style.Padding.Bottom.ToString());
                }
                if (style.TextAlign != ContentAlignment.MiddleLeft)
                {
                    textWriter.WriteAttributeString("TextAlign", style.TextAlign.ToString());
                }
                if (style.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
                {
                    textWriter.WriteAttributeString("TextRendering", style.TextRendering.ToString());
                }
                if (style.UnderlineStyle != LineStyle.None)
                {
                    textWriter.WriteAttributeString("UnderlineStyle", style.UnderlineStyle.ToString());
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Writes the TreeView start tag's attributes: a fixed Version, the list-wide ones through
        /// SaveListAtt, then the tree's own when they differ from their defaults (a full drop
        /// marker, an indent of 0, a node spacing of 1, a backslash path separator, and lines and
        /// plus/minus shown). SetTreeViewAtt has no case for Version and passes over it.
        /// </summary>
        private void SaveTreeViewAtt(TreeView tree, XmlTextWriter textWriter)
        {
            textWriter.WriteAttributeString("Version", "2.2");
            this.SaveListAtt(tree, textWriter);
            if (tree.DropMarkerType != DropMarkerType.Full)
            {
                textWriter.WriteAttributeString("DropMarkerType", tree.DropMarkerType.ToString());
            }
            if (tree.Indent != 0)
            {
                textWriter.WriteAttributeString("Indent", tree.Indent.ToString());
            }
            if (tree.NodeSpacing != 1)
            {
                textWriter.WriteAttributeString("NodeSpacing", tree.NodeSpacing.ToString());
            }
            if (tree.PathSeparator != @"\")
            {
                textWriter.WriteAttributeString("PathSeparator", tree.PathSeparator);
            }
            if (!tree.ShowLines)
            {
                textWriter.WriteAttributeString("ShowLines", tree.ShowLines.ToString());
            }
            if (!tree.ShowPlusMinus)
            {
                textWriter.WriteAttributeString("ShowPlusMinus", tree.ShowPlusMinus.ToString());
            }
            // This line break ends the start tag, so nothing can add attributes to TreeView after
            // this point.
            textWriter.WriteRaw("\r\n");
        }

        /// <summary>
        /// Writes the tree's own ColorStyle at two tabs inside TreeStyle. Compared with the node
        /// color styles it adds LineColor and NodePosColor and has no UnderlineColor;
        /// SetColorStyleAtt reads the same set back.
        /// </summary>
        private void SaveTreeViewColorStyle(TreeView tree, XmlTextWriter textWriter)
        {
            if ((tree.ColorStyle != null) && tree.ColorStyle.IsStyleChanged())
            {
                textWriter.WriteRaw("\t\t");
                textWriter.WriteStartElement("ColorStyle");
                if (!tree.ColorStyle.BackColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BackColor", tree.ColorStyle.BackColor);
                }
                if (!tree.ColorStyle.BackFadeColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BackFadeColor", tree.ColorStyle.BackFadeColor);
                }
                if (!tree.ColorStyle.BorderColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BorderColor", tree.ColorStyle.BorderColor);
                }
                if (tree.ColorStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    textWriter.WriteAttributeString("FillStyle", tree.ColorStyle.FillStyle.ToString());
                }
                if (!tree.ColorStyle.FocusFrameColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "FocusFrameColor", tree.ColorStyle.FocusFrameColor);
                }
                if (!tree.ColorStyle.LineColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "LineColor", tree.ColorStyle.LineColor);
                }
                if (!tree.ColorStyle.NodePosColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "NodePosColor", tree.ColorStyle.NodePosColor);
                }
                if (!tree.ColorStyle.TextColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "TextColor", tree.ColorStyle.TextColor);
                }
                if (!tree.ColorStyle.TextShadowColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "TextShadowColor", tree.ColorStyle.TextShadowColor);
                }
                if (tree.ColorStyle.Transparency > 0)
                {
                    textWriter.WriteAttributeString("Transparency", tree.ColorStyle.Transparency.ToString());
                }
                if (tree.ColorStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    textWriter.WriteAttributeString("TransparencyLevel", tree.ColorStyle.TransparencyLevel.ToString());
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Writes the expand box style, the box drawn beside nodes with children, with the same
        /// left-out-when-default rule as the other styles.
        /// </summary>
        private void SaveTreeViewExpandBoxStyle(TreeView tree, XmlTextWriter textWriter)
        {
            if ((tree.ExpandBoxStyle != null) && tree.ExpandBoxStyle.IsStyleChanged())
            {
                textWriter.WriteRaw("\t\t");
                textWriter.WriteStartElement("ExpandBoxStyle");
                if (!tree.ExpandBoxStyle.BackColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BackColor", tree.ExpandBoxStyle.BackColor);
                }
                if (!tree.ExpandBoxStyle.BackFadeColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BackFadeColor", tree.ExpandBoxStyle.BackFadeColor);
                }
                if (!tree.ExpandBoxStyle.BorderColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "BorderColor", tree.ExpandBoxStyle.BorderColor);
                }
                if (!tree.ExpandBoxStyle.ButtonColor.IsEmpty)
                {
                    this.WriteColorAtt(textWriter, "ButtonColor", tree.ExpandBoxStyle.ButtonColor);
                }
                if (tree.ExpandBoxStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    textWriter.WriteAttributeString("FillStyle", tree.ExpandBoxStyle.FillStyle.ToString());
                }
                // Left out at 11 by 11; otherwise written without a space, for example "13,13",
                // unlike the comma-and-space form used for node image sizes.
                if (tree.ExpandBoxStyle.ImageSize != new Size(11, 11))
                {
                    textWriter.WriteAttributeString("ImageSize", tree.ExpandBoxStyle.ImageSize.Width.ToString() + "," + tree.ExpandBoxStyle.ImageSize.Height.ToString());
                }
                if (tree.ExpandBoxStyle.Transparency > 0)
                {
                    textWriter.WriteAttributeString("Transparency", tree.ExpandBoxStyle.Transparency.ToString());
                }
                if (tree.ExpandBoxStyle.TransparencyLevel != TransparencyLevel.Partial)
                {
                    textWriter.WriteAttributeString("TransparencyLevel", tree.ExpandBoxStyle.TransparencyLevel.ToString());
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Uses the same encodings as SaveTreeNodeFormatStyle for corners, borders and the font,
        /// and adds the style of the connecting lines, left out when Dot; it has no image, padding
        /// or underline settings.
        /// </summary>
        private void SaveTreeViewFormatStyle(TreeView tree, XmlTextWriter textWriter)
        {
            if ((tree.FormatStyle != null) && tree.FormatStyle.IsStyleChanged())
            {
                string str = "";
                textWriter.WriteRaw("\t\t");
                textWriter.WriteStartElement("FormatStyle");
                if (tree.FormatStyle.BorderCornerRadius != 3)
                {
                    textWriter.WriteAttributeString("BorderCornerRadius", tree.FormatStyle.BorderCornerRadius.ToString());
                }
                if (tree.FormatStyle.BorderCornerShape.IsBorderChanged())
                {
                    if (tree.FormatStyle.BorderCornerShape.IsAllCorners(tree.FormatStyle.BorderCornerShape.TopLeft))
                    {
                        textWriter.WriteAttributeString("BorderCornerShape", tree.FormatStyle.BorderCornerShape.TopLeft.ToString());
                    }
                    else
                    {
                        textWriter.WriteAttributeString("BorderCornerShape", tree.FormatStyle.BorderCornerShape.TopLeft.ToString() + "," + tree.FormatStyle.BorderCornerShape.TopRight.ToString() + "," + tree.FormatStyle.BorderCornerShape.BottomRight.ToString() + "," + tree.FormatStyle.BorderCornerShape.BottomLeft.ToString());
                    }
                }
                if (tree.FormatStyle.BorderLineStyle != LineStyle.Solid)
                {
                    textWriter.WriteAttributeString("BorderLineStyle", tree.FormatStyle.BorderLineStyle.ToString());
                }
                if (tree.FormatStyle.BorderVisibility != BorderVisibility.All)
                {
                    if (tree.FormatStyle.BorderVisibility == BorderVisibility.None)
                    {
                        textWriter.WriteAttributeString("BorderVisibility", "None");
                    }
                    else
                    {
                        str = "";
                        if ((tree.FormatStyle.BorderVisibility & BorderVisibility.Left) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Left";
                        }
                        if ((tree.FormatStyle.BorderVisibility & BorderVisibility.Top) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Top";
                        }
                        if ((tree.FormatStyle.BorderVisibility & BorderVisibility.Right) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Right";
                        }
                        if ((tree.FormatStyle.BorderVisibility & BorderVisibility.Bottom) > BorderVisibility.None)
                        {
                            if (str != "")
                            {
                                str = str + ",";
                            }
                            str = str + "Bottom";
                        }
                        textWriter.WriteAttributeString("BorderVisibility", str);
                    }
                }
                if ((tree.FormatStyle.Font.Name != "Microsoft Sans Serif") || (tree.FormatStyle.Font.Size != 8f))
                {
                    // InvariantCulture keeps the decimal point, so a 9.5-point size is written as
                    // 9.5 and not 9,5 on systems that use a decimal comma.
                    str = tree.FormatStyle.Font.Name + "," + tree.FormatStyle.Font.Size.ToString(CultureInfo.InvariantCulture) + ",";
                    if (tree.FormatStyle.Font.Bold)
                    {
                        str = str + "b";
                    }
                    else
                    {
                        str = str + "r";
                    }
                    if (tree.FormatStyle.Font.Italic)
                    {
                        str = str + "i";
                    }
                    if (tree.FormatStyle.Font.Strikeout)
                    {
                        str = str + "s";
                    }
                    if (tree.FormatStyle.Font.Underline)
                    {
                        str = str + "u";
                    }
                    textWriter.WriteAttributeString("Font", str);
                }
                if (tree.FormatStyle.LineStyle != LineStyle.Dot)
                {
                    textWriter.WriteAttributeString("LineStyle", tree.FormatStyle.LineStyle.ToString());
                }
                if (tree.FormatStyle.TextAlign != ContentAlignment.MiddleLeft)
                {
                    textWriter.WriteAttributeString("TextAlign", tree.FormatStyle.TextAlign.ToString());
                }
                if (tree.FormatStyle.TextRendering != System.Drawing.Text.TextRenderingHint.SystemDefault)
                {
                    textWriter.WriteAttributeString("TextRendering", tree.FormatStyle.TextRendering.ToString());
                }
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Applies the attributes of a ColorStyle element to the tree's own ColorStyle. Each
        /// attribute is matched by its lower-cased name and unknown names are passed over; an
        /// attribute that is missing keeps the value the tree already has.
        /// </summary>
        private void SetColorStyleAtt(TreeView tree, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                // MoveToNextAttribute leaves the reader on the last attribute, and LoadTreeView's
                // next Read carries on from there.
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "backcolor":
                            tree.ColorStyle.BackColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleBackFadeColorAtt:
                            tree.ColorStyle.BackFadeColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleBorderColorAtt:
                            tree.ColorStyle.BorderColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleFillStyleAtt:
                            tree.ColorStyle.FillStyle = this.GetFillStyle(reader.Value);
                            break;

                        case styleFocusFrameColorAtt:
                            tree.ColorStyle.FocusFrameColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleLineColorAtt:
                            tree.ColorStyle.LineColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleNodePosColorAtt:
                            tree.ColorStyle.NodePosColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleTextColorAtt:
                            tree.ColorStyle.TextColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleTextShadowColorAtt:
                            tree.ColorStyle.TextShadowColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleTransparencyAtt:
                            // A value that is not a whole number makes Convert.ToInt32 throw,
                            // which ends LoadTreeView's reading loop at this element.
                            tree.ColorStyle.Transparency = Convert.ToInt32(reader.Value);
                            break;

                        case styleTransparencyLevelAtt:
                            tree.ColorStyle.TransparencyLevel = this.GetTransparencyLevel(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies an ExpandBoxStyle element to the tree's expand box style; ImageSize is parsed by
        /// GetSize from the "width,height" form SaveTreeViewExpandBoxStyle writes.
        /// </summary>
        private void SetExpandBoxStyleAtt(TreeView tree, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "backcolor":
                            tree.ExpandBoxStyle.BackColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleBackFadeColorAtt:
                            tree.ExpandBoxStyle.BackFadeColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleBorderColorAtt:
                            tree.ExpandBoxStyle.BorderColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleButtonColorAtt:
                            tree.ExpandBoxStyle.ButtonColor = this.GetStyleColor(reader.Value);
                            break;

                        case styleFillStyleAtt:
                            tree.ExpandBoxStyle.FillStyle = this.GetFillStyle(reader.Value);
                            break;

                        case formatImageSizeAtt:
                            tree.ExpandBoxStyle.ImageSize = this.GetSize(reader.Value);
                            break;

                        case styleTransparencyAtt:
                            tree.ExpandBoxStyle.Transparency = Convert.ToInt32(reader.Value);
                            break;

                        case styleTransparencyLevelAtt:
                            tree.ExpandBoxStyle.TransparencyLevel = this.GetTransparencyLevel(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a FormatStyle element to the tree's own FormatStyle, reading the attributes
        /// SaveTreeViewFormatStyle writes; the Font value is decoded by ControlBase.GetFontAtt.
        /// </summary>
        private void SetFormatStyleAtt(TreeView tree, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case formatBorderCornerRadiusAtt:
                            tree.FormatStyle.BorderCornerRadius = Convert.ToInt32(reader.Value);
                            break;

                        case formatBorderCornerShapeAtt:
                            // One attribute value sets all four corners, asking GetCornerShape for
                            // indexes 0 to 3 in the order the save side lists them: TopLeft,
                            // TopRight, BottomRight, BottomLeft.
                            tree.FormatStyle.BorderCornerShape.TopLeft = this.GetCornerShape(reader.Value, 0);
                            tree.FormatStyle.BorderCornerShape.TopRight = this.GetCornerShape(reader.Value, 1);
                            tree.FormatStyle.BorderCornerShape.BottomRight = this.GetCornerShape(reader.Value, 2);
                            tree.FormatStyle.BorderCornerShape.BottomLeft = this.GetCornerShape(reader.Value, 3);
                            break;

                        case formatBorderLineStyleAtt:
                            tree.FormatStyle.BorderLineStyle = this.GetLineStyle(reader.Value);
                            break;

                        case formatBorderVisibilityAtt:
                            tree.FormatStyle.BorderVisibility = this.GetBorderVisibility(reader.Value);
                            break;

                        case formatFontAtt:
                            tree.FormatStyle.Font = ControlBase.GetFontAtt(reader.Value);
                            break;

                        case formatLineStyleAtt:
                            tree.FormatStyle.LineStyle = this.GetLineStyle(reader.Value);
                            break;

                        case "textalign":
                            tree.FormatStyle.TextAlign = this.GetTextAlignment(reader.Value);
                            break;

                        case formatTextRenderingAtt:
                            tree.FormatStyle.TextRendering = this.GetTextRendering(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// styleType picks the state: 1 Disabled, 2 Focused, 3 Hover, 4 Selected, and anything
        /// else, including the 0 LoadTreeView passes, Normal. With node null the tree-wide node
        /// style is changed, otherwise the node's own.
        /// </summary>
        private void SetNodeColorStyleAtt(TreeView tree, TreeNode node, int styleType, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                ListItemColorStyle style = null;
                if (node == null)
                {
                    switch (styleType)
                    {
                        case 1:
                            style = tree.DisabledNodeStyle;
                            break;

                        case 2:
                            style = tree.FocusedNodeStyle;
                            break;

                        case 3:
                            style = tree.HoverNodeStyle;
                            break;

                        case 4:
                            style = tree.SelectedNodeStyle;
                            break;

                        default:
                            style = tree.NormalNodeStyle;
                            break;
                    }
                }
                else
                {
                    // A color style element on a node switches StyleFromParent off; since
                    // attributes come before child elements, this overrides a StyleFromParent
                    // attribute read earlier from the same Node.
                    if (node.StyleFromParent)
                    {
                        node.StyleFromParent = false;
                    }
                    switch (styleType)
                    {
                        case 1:
                            style = node.DisabledStyle;
                            break;

                        case 2:
                            style = node.FocusedStyle;
                            break;

                        case 3:
                            style = node.HoverStyle;
                            break;

                        case 4:
                            style = node.SelectedStyle;
                            break;

                        default:
                            style = node.NormalStyle;
                            break;
                    }
                }
                // If the chosen style is null the attributes are left unread, and LoadTreeView's
                // next Read moves past the element.
                if (style != null)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.Name.ToLower())
                        {
                            case "backcolor":
                                style.BackColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleBackFadeColorAtt:
                                style.BackFadeColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleBorderColorAtt:
                                style.BorderColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleFillStyleAtt:
                                style.FillStyle = this.GetFillStyle(reader.Value);
                                break;

                            case styleFocusFrameColorAtt:
                                style.FocusFrameColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleTextColorAtt:
                                style.TextColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleTextShadowColorAtt:
                                style.TextShadowColor = this.GetStyleColor(reader.Value);
                                break;

                            case styleTransparencyAtt:
                                style.Transparency = Convert.ToInt32(reader.Value);
                                break;

                            case styleTransparencyLevelAtt:
                                style.TransparencyLevel = this.GetTransparencyLevel(reader.Value);
                                break;

                            case styleUnderlineColorAtt:
                                style.UnderlineColor = this.GetStyleColor(reader.Value);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a NodeFormatStyle element to the tree's NodeFormatStyle when node is null,
        /// otherwise to the node's own FormatStyle.
        /// </summary>
        private void SetNodeFormatStyleAtt(TreeView tree, TreeNode node, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                ListItemFormatStyle style = null;
                if (node == null)
                {
                    style = tree.NodeFormatStyle;
                }
                else
                {
                    // As with color styles, a format style element on a node switches
                    // StyleFromParent off and overrides an earlier StyleFromParent attribute.
                    if (node.StyleFromParent)
                    {
                        node.StyleFromParent = false;
                    }
                    style = node.FormatStyle;
                }
                if (style != null)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.Name.ToLower())
                        {
                            case formatBorderCornerRadiusAtt:
                                style.BorderCornerRadius = Convert.ToInt32(reader.Value);
                                break;

                            case formatBorderCornerShapeAtt:
                                // Corners are read in the order SaveTreeNodeFormatStyle writes
                                // them, indexes 0 to 3 for TopLeft, TopRight, BottomRight and
                                // BottomLeft.
                                style.BorderCornerShape.TopLeft = this.GetCornerShape(reader.Value, 0);
                                style.BorderCornerShape.TopRight = this.GetCornerShape(reader.Value, 1);
                                style.BorderCornerShape.BottomRight = this.GetCornerShape(reader.Value, 2);
                                style.BorderCornerShape.BottomLeft = this.GetCornerShape(reader.Value, 3);
                                break;

                            case formatBorderLineStyleAtt:
                                style.BorderLineStyle = this.GetLineStyle(reader.Value);
                                break;

                            case formatBorderVisibilityAtt:
                                style.BorderVisibility = this.GetBorderVisibility(reader.Value);
                                break;

                            case "contentspacing":
                                style.ContentSpacing = Convert.ToInt32(reader.Value);
                                break;

                            case formatFontAtt:
                                style.Font = ControlBase.GetFontAtt(reader.Value);
                                break;

                            case formatImageScaleFactorAtt:
                                style.ImageScaleFactor = this.GetPoint(reader.Value);
                                break;

                            case formatImageSizeAtt:
                                style.ImageSize = this.GetSize(reader.Value);
                                break;

                            case "padding":
                                style.Padding = ControlBase.GetPadding(reader.Value);
                                break;

                            case "textalign":
                                style.TextAlign = this.GetTextAlignment(reader.Value);
                                break;

                            case formatTextRenderingAtt:
                                style.TextRendering = this.GetTextRendering(reader.Value);
                                break;

                            case formatUnderlineStyleAtt:
                                style.UnderlineStyle = this.GetLineStyle(reader.Value);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the Node element's attributes in document order over the defaults the node was
        /// created with. Text values such as Content, Key, Tag, TagString, Text and ToolTip are
        /// taken as written, while Image, SelectedImage and StateImage go through
        /// ControlBase.StringToImage. Tag is always set to the attribute's string.
        /// </summary>
        private void SetTreeNodeAtt(TreeNode node, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case listItemCanSelectAtt:
                            node.CanSelect = this.GetBoolean(reader.Value);
                            break;

                        case listItemCheckBoxVisibleAtt:
                            node.CheckBoxVisible = this.GetBoolean(reader.Value);
                            break;

                        // CheckState is set here; LoadTreeView then reads node.Checked to decide
                        // whether the node joins the tree's CheckedNodes.
                        case "checkstate":
                            node.CheckState = this.GetCheckState(reader.Value);
                            break;

                        case listItemContentAtt:
                            node.Content = reader.Value;
                            break;

                        case "enabled":
                            node.Enabled = this.GetBoolean(reader.Value);
                            break;

                        case "image":
                            node.Image = ControlBase.StringToImage(reader.Value);
                            break;

                        case "imageindex":
                            node.ImageIndex = Convert.ToInt32(reader.Value);
                            break;

                        case "key":
                            node.Key = reader.Value;
                            break;

                        case "selected":
                            node.Selected = this.GetBoolean(reader.Value);
                            break;

                        case listItemSelectedImageAtt:
                            node.SelectedImage = ControlBase.StringToImage(reader.Value);
                            break;

                        case "selectedimageindex":
                            node.SelectedImageIndex = Convert.ToInt32(reader.Value);
                            break;

                        case listItemShowControlAtt:
                            node.ShowControl = this.GetBoolean(reader.Value);
                            break;

                        case "showplusminus":
                            node.ShowPlusMinus = this.GetBoolean(reader.Value);
                            break;

                        case listItemStateImageAtt:
                            node.StateImage = ControlBase.StringToImage(reader.Value);
                            break;

                        case listItemStateImageIndexAtt:
                            node.StateImageIndex = Convert.ToInt32(reader.Value);
                            break;

                        case "stylefromparent":
                            node.StyleFromParent = this.GetBoolean(reader.Value);
                            break;

                        case "tag":
                            node.Tag = reader.Value;
                            break;

                        case "tagstring":
                            node.TagString = reader.Value;
                            break;

                        case "text":
                            node.Text = reader.Value;
                            break;

                        case listItemToolTipAtt:
                            node.ToolTip = reader.Value;
                            break;

                        case "visible":
                            node.Visible = this.GetBoolean(reader.Value);
                            break;

                        case "wordwrap":
                            node.WordWrap = this.GetBoolean(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the TreeView element's attributes to the tree; Version and unknown names are
        /// passed over. CheckBoxes and ShowPlusMinus are set here before any Node is read, and new
        /// nodes copy them as defaults.
        /// </summary>
        private void SetTreeViewAtt(TreeView tree, XmlTextReader reader)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name.ToLower())
                    {
                        case "allowdrag":
                            tree.AllowDrag = this.GetBoolean(reader.Value);
                            break;

                        case "allowdrop":
                            tree.AllowDrop = this.GetBoolean(reader.Value);
                            break;

                        case listAllowSelectionCheckAtt:
                            tree.AllowSelectionCheck = this.GetBoolean(reader.Value);
                            break;

                        case listCheckBoxesAtt:
                            tree.CheckBoxes = this.GetBoolean(reader.Value);
                            break;

                        case listCheckModeAtt:
                            tree.CheckMode = this.GetCheckMode(reader.Value);
                            break;

                        case "comparerobjecttype":
                            tree.ComparerObjectType = this.GetComparerObjectType(reader.Value);
                            break;

                        case "dragdropmode":
                            tree.DragDropMode = this.GetDragDropMode(reader.Value);
                            break;

                        case listDragDropReorderAtt:
                            tree.DragDropReorder = this.GetBoolean(reader.Value);
                            break;

                        case listDropMarkerTypeAtt:
                            tree.DropMarkerType = this.GetDropMarkerType(reader.Value);
                            break;

                        case listFadingEffectAtt:
                            tree.FadingEffect = this.GetFadingEffect(reader.Value);
                            break;

                        case listFadingSpeedAtt:
                            tree.FadingSpeed = this.GetFadingSpeed(reader.Value);
                            break;

                        case "hideselection":
                            tree.HideSelection = this.GetBoolean(reader.Value);
                            break;

                        case "hoverselection":
                            tree.HoverSelection = this.GetBoolean(reader.Value);
                            break;

                        case "imageindex":
                            tree.ImageIndex = Convert.ToInt32(reader.Value);
                            break;

                        case treeViewIndentAtt:
                            tree.Indent = Convert.ToInt32(reader.Value);
                            break;

                        case "itemhighlighttype":
                            tree.ItemHighlightType = this.GetItemHighlightType(reader.Value);
                            break;

                        case "keysearchmode":
                            tree.KeySearchMode = this.GetKeySearchMode(reader.Value);
                            break;

                        case listLabelEditAtt:
                            tree.LabelEdit = this.GetBoolean(reader.Value);
                            break;

                        case treeViewNodeSpacingAtt:
                            tree.NodeSpacing = Convert.ToInt32(reader.Value);
                            break;

                        case treeViewPathSeparatorAtt:
                            tree.PathSeparator = reader.Value;
                            break;

                        case "scrollable":
                            tree.Scrollable = this.GetBoolean(reader.Value);
                            break;

                        case listScrollModeAtt:
                            tree.ScrollMode = this.GetScrollMode(reader.Value);
                            break;

                        case "selectedimageindex":
                            tree.SelectedImageIndex = Convert.ToInt32(reader.Value);
                            break;

                        case listSelectionModeAtt:
                            tree.SelectionMode = this.GetSelectionMode(reader.Value);
                            break;

                        case "showdropmarker":
                            tree.ShowDropMarker = this.GetBoolean(reader.Value);
                            break;

                        case treeViewShowLinesAtt:
                            tree.ShowLines = this.GetBoolean(reader.Value);
                            break;

                        case "showplusminus":
                            tree.ShowPlusMinus = this.GetBoolean(reader.Value);
                            break;

                        case listShowProcessProgressAtt:
                            tree.ShowProcessProgress = this.GetBoolean(reader.Value);
                            break;

                        case listShowStateImagesAtt:
                            tree.ShowStateImages = this.GetBoolean(reader.Value);
                            break;

                        case "showtooltips":
                            tree.ShowToolTips = this.GetBoolean(reader.Value);
                            break;

                        case listSortingAtt:
                            tree.Sorting = this.GetSortOrder(reader.Value);
                            break;

                        case "text":
                            tree.Text = reader.Value;
                            break;

                        case "usetheme":
                            tree.UseTheme = this.GetBoolean(reader.Value);
                            break;

                        case "visualstyle":
                            tree.VisualStyle = this.GetVisualStyle(reader.Value);
                            break;

                        case "wordwrap":
                            tree.WordWrap = this.GetBoolean(reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the whole document: the XML declaration, the TreeView element with its
        /// attributes, a TreeStyle block when IsTreeStyleChanged, and a Nodes block when the tree
        /// has root nodes. Inside TreeStyle the tree's own styles come first and the node-wide
        /// styles after, with the base class helpers writing the background process, check box,
        /// tooltip and scroll bar styles.
        /// </summary>
        private void WriteTreeView(TreeView tree, XmlTextWriter textWriter, bool closeOnEnd)
        {
            textWriter.WriteStartDocument();
            // The line break after the declaration and the tabs below only lay out the file.
            textWriter.WriteRaw("\r\n");
            textWriter.WriteStartElement("TreeView");
            this.SaveTreeViewAtt(tree, textWriter);
            if (this.IsTreeStyleChanged(tree))
            {
                textWriter.WriteRaw("\t");
                textWriter.WriteStartElement("TreeStyle");
                textWriter.WriteRaw("\r\n");
                this.SaveListBackProcessStyle(tree, textWriter);
                this.SaveListCheckBoxStyle(tree, textWriter);
                this.SaveTreeViewColorStyle(tree, textWriter);
                this.SaveTreeViewExpandBoxStyle(tree, textWriter);
                this.SaveTreeViewFormatStyle(tree, textWriter);
                this.SaveListToolTipStyle(tree, textWriter);
                // node null selects the tree-wide node styles; level 2 gives them the same two
                // tabs as the other TreeStyle children.
                this.SaveTreeNodeColorStyle(tree, null, textWriter, 2);
                this.SaveTreeNodeFormatStyle(tree, null, textWriter, 2);
                this.SaveListScrollBarStyle(tree, textWriter);
                textWriter.WriteRaw("\t");
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
            if (tree.Nodes.Count > 0)
            {
                textWriter.WriteRaw("\t");
                textWriter.WriteStartElement("Nodes");
                textWriter.WriteRaw("\r\n");
                // Root nodes start at level 2, one tab deeper than the Nodes element that holds
                // them.
                this.SaveNodes(tree, tree.Nodes, textWriter, 2);
                textWriter.WriteRaw("\t");
                textWriter.WriteFullEndElement();
                textWriter.WriteRaw("\r\n");
            }
            // This writes a separate </TreeView> end tag, because the raw line break written after
            // the attributes has already ended the start tag.
            textWriter.WriteEndElement();
            textWriter.WriteRaw("\r\n");
            // Flush pushes everything written to the underlying stream or file, so the output is
            // complete even when closeOnEnd is false and the writer is left open.
            textWriter.Flush();
            if (closeOnEnd)
            {
                textWriter.Close();
            }
        }
    }
}
