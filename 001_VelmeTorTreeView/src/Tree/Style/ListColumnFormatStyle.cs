using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using VelmeTor.TreeView.Style;

using Point = System.Drawing.Point;

namespace VelmeTor.TreeView.Tree.Style
{
  /// <summary>
  /// Defines list column style attributes.
  /// </summary>
  [TypeConverter(typeof(ListColumnFormatStyleConverter))]
  public class ListColumnFormatStyle : VelmeTor.TreeView.Style.BorderStyle
  {
    /// <summary>
    /// Initializes a new instance of the ListColumnFormatStyle class.
    /// </summary>
    public ListColumnFormatStyle()
    {
      // Assigning through the properties, not the fields, subscribes this style to each shape's
      // BorderCornerChanged and raises a Recreate event. The fields are still null here, so the
      // setters skip the unsubscribe step.
      FooterBorderCornerShape = new BorderCornerShape();
      HeaderBorderCornerShape = new BorderCornerShape();
    }

    /// <summary>
    /// Creates a copy of the current style.
    /// </summary>
    public override object Clone()
    {
      // Fonts are assigned by reference, so the copy and this style share the same Font objects.
      // The corner shapes are cloned, so the copy subscribes to its own shapes rather than to this
      // style's.
      ListColumnFormatStyle obj = new ListColumnFormatStyle();

      obj.BorderCornerRadius = this.BorderCornerRadius;
      obj.BorderCornerShape = (BorderCornerShape)this.BorderCornerShape.Clone();
      obj.BorderLineStyle = this.BorderLineStyle;
      obj.BorderVisibility = this.BorderVisibility;
      obj.ContentAlign = _contentAlign;
      obj.HeaderBorderCornerShape = (BorderCornerShape)_headerBorderCornerShape.Clone();
      obj.HeaderFont = _headerFont;
      obj.HeaderPadding = _headerPadding;
      obj.HeaderTextAlign = _headerTextAlign;
      obj.FooterBorderCornerShape = (BorderCornerShape)_footerBorderCornerShape.Clone();
      obj.FooterFont = _footerFont;
      obj.FooterPadding = _footerPadding;
      obj.FooterTextAlign = _footerTextAlign;
      obj.TextRendering = _textRendering;

      return obj;
    }

    /// <summary>
    /// Determines whether the style values had changed.
    /// </summary>
    public override bool IsStyleChanged()
    {
      // Each test matches a default set in Reset and in the field initialisers; change one and the
      // others must follow. Only the font name and size are compared, so a change of font style
      // alone is not reported. A null font counts as unchanged.
      return base.IsStyleChanged() || ShouldSerializeFooterBorderCornerShape() ||
        ShouldSerializeHeaderBorderCornerShape() || ShouldSerializeFooterPadding() ||
        ShouldSerializeHeaderPadding() || _contentAlign != HorizontalAlignment.Left ||
        (_footerFont != null && (_footerFont.Name != "Microsoft Sans Serif" || _footerFont.Size != 8.0f)) ||
        _footerTextAlign != ContentAlignment.MiddleLeft ||
        (_headerFont != null && (_headerFont.Name != "Microsoft Sans Serif" || _headerFont.Size != 8.0f)) ||
        _headerTextAlign != ContentAlignment.MiddleLeft ||
        _textRendering != TextRenderingHint.SystemDefault;
    }

    /// <summary>
    /// Resets style properties to their default values.
    /// </summary>
    public override void Reset()
    {
      // Fields are written directly, so no StyleChanged event is raised for them. The corner
      // shapes are reset in place, so their BorderCornerChanged subscriptions stay attached.
      BorderCornerRadius = 3;
      BorderCornerShape.Reset();
      BorderLineStyle = LineStyle.Solid;
      BorderVisibility = BorderVisibility.All;
      _contentAlign = HorizontalAlignment.Left;
      _footerBorderCornerShape.Reset();
      // A new Font is built on every reset, so any Font instance shared with a clone is left
      // untouched.
      _footerFont = new Font("Microsoft Sans Serif", 8.0f);
      _footerPadding = new Padding(2);
      _footerTextAlign = ContentAlignment.MiddleLeft;
      _headerBorderCornerShape.Reset();
      _headerFont = new Font("Microsoft Sans Serif", 8.0f);
      _headerPadding = new Padding(2);
      _headerTextAlign = ContentAlignment.MiddleLeft;
      _textRendering = TextRenderingHint.SystemDefault;
    }

