/*
 * Renders a Gantt chart of production tasks on facility rows. A scheduling canvas sits in the
 * center, a calendar strip runs across the top, the facility headers run down the left, and there
 * is a scroll bar for each axis. SetTimeData stores the date span, and CreateCalendar then builds
 * one ProductionLiner per facility, with one DayBlock per day, and hands these rows to the canvas
 * and both headers. SetTaskToFacility places one TaskPlanBlock per task ID, converting hours since
 * DateStart into pixels through HurPixels. The scroll paths keep the three views aligned by
 * calling RefreshSuspend, RefreshByScroll on each view, and then Refresh. Canvas events are
 * re-raised as this control's events, with blocks turned into tasks and facilities and x positions
 * turned into times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.SpecialTimes;
using System.Reflection;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Common.Extension;
using CYVIVO.Gantt.Shape;
using DevExpress.XtraEditors;
using CYVIVO.Resources.ProcessTechTypes;
namespace CYVIVO.Gantt
{
    /// <summary>
    /// 注塑工厂生产计划
    /// </summary>
    public partial class GanttControl : UserControl
    {
        /// <summary>
        /// Raised from the lambda that the constructor attaches to linerHeader, so it carries the
        /// clicked facility unchanged.
        /// </summary>
        public event LinerHeader.FacilityHeaderClickHandle OnFacilityHeaderClick;
        #region 私有属性

        /// <summary>
        /// The menu is stored on linerHeader itself, so reading this property returns whatever that
        /// control currently holds.
        /// </summary>
        [Browsable(true)]
        [Description("生产头的右键菜单")]
        public ContextMenuStrip LinerHeaderContextMenu
        {
            get { return linerHeader.ContextMenuStrip; }
            set { linerHeader.ContextMenuStrip = value; }
        }

        /// <summary>
        /// Held only here and assigned to this control's ContextMenuStrip while the mouse is over a
        /// TaskShapeBlock; see SchedulingCanvas_OnShapeBlockMouseMoving.
        /// </summary>
        [Browsable(true)]
        [Description("生产计划的右键菜单")]
        public ContextMenuStrip TaskPlanContextMenu { get; set; }

        /// <summary>
        /// Assigned to this control's ContextMenuStrip while the mouse is over a DayBlock.
        /// </summary>
        [Browsable(true)]
        [Description("生产线某一天的右建菜单")]
        public ContextMenuStrip LinerDayContextMenu { get; set; }

        /// <summary>
        /// Caches configured task properties keyed by PropertyInfo, and the value is the tag they
        /// were loaded under ("内容" for titles, "批注" for annotations). Because the property is the
        /// key, one property can be cached under only one tag at a time. RefreshTitle and
        /// RefreshAnnotation remove their tag's entries so that the next lookup loads them again.
        /// </summary>
        private Dictionary<PropertyInfo, string> PropertyInfoDic { get; set; } = new Dictionary<PropertyInfo, string>();
        #endregion

        #region 公共属性
        /// <summary>
        /// 开始日期
        /// </summary>
        DateTime DateStart { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        DateTime DateEnd { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        DateTime DateNow { get; set; }

        /// <summary>
        /// 冻结区边界时间
        /// </summary>
        DateTime DateFrozenArea { get; set; }

        /// <summary>
        /// 修剪区边界时间
        /// </summary>
        DateTime DateTrimmingArea { get; set; }
        /// <summary>
        /// 生产线标题文本
        /// </summary>
        public string HeaderText
        {
            // Text of the top-left header cell. The scroll handlers also write the current scroll
            // values into it.
            get { return header.Text; }
            set
            {
                // The header is repainted at once so the new text shows without waiting for the
                // next paint cycle.
                header.Text = value;
                header.Refresh();
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            // Only forwards to the canvas; this control holds no read-only flag of its own.
            get { return schedulingCanvas.IsReadOnly; }
            set { schedulingCanvas.IsReadOnly = value; }
        }

        /// <summary>
        /// 生产计划当前选择生产计划
        /// </summary>
        /// <remarks>
        /// 当鼠标点击生产计划时，当前生产计划就是他
        /// 当鼠标点击生产线日期时，当前生产计划为NULL
        /// 当Update了生产计划时，必须在生产计划刷新之前把生产计划设定为当前生产计划
        /// </remarks>
        public TaskPlanBlock CurrentTaskBlock
        {
            // The selection lives on the canvas, so this getter and the canvas property always
            // agree.
            get { return schedulingCanvas.CurrentTaskBlock; }
            set
            {
                // Assigning the block that is already current does nothing, so the change handler
                // runs only on a real change.
                if (schedulingCanvas.CurrentTaskBlock != value)
                {
                    // The previous block is captured before the canvas is updated so the handler
                    // receives both the old and the new block.
                    TaskPlanBlock oldBlcok = schedulingCanvas.CurrentTaskBlock;
                    schedulingCanvas.CurrentTaskBlock = value;
                    SchedulingCanvas_OnCurrentTaskBlockChanged(oldBlcok, value);
                }
            }
        }
        /// <summary>
        /// 高亮显示的任务块
        /// </summary>
        public List<TaskPlanBlock> LstHeightLightBlock { get; private set; }

        /// <summary>
        /// 设定甘特图的风格配置
        /// </summary>
        /// <remarks>要完全生效，必须在最开始设定</remarks>
        public GanttSetting Settings { get; set; }

        /// <summary>
        /// 当前日期块
        /// </summary>
        public DayBlock CurrentDayBlock { get; set; }

        /// <summary>
        /// 代表甘特图控件中的最后一次鼠标位置
        /// </summary>
        public Point CurrentMousePoint { get; private set; }

        /// <summary>
        /// 当前选中的任务块
        /// </summary>
        public TaskPlanBlockSelection SelectedTasks { get; } = new TaskPlanBlockSelection();

        /// <summary>
        /// 每小时的像素数
        /// </summary>
        public double HurPixels
        {
            get
            {
                // Returns 0 until Settings is set by CreateCalendar. ViewStart, ViewEnd and the
                // drag and move conversions divide by this value, so they need Settings first.
                if (Settings == null) return 0;
                // Pixels per hour: a day width of 240 gives 10.
                return Settings.GanttDayWidth / 24d;
            }
        }

        /// <summary>
        /// 可视区的开始时间
        /// </summary>
        public DateTime ViewStart
        {
            // The horizontal scroll value is a pixel offset from DateStart. At 10 pixels per hour,
            // a value of 480 makes the view start 48 hours after DateStart.
            get { return DateStart.AddHours(hScrollBar.Value / HurPixels); }
        }

        /// <summary>
        /// 可视区的结束时间
        /// </summary>
        public DateTime ViewEnd
        {
            // Adds the canvas width to the scroll offset: with scroll 480, width 742 and 10 pixels
            // per hour, the view ends 122.2 hours after DateStart.
            get { return DateStart.AddHours((hScrollBar.Value + schedulingCanvas.Width) / HurPixels); }
        }
        #endregion

        #region 私有属性
        /// <summary>
        /// 记录所有生产线和生产线的对应关系
        /// </summary>
        private Dictionary<double, ProductionLiner> DicLiner { get; set; }

        /// <summary>
        /// 记录所有生产计划和其对应的UI的对应关系
        /// </summary>
        private Dictionary<string, TaskPlanBlock> DicTaskBlock { get; set; }
        #endregion

        /// <summary>
        /// The designer builds the child controls first; the handlers below can only be attached
        /// once those controls exist.
        /// </summary>
        public GanttControl()
        {
            InitializeComponent();
            HeaderText = "注塑工厂#1".L10N();
            // These heights are provisional, because CreateCalendar sets both from
            // Settings.GanttHeaderHeight. Keeping the calendar strip as tall as the left header
            // keeps the rows of both columns aligned.
            header.Height = 30;
            calendarHeader.Height = header.Height;
            // Matches the calendar strip to the facility header column instead of the color set in
            // the designer.
            calendarHeader.BackColor = linerHeader.BackColor;
            // Every canvas interaction is routed through handlers in this class; the designer
            // separately wires both scroll bars to hScrollBar_Scroll.
            schedulingCanvas.ScrollByManual += new SchedulingCanvas.ScrollByManualHandler(SchedulingCanvas_ScrollByHand);
            schedulingCanvas.MouseWheel += new MouseEventHandler(SchedulingCanvas_MouseWheel);
            schedulingCanvas.MouseLeave += new EventHandler(SchedulingCanvas_MouseLeave);
            schedulingCanvas.OnShapeBlockMouseMoving += new SchedulingCanvas.ShapeBlockMouseMovingHandle(SchedulingCanvas_OnShapeBlockMouseMoving);
            schedulingCanvas.OnTaskBlockMoving += new SchedulingCanvas.TaskBlockMoveHandle(SchedulingCanvas_OnTaskBlockMoving);
            schedulingCanvas.OnTaskBlockMoved += new SchedulingCanvas.TaskBlockMoveHandle(SchedulingCanvas_OnTaskBlockMoved);
            schedulingCanvas.OnTaskBlockClick += new SchedulingCanvas.TaskBlockClickHandle(SchedulingCanvas_OnTaskBlockClick);
            schedulingCanvas.OnChartLinerDragOver += new SchedulingCanvas.ChartLinerDrapEventHandle(SchedulingCanvas_OnChartLinerDragOver);
            schedulingCanvas.OnChartLinerDragDrop += new SchedulingCanvas.ChartLinerDrapEventHandle(SchedulingCanvas_OnChartLinerDragDrop);
            schedulingCanvas.OnTaskBlockDragOver += new SchedulingCanvas.TaskBlockDrapEventHandle(SchedulingCanvas_OnTaskBlockDragOver);
            schedulingCanvas.OnTaskBlockDragDrop += new SchedulingCanvas.TaskBlockDrapEventHandle(SchedulingCanvas_OnTaskBlockDragDrop);
            schedulingCanvas.OnCurrentTaskBlockChanged += new SchedulingCanvas.CurrentTaskBlockChangedHandle(SchedulingCanvas_OnCurrentTaskBlockChanged);
            schedulingCanvas.SizeChanged += new EventHandler(SchedulingCanvas_SizeChanged);
            schedulingCanvas.OnTaskBlockStretching += new SchedulingCanvas.TaskBlockStretchHandle(SchedulingCanvas_OnTaskBlockStretching);
            schedulingCanvas.OnTaskBlockStretchComplete += new SchedulingCanvas.TaskBlockStretchHandle(SchedulingCanvas_OnTaskBlockStretchComplete);
            schedulingCanvas.OnFrameSelction += new SchedulingCanvas.FrameSelctionHandle(SchedulingCanvas_OnFrameSelction);
            schedulingCanvas.OnFrameSelctioning += new SchedulingCanvas.FrameSelctionHandle(SchedulingCanvas_OnFrameSelctioning);
            schedulingCanvas.OnDrawAllTaskBlockBegin += new DrawAllTaskBlockHandle(SchedulingCanvas_OnDrawAllTaskBlockBegin);
            schedulingCanvas.OnDrawAllTaskBlockEnd += new DrawAllTaskBlockHandle(SchedulingCanvas_OnDrawAllTaskBlockEnd);

            // Header resizes are forwarded through OnLinerHeaderSizeChanged so that host code can
            // follow the header layout.
            header.SizeChanged += new EventHandler(Header_SizeChanged);
            // The null-conditional call makes a header click harmless when nothing subscribes.
            linerHeader.OnFacilityHeaderClick += (fa) => OnFacilityHeaderClick?.Invoke(fa);
        }

        private void Header_SizeChanged(object sender, EventArgs e)
        {
            // Passes the header as sender, not this control.
            OnLinerHeaderSizeChanged?.Invoke(sender, e);
        }

        #region 双向事件
        /// <summary>
        /// 任务拖动覆盖
        /// </summary>
        public event TaskBlockDrapEventHandle OnTaskBlockDragOver;

        /// <summary>
        /// 任务拖动结束
        /// </summary>
        public event TaskBlockDrapEventHandle OnTaskBlockDragDrop;

        /// <summary>
        /// 生产线上任务拖动覆盖
        /// </summary>
        public event ChartLinerDrapEventHandle OnChartLinerDragOver;

        /// <summary>
        /// 生产线拖动结束
        /// </summary>
        public event ChartLinerDrapEventHandle OnChartLinerDragDrop;

        /// <summary>
        /// 任务块拉伸
        /// </summary>
        public event TaskBlockStretchHandle OnTaskStretching;

        /// <summary>
        /// 任务块完成拉伸
        /// </summary>
        public event TaskBlockStretchHandle OnTaskStretchComplete;

        /// <summary>
        /// 生产计划点击
        /// </summary>
        public event TaskPlanClickHandle OnTaskPlanClick;

        /// <summary>
        /// 生产计划前方框点击
        /// </summary>
        public event TaskPlanClickHandle OnTaskPlanFrontRectClick;

        /// <summary>
        /// 生产计划后方框点击
        /// </summary>
        public event TaskPlanClickHandle OnTaskPlanAfterRectClick;

        /// <summary>
        /// 警报标点击
        /// </summary>
        public event TaskPlanClickHandle OnTaskAlertClick;

        /// <summary>
        /// 任务块正在移动
        /// </summary>
        public event TaskPlanMoveHandle OnTaskBlocMoving;

        /// <summary>
        /// 任务块移动完成
        /// </summary>
        public event TaskPlanMoveHandle OnTaskPlanMoved;

        /// <summary>
        /// 当前任务块发生了变化
        /// </summary>
        public event CurrentTaskPlanChangedHandle OnCurrentTaskPlankChanged;

        /// <summary>
        /// 甘特图选择发生了变化
        /// </summary>
        public event EventHandler OnSelectionChanged;

        /// <summary>
        /// 滚动条滚动时间
        /// </summary>
        public event ScrollChangedHandle OnScrollChanged;

        /// <summary>
        /// HeaderBar图形发送了变化
        /// </summary>
        public event EventHandler OnLinerHeaderSizeChanged;

        /// <summary>
        /// 生产计划的数据发生了变化
        /// </summary>
        /// <remarks>
        /// 这样的变化必须修改是通过属性进行修改的
        /// </remarks>
        public event TaskPlanClickHandle OnTaskDataChanged;
        /// <summary>
        /// 鼠标在在当前日期上
        /// </summary>
        public event DayMouseMovingHandle OnDayMouseMoving;

        /// <summary>
        /// 框框选择框完成
        /// </summary>
        public event FrameSectionHandle OnFrameSection;

        /// <summary>
        /// 开始绘制任务块
        /// </summary> 
        public event DrawAllTaskBlockHandle OnDrawAllTaskBlockBegin;

        /// <summary>
        /// 绘制任务块完成
        /// </summary>
        public event DrawAllTaskBlockHandle OnDrawAllTaskBlockEnd;

        /// <summary>
        /// Raised during a frame drag with Ctrl held, before the frame is finished; see
        /// SchedulingCanvas_OnFrameSelctioning.
        /// </summary>
        public event FrameSectionHandle OnFrameSectioning;

        /// <summary>
        /// 在画计划旗帜之前调用该委托，返回旗帜图形名称
        /// </summary>
        public TaskPlanBlock.SetTaskPlanBlockHandle SetTaskBlockFlagImg { get; set; }

        /// <summary>
        /// 在画计划旗帜之前调用该委托，返回计划颜色
        /// </summary>
        public TaskPlanBlock.SetTaskPlanBlockHandle SetTaskBlockColor { get; set; }

        /// <summary> 在画计划之前调用该委托，可自定义是否需要自动绘制，系统默认 true:自动绘制;false:自动绘制
        /// </summary>
        public TaskPlanBlock.DrawTaskPlanBlockHandle DrawTaskPlanBlock { get; set; } 
        #endregion

        #region 私有方法
        /// <summary>
        /// 设定正确的水平滚动条和垂直滚动条样式
        /// </summary>
        /// <remarks>
        /// 当数据日期范围发送变化，或者生产线增减时，要调用该地方
        /// </remarks>
        private void SetScrollStyle()
        {
            // Whole days between start and end; the next line adds one so the end day is included.
            int totalDay = (DateEnd - DateStart).Days;
            // Overscroll in pixels: the content width minus the visible canvas, plus room for the
            // vertical bar and a 20-pixel margin. With a 7-day span, a day width of 100, a canvas
            // of 742 and a bar of 17, this gives 8*100-742+17+20 = 95.
            int totalHor = (totalDay + 1) * Settings.GanttDayWidth - schedulingCanvas.Width + vScrollBar.Width + 20;
            // The same calculation for rows: the summed liner heights minus the canvas height,
            // plus the horizontal bar height and 20.
            int totalVert = (int)schedulingCanvas.LstLiner.Sum(x => x.Height) - schedulingCanvas.Height + hScrollBar.Height + 20;
            // Negative overscroll means the content fits, so the maximum is floored at 0 and the
            // scroll value cannot go below the origin.
            hScrollBar.Maximum = totalHor <= 0 ? 0 : totalHor;
            vScrollBar.Maximum = totalVert <= 0 ? 0 : totalVert;

            // One wheel or arrow step moves exactly one row.
            vScrollBar.SmallChange = Settings.GanttRowHeight;

            // A bar is shown only when its axis has something to scroll.
            hScrollBar.Visible = totalHor > 0;
            vScrollBar.Visible = totalVert > 0;

            // LargeChange is kept at 1 so the maximum computed above is the last reachable value.
            if (totalHor > 0) hScrollBar.LargeChange = 1;
            if (totalVert > 0) vScrollBar.LargeChange = 1;
        }

        /// <summary>
        /// Every canvas resize changes how much content fits, so the scroll ranges are recomputed
        /// here.
        /// </summary>
        private void SchedulingCanvas_SizeChanged(object sender, EventArgs e)
        {
            // Runs this control's own size-changed processing with the canvas's event arguments.
            base.OnSizeChanged(e);
            // Before CreateCalendar there are no day widths or row heights to compute ranges from.
            if (Settings == null) return;

            SetScrollStyle();
        }

        /// <summary>
        /// 由于滚动时，由外部控制滚动条
        /// </summary>
        /// <param name="offsetX">滚动偏移量</param>
        /// <param name="offSetY">滚动偏移量</param>
        private void SchedulingCanvas_ScrollByHand(int offsetX, int offSetY)
        {
            // The canvas raises this when the content is dragged by hand, and this method turns
            // the pixel offsets into new scroll positions.
            if (Settings == null) return;

            // The offset is subtracted: dragging the content 30 pixels to the right moves a scroll
            // value of 100 to 70, which reveals earlier days.
            int hScorllValue = hScrollBar.Value - offsetX;
            // Both values are clamped to 0..Maximum here, because the scroll bars are assigned
            // only after the views are redrawn.
            if (hScorllValue < 0)
            {
                hScorllValue = 0;
            }
            if (hScorllValue > hScrollBar.Maximum)
            {
                hScorllValue = hScrollBar.Maximum;
            }

            int vScorllValue = vScrollBar.Value - offSetY;
            if (vScorllValue < 0)
            {
                vScorllValue = 0;
            }
            if (vScorllValue > vScrollBar.Maximum)
            {
                vScorllValue = vScrollBar.Maximum;
            }

            // Forced repainting is switched off while the three views move, and the Refresh at the
            // end switches it back on and repaints once.
            RefreshSuspend();           //停止所有的刷新操作

            schedulingCanvas.RefreshByScroll(vScorllValue, hScorllValue, true);
            // Only the header whose axis actually moved is redrawn.
            if (offsetX != 0) calendarHeader.RefreshCalendar(Settings.GanttDayWidth, hScorllValue);
            // The offset is negated because the facility header content moves up as the vertical
            // scroll value grows.
            if (offSetY != 0) linerHeader.RefreshByScroll(-vScorllValue);

            // The bars are set after the views so that they show the clamped values the views were
            // drawn with.
            hScrollBar.Value = hScorllValue;
            vScrollBar.Value = vScorllValue;

            // Subscribers receive the final horizontal and vertical values.
            OnScrollChanged?.Invoke(hScrollBar.Value, vScrollBar.Value);
            Refresh();
        }

        /// <summary>
        /// Both scroll bars are wired to this handler, so the sender decides which axis moved.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            RefreshSuspend();       //停止所有的刷新操作
            bool needRefreshFacility = true;

            // Only horizontal scrolling shifts the dates, so only then is the calendar strip
            // redrawn. In that case the canvas receives false for the facility-refresh flag; a
            // vertical scroll passes true.
            if (sender != vScrollBar)
            {
                //时间线(时间线只能眼外部水平滚动条进行滚动时才会刷新)
                calendarHeader.RefreshCalendar(Settings.GanttDayWidth, hScrollBar.Value);
                needRefreshFacility = false;
            }


            RefreshSuspend();
            //刷新生产图
            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value, needRefreshFacility);
            //刷新生产线标题
            linerHeader.RefreshByScroll(-vScrollBar.Value);
            // The top-left header shows the raw scroll values as "h,v".
            HeaderText = hScrollBar.Value + "," + vScrollBar.Value;

            OnScrollChanged?.Invoke(hScrollBar.Value, vScrollBar.Value);

            // Refresh re-enables forced repainting on all three views and redraws them.
            Refresh();
        }
        #endregion

        #region 工况图绘制

        /// <summary>
        /// The flags go straight to the facility header, which owns their drawing.
        /// </summary>
        public void SetFacilitySAM(IEnumerable<FacilityFlag> flags)
        {
            linerHeader.RefreshHeaderFlag(flags);
        }

        /// <summary>
        ///设置高亮
        /// </summary>
        public void SetHeightLight(List<ProductionTask> lstTask)
        {
            // Blocks from the previous call are un-highlighted first, so afterwards only the
            // blocks in the new list are highlighted.
            if (this.LstHeightLightBlock != null)
            {
                foreach (var x in this.LstHeightLightBlock)
                    x.IsHighlight = false;
            }

            this.LstHeightLightBlock = new List<TaskPlanBlock>();

            // Tasks without a block are skipped. DicTaskBlock is only created by SetTaskToFacility
            // or RefreshTaskBlockUI, so one of them must have run first.
            foreach (var x in lstTask)
            {
                TaskPlanBlock tpb = null;
                if (this.DicTaskBlock.TryGetValue(x.ID, out tpb))
                {
                    tpb.IsHighlight = true;
                    this.LstHeightLightBlock.Add(tpb);
                }
            }

            // Only the canvas is repainted, because highlighting does not affect the headers.
            schedulingCanvas.Refresh();
        }


        /// <summary>
        /// 设定甘特图的所有时间数据
        /// <remarks>
        /// 该方法只有在第一次，或者甘特图上没有任何生产计划时才能调用
        /// </remarks>
        /// <param name="dateStart">UI的开始时间，严格按照SchedulingCalculateRange.Start进行设定</param>
        /// <param name="dateEnd">UI的截止时间,严格按照SchedulingCalculateRange.End进行设定</param>
        /// <param name="dateNow">当前时间</param>
        /// <param name="dateFrozenArea">冻结区边界</param>
        /// <param name="dateTrimmingArea">修剪区边界</param>
        /// </summary>
        public void SetTimeData(DateTime dateStart, DateTime dateEnd, DateTime dateNow, DateTime dateFrozenArea, DateTime dateTrimmingArea)
        {
            // Values are only stored. CreateCalendar reads them to build one DayBlock per day from
            // DateStart to DateEnd, and to color days against DateNow and DateFrozenArea, so this
            // must run before it.
            this.DateStart = dateStart;
            this.DateEnd = dateEnd;
            this.DateNow = dateNow;
            this.DateFrozenArea = dateFrozenArea;
            this.DateTrimmingArea = dateTrimmingArea;
        }


        /// <summary>
        /// Recomputes the bounds of the given liners after parallel task layout changes, and then
        /// redraws the canvas and the facility header.
        /// </summary>
        public void ResetProductLineBound(IEnumerable<double> lstFaId)
        {
            var lstLiner = schedulingCanvas.LstLiner.Cast<ProductionLiner>().ToList();
            // Liners without a facility are left out. Two liners with the same facility ID would
            // make ToDictionary throw.
            var dicLiner = lstLiner.Where(p => p.Facility != null).ToDictionary(p => p.Facility.ID);

            var lstLinerIds = new List<double>();
            // With no liners there is nothing to resize or redraw.
            if (lstLiner.Count == 0) return;

            // Distinct keeps a liner that is listed twice from being resized twice.
            foreach (var faId in lstFaId.Distinct())
            {
                ProductionLiner tpl;
                if (!dicLiner.TryGetValue(faId, out tpl) || !tpl.Facility.IsAllowParallelism) continue;        //兼容非摸子工序

                // Resizes the single liner through the overload that takes a ProductionLiner.
                ResetProductLineBound(tpl);
                lstLinerIds.Add(faId);
            }

            // If no liner qualified, the scroll range and the views are left untouched.
            if (lstLinerIds.Count == 0) return;

            //重新设定垂直滚动条数值
            var vmax = lstLiner.Sum(x => x.Height) - schedulingCanvas.Height + hScrollBar.Height;
            // The maximum is updated only when the rows overflow the canvas; otherwise the
            // previous maximum stays.
            if (vmax > 0) vScrollBar.Maximum = vmax;

            // The canvas and the facility header are redrawn at the current offsets so the resized
            // rows show at once.
            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value, true);
            linerHeader.RefreshByScroll(-vScrollBar.Value);
        }

        /// <summary>
        /// 绘制生产任务
        /// <remarks>除了重新设定生产任务的资源信息外，未修改生产任务的其他任何数据。由调用者进行修改</remarks>
        /// </summary>
        public void SetTaskToFacility(ProductionTask tp, Facility fa, DateTime toStart, DateTime endTime)
        {
            // Without a task or a facility there is nothing to place.
            if ((tp == null) || (fa == null))
                return;          //没有设定生产数据或站点


            // Tasks on facilities that have no row are not drawn, and neither are tasks marked
            // PreDel.
            if (this.DicLiner == null || !this.DicLiner.ContainsKey(fa.ID) ||
                tp.OperateType == DBOperateType.PreDel)  //如果当前生产线不存在或者需要删除生产任务，则不绘制
            {
                return;
            }

            if (this.DicTaskBlock == null)
                this.DicTaskBlock = new Dictionary<string, TaskPlanBlock>();//未生成当前记录的UI，就生成产品任务UI
            ProductionLiner tpl = this.DicLiner[fa.ID];
            TaskPlanBlock tpb = null;
            // Each task ID has one block, created once and reused, so calling this again for the
            // same task moves its block instead of adding a second one.
            if (this.DicTaskBlock.TryGetValue(tp.ID, out tpb) == false)
            {
                // New blocks start light green with the task code as text; the title is
                // overwritten by SetTaskBlockTitle below.
                var fon = new Font("Microsoft YaHei", 8);
                tpb = new TaskPlanBlock(Settings, 10, Color.LightGreen, tp.Code, Color.Black, fon);
                tpb.AnnotationFontBrush = new SolidBrush(Settings.ColorPlanAnnotationFont);
                tpb.AnnotationBackBrush = new SolidBrush(Settings.ColorPlanAnnotationBack);

                this.DicTaskBlock[tp.ID] = tpb;
            }
            // The task is rebound on every call, so the block always draws from the latest task
            // object passed in.
            tpb.TaskPlanObj = tp;

            // A block still attached to another facility's liner is detached before it is added to
            // the target liner.
            if (tpb.Parent is ProductionLiner && ((tpb.Parent as ProductionLiner).Facility != fa))
                (tpb.Parent as ProductionLiner).RemoveBlock(tpb);
            tpl.AddBlock(tpb);
            this.SetTaskBlockTitle(tp, tpb);

            // Converts the start time to a canvas x. With toStart 30 hours after DateStart, 10
            // pixels per hour and a scroll of 100, pos = 300-100 = 200.
            double offSetHour = (toStart - DateStart).TotalHours;
            int pos = (int)(HurPixels * offSetHour) - hScrollBar.Value;
            // Child facilities (ParentId > 0) fill their row minus 8 pixels, while top-level
            // facilities use the configured task height.
            if (fa.ParentId > 0)
            {
                tpb.SetHeight(tpl.Height - 8);
            }
            else
                tpb.SetHeight(Settings.GanttTaskPlanHeight);


            // The block is placed so its bottom sits 4 pixels above the bottom of the liner.
            schedulingCanvas.TaskMoveTo(tpb, new Point(pos, tpl.Bounds.Bottom - 4 - tpb.Height));
            // The lead-in width covers toStart up to ProductionStartTime, and the tail covers
            // ProductionEndTime up to EndTime. At 10 pixels per hour, a one-hour lead-in is 10
            // pixels wide.
            int aroundW1 = (int)((tp.ProductionStartTime - toStart).TotalHours * HurPixels);
            int aroundW2 = (int)((tp.EndTime - tp.ProductionEndTime).TotalHours * HurPixels);
            // The full width runs from toStart to endTime: 10 hours at 10 pixels per hour gives
            // 100 pixels.
            int actW = (int)(((endTime - toStart).TotalHours) * HurPixels);

            tpb.SetWidth(actW);
            tpb.SetAroundWidth(aroundW1, aroundW2);

            // Only the resource fields of the task are written here; changing its times is left to
            // the caller.
            tp.SetResourceTime(fa.ID, tp.ProductionStartTime, tp.ProductionEndTime);//设定ResourceTime
            tp.ResourceCode = fa.Code;
            tp.ResourceName = fa.FacilityName;

            SetTaskBlockAnnotation(tp, tpb);
            // The flag callback runs now only for AddSend tasks, but it is stored on every block
            // so the block can call it again later.
            if (SetTaskBlockFlagImg != null)
            {
                if (tp.OperateType == DBOperateType.AddSend)
                    SetTaskBlockFlagImg(tp, tpb);
                tpb.SetTaskBlockFlagImg = this.SetTaskBlockFlagImg;
            }
            // The color callback runs for every task and is also stored on the block.
            if (SetTaskBlockColor != null)
            {
                SetTaskBlockColor(tp, tpb);
                tpb.SetTaskBlockColor = this.SetTaskBlockColor;
            }
        }

        /// <summary>
        /// 刷新任务块的旗帜和颜色
        /// </summary>
        public void RefreshTaskBlockUI(ProductionTask tp)
        {
            // The dictionary is created if it is missing, so a later lookup cannot fail on null. A
            // task without a block is then ignored.
            if (this.DicTaskBlock == null)
                this.DicTaskBlock = new Dictionary<string, TaskPlanBlock>();
            TaskPlanBlock tpb = null;
            if (!this.DicTaskBlock.ContainsKey(tp.ID)) return;

            tpb = this.DicTaskBlock[tp.ID];
            // Each callback runs only if it is set.
            if (SetTaskBlockFlagImg != null) SetTaskBlockFlagImg(tp, tpb);
            if (SetTaskBlockColor != null) SetTaskBlockColor(tp, tpb);
        }

        /// <summary>
        /// 设定任务块的标题
        /// </summary>
        protected virtual void SetTaskBlockTitle(ProductionTask tp, TaskPlanBlock task)
        {
            // Properties already cached under the title tag are reused, so the configuration is
            // read only when the cache for that tag is empty.
            var lst = this.PropertyInfoDic.Where(p => p.Value == "内容").Select(p => p.Key).ToList();

            if (lst.Count == 0)
            {
                // Settings must be set here: the title properties are loaded from its menu
                // configuration and cached for later blocks.
                lst = this.Settings.GetMenuConfigProperty("内容");
                lst.ForEach(p => this.PropertyInfoDic.Add(p, "内容"));
            }

            // When no property is configured, the title falls back to the task code.
            if (lst.Count == 0)
            {
                task.Title = tp.Code;
                return;
            }

            var lstName = new List<string>();
            foreach (var p in lst)
            {
                // Empty values are left out so that no blank segments appear.
                var val = GetTaskPropertyValue(tp, p);
                if (!string.IsNullOrEmpty(val))
                    lstName.Add(val);
            }

            // The title joins the values with "|": the values "A1", "" and "M7" give "A1|M7".
            task.Title = string.Join("|", lstName);
        }

        /// <summary>
        /// 设定任务块的批注
        /// </summary>
        public void RefreshAnnotation()
        {
            //首先删除以前的属性
            var lst = this.PropertyInfoDic.Where(p => p.Value == "批注").Select(p => p.Key).ToList();
            // The cached annotation properties are dropped before every block is annotated again.
            lst.ForEach(p => this.PropertyInfoDic.Remove(p));

            // Every block on every ProductionLiner is re-annotated; other liner types are skipped
            // by OfType.
            schedulingCanvas.LstLiner.OfType<ProductionLiner>().ForEach(p =>
            {
                foreach (var tpb in p.LstTaskBlock)
                {
                    SetTaskBlockAnnotation(tpb.TaskPlanObj, tpb);
                }
            });

            schedulingCanvas.Refresh();
        }

        /// <summary>
        /// 设定任务块的标题
        /// </summary>
        public void RefreshTitle()
        {
            //首先删除以前的属性
            var lst = this.PropertyInfoDic.Where(p => p.Value == "内容").Select(p => p.Key).ToList();
            // After this removal, the first SetTaskBlockTitle call reloads the title properties
            // from Settings and later calls reuse them.
            lst.ForEach(p => this.PropertyInfoDic.Remove(p));

            schedulingCanvas.LstLiner.OfType<ProductionLiner>().ForEach(p =>
            {
                foreach (var tpb in p.LstTaskBlock)
                {
                    SetTaskBlockTitle(tpb.TaskPlanObj, tpb);
                }
            });

            // One repaint after all titles change.
            schedulingCanvas.Refresh();
        }

        /// <summary>
        /// The data maps a facility ID to a map from day to load value.
        /// </summary>
        public void ShowLoadingInfo(Dictionary<double, Dictionary<DateTime, double>> dicData, bool show = false)
        {
            schedulingCanvas.LstLiner.OfType<ProductionLiner>().ForEach(p =>
            {
                // Every liner read here must have a Facility, because its ID is looked up.
                bool f = (dicData != null && dicData.ContainsKey(p.Facility.ID));
                foreach (var b in p.DicDayBlock)
                {
                    // Hiding sets every day to null, which differs from a shown day with no load.
                    if (!show) { b.Value.LoadingPersent = null; continue; }
                    // While shown, days missing from the data get 0 instead of keeping an old
                    // value.
                    if (!f || !dicData[p.Facility.ID].ContainsKey(b.Key)) b.Value.LoadingPersent = 0;
                    else b.Value.LoadingPersent = dicData[p.Facility.ID][b.Key];
                }
            });

            schedulingCanvas.Refresh();
        }

        /// <summary>
        /// Child facility rows are skipped, so only top-level rows get work-hour titles.
        /// </summary>
        public void ShowDayWorkhours(CalendarPool calPool, bool show)
        {
            schedulingCanvas.LstLiner.OfType<ProductionLiner>().ForEach(p =>
            {
                if (p.Facility.ParentId > 0)
                {
                    return;
                }
                foreach (var b in p.DicDayBlock)
                {
                    // Showing writes each day's duration from the calendar pool into the day
                    // title, and hiding clears it to an empty string.
                    b.Value.Title = show ? calPool.GetDayDuration(p.Facility.ID, b.Key, false).ToString() : "";
                }
            });

            schedulingCanvas.Refresh();
        }

        /// <summary>
        /// 设定日期范围
        /// </summary>
        /// <param name="acceptableRange">时间范围</param>
        /// <param name="orderRange">可变区间范围</param>
        public void RefreshCalendarRanges(Range<DateTime> acceptableRange, Range<DateTime> orderRange)
        {
            // The pixel positions depend on the day width, so nothing happens before Settings is
            // set.
            if (this.Settings == null) return;

            this.RefreshCalendarAcceptableRange(acceptableRange);
            this.RefreshCalendarOrderRange(orderRange);
            calendarHeader.Refresh();
        }

        /// <summary>
        /// 设定当前操作的任务时间区间
        /// </summary>
        public void RefreshCalendarCurrentRange(DateTime? startTime = null)
        {
            // With no current block the band has zero position and width. The time label uses
            // startTime when it is given and otherwise the start of the current task, formatted as
            // HH:mm.
            calendarHeader.RefreshCurrentRange(CurrentTaskBlock?.Bounds.Left ?? 0, CurrentTaskBlock?.Width ?? 0, "{0:HH:mm}".FormatArgs(startTime ?? CurrentTaskBlock?.TaskPlanObj?.StartTime));
        }

        /// <summary>
        /// 设定可变区间
        /// </summary>
        private void RefreshCalendarOrderRange(Range<DateTime> range)
        {
            // A null range collapses the band to zero width.
            if (range == null)
            {
                calendarHeader.RefreshOrderRange(0, 0);
                return;
            }
            var from = range.From;
            var to = range.To;

            // The range is clipped to the data span before it is converted to pixels.
            if (from < DateStart) from = DateStart;
            if (to > DateEnd) to = DateEnd;

            // A position relative to the visible area. With a day width of 100, a start 2 days
            // after DateStart and a scroll of 250, pos = -50.
            double pos = (from - DateStart).TotalDays * Settings.GanttDayWidth - hScrollBar.Value;  //左边相对于整个iVTView视图的x轴位置
            double len = (to - from).TotalDays * Settings.GanttDayWidth;
            // A range that starts left of the view is shortened by its hidden part: a length of
            // 300 with pos -50 becomes 250, drawn from x 0.
            if (pos < 0) len = len + pos;

            calendarHeader.RefreshOrderRange((int)Math.Max(0, pos), (int)Math.Max(0, len));
        }

        /// <summary>
        /// 设定时间范围
        /// </summary>
        private void RefreshCalendarAcceptableRange(Range<DateTime> range)
        {
            // Same conversion as RefreshCalendarOrderRange, for the acceptable band.
            if (range == null)
            {
                calendarHeader.RefreshAcceptableRange(0, 0);
                return;
            }
            var from = range.From;
            var to = range.To;

            if (from < DateStart) from = DateStart;
            if (to > DateEnd) to = DateEnd;

            double pos = (from - DateStart).TotalDays * Settings.GanttDayWidth - hScrollBar.Value;
            double len = (to - from).TotalDays * Settings.GanttDayWidth;
            // When the band starts before the visible area, the hidden part is taken off its
            // length.
            if (pos < 0) len = len + pos;

            calendarHeader.RefreshAcceptableRange((int)Math.Max(0, pos), (int)Math.Max(0, len));
        }

        //获取某天应该显示的颜色
        private Color GetDayColor(CalendarPool calPool, GanttSetting settings, DateTime date)
        {
            // Checked in priority order: holiday, today, past, Saturday, Sunday, normal, so a
            // holiday in the past keeps the holiday color. Days are passed as midnight values, so
            // the today color applies only when DateNow has no time of day.
            if (calPool.IsHoliday(date))
                return settings.ColorDayHoliday;
            else if (date == DateNow)
                return settings.ColorDayNowDate;
            else if (date < DateNow)
                return settings.ColorDayFreezeArea;
            else if (date.DayOfWeek == DayOfWeek.Saturday)
                return settings.ColorDaySaturday;
            else if (date.DayOfWeek == DayOfWeek.Sunday)
                return settings.ColorDaySunday;
            else
                return settings.ColorDayNormal;
        }

        /// <summary>
        /// 为产品线创建产线图
        /// </summary>
        /// <remarks>注塑工厂中不存在currentLine==null</remarks>
        private ProductionLiner CreateLiner(Facility fa, CalendarPool calPool, int pointY)
        {
            // Child facilities get a fixed 30-pixel row; all others use the configured row height.
            int lineHeight = Settings.GanttRowHeight;
            int divWidth = Settings.GanttDayWidth;
            if (fa.ParentId > 0)
            {
                lineHeight = 30;
            }
            // One DayBlock is created per calendar day from the start date through the end date,
            // inclusive.
            DateTime currentDt = this.DateStart.Date;
            ProductionLiner currentLine = new ProductionLiner(new Point(0, pointY));
            currentLine.Settings = Settings;
            // The liner is registered by facility ID, and an existing entry with the same ID is
            // replaced.
            this.DicLiner[fa.ID] = currentLine;
            currentLine.Facility = fa;
            while (currentDt <= this.DateEnd.Date)
            {
                // Days after the frozen boundary receive Settings; days at or before it receive
                // null.
                DayBlock per = (currentDt > DateFrozenArea) ? new DayBlock(divWidth, lineHeight, GetDayColor(calPool, Settings, currentDt), Settings) : new DayBlock(divWidth, lineHeight, GetDayColor(calPool, Settings, currentDt), null);
                // The working hours of the day come from the facility calendar and are stored as
                // float hour ranges.
                per.WorkRanges = CreateDayBlockRange(calPool.GetDayCalendar(fa.ID, currentDt, false));
                per.Date = currentDt;
                per.Facility = fa;
                // A day with any special time is recolored by its first entry: rest or work.
                var sp = calPool.GetSpecialTime(fa.ID, currentDt);
                if (sp.Any())
                {
                    if (sp.FirstOrDefault().IsReset) per.SepecialColor = Settings.ColorDaySpecialRest;
                    else per.SepecialColor = Settings.ColorDaySpecialTime;
                }
                currentLine.AddBlock(per);
                // Advances by whole days; the loop condition compares dates only, so the last day
                // is included whatever its time of day.
                currentDt = currentDt.AddDays(1);
            }

            return currentLine;
        }


        /// <summary>
        /// Copies each calendar entry's start and end hour, in order. An empty calendar gives an
        /// empty list.
        /// </summary>
        private List<Range> CreateDayBlockRange(List<DayCalendar> lstDc)
        {
            List<Range> lstRg = new List<Range>();
            foreach (var dc in lstDc)
            {
                lstRg.Add(new Range() { Start = (float)dc.StartHour, End = (float)dc.EndHour });
            }

            return lstRg;
        }

        /// <summary>
        /// /添加生产线到甘特图中
        /// </summary>
        /// <param name="calPool">日历池中</param>
        /// <param name="settings">风格配置</param>
        /// <param name="gsFacility">分组的站点信息</param>
        /// <param name="dicProcessTechType">工艺类型</param>
        public void CreateCalendar(CalendarPool calPool, GanttSetting settings, IEnumerable<IGrouping<string, Facility>> gsFacility, Dictionary<double, ProcessTechType> dicProcessTechType)
        {
            // The view returns to the first day, because the old offset may not fit the new span.
            hScrollBar.Value = 0;

            this.Settings = settings;
            // The tech type names are keyed by Id, and duplicate Ids make ToDictionary throw.
            var dicProcessTechTypeName = dicProcessTechType.Values.ToDictionary(p => p.Id, p => p.Name);
            this.header.Height = Settings.GanttHeaderHeight;
            this.calendarHeader.Height = this.header.Height;

            // The zoom level saved in Settings is recorded before the canvas is rebuilt.
            this.ZoomRatio = Settings.ZoomTimes;
            GC.Collect();

            // The canvas is emptied, while DicLiner is kept and its entries are replaced per
            // facility by CreateLiner.
            this.schedulingCanvas.Clear();
            if (this.DicLiner == null) this.DicLiner = new Dictionary<double, ProductionLiner>();

            // Rows are stacked: each liner starts where the previous one ended, so pointY grows by
            // each row height.
            int pointY = 0;
            List<LinerGroup> lstGroup = new List<LinerGroup>();
            // Each facility group becomes a LinerGroup, in the order given.
            foreach (var fg in gsFacility)
            {

                var lg = new LinerGroup(new Point(0, 0));
                foreach (var f in fg)
                {
                    // Child facilities are skipped at this level and added below, right under
                    // their parent, so each child row follows its parent row.
                    if (f.ParentId > 0) continue;
                    ProductionLiner tpl = CreateLiner(f, calPool, pointY);
                    pointY += tpl.Height;
                    lg.AddLiner(tpl);

                    if (f.Childs?.Count > 0)
                    {
                        tpl.Childs = new List<ProductionLiner>();
                        foreach (var f1 in f.Childs)
                        {
                            var tpl1 = CreateLiner(f1, calPool, pointY);
                            pointY += tpl1.Height;
                            lg.AddLiner(tpl1);
                            tpl.Childs.Add(tpl1);
                        }
                    }
                }
                lg.Key = fg.Key;

                // Groups whose facilities are all children produce no rows and are dropped.
                if (lg.LstLiner.Count > 0) lstGroup.Add(lg);
            }

            // The canvas needs DateNow before InitCanvas lays out the groups.
            schedulingCanvas.DateNow = this.DateNow;
            schedulingCanvas.InitCanvas(lstGroup, this.Settings, this.DateStart, this.DateEnd);

            this.calendarHeader.CreateCalendar(calPool, this.DateStart, this.DateEnd, this.Settings.GanttDayWidth, 0);
            this.linerHeader.InitUI(lstGroup, dicProcessTechTypeName);
            // Scroll ranges come last, because they read the liner heights the canvas now holds.
            this.SetScrollStyle();
        }

        /// <summary>
        /// 添加特殊时间
        /// </summary>
        public void AddSpecialTime(CalendarPool calPool, double resourceId, DateTime date, bool isRest, string title, bool refresh = true)
        {
            ProductionLiner tpl;
            // Resources without a row are ignored.
            if (!this.DicLiner.TryGetValue(resourceId, out tpl)) return;

            // The label text and color depend on isRest. The day block returned by the liner is
            // then given fresh working hours.
            DayBlock block = tpl.AddSpecialTime(date, isRest ? "特殊休息日".L10N() : "特殊工作时间".L10N(), isRest ? Settings.ColorDaySpecialRest : Settings.ColorDaySpecialTime, title);
            block.WorkRanges = CreateDayBlockRange(calPool.GetDayCalendar(resourceId, date, false));

            // The next day's working hours are read again as well. Its title is updated only when
            // it already shows something, so hidden work-hour titles stay hidden.
            var nextDate = date.AddDays(1);
            if (tpl.DicDayBlock.ContainsKey(nextDate) && !string.IsNullOrEmpty(tpl.DicDayBlock[nextDate].Title))
                tpl.DicDayBlock[nextDate].Title = calPool.GetDayDuration(resourceId, nextDate, false).ToString();
            if (tpl.DicDayBlock.ContainsKey(nextDate))
                tpl.DicDayBlock[nextDate].WorkRanges = CreateDayBlockRange(calPool.GetDayCalendar(resourceId, nextDate, false));

            // Only the two affected day rectangles are invalidated, and Update paints them at once
            // instead of waiting for the next paint cycle.
            if (refresh)
            {
                schedulingCanvas.Invalidate(block.Bounds);
                if (tpl.DicDayBlock.ContainsKey(nextDate)) schedulingCanvas.Invalidate(tpl.DicDayBlock[nextDate].Bounds);
                schedulingCanvas.Update();
            }
        }

        /// <summary>
        /// 删除特殊时间
        /// </summary>
        public void RemoveSpecialTime(CalendarPool calPool, double resourceId, DateTime date, string title, bool refresh = true)
        {
            ProductionLiner tpl;
            // Mirrors AddSpecialTime: unknown resources are ignored.
            if (!this.DicLiner.TryGetValue(resourceId, out tpl)) return;

            // The liner returns the day block it changed, and its working hours are read again
            // from the calendar.
            DayBlock block = tpl.RemoveSpecialTime(date, title);
            block.WorkRanges = CreateDayBlockRange(calPool.GetDayCalendar(resourceId, date, false));

            // As in AddSpecialTime, the next day's working hours and any visible title are
            // refreshed.
            var nextDate = date.AddDays(1);
            if (tpl.DicDayBlock.ContainsKey(nextDate) && !string.IsNullOrEmpty(tpl.DicDayBlock[nextDate].Title))
                tpl.DicDayBlock[nextDate].Title = calPool.GetDayDuration(resourceId, nextDate, false).ToString();
            if (tpl.DicDayBlock.ContainsKey(nextDate))
                tpl.DicDayBlock[nextDate].WorkRanges = CreateDayBlockRange(calPool.GetDayCalendar(resourceId, nextDate, false));

            // Repaints only the changed rectangles, and only when asked.
            if (refresh)
            {
                schedulingCanvas.Invalidate(block.Bounds);
                if (tpl.DicDayBlock.ContainsKey(nextDate)) schedulingCanvas.Invalidate(tpl.DicDayBlock[nextDate].Bounds);
                schedulingCanvas.Update();
            }
        }


        #endregion

        #region 滚动条/放大缩小刷新
        /// <summary>
        /// 放大或者缩小指定的倍数(ZoomTimes)
        /// </summary>
        /// <param name="zoomTimes"> 整数:缩小倍数,负数：放大倍数</param>
        /// <remarks>该方法会刷新可视区内所有的生产计划</remarks>
        public void Zoom(int zoomTimes)
        {
            // The scroll offset is kept in days so the same date stays at the left edge. A scroll
            // of 250 at 100 pixels per day is 2.5 days, which is 500 pixels at a new width of 200.
            int oldDayWidth = Settings.GanttDayWidth;
            double hScorll = (double)SchedulingHScroll / oldDayWidth;
            // Auto-sizing of the bar is turned off before the range changes.
            this.hScrollBar.ScrollBarAutoSize = false;
            Settings.ZoomTimes = zoomTimes;

            // The canvas rescales its blocks from DateStart. Settings.GanttDayWidth is read again
            // afterwards as the new width.
            schedulingCanvas.Zoom(zoomTimes, this.DateStart);

            double hscrollvalue = hScorll * Settings.GanttDayWidth;
            // The vertical position does not change with zoom and is kept as it is.
            int vscrollvalue = SchedulingVScroll;
            // The range is recomputed for the new day width before the scroll is restored, so
            // SchedulingScrollTo clamps against the new maximum.
            SetScrollStyle();
            SchedulingScrollTo((int)hscrollvalue, vscrollvalue);

            ZoomRatio = zoomTimes;
        }

        private double ZoomRatio { get; set; }
        #endregion

        #region 生产计划移动/拖动
        /// <summary>
        /// 对UI内嵌scheduleCanvas的引用
        /// </summary>
        public int SchedulingHeaderWidth
        {
            // The width of the top-left header, which also sets the width of the facility column.
            get { return header.Width; }
        }
        public int SchedulingWidth
        {
            get { return schedulingCanvas.Width; }
        }
        public int SchedulingHeight
        {
            get { return schedulingCanvas.Height; }
        }
        /// <summary>
        /// The setter moves only the bar; RefreshSchdeuling or SchedulingScrollTo must redraw the
        /// views afterwards.
        /// </summary>
        public int SchedulingHScroll
        {
            get { return hScrollBar.Value; }
            set { hScrollBar.Value = value; }
        }

        /// <summary>
        /// Exposes the bar itself so host code can read or hook it.
        /// </summary>
        public DevExpress.XtraEditors.VScrollBar VScrollBar { get { return vScrollBar; } }

        public int SchedulingVScroll
        {
            get { return vScrollBar.Value; }
            set { vScrollBar.Value = value; }
        }

        /// <summary>
        /// 滚动到生产计划甘特图的指定滚动条位置
        /// </summary>
        /// <param name="x">横轴方向的滚动条的值</param>
        /// <param name="y">纵轴方向的滚动条的值</param>
        public void SchedulingScrollTo(int x, int y)
        {
            // Nothing is clamped or drawn before CreateCalendar has set Settings.
            if (Settings == null) return;           //未设定风格

            // Out-of-range values are clamped to 0..Maximum: x = -5 scrolls to 0.
            if (x < 0)
            {
                x = 0;
            }
            if (x > hScrollBar.Maximum)
                x = hScrollBar.Maximum;
            hScrollBar.Value = x;

            if (y < 0)
            {
                y = 0;
            }
            if (y > vScrollBar.Maximum)
                y = vScrollBar.Maximum;
            vScrollBar.Value = y;

            RefreshSuspend();

            // The canvas, the calendar strip and the facility header are redrawn at the same
            // offsets so they stay aligned.
            schedulingCanvas.RefreshByScroll(y, x, true);

            calendarHeader.RefreshCalendar(Settings.GanttDayWidth, x);
            linerHeader.RefreshByScroll(-y);

            Refresh();
        }

        /// <summary>
        /// Turns off forced repainting on all three views. Refresh turns it back on, so scroll code
        /// calls the two as a pair around its redraws.
        /// </summary>
        public void RefreshSuspend()
        {
            calendarHeader.IsForceRefresh = false;
            linerHeader.IsForceRefresh = false;
            schedulingCanvas.IsForceRefresh = false;
        }

        /// <summary>
        /// Re-enables forced repainting and repaints the canvas, then the calendar strip, then the
        /// facility header; base.Refresh is not called.
        /// </summary>
        public override void Refresh()
        {
            calendarHeader.IsForceRefresh = true;
            linerHeader.IsForceRefresh = true;
            schedulingCanvas.IsForceRefresh = true;

            this.schedulingCanvas.Refresh();
            this.calendarHeader.Refresh();
            this.linerHeader.Refresh();

        }
        public void RefreshSchdeuling(int hscrollValue = -1)
        {
            // Only a positive value moves the view; 0 or the default -1 just repaints the canvas.
            // The move passes 0 as the vertical offset.
            if (hscrollValue > 0)
            {
                SchedulingHScroll = hscrollValue;       //刷新横轴座标，即水平滚动条的位置

                schedulingCanvas.RefreshByScroll(0, hscrollValue, true);
            }
            else
                schedulingCanvas.Refresh();
        }

        #endregion
        #region 生产计划增删改
        /// <summary>
        /// 删除指定的生产任务
        /// </summary>
        public void DeleteTaskPlan(List<ProductionTask> tps)
        {
            // Connectors are cleared once before any block is removed.
            this.ClearConnector();
            foreach (var t in tps)
            {
                TaskPlanBlock tpb = this.DicTaskBlock.ContainsKey(t.ID) ? this.DicTaskBlock[t.ID] : null;
                // Tasks without a block are skipped, and the rest of the list is still deleted.
                if (tpb == null) continue;

                // Going through the property runs the change handler when the deleted block was
                // selected.
                if (this.CurrentTaskBlock == tpb) this.CurrentTaskBlock = null;
                // The block is removed from its liner and from the dictionary only when the task's
                // ResourceID has a liner.
                if (this.DicLiner.ContainsKey(t.ResourceID))
                {
                    this.DicLiner[t.ResourceID].RemoveBlock(tpb);
                    this.DicTaskBlock.Remove(t.ID);
                }
            }
            // One repaint after all the deletions.
            this.schedulingCanvas.Refresh();
        }

        /// <summary>
        /// 删除指定的生产任务
        /// </summary>
        /// <param name="tp">选择指定的生产任务</param>
        public void DeleteTaskPlan(ProductionTask tp)
        {
            // Before the first placement nothing exists to delete.
            if (this.DicTaskBlock == null) return;
            TaskPlanBlock tpb = this.DicTaskBlock.ContainsKey(tp.ID) ? this.DicTaskBlock[tp.ID] : null;
            if (tpb == null) return;

            if (this.CurrentTaskBlock == tpb) this.CurrentTaskBlock = null;
            // This overload does not repaint, and it clears connectors only when it removed the
            // block.
            if (this.DicLiner.ContainsKey(tp.ResourceID))
            {
                this.DicLiner[tp.ResourceID].RemoveBlock(tpb);
                this.DicTaskBlock.Remove(tp.ID);
                this.ClearConnector();
            }
        }

        /// <summary>
        /// 显示计划监控报警框
        /// </summary>
        public void ShowEffToolTip(ProductionTask task, string msg)
        {
            // The indexer throws when the task has no block, so only placed tasks can be used. The
            // hint points at the top center of the block.
            var tb = this.DicTaskBlock[task.ID];
            var dt1 = tb.Bounds.X + tb.Width / 2;
            var dt2 = tb.Bounds.Y;
            this.ShowToolTip(new Point(dt1, dt2), msg);
        }

        /// <summary>
        /// 显示泡泡
        /// </summary>
        /// <param name="msg">显示什么样的消息</param>
        /// <param name="isStandard">是否是标准的气泡提示框</param>
        public void ShowToolTip(Point location, string msg, bool isStandard = false)
        {
            // The default path shows a standard DevExpress hint at the bottom left of the point,
            // converted from canvas to screen coordinates.
            if (!isStandard)
            {
                var args = this.toolTipController.CreateShowArgs();
                args.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
                args.ToolTip = msg;
                args.ToolTipLocation = DevExpress.Utils.ToolTipLocation.BottomLeft;

                var p = schedulingCanvas.PointToScreen(location);

                toolTipController.ShowHint(args, p);
            }
            else
            {
                // The standard path uses the canvas's own ToolTip and ignores location.
                this.schedulingCanvas.MyToolTip.SetToolTip(this.schedulingCanvas, msg);
                this.schedulingCanvas.MyToolTip.Show(msg, this.schedulingCanvas);
            }
        }

        public void ClearConnector()
        {
            schedulingCanvas.ClearConnector();
        }

        public void GPSProductionTask(ProductionTask task, bool isSelected = false)
        {
            // Unknown or missing tasks are ignored silently, unlike the overload that takes an ID.
            if (task == null || !DicTaskBlock.ContainsKey(task.ID)) return;

            GPSTaskBlock(DicTaskBlock[task.ID], isSelected);
        }

        public void GPSProductionTask(string taskID, bool isSelected = false)
        {
            // Throws a ValidationException when the ID has 15 characters or fewer or has no block,
            // so callers must expect an error here.
            if (taskID.Length <= 15 || !DicTaskBlock.ContainsKey(taskID)) throw new Domain.Validation.ValidationException("该计划任务不在显示范围之内".L10N());
            GPSTaskBlock(DicTaskBlock[taskID], isSelected);
        }

        /// <summary>
        /// Scrolls the block into view, points at it with a tooltip, and can also select it; it
        /// works for DayBlocks as well as task blocks.
        /// </summary>
        public void GPSTaskBlock(ShapeBlock tpb, bool isSelected = false)
        {
            if (tpb == null) return;

            // InitLocation is read as a content coordinate, comparable with the scroll values.
            var oldX = tpb.InitLocation.X;
            var oldY = tpb.InitLocation.Y;
            // UI调整
            if (hScrollBar.Value > oldX || schedulingCanvas.Width + hScrollBar.Value < oldX)
                hScrollBar.Value = Math.Min(oldX, hScrollBar.Maximum);

            // The same rule applies vertically, using the top edge of the block.
            if (vScrollBar.Value > oldY || vScrollBar.Value + schedulingCanvas.Height < oldY)
                vScrollBar.Value = Math.Min(oldY, vScrollBar.Maximum);

            // All three views are redrawn at the new offsets so they stay aligned.
            schedulingCanvas.RefreshByScroll(vScrollBar.Value, hScrollBar.Value, true);

            linerHeader.RefreshByScroll(-vScrollBar.Value);
            calendarHeader.RefreshCalendar(Settings.GanttDayWidth, hScrollBar.Value);

            HeaderText = hScrollBar.Value + "," + vScrollBar.Value;

            // The tooltip x is the center of the block when it fits the canvas, otherwise the
            // middle of its visible part. X 600, width 300 and canvas 742 give 600+(742-600)/2 =
            // 671.
            int x = tpb.Bounds.X + (tpb.Bounds.Right <= schedulingCanvas.Width ? tpb.Width / 2 : (schedulingCanvas.Width - tpb.Bounds.X) / 2);
            if (x < 0) x = 0;

            // Shown at half the block height below its row top, in canvas coordinates, for 3000
            // ms.
            toolTip1.Show("在这里.".L10N(), schedulingCanvas, x, oldY - vScrollBar.Value + tpb.Height / 2, 3000);
            toolTip1.Show("在这里.".L10N(), schedulingCanvas, x, oldY - vScrollBar.Value + tpb.Height / 2, 3000);

            // Day blocks stop here, since only task blocks can be selected.
            if (!(tpb is TaskPlanBlock)) return;

            if (isSelected)
            {
                // Selecting goes through the property, so the change handler runs, and the
                // data-changed event follows.
                this.CurrentTaskBlock = (TaskPlanBlock)tpb;
                OnTaskDataChanged?.Invoke(CurrentTaskBlock.TaskPlanObj);
            }

            (tpb as TaskPlanBlock).RefreshShape(schedulingCanvas.CreateGraphics(), true);
        }

        /// <summary>
        /// Scrolls to today's day block on the first liner found whose top is strictly inside the
        /// visible height.
        /// </summary>
        public void GPSNow()
        {
            // Before CreateCalendar there are no rows.
            if (DicLiner == null) return;

            foreach (var liner in DicLiner.Values)
            {
                if (liner.InitLocation.Y > 0 && liner.InitLocation.Y < schedulingCanvas.Height)
                {
                    // Uses the system clock date, not DateNow. When that day is outside the span,
                    // the result is null and GPSTaskBlock returns without doing anything.
                    var dayBlock = liner.LstBlock.FirstOrDefault(x => x is DayBlock && (x as DayBlock).Date == DateTime.Now.Date);
                    GPSTaskBlock(dayBlock, false);
                    // Only the first qualifying liner is used.
                    break;
                }
            }
        }

        /// <summary>
        /// 通知当前任务数据发生了变化
        /// </summary>
        public void NotifyTaskDataChanged()
        {
            // The event fires even with no current block, passing null.
            OnTaskDataChanged?.Invoke(CurrentTaskBlock?.TaskPlanObj);
            // Delivery deadlines are replaced only for a current task that is not marked for
            // deletion; otherwise the previous deadlines stay drawn.
            if (CurrentTaskBlock != null && CurrentTaskBlock.TaskPlanObj != null && CurrentTaskBlock.TaskPlanObj.OperateType != DBOperateType.PreDel)
                schedulingCanvas.LstDeadLine = CurrentTaskBlock.TaskPlanObj.LstPromiseDelivery;

            schedulingCanvas.Refresh();
        }


        /// <summary>
        /// 选中task
        /// </summary>
        public void SelectTasks(IEnumerable<ProductionTask> tasks)
        {
            // Only tasks not already selected are added, and existing selections are never removed
            // here.
            var lstCurrentTask = tasks.ToList();
            var lstOld = SelectedTasks.Select(x => x.TaskPlanObj).ToList();
            lstCurrentTask.RemoveAll(x => lstOld.Contains(x));


            // The current block is cleared when its task is not among the requested tasks.
            if ((CurrentTaskBlock != null) && !tasks.Contains(CurrentTaskBlock.TaskPlanObj))
            {
                CurrentTaskBlock = null;
            }

            TaskPlanBlock tpb;

            // Tasks without a block are skipped.
            foreach (var x in lstCurrentTask)
            {
                if (this.DicTaskBlock.TryGetValue(x.ID, out tpb))
                    SelectedTasks.Add(tpb);
            }

            // Fires even when nothing was added.
            OnSelectionChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// 得到当前taskBlock
        /// </summary>
        public TaskPlanBlock GetTaskBlock(string taskID)
        {
            // Returns null for unknown IDs. DicTaskBlock must already exist.
            TaskPlanBlock taskBlock = null;
            if (DicTaskBlock.TryGetValue(taskID, out taskBlock)) return taskBlock;
            return null;
        }
        #endregion

        /// <summary>
        /// 清除甘特图上的所有内容
        /// </summary>
        public void Clear()
        {
            // Through the property, so the change handler runs if a block was selected.
            CurrentTaskBlock = null;
            CurrentDayBlock = null;
            // With Settings null, every method guarded by a Settings check does nothing until
            // CreateCalendar runs again.
            Settings = null;
            // The dictionaries are emptied but kept, so later lookups find nothing instead of
            // failing on null.
            DicTaskBlock?.Clear();
            DicLiner?.Clear();
            schedulingCanvas.Clear();
            this.calendarHeader.Clear();
            this.linerHeader.Clear();
            this.hScrollBar.Value = 0;
            this.vScrollBar.Value = 0;
        }

        #region TaskPlanBlock事件处理
        //伸展任务块
        private void SchedulingCanvas_OnTaskBlockStretchComplete(Rectangle oldBound, TaskPlanBlock pb)
        {
            // The new end time is the start plus the block width in hours: 120 pixels at 10 pixels
            // per hour ends 12 hours after the start.
            if ((OnTaskStretchComplete != null) && (pb.TaskPlanObj != null))
            {
                var start = pb.TaskPlanObj.StartTime;
                var end = start.AddHours(pb.Width / HurPixels);

                // The facility comes from the task's ResourceID, which must have a liner.
                OnTaskStretchComplete(pb.TaskPlanObj, DicLiner[pb.TaskPlanObj.ResourceID].Facility, end);
            }
            // The calendar band follows the block even when nothing subscribes.
            this.calendarHeader.RefreshCurrentRange(pb.Bounds.Left, pb.Width, pb.TaskPlanObj?.StartTime.ToString("HH:mm"));
        }

        //伸展任务块
        private void SchedulingCanvas_OnTaskBlockStretching(Rectangle oldBound, TaskPlanBlock pb)
        {
            // Same conversion as the stretch-complete handler, raised continuously while the edge
            // is dragged.
            if ((OnTaskStretching != null) && (pb.TaskPlanObj != null))
            {
                var start = pb.TaskPlanObj.StartTime;
                var end = start.AddHours(pb.Width / HurPixels);

                OnTaskStretching(pb.TaskPlanObj, DicLiner[pb.TaskPlanObj.ResourceID].Facility, end);
            }
            this.calendarHeader.RefreshCurrentRange(pb.Bounds.Left, pb.Width, pb.TaskPlanObj?.StartTime.ToString("HH:mm"));
        }

        //生产计划什么日时选中了生产计划
        private void SchedulingCanvas_OnTaskBlockDragOver(TaskPlanBlock source, TaskPlanBlock target, DragEventArgs e)
        {
            // Dropping a task onto nothing or onto itself is refused; any other pair is allowed
            // before subscribers decide.
            if ((source == null) || (target == null) || (target == source))
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.All;

            // Null blocks are passed on as null tasks, so subscribers see every drag-over,
            // including refused ones.
            OnTaskBlockDragOver?.Invoke(source?.TaskPlanObj, target?.TaskPlanObj, e);
        }

        //生产计划选中了计划
        private void SchedulingCanvas_OnTaskBlockDragDrop(TaskPlanBlock source, TaskPlanBlock target, DragEventArgs e)
        {
            // The canvas must supply both blocks here, since their tasks are read without null
            // checks.
            OnTaskBlockDragDrop?.Invoke(source.TaskPlanObj, target.TaskPlanObj, e);
        }
        #endregion

        #region ChartLiner事件处理

        //生产线被拖动完成
        private void SchedulingCanvas_OnChartLinerDragDrop(TaskPlanBlock source, ProductionLiner targetLiner, DragEventArgs e)
        {
            // Drag coordinates are screen-based: they are turned into canvas coordinates, the
            // scroll is added, and the result is converted to hours. A client x of 150 with scroll
            // 250 at 10 pixels per hour is 40 hours after DateStart.
            Point tmpPoint = schedulingCanvas.PointToClient(new Point(e.X, e.Y));
            DateTime date = DateStart.AddHours((tmpPoint.X + hScrollBar.Value) / HurPixels);

            OnChartLinerDragDrop?.Invoke(source.TaskPlanObj, targetLiner.Facility, date, e);
        }

        //生产线上的计划被拖动前
        private void SchedulingCanvas_OnChartLinerDragOver(TaskPlanBlock source, ProductionLiner targetLiner, DragEventArgs e)
        {
            // The drop is refused when there is no source or no target liner.
            if ((source == null) || (targetLiner == null))
                e.Effect = DragDropEffects.None;
            else
                e.Effect = DragDropEffects.All;

            // The drop time is computed the same way as on drop.
            Point tmpPoint = schedulingCanvas.PointToClient(new Point(e.X, e.Y));
            DateTime date = DateStart.AddHours((tmpPoint.X + hScrollBar.Value) / HurPixels);

            OnChartLinerDragOver?.Invoke(source?.TaskPlanObj, targetLiner?.Facility, date, e);
        }
        #endregion

        /// <summary>
        ////生产计划移动完成
        /// </summary>
        private void SchedulingCanvas_OnTaskBlockMoved(TaskPlanBlock taskBlock, ProductionLiner oldLiner, ProductionLiner newLiner)
        {
            // A move with no target liner changes nothing and raises no event.
            if (newLiner != null)
            {
                // The block is re-added only when it changed rows.
                if (oldLiner != newLiner)
                {
                    newLiner.AddBlock(taskBlock);
                }

                if (OnTaskPlanMoved != null)
                {
                    // The block x plus the scroll gives its content x, which is then converted to
                    // a start time.
                    var moveStart = DateStart.AddHours((hScrollBar.Value + taskBlock.Bounds.X) / HurPixels);

                    OnTaskPlanMoved(taskBlock.TaskPlanObj, moveStart, oldLiner.Facility, newLiner.Facility);
                }
            }
        }

        /// <summary>
        /// 生产计划正在移动
        /// </summary>
        private void SchedulingCanvas_OnTaskBlockMoving(TaskPlanBlock taskBlock, ProductionLiner oldLiner, ProductionLiner newLiner)
        {
            // The block's current x_y position is written into this control's Text.
            this.Text = taskBlock.Bounds.X + "_" + taskBlock.Bounds.Y;

            var moveStart = DateStart.AddHours((hScrollBar.Value + taskBlock.Bounds.X) / HurPixels);

            // A null target liner is passed on as a null facility; the source liner is read
            // directly.
            OnTaskBlocMoving?.Invoke(taskBlock.TaskPlanObj, moveStart, oldLiner.Facility, newLiner?.Facility);
        }

        #region CanvasBlockBase事件处理
        /// <summary>
        /// 生产线/日历 上的鼠标被移动到不同形状上
        /// </summary>
        private void SchedulingCanvas_OnShapeBlockMouseMoving(ShapeBlock pb, MouseEventArgs e)
        {
            // Cleared first, so areas over neither a day nor a task show no menu.
            this.ContextMenuStrip = null;

            this.CurrentMousePoint = e.Location;

            if (pb is DayBlock)
            {
                var db = pb as DayBlock;
                // The day event fires on entering a different day, but only when Shift is held or
                // the day has a special color. The point given is the top center of the day.
                if ((ModifierKeys == Keys.Shift || db.SepecialColor != null) && this.CurrentDayBlock != db)
                {
                    this.CurrentDayBlock = db;
                    OnDayMouseMoving?.Invoke(this.CurrentDayBlock.Date, CurrentDayBlock.Facility, CurrentDayBlock.SepecialColor != null, new Point(pb.Bounds.X + pb.Bounds.Width / 2, pb.Bounds.Y));
                }
                this.ContextMenuStrip = LinerDayContextMenu;
                // The current day is updated on every move over a day, so staying inside one day
                // never fires the event twice.
                CurrentDayBlock = db;
            }
            else if (pb is TaskShapeBlock)
                this.ContextMenuStrip = TaskPlanContextMenu;
        }

        private TaskPlanBlock ClickTaskBlock { get; set; }
        #endregion


        /// <summary>
        /// 鼠标离开甘特图控件
        /// </summary>
        private void SchedulingCanvas_MouseLeave(object sender, EventArgs e)
        {
            this.ContextMenuStrip = null;
        }

        private void SchedulingCanvas_OnFrameSelctioning(Rectangle rect, List<TaskPlanBlock> lstBlock)
        {
            // Only Ctrl-drags show the zoom hint and raise OnFrameSectioning.
            if (ModifierKeys == Keys.Control)
            {
                // The factor is how many times the frame would magnify the view: a canvas of 742,
                // a day width of 240 and a frame of 371 give 742*240/371/24 = 20, drawn as "X20".
                int scale = 1;
                if (rect != Rectangle.Empty && rect.Width > 0)
                    scale = SchedulingWidth * Settings.GanttDayWidth / rect.Width / 24;
                // Drawn straight onto the canvas, outside its normal paint cycle.
                var g = schedulingCanvas.CreateGraphics();
                g.DrawString("X" + scale, new Font(this.Font.FontFamily, 14f, FontStyle.Bold), new SolidBrush(Color.Black), rect);
                OnFrameSectioning?.Invoke(rect, lstBlock.Select(x => x.TaskPlanObj).ToList());
            }
        }

        private void SchedulingCanvas_OnFrameSelction(Rectangle rect, List<TaskPlanBlock> lstBlock)
        {
            // Focus returns to this control only when a subscriber handled the frame.
            if (OnFrameSection != null)
            {
                OnFrameSection(rect, lstBlock.Select(x => x.TaskPlanObj).ToList());
                this.Focus();
            }
        }

        /// <summary>
        /// 开始绘制任务块
        /// </summary> 
        private void SchedulingCanvas_OnDrawAllTaskBlockBegin(List<ProductionLiner> lstLine, List<TaskPlanBlock> lstBlock, Graphics g)
        {
            // Forwards the canvas's draw-begin hook, with the same Graphics.
            OnDrawAllTaskBlockBegin?.Invoke(lstLine, lstBlock, g);
        }

        /// <summary>
        /// 绘制任务块完成
        /// </summary>
        private void SchedulingCanvas_OnDrawAllTaskBlockEnd(List<ProductionLiner> lstLine, List<TaskPlanBlock> lstBlock, Graphics g)
        {
            // Forwards the canvas's draw-end hook, with the same Graphics.
            OnDrawAllTaskBlockEnd?.Invoke(lstLine, lstBlock, g);
        }

        private void SchedulingCanvas_MouseWheel(object sender, MouseEventArgs e)
        {
            // Before CreateCalendar there is no row height to step by.
            if (Settings == null) return;

            if (ModifierKeys == Keys.Control)
            {
                // Ctrl with the wheel raises a frame anchored at the origin: wheel up gives a
                // frame twice the canvas size, and wheel down gives half, with an empty task list.
                var percent = 2.0;
                if (e.Delta > 0) percent = 0.5;
                int width = (int)(SchedulingWidth / percent);
                int height = (int)(schedulingCanvas.Height / percent);
                var rect = new Rectangle(new Point(0, 0), new Size(width, height));
                OnFrameSection?.Invoke(rect, new List<ProductionTask>());
                return;
            }
            else
            {
                int _vscorll = vScrollBar.Value;
                // Snaps to a row boundary and then moves one row per 120-unit notch. With a row of
                // 30, a value of 95 becomes 90, and one notch up gives 60.
                _vscorll = _vscorll / Settings.GanttRowHeight * Settings.GanttRowHeight;
                _vscorll = _vscorll - e.Delta / 120 * Settings.GanttRowHeight;
                // Clamped to the bar's range before it is applied.
                if (_vscorll > vScrollBar.Maximum) _vscorll = vScrollBar.Maximum;
                if (_vscorll < vScrollBar.Minimum) _vscorll = vScrollBar.Minimum;
                vScrollBar.Value = _vscorll;
                schedulingCanvas.RefreshByScroll(_vscorll, hScrollBar.Value, true);
                // The calendar strip is not redrawn because the horizontal offset is unchanged.
                linerHeader.RefreshByScroll(-_vscorll);
            }
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            return base.ProcessKeyPreview(ref m);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+D, Ctrl+S, Ctrl+Z, and Ctrl pressed alone (with or without Alt) return true,
            // which marks them handled before child controls see them. All other keys get the
            // default handling.
            switch (keyData)
            {
                case Keys.D | Keys.Control:
                    {
                        return true;
                    }
                case Keys.S | Keys.Control:
                    {
                        return true;
                    }
                case Keys.Z | Keys.Control:
                    {
                        return true;
                    }
                case Keys.ControlKey | Keys.Control | Keys.Alt:
                    {
                        return true;
                    }
                case Keys.ControlKey | Keys.Control:
                    {
                        return true;
                    }

                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
