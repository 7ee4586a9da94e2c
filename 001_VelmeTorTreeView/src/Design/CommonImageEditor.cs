/*
 * Property-grid editor that replaces an image value with one loaded from a file the user picks in
 * a modal open-file dialog. GetEditStyle reports Modal, so the grid offers a button that calls
 * EditValue. EditValue returns the loaded image on OK and hands back the existing value when the
 * dialog is cancelled.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

#endregion

namespace VelmeTor.TreeView.Design
{
    #region Class CommonImageEditor

    /// <summary>
    /// Editor that lets the user pick an image file for an image property.
    /// </summary>
    public class CommonImageEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context,
            IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService iface =
                (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));

            // Without the editor service no dialog is shown, and null is returned instead of the
            // current value.
            if (iface == null)
            {
                return null;
            }

            Image colimage = (Image)value;
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Filter is a sequence of description and pattern pairs separated by bars. The first
            // pair combines every listed image type and is the choice shown first.
            openFileDialog.Filter = "All Image Files " +
                "|*.bmp;*.jpg;*.jpeg;*.gif;*.tif;*.tiff;*.png;*.ico";
            openFileDialog.Filter += "|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg";
            openFileDialog.Filter += "|GIF (*.gif)|*.gif";
            openFileDialog.Filter += "|PNG (*.png)|*.png";
            openFileDialog.Filter += "|ICO (*.ico)|*.ico;";
            openFileDialog.Filter += "|TIFF (*.tif;*.tiff)|*.tif;*.tiff";
            openFileDialog.InitialDirectory = Application.ExecutablePath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                colimage = Image.FromFile(openFileDialog.FileName);
            }

            return colimage;
        }

        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    #endregion
}
