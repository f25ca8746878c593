/*
 * Defines a read-only receiving serial-number report whose rows come from a query rather than from
 * a table of their own. Each row is one AsnSn record, joined to its Asn header for the warehouse
 * and to its AsnDetail line for the item extension property. Identifier and scalar properties are
 * filled from the query columns, and the reference properties turn those ids into Warehouse, Item,
 * Asn and AsnDetail entities. The many view properties read display fields such as names, codes
 * and order numbers through those references. DayInSnReportConfig builds that query and maps every
 * registered property onto it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System.Linq;
using CYVIVO.Core.Enums;
using AsnDetailState = CYVIVO.WMS.Receipt.AsnState;

namespace CYVIVO.WMS.Statistics.DayInSn
{
  /// <summary>
  /// The key type is double, so every id here and every reference id below is a double; the Id of a
  /// row is the id of the AsnSn record it comes from.
  /// </summary>
  [RootEntity]
  [ConditionQueryType(typeof(DayInSnReportCriteria))]
  [Label("收货序列号报表")]
  [DisplayMember("Id")]
  [Serializable]
  public class DayInSnReport : Entity<double>
  {
    #region 仓库

    /// <summary>
    /// The warehouse id is not stored on the SN record; the query takes it from the joined Asn's
    /// WarehouseId.
    /// </summary>
    [Label("仓库")]
    public static readonly IRefIdProperty WarehouseIdProperty = P<DayInSnReport>.RegisterRefId(e => e.WarehouseId);

    /// <summary>
    /// Nullable because the Asn is left-joined: an SN whose Asn does not match yields a null
    /// warehouse rather than dropping the row.
    /// </summary>
    public double? WarehouseId
    {
      get { return this.GetRefNullableId(WarehouseIdProperty); }
      set { this.SetRefNullableId(WarehouseIdProperty, value); }
    }

    /// <summary>
    /// Lazy reference paired with WarehouseIdProperty; the view properties that follow read through
    /// it, so they depend on WarehouseId resolving to a Warehouse.
    /// </summary>
    public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DayInSnReport>.RegisterRef(e => e.Warehouse,
        WarehouseIdProperty);
    public Warehouse Warehouse
    {
      get { return this.GetRefEntity(WarehouseProperty); }
      set { this.SetRefEntity(WarehouseProperty, value); }
    }

    /// <summary>
    /// View property with no setter: its value follows p.Warehouse.Name and is not stored on the
    /// report row.
    /// </summary>
    [Label("仓库名称")]
    public static readonly Property<string> WarehouseNameProperty = P<DayInSnReport>.RegisterView(e => e.WarehouseName,
        p => p.Warehouse.Name);
    public string WarehouseName
    {
      get { return this.GetProperty(WarehouseNameProperty); }
    }

    #endregion

    #region 物料

    [Label("物料")]
    public static readonly IRefIdProperty ItemIdProperty = P<DayInSnReport>.RegisterRefId(e => e.ItemId);

    /// <summary>
    /// Filled from the SN record's own ItemId, so it does not depend on either join succeeding.
    /// </summary>
    public double? ItemId
    {
      get { return this.GetRefNullableId(ItemIdProperty); }
      set { this.SetRefNullableId(ItemIdProperty, value); }
    }

    public static readonly RefEntityProperty<Item> ItemProperty = P<DayInSnReport>.RegisterRef(e => e.Item,
        ItemIdProperty);
    public Item Item
    {
      get { return this.GetRefEntity(ItemProperty); }
      set { this.SetRefEntity(ItemProperty, value); }
    }

    /// <summary>
    /// View properties in this region read through the Item reference; ItemUnitName goes one step
    /// further, through Item.Unit.
    /// </summary>
    [Label("基本分类")]
    public static readonly Property<ItemType> ItemTypeProperty = P<DayInSnReport>.RegisterView(e => e.ItemType,
        p => p.Item.Type);
    public ItemType ItemType
    {
      get { return this.GetProperty(ItemTypeProperty); }
    }

    [Label("物料编码")]
    public static readonly Property<string> ItemCodeProperty = P<DayInSnReport>.RegisterView(e => e.ItemCode,
        p => p.Item.Code);
    public string ItemCode
    {
      get { return this.GetProperty(ItemCodeProperty); }
    }

    [Label("物料名称")]
    public static readonly Property<string> ItemNameProperty = P<DayInSnReport>.RegisterView(e => e.ItemName,
        p => p.Item.Name);
    public string ItemName
    {
      get { return this.GetProperty(ItemNameProperty); }
    }

    [Label("规格型号")]
    public static readonly Property<string> ItemSpecificationModelProperty = P<DayInSnReport>.RegisterView(e => e.ItemSpecificationModel,
        p => p.Item.SpecificationModel);
    public string ItemSpecificationModel
    {
      get { return this.GetProperty(ItemSpecificationModelProperty); }
    }

    [Label("单位")]
    public static readonly Property<string> ItemUnitNameProperty = P<DayInSnReport>.RegisterView(e => e.ItemUnitName,
        p => p.Item.Unit.Name);
    public string ItemUnitName
    {
      get { return this.GetProperty(ItemUnitNameProperty); }
    }

    #endregion

    #region Asn管理

    /// <summary>
    /// Unlike the warehouse and item ids, the Asn and AsnDetail ids are non-nullable, and both come
    /// straight from the SN record.
    /// </summary>
    [Label("Asn管理")]
    public static readonly IRefIdProperty AsnIdProperty = P<DayInSnReport>.RegisterRefId(e => e.AsnId);

    public double AsnId
    {
      get { return this.GetRefId(AsnIdProperty); }
      set { this.SetRefId(AsnIdProperty, value); }
    }

    public static readonly RefEntityProperty<Asn> AsnProperty = P<DayInSnReport>.RegisterRef(e => e.Asn,
        AsnIdProperty);
    public Asn Asn
    {
      get { return this.GetRefEntity(AsnProperty); }
      set { this.SetRefEntity(AsnProperty, value); }
    }

    [Label("ASN单号")]
    public static readonly Property<string> AsnNoProperty = P<DayInSnReport>.RegisterView(e => e.AsnNo,
        p => p.Asn.No);
    public string AsnNo
    {
      get { return this.GetProperty(AsnNoProperty); }
    }

    [Label("订单类型")]
    public static readonly Property<OrderType> AsnOrderTypeProperty = P<DayInSnReport>.RegisterView(e => e.AsnOrderType,
        p => p.Asn.OrderType);
    public OrderType AsnOrderType
    {
      get { return this.GetProperty(AsnOrderTypeProperty); }
    }

    /// <summary>
    /// This view property and the customer, enterprise and supplier name properties each go through
    /// a second reference on the Asn, namely Transaction, Customer, Enterprise and Supplier.
    /// </summary>
    [Label("单据小类")]
    public static readonly Property<string> AsnTransactionNameProperty = P<DayInSnReport>.RegisterView(e => e.AsnTransactionName,
        p => p.Asn.Transaction.Name);
    public string AsnTransactionName
    {
      get { return this.GetProperty(AsnTransactionNameProperty); }
    }

    [Label("客户")]
    public static readonly Property<string> AsnCustomerNameProperty = P<DayInSnReport>.RegisterView(e => e.AsnCustomerName,
        p => p.Asn.Customer.Name);
    public string AsnCustomerName
    {
      get { return this.GetProperty(AsnCustomerNameProperty); }
    }

    [Label("生产部门")]
    public static readonly Property<string> AsnEnterpriseNameProperty = P<DayInSnReport>.RegisterView(e => e.AsnEnterpriseName,
        p => p.Asn.Enterprise.Name);
    public string AsnEnterpriseName
    {
      get { return this.GetProperty(AsnEnterpriseNameProperty); }
    }

    [Label("供应商")]
    public static readonly Property<string> AsnSupplierNameProperty = P<DayInSnReport>.RegisterView(e => e.AsnSupplierName,
        p => p.Asn.Supplier.Name);
    public string AsnSupplierName
    {
      get { return this.GetProperty(AsnSupplierNameProperty); }
    }

    #endregion

    #region Asn明细

    /// <summary>
    /// The AsnDetail reference resolves whatever detail the SN points to. It ignores the state
    /// filter that the query applies when it fills ItemExtPropName.
    /// </summary>
    [Label("Asn明细")]
    public static readonly IRefIdProperty AsnDetailIdProperty = P<DayInSnReport>.RegisterRefId(e => e.AsnDetailId);

    public double AsnDetailId
    {
      get { return this.GetRefId(AsnDetailIdProperty); }
      set { this.SetRefId(AsnDetailIdProperty, value); }
    }

    public static readonly RefEntityProperty<AsnDetail> AsnDetailProperty = P<DayInSnReport>.RegisterRef(e => e.AsnDetail,
        AsnDetailIdProperty);
    public AsnDetail AsnDetail
    {
      get { return this.GetRefEntity(AsnDetailProperty); }
      set { this.SetRefEntity(AsnDetailProperty, value); }
    }

    [Label("相关单号")]
    public static readonly Property<string> AsnDetailOrderNoProperty = P<DayInSnReport>.RegisterView(e => e.AsnDetailOrderNo,
        p => p.AsnDetail.OrderNo);
    public string AsnDetailOrderNo
    {
      get { return this.GetProperty(AsnDetailOrderNoProperty); }
    }

    /// <summary>
    /// Exposed as a string, taken unchanged from AsnDetail.CollectDate.
    /// </summary>
    [Label("收货日期")]
    public static readonly Property<string> AsnDetailCollectDateProperty = P<DayInSnReport>.RegisterView(e => e.AsnDetailCollectDate,
        p => p.AsnDetail.CollectDate);
    public string AsnDetailCollectDate
    {
      get { return this.GetProperty(AsnDetailCollectDateProperty); }
    }

    #endregion

    #region SN
    /// <summary>
    /// SN号
    /// </summary>
    [Label("SN号")]
    [Required]
    [MaxLength(80)]
    public static readonly Property<string> SNProperty = P<DayInSnReport>.Register(e => e.SN);
    /// <summary>
    /// Read from the AsnSn row; the Required and MaxLength(80) rules are declared here, but this
    /// entity is built from a query.
    /// </summary>
    public string SN
    {
      get { return this.GetProperty(SNProperty); }
      set { this.SetProperty(SNProperty, value); }
    }
    #endregion

    #region Qty
    /// <summary>
    /// 数量
    /// </summary>
    [Label("数量")]
    [Required]
    public static readonly Property<decimal> QtyProperty = P<DayInSnReport>.Register(e => e.Qty);
    /// <summary>
    /// The SN record's own quantity, carried through without aggregation, so one row is one SN
    /// entry.
    /// </summary>
    public decimal Qty
    {
      get { return this.GetProperty(QtyProperty); }
      set { this.SetProperty(QtyProperty, value); }
    }
    #endregion

    #region ItemExtPropName
    /// <summary>
    /// 物料扩展属性
    /// </summary>
    [Label("物料扩展属性")]
    public static readonly Property<string> ItemExtPropNameProperty = P<DayInSnReport>.Register(e => e.ItemExtPropName);
    /// <summary>
    /// Comes from the joined AsnDetail rather than from the SN record. It is empty whenever the
    /// detail fails the state filter in the join.
    /// </summary>
    public string ItemExtPropName
    {
      get { return this.GetProperty(ItemExtPropNameProperty); }
      set { this.SetProperty(ItemExtPropNameProperty, value); }
    }
    #endregion

    #region meta

    /// <summary>
    /// Metadata configuration that makes this entity a view over AsnSn instead of a mapped table.
    /// </summary>
    internal class DayInSnReportConfig : EntityConfig<DayInSnReport>
    {
      protected override void ConfigMeta()
      {
        // Wrapped in a Func so the query is built when the view is used, not when the metadata is
        // configured.
        Func<IQuery> func = () => DB.Query<AsnSn>()
                        .LeftJoin<Asn>((p, a) => p.AsnId == a.Id)
                        .LeftJoin<AsnDetail>((p, d) => p.AsnDetailId == d.Id && (d.AsnState == AsnDetailState.Checked || d.AsnState == AsnDetailState.QcCheckOK ||
                                                                d.AsnState == AsnDetailState.Putway || d.AsnState == AsnDetailState.AllocateOK ||
                                                                d.AsnState == AsnDetailState.Closed))
                        .Select<Asn, AsnDetail>((p, a, d) => new
                        {
                          id = p.Id,
                          Warehouse_Id = a.WarehouseId,
                          Item_Id = p.ItemId,
                          Asn_Id = p.AsnId,
                          Asn_Detail_Id = p.AsnDetailId,
                          SN = p.SN,
                          Qty = p.Qty,
                          Item_Ext_Prop_Name = d.ItemExtPropName
                        }).ToQuery();
        // MapAllProperties maps every registered property onto the query's result. View properties
        // such as AsnNo or ItemName are computed through the references, not read from these
        // columns.
        Meta.MapView(func).MapAllProperties();
      }
    }

    #endregion
  }
}
