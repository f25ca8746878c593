/*
 * Hosts the pillar blocks of the Gantt chart on a Canvas and turns mouse input into hit tests over
 * a three-level shape tree: each LstLiner entry holds blocks in LstBlock, those blocks hold items,
 * and PillarBlock items hold the PillarItemBlock leaves. GetShapeByPoint walks this tree to find
 * the leaf under a point, and OnMouseDown and OnClick use it to tell whether a press lands on an
 * item. ResetCursor records the hovered leaf in MouseDrawItem, and OnClick later reports that leaf
 * through PillarBlockClicked together with its enclosing block. A left press on empty space marks
 * a manual scroll that lasts until a button is released.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public class PillarContentPanel:Canvas
    {
        public PillarContentPanel() : base()
        {
            MyToolTip = new ToolTip();
        }

        /// <summary>
        /// 鼠标是否按下
        /// </summary>
        private bool IsScrollByManual { get; set; }

        public delegate void ScrollByManualHandler(int offsetX, int offSetY);

        public event ScrollByManualHandler ScrollByManual;
       
        internal PillarItemBlock MouseDrawItem { get; set; }
       
        internal delegate void PillarBlockClickedHandler(PillarContainerBlock containerBlock, PillarItemBlock blockItem);

        internal event PillarBlockClickedHandler PillarBlockClicked;

        public ToolTip MyToolTip { get; set; }

        [Browsable(true), Description("柱子面版的右键菜单")]
        public ContextMenuStrip MouseMenuStrip { get; set; }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // MouseDrawItem is the last block highlighted under the pointer, so a click reports
            // it only while the pointer is still over it.
            if (PillarBlockClicked == null || MouseDrawItem == null)
                return;
            if (this.GetShapeByPoint(this.PointToClient(Control.MousePosition)) != this.MouseDrawItem)
                return;

            // The enclosing block is found by bounds containment, not by a parent link: the first
            // row containing the item, then the first of its blocks that does. The as-cast passes
            // null when that block is not a PillarContainerBlock, and no event is raised if no
            // block contains the item.
            foreach (var header in LstLiner)
            {
                if (header.Bounds.Contains(this.MouseDrawItem.Bounds))
                {
                    foreach (var block in header.LstBlock)
                    {
                        if (block.Bounds.Contains(this.MouseDrawItem.Bounds))
                        {
                            this.PillarBlockClicked(block as PillarContainerBlock, this.MouseDrawItem);
                            return;
                        }
                    }
                }
            }
         
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MouseDownPoint = new Point(e.X, e.Y);

            PillarItemBlock itemblock = this.GetShapeByPoint(e.Location) as PillarItemBlock;

            // The inherited Canvas handling runs only when the press misses every leaf.
            if (itemblock == null)
                base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                if (itemblock == null)
                    this.IsScrollByManual = true;
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The strip is reassigned on each right press, so whatever MouseMenuStrip holds at
                // that moment decides this click's menu, and null leaves the panel without one.
                this.ContextMenuStrip = this.MouseMenuStrip;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any button ends the manual scroll, whichever button started it.
            this.IsScrollByManual = false;
        }

        /// <summary>
        /// 数据变更时鼠标移动响应函数
        /// </summary>
        /// <param name="mouseLocation"></param>
        private void ResetCursor(Point mouseLocation)
        {
            // Only the first row and block containing the point are examined. The previously
            // outlined block is redrawn unselected before the new one is outlined, so at most one
            // block shows the highlight.
            foreach (var header in this.LstLiner)
            {
                if (!header.Bounds.Contains(mouseLocation))
                    continue;

                foreach (ShapeBlock curBlock in header.LstBlock)
                {
                    if (!curBlock.Bounds.Contains(mouseLocation))
                        continue;

                    using (Graphics g = this.CreateGraphics())
                    {

                    //重绘之前的
                    if (this.MouseDrawBlock != null && this.MouseDrawBlock != curBlock)
                        this.MouseDrawBlock.DrawBounds(g, false);

                    //重绘选中的
                    this.MouseDrawBlock = curBlock;
                    this.MouseDrawBlock.DrawBounds(g, true);

                    foreach (var it in curBlock.Items)
                    {
                        if (it.Bounds.Contains(mouseLocation) && it is PillarBlock)
                        {
                            // The return after the first matching leaf means MouseDrawItem, its
                            // highlight and the tooltip all describe that single leaf.
                            this.Cursor = Cursors.Hand;

                            foreach (var citem in (it as PillarBlock).Items)
                            {
                                if (citem.Bounds.Contains(mouseLocation))
                                {
                                    this.MouseDrawItem = citem;
                                    this.MouseDrawItem.DrawChart(g, true);
                                    MyToolTip.SetToolTip(this, MouseDrawItem.ToolTipStr);
                                    return;
                                }
                            }
                        }
                    }
                    }

                }
            }
        }

        /// <summary>
        /// Descends only into rows and blocks whose bounds contain p, and only through PillarBlock
        /// items, returning the first leaf that contains p. A point over a block but not over any
        /// leaf yields null.
        /// </summary>
        public ShapeBase GetShapeByPoint(Point p) 
        {
            foreach (var header in this.LstLiner)
            {
                if (!header.Bounds.Contains(p))
                    continue;

                foreach (ShapeBlock curBlock in header.LstBlock)
                {
                    if (!curBlock.Bounds.Contains(p))
                        continue;

                    foreach (var it in curBlock.Items)
                    {
                        if (it.Bounds.Contains(p) && it is PillarBlock)
                        {
                            foreach (var citem in (it as PillarBlock).Items)
                            {
                                if (citem.Bounds.Contains(p))
                                    return citem;
                                
                            }
                        }
                    }
                }
            }

            return null;
        }

    }
}
