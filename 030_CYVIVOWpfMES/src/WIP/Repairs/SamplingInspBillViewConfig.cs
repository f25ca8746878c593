/*
 * Configures how SamplingInspBill entities appear in selection popups. It runs the base selection
 * setup and then adds the No property.
 */
namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    using System.Linq.Expressions;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.TaskManagement.Repairs;
    using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
    using CYVIVO.MetaModel.View;
    using CYVIVO.ObjectModel;
    using CYVIVO.PQC.SamplingInspBills;
    using CYVIVO.Services;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Util;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Wpf.Common.Catalogs;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.Editors;

    /// <summary>
    /// 样品检查记录配置
    /// </summary>
    [CompiledPropertyDeclarer]
    class SamplingInspBillViewConfig : WPFViewConfig<SamplingInspBill>
    {
        /// <summary>
        /// 选择弹出框的属性显示时的视角设置。
        /// </summary>
        protected override void ConfigSelectionView()
        {
            base.ConfigSelectionView();
            // This runs after the base call, so No is added to whatever the base selection view
            // already sets up.
            View.Property(p => p.No);
        }
    } 
}
