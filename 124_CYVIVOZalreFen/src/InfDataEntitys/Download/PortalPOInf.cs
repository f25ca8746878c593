/*
 * Defines the purchase-order header record for the portal download interface table, with its
 * detail lines reachable as a child list. Each scalar value is held through a static Property
 * field registered with P<PortalPOInf>.Register. Its instance accessor reads and writes only
 * through GetProperty and SetProperty with that field, so when a property is added or renamed, the
 * field and its accessor must change together. The class extends DownloadBaseEntity, and
 * PortalPOInfConfig maps it to its table.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using System;
using System.Linq.Expressions;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    ///  门户采购订单中间表
    /// </summary>
    [RootEntity]
    [Serializable]
    [CriteriaQuery]
    [Label("门户采购订单中间表")]
    public class PortalPOInf : DownloadBaseEntity
    {
        #region Properties

        ///<summary>
        /// 采购订单号
        ///</summary>
        [Label("采购订单号")]
        public static readonly Property<string> NoProperty = P<PortalPOInf>.Register(e => e.No);
        
        ///<summary>
        /// 采购订单号
        ///</summary>
        public string No
        {
            // Reads the value stored under NoProperty; the lambda e => e.No ties this accessor to
            // that field, so renaming one means renaming both.
            get { return GetProperty(NoProperty); }
            // Writes go through SetProperty with the registered field, so the value lives with the
            // entity's managed properties rather than in a backing variable.
            set { SetProperty(NoProperty, value); }
        }

        ///<summary>
        /// 审核时间
        ///</summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<PortalPOInf>.Register(e => e.AuditDate);
        
        ///<summary>
        /// 审核时间
        ///</summary>
        public DateTime? AuditDate
        {
            // Nullable: null means no audit time has been recorded, so callers must check HasValue
            // before doing date arithmetic.
            get { return GetProperty(AuditDateProperty); }
            set { SetProperty(AuditDateProperty, value); }
        }

        ///<summary>
        /// 已收数量(主)
        ///</summary>
        [Label("已收数量(主)")]
        public static readonly Property<decimal?> ReceiveQtyProperty = P<PortalPOInf>.Register(e => e.ReceiveQty);
        
        ///<summary>
        /// 已收数量(主)
        ///</summary>
        public decimal? ReceiveQty
        {
            // Quantities use decimal? so fractional received amounts keep exact precision, and
            // null stays distinct from a received quantity of 0.
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        ///<summary>
        /// 采购订单中间表明细列表
        ///</summary>
        [Label("采购订单中间表明细列表")]
        public static readonly ListProperty<EntityList<PortalPODetailInf>> PortalPODetailInfListProperty = P<PortalPOInf>.RegisterList(e => e.PortalPODetailInfList);
        
        ///<summary>
        /// 采购订单中间表明细列表
        ///</summary>
        public EntityList<PortalPODetailInf> PortalPODetailInfList
        {
            // There is no setter, so the detail collection is never replaced; callers change
            // details by adding to or removing from the returned EntityList.
            get { return GetLazyList(PortalPODetailInfListProperty); }
        }

        ///<summary>
        /// 数据来源类型
        ///</summary>
        [Label("数据来源类型")]
        public static readonly Property<CYVIVO.Common.SourceType> SourceTypeProperty = P<PortalPOInf>.Register(e => e.SourceType);
        
        ///<summary>
        /// 数据来源类型
        ///</summary>
        public CYVIVO.Common.SourceType SourceType
        {
            // SourceType is read and written like the other scalar values, through its single
            // SourceTypeProperty registration.
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        ///<summary>
        /// 收货仓库Id
        ///</summary>
        [Label("收货仓库Id")]
        public static readonly Property<double?> ReceivingWarehouseIdProperty = P<PortalPOInf>.Register(e => e.ReceivingWarehouseId);
        
        ///<summary>
        /// 收货仓库Id
        ///</summary>
        public double? ReceivingWarehouseId
        {
            // Warehouse ids are stored as double? while the code beside them is a string; the Id
            // and the Code are separate values, and neither setter updates the other.
            get { return GetProperty(ReceivingWarehouseIdProperty); }
            set { SetProperty(ReceivingWarehouseIdProperty, value); }
        }

        ///<summary>
        /// 收货仓库编码
        ///</summary>
        [Label("收货仓库编码")]
        public static readonly Property<string> ReceivingWarehouseCodeProperty = P<PortalPOInf>.Register(e => e.ReceivingWarehouseCode);
        
        ///<summary>
        /// 收货仓库编码
        ///</summary>
        public string ReceivingWarehouseCode
        {
            get { return GetProperty(ReceivingWarehouseCodeProperty); }
            set { SetProperty(ReceivingWarehouseCodeProperty, value); }
        }

        ///<summary>
        /// 订单状态
        ///</summary>
        [Label("订单状态")]
        public static readonly Property<CYVIVO.PO.PurchaseOrders.State> PoStateProperty = P<PortalPOInf>.Register(e => e.PoState);
        
        ///<summary>
        /// 订单状态
        ///</summary>
        public CYVIVO.PO.PurchaseOrders.State PoState
        {
            // PoState is typed with the State enum from the purchase-order namespace, the same
            // type its Property<State> field was registered with.
            get { return GetProperty(PoStateProperty); }
            set { SetProperty(PoStateProperty, value); }
        }

        ///<summary>
        /// 供应商Id
        ///</summary>
        [Label("供应商Id")]
        public static readonly Property<double> SupplierIdProperty = P<PortalPOInf>.Register(e => e.SupplierId);
        
        ///<summary>
        /// 供应商Id
        ///</summary>
        public double SupplierId
        {
            // SupplierId is a plain double, the only non-nullable Id in this class, so it cannot
            // hold null to mean that no supplier is set.
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        ///<summary>
        /// 供应商编码
        ///</summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<PortalPOInf>.Register(e => e.SupplierCode);
        
        ///<summary>
        /// 供应商编码
        ///</summary>
        public string SupplierCode
        {
            // SupplierCode is set independently of SupplierId; whoever fills the record must keep
            // the two consistent.
            get { return GetProperty(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        ///<summary>
        /// 订单类型
        ///</summary>
        [Label("订单类型")]
        public static readonly Property<CYVIVO.PO.PurchaseOrders.PoOrderType> OrderTypeProperty = P<PortalPOInf>.Register(e => e.OrderType);
        
        ///<summary>
        /// 订单类型
        ///</summary>
        public CYVIVO.PO.PurchaseOrders.PoOrderType OrderType
        {
            // OrderType is a non-nullable PoOrderType, so every record carries a concrete order
            // type value.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        ///<summary>
        /// 审核人Id
        ///</summary>
        [Label("审核人Id")]
        public static readonly Property<double?> AuditorIdProperty = P<PortalPOInf>.Register(e => e.AuditorId);
        
        ///<summary>
        /// 审核人Id
        ///</summary>
        public double? AuditorId
        {
            // AuditorId goes with AuditDate; both are nullable, so an unaudited record can leave
            // both null.
            get { return GetProperty(AuditorIdProperty); }
            set { SetProperty(AuditorIdProperty, value); }
        }

        ///<summary>
        /// 审核人编码
        ///</summary>
        [Label("审核人编码")]
        public static readonly Property<string> AuditorCodeProperty = P<PortalPOInf>.Register(e => e.AuditorCode);
        
        ///<summary>
        /// 审核人编码
        ///</summary>
        public string AuditorCode
        {
            // Like the other Code fields, AuditorCode is a free string, with no length or format
            // check in this class.
            get { return GetProperty(AuditorCodeProperty); }
            set { SetProperty(AuditorCodeProperty, value); }
        }

        ///<summary>
        /// 采购员Id
        ///</summary>
        [Label("采购员Id")]
        public static readonly Property<double?> MerchandiserIdProperty = P<PortalPOInf>.Register(e => e.MerchandiserId);
        
        ///<summary>
        /// 采购员Id
        ///</summary>
        public double? MerchandiserId
        {
            // The merchandiser Id and code follow the same pattern as the auditor pair: a nullable
            // double id plus a string code.
            get { return GetProperty(MerchandiserIdProperty); }
            set { SetProperty(MerchandiserIdProperty, value); }
        }

        ///<summary>
        /// 采购员编码
        ///</summary>
        [Label("采购员编码")]
        public static readonly Property<string> MerchandiserCodeProperty = P<PortalPOInf>.Register(e => e.MerchandiserCode);
        
        ///<summary>
        /// 采购员编码
        ///</summary>
        public string MerchandiserCode
        {
            // MerchandiserCode is stored apart from MerchandiserId; setting one leaves the other
            // unchanged.
            get { return GetProperty(MerchandiserCodeProperty); }
            set { SetProperty(MerchandiserCodeProperty, value); }
        }

        ///<summary>
        /// 来源主键
        ///</summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<PortalPOInf>.Register(e => e.SourceKey);
        
        ///<summary>
        /// 来源主键
        ///</summary>
        public string SourceKey
        {
            // SourceKey is a plain string; this class does not enforce uniqueness, so duplicates
            // are possible unless the table or the caller prevents them.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        ///<summary>
        /// ERP订单关闭状态
        ///</summary>
        [Label("ERP订单关闭状态")]
        public static readonly Property<CYVIVO.PO.PurchaseOrders.FMRPCloseStatus?> FMRPCloseStatusProperty = P<PortalPOInf>.Register(e => e.FMRPCloseStatus);
        
        ///<summary>
        /// ERP订单关闭状态
        ///</summary>
        public CYVIVO.PO.PurchaseOrders.FMRPCloseStatus? FMRPCloseStatus
        {
            // FMRPCloseStatus is nullable: null means no close status was provided, which is
            // distinct from every enum member.
            get { return GetProperty(FMRPCloseStatusProperty); }
            set { SetProperty(FMRPCloseStatusProperty, value); }
        }

        /// <summary>
        ///  门户采购订单中间表
        /// </summary>
        public PortalPOInf()
        {
        }

    #endregion
    }
}