    /// <summary>
    /// The Windows Forms designer finds the private Reset and ShouldSerialize methods by name, so
    /// they must keep the property name they follow.
    /// </summary>
    private void ResetFooterBorderCornerShape()
    {
      // Going through the setter moves the BorderCornerChanged handler to the new shape and raises
      // Recreate.
      FooterBorderCornerShape = new BorderCornerShape();
    }

    private void ResetFooterPadding()
    {
      FooterPadding = new Padding(2);
    }

    private void ResetHeaderBorderCornerShape()
    {
      HeaderBorderCornerShape = new BorderCornerShape();
    }

    private void ResetHeaderPadding()
    {
      HeaderPadding = new Padding(2);
    }

    private bool ShouldSerializeFooterBorderCornerShape()
    {
      // If the shape has not been set yet, it is not serialized.
      return _footerBorderCornerShape != null && _footerBorderCornerShape.IsBorderChanged();
    }

    private bool ShouldSerializeFooterPadding()
    {
      // Padding equality compares all four sides, so Padding(2, 2, 2, 3) is serialized and
      // Padding(2) is not.
      return !_footerPadding.Equals(new Padding(2));
    }

    private bool ShouldSerializeHeaderBorderCornerShape()
    {
      return _headerBorderCornerShape != null && _headerBorderCornerShape.IsBorderChanged();
    }

    private bool ShouldSerializeHeaderPadding()
    {
      return !_headerPadding.Equals(new Padding(2));
    }

