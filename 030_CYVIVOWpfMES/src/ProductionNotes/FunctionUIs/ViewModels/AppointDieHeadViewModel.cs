/*
 * Lets the operator pick a die head from the equipment of the notice's machine. The constructor
 * stores the work card model and loads the candidates, and SelDieHead holds the choice.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 指定模头：通知单机台下的设备为可选模头
    /// </summary>
    [Serializable, RootEntity]
    public class AppointDieHeadViewModel : ReturnPreviousViewModel
    {
        public AppointDieHeadViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
            // This is the same machine lookup as the andon screen. Any missing link in
            // vm?.SilkWOProdNote?.ProductionNote yields a null MachineId argument.
            this.DieHeads = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipsByMachine(vm?.SilkWOProdNote?.ProductionNote?.MachineId);
        }

        [Label("模头")]
        public static readonly Property<EntityList<EquipAccount>> DieHeadsProperty = P<AppointDieHeadViewModel>.Register(e => e.DieHeads);
        public EntityList<EquipAccount> DieHeads
        {
            get { return GetProperty(DieHeadsProperty); }
            set { SetProperty(DieHeadsProperty, value); }
        }

        /// <summary>
        /// Unset until the operator chooses. Nothing in this class checks that the choice is one of
        /// DieHeads.
        /// </summary>
        [Label("选中的模头")]
        public static readonly Property<EquipAccount> SelDieHeadProperty = P<AppointDieHeadViewModel>.Register(e => e.SelDieHead);
        public EquipAccount SelDieHead
        {
            get { return GetProperty(SelDieHeadProperty); }
            set { SetProperty(SelDieHeadProperty, value); }
        }
    }
}
