/*
 * Describes one packed carton on an international shipment packing bill, stored in table
 * SHIP_PACK_BILL_DTL. Each row is a child of a ShipmentPackingBill and points at the
 * PackingRequireBoxDetail it was packed from. From that box detail it exposes the barcode, carton
 * code, carton name and volume as read-only view values. Its own ShipmentPackingBillDtlItem rows
 * list the materials inside the carton. Net weight and volumetric weight are stored on the row
 * itself.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.ShipmentPackingBills;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.Items;


namespace CYVIVO.WMS.Shipment.PackingRequireBills {
  /// <summary>
  /// 发货装箱明细 ShipmentPackingBillDtl
  /// </summary>
  [Serializable]
  [ChildEntity]
  [Label("发货装箱明细")]
  public class ShipmentPackingBillDtl : DataEntity {

    /// <summary>
    /// 国际发货装箱单
    /// </summary>
    [Label("国际发货装箱单")]
    public static readonly IRefIdProperty ShipmentPackingBillIdProperty = P<ShipmentPackingBillDtl>.RegisterRefId<double>(e => e.ShipmentPackingBillId, ReferenceType.Parent);

    /// <summary>
    /// Raw id of the owning packing bill. The property is registered with ReferenceType.Parent,
    /// which makes this row a child of that bill.
    /// </summary>
    public double ShipmentPackingBillId {
      get { return (double)GetRefId(ShipmentPackingBillIdProperty); }
      set { SetRefId(ShipmentPackingBillIdProperty, value); }
    }

    /// <summary>
    /// Bound to ShipmentPackingBillIdProperty, so this entity reference and the id above describe
    /// the same parent link.
    /// </summary>
    public static readonly RefEntityProperty<ShipmentPackingBill> ShipmentPackingBillProperty = P<ShipmentPackingBillDtl>.RegisterRef(e => e.ShipmentPackingBill, ShipmentPackingBillIdProperty);

    /// <summary>
    /// Loaded through the framework reference property rather than held in a field.
    /// </summary>
    public ShipmentPackingBill ShipmentPackingBill {
      get { return GetRefEntity(ShipmentPackingBillProperty); }
      set { SetRefEntity(ShipmentPackingBillProperty, value); }
    }

    /// <summary>
    /// 装箱需求箱码
    /// </summary>
    [Label("装箱需求箱码")]
    public static readonly IRefIdProperty PackingRequireBoxDetailIdProperty = P<ShipmentPackingBillDtl>.RegisterRefId<double>(e => e.PackingRequireBoxDetailId);

    /// <summary>
    /// Id of the required box this carton fulfils. Unlike the bill id, it is registered without
    /// ReferenceType.Parent, so it is an ordinary reference and not ownership.
    /// </summary>
    public double PackingRequireBoxDetailId {
      get { return (double)GetRefId(PackingRequireBoxDetailIdProperty); }
      set { SetRefId(PackingRequireBoxDetailIdProperty, value); }
    }

    /// <summary>
    /// Bound to PackingRequireBoxDetailIdProperty. Every view property below reads its path
    /// starting from this reference.
    /// </summary>
    public static readonly RefEntityProperty<PackingRequireBoxDetail> PackingRequireBoxDetailProperty = P<ShipmentPackingBillDtl>.RegisterRef(e => e.PackingRequireBoxDetail, PackingRequireBoxDetailIdProperty);

    /// <summary>
    /// The view properties BoxNo, CartonPackSpecificationCode, CartonPackSpecificationName and
    /// Volume all depend on this box detail.
    /// </summary>
    public PackingRequireBoxDetail PackingRequireBoxDetail {
      get { return GetRefEntity(PackingRequireBoxDetailProperty); }
      set { SetRefEntity(PackingRequireBoxDetailProperty, value); }
    }

    /// <summary>
    /// 净重
    /// </summary>
    [Label("净重")]
    public static readonly Property<decimal> WeightProperty = P<ShipmentPackingBillDtl>.Register(e => e.Weight);

    /// <summary>
    /// Non-nullable, so an unset net weight reads as 0 rather than as missing.
    /// </summary>
    public decimal Weight {
      get { return GetProperty(WeightProperty); }
      set { SetProperty(WeightProperty, value); }
    }

    /// <summary>
    /// 泡重
    /// </summary>
    [Label("泡重")]
    public static readonly Property<decimal?> BubbleWeightProperty = P<ShipmentPackingBillDtl>.Register(e => e.BubbleWeight);

    /// <summary>
    /// Nullable, unlike Weight, so "no volumetric weight recorded" stays distinguishable from 0.
    /// </summary>
    public decimal? BubbleWeight {
      get { return GetProperty(BubbleWeightProperty); }
      set { SetProperty(BubbleWeightProperty, value); }
    }

    /// <summary>
    /// 明细
    /// </summary>
    public static readonly ListProperty<EntityList<ShipmentPackingBillDtlItem>> ItemDetailListProperty = P<ShipmentPackingBillDtl>.RegisterList(e => e.ItemDetailList);

    /// <summary>
    /// Fetched lazily by GetLazyList on first access; there is no setter, so callers change the
    /// returned list instead of replacing it.
    /// </summary>
    public EntityList<ShipmentPackingBillDtlItem> ItemDetailList {
      get { return GetLazyList(ItemDetailListProperty); }
    }
    /// <summary>
    /// 纸箱条码
    /// </summary>
    [Label("纸箱条码")]
    public static readonly Property<string> BoxNoProperty = P<ShipmentPackingBillDtl>.RegisterView(e => e.BoxNo, p => p.PackingRequireBoxDetail.No);

    /// <summary>
    /// View value taken from PackingRequireBoxDetail.No. It has no setter, so the barcode can only
    /// change on the box detail.
    /// </summary>
    public string BoxNo {
      get { return GetProperty(BoxNoProperty); }
    }

    /// <summary>
    /// 纸箱编码
    /// </summary>
    [Label("纸箱编码")]
    public static readonly Property<string> CartonPackSpecificationCodeProperty = P<ShipmentPackingBillDtl>.RegisterView(e => e.CartonPackSpecificationCode, p => p.PackingRequireBoxDetail.CartonPackSpecification.Code);

    /// <summary>
    /// Reads two hops away, through the box detail's CartonPackSpecification.
    /// </summary>
    public string CartonPackSpecificationCode {
      get { return GetProperty(CartonPackSpecificationCodeProperty); }
    }
    /// <summary>
    /// 纸箱名称
    /// </summary>
    [Label("纸箱名称")]
    public static readonly Property<string> CartonPackSpecificationNameProperty = P<ShipmentPackingBillDtl>.RegisterView(e => e.CartonPackSpecificationName, p => p.PackingRequireBoxDetail.CartonPackSpecification.Item.Name);

    /// <summary>
    /// The name comes from the carton specification's Item, not from the specification itself.
    /// </summary>
    public string CartonPackSpecificationName {
      get { return GetProperty(CartonPackSpecificationNameProperty); }
    }

    /// <summary>
    /// 体积
    /// </summary>
    [Label("体积")]
    public static readonly Property<decimal?> VolumeProperty = P<ShipmentPackingBillDtl>.RegisterView(e => e.Volume, p => p.PackingRequireBoxDetail.CartonPackSpecification.Item.Volume);

    /// <summary>
    /// Volume of the carton item, taken through box detail, specification and Item. It stays
    /// nullable as declared on that path.
    /// </summary>
    public decimal? Volume {
      get { return GetProperty(VolumeProperty); }
    }
  }

  /// <summary>
  /// Framework metadata for the entity; it is internal, so it is picked up by the framework and not
  /// called directly.
  /// </summary>
  internal class ShipmentPackingBillDtlConfig : EntityConfig<ShipmentPackingBillDtl> {
    protected override void ConfigMeta() {
      // MapAllProperties maps every registered property to a column of SHIP_PACK_BILL_DTL.
      Meta.MapTable("SHIP_PACK_BILL_DTL").MapAllProperties();

      // Turns on the framework's phantom setting for this entity.
      Meta.EnablePhantoms();
    }
  }
}
