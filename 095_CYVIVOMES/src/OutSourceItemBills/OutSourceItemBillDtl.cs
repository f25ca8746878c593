/*
 * Describes one material line of an outsourced material bill as a child entity whose values all
 * live in registered managed properties. Stored properties go through GetProperty/SetProperty, and
 * references go through an id property paired with an entity property. Read-only view properties
 * project fields from the linked item, ERP warehouse or parent bill along their registered paths.
 * SetQty combines this line's shipped and pre-go-live quantities with the parent bill's quantity.
 * A separate config class maps the entity to its table.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.ObjectModel;
using CYVIVO.LES;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.OutSourceItemBills
{
    /// <summary>
    /// 委外用料单明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("委外用料清单明细")]
    public class OutSourceItemBillDtl : CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// 委外用料清单ID
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<OutSourceItemBillDtl>.RegisterRefId(e => e.OutSourceItemBillId, ReferenceType.Parent);

        /// <summary>
        /// 委外用料清单ID
        /// </summary>
        public double OutSourceItemBillId
        {
            // ReferenceType.Parent makes this id the link to the owning bill, which fits the
            // ChildEntity attribute; the id is non-nullable, so every line belongs to a bill.
            get { return (double)GetRefId(OutSourceItemBillIdProperty); }
            set { SetRefId(OutSourceItemBillIdProperty, value); }
        }

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<OutSourceItemBillDtl>.RegisterRef(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public OutSourceItemBill OutSourceItemBill
        {
            // RegisterRef was given OutSourceItemBillIdProperty, so this entity and
            // OutSourceItemBillId are two views of one reference.
            get { return GetRefEntity(OutSourceItemBillProperty); }
            set { SetRefEntity(OutSourceItemBillProperty, value); }
        }

        /// <summary>
        /// 物料标识
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OutSourceItemBillDtl>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料标识
        /// </summary>
        public double ItemId
        {
            // Unlike ErpWarehouseId, this reference is non-nullable, so a line always carries an
            // item id.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OutSourceItemBillDtl>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // The item reached here is the source of ItemCode, ItemName, ItemManagerName,
            // ItemManagerId, Type, SpecificationModel, UnitName and ItemConsumeMode below.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 需求数
        /// </summary>
        [Label("需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.RequireQty);

        /// <summary>
        /// 需求数
        /// </summary>
        public decimal RequireQty
        {
            // SetQty divides by this value, and any value of zero or less takes SetQty's fallback
            // branch instead.
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 可建单数
        /// </summary>
        [Label("可建单数")]
        public static readonly Property<decimal> BuildQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.BuildQty);

        /// <summary>
        /// 可建单数
        /// </summary>
        public decimal BuildQty
        {
            // Stored independently; nothing in this class derives it from the other quantities.
            get { return GetProperty(BuildQtyProperty); }
            set { SetProperty(BuildQtyProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.SingleQty);

        /// <summary>
        /// 单机定额
        /// </summary>
        public decimal SingleQty
        {
            // Stored as its own decimal, separate from the nullable FNumerator and FDenominator
            // pair; this class does not compute one from the others.
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 退料数量
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.ReturnQty);

        /// <summary>
        /// 退料数量
        /// </summary>
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// 上线前已发数量
        /// </summary>
        [Label("上线前已发数量")]
        public static readonly Property<decimal> FirstIssuanceQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.FirstIssuanceQty);

        /// <summary>
        /// 上线前已发数量
        /// </summary>
        public decimal FirstIssuanceQty
        {
            // Added to ShippingQty in SetQty, so quantity issued before going live counts toward
            // completed sets.
            get { return GetProperty(FirstIssuanceQtyProperty); }
            set { SetProperty(FirstIssuanceQtyProperty, value); }
        }

        /// <summary>
        /// 单机定额分子
        /// </summary>
        [Label("单机定额分子")]
        public static readonly Property<decimal?> FNumeratorProperty = P<OutSourceItemBillDtl>.Register(e => e.FNumerator);

        /// <summary>
        /// 单机定额分子
        /// </summary>
        public decimal? FNumerator
        {
            // Nullable, unlike SingleQty, so a line may have no numerator at all.
            get { return GetProperty(FNumeratorProperty); }
            set { SetProperty(FNumeratorProperty, value); }
        }

        /// <summary>
        /// 单机定额分母
        /// </summary>
        [Label("单机定额分母")]
        public static readonly Property<decimal?> FDenominatorProperty = P<OutSourceItemBillDtl>.Register(e => e.FDenominator);

        /// <summary>
        /// 单机定额分母
        /// </summary>
        public decimal? FDenominator
        {
            // Nullable like FNumerator; this class never divides by it.
            get { return GetProperty(FDenominatorProperty); }
            set { SetProperty(FDenominatorProperty, value); }
        }


        /// <summary>
        /// Registered with a label only; the value is a nullable enum, so a line may have no
        /// sub-item type.
        /// </summary>
        [Label("子项类型")]
        public static readonly Property<FMaterialTypeEnum?> FmaterialTypeProperty = P<OutSourceItemBillDtl>.Register(e => e.FmaterialType);

        /// <summary>
        /// 子项类型
        /// </summary>
        public FMaterialTypeEnum? FmaterialType
        {
            // Reads and writes the stored FmaterialTypeProperty value.
            get { return GetProperty(FmaterialTypeProperty); }
            set { SetProperty(FmaterialTypeProperty, value); }
        }

        /// <summary>
        /// Erp子库Id
        /// </summary>
        [Label("Erp子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<OutSourceItemBillDtl>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Erp子库Id
        /// </summary>
        public double? ErpWarehouseId
        {
            // Read through GetRefNullableId, so a line may have no ERP warehouse; ErpWarehouseName
            // then has no warehouse to project from.
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Erp子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<OutSourceItemBillDtl>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);

        /// <summary>
        /// Erp子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            // Paired with ErpWarehouseIdProperty by RegisterRef, so setting the entity or the id
            // addresses the same reference.
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// 发料类型
        /// </summary>
        [Label("发料类型")]
        public static readonly Property<FIssueTypeEnum?> FIssueTypeEnumProperty = P<OutSourceItemBillDtl>.Register(e => e.FIssueTypeEnum);

        /// <summary>
        /// 发料类型
        /// </summary>
        public FIssueTypeEnum? FIssueTypeEnum
        {
            // Nullable enum, so the issue type may be left unset.
            get { return GetProperty(FIssueTypeEnumProperty); }
            set { SetProperty(FIssueTypeEnumProperty, value); }
        }

        /// <summary>
        /// 已发货数量
        /// </summary>
        [Label("已发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<OutSourceItemBillDtl>.Register(e => e.ShippingQty);

        /// <summary>
        /// 已发货数量
        /// </summary>
        public decimal ShippingQty
        {
            // Together with FirstIssuanceQty, forms the issued total that SetQty converts into
            // complete sets.
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<OutSourceItemBillDtl>.Register(e => e.SourceKey);

        /// <summary>
        /// 来源主键
        /// </summary>
        public string SourceKey
        {
            // A free string with no format checked here.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 产品PartCode|PartNumber
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode
        {
            // View property with no setter; the value comes from the path Item.Code.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("委外产品名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            // Projected from Item.Name through the registered view path.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料负责人名称
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);

        /// <summary>
        /// 物料负责人名称
        /// </summary>
        public string ItemManagerName
        {
            // Reached through two references, Item then ItemManager.
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// 物料负责人ID
        /// </summary>
        [Label("物料负责人Id")]
        public static readonly Property<double?> ItemManagerIdProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ItemManagerId, p => p.Item.ItemManagerId);

        /// <summary>
        /// 物料负责人ID
        /// </summary>
        public double? ItemManagerId
        {
            // Nullable because it projects Item.ItemManagerId, which the view registration types
            // as double?.
            get { return GetProperty(ItemManagerIdProperty); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<ItemType> TypeProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.Type, e => e.Item.Type);

        /// <summary>
        /// 类型
        /// </summary>
        public ItemType Type
        {
            // Projected from Item.Type; unlike most view properties here, it also declares a
            // setter.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Projected from Item.SpecificationModel, and it also declares a setter.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            // Projected through Item then Unit to the unit's name.
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// 消耗类型
        /// </summary>
        [Label("物料消耗类型")]
        public static readonly Property<ConsumeMode> ItemConsumeModeProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ItemConsumeMode, p => p.Item.ConsumeMode);

        /// <summary>
        /// 消耗类型
        /// </summary>
        public ConsumeMode ItemConsumeMode
        {
            // Projected from Item.ConsumeMode.
            get { return GetProperty(ItemConsumeModeProperty); }
        }

        /// <summary>
        /// ErpWarehouse名称
        /// </summary>
        [Label("ERP子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.ErpWarehouseName, p => p.ErpWarehouse.Name);

        /// <summary>
        /// ErpWarehouse名称
        /// </summary>
        public string ErpWarehouseName
        {
            // Follows the line's own ErpWarehouse reference, not any warehouse on the item.
            get { return GetProperty(ErpWarehouseNameProperty); }
        }

        /// <summary>
        /// 供应商Id
        /// </summary>
        [Label("供应商Id")]
        public static readonly Property<double?> SupplierIdProperty = P<OutSourceItemBillDtl>.RegisterView(e => e.SupplierId, p => p.OutSourceItemBill.SupplierId);

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId
        {
            // Comes from the parent bill rather than from the item, so every line of one bill
            // shows the same supplier.
            get { return GetProperty(SupplierIdProperty); }
        }

        /// <summary>
        /// 已发套数：已发(含上线前已发)数量可配的整套数，同 OutSourceItemBillController.UpdateOutSourceItemBillQty 的算法
        /// </summary>
        public decimal SetQty
        {
            // For RequireQty above zero the result is floor(bill Qty × (ShippingQty +
            // FirstIssuanceQty) ÷ RequireQty). With Qty 10, RequireQty 50, ShippingQty 20 and
            // FirstIssuanceQty 6, that is floor(10 × 26 ÷ 50) = floor(5.2) = 5. Multiplying before
            // dividing keeps the decimal fraction until Floor. For RequireQty of zero or less, the
            // line is treated as not limiting and the full bill Qty is returned. The result is not
            // capped, so 60 issued against 50 required gives 12 for a Qty of 10.
            get { return RequireQty <= 0 ? OutSourceItemBill.Qty : Math.Floor(OutSourceItemBill.Qty * (ShippingQty + FirstIssuanceQty) / RequireQty); }
        }

    }

    /// <summary>
    /// Holds the persistence metadata for OutSourceItemBillDtl and is kept internal to this
    /// assembly.
    /// </summary>
    internal class OutSourceItemBillDtlConfig : CYVIVO.MetaModel.EntityConfig<OutSourceItemBillDtl>
    {
        /// <summary>
        /// Sets up the metadata on base.Meta.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Binds the entity to the OS_ITEM_BILL_DTL table and maps its registered properties in
            // one call.
            base.Meta.MapTable("OS_ITEM_BILL_DTL").MapAllProperties();
            // Enables the framework's phantom support for this entity after the table mapping.
            base.Meta.EnablePhantoms();
        }
    }
}
