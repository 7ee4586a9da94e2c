using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Tree.Style
{
  /// <summary>
  /// Defines tree view format style attributes.
  /// </summary>
  [TypeConverter(typeof(TreeViewFormatStyleConverter))]
  public class TreeViewFormatStyle : ControlFormatStyle
  {
    /// <summary>
    /// Initializes a new instance of the TreeViewFormatStyle class.
    /// </summary>
    public TreeViewFormatStyle()
    {
    }

    /// <summary>
    /// Creates a copy of the current style.
    /// </summary>
    public override object Clone()
    {
      // The Font is shared by reference with the copy. The corner shape is cloned.
      TreeViewFormatStyle obj = new TreeViewFormatStyle();

      obj.BorderCornerRadius = this.BorderCornerRadius;
      obj.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
      obj.BorderLineStyle = this.BorderLineStyle;
      obj.BorderVisibility = this.BorderVisibility;
      obj.Font = this.Font;
      obj.TextAlign = this.TextAlign;
      obj.TextRendering = this.TextRendering;
      obj.LineStyle = _lineStyle;

      return obj;
    }

    /// <summary>
    /// Determines whether the style values had changed.
    /// </summary>
    public override bool IsStyleChanged()
    {
      // Dot is the only default this class adds to the base test. It must match Reset and the
      // field initialiser.
      return base.IsStyleChanged() || _lineStyle != LineStyle.Dot;
    }

    /// <summary>
    /// Resets style properties to their default values.
    /// </summary>
    public override void Reset()
    {
      // Font, TextAlign and TextRendering go through their setters after base.Reset. The line
      // style field is written directly and raises no event.
      base.Reset();
      // A new Font is built on every reset, so a Font shared with a clone is left untouched.
      Font = new Font("Microsoft Sans Serif", 8.0f);
      TextAlign = ContentAlignment.MiddleLeft;
      TextRendering = TextRenderingHint.SystemDefault;

      _lineStyle = LineStyle.Dot;
    }

    /// <summary>
    /// Gets or sets the line drawing style.
    /// </summary>
    [DefaultValue("LineStyle.Dot")]
    public LineStyle LineStyle
    {
      get { return _lineStyle; }
      set
      {
        // Assigning the current line style raises no event.
        if (_lineStyle != value)
        {
          _lineStyle = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// Dot is the starting value and must match Reset and IsStyleChanged.
    /// </summary>
    LineStyle _lineStyle = LineStyle.Dot;
  }

  /// <summary>
  /// Implements an UI type page that displays the tree view format style in an advanced way.
  /// </summary>
  public class TreeViewFormatStyleConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Returns whether this converter can convert the object to the specified type.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
      return destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) ||
        base.CanConvertTo(context, destType);
    }

    /// <summary>
    /// Converts this object to a string that represents the object.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
        object value, Type destType)
    {
      if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
      {
        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(
          TreeViewFormatStyle).GetConstructor(new Type[] { }), null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destType);
    }
  }
}
