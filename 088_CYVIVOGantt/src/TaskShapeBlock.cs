/*
 * Draws one task bar of a Gantt chart with GDI+: a content area flanked by an optional front strip
 * and back strip, a progress bar, a border, a lock icon, a flag icon and a title. SetAroundWidth
 * stores the two strip widths, and CreateContentRect splits Bounds into FrontRect, ContentRect and
 * AfterRect. DrawChart then paints from those rectangles. The horizontal offset used by the lock
 * icon becomes the title's left padding, and the lock and flag widths add up to the margin that
 * DrawTitle subtracts. RefreshShape redraws on a new thread, optionally after a short flashing
 * border animation.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

namespace CYVIVO.Gantt
{
    public class TaskShapeBlock : ShapeBlock
    {
        /// <summary>
        /// Dash and gap lengths for BorderPen when IsBorderDash is true; GDI+ scales them by the
        /// pen width.
        /// </summary>
        protected float[] DashVals = new float[] { 4, 1.5f };
        public TaskShapeBlock(GanttSetting settings,int width, int height, Color backColor, string text, Color? fontColor, Font textFont = null) : base(width, height, backColor, fontColor, text, textFont)
        {
            // The border pen is opaque even when the fill uses BackColorAlpha. It must exist
            // before IsBorderDash is assigned, because that setter changes this pen.
            BorderPen = new Pen(Color.FromArgb(255, BackColor));
            IsHighlight = false;
            IsBorderDash = false;
            Settings = settings;
        }
        public Image FlagImg { get; set; }
        public Pen BorderPen { get; set; }
        bool isBorderDash { get; set; }
        protected bool IsBorderDash
        {
            get { return isBorderDash; }
            set
            {
                isBorderDash = value;
                // Assigning DashPattern switches the pen's DashStyle to Custom, so turning the
                // dash off has to restore Solid explicitly.
                if (value)
                    BorderPen.DashPattern = DashVals;
                else
                    BorderPen.DashStyle = DashStyle.Solid;
            }
        }
        public bool IsHighlight { get; set; } 
        public GanttSetting Settings { get; set; }
        public virtual bool IsLock { get; set; }

        public virtual double Progress { get; set; }

        public virtual Rectangle FrontRect { get; set; }
        public virtual Rectangle AfterRect { get; set; }
        public virtual Rectangle ContentRect { get; set; }

        protected virtual int FrontWidth { get; set; }
        protected virtual int AfterWidth { get; set; }
        public int BackColorAlpha { get { return GanttParameter.TaskBackColorAlpha; } }
        /// <summary>
        /// 绘制内容标题.
        /// </summary>
        public DrawContentTitleHandle DrawContentTitle { get; set; }
        public override void SetWidth(int width)
        {
            base.SetWidth(width);
        }
        public override void DrawChart(Graphics g)
        {
            // Both widths come from rectangles that SetAroundWidth last computed, so that call
            // must run before drawing once Bounds or the strip widths change.
            var contentWidth = ContentRect.Width;
            var frontWidth = FrontRect.Width;
            //设置一个最小宽度
            if (frontWidth < 2 && contentWidth <= 3)
            {
                // A bar this narrow has no room for a fill, icons or text, so only its outline is
                // drawn.
                g.DrawRectangle(BorderPen, Bounds);
            }
            else
            {
                var imgWidth = 8;
                if (contentWidth < 10)
                    imgWidth = 0;

                var resourseImg = ResourceImage.ImgLock;
                GraphicsPath path = null;
                
                //拆分
                if (GanttParameter.BlockStyle == BlockStyle.Part)
                    g.FillRectangle(new SolidBrush(Color.FromArgb(BackColorAlpha, BackColor)), ContentRect);
                else
                {
                    if (GanttParameter.BlockStyle == BlockStyle.Normal)
                    {
                        path = CreatePath(ContentRect, imgWidth, false, RoundStyle.All);
                        g.FillPath(new SolidBrush(Color.FromArgb(BackColorAlpha, BackColor)), path);
                    }
                    else
                    {
                        // This branch is reached only when BlockStyle is not Part, so the path
                        // keeps rounded corners. Its fill is white, with a 5-pixel band in
                        // BackColor at alpha 80 along the bottom.
                        var roundstyle = GanttParameter.BlockStyle != BlockStyle.Part ? RoundStyle.All : RoundStyle.None;
                        path = CreatePath(ContentRect, imgWidth, false, roundstyle);
                        g.FillRectangle(new SolidBrush(Color.White), ContentRect);
                        //进度颜色 ==改为还原
                        g.FillRectangle(new SolidBrush(Color.FromArgb(80, BackColor)), new Rectangle(ContentRect.X + 1, ContentRect.Y + Height - 6, contentWidth - 2, 5));
                    }
                }

                //写进度
                if (Progress > 0 && contentWidth > 10)
                {

                    // The bar is ProgressRectHeight tall, anchored to the bottom and inset one
                    // pixel on each side. For example, contentWidth 100 and Progress 0.5 give a
                    // width of 48.
                    var rect = new Rectangle(new Point(ContentRect.X + 1, ContentRect.Y + Height - GanttParameter.ProgressRectHeight), new Size((int)(contentWidth * Progress) - 2, GanttParameter.ProgressRectHeight));
                    g.FillRectangle(new SolidBrush(Settings.ColorPlanProductingBack), rect);
                }


                //已改为只在边框加虚线==描边半透明色
                if (GanttParameter.BlockStyle == BlockStyle.Part)
                    g.DrawRectangle(BorderPen, ContentRect);
                else
                    g.DrawPath(BorderPen, path);

                // When the bar starts left of the visible area, icons and the title are anchored
                // at x = 1 so they stay on screen.
                int x = ContentRect.X;
                if (ContentRect.X < 0) x = 1;
                var imgMarginLeft = 0;

                //上锁
                if (IsLock && contentWidth > 5)
                {
                    //如果距离太近  进行偏移处理
                    if (contentWidth < resourseImg.Width + 5)
                    {
                        // For a narrow bar the icon is centred. With contentWidth 16 and an icon
                        // 12 wide, x moves by 2 − 3 = −1, and the +3 below puts the icon at
                        // ContentRect.X + 2.
                        x += (contentWidth - resourseImg.Width) / 2 - 3;
                    }
                    g.DrawImage(resourseImg, new Rectangle(x + 3, ContentRect.Y + (Height - resourseImg.Height) / 2 - 1, resourseImg.Width, resourseImg.Height));
                    imgMarginLeft += resourseImg.Width;
                    // After the lock icon, x becomes the title's left edge, and imgMarginLeft
                    // tells DrawTitle how much width the icons use.
                    x += resourseImg.Width + 1;
                }
              
              
                //转产时间段
                if (FrontRect != Rectangle.Empty && FrontRect.Width >= 1)
                    g.FillRectangle(new SolidBrush(Settings.ColorTransferTimeBack), FrontRect);

                //保养时间段
                if (AfterRect != Rectangle.Empty && AfterRect.Width >= 1)
                    g.FillRectangle(new SolidBrush(Settings.ColorBehindTransferTimeBack), AfterRect);

                #region 绘制阻塞图
                // The flag's width is added to the margin so the title shrinks to leave room for
                // it.
                imgMarginLeft = DrawFlagImag(g, FlagImg, ContentRect, imgMarginLeft);
                #endregion

                DrawTitle(g, contentWidth, imgMarginLeft, x);
            }
        }
        /// <summary>
        /// 绘制图标.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="flagImg"></param>
        /// <param name="content"></param>
        /// <param name="imgWidth"></param>
        public int DrawFlagImag(Graphics g, Image flagImg, Rectangle content, int imgWidth)
        {
            // With no flag, the margin is returned unchanged.
            if (flagImg == null)
                return imgWidth;
            var contentWidth = content.Width;
            if (contentWidth > 5)
            {
                int x, y;
                // If the content can hold the flag beside the icons already counted, the flag sits
                // at the right end, vertically centred. Otherwise it is centred horizontally and
                // straddles the top edge, half above the bar.
                if (contentWidth > flagImg.Width + imgWidth)
                {
                    x = content.X + contentWidth - flagImg.Width - 2;
                    y = content.Y + (Height - flagImg.Height) / 2 - 2;
                }
                else
                {
                    x = content.X + (contentWidth - flagImg.Width) / 2;
                    y = content.Y - flagImg.Height / 2;
                }
                //绘制图标区域
                FlagImgRectangle = new Rectangle(x, y, 10, 10);
                // The icon is always drawn at 10×10, and FlagImgRectangle records that drawn area.
                // The margin still grows by the image's own width.
                g.DrawImage(flagImg, x, y, 10, 10);
                imgWidth += flagImg.Width;
            }
            return imgWidth;
        }
        /// <summary>
        /// 绘制标题.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="contentWidth"></param>
        /// <param name="imgWidth"></param>
        /// <param name="paddingLeft"></param>
        protected void DrawTitle(Graphics g, int contentWidth, int imgWidth, int paddingLeft)
        {
            if (DrawContentTitle != null)
            {
                // A caller-supplied delegate replaces the default title drawing entirely and
                // receives the same width, margin and padding values.
                DrawContentTitle(this, g, contentWidth, imgWidth, paddingLeft);
            }
            else
            {
                // Full text needs more than 20 pixels beyond the icon margin. Below that, an
                // ellipsis is shown if more than 5 pixels remain, and nothing otherwise.
                if (contentWidth > 20 + imgWidth)
                {
                    var top = GanttParameter.BlockStyle != BlockStyle.Part ? 8 : 3;
                    // The width is reduced by the hidden part when ContentRect.X is negative and
                    // by the icon margin. The height leaves 8 pixels, or 3 for the Part style.
                    Rectangle rect = new Rectangle(new Point(paddingLeft + 2, Y + 2), new Size(ContentRect.Width + (ContentRect.X > 0 ? 0 : ContentRect.X) - imgWidth, Height - top));
                    var title = Title;

                    // Blocks taller than 35 pixels show each "|"-separated segment of the title on
                    // its own line.
                    if (Height > 35) title = Title.Replace("|", "\r\n");

                    g.DrawString(title, TitleFont, new SolidBrush(FontColor), rect, GanttParameter.TitleSf);                    
                }
                else
                {
                    //内容区域太小 显示...
                    if (contentWidth > 5 + imgWidth)
                        g.DrawString("...", TitleFont, BorderPen.Brush, ContentRect, GanttParameter.TitleSf);
                }
            }
        }
        /// <summary>
        /// Simplified rendering over the whole Bounds, with no strips, progress or icons: an
        /// outline plus a fill at fixed alpha 120.
        /// </summary>
        public void DrawChartLiti(Graphics g)
        {
            g.DrawRectangle(new Pen(BackColor), Bounds);
            g.FillRectangle(new SolidBrush(Color.FromArgb(120, BackColor)), Bounds);

            if (Width > 20)
                g.DrawString(Title, TitleFont, new SolidBrush(FontColor), Bounds);
            else
                g.DrawString("...", TitleFont, BorderPen.Brush, ContentRect, GanttParameter.TitleSf);
        }
        /// <summary>
        /// 获取标记(红色感叹号)的绘制区域
        /// </summary>
        public Rectangle FlagImgRectangle { get; private set; }
        /// <summary>
        /// 刷新形状.
        /// </summary> 
        public void RefreshShape(Graphics g, bool isAnimation)
        {
            // Exceptions thrown while drawing on the worker thread are swallowed, so a failed
            // redraw ends silently instead of ending the process.
            Action func = () =>
             {
                 try
                 {
                     if (isAnimation)
                     {
                         RefreshAnimation(g);
                     }
                     DrawChart(g);
                 }
                 catch
                 { }
             };
            // The caller returns immediately. The Graphics object is then used from the new
            // thread, so it must stay valid until drawing finishes.
            Thread th = new Thread(func.Invoke);
            th.Start();
        }
        private readonly object lockObj = new object();
        /// <summary>
        /// 刷新动画.
        /// </summary>
        private void RefreshAnimation(Graphics g)
        {
            // The lock stops two animations on the same block from interleaving their flashes.
            lock (lockObj)
            {
                // Six iterations alternate the three outlines: odd passes use the strip colours
                // and even passes use white, with 100 ms per pass, about 600 ms in total.
                for (int i = 1; i < 7; i++)
                {
                    if (i % 2 == 0)
                    {
                        g.DrawRectangle(new Pen(Color.White), FrontRect);
                        g.DrawRectangle(new Pen(Color.White), ContentRect);
                        g.DrawRectangle(new Pen(Color.White), AfterRect);
                    }
                    else
                    {
                        g.DrawRectangle(new Pen(Settings.ColorTransferTimeBack), FrontRect);
                        g.DrawRectangle(new Pen(Settings.ColorTransferTimeBack), ContentRect);
                        g.DrawRectangle(new Pen(Settings.ColorBehindTransferTimeBack), AfterRect);
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// 设置转产时间和养保时间
        /// </summary>
        /// <param name="frontWidth"></param>
        /// <param name="afterWidth"></param>
        public virtual void SetAroundWidth(int frontWidth, int afterWidth)
        {
            // A non-positive width clears that strip's rectangle. CreateContentRect may still
            // assign FrontRect, but with a width below 1, which DrawChart skips.
            if (frontWidth <= 0)
                FrontRect = Rectangle.Empty;
            if (afterWidth <= 0)
                AfterRect = Rectangle.Empty;
            FrontWidth = frontWidth;
            AfterWidth = afterWidth;
            // The widths must be stored first, because CreateContentRect reads FrontWidth and
            // AfterWidth.
            ContentRect = CreateContentRect();
        }
        /// <summary>
        /// 获取内容方块的区域.
        /// </summary>
        protected Rectangle CreateContentRect()
        {
            // With no strips, the content area covers the whole block.
            if (FrontWidth <= 0 && AfterWidth <= 0)
                return Bounds;

            Rectangle rect;
            Point pointLeft = new Point(X + FrontWidth, Y);
            // The content sits between the two strips. For example, Bounds width 100, FrontWidth
            // 10 and AfterWidth 20 give content at X + 10 with width 70, and AfterRect starts at X
            // + 80.
            rect = new Rectangle(pointLeft, new Size(Bounds.Width - FrontWidth - AfterWidth, Bounds.Height));
            //将前转产时间设置在方块的上边
            if (GanttParameter.BlockStyle != BlockStyle.Normal)
            {
                // In styles other than Normal, the front strip takes the top half less 3 pixels
                // and the back strip the lower half. With Height 30, that is Y to Y + 12 and Y +
                // 18 to Y + 30.
                FrontRect = new Rectangle(new Point(X, Y), new Size(FrontWidth, Height / 2 - 3));
            }
            else
            {
                // In Normal style, both strips span the full height inset 3 pixels at top and
                // bottom, so Height 30 gives Y + 3 with height 24.
                FrontRect = new Rectangle(new Point(X, Y + 3), new Size(FrontWidth, Height - 6));
            }
            //将后转产时间设置在方块的下边
            if (AfterWidth > 0)
            {
                if (GanttParameter.BlockStyle != BlockStyle.Normal)
                {
                    AfterRect = new Rectangle(new Point(rect.Right, Y + Height / 2 + 3), new Size(AfterWidth, Height / 2 - 3));
                }
                else
                {
                    AfterRect = new Rectangle(new Point(rect.Right, Y + 3), new Size(AfterWidth, Height - 6));
                }
            }
            return rect;
        }      
        /// <summary>
        /// Signature for custom title drawing: the block, the target graphics, the visible content
        /// width, the icon margin and the left padding computed by DrawChart.
        /// </summary>
        public delegate void DrawContentTitleHandle(TaskShapeBlock taskBlock, Graphics g, int contentWidth, int imgWidth, int paddingLeft);
    }
}
