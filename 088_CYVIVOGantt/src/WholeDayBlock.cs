/*
 * Draws one day cell of the chart. It fills the background and adds an optional grey title. When
 * the setting enables it and WorkRanges is set, it lays translucent bands over the working hours.
 * Each range is mapped to pixels by dividing the cell width into 24 hourly slots.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Gantt.Shape;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 全天图块
    /// </summary>
    public class WholeDayBlock : ShapeBlock
    {
        /// <summary>
        /// 设置
        /// </summary>
        public ApSetting Setting { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 显示的提示信息
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// 工作时间段(一天内)
        /// </summary>
        public List<Range> WorkRanges { get; set; }

        public WholeDayBlock(int width, int height, Color backColor, ApSetting setting)
        {
            // The cell starts at the origin with the given size.
            this.Bounds = new Rectangle(new Point(0, 0), new Size(width, height));
            this.BackColor = backColor;
            this.Setting = setting;
        }

        public override void DrawChart(Graphics g)
        {
            g.FillRectangle(new SolidBrush(BackColor), this.Bounds);

            // The title is centred horizontally and sits at the top of the cell, since the default
            // line alignment is near.
            if (StringExtension.IsNotEmpty(Title))
            {
                g.DrawString(Title, new Font("宋体", 7.5f), new SolidBrush(Color.Gray), Bounds, new StringFormat() { Alignment = StringAlignment.Center });
            }

            //绘画工作时间
            if (Setting != null && Setting.IsShowWorkingTime && WorkRanges != null)
            {
                // Pixels per hour are kept fractional, so 24 hours span the full cell width.
                var sizebyhour = this.Width / 24f;

                var rs = new List<RectangleF>();
                foreach (var item in this.WorkRanges)
                {
                    // Range Start and End are treated as hours of the day. With Width 48 (2 px per
                    // hour), a range from 8 to 17 gives a band starting at Bounds.X + 16 that is
                    // 18 px wide.
                    var r = new RectangleF();
                    r.X = this.Bounds.X + item.Start * sizebyhour;
                    r.Y = this.Bounds.Y;

                    r.Width = (item.End - item.Start) * sizebyhour;
                    r.Height = this.Bounds.Height;

                    rs.Add(r);
                }
                // All bands are filled in one call with alpha 80, so the background still shows
                // through. With no ranges, nothing is drawn.
                if(rs.Count>0)
                {
                    g.FillRectangles(new SolidBrush(Color.FromArgb(80, Setting.ColorWorkingTime)), rs.ToArray());
                }
            }
        }
    }
}
