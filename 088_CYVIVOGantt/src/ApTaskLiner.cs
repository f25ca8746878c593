/*
 * Holds one Gantt row of task blocks and day blocks and draws only what falls inside a horizontal
 * pixel range. Task blocks go into LstTaskBlock and LstBlock with this row set as their parent.
 * Day blocks go through the base AddBlock and are also indexed by date. Drawing is split three
 * ways: DrawChart paints non-task blocks, DrawTask paints task blocks, and DrawBackground paints
 * the row border and every block in range, so the order of calls decides the layering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CYVIVO.Gantt {

    public class ApTaskLiner : ChartLiner {

        /// <summary>
        /// 可视
        /// </summary>
        public bool Visible { get; set; } = true;

        public ApTaskLiner(Point location) : base(location) {
            this.LstTaskBlock = new List<ApTaskBlock>();
            this.DicDayBlock = new Dictionary<DateTime, DayBlock>();
        }

        /// <summary>
        /// 任务方块
        /// </summary>
        public List<ApTaskBlock> LstTaskBlock { get; private set; }

        /// <summary>
        /// Day blocks keyed by date; a later day block with the same date replaces the earlier
        /// entry.
        /// </summary>
        private Dictionary<DateTime, DayBlock> DicDayBlock { get; set; }

        public override void Offset(int offsetX, int offsetY) {
            base.Offset(offsetX, offsetY);
        }

        public override void AddBlock(ShapeBlock block) {
            // A block already in this or another row is removed from that row first so it is not
            // listed twice.
            if (block.Parent != null && block.Parent is ApTaskLiner)
                (block.Parent as ApTaskLiner).RemoveBlock(block);

            // If the block was already in this row, the removal above took it out, so it is
            // re-added at the end of both lists.
            if (block is ApTaskBlock) {
                if (!this.LstTaskBlock.Contains(block as ApTaskBlock)) this.LstTaskBlock.Add(block as ApTaskBlock);
                if (!this.LstBlock.Contains(block)) this.LstBlock.Add(block);

                block.Parent = this;
            } else {
                if (block is DayBlock) {
                    var dayBlock = block as DayBlock;
                    this.DicDayBlock[dayBlock.Date] = dayBlock;
                }

                base.AddBlock(block);
            }
        }

        public override void RemoveBlock(ShapeBlock block) {

            if (block is ApTaskBlock)
                this.LstTaskBlock.Remove(block as ApTaskBlock);
            else if (block is DayBlock) {
                var dayBlock = block as DayBlock;
                this.DicDayBlock.Remove(dayBlock.Date);
            }

            base.RemoveBlock(block);
        }

        /// <summary>
        /// 两增
        /// </summary>
        /// <param name="zoomTimes">缩放倍数</param>
        /// <param name="dateStart">开始日期</param>
        public void Zoom(int zoomTimes, DateTime dateStart) {
            double times = zoomTimes;
            int count = 0;
            foreach (var item in this.LstBlock) {
                if (!(item is DayBlock))
                    continue;

                item.SetWidth((int)(24 * times));
                // X is the block's index among day blocks only, so other blocks leave no gaps, and
                // Y stays at its initial position. With zoomTimes 2 each day is 48 px wide and the
                // third day block moves to x = 96.
                item.MoveTo(new Point(count * (int)(24 * times), item.InitLocation.Y));
                count++;
            }

            // The row width is day-block count × 24 × zoom; for example, 7 day blocks at zoom 3
            // give 504 px.
            this.SetWidth(this.LstBlock.Count(x => x is DayBlock) * 24 * (int)times);
        }

        /// <summary>
        /// 重写父类块绘制，只绘制大可视区块
        /// </summary>
        /// <param name="g"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public override void DrawChart(Graphics g, int start, int end) {
            foreach (var item in this.LstBlock) {
                if (item is ApTaskBlock)
                    continue;
                // A block is drawn when it overlaps the range, meaning its right edge is past
                // start and its left edge is before end. A block at x 100 with width 24 ends at
                // 124, so it is drawn for start 120 and end 200.
                if (item.Bounds.X + item.Bounds.Width > start && item.Bounds.X < end)
                    item.DrawChart(g);
            }
        }

        public void DrawTask(Graphics g, int start, int end) {
            foreach (ApTaskBlock item in this.LstTaskBlock) {
                if (item.Bounds.X + item.Bounds.Width > start && item.Bounds.X < end)
                    item.DrawChart(g);
            }
        }

        public void DrawBackground(Graphics g, int start, int end) {
            Pen pen = new Pen(Color.FromArgb(100, Color.Gray));
            g.DrawRectangle(pen, this.Bounds);

            var t = this.LstBlock.Where(x => x.Bounds.X + x.Bounds.Width > start && x.Bounds.X < end).ToList();

            foreach (var item in t) {
                if (item == null)
                    continue;

                item.DrawChart(g);
            }
        }

        public override void Clear() {
            this.LstTaskBlock.Clear();
            this.LstBlock.Clear();
        }
    }
}
