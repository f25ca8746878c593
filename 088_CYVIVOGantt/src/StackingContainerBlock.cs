/*
 * Draws one stacking area as bars for the items of a PillarContainer, keeping a PillarBlock child
 * for each item. ReSetBlock and ReSetBlockData rebuild those children and work out IsAlert.
 * DrawChart then paints the ratio title, the bars scaled against the parent's Climax, the
 * baseline, the "C:/L:" label and the alert outline. ASyncRefresh runs a flash or particle
 * animation on a new thread, followed by a redraw or a data reset. It locks on the shared Graphics
 * and returns the thread with an optional event that is signalled when the work ends.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
namespace CYVIVO.Gantt

{
    /// <summary>
    /// 堆垛区
    /// </summary>
    public class StackingContainerBlock : ShapeBlock
    {
        /// <summary>
        /// Font for the "C:/L:" value label drawn under the baseline in DrawChart.
        /// </summary>
        Font LableFont { get; set; } = new Font("宋体", 8);

        List<LabelBlock> LabelItems { get; set; } = new List<LabelBlock>();

        /// <summary>
        /// Outer frame pen, drawn last in DrawChart so it sits on top of the bars and the alert
        /// outline.
        /// </summary>
        public Pen BorderPen { get; set; } = new Pen(new SolidBrush(Color.Silver));
        /// <summary>
        /// Supplies the random positions of the squares in Animation2.
        /// </summary>
        readonly Random random = new Random();
        /// <summary>
        /// 构造函数
        /// </summary>
        public StackingContainerBlock(int width, int height, PillarContainer data, double warnningValue = 1)
            : base(width, height, Color.White)
        {
            Data = data;
            LevelWarnningValue = warnningValue;
            // Passes false, so Data.Refresh is not called here. PillarWidth is still 0 at this
            // point because only DrawChart assigns it.
            ReSetBlock(false);
        }
        #region 常量
        /// <summary>
        /// 列间距
        /// </summary>
        int SpanWidth { get { return ApSetting.SpanWidth; } }
        /// <summary>
        /// 指示柱宽度
        /// </summary>
        int PillarWidth { get; set; }
        /// <summary>
        /// 指示柱间隔
        /// </summary>
        int PillarInterval { get { return ApSetting.PillarInterval; } }
        /// <summary>
        /// 下方标签栏高度
        /// </summary>
        int LabelRegionHeight { get { return ApSetting.LabelRegionHeight; } }
        /// <summary>
        /// 柱状图高度
        /// </summary>
        int HistogramHeight => Height - TitleHeight - LabelRegionHeight;
        #endregion
        /// <summary>
        /// 数据
        /// </summary>
        public PillarContainer Data { get; set; }
        /// <summary>
        /// 班次
        /// </summary>
        public DateCycle DateSection
        {
            get
            {
                if (Data.DateSection != null)
                    return Data.DateSection;
                else return null;
            }
        }
        /// <summary>
        /// 是否报警
        /// </summary>
        bool IsAlert { get; set; }
        /// <summary>
        /// 预警比例
        /// </summary>
        public double LevelWarnningValue
        {
            get; set;
        }
        #region 方法
        /// <summary>
        /// Each child gets this block as its Parent when it is added.
        /// </summary>
        void AddItem(PillarBlock block)
        {
            Items.Add(block);
            block.Parent = this;
        }

        /// <summary>
        /// Clears and rebuilds one PillarBlock per Data item using the current PillarWidth, then
        /// sets IsAlert from the second item's TotalValue divided by the first's. For example, 60 /
        /// 50 = 1.2 with a warning value of 1 gives an alert. Fewer than two items, or a first
        /// total of 0, gives no alert and avoids dividing by zero.
        /// </summary>
        public void ReSetBlock(bool isRefreshData = true)
        {
            if (isRefreshData)
                Data.Refresh();
            Items.Clear();
            foreach (var pillar in Data.Items)
            {
                var pillarArea = new PillarBlock(PillarWidth, Height, Bounds.Location, pillar);
                AddItem(pillarArea);
            }
            //设置报警的区域
            //判断最后一个柱的总体积 除以 第一个柱的总体积是否超过预设警告水平值
            IsAlert = Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0 && Data.Items[1].TotalValue / Data.Items[0].TotalValue >= LevelWarnningValue;
        }
        public virtual void ReSetBlockData(PillarContainer newData)
        {
            // When Data is null the new data is adopted. Otherwise the old child blocks are cleared
            // first and newData is then adopted, so the alert below is computed from
            // the new Data.
            if (Data == null) Data = newData;
            else
            {   //清除原Items中的元素
                foreach (var item in Items)
                {
                    if (item is PillarBlock)
                    {
                        (item as PillarBlock).Clear();
                    }
                }
                Items.Clear();
                Data = newData;
            }
            // Children are built from newData.Items. In the else branch this is the same list as
            // Data.Items, because Data has just been set to newData.
            foreach (var pillar in newData.Items)
            {
                var pillarArea = new PillarBlock(PillarWidth, Height, Bounds.Location, pillar);
                AddItem(pillarArea);
            }
            //设置报警的区域
            //判断最后一个柱的总体积 除以 第一个柱的总体积是否超过预设警告水平值
            IsAlert = Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0 && Data.Items[1].TotalValue / Data.Items[0].TotalValue >= LevelWarnningValue;
        }




        /// <summary>
        /// 具体实现绘制柱状图,用循环对每个柱形绘制
        /// </summary>
        public override void DrawChart(Graphics g)
        {
            // Nothing is drawn without a Graphics, data or at least one item, so the Data.Items[0]
            // reads further down are always backed by an item.
            if (g == null || Data == null || Data.Items.Count == 0) return;
            g.FillRectangle(new SolidBrush(Color.White), Bounds);
            var pen = new Pen(new SolidBrush(Color.Silver));
            //绘制比例  
            var ratio = 0d;

            // The ratio needs a second bar, so a container with a single bar
            // skips it.
            if (Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0)
            {
                // The title shows this ratio as a percentage with two decimals, red once it
                // reaches 1 (the second total at least equals the first) and silver below that.
                ratio = Data.Items[1].TotalValue / Data.Items[0].TotalValue;
                var text = ratio.ToString("P2");
                g.DrawString(text, TitleFont, new SolidBrush(ratio >= 1 ? Color.Red : Color.Silver), new RectangleF(Bounds.Location, new Size(Width, TitleHeight)), new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });

            }
            var width = PillarInterval;
            // Integer width for each child. For example, Width 200, SpanWidth 10 and
            // PillarInterval 20 over 2 children gives (200 - 20 - 20) / 2 = 80. The children read
            // this value only when ReSetBlock or ReSetBlockData runs again.
            PillarWidth = (Width - SpanWidth * 2 - width) / Items.Count;

            var y = Bounds.Y + TitleHeight;
            // Every bar is scaled against the parent container's Climax, so bars in different
            // stacking areas share one vertical scale.
            var climax = Data.Parent.Climax;
            //循环绘制柱状图
            List<Color> colors = new List<Color>()
            {
                Color.White,
                Color.Red,
                Color.Blue
            };
            int current = 0;
            foreach (var p in Data.Items)
            {
                // For example, HistogramHeight 150, TotalValue 30 and Climax 60 give (int)(150 ×
                // 0.5) = 75 pixels, and drawY = y + 150 − 75 keeps the bar's bottom on the
                // baseline.
                var height = (int)(HistogramHeight * (p.TotalValue / climax));
                // A bar that rounds to zero height is skipped without advancing current, so the
                // colours go to the drawn bars only.
                if (height <= 0) continue;
                //柱状图底部跟随LabelRegionHeight的值变动
                var drawY = y + HistogramHeight - height;
                var drawBounds = new Rectangle(Bounds.Left + 1, drawY, Width, height);
                //绘制背景为白色
                g.FillRectangle(new SolidBrush(Color.White), drawBounds);
                // Bars span the full width and overlap, so each one is painted white first and
                // then tinted at alpha 50 (white, then red, then blue). Taller bars show behind
                // shorter ones.
                g.FillRectangle(new SolidBrush(Color.FromArgb(50, colors[current])), drawBounds);

                current += 1;
            }
            //绘制圆心线
            var start = new Point(Bounds.X + SpanWidth, Bounds.Bottom - LabelRegionHeight + 1);
            // The baseline runs from SpanWidth inside each side, one pixel below the top of the
            // label region.
            var end = new Point(Bounds.X + Width - SpanWidth, Bounds.Bottom - LabelRegionHeight + 1);
            g.DrawLine(pen, start, end);

            var labelBounds = new Point(Bounds.X + SpanWidth - 3, Bounds.Bottom - LabelRegionHeight + 4);

            Rectangle labelArea = new Rectangle(labelBounds, new Size(Bounds.Width - 2 * SpanWidth, LabelRegionHeight - 2));
            // The label reads the first two bars; with a single bar the second value
            // is left blank.
            g.DrawString("C:" + Data.Items[0].TotalValue.ToString("N2") + "\r\nL:" + (Data.Items.Count > 1 ? Data.Items[1].TotalValue.ToString("N2") : ""), LableFont, new SolidBrush(Color.Black), labelArea);
            // The alert outline is drawn after the bars and label so they cannot cover it, and
            // before BorderPen.
            DrawAlertBounds(g);
            g.DrawRectangle(BorderPen, Bounds);
        }
        private void DrawAlertBounds(Graphics g)
        {
            if (IsAlert)
            {
                var bounds = new Rectangle(Bounds.Location, Bounds.Size);
                // Shrinking by one pixel on every side keeps the alert outline just inside the
                // BorderPen frame instead of on top of it.
                bounds.Inflate(-1, -1);
                // The colour comes from the settings of the first element of the first pillar.
                var borderColor = Data.Items[0].Items[0].Settings.ColorOverloadingBorder;
                g.DrawRectangle(new Pen(new SolidBrush(borderColor)), bounds);
            }
        }

        public override void DrawBounds(Graphics g, bool isMouseMove = false)
        {
            // The base draws its bounds first, then the alert outline is redrawn so a hover or
            // selection frame does not hide it.
            base.DrawBounds(g, isMouseMove);
            DrawAlertBounds(g);
        }
        #endregion

        /// <summary>
        /// 清除方法
        /// </summary>
        public override void Clear()
        {
            // The child blocks are cleared one by one, then the container data, then the child
            // list itself.
            foreach (var item in Items)
            {
                if (item is PillarBlock)
                {
                    (item as PillarBlock).Clear();
                }
            }
            Data.Clear();
            Items.Clear();
        }

        /// <summary>
        /// 刷新暂存区图形的异步方法
        /// </summary>
        public Dictionary<Thread, ManualResetEvent> ASyncRefresh(Graphics g, bool isRefreshData = false)
        {
            // Holds exactly one entry: the started thread mapped to its event. The event is null
            // when isRefreshData is false, so the caller can only join the thread in that case.
            Dictionary<Thread, ManualResetEvent> dict = new Dictionary<Thread, ManualResetEvent> { };
            ManualResetEvent mEvent = null;
            if (isRefreshData)
            {
                mEvent = new ManualResetEvent(false);
            }
            var method = new Action(() =>
            {
                // 0 means flash and redraw, 1 means particle animation and data reset. -1 is set
                // only after an InvalidOperationException and then reaches the default branch.
                int resetFlag = isRefreshData ? 1 : 0;
                bool match = false;
                // At most three attempts. The loop stops as soon as one attempt completes.
                for (int i = 0; i < 3 && !match; i++)
                {
                    try
                    {
                        switch (resetFlag)
                        {
                            case 0:
                                Animation1(g);
                                DrawChart(g);
                                break;
                            case 1:
                                Animation2(g);
                                // Called with its default argument, so Data.Refresh runs before
                                // the children are rebuilt.
                                ReSetBlock();
                                break;
                            default:
                                ReSetBlock();
                                break;
                        }
                        if (mEvent != null)
                            mEvent.Set();
                        match = true;
                    }
                    catch (InvalidOperationException)
                    {
                        // Later attempts skip the animation and only run ReSetBlock, which
                        // refreshes data even when isRefreshData was false. The 10 ms pause spaces
                        // out the retries.
                        resetFlag = -1;
                        Thread.Sleep(10);
                    }
                    catch (Exception)
                    {
                        // Any other exception signals the event and stops the thread without
                        // retrying.
                        if (mEvent != null)
                            mEvent.Set();
                        return;
                    }
                }
                // This covers three InvalidOperationExceptions in a row. Together with the two Set
                // calls above, the event is signalled on every exit path, so a waiting caller is
                // not left blocked.
                if (!match && mEvent != null)
                    mEvent.Set();
            });
            // A new Thread is a foreground thread unless IsBackground is set, so it keeps the
            // process alive until the animation finishes.
            var thread = new Thread(method.Invoke);
            thread.Start();
            dict.Add(thread, mEvent);
            return dict;
        }

        /// <summary>
        /// Grows one band upward by 14 pixels and one downward by 6 pixels each pass, pausing 1 ms
        /// between passes. For example, with Height and Bounds.Height both 140, step is 10 and the
        /// loop stops when width reaches 140 − 20 − 14 = 106, which takes 18 passes (6 × 18 = 108).
        /// </summary>
        public void Animation(Graphics g)
        {
            ///增加动态动画效果
            var step = Height / (13 + 1);
            var baseY = 0;
            Int32 width = 0;
            var brush = Color.FromArgb(50, Color.Red);
            while (true)
            {
                baseY += 14;
                var fristPoint = new Point(Bounds.Left, Bounds.Top + step - baseY);
                var secondPoint = new Point(Bounds.Left, Bounds.Top + step + width);
                width += 6;
                var firstRectangle = new Rectangle(fristPoint, new Size(Width, 14));
                var secondRectangle = new Rectangle(secondPoint, new Size(Width, 14));
                g.FillRectangle(new SolidBrush(brush), firstRectangle);
                g.FillRectangle(new SolidBrush(brush), secondRectangle);
                Thread.Sleep(1);
                if (width >= Bounds.Height - 2 * step - 14) break;
            }

        }
        /// <summary>
        /// 前台 闪烁堆垛区
        /// </summary>
        /// <param name="g"></param>
        public void Animation1(Graphics g)
        {
            // Locking on the Graphics keeps two refresh threads that share it from painting over
            // each other.
            lock (g)
            {
                var brush = Color.FromArgb(100, Color.Silver);

                // Ten frames of 100 ms each, about one second. Even frames lay a silver veil and a
                // thick gray frame inset by 3 pixels. Odd frames redraw the chart, and the last
                // frame (i = 9) is odd, so the chart is left showing.
                for (int i = 0; i < 10; i++)
                {
                    if (i % 2 == 0)
                    {
                        g.FillRectangle(new SolidBrush(brush), Bounds);

                        var targetLocation = Bounds.Location;
                        var targetRectangle = new Rectangle(targetLocation, Bounds.Size);
                        targetRectangle.Inflate(-3, -3);

                        //边线
                        g.DrawRectangle(new Pen(new SolidBrush(Color.Gray), 5), targetRectangle);
                    }
                    else
                        DrawChart(g);
                    Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// 动画 后台物料飞行
        /// </summary>
        /// <param name="g"></param>
        public void Animation2(Graphics g)
        {

            lock (g)
            {
                // Here width is the number of 7×7 squares painted, one per millisecond pause.
                int width = 200;
                var brush = Color.FromArgb(60, Color.Red);

                for (int i = 0; i < width; i++)
                {
                    // Random.Next excludes its upper bound, so subtracting 7 keeps every square
                    // inside Bounds.
                    var randomPoint = new Point(random.Next(Bounds.Left, Bounds.Right - 7), random.Next(Bounds.Top, Bounds.Bottom - 7));
                    var location = new Rectangle(randomPoint, new Size(7, 7));

                    g.FillRectangle(new SolidBrush(brush), location);

                    Thread.Sleep(1);
                }
            }
        }

    }
}
