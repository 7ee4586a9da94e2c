using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VelmeTor;
using XmlUtils;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // skin.xml and its images are copied next to Example.exe.
            XmlProps skin = new XmlProps { FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skin.xml") };

            // The skin draws the whole frame, so the window has no border of its own.
            FormSkin form = new FormSkin { Text = "VelmeTor example", FormBorderStyle = FormBorderStyle.None, SkinData = skin };
            form.Size = new Size(480, 360);

            ButtonSkin button = new ButtonSkin { Text = "Button", Bounds = new Rectangle(12, 12, 100, 30), SkinData = skin };
            form.Controls.Add(button);

            // A right click on the form opens the skinned menu once the click is over, so the
            // menu keeps the mouse capture that lets a click outside close it.
            ContextMenuSkinExt menu = new ContextMenuSkinExt { SkinData = skin };
            menu.MenuItems.Add("Open\nOpens a file");
            MenuItem check = menu.MenuItems.Add("Checked by the button");
            menu.MenuItems.Add("Close", (s, e) => form.Close());
            form.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    form.BeginInvoke((MethodInvoker)(() => menu.Show(form, form.PointToScreen(e.Location), LeftRightAlignment.Right)));
            };
            button.Click += (s, e) => check.Checked = !check.Checked;

            Application.Run(form);
        }
    }
}
