/*
 * Defines the OQC inspection entity for outgoing shipments and its table mapping. Each inspection
 * extends BaseIqcInspection with a required shipping order reference, a shipping order detail
 * reference, an optional inspector employee and a stored inspection time. Read-only view
 * properties pull the order number, warehouse and customer names, detail line and related order
 * numbers, expected quantity and inspector name through those references. The entity is tied to
 * the numbering config and a QMS config, and it is queried through ShippingOqcInspectionCriteria.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment.Configs;
using System;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(ShippingOqcQmsConfig))]
    [DisplayMember(nameof(No))]
    [Label("OQC检验")]
    [ConditionQueryType(typeof(ShippingOqcInspectionCriteria))]
    public class ShippingOqcInspection : BaseIqcInspection
    { 
        [Label("发运单号")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOqcInspection>.RegisterRefId(e => e.ShippingOrderId);
        /// <summary>
        /// Non-nullable, unlike InspecterId, so each inspection refers to exactly one shipping
        /// order.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against ShippingOrderIdProperty, so the ShippingOrder entity and
        /// ShippingOrderId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> AsnProperty = P<ShippingOqcInspection>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// View property with only a getter; its value is read from the referenced shipping order's
        /// No.
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOqcInspection>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }
     
        /// <summary>
        /// Follows two references, from the shipping order to its ShippingWareHouse and then to
        /// that warehouse's Name.
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ShippingOqcInspection>.RegisterView(e => e.WarehouseName, p => p.ShippingOrder.ShippingWareHouse.Name);
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// Read through the shipping order's Customer reference.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingOqcInspection>.RegisterView(e => e.CustomerName, p => p.ShippingOrder.Customer.Name);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        [Label("发运单明细行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<ShippingOqcInspection>.RegisterRefId(e => e.ShippingOrderDetailId);
        /// <summary>
        /// Also a required id; within this class the detail link is set separately from
        /// ShippingOrderId rather than derived from it.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// Pairs the ShippingOrderDetail entity with ShippingOrderDetailIdProperty, the same way
        /// AsnProperty pairs the order.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrderDetail> AsnDetailProperty = P<ShippingOqcInspection>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return GetRefEntity(AsnDetailProperty); }
            set { SetRefEntity(AsnDetailProperty, value); }
        }

        [Label("发运单行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<ShippingOqcInspection>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        [Label("相关单号")]
        public static readonly Property<string> ShippingOrderDetailOrderNoProperty = P<ShippingOqcInspection>.RegisterView(e => e.ShippingOrderDetailOrderNo, p => p.ShippingOrderDetail.OrderNo);
        public string ShippingOrderDetailOrderNo
        {
            get { return GetProperty(ShippingOrderDetailOrderNoProperty); }
        }

        /// <summary>
        /// Exposes the detail's ExpectQty as the quantity submitted for inspection.
        /// </summary>
        [Label("报检数量")]
        public static readonly Property<decimal> ShippingOrderDetailExpectQtyProperty = P<ShippingOqcInspection>.RegisterView(e => e.ShippingOrderDetailExpectQty, p => p.ShippingOrderDetail.ExpectQty);
        public decimal ShippingOrderDetailExpectQty
        {
            get { return GetProperty(ShippingOrderDetailExpectQtyProperty); }
        }

        [Label("报检人")]
        public static readonly IRefIdProperty InspecterIdProperty = P<ShippingOqcInspection>.RegisterRefId<double>(e => e.InspecterId);
        /// <summary>
        /// Nullable, so an inspection may have no inspector.
        /// </summary>
        public double? InspecterId
        {
            get { return (double?)GetRefNullableId(InspecterIdProperty); }
            set { SetRefNullableId(InspecterIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> InspecterProperty = P<ShippingOqcInspection>.RegisterRef(e => e.Inspecter, InspecterIdProperty);
        public Employee Inspecter
        {
            get { return GetRefEntity(InspecterProperty); }
            set { SetRefEntity(InspecterProperty, value); }
        }

        /// <summary>
        /// Read through the Inspecter reference, which may be absent.
        /// </summary>
        [Label("报检人")]
        public static readonly Property<string> InspecterNameProperty = P<ShippingOqcInspection>.RegisterView(e => e.InspecterName, p => p.Inspecter.Name);
        public string InspecterName
        {
            get { return GetProperty(InspecterNameProperty); }
        }

        /// <summary>
        /// A plain stored property, nullable so the inspection time can be left unset.
        /// </summary>
        [Label("报检时间")]
        public static readonly Property<DateTime?> InspectDateTimeProperty = P<ShippingOqcInspection>.Register(e => e.InspectDateTime);
        /// <summary>
        /// 报检时间
        /// </summary>
        public DateTime? InspectDateTime
        {
            get { return GetProperty(InspectDateTimeProperty); }
            set { SetProperty(InspectDateTimeProperty, value); }
        }


    }

    /// <summary>
    /// Maps every property of the entity onto the SHIPPING_OQC_INSPECTION table and turns on
    /// phantom support.
    /// </summary>
    class ShippingOqcInspectionConfig : EntityConfig<ShippingOqcInspection>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_OQC_INSPECTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
