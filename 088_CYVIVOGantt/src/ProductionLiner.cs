/*
 * Keeps one row of the Gantt chart, holding its day cells and task-plan blocks, and lays them out
 * and draws them. Blocks come in through AddBlock, which files task plans in LstTaskBlock and day
 * cells in DicDayBlock keyed by date, besides the shared LstBlock; RemoveBlock takes them out of
 * the same places. Zoom recomputes each day cell's and task plan's x position and width as hours
 * times a zoom factor, and sets the row's width from its day count. DrawBackground and DrawChart
 * paint the non-task blocks in a horizontal range, while GetToDrawTaskBlock returns the task
 * blocks in a range instead of painting them. The special-time and alert methods change day cells
 * found by their date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    public class ProductionLiner : ChartLiner
    {
        public ProductionLiner(Point location)
            : base(location)
        {
            LstTaskBlock = new List<TaskPlanBlock>();
            this.BackgroundPen = new Pen(Color.FromArgb(100, Color.Green));
            DicDayBlock = new Dictionary<DateTime, DayBlock>();
        }

        /// <summary>
        /// Every task plan here is also in LstBlock; this list lets range queries skip the day
        /// cells and other blocks.
        /// </summary>
        public List<TaskPlanBlock> LstTaskBlock { get; private set; }
        /// <summary>
        /// Keyed by DayBlock.Date; a second day block with the same date replaces the first in this
        /// map.
        /// </summary>
        public Dictionary<DateTime, DayBlock> DicDayBlock { get; set; }

        public GanttSetting Settings { get; set; }

        public Facility Facility { get; set; }

        public List<ProductionLiner> Childs { get; set; }

        private Pen BackgroundPen { get; set; }

        /// <summary>
        /// 重置高度　
        /// </summary>
        /// <param name="height"></param>
        public void ReSetHeight(int height)
        {
            SetHeight(height);

            // Every block except task plans is stretched to the new row height; task plans keep
            // the height AddBlock gave them.
            foreach (var b in LstBlock)
            {
                if (b is TaskPlanBlock)
                    continue;

                b.SetHeight(Height);
            }
        }

        /// <summary>
        /// 添加Block
        /// </summary>
        /// <param name="block"></param>
        public override void AddBlock(ShapeBlock block)
        {
            // A block already owned by this or another row is taken out of that row first, so
            // re-adding or moving it does not leave stale entries.
            if (block.Parent != null && block.Parent is ProductionLiner)
            {
                (block.Parent as ProductionLiner).RemoveBlock(block);
            }

            // Task plans bypass base.AddBlock and go straight into both lists, each list guarded
            // so the block appears once.
            if (block is TaskPlanBlock)
            {
                if (!this.LstTaskBlock.Contains(block))
                {
                    this.LstTaskBlock.Add(block as TaskPlanBlock);
                    // The task height from Settings is applied only on first insertion, and only
                    // for a facility that is not IsOutMade; otherwise the block keeps its own
                    // height.
                    if (Facility != null && !Facility.IsOutMade && Settings != null)
                        block.SetHeight(Settings.GanttTaskPlanHeight);
                }

                if (!this.LstBlock.Contains(block))
                    this.LstBlock.Add(block);

                // Parent is set so that a later AddBlock on another row can find this row and
                // detach the block from it.
                block.Parent = this;
            }
            else
            {
                if (block is DayBlock)
                {
                    var dayBlock = block as DayBlock;
                    // Indexer assignment, so a day with an already stored date overwrites that
                    // entry instead of throwing.
                    this.DicDayBlock[dayBlock.Date] = dayBlock;
                }

                base.AddBlock(block);
            }
        }

        public override void RemoveBlock(ShapeBlock block)
        {
            if (block is TaskPlanBlock)
                LstTaskBlock.Remove(block as TaskPlanBlock);
            else if (block is DayBlock)
            {
                var dayBlock = block as DayBlock;
                // Removal is by date, so it drops whatever day block is stored under that date.
                DicDayBlock.Remove(dayBlock.Date);
            }

            base.RemoveBlock(block);
        }

        public void Zoom(int zoomTimes, DateTime dateStart)
        {
            // One hour is drawn as zoomTimes pixels, so a day cell is 24 × zoomTimes wide.
            double widthEvaluteZoom = zoomTimes;

            int iDate = 0;
            // Day cells are placed left to right in LstBlock order, not by their Date: with
            // zoomTimes 2 the third day cell gets width 48 at x 96.
            foreach (var b in LstBlock)
            {
                if (b is DayBlock)
                {
                    b.SetWidth((int)(24 * widthEvaluteZoom));
                    b.MoveTo(new Point(iDate * (int)(24 * widthEvaluteZoom), b.InitLocation.Y));

                    iDate += 1;
                }
                else if (b is TaskPlanBlock)
                {
                    var block = b as TaskPlanBlock;
                    var plan = block.TaskPlanObj;
                    // Task x comes from hours since dateStart: at zoom 2 a plan starting 54 hours
                    // after dateStart gets x 108, and a 10-hour plan gets width 20.
                    var horSatrt = (plan.StartTime - dateStart).TotalHours;

                    var width = (plan.EndTime - plan.StartTime).TotalHours;
                    // The lead-in before ProductionStartTime and the tail after ProductionEndTime
                    // are scaled the same way and passed as the block's side widths, e.g. 1 hour
                    // of lead-in at zoom 2 is 2 pixels.
                    var leftWidth = (plan.ProductionStartTime - plan.StartTime).TotalHours;
                    var rightWidth = (plan.EndTime - plan.ProductionEndTime).TotalHours;

                    block.SetWidth((int)(width * widthEvaluteZoom));
                    block.SetAroundWidth((int)(leftWidth * widthEvaluteZoom), (int)(rightWidth * widthEvaluteZoom));
                    // Only X is replaced; Y comes from InitLocation, and MoveTo records the new
                    // spot as the new InitLocation.
                    var p = block.InitLocation;
                    p.X = (int)(horSatrt * widthEvaluteZoom);
                    block.MoveTo(p);
                }
            }

            // Row width is day count × 24 × zoom, so five day cells at zoom 2 give 240.
            this.SetWidth(this.LstBlock.Count(x => x is DayBlock) * 24 * (int)widthEvaluteZoom);
        }

        public override void DrawChart(Graphics g, int start, int end)
        {
            foreach (var b in LstBlock)
            {
                // Task-shaped blocks are left out here; the test below keeps blocks overlapping
                // the open range start to end, so a block ending exactly at start is not drawn.
                if (b is TaskShapeBlock)
                    continue;

                if (b.Bounds.Right > start && b.Bounds.X < end)
                    b.DrawChart(g);
            }
        }

        public List<TaskPlanBlock> GetToDrawTaskBlock(int start, int end)
        {
            // Same overlap test as DrawChart, applied only to task plans; the result is a new
            // list, so callers may change it without touching the row.
            return LstTaskBlock.Where(x => x.Bounds.Right > start && x.Bounds.Left < end).ToList();
        }

        /// <summary>
        /// 绘制Limit到Liner
        /// </summary>
        /// <param name="g"></param>
        public void DrawForLimits(Graphics g)
        {
            // When the facility is active, the whole row area is filled with a translucent
            // diagonal hatch.
            if (Facility != null && Facility.IsActivity)
            {
                var HatchBrush = new HatchBrush(HatchStyle.ForwardDiagonal, Color.FromArgb(80, Color.White), Color.FromArgb(80, Color.Gray));
                g.FillRectangle(HatchBrush, Bounds);
            }
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="g"></param>
        public void DrawBackground(Graphics g, int start, int end)
        {
            var pen = new Pen(Color.FromArgb(100, Color.Gray));
            // The row outline is drawn first, then the non-task blocks that overlap the range.
            g.DrawRectangle(pen, Bounds);
            var lst = (from x in LstBlock where x.Bounds.X + x.Bounds.Width > start && (x.Bounds.X) < end select x).ToList();
            foreach (var b in lst)
            {
                if (b is TaskShapeBlock)
                    continue;

                b.DrawChart(g);
            }
        }

        /// <summary>
        /// 添加特殊时间
        /// </summary>
        public DayBlock AddSpecialTime(DateTime date, string msg, Color backColor, string title)
        {
            // Returns null and changes nothing when no day cell has this date.
            if (DicDayBlock.ContainsKey(date))
            {
                var shapeBlock = DicDayBlock[date];
                shapeBlock.ToolTip = msg;
                shapeBlock.SepecialColor = backColor;

                // The title is replaced only when the cell already has a non-empty one.
                if (shapeBlock.Title.IsNotEmpty())
                    shapeBlock.Title = title;

                return shapeBlock;
            }

            return null;
        }

        public DayBlock RemoveSpecialTime(DateTime date, string title)
        {
            DayBlock shapeBlock;
            // When the date is missing, TryGetValue leaves shapeBlock null, and that null is
            // returned.
            if (DicDayBlock.TryGetValue(date, out shapeBlock))
            {
                shapeBlock.ToolTip = "";
                shapeBlock.SepecialColor = null;

                if (shapeBlock.Title.IsNotEmpty())
                    shapeBlock.Title = title;
            }

            return shapeBlock;
        }

        public void SetDayBlockAlert(DateTime date, bool isAlert)
        {
            // Does nothing for a date with no day cell.
            if (DicDayBlock.ContainsKey(date))
            {
                var daySpecialTime = DicDayBlock[date];
                daySpecialTime.IsAlert = isAlert;
            }
        }

        public void ClearDayBlockAlert()
        {
            // Resets the alert flag on every day cell in DicDayBlock.
            DicDayBlock.Values.ForEach(x => x.IsAlert = false);
        }

        /// <summary>
        /// 清空内容
        /// </summary>
        public void Clear()
        {
            // Drops the facility and settings and empties both block lists; DicDayBlock is not
            // emptied here.
            this.Facility = null;
            this.Settings = null;
            this.LstTaskBlock.Clear();
            this.LstBlock.Clear();
        }
    }
}
