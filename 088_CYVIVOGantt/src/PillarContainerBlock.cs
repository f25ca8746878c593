/*
 * Draws one group of vertical bars, each a child PillarBlock built from an item of a
 * PillarContainer, with a percentage title, a baseline and a two-line value label under the bars.
 * The constructor and the two reset methods rebuild the child bars and set the private IsAlert
 * flag. DrawChart recomputes every bar's position and size on each call, scaling heights against
 * Data.Parent.Climax. DrawAlertBounds reads IsAlert to add an inner coloured frame. ASyncRefresh
 * runs one of the animations on a new thread, followed by either a redraw or a data reset, and can
 * hand back an event to wait on.
 */
namespace CYVIVO.Gantt
{
    using System;

    /// <inheritdoc/>
    public class PillarContainerBlock : ShapeBlock
    {
        #region Public Constructors

        /// <inheritdoc/>
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public PillarContainerBlock(int width, int height, APS.Common.AdvancePlans.PillarContainer data, double warnningValue = 1) : base(width, height, System.Drawing.Color.White)
        {
            this.Data = data;
            this.LevelWarnningValue = warnningValue;
            // Passing false builds the bars and the alert flag from the data as given, without
            // calling Data.Refresh first.
            this.ReSetBlock(false);
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// 文本字体
        /// </summary>
        private System.Drawing.Font LableFont { get; set; } = new System.Drawing.Font("宋体", 8);

        /// <summary>
        /// 标签
        /// </summary>
        private System.Collections.Generic.List<LabelBlock> LabelItems { get; set; } = new System.Collections.Generic.List<LabelBlock>();

        /// <summary>
        /// 间距
        /// </summary>
        private int SpanWidth => APS.Common.AdvancePlans.ApSetting.SpanWidth;

        /// <summary>
        /// 柱宽度
        /// </summary>
        private int PillarWidth { get; set; }

        /// <summary>
        /// 柱间距离
        /// </summary>
        private int PillarInterval => APS.Common.AdvancePlans.ApSetting.PillarInterval;

        /// <summary>
        /// 柱下标签的高度
        /// </summary>
        private int LabelRegionHeight => APS.Common.AdvancePlans.ApSetting.LabelRegionHeight;

        /// <summary>
        /// 柱体高度
        /// </summary>
        private int HistogramHeight => this.Height - this.TitleHeight - this.LabelRegionHeight;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// 边框画笔
        /// </summary>
        public System.Drawing.Pen BorderPen { get; set; } = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Silver));

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public APS.Common.AdvancePlans.PillarContainer Data { get; set; }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public APS.Common.AdvancePlans.DateCycle DateSection => this.Data.DateSection != null ? this.Data.DateSection : null;

        /// <inheritdoc/>
        private bool IsAlert { get; set; }

        /// <inheritdoc/>
        public double LevelWarnningValue { get; set; }

        #endregion Public Properties

        #region Private Methods

        /// <inheritdoc/>
        private void AddItem(PillarBlock block)
        {
            // Setting Parent links each bar back to this container once it is in Items.
            Items.Add(block);
            block.Parent = this;
        }

        #endregion Private Methods

        #region Public Methods

        /// <inheritdoc/>
        public void ReSetBlock(bool isRefreshData = true)
        {
            // The constructor passes false. ASyncRefresh passes true, so the container's data is
            // refreshed before the bars are rebuilt.
            if (isRefreshData) Data.Refresh();

            Items.Clear();
            PillarBlock pillar;
            foreach (var item in Data.Items)
            {
                // Each bar starts at 1x1 at the container's top-left corner. DrawChart moves and
                // resizes it later, so its real geometry exists only after a draw.
                pillar = new PillarBlock(1, 1, Bounds.Location, item);

                AddItem(pillar);
            }

            // The alert needs at least two items and a positive first total, which also avoids
            // dividing by zero. For example, a second total equal to the first gives a rate of 1,
            // which meets the default limit of 1 and raises the alert.
            if (Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0)
            {
                var rate = Data.Items[1].TotalValue / Data.Items[0].TotalValue;

                IsAlert = rate >= LevelWarnningValue ? true : false;
            }
            else
            {
                IsAlert = false;
            }
        }

