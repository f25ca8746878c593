/*
 * Hosts a list of ChartLiner rows on a double-buffered panel and paints those whose bounds overlap
 * the visible height. A mouse press records the point, raises OnShapeBlockMouseDown for the first
 * ShapeBlock under the pointer, and forces a repaint. RefreshByScroll moves every liner and its
 * blocks by the negated scroll values and then repaints. CacheLiner is cleared on resize and on
 * vertical scrolls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// A panel that draws Gantt rows and turns mouse presses into block events.
    /// </summary>
    public class Canvas : Panel
    {
        /// <summary>
        /// 强制刷新
        /// </summary>
        public bool IsForceRefresh { get; set; } = true;

        public Canvas()
        {
            // These flags send all painting through the off-screen buffer so many row redraws do
            // not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Starts with an empty list so painting, hit testing and scrolling work before
            // InitChartLiner is called.
            LstLiner = new List<ChartLiner>();
        }

        #region 属性

        /// <summary>
        /// 图表元素集合
        /// </summary>
        public List<ChartLiner> LstLiner { get; protected set; }

        /// <summary>
        /// 图表元素缓存
        /// </summary>
        protected List<ChartLiner> CacheLiner { get; set; }


        /// <summary>
        /// 绘制中的矩形
        /// </summary>
        protected ShapeBlock MouseDrawBlock { get; set; }

        /// <summary>
        /// 鼠标移动坐标
        /// </summary>
        protected Point MouseMovePoint { get; set; }

        /// <summary>
        /// 鼠标按下的坐标
        /// </summary>
        public Point MouseDownPoint { get; set; }

        #endregion

        #region 方法

        #region 事件定义

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public event ShapeBlockMouseDownHandle OnShapeBlockMouseDown;

        /// <summary>
        /// 鼠标按下事件句柄
        /// </summary>
        /// <param name="pb">绘画块</param>
        /// <param name="e">鼠标事件参数</param>
        public delegate void ShapeBlockMouseDownHandle(ShapeBlock pb, MouseEventArgs e);

        #endregion

        /// <summary>
        /// 强制刷新
        /// </summary>
        public override void Refresh()
        {
            // Repainting is skipped while IsForceRefresh is false. OnMouseDown sets it back to
            // true.
            if (IsForceRefresh)
                base.Refresh();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MouseMovePoint = new Point(e.X, e.Y);
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The press point is stored before the event fires, so handlers can read
            // MouseDownPoint.
            MouseDownPoint = new Point(e.X, e.Y);

            // Hit testing runs only when a handler is attached, and the event is raised only when
            // a block lies under the pointer.
            if (OnShapeBlockMouseDown != null)
            {
                var pb = GetShapeBlockByPoint(e.Location);
                if (pb != null) OnShapeBlockMouseDown.Invoke(pb, e);
            }

            // A mouse press turns forced refreshing back on before repainting, so the canvas
            // redraws after each click.
            IsForceRefresh = true;
            Refresh();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Rows are drawn only when their vertical span meets 0 to Height. Each drawn row gets the
        /// range from 0 to the canvas width.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var raph = e.Graphics;
            //获取Chartliner可见或者可编辑
            var lst = LstLiner.Where(x => x.Bounds.Y + x.Bounds.Height >= 0 && x.Bounds.Y <= Height).ToList();
            //执行图形绘制
            foreach (var item in lst)
                if (item.Bounds.Y + item.Bounds.Height >= 0 && item.Bounds.Y <= Height)
                    item.DrawChart(raph, 0, Width);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Resizing clears CacheLiner.
            CacheLiner = null;
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// 通过当前坐标获取图元
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual ShapeBlock GetShapeBlockByPoint(Point p)
        {
            if (LstLiner == null)
                return null;

            // Returns the first block whose Bounds contains the point, searching rows in list
            // order and blocks in each row's order.
            foreach (var list in LstLiner)
            foreach (var buttonblock in list.LstBlock)
                if (!buttonblock.Bounds.Contains(p))
                    continue;
                else
                    return buttonblock;
            return null;
        }

        /// <summary>
        /// 初始化图表数据
        /// </summary>
        /// <param name="lstLiner"></param>
        public virtual void InitChartLiner(List<ChartLiner> lstLiner)
        {
            // The caller's list is stored as given and replaces the current rows; nothing is
            // repainted here.
            LstLiner = lstLiner;
        }

        /// <summary>
        /// 平移缓存数据
        /// </summary>
        public virtual void RefreshByScroll(int vScrollValue, int hScrollValue = 0, bool isVscroll = true)
        {
            // CacheLiner is cleared only on vertical scrolls.
            if (isVscroll)
                CacheLiner = null;

            foreach (var item in LstLiner)
            {
                // The scroll values are negated before being passed to Offset, for the row and for
                // each of its blocks, so the row and its blocks get the same shift.
                item.Offset(-hScrollValue, -vScrollValue);
                item.LstBlock.ForEach(x => x.Offset(-hScrollValue, -vScrollValue));
            }

            Refresh();
        }

        #endregion
    }
}
