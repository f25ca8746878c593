/*
 * Code-behind for a WPF user control that builds a list of equipment and fault phenomenon pairs on
 * an AndonNewManageViewModel. The constructor fills two combo boxes with enum labels. The select
 * handler takes the equipment chosen in one list box and opens a paged fault phenomenon selector
 * through EquipRepairBillController. It appends the chosen pair unless that pair is already
 * listed, and the remove handler deletes the pair selected in the second list box. Both handlers
 * require the DataContext to be an AndonNewManageViewModel and call RefreshSelListLayout after
 * changing SelectedEquipAccountList.
 */
namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    using CYVIVO.Domain.Validation;
    using CYVIVO.EMS.Faults;
    using CYVIVO.EventMessages.MES.Andons;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Wpf.MES.Controls;
    using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
    using CYVIVO.Wpf.MES.WIP;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// AndonNewManageForm.xaml 的交互逻辑
    /// </summary>
    public partial class AndonNewManageForm : UserControl
    {
        public AndonNewManageForm()
        {
            this.InitializeComponent();

            // The combo boxes hold ToLabel strings, not the enum values, so their selected items
            // are label text.
            this.faultTypecbx.ItemsSource = Enum.GetValues(typeof(CYVIVO.EventMessages.MES.Andons.FaultType)).Cast<CYVIVO.EventMessages.MES.Andons.FaultType>().Select(p => p.ToLabel());
            this.yesNocbx.ItemsSource = Enum.GetValues(typeof(CYVIVO.YesNo)).Cast<CYVIVO.YesNo>().Select(p => p.ToLabel());
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as AndonNewManageViewModel;
            // Raised when the DataContext is missing or of another type, so neither handler works
            // before the view model is attached.
            if (uiModel == null) { throw new ValidationException("数据异常，请重新打开页面。".L10N()); }

            if (this.lbxEquip.SelectedItem != null)
            {
                var selectedEquip = this.lbxEquip.SelectedItem as Equipments.EquipAccounts.EquipAccount;
                if (selectedEquip != null)
                {
                    // Both query lambdas capture this one object and read KeyWord only when they
                    // run, so whatever keyword it holds at that moment is used by the unpaged and
                    // the paged query alike.
                    var selparams = new KeyWordData();

                    // Cleared first so the selector gets null as its current value instead of the
                    // phenomenon picked on an earlier click.
                    uiModel.EquipFaultPhen = null;
                    uiModel.EquipFaultPhen = DataEntitySelector.SelectOperation<EquipFaultPhen>(
                        uiModel.EquipFaultPhen,
                        "选择故障现象".L10N(),
                        false,
                        () => AppRuntime.Service.Resolve<EquipRepairBillController>().GetEquipFaultMsgByFaEquipType(selectedEquip.Id, selparams.KeyWord, null),
                        pagingInfo => AppRuntime.Service.Resolve<EquipRepairBillController>().GetEquipFaultMsgByFaEquipType(selectedEquip.Id, selparams.KeyWord, pagingInfo),
                        selparams,
                        CYVIVO.EMS.Faults.EquipFaultPhen.NameProperty);

                    // Nothing is added unless the selector returned a phenomenon.
                    if (uiModel.EquipFaultPhen != null)
                    {
                        uiModel.SelectedEquipAccountList.ForEach(item =>
                        {
                            // A pair counts as a duplicate only when both Ids match. For example,
                            // equipment 5 with phenomenon 12 already listed throws here, but
                            // equipment 5 with phenomenon 13 is added. The throw comes before Add,
                            // so the list stays unchanged, though uiModel.EquipFaultPhen keeps the
                            // new pick.
                            if (item.EquipmentId == selectedEquip.Id && item.EquipFaultPhenId == uiModel.EquipFaultPhen?.Id)
                            {
                                throw new ValidationException("已存在相同设备故障现象".L10N());
                            }
                        });

                        var selEquipFaultPhenViewModel = new SelEquipFaultPhenViewModel();
                        selEquipFaultPhenViewModel.EquipmentId = selectedEquip.Id;
                        selEquipFaultPhenViewModel.EquipmentCode = selectedEquip.Code;
                        selEquipFaultPhenViewModel.EquipmentName = selectedEquip.Name;
                        selEquipFaultPhenViewModel.EquipFaultPhenId = uiModel.EquipFaultPhen.Id;
                        selEquipFaultPhenViewModel.EquipFaultPhenCode = uiModel.EquipFaultPhen.Code;
                        selEquipFaultPhenViewModel.EquipFaultPhenName = uiModel.EquipFaultPhen.Name;

                        uiModel.SelectedEquipAccountList.Add(selEquipFaultPhenViewModel);
                        uiModel.RefreshSelListLayout();
                    }
                }
            }
        }

        private void btnRemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as AndonNewManageViewModel;
            if (uiModel == null) { throw new ValidationException("数据异常，请重新打开页面。".L10N()); }

            if (this.lbxSelectedEquip.SelectedItem != null)
            {
                var selEquipFaultPhenViewModel = this.lbxSelectedEquip.SelectedItem as SelEquipFaultPhenViewModel;
                if (selEquipFaultPhenViewModel != null)
                {
                    // Removes the instance selected in the list box, not the first item with equal
                    // values.
                    uiModel.SelectedEquipAccountList.Remove(selEquipFaultPhenViewModel);
                    uiModel.RefreshSelListLayout();
                }
            }

        }
        #region 工作站
        /// <summary>
        /// Builds a Workstation from the given process types with the current identity as employee,
        /// then passes it to the workstation selector with null as the second argument.
        /// </summary>
        public virtual void InitWorkstation(params Tech.Processs.ProcessType[] processTypes)
        {
            var ws = new Workstation();

            ws.ProcessTypes.AddRange(processTypes);
            ws.EmployeeId = AppRuntime.IdentityId;
            ProdNoteWorkstationSelector.SelectOperation(ws, null);
        }

        #endregion 工作站

    }
}
