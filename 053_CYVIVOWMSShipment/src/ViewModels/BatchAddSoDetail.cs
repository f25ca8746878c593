/*
 * Defines the criteria objects for batch-adding shipping-order details from three sources.
 * BaseBatchAddSoDetailCritreia holds the shared filters: order type, a
 * return-against-original-receipt flag, supplier, shipping warehouse, owner code, item code and
 * item name. It has no Fetch of its own. Each subclass adds its own filters and overrides Fetch to
 * resolve ShippingOrderService and pass itself to a different method. Item type goes with detail
 * rows, the purchase order number with purchase-order returns, and purchase order, ASN and lot
 * numbers with ASN-detail returns.
 */
using CYVIVO.Services;
using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.LogEvent;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    #region 查询
    /// <summary>
    /// 批量添加查询基类
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量添加查询基类")]
    public class BaseBatchAddSoDetailCritreia : Criteria
    {
        #region 订单类型
        /// <summary>
        /// 单据类型属性
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.OrderType);

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType
        {
            // The order type filter is inherited by every subclass. Reads and writes go through
            // OrderTypeProperty, which is registered on the base type, so all three criteria share
            // one descriptor.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        #endregion

        #region 原收货单退货
        /// <summary>
        /// 原收货单退货属性
        /// </summary>
        [Label("原收货单退货")]
        public static readonly Property<bool> IsRecBillReturnProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.IsRecBillReturn);

        /// <summary>
        /// 原收货单退货
        /// </summary>
        public bool IsRecBillReturn
        {
            // The flag for returning against the original receipt is a plain bool, so it is either
            // on or off and has no unset state.
            get { return GetProperty(IsRecBillReturnProperty); }
            set { SetProperty(IsRecBillReturnProperty, value); }
        }
        #endregion

        #region 供应商
        /// <summary>
        /// 供应商属性
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.SupplierId);

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId
        {
            // The supplier filter is a nullable double, so it can carry no value at all, unlike
            // WarehouseId below.
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }
        #endregion

        #region 发货仓库
        /// <summary>
        /// 发货仓库属性
        /// </summary>
        [Label("发货仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.WarehouseId);

        /// <summary>
        /// 发货仓库Id
        /// </summary>
        public double WarehouseId
        {
            // The shipping warehouse id is a plain double, so it always holds some number whether
            // or not it has been set.
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }
        #endregion

        #region 货主编码
        /// <summary>
        /// 货主编码属性
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.ShipperCode);

        /// <summary>
        /// 货主编码
        /// </summary>
        public string ShipperCode
        {
            // The owner code filter is kept as a string, like the item code and item name filters
            // that follow.
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }
        #endregion

        #region 物料编码
        /// <summary>
        /// 物料编码属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // This filters on item code; ItemName below is a separate filter on the item name.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion

        #region 物料名称

        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseBatchAddSoDetailCritreia>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // The item name filter is the last of the shared fields that all three subclasses
            // inherit.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
    }


    /// <summary>
    /// 批量添加查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量添加查询")]
    public class BatchAddSoDetailCritreia : BaseBatchAddSoDetailCritreia
    {
        #region 基本类型
        /// <summary>
        /// 基本类型属性
        /// </summary>
        [Label("基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<BatchAddSoDetailCritreia>.Register(e => e.ItemType);

        /// <summary>
        /// 基本类型
        /// </summary>
        public ItemType? ItemType
        {
            // This nullable item type is added only to the detail criteria, so it can be left
            // without a value while the inherited filters are set.
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }
        #endregion

        protected override EntityList Fetch()
        {
            // Resolves ShippingOrderService when the query runs and passes this object, carrying
            // ItemType and the inherited filters, to GetBatchAddSoDetailViewModels. The returned
            // list is the query result.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetBatchAddSoDetailViewModels(this); ;
        }
    }
    /// <summary>
    /// 批量添加查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量采购订单退货添加查询")]
    public class BatchAddPoReturnCritreia : BaseBatchAddSoDetailCritreia
    {
        #region 采购订单号
        /// <summary>
        /// 采购订单号属性
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<BatchAddPoReturnCritreia>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            // PoNoProperty here is registered on BatchAddPoReturnCritreia. It is therefore a
            // different descriptor from the PoNoProperty of BatchAddAsnDtlReturnCritreia, even
            // though both hold a purchase order number.
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }
        #endregion



        protected override EntityList Fetch()
        {
            // Sends this purchase-order return criteria to GetBatchAddPoReturnViewModels. PoNo is
            // the only filter it adds beyond the base.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetBatchAddPoReturnViewModels(this);
        }
    }
    /// <summary>
    /// 批量添加查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量ASN退货添加查询")]
    public class BatchAddAsnDtlReturnCritreia : BaseBatchAddSoDetailCritreia
    {
        #region 采购订单号
        /// <summary>
        /// 采购订单号属性
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<BatchAddAsnDtlReturnCritreia>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            // This purchase order number filter for ASN-detail returns is registered on this class
            // and is not shared with BatchAddPoReturnCritreia.
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }
        #endregion

        #region ASN单号
        /// <summary>
        /// ASN单号属性
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<BatchAddAsnDtlReturnCritreia>.Register(e => e.AsnNo);

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            // The ASN number filter is one of the two fields this class adds beyond PoNo.
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }
        #endregion


        #region 批次号
        /// <summary>
        /// 批次号属性
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotNoProperty = P<BatchAddAsnDtlReturnCritreia>.Register(e => e.LotNo);

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotNo
        {
            // The lot number filter exists only on the ASN-detail return criteria.
            get { return GetProperty(LotNoProperty); }
            set { SetProperty(LotNoProperty, value); }
        }
        #endregion

        protected override EntityList Fetch()
        {
            // Passes this ASN-detail return criteria to GetBatchAddAsnDtlReturnViewModels. It
            // carries PoNo, AsnNo, LotNo and the inherited filters, and the service's returned
            // list becomes the result.
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetBatchAddAsnDtlReturnViewModels(this); ;
        }
    }
    #endregion
}
