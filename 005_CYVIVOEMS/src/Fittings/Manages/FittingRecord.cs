/*
 * Models one operation log entry for a fitting and maps it to the EMS_FITTING_RECORD table. Each
 * entry names a fitting through FittingManageId. It may also point at an equipment account and at
 * one of its units. It carries a free-text step, a nullable time and a remark. The view properties
 * at the end read names and codes through those references, so their values depend on the matching
 * reference being set. FittingRecordConfig supplies the table mapping the entity is persisted
 * with.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.Packages;

namespace CYVIVO.EMS.Fittings.Manages
{
    /// <summary>
    /// 元数据配置
    /// </summary>
    internal class FittingRecordConfig : EntityConfig<FittingRecord>
    {
        protected override void ConfigMeta()
        {
            // All registered properties are mapped to columns in one call rather than column by
            // column.
            Meta.MapTable("EMS_FITTING_RECORD").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 配件操作日志
    /// </summary>
    [Serializable, RootEntity, Label("配件操作日志")]
    public class FittingRecord : DataEntity
    {
        /// <summary>
        /// 设备台账外键
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<FittingRecord>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.CascadeRtoL);
        /// <summary>
        /// Nullable, so a log entry can exist without an equipment account. It is registered as
        /// ReferenceType.CascadeRtoL, unlike the Normal references elsewhere on this entity.
        /// </summary>
        public double? EquipAccountId
        {
            get { return this.GetRefNullableId(EquipAccountIdProperty); }
            set { this.SetRefNullableId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备台账引用
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<FittingRecord>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return this.GetRefEntity(EquipAccountProperty); }
            set { this.SetRefEntity(EquipAccountProperty, value); }
        }
        /// <summary>
        /// 单元编号外键
        /// </summary>
        [Label("单元组成")]
        public static readonly IRefIdProperty UnitIdProperty = P<FittingRecord>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Normal);
        /// <summary>
        /// Optional like the account id. The unit code and unit name view properties go through
        /// Unit, so they depend on this id being set.
        /// </summary>
        public double? UnitId
        {
            get { return this.GetRefNullableId(UnitIdProperty); }
            set { this.SetRefNullableId(UnitIdProperty, value); }
        }

        /// <summary>
        /// 单元编号引用
        /// </summary>
        public static readonly RefEntityProperty<EquipAccountUnit> UnitProperty = P<FittingRecord>.RegisterRef<EquipAccountUnit>(e => e.Unit, UnitIdProperty);
        public EquipAccountUnit Unit
        {
            get { return this.GetRefEntity(UnitProperty); }
            set { this.SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 操作步骤
        /// </summary>
        [Label("操作步骤")]
        public static readonly Property<string> ActionStepProperty = P<FittingRecord>.Register<string>(e => e.ActionStep);
        public string ActionStep
        {
            get { return this.GetProperty(ActionStepProperty); }
            set { this.SetProperty(ActionStepProperty, value); }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        [Label("操作时间")]
        public static readonly Property<DateTime?> ActionTimeProperty = P<FittingRecord>.Register<DateTime?>(e => e.ActionTime);
        /// <summary>
        /// Nullable, so a record can be saved without an operation time.
        /// </summary>
        public DateTime? ActionTime
        {
            get { return this.GetProperty(ActionTimeProperty); }
            set { this.SetProperty(ActionTimeProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<FittingRecord>.Register<string>(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }


        #region 配件ID
        /// <summary>
        /// 序列号外键
        /// </summary>
        [Label("序列号")]
        public static readonly IRefIdProperty FittingManageIdProperty = P<FittingRecord>.RegisterRefId<double>(e => e.FittingManageId, ReferenceType.Normal);
        /// <summary>
        /// Unlike the other ids this one is non-nullable. The getter casts the stored id straight
        /// to double, so the fitting reference is treated as required.
        /// </summary>
        public double FittingManageId
        {
            get { return (double)this.GetRefId(FittingManageIdProperty); }
            set { this.SetRefId(FittingManageIdProperty, value); }
        }

        /// <summary>
        /// 序列号引用
        /// </summary>
        public static readonly RefEntityProperty<FittingManage> FittingManageProperty = P<FittingRecord>.RegisterRef<FittingManage>(e => e.FittingManage, FittingManageIdProperty);
        /// <summary>
        /// Linked to FittingManageIdProperty at registration, so the entity and the id describe the
        /// same fitting.
        /// </summary>
        public FittingManage FittingManage
        {
            get { return this.GetRefEntity(FittingManageProperty); }
            set { this.SetRefEntity(FittingManageProperty, value); }
        }
        #endregion

        #region 视图
        /// <summary>
        /// 设备台账
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> AccountNameProperty = P<FittingRecord>.RegisterView<string>(e => e.AccountName, p => p.EquipAccount.Name);
        /// <summary>
        /// View property whose value comes from the path EquipAccount.Name, so it has a value only
        /// when the account reference is set.
        /// </summary>
        public string AccountName { get { return GetProperty(AccountNameProperty); } set { SetProperty(AccountNameProperty, value); } }
        /// <summary>
        /// 单元编码
        /// </summary>
        [Label("单元编码")]
        public static readonly Property<string> EquipUnitCodeProperty = P<FittingRecord>.RegisterView<string>(e => e.EquipUnitCode, p => p.Unit.EquipUnit.Code);
        /// <summary>
        /// The path takes two hops, Unit and then EquipUnit, before reading Code. Both links must
        /// be present for a value.
        /// </summary>
        public string EquipUnitCode { get { return GetProperty(EquipUnitCodeProperty); } set { SetProperty(EquipUnitCodeProperty, value); } }
        /// <summary>
        /// 单元名称
        /// </summary>
        [Label("单元名称")]
        public static readonly Property<string> EquipUnitNameProperty = P<FittingRecord>.RegisterView<string>(e => e.EquipUnitName, p => p.Unit.EquipUnit.Name);
        /// <summary>
        /// Follows the same Unit then EquipUnit path as the unit code, but reads the unit's Name.
        /// </summary>
        public string EquipUnitName { get { return GetProperty(EquipUnitNameProperty); } set { SetProperty(EquipUnitNameProperty, value); } }



        #endregion
    }

}
