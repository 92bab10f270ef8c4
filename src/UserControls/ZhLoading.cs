/*
 * A mask layer that covers another control with a color of chosen alpha, to show it as busy. It
 * starts hidden. Setting BindControl makes it a child of the target, ShowMaskLayer raises it over
 * its siblings and fills the target, and HideMaskLayer hides it again. Painting relies on the
 * Opaque style and the extended window style together, so the parent's pixels stay under the alpha
 * fill.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PRIVELIA.UserControls
{
    [ToolboxBitmap(typeof(ZhLoading))]
    public class ZhLoading : Control
    {
        private Control _bindControl;

       

        protected override void Dispose(bool disposing)
        {
            // components is only created by InitializeComponent, which only the parameterless
            // constructor calls; after the other constructor it stays null, and this check skips
            // it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #region 属性

        [System.ComponentModel.Category("XX控件"), 
        System.ComponentModel.Description("是否使用透明,默认为True"),
   System.ComponentModel.DefaultValue(true)]
        public Boolean IsTransparent
        {
            get { return _isTransparent; }
            set { _isTransparent = value; }
        }

        [System.ComponentModel.Category("XX控件"), 
        System.ComponentModel.Description("设置透明度")]
        public Int32 Alpha
        {
            get { return _alpha; }
            // The value is clamped to 0–255, since Color.FromArgb rejects alpha outside that
            // range; for example 300 becomes 255 and -5 becomes 0. Invalidate repaints so the new
            // alpha shows at once.
            set
            {
                if (value < 0 )
                    _alpha = 0;
                else if (value > 255)
                    _alpha = 255;
                else
                    _alpha = value;
                Invalidate();
            }
        }


        [System.ComponentModel.Category("XX控件"),
        System.ComponentModel.Description("是否显示Loading的图片"),
    System.ComponentModel.DefaultValue(false)]
        public Boolean IsShowLoadingImage
        {
            get { return _isShowLoadingImage; }
            set { _isShowLoadingImage = value; }
        }

        [System.ComponentModel.Category("XX控件"),
        System.ComponentModel.Description("要绑定的控件"),
        System.ComponentModel.Browsable(false)]
        public Control BindControl
        {
            get
            {
                return _bindControl;
            }
            // A non-null value adds this mask to the target's Controls, so it draws inside that
            // control. Null only clears the field and leaves the current parent unchanged.
            set
            {
                _bindControl = value;
                if (_bindControl != null)
                { 
                    _bindControl.Controls.Add(this);
                }
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ZhLoading():this(125)
        {
            this.InitializeComponent();

            
        }
        private System.ComponentModel.IContainer components = null;


        private Boolean _isTransparent = true;
        private Int32 _alpha = 125;

        private Boolean _isShowLoadingImage = false;

        public ZhLoading(Int32 Alpha)
        {
            //设置为非Windows控件绘制
            SetStyle(ControlStyles.Opaque, true);
            CreateControl();

            _alpha = Alpha;

            if (IsShowLoadingImage)
            {
                PictureBox pictureBox1 = new PictureBox();
                pictureBox1.BackColor = Color.White;
                pictureBox1.Size = new Size(48, 48);
                pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
                pictureBox1.Location = new Point(this.Location.X + (this.Width - pictureBox1.Width) / 2,this.Location.Y + (this.Height-pictureBox1.Height) / 2);
                pictureBox1.Anchor = AnchorStyles.None;
            }
            this.Visible = false;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parms = base.CreateParams;
                //Exstyle加入了0x20,这里指定WS_EX_TRANSPARENT，使背景透明
                parms.ExStyle |= 0x20;
                return parms;
            }
        }

        /// <summary>
        /// 重写OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // When IsTransparent is false, BackColor is painted at its own alpha. That setter does
            // not invalidate, so a change only shows on the next repaint.
            Color color = (IsTransparent) ? Color.FromArgb(_alpha, this.BackColor) : this.BackColor;

            using (SolidBrush sb = new SolidBrush(color))
            {
                e.Graphics.FillRectangle(sb, 0, 0, this.Size.Width, this.Size.Height);
            }
            if (!DesignMode)//运行时
            {
                System.Diagnostics.Debug.WriteLine("No DesignMode");
                using (Pen pen = new Pen(color))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, this.Size.Width, this.Size.Height);
                }
            }
            else//设计时 画一个边框表示
            {
                System.Diagnostics.Debug.WriteLine("DesignMode");
                // Inset by one pixel so the whole blue outline lands inside the client area at
                // design time.
                e.Graphics.DrawRectangle(Pens.Blue, 1, 1, this.Size.Width - 2, this.Size.Height - 2);
            }
        }

        #region 公用方法

        public void ShowMaskLayer()
        {
            this.BringToFront();
            // Fill docking only happens when bound. An unbound mask keeps its own size and
            // location.
            this.Dock = BindControl!=null?DockStyle.Fill:DockStyle.None;
            this.Visible = true;
        }

        public void HideMaskLayer()
        {
            this.Visible = false;
        }
        #endregion

    }
}
