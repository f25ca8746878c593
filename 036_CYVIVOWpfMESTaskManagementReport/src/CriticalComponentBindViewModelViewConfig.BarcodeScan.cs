/*
 * Lays out the scan screen for CriticalComponentBindViewModel as a four-column detail form. The
 * top row shows the work order, current process and product code and name, all read-only. Below
 * come full-width rows: a barcode editor for the product SN, a read-only prompt naming the
 * component type to scan next, a barcode editor for the component SN, and a read-only tips line.
 * Last comes the DetailList child grid. The child grid uses the view group
 * "CriticalComponentBindDetailListView", which matches the constant declared in the detail row
 * view config, so those rows get that config's columns and colouring.
 */
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using CYVIVO.Common.Stocks;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Items.Wpf;
using CYVIVO.ESOP.Wpf;
using CYVIVO.Customer;
using CYVIVO.Customer.Wpf;
using CYVIVO.Common.Wpf;
using CYVIVO.Contracts;
using CYVIVO.Contracts.Wpf;
using CYVIVO.MES.Wpf.Lots;
using CYVIVO.MES.Repairs;
using CYVIVO.Wpf.Common;
using CYVIVO.MES.Repairs.Wpf;
using CYVIVO.MES.Wpf.Tasking;
using CYVIVO.Barcodes;
using CYVIVO.Barcodes.Wpf;
using CYVIVO.MES.Equipments;
using CYVIVO.MES.Equipments.Wpf;
using CYVIVO.MES.Wpf.Tasking.GSF;
using CYVIVO.Security;
using CYVIVO.Common.SMT;
using CYVIVO.MES.Wpf;
using System.Windows;
using DevExpress.Xpf.Editors;
using CYVIVO.Wpf.Editors;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Core.Serialization;
using System.Windows.Markup;
using DevExpress.Xpf.Grid.Hierarchy;
using DevExpress.Xpf.Core.Native;
using System.Windows.Markup.Primitives;
using CYVIVO.Common.Auth;
using CYVIVO.Common.UserSettings;
using CYVIVO.Wpf.Util;
using System.Windows.Controls;
using CYVIVO.Wpf.Main;
using CYVIVO.MES.Wpf.Equipments;
using CYVIVO.Wpf.MES;
using CYVIVO.MES.MESInterface.Wpf;
using CYVIVO.Wpf.ItemSQL.Models;
using CYVIVO.Wpf.ItemSQL;
using CYVIVO.Common.Models;
using System.Runtime.CompilerServices;
using CYVIVO.Barcodes.Api;
using Stimulsoft.Report.Dictionary;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 关重件绑定(报工)视图配置
    /// </summary>
    [View(typeof(CriticalComponentBindViewModel))]
    class CriticalComponentBindViewModelViewConfig : WPFViewConfig<CriticalComponentBindViewModel>
    {
        /// <summary>
        /// 明细视图名称
        /// </summary>
        public const string DetailsView = "DetailsView";

        /// <summary>
        /// Outside the details view only authorisation is set; all of the layout lives in
        /// ConfigDetailsView.
        /// </summary>
        protected override void ConfigView()
        {
            View.AssignAuthorize<CriticalComponentBindViewModel>(typeof(TaskReportViewModel));
        }

        protected override void ConfigDetailsView()
        {
            // Authorisation is assigned again here, so the details view is also bound to
            // TaskReportViewModel's rights.
            View.AssignAuthorize<CriticalComponentBindViewModel>(typeof(TaskReportViewModel));

            // With four columns, the four colSpan 1 fields fill one row. Each colSpan 4 field then
            // takes a full row, and col: 0 makes the two scan inputs start at the first column.
            View.HasDetailColumnsCount<CriticalComponentBindViewModel>(4);
            // Default commands are removed, so the form offers no toolbar actions; input comes
            // through the two barcode fields.
            View.ClearCommands();

            // 工单号
            View.Property(p => p.WorkOrder.No)
                .ShowInDetail(colSpan: 1)
                .Readonly()
                .HasLabel("工单号");

            // 当前工序
            View.Property(p => p.Process.Name)
                .ShowInDetail(colSpan: 1)
                .Readonly()
                .HasLabel("当前工序");

            // 产品编码
            View.Property(p => p.Item.Code)
                .ShowInDetail(colSpan: 1)
                .Readonly()
                .HasLabel("产品编码");

            // 产品名称
            View.Property(p => p.Item.Name)
                .ShowInDetail(colSpan: 1)
                .Readonly()
                .HasLabel("产品名称");

            // 扫描产品SN输入框
            View.Property(p => p.ProductSnBarcode)
                .UseBarcodeEditor()
                .ShowInDetail(col: 0d, colSpan: 4)
                .HasLabel("扫描产品SN");

            // 当前需扫描类型（只读提示）
            View.Property(p => p.CurrentComponentTypeName)
                .ShowInDetail(colSpan: 4)
                .Readonly()
                .HasLabel("→ 当前需扫描");

            // 扫描关重件SN输入框
            View.Property(p => p.ComponentSnBarcode)
                .UseBarcodeEditor()
                .ShowInDetail(col: 0d, colSpan: 4)
                .HasLabel("扫描关重件SN");

            // 提示信息
            View.Property(p => p.Tips)
                .ShowInDetail(colSpan: 4)
                .Readonly()
                .HasLabel("提示");

            // 子表：绑定明细列表
            View.ChildrenProperty(p => p.DetailList)
                .UseViewGroup("CriticalComponentBindDetailListView")
                .Show(ChildShowInWhere.List | ChildShowInWhere.DetialView);
        }
    }
}
