using System.Collections.Generic;
using System.Drawing;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.Gantt.Shape;

namespace CYVIVO.Gantt
{
    partial class GanttControl
    {
        private System.ComponentModel.IContainer components = null;

        private SchedulingCanvas schedulingCanvas;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private CalendarHeader calendarHeader;
        private Header header;
        private DevExpress.XtraEditors.HScrollBar hScrollBar;
        private DevExpress.XtraEditors.VScrollBar vScrollBar;
        private LinerHeader linerHeader;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.Utils.ToolTipController toolTipController;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanttControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.linerHeader = new LinerHeader();
            this.header = new Header();
            this.hScrollBar = new DevExpress.XtraEditors.HScrollBar();
            this.vScrollBar = new DevExpress.XtraEditors.VScrollBar();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.schedulingCanvas = new SchedulingCanvas();
            this.calendarHeader = new CalendarHeader();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(175, 783);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel2.Controls.Add(this.linerHeader);
            this.panel2.Controls.Add(this.header);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(2, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(130, 553);
            this.panel2.TabIndex = 0;
            // 
            // linerHeader
            // 
            this.linerHeader.BackColor = System.Drawing.SystemColors.Control;
            this.linerHeader.DicFacilityRect = ((Dictionary<Facility, Rectangle>)(resources.GetObject("linerHeader.DicFacilityRect")));
            this.linerHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linerHeader.Location = new System.Drawing.Point(0, 50);
            this.linerHeader.Name = "linerHeader";
            this.linerHeader.Size = new System.Drawing.Size(130, 503);
            this.linerHeader.StartExtrude = false;
            this.linerHeader.TabIndex = 1;
            // 
            // header
            // 
            this.header.BackColor = System.Drawing.SystemColors.Control;
            this.header.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.header.Dock = System.Windows.Forms.DockStyle.Top;
            this.header.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.header.Location = new System.Drawing.Point(0, 0);
            this.header.Name = "header";
            this.header.Size = new System.Drawing.Size(130, 50);
            this.header.StartExtrude = false;
            this.header.TabIndex = 0;
            // 
            // hScrollBar
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.LargeChange = 1;
            this.hScrollBar.Location = new System.Drawing.Point(132, 538);
            this.hScrollBar.Maximum = 7200;
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.ScrollBarAutoSize = true;
            this.hScrollBar.Size = new System.Drawing.Size(742, 17);
            this.hScrollBar.SmallChange = 24;
            this.hScrollBar.TabIndex = 0;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.LargeChange = 1;
            this.vScrollBar.Location = new System.Drawing.Point(874, 52);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.ScrollBarAutoSize = true;
            this.vScrollBar.Size = new System.Drawing.Size(17, 503);
            this.vScrollBar.TabIndex = 1;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 2000;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.schedulingCanvas);
            this.panelControl1.Controls.Add(this.hScrollBar);
            this.panelControl1.Controls.Add(this.vScrollBar);
            this.panelControl1.Controls.Add(this.calendarHeader);
            this.panelControl1.Controls.Add(this.panel2);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(893, 557);
            this.panelControl1.TabIndex = 0;
            // 
            // schedulingCanvas
            // 
            this.schedulingCanvas.BackColor = System.Drawing.SystemColors.ControlLight;
            this.schedulingCanvas.CurrentTaskBlock = null;
            this.schedulingCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulingCanvas.DragDropStyle = DragDropStyle.DragDrop;
            this.schedulingCanvas.IsFrameSection = false;
            this.schedulingCanvas.IsReadOnly = false;
            this.schedulingCanvas.Location = new System.Drawing.Point(132, 52);
            this.schedulingCanvas.LstAllConnector = null;
            this.schedulingCanvas.MouseDownPoint = new System.Drawing.Point(0, 0);
            this.schedulingCanvas.Name = "schedulingCanvas";
            this.schedulingCanvas.Size = new System.Drawing.Size(742, 486);
            this.schedulingCanvas.TabIndex = 2;
            this.schedulingCanvas.TaskConnectors = null;
            // 
            // calendarHeader
            // 
            this.calendarHeader.BackColor = System.Drawing.Color.FromArgb(239, 242, 245);
            this.calendarHeader.DicValue = null;
            this.calendarHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.calendarHeader.Font = new System.Drawing.Font("宋体", 9.5F);
            this.calendarHeader.HScrollValue = 0;
            this.calendarHeader.Location = new System.Drawing.Point(132, 2);
            this.calendarHeader.Name = "calendarHeader";
            this.calendarHeader.CalPool = null;
            this.calendarHeader.Size = new System.Drawing.Size(759, 50);
            this.calendarHeader.TabIndex = 1;
            // 
            // toolTipController
            // 
            this.toolTipController.AllowHtmlText = true;
            this.toolTipController.Appearance.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.toolTipController.Appearance.Options.UseFont = true;
            this.toolTipController.AppearanceTitle.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold);
            this.toolTipController.AppearanceTitle.ForeColor = System.Drawing.Color.Black;
            this.toolTipController.AppearanceTitle.Options.UseFont = true;
            this.toolTipController.AppearanceTitle.Options.UseForeColor = true;
            this.toolTipController.Rounded = true;
            this.toolTipController.ShowBeak = true;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.TopCenter;
            this.toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // GanttControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.Name = "GanttControl";
            this.Size = new System.Drawing.Size(893, 557);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
