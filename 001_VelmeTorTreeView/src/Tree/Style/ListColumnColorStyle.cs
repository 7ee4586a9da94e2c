/*
 * Holds the colors, fill styles, images and transparency used to paint a list column's background,
 * border, header and footer, and raises StyleChanged whenever a property setter actually changes a
 * value. Every field starts at the same default that Reset writes back, and IsStyleChanged
 * compares all 19 fields against those defaults. The color properties have no DefaultValue
 * attribute, so private ShouldSerialize and Reset method pairs, which the Windows Forms designer
 * finds by name, decide whether each color is written to designer code and let it be reset. The
 * other properties declare their defaults with DefaultValue attributes instead.
 */
namespace VelmeTor.TreeView.Tree.Style {

using System;
using System.ComponentModel;
using System.Drawing;
using VelmeTor.TreeView.Style;

/// <summary>
/// ListColumnColorStyleConverter lets the property grid expand this object into its sub-properties,
/// and it turns an instance into an InstanceDescriptor for the parameterless constructor, so
/// designer code creates the object and then sets the changed sub-properties one by one.
/// </summary>
[TypeConverter(typeof(ListColumnColorStyleConverter))]
public class ListColumnColorStyle : ICloneable, IDisposable {
    #region Events and Delegates (1)

    /// <summary>
    /// Raised by each property setter after the stored value changes, and by nothing else; Reset
    /// and Clone raise nothing on the original instance.
    /// </summary>
    public event StyleEventHandler StyleChanged;

    #endregion

    #region Fields

    /// <summary>
    /// Color.Empty stands for "not set" in every color field; the matching ShouldSerialize method
    /// returns true only when the field is something else.
    /// </summary>
    private Color _backColor = Color.Empty;
    private Color _backFadeColor = Color.Empty;
    /// <summary>
    /// The background defaults to Flat, while the header and footer default to BackwardVertical;
    /// IsStyleChanged and the DefaultValue attributes rely on these exact values.
    /// </summary>
    private FillStyle _backFillStyle = FillStyle.Flat;
    private Color _borderColor = Color.Empty;
    /// <summary>
    /// Holds only a reference to the image; this class never copies the image.
    /// </summary>
    private Image _footerBackImage = null;
    private Color _footerBorderColor = Color.Empty;
    private Color _footerColor = Color.Empty;
    private Color _footerFadeColor = Color.Empty;
    private FillStyle _footerFillStyle = FillStyle.BackwardVertical;
    private Color _footerTextColor = Color.Empty;
    private Color _footerTextShadowColor = Color.Empty;
    private Image _headerBackImage = null;
    private Color _headerBorderColor = Color.Empty;
    private Color _headerColor = Color.Empty;
    private Color _headerFadeColor = Color.Empty;
    private FillStyle _headerFillStyle = FillStyle.BackwardVertical;
    private Color _headerTextColor = Color.Empty;
    private Color _headerTextShadowColor = Color.Empty;
    /// <summary>
    /// Stays within 0 to 100 because the setter rejects any other value.
    /// </summary>
    private int _transparency = 0;

    #endregion

    #region Methods (31)

    /// <summary>
    /// Builds a copy through the public setters. The new instance has no StyleChanged subscribers,
    /// so the events those setters raise reach no one, and subscribers of this instance are not
    /// carried over. Both header and footer images are shared with the original, not duplicated.
    /// </summary>
    public virtual object Clone() {
      ListColumnColorStyle newStyle = new ListColumnColorStyle();
      newStyle.BackColor = this._backColor;
      newStyle.BackFadeColor = this._backFadeColor;
      newStyle.BackgroundFillStyle = this._backFillStyle;
      newStyle.BorderColor = this._borderColor;
      newStyle.FooterBackImage = this._footerBackImage;
      newStyle.FooterBorderColor = this._footerBorderColor;
      newStyle.FooterColor = this._footerColor;
      newStyle.FooterFadeColor = this._footerFadeColor;
      newStyle.FooterFillStyle = this._footerFillStyle;
      newStyle.FooterTextColor = this._footerTextColor;
      newStyle.FooterTextShadowColor = this._footerTextShadowColor;
      newStyle.HeaderBackImage = this._headerBackImage;
      newStyle.HeaderBorderColor = this._headerBorderColor;
      newStyle.HeaderColor = this._headerColor;
      newStyle.HeaderFadeColor = this._headerFadeColor;
      newStyle.HeaderFillStyle = this._headerFillStyle;
      newStyle.HeaderTextColor = this._headerTextColor;
      newStyle.HeaderTextShadowColor = this._headerTextShadowColor;
      newStyle.Transparency = this._transparency;
      return newStyle;
    }

    public virtual void Dispose() {
    }

