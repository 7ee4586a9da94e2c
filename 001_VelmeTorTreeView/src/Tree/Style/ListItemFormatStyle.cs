using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelmeTor.TreeView.Style;

using Point = System.Drawing.Point;

namespace VelmeTor.TreeView.Tree.Style
{
  /// <summary>
  /// Defines list item format style attributes.
  /// </summary>
  [TypeConverter(typeof(ListItemFormatStyleConverter))]
  public class ListItemFormatStyle : ControlFormatStyle
  {
    /// <summary>
    /// Initializes a new instance of the ListItemFormatStyle class.
    /// </summary>
    public ListItemFormatStyle()
    {
    }

    /// <summary>
    /// Creates a copy of the current style.
    /// </summary>
    public override object Clone()
    {
      // The Font is shared by reference with the copy. The corner shape is cloned, so the copy
      // does not share it with this style.
      ListItemFormatStyle obj = new ListItemFormatStyle();

      obj.BorderCornerRadius = this.BorderCornerRadius;
      obj.BorderCornerShape = (BorderCornerShape)BorderCornerShape.Clone();
      obj.BorderLineStyle = this.BorderLineStyle;
      obj.BorderVisibility = this.BorderVisibility;
      obj.Font = this.Font;
      obj.TextAlign = this.TextAlign;
      obj.TextRendering = this.TextRendering;
      obj.ContentSpacing = _contentSpacing;
      obj.IconAlignment = _iconAlignment;
      obj.ImageSize = _imageSize;
      obj.ImageScaleFactor = _imageScaleFactor;
      obj.Margin = _margin;
      obj.Padding = _padding;
      obj.StateImageAlignment = _stateImageAlignment;
      obj.UnderlineStyle = _underlineStyle;

      return obj;
    }

    /// <summary>
    /// Determines whether the style values had changed.
    /// </summary>
    public override bool IsStyleChanged()
    {
      // The defaults tested here are a content spacing of 3, centred icon and state-image
      // alignment, and no underline. They must match Reset and the field initialisers.
      return base.IsStyleChanged() || ShouldSerializeImageScaleFactor() || ShouldSerializeImageSize() ||
        ShouldSerializeMargin() || ShouldSerializePadding() || _contentSpacing != 3 ||
        _iconAlignment != VerticalAlignment.Center || _stateImageAlignment != VerticalAlignment.Center ||
        _underlineStyle != LineStyle.None;
    }

    /// <summary>
    /// Resets style properties to their default values.
    /// </summary>
    public override void Reset()
    {
      // Fields are written directly after base.Reset, so none of these defaults raises a
      // StyleChanged event.
      base.Reset();

      _contentSpacing = 3;
      _iconAlignment = VerticalAlignment.Center;
      _imageSize = Size.Empty;
      // A value of 100 on both axes is the unscaled default, in percent.
      _imageScaleFactor = new Point(100, 100);
      _margin = Padding.Empty;
      _padding = new Padding(2);
      _stateImageAlignment = VerticalAlignment.Center;
      _underlineStyle = LineStyle.None;
    }

    /// <summary>
    /// The Windows Forms designer finds these private Reset and ShouldSerialize methods by name.
    /// </summary>
    private void ResetImageScaleFactor()
    {
      ImageScaleFactor = new Point(100, 100);
    }

    private void ResetImageSize()
    {
      ImageSize = Size.Empty;
    }

    private void ResetMargin()
    {
      Margin = Padding.Empty;
    }

    private void ResetPadding()
    {
      Padding = new Padding(2);
    }

    private bool ShouldSerializeImageScaleFactor()
    {
      // A factor is serialized only when it differs from (100, 100) on either axis.
      return _imageScaleFactor != new Point(100, 100);
    }

    private bool ShouldSerializeImageSize()
    {
      // Size.Empty is the default, and only a non-empty size is serialized.
      return _imageSize != Size.Empty;
    }

