/*
 * Builds three layouts for MarkSnInspectionSnViewModel: a plain list, a read-only detail form and
 * an extended SnListView group. ConfigView enables inline editing with default behaviours and
 * declares SnListView. It then delegates to ConfigSnListView only when that group is being
 * configured. Every layout bases its rights on both TaskReportViewModel and InspectionViewModel.
 */
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.MetaModel.View;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Wpf.Common;
using CYVIVO.Barcodes;
using CYVIVO.Security;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Windows.Markup;
using System.Windows.Markup.Primitives;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 标记序列号SN检验明细表视图配置
    /// </summary>
    [View(typeof(MarkSnInspectionSnViewModel))]
    class MarkSnInspectionSnViewModelViewConfig : WPFViewConfig<MarkSnInspectionSnViewModel>
    {
        #region 视图
        /// <summary>
        /// 序列号视图
        /// </summary>
        public const string SnListView = "SnListView";
        #endregion

        protected override void ConfigView()
        {
            // 明细列表
            View.InlineEdit().EnableEditing().UseDefaultBehaviors().DeclareExtendViewGroup(SnListView);

            // The SnListView layout is built only here. The ordinary list and detail groups are
            // handled by ConfigListView and ConfigDetailsView.
            if (ViewGroup == SnListView)
            {
                ConfigSnListView();
            }
        }


        protected override void ConfigListView()
        {
            View.AssignAuthorize<MarkSnInspectionSnViewModel>(typeof(TaskReportViewModel), typeof(InspectionViewModel));

            // Three properties are declared for the plain list and no ordering scope is used,
            // unlike the SnListView layout.
            View.Property(p => p.Sn);
            View.Property(p => p.LinkSn);
            View.Property(p => p.InspectionResult);
        }

        protected override void ConfigDetailsView()
        {
            View.AssignAuthorize<MarkSnInspectionSnViewModel>(typeof(TaskReportViewModel), typeof(InspectionViewModel));

            // Four columns with three colSpan 1 fields leave the fourth cell of the row empty.
            View.HasDetailColumnsCount(4);
            View.ClearCommands();

            // 序列号
            View.Property(p => p.Sn)
                .ShowInDetail(colSpan: 1)
                .Readonly();

            var barCode = View.Property(p => p.LinkSn)
                .ShowInDetail(colSpan: 1)
                .Readonly();

            // LinkSn also gets list display added here; it is the only property in this form
            // configured for both places.
            barCode.Show(ShowInWhere.List| ShowInWhere.Detail);

            // 检验结果
            View.Property(p => p.InspectionResult)
                .ShowInDetail(colSpan: 1)
                .Readonly();
        }

        protected void ConfigSnListView()
        {
            View.AssignAuthorize<MarkSnInspectionSnViewModel>(typeof(TaskReportViewModel), typeof(InspectionViewModel));
            View.ClearCommands();
            // Child lists are laid out horizontally, so the standard detail grid appears beside
            // the serial rows instead of below them.
            View.UseChildrenAsHorizontal(true);
            // Only edit and delete list commands remain after clearing, and there is no add
            // command.
            View.UseCommands(WPFCommandNames.ListEdit, WPFCommandNames.ListDelete);

            // 配置明细
            using (View.OrderProperties())
            {
                View.Property(p => p.Sn).Show().Readonly();
                // LinkSn is the only editable column in this group, since Sn and InspectionResult
                // are read-only; ListEdit therefore edits only the linked serial.
                View.Property(p => p.LinkSn).Show();
                View.Property(p => p.InspectionResult).Show().Readonly();
                // Child standard details use the ordinary ViewGroupNames.ListView layout of
                // MarkSnStandardDetailViewModel.
                View.ChildrenProperty(p => p.MarkSnStandardDetailViewModelList).UseViewGroup(ViewGroupNames.ListView).Show();
            }
        }
    }
}