    /// <summary>
    /// Gets or sets a value that determines the position of subitem content within the column space.
    /// </summary>
    [DefaultValue(HorizontalAlignment.Left)]
    [Description("Determines the position of subitem content within the column space.")]
    public HorizontalAlignment ContentAlign
    {
      get { return _contentAlign; }
      set
      {
        // Assigning the current value raises no event.
        if (_contentAlign != value)
        {
          _contentAlign = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets border corner shape attributes.
    /// </summary>
    public BorderCornerShape FooterBorderCornerShape
    {
      get { return _footerBorderCornerShape; }
      set
      {
        // A null value is ignored, so once the constructor has set a shape, this property never
        // returns null.
        if (value != null)
        {
          if (_footerBorderCornerShape != null)
          {
            // The old shape is detached first, so edits to a replaced shape no longer reach this
            // style.
            _footerBorderCornerShape.BorderCornerChanged -= OnBorderCornerChanged;
          }

          _footerBorderCornerShape = value;

          if (_footerBorderCornerShape != null)
          {
            _footerBorderCornerShape.BorderCornerChanged += OnBorderCornerChanged;
          }

          // Recreate is raised on every non-null assignment, even when the same instance is
          // assigned again.
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
        }
      }
    }

    /// <summary>
    /// Gets or sets the Font object that is applied to the text in the footer.
    /// </summary>
    [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00")]
    [Description("The Font used to display text in the column footer.")]
    public Font FooterFont
    {
      get { return _footerFont; }
      set
      {
        // Font does not overload equality, so this compares references: a distinct Font with equal
        // settings still raises an event.
        if (_footerFont != value)
        {
          _footerFont = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets the amount of padding between the list footer of the TreeView control and its contents.
    /// </summary>
    public Padding FooterPadding
    {
      get { return _footerPadding; }
      set
      {
        // There is no change check, so every assignment raises Update, even one with the current
        // value.
        _footerPadding = value;
        OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
      }
    }

    /// <summary>
    /// Gets or sets a value that determines the position of text within the column footer.
    /// </summary>
    [DefaultValue(ContentAlignment.MiddleLeft)]
    [Description("Determines the position of text within the column footer.")]
    public ContentAlignment FooterTextAlign
    {
      get { return _footerTextAlign; }
      set
      {
        if (_footerTextAlign != value)
        {
          _footerTextAlign = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets border corner shape attributes.
    /// </summary>
    public BorderCornerShape HeaderBorderCornerShape
    {
      get { return _headerBorderCornerShape; }
      set
      {
        if (value != null)
        {
          if (_headerBorderCornerShape != null)
          {
            _headerBorderCornerShape.BorderCornerChanged -= OnBorderCornerChanged;
          }

          _headerBorderCornerShape = value;

          if (_headerBorderCornerShape != null)
          {
            _headerBorderCornerShape.BorderCornerChanged += OnBorderCornerChanged;
          }

          OnStyleChanged(new StyleEventArgs(this, StyleAction.Recreate));
        }
      }
    }

    /// <summary>
    /// Gets or sets the Font object that is applied to the text in the header.
    /// </summary>
    [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.00")]
    [Description("The Font used to display text in the column header.")]
    public Font HeaderFont
    {
      get { return _headerFont; }
      set
      {
        if (_headerFont != value)
        {
          _headerFont = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Gets or sets the amount of padding between the list header of the TreeView control and its contents.
    /// </summary>
    public Padding HeaderPadding
    {
      get { return _headerPadding; }
      set
      {
        // There is no change check, so every assignment raises Update, even one with the current
        // value.
        _headerPadding = value;
        OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
      }
    }

    /// <summary>
    /// Gets or sets a value that determines the position of text within the column header.
    /// </summary>
    [DefaultValue(ContentAlignment.MiddleLeft)]
    [Description("Determines the position of text within the column header.")]
    public ContentAlignment HeaderTextAlign
    {
      get { return _headerTextAlign; }
      set
      {
        if (_headerTextAlign != value)
        {
          _headerTextAlign = value;
          OnStyleChanged(new StyleEventArgs(this, StyleAction.Update));
        }
      }
    }

    /// <summary>
    /// Specifies the quality of text rendering.
    /// </summary>
    [DefaultValue(TextRenderingHint.SystemDefault)]
    [Description("Specifies the quality of text rendering.")]
    public TextRenderingHint TextRendering
    {
      get { return _textRendering; }
      set
      {
        if (_textRendering != value)
        {
          _textRendering = value;
          // Unlike the other setters, this one raises the event without StyleAction.Update.
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// Left and SystemDefault are the zero values of their enums, so these fields start at their
    /// defaults without an initialiser.
    /// </summary>
    HorizontalAlignment _contentAlign;
    /// <summary>
    /// Stays null until the constructor assigns it through the property.
    /// </summary>
    BorderCornerShape _footerBorderCornerShape;
    Font _footerFont = new Font("Microsoft Sans Serif", 8.0f);
    Padding _footerPadding = new Padding(2);
    ContentAlignment _footerTextAlign = ContentAlignment.MiddleLeft;
    BorderCornerShape _headerBorderCornerShape;
    Font _headerFont = new Font("Microsoft Sans Serif", 8.0f);
    Padding _headerPadding = new Padding(2);
    ContentAlignment _headerTextAlign = ContentAlignment.MiddleLeft;
    TextRenderingHint _textRendering;
  }

  /// <summary>
  /// Implements an UI type page that displays the list column style in an advanced way.
  /// </summary>
  public class ListColumnFormatStyleConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Returns whether this converter can convert the object to the specified type.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
      // Supplying an InstanceDescriptor lets the designer write the style as a constructor call in
      // generated code.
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
        // Only the parameterless constructor is used. Passing false for isComplete tells the
        // serializer that the instance is not fully described, so it then writes the changed
        // properties one by one.
        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(
          ListColumnFormatStyle).GetConstructor(new Type[] { }), null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destType);
    }
  }
}
