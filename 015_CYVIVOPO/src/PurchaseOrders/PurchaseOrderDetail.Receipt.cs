/*
 * Extends the purchase-order line with the fields used when receiving goods. Four unregistered
 * properties expose existing values under other names: the line Id, the order number, the header's
 * supplier and the delivery date. The rest are managed properties stored on the line itself: a
 * reference order number, a package rule given both as an Id and as an entity, two net weights and
 * a remark. Only DelDate among the aliases can be written.
 */
using System;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 采购订单明细：收货（盲收）用到的字段
    /// </summary>
    public partial class PurchaseOrderDetail
    {
        /// <summary>订单行Id</summary>
        public double EntityId
        {
            get { return this.Id; }
        }

        /// <summary>采购订单号（即 PurchaseOrderNo）</summary>
        public string PONo
        {
            get { return this.PurchaseOrderNo; }
        }

        /// <summary>供应商（订单头的供应商）</summary>
        public Supplier Supplier
        {
            // The null-conditional returns null instead of throwing when the line has no
            // PurchaseOrder.
            get { return this.PurchaseOrder?.Supplier; }
        }

        /// <summary>交货日期（即 DeliveryDate）</summary>
        public DateTime DelDate
        {
            get { return this.DeliveryDate; }
            // Writing DelDate writes DeliveryDate, so reading either name always gives the same
            // value.
            set { this.DeliveryDate = value; }
        }

        [Label("参考采购单号"), MaxLength(80)]
        public static readonly Property<string> RefPONoProperty = P<PurchaseOrderDetail>.Register(e => e.RefPONo);
        /// <summary>参考采购单号</summary>
        public string RefPONo
        {
            get { return GetProperty(RefPONoProperty); }
            set { SetProperty(RefPONoProperty, value); }
        }

        [Label("包装规则")]
        public static readonly IRefIdProperty PackageRuleIdProperty = P<PurchaseOrderDetail>.RegisterRefId(e => e.PackageRuleId, ReferenceType.None);
        /// <summary>包装规则Id</summary>
        public double? PackageRuleId
        {
            get { return GetRefNullableId(PackageRuleIdProperty); }
            set { SetRefNullableId(PackageRuleIdProperty, value); }
        }
        /// <summary>
        /// Bound to PackageRuleIdProperty, so PackageType and PackageRuleId describe the same
        /// reference from two sides.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> PackageTypeProperty = P<PurchaseOrderDetail>.RegisterRef(e => e.PackageType, PackageRuleIdProperty);
        /// <summary>包装规则</summary>
        public ItemPackageRule PackageType
        {
            get { return GetRefEntity(PackageTypeProperty); }
            set { SetRefEntity(PackageTypeProperty, value); }
        }

        [Label("净重")]
        public static readonly Property<decimal?> NetWeightProperty = P<PurchaseOrderDetail>.Register(e => e.NetWeight);
        /// <summary>净重</summary>
        public decimal? NetWeight
        {
            get { return GetProperty(NetWeightProperty); }
            set { SetProperty(NetWeightProperty, value); }
        }

        [Label("总净重")]
        public static readonly Property<decimal?> TotalNetWeightProperty = P<PurchaseOrderDetail>.Register(e => e.TotalNetWeight);
        /// <summary>总净重</summary>
        public decimal? TotalNetWeight
        {
            get { return GetProperty(TotalNetWeightProperty); }
            set { SetProperty(TotalNetWeightProperty, value); }
        }

        [Label("备注"), MaxLength(500)]
        public static readonly Property<string> RemarkProperty = P<PurchaseOrderDetail>.Register(e => e.Remark);
        /// <summary>备注</summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }
}
