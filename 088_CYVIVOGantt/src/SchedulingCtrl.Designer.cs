namespace CYVIVO.Gantt
{
    partial class SchedulingCtrl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.calendarHeader = new CalendarHeader();
            this.schedulingCanvas = new APSchedulingCanvas();
            this.hScrollBar = new DevExpress.XtraEditors.HScrollBar();
            this.vScrollBar = new DevExpress.XtraEditors.VScrollBar();
            this.schedulingCanvas.SuspendLayout();
            this.SuspendLayout();
            // 
            // calendarHeader
            // 
            this.calendarHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(242)))), ((int)(((byte)(245)))));
            this.calendarHeader.CalPool = null;
            this.calendarHeader.DicValue = null;
            this.calendarHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.calendarHeader.Font = new System.Drawing.Font("宋体", 9F);
            this.calendarHeader.HScrollValue = 0;
            this.calendarHeader.Location = new System.Drawing.Point(0, 0);
            this.calendarHeader.Name = "calendarHeader";
            this.calendarHeader.Size = new System.Drawing.Size(917, 44);
            this.calendarHeader.TabIndex = 0;
            // 
            // schedulingCanvas
            // 
            this.schedulingCanvas.BackColor = System.Drawing.Color.Silver;
            this.schedulingCanvas.Controls.Add(this.hScrollBar);
            this.schedulingCanvas.Controls.Add(this.vScrollBar);
            this.schedulingCanvas.CurrentTaskBlock = null;
            this.schedulingCanvas.DateNow = new System.DateTime(((long)(0)));
            this.schedulingCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulingCanvas.DragDropStyle = ((DragDropStyle)(2));
            this.schedulingCanvas.IsFrameSection = false;
            this.schedulingCanvas.IsReadOnly = false;
            this.schedulingCanvas.Location = new System.Drawing.Point(0, 44);
            this.schedulingCanvas.LstAllConnector = null;
            this.schedulingCanvas.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.schedulingCanvas.Name = "schedulingCanvas";
            this.schedulingCanvas.Size = new System.Drawing.Size(917, 500);
            this.schedulingCanvas.TabIndex = 1;
            // 
            // hScrollBar
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.Location = new System.Drawing.Point(0, 483);
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new System.Drawing.Size(900, 17);
            this.hScrollBar.TabIndex = 1;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(900, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(17, 500);
            this.vScrollBar.TabIndex = 0;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // SchedulingCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.schedulingCanvas);
            this.Controls.Add(this.calendarHeader);
            this.Name = "SchedulingCtrl";
            this.Size = new System.Drawing.Size(917, 544);
            this.schedulingCanvas.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CalendarHeader calendarHeader;
        private APSchedulingCanvas schedulingCanvas;
        private DevExpress.XtraEditors.HScrollBar hScrollBar;
        private DevExpress.XtraEditors.VScrollBar vScrollBar;
    }
}
