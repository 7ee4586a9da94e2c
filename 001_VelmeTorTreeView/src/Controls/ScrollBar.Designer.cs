using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VelmeTor.TreeView.Drawing;
using VelmeTor.TreeView.Style;

namespace VelmeTor.TreeView.Controls {  
    public partial class ScrollBar {
        private Orientation _scrollType = Orientation.Vertical;
        private int _max = 100;
        private int _min = 0;
        private int _largeChange = 10;
        private int _smallChange = 1;
        private int _size = 15;
        private int _value = 0;
        private int _prevValue = 0;
        private VisualStyle _visualStyle = VisualStyle.Vista;
        private bool _useTheme = false;
        private bool _isMouseWheelActive = false;
        private BorderCornerShape _cornerShape = new BorderCornerShape(CornerShape.Rounded);
        private ScrollBarStyle _style;
        

        public event EventHandler EndScroll;
        public event EventHandler Scroll;
        public event EventHandler ValueChanged;
        
        public bool IsMouseWheelActive {
            get {return _isMouseWheelActive;}
        }
        public int LargeChange {
            get {return _largeChange;}
            set {_largeChange = value;}
        }
        public int Maximum {
            get {return _max;}
            set {
                if (value == 0)
                {
                    _max = 1;
                }
                else
                {
                    _max = value;
                }
                if (_value>_max)
                {
                    this.Value = _max;
                }
                this.UpdateLayout();
            }
        }
        public int Minimum {
            get {return _min;}
            set {_min = value;}
        }
        public Orientation Orientation {
            get {return _scrollType;}
            set {
                if (_scrollType != value)
                {
                    _scrollType = value;
                    switch (_scrollType)
                    {
                        case Orientation.Horizontal:
                            this.Width = this.Height; break;
                        case Orientation.Vertical:
                            this.Height = this.Width; break;
                    }
                    this.UpdateLayout();
                }
            }
        }
        public int PrevValue {
            get {return _prevValue;}
        }
        public int SmallChange {
            get {return _smallChange;}
            set {_smallChange = value;}
        }

        [Category("Appearance")]
        public ScrollBarStyle Style {
            get {
                return _style;
            }
            set {
                if (_style != value) {
                    if (_style != null) {
                        _style.StyleChanged -= new StyleEventHandler(OnStyleChanged);
                    }
                    _style = value;
                    if (_style != null) {
                        _style.StyleChanged += new StyleEventHandler(OnStyleChanged);
                    }
                    this.RepaintAll();
                }
            }
        }

        [DefaultValue(false), Category("Appearance")]
        public bool UseTheme {
            get {return _useTheme;}
            set {
                if (_useTheme != value) {
                    _useTheme = value;
                    this.RepaintAll();
                }
            }
        }
        public int Value {
            get {return _value;}
            set {if (_value != value) {SetValue(value); OnValueChanged(EventArgs.Empty);}}
        }
        
        [Category("Appearance"), DefaultValue(2), Description("Specifies the visual style of the List.")]
        public VisualStyle VisualStyle {
            get {return _visualStyle;}
            set {
                if (_visualStyle != value) {
                    _visualStyle = value;
                    this.RepaintAll();
                }
            }
        }

        private IContainer components;
        private ScrollBarButton btnBottomRight;
        private ScrollBarButton btnMiddle;
        private ScrollBarButton btnTopLeft;
        private bool moveSliderUp;
        private Timer scrollTimer;
        private int scrollStep;
        private int emptySpace = 1;
        private Point startPos = new Point();
        private ScrollBarStyle currentStyle;
        protected bool scrollTimerRunning = false;

        public ScrollBar() {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            this.TabStop = false;
            //btnBottomRight
            btnBottomRight.Size = new Size(_size, _size);
            btnBottomRight.Click += new EventHandler(OnButtonClick);
            btnBottomRight.Paint += new PaintEventHandler(btnBottomRight_Paint);
            btnBottomRight.MouseDown += new MouseEventHandler(btnBottomRight_MouseDown);
            btnBottomRight.MouseUp += new MouseEventHandler(btnBottomRight_MouseUp);
            btnBottomRight.MouseWheel += new MouseEventHandler(btnBottomRight_MouseWheel);
            btnBottomRight.MouseEnter += new EventHandler(btnBottomRight_MouseEnter);
            btnBottomRight.MouseLeave += new EventHandler(btnBottomRight_MouseLeave);

            //btnMiddle
            btnMiddle.Click += new EventHandler(OnButtonClick);
            btnMiddle.Paint += new PaintEventHandler(btnMiddle_Paint);
            btnMiddle.MouseDown += new MouseEventHandler(btnMiddle_MouseDown);
            btnMiddle.MouseMove += new MouseEventHandler(btnMiddle_MouseMove);
            btnMiddle.MouseWheel += new MouseEventHandler(btnMiddle_MouseWheel);
            btnMiddle.MouseEnter += new EventHandler(btnMiddle_MouseEnter);
            btnMiddle.MouseLeave += new EventHandler(btnMiddle_MouseLeave);
            btnMiddle.MouseUp += new MouseEventHandler(btnMiddle_MouseUp);

            //btnTopLeft
            btnTopLeft.Size = new Size(_size, _size);
            btnTopLeft.Click += new EventHandler(OnButtonClick);
            btnTopLeft.Paint += new PaintEventHandler(btnTopLeft_Paint);
            btnTopLeft.MouseDown += new MouseEventHandler(btnTopLeft_MouseDown);
            btnTopLeft.MouseUp += new MouseEventHandler(btnTopLeft_MouseUp);
            btnTopLeft.MouseWheel += new MouseEventHandler(btnTopLeft_MouseWheel);
            btnTopLeft.MouseEnter += new EventHandler(btnTopLeft_MouseEnter);
            btnTopLeft.MouseLeave += new EventHandler(btnTopLeft_MouseLeave);

            this.Style = new ScrollBarStyle();
            currentStyle = new ScrollBarStyle();

            //scrollTimer
            scrollTimerRunning = false;
            scrollTimer.Tick += new EventHandler(scrollTimer_Tick);
        }

