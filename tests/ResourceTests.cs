using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Xunit;
using VelmeTor.TreeView;

namespace Tests
{
    public class ResourceTests
    {
        static readonly System.Reflection.Assembly Lib = typeof(Resources).Assembly;

        [Fact]
        public void Resources_AllBitmapsLoad()
        {
            Bitmap[] all = { Resources.Check_Indeterminate_W6, Resources.Check_Normal_W6, Resources.Check_Selected_W6,
                Resources.item_vista_deselected, Resources.item_vista_hovered, Resources.item_vista_hoversel,
                Resources.item_vista_selected, Resources.Progress_W6, Resources.Progress_XP_Blue,
                Resources.Progress_XP_Olive, Resources.Progress_XP_Silver };
            Assert.All(all, Assert.NotNull);
            Assert.Equal(new Size(11, 11), Resources.Check_Normal_W6.Size);
        }

        [Theory]
        [InlineData("imgHeaderVista", 4)]
        [InlineData("imgHeaderXP", 7)]
        [InlineData("imgItem", 4)]
        public void ControlBase_ImageListsLoad(string name, int count)
        {
            var rm = new ResourceManager("VelmeTor.TreeView.ControlBase", Lib);
            var list = new ImageList { ImageStream = (ImageListStreamer)rm.GetObject(name + ".ImageStream") };
            Assert.Equal(count, list.Images.Count);
            Assert.Equal(new Size(16, 16), list.ImageSize);
        }

        [Fact]
        public void ToolItemCollectionEditorForm_ButtonImagesLoad()
        {
            var rm = new ResourceManager("VelmeTor.TreeView.Design.ToolItemCollectionEditorForm", Lib);
            foreach (string name in new[] { "btnRemove.Image", "btnMoveDown.Image", "btnMoveUp.Image" })
                Assert.IsAssignableFrom<Image>(rm.GetObject(name));
        }
    }
}
