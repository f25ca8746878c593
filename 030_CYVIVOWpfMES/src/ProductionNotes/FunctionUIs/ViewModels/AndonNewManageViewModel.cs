/*
 * Backs the andon screen opened from a work card. The constructor stores the card model as
 * DataContext and loads the equipment of the note's machine through EquipAccountController. The
 * operator picks a fault phenomenon (EquipFaultPhen) and builds up equipment/phenomenon pairs in
 * SelectedEquipAccountList. That list is a plain List, so its edits become visible only after
 * RefreshSelListLayout.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EMS.Faults;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 安灯管理：列出通知单机台的设备，为设备选择故障现象
    /// </summary>
    [Serializable, RootEntity]
    public class AndonNewManageViewModel : ReturnPreviousViewModel
    {
        public AndonNewManageViewModel(BaseProcessViewModel vm)
        {
            // Setting DataContext also takes the note's process as this screen's Process, when the
            // chain to it is present.
            this.DataContext = vm;
            // Initialised before anything can read it, so adding to it and refreshing it never
            // start from null.
            this.SelectedEquipAccountList = new List<SelEquipFaultPhenViewModel>();
            // If vm, its SilkWOProdNote or its ProductionNote is null, the null-conditional chain
            // passes a null MachineId to GetEquipsByMachine.
            this.EquipAccountList = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipsByMachine(vm?.SilkWOProdNote?.ProductionNote?.MachineId);
        }

        [Label("机台设备")]
        public static readonly Property<EntityList<EquipAccount>> EquipAccountListProperty = P<AndonNewManageViewModel>.Register(e => e.EquipAccountList);
        public EntityList<EquipAccount> EquipAccountList
        {
            get { return GetProperty(EquipAccountListProperty); }
            set { SetProperty(EquipAccountListProperty, value); }
        }

        [Label("故障现象")]
        public static readonly Property<EquipFaultPhen> EquipFaultPhenProperty = P<AndonNewManageViewModel>.Register(e => e.EquipFaultPhen);
        public EquipFaultPhen EquipFaultPhen
        {
            get { return GetProperty(EquipFaultPhenProperty); }
            set { SetProperty(EquipFaultPhenProperty, value); }
        }

        [Label("已选设备故障现象")]
        public static readonly Property<List<SelEquipFaultPhenViewModel>> SelectedEquipAccountListProperty = P<AndonNewManageViewModel>.Register(e => e.SelectedEquipAccountList);
        public List<SelEquipFaultPhenViewModel> SelectedEquipAccountList
        {
            get { return GetProperty(SelectedEquipAccountListProperty); }
            set { SetProperty(SelectedEquipAccountListProperty, value); }
        }

        /// <summary>
        /// The list is a plain List, so a new instance is set for the bound list box to show the change.
        /// </summary>
        public void RefreshSelListLayout()
        {
            // Shallow copy of the same items into a new list, so the bound list box receives a new
            // reference. A null list would make the List constructor throw.
            this.SelectedEquipAccountList = new List<SelEquipFaultPhenViewModel>(this.SelectedEquipAccountList);
        }
    }
}
