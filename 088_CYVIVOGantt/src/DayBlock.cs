/*
 * Paints one day cell for a facility row in one of two modes. When a loading percentage is set,
 * the cell shows load: a white background, the percentage as text and a bar rising from the bottom
 * in proportion to the load. Otherwise, and only when a setting object is present, it paints the
 * day's background or special colour, an optional title, translucent working-time strips and an
 * alert corner. With neither a load value nor a setting, nothing is drawn. Date, Facility,
 * tool-tip texts and the alert flag are carried as data for other code and are not used in drawing
 * except for IsAlert.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Gantt.Shape;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 设备空闲区间。
    /// </summary>
    public class DayBlock : ShapeBlock
    {
        public DayBlock(int width, int height, Color backColor,GanttSetting setting)
        {
            Bounds = new Rectangle( new Point(0,0),new Size(width,height));
            BackColor = backColor;
            Setting = setting;
        }

        /// <summary>
        /// 装载百分比(装载显示方式只作为负荷日曲线显示使用，只能整舍入)。
        /// </summary>
        public double? LoadingPersent { get; set; }

        public GanttSetting Setting { get; set; }

        public override void DrawChart(Graphics g)
        {
            if (LoadingPersent != null)
            {
                using (var whiteBrush = new SolidBrush(Color.White)) g.FillRectangle(whiteBrush, Bounds);
               
                // A zero load gets no text but still reaches the bar step below, where it produces
                // a zero-height bar.
                if (LoadingPersent != 0)
                {
                    using (var loadFont = new Font("宋体", 7.5f))
                    using (var loadBrush = new SolidBrush(Color.Gray))
                    using (var loadFormat = new StringFormat() { Alignment = StringAlignment.Center })
                        g.DrawString((LoadingPersent.Value/100).ToString("P"), loadFont, loadBrush, Bounds, loadFormat);
                }
                int height;
                // Loads of 100 or more are capped at the full cell height; otherwise the height is
                // scaled and rounded by Convert.ToInt32, which rounds halves to even, so a 30-high
                // cell at 25% gives 7.5 and then 8.
                height = LoadingPersent>=100? (this.Height): System.Convert.ToInt32(this.Height * LoadingPersent.Value / 100);
                // The bar is anchored to the bottom of the cell: with Height 40 and a load of 25,
                // the bar is 10 high and starts at Y+30.
                Rectangle bounds = new Rectangle(Bounds.X, Y + Height - height, Bounds.Width, height);
                if (Setting!=null)
                {  using (var barBrush = new SolidBrush(Color.FromArgb(80, LoadingPersent>100 ? Color.Red : Setting.ColorWorkingTime))) g.FillRectangle(barBrush, bounds);
}
            }
            else if (Setting != null)
            {
                // A special colour replaces BackColor for the whole cell rather than being layered
                // over it.
                if (SepecialColor != null)
                {
                    using (var specialBrush = new SolidBrush(SepecialColor.Value)) g.FillRectangle(specialBrush, Bounds);
                }
                else using (var backBrush = new SolidBrush(BackColor)) g.FillRectangle(backBrush, Bounds);

                if (Title.IsNotEmpty())
                {
                    using (var titleFont = new Font("宋体", 7.5f))
                    using (var titleBrush = new SolidBrush(Color.Gray))
                    using (var titleFormat = new StringFormat() { Alignment = StringAlignment.Center })
                        g.DrawString(Title, titleFont, titleBrush, Bounds, titleFormat);
                }
                if (Setting != null && Setting.IsShowWorkingTime && WorkRanges != null)
                {
                    // Each range unit is Width/24 pixels using integer division, so a 100-wide
                    // cell gives 4 and a range from 8 to 17 becomes a strip at X+32 that is 36
                    // wide; the last 4 pixels are never reached.
                    int every = Width / 24;
                    List<RectangleF> lstRect = new List<RectangleF>();
                    foreach (Shape.Range item in WorkRanges)
                    {
                        RectangleF rect = new RectangleF();
                        rect.X = Bounds.X + item.Start * every;
                        rect.Y = Bounds.Y;
                        rect.Width = (item.End - item.Start) * every;
                        rect.Height = Bounds.Height;
                        lstRect.Add(rect);
                    }
                    if (lstRect.Count() > 0)
                    {
                        using (var workBrush = new SolidBrush(Color.FromArgb(80, Setting.ColorWorkingTime))) g.FillRectangles(workBrush, lstRect.ToArray());
                    }
                }
                if (IsAlert)
                {
                    // The alert marker is a 9-pixel right triangle filled in the top-right corner,
                    // drawn last so it stays on top.
                    var path = new GraphicsPath();
                    var p1 = new Point(Bounds.Right - 9, Y);
                    var p2 = new Point(Bounds.Right, Y);
                    var p3 = new Point(Bounds.Right, Y + 9);
                    path.AddLines(new Point[] { p1, p2, p3, p1 });
                    using (var alertBrush = new SolidBrush(Color.Red)) g.FillPath(alertBrush, path);
                }
            }
        }
        /// <summary>
        /// 休息/节假日/定期维修等基础数据与时间相关性信息。
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 特殊颜色如：节假日。
        /// </summary>
        public Color? SepecialColor { get; set; }

        public Facility Facility { get; set; }

        public string ToolTip { get; set; }

        public string AlterToolTip { get; set; }

        public List<Shape.Range> WorkRanges { get; set; }

        public bool IsAlert { get; set; }

    }
}
