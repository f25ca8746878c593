/*
 * Describes one line of a cost-center return: the item, its extended property value and packing
 * unit, planned and actual quantities, the receiving storage location, the cost center, an SAP
 * voucher, a line state and a collect time. Stored values are registered properties read and
 * written through the base entity's GetProperty/SetProperty, or through reference id and entity
 * pairs. Item name, specification, property value name and warehouse are read-only views resolved
 * through related entities or the parent header. A separate internal config binds the line to the
 * table COST_CENTER_RETURN_DTL.
 */
using System;
using CYVIVO.Items;

using CYVIVO.Warehouses;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


using CYVIVO.Packages.Packages;

using CYVIVO.WMS.Receipt.CostCenterReturns.Enums;



namespace CYVIVO.WMS.Receipt.CostCenterReturns
{
    /// <summary>
    /// 成本中心退料明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("成本中心退料明细")]
    public class CostCenterReturnDtl : DataEntity
    {

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        [Required]
        public static readonly Property<CostCenterReturnDtlState> CostCenterReturnDtlStateProperty = P<CostCenterReturnDtl>.Register(e => e.CostCenterReturnDtlState);
        public CostCenterReturnDtlState CostCenterReturnDtlState
        {
            get { return GetProperty(CostCenterReturnDtlStateProperty); }
            set { SetProperty(CostCenterReturnDtlStateProperty, value); }
        }

        /// <summary>
        /// Not marked required, so a line can be saved without a voucher, unlike the state, item,
        /// planned quantity, location and cost center.
        /// </summary>
        [Label("SAP凭证")]
        public static readonly Property<string> SapVoucherProperty = P<CostCenterReturnDtl>.Register(e => e.SapVoucher);
        public string SapVoucher
        {
            get { return GetProperty(SapVoucherProperty); }
            set { SetProperty(SapVoucherProperty, value); }
        }

