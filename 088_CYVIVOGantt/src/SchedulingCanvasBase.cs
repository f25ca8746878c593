/*
 * Draws a scheduling chart of production lines with day blocks and task blocks, and turns
 * left-mouse gestures into events. OnMouseDown hit-tests a task block and picks one action
 * (stretch, move, drag, click, frame selection or pan) from IsReadOnly, IsEnableStretch,
 * DragDropStyle and IsFrameSection. OnMouseMove carries that action out step by step while the
 * button is held, and OnMouseUp raises the completion or click event. The current scroll is kept
 * in HScrollValue and VScrollValue so that TaskMoveTo can add it back to store the unscrolled
 * InitLocation. SchedulingCanvas adds visibility filtering, per-block custom drawing and deadline
 * lines; APSchedulingCanvas only fixes the type arguments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 排程画布：按生产线（TLiner）画日块与任务块（TBlock），风格配置为 TSetting，处理点击、悬停、移动、拉伸、拖放、框选与拖动平移。
    /// 块的 InitLocation 是未滚动时的位置，Bounds 是画布上的位置（二者相差当前滚动值）。
    /// </summary>
    public class SchedulingCanvasBase<TLiner, TBlock, TSetting> : Canvas
        where TLiner : ChartLiner
        where TBlock : ShapeBlock
    {
        /// <summary>拉伸时可抓住的右边缘宽度（像素）</summary>
        private const int StretchEdge = 4;

        /// <summary>
        /// OnMouseDown sets one action per press and OnMouseMove switches on it. None means moves
        /// are ignored: after a non-left press, after a drag has been handed to DoDragDrop, and
        /// after release.
        /// </summary>
        private enum MouseAction { None, Click, Move, Stretch, Drag, Frame, Pan }

        private MouseAction _action;
        private TBlock _actionBlock;
        /// <summary>
        /// Block bounds at press time. Every stretching event and the completion event receive this
        /// same value, so handlers can compare it with the block's current width.
        /// </summary>
        private Rectangle _oldBound;
        /// <summary>
        /// Previous mouse position. Move and pan use the delta from this point rather than from the
        /// press point, so each step moves only by the latest mouse motion.
        /// </summary>
        private Point _lastPoint;
        /// <summary>
        /// Set by the first nonzero mouse step and cleared only on the next press. OnMouseUp uses
        /// it to tell a click (no motion) from a finished move, stretch or frame.
        /// </summary>
        private bool _moved;
        private DragDropStyle _dragDropStyle;

        public SchedulingCanvasBase()
        {
            MyToolTip = new ToolTip();
        }

        #region 委托与事件

        /// <summary>
        /// The offsets are the mouse motion since the previous move event, not since the press.
        /// </summary>
        public delegate void ScrollByManualHandler(int offsetX, int offsetY);
        public delegate void ShapeBlockMouseMovingHandle(ShapeBlock pb, MouseEventArgs e);
        public delegate void TaskBlockMoveHandle(TBlock taskBlock, TLiner oldLiner, TLiner newLiner);
        public delegate void TaskBlockClickHandle(TBlock pb, MouseEventArgs e);
        public delegate void TaskBlockDoubleClickHandle(TBlock pb);
        public delegate void TaskBlockStretchHandle(Rectangle oldBound, TBlock pb);
        public delegate void TaskBlockDrapEventHandle(TBlock source, TBlock target, DragEventArgs e);
        public delegate void ChartLinerDrapEventHandle(TBlock source, TLiner targetLiner, DragEventArgs e);
        public delegate void CurrentTaskBlockChangedHandle(TBlock oldBlock, TBlock newBlock);
        public delegate void FrameSelctionHandle(Rectangle rect, List<TBlock> lstBlock);

        /// <summary>在空白处按住鼠标拖动：画面应平移的像素（向右、向下为正）</summary>
        public event ScrollByManualHandler ScrollByManual;
        /// <summary>鼠标移到某个块上</summary>
        public event ShapeBlockMouseMovingHandle OnShapeBlockMouseMoving;
        /// <summary>
        /// Raised on every move step after the block has been shifted. oldLiner is the block's
        /// Parent cast to TLiner, and newLiner is the line under the cursor; either can be null.
        /// </summary>
        public event TaskBlockMoveHandle OnTaskBlockMoving;
        /// <summary>
        /// Raised on release after a moving press. This class does not reparent the block, so
        /// oldLiner is still its original Parent.
        /// </summary>
        public event TaskBlockMoveHandle OnTaskBlockMoved;
        public event TaskBlockClickHandle OnTaskBlockClick;
        public event TaskBlockDoubleClickHandle OnTaskBlockDoubleClick;
        public event TaskBlockStretchHandle OnTaskBlockStretching;
        public event TaskBlockStretchHandle OnTaskBlockStretchComplete;
        /// <summary>
        /// In all four drag events the source is the first TBlock found among the drag data
        /// formats, or null if there is none.
        /// </summary>
        public event TaskBlockDrapEventHandle OnTaskBlockDragOver;
        public event TaskBlockDrapEventHandle OnTaskBlockDragDrop;
        public event ChartLinerDrapEventHandle OnChartLinerDragOver;
        public event ChartLinerDrapEventHandle OnChartLinerDragDrop;
        /// <summary>点击使当前任务块变化（设定 CurrentTaskBlock 属性不引发）</summary>
        public event CurrentTaskBlockChangedHandle OnCurrentTaskBlockChanged;
        public event FrameSelctionHandle OnFrameSelctioning;
        public event FrameSelctionHandle OnFrameSelction;

        #endregion

        #region 属性

        /// <summary>画布上的生产线</summary>
        public new List<TLiner> LstLiner => base.LstLiner.OfType<TLiner>().ToList();

        /// <summary>
        /// Set by InitCanvas (a null argument becomes an empty list) and replaced by Clear; Zoom
        /// iterates it.
        /// </summary>
        public List<LinerGroup> LstGroup { get; private set; } = new List<LinerGroup>();

        public TSetting Settings { get; private set; }

        public DateTime DateStart { get; private set; }

        public DateTime DateEnd { get; private set; }

        /// <summary>当前时间：画一条竖线</summary>
        public DateTime DateNow { get; set; }

        /// <summary>
        /// Click handling compares this with the clicked block using Equals before replacing it and
        /// raising OnCurrentTaskBlockChanged.
        /// </summary>
        public TBlock CurrentTaskBlock { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>能否拖动任务块的右边缘改变长度</summary>
        public bool IsEnableStretch { get; set; }

        /// <summary>在空白处拖动时框选任务块（否则平移画面）</summary>
        public bool IsFrameSection { get; set; }

        /// <summary>
        /// Besides storing the style, the setter turns AllowDrop on only for DragDrop, so the
        /// control receives OnDragOver/OnDragDrop only in that mode.
        /// </summary>
        public DragDropStyle DragDropStyle
        {
            get { return _dragDropStyle; }
            set
            {
                _dragDropStyle = value;
                AllowDrop = value == DragDropStyle.DragDrop;
            }
        }

        /// <summary>任务之间的连线</summary>
        public List<ShapeConnector> LstAllConnector { get; set; }

        /// <summary>当前任务的连线</summary>
        public List<ShapeConnector> TaskConnectors { get; set; }

        public ToolTip MyToolTip { get; set; }

        /// <summary>当前水平滚动值（块的画布位置 = 未滚动位置 - 滚动值）</summary>
        protected int HScrollValue { get; private set; }

        /// <summary>
        /// Vertical counterpart of HScrollValue; TaskMoveTo adds it to Y.
        /// </summary>
        protected int VScrollValue { get; private set; }

        /// <summary>
        /// Current selection rectangle in canvas coordinates. OnPaint draws it only while a frame
        /// action is running, and it is reset to Empty after the frame event.
        /// </summary>
        private Rectangle FrameRect { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 放上分组中的生产线：日期范围 start 到 end
        /// </summary>
        public virtual void InitCanvas(List<LinerGroup> lstGroup, TSetting settings, DateTime start, DateTime end)
        {
            // Scroll values are reset so that the newly built blocks start from the unscrolled
            // origin.
            LstGroup = lstGroup ?? new List<LinerGroup>();
            Settings = settings;
            DateStart = start;
            DateEnd = end;
            HScrollValue = 0;
            VScrollValue = 0;
            // Lines from all groups are flattened in group order into the base line list.
            InitChartLiner(LstGroup.SelectMany(g => g.LstLiner).ToList());
            Refresh();
        }

        /// <summary>
        /// 按新的每小时像素数重排各生产线的日块与任务块
        /// </summary>
        public void Zoom(int zoomTimes, DateTime dateStart)
        {
            // Each group first recomputes its blocks for the new scale. The current scroll is then
            // reapplied; note that the base method takes the vertical value first.
            foreach (var group in LstGroup) group.Zoom(zoomTimes, dateStart);
            RefreshByScroll(VScrollValue, HScrollValue, true);
        }

        /// <summary>
        /// 把块（或生产线）移到画布上的位置 p
        /// </summary>
        public void TaskMoveTo(ShapeBase shape, Point p)
        {
            // Bounds take the canvas point, while the init location adds the scroll back: p.X 100
            // with HScrollValue 300 gives init X 400.
            shape.MoveTo(p);
            shape.SetInitLocation(p.X + HScrollValue, p.Y + VScrollValue);
        }

        /// <summary>
        /// 生产线按画布上的位置自上而下重新排序
        /// </summary>
        public void UpdateLinerSequence()
        {
            // Every line is offset by the same VScrollValue, so sorting on canvas Y gives the same
            // order as sorting on unscrolled Y.
            base.LstLiner.Sort((a, b) => a.Bounds.Y.CompareTo(b.Bounds.Y));
        }

        public override void RefreshByScroll(int vScrollValue, int hScrollValue, bool isVscroll = true)
        {
            // Stored before delegating, so TaskMoveTo and later calls use the new scroll.
            HScrollValue = hScrollValue;
            VScrollValue = vScrollValue;
            base.RefreshByScroll(vScrollValue, hScrollValue, isVscroll);
        }

        public void ClearConnector()
        {
            LstAllConnector?.Clear();
            TaskConnectors = null;
            Invalidate();
        }

        public virtual void Clear()
        {
            // Blocks are emptied line by line before the line list itself is replaced with an
            // empty one.
            CurrentTaskBlock = null;
            LstGroup = new List<LinerGroup>();
            foreach (var liner in base.LstLiner) liner.LstBlock.Clear();
            InitChartLiner(new List<ChartLiner>());
            ClearConnector();
            Refresh();
        }

        /// <summary>
        /// 画布上某点的块：任务块优先于日块
        /// </summary>
        public override ShapeBlock GetShapeBlockByPoint(Point p)
        {
            // Task blocks win because they are drawn over the day blocks.
            return GetTaskBlockByPoint(p) ?? base.GetShapeBlockByPoint(p);
        }

        public TBlock GetTaskBlockByPoint(Point p)
        {
            // LastOrDefault picks the last match in line-then-block order. That is the block the
            // base DrawTaskBlocks paints last, i.e. the one on top.
            return base.LstLiner.SelectMany(l => l.LstBlock.OfType<TBlock>()).LastOrDefault(b => IsShown(b) && b.Bounds.Contains(p));
        }

        /// <summary>画布上某高度的生产线</summary>
        public TLiner GetLinerByPoint(Point p)
        {
            // The filtered LstLiner skips lines that are not TLiner. The range is half-open, so a
            // Y exactly on a boundary belongs to the lower line.
            return LstLiner.FirstOrDefault(l => p.Y >= l.Bounds.Top && p.Y < l.Bounds.Bottom);
        }

        /// <summary>块是否画出（可被点中）</summary>
        protected virtual bool IsShown(TBlock block) => true;

        /// <summary>画出可见的任务块（生产线只画日块等背景）</summary>
        protected virtual void DrawTaskBlocks(Graphics g)
        {
            // Blocks whose bounds lie entirely outside 0..Width or 0..Height are culled before
            // IsShown is checked.
            foreach (var block in base.LstLiner.SelectMany(l => l.LstBlock.OfType<TBlock>()))
                if (block.Bounds.Right > 0 && block.Bounds.X < Width && block.Bounds.Bottom > 0 && block.Bounds.Y < Height && IsShown(block))
                    block.DrawChart(g);
        }

        /// <summary>某时刻在画布上的横坐标（按第一条生产线的日块）；不在范围内为 null</summary>
        protected int? GetDateX(DateTime date)
        {
            // Only the first line's day blocks are searched. With no line, or no day block for the
            // date, the result is null.
            var liner = base.LstLiner.FirstOrDefault();
            var day = liner?.LstBlock.OfType<DayBlock>().FirstOrDefault(d => d.Date == date.Date);
            if (day == null) return null;
            // Hours into the day scale the day block's width. For example, 06:00 on a day at X 200
            // with width 48 gives 200 + 6*48/24 = 212, with fractions truncated.
            return day.Bounds.X + (int)((date - date.Date).TotalHours * day.Width / 24);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layer order: base background, task blocks, connectors, the red now line, then the
            // frame rectangle on top.
            base.OnPaint(e);
            var g = e.Graphics;
            DrawTaskBlocks(g);
            LstAllConnector?.ForEach(c => c.DrawConnector(g));
            TaskConnectors?.ForEach(c => c.DrawConnector(g));
            var nowX = GetDateX(DateNow);
            if (nowX.HasValue)
                using (var pen = new Pen(Color.Red, 2))
                    g.DrawLine(pen, nowX.Value, 0, nowX.Value, Height);
            if (_action == MouseAction.Frame && FrameRect != Rectangle.Empty)
                using (var pen = new Pen(Color.DodgerBlue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                    g.DrawRectangle(pen, FrameRect);
        }

        #endregion

        #region 鼠标与拖放

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            _lastPoint = e.Location;
            _moved = false;
            // Every press starts from None, so a non-left press leaves moves ignored.
            _action = MouseAction.None;
            if (e.Button != MouseButtons.Left) return;

            _actionBlock = GetTaskBlockByPoint(e.Location);
            if (_actionBlock != null)
            {
                _oldBound = _actionBlock.Bounds;
                // The stretch check comes first: with Right 300 and StretchEdge 4, presses at X
                // 296–299 stretch. Read-only blocks fall through to Click. Empty space frames or
                // pans even when read-only.
                if (!IsReadOnly && IsEnableStretch && _actionBlock.Bounds.Right - e.X <= StretchEdge) _action = MouseAction.Stretch;
                else if (!IsReadOnly && DragDropStyle == DragDropStyle.Move) _action = MouseAction.Move;
                else if (!IsReadOnly && DragDropStyle == DragDropStyle.DragDrop) _action = MouseAction.Drag;
                else _action = MouseAction.Click;
            }
            else
                _action = IsFrameSection ? MouseAction.Frame : MouseAction.Pan;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int dx = e.X - _lastPoint.X, dy = e.Y - _lastPoint.Y;
            if (e.Button == MouseButtons.Left && _action != MouseAction.None && (dx != 0 || dy != 0))
            {
                _moved = true;
                switch (_action)
                {
                    case MouseAction.Stretch:
                        // The left edge stays fixed and the width follows the cursor; the block's
                        // init location is not updated here.
                        _actionBlock.SetWidth(e.X - _actionBlock.Bounds.X);
                        OnTaskBlockStretching?.Invoke(_oldBound, _actionBlock);
                        break;
                    case MouseAction.Move:
                        // The block shifts by the step delta, and TaskMoveTo keeps its init
                        // location in step with the current scroll.
                        TaskMoveTo(_actionBlock, new Point(_actionBlock.Bounds.X + dx, _actionBlock.Bounds.Y + dy));
                        OnTaskBlockMoving?.Invoke(_actionBlock, _actionBlock.Parent as TLiner, GetLinerByPoint(e.Location));
                        break;
                    case MouseAction.Drag:
                        // The action is cleared before DoDragDrop so that later move events do
                        // nothing. The early return skips the _lastPoint update and Refresh.
                        // Because _moved is already true, the release is not taken as a click.
                        _action = MouseAction.None;
                        DoDragDrop(_actionBlock, DragDropEffects.All);
                        return;
                    case MouseAction.Frame:
                        // Min/Max normalise the corners, so the rectangle is valid whichever way
                        // the mouse is dragged from MouseDownPoint.
                        FrameRect = Rectangle.FromLTRB(Math.Min(MouseDownPoint.X, e.X), Math.Min(MouseDownPoint.Y, e.Y), Math.Max(MouseDownPoint.X, e.X), Math.Max(MouseDownPoint.Y, e.Y));
                        OnFrameSelctioning?.Invoke(FrameRect, BlocksIn(FrameRect));
                        break;
                    case MouseAction.Pan:
                        // The canvas does not scroll itself; the handler must scroll and call
                        // RefreshByScroll.
                        ScrollByManual?.Invoke(dx, dy);
                        break;
                }
                _lastPoint = e.Location;
                Refresh();
                return;
            }

            // Hover handling runs only with no button held. hit may be a day block, but only a
            // task block near its right edge shows the resize cursor.
            if (e.Button == MouseButtons.None)
            {
                var hit = GetShapeBlockByPoint(e.Location);
                Cursor = IsEnableStretch && !IsReadOnly && hit is TBlock && hit.Bounds.Right - e.X <= StretchEdge ? Cursors.SizeWE : Cursors.Default;
                if (hit != null) OnShapeBlockMouseMoving?.Invoke(hit, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // State is captured and then cleared before the button check, so any release ends the
            // current action.
            var action = _action;
            var block = _actionBlock;
            _action = MouseAction.None;
            _actionBlock = null;
            if (e.Button != MouseButtons.Left) return;

            if (action == MouseAction.Stretch && _moved)
                OnTaskBlockStretchComplete?.Invoke(_oldBound, block);
            else if (action == MouseAction.Move && _moved)
                OnTaskBlockMoved?.Invoke(block, block.Parent as TLiner, GetLinerByPoint(e.Location));
            else if (action == MouseAction.Frame && _moved)
            {
                OnFrameSelction?.Invoke(FrameRect, BlocksIn(FrameRect));
                FrameRect = Rectangle.Empty;
            }
            else if (block != null && !_moved)
            {
                if (!Equals(block, CurrentTaskBlock))
                {
                    var old = CurrentTaskBlock;
                    CurrentTaskBlock = block;
                    OnCurrentTaskBlockChanged?.Invoke(old, block);
                }
                OnTaskBlockClick?.Invoke(block, e);
            }
            Refresh();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var block = GetTaskBlockByPoint(e.Location);
            if (block != null) OnTaskBlockDoubleClick?.Invoke(block);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            DragTo(e, OnTaskBlockDragOver, OnChartLinerDragOver);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            DragTo(e, OnTaskBlockDragDrop, OnChartLinerDragDrop);
            Refresh();
        }

        /// <summary>拖到任务块上交给任务块的处理，否则交给所在生产线的处理</summary>
        private void DragTo(DragEventArgs e, TaskBlockDrapEventHandle onBlock, ChartLinerDrapEventHandle onLiner)
        {
            // Every format in the drag data is checked for a TBlock payload. e.X and e.Y are
            // screen coordinates and are converted to client coordinates.
            var source = e.Data?.GetFormats().Select(f => e.Data.GetData(f)).OfType<TBlock>().FirstOrDefault();
            var p = PointToClient(new Point(e.X, e.Y));
            var target = GetTaskBlockByPoint(p);
            // A task block under the drop point takes priority. Otherwise the line handler is
            // called, with a null line if the point is outside every line.
            if (target != null) onBlock?.Invoke(source, target, e);
            else onLiner?.Invoke(source, GetLinerByPoint(p), e);
        }

        private List<TBlock> BlocksIn(Rectangle rect)
        {
            // Partial overlap is enough for a block to be selected; hidden blocks are excluded.
            return base.LstLiner.SelectMany(l => l.LstBlock.OfType<TBlock>()).Where(b => IsShown(b) && rect.IntersectsWith(b.Bounds)).ToList();
        }

        #endregion
    }

    /// <summary>
    /// 生产计划甘特图的画布：生产线与生产任务块
    /// </summary>
    public class SchedulingCanvas : SchedulingCanvasBase<ProductionLiner, TaskPlanBlock, GanttSetting>
    {
        /// <summary>绘制可见任务块之前</summary>
        public event DrawAllTaskBlockHandle OnDrawAllTaskBlockBegin;

        /// <summary>绘制可见任务块之后</summary>
        public event DrawAllTaskBlockHandle OnDrawAllTaskBlockEnd;

        /// <summary>当前任务的承诺交期：各画一条虚线</summary>
        public List<DateTime> LstDeadLine { get; set; }

        /// <summary>
        /// Blocks without a TaskPlanObj are always shown; otherwise IsVisible decides.
        /// </summary>
        protected override bool IsShown(TaskPlanBlock block) => block.TaskPlanObj == null || block.IsVisible;

        protected override void DrawTaskBlocks(Graphics g)
        {
            // Only lines that overlap the canvas vertically are drawn.
            var lstLine = LstLiner.Where(l => l.Bounds.Bottom > 0 && l.Bounds.Y < Height).ToList();
            var lstBlock = lstLine.SelectMany(l => l.GetToDrawTaskBlock(0, Width)).Where(IsShown).ToList();
            OnDrawAllTaskBlockBegin?.Invoke(lstLine, lstBlock, g);
            // A block's DrawTaskPlanBlock delegate draws first. Returning true also applies the
            // default DrawChart; returning false replaces it.
            foreach (var block in lstBlock)
                if (block.DrawTaskPlanBlock == null || block.DrawTaskPlanBlock(g, block, block.ContentRect))
                    block.DrawChart(g);
            // Limits are drawn after all blocks so they appear on top.
            lstLine.ForEach(l => l.DrawForLimits(g));
            OnDrawAllTaskBlockEnd?.Invoke(lstLine, lstBlock, g);

            // Deadline lines go last and skip any date with no matching day block.
            if (LstDeadLine == null) return;
            using (var pen = new Pen(Color.OrangeRed) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                foreach (var x in LstDeadLine.Select(GetDateX).Where(x => x.HasValue))
                    g.DrawLine(pen, x.Value, 0, x.Value, Height);
        }
    }

    /// <summary>
    /// 订单计划图（SchedulingCtrl）的画布：订单生产线与订单任务块
    /// </summary>
    public class APSchedulingCanvas : SchedulingCanvasBase<ApTaskLiner, ApTaskBlock, ApSetting>
    {
    }
}