    /// <summary>
    /// Determines whether this instance has changes in style.
    /// </summary>
    /// <returns></returns>
    public virtual bool IsStyleChanged() {
      // Returns true as soon as any of the 19 fields differs from its default. For example, with
      // only Transparency set to 30, every color check is false, but the last test is true, so the
      // result is true.
      return ShouldSerializeBackColor()
              || ShouldSerializeBackFadeColor()
              || ShouldSerializeBorderColor()
              || ShouldSerializeHeaderBorderColor()
              || ShouldSerializeHeaderColor()
              || ShouldSerializeHeaderFadeColor()
              || ShouldSerializeHeaderTextColor()
              || ShouldSerializeHeaderTextShadowColor()
              || ShouldSerializeFooterBorderColor()
              || ShouldSerializeFooterColor()
              || ShouldSerializeFooterFadeColor()
              || ShouldSerializeFooterTextColor()
              || ShouldSerializeFooterTextShadowColor()
              || BackgroundFillStyle != FillStyle.Flat
              || HeaderBackImage != null
              || HeaderFillStyle != FillStyle.BackwardVertical
              || FooterBackImage != null
              || FooterFillStyle != FillStyle.BackwardVertical
              || Transparency != 0;
    }

    /// <summary>
    /// The delegate is null when nobody has subscribed, so the check avoids a
    /// NullReferenceException. Because the method is virtual, a subclass can intercept every change
    /// notification.
    /// </summary>
    protected virtual void OnStyleChanged(StyleEventArgs e) {
      if (StyleChanged != null) {
        // Notifies the associated class
        StyleChanged(this, e);
      }
    }

    /// <summary>
    /// Resets style settings to their default values.
    /// </summary>
    public virtual void Reset() {
      // Writes the fields directly rather than through the properties, so a full reset raises no
      // StyleChanged, and listeners must refresh on their own afterwards.
      _backColor = Color.Empty;
      _backFadeColor = Color.Empty;
      _backFillStyle = FillStyle.Flat;
      _borderColor = Color.Empty;
      _footerBackImage = null;
      _footerBorderColor = Color.Empty;
      _footerColor = Color.Empty;
      _footerFadeColor = Color.Empty;
      _footerFillStyle = FillStyle.BackwardVertical;
      _footerTextColor = Color.Empty;
      _footerTextShadowColor = Color.Empty;
      _headerBackImage = null;
      _headerBorderColor = Color.Empty;
      _headerColor = Color.Empty;
      _headerFadeColor = Color.Empty;
      _headerFillStyle = FillStyle.BackwardVertical;
      _headerTextColor = Color.Empty;
      _headerTextShadowColor = Color.Empty;
      _transparency = 0;
    }

    /// <summary>
    /// Unlike Reset, these single-property resets go through the setters, so each one raises
    /// StyleChanged if the color was set.
    /// </summary>
    private void ResetBackColor() {
      BackColor = Color.Empty;
    }

    private void ResetBackFadeColor() {
      BackFadeColor = Color.Empty;
    }

    private void ResetBorderColor() {
      BorderColor = Color.Empty;
    }

    private void ResetFooterBorderColor() {
      FooterBorderColor = Color.Empty;
    }

    private void ResetFooterColor() {
      FooterColor = Color.Empty;
    }

    private void ResetFooterFadeColor() {
      FooterFadeColor = Color.Empty;
    }

    private void ResetFooterTextColor() {
      FooterTextColor = Color.Empty;
    }

    private void ResetFooterTextShadowColor() {
      FooterTextShadowColor = Color.Empty;
    }

    private void ResetHeaderBorderColor() {
      HeaderBorderColor = Color.Empty;
    }

    private void ResetHeaderColor() {
      HeaderColor = Color.Empty;
    }

    private void ResetHeaderFadeColor() {
      HeaderFadeColor = Color.Empty;
    }

    private void ResetHeaderTextColor() {
      HeaderTextColor = Color.Empty;
    }

    private void ResetHeaderTextShadowColor() {
      HeaderTextShadowColor = Color.Empty;
    }

    /// <summary>
    /// The designer calls this by name; when it returns false, no code is written for BackColor and
    /// the property shows as not bold in the property grid.
    /// </summary>
    private bool ShouldSerializeBackColor() {
      return _backColor != Color.Empty;
    }

    private bool ShouldSerializeBackFadeColor() {
      return _backFadeColor != Color.Empty;
    }

    private bool ShouldSerializeBorderColor() {
      return _borderColor != Color.Empty;
    }

    private bool ShouldSerializeFooterBorderColor() {
      return _footerBorderColor != Color.Empty;
    }

    private bool ShouldSerializeFooterColor() {
      return _footerColor != Color.Empty;
    }

    private bool ShouldSerializeFooterFadeColor() {
      return _footerFadeColor != Color.Empty;
    }

    private bool ShouldSerializeFooterTextColor() {
      return _footerTextColor != Color.Empty;
    }

