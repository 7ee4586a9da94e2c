using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Tree.Style
{
  /// <summary>
  /// Defines list item color style attributes.
  /// </summary>
  [TypeConverter(typeof(ListItemColorStyleConverter))]
  public class ListItemColorStyle : ControlColorStyle
  {
    /// <summary>
    /// Initializes a new instance of the ListItemColorStyle class.
    /// </summary>
    public ListItemColorStyle()
    {
    }

    /// <summary>
    /// Creates a copy of the current style.
    /// </summary>
    public override object Clone()
    {
      // Both BackImage and TextImage are shared by reference with the copy; neither image is
      // duplicated.
      ListItemColorStyle obj = new ListItemColorStyle();

      obj.BackColor = this.BackColor;
      obj.BackFadeColor = this.BackFadeColor;
      obj.BackImage = this.BackImage;
      obj.BorderColor = this.BorderColor;
      obj.FillStyle = this.FillStyle;
      obj.FocusFrameColor = this.FocusFrameColor;
      obj.TextColor = this.TextColor;
      obj.TextShadowColor = this.TextShadowColor;
      obj.Transparency = this.Transparency;
      obj.TransparencyLevel = this.TransparencyLevel;
      obj.TextImage = _textImage;
      obj.UnderlineColor = _underlineColor;

      return obj;
    }

    /// <summary>
    /// Determines whether the style values had changed.
    /// </summary>
    public override bool IsStyleChanged()
    {
      // Any non-null TextImage counts as a change, because the default is null.
      return base.IsStyleChanged() || ShouldSerializeUnderlineColor() || _textImage != null;
    }

    /// <summary>
    /// Resets style properties to their default values.
    /// </summary>
    public override void Reset()
    {
      // The properties below are set through their setters and may raise events. The two fields at
      // the end are written directly and raise none.
      base.Reset();

      BackImage = null;
      BorderColor = Color.Empty;
      FocusFrameColor = Color.Empty;
      TextColor = Color.Empty;
      TextShadowColor = Color.Empty;
      _textImage = null;
      _underlineColor = Color.Empty;
    }

    /// <summary>
    /// The Windows Forms designer finds ResetUnderlineColor and ShouldSerializeUnderlineColor by
    /// name.
    /// </summary>
    private void ResetUnderlineColor()
    {
      UnderlineColor = Color.Empty;
    }

    private bool ShouldSerializeUnderlineColor()
    {
      // Color equality also compares the colour's name and state, so Color.FromArgb(0, 0, 0, 0) is
      // not Empty and would be serialized.
      return _underlineColor != Color.Empty;
    }

    /// <summary>
    /// Specifies an image that is partially transparent.
    /// </summary>
    [DefaultValue(null)]
    public Image TextImage
    {
      get { return _textImage; }
      set
      {
        // Images are compared by reference, so assigning a different Image object always raises an
        // event.
        if (_textImage != value)
        {
          _textImage = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// Gets or sets a color for underlined text.
    /// </summary>
    public Color UnderlineColor
    {
      get { return _underlineColor; }
      set
      {
        if (_underlineColor != value)
        {
          _underlineColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    Color _underlineColor = Color.Empty;
    Image _textImage;
  }

  /// <summary>
  /// Implements an UI type page that displays the list item color style in an advanced way.
  /// </summary>
  public class ListItemColorStyleConverter : ExpandableObjectConverter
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
          ListItemColorStyle).GetConstructor(new Type[] { }), null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destType);
    }
  }
}
