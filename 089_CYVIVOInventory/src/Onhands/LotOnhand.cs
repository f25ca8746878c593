/*
 * Stores lot-level stock rows as a root entity whose values live in managed properties rather than
 * fields. LotOnhandConfig maps every property to table INV_LOT_ONHAND and widens the two
 * extension-property columns. The lot is held twice: as the LotId reference with its Lot
 * navigation, and as the LotCode string. Storer, project and task are plain strings. Besides
 * allotted, frozen and available quantities, each row carries charging state, which the
 * pending-charge query in ItemChargeViewModelEntityConfig filters on.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次库存：库位 + 物料 + 批次 + 货主/项目/任务 汇总（不分LPN）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批次库存")]
    [DisplayMember(nameof(LotOnhand.LotCode))]
    public class LotOnhand : BaseOnhand
    {
        #region Property

        /// <summary>
        /// The lot reference is stored as a double id, the same key type used for item and location
        /// ids in OnhandData and OnhandParam.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<LotOnhand>.RegisterRefId(e => e.LotId, ReferenceType.Normal);
        public double LotId
        {
            // The cast matches the double key type the reference was registered with.
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        /// <summary>
        /// Registered against LotIdProperty, so Lot and LotId are two views of the same reference
        /// key rather than two stored values.
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<LotOnhand>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Kept on the row alongside LotId and used as the display member; the pending-charge query
        /// reads Lot_Code from here, not from the joined Lot.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<LotOnhand>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Storer, project and task are strings with no reference property, unlike the lot.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<LotOnhand>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<LotOnhand>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<LotOnhand>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// LotOnhandConfig caps this column at 480 characters and the name column below at 2000.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<LotOnhand>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<LotOnhand>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Allotted, frozen and available quantities are independent decimals; nothing in this
        /// class keeps them in step with each other.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<LotOnhand>.Register(e => e.AllottedQty);
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        [Label("冻结数量")]
        public static readonly Property<decimal> FreezingQtyProperty = P<LotOnhand>.Register(e => e.FreezingQty);
        public decimal FreezingQty
        {
            get { return GetProperty(FreezingQtyProperty); }
            set { SetProperty(FreezingQtyProperty, value); }
        }

        /// <summary>
        /// Only rows with AvailableQty above zero appear in the pending-charge list, which shows
        /// this value as Qty.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<LotOnhand>.Register(e => e.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// Rows with IsCharging true are left out of the pending-charge list.
        /// </summary>
        [Label("正在充电")]
        public static readonly Property<bool> IsChargingProperty = P<LotOnhand>.Register(e => e.IsCharging);
        public bool IsCharging
        {
            get { return GetProperty(IsChargingProperty); }
            set { SetProperty(IsChargingProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row with no recorded charge keeps a null time, which the charge list
        /// shows as Last_Charge_Time.
        /// </summary>
        [Label("最近充电时间")]
        public static readonly Property<DateTime?> LastChargeTimeProperty = P<LotOnhand>.Register(e => e.LastChargeTime);
        public DateTime? LastChargeTime
        {
            get { return GetProperty(LastChargeTimeProperty); }
            set { SetProperty(LastChargeTimeProperty, value); }
        }
        #endregion
    }

    internal class LotOnhandConfig : EntityConfig<LotOnhand>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including the charging fields, is mapped first; the two
            // length settings then adjust columns that this mapping produced.
            Meta.MapTable("INV_LOT_ONHAND").MapAllProperties();
            Meta.Property(LotOnhand.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(LotOnhand.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}
