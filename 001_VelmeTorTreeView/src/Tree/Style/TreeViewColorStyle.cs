using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Tree.Style
{
  /// <summary>
  /// Defines tree view color style attributes.
  /// </summary>
  [TypeConverter(typeof(TreeViewColorStyleConverter))]
  public class TreeViewColorStyle : ControlColorStyle
  {
    /// <summary>
    /// Initializes a new instance of the TreeViewColorStyle class.
    /// </summary>
    public TreeViewColorStyle()
    {
    }

    /// <summary>
    /// Creates a copy of the current style.
    /// </summary>
    public override object Clone()
    {
      // BackImage is shared by reference with the copy.
      TreeViewColorStyle obj = new TreeViewColorStyle();

      obj.BackColor = this.BackColor;
      obj.BackFadeColor = this.BackFadeColor;
      obj.BackImage = this.BackImage;
      obj.FillStyle = this.FillStyle;
      obj.FocusFrameColor = this.FocusFrameColor;
      obj.Transparency = this.Transparency;
      obj.TransparencyLevel = this.TransparencyLevel;

      obj.BorderColor = this.BorderColor;
      obj.TextColor = this.TextColor;
      obj.TextShadowColor = this.TextShadowColor;

      obj.LineColor = _lineColor;
      obj.NodePosColor = _nodePosColor;

      return obj;
    }

    /// <summary>
    /// Determines whether the style values had changed.
    /// </summary>
    public override bool IsStyleChanged()
    {
      // LineColor and NodePosColor count as changed whenever they are not Color.Empty.
      return base.IsStyleChanged() || ShouldSerializeLineColor() || ShouldSerializeNodePosColor();
    }

    /// <summary>
    /// Resets style properties to their default values.
    /// </summary>
    public override void Reset()
    {
      base.Reset();

      // Fields are written directly, so resetting these colours raises no StyleChanged event.
      _lineColor = Color.Empty;
      _nodePosColor = Color.Empty;
    }

    /// <summary>
    /// The Windows Forms designer finds these private Reset and ShouldSerialize methods by name.
    /// </summary>
    private void ResetLineColor()
    {
      LineColor = Color.Empty;
    }

    private void ResetNodePosColor()
    {
      NodePosColor = Color.Empty;
    }

    private bool ShouldSerializeLineColor()
    {
      // Color equality also compares name and state, so a transparent colour built from ARGB
      // values is not Empty and is serialized.
      return _lineColor != Color.Empty;
    }

    private bool ShouldSerializeNodePosColor()
    {
      return _nodePosColor != Color.Empty;
    }

    /// <summary>
    /// Gets or sets a color for lines used to display node tree.
    /// </summary>
    public Color LineColor
    {
      get { return _lineColor; }
      set
      {
        // Assigning the current colour raises no event.
        if (_lineColor != value)
        {
          _lineColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// Gets or sets a color used to display button at the node positions.
    /// </summary>
    public Color NodePosColor
    {
      get { return _nodePosColor; }
      set
      {
        // Assigning the current colour raises no event.
        if (_nodePosColor != value)
        {
          _nodePosColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    Color _lineColor = Color.Empty;
    Color _nodePosColor = Color.Empty;
  }

  /// <summary>
  /// Implements an UI type page that displays the tree view color style in an advanced way.
  /// </summary>
  public class TreeViewColorStyleConverter : ExpandableObjectConverter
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
          TreeViewColorStyle).GetConstructor(new Type[] { }), null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destType);
    }
  }
}
