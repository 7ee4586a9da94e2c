/*
 * xUnit tests for the VelmeTor tree view. Host builds a three-level tree in a shown form. The
 * tests then drive it the way user input would: they invoke protected On* handlers by reflection,
 * send key-downs through PreProcessMessage, and set Mono's X11 driver state so that
 * Control.MouseButtons and Control.ModifierKeys report what the tree expects. The tests cover
 * expanding and selecting, multi-selection, cancellable events, check boxes, hover selection,
 * label editing, searching, sorting, moving and drag-and-drop. Several steps wait with Pump so
 * that timer-driven behaviour has time to happen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VelmeTor.TreeView;
using VelmeTor.TreeView.Controls;
using VelmeTor.TreeView.Tree;
using Xunit;
using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
using TreeView = VelmeTor.TreeView.Tree.TreeView;

namespace Tests
{
    public class TreeViewTests
    {
        // A tree of three levels: "R0".."R2", each with "R0.0".."R0.1", each with one leaf.
        static TreeView Host(out Form form)
        {
            // Each root gets Key "k"+i and TagString "t"+i, which FindNode looks up later. Its
            // children are "Ri.j" and its leaves are "leafij", so R1's first leaf is "leaf10".
            var tree = new TreeView { Bounds = new Rectangle(5, 5, 200, 300) };
            for (int i = 0; i < 3; i++)
            {
                var root = new TreeNode("R" + i) { Key = "k" + i, TagString = "t" + i };
                for (int j = 0; j < 2; j++)
                    root.Nodes.Add(new TreeNode("R" + i + "." + j, new[] { new TreeNode("leaf" + i + j) }));
                tree.Nodes.Add(root);
            }
            // A manual position at the screen origin fixes where the tree sits on screen.
            form = new Form { ClientSize = new Size(220, 320), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            form.Controls.Add(tree);
            form.Show();
            // One round of message processing lets the form and tree finish showing before the
            // tests read node rectangles.
            Application.DoEvents();
            return tree;
        }

        // Mono's Control.MouseButtons reads the X11 driver's button state, which the tree checks.
        static readonly FieldInfo MouseState = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
            .GetField("MouseState", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);

        /// <summary>
        /// The handler is found by name and by the exact runtime type of e. A MouseEventArgs
        /// therefore selects OnMouseDown(MouseEventArgs), while a plain EventArgs selects handlers
        /// such as OnMouseLeave(EventArgs).
        /// </summary>
        static void Raise(Control c, string name, EventArgs e) =>
            c.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        // A left click at a point of the content panel (list coordinates less the scroll offset).
        static void Click(TreeView tree, PointF at)
        {
            // The same event arguments are used for the press and the release, so both land on the
            // same point. Coordinates are truncated to whole pixels.
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0);
            // The left button is reported held only while OnMouseDown runs and is cleared before
            // OnMouseUp, as in a real press and release.
            MouseState.SetValue(null, MouseButtons.Left);
            Raise(tree.ContentPanel, "OnMouseDown", e);
            MouseState.SetValue(null, MouseButtons.None);
            Raise(tree.ContentPanel, "OnMouseUp", e);
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the midpoint of a node rectangle, used as the click point.
        /// </summary>
        static PointF Centre(RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

        static void Key(Control c, Keys key)
        {
            // 0x100 is a key-down. PreProcessMessage sends it through the control's command-key
            // and input-key handling rather than its window procedure. Modifier bits such as
            // Keys.Shift stay in wParam.
            Message m = Message.Create(c.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
            c.PreProcessMessage(ref m);
            Application.DoEvents();
        }

        // Mono's Control.ModifierKeys reads the X11 keyboard's key state table.
        static void Shift(bool down)
        {
            var keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var table = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            // The high bit (0x80) of a key's entry marks it as down. The table is shared global
            // state, so every Shift(true) must be undone with Shift(false).
            table[(int)Keys.ShiftKey] = (byte)(down ? 0x80 : 0);
        }

        static void Pump(int ms)
        {
            // This keeps processing messages until the time is up, so timers the tree starts can
            // fire within the wait.
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
                Application.DoEvents();
        }

        [Fact]
        public void ClickExpandsAndSelects_KeysNavigate()
        {
            var tree = Host(out var form);
            using (form)
            {
                var events = new List<string>();
                tree.AfterExpand += (s, e) => events.Add("expand " + ((TreeNode)e.Object).Text);
                tree.AfterSelect += (s, e) => events.Add("select " + ((TreeNode)e.Object).Text);
                TreeNode r1 = tree.Nodes[1];

                // Clicking the expand button of R1 shows its two children, so R1.1 gets a text
                // rectangle that can be clicked.
                Click(tree, Centre(r1.ExpandButtonRect));
                Assert.True(r1.IsExpanded);
                PointF p = Centre(r1.Nodes[1].TextRect);
                Assert.Same(r1.Nodes[1], tree.GetNodeAt(Point.Round(p)));
                Click(tree, p);
                Assert.Same(r1.Nodes[1], tree.SelectedNode);
                Assert.Same(r1.Nodes[1], tree.FocusedNode);
                // Only the last two events are compared, and they must come in this order: expand
                // R1, then select R1.1.
                Assert.Equal(new[] { "expand R1", "select R1.1" }, events.GetRange(events.Count - 2, 2).ToArray());

                // R1.1 is collapsed, so the next visible row below it is R2, not R1.1's leaf.
                Key(tree, Keys.Down);
                Assert.Same(tree.Nodes[2], tree.SelectedNode);
                Key(tree, Keys.Right);
                Assert.True(tree.Nodes[2].IsExpanded);
                Key(tree, Keys.Left);
                Assert.False(tree.Nodes[2].IsExpanded);

                // ExpandAll reaches the second level as well, and CollapseAll folds the roots.
                tree.ExpandAll();
                Assert.True(tree.Nodes[0].Nodes[1].IsExpanded);
                tree.CollapseAll();
                Assert.False(tree.Nodes[1].IsExpanded);
            }
        }

        [Fact]
        public void MultiExtendedShiftDownExtendsTheSelection()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.SelectionMode = SelectionMode.MultiExtended;
                tree.ExpandAll();
                // After ExpandAll the rows run R0, R0.0, leaf00 and so on. The click anchors the
                // range at R0.
                Click(tree, Centre(tree.Nodes[0].TextRect));
                Shift(true);
                // Two Shift+Down presses extend the range over R0.0 and leaf00, giving three
                // selected nodes with focus on leaf00.
                Key(tree, Keys.Shift | Keys.Down);
                Key(tree, Keys.Shift | Keys.Down);
                Shift(false);
                Assert.Equal(3, tree.SelectedNodes.Count);
                Assert.Same(tree.Nodes[0].Nodes[0].Nodes[0], tree.FocusedNode);
            }
        }

        [Fact]
        public void CancelledBeforeSelect_KeepsTheSelection()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.SelectedNode = tree.Nodes[0];
                // The handler is added after R0 was selected, so only the click on R2 is vetoed.
                tree.BeforeSelect += (s, e) => e.Cancel = true;
                Click(tree, Centre(tree.Nodes[2].TextRect));
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                Assert.False(tree.Nodes[2].Selected);
            }
        }

        [Fact]
        public void CheckBoxClickChecksAndRaisesEvents()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.CheckBoxes = true;
                var events = new List<string>();
                tree.BeforeCheck += (s, e) => events.Add("before");
                tree.AfterCheck += (s, e) => events.Add("after " + ((TreeNode)e.Object).CheckState);
                // Each click toggles the node, and the tree's CheckedNodes list follows it. The
                // events show BeforeCheck coming before AfterCheck, and AfterCheck already seeing
                // the new state.
                Click(tree, Centre(tree.Nodes[1].CheckBoxRect));
                Assert.True(tree.Nodes[1].Checked);
                Assert.True(tree.CheckedNodes.Contains(tree.Nodes[1]));
                Click(tree, Centre(tree.Nodes[1].CheckBoxRect));
                Assert.Equal(0, tree.CheckedNodes.Count);
                Assert.Equal(new[] { "before", "after Checked", "before", "after Unchecked" }, events.ToArray());
            }
        }

        [Fact]
        public void ThreeStateCycle_UncheckedIndeterminateChecked()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.CheckBoxes = true;
                tree.CheckMode = CheckMode.ThreeState;
                TreeNode node = tree.Nodes[2];
                var states = new List<CheckState>();
                // In three-state mode one click moves Unchecked to Indeterminate, the next to
                // Checked, and the next back to Unchecked. After three clicks nothing is left
                // checked.
                for (int i = 0; i < 3; i++)
                {
                    Click(tree, Centre(node.CheckBoxRect));
                    states.Add(node.CheckState);
                }
                Assert.Equal(new[] { CheckState.Indeterminate, CheckState.Checked, CheckState.Unchecked }, states.ToArray());
                Assert.Equal(0, tree.CheckedNodes.Count);
            }
        }

        [Fact]
        public void CancelledBeforeCheck_LeavesTheNodeUnchecked()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.CheckBoxes = true;
                bool after = false;
                // A cancelled BeforeCheck leaves the state unchanged, keeps the node out of
                // CheckedNodes and stops AfterCheck from being raised.
                tree.BeforeCheck += (s, e) => e.Cancel = true;
                tree.AfterCheck += (s, e) => after = true;
                Click(tree, Centre(tree.Nodes[0].CheckBoxRect));
                Assert.False(tree.Nodes[0].Checked);
                Assert.Equal(0, tree.CheckedNodes.Count);
                Assert.False(after);
            }
        }

        [Fact]
        public void CancelledNodeAddingAndRemoving_LeaveTheNodesWhereTheyWere()
        {
            var tree = Host(out var form);
            using (form)
            {
                TreeNode r2 = tree.Nodes[2], child = tree.Nodes[1].Nodes[0];
                // With both events vetoed, neither adds nor removals take effect. Moving R2 under
                // R0 and moving R1's child to the root are both refused, and each node keeps its
                // parent.
                tree.NodeAdding += (s, e) => e.Cancel = true;
                tree.NodeRemoving += (s, e) => e.Cancel = true;
                tree.Nodes[0].Nodes.Add(r2);
                tree.Nodes.Add(child);
                r2.Remove();
                child.Remove();
                // The counts are the roots, R0's children and R1's children, all unchanged from
                // Host.
                Assert.Equal(new[] { 3, 2, 2 }, new[] { tree.Nodes.Count, tree.Nodes[0].Nodes.Count, tree.Nodes[1].Nodes.Count });
                Assert.Same(r2, tree.Nodes[2]);
                Assert.Same(tree.Nodes[1], child.Parent);
            }
        }

        [Fact]
        public void NodesAddedAndRemoved_KeepTheirCheckState_AndLeaveTheOldTree()
        {
            // Outside a tree: the constructor's children and a clone keep their check state.
            var leaf = new TreeNode("leaf") { CheckState = CheckState.Checked };
            // Passing children to the constructor keeps their check state, and Clone copies it as
            // well.
            var parent = new TreeNode("parent", new[] { leaf });
            Assert.Equal(CheckState.Checked, leaf.CheckState);
            Assert.Equal(CheckState.Checked, ((TreeNode)parent.Clone()).Nodes[0].CheckState);
            var other = new TreeNode("other");
            // A node has a single parent, so adding leaf to other takes it out of parent's Nodes.
            other.Nodes.Add(leaf);
            Assert.Equal(0, parent.Nodes.Count);
            // Removing a node clears its Parent.
            other.Nodes.Remove(leaf);
            Assert.Null(leaf.Parent);

            // A subtree taken out of a tree no longer reports or changes that tree.
            var tree = Host(out var form);
            using (form)
            {
                tree.CheckBoxes = true;
                TreeNode branch = tree.Nodes[0].Nodes[0], grandchild = branch.Nodes[0];
                Assert.Same(tree, grandchild.TreeView);
                // Removing a branch clears TreeView for the branch and for every node below it.
                tree.Nodes[0].Nodes.Remove(branch);
                Assert.Null(branch.TreeView);
                Assert.Null(grandchild.TreeView);
                // Checking a node of the detached branch does not add it to the old tree's
                // CheckedNodes.
                grandchild.Checked = true;
                Assert.Equal(0, tree.CheckedNodes.Count);
            }
        }

        [Fact]
        public void NodeControlReplaced_TheOldControlLeavesTheNode()
        {
            var node = new TreeNode("n");
            var first = new TextBox();
            var second = new TextBox();
            node.Control = first;
            // Setting Control again replaces the node's control: only the newest one is kept in
            // node.Controls.
            node.Control = second;
            Assert.False(node.Controls.Contains(first));
            Assert.True(node.Controls.Contains(second));
        }

        [Fact]
        public void HoverSelection_PointerLeavesBeforeTheDelay_KeepsTheSelection()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.HoverSelection = true;
                tree.SelectedNode = tree.Nodes[0];
                Rectangle b = tree.Nodes[2].Bounds;
                // The move goes over the middle of R2's row and is raised on the tree itself, not
                // on the content panel.
                Raise(tree, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, b.X + 5, b.Y + b.Height / 2, 0));
                Raise(tree, "OnMouseLeave", EventArgs.Empty);
                // The 1300 ms wait gives a pending hover timer time to fire. The pointer left
                // first, so R0 must remain selected.
                Pump(1300);
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
            }
        }

        [Fact]
        public void ClassicTheme_DisabledNodeTextIsDrawn()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.UseTheme = true;
                tree.VisualStyle = VelmeTor.TreeView.Style.VisualStyle.Classic;
                tree.Nodes[1].Enabled = false;
                Pump(200);
                RectangleF text = tree.Nodes[1].TextRect;
                // The text rectangle is rounded at its corner and truncated in size to a
                // whole-pixel screen area.
                Rectangle area = new Rectangle(Point.Round(text.Location), new Size((int)text.Width, (int)text.Height));
                // The pixels are read from the screen because the text is painted on the panel.
                // Any pixel darker than 0.9 shows the disabled text was actually drawn.
                Assert.True(TestSkin.DarkPixelsOnScreen(tree.ContentPanel, area, 0.9f) > 0);
            }
        }

        [Fact]
        public void ClickOnSelectedNodeEdits_ReturnCommits_EscapeCancels()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.LabelEdit = true;
                var events = new List<string>();
                tree.BeforeLabelEdit += (s, e) => events.Add("before " + ((ObjectEditEventArgs)e).Label);
                tree.AfterLabelEdit += (s, e) => events.Add("after " + ((ObjectEditEventArgs)e).Label);
                TreeNode node = tree.Nodes[1];
                LabelEditControl editor = null;
                // The editor is the last LabelEditControl among the panel's children. The ?? keeps
                // an earlier match when a later child is some other control.
                foreach (Control c in tree.ContentPanel.Controls)
                    editor = c as LabelEditControl ?? editor;

                // The first click selects R1, and a second click on the already selected node
                // starts editing. Pump(800) waits for the editor to appear.
                Click(tree, Centre(node.TextRect));
                Click(tree, Centre(node.TextRect));
                Pump(800);
                Assert.True(editor.Visible);
                editor.Content.Text = "renamed";
                // Return commits the typed text to the node and hides the editor.
                Key(editor.Content, Keys.Return);
                Assert.False(editor.Visible);
                Assert.Equal("renamed", node.Text);

                node.BeginEdit();
                editor.Content.Text = "dropped";
                // Escape leaves the text as "renamed", yet AfterLabelEdit is still raised and its
                // Label carries the discarded "dropped".
                Key(editor.Content, Keys.Escape);
                Assert.Equal("renamed", node.Text);
                Assert.Equal(new[] { "before R1", "after renamed", "before renamed", "after dropped" }, events.ToArray());
            }
        }

        [Fact]
        public void AfterLabelEdit_OnlyWhileEditing_OnceForTheEditedNode()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.LabelEdit = true;
                var events = new List<string>();
                // The event's Object is the edited node. A null Object would be recorded as
                // "null".
                tree.AfterLabelEdit += (s, e) => events.Add(((TreeNode)e.Object)?.Text ?? "null");
                void ScrollBarClick()
                {
                    foreach (Control c in tree.Controls)
                        if (c is VelmeTor.TreeView.Controls.ScrollBar)
                            Raise(c, "OnClick", EventArgs.Empty);
                }

                // No edit is active here, so this scroll-bar click raises no AfterLabelEdit.
                ScrollBarClick();
                tree.Nodes[0].BeginEdit();
                // During R0's edit, the scroll-bar click ends it and raises the event once, for
                // R0.
                ScrollBarClick();
                tree.Nodes[1].BeginEdit();
                // Clicking R2 while R1 is being edited ends that edit and raises the event once,
                // for R1.
                Click(tree, Centre(tree.Nodes[2].TextRect));
                Assert.Equal(new[] { "R0", "R1" }, events.ToArray());
            }
        }

        [Fact]
        public void FindNodeByKeyPathAndTag()
        {
            var tree = Host(out var form);
            using (form)
            {
                Assert.Same(tree.Nodes[1], tree.FindNode("k1", ListSearchCriteria.byKey));
                // A path joins node texts with the tree's PathSeparator. "R2" then "R2.1" finds
                // R2's second child, while an unknown last part gives null.
                Assert.Same(tree.Nodes[2].Nodes[1], tree.FindNode("R2" + tree.PathSeparator + "R2.1", ListSearchCriteria.byPath));
                Assert.Same(tree.Nodes[0], tree.FindNode("t0", ListSearchCriteria.byTagString));
                Assert.Null(tree.FindNode("R2" + tree.PathSeparator + "R9", ListSearchCriteria.byPath));
                // The default search ignores case and does not need the whole text: "LEAF1" finds
                // "leaf10", the first of "leaf10" and "leaf11" in tree order.
                Assert.Same(tree.Nodes[1].Nodes[0].Nodes[0], tree.FindNode("LEAF1"));
            }
        }

        [Fact]
        public void SortByIntegerSortTag()
        {
            var tree = Host(out var form);
            using (form)
            {
                // R0, R1 and R2 get 5, 1 and 3. Descending integer order is then R0(5), R2(3),
                // R1(1), and ascending is R1, R2, R0.
                int[] tags = { 5, 1, 3 };
                for (int i = 0; i < 3; i++)
                    tree.Nodes[i].SortTag = tags[i];
                tree.ComparerObjectType = ComparerObjectType.Integer;
                // Setting Sorting reorders the nodes at once, without any further call.
                tree.Sorting = SortOrder.Descending;
                Assert.Equal(new[] { "R0", "R2", "R1" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text });
                tree.Sorting = SortOrder.Ascending;
                Assert.Equal(new[] { "R1", "R2", "R0" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text });
            }
        }

        [Fact]
        public void TypeAheadSelectsTheFirstMatch()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.KeySearchMode = KeySearchMode.Partial;
                Click(tree, Centre(tree.Nodes[0].TextRect));
                // The keys type "leaf2". Partial mode selects the first node whose text begins
                // with that, leaf20, even though it sits under collapsed nodes.
                Key(tree, Keys.L);
                Key(tree, Keys.E);
                Key(tree, Keys.A);
                Key(tree, Keys.F);
                Key(tree, Keys.D2);
                // The wait lets the search finish before the selection is checked.
                Pump(900);
                Assert.Same(tree.Nodes[2].Nodes[0].Nodes[0], tree.SelectedNode);
            }
        }

        [Fact]
        public void TypeAheadFullMatchesTheWholeText()
        {
            var tree = Host(out var form);
            using (form)
            {
                tree.KeySearchMode = KeySearchMode.Full;
                // With the renamed leaf20, typing "leaf1" matches "leaf10" and "leaf11" only by
                // prefix. Full mode skips them and selects the node whose whole text is "leaf1".
                tree.Nodes[2].Nodes[0].Nodes[0].Text = "leaf1";
                Click(tree, Centre(tree.Nodes[0].TextRect));
                foreach (Keys key in new[] { Keys.L, Keys.E, Keys.A, Keys.F, Keys.D1 })
                    Key(tree, key);
                Pump(900);
                Assert.Same(tree.Nodes[2].Nodes[0].Nodes[0], tree.SelectedNode);
            }
        }

        [Fact]
        public void MoveInEachDirection()
        {
            var tree = Host(out var form);
            using (form)
            {
                TreeNode r0 = tree.Nodes[0], r1 = tree.Nodes[1], r2 = tree.Nodes[2];
                // Starting from [R0, R1, R2], the moves give [R2, R0, R1] after Top, [R0, R2, R1]
                // after Down, [R0, R1, R2] after Bottom, and [R0, R2, R1] after Up.
                r2.Move(TreeNodeMoveDirection.Top);
                Assert.Same(r2, tree.Nodes[0]);
                r2.Move(TreeNodeMoveDirection.Down);
                Assert.Same(r2, tree.Nodes[1]);
                r2.Move(TreeNodeMoveDirection.Bottom);
                r2.Move(TreeNodeMoveDirection.Up);
                Assert.Equal(new[] { r0, r2, r1 }, new[] { tree.Nodes[0], tree.Nodes[1], tree.Nodes[2] });
                // Right makes the node the last child of its previous sibling. Left puts it back
                // at its old parent's level, just after that parent.
                r2.Move(TreeNodeMoveDirection.Right);
                Assert.Same(r0, r2.Parent);
                Assert.Same(r2, r0.LastNode);
                r2.Move(TreeNodeMoveDirection.Left);
                Assert.Null(r2.Parent);
                Assert.Same(r2, tree.Nodes[1]);
            }
        }

        [Fact]
        public void MoveAtTheFirstAndLastPosition_KeepsTheOrder()
        {
            var tree = Host(out var form);
            using (form)
            {
                TreeNode first = tree.Nodes[0], last = tree.Nodes[2];
                // At the first position Up has nowhere to go, Left finds no parent and Right finds
                // no previous sibling. Down at the last position likewise does nothing.
                first.Move(TreeNodeMoveDirection.Up);
                first.Move(TreeNodeMoveDirection.Left);
                first.Move(TreeNodeMoveDirection.Right);
                last.Move(TreeNodeMoveDirection.Down);
                Assert.Same(first, tree.Nodes[0]);
                Assert.Same(last, tree.Nodes[2]);
                Assert.Equal(3, tree.Nodes.Count);
            }
        }

        // The drop lands where the pointer is: DragEventArgs carry screen coordinates and the tree
        // looks up the target control under Control.MousePosition.
        static void Drop(TreeView target, TreeNode node, PointF at)
        {
            Point screen = target.ContentPanel.PointToScreen(Point.Round(at));
            // The pointer is moved to the drop point before the events are raised.
            Cursor.Position = screen;
            Application.DoEvents();
            // The data is the node itself. Move and Copy are both allowed and Move is proposed.
            var e = new DragEventArgs(new DataObject(node), 0, screen.X, screen.Y, DragDropEffects.Move | DragDropEffects.Copy, DragDropEffects.Move);
            Raise(target.ContentPanel, "OnDragEnter", e);
            Raise(target.ContentPanel, "OnDragOver", e);
            // After DragOver the tree must accept the drop as a move before DragDrop is raised.
            Assert.Equal(DragDropEffects.Move, e.Effect);
            Raise(target.ContentPanel, "OnDragDrop", e);
        }

        [Fact]
        public void DropReordersAndMovesBetweenTrees()
        {
            var tree = Host(out var form);
            using (form)
            {
                // The second tree also accepts predefined drops and reordering, and sits at x=300
                // beside the first form.
                var other = new TreeView { Bounds = new Rectangle(5, 5, 200, 300), AllowDrop = true, DragDropMode = DragDropMode.Predefined, DragDropReorder = true };
                other.Nodes.Add(new TreeNode("O0"));
                var otherForm = new Form { ClientSize = new Size(220, 320), StartPosition = FormStartPosition.Manual, Location = new Point(300, 0) };
                otherForm.Controls.Add(other);
                otherForm.Show();
                tree.AllowDrop = true;
                tree.DragDropMode = DragDropMode.Predefined;
                tree.DragDropReorder = true;
                TreeNode r0 = tree.Nodes[0], r2 = tree.Nodes[2];

                // The top edge of R0 inserts before it; the middle of R2 makes the node its child.
                Drop(tree, r2, new PointF(r0.TextRect.X + 2, r0.Bounds.Y + 1));
                Assert.Same(r2, tree.Nodes[0]);
                // The middle of R2's text makes R0 a child of R2.
                Drop(tree, r0, Centre(r2.TextRect));
                Assert.Same(r2, r0.Parent);

                // A point just above O0's bottom edge in the other tree inserts after O0. R2 moves
                // across together with R0 under it, leaving R1 as the first tree's only root.
                Drop(other, r2, new PointF(other.Nodes[0].TextRect.X + 2, other.Nodes[0].Bounds.Bottom - 1));
                otherForm.Dispose();
                Assert.Same(other, r2.TreeView);
                Assert.Single(tree.Nodes);
                Assert.Equal(new[] { "O0", "R2" }, new[] { other.Nodes[0].Text, other.Nodes[1].Text });
            }
        }
    }
}
