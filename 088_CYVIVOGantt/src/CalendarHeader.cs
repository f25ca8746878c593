/*
 * Paints the date header strip above a Gantt chart. Each day from Start to End gets a column
 * DayWidth pixels wide, shifted left by HScrollValue, and DayWidth decides how much detail the
 * column shows. CreateCalendar sets the pool, range, width and scroll and resizes the control;
 * RefreshCalendar changes only zoom and scroll. Both end in Refresh, which repaints only while
 * IsForceRefresh is true. OnPaint rebuilds DicDayRectangle on every pass, hands each visible day
 * to one of three drawing methods, then draws FlagShape with the ranges set through the
 * RefreshCurrentRange, RefreshAcceptableRange and RefreshOrderRange methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.Core;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 甘特图表头
    /// </summary>
    public sealed class CalendarHeader : Panel
    {
        /// <summary>
        /// 日期标志图元
        /// </summary>
        private CalendarFlag FlagShape { get; } = new CalendarFlag();

        /// <summary>
        /// 显示刻度线
        /// </summary>
        public bool IsShowLine { get; set; } = true;

        /// <summary>
        /// 强制刷新
        /// </summary>
        public bool IsForceRefresh { get; set; } = true;

        /// <summary>
        /// 甘特图表头
        /// </summary>
        public CalendarHeader()
        {
            // These flags make the control paint itself into an off-screen buffer inside WM_PAINT,
            // so redrawing many day columns while scrolling does not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            BorderStyle = BorderStyle.None;
            HScrollValue = 0;
            DicDayRectangle = new Dictionary<DateTime, Rectangle>();
            ScalePen = new Pen(Color.BlueViolet);
            StrFormat = new StringFormat();
            StrFormat.Alignment = StringAlignment.Center;
            StrFormat.LineAlignment = StringAlignment.Center;
            StringdBrush = new SolidBrush(Color.Black);
            BackColor = ColorTranslator.FromHtml("#eff2f5");
            TtInfo = new ToolTip();
            TtInfo.IsBalloon = true;
            Font = new Font(Font.FontFamily, 9);
            // Starts with a default range of 300 days from now at 24 px per day and no calendar
            // pool, so the control is 300 * 24 = 7200 px wide until a caller supplies real values.
            CreateCalendar(null, DateTime.Now, DateTime.Now.AddDays(300), 24, 0);
            LinePen = new Pen(Color.Gray);
            HourPen = new Pen(Color.Gray);
            HourPen.DashPattern = new float[] { 2, 2.5f, 1 };
        }

        /// <summary>
        /// 月字体
        /// </summary>
        private Font MonthFont => GanttParameter.CaHearMonthFont;

        /// <summary>
        /// 字符画刷
        /// </summary>
        private SolidBrush StringdBrush { get; set; }

        /// <summary>
        /// 文字居中
        /// </summary>
        private StringFormat StrFormat { get; set; }

        /// <summary>
        /// 日历刻度笔
        /// </summary>
        private Pen ScalePen { get; set; }

        /// <summary>
        /// 格线刻度笔
        /// </summary>
        private Pen LinePen { get; set; }

        /// <summary>
        /// 小时格线笔
        /// </summary>
        private Pen HourPen { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime Start { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime End { get; set; }

        /// <summary>
        /// 横向滚动条值
        /// </summary>
        public int HScrollValue { get; set; }

        /// <summary>
        /// 日期时间 周宽度
        /// </summary>
        public Dictionary<int, int> DicValue { get; set; }

        /// <summary>
        /// 日期全列矩形
        /// </summary>
        private Dictionary<DateTime, Rectangle> DicDayRectangle { get; set; }

        /// <summary>
        /// 日期全列宽度
        /// </summary>
        private int DayWidth { get; set; }

        /// <summary>
        /// 提示框
        /// </summary>
        public ToolTip TtInfo { get; set; }

        /// <summary>
        /// 当前鼠标移动中所在日期矩形
        /// </summary>
        private Rectangle CurrentRect { get; set; }

        /// <summary>
        /// 日期标志矩形
        /// </summary>
        private Rectangle RectFlag { get; set; }

        /// <summary>
        /// 日历缓存池
        /// </summary>
        public CalendarPool CalPool { get; set; }

        /// <summary>
        /// 强制刷新
        /// </summary>
        public override void Refresh()
        {
            // When IsForceRefresh is false this skips the repaint, so callers such as
            // CreateCalendar and RefreshCalendar store their new values but the header is not
            // redrawn until a later paint.
            if (IsForceRefresh)
                base.Refresh();
        }

        private string GetCalendarToolTip(DateTime date)
        {
            // Builds the tip text as yyyy-MM-dd. The weekday name and holiday remark are added
            // only when CalPool is set, and the remark goes on its own line only when GetHoliday
            // returns a holiday for that date.
            var value = date.ToString("yyyy-MM-dd");
            if (CalPool != null)
            {
                value += $" {CalendarPool.GetDayOfWeekName(date.DayOfWeek)}";
                var holiday = CalPool.GetHoliday(date);
                if (holiday != null)
                    value += $"\r\n{holiday.Remark}";
            }

            return value;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Resetting CurrentRect and the tooltip text means nothing from the previous day stays
            // shown once the pointer leaves the header.
            CurrentRect = Rectangle.Empty;
            TtInfo.SetToolTip(this, "");
        }

        /// <summary>
        /// 绘制小时矩形
        /// </summary>
        /// <param name="g"></param>
        /// <param name="date"></param>
        /// <param name="rectDay"></param>
        private void DrawHourRect(Graphics g, DateTime date, Rectangle rectDay)
        {
            var scalewith = DayWidth;
            // Float division keeps the hour width exact, so a DayWidth of 500 gives 20.83 and the
            // hour cells span the whole day.
            float hours = scalewith / 24f;
            // The top half of the header holds the date label and the bottom half holds the hour
            // cells.
            var height = Height / 2;

            //绘制日期
            var l = rectDay.Left;
            var w = DayWidth;
            // A day that is partly scrolled off the left edge has its label box clipped to the
            // visible part, so the text stays centred in what can be seen. For example, Left =
            // -100 with DayWidth 500 gives a box from 0 that is 400 px wide.
            if (rectDay.Left < 0)
            {
                l = 0;
                w += rectDay.Left;
            }

            // When the day runs past the right edge, the label box is cut to end at the control's
            // width.
            if (rectDay.Right > Width)
                w = Width - l;

            g.DrawString(GetDateStr(date), MonthFont, StringdBrush, new Rectangle(l, 0, w, rectDay.Height),
                StrFormat); //日期

            Font = new Font(Font.FontFamily.Name, Font.Size);

            for (var i = 0; i < 24; i++)
            {
                var h = -1;
                // The hour step shrinks as the day widens. At 720 px or more every hour is
                // labelled, at 480 every 2, at 240 every 3, and at 168 every 6. OnPaint calls this
                // method only when DayWidth is at least 168, so h never stays -1. For example,
                // DayWidth 500 gives h = 3.
                if (DayWidth >= 12 * 60) h = 1;
                else if (DayWidth >= 8 * 60) h = 2;
                else if (DayWidth >= 4 * 60) h = 3;
                else if (DayWidth >= 7 * 24) h = 6;

                // Only hours that are multiples of h start a cell, and each cell spans h hours.
                // With DayWidth 500 and h = 3, cells begin at 0h, 3h through 21h and are (int)(3 *
                // 20.83) = 62 px wide.
                if (i % h == 0)
                {
                    var rect = new Rectangle((int) (rectDay.Left + i * hours), height, (int) (hours * h), height);
                    g.DrawString($@"{i}h", Font, StringdBrush, rect, StrFormat);
                    g.DrawRectangle(HourPen, rect);
                }
            }
        }

        /// <summary>
        /// 一小时显示细度
        /// </summary>
        /// <param name="g"></param>
        /// <param name="date"></param>
        /// <param name="rectDay"></param>
        private void DrawMinRect(Graphics g, DateTime date, Rectangle rectDay)
        {
            var hours = DayWidth / 24f;

            var height = Height / 2;
            float splitminute = -1;
            // Sets how many sub-cells each hour is split into: 12 at 7200 px per day or wider, 6
            // at 3600, 4 at 2880 and 2 at 1440. OnPaint calls this method only when DayWidth is at
            // least 1440, so the value is never -1 here.
            if (DayWidth >= 7200) splitminute = 12;
            else if (DayWidth >= 3600) splitminute = 6;
            else if (DayWidth >= 2880) splitminute = 4;
            else if (DayWidth >= 1440) splitminute = 2;

            // Each sub-cell is an hour's width divided by the split count, truncated to whole
            // pixels. For example, DayWidth 3600 gives 150 px per hour, a split of 6 and 25 px
            // cells.
            var scalewith = (int) (hours / splitminute); //格线宽度

            for (var i = 0; i < 24; i++)
            {
                var rectHour = new Rectangle((int) (rectDay.Left + i * hours), 0, (int) hours, height);
                //绘制小时数字以及格线
                g.DrawString($@"{date.ToString(DateTimeFormat.YYYMMdd2)} {i}h", MonthFont, StringdBrush, rectHour,
                    StrFormat); //日期

                // Converts the split count to minutes per sub-cell, so with a split of 6 the
                // labels read 0, 10, 20, 30, 40 and 50.
                var lineheight = 60f / splitminute;

                for (var j = 0; j < splitminute; j++)
                {
                    // Sub-cells sit in the bottom half, laid left to right from the start of their
                    // hour.
                    var recth = new Rectangle(rectHour.Left + j * scalewith, height, scalewith, height);
                    g.DrawString($@"{j * lineheight}", Font, StringdBrush, recth, StrFormat);
                    g.DrawRectangle(HourPen, recth);
                }

                // Draws a full-height outline around each hour so the hours stay visibly separated
                // across both label rows.
                g.DrawRectangle(LinePen,
                    new Rectangle((int) (rectDay.Left + i * hours), 0, (int) hours,
                        Height)); //绘制刻度 
            }
        }

        /// <summary>
        /// 绘制小时刻度
        /// </summary>
        /// <param name="g"></param>
        /// <param name="date"></param>
        /// <param name="rectDay"></param>
        private void DrawHourScale(Graphics g, DateTime date, Rectangle rectDay)
        {
            //所有时间
            var dayscalewidth = DayWidth / 24f;
            //绘制小时刻度 以及月份
            for (var i = 1; i <= 24; i++)
            {
                // Ticks rise from the bottom edge. Every sixth hour gets a 12 px tick and the
                // others get 7 px, so 6h, 12h, 18h and 24h stand out. The 24th tick falls on the
                // day's right edge.
                var height = Height - 7;
                if (i % 6 == 0)
                    height = Height - 12;
                g.DrawLine(ScalePen, rectDay.Left + i * dayscalewidth, height, rectDay.Left + i * dayscalewidth,
                    Height);
            }

            //绘制月份
            var left2 = rectDay.Left;
            var w = DayWidth;
            // A day cut off on the left starts its label at x = 0. The width is reduced only when
            // the day runs past the right edge.
            if (rectDay.Left < 0)
            {
                left2 = 0;
            }

            if (rectDay.Right > Width)
                w = Width - left2;
            g.DrawString(GetDateStr(date), Font, StringdBrush, new Rectangle(left2, 0, w, Height),
                StrFormat); //日期
        }

        /// <summary>
        /// 获取日期及星期文本
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private string GetDateStr(DateTime date)
        {
            var week = date.DayOfWeek.ToString();
            var weekStr = "";
            // Matches the English DayOfWeek name to a short weekday suffix, which is passed
            // through L10N before being appended.
            switch (week)
            {
                case "Sunday":
                    weekStr = " 日".L10N();
                    break;
                case "Monday":
                    weekStr = " 一".L10N();
                    break;
                case "Tuesday":
                    weekStr = " 二".L10N();
                    break;
                case "Wednesday":
                    weekStr = " 三".L10N();
                    break;
                case "Thursday":
                    weekStr = " 四".L10N();
                    break;
                case "Friday":
                    weekStr = " 五".L10N();
                    break;
                case "Saturday":
                    weekStr = " 六".L10N();
                    break;
            }

            // The returned label is the date in DateTimeFormat.YYYMMdd2 format followed by the
            // weekday suffix.
            return $@"{date.ToString(DateTimeFormat.YYYMMdd2)}{weekStr}";
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var point = new Point(e.X, e.Y);
                Rectangle rect;

                // On a right click, the day rectangles recorded during the last paint are scanned
                // until one contains the pointer.
                foreach (var item in DicDayRectangle)
                {
                    rect = item.Value;
                    if (rect.Contains(point))
                        break;
                }
            }

            base.OnMouseUp(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Repaints after a resize so day columns are redrawn against the new Width and Height,
            // subject to IsForceRefresh.
            Refresh();
        }

        /// <summary>
        /// 绘制日历：每天一列（减去横向滚动值），按日宽选分钟、小时格或小时刻度，再画计划范围标志
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            // The day map is rebuilt from scratch on every paint, so it always matches the current
            // DayWidth and HScrollValue.
            DicDayRectangle.Clear();
            // A zero or negative day width would make every column empty, so nothing is drawn, not
            // even the flag.
            if (DayWidth <= 0) return;
            for (var date = Start.Date; date <= End.Date; date = date.AddDays(1))
            {
                // A day's left edge is its whole-day offset from Start times DayWidth, minus the
                // scroll. For example, the fourth day at 24 px with a scroll of 50 starts at 3 *
                // 24 - 50 = 22.
                var rectDay = new Rectangle((int)(date - Start.Date).TotalDays * DayWidth - HScrollValue, 0, DayWidth, Height);
                DicDayRectangle[date] = rectDay;
                // Every day is recorded in DicDayRectangle, but days entirely outside 0 to Width
                // are skipped for drawing.
                if (rectDay.Right < 0 || rectDay.Left > Width) continue;

                // Detail depends on DayWidth: minute cells at 1440 px or more, labelled hour cells
                // from 168 px (7 * 24), and plain hour ticks below that.
                if (DayWidth >= 1440) DrawMinRect(g, date, rectDay);
                else if (DayWidth >= 7 * 24) DrawHourRect(g, date, rectDay);
                else DrawHourScale(g, date, rectDay);
                if (IsShowLine) g.DrawLine(LinePen, rectDay.Right, 0, rectDay.Right, Height);
            }
            // The flag is drawn last so its ranges lie on top of the day columns.
            FlagShape.Draw(g, ClientRectangle);
        }

        /// <summary>
        /// 生成日历
        /// </summary>
        /// <param name="calPool"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="dayWidth"></param>
        /// <param name="scrollValue"></param>
        public void CreateCalendar(CalendarPool calPool, DateTime start ,DateTime end , int dayWidth ,int scrollValue)
        {
            CalPool = calPool;
            Start = start;
            End = end;
            DayWidth = dayWidth;
            HScrollValue = scrollValue;
            // The control is sized to hold the whole range. Because TimeSpan.Days counts only
            // whole days, the last day's column adds no width: ten days at 24 px give 240 px.
            Width = (end - start).Days * DayWidth;
            Refresh();
        }

        /// <summary>
        /// 更新图表
        /// </summary>
        public void RefreshCalendar(int dayWidth, int scrollValue)
        {
            DayWidth = dayWidth;
            HScrollValue = scrollValue;
            Refresh();
        }

        /// <summary>
        /// 刷新日期标志
        /// </summary>
        /// <param name="rectFlag"></param>
        public void RefreshCalendarFlag(Rectangle rectFlag)
        {
            // Stores the flag rectangle and then repaints the header, subject to IsForceRefresh.
            RectFlag = rectFlag;
            Refresh();
        }

        /// <summary>
        /// 刷新计划范围
        /// </summary>
        /// <param name="left"></param>
        /// <param name="width"></param>
        public void RefreshCurrentRange(int left, int width, string text = null)
        {
            // Changes FlagShape's current range in place and repaints, so the new range shows
            // right away when IsForceRefresh allows.
            FlagShape.Text = text;
            FlagShape.CurrentRange.Left = left;
            FlagShape.CurrentRange.Width = width;
            Refresh();
        }

        /// <summary>
        /// 刷新可接受范围
        /// </summary>
        /// <param name="left"></param>
        /// <param name="width"></param>
        public void RefreshAcceptableRange(int left, int width)
        {
            // This only changes FlagShape's acceptable range and does not call Refresh, so the
            // change appears on the header's next paint.
            FlagShape.AcceptableRange.Left = left;
            FlagShape.AcceptableRange.Width = width;
        }

        /// <summary>
        /// 刷新订单范围
        /// </summary>
        /// <param name="left"></param>
        /// <param name="width"></param>
        public void RefreshOrderRange(int left, int width)
        {
            FlagShape.OrderRange.Left = left;
            FlagShape.OrderRange.Width = width;
        }

        /// <summary>
        /// 清理缓存数据
        /// </summary>
        public void Clear()
        {
            // Empties only the recorded day rectangles; the range, width and pool are kept, and
            // the next paint fills the map again.
            DicDayRectangle.Clear();
        }
    }
}
