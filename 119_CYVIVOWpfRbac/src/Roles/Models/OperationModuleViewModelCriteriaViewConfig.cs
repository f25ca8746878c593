/*
 * Sets up the query form for OperationModuleViewModelCriteria with a single filter field.
 */
using DevExpress.Mvvm.UI.Interactivity;
using CYVIVO.Wpf.Rbac.Roles.Models;
using System.Linq;
using CYVIVO.Utilities;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;
using CYVIVO.AutoUI;
using DevExpress.Xpf.Grid;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    internal class OperationModuleViewModelCriteriaViewConfig : WPFViewConfig<OperationModuleViewModelCriteria>
    {
        /// <summary>
        /// 配置查询视图。
        /// </summary>
        protected override void ConfigView()
        {
            // Name is the only criterion, labelled 名称 and shown in every place that
            // ShowInWhere.All covers.
            View.Property(p => p.Name).HasLabel("名称").Show(ShowInWhere.All);
        }
    }
}
