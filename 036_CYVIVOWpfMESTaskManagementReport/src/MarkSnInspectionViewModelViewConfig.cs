/*
 * Lays out the inspection screen as a four-column detail form with read-only work order, process
 * and product fields, a three-column barcode editor, the ReqRelevanceSn switch, and the
 * scanned-row list drawn with the "SnListView" view group.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Wpf.Editors;

    class MarkSnInspectionViewModelViewConfig : WPFViewConfig<MarkSnInspectionViewModel>
    {
        protected override void ConfigView()
        {
            // Permissions for both views are taken from TaskReportViewModel.
            this.View.AssignAuthorize(typeof(TaskReportViewModel));
        }

        protected override void ConfigDetailsView()
        {
            this.View.AssignAuthorize(typeof(TaskReportViewModel));
            this.View.HasDetailColumnsCount(4);
            // With clearAll set, the detail view offers no commands; the screen is driven by
            // scanning.
            this.View.ClearCommands(clearAll: true);

            this.View.Property(p => p.WorkOrder.No).ShowInDetail(columnSpan: 1).Readonly().HasLabel("工单号");
            this.View.Property(p => p.Process.Name).ShowInDetail(columnSpan: 1).Readonly().HasLabel("当前工序");
            this.View.Property(p => p.Item.Code).ShowInDetail(columnSpan: 1).Readonly().HasLabel("当前产品编号");
            this.View.Property(p => p.Item.Name).ShowInDetail(columnSpan: 1).Readonly().HasLabel("当前产品名称");
            this.View.Property(p => p.Barcode).UseBarcodeEditor().ShowInDetail(columnSpan: 3, rowSpan: 0).HasLabel("请扫描序列号");
            this.View.Property(p => p.ReqRelevanceSn).ShowInDetail(columnSpan: 1).HasLabel("关联序列号必填");
            this.View.ChildrenProperty(p => p.MarkSnInspectionSnViewModelList).UseViewGroup("SnListView").Show();
        }


    }
}