        /// <inheritdoc/>
        public virtual void ReSetBlockData(APS.Common.AdvancePlans.PillarContainer newData)
        {
            // Data is replaced by newData. When Data is not null, the old bars are cleared first.
            // The bars are then built from newData, and the alert below is computed from Data.
            if (Data == null) Data = newData;
            else
            {
                // The old bars get their own Clear call before the list that holds them is
                // emptied.
                foreach (var item in Items)
                {
                    if (item is PillarBlock)
                    {
                        (item as PillarBlock).Clear();
                    }
                }

                this.Items.Clear();
                Data = newData;
            }

            PillarBlock pillar;
            foreach (var item in newData.Items)
            {
                pillar = new PillarBlock(1, 1, Bounds.Location, item);

                AddItem(pillar);
            }

            // This is the same alert rule as in ReSetBlock, applied to the data just assigned.
            if (Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0)
            {
                var rate = Data.Items[1].TotalValue / Data.Items[0].TotalValue;

                IsAlert = rate >= LevelWarnningValue ? true : false;
            }
            else
            {
                IsAlert = false;
            }
        }

        /// <inheritdoc/>
        public override void DrawChart(System.Drawing.Graphics g)
        {
            // When it returns early, nothing is drawn, not even the background or the border.
            if (g == null || Data == null || Data.Items.Count == 0) return;
            // The white fill erases whatever was drawn in these bounds before, so each call
            // repaints the block from scratch.
            g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), this.Bounds);
            System.Drawing.Pen pen = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Silver));
            double percentage = 0;
            // The percentage is shown only when there are two items and the first total is
            // positive. Its red colour uses a fixed 1, not LevelWarnningValue, so the text and the
            // alert frame can disagree when the limit is not 1.
            if (Data.Items.Count >= 2 && Data.Items[0].TotalValue > 0)
            {
                // The P2 format multiplies by 100 and keeps two decimals, so a ratio of 0.5 is
                // shown as 50.00 with a percent sign.
                percentage = Data.Items[1].TotalValue / Data.Items[0].TotalValue;
                var text = percentage.ToString("P2");
                g.DrawString(
                    text,
                    TitleFont,
                    new System.Drawing.SolidBrush(percentage >= 1 ? System.Drawing.Color.Red : System.Drawing.Color.Silver),
                    new System.Drawing.RectangleF(Bounds.Location, new System.Drawing.Size(Width, TitleHeight)),
                    new System.Drawing.StringFormat() { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center });
            }

            var pillarInterval = PillarInterval;
            // 宽度可以根据需求变化
            PillarWidth = (Width - SpanWidth * 2 - pillarInterval) / Items.Count;

            // The first bar starts one interval after the left span. Each bar is PillarWidth minus
            // one interval wide and the next starts PillarWidth further on, so every bar is
            // followed by a gap of one interval. With the numbers above and Bounds.X 0, bars start
            // at 14 and 102 and are 84 wide.
            var xCoord = Bounds.X + SpanWidth + pillarInterval;
            var Ycoord = Bounds.Y + TitleHeight;
            // Heights are scaled against the parent's Climax rather than this container's own
            // totals, so a bar whose total equals Climax fills the whole HistogramHeight.
            var climax = Data.Parent.Climax;

            foreach (PillarBlock item in Items)
            {
                // The cast truncates. For example, HistogramHeight 100, total 30 and Climax 60
                // give 50 pixels.
                var columnar_h = (int)(HistogramHeight * (item.Data.TotalValue / climax));
                // The top is pushed down by the bar height, so bars stand on the bottom of the
                // histogram area and grow upward.
                var columnar_y = Ycoord + HistogramHeight - columnar_h;

                item.MoveTo(new System.Drawing.Point(xCoord, columnar_y));
                item.SetSize(new System.Drawing.Size(PillarWidth - pillarInterval, columnar_h));

                xCoord += PillarWidth;

                item.DrawChart(g);
            }

            // The baseline runs between the left and right spans, one pixel below the top of the
            // label region.
            var start = new System.Drawing.Point(Bounds.X + SpanWidth, Bounds.Bottom - LabelRegionHeight + 1);
            var end = new System.Drawing.Point(Bounds.X + Width - SpanWidth, Bounds.Bottom - LabelRegionHeight + 1);

            g.DrawLine(pen, start, end);


            // The label box starts 3 pixels left of the span and 4 pixels below the region top. It
            // holds C with the first total and L with the second total, both with two decimals,
            // and L is left empty when there is only one item.
            var rect = new System.Drawing.Rectangle(new System.Drawing.Point(Bounds.X + SpanWidth - 3, Bounds.Bottom - LabelRegionHeight + 4),
                new System.Drawing.Size(Bounds.Width - (2 * SpanWidth), LabelRegionHeight - 2));
            g.DrawString(
                $"C:{Data.Items[0].TotalValue.ToString("N2")}\r\nL:{(Data.Items.Count >= 2 ? Data.Items[1].TotalValue.ToString("N2") : string.Empty)}", LableFont,
                new System.Drawing.SolidBrush(System.Drawing.Color.Black), rect);


            // The alert frame is drawn after the bars and labels, and the border last, so neither
            // is covered by content.
            this.DrawAlertBounds(g);
            g.DrawRectangle(BorderPen, Bounds);
        }

        /// <inheritdoc/>
        private void DrawAlertBounds(System.Drawing.Graphics g)
        {
            if (IsAlert)
            {
                var rect = new System.Drawing.Rectangle(Bounds.Location, Bounds.Size);
                // Shrinking by one pixel on each side keeps the alert frame just inside the silver
                // border.
                rect.Inflate(-1, -1);
                // The frame colour is taken from the settings of the first sub-item of the first
                // item, so that item must have at least one sub-item whenever the alert is on.
                var color = Data.Items[0].Items[0].Settings.ColorOverloadingBorder;
                g.DrawRectangle(new System.Drawing.Pen(new System.Drawing.SolidBrush(color)), rect);
            }
        }

        /// <inheritdoc/>
        public override void DrawBounds(System.Drawing.Graphics g, bool isMouseMove = false)
        {
            base.DrawBounds(g, isMouseMove);
            // The alert frame is drawn again after the base bounds drawing, so it is painted over
            // whatever that drawing put on the edges.
            this.DrawAlertBounds(g);
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            // The child bars are cleared first, then the data, and only then is the list emptied.
            foreach (var item in Items)
            {
                if (item is PillarBlock)
                {
                    (item as PillarBlock).Clear();
                }
            }

            Data.Clear();
            this.Items.Clear();
        }

        /// <inheritdoc/>
        public System.Collections.Generic.Dictionary<System.Threading.Thread, System.Threading.ManualResetEvent> ASyncRefresh(System.Drawing.Graphics g, bool isRefreshData = false)
        {
            // The dictionary holds a single entry: the thread started here mapped to its event.
            var threadPool = new System.Collections.Generic.Dictionary<System.Threading.Thread, System.Threading.ManualResetEvent>();
            System.Threading.ManualResetEvent mEvent = null;
            // The event exists only when data is refreshed. Otherwise the dictionary value is null
            // and there is nothing to wait on.
            if (isRefreshData) mEvent = new System.Threading.ManualResetEvent(false);
            var action = new Action(() =>
            {
                // Mode 0 flashes the block and then redraws it. Mode 1 plays the sweep animation
                // and then refreshes and rebuilds the data.
                var methodType = isRefreshData ? 1 : 0;
                bool isOver = false;
                int count = 0;
                while (count < 3 && !isOver)
                {
                    try
                    {
                        switch (methodType)
                        {
                            case 0:
                                {
                                    this.Animation1(g);
                                    this.DrawChart(g);
                                    break;
                                }
                            case 1:
                                this.Animation(g);
                                this.ReSetBlock(true);
                                break;
                            default:
                                this.ReSetBlock(true);
                                break;
                        }

                        // The event is set after success, after any other exception, or after three
                        // InvalidOperationException failures in a row end the loop.
                        if (mEvent != null) mEvent.Set();
                        isOver = true;
                    }
                    catch (InvalidOperationException)
                    {
                        count++;
                        // After an InvalidOperationException, the retries run the default branch,
                        // which only calls ReSetBlock(true) with no animation, even when the first
                        // try was a redraw. Counting the first attempt, there are at most three
                        // attempts, 10 ms apart.
                        methodType = -1;
                        System.Threading.Thread.Sleep(10);
                    }
                    catch (Exception)
                    {
                        if (mEvent != null) mEvent.Set();
                        // Any other exception ends the thread quietly once the waiting caller, if
                        // any, has been released.
                        return;
                    }
                }

                if (!isOver && mEvent != null) mEvent.Set();
            });
            var thread = new System.Threading.Thread(new System.Threading.ThreadStart(action));

            thread.Start();

            // The thread is added after Start, so it may already be running or even finished when
            // the caller receives it.
            threadPool.Add(thread, mEvent);

            return threadPool;
        }

        /// <inheritdoc/>
        public void Animation(System.Drawing.Graphics g)
        {
            // Two translucent red lines, one pixel high, start at the middle and move apart, one
            // upward and one downward, by one pixel every 2 ms.
            var midY = this.Height / 2;
            var roll = 0;
            var topBarHeight = 0;
            var color = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Red);
            bool isStop;
            while (true)
            {
                roll += 1;

                var drawTopPoint = new System.Drawing.Point(Bounds.Left, Bounds.Top + midY - roll);
                var drawDownPoint = new System.Drawing.Point(Bounds.Left, Bounds.Top + midY + topBarHeight);
                topBarHeight += 1;
                var drawTopRect = new System.Drawing.Rectangle(drawTopPoint, new System.Drawing.Size(this.Width, 1));
                var drawDownRect = new System.Drawing.Rectangle(drawDownPoint, new System.Drawing.Size(this.Width, 1));
                g.FillRectangle(new System.Drawing.SolidBrush(color), drawTopRect);
                g.FillRectangle(new System.Drawing.SolidBrush(color), drawDownRect);

                System.Threading.Thread.Sleep(2);

                // The loop stops once each line has moved about half of the height. For example,
                // Bounds.Height 100 stops after 49 steps, when the lines are at mid - 49 and mid +
                // 48.
                isStop = topBarHeight >= Bounds.Height / 2 - 1;

                if (isStop) break;
            }
        }

        /// <inheritdoc/>
        public void Animation1(System.Drawing.Graphics g)
        {
            // Locking on the Graphics makes a second animation on the same surface wait until this
            // one ends.
            lock (g)
            {
                var color = System.Drawing.Color.FromArgb(100, System.Drawing.Color.Silver);
                // Even steps cover the block with translucent silver and a thick gray frame, and
                // odd steps redraw the chart. Six steps of 100 ms give three flashes in about 0.6
                // s.
                for (var i = 0; i < 6; i++)
                {
                    if (i % 2 == 0)
                    {
                        g.FillRectangle(new System.Drawing.SolidBrush(color), Bounds);
                        var rect = new System.Drawing.Rectangle(Bounds.Location, Bounds.Size);
                        rect.Inflate(-3, -3);
                        g.DrawRectangle(new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Gray), 5), rect);
                    }
                    else DrawChart(g);
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// This generator is shared across calls to Animation2.
        /// </summary>
        private readonly System.Random random = new System.Random();

        /// <inheritdoc/>
        public void Animation2(System.Drawing.Graphics g)
        {
            lock (g)
            {
                var color = System.Drawing.Color.FromArgb(60, System.Drawing.Color.Red);
                for (var i = 0; i < 100; i++)
                {
                    // The upper bounds of Random.Next are exclusive, so each 7x7 square stays
                    // inside Bounds. The bounds must be more than 7 pixels wide and high, or
                    // Random.Next throws ArgumentOutOfRangeException.
                    var point = new System.Drawing.Point(random.Next(Bounds.Left, Bounds.Right - 7), random.Next(Bounds.Top, Bounds.Bottom - 7));
                    var rect = new System.Drawing.Rectangle(point, new System.Drawing.Size(7, 7));
                    g.FillRectangle(new System.Drawing.SolidBrush(color), rect);
                    // One square is added every millisecond or so, 100 in all, while the lock on
                    // the Graphics is held.
                    System.Threading.Thread.Sleep(1);
                }
            }
        } 
        #endregion Public Methods
    }
}
