/*
 * A header strip that shows one row of labelled date blocks. InitUI builds the row from the given
 * date cycles or, when given null, from daily cycles between today and two months on; the
 * constructor calls it that way. OnPaint adds a dark gray line along the bottom edge.
 */
using System.Collections.Generic;

namespace CYVIVO.Gantt
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using CYVIVO.Resources;
    using CYVIVO.APS.Common.AdvancePlans;

    public class DateCyclePanel : Canvas
    {
        public DateCyclePanel()
            : base()
        {
            InitUI(null);
        }

        #region --UI Class

        public ToolTip MyToolTip { get; set; }

        #endregion

        /// <summary> 时间开始日期 </summary>
        private DateTime DateFrom { get; set; }
        /// <summary> 时间终止时间 </summary>
        private DateTime DateTo { get; set; }
        
        #region --Paint / Resize
        
        /// <summary>
        /// Paint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            Pen pen2 = new Pen(Color.DarkGray);

            // Height - 1 is the lowest pixel row inside the control, so the line stays visible.
            graphics.DrawLine(pen2, 0, this.Height - 1, this.Width, this.Height - 1);
        }
        
        #endregion
        
        /// <summary>
        /// 初始化面板
        /// </summary>
        public void InitUI(List<DateCycle> sections)
        {
            this.LstLiner.Clear();

            // Both bounds are reset on every call, even when sections are supplied. AddMonths
            // clamps to month end, so a call on 31 December gives 28 or 29 February.
            DateFrom = DateTime.Now.Date;
            DateTo = DateTime.Now.AddMonths(2).Date;

            //创建标题头
            this.Height = 35;

            //获取Block单位宽度
            var DateBlockW = ApSetting.BlockWidth;

            // An empty list is not replaced and yields a row with no blocks.
            if (sections == null)
                sections = DateCycle.CreateSections(DateFrom, DateTo, DateCycleType.天);

            ChartLiner tmpLiner = new ChartLiner(new System.Drawing.Point(0, 0));
            foreach (var item in sections)
            {
                // Every block gets the same width and the panel's 35-pixel height, and
                // item.ToString() supplies its label.
                tmpLiner.AddBlock(new LabelBlock(DateBlockW, this.Height, SystemColors.Control, item.ToString(), null));
            }
            //添加横向标题栏
            this.InitChartLiner(new List<ChartLiner>() { tmpLiner });
            
        }
    }
}
