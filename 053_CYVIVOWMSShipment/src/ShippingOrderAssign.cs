/*
 * Describes one stock allocation row under a shipping order: the row is a child entity whose
 * parent is the shipping order, and it also points at one order detail line. Nearly all properties
 * declared here are read-only view properties registered with RegisterView, so their values are
 * projected through references such as ShippingOrder, ShippingOrderDetail, Item, Shipper or
 * SourceStorageLocation and are not held on the row. Plain computed properties then read lot
 * attributes and print fields through null-conditional chains, and a few of them resolve services
 * on every read. IsPiecePick is true only for a real LPN (neither empty nor "*") whose on-hand
 * quantity exceeds AssignQty, for example 3 assigned out of 10 on hand.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.CSM;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Inspections;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Warehouses;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单分配信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("AssignerId")]
    [Label("发运单分配信息")]
    public class ShippingOrderAssign : ShippingOrderAssignBase
    {
        #region 属性
        /// <summary>
        /// ReferenceType.Parent marks the shipping order as the owner of this row, which matches
        /// the ChildEntity attribute on the class; the id is held as a double.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOrderAssign>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against ShippingOrderIdProperty, so this entity property and the id property
        /// above describe one reference, not two separate fields.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ShippingOrderAssign>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity<ShippingOrder>(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value, ManagedPropertyChangedSource.SetMethod); }
        }

        /// <summary>
        /// Read through Item, so the value follows the item's own source type; like most view
        /// properties here it has only a getter.
        /// </summary>
        [Label("物料来源")]
        public static readonly Property<CYVIVO.Items.ItemSourceType?> ItemSourceTypeProperty = P<ShippingOrderAssign>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        public CYVIVO.Items.ItemSourceType? ItemSourceType { get { return GetProperty(ItemSourceTypeProperty); } }


        /// <summary>
        /// Unlike ShippingOrderId, this reference has no ReferenceType.Parent, so the detail line
        /// is an ordinary reference; it shares its label with ShippingOrderDetailLineNo below,
        /// though this property holds the id.
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<ShippingOrderAssign>.RegisterRefId(e => e.ShippingOrderDetailId);
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<ShippingOrderAssign>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return GetRefEntity<ShippingOrderDetail>(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value, ManagedPropertyChangedSource.SetMethod); }
        }

        /// <summary>
        /// Projected from the parent order's No, so it follows the order and is never set on this
        /// row.
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOrderAssign>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        [Label("收货仓库")]
        public static readonly Property<double?> RecWarehouseIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.RecWarehouseId, p => p.ShippingOrder.RecWarehouseId);
        public double? RecWarehouseId
        {
            get { return GetProperty(RecWarehouseIdProperty); }
        }

        /// <summary>
        /// State and OrderState below both project ShippingOrder.OrderState, so they always hold
        /// the same order-level value; the line-level state is ShippingOrderDetailPickState.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<ShippingOrderAssign>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        public ShippingOrderState State
        {
            get { return GetProperty(StateProperty); }
        }

        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ShippingOrderAssign>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// Goes two hops, through ShippingOrder and its ShippingWareHouse, to reach the code;
        /// WarehouseId further down reads the order's ShippingWareHouseId for the same warehouse.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ShippingOrderAssign>.RegisterView(e => e.WarehouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// Reads the Shipper referenced by this row itself, while ShipperCode further down comes
        /// from ShippingOrder.ShipperCode, so the two can come from different sources.
        /// </summary>
        [Label("发货人")]
        public static readonly Property<string> ShipperNameProperty = P<ShippingOrderAssign>.RegisterView(e => e.ShipperName, p => p.Shipper.Name);
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
        }

        /// <summary>
        /// Mirrors the detail line's LineNo; unlike most view properties in this class it also
        /// exposes a setter, as QuaInspectionState does.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<ShippingOrderAssign>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
            set { SetProperty(ShippingOrderDetailLineNoProperty, value); }
        }

        /// <summary>
        /// The Appoint* values are the area, location and lot designated on the detail line, not
        /// the ones actually allocated to this row.
        /// </summary>
        [Label("指定库区")]
        public static readonly Property<double?> AppointStorageAreaIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.AppointStorageAreaId, p => p.ShippingOrderDetail.AppointStorageAreaId);
        public double? AppointStorageAreaId
        {
            get { return GetProperty(AppointStorageAreaIdProperty); }
        }

        [Label("指定库位")]
        public static readonly Property<double?> AppointStorageLocationIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.AppointStorageLocationId, p => p.ShippingOrderDetail.AppointStorageLocationId);
        public double? AppointStorageLocationId
        {
            get { return GetProperty(AppointStorageLocationIdProperty); }
        }

        /// <summary>
        /// Comes from the area of the allocated SourceStorageLocation, so it can differ from
        /// AppointStorageAreaId, which is taken from the detail line; it is a non-nullable double.
        /// </summary>
        [Label("库区")]
        public static readonly Property<double> StorageAreaIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.StorageAreaId, p => p.SourceStorageLocation.AreaId);
        public double StorageAreaId
        {
            get { return GetProperty(StorageAreaIdProperty); }
        }

        [Label("指定批次")]
        public static readonly Property<double?> AppointLotIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.AppointLotId, p => p.ShippingOrderDetail.AppointLotId);
        public double? AppointLotId
        {
            get { return GetProperty(AppointLotIdProperty); }
        }

        /// <summary>
        /// Non-nullable, unlike RecWarehouseId, and holds the shipping warehouse's id, not the
        /// receiving one.
        /// </summary>
        [Label("发货仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<ShippingOrderAssign>.RegisterView(e => e.WarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
        }

        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<ShippingOrderAssign>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        /// <summary>
        /// Inspection state and result are taken from the detail line, so every allocation row of
        /// one line shows the same values.
        /// </summary>
        [Label("报检状态")]
        public static readonly Property<QuaInspectionState?> QuaInspectionStateProperty = P<ShippingOrderAssign>.RegisterView(e => e.QuaInspectionState, p => p.ShippingOrderDetail.QuaInspectionState);
        public QuaInspectionState? QuaInspectionState
        {
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<ShippingOrderAssign>.RegisterView(e => e.InspectionResult, p => p.ShippingOrderDetail.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
        }

        [Label("是否部分发货")]
        public static readonly Property<bool> IsPartShippingProperty = P<ShippingOrderAssign>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        public bool IsPartShipping
        {
            get { return GetProperty(IsPartShippingProperty); }
        }

        [Label("订单状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOrderAssign>.RegisterView(e => e.OrderState, p => p.ShippingOrder.OrderState);
        public ShippingOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
        }

        /// <summary>
        /// Projects the detail line's OrderState, giving the pick state of that line as opposed to
        /// the state of the whole order.
        /// </summary>
        [Label("明细拣货状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderDetailPickStateProperty = P<ShippingOrderAssign>.RegisterView(e => e.ShippingOrderDetailPickState, p => p.ShippingOrderDetail.OrderState);
        public ShippingOrderState ShippingOrderDetailPickState
        {
            get { return GetProperty(ShippingOrderDetailPickStateProperty); }
        }
        #endregion

        #region 批次属性、来源库位
        /// <summary>批次生产日期（取分配批次）</summary>
        public DateTime? LotAtt01 => this.Lot?.LotAtt01;
        /// <summary>批次失效日期（取分配批次）</summary>
        public DateTime? LotAtt02 => this.Lot?.LotAtt02;
        /// <summary>批次属性04（取分配批次）</summary>
        public string LotAtt04 => this.Lot?.LotAtt04;
        /// <summary>来源库位名称</summary>
        public string SourceStorageLocationName => this.SourceStorageLocation?.Name;
        #endregion

        #region 打印字段
        // 单据、标签打印的字段（R_ 前缀），取值与打印转换一致
        private CYVIVO.WMS.Common.ItemCusotmerAlias GetCustomerAlias() => this.ShippingOrder != null && this.ShippingOrder.CustomerId.HasValue
            ? AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemCusotmerAlias(this.ItemId, this.ShippingOrder.CustomerId.Value) : null;
        /// <summary>
        /// Each print field uses null-conditional access, so a missing reference yields null
        /// instead of throwing; the fields are computed on every access and keep no copy of the
        /// values.
        /// </summary>
        public string R_ItemCode => this.Item?.Code;
        public string R_ItemName => this.Item?.Name;
        public string R_ItemSpecificationModel => this.Item?.SpecificationModel;
        public string R_UnitCode => this.Item?.Unit?.Code;
        public string R_UnitName => this.Item?.Unit?.Name;
        /// <summary>
        /// Source, picking and target locations are three separate references, so the printed
        /// picking location can differ from the allocated source location.
        /// </summary>
        public string R_SourceLocationName => this.SourceStorageLocation?.Name;
        public string R_SourceLotCode => this.Lot?.Code;
        public string R_PickingLocationName => this.PickingStorageLocation?.Name;
        public string R_TargetLocationName => this.TargetStorageLocation?.Name;
        public string R_AssignerCode => this.Assigner?.Code;
        public string R_PickerCode => this.Picker?.Code;
        /// <summary>
        /// R_ProductBatch is the allocated Lot's LotAtt04, the same value as LotAtt04 above, while
        /// R_PickingProductBatch reads PickingLot and can differ when another lot was picked.
        /// </summary>
        public string R_ProductBatch => this.Lot?.LotAtt04;
        public string R_PickingProductBatch => this.PickingLot?.LotAtt04;
        public string R_LotAtt09 => this.Lot?.LotAtt09;
        public string R_PickingLotAtt09 => this.PickingLot?.LotAtt09;
        public string R_LineNo => this.ShippingOrderDetail?.LineNo;
        /// <summary>
        /// In this .NET format string the slash stands for the current culture's date separator and
        /// HH gives a 24-hour clock; a null ShippingDate gives null.
        /// </summary>
        public string R_ShippingDate => this.ShippingDate?.ToString("yyyy/MM/dd HH:mm:ss");
        /// <summary>
        /// Returns an empty string, not null, when Item is missing; otherwise it resolves the
        /// receipt service on every read and passes the item id and the lot code, which is null
        /// when no Lot is set.
        /// </summary>
        public string R_SourceWOs => this.Item == null ? string.Empty
            : AppRuntime.Service.Resolve<CYVIVO.EventMessages.IReceipt>().GetResourceWorkOrderByItemId(this.Item.Id, this.Lot?.Code);
        /// <summary>
        /// Each alias field calls GetCustomerAlias again, resolving the controller and looking up
        /// the alias once per field; without an order, or without a CustomerId on it, all four
        /// return null.
        /// </summary>
        public string R_AliasCode => GetCustomerAlias()?.CodeAlias;
        public string R_AliasName => GetCustomerAlias()?.NameAlias;
        public string R_AliasSpecification => GetCustomerAlias()?.SpecificationAlias;
        public string R_AliasUnit => GetCustomerAlias()?.UnitName;
        /// <summary>
        /// Customer, supplier and enterprise all come from the parent order, so a row without a
        /// ShippingOrder prints none of them.
        /// </summary>
        public string R_CustomerCode => this.ShippingOrder?.Customer?.Code;
        public string R_CustomerName => this.ShippingOrder?.Customer?.Name;
        public string R_SupplierCode => this.ShippingOrder?.Supplier?.Code;
        public string R_SupplierName => this.ShippingOrder?.Supplier?.Name;
        public string R_EnterpriseCode => this.ShippingOrder?.Enterprise?.Code;
        public string R_EnterpriseName => this.ShippingOrder?.Enterprise?.Name;
        public string R_Contacts => this.ShippingOrder?.Contacts;
        public string R_ContactsNumber => this.ShippingOrder?.ContactsNumber;
        public string R_Connecter => this.ShippingOrder?.Connecter;
        public string R_Address => this.ShippingOrder?.Address;
        public string R_CollectCompany => this.ShippingOrder?.CollectCompany;
        public string R_BillNo => this.ShippingOrder?.No;
        /// <summary>
        /// When ShippingOrderDetail is null the null-conditional chain stops before ToLabel, so the
        /// result is null and not a label for a default value.
        /// </summary>
        public string R_ProductType => this.ShippingOrderDetail?.ProductType.ToLabel();
        /// <summary>
        /// Same value as ShipperName above, but read from the Shipper reference directly and not
        /// through the registered view property.
        /// </summary>
        public string R_ShipperName => this.Shipper?.Name;
        #endregion

        #region 确认分配用名
        /// <summary>库存Id（批次LPN库存）</summary>
        public double OnhandId => LotLpnOnhandId;
        /// <summary>分配库位Id</summary>
        public double SourceLocIds => SourceStorageLocationId;
        /// <summary>拣货来源库位（分配库位）</summary>
        public StorageLocation PickSourceStorageLocation => SourceStorageLocation;
        /// <summary>是否拆零拣选：只拣LPN库存的一部分</summary>
        public bool IsPiecePick => !string.IsNullOrEmpty(Lpn) && Lpn != "*" && LotLpnOnhand != null && AssignQty < LotLpnOnhand.Qty;
        #endregion
    }
}