        /// <summary>
        /// The item reference is registered with ReferenceType.Code, unlike the other references
        /// here, which use the default type or Parent. ItemId is a plain double, not a nullable
        /// one.
        /// </summary>
        [Label("物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.ItemId, referenceType: ReferenceType.Code);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        [Label("物料")]
        public static readonly RefEntityProperty<Item> ItemProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CostCenterReturnDtl>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Has no setter because RegisterView defines the value as p.Item.Name; it follows the item
        /// referenced by ItemId.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }


        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CostCenterReturnDtl>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Same view pattern as ItemName, taken from Item.SpecificationModel, so it is also
        /// read-only.
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// The item's extended property value, which is optional because, unlike the item, it
        /// carries no Required attribute.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly IRefIdProperty ItemPropertyValueIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.ItemPropertyValueId);
        public double ItemPropertyValueId
        {
            get { return GetRefId(ItemPropertyValueIdProperty); }
            set { SetRefId(ItemPropertyValueIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemPropertyValue> ItemPropertyValueProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.ItemPropertyValue, ItemPropertyValueIdProperty);
        public ItemPropertyValue ItemPropertyValue
        {
            get { return GetRefEntity(ItemPropertyValueProperty); }
            set { SetRefEntity(ItemPropertyValueProperty, value); }
        }
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemPropertyValueNameProperty = P<CostCenterReturnDtl>.RegisterView(e => e.ItemPropertyValueName, p => p.ItemPropertyValue.Name);
        /// <summary>
        /// Read-only view of ItemPropertyValue.Name, resolved the same way as the item name.
        /// </summary>
        public string ItemPropertyValueName { get { return GetProperty(ItemPropertyValueNameProperty); } }

        /// <summary>
        /// Optional packing unit, stored as an id plus an entity reference in the same way as the
        /// item.
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty PackingUnitIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.PackingUnitId);
        public double PackingUnitId
        {
            get { return GetRefId(PackingUnitIdProperty); }
            set { SetRefId(PackingUnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<PackingUnit> PackingUnitProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.PackingUnit, PackingUnitIdProperty);
        public PackingUnit PackingUnit
        {
            get { return GetRefEntity(PackingUnitProperty); }
            set { SetRefEntity(PackingUnitProperty, value); }
        }

        /// <summary>
        /// PlanQty is required but ActualQty is not. Both are decimal, so fractional quantities
        /// keep exact values without floating-point rounding.
        /// </summary>
        [Label("预计数量")]
        [Required]
        public static readonly Property<decimal> PlanQtyProperty = P<CostCenterReturnDtl>.Register(e => e.PlanQty);
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        [Label("实到数量")]
        public static readonly Property<decimal> ActualQtyProperty = P<CostCenterReturnDtl>.Register(e => e.ActualQty);
        public decimal ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }



        /// <summary>
        /// Required: every line must name the storage location it is received into.
        /// </summary>
        [Label("收货库位")]
        [Required]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.ReceiveStorageLocationId);
        public double ReceiveStorageLocationId
        {
            get { return GetRefId(ReceiveStorageLocationIdProperty); }
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);
        public StorageLocation ReceiveStorageLocation
        {
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
        }


        /// <summary>
        /// ReferenceType.Parent ties the line to its owning CostCenterReturn header, which is the
        /// entity this child line belongs to.
        /// </summary>
        [Label("成本中心退料")]
        public static readonly IRefIdProperty CostCenterReturnIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.CostCenterReturnId, referenceType: ReferenceType.Parent);
        public double CostCenterReturnId
        {
            get { return GetRefId(CostCenterReturnIdProperty); }
            set { SetRefId(CostCenterReturnIdProperty, value); }
        }
        public static readonly RefEntityProperty<CostCenterReturn> CostCenterReturnProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.CostCenterReturn, CostCenterReturnIdProperty);
        public CostCenterReturn CostCenterReturn
        {
            get { return GetRefEntity(CostCenterReturnProperty); }
            set { SetRefEntity(CostCenterReturnProperty, value); }
        }


        /// <summary>
        /// Required per line, so lines within one return can carry different cost centers.
        /// </summary>
        [Label("成本中心")]
        [Required]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterReturnDtl>.RegisterRefId(e => e.CostCenterId);
        public double CostCenterId
        {
            get { return GetRefId(CostCenterIdProperty); }
            set { SetRefId(CostCenterIdProperty, value); }
        }

        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<CostCenterReturnDtl>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }

        /// <summary>
        /// Not stored on the line: this view walks through CostCenterReturn to the header's
        /// ReceivingWarehouseId, so every line of one return reports the same warehouse.
        /// </summary>
        [Label("领料仓库ID")]
        public static readonly Property<double> ReceivingWarehouseIdProperty = P<CostCenterReturnDtl>.RegisterView(e => e.ReceivingWarehouseId, p => p.CostCenterReturn.ReceivingWarehouseId);
        public double ReceivingWarehouseId
        {
            get { return GetProperty(ReceivingWarehouseIdProperty); }
        }

        /// <summary>
        /// Nullable DateTime, so a line can exist before any collect time has been recorded.
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectTimeProperty = P<CostCenterReturnDtl>.Register(e => e.CollectTime);
        public DateTime? CollectTime
        {
            get { return GetProperty(CollectTimeProperty); }
            set { SetProperty(CollectTimeProperty, value); }
        }
    }

    /// <summary>
    /// Internal metadata configuration for the line entity; ConfigMeta works through Meta to set up
    /// storage.
    /// </summary>
    internal class CostCenterReturnDtlConfig : EntityConfig<CostCenterReturnDtl>
    {
        protected override void ConfigMeta()
        {
            // MapTable names the database table for the line, and MapAllProperties maps the
            // entity's registered properties onto it.
            Meta.MapTable("COST_CENTER_RETURN_DTL").MapAllProperties();

            Meta.EnablePhantoms();
        }

    }
}
