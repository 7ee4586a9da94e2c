using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VelmeTor.TreeView.Tree;
using Xunit;
using ToolTip = VelmeTor.TreeView.Controls.ToolTip;
using TreeNode = VelmeTor.TreeView.Tree.TreeNode;
using TreeView = VelmeTor.TreeView.Tree.TreeView;

namespace Tests
{
    public class ToolTipTests
    {
        [Fact]
        public void TreeView_NodeToolTip_StaysUpWhileThePointerRestsOnTheNode()
        {
            var tree = new TreeView { Bounds = new Rectangle(5, 5, 200, 100) };
            tree.Nodes.Add(new TreeNode("Node") { ToolTip = "Tip" });
            using (var form = new Form { ClientSize = new Size(220, 120), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) })
            {
                form.Controls.Add(tree);
                form.Show();
                tree.Focus();
                TestSkin.Pump();
                var tip = (ToolTip)typeof(ListBase).GetField("itemToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
                // The real pointer rests on the node, so the X server reports where it goes.
                Cursor.Position = tree.ContentPanel.PointToScreen(Point.Round(tree.Nodes[0].Bounds.Location) + new Size(10, 5));
                for (int i = 0; i < 10 && !tip.Visible; i++) TestSkin.Pump();
                Assert.True(tip.Visible);
                // A tip under the pointer (Mono's cursor has no size) made the tree see a MouseLeave,
                // and a tip taking the focus left the tree without keys.
                TestSkin.Pump();
                Assert.True(tip.Visible);
                Assert.False(tip.Bounds.Contains(Cursor.Position));
                Assert.True(tree.ContainsFocus);
                tip.EndShow();
            }
        }
    }
}
