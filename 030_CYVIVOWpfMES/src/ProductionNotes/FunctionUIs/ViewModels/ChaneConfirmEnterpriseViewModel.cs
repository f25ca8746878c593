/*
 * A one-field popup model: the confirming department as a ConfirmEnterpriseEnum, with a view
 * config that places that single property in the details view.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 首件确认：切换确认部门的弹出界面
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择部门")]
    public class ChaneConfirmEnterpriseViewModel : ViewModel
    {
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum> ConfirmEnterpriseProperty = P<ChaneConfirmEnterpriseViewModel>.Register(e => e.ConfirmEnterprise);
        public ConfirmEnterpriseEnum ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
            set { SetProperty(ConfirmEnterpriseProperty, value); }
        }
    }

    /// <summary>
    /// ConfigDetailsView lists only ConfirmEnterprise for the popup's details view.
    /// </summary>
    public class ChaneConfirmEnterpriseViewModelViewConfig : WPFViewConfig<ChaneConfirmEnterpriseViewModel>
    {
        protected override void ConfigDetailsView()
        {
            View.Property(p => p.ConfirmEnterprise);
        }
    }
}
