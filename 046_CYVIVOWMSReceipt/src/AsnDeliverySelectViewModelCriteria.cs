/*
 * Defines two query criteria that carry filter values for choosing ASN delivery lines: one against
 * purchase-order lines and one against shipment-order lines. Each class registers its fields as
 * managed properties through P<T>.Register and reads and writes them with GetProperty and
 * SetProperty from the Criteria base. When the criteria are run, Fetch resolves AsnService from
 * AppRuntime.Service and passes the whole object to a service method. That method builds the
 * resulting EntityList, so the filtering rules sit in the service, not here. Both classes are
 * Serializable and marked QueryEntity.
 */
using System;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;


namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN送货明细选择视图查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("ASN送货明细选择视图查询")]
    public class AsnDeliverySelectViewModelCriteria : Criteria
    {
        /// <summary>
        /// 物料编码Id
        ///</summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<AsnDeliverySelectViewModelCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// The value is kept as a reference id through GetRefId and cast to Double on read.
        /// ItemIdProperty is registered with ReferenceType.Normal, and ItemProperty below is bound
        /// to it, so setting the id or the entity updates the same reference.
        /// </summary>
        public Double ItemId
        {
            get
            {
                return (Double)GetRefId(ItemIdProperty);
            }
            set
            {
                SetRefId(ItemIdProperty, value, ManagedPropertyChangedSource.FromProperty);
            }
        }

        /// <summary>
        /// 物料编码
        ///</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<AsnDeliverySelectViewModelCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// Resolves the Item entity through ItemProperty. That property was registered with
        /// ItemIdProperty as its key, so this getter and ItemId always describe one reference.
        /// Assigning an entity goes through SetRefEntity with FromProperty as the change source,
        /// the same source ItemId's setter uses.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                return GetRefEntity<CYVIVO.Items.Item>(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value, ManagedPropertyChangedSource.FromProperty);
            }
        }

        /// <summary>
        /// 是扩展属性
        ///</summary>
        public static readonly Property<bool> EnableExtProProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.EnableExtPro);

        /// <summary>
        /// A plain bool flag stored beside the extension-property strings. Unlike most fields here
        /// it has no Label attribute.
        /// </summary>
        public bool EnableExtPro
        {
          get { return GetProperty(EnableExtProProperty); }
          set { SetProperty(EnableExtProProperty , value); }
        }

        /// <summary>
        /// 物料扩展属性
        ///</summary>
        [MaxLength(2000)]
        [Label("物料扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.ItemExtProp);

        /// <summary>
        /// ItemExtProp is the only property in this class that declares a MaxLength, set to 2000 on
        /// its registration.
        /// </summary>
        public String ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        ///</summary>
        [Label("物料扩展属性")]
        public static readonly Property<String> ItemExtPropNameProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// Shares the label of ItemExtProp but is a separate string with no length limit declared.
        /// Setting one does not change the other.
        /// </summary>
        public String ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        ///</summary>
        [Label("采购订单号")]
        public static readonly Property<String> PoNoProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.PoNo);

        public String PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 交货时间
        ///</summary>
        [Label("交货时间")]
        public static readonly Property<DateRange> DeliveryDateCriteriaProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.DeliveryDateCriteria);

        /// <summary>
        /// A DateRange holds both ends of the delivery-time window in a single property, rather
        /// than two separate dates.
        /// </summary>
        public DateRange DeliveryDateCriteria
        {
            get { return GetProperty(DeliveryDateCriteriaProperty); }
            set { SetProperty(DeliveryDateCriteriaProperty, value); }
        }

        /// <summary>
        /// 送货单筛选
        /// </summary>
        public static readonly Property<Double> AsnIdProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.AsnId);

        /// <summary>
        /// AsnId is a plain Double property, not a reference id like ItemId. No entity is resolved
        /// for it, and the stored number is handed to the service as is.
        /// </summary>
        public Double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }

        /// <summary>
        /// 供应商ID筛选
        /// </summary>
        public static readonly Property<Double> SupplierIdProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.SupplierId);

        /// <summary>
        /// The supplier is held only as a Double id, with no paired entity property.
        /// </summary>
        public Double SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        /// <summary>
        /// PsType
        ///</summary>
        [Label("PsType")]
        public static readonly Property<PsType> PsTypeProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.PsType);

        /// <summary>
        /// Holds a value of the PsType enum type. Like the other filters, it is read by the service
        /// that Fetch calls.
        /// </summary>
        public PsType PsType
        {
            get { return GetProperty(PsTypeProperty); }
            set { SetProperty(PsTypeProperty, value); }
        }

        public static readonly Property<bool> IsEditProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.IsEdit);

        /// <summary>
        /// IsEdit is registered without a Label, so it carries no display caption like the labelled
        /// filters.
        /// </summary>
        public bool IsEdit
        {
          get { return GetProperty(IsEditProperty); }
          set { SetProperty(IsEditProperty , value); }
        }

        /// <summary>
        /// 物料编码
        ///</summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// ItemCode and ItemName are free strings, independent of the ItemId/Item reference above.
        /// Setting one does not update the reference.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        ///</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        public static readonly Property<string> PoDetailIdsProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.PoDetailIds);

        /// <summary>
        /// PoDetailIds is one string, not a collection. How several ids are packed into it is
        /// decided by the code that sets and reads it.
        /// </summary>
        public string PoDetailIds
        {
          get { return GetProperty(PoDetailIdsProperty); }
          set { SetProperty(PoDetailIdsProperty , value); }
        }

        /// <summary>
        /// 仓库Id
        ///</summary>
        [Label("仓库Id")]
        public static readonly Property<Double> WarehouseIdProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.WarehouseId);

        /// <summary>
        /// The warehouse is kept as a bare Double id, with no reference entity attached.
        /// </summary>
        public Double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        ///</summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNosProperty = P<AsnDeliverySelectViewModelCriteria>.Register(e => e.PoNos);

        /// <summary>
        /// PoNos carries the same label as PoNo but is a separate string property. The two can be
        /// set independently.
        /// </summary>
        public string PoNos
        {
            get { return GetProperty(PoNosProperty); }
            set { SetProperty(PoNosProperty, value); }
        }

        /// <summary>
        /// Resolves AsnService on every call and passes this criteria object. The list
        /// GetAsnDeliverySelectViewModels returns is handed back unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnService>().GetAsnDeliverySelectViewModels(this);
        }
    }
    /// <summary>
    /// ASN送货明细选择发运单视图查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("ASN送货明细选择发运单视图查询实体")]
    public class AsnDeliverySelectSoViewModelCriteria : Criteria
    {
        /// <summary>
        /// 物料编码
        ///</summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// In this shipment-order criteria, items are filtered only by code and name strings. There
        /// is no Item reference, extension-property field or PsType here.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        ///</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 发运订单号
        ///</summary>
        [Label("发运订单号")]
        public static readonly Property<string> SoNoProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.SoNo);

        /// <summary>
        /// SoNo (shipment order number) and OrderNo (related order number) are separate string
        /// filters. Neither is derived from the other.
        /// </summary>
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// 相关单号
        ///</summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.OrderNo);

        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 发货时间
        ///</summary>
        [Label("发货时间")]
        public static readonly Property<DateRange> DeliveryDateProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.DeliveryDate);

        /// <summary>
        /// A DateRange for the shipping-time window. It is named DeliveryDate, without the Criteria
        /// suffix its counterpart uses in the purchase-order class.
        /// </summary>
        public DateRange DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// ASN单据ID
        ///</summary>
        public static readonly Property<Double> AsnIdProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.AsnId);

        /// <summary>
        /// AsnId is kept as a plain Double, as in the purchase-order criteria, with no entity
        /// resolved from it.
        /// </summary>
        public Double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }

        /// <summary>
        /// 是否可编辑
        ///</summary>
        public static readonly Property<bool> IsEditProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.IsEdit);
        /// <summary>
        /// Registered without a Label attribute, like IsEdit in the purchase-order class.
        /// </summary>
        public bool IsEdit
        {
            get { return GetProperty(IsEditProperty); }
            set { SetProperty(IsEditProperty, value); }
        }

        public static readonly Property<string> SoDetailIdsProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.SoDetailIds);

        /// <summary>
        /// SoDetailIds is a single string of shipment-order detail ids, parallel to PoDetailIds in
        /// the purchase-order class.
        /// </summary>
        public string SoDetailIds
        {
            get { return GetProperty(SoDetailIdsProperty); }
            set { SetProperty(SoDetailIdsProperty, value); }
        }

        /// <summary>
        /// 仓库Id
        ///</summary>
        [Label("仓库Id")]
        public static readonly Property<Double> WarehouseIdProperty = P<AsnDeliverySelectSoViewModelCriteria>.Register(e => e.WarehouseId);

        /// <summary>
        /// The warehouse is kept as a bare Double id, matching the purchase-order criteria.
        /// </summary>
        public Double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Resolves AsnService each time and hands this object to GetAsnDeliverySelectSoViewModels.
        /// That is the only difference from the purchase-order Fetch, which calls
        /// GetAsnDeliverySelectViewModels.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnService>().GetAsnDeliverySelectSoViewModels(this);
        }
    }
}