        //********************** btnBottomRight & Events **********************
        private void btnBottomRight_MouseDown(object sender, MouseEventArgs e) {
            this.OnButtonClick(sender, EventArgs.Empty);
            this.scrollStep = _smallChange;
            this.MoveRightBottom(_smallChange);
        }
        private void btnBottomRight_MouseEnter(object sender, EventArgs e) {
            btnBottomRight.Invalidate();
        }
        private void btnBottomRight_MouseLeave(object sender, EventArgs e) {
            btnBottomRight.Invalidate();
        }
        private void btnBottomRight_MouseUp(object sender, MouseEventArgs e) {
            scrollTimerRunning = false;
            scrollTimer.Stop();
            scrollTimer.Interval = 500;
        }
        private void btnBottomRight_MouseWheel(object sender, MouseEventArgs e) {
            this.ScrollWithWheel((e.Delta < 0));
        }
        private void btnBottomRight_Paint(object sender, PaintEventArgs e) {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            btnBottomRight.BackColor = currentStyle.BackFadeColor;
            RectangleF rect = btnBottomRight.ClientRectangle;
            rect.Width -= 1; rect.Height -= 1;
            if ((rect.Width > 2) && (rect.Height > 2)) {
                if (_visualStyle != VisualStyle.Vista) {
                    DrawRoundCorners(e.Graphics, CommonMethods.ConvertToIntRect(rect));
                }
                if (_visualStyle != VisualStyle.XP) {
                    GraphicsPath path = new GraphicsPath();
                    Brush brush = null;
                    if (_visualStyle == VisualStyle.Vista) {
                        brush = CommonMethods.GetBrush(rect, currentStyle.ButtonFillStyle, CommonMethods.ChangeColor(currentStyle.ArrowColor, 75, true), currentStyle.ArrowColor);
                    }
                    else {
                        brush = CommonMethods.GetBrush(rect, currentStyle.ButtonFillStyle, currentStyle.ArrowColor, currentStyle.ArrowColor);
                    }
                    rect.Inflate(-3, -3);
                    switch (_scrollType) {
                        case Orientation.Horizontal:
                            if (this.Width == _size*2) {rect.Inflate(0,-1);}
                            path.AddLine(rect.X + ((rect.Width / 4F)) + 0.5F, rect.Y, rect.X + (rect.Width * 3F / 4F) + 0.5F, rect.Y + rect.Height / 2F);
                            path.AddLine(rect.X + rect.Width * 3 / 4F + 0.5F, rect.Y + rect.Height / 2F, rect.X + rect.Width / 4F + 0.5F, rect.Y + rect.Height);
                            path.AddLine(rect.X + rect.Width / 4F + 0.5F, rect.Y + rect.Height, rect.X + rect.Width / 4F + 0.5F, rect.Y);
                            break;
                        case Orientation.Vertical:
                            if (this.Height == _size*2) {rect.Inflate(0,-1);}
                            path.AddLine(rect.X, rect.Y + rect.Height / 4F + 0.5F, rect.X + rect.Width, rect.Y + rect.Height / 4F + 0.5F);
                            path.AddLine(rect.X + rect.Width, rect.Y + rect.Height / 4F + 0.5F, rect.X + rect.Width / 2F, rect.Y + rect.Height * 3 / 4F + 0.5F);
                            path.AddLine(rect.X + rect.Width / 2F, rect.Y + rect.Height * 3 / 4F + 0.5F, rect.X, rect.Y + rect.Height / 4F + 0.5F);
                            break;
                    }
                    e.Graphics.FillPath(brush, path);
                    brush.Dispose();
                    path.Dispose();
                }
                else {
                    rect.Inflate(-3.5F, -3.5F);
                    Pen arrowPen = new Pen(currentStyle.ArrowColor, 2F);
                    arrowPen.Color = ChangeColorToDisabled(arrowPen.Color);
                    switch (_scrollType) {
                        case Orientation.Horizontal:
                            if (this.Width == _size*2) {rect.Inflate(0,-1);}
                            e.Graphics.DrawLine(arrowPen, rect.X + (rect.Width * 3F / 4F), rect.Y + rect.Height / 2F, rect.X + rect.Width / 4F, rect.Y);
                            e.Graphics.DrawLine(arrowPen, rect.X + (rect.Width * 3F / 4F), rect.Y + rect.Height / 2F, rect.X + rect.Width / 4F, rect.Y + rect.Height);
                            break;
                        case Orientation.Vertical:
                            if (this.Height == _size*2) {rect.Inflate(0,-1);}
                            e.Graphics.DrawLine(arrowPen, rect.X + rect.Width / 2F, (rect.Y + (rect.Height * 3F / 4F)) + 1F, rect.X, rect.Y + rect.Height / 4F);
                            e.Graphics.DrawLine(arrowPen, rect.X + rect.Width / 2F, (rect.Y + (rect.Height * 3F / 4F)) + 1F, rect.X + rect.Width, rect.Y + rect.Height / 4F);
                            break;
                    }
                    arrowPen.Dispose();
                }
            }
       }
        
