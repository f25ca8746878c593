/*
 * Holds one row of a fitting replacement as a view model: the equipment account and account unit
 * it belongs to, the removed fitting's item code, name and serial, the replacement item reference
 * and its new serial, quantity, reason, times and durations. No value has a backing field. Each is
 * kept in a managed property registered on a static field and reached through
 * GetProperty/SetProperty or, for references, GetRefId/SetRefId and GetRefEntity/SetRefEntity.
 * Every reference is an id property plus an entity property bound to it. Display names for item,
 * unit, equipment and account unit are registered as views over paths through those references.
 * FittingChangeSimulation.LoadRelateInfo reads the account, unit, item and record ids and both
 * serial numbers from lists of these rows.
 */
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EMS.Fittings.Changes.ViewModels
{
    /// <summary>
    /// 配件更换明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配件更换信息")]
    public class FittingChangeDetailViewModel : ViewModel
    {
        /// <summary>
        /// 设备投入帐Id
        /// </summary>
        public double EquipAccountId { get { return (double)GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        /// <summary>
        /// 设备投入帐
        /// </summary>
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        /// <summary>
        /// This field must stay above EquipAccountProperty, because static initializers run in
        /// textual order and that registration takes this field as its argument.
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<FittingChangeDetailViewModel>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Unidirection);

        /// <summary>
        /// Binds the EquipAccount entity to the id property above, so both describe one link; the
        /// AccountName view further down reads Name through this reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<FittingChangeDetailViewModel>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        #region 更换原因

        /// <summary>
        /// 更换原因
        /// </summary>
        public string Reason
        {
            // The reason is kept in the managed-property store under the static ReasonProperty key
            // and is fetched through the base class.
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// 更换原因
        /// </summary>
        [Label("更换原因")]
        public static readonly Property<string> ReasonProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.Reason);

        #endregion

        #region 更换用时

        /// <summary>
        /// 更换用时
        /// </summary>
        public decimal UseTime
        {
            // A decimal count whose label gives minutes, so 7.5 means seven and a half minutes; it
            // is separate from the text field TimeLeng, which is labelled as usage duration.
            get { return GetProperty(UseTimeProperty); }
            set { SetProperty(UseTimeProperty, value); }
        }

        /// <summary>
        /// 更换用时
        /// </summary>
        [Label("更换用时(分钟)")]
        public static readonly Property<decimal> UseTimeProperty = P<FittingChangeDetailViewModel>.Register(e => e.UseTime);

        #endregion

        #region 序列号

        /// <summary>
        /// 序列号
        /// </summary>
        public string FittingNo
        {
            // Serial of the replacement fitting, labelled as the new serial; the removed fitting's
            // serial is held apart in OldFittingNo, and LoadRelateInfo looks up both.
            get { return GetProperty(FittingNoProperty); }
            set { SetProperty(FittingNoProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [Label("新序列号")]
        public static readonly Property<string> FittingNoProperty = P<FittingChangeDetailViewModel>.Register(e => e.FittingNo);

        #endregion

        #region 时长

        /// <summary>
        /// 时长
        /// </summary>
        public string TimeLeng
        {
            // Stored as a string rather than a number, so no arithmetic is done on it here.
            get { return GetProperty(TimeLengProperty); }
            set { SetProperty(TimeLengProperty, value); }
        }

        /// <summary>
        /// 时长
        /// </summary>
        [Label("使用时长")]
        public static readonly Property<string> TimeLengProperty = P<FittingChangeDetailViewModel>.Register(e => e.TimeLeng);

        #endregion

        #region 数量

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Quantity is a decimal here, so fractional amounts can be held.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<FittingChangeDetailViewModel>.Register(e => e.Qty);

        #endregion

        #region 配件更换记录 
        /// <summary>
        /// 配件更换记录Id
        /// </summary>
        [Label("更换记录")]
        public double FittingChangeRecordId { get { return (double)GetRefId(FittingChangeRecordIdProperty); } set { SetRefId(FittingChangeRecordIdProperty, value); } }

        /// <summary>
        /// 配件更换记录
        /// </summary>
        public FittingChangeRecord FittingChangeRecord { get { return GetRefEntity(FittingChangeRecordProperty); } set { SetRefEntity(FittingChangeRecordProperty, value); } }

        /// <summary>
        /// The same ordering rule as for the account reference applies: this field has to be
        /// initialized before FittingChangeRecordProperty, which is registered with it.
        /// </summary>
        [Label("更换记录")]
        public static readonly IRefIdProperty FittingChangeRecordIdProperty = P<FittingChangeDetailViewModel>.RegisterRefId(e => e.FittingChangeRecordId, ReferenceType.Unidirection);

        /// <summary>
        /// Links the change-record entity to its id; LoadRelateInfo treats an id of 0 as no earlier
        /// record and leaves it out before querying records.
        /// </summary>
        public static readonly RefEntityProperty<FittingChangeRecord> FittingChangeRecordProperty = P<FittingChangeDetailViewModel>.RegisterRef(e => e.FittingChangeRecord, FittingChangeRecordIdProperty);

        #endregion

        #region  物料

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // The stored reference id is cast to double; LoadRelateInfo treats ItemId 0 as no new
            // item and skips it when collecting item ids.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// Although the label says new item code, this property holds the item's id; the item's
        /// name is shown through the ItemName view.
        /// </summary>
        [Label("新物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FittingChangeDetailViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Unidirection);

        /// <summary>
        /// The Item reference is the start of the ItemName, UnitNameId and UnitName view paths.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FittingChangeDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);

        #endregion

        #region 序列号管理

        /// <summary>
        /// 序列号管理
        /// </summary>
        public bool? IsSerialNumber
        {
            // Declared as bool?, so null is a third state besides true and false.
            get { return GetProperty(IsSerialNumberProperty); }
            set { SetProperty(IsSerialNumberProperty, value); }
        }

        /// <summary>
        /// 序列号管理
        /// </summary>
        [Label("序列号管理")]
        public static readonly Property<bool?> IsSerialNumberProperty = P<FittingChangeDetailViewModel>.Register(e => e.IsSerialNumber);

        #endregion

        #region 是否安装

        /// <summary>
        /// 是否安装
        /// </summary>
        public Domain.State State
        {
            // The type is written as Domain.State, qualified to keep it apart from this property,
            // which is also named State.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否安装
        /// </summary>
        [Label("是否安装")]
        public static readonly Property<Domain.State> StateProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.State);

        #endregion

        #region 设备投入账单元
        /// <summary>
        /// 设备投入账单元Id
        /// </summary>
        public double EquipUnitId { get { return (double)GetRefId(EquipUnitIdProperty); } set { SetRefId(EquipUnitIdProperty, value); } }

        /// <summary>
        /// 设备投入账单元
        /// </summary>
        public EquipAccountUnit EquipUnit { get { return GetRefEntity(EquipUnitProperty); } set { SetRefEntity(EquipUnitProperty, value); } }

        /// <summary>
        /// Account-unit id; LoadRelateInfo pairs it with EquipAccountId as the key under which
        /// earlier change records are indexed.
        /// </summary>
        public static readonly IRefIdProperty EquipUnitIdProperty = P<FittingChangeDetailViewModel>.RegisterRefId(e => e.EquipUnitId, ReferenceType.Unidirection);

        /// <summary>
        /// Unlike Item and EquipAccount, this entity is not shown by its own name: EquipUnitName
        /// goes one reference further, to its EquipUnit.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccountUnit> EquipUnitProperty = P<FittingChangeDetailViewModel>.RegisterRef(e => e.EquipUnit, EquipUnitIdProperty);

        #endregion

        #region 旧 物料编码

        /// <summary>
        /// 旧物料编码
        /// </summary>
        public string OldItemCode
        {
            // The old item's code and name are plain text, not a reference to an Item, so no view
            // property is derived from them.
            get { return GetProperty(OldItemCodeProperty); }
            set { SetProperty(OldItemCodeProperty, value); }
        }

        /// <summary>
        /// 旧物料编码
        /// </summary>
        [Label("原物料编码")]
        public static readonly Property<string> OldItemCodeProperty = P<FittingChangeDetailViewModel>.Register(e => e.OldItemCode);

        #endregion

        #region 旧 物料名称

        /// <summary>
        /// 旧物料名称
        /// </summary>
        public string OldItemName
        {
            get { return GetProperty(OldItemNameProperty); }
            set { SetProperty(OldItemNameProperty, value); }
        }

        /// <summary>
        /// 旧物料名称
        /// </summary>
        [Label("原物料名称")]
        public static readonly Property<string> OldItemNameProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.OldItemName);

        #endregion

        #region 旧 序列号

        /// <summary>
        /// 旧序列号
        /// </summary>
        public string OldFittingNo
        {
            // Serial of the removed fitting; LoadRelateInfo collects the non-empty values of this
            // field to load the old fitting records.
            get { return GetProperty(OldFittingNoProperty); }
            set { SetProperty(OldFittingNoProperty, value); }
        }

        /// <summary>
        /// 旧序列号
        /// </summary>
        [Label("原序列号")]
        public static readonly Property<string> OldFittingNoProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.OldFittingNo);

        #endregion

        #region 安装时间

        /// <summary>
        /// 安装时间
        /// </summary>
        public DateTime? InstallTime
        {
            // Nullable, so a row can exist with no install time set; RemoveTime below is nullable
            // on its own as well.
            get { return GetProperty(InstallTimeProperty); }
            set { SetProperty(InstallTimeProperty, value); }
        }

        /// <summary>
        /// 安装时间
        /// </summary>
        [Label("安装时间")]
        public static readonly Property<DateTime?> InstallTimeProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.InstallTime);

        #endregion

        #region 拆卸时间

        /// <summary>
        /// 拆卸时间
        /// </summary>
        public DateTime? RemoveTime
        {
            // Holds the removal time as the counterpart of InstallTime; either one may be set
            // without the other.
            get { return GetProperty(RemoveTimeProperty); }
            set { SetProperty(RemoveTimeProperty, value); }
        }

        /// <summary>
        /// 拆卸时间
        /// </summary>
        [Label("拆卸时间")]
        public static readonly Property<DateTime?> RemoveTimeProperty =
            P<FittingChangeDetailViewModel>.Register(e => e.RemoveTime);

        #endregion

        #region 新物料名称

        /// <summary>
        /// View：物料名称
        /// </summary>
        [Label("新物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FittingChangeDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // The declaration order here does not matter, because the view is registered by the
            // path Item.Name and not by another static field; the setter still writes through
            // SetProperty.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        #endregion

        #region 单位Id

        /// <summary>
        /// View：单位Id
        /// </summary>
        [Label("单位Id")]
        public static readonly Property<double?> UnitNameIdProperty = P<FittingChangeDetailViewModel>.RegisterView(e => e.UnitNameId, p => p.Item.Unit.Id);

        /// <summary>
        /// 单位Id
        /// </summary>
        public double? UnitNameId
        {
            // Exposed as double? to match the type of the view property registered over
            // Item.Unit.Id.
            get { return GetProperty(UnitNameIdProperty); }
            set { SetProperty(UnitNameIdProperty, value); }
        }

        #endregion

        #region 单位

        /// <summary>
        /// View：单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<FittingChangeDetailViewModel>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // Read through the path Item.Unit.Name, so it shares the Item reference with
            // UnitNameId above.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        #endregion

        #region 设备名称

        /// <summary>
        /// View：设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> AccountNameProperty = P<FittingChangeDetailViewModel>.RegisterView(e => e.AccountName, p => p.EquipAccount.Name);

        /// <summary>
        /// 设备名称
        /// </summary>
        public string AccountName
        {
            // Registered as a view over EquipAccount.Name and not as a separately stored column.
            get { return GetProperty(AccountNameProperty); }
            set { SetProperty(AccountNameProperty, value); }
        }
        #endregion

        #region 单元名称

        /// <summary>
        /// View：单元名称
        /// </summary>
        [Label("单元名称")]
        public static readonly Property<string> EquipUnitNameProperty = P<FittingChangeDetailViewModel>.RegisterView(e => e.EquipUnitName, p => p.EquipUnit.EquipUnit.Name);

        /// <summary>
        /// 单元名称
        /// </summary>
        public string EquipUnitName
        {
            // The value is read two references deep: from the account unit to its EquipUnit, and
            // then to that unit's Name.
            get { return GetProperty(EquipUnitNameProperty); }
            set { SetProperty(EquipUnitNameProperty, value); }
        }
        #endregion
    }
}
