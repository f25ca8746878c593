/*
 * Carries the filter values for searching equipment accounts and delegates the search to
 * EquipController. The filters sit on the object as registered properties: text filters for code,
 * name, type, model code and model name; optional workshop and process references; an optional
 * account state, cycle type and calibration flag; and a creation date range. Fetch resolves the
 * controller and hands it this object, so whatever GetEquipAccountsByCriteria reads from these
 * fields decides the result.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ComponentModel;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;

using CYVIVO.Services;
using CYVIVO.EMS.Projects;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("设备台账查询实体")]
    public class EquipAccountCriteria : Criteria
    {
        /// <summary>
        /// 设备台账编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<EquipAccountCriteria>.Register(e => e.Code);
        /// <summary>
        /// Free text, passed to the controller as entered along with the other filters.
        /// </summary>
        public string Code { get { return this.GetProperty(CodeProperty); } set { this.SetProperty(CodeProperty, value); } }

        /// <summary>
        /// 设备台账名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<EquipAccountCriteria>.Register(e => e.Name);
        public string Name { get { return this.GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }

        /// <summary>
        /// 关联车间主键
        /// </summary>
        public static readonly IRefIdProperty WorkShopIdProperty = P<EquipAccountCriteria>.RegisterRefId(e => e.WorkShopId, ReferenceType.Reference);
        /// <summary>
        /// Read through GetRefNullableId, so leaving the workshop unset gives null rather than a
        /// key; WorkShop below resolves from this id.
        /// </summary>
        public double? WorkShopId { get { return GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<EquipAccountCriteria>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }

        /// <summary>
        /// 关联工序主键
        /// </summary>
        public static readonly IRefIdProperty ProcessIdProperty = P<EquipAccountCriteria>.RegisterRefId(e => e.ProcessId, ReferenceType.Reference);
        /// <summary>
        /// Same nullable pattern as WorkShopId, so the process filter can also stay empty.
        /// </summary>
        public double? ProcessId { get { return GetRefNullableId(ProcessIdProperty); } set { SetRefNullableId(ProcessIdProperty, value); } }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<EquipAccountCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process { get { return GetRefEntity(ProcessProperty); } set { SetRefEntity(ProcessProperty, value); } }

        /// <summary>
        /// 设备类型
        /// </summary>
        [Label("设备类型")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipAccountCriteria>.Register(e => e.TypeCategory);
        /// <summary>
        /// A string filter, unlike the enum-typed State and CycleType further down.
        /// </summary>
        public string TypeCategory { get { return this.GetProperty(TypeCategoryProperty); } set { this.SetProperty(TypeCategoryProperty, value); } }

        /// <summary>
        /// 型号编码
        /// </summary>
        [Label("型号编码")]
        public static readonly Property<string> ModelCodeProperty = P<EquipAccountCriteria>.Register(e => e.ModelCode);
        public string ModelCode { get { return this.GetProperty(ModelCodeProperty); } set { this.SetProperty(ModelCodeProperty, value); } }

        /// <summary>
        /// 型号名称
        /// </summary>
        [Label("型号名称")]
        public static readonly Property<string> ModelNameProperty = P<EquipAccountCriteria>.Register(e => e.ModelName);
        public string ModelName { get { return this.GetProperty(ModelNameProperty); } set { this.SetProperty(ModelNameProperty, value); } }

        /// <summary>
        /// 台账状态
        /// </summary>
        [Label("台账状态")]
        public static readonly Property<AccountState?> StateProperty = P<EquipAccountCriteria>.Register(e => e.State);
        /// <summary>
        /// AccountState? instead of AccountState, so the filter can carry no state at all.
        /// </summary>
        public AccountState? State { get { return this.GetProperty(StateProperty); } set { this.SetProperty(StateProperty, value); } }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<EquipAccountCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// A single DateRange value rather than separate from and to properties.
        /// </summary>
        public DateRange CreateDate { get { return this.GetProperty(CreateDateProperty); } set { this.SetProperty(CreateDateProperty, value); } }

        /// <summary>
        /// 保养周期
        /// </summary>
        [Label("保养周期")]
        public static readonly Property<CycleType?> CycleTypeProperty = P<EquipAccountCriteria>.Register(e => e.CycleType);
        /// <summary>
        /// Nullable like State, so the cycle filter can be left unset; the calibration project's
        /// own CycleType view is non-nullable.
        /// </summary>
        public CycleType? CycleType { get { return this.GetProperty(CycleTypeProperty); } set { this.SetProperty(CycleTypeProperty, value); } }

        /// <summary>
        /// 是否检验设备
        /// </summary>
        [Label("是否检验设备")]
        public static readonly Property<bool?> IsCalibrationEquipProperty = P<EquipAccountCriteria>.Register(e => e.IsCalibrationEquip);
        /// <summary>
        /// bool? gives three states: true, false, or null for not set.
        /// </summary>
        public bool? IsCalibrationEquip { get { return this.GetProperty(IsCalibrationEquipProperty); } set { this.SetProperty(IsCalibrationEquipProperty, value); } }

        /// <summary>
        /// The whole criteria object is the only input, so every filter above reaches the query
        /// only through this call.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves EquipController from AppRuntime.Service on each call and returns its list
            // unchanged; no filtering happens in this class.
            return AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCriteria(this);
        }
    }
}