    private bool ShouldSerializeFooterTextShadowColor() {
      return _footerTextShadowColor != Color.Empty;
    }

    private bool ShouldSerializeHeaderBorderColor() {
      return _headerBorderColor != Color.Empty;
    }

    private bool ShouldSerializeHeaderColor() {
      return _headerColor != Color.Empty;
    }

    private bool ShouldSerializeHeaderFadeColor() {
      return _headerFadeColor != Color.Empty;
    }

    private bool ShouldSerializeHeaderTextColor() {
      return _headerTextColor != Color.Empty;
    }

    private bool ShouldSerializeHeaderTextShadowColor() {
      return _headerTextShadowColor != Color.Empty;
    }
    #endregion Methods

    #region Properties (19)

    /// <summary>
    /// Every color property follows the same pattern: it compares the new value with the stored one
    /// and raises StyleChanged only on a real change, so assigning the same color twice notifies
    /// once.
    /// </summary>
    public Color BackColor {
      get {
        return _backColor;
      }
      set {
        if (_backColor != value) {
          _backColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color BackFadeColor {
      get {
        return _backFadeColor;
      }
      set {
        if (_backFadeColor != value) {
          _backFadeColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// Matches the field's initial value Flat, so the designer writes this property only when it
    /// differs.
    /// </summary>
    [DefaultValue(FillStyle.Flat)
    ]
    public FillStyle BackgroundFillStyle {
      get {
        return _backFillStyle;
      }
      set {
        if (_backFillStyle != value) {
          _backFillStyle = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color BorderColor {
      get {
        return _borderColor;
      }
      set {
        if (_borderColor != value) {
          _borderColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    [DefaultValue(null)
    ]
    public Image FooterBackImage {
      get {
        return _footerBackImage;
      }
      set {
        // Image uses reference equality here, so assigning a different Image object with identical
        // pixels still counts as a change and raises the event.
        if (_footerBackImage != value) {
          _footerBackImage = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color FooterBorderColor {
      get {
        return _footerBorderColor;
      }
      set {
        if (_footerBorderColor != value) {
          _footerBorderColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color FooterColor {
      get {
        return _footerColor;
      }
      set {
        if (_footerColor != value) {
          _footerColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color FooterFadeColor {
      get {
        return _footerFadeColor;
      }
      set {
        if (_footerFadeColor != value) {
          _footerFadeColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    [DefaultValue(FillStyle.BackwardVertical)
    ]
    public FillStyle FooterFillStyle {
      get {
        return _footerFillStyle;
      }
      set {
        if (_footerFillStyle != value) {
          _footerFillStyle = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color FooterTextColor {
      get {
        return _footerTextColor;
      }
      set {
        if (_footerTextColor != value) {
          _footerTextColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color FooterTextShadowColor {
      get {
        return _footerTextShadowColor;
      }
      set {
        if (_footerTextShadowColor != value) {
          _footerTextShadowColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// The default is null, so the header image is serialized only when one is assigned.
    /// </summary>
    [DefaultValue(null)
    ]
    public Image HeaderBackImage {
      get {
        return _headerBackImage;
      }
      set {
        if (_headerBackImage != value) {
          _headerBackImage = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color HeaderBorderColor {
      get {
        return _headerBorderColor;
      }
      set {
        if (_headerBorderColor != value) {
          _headerBorderColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color HeaderColor {
      get {
        return _headerColor;
      }
      set {
        if (_headerColor != value) {
          _headerColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color HeaderFadeColor {
      get {
        return _headerFadeColor;
      }
      set {
        if (_headerFadeColor != value) {
          _headerFadeColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    [DefaultValue(FillStyle.BackwardVertical)
    ]
    public FillStyle HeaderFillStyle {
      get {
        return _headerFillStyle;
      }
      set {
        if (_headerFillStyle != value) {
          _headerFillStyle = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color HeaderTextColor {
      get {
        return _headerTextColor;
      }
      set {
        if (_headerTextColor != value) {
          _headerTextColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    public Color HeaderTextShadowColor {
      get {
        return _headerTextShadowColor;
      }
      set {
        if (_headerTextShadowColor != value) {
          _headerTextShadowColor = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    /// <summary>
    /// The DefaultValue of 0 matches both the field's initial value and what Reset writes.
    /// </summary>
    [DefaultValue(0)
    ]
    public int Transparency {
      get {
        return _transparency;
      }
      set {
        // Out-of-range values are ignored silently, with no exception and no event. For example,
        // 150 or -1 leaves the old value in place, while 100 is accepted and raises StyleChanged
        // if it differs from the current value.
        if ((_transparency != value) && (value >= 0 && value <= 100)) {
          _transparency = value;
          OnStyleChanged(new StyleEventArgs(this));
        }
      }
    }

    #endregion Properties
  }
}
