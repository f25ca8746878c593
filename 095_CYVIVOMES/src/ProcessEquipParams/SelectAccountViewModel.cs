/*
 * Serializable root entity for picking an equipment account, displayed by Code and keyed by a
 * string Id. SelectAccountViewModelEntityConfig fills both Id and Code from the account code and
 * adds the code of the account's equipment model.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipAccounts;
using System;

namespace CYVIVO.MES.ProcessEquipParams
{
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    public class SelectAccountViewModel : Entity<string>
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<SelectAccountViewModel>.Register(e => e.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty((CYVIVO.ManagedProperty.IManagedProperty)CodeProperty, (object)value); }
        }

        /// <summary>
        /// 设备型号编码
        /// </summary>
        [Label("设备型号编码")]
        public static readonly Property<string> EquipModelCodeProperty = P<SelectAccountViewModel>.Register(e => e.EquipModelCode);
        /// <summary>
        /// 设备型号编码
        /// </summary>
        public string EquipModelCode
        {
            // Null for accounts without an equipment model, because the view reaches the model
            // through a left join.
            get { return GetProperty(EquipModelCodeProperty); }
            set { this.SetProperty((CYVIVO.ManagedProperty.IManagedProperty)EquipModelCodeProperty, (object)value); }
        }
    }
}
