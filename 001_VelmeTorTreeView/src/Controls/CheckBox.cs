/*
 * Draws a check box with optional text beside it, keeps a check state that left clicks and the
 * Space key toggle, and raises change events. Each paint, measure and layout rebuilds a working
 * button style from defaults. It then applies either the theme values for the current visual
 * style, when UseTheme is set, or the user's style merged field by field. UpdateLayout measures
 * the text, places the box rectangle and then the text rectangle next to it, and honors
 * right-to-left. Painting draws background, box, text and border in that order, and with AutoSize
 * on every bounds request is replaced by a size computed from button, text and border corner
 * settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Controls.Style;
using VelmeTor.TreeView.Controls.Design;

namespace VelmeTor.TreeView.Controls{
  [Designer(typeof(CheckBoxDesigner)),
  ToolboxBitmap(typeof(CheckBox))]
  public class CheckBox:CommonControlBase{

    #region Fields

    /// <summary>
    /// When true, any left click anywhere in the control toggles the state; when false, only a left
    /// click inside _checkBoxRect does.
    /// </summary>
    private bool _autoCheck;
    private bool _autoSize;
    /// <summary>
    /// User-supplied style, held with a StyleChanged subscription that the CheckButtonStyle setter
    /// and Dispose remove. It is merged only when UseTheme is false, except that the Vista branch
    /// reads its ButtonSize.
    /// </summary>
    private CheckBoxButtonStyle _checkBoxStyle;
    /// <summary>
    /// Set by UpdateCheckBoxLayout; stays Empty until a layout pass runs with allowUpdate at zero.
    /// </summary>
    private RectangleF _checkBoxRect = RectangleF.Empty;
    /// <summary>
    /// Protected, so subclasses can write it directly without the repaint and event that the
    /// CheckState setter adds.
    /// </summary>
    protected CheckState _checkState;
    private RectangleF _textRect = RectangleF.Empty;
    private bool _threeState;

    /// <summary>
    /// Working style rebuilt from scratch on every paint, measure and layout;
    /// GetCurrentCheckButtonStyle hands out this same instance.
    /// </summary>
    private CheckBoxButtonStyle currentCheckBoxStyle;
    /// <summary>
    /// Last measured text size, written by GetContentSize, GetControlSize and UpdateLayout and read
    /// by UpdateTextLayout, so the text rectangle uses whichever measurement ran last.
    /// </summary>
    private SizeF textSize=SizeF.Empty;

    #endregion

    #region 构造函数

    public CheckBox()
      : base(){
      // Assigning CheckButtonStyle here subscribes to its StyleChanged, and assigning Size goes
      // through SetBoundsCore while _autoSize is still false, so 50x18 is kept.
      Initialize();
    }

    #endregion

    #region 事件处理函数

    protected override void Dispose(bool disposing){
      if (_checkBoxStyle != null)
         _checkBoxStyle.StyleChanged -= OnStyleChanged;
      base.Dispose(disposing);
    }

    private void DrawCheckBox(Graphics g){
      UpdateCurrentCheckBoxStyle();
      Image i = null;
      switch (_checkState){
        case (CheckState.Checked):
          i = currentCheckBoxStyle.CheckedImage;
          break;
        case (CheckState.Indeterminate):
          i = currentCheckBoxStyle.IndeterminateImage;
          break;
        default:
          i = currentCheckBoxStyle.UncheckedImage;
          break;
      }
      // An image set for the current state wins, drawn with the alpha derived from Transparency;
      // otherwise the button is drawn from the style's colors and fill.
      if (i != null) CommonMethods.DrawImage(g, _checkBoxRect, i, CommonMethods.GetAlphaValue(currentCheckBoxStyle.Transparency));
      else CommonMethods.DrawCheckBoxButton(g, _checkBoxRect, Point.Empty, currentCheckBoxStyle, _checkState, VisualStyle);
    }

    protected virtual void DrawText(Graphics g){
      // With no text nothing is drawn, and layout leaves _textRect Empty in that case too.
      if (String.IsNullOrEmpty(Text)) return;
      TextStyle ts = new TextStyle();
      ts.Alignment = ContentAlignment.MiddleLeft;
      // Colors and font come from the values OnPaint resolved just before, so calling this outside
      // OnPaint draws with whatever was resolved last.
      ts.TextColor = currentColorStyle.TextColor;
      ts.Font = currentFormatStyle.Font;
      ts.ShadowColor = currentColorStyle.TextShadowColor;
      ts.Rendering = currentFormatStyle.TextRendering;
      CommonMethods.DrawText(g, Text, _textRect, Point.Empty, ts, false);
    }

    /// <summary>
    /// Measures on a throwaway 2x2 bitmap, since no control Graphics is needed. Example: ButtonSize
    /// 11x11 and text measuring 40.7 by 15.2 gives width 11+6+40+1 = 58 and height 15, because the
    /// casts truncate.
    /// </summary>
    public Size GetContentSize(){
      UpdateFormatStyle();
      UpdateCurrentCheckBoxStyle();
      Size s = currentCheckBoxStyle.ButtonSize;
      if (!String.IsNullOrEmpty(Text)){
        Bitmap bitmap = new Bitmap(2, 2);
        Graphics g = Graphics.FromImage(bitmap);
        textSize = GetTextSize(g, Text, currentFormatStyle.Font, 1);
        g.Dispose();
        bitmap.Dispose();
        s.Width = s.Width + 6 + (Int32) textSize.Width + 1;
        if (s.Height < textSize.Height)
          s.Height = (Int32) textSize.Height;
      }
      return s;
    }

    /// <summary>
    /// Same measurement as GetContentSize, then grown for the border. Example: 58x15 with
    /// all-square corners becomes 62x19, and the final decrement gives 61x19; with a corner radius
    /// of 6 it becomes 64x21, then 63x21.
    /// </summary>
    private Size GetControlSize(){
      UpdateFormatStyle();
      UpdateCurrentCheckBoxStyle();
      Size s = currentCheckBoxStyle.ButtonSize;
      if (!String.IsNullOrEmpty(Text)){
        Bitmap bitmap = new Bitmap(2, 2);
        Graphics g = Graphics.FromImage(bitmap);
        textSize = GetTextSize(g, Text, currentFormatStyle.Font, 1);
        g.Dispose();
        bitmap.Dispose();
        s.Width = s.Width + 6 + (Int32) textSize.Width + 1;
        if (s.Height < textSize.Height) s.Height = (Int32) textSize.Height;
      }
      // Only the width and height of this rectangle reach the result; the displayRect position is
      // dropped.
      RectangleF rect = new RectangleF(displayRect.X, displayRect.Y, s.Width, s.Height);
      if (currentFormatStyle.BorderCornerShape.IsAllSquared){
        rect.Width = rect.Width + 4;
        rect.Height = rect.Height + 4;
      }
      else{
        rect.Width = rect.Width + currentFormatStyle.BorderCornerRadius;
        rect.Height = rect.Height + currentFormatStyle.BorderCornerRadius;
      }
      rect.Width--;
      return new Size((Int32) rect.Width, (Int32) rect.Height);
    }


    public CheckBoxButtonStyle GetCurrentCheckButtonStyle(){
      UpdateCurrentCheckBoxStyle();
      return currentCheckBoxStyle;
    }


    internal Boolean GetDesignerHitTest(){
      // Converts the screen cursor position to client coordinates before testing it against the
      // box, so the result reflects where the mouse is now, not a stored click point.
      return _checkBoxRect.Contains(PointToClient(MousePosition));
    }

    private void Initialize(){
      currentCheckBoxStyle = new CheckBoxButtonStyle();
      CheckButtonStyle = new CheckBoxButtonStyle();
      Size = new Size(50, 18);
    }

    /// <summary>
    /// The sender argument is ignored and the event is raised with this control as sender; the
    /// local copy keeps a handler removed between the check and the call from causing a null
    /// invoke.
    /// </summary>
    protected virtual void OnCheckedChanged(Object sender, EventArgs e){
      var evt = CheckedChanged;
      if (evt != null) evt(this, e);
    }

    protected virtual void OnCheckStateChanged(Object sender, EventArgs e){
      var evt = CheckStateChanged;
      if (evt != null) evt(this, e);
    }

    protected override void OnMouseDown(MouseEventArgs e){
      // Selection happens for every button, before the left-button and AutoCheck tests.
      SelectControl();
      // Passes through without toggling unless the left button is down and, with AutoCheck off,
      // the point lies inside the box.
      if (((e.Button & MouseButtons.Left) != MouseButtons.Left) ||
        (!_autoCheck && !_checkBoxRect.Contains(e.X, e.Y))){
        base.OnMouseDown(e);
        return;
      }
      ToggleCheckState();
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Space toggles the state as a click inside the box does.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e){
      if (e.KeyCode == Keys.Space) ToggleCheckState();
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Three-state cycle is Unchecked to Indeterminate to Checked to Unchecked. The two-state path
    /// goes through the Checked setter, so CheckedChanged fires as well; the three-state path sets
    /// CheckState, so only CheckStateChanged fires.
    /// </summary>
    private void ToggleCheckState(){
      if (ThreeState){
        switch (CheckState){
          case (CheckState.Unchecked):
            CheckState = CheckState.Indeterminate;
            break;
          case (CheckState.Checked):
            CheckState = CheckState.Unchecked;
            break;
          case (CheckState.Indeterminate):
            CheckState = CheckState.Checked;
            break;
        }
      } else Checked = !Checked;
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e){
      base.OnPaint(e);
      // Color and format styles are resolved before drawing; the border is drawn last so it sits
      // over the box and text.
      UpdateColorStyle();
      UpdateFormatStyle();
      e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      DrawControlBackground(e.Graphics);
      DrawCheckBox(e.Graphics);
      DrawText(e.Graphics);
      DrawControlBorder(e.Graphics);
    }

    #endregion
    protected override void OnResize(EventArgs e){
      // Layout is recomputed before base raises Resize, so Resize handlers already see the new
      // rectangles.
      UpdateLayout();
      base.OnResize(e);
    }

    /// <summary>
    /// Found by the designer through the Reset/ShouldSerialize naming convention for
    /// CheckButtonStyle; it relies on CheckButtonStyle being non-null.
    /// </summary>
    private void ResetCheckButtonStyle(){
      CheckButtonStyle.Reset();
      UpdateLayout();
    }

    protected override void SetBoundsCore(Int32 x, Int32 y, Int32 width, Int32 height, BoundsSpecified specified){
      Size s = new Size(width, height);
      // With AutoSize on, the requested width and height are ignored and only the position and the
      // computed size pass through.
      if (_autoSize) s = GetControlSize();
      base.SetBoundsCore(x, y, s.Width, s.Height, specified);
    }

    /// <summary>
    /// Merges only the fields the user has changed. Color.Empty, BackwardVertical, a Transparency
    /// of 0, TransparencyLevel.Partial, null images and an 11x11 size all count as "not set", so
    /// setting a field to one of these values leaves the default in place.
    /// </summary>
    private void SetCheckBoxStyle(CheckBoxButtonStyle cStyle){
      if (cStyle == null) return;
      if (cStyle.BackColor != Color.Empty)
        currentCheckBoxStyle.BackColor = cStyle.BackColor;
      if (cStyle.BackFadeColor != Color.Empty)
        currentCheckBoxStyle.BackFadeColor = cStyle.BackFadeColor;
      if (cStyle.BorderColor != Color.Empty)
        currentCheckBoxStyle.BorderColor = cStyle.BorderColor;
      if (cStyle.CheckColor != Color.Empty)
        currentCheckBoxStyle.CheckColor = cStyle.CheckColor;
      if (cStyle.FillStyle != FillStyle.BackwardVertical)
        currentCheckBoxStyle.FillStyle = cStyle.FillStyle;
      if (cStyle.Transparency != 0)
        currentCheckBoxStyle.Transparency = cStyle.Transparency;
      if (cStyle.TransparencyLevel != TransparencyLevel.Partial)
        currentCheckBoxStyle.TransparencyLevel = cStyle.TransparencyLevel;
      if (cStyle.CheckedImage != null)
        currentCheckBoxStyle.CheckedImage = cStyle.CheckedImage;
      if (cStyle.IndeterminateImage != null)
        currentCheckBoxStyle.IndeterminateImage = cStyle.IndeterminateImage;
      if (cStyle.UncheckedImage != null)
        currentCheckBoxStyle.UncheckedImage = cStyle.UncheckedImage;
      if (cStyle.ButtonSize != new Size(11, 11))
        currentCheckBoxStyle.ButtonSize = cStyle.ButtonSize;
      // After merging, Transparency becomes an alpha. At 255 the colors stay as merged; otherwise
      // both back colors take the alpha, and border and check colors do so only at
      // TransparencyLevel.Full.
      Int32 alpha = CommonMethods.GetAlphaValue(currentCheckBoxStyle.Transparency);
      if (alpha == 255) return;
      currentCheckBoxStyle.BackColor = Color.FromArgb(alpha, currentCheckBoxStyle.BackColor);
      currentCheckBoxStyle.BackFadeColor = Color.FromArgb(alpha, currentCheckBoxStyle.BackFadeColor);
      if (currentCheckBoxStyle.TransparencyLevel == TransparencyLevel.Full){
        currentCheckBoxStyle.BorderColor = Color.FromArgb(alpha, currentCheckBoxStyle.BorderColor);
        currentCheckBoxStyle.CheckColor = Color.FromArgb(alpha, currentCheckBoxStyle.CheckColor);
      }
    }

    /// <summary>
    /// Only colors are overwritten, so the BackwardDiagonal fill from the defaults stays in effect.
    /// </summary>
    private void SetClassicCheckBoxStyle(){
      currentCheckBoxStyle.BackColor = SystemColors.Window;
      currentCheckBoxStyle.BackFadeColor = SystemColors.Window;
      currentCheckBoxStyle.BorderColor = SystemColors.ControlDark;
      currentCheckBoxStyle.CheckColor = SystemColors.WindowText;
    }

    /// <summary>
    /// The control surface itself is made transparent so only the box and text show; the Default,
    /// Vista and XP overrides do the same.
    /// </summary>
    protected override void SetClassicColorStyle(){
      base.SetClassicColorStyle();
      currentColorStyle.BackColor = Color.Transparent;
      currentColorStyle.BackFadeColor = Color.Transparent;
      currentColorStyle.BorderColor = Color.Transparent;
    }

    private void SetDefaultCheckBoxStyle(){
      currentCheckBoxStyle.BackColor = Color.FromArgb(225, 225, 225);
      currentCheckBoxStyle.BackFadeColor = Color.White;
      currentCheckBoxStyle.BorderColor = Color.Gray;
      currentCheckBoxStyle.CheckColor = Color.Black;
      currentCheckBoxStyle.FillStyle = FillStyle.BackwardDiagonal;
    }

    protected override void SetDefaultColorStyle(){
      base.SetDefaultColorStyle();
      currentColorStyle.BackColor = Color.Transparent;
      currentColorStyle.BackFadeColor = Color.Transparent;
      currentColorStyle.BorderColor = Color.Transparent;
    }

    /// <summary>
    /// BackFadeColor is not set here, so it keeps the default White. The user's ButtonSize still
    /// applies under the Vista theme when it differs from 11x11.
    /// </summary>
    private void SetVistaCheckBoxStyle(){
      currentCheckBoxStyle.BackColor = Color.FromArgb(218, 233, 239);
      currentCheckBoxStyle.BorderColor = Color.FromArgb(150, 154, 157);
      currentCheckBoxStyle.CheckColor = Color.FromArgb(72, 74, 123);
      currentCheckBoxStyle.CheckedImage = GetResource("CheckSelectedVista");
      currentCheckBoxStyle.IndeterminateImage = GetResource("CheckIndeterminateVista");
      currentCheckBoxStyle.UncheckedImage = GetResource("CheckNormalVista");
      if (_checkBoxStyle != null && _checkBoxStyle.ButtonSize != new Size(11, 11))
        currentCheckBoxStyle.ButtonSize = _checkBoxStyle.ButtonSize;
    }

    protected override void SetVistaColorStyle(){
      base.SetVistaColorStyle();
      currentColorStyle.BackColor = Color.Transparent;
      currentColorStyle.BackFadeColor = Color.Transparent;
      currentColorStyle.BorderColor = Color.Transparent;
    }

    private void SetXPCheckBoxStyle(){
      // An empty theme name reapplies the defaults. Otherwise only back and border colors change,
      // picked by color scheme name, and any other name takes the default case.
      if (CommonMethods.xpThemeName == "") SetDefaultCheckBoxStyle();
      else
        switch (CommonMethods.xpColorName){
          case "homestead":
            currentCheckBoxStyle.BackColor = Color.FromArgb(233, 230, 224);
            currentCheckBoxStyle.BorderColor = Color.FromArgb(142, 153, 125);
            break;
          case "metallic":
            currentCheckBoxStyle.BackColor = Color.FromArgb(230, 233, 238);
            currentCheckBoxStyle.BorderColor = Color.FromArgb(148, 149, 162);
            break;
          default:
            currentCheckBoxStyle.BackColor = Color.FromArgb(225, 221, 213);
            currentCheckBoxStyle.BorderColor = Color.FromArgb(120, 152, 181);
            break;
        }
    }

    protected override void SetXPColorStyle(){
      base.SetXPColorStyle();
      currentColorStyle.BackColor = Color.Transparent;
      currentColorStyle.BackFadeColor = Color.Transparent;
      currentColorStyle.BorderColor = Color.Transparent;
    }

    /// <summary>
    /// A null style is never serialized; otherwise the style's own change flag decides.
    /// </summary>
    private Boolean ShouldSerializeCheckButtonStyle(){
      if (_checkBoxStyle == null) return false;
      else return _checkBoxStyle.IsStyleChanged();
    }

    private void UpdateCheckBoxLayout(){
      UpdateCurrentCheckBoxStyle();
      // Left-to-right puts the box 2 px from the left and centers it vertically; client height 18
      // with an 11 px button gives Y = clientRect.Y + 3.5. Right-to-left puts it ButtonSize.Width
      // + 3 from the right edge, so client X 0 and width 50 give X = 36.
      if (RightToLeft == RightToLeft.No){
        _checkBoxRect = new RectangleF(
          clientRect.X + 2,
          clientRect.Y + (clientRect.Height - currentCheckBoxStyle.ButtonSize.Height) / 2,
          currentCheckBoxStyle.ButtonSize.Width,
          currentCheckBoxStyle.ButtonSize.Height);
      } else {
        _checkBoxRect = new RectangleF(
          clientRect.X + clientRect.Width - (currentCheckBoxStyle.ButtonSize.Width + 2 + 1),
          clientRect.Y + (clientRect.Height - currentCheckBoxStyle.ButtonSize.Height) / 2,
          currentCheckBoxStyle.ButtonSize.Width,
          currentCheckBoxStyle.ButtonSize.Height);
      }
    }

    /// <summary>
    /// Order matters: Reset, then defaults, then theme or user values on top, so any field a theme
    /// or user style leaves alone keeps its default.
    /// </summary>
    private void UpdateCurrentCheckBoxStyle(){
      currentCheckBoxStyle.Reset();
      SetDefaultCheckBoxStyle();
      if (UseTheme){
        switch (VisualStyle){
          case (VisualStyle.Classic):
            SetClassicCheckBoxStyle();
            break;
          case (VisualStyle.XP):
            SetXPCheckBoxStyle();
            break;
          case (VisualStyle.Vista):
            SetVistaCheckBoxStyle();
            break;
        }
      } else SetCheckBoxStyle(_checkBoxStyle);
    }

    public override void UpdateLayout(){
      base.UpdateLayout();
      // A nonzero allowUpdate skips all recalculation but still invalidates. Rectangles are
      // cleared first so empty text leaves _textRect Empty, and the box is placed before the text
      // because the text rectangle depends on it.
      if (allowUpdate == 0){
        _checkBoxRect = RectangleF.Empty;
        _textRect = RectangleF.Empty;
        textSize = SizeF.Empty;
        if (!String.IsNullOrEmpty(Text)){
          Bitmap bitmap = new Bitmap(2, 2);
          Graphics g = Graphics.FromImage(bitmap);
          textSize = GetTextSize(g, Text, currentFormatStyle.Font, 1);
          g.Dispose();
          bitmap.Dispose();
        }
        UpdateCheckBoxLayout();
        UpdateTextLayout();
      }
      Invalidate();
    }

    private void UpdateTextLayout(){
      if (!String.IsNullOrEmpty(Text)){
        if (RightToLeft == RightToLeft.No){
          // Text starts 3 px after the box and is shifted up 1 px from center; a box at X 2 with
          // width 11 puts the text at X 16.
          _textRect = new RectangleF(
            _checkBoxRect.X + _checkBoxRect.Width + 2 + 1,
            clientRect.Y - 1 + (clientRect.Height - textSize.Height) / 2,
            textSize.Width,
            textSize.Height);
        } else{
          // Right-to-left places text left of the box. Client X 0, width 100, text width 40 and
          // button 11 give X = 100 - 57 = 43, so the text ends at 83 while the box starts at 86.
          _textRect = new RectangleF(
            clientRect.X + clientRect.Width - (textSize.Width + currentCheckBoxStyle.ButtonSize.Width + 2 + 4),
            clientRect.Y - 1 + (clientRect.Height - textSize.Height) / 2,
            textSize.Width,
            textSize.Height);
        }
      }
    }

    /// <summary>
    /// Raised by each assignment to Checked, after CheckState has been set.
    /// </summary>
    public event EventHandler CheckedChanged;

    /// <summary>
    /// Raised only when CheckState actually changes value.
    /// </summary>
    public event EventHandler CheckStateChanged;

    #region 属性

    [Category("Behavior"),
    DefaultValue(false),
    Description("Determines whether the check box state is altered when control is clicked.")]
    public Boolean AutoCheck{
      get{return _autoCheck;}
      set{_autoCheck = value;}
    }

    [Browsable(false)]
    public override Boolean AutoSize{
      get{return _autoSize;}
      set{
        if (_autoSize == value) return;
        _autoSize = value;
        // In design mode the handle is recreated before layout and the designer refresh.
        if (DesignMode) RecreateHandle();
        UpdateLayout();
        UpdateControlInDesigner();
      }
    }

    [Browsable(false),
    Description("Gets the bounds of the check box.")]
    public RectangleF CheckBoxRect{
      get { return _checkBoxRect; }
    }

    [Category("Style"),
    Description("Gets or sets the drawing style of the check box.")]
    public CheckBoxButtonStyle CheckButtonStyle{
      get{ return _checkBoxStyle; }
      set{
        // Reassigning the same instance returns early so the handler is not added twice.
        if (_checkBoxStyle == value) return;
        if (_checkBoxStyle != null)
          _checkBoxStyle.StyleChanged -= OnStyleChanged;
        _checkBoxStyle = value;
        if (_checkBoxStyle != null)
          _checkBoxStyle.StyleChanged += OnStyleChanged;
      }
    }

    [Category("Behavior"),
    DefaultValue(false),
    RefreshProperties(RefreshProperties.Repaint),
    Description("Indicates whether the check box is checked or unchecked.")]
    public Boolean Checked{
      // Indeterminate reads as false here.
      get { return _checkState == CheckState.Checked; }
      set{
        // Assigning false from Indeterminate yields Unchecked.
        if (value) CheckState = CheckState.Checked;
        else CheckState = CheckState.Unchecked;
        OnCheckedChanged(this, EventArgs.Empty);
      }
    }


    [Category("Behavior"),
    DefaultValue(CheckState.Unchecked),
    RefreshProperties(RefreshProperties.Repaint),
    Description("Gets or sets a value representing the current state of the check box.")]
    public virtual CheckState CheckState{
      get { return _checkState; }
      set{
        // An equal value returns early with no repaint and no event.
        if (_checkState == value) return;
        _checkState = value;
        Invalidate();
        OnCheckStateChanged(this, EventArgs.Empty);
      }
    }

    public override RightToLeft RightToLeft{
      get{ return base.RightToLeft; }
      set{
        if (base.RightToLeft == value) return;
        base.RightToLeft = value;
        // Re-layout mirrors the box and text positions for the new direction.
        UpdateLayout();
      }
    }

    public override string Text{
      get{ return base.Text; }
      set{
        if (base.Text == value) return;
        base.Text = value;
        // A text change re-measures and re-places both rectangles, then refreshes the designer.
        UpdateLayout();
        UpdateControlInDesigner();
      }
    }

    [Browsable(false),
    Description("Gets the bounds of the text.")]
    public RectangleF TextRect{
      get { return _textRect; }
    }

    [Category("Behavior"),
    DefaultValue(false),
    RefreshProperties(RefreshProperties.Repaint),
    Description("Gets or sets a value indicating whether the CheckBox will allow three check states rather than two.")]
    public Boolean ThreeState{
      // Changing this leaves the current state alone. Turning it off while Indeterminate keeps
      // Indeterminate until the next toggle, where Checked reads false and the state becomes
      // Checked.
      get{return _threeState;}
      set{
        if (_threeState == value) return;
        _threeState = value;
      }
    }

    #endregion
  }
}
