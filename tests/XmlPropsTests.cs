/*
 * Checks that XmlProps parses typed elements into tables read by TryGet methods with
 * case-insensitive names, whether the XML comes from a string, from TestSkin.Load, or from a file
 * narrowed by a dotted SectionPath.
 */
using System.Drawing;
using System.IO;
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
            // The name was written as CaptionTop, so this lookup shows keys match without regard
            // to case.
            Assert.True(props.TryGetInteger("captiontop", out int v));
            Assert.Equal(7, v);
        }

        [Fact]
        public void FileName_EveryElementKind_CaseInsensitiveKeys()
        {
            XmlProps p = TestSkin.Load("<PATH Name='Img' Value='/img/a.png/'/><Image name='Main' value='main.png'/>" +
                "<Button name='Btn' up='Cancel_Up.png' down='disabled.png' hover='main.png'/>" +
                "<Rect name='R' left='10' top='20' right='110' bottom='70'/><Size name='S' cx='3' cy='4'/>" +
                "<Point name='P' x='5' y='6'/><Color name='C' value='#ff0000'/><Font name='F' family='Arial' size='12' style1='bold'/>" +
                "<Integer name='Bad' value='x'/>");
            Assert.True(p.TryGetPath("IMG", out string path));
            // Leading and trailing slashes of the path value are dropped: '/img/a.png/' reads back
            // as img/a.png.
            Assert.Equal("img/a.png", path);
            Assert.True(p.TryGetImage("MAIN", out Image img));
            Assert.Equal(new Size(200, 150), img.Size);
            // The up file name keeps its case, as down and hover do.
            Assert.True(p.TryGetButton("btn", out XmlProps.tagButton btn));
            Assert.Equal(new Size(40, 24), btn.Up.Size);
            Assert.True(p.TryGetRect("r", out Rectangle r));
            // Right and bottom are edges, not sizes: width 110 - 10 = 100 and height 70 - 20 = 50.
            Assert.Equal(new Rectangle(10, 20, 100, 50), r);
            Assert.True(p.TryGetSize("s", out Size s));
            Assert.Equal(new Size(3, 4), s);
            Assert.True(p.TryGetPoint("p", out Point pt));
            Assert.Equal(new Point(5, 6), pt);
            Assert.True(p.TryGetColor("c", out Color c));
            Assert.Equal(Color.Red.ToArgb(), c.ToArgb());
            Assert.True(p.TryGetFont("f", out Font f));
            Assert.True(f.Bold);
            // A value that is not a number makes the lookup return false rather than throw.
            Assert.False(p.TryGetInteger("bad", out int bad));
        }

        [Fact]
        public void SectionPath_WalksDottedElementNames()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Root><Skin><Integer name='i' value='1'/></Skin><Other><Theme><Integer name='i' value='2'/></Theme></Other></Root>");
            XmlProps p = new XmlProps();
            p.BeginInit();
            p.FileName = file;
            // Element names in the path match regardless of case; the Integer named i under Skin
            // holds 1, but the path selects Root, Other, Theme, where it holds 2.
            p.SectionPath = "root.OTHER.theme";
            p.EndInit();
            Assert.True(p.TryGetInteger("I", out int i));
            Assert.Equal(2, i);
        }
    }
}
