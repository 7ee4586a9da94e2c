/*
 * Reads an XML document from a file or a string, walks down to a section named by a dot-separated
 * path, and turns that section's child elements into typed lookup tables of paths, images, button
 * image sets, rectangles, sizes, colors, integers, fonts and points, each keyed by a lower-cased
 * name. Setting FileName or SectionPath, or calling EndInit, runs ParseFile, which loads the file
 * and hands its directory to ParseXml. LoadFromString runs ParseXml with an empty directory
 * instead. Every parse clears all nine tables and refills them, and the TryGet methods only read
 * them. Outside design mode, load, syntax and missing-section errors show a message box and end
 * the application.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.IO;
using System.Drawing;

namespace XmlUtils
{
    /// <summary>
    /// A designer-hostable component; ISupportInitialize lets the designer set both properties
    /// before any parse runs.
    /// </summary>
    public class XmlProps : Component , ISupportInitialize
    {
        /// <summary>
        /// Thrown inside ParseXml when a segment of SectionPath has no matching child element, and
        /// caught at the end of that method; it carries only the default message.
        /// </summary>
        private class SectionException : Exception
        {
            public SectionException()
                : base()
            {
            }
        }
        /// <summary>
        /// An empty or whitespace-only name makes ParseFile return without loading anything.
        /// </summary>
        private string m_Filename = "";
        /// <summary>
        /// Dot-separated element names matched case-insensitively from the document root, so the
        /// default needs a root element System with a child Skin.
        /// </summary>
        private string m_SectionPath = "System.Skin";
        /// <summary>
        /// True between BeginInit and EndInit; while set, the property setters store values without
        /// parsing.
        /// </summary>
        private bool m_Initializing = false;

        /// <summary>
        /// Each table maps a trimmed, lower-cased name to a parsed value; a later element with the
        /// same name overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string>          m_Paths    = new Dictionary<string, string>();
        private Dictionary<string, Image>           m_Images   = new Dictionary<string, Image>();
        private Dictionary<string, Rectangle>       m_Rects    = new Dictionary<string, Rectangle>();
        private Dictionary<string, Size>            m_Sizes    = new Dictionary<string, Size>();
        private Dictionary<string, Color>           m_Colors   = new Dictionary<string, Color>();
        private Dictionary<string, int>             m_Integers = new Dictionary<string, int>();
        private Dictionary<string, Font>            m_Fonts    = new Dictionary<string, Font>();
        private Dictionary<string, Point>           m_Points   = new Dictionary<string, Point>();
        private Dictionary<string, tagButton>       m_Buttons  = new Dictionary<string, tagButton>();
        
        /// <summary>
        /// With no resolver, external resources the document refers to, such as DTDs, are not
        /// fetched while loading.
        /// </summary>
        private XmlDocument m_Properties = new XmlDocument() { XmlResolver = null };

        public XmlProps(): base()
        {
        }

        [Category("Behavior")]
        [Description("Gets or sets the name of xml file")]
        public string FileName
        {
            get { return m_Filename; }
            // Outside initialization each assignment reparses at once, so setting FileName and
            // then SectionPath in code loads the file twice.
            set
            {
                m_Filename = value;
                if (!m_Initializing)
                    this.ParseFile();
            }
        }

        [Category("Behavior")]
        [Description("Gets or sets the path of section")]
        public string SectionPath
        {
            get { return m_SectionPath; }
            // A new section path needs the file loaded again because ParseXml reads only the
            // chosen section's children.
            set
            {
                m_SectionPath = value;
                if (!m_Initializing)
                    this.ParseFile();
            }
        }

        #region ISupportInitialize Members
        /// <summary>
        /// Call before setting FileName and SectionPath together, so that EndInit parses once with
        /// both values in place.
        /// </summary>
        public void BeginInit()
        {
            m_Initializing = true;
        }

        /// <summary>
        /// Clears the flag first, because ParseFile itself does not check it, and then performs the
        /// single deferred parse.
        /// </summary>
        public void EndInit()
        {
            m_Initializing = false;
            this.ParseFile();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Lookups lower-case the requested name to match the stored keys but do not trim it; a
        /// null name throws when ToLower is called on it.
        /// </summary>
        public bool TryGetPath(string PathName, out string Value)
        {
            return m_Paths.TryGetValue(PathName.ToLower(), out Value);
        }
        public bool TryGetImage(string ImageName, out Image Value)
        {
            return m_Images.TryGetValue(ImageName.ToLower(), out Value);
        }
        public bool TryGetButton(string ButtonName, out tagButton Value)
        {
            return m_Buttons.TryGetValue(ButtonName.ToLower(), out Value);
        }
        public bool TryGetRect(string RectName, out Rectangle Value)
        {
            return m_Rects.TryGetValue(RectName.ToLower(), out Value);
        }
        public bool TryGetColor(string ColName, out Color Value)
        {
            return m_Colors.TryGetValue(ColName.ToLower(), out Value);
        }
        public bool TryGetSize(string SizeName, out Size Value)
        {
            return m_Sizes.TryGetValue(SizeName.ToLower(), out Value);
        }
        public bool TryGetInteger(string Name, out int Value)
        {
            return m_Integers.TryGetValue(Name.ToLower(), out Value);
        }
        public bool TryGetFont(string Name, out Font Value)
        {
            return m_Fonts.TryGetValue(Name.ToLower(), out Value);
        }
        public bool TryGetPoint(string Name, out Point Value)
        {
            return m_Points.TryGetValue(Name.ToLower(), out Value);
        }
        /// <summary>
        /// Returns a live view of the integer table's keys, so its contents follow the next parse
        /// and enumerating it while a parse runs throws.
        /// </summary>
        public Dictionary<string, int>.KeyCollection GetIntegerNames()
        {
            return m_Integers.Keys;
        }

        /// <summary>
        /// Parses XML text directly; OnParseFileEnd is not raised on this path.
        /// </summary>
        public void LoadFromString(string XmlString)
        {
            try
            {
                m_Properties.LoadXml(XmlString);
                // An empty base directory makes Path.Combine return each image path unchanged, so
                // those paths resolve against the process's current directory.
                this.ParseXml("");
            }
            catch (XmlException ex)
            {
                // In design mode the syntax error is swallowed, so the designer keeps running and
                // the tables keep their previous contents.
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Ошибка при разборе синтаксиса строки xml!");
                    System.Windows.Forms.Application.Exit();
                }
            }
        }
        #endregion

        /// <summary>
        /// Raised after the file has loaded and ParseXml has returned. ParseXml handles a missing
        /// section itself, so the event fires in that case too.
        /// </summary>
        public event EventHandler OnParseFileEnd;
        private void ParseFile()
        {
            // Guards the designer and initial state, where the file name is still empty.
            if (this.m_Filename.Trim() == "")
                return;

            // Resolves the file name against the current directory and keeps only its folder,
            // which ParseXml uses as the base for relative image paths.
            string path = Path.GetFullPath(this.m_Filename);
            path = Path.GetDirectoryName(path);
            try
            {
                // A load failure throws before ParseXml runs, so the tables keep the values from
                // the last successful parse.
                m_Properties.Load(this.m_Filename);
                this.ParseXml(path);
                if (OnParseFileEnd != null)
                    OnParseFileEnd(this, new EventArgs());
            }
            catch (XmlException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Ошибка при разборе синтаксиса:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (PathTooLongException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Путь слишком длинный:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Директория не найдена:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (FileNotFoundException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Файл не найден:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (IOException ex)
            {
                // Covers I/O errors other than the file, directory and path-length cases above;
                // those types derive from IOException and have to be caught before it to be
                // reached.
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Ошибка ввода-вывода:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (NotSupportedException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Неправильное имя файла:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
            catch (System.Security.SecurityException ex)
            {
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Недостаточно прав доступа для чтения файла:" + m_Filename);
                    System.Windows.Forms.Application.Exit();
                }
            }
        }

        /// <summary>
        /// FullPath is the base directory for image files; an empty string leaves relative image
        /// paths as they are.
        /// </summary>
        private void ParseXml(string FullPath)
        {
            // Every table is emptied before anything is read, so a missing section or an empty
            // document leaves all lookups failing.
            m_Buttons.Clear();
            m_Paths.Clear();
            m_Rects.Clear();
            m_Sizes.Clear();
            m_Images.Clear();
            m_Fonts.Clear();
            m_Colors.Clear();
            m_Integers.Clear();
            m_Points.Clear();

            try
            {
                if (m_Properties.HasChildNodes)
                {
                    // The section path is split on dots and one level is descended per segment.
                    // For example, "System.Skin" first picks the first child of the document named
                    // System, then the first child of that node named Skin.
                    string sectionpath = m_SectionPath;
                    string[] secpath = sectionpath.Split('.');
                    XmlNode node = m_Properties;
                    foreach (string part in secpath)
                    {
                        XmlNode oldnode = node;
                        // The document's own child nodes include the XML declaration and comments,
                        // but their names begin with "#" or are "xml", so they match only a
                        // segment spelled the same way.
                        foreach (XmlNode n in node.ChildNodes)
                        {
                            if (n.Name.ToLower() == part.ToLower())
                            {
                                node = n;
                                break;
                            }
                        }
                        // The node is unchanged only when no child matched, which aborts parsing.
                        // An empty SectionPath produces a single empty segment that matches no
                        // child.
                        if (node == oldnode)
                            throw (new SectionException());
                    }
                    // Image and button file paths are collected first and loaded only after every
                    // element has been read, into these local tables keyed by name.
                    Dictionary<string, string> images = new Dictionary<string, string>();
                    Dictionary<string, tagButtonHelper> buttons = new Dictionary<string, tagButtonHelper>();

                    // Only direct children of the section are read; unknown element names and
                    // nested elements are ignored.
                    foreach (XmlNode n in node.ChildNodes)
                    {
                        if (n.Name.ToLower() == "path")
                        {
                            string pathname = "";
                            string pathvalue = "";
                            // Attribute names are compared case-insensitively; for names that
                            // differ only in case, the last one wins.
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    pathname = a.Value.ToLower();
                                else if (a.Name.ToLower() == "value")
                                    pathvalue = a.Value;
                            }
                            pathname = pathname.Trim();
                            pathvalue = pathvalue.Trim();
                            // A path entry needs only a name; an empty value is still stored.
                            if (pathname != "")
                            {
                                // Slashes are stripped from both ends, so "/img/a.png/" becomes
                                // "img/a.png". Without this, a leading slash would make
                                // Path.Combine treat the value as rooted.
                                pathvalue = pathvalue.Trim('/');
                                pathvalue = pathvalue.Trim('\\');
                                pathvalue = pathvalue.Trim();
                                m_Paths[pathname] = pathvalue;
                            }
                        }
                        else if (n.Name.ToLower() == "image")
                        {
                            string imgname = "";
                            string imgpath = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    imgname = a.Value.ToLower();
                                else if (a.Name.ToLower() == "value")
                                    imgpath = a.Value;
                            }
                            imgname = imgname.Trim();
                            imgpath = imgpath.Trim();
                            // Unlike path entries, an image entry needs both a name and a file
                            // path.
                            if (imgname != "" && imgpath != "")
                            {
                                imgpath = imgpath.Trim('/');
                                imgpath = imgpath.Trim('\\');
                                imgpath = imgpath.Trim();
                                images[imgname] = imgpath;
                            }
                        }
                        else if (n.Name.ToLower() == "button")
                        {
                            string name = "";
                            string up = "";
                            string down = "";
                            string hover = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "up")
                                    up = a.Value;
                                else if (a.Name.ToLower() == "down")
                                    down = a.Value;
                                else if (a.Name.ToLower() == "hover")
                                    hover = a.Value;
                            }
                            name = name.Trim();
                            up = up.Trim();
                            down = down.Trim();
                            hover = hover.Trim();
                            // A button is kept only if it has a name and all three image paths; if
                            // any one is empty, the button is dropped.
                            if (name != "" && up != "" && down != "" && hover != "")
                            {
                                up = up.Trim('/');
                                up = up.Trim('\\');
                                up = up.Trim();

                                down = down.Trim('/');
                                down = down.Trim('\\');
                                down = down.Trim();
                                hover = hover.Trim('/');
                                hover = hover.Trim('\\');
                                hover = hover.Trim();

                                tagButtonHelper bh;
                                bh.Up = up;
                                bh.Down = down;
                                bh.Hover = hover;
                                buttons[name] = bh;
                            }
                        }
                        else if (n.Name.ToLower() == "rect")
                        {
                            string name = "";
                            string left = "";
                            string top = "";
                            string right = "";
                            string bottom = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "left")
                                    left = a.Value.ToLower();
                                else if (a.Name.ToLower() == "top")
                                    top = a.Value.ToLower();
                                else if (a.Name.ToLower() == "right")
                                    right = a.Value;
                                else if (a.Name.ToLower() == "bottom")
                                    bottom = a.Value;
                            }
                            name = name.Trim();
                            left = left.Trim();
                            top = top.Trim();
                            right = right.Trim();
                            bottom = bottom.Trim();
                            // Only the name is checked here; an empty or non-numeric coordinate
                            // makes Convert.ToInt32 throw, and the catch drops the rectangle.
                            if (name != "")
                            {
                                try
                                {
                                    Rectangle r = new Rectangle();
                                    r.X = Convert.ToInt32(left);
                                    r.Y = Convert.ToInt32(top);
                                    int r2 = Convert.ToInt32(right);
                                    int b2 = Convert.ToInt32(bottom);
                                    // Right and bottom are edges, not sizes: left=10, top=20,
                                    // right=110, bottom=70 gives X=10, Y=20, Width=100, Height=50.
                                    // No check is made, so right below left gives a negative
                                    // width.
                                    r.Width = r2 - r.X;
                                    r.Height = b2 - r.Y;
                                    m_Rects[name] = r;
                                }
                                catch { }
                            }
                        }
                        else if (n.Name.ToLower() == "size")
                        {
                            string name = "";
                            string cx = "";
                            string cy = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "cx")
                                    cx = a.Value.ToLower();
                                else if (a.Name.ToLower() == "cy")
                                    cy = a.Value.ToLower();
                            }
                            name = name.Trim();
                            cx = cx.Trim();
                            cy = cy.Trim();
                            // Non-numeric or out-of-range values make Convert.ToInt32 throw, and
                            // the entry is skipped without any message.
                            if (name != "" && cx != "" && cy != "")
                            {
                                try
                                {
                                    Size s = new Size();
                                    s.Width = Convert.ToInt32(cx);
                                    s.Height = Convert.ToInt32(cy);
                                    m_Sizes[name] = s;
                                }
                                catch { }
                            }
                        }
                        else if (n.Name.ToLower() == "integer")
                        {
                            string name = "";
                            string val = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "value")
                                    val = a.Value.ToLower();
                            }
                            name = name.Trim();
                            val = val.Trim();
                            if (name != "" && val != "")
                            {
                                try
                                {
                                    // A value outside the Int32 range throws OverflowException,
                                    // which the empty catch swallows, so the name is simply
                                    // absent.
                                    int i = Convert.ToInt32(val);
                                    m_Integers[name] = i;
                                }
                                catch { }
                            }
                        }
                        else if (n.Name.ToLower() == "point")
                        {
                            string name = "";
                            string x = "";
                            string y = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "x")
                                    x = a.Value;
                                else if (a.Name.ToLower() == "y")
                                    y = a.Value;
                            }
                            name = name.Trim();
                            x = x.Trim();
                            y = y.Trim();
                            if (name != "" && x != "" && y != "")
                            {
                                try
                                {
                                    Point p = new Point();
                                    p.X = Convert.ToInt32(x);
                                    p.Y = Convert.ToInt32(y);
                                    m_Points[name] = p;
                                }
                                catch { }
                            }
                        }
                        else if (n.Name.ToLower() == "color")
                        {
                            string name = "";
                            string val = "";
                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "value")
                                    val = a.Value.ToLower();
                            }
                            name = name.Trim();
                            val = val.Trim();
                            if (name != "" && val != "")
                            {
                                try
                                {
                                    // ColorTranslator.FromHtml accepts forms such as "#ff0000" or
                                    // a known color name, and the value was lower-cased above.
                                    // Unparseable text throws and the color is skipped.
                                    Color c = ColorTranslator.FromHtml( val );
                                    m_Colors[name] = c;
                                }
                                catch { }
                            }
                        }
                        else if (n.Name.ToLower() == "font")
                        {
                            string name = "";
                            string family = "";
                            string size = "";
                            string style = "";

                            foreach (XmlNode a in n.Attributes)
                            {
                                if (a.Name.ToLower() == "name")
                                    name = a.Value.ToLower();
                                else if (a.Name.ToLower() == "family")
                                    family = a.Value;
                                else if (a.Name.ToLower() == "size")
                                    size = a.Value;
                                else if (a.Name.ToLower() == "style1")
                                    style = a.Value.ToLower();
                            }
                            name = name.Trim();
                            style = style.Trim();
                            // Size is not checked here; an empty size makes Convert.ToSingle throw
                            // and drops the font.
                            if (name != "" && family != "")
                            {
                                try
                                {
                                    // Only one style is applied, read from the attribute named
                                    // style1. Any other text, or no attribute, leaves the font
                                    // regular.
                                    FontStyle fontstyle = FontStyle.Regular;
                                    if (style == "bold")
                                        fontstyle |= FontStyle.Bold;
                                    else if (style == "underline")
                                        fontstyle |= FontStyle.Underline;
                                    else if (style == "strikeout")
                                        fontstyle |= FontStyle.Strikeout;
                                    else if (style == "italic")
                                        fontstyle |= FontStyle.Italic;

                                    // Convert.ToSingle uses the current culture, so the decimal
                                    // separator expected in the size depends on the machine's
                                    // settings.
                                    float f = Convert.ToSingle(size);
                                    // The size is taken in pixels rather than points. A family the
                                    // system does not have is handled by the Font constructor, not
                                    // by this code.
                                    Font fnt = new Font(family, f, fontstyle, GraphicsUnit.Pixel);
                                    m_Fonts[name] = fnt;
                                }
                                catch { }
                            }
                        }
                    }
                    try
                    {
                        // Each image path is combined with the base directory. A file that is
                        // missing or not a valid image is skipped by the inner catch, and the name
                        // stays absent.
                        foreach (KeyValuePair<string, string> pair in images)
                        {
                            try
                            {
                                // Path.Combine can throw ArgumentException for invalid path
                                // characters, which the surrounding catch logs before moving to
                                // the next entry.
                                string fname = Path.Combine(FullPath, pair.Value);
                                try
                                {
                                    Image img = Image.FromFile(fname);
                                    m_Images[pair.Key] = img;                                
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                            catch (ArgumentException ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                        // All three button images must load. The first failure logs its message
                        // and skips the whole button, so m_Buttons never holds a partly filled
                        // entry.
                        foreach (KeyValuePair<string, tagButtonHelper> pair in buttons)
                        {
                            try
                            {
                                string fname = Path.Combine(FullPath, pair.Value.Up);
                                string dname = Path.Combine(FullPath, pair.Value.Down);
                                string hname = Path.Combine(FullPath, pair.Value.Hover);
                                try
                                {
                                    tagButton tmp;
                                    tmp.Up = Image.FromFile(fname);
                                    tmp.Down = Image.FromFile(dname);
                                    tmp.Hover = Image.FromFile(hname);
                                    m_Buttons[pair.Key] = tmp;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                    continue;
                                }
                            }
                            catch (ArgumentException ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (SectionException ex)
            {
                // Reached when a section segment is missing; all tables were already cleared. In
                // design mode it is ignored silently.
                if (!this.DesignMode)
                {
                    Console.WriteLine(ex.Message);
                    System.Windows.Forms.MessageBox.Show("Не найдена секция в xml файле:" + m_SectionPath);
                    System.Windows.Forms.Application.Exit();
                }
            }
        }

        #region Public structure
        /// <summary>
        /// Returned by TryGetButton: three images, one each for the up, down and hover states,
        /// loaded from the button element's attributes.
        /// </summary>
        public struct tagButton
        {
            public Image Up;
            public Image Down;
            public Image Hover;
        }
        #endregion
        #region Private structure
        /// <summary>
        /// Holds the three trimmed file paths of a button between reading the XML and loading the
        /// images.
        /// </summary>
        private struct tagButtonHelper
        {
            public string Up;
            public string Down;
            public string Hover;
        }
        #endregion
    }
}
