/*
 * Describes one line of a fitting change: the new item, its unit, new serial number, quantity,
 * reason, time taken and install state. It is a child entity, tied to its FittingChange by a
 * non-nullable id registered as the parent reference. Two references to FittingChangeRecord split
 * the line between the record it writes to and the record of the fitting being replaced. View
 * properties read names, codes and times through these references and through Item, so they follow
 * the referenced rows instead of values kept on the line itself.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Fittings.Changes
{
    [Serializable, ChildEntity]
    [Label("配件更换信息")]
    public class FittingChangeDetail : DataEntity
    {
        /// <summary>
        /// Catalog type name for change reasons. Reason itself is stored as a plain string, and
        /// this class does not look the catalog up.
        /// </summary>
        public const string ChangeReasonCatalogType = "FITTING_CHANGE_REASON";
        #region Properties
        [Label("新物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FittingChangeDetail>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// Nullable id paired with ItemProperty below. The Item accessors use a registration built
        /// on this id property, so the id and the entity describe one referenced item.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<FittingChangeDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<FittingChangeDetail>.RegisterRefId<double>(e => e.UnitId);

        /// <summary>
        /// The line's own unit reference, held apart from the item's unit. UnitCode and
        /// ItemUnitName further down read Item.Unit, not this property, so the two can differ.
        /// </summary>
        public double? UnitId
        {
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        public static readonly RefEntityProperty<Unit> UnitProperty = P<FittingChangeDetail>.RegisterRef(e => e.Unit, UnitIdProperty);

        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        [Label("新序列号")]
        public static readonly Property<string> FittingNoProperty = P<FittingChangeDetail>.Register(e => e.FittingNo);

        public string FittingNo
        {
            get { return GetProperty(FittingNoProperty); }
            set { SetProperty(FittingNoProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal?> QtyProperty = P<FittingChangeDetail>.Register(e => e.Qty);

        /// <summary>
        /// Nullable, so a line can exist without a quantity, unlike UseTime.
        /// </summary>
        public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("更换原因")]
        public static readonly Property<string> ReasonProperty = P<FittingChangeDetail>.Register(e => e.Reason);

        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        [Label("更换用时(分钟)")]
        public static readonly Property<decimal> UseTimeProperty = P<FittingChangeDetail>.Register(e => e.UseTime);

        /// <summary>
        /// Minutes spent on the change, per its label. It is a non-nullable decimal, so it always
        /// holds a number.
        /// </summary>
        public decimal UseTime
        {
            get { return GetProperty(UseTimeProperty); }
            set { SetProperty(UseTimeProperty, value); }
        }

        [Label("是否安装")]
        public static readonly Property<State> StateProperty = P<FittingChangeDetail>.Register(e => e.State);

        /// <summary>
        /// Install flag, typed with the shared State type rather than a bool.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("更换记录")]
        public static readonly IRefIdProperty FittingChangeRecordIdProperty = P<FittingChangeDetail>.RegisterRefId<double>(e => e.FittingChangeRecordId);

        /// <summary>
        /// The change record this line belongs to. AccountName, EquipUnitCode and EquipUnitName are
        /// all read through it.
        /// </summary>
        public double? FittingChangeRecordId
        {
            get { return GetRefNullableId(FittingChangeRecordIdProperty); }
            set { SetRefNullableId(FittingChangeRecordIdProperty, value); }
        }

        public static readonly RefEntityProperty<FittingChangeRecord> FittingChangeRecordProperty = P<FittingChangeDetail>.RegisterRef(e => e.FittingChangeRecord, FittingChangeRecordIdProperty);

        public FittingChangeRecord FittingChangeRecord
        {
            get { return GetRefEntity(FittingChangeRecordProperty); }
            set { SetRefEntity(FittingChangeRecordProperty, value); }
        }

        [Label("原更换记录")]
        public static readonly IRefIdProperty OldFittingChangeRecordIdProperty = P<FittingChangeDetail>.RegisterRefId<double>(e => e.OldFittingChangeRecordId);

        /// <summary>
        /// Record of the fitting being replaced. OldFittingNo, InstallTime and RemoveTime come from
        /// it, so they describe the old fitting rather than the new one.
        /// </summary>
        public double? OldFittingChangeRecordId
        {
            get { return GetRefNullableId(OldFittingChangeRecordIdProperty); }
            set { SetRefNullableId(OldFittingChangeRecordIdProperty, value); }
        }

        public static readonly RefEntityProperty<FittingChangeRecord> OldFittingChangeRecordProperty = P<FittingChangeDetail>.RegisterRef(e => e.OldFittingChangeRecord, OldFittingChangeRecordIdProperty);

        public FittingChangeRecord OldFittingChangeRecord
        {
            get { return GetRefEntity(OldFittingChangeRecordProperty); }
            set { SetRefEntity(OldFittingChangeRecordProperty, value); }
        }

        [Label("配件更换")]
        public static readonly IRefIdProperty FittingChangeIdProperty = P<FittingChangeDetail>.RegisterRefId<double>(e => e.FittingChangeId, ReferenceType.Parent);

        /// <summary>
        /// Registered with ReferenceType.Parent and non-nullable, unlike every other id here. This
        /// is the link that makes the detail a child of one FittingChange.
        /// </summary>
        public double FittingChangeId
        {
            get { return GetRefId(FittingChangeIdProperty); }
            set { SetRefId(FittingChangeIdProperty, value); }
        }

        public static readonly RefEntityProperty<FittingChange> FittingChangeProperty = P<FittingChangeDetail>.RegisterRef(e => e.FittingChange, FittingChangeIdProperty);

        public FittingChange FittingChange
        {
            get { return GetRefEntity(FittingChangeProperty); }
            set { SetRefEntity(FittingChangeProperty, value); }
        }

        [Label("新物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FittingChangeDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("单位名称")]
        public static readonly Property<string> ItemUnitNameProperty = P<FittingChangeDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// Getter only, unlike the other view properties; the value follows Item.Unit.Name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }

        }

        [Label("单位")]
        public static readonly Property<string> UnitCodeProperty = P<FittingChangeDetail>.RegisterView(e => e.UnitCode, p => p.Item.Unit.Code);

        /// <summary>
        /// Code of the item's unit, not of the Unit reference held on this line.
        /// </summary>
        public string UnitCode
        {
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }

        [Label("设备台账")]
        public static readonly Property<string> AccountNameProperty = P<FittingChangeDetail>.RegisterView(e => e.AccountName, p => p.FittingChangeRecord.EquipAccount.Name);

        /// <summary>
        /// Reads two references deep: FittingChangeRecord first, then its EquipAccount.
        /// </summary>
        public string AccountName
        {
            get { return GetProperty(AccountNameProperty); }
            set { SetProperty(AccountNameProperty, value); }
        }

        [Label("单元编码")]
        public static readonly Property<string> EquipUnitCodeProperty = P<FittingChangeDetail>.RegisterView(e => e.EquipUnitCode, p => p.FittingChangeRecord.Unit.EquipUnit.Code);

        /// <summary>
        /// Reads three references deep: FittingChangeRecord, then its Unit, then that unit's
        /// EquipUnit.
        /// </summary>
        public string EquipUnitCode
        {
            get { return GetProperty(EquipUnitCodeProperty); }
            set { SetProperty(EquipUnitCodeProperty, value); }
        }

        [Label("单元名称")]
        public static readonly Property<string> EquipUnitNameProperty = P<FittingChangeDetail>.RegisterView(e => e.EquipUnitName, p => p.FittingChangeRecord.Unit.EquipUnit.Name);

        public string EquipUnitName
        {
            get { return GetProperty(EquipUnitNameProperty); }
            set { SetProperty(EquipUnitNameProperty, value); }
        }

        [Label("原序列号")]
        public static readonly Property<string> OldFittingNoProperty = P<FittingChangeDetail>.RegisterView(e => e.OldFittingNo, p => p.OldFittingChangeRecord.FittingNo);

        /// <summary>
        /// Serial number of the replaced fitting, taken from OldFittingChangeRecord, whereas
        /// FittingNo holds the new one.
        /// </summary>
        public string OldFittingNo
        {
            get { return GetProperty(OldFittingNoProperty); }
            set { SetProperty(OldFittingNoProperty, value); }
        }

        [Label("安装时间")]
        public static readonly Property<DateTime?> InstallTimeProperty = P<FittingChangeDetail>.RegisterView(e => e.InstallTime, p => p.OldFittingChangeRecord.InstallTime);

        /// <summary>
        /// Install and remove times both come from the old record, so together they show how long
        /// the replaced fitting was in service.
        /// </summary>
        public DateTime? InstallTime
        {
            get { return GetProperty(InstallTimeProperty); }
            set { SetProperty(InstallTimeProperty, value); }
        }

        [Label("拆卸时间")]
        public static readonly Property<DateTime?> RemoveTimeProperty = P<FittingChangeDetail>.RegisterView(e => e.RemoveTime, p => p.OldFittingChangeRecord.RemoveTime);

        public DateTime? RemoveTime
        {
            get { return GetProperty(RemoveTimeProperty); }
            set { SetProperty(RemoveTimeProperty, value); }
        }


        #endregion

    }
}
