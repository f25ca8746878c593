/*
 * Lays shape blocks out left to right in a single row and draws the ones that fall inside a
 * horizontal window. AddBlock moves each block to the liner's current right edge, grows the width
 * by the block's width and raises the height to the tallest block, so insertion order fixes the
 * horizontal order. Each added block gets this liner as its Parent. The windowed DrawChart also
 * keeps the blocks it drew in CacheBlock until the next windowed draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CYVIVO.Gantt.Shape;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 图表连接器（用于构建整个图表整体结构）。
    /// </summary>
    public class ChartLiner : ShapeBase
    {

        public ChartLiner(Point location)
        {
            LstBlock = new List<ShapeBlock>();
            Bounds = new Rectangle(location, new Size(0, 0));
        }
        public ChartLiner(int x, int y):this(new Point(x,y)) { }

        public List<ShapeBlock> LstBlock { get; protected set; }
        public List<ShapeBlock> CacheBlock { get; protected set; }

        public virtual void AddBlock(ShapeBlock block)
        {
            if (block == null) return;

            // Example: a liner at (10,5) that is 30 wide receives a 20-wide block, which is moved
            // to (40,5) and the liner becomes 50 wide.
            Point nextPoint = new Point(X + Width, Y);
            int nextWidth = Bounds.Width + block.Width;
            int nextHeight = Bounds.Height;
            if (nextHeight < block.Height)
            {
                nextHeight = block.Height;
            }
            SetWidth(nextWidth);
            SetHeight(nextHeight);

            block.MoveTo(nextPoint);

            // Adding a block already in the list still moves it and widens the liner, but does not
            // list it twice.
            if (LstBlock.Contains(block) == false)
            {
                LstBlock.Add(block);
            }
            block.Parent = this;
        }

        public virtual void RemoveBlock(ShapeBlock block)
        {
            if (block == null) return;

            // Bounds are left as they are, so blocks added later still go after the previous right
            // edge.
            LstBlock.Remove(block);
            block.Parent = null;
        }

        public virtual void DrawChart(Graphics g)
        {
            LstBlock
                .Where(x => (x.Bounds.X + x.Bounds.Width) > 0 && x.Bounds.X < Width)
                .ToList()
                .ForEach(x => x.DrawChart(g));
        }

        public virtual void DrawChart(Graphics g, int start,int end)
        {
            // A block is kept if any part overlaps (start, end); with start 100 and end 300, a
            // block at X 280 and 50 wide passes because 330 > 100 and 280 < 300.
            CacheBlock = LstBlock
                .Where(x => (x.Bounds.X + x.Bounds.Width) > start && x.Bounds.X < end)
                .ToList();

            CacheBlock.ForEach(x => x.DrawChart(g));
        }
    }
}