        //********************** btnMiddle & Events **********************
        private void btnMiddle_MouseDown(object sender, MouseEventArgs e) {
            this.OnButtonClick(sender, EventArgs.Empty);
            this.startPos = new Point(e.X, e.Y);
        }
        private void btnMiddle_MouseEnter(object sender, EventArgs e) {
            if (this.Enabled) { btnMiddle.Invalidate(); }
        }
        private void btnMiddle_MouseLeave(object sender, EventArgs e) {
            if (this.Enabled) { btnMiddle.Invalidate(); }
        }
        private void btnMiddle_MouseMove(object sender, MouseEventArgs e) {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                Point relativePoint = this.PointToClient(Control.MousePosition);
                int newValue = 0;
                this.SuspendLayout();
                switch (_scrollType) {
                    case Orientation.Horizontal:
                        if (emptySpace > 0) {
                            if (this.RightToLeft == RightToLeft.Yes) {
                                int tLength = this.Width - 2*(btnTopLeft.Width + 1);
                                newValue = (((relativePoint.X - this.startPos.X) - ((((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1) + tLength) - this.btnMiddle.Width)) * this.Maximum) / emptySpace;
                                newValue = newValue * (-1);
                            }
                            else {
                                newValue = (((relativePoint.X - this.startPos.X) - ((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1)) * this.Maximum) / emptySpace;
                            }
                        }
                        break;
                    case Orientation.Vertical:
                        if (emptySpace > 0) {
                            newValue = (((relativePoint.Y - this.startPos.Y) - ((this.btnTopLeft.Top + this.btnTopLeft.Height) + 1)) * this.Maximum) / emptySpace;
                        } break;
                }
                if (newValue < 0) {
                    newValue = 0;
                } else {
                    if (newValue > _max) {
                        newValue = _max;
                    }
                }
                OnScroll(EventArgs.Empty);
                Value = newValue;
                this.ResumeLayout(false);
            }
        }
        private void btnMiddle_MouseUp(object sender, MouseEventArgs e) {
            OnEndScroll(EventArgs.Empty);
        }
        private void btnMiddle_MouseWheel(object sender, MouseEventArgs e) {
            this.ScrollWithWheel((e.Delta < 0));
        }
        private void btnMiddle_Paint(object sender, PaintEventArgs e) {
            if (this.Enabled) {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                btnMiddle.BackColor = this.currentStyle.BackFadeColor;
                Rectangle rect = btnMiddle.ClientRectangle;
                rect.Width -= 1; rect.Height -= 1;
                this.DrawRoundCorners(e.Graphics, rect);
                rect.Inflate(-1, -1);
                bool drawThumb = this.VisualStyle != VisualStyle.Classic;
                switch (_scrollType) {
                    case Orientation.Horizontal:
                        if (btnMiddle.Width <= 20) { drawThumb = false; }
                        break;
                    case Orientation.Vertical:
                        if (btnMiddle.Height <= 20) { drawThumb = false; }
                        break;
                }
                if (drawThumb) {
                    e.Graphics.SmoothingMode = SmoothingMode.Default;
                    rect.Inflate(-4, -4);
                    Color backClr = CommonMethods.ChangeColor(currentStyle.ButtonFadeColor, 25, true);
                    Color foreClr = CommonMethods.ChangeColor(currentStyle.ButtonColor, 15, false);
                    Pen thumbPen = new Pen(backClr, 1F);
                    float step = -0.5F;
                    for (int i = 0; i <= 7; i++) {
                        if (i % 2 == 0) { step = -0.5F; thumbPen.Color = backClr; }
                        else { step = 0.5F; thumbPen.Color = foreClr; }
                        switch (_scrollType) {
                            case Orientation.Horizontal:
                                e.Graphics.DrawLine(thumbPen, rect.X + ((rect.Width / 2) - 3) + i, rect.Y + step, (rect.X + ((rect.Width / 2) - 3)) + i, (rect.Y + rect.Height) + step);
                                break;
                            case Orientation.Vertical:
                                e.Graphics.DrawLine(thumbPen, rect.X + step, rect.Y + ((rect.Height / 2) - 3) + i, (rect.X + rect.Width) + step, rect.Y + ((rect.Height / 2) - 3) + i);
                                break;
                        }
                    }
                    thumbPen.Dispose();
                }
            }
        }
        
        //********************** btnTopLeft & Events **********************
        private void btnTopLeft_MouseDown(object sender, MouseEventArgs e) {
            this.OnButtonClick(sender, EventArgs.Empty);
            this.scrollStep = _smallChange;
            MoveLeftTop(_smallChange);
        }
        private void btnTopLeft_MouseEnter(object sender, EventArgs e) {
            btnTopLeft.Invalidate();
        }
        private void btnTopLeft_MouseLeave(object sender, EventArgs e) {
            btnTopLeft.Invalidate();
        }
        private void btnTopLeft_MouseUp(object sender, MouseEventArgs e) {
            scrollTimerRunning = false;
            scrollTimer.Stop();
            scrollTimer.Interval = 500;
        }
        private void btnTopLeft_MouseWheel(object sender, MouseEventArgs e) {
            ScrollWithWheel((e.Delta < 0));
        }
        private void btnTopLeft_Paint(object sender, PaintEventArgs e) {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            btnTopLeft.BackColor = currentStyle.BackFadeColor;
            RectangleF rect = btnTopLeft.ClientRectangle;
            rect.Width -= 1; rect.Height -= 1;
            if ((rect.Width > 2) && (rect.Height > 2)) {
                if (_visualStyle != VisualStyle.Vista) {
                    this.DrawRoundCorners(e.Graphics, CommonMethods.ConvertToIntRect(rect));
                }
                if (_visualStyle != VisualStyle.XP) {
                    GraphicsPath path = new GraphicsPath();
                    Brush brush = null;
                    if (_visualStyle == VisualStyle.Vista) {
                        brush = CommonMethods.GetBrush(rect, currentStyle.ButtonFillStyle, CommonMethods.ChangeColor(currentStyle.ArrowColor, 75, true), currentStyle.ArrowColor);
                    }
                    else {
                        brush = CommonMethods.GetBrush(rect, currentStyle.ButtonFillStyle, currentStyle.ArrowColor, currentStyle.ArrowColor);
                    }
                    rect.Inflate(-3, -3);
                    switch (_scrollType) {
                        case Orientation.Horizontal:
                            if (this.Width == _size*2) {rect.Inflate(0,-1);}
                            path.AddLine(rect.X + rect.Width / 4F, rect.Y + rect.Height / 2F, rect.X + rect.Width * 3F / 4F, rect.Y);
                            path.AddLine(rect.X + rect.Width * 3F / 4F, rect.Y, rect.X + rect.Width * 3F / 4F, rect.Y + rect.Height);
                            path.AddLine(rect.X + rect.Width * 3F / 4F, rect.Y + rect.Height, rect.X + rect.Width / 4F, rect.Y + rect.Height / 2F);
                            break;
                        case Orientation.Vertical:
                            if (this.Height == _size*2) {rect.Inflate(0,-1);}
                            path.AddLine(rect.X + rect.Width / 2F, rect.Y + rect.Height / 4F, rect.X + rect.Width, rect.Y + rect.Height * 3F / 4F);
                            path.AddLine(rect.X + rect.Width, rect.Y + rect.Height * 3F / 4F, rect.X, rect.Y + rect.Height * 3F / 4F);
                            path.AddLine(rect.X, rect.Y + rect.Height * 3F / 4F, rect.X + rect.Width / 2F, rect.Y + rect.Height / 4F);
                            break;
                    }
                    e.Graphics.FillPath(brush, path);
                    brush.Dispose();
                    path.Dispose();
                }
                else {
                    rect.Inflate(-3.5F, -3.5F);
                    Pen arrowPen = new Pen(currentStyle.ArrowColor, 2F);
                    arrowPen.Color = ChangeColorToDisabled(arrowPen.Color);
                    switch (_scrollType) {
                        case Orientation.Horizontal:
                            if (this.Width == _size*2) {rect.Inflate(0,-1); rect.X+=1;}
                            e.Graphics.DrawLine(arrowPen, rect.X + (rect.Width / 4F) - 1F, rect.Y + rect.Height / 2F, rect.X + (rect.Width * 3F / 4F) - 1F, rect.Y);
                            e.Graphics.DrawLine(arrowPen, rect.X + (rect.Width / 4F) - 1F, rect.Y + rect.Height / 2F, rect.X + (rect.Width * 3F / 4F) - 1F, rect.Y + rect.Height);
                            break;
                        case Orientation.Vertical:
                            if (this.Height == _size*2) {rect.Inflate(0,-1);}
                            e.Graphics.DrawLine(arrowPen, rect.X + rect.Width / 2F, rect.Y + rect.Height / 4F, rect.X, rect.Y + (rect.Height * 3F / 4F) + 1F);
                            e.Graphics.DrawLine(arrowPen, rect.X + rect.Width / 2F, rect.Y + rect.Height / 4F, rect.X + rect.Width, rect.Y + (rect.Height * 3F / 4F) + 1F);
                            break;
                    }
                    arrowPen.Dispose();
                }
            }
        }
        
        private Color ChangeColorToDisabled(Color clr) {
            if (this.Enabled) {return clr;}
            else {return Color.FromArgb(96, clr);}
        } 
        #region Dispose
        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            btnTopLeft.Click -= new EventHandler(OnButtonClick);
            btnTopLeft.Paint -= new PaintEventHandler(btnTopLeft_Paint);
            btnTopLeft.MouseDown -= new MouseEventHandler(btnTopLeft_MouseDown);
            btnTopLeft.MouseUp -= new MouseEventHandler(btnTopLeft_MouseUp);
            btnTopLeft.MouseWheel -= new MouseEventHandler(btnTopLeft_MouseWheel);
            btnTopLeft.MouseEnter -= new EventHandler(btnTopLeft_MouseEnter);
            btnTopLeft.MouseLeave -= new EventHandler(btnTopLeft_MouseLeave);
            btnMiddle.Click -= new EventHandler(OnButtonClick);
            btnMiddle.Paint -= new PaintEventHandler(btnMiddle_Paint);
            btnMiddle.MouseDown -= new MouseEventHandler(btnMiddle_MouseDown);
            btnMiddle.MouseMove -= new MouseEventHandler(btnMiddle_MouseMove);
            btnMiddle.MouseWheel -= new MouseEventHandler(btnMiddle_MouseWheel);
            btnMiddle.MouseEnter -= new EventHandler(btnMiddle_MouseEnter);
            btnMiddle.MouseLeave -= new EventHandler(btnMiddle_MouseLeave);
            btnBottomRight.Click -= new EventHandler(OnButtonClick);
            btnBottomRight.Paint -= new PaintEventHandler(btnBottomRight_Paint);
            btnBottomRight.MouseDown -= new MouseEventHandler(btnBottomRight_MouseDown);
            btnBottomRight.MouseUp -= new MouseEventHandler(btnBottomRight_MouseUp);
            btnBottomRight.MouseWheel -= new MouseEventHandler(btnBottomRight_MouseWheel);
            btnBottomRight.MouseEnter -= new EventHandler(btnBottomRight_MouseEnter);
            btnBottomRight.MouseLeave -= new EventHandler(btnBottomRight_MouseLeave);
            scrollTimer.Tick -= new EventHandler(scrollTimer_Tick);
            
            if (components != null)
            {
              components.Dispose();
            }
          }
          base.Dispose(disposing);
        }
        #endregion

