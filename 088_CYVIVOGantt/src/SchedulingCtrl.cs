/*
 * Hosts a Gantt scheduling view made of a calendar header docked on top and a scheduling canvas
 * with its own horizontal and vertical scroll bars. It relays drag, stretch, click and hover
 * notifications from the canvas outward, turning block pixel positions back into plan dates by
 * adding the horizontal scroll offset and dividing by pixels per hour (WholeDayWidth / 24). Every
 * scroll path (bar drag, mouse wheel, manual pan, locating a block, clearing) pushes the new
 * offsets to the canvas through RefreshByScroll and, for horizontal moves, to the header through
 * RefreshCalendar. Settings must be assigned before InitUI, because scroll ranges, snapping and
 * date conversion all read WholeDayWidth and RowHeight from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using System.Drawing;
using CYVIVO.APS.Common.AdvancePlans;
using System.ComponentModel;
using System.Resources;
using CYVIVO.Resources;
using DevExpress.XtraEditors;

namespace CYVIVO.Gantt
{
    /// <summary>
    /// 主甘特视图
    /// </summary>
    public partial class SchedulingCtrl : UserControl
    {
        #region 属性
        /// <summary>
        /// 横向滚动条值
        /// </summary>
        public int ScrollX
        {
            // Pixel offset of the visible area within the full timeline width.
            get { return hScrollBar.Value; }
        }
        /// <summary>
        /// 纵向滚动条值
        /// </summary>
        public int ScrollY
        {
            // Pixel offset of the visible area within the full stacked height of all liners.
            get { return vScrollBar.Value; }
        }

        /// <summary>
        /// 轴的配置
        /// </summary>
        public ApSetting Settings { get; set; }

        /// <summary>
        /// 视图起始时间
        /// </summary>
        public DateTime DateStart { get; set; }
        /// <summary>
        /// 视图结束时间
        /// </summary>
        public DateTime DateEnd { get; set; }
   
        /// <summary>
        /// 额外的高度调整
        /// </summary>
        public int ExtraHeight { get; set; }
        /// <summary>
        /// 生产线控件字典
        /// </summary>
        public Dictionary<string, ApTaskLiner> DicLiner { get; private set; }
        /// <summary>
        /// 任务控件字典
        /// </summary>
        public Dictionary<string, ApTaskBlock> DicApTaskBlock { get; private set; }
        /// <summary>
        /// 当前轴控件
        /// </summary>
        public ApTaskBlock CurrentTaskBlock
        {
            // Reads and writes go straight to the canvas, which holds the selected block.
            get { return this.schedulingCanvas.CurrentTaskBlock; }
            set
            {
                // Assigns only on change, so setting the same block again does not re-run the
                // canvas setter.
                if (this.schedulingCanvas.CurrentTaskBlock != value)
                    this.schedulingCanvas.CurrentTaskBlock = value;
            }
        }



        /// <summary>
        /// 获取或设置是否启用生产订单的拖拽延长
        /// </summary>
        public bool IsEnableStretch {
            get {
                // Falls back to false when the canvas has not been created yet.
                if (schedulingCanvas == null)
                    return false;
                return schedulingCanvas.IsEnableStretch;
            }
            set {
                // Assignments made before the canvas exists are dropped.
                if (schedulingCanvas != null)
                    schedulingCanvas.IsEnableStretch = value;
            }
        }
        #endregion


        #region 事件

        /// <summary>
        /// 滚动条滚动后触发的事件
        /// </summary>
        /// <param name="scrollX"></param>
        /// <param name="scrollY"></param>
        public delegate void ScrollChangedHandle(int scrollX, int scrollY);
        /// <summary>
        /// 滚动条滚动后触发的事件
        /// </summary>
        public event ScrollChangedHandle OnScrollChanged;



        /// <summary>
        /// 生产订单计划拖动后产生的事件
        /// </summary>
        /// <param name="orderPlan">被拖动的计划</param>
        /// <param name="newDateStart">拖动后的开始时间</param>
        public delegate void OrderPlanMoveHandle(OrderPlan orderPlan, DateTime newDateStart);
        /// <summary>
        /// 生产订单计划拖动后产生的事件
        /// </summary>
        public event OrderPlanMoveHandle OnOrderPlanMoved;


        /// <summary>
        /// 生产订单计划拖动改变时间完成后产生的事件
        /// </summary>
        /// <param name="orderPlan">被拖动的计划</param>
        /// <param name="newDateStart">拖动后的开始时间</param>
        /// <param name="newDateEnd">拖动后的结束时间</param>
        public delegate void OrderPlanStretchCompleteHandle(OrderPlan orderPlan, DateTime newDateStart, DateTime newDateEnd);
        /// <summary>
        /// 生产订单计划拖动改变时间完成后产生的事件
        /// </summary>
        public event OrderPlanStretchCompleteHandle OnOrderPlaStretchComplete;

        /// <summary>
        /// Shown by SchedulingCanvas_OnShapeBlockMouseMoving when the pointer is over a PoBlock.
        /// </summary>
        [Browsable(true), Description("生产订单计划的右键菜单")]
        public ContextMenuStrip PoPlanContextMenu { get; set; }
        /// <summary>
        /// Shown when the pointer is over a PoTechBlock.
        /// </summary>
        [Browsable(true), Description("工艺单计划的右键菜单")]
        public ContextMenuStrip PoTechPlanContextMenu { get; set; }
        /// <summary>
        /// Shown when the pointer is over a WholeDayBlock.
        /// </summary>
        [Browsable(true), Description("生产线某一天的右建菜单")]
        public ContextMenuStrip LinerDayContextMenu { get; set; }

        /// <summary>
        /// 任务单计划单击事件
        /// </summary>
        public event APSchedulingCanvas.TaskBlockClickHandle OnTaskBlockClicked;
        /// <summary>
        /// 任务单计划双击事件
        /// </summary>
        public event APSchedulingCanvas.TaskBlockDoubleClickHandle OnTaskBlockDoubleClicked;
        #endregion

        /// <summary>
        /// 是否任务块正在移动
        /// </summary>
        private bool IsTaskMoving { get; set; }

        /// <summary>
        /// 日历行高度调整
        /// </summary>
        public int HeaderHeight
        {
            // Reads and writes the header height directly; the canvas below fills the rest of the
            // control.
            get { return this.calendarHeader.Height; }
            set { this.calendarHeader.Height = value; }
        }

        /// <summary>
        /// 甘特图主体控件
        /// </summary>
        public SchedulingCtrl()
        {
            // Creates the header, canvas and scroll bars, and must run before any canvas event is
            // subscribed below.
            InitializeComponent();
            this.DicLiner = new Dictionary<string, ApTaskLiner>();
            this.DicApTaskBlock = new Dictionary<string, ApTaskBlock>();



            //默认从当天起两个月
            DateStart = DateTime.Now.Date;
            // The default window runs from midnight today to the same date two months on; InitUI
            // does not change these properties, so callers set them to match the range they draw.
            DateEnd = DateStart.AddMonths(2);



            // Drag progress and drag end both go to handlers that resize the parent order block
            // around a moved child.
            this.schedulingCanvas.OnTaskBlockMoving += new APSchedulingCanvas.TaskBlockMoveHandle(SchedulingCanvas_OnTaskBlockMoving);
            this.schedulingCanvas.OnTaskBlockMoved += new APSchedulingCanvas.TaskBlockMoveHandle(SchedulingCanvas_OnTaskBlockMoved);

            this.schedulingCanvas.OnTaskBlockStretchComplete += new APSchedulingCanvas.TaskBlockStretchHandle(SchedulingCanvas_OnTaskBlockStretchComplete);
            this.schedulingCanvas.OnTaskBlockStretching += new APSchedulingCanvas.TaskBlockStretchHandle(SchedulingCanvas_OnTaskBlockStretching);
            // Click and double-click are relayed to this control's own events; mouse movement
            // picks the context menu.
            this.schedulingCanvas.OnTaskBlockClick += SchedulingCanvas_OnTaskBlockClick;
            this.schedulingCanvas.OnTaskBlockDoubleClick += SchedulingCanvas_OnTaskBlockDoubleClick;
            this.schedulingCanvas.OnShapeBlockMouseMoving += SchedulingCanvas_OnShapeBlockMouseMoving;

            this.calendarHeader.IsShowLine = false;
        }

        /// <summary>
        /// Re-raised unchanged so owners can subscribe on this control instead of on the private
        /// canvas.
        /// </summary>
        private void SchedulingCanvas_OnTaskBlockDoubleClick(ApTaskBlock pb)
        {
            if (OnTaskBlockDoubleClicked != null)
                OnTaskBlockDoubleClicked(pb);
        }

        private void SchedulingCanvas_OnTaskBlockClick(ApTaskBlock pb,MouseEventArgs e)
        {
            // A click that ends a drag is swallowed: the moving handler set IsTaskMoving, and the
            // flag is cleared here on every click so the next plain click is reported.
            if (OnTaskBlockClicked != null && !IsTaskMoving)
                OnTaskBlockClicked(pb, e);
            IsTaskMoving = false;
        }

        private void SchedulingCanvas_OnShapeBlockMouseMoving(ShapeBlock pb,MouseEventArgs e)
        {
            // Cleared first so hovering empty space or an unlisted block type leaves no context
            // menu attached.
            this.ContextMenuStrip = null;
            if (pb is WholeDayBlock)
                this.ContextMenuStrip = this.LinerDayContextMenu;
            else if (pb is PoBlock)
                this.ContextMenuStrip = this.PoPlanContextMenu;
            else if (pb is PoTechBlock)
                this.ContextMenuStrip = this.PoTechPlanContextMenu;
        }

        private void SchedulingCanvas_OnTaskBlockStretching(Rectangle oldBound, ApTaskBlock pb)
        {
            // Called repeatedly during a stretch, so it only resizes the parent block and skips
            // the partial repaint.
            UpdatePoBlockLocation(pb,false);
        }

        private void SchedulingCanvas_OnTaskBlockStretchComplete(Rectangle oldBound, ApTaskBlock pb)
        {

            if (OnOrderPlaStretchComplete != null)
            {
                // Both operands are int, so the hour count is truncated; with WholeDayWidth 48 (2
                // px per hour), scroll 100 and X 21, (100 + 21) / 2 gives 60 hours, not 60.5.
                var start = this.DateStart.AddHours((this.hScrollBar.Value + pb.Bounds.X) / (this.Settings.WholeDayWidth / 24));
                // The end uses the block's right edge with the same whole-hour truncation.
                var end = this.DateStart.AddHours((this.hScrollBar.Value + pb.Bounds.Right) / (this.Settings.WholeDayWidth / 24));

                // Tag must hold an OrderPlan or the cast throws.
                OnOrderPlaStretchComplete((OrderPlan)pb.Tag, start, end);
            }
            // Runs whether or not anyone listens, so the parent block always ends up re-fitted and
            // repainted.
            UpdatePoBlockLocation(pb);

        }

        private void SchedulingCanvas_OnTaskBlockMoved(ApTaskBlock pb, ApTaskLiner oldLiner, ApTaskLiner newLiner)
        {
            if (this.OnOrderPlanMoved != null)
            {
                // Unlike the stretch handler, the numerator is cast to double, so the start keeps
                // fractional hours; with 2 px per hour, 121 px gives 60.5 hours.
                var start = this.DateStart.AddHours((double)(this.hScrollBar.Value + pb.Bounds.X) / (this.Settings.WholeDayWidth / 24));
                this.OnOrderPlanMoved((OrderPlan)pb.Tag, start);
                // Nothing inside this branch, including refitting the parent and repainting,
                // happens when OnOrderPlanMoved has no subscriber.
                if (pb is PoTechBlock)
                {
                    this.RefreshPoBlock((pb as PoTechBlock).ParentBlock);
                }
                this.schedulingCanvas.Refresh();
            }

        }

        /// <summary>
        /// Fits a parent order block around its children: left edge is the smallest child left,
        /// width is the largest child right minus that left. With child spans 30–60 and 90–150, x
        /// is 30 and the width 120. Childs must be non-empty, since LINQ Min and Max throw on an
        /// empty sequence.
        /// </summary>
        public void RefreshPoBlock(PoBlock poBlock)
        {
            var x = poBlock.Childs.Min(c => c.Bounds.Left);
            var right = poBlock.Childs.Max(c => c.Bounds.Right);
            poBlock.MoveTo(new Point(x, poBlock.Bounds.Y));
            poBlock.SetWidth(right - x);

            // Converts the on-screen position back to virtual canvas coordinates by adding the
            // scroll offsets; with x 30 and horizontal scroll 200 the stored X is 230, which
            // GPSTaskBlock later reads as InitLocation.
            poBlock.SetInitLocation(x + hScrollBar.Value, vScrollBar.Value + poBlock.Bounds.Y);
        }
        private void SchedulingCanvas_OnTaskBlockMoving(ApTaskBlock pb, ApTaskLiner oldLiner, ApTaskLiner newLiner)
        {
            // Marks the drag so the click that arrives when the mouse is released is not reported
            // as a click.
            IsTaskMoving = true;
            this.UpdatePoBlockLocation(pb);
        }

        /// <summary>
        /// 更新订单计划块的位置
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="isRefresh">更新完之后是否刷新界面</param>
        protected void UpdatePoBlockLocation(ApTaskBlock pb,bool isRefresh = true)
        {
            // Only PoTechBlock children have a parent order block to re-fit; any other block type
            // is ignored.
            if (pb is PoTechBlock)
            {
                var poBlock = ((pb as PoTechBlock).ParentBlock);
                this.RefreshPoBlock(poBlock);

                if (isRefresh)
                {
                    var bound = poBlock.Bounds;
                    // Grows the rectangle by 20 px on every side, so the repaint also covers the
                    // parent's previous extent when it shrank by up to that much.
                    bound.Inflate(20, 20);
                    // Invalidates just that region rather than the whole canvas, keeping repaints
                    // during drags cheap.
                    this.schedulingCanvas.Invalidate(bound);
                }              
            }
        }


        /// <summary>
        /// 创建UI界面
        /// </summary>
        /// <param name="lstGroup"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void InitUI(List<LinerGroup> lstGroup, DateTime start, DateTime end)
        {
            // Keys liners by the ID of the OrderPlan in each liner's Tag; duplicate IDs make
            // ToDictionary throw, and a Tag that is not an OrderPlan fails the cast.
            DicLiner = lstGroup.SelectMany(p => p.LstLiner.OfType<ApTaskLiner>()).ToDictionary(p => ((OrderPlan)p.Tag).ID);
            schedulingCanvas.InitCanvas(lstGroup, Settings, start, end);

            // The header falls back to 24 px per day when Settings is missing, but the later
            // SetScrollStyle call still reads Settings.
            calendarHeader.CreateCalendar(null, start, end, Settings == null ? 24 : Settings.WholeDayWidth, 0);
            schedulingCanvas.DateNow = DateTime.Now.Date;

            // Removing before adding keeps handlers from piling up when InitUI is called more than
            // once.
            this.SizeChanged -= SchedulingCtrl_SizeChanged;
            this.SizeChanged += SchedulingCtrl_SizeChanged;

            this.MouseWheel -= SchedulingCtrl_MouseWheel;
            this.MouseWheel += SchedulingCtrl_MouseWheel;

            schedulingCanvas.ScrollByManual -= new APSchedulingCanvas.ScrollByManualHandler(SchedulingCanvas_ScrollByManual);
            schedulingCanvas.ScrollByManual += new APSchedulingCanvas.ScrollByManualHandler(SchedulingCanvas_ScrollByManual);

            // The scroll range is computed from the DateStart and DateEnd properties, not from the
            // start and end arguments.
            this.SetScrollStyle();
        }

        /// <summary>
        /// 设置任务属于哪个生产线上移动
        /// </summary>
        protected void TaskMoveTo(ShapeBase taskBlock, Point p)
        {
            schedulingCanvas.TaskMoveTo(taskBlock, p);
        }


        /// <summary>
        /// 设置任务属于哪个生产线上移动
        /// </summary>
        /// <param name="taskBlock"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void SetTaskToLiner(ShapeBase taskBlock, DateTime start, DateTime end)
        {
            // Counts whole days from DateStart to the start date; the (int) cast truncates before
            // multiplying.
            var moveDays = (start.Date - DateStart).TotalDays;
            // With DateStart Jan 1, start Jan 4 10:00, WholeDayWidth 48 and scroll 40, moveX is 3
            // * 48 - 40 = 104 screen pixels.
            var moveX = (int)moveDays * Settings.WholeDayWidth - hScrollBar.Value;

            // Blocks not parented by a liner are left untouched.
            if (taskBlock.Parent is ApTaskLiner)
            {
                ApTaskLiner liner = taskBlock.Parent as ApTaskLiner; 

                // Width spans whole days inclusive: Jan 4 08:00 to Jan 6 08:00 is 2 + 1 = 3 days,
                // so 144 px at 48 px per day.
                var moveLong = (int)((end - start).TotalDays + 1) * Settings.WholeDayWidth;

                taskBlock.SetWidth(moveLong);
                // Bottom-aligns the block 4 px above the liner's lower edge.
                TaskMoveTo(taskBlock, new Point(moveX, liner.Bounds.Y + liner.Height - 4 - taskBlock.Height));
            }
        }

        /// <summary>
        /// 定位到指定的控件
        /// </summary>
        /// <param name="tpb"></param>
        public void GPSTaskBlock(ShapeBase tpb)
        {
            // A null target leaves scroll and selection unchanged.
            if (tpb == null) return;

            var x = tpb.InitLocation.X;
            var y = tpb.InitLocation.Y;

            // Scrolls only when the target lies outside the visible span, then puts it at the left
            // edge, capped at Maximum.
            if (this.hScrollBar.Value > x || schedulingCanvas.Width + this.hScrollBar.Value < x)
                this.hScrollBar.Value = Math.Min(x, this.hScrollBar.Maximum);
            if (this.vScrollBar.Value > y || vScrollBar.Value + schedulingCanvas.Height < y)
                this.vScrollBar.Value = Math.Min(y, this.vScrollBar.Maximum);
            // Canvas and header must both be told the new offsets, since setting Value here does
            // not raise the Scroll event.
            this.schedulingCanvas.RefreshByScroll(this.vScrollBar.Value, this.hScrollBar.Value);
            this.calendarHeader.RefreshCalendar(this.Settings.WholeDayWidth, this.hScrollBar.Value);

            //高亮显示
            if (tpb is ApTaskBlock)
            {
                // Clears the previous highlight before marking the new block, so at most one block
                // shows as current.
                if (this.CurrentTaskBlock != null)
                    this.CurrentTaskBlock.IsCurrent = false;
                this.CurrentTaskBlock = tpb as ApTaskBlock;
                this.CurrentTaskBlock.IsCurrent = true;
            }
        }


        /// <summary>
        /// 清除界面，准备绘制
        /// </summary>
        public void Clear()
        {
            // Each part is null-checked, so Clear tolerates being called before everything is
            // built.
            if (schedulingCanvas != null) schedulingCanvas.Clear();
            if (calendarHeader != null) calendarHeader.Clear();
            if (DicLiner != null) DicLiner.Clear();
            if (DicApTaskBlock != null) DicApTaskBlock.Clear();

            // The reset work runs only when some offset is not already zero.
            if (this.hScrollBar.Value != 0 || this.vScrollBar.Value > 0)
            {
                if (calendarHeader != null)
                    calendarHeader.RefreshCalendar(this.Settings.WholeDayWidth, 0);
                if (schedulingCanvas != null)
                    schedulingCanvas.RefreshByScroll(0, 0, true);
                // Listeners are told (0, 0) before the bar values are actually reset.
                if (OnScrollChanged != null)
                    OnScrollChanged(0, 0);

                this.hScrollBar.Value = 0;
                this.vScrollBar.Value = 0;
            }
        }

        public void VScroll_Refresh(Object sender, EventArgs e)
        {
            // The sender's value is taken as a row index: row 5 with RowHeight 30 scrolls to 150
            // px.
            var y = (sender as ScrollBarBase).Value * Settings.RowHeight;
            vScrollBar.Value = y;
            schedulingCanvas.RefreshByScroll(y, hScrollBar.Value, true);
        }

        private void SchedulingCtrl_SizeChanged(object sender, EventArgs e)
        {
            // Resizing before Settings is assigned does nothing, since the ranges depend on it.
            if (Settings == null) return;
            SetScrollStyle();
        }

        /// <summary>
        /// 设置滚动条样式
        /// </summary>
        private void SetScrollStyle()
        {
            //横向虚拟宽度
            int virtialWidth = ((DateEnd - DateStart).Days + 1) * Settings.WholeDayWidth;
            // Total height stacks every liner's height, visible or not.
            int virtialHeight = schedulingCanvas.LstLiner.Sum(x => x.Height);

            // Each bar shows only when the virtual content exceeds the canvas in that direction.
            hScrollBar.Visible = virtialWidth > schedulingCanvas.Width;
            vScrollBar.Visible = virtialHeight > schedulingCanvas.Height;

            int vScrollWidth = !vScrollBar.Visible ? 0 : vScrollBar.Width;
            int hScrollHeight = !hScrollBar.Visible ?0 : hScrollBar.Height;

            int displayWidth = schedulingCanvas.Width;
            if (vScrollBar.Visible) 
                displayWidth -= vScrollBar.Width;
            // The leftover width that does not fill a whole day is added to the range so the last
            // day can scroll fully into view.
            int extraWidth = displayWidth  % Settings.WholeDayWidth;
            // With 60 days at 48 px (2880), canvas 917, vertical bar 17 and display 900 leaving
            // extraWidth 36, hMax is 2880 - 917 + 17 + 36 = 2016.
            int hBarMaxValue = virtialWidth - schedulingCanvas.Width + vScrollWidth + extraWidth;
            int vBarMaxValue = virtialHeight - schedulingCanvas.Height + hScrollHeight + ExtraHeight;

            // Negative ranges (content fits) are clamped to zero.
            hScrollBar.Maximum = hBarMaxValue <= 0 ? 0 : hBarMaxValue;
            // Arrow clicks move one day horizontally and one row vertically.
            hScrollBar.SmallChange = Settings.WholeDayWidth;

            vScrollBar.Maximum = vBarMaxValue <= 0 ? 0 : vBarMaxValue;
            vScrollBar.SmallChange = Settings.RowHeight;

            // LargeChange is set only when there is something to scroll.
            if (hBarMaxValue > 0)
                hScrollBar.LargeChange = Settings.WholeDayWidth;
            if (vBarMaxValue > 0)
            {
                vScrollBar.LargeChange = Settings.RowHeight;
            }
        }


        private void SchedulingCanvas_ScrollByManual(int offsetX, int offSetY)
        {
            //横线滑动
            if (Settings == null) return;

            // offsetX is scaled by pixels per hour and subtracted, so panning right moves the view
            // earlier; with 2 px per hour an offset of 5 shifts 10 px left.
            int currenthX = hScrollBar.Value - offsetX*(Settings.WholeDayWidth/24);
            // The result is clamped to the range 0..Maximum before being assigned.
            currenthX = currenthX > 0 ? currenthX : 0;
            if (currenthX > hScrollBar.Maximum)
                currenthX = hScrollBar.Maximum;
            hScrollBar.Value = currenthX;
            // Only horizontal panning is applied; offSetY is ignored and the vertical offset is
            // kept.
            int currenthY = vScrollBar.Value;

            schedulingCanvas.RefreshByScroll(currenthY, currenthX, true);         
            calendarHeader.RefreshCalendar(Settings.WholeDayWidth, currenthX);

            if (OnScrollChanged != null)
                OnScrollChanged(hScrollBar.Value,vScrollBar.Value);

        }

        /// <summary>
        /// 滚动条滚动事件
        /// </summary>       
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            bool isRefreshOrder = true;
            var regionValue = this.hScrollBar.Value;
            var orderValue = this.vScrollBar.Value;

            // One handler serves both bars; the sender tells the horizontal from the vertical
            // case.
            if (sender != vScrollBar)//x轴
            {
                    regionValue = e.NewValue;
                    bool isScrollToLeft = e.NewValue < e.OldValue;

                    //到达最大滚动条位置左边需要执行向上滚动单元格 
                    if (regionValue <= this.hScrollBar.Maximum - Settings.WholeDayWidth)
                    {
                         

                        // Snaps to a day boundary. With WholeDayWidth 48 and NewValue 100, moving
                        // right gives 2 * 48 = 96; moving left the remainder 4 pushes x to 3,
                        // giving 144.
                        int x = regionValue / Settings.WholeDayWidth;
                        if (isScrollToLeft && regionValue % Settings.WholeDayWidth > 0)
                            x++;

                        regionValue = x * Settings.WholeDayWidth;

                    }
                    else
                    {
                        // Within one day of the end the value jumps to Maximum, so the last
                        // partial day stays reachable.
                        regionValue = this.hScrollBar.Maximum;
                    }


                    // Writing back NewValue makes the bar itself land on the snapped position.
                    e.NewValue = regionValue;

                    this.calendarHeader.RefreshCalendar(Settings.WholeDayWidth, regionValue);

                    // Horizontal moves ask the canvas not to refresh liner order; only vertical
                    // moves do.
                    isRefreshOrder = false;

            }
            else//y轴
            {
                orderValue = e.NewValue;
                bool isScrollToUp = e.NewValue < e.OldValue;

                //到达最大滚动条位置左边需要执行向上滚动单元格
                if (orderValue <= this.vScrollBar.Maximum - Settings.RowHeight)
                {
                    // Snaps to row boundaries the same way, using RowHeight in place of the day
                    // width.
                    int y = orderValue / Settings.RowHeight;
                    if (isScrollToUp && orderValue % Settings.RowHeight > 0)
                        y++;

                    orderValue = y * Settings.RowHeight;
                }
                else
                {
                    // Within one row of the end the value jumps to Maximum.
                    orderValue = this.vScrollBar.Maximum;
                }
                    e.NewValue = orderValue;

            }


            schedulingCanvas.RefreshByScroll(orderValue, regionValue, isRefreshOrder);


            // Listeners hear only the final position once the drag ends, not each intermediate
            // step.
            if (e.Type == ScrollEventType.EndScroll)
                OnScrollChanged?.Invoke(regionValue, orderValue);


        }

        private void SchedulingCtrl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Settings == null) return;

            int currenth = vScrollBar.Value;

            // Snaps to the row at or above the current offset: value 95 with RowHeight 30 becomes
            // 90.
            currenth = (currenth / Settings.RowHeight) * Settings.RowHeight;
            // One wheel notch is 120 Delta units; scrolling toward the user (negative Delta) moves
            // down, so -240 at 30 px per row gives 90 + 60 = 150. Integer division drops Delta
            // values below 120.
            currenth = currenth - (e.Delta / 120) * Settings.RowHeight;
            // The result is clamped to the bar's Minimum..Maximum range.
            if (currenth >= vScrollBar.Maximum)
                currenth = vScrollBar.Maximum;
            if (currenth <= vScrollBar.Minimum)
                currenth = vScrollBar.Minimum;

            vScrollBar.Value = currenth;
            // The header is not refreshed because wheeling changes only the vertical offset.
            schedulingCanvas.RefreshByScroll(currenth, hScrollBar.Value, true);

            OnScrollChanged?.Invoke(hScrollBar.Value, vScrollBar.Value);

        }


        /// <summary>
        /// 清除连接线
        /// </summary>
        public void ClearConnector()
        {
            this.schedulingCanvas.ClearConnector();
        }

        /// <summary>
        /// 展开生产线分组
        /// </summary>
        /// <param name="group"></param>
        public void ExpandGroup(LinerGroup group)
        {
            // Every entry must be an ApTaskLiner or Cast throws.
            List<ApTaskLiner> lstLiner = group.LstLiner.Cast<ApTaskLiner>().ToList();

            List<double> lstValue = new List<double>();


            if (lstLiner.Count == 0) return;

            // The group is flagged open even though its first liner is never touched.
            group.IsCollspan = false;

            int sum = 0;
            foreach (var item in lstLiner)
            {
                // The first liner stays as it is, acting as the group's always-visible row; only
                // later liners are shown.
                if (sum == 0)
                {
                    sum += 1;
                }
                else
                {
                    item.Visible = true;
                    lstValue.Add(item.Height);
                    sum += 1;
                }
            }

            // lstValue only counts the toggled liners; a group with a single liner returns here
            // without recomputing the range.
            if (lstValue.Count == 0) return;

            // The range is recomputed from visible liners only; if it is not positive, the old
            // Maximum is kept.
            int sumLong = schedulingCanvas.LstLiner.Where(x => x.Visible).Sum(x => x.Height) - schedulingCanvas.Height + hScrollBar.Height;

            if (sumLong > 0)
                vScrollBar.Maximum = sumLong;

            // Redraws at the current offsets so newly shown rows appear immediately.
            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value);
        }

        /// <summary>
        /// 收起生产线分组
        /// </summary>
        /// <param name="group"></param>
        public void CollSpanGroup(LinerGroup group)
        {
            List<ApTaskLiner> lstLiner = group.LstLiner.Cast<ApTaskLiner>().ToList();

            List<double> lstValue = new List<double>();


            if (lstLiner.Count == 0) return;

            // Mirror of ExpandGroup: the first liner stays visible and the rest are hidden.
            group.IsCollspan = true;

            int sum = 0;
            foreach (var item in lstLiner)
            {
                // sum is never incremented past 1 here, yet every liner after the first still
                // reaches the else branch.
                if (sum == 0)
                {
                    sum += 1;
                }
                else
                {
                    item.Visible = false;
                    lstValue.Add(item.Height);
                }
            }

            if (lstValue.Count == 0) return;

            // Uses the horizontal bar's height whether or not that bar is visible.
            int sumLong = schedulingCanvas.LstLiner.Where(x => x.Visible).Sum(x => x.Height) - schedulingCanvas.Height + hScrollBar.Height;

            if (sumLong > 0)
                vScrollBar.Maximum = sumLong;

            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value);
        }

        /// <summary>
        /// 上下移动生产线
        /// </summary>
        /// <param name="lstLiner"></param>
        public void SetOrderLiner(List<ChartLiner> lstLiner)
        {
            // An empty list leaves the layout unchanged.
            if (lstLiner.Count == 0) return;
            var offset = vScrollBar.Value;

            // Starts stacking at the virtual top expressed in screen coordinates, so liners
            // scrolled above the view get negative Y.
            var startY = 0 - offset;
            // Every step advances by the first liner's height, so rows are spaced by
            // lstLiner[0].Height.
            var lastHeight = lstLiner[0].Height;

            for (int i = 0; i < lstLiner.Count; i++)
            {
                var liner = lstLiner[i];
                // lastStartY is how far this liner moves, used to shift its blocks by the same
                // amount.
                var lastStartY = liner.Bounds.Y - startY;

                this.schedulingCanvas.TaskMoveTo(liner, new Point(liner.Bounds.X, startY));
                for (int j = 0; j < liner.LstBlock.Count; j++)
                {
                    var block = liner.LstBlock[j];
                    // Blocks keep their X and move vertically with their liner, preserving their
                    // offset inside the row.
                    this.schedulingCanvas.TaskMoveTo(block, new Point(block.Bounds.X, block.Bounds.Y - lastStartY));
                }

                startY += lastHeight;
            }

            // After repositioning, the canvas re-reads liner order from the new Y positions before
            // redrawing.
            schedulingCanvas.UpdateLinerSequence();
            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value);
            calendarHeader.RefreshCalendar(Settings.WholeDayWidth, this.hScrollBar.Value);

        }


    }
}
