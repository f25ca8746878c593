/*
 * Sets out how the binding detail rows appear. ConfigView borrows TaskReportViewModel's
 * authorisation, attaches ReportResultColorBehaviors and declares five columns in a fixed order.
 * The behaviour adds two DevExpress format conditions to the grid's TableView, which colour only
 * the ReportResult cell according to the row's IsReportSuccess flag. The constant
 * CriticalComponentBindDetailListView is the view-group name that the scan screen's child list
 * refers to as a literal string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Wpf.MES;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Media;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 关重件绑定报工明细视图配置
    /// </summary>
    [View(typeof(CriticalComponentBindDetailViewModel))]
    class CriticalComponentBindDetailViewModelViewConfig : WPFViewConfig<CriticalComponentBindDetailViewModel>
    {
        /// <summary>
        /// 列表视图名称
        /// </summary>
        public const string CriticalComponentBindDetailListView = "CriticalComponentBindDetailListView";

        protected override void ConfigView()
        {
            // Rights for these rows are checked against TaskReportViewModel, not against a
            // separate permission of their own.
            View.AssignAuthorize<CriticalComponentBindDetailViewModel>(typeof(TaskReportViewModel));

            // 添加报工结果字体颜色行为（报工成功绿色，失败红色）
            View.AddBehavior(typeof(ReportResultColorBehaviors));

            // The properties are declared in this order: Index, ProductSn, ComponentTypeName,
            // ComponentSn, ReportResult. Index is the only one without Readonly. ComponentTypeId,
            // BarcodeId and IsReportSuccess are not declared, yet IsReportSuccess is still
            // referenced by the colour expressions.
            using (View.OrderProperties())
            {
                // 序号列
                View.Property(p => p.Index)
                    .Show(ShowInWhere.List | ShowInWhere.Detail)
                    .HasLabel("序号");

                // 产品SN（只读）
                View.Property(p => p.ProductSn)
                    .Show(ShowInWhere.List | ShowInWhere.Detail)
                    .Readonly()
                    .HasLabel("产品SN");

                // 关重件类型（只读，显示名称）
                View.Property(p => p.ComponentTypeName)
                    .Show(ShowInWhere.List | ShowInWhere.Detail)
                    .Readonly()
                    .HasLabel("关重件类型");

                // 关重件SN（只读）
                View.Property(p => p.ComponentSn)
                    .Show(ShowInWhere.List | ShowInWhere.Detail)
                    .Readonly()
                    .HasLabel("关重件SN");

                // 报工结果（只读，已通过行为设置颜色）
                View.Property(p => p.ReportResult)
                    .Show(ShowInWhere.List | ShowInWhere.Detail)
                    .Readonly()
                    .HasLabel("报工结果");
            }
        }
    }

    /// <summary>
    /// 报工结果字体颜色行为
    /// </summary>
    public class ReportResultColorBehaviors : ViewBehavior
    {
        protected override void OnAttach()
        {
            // Only list views are formatted. A detail view fails this type test and returns
            // without any colouring.
            if (!(View is ListLogicalView)) return;
            var lv = View as ListLogicalView;

            // lv.Control is cast directly, which throws if the control is not a GridControl. The
            // TableView step uses as, so a grid with some other view type simply returns here.
            var tableView = ((GridControl)lv.Control).View as TableView;
            if (tableView == null) return;

            // Green rule: it applies to the ReportResult cell only (ApplyToRow false) whenever
            // IsReportSuccess is true, whatever the text says.
            tableView.FormatConditions.Add(new FormatCondition()
            {
                FieldName = "ReportResult",
                ValueRule = DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule.Expression,
                Expression = "[IsReportSuccess] == True",
                ApplyToRow = false,
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format()
                {
                    Foreground = System.Windows.Media.Brushes.Green
                }
            });

            // Red rule: it also requires ReportResult to be non-null and non-empty. For example,
            // false with "" gets no colour, while false with any message turns red. The two rules
            // never match the same row, because one needs true and the other needs false.
            tableView.FormatConditions.Add(new FormatCondition()
            {
                FieldName = "ReportResult",
                ValueRule = DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule.Expression,
                Expression = "[IsReportSuccess] == False And [ReportResult] is not null And [ReportResult] != ''",
                ApplyToRow = false,
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format()
                {
                    Foreground = System.Windows.Media.Brushes.Red
                }
            });
        }
    }
}