    private bool ShouldSerializeMargin()
    {
      return !_margin.Equals(Padding.Empty);
    }

    private bool ShouldSerializePadding()
    {
      // The default is 2 on every side, so Padding(2, 2, 2, 0) is serialized.
      return !_padding.Equals(new Padding(2));
    }

    /// <summary>
    /// Gets or sets the space between objects contained in the item.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(3)]
    [Description("Gets or sets the space between objects contained in the item.")]
    public virtual int ContentSpacing
    {
      get { return _contentSpacing; }
      set
      {
        // Assigning the current value raises no event. Negative values are not rejected here.
        if (_contentSpacing != value)
        {
          _contentSpacing = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that determines the position of item icon within the item space.
    /// </summary>
    [DefaultValue(VerticalAlignment.Center)]
    [Description("Determines the position of item icon within the item space.")]
    public VerticalAlignment IconAlignment
    {
      get { return _iconAlignment; }
      set
      {
        if (_iconAlignment != value)
        {
          _iconAlignment = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that specifies the scale factor of the image in percents.
    /// </summary>
    [Description("Specifies the scale factor of the image in percents.")]
    public Point ImageScaleFactor
    {
      get { return _imageScaleFactor; }
      set
      {
        // A value below 1 on either axis is ignored without an exception. For example, (0, 100)
        // leaves the current factor in place.
        if (value.X >= 1 && value.Y >= 1 && _imageScaleFactor != value)
        {
          _imageScaleFactor = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that specifies the size of image object.
    /// </summary>
    [Description("Specifies the size of image object.")]
    public Size ImageSize
    {
      get { return _imageSize; }
      set
      {
        if (_imageSize != value)
        {
          _imageSize = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets the spacings between the item and surrounding items.
    /// </summary>
    public Padding Margin
    {
      get { return _margin; }
      set
      {
        // A single negative side rejects the whole value without an exception. There is no change
        // check, so an equal value still raises Update.
        if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
        {
          _margin = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets the spacings between the content and the item borders.
    /// </summary>
    public Padding Padding
    {
      get { return _padding; }
      set
      {
        // A single negative side rejects the whole value without an exception. There is no change
        // check, so an equal value still raises Update.
        if (value.Left >= 0 && value.Top >= 0 && value.Right >= 0 && value.Bottom >= 0)
        {
          _padding = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value that determines the position of item state image within the item space.
    /// </summary>
    [DefaultValue(VerticalAlignment.Center)]
    [Description("Determines the position of state image within the item space.")]
    public VerticalAlignment StateImageAlignment
    {
      get { return _stateImageAlignment; }
      set
      {
        if (_stateImageAlignment != value)
        {
          _stateImageAlignment = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets the style of the line drawn under the item.
    /// </summary>
    [DefaultValue(LineStyle.None)]
    public LineStyle UnderlineStyle
    {
      get { return _underlineStyle; }
      set
      {
        if (_underlineStyle != value)
        {
          _underlineStyle = value;
          // Unlike most setters here, this one raises the event without StyleAction.Update.
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// These initial values must match Reset, IsStyleChanged and the DefaultValue attributes, or
    /// the designer serializes values that are already defaults.
    /// </summary>
    int _contentSpacing = 3;
    VerticalAlignment _iconAlignment = VerticalAlignment.Center;
    Point _imageScaleFactor = new Point(100, 100);
    Size _imageSize = Size.Empty;
    Padding _margin = Padding.Empty;
    Padding _padding = new Padding(2);
    VerticalAlignment _stateImageAlignment = VerticalAlignment.Center;
    LineStyle _underlineStyle = LineStyle.None;
  }

  /// <summary>
  /// Implements an UI type page that displays the list item format page in an advanced way.
  /// </summary>
  public class ListItemFormatStyleConverter : ExpandableObjectConverter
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
          ListItemFormatStyle).GetConstructor(new Type[] { }), null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destType);
    }
  }
}
