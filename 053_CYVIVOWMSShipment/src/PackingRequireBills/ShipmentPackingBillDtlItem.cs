/*
 * Lists the materials packed in one ShipmentPackingBillDtl carton, one row per item with its
 * shipped quantity, stored in SHIP_PACK_BILL_DTL_ITEM. Each row is a child of the carton row and
 * references an Item. Name, code and net weight are read-only views of that Item.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.CSM;
using CYVIVO.WMS.Shipment.PackingRequireBills;


namespace CYVIVO.WMS.Shipment.PackingRequireBills {
  /// <summary>
  /// 物料清单 ShipmentPackingBillDtlItem
  /// </summary>
  [Serializable]
  [ChildEntity]
  [Label("物料清单")]
  public class ShipmentPackingBillDtlItem : DataEntity {

    /// <summary>
    /// 发货装箱明细
    /// </summary>
    [Label("发货装箱明细")]
    public static readonly IRefIdProperty ShipmentPackingBillDtlIdProperty = P<ShipmentPackingBillDtlItem>.RegisterRefId<double>(e => e.ShipmentPackingBillDtlId, ReferenceType.Parent);

    /// <summary>
    /// Registered with ReferenceType.Parent, so each material row belongs to one carton row and
    /// appears in that carton's ItemDetailList.
    /// </summary>
    public double ShipmentPackingBillDtlId {
      get { return (double)GetRefId(ShipmentPackingBillDtlIdProperty); }
      set { SetRefId(ShipmentPackingBillDtlIdProperty, value); }
    }

    /// <summary>
    /// Bound to the id property above, so the entity and the id are one link.
    /// </summary>
    public static readonly RefEntityProperty<ShipmentPackingBillDtl> ShipmentPackingBillDtlProperty = P<ShipmentPackingBillDtlItem>.RegisterRef(e => e.ShipmentPackingBillDtl, ShipmentPackingBillDtlIdProperty);

    public ShipmentPackingBillDtl ShipmentPackingBillDtl {
      get { return GetRefEntity(ShipmentPackingBillDtlProperty); }
      set { SetRefEntity(ShipmentPackingBillDtlProperty, value); }
    }

    /// <summary>
    /// 物料
    /// </summary>
    [Label("物料")]
    public static readonly IRefIdProperty ItemIdProperty = P<ShipmentPackingBillDtlItem>.RegisterRefId<double>(e => e.ItemId);

    /// <summary>
    /// Ordinary, non-parent reference to the material master.
    /// </summary>
    public double ItemId {
      get { return (double)GetRefId(ItemIdProperty); }
      set { SetRefId(ItemIdProperty, value); }
    }

    /// <summary>
    /// Source of all three view properties in this class.
    /// </summary>
    public static readonly RefEntityProperty<Item> ItemProperty = P<ShipmentPackingBillDtlItem>.RegisterRef(e => e.Item, ItemIdProperty);

    public Item Item {
      get { return GetRefEntity(ItemProperty); }
      set { SetRefEntity(ItemProperty, value); }
    }

    /// <summary>
    /// 发货数
    /// </summary>
    [Label("发货数")]
    public static readonly Property<decimal> QtyProperty = P<ShipmentPackingBillDtlItem>.Register(e => e.Qty);

    /// <summary>
    /// Shipped quantity; it is non-nullable, so an unset value reads as 0.
    /// </summary>
    public decimal Qty {
      get { return GetProperty(QtyProperty); }
      set { SetProperty(QtyProperty, value); }
    }

    /// <summary>
    /// 物料名称
    /// </summary>
    [Label("物料名称")]
    public static readonly Property<string> ItemNameProperty = P<ShipmentPackingBillDtlItem>.RegisterView(e => e.ItemName, p => p.Item.Name);

    /// <summary>
    /// Read-only view of Item.Name, so renaming the item changes what is shown here.
    /// </summary>
    public string ItemName {
      get { return GetProperty(ItemNameProperty); }
    }

    /// <summary>
    /// 物料编码
    /// </summary>
    [Label("物料编码")]
    public static readonly Property<string> ItemCodeProperty = P<ShipmentPackingBillDtlItem>.RegisterView(e => e.ItemCode, p => p.Item.Code);

    /// <summary>
    /// Read-only view of Item.Code.
    /// </summary>
    public string ItemCode {
      get { return GetProperty(ItemCodeProperty); }
    }
    /// <summary>
    /// 物料净重
    /// </summary>
    [Label("物料净重")]
    public static readonly Property<decimal> WeightProperty = P<ShipmentPackingBillDtlItem>.RegisterView(e => e.Weight, p => p.Item.Weight);

    /// <summary>
    /// This is the item's own weight, copied straight from Item.Weight and not multiplied by Qty.
    /// For example, with Qty 10 and an item weight of 0.5, this property still reads 0.5.
    /// </summary>
    public decimal Weight {
      get { return GetProperty(WeightProperty); }
    }
  }

  /// <summary>
  /// Framework metadata for the material rows.
  /// </summary>
  internal class ShipmentPackingBillDtlItemConfig : EntityConfig<ShipmentPackingBillDtlItem> {
    protected override void ConfigMeta() {
      // Every registered property is mapped to a column of SHIP_PACK_BILL_DTL_ITEM.
      Meta.MapTable("SHIP_PACK_BILL_DTL_ITEM").MapAllProperties();

      // Same phantom setting as the parent carton entity.
      Meta.EnablePhantoms();
    }
  }
}
