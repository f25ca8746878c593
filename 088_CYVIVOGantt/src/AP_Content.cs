/*
 * Shows a scrollable chart of four panels kept in step: a table header and a row header on the
 * left, a date strip on top and a central pillar chart whose two scroll bars drive all of them.
 * InitUI builds one label liner and one PillarChartLiner per row, sizes the scroll bars and hands
 * the liners to the panels. After that, every scroll path pushes the same offsets to the chart,
 * the row header (vertical) and the date strip (horizontal). RefreshPillarContain finds the blocks
 * for a factory, process type and set of date cycles and merges them into a shared queue under a
 * lock. If no refresh thread is busy, it starts one that drains the queue, runs scrolling on the
 * UI thread through the captured SynchronizationContext, waits on per-block draw events and then
 * redraws the rows.
 */
using CYVIVO.APS.Common.AdvancePlans;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace CYVIVO.Gantt
{
    public class AP_Content : UserControl
    {
        private DateCyclePanel plDateCycle;
        private System.Windows.Forms.Panel panel2;
        private PillarContentPanel chartContentPanel1;
        private TableHeader plRowHeader;
        private TableHeader plHeader;
        private DevExpress.XtraEditors.VScrollBar vScrollBar1;
        private DevExpress.XtraEditors.HScrollBar hScrollBar1;

        #region 事件

        public delegate void ChartBlockMouseDownHandler(object sender, ShapeBlock block);

        public delegate void PillarBlockClickedHandler(PillarItemBlock blockItem);

        public event PillarBlockClickedHandler PillarBlockClicked;
        /// <summary>
        /// Raised with the panel that got the mouse-down as sender, either the central chart or the
        /// row header, so handlers can tell the two sources apart.
        /// </summary>
        public event ChartBlockMouseDownHandler OnChartBlockMouseDown;

        #endregion 事件

        #region 公开属性

        /// <summary>
        /// 柱子面版的右键菜单
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Description("柱子面版的右键菜单")]
        public ContextMenuStrip MouseMenuStrip
        {
            get { return chartContentPanel1.MouseMenuStrip; }
            set { chartContentPanel1.MouseMenuStrip = value; }
        }

        /// <summary>
        /// 鼠标右键点击的柱子块条目
        /// </summary>
        public PillarItemBlock MousePillarItemBlock
        {
            get { return chartContentPanel1.MouseDrawItem; }
        }

        /// <summary>
        /// PillarChartLiner list built by the last InitUI call, one per row in input order; the
        /// same list is handed to the central chart panel.
        /// </summary>
        public IReadOnlyCollection<ChartLiner> DataRowBlockLiner { get; private set; }
        /// <summary>
        /// Background thread that drains RefreshRowDic; RefreshPillarContain replaces it only when
        /// the previous one no longer looks busy.
        /// </summary>
        private Thread RefreshThread { get; set; }
        /// <summary>
        /// Rows waiting for a redraw, each with its blocks, shared by the UI thread and
        /// RefreshThread; merging and snapshotting happen inside lock (RefreshRowDic).
        /// </summary>
        private Dictionary<PillarContainerRow, List<PillarContainerBlock>> RefreshRowDic { get; set; }
        /// <summary>
        /// Draw threads of the row being refreshed, each mapped to the event it sets when done;
        /// while this is non-empty, RefreshPillarContain will not start another thread.
        /// </summary>
        private Dictionary<Thread, System.Threading.ManualResetEvent> ThreadEventDic { get; set; }
        /// <summary>
        /// Context captured when the refresh thread starts; RefreshBlockThread calls Send on it so
        /// that scrolling and block resets run on that thread.
        /// </summary>
        private SynchronizationContext UIContentx { get; set; }

        #endregion 公开属性

        public AP_Content()
        {
            InitializeComponent();
            // Zero maximums keep both bars from scrolling until InitUI and SelfAdaption size them
            // to the content.
            vScrollBar1.Maximum = 0;
            hScrollBar1.Maximum = 0;
            chartContentPanel1.MouseWheel += ChartContentPanel1_MouseWheel;
            chartContentPanel1.ScrollByManual += ChartContentPanel1_ScrollByManual;
            chartContentPanel1.Resize += ChartContentPanel1_Resize;
            // Re-raised without the container argument, so subscribers receive only the clicked
            // item.
            chartContentPanel1.PillarBlockClicked += (container, item) => { PillarBlockClicked?.Invoke(item); };
            chartContentPanel1.OnShapeBlockMouseDown += (block, e) => { OnChartBlockMouseDown?.Invoke(chartContentPanel1, block); };
            plRowHeader.OnShapeBlockMouseDown += (block, e) => { OnChartBlockMouseDown?.Invoke(plRowHeader, block); };
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        /// <param name="dateSections"></param>
        /// <param name="rows"></param>
        /// <param name="tableHeader"></param>
        /// <param name="settings"></param>
        public void InitUI(List<DateCycle> dateSections, List<PillarContainerRow> rows, List<string> tableHeader, ApSetting settings, int viewStyle = 0)
        {
            var lstRowContent = new List<ChartLiner>();
            var lstRowCont2222ent = new List<ChartLiner>();

            // Each header cell takes a third of the row header width, for example 130 / 3 = 43
            // pixels.
            var blockWidth = plRowHeader.Width / 3;
            var blockHeight = ApSetting.BlockHeight;

            var rowIndex = 0;
            foreach (var row in rows)
            {
                // Row i starts at y = i * BlockHeight in both the header liner and the chart liner
                // (row 3 with a height of 30 starts at y = 90 in each), so one vertical offset
                // keeps them aligned.
                var collect = new ChartLiner(new Point(0, rowIndex * blockHeight));

                //资源行的表头文字
                foreach (var headerText in row.RowHeader)
                {
                    collect.AddBlock(new LabelBlock(blockWidth, blockHeight, System.Drawing.SystemColors.Control, headerText, null));
                }
                collect.Tag = row.Tag;
                lstRowContent.Add(collect);

                // The warning level is passed as a fraction: 85 becomes 0.85.
                var lstContent = new PillarChartLiner(new Point(0, rowIndex * blockHeight), row, ApSetting.BlockWidth, blockHeight, settings.LevelWarningValue / 100d, viewStyle);
                lstRowCont2222ent.Add(lstContent);
                rowIndex++;
            }
            DataRowBlockLiner = lstRowCont2222ent;

            //左侧的表头栏
            var rowheader = new ChartLiner(0, 0);
            foreach (var headerItem in tableHeader)
            {
                // Table header cells use the fixed 35-pixel height that plHeader is set to below,
                // with the same width as the row header cells.
                rowheader.AddBlock(new LabelBlock(blockWidth, 35, System.Drawing.SystemColors.Control, headerItem, null));
            }

            plDateCycle.InitUI(dateSections);
            plHeader.Height = 35;
            plHeader.InitChartLiner(new List<ChartLiner> { rowheader });

            //滚动条
            vScrollBar1.Maximum = 0;
            // Values are reset before SelfAdaption so that an old offset cannot exceed the new
            // maximum.
            vScrollBar1.Value = 0;

            hScrollBar1.Maximum = 0;
            hScrollBar1.Value = 0;

            // Sized from the new list directly, because chartContentPanel1 still holds the
            // previous liners until InitChartLiner runs.
            SelfAdaption(lstRowCont2222ent);
            //中间大容器
            chartContentPanel1.InitChartLiner(lstRowCont2222ent);
            //最左侧 资源列
            plRowHeader.InitChartLiner(lstRowContent);

            plRowHeader.SelfAdaption();
            plHeader.SelfAdaption();
        }

        public void GPSPillarContainer(double foId, double processTechTypeId, double? shopId, DateCycle cycle)
        {
            var liner = GetPillarChartLiner(foId, processTechTypeId, shopId);
            if (liner == null) return;

            // Inclusive overlap test: a block counts when its date section touches the cycle at
            // any point, so a block that ends on the cycle's first day is included.
            var blocks = liner.LstBlock.Where(x => x.Data.DateSection.To >= cycle.From && x.Data.DateSection.From <= cycle.To).ToList();
            if (blocks == null || blocks.Count == 0) return;

            // Scrolls the earliest overlapping block into view before the blocks are redrawn.
            GPSTaskBlock(blocks.OrderBy(x => x.Data.DateSection.From).First());
            var blockDic = blocks.GroupBy(x => x.Data.Parent);
            // One Graphics from the chart panel is shared by every redraw here, and ASyncRefresh
            // gets false; RefreshBlockThread instead passes true and waits on the thread and event
            // it returns.
            var gra = chartContentPanel1.CreateGraphics();
            foreach (var dic in blockDic)
            {
                foreach (var item in dic)
                {
                    item.ASyncRefresh(gra, false);
                }
            }
        }

        /// <summary>
        /// 获取柱子持器绘制所用的块
        /// </summary>
        /// <param name="foId"></param>
        /// <param name="processTechTypeId"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private PillarChartLiner GetPillarChartLiner(double foId, double processTechTypeId, double? groupId)
        {
            // The cast relies on every liner in the chart panel being a PillarChartLiner, which is
            // what InitUI supplies.
            var liners = chartContentPanel1.LstLiner.Cast<PillarChartLiner>().ToList();
            if (liners == null) return null;
            liners = liners.Where(x => x.Data != null && x.Data.Tag != null && x.Data.Tag.FactoryId == foId && x.Data.Tag.ProcessTechTypeId == processTechTypeId).ToList();
            PillarChartLiner liner = null;
            // A single match is returned as is. With several matches, the group id decides, a null
            // id is compared as -1, and the first candidate is used when none matches. No match at
            // all returns null.
            if (liners.Count == 1) liner = liners.First();
            else if (liners.Count > 1)
            {
                liner = liners.FirstOrDefault(x => x.Data.Tag.ResourceGroupID == (groupId ?? -1));
                if (liner == null) liner = liners.First();
            }
            return liner;
        }

        /// <summary>
        /// 刷新柱子容器
        /// </summary>
        /// <param name="foId"></param>
        /// <param name="processTechTypeId"></param>
        /// <param name="lstCycle"></param>
        /// <param name="asyncRefresh"></param>
        public virtual void RefreshPillarContain(double foId, double processTechTypeId, double? shopId, List<DateCycle> lstCycle, bool asyncRefresh = true)
        {
            // Both collections are created on the first call, before any refresh thread can read
            // them.
            if (RefreshRowDic == null) RefreshRowDic = new Dictionary<PillarContainerRow, List<PillarContainerBlock>>();
            if (ThreadEventDic == null) ThreadEventDic = new Dictionary<Thread, System.Threading.ManualResetEvent>();

            //1.通过参数查询出需要刷新的行和块
            var rowBlockDic = GetPillarBlocks(foId, processTechTypeId, shopId, lstCycle);
            // With nothing new to add and nothing pending, no thread is needed.
            if (rowBlockDic.Count == 0 && RefreshRowDic.Count == 0) return;

            //2.将需要刷新的行和块加入到刷新队列
            lock (RefreshRowDic)
            {
                foreach (var item in rowBlockDic)
                {
                    // A new row takes the incoming list; an existing row gets only the blocks it
                    // lacks, so a block requested twice is queued once.
                    if (!RefreshRowDic.ContainsKey(item.Key)) RefreshRowDic[item.Key] = item.Value;
                    else
                    {
                        var lst = RefreshRowDic[item.Key];
                        foreach (var block in item.Value)
                        {
                            if (!lst.Contains(block))
                            {
                                lst.Add(block);
                            }
                        }
                    }
                }
            }
            //3.若异步更新且当前线程为空或已经完成刷新则启动刷新线程
            if (!asyncRefresh || (RefreshThread != null && (ThreadEventDic.Count > 0 || RefreshThread.IsAlive || ((int)RefreshThread.ThreadState & 106) > 0))) return;
            //3.5重启线程时需要重新更新上下文
            UIContentx = SynchronizationContext.Current;
            RefreshThread = new Thread(RefreshBlockThread);
            RefreshThread.Start();
        }

        /// <summary>
        /// Loops until the queue is empty. Each pass copies the queue under the lock and clears it,
        /// so requests that arrive meanwhile are handled on the next pass instead of changing the
        /// dictionary being iterated.
        /// </summary>
        private void RefreshBlockThread()
        {
            while (RefreshRowDic.Count > 0)
            {
                Dictionary<PillarContainerRow, List<PillarContainerBlock>> refreshRowDic = new Dictionary<PillarContainerRow, List<PillarContainerBlock>>();
                lock (RefreshRowDic)
                {
                    RefreshRowDic.ForEach(p => refreshRowDic.Add(p.Key, p.Value));
                    RefreshRowDic.Clear();
                }
                if (refreshRowDic == null || refreshRowDic.Count == 0) return;
                foreach (var item in refreshRowDic)
                {
                    // Climax is read before and after drawing; if it changed, the whole
                    // PillarChartLiner is redrawn instead of single blocks.
                    var top = item.Key.Climax;
                    bool freezeLinerMove = false;
                    //1.首先刷新出现在界面上的刷新队列中行的起始X位置
                    UIContentx.Send(obj => GPSTaskBlock(item.Value.First()), null);
                    // Rows with more than 64 queued blocks skip per-block threads: each block is
                    // reset directly and the whole liner is redrawn afterwards.
                    if (item.Value.Count > 64)
                    {
                        freezeLinerMove = true;
                        item.Value.ForEach(p => p.ReSetBlock());
                    }
                    else
                    {
                        //2.等待该行刷新
                        Dictionary<Thread, PillarContainerBlock> threadBlockDic = new Dictionary<Thread, PillarContainerBlock>();
                        foreach (var drawBlock in item.Value)
                        {
                            // The first entry of the returned dictionary is the draw thread and
                            // the event it sets. Both maps are keyed by that thread, so a
                            // timed-out thread can be traced back to its block.
                            var drawTD = drawBlock.ASyncRefresh(chartContentPanel1.CreateGraphics(), true);
                            ThreadEventDic.Add(drawTD.First().Key, drawTD.First().Value);
                            threadBlockDic.Add(drawTD.First().Key, drawBlock);
                        }
                        var handle = ThreadEventDic.Values.ToList();
                        // The 5000 ms limit applies to each batch of 63 events, so a row of 64
                        // blocks (two batches) can wait up to 10 s in total.
                        if (!WaitAll(handle, 5000))
                        {
                            //3.等待超时后强制重设该行的待刷新块
                            ThreadEventDic.Where(p => p.Key.IsAlive || ((int)p.Key.ThreadState & 106) > 0).ForEach(p =>
                            {
                                p.Key.Abort("绘制块已经超过10秒，强制终止！");
                                UIContentx.Send(obj =>
                                {
                                    try
                                    {
                                        threadBlockDic[p.Key].ReSetBlock();
                                    }
                                    catch { }
                                }, null);
                            });
                        }
                    }
                    var end = item.Key.Climax;
                    //6.刷新行信息
                    if (freezeLinerMove || (top != end && item.Value.First().Parent is PillarChartLiner)) (item.Value.First().Parent as PillarChartLiner).DrawChart(chartContentPanel1.CreateGraphics());//如果绘制了几百条线段且线段非常密集那么画的时候就先保证线成段加载出来后立刻刷新子项的线段
                    else item.Value.ForEach(p => p.DrawChart(chartContentPanel1.CreateGraphics()));
                    // Clearing marks the row as finished; RefreshPillarContain reads this count to
                    // decide whether a thread is still busy.
                    ThreadEventDic.Clear();
                }
            }
        }

        /// <summary>
        /// Waits in batches of 63 because WaitHandle.WaitAll accepts at most 64 handles, and stops
        /// at the first batch that times out. For 130 events, m = 2 + 1 = 3 and the batches take
        /// 63, 63 and 4 handles. An empty list gives m = 0 and returns true.
        /// </summary>
        private bool WaitAll(List<ManualResetEvent> eventList, int timeout)
        {
            bool success = true;
            int m = eventList.Count / 63, n;
            if ((eventList.Count % 63) > 0) m++;
            for (int i = 0; i < m; i++)
            {
                n = i * 63;
                var handle = eventList.Skip(n).Take(Math.Min(eventList.Count, n + 63) - n).Select(x => (WaitHandle)x).ToArray();
                if (!WaitHandle.WaitAll(handle, timeout))
                {
                    success = false;
                    break;
                }
            }
            return success;
        }

        #region 方法

        /// <summary>
        /// 根据时间片追踪至当前时间片控件
        /// </summary>
        /// <param name="tpb"></param>
        private void GPSTaskBlock(ShapeBase tpb)
        {
            // A null block leaves the view unchanged.
            if (tpb == null) return;
            int X = tpb.InitLocation.X;
            int Y = tpb.InitLocation.Y;
            //根据X，Y追踪到当前块右侧
            if (hScrollBar1.Value <= X && chartContentPanel1.Width + hScrollBar1.Value >= X)
            {
            }
            else
            {
                hScrollBar1.Value = X > hScrollBar1.Maximum ? hScrollBar1.Maximum : X;
            }
            // The vertical check uses the block's bottom edge, so a partly hidden block also
            // causes a scroll.
            if (vScrollBar1.Value <= Y && vScrollBar1.Value + chartContentPanel1.Height >= (Y + tpb.Height))
            {
            }
            else
            {
                vScrollBar1.Value = Y > vScrollBar1.Maximum ? vScrollBar1.Maximum : Y;
            }
            // All three panels take the new offsets so that rows and dates stay aligned with the
            // chart.
            chartContentPanel1.RefreshByScroll(vScrollBar1.Value, hScrollBar1.Value, true);
            plDateCycle.RefreshByScroll(0, hScrollBar1.Value);
            plRowHeader.RefreshByScroll(vScrollBar1.Value, 0);
        }

        private Dictionary<PillarContainerRow, List<PillarContainerBlock>> GetPillarBlocks(double foId, double processTechTypeId, double? shopId, List<DateCycle> lstCycle)
        {
            var liner = GetPillarChartLiner(foId, processTechTypeId, shopId);
            if (liner == null) return new Dictionary<PillarContainerRow, List<PillarContainerBlock>>();
            List<PillarContainerBlock> blocks = new List<PillarContainerBlock>();
            foreach (var cycle in lstCycle)
            {
                // Same inclusive overlap test as GPSPillarContainer, repeated for each requested
                // cycle.
                var lst = liner.LstBlock.Where(x => x.Data.DateSection.To >= cycle.From && x.Data.DateSection.From <= cycle.To).ToList();
                blocks.AddRange(lst);
            }

            if (blocks.Count == 0) return new Dictionary<PillarContainerRow, List<PillarContainerBlock>>();
            // Distinct drops blocks that overlap more than one cycle, and grouping by parent row
            // gives the per-row lists that RefreshPillarContain queues.
            var blockDic = blocks.Distinct().GroupBy(x => x.Data.Parent).ToDictionary(p => p.Key, p => p.ToList());
            return blockDic;
        }

        /// <summary>
        /// 自适应滚动轴
        /// </summary>
        /// <param name="lstRowContent"></param>
        private void SelfAdaption(List<ChartLiner> lstRowContent)
        {
            if (lstRowContent == null || lstRowContent.Count == 0) return;
            // Width is the first row's block count times BlockWidth; height is the row count times
            // BlockHeight.
            var xWidth = lstRowContent.First().LstBlock.Count * ApSetting.BlockWidth;
            var yHeight = lstRowContent.Count * ApSetting.BlockHeight;

            vScrollBar1.SmallChange = ApSetting.BlockHeight;
            hScrollBar1.SmallChange = ApSetting.BlockWidth;
            // Each bar is shown only when the content is larger than the panel in that direction.
            hScrollBar1.Visible = xWidth > chartContentPanel1.Width;
            vScrollBar1.Visible = yHeight > chartContentPanel1.Height;
            //修改滚动轴不准确
            int minHeight = chartContentPanel1.Height;
            if (hScrollBar1.Visible) minHeight -= hScrollBar1.Height;
            // With a usable height of 681, BlockHeight 30 and a content height of 3000, row_mod_h
            // = 21 and Maximum = 3000 - 681 + 17 + 21 = 2357.
            int row_mod_h = minHeight % ApSetting.BlockHeight;  //行 y上面不够1个块，必须加上2个块
            if (vScrollBar1.Visible)
            {
                vScrollBar1.Maximum = yHeight - minHeight + hScrollBar1.Height + row_mod_h;
                vScrollBar1.LargeChange = ApSetting.BlockHeight;
            }
            else
            {
                vScrollBar1.Maximum = 0;
                vScrollBar1.Value = 0;
            }
            int minWidth = chartContentPanel1.Width;
            if (vScrollBar1.Visible) minWidth -= vScrollBar1.Width;
            // Built the same way as the vertical maximum, with the panel width reduced by the
            // vertical bar when that bar is visible.
            int col_mod_w = minWidth % ApSetting.BlockWidth;   //列 x左面不够1个块，必须加上2个块
            if (hScrollBar1.Visible)
            {
                hScrollBar1.Maximum = xWidth - minWidth + vScrollBar1.Width + col_mod_w;
                hScrollBar1.LargeChange = ApSetting.BlockWidth;
            }
            else
            {
                hScrollBar1.Maximum = 0;
                hScrollBar1.Value = 0;
            }
        }

        //窗体改变大小时自动刷新
        private void ChartContentPanel1_Resize(object sender, EventArgs e)
        {
            // A resize can change which bars are needed and their maximums, so the bars are
            // resized first and the panels then repaint at the current values.
            SelfAdaption(chartContentPanel1.LstLiner);
            plRowHeader.RefreshByScroll(vScrollBar1.Value, 0);
            chartContentPanel1.RefreshByScroll(vScrollBar1.Value, hScrollBar1.Value);
            plDateCycle.RefreshByScroll(0, hScrollBar1.Value);
        }

        #region 鼠标滚轮事件

        //鼠标滚轮上滚
        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // Events that do not change the position cause no repaint.
            if (e.OldValue == e.NewValue)
                return;
            int offSetY = e.NewValue;
            // Vertical scrolling moves only the chart and the row header; the date strip is
            // unchanged.
            chartContentPanel1.RefreshByScroll(offSetY, hScrollBar1.Value); //滚轮滚动就刷新
            plRowHeader.RefreshByScroll(offSetY);
        }

        //鼠标滚轮左滚
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.OldValue == e.NewValue)
                return;
            // Horizontal scrolling moves only the chart and the date strip.
            chartContentPanel1.RefreshByScroll(vScrollBar1.Value, e.NewValue);
            plDateCycle.RefreshByScroll(0, e.NewValue);
        }

        //鼠标按住拖动
        private void ChartContentPanel1_ScrollByManual(int offsetX, int offSetY)
        {
            // Drag offsets are doubled and subtracted, so dragging right by 10 pixels moves the
            // view left by 20. The result is clamped to 0..Maximum and forced to 0 when the bar is
            // hidden.
            int xPos = hScrollBar1.Value - offsetX * 2;
            if (xPos <= 0 || hScrollBar1.Visible == false)
                xPos = 0;
            xPos = (xPos < hScrollBar1.Maximum) ? xPos : hScrollBar1.Maximum;
            hScrollBar1.Value = xPos;
            int yPos = vScrollBar1.Value - offSetY * 2;
            if (yPos <= 0 || vScrollBar1.Visible == false)
                yPos = 0;
            yPos = yPos < vScrollBar1.Maximum ? yPos : vScrollBar1.Maximum;
            vScrollBar1.Value = yPos;

            //刷新文字
            plRowHeader.RefreshByScroll(vScrollBar1.Value);
            plDateCycle.RefreshByScroll(0, hScrollBar1.Value);
            chartContentPanel1.RefreshByScroll(vScrollBar1.Value, hScrollBar1.Value);
            this.Refresh();//brgin1.Invaildate四个方法合体
        }

        //鼠标滚轮上下滚动
        private void ChartContentPanel1_MouseWheel(object sender, MouseEventArgs e)
        {
            int offSetY = vScrollBar1.Value;
            // The offset is snapped to a row boundary and then moved one row per wheel notch of
            // 120. With Value 95 and BlockHeight 30 it snaps to 90; one notch up gives 60, one
            // notch down gives 120, and the result is clamped to Minimum..Maximum.
            offSetY = offSetY / ApSetting.BlockHeight * ApSetting.BlockHeight;
            offSetY -= e.Delta / 120 * ApSetting.BlockHeight;
            offSetY = offSetY < vScrollBar1.Maximum ? offSetY : vScrollBar1.Maximum;
            offSetY = offSetY > vScrollBar1.Minimum ? offSetY : vScrollBar1.Minimum;
            vScrollBar1.Value = offSetY;
            chartContentPanel1.RefreshByScroll(offSetY, hScrollBar1.Value);
            plRowHeader.RefreshByScroll(offSetY);
            this.Refresh();//brgin1.Invalidate三个方法合体
        }

        #endregion 鼠标滚轮事件

        #endregion 方法

        #region 其他的类的成员

        /// <summary>
        /// Container released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chartContentPanel1 = new PillarContentPanel();
            this.vScrollBar1 = new DevExpress.XtraEditors.VScrollBar();
            this.hScrollBar1 = new DevExpress.XtraEditors.HScrollBar();
            this.plDateCycle = new DateCyclePanel();
            this.plRowHeader = new TableHeader();
            this.plHeader = new TableHeader();

            this.panel2.SuspendLayout();
            this.chartContentPanel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.plRowHeader);
            this.panel2.Controls.Add(this.plHeader);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(130, 733);
            this.panel2.TabIndex = 17;

            // 
            // chartContentPanel1
            // 
            this.chartContentPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.chartContentPanel1.Controls.Add(this.vScrollBar1);
            this.chartContentPanel1.Controls.Add(this.hScrollBar1);
            this.chartContentPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartContentPanel1.Location = new System.Drawing.Point(130, 35);
            this.chartContentPanel1.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.chartContentPanel1.MouseMenuStrip = null;
            this.chartContentPanel1.Name = "chartContentPanel1";
            this.chartContentPanel1.Size = new System.Drawing.Size(905, 698);
            this.chartContentPanel1.TabIndex = 18;
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.Location = new System.Drawing.Point(888, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 681);
            this.vScrollBar1.TabIndex = 1;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            //
            //hScrollBar1
            //
            this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar1.Location = new System.Drawing.Point(0, 681);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(905, 17);
            this.hScrollBar1.TabIndex = 0;
            this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
            //
            //plDateCycle
            //
            this.plDateCycle.BackColor = System.Drawing.SystemColors.Control;
            this.plDateCycle.Dock = System.Windows.Forms.DockStyle.Top;
            this.plDateCycle.Location = new System.Drawing.Point(130, 0);
            this.plDateCycle.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.plDateCycle.MyToolTip = null;
            this.plDateCycle.Name = "plDateCycle";
            this.plDateCycle.Size = new System.Drawing.Size(905, 35);
            this.plDateCycle.TabIndex = 15;
            //
            //plRowHeader
            //
            this.plRowHeader.BackColor = System.Drawing.SystemColors.Control;
            this.plRowHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.plRowHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plRowHeader.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.plRowHeader.Location = new System.Drawing.Point(0, 35);
            this.plRowHeader.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.plRowHeader.Name = "plRowHeader";
            this.plRowHeader.Size = new System.Drawing.Size(130, 698);
            this.plRowHeader.StartExtrude = false;
            this.plRowHeader.TabIndex = 19;
            //
            //plHeader
            //
            this.plHeader.BackColor = System.Drawing.Color.Gray;
            this.plHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.plHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.plHeader.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.plHeader.Location = new System.Drawing.Point(0, 0);
            this.plHeader.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.plHeader.Name = "plHeader";
            this.plHeader.Size = new System.Drawing.Size(130, 35);
            this.plHeader.StartExtrude = false;
            this.plHeader.TabIndex = 18;

            // AP_Content
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chartContentPanel1);
            this.Controls.Add(this.plDateCycle);
            this.Controls.Add(this.panel2);
            this.Name = "AP_Content";
            this.Size = new System.Drawing.Size(1035, 733);


            this.panel2.ResumeLayout(false);
            this.chartContentPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion 其他的类的成员
    }
}
