/*
 * Holds the filter values for a query of virtual-warehouse ASN receipts and hands the whole
 * criteria object to AsnController.GetVirtualWhAsns when the framework asks it to fetch. Each
 * filter is a registered property read and written through GetProperty and SetProperty, so the
 * values travel with this instance into the controller. The state, order type and warehouse
 * filters are nullable, so each can be left without a value.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 虚仓入库查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("虚仓入库查询")]
    public class VirtualWhAsnCriteria : Criteria
    {
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<VirtualWhAsnCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<VirtualWhAsnCriteria>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<VirtualWhAsnCriteria>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        [Label("送货单类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<VirtualWhAsnCriteria>.Register(e => e.OrderType);
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The warehouse is filtered by a bare nullable double id, not by a warehouse entity
        /// reference.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<VirtualWhAsnCriteria>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("ASN单状态")]
        public static readonly Property<AsnState?> AsnStateProperty = P<VirtualWhAsnCriteria>.Register(e => e.AsnState);
        public AsnState? AsnState
        {
            get { return GetProperty(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }

        /// <summary>
        /// The query runs in AsnController, which is resolved from the service container on every
        /// fetch. This object is passed as it is, so every filter set above reaches the controller,
        /// and the list it returns is the result of the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnController>().GetVirtualWhAsns(this);
        }
    }
}
