using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// The edit box of NumericUpDown. It has no border of its own because the parent draws the
    /// themed background and border around it, and it takes only the characters of a number.
    /// </summary>
    [ToolboxItem(false)]
    public class NumericTextControl : TextBox
    {
        /// <summary>
        /// The filter runs after base.OnKeyPress so that handlers attached to KeyPress still see
        /// every key. Digits, the culture's separators and sign, and Backspace are let through;
        /// every other character is swallowed, so the parent can convert the text to a decimal.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            System.Globalization.NumberFormatInfo format = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            String keyInput = e.KeyChar.ToString();

            if (!(Char.IsDigit(e.KeyChar)
                || keyInput.Equals(format.NumberDecimalSeparator)
                || keyInput.Equals(format.NumberGroupSeparator)
                || keyInput.Equals(format.NegativeSign)
                || e.KeyChar == (char)Keys.Back))
            {
                e.Handled = true;
            }
        }
    }
}
