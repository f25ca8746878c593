/*
 * One fitting replacement recorded against a repair. It holds the new item and its serial number,
 * the quantity, and three required strings that locate the part as unit, unit component and
 * component part. It also stores a usage-duration text, the minutes the swap took, a reason value,
 * an optional link to the earlier fitting change record and a master link to the owning Repair.
 * NewItemCode is a view property registered over NewItem.Code. The config maps every property to
 * EMS_REPAIR_REPLACE and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 配件更换信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配件更换信息")]
    public class RepairFittingReplace : DataEntity
    {
        /// <summary>
        /// 更换原因
        /// </summary>
        public const string Catalog_ReplaceReason = "EMS_REPAIR_REPLACE_REASON";

        #region 持久化字段
        /// <summary>
        /// 是否安装
        /// </summary>
        [Label("是否安装")]
        public static readonly Property<State> IsInstallProperty = P<RepairFittingReplace>.Register(e => e.IsInstall);
        /// <summary>
        /// 是否安装
        /// </summary>
        public State IsInstall
        {
            // The type is State rather than bool, so the value set comes from that enum type.
            get { return this.GetProperty(IsInstallProperty); }
            set { this.SetProperty(IsInstallProperty, value); }
        }
        /// <summary>
        /// 新物料
        /// </summary>
        [Label("新物料")]
        public static readonly IRefIdProperty NewItemIdProperty = P<RepairFittingReplace>.RegisterRefId<double>(e => e.NewItemId);
        /// <summary>
        /// 新物料
        /// </summary>
        public static readonly RefEntityProperty<Item> NewItemProperty = P<RepairFittingReplace>.RegisterRef(e => e.NewItem, NewItemIdProperty);
        /// <summary>
        /// 新物料
        /// </summary>
        public double? NewItemId
        {
            // It is nullable, so a replacement can be saved before a new item is selected. The
            // cast matches the double key registered above.
            get { return (double?)base.GetRefNullableId(NewItemIdProperty); }
            set { base.SetRefNullableId(NewItemIdProperty, value); }
        }
        /// <summary>
        /// 新物料
        /// </summary>
        public Item NewItem
        {
            // This reads through NewItemProperty, which is registered on NewItemIdProperty, so it
            // and NewItemId describe one reference.
            get { return base.GetRefEntity<Item>(NewItemProperty); }
            set { base.SetRefEntity(NewItemProperty, value); }
        }
        /// <summary>
        /// 新配件号
        /// </summary>
        [Label("新配件号")]
        public static readonly Property<string> NewSerialNumberProperty = P<RepairFittingReplace>.Register(e => e.NewSerialNumber);
        /// <summary>
        /// 新配件号
        /// </summary>
        public string NewSerialNumber
        {
            // This is free text for the new part's own number, separate from the item reference.
            get { return this.GetProperty(NewSerialNumberProperty); }
            set { this.SetProperty(NewSerialNumberProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal?> NewQtyProperty = P<RepairFittingReplace>.Register(e => e.NewQty);
        /// <summary>
        /// 数量
        /// </summary>
        public virtual decimal? NewQty
        {
            // This is a nullable decimal, so it stays null until a quantity is entered. Fractional
            // quantities fit the type.
            get { return this.GetProperty(NewQtyProperty); }
            set { this.SetProperty(NewQtyProperty, value); }
        }
        /// <summary>
        /// 单元
        /// </summary>
        [Label("单元")]
        [Required]
        public static readonly Property<string> EquipUnitProperty = P<RepairFittingReplace>.Register(e => e.EquipUnit);
        /// <summary>
        /// 单元
        /// </summary>
        public string EquipUnit
        {
            // This is the first of three Required strings, so validation rejects a record that
            // leaves it empty.
            get { return this.GetProperty(EquipUnitProperty); }
            set { this.SetProperty(EquipUnitProperty, value); }
        }
        /// <summary>
        /// 单元构成
        /// </summary>
        [Label("单元构成")]
        [Required]
        public static readonly Property<string> EquipUnitCompProperty = P<RepairFittingReplace>.Register(e => e.EquipUnitComp);
        /// <summary>
        /// 单元构成
        /// </summary>
        public string EquipUnitComp
        {
            // The second Required level is the component inside EquipUnit.
            get { return this.GetProperty(EquipUnitCompProperty); }
            set { this.SetProperty(EquipUnitCompProperty, value); }
        }
        /// <summary>
        /// 构成单元配件
        /// </summary>
        [Label("构成单元配件")]
        [Required]
        public static readonly Property<string> UnitCompAttachProperty = P<RepairFittingReplace>.Register(e => e.UnitCompAttach);
        /// <summary>
        /// 构成单元配件
        /// </summary>
        public string UnitCompAttach
        {
            // The third Required level is the part within EquipUnitComp, which completes the unit,
            // component, part path.
            get { return this.GetProperty(UnitCompAttachProperty); }
            set { this.SetProperty(UnitCompAttachProperty, value); }
        }
        /// <summary>
        /// 使用时长(年月天)
        /// </summary>
        [Label("使用时长(X年X月X天)")]
        public static readonly Property<string> UseTimeFormatProperty = P<RepairFittingReplace>.Register(e => e.UseTimeFormat);
        /// <summary>
        /// 使用时长(年月天)
        /// </summary>
        public virtual string UseTimeFormat
        {
            // This holds the duration as formatted text per its label, for example "1年2月3天". It is
            // not a number, so it cannot be summed or compared directly.
            get { return this.GetProperty(UseTimeFormatProperty); }
            set { this.SetProperty(UseTimeFormatProperty, value); }
        }
        /// <summary>
        /// 更换用时(分钟)
        /// </summary>
        [Label("更换用时(分钟)")]
        public static readonly Property<decimal> RepalceTakeTimeProperty = P<RepairFittingReplace>.Register(e => e.RepalceTakeTime);
        /// <summary>
        /// 更换用时(分钟)
        /// </summary>
        public decimal RepalceTakeTime
        {
            // This is a non-nullable decimal of minutes, unlike the nullable NewQty.
            get { return this.GetProperty(RepalceTakeTimeProperty); }
            set { this.SetProperty(RepalceTakeTimeProperty, value); }
        }
        /// <summary>
        /// 更换原因
        /// </summary>
        [Label("更换原因(EMS_REPAIR_REPLACE_REASON)")]
        public static readonly Property<string> ReplaceReasonProperty = P<RepairFittingReplace>.Register(e => e.ReplaceReason);
        /// <summary>
        /// 更换原因
        /// </summary>
        public string ReplaceReason
        {
            // Its label names the same key as Catalog_ReplaceReason, which ties the allowed values
            // to that catalog.
            get { return this.GetProperty(ReplaceReasonProperty); }
            set { this.SetProperty(ReplaceReasonProperty, value); }
        }
        /// <summary>
        /// 原更换记录 FittingChangeRecord
        /// </summary>
        [Label("原更换记录")]
        public static readonly IRefIdProperty OldKnifeChangeRecordIdProperty = P<RepairFittingReplace>.RegisterRefId<double>(e => e.OldKnifeChangeRecordId);
        /// <summary>
        /// 原更换记录 FittingChangeRecord
        /// </summary>
        public static readonly RefEntityProperty<FittingChangeRecord> OldKnifeChangeRecordProperty = P<RepairFittingReplace>.RegisterRef(e => e.OldKnifeChangeRecord, OldKnifeChangeRecordIdProperty);
        /// <summary>
        /// 原更换记录 FittingChangeRecord
        /// </summary>
        public double? OldKnifeChangeRecordId
        {
            // This is nullable because a replacement need not point back to an earlier
            // FittingChangeRecord.
            get { return (double?)base.GetRefNullableId(OldKnifeChangeRecordIdProperty); }
            set { base.SetRefNullableId(OldKnifeChangeRecordIdProperty, value); }
        }
        /// <summary>
        /// 原更换记录 FittingChangeRecord
        /// </summary>
        public FittingChangeRecord OldKnifeChangeRecord
        {
            // It resolves through OldKnifeChangeRecordProperty, which is bound to the id property
            // above.
            get { return base.GetRefEntity<FittingChangeRecord>(OldKnifeChangeRecordProperty); }
            set { base.SetRefEntity(OldKnifeChangeRecordProperty, value); }
        }
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        [Label("所属维修申请单 Repair")]
        public static readonly IRefIdProperty RepairIdProperty = P<RepairFittingReplace>.RegisterRefId<double>(e => e.RepairId, ReferenceType.Master);
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty = P<RepairFittingReplace>.RegisterRef(e => e.Repair, RepairIdProperty);
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public double RepairId
        {
            // It is read with GetRefId, not GetRefNullableId, and cast to a plain double. Its
            // registration uses ReferenceType.Master, which makes the Repair the owner of this
            // record.
            get { return (double)base.GetRefId(RepairIdProperty); }
            set { base.SetRefId(RepairIdProperty, value); }
        }
        /// <summary>
        /// 所属维修申请单 Repair
        /// </summary>
        public Repair Repair
        {
            // This is the owning Repair entity, read through RepairProperty, which is registered
            // on RepairIdProperty.
            get { return base.GetRefEntity<Repair>(RepairProperty); }
            set { base.SetRefEntity(RepairProperty, value); }
        }
        /// <summary>
        /// 新物料编码
        /// </summary>
        public static readonly Property<string> NewItemCodeProperty = P<RepairFittingReplace>.RegisterView(e => e.NewItemCode, p => p.NewItem.Code);
        /// <summary>
        /// 新物料编码
        /// </summary>
        public string NewItemCode
        {
            // The value is registered as a view over NewItem.Code, so it follows whatever item
            // NewItem points at.
            get { return this.GetProperty(NewItemCodeProperty); }
            set { this.SetProperty(NewItemCodeProperty, value); }
        }
        #endregion
    }

    internal class RepairFittingReplaceConfig : EntityConfig<RepairFittingReplace>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property of the entity, including the
            // required location strings, onto this table.
            Meta.MapTable("EMS_REPAIR_REPLACE").MapAllProperties();
            // Enables phantom handling for replacement records, the same as for Repair and
            // RepairLog.
            Meta.EnablePhantoms();
        }
    }
}
