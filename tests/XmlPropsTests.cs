using System.Drawing;
using Xunit;
using XmlUtils;

namespace Tests
{
    public class XmlPropsTests
    {
        [Fact]
        public void LoadFromString_FillsTypedTables()
        {
            var props = new XmlProps();
            props.LoadFromString("<System><Skin><Integer name='CaptionTop' value='7'/></Skin></System>");
            Assert.True(props.TryGetInteger("captiontop", out int v));
            Assert.Equal(7, v);
        }
    }
}