        private void DrawRoundCorners(Graphics g, Rectangle rect) {
            
            byte corner = 2;
            byte cornerDoubled = (byte)(corner*2);
            
            Pen borderPen = new Pen(currentStyle.BorderColor, 1F);
            borderPen.Color = ChangeColorToDisabled(borderPen.Color);
            if (_visualStyle == VisualStyle.Classic) {
                SolidBrush classicBrush = new SolidBrush(currentStyle.ButtonColor);
                g.FillRectangle(classicBrush, rect);
                borderPen.Color = CommonMethods.ChangeColor(currentStyle.BorderColor, 90, true);
                borderPen.Color = ChangeColorToDisabled(borderPen.Color);
                g.DrawLine(borderPen, rect.X, rect.Y, (rect.X + rect.Width), rect.Y);
                g.DrawLine(borderPen, rect.X, rect.Y, rect.X, (rect.Y + rect.Height));
                borderPen.Color = currentStyle.BorderColor;
                borderPen.Color = ChangeColorToDisabled(borderPen.Color);
                g.DrawLine(borderPen, (rect.X + rect.Width), rect.Y, (rect.X + rect.Width), (rect.Y + rect.Height));
                g.DrawLine(borderPen, rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
                borderPen.Dispose();
                classicBrush.Dispose();
            }
            else {
                LinearGradientBrush buttonFillBrush = new LinearGradientBrush(rect, currentStyle.ButtonColor, currentStyle.ButtonFadeColor, CommonMethods.GetGradientAngle(currentStyle.ButtonFillStyle), false);
                GraphicsPath path = new GraphicsPath();
                path.AddLine(rect.X + corner, rect.Y, (rect.X + rect.Width) - corner, rect.Y);
                path.AddArc((rect.X + rect.Width) - cornerDoubled, rect.Y, cornerDoubled, cornerDoubled, 270.0F, 90.0F);
                path.AddLine((rect.X + rect.Width), rect.Y + corner, rect.X + rect.Width, (rect.Y + rect.Height) - corner);
                path.AddArc((rect.X + rect.Width) - cornerDoubled, (rect.Y + rect.Height) - cornerDoubled, cornerDoubled, cornerDoubled, 0, 90);
                path.AddLine(rect.X + rect.Width - corner, rect.Y + rect.Height, rect.X + corner, rect.Y + rect.Height);
                path.AddArc(rect.X, (rect.Y + rect.Height) - cornerDoubled, cornerDoubled, cornerDoubled, 90, 90);
                path.AddLine(rect.X, (rect.Y + rect.Height) - corner, rect.X, rect.Y + corner);
                path.AddArc(rect.X, rect.Y, cornerDoubled, cornerDoubled, 180, 90);
                g.FillPath(buttonFillBrush, path);
                g.DrawPath(borderPen, path);
                buttonFillBrush.Dispose();
            }
            borderPen.Dispose();
        }
        
        public int GetThumbLength() {
            switch (_scrollType) {
                case Orientation.Horizontal:
                    return btnMiddle.Width;
                case Orientation.Vertical:
                    return btnMiddle.Height;
            }
            return 0;
        }

        public int GetTrackLength() {
            switch (_scrollType) {
                case Orientation.Horizontal:
                    return this.Width - 2*(this.btnTopLeft.Width + 1);
                case Orientation.Vertical:
                    return this.Height - 2*(this.btnBottomRight.Height + 1);
            }
            return 0;
        }
        
        public int GetValue() {
            return _value;
        }

        private void InitializeComponent() {
            this.components = new Container();
            this.btnTopLeft = new ScrollBarButton();
            this.btnMiddle = new ScrollBarButton();
            this.btnBottomRight = new ScrollBarButton();
            this.scrollTimer = new Timer(this.components);
            this.SuspendLayout();
            this.btnTopLeft.BackColor = Color.Transparent;
            this.btnTopLeft.Dock = DockStyle.Top;
            this.btnTopLeft.Location = new Point(0, 0);
            this.btnTopLeft.Name = "btnTopLeft";
            this.btnTopLeft.Size = new Size(0x18, 0x18);
            this.btnTopLeft.TabIndex = 0;
            this.btnTopLeft.TabStop = false;
            this.btnTopLeft.Text = "button1";
            this.btnMiddle.BackColor = Color.Transparent;
            this.btnMiddle.Location = new Point(0, 0x2d);
            this.btnMiddle.Name = "btnMiddle";
            this.btnMiddle.Size = new Size(0x18, 0x18);
            this.btnMiddle.TabIndex = 1;
            this.btnMiddle.TabStop= false;
            this.btnMiddle.Text = "button2";
            this.btnBottomRight.BackColor = Color.Transparent;
            this.btnBottomRight.Dock = DockStyle.Bottom;
            this.btnBottomRight.Location = new Point(0, 90);
            this.btnBottomRight.Name = "btnBottomRight";
            this.btnBottomRight.Size = new Size(0x18, 0x18);
            this.btnBottomRight.TabIndex = 2;
            this.btnBottomRight.TabStop = false;
            this.btnBottomRight.Text = "button3";
            this.scrollTimer.Interval = 500;
            this.Controls.Add(this.btnMiddle);
            this.Controls.Add(this.btnTopLeft);
            this.Controls.Add(this.btnBottomRight);
            this.Name = "ScrollBar";
            this.Size = new Size(0x18, 0x72);
            this.ResumeLayout(false);
        }
        
        private void MoveLeftTop(int step) {
            if ((_scrollType == Orientation.Horizontal) && (this.RightToLeft == RightToLeft.Yes)) {
                if (_value + step < _max) {
                    this.Value += step;
                } else {this.Value = _max;}
            } else {
                if (_value > step) {
                    this.Value -= step;
                } else {this.Value = 0;}
            }
            if (!scrollTimerRunning) {
                this.moveSliderUp = true;
                scrollTimerRunning = true;
                scrollTimer.Start();
            }
        }
        private void MoveRightBottom(int step) {
            if ((_scrollType == Orientation.Horizontal) && (this.RightToLeft == RightToLeft.Yes)) {
                if (_value > step) {
                    this.Value -= step;
                } else {this.Value = 0;}
            } else {
                if (_value + step < _max) {
                    this.Value += step;
                } else {this.Value = _max;}
            }
            if (!scrollTimerRunning) {
                this.moveSliderUp = false;
                scrollTimerRunning = true;
                scrollTimer.Start();
            }
        }
        private void OnButtonClick(object sender, EventArgs e) {
            this.OnClick(e);
        }

        protected override void OnEnabledChanged(EventArgs e) {
            this.RepaintAll();
            base.OnEnabledChanged(e);
        }
        protected virtual void OnEndScroll(EventArgs e) {
            if (this.EndScroll != null)
                this.EndScroll(this, e);
            return;
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            if ( this.btnMiddle.Visible ) {
                scrollStep = _largeChange;
                switch (_scrollType) {
                    case Orientation.Horizontal:
                        if (e.X <= (btnMiddle.Left + btnMiddle.Width)) { this.MoveLeftTop(_largeChange); }
                        else { this.MoveRightBottom(_largeChange); } break;
                    case Orientation.Vertical:
                        if (e.Y <= (btnMiddle.Top + this.btnMiddle.Height)) { this.MoveLeftTop(_largeChange); }
                        else { this.MoveRightBottom(_largeChange); } break;
                }
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            scrollTimerRunning = false;
            scrollTimer.Stop();
            scrollTimer.Interval = 500;
            base.OnMouseUp(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e) {
            this.ScrollWithWheel((e.Delta < 0));
            base.OnMouseWheel(e);
        }
        protected override void OnPaint(PaintEventArgs e) {
            if (this.Enabled) {
                UpdateCurrentStyle();
                this.BackColor = this.currentStyle.BackFadeColor;
                CommonMethods.DrawGradient(e.Graphics, this.ClientRectangle, this.currentStyle.BackFadeColor, this.currentStyle.BackFadeColor, this.currentStyle.FillStyle);
            }
            base.OnPaint(e);
        }
        protected override void OnResize(EventArgs e) {
            this.UpdateLayout();
            base.OnResize(e);
        }
        protected virtual void OnScroll(EventArgs e) {
            if (this.Scroll != null) {this.Scroll(this, e);}
        }
        private void OnStyleChanged(object sender, StyleEventArgs e) {
            this.RepaintAll();
        }
        protected virtual void OnValueChanged(EventArgs e) {
            if (this.Enabled) {
                switch (_scrollType) {
                    case Orientation.Horizontal:
                        if (_max > 0) {
                            int tLength = this.Width - 2*(btnTopLeft.Width + 1);
                            if (this.RightToLeft == RightToLeft.Yes) {
                                this.btnMiddle.Location = new Point(((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1) + (((tLength - this.btnMiddle.Width) - (this.Value * emptySpace / this.Maximum))), this.btnMiddle.Location.Y);
                            } else {
                                this.btnMiddle.Location = new Point((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1 + ((this.Value * emptySpace) / this.Maximum), this.btnMiddle.Location.Y);
                            }
                        } break;
                    case Orientation.Vertical:
                        if (_max > 0) {
                            this.btnMiddle.Location = new Point(this.btnMiddle.Location.X, ((this.btnTopLeft.Top + this.btnTopLeft.Height) + 1) + ((this.Value * this.emptySpace) / this.Maximum));
                        } break;
                }
            }
            if (this.ValueChanged != null) {this.ValueChanged(this, e);}
        }
        protected override void OnVisibleChanged(EventArgs e) {
            if (this.Visible) {this.RepaintAll();}
            base.OnVisibleChanged(e);
        }
        internal void RepaintAll() {
            this.Invalidate();
            btnTopLeft.Invalidate();
            btnMiddle.Invalidate();
            btnBottomRight.Invalidate();
        }
        private void scrollTimer_Tick(object sender, EventArgs e) {
        if ( this.scrollTimerRunning ) {
            if ( this.IsDisposed ) {
                this.scrollTimer.Stop();
            } else {
                if ( this.moveSliderUp ) {
                    if ((_scrollType == Orientation.Horizontal) && (this.RightToLeft == RightToLeft.Yes)) {
                        if (_value + scrollStep < _max) {
                            this.Value += scrollStep;
                        } else {this.Value = _max;}
                    } else {
                        if (_value > scrollStep) {
                            this.Value -= scrollStep;
                        } else { this.Value = 0; }
                    }
                } else {
                    if ((_scrollType == Orientation.Horizontal) && (this.RightToLeft == RightToLeft.Yes)) {
                        if (_value > scrollStep) {
                            this.Value -= scrollStep;
                        } else { this.Value = 0; }
                    } else {
                        if (_value + scrollStep < _max) {
                            this.Value += scrollStep;
                        } else { this.Value = _max; }
                    }
                }
                if ( this.scrollTimer.Interval == 500 ) { this.scrollTimer.Interval = 50; }
            }
        }
    }
        public void ScrollWithWheel(bool up) {this.ScrollWithWheel(up, WheelSpeed.Normal);}
        public void ScrollWithWheel(bool up, WheelSpeed speed) {
            if (this.Visible && this.Enabled)
            {
                _isMouseWheelActive = true;
                int step = _smallChange;
                switch (speed)
                {
                    case WheelSpeed.VerySlow:
                        step = (int)(_largeChange / 5); break;
                    case WheelSpeed.Slow:
                        step = (int)(_largeChange / 4); break;
                    case WheelSpeed.Normal:
                        step = (int)(_largeChange / 3); break;
                    case WheelSpeed.Fast:
                        step = (int)(_largeChange / 2); break;
                    case WheelSpeed.VeryFast:
                        step = _largeChange; break;
                }
                this.SuspendLayout();
                if (up)
                {
                    if (_value < _max)
                    {
                        Value += step;
                    }
                    else
                    {
                        Value = _max;
                    }
                }
                else
                {
                    if (_value > step)
                    {
                        Value -= step;
                    }
                    else
                    {
                        Value = 0;
                    }
                }
                this.ResumeLayout(false);
                _isMouseWheelActive = false;
            }
        } 
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            switch (_scrollType) {
                case Orientation.Horizontal: height = _size; break;
                case Orientation.Vertical: width = _size; break;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
        private void SetClassicStyle() {
            currentStyle.ArrowColor = SystemColors.WindowFrame;
            currentStyle.BackColor = SystemColors.ControlLightLight;
            currentStyle.BackFadeColor = SystemColors.ControlLightLight;
            currentStyle.BorderColor = SystemColors.WindowFrame;
            currentStyle.ButtonColor = SystemColors.ScrollBar;
            currentStyle.ButtonFadeColor = SystemColors.ScrollBar;
            if (this.Orientation == Orientation.Vertical) {
                currentStyle.ButtonFillStyle = FillStyle.BackwardHorizontal;
            } else {
                currentStyle.ButtonFillStyle = FillStyle.BackwardVertical;
            }
        }
        private void SetDefaultStyle() {            
            currentStyle.ArrowColor = Color.Black;
            currentStyle.BackColor = Color.FromArgb(0xe3, 0xe3, 0xe3);
            currentStyle.BackFadeColor = Color.FromArgb(0xf2, 0xf2, 0xf2);
            currentStyle.BorderColor = Color.FromArgb(0x97, 0x97, 0x97);
            currentStyle.ButtonColor = Color.FromArgb(0xc0, 0xc0, 0xc4);
            currentStyle.ButtonFadeColor = Color.FromArgb(0xf5, 0xf5, 0xf5);
            if (this.Orientation == Orientation.Vertical) {
                currentStyle.FillStyle = FillStyle.Horizontal;
            } else {
                currentStyle.FillStyle = FillStyle.Vertical;
            }
        }
        
        private void SetStyle(ScrollBarStyle cStyle) {
            if (cStyle != null)
            {
                if (cStyle.ArrowColor != Color.Empty)
                {
                    currentStyle.ArrowColor = cStyle.ArrowColor;
                }
                if (cStyle.BackColor != Color.Empty)
                {
                    currentStyle.BackColor = cStyle.BackColor;
                }
                if (cStyle.BackFadeColor != Color.Empty)
                {
                    currentStyle.BackFadeColor = cStyle.BackFadeColor;
                }
                if (cStyle.BorderColor != Color.Empty)
                {
                    currentStyle.BorderColor = cStyle.BorderColor;
                }
                if (cStyle.ButtonColor != Color.Empty)
                {
                    currentStyle.ButtonColor = cStyle.ButtonColor;
                }
                if (cStyle.ButtonFadeColor != Color.Empty)
                {
                    currentStyle.ButtonFadeColor = cStyle.ButtonFadeColor;
                }
                if (cStyle.ButtonFillStyle != FillStyle.BackwardDiagonal)
                {
                    currentStyle.ButtonFillStyle = cStyle.ButtonFillStyle;
                }
                if (cStyle.FillStyle != FillStyle.BackwardVertical)
                {
                    currentStyle.FillStyle = cStyle.FillStyle;
                }
                if (cStyle.Transparency != 0)
                {
                    currentStyle.Transparency = cStyle.Transparency;
                }
            }
        }
        public void SetValue(int value) {
            this._prevValue = this._value;
            this._value = value;
            if (this._value > this._max)  { this._value = _max; } 
            else { if (this._value < this._min) { this._value = _min; } }
        }
        private void SetVistaStyle() {
            currentStyle.ArrowColor = Color.Black;
            currentStyle.BackColor = Color.FromArgb(0xe3, 0xe3, 0xe3);
            currentStyle.BackFadeColor = Color.FromArgb(0xf2, 0xf2, 0xf2);
            currentStyle.BorderColor = Color.FromArgb(0x97, 0x97, 0x97);
            currentStyle.ButtonColor = Color.FromArgb(0xc0, 0xc0, 0xc4);
            currentStyle.ButtonFadeColor = Color.FromArgb(0xf5, 0xf5, 0xf5);
            if (this.Orientation == Orientation.Vertical) {
                currentStyle.FillStyle = FillStyle.Horizontal;
                currentStyle.ButtonFillStyle = FillStyle.BackwardHorizontal;
            } else {
                currentStyle.FillStyle = FillStyle.Vertical;
                currentStyle.ButtonFillStyle = FillStyle.BackwardVertical;
            }
        }
        private void SetXPStyle() {
            switch (CommonMethods.xpColorName) {
                case "homestead":
                    currentStyle.ArrowColor = Color.White;
                    currentStyle.BackColor = Color.FromArgb(243, 241, 236);
                    currentStyle.BackFadeColor = Color.FromArgb(243, 241, 236);
                    currentStyle.BorderColor = Color.FromArgb(143, 161, 115);
                    currentStyle.ButtonColor = Color.FromArgb(138, 156, 111);
                    currentStyle.ButtonFadeColor = Color.FromArgb(191, 203, 177);
                    break;
                case "metallic":
                    currentStyle.ArrowColor = Color.FromArgb(63, 61, 61);
                    currentStyle.BackColor = Color.FromArgb(239, 240, 245);
                    currentStyle.BackFadeColor = Color.FromArgb(239, 240, 245);
                    currentStyle.BorderColor = Color.FromArgb(148, 149, 162);
                    currentStyle.ButtonColor = Color.FromArgb(205, 206, 220);
                    currentStyle.ButtonFadeColor = Color.FromArgb(247, 247, 249);
                    break;
                default:
                    currentStyle.ArrowColor = Color.FromArgb(77, 97, 133);
                    currentStyle.BackColor = Color.FromArgb(243, 241, 236);
                    currentStyle.BackFadeColor = Color.FromArgb(243, 241, 236);
                    currentStyle.BorderColor = Color.FromArgb(170, 192, 243);
                    currentStyle.ButtonColor = Color.FromArgb(182, 205, 251);
                    currentStyle.ButtonFadeColor = Color.FromArgb(223, 232, 253);
                    break;
            }
            if (this.Orientation == Orientation.Vertical) {
                currentStyle.FillStyle = FillStyle.Horizontal;
                currentStyle.ButtonFillStyle = FillStyle.BackwardHorizontal;
            } else {
                currentStyle.FillStyle = FillStyle.Vertical;
                currentStyle.ButtonFillStyle = FillStyle.BackwardVertical;
            }
        }
        private void UpdateCurrentStyle() {
            this.currentStyle.Reset();
            this.SetDefaultStyle();
            if (_useTheme) {
                switch (this.VisualStyle) {
                    case VisualStyle.Classic: this.SetClassicStyle(); break;
                    case VisualStyle.XP: this.SetXPStyle(); break;
                    case VisualStyle.Vista: this.SetVistaStyle(); break;
                }
            } else {
                this.SetStyle(_style);
            }
        }
        public void UpdateLayout() {
            this.SuspendLayout();
            switch (_scrollType) {
                case Orientation.Horizontal:
                    int tLength;
                    this.btnTopLeft.Dock = DockStyle.Left;
                    this.btnTopLeft.Size = new Size(this.Height, this.Height);
                    this.btnBottomRight.Dock = DockStyle.Right;
                    this.btnBottomRight.Size = new Size(this.Height, this.Height);
                    tLength = this.Width - 2*(btnTopLeft.Width + 1);
                    float newWidth = 0;
                    if ((_max + this.LargeChange) > 0) {
                        newWidth = (tLength*this.LargeChange) / (float)(_max + this.LargeChange);
                    }
                    if (_max <= 0) {
                        newWidth = tLength;
                    } else {
                        if (newWidth < 7) {
                            newWidth = 7;
                        }
                    }
                    this.btnMiddle.Size = new Size((int)newWidth, this.Height);
                    if (_max > 0) {
                        if (this.RightToLeft == RightToLeft.Yes) {
                            this.btnMiddle.Location = new Point((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1 + (tLength - this.btnMiddle.Width) - (this.Value * this.emptySpace) / this.Maximum, 0);
                        } else {
                            this.btnMiddle.Location = new Point((this.btnTopLeft.Left + this.btnTopLeft.Width) + 1 + (this.Value * this.emptySpace) / this.Maximum, 0);
                        }
                    }
                    emptySpace = tLength - this.btnMiddle.Width;
                    if ( (this.Width - 2*(btnTopLeft.Width + 1)) < newWidth ) {
                        this.btnMiddle.Hide();
                    } else {
                        if (this.Enabled) {this.btnMiddle.Show();} else {this.btnMiddle.Hide();}
                    }
                    if (this.Width < 2 * (btnTopLeft.Width + 1)) {
                        btnTopLeft.Width = this.Width/2;
                        btnBottomRight.Width = this.Width/2;
                    }
                    break;
                case Orientation.Vertical:
                    int tHeight;
                    this.btnTopLeft.Dock = DockStyle.Top;
                    this.btnTopLeft.Size = new Size(this.Width, this.Width);
                    this.btnBottomRight.Dock = DockStyle.Bottom;
                    this.btnBottomRight.Size = new Size(this.Width, this.Width);
                    if (_max > 0) {
                        this.btnMiddle.Location = new Point(0, ((this.btnTopLeft.Top + this.btnTopLeft.Height) + 1) + ((this.Value * this.emptySpace) / this.Maximum));
                    }
                    tHeight = this.Height - 2*(btnTopLeft.Height + 1);
                    float newHeight = 0;
                    if ((_max + tHeight) > 0) {
                        newHeight = (tHeight*tHeight) / (_max + tHeight);
                    }
                    float pix = ((float)tHeight)/((float)(_max + this.LargeChange));
                    newHeight = pix * this.LargeChange;
                    if (_max <= 0) {
                        newHeight = tHeight;
                    } else {
                        if (newHeight < 7) {
                            newHeight = 7;
                        }
                    }
                    this.btnMiddle.Size = new Size(this.Width, (int)newHeight);
                    emptySpace = this.Height - 2*(btnTopLeft.Height + 1) - btnMiddle.Height;
                    if ( (this.Height - 2*(btnTopLeft.Height + 1)) < newHeight ) {
                        this.btnMiddle.Hide();
                    } else {
                        if (this.Enabled) {this.btnMiddle.Show();} else {this.btnMiddle.Hide();}
                    }
                    if (this.Height < 2*(btnTopLeft.Height + 1)) {
                        btnTopLeft.Height = this.Height/2;
                        btnBottomRight.Height = this.Height/2;
                    }
                    break;
            }
            this.ResumeLayout(false);
            this.RepaintAll();
        }    
    }
}
