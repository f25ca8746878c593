/*
 * Defines the detail line of a virtual-warehouse outbound order, its table mapping, and a
 * save-time rule on the order header. Each detail line links to its VirtualWhOutSo header through
 * ShippingOrderId. The read-only view properties read header fields through that link: number,
 * state, warehouse, order type, shipper and supplier. The config maps the detail onto the
 * SHIPPING_ORDER_DTL table and keeps several inherited values out of it. The rule checks header
 * fields whenever an order is added or updated.
 */
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Registered as a child entity; the master reference below ties each line to its
    /// VirtualWhOutSo header.
    /// </summary>
    [Serializable]
    [ChildEntity]
    /// <summary>
    /// 虚仓出库明细实体
    /// </summary>
    [DisplayMember("LineNo")]
    [Label("虚仓出库明细")]
    public class VirtualWhOutSoDetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// Master-type reference id to the owning header; ShippingOrder below is registered on this
        /// id, so the id is the stored link and the header entity is resolved from it.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<VirtualWhOutSoDetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Master);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<VirtualWhOutSo> ShippingOrderProperty = P<VirtualWhOutSoDetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public VirtualWhOutSo ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// From here on each property is a view with no setter, registered with a path that starts
        /// at ShippingOrder, so its value follows the header; for example ShippingOrderNo yields
        /// the header's No.
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        public bool IsPartShipping { get { return GetProperty(IsPartShippingProperty); } }

        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo { get { return GetProperty(ShippingOrderNoProperty); } }

        /// <summary>
        /// This path goes two hops, through the header's Transaction to its Name.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);
        public string TransactionName { get { return GetProperty(TransactionNameProperty); } }

        /// <summary>
        /// Also two hops, header to its shipping warehouse to Code; ShippingWarehouseId below gives
        /// that same warehouse's id.
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        public string ShippingWareHouseCode { get { return GetProperty(ShippingWareHouseCodeProperty); } }

        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);
        public ShippingOrderState ShippingOrderState { get { return GetProperty(ShippingOrderStateProperty); } }

        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);
        public string RequireNo { get { return GetProperty(RequireNoProperty); } }

        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);
        public double ShippingWarehouseId { get { return GetProperty(ShippingWarehouseIdProperty); } }

        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public OrderType OrderType { get { return GetProperty(OrderTypeProperty); } }

        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);
        public string ShipperCode { get { return GetProperty(ShipperCodeProperty); } }

        /// <summary>
        /// Nullable because it mirrors the header's nullable SupplierId; a header without a
        /// supplier yields null here.
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<VirtualWhOutSoDetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);
        public double? SupplierId { get { return GetProperty(SupplierIdProperty); } }
    }

    /// <summary>
    /// 虚仓出库明细选项配置
    /// </summary>
    internal class VirtualWhOutSoDetailConfig : EntityConfig<VirtualWhOutSoDetail>
    {
        /// <summary>
        /// Maps every property to SHIPPING_ORDER_DTL, then opts out the values that are not table
        /// columns.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
            Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);

            // Quantity extensions, date and batch flags and on-hand quantity are excluded from the
            // column mapping, so this mapping neither reads nor writes them in the table.
            Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();

            Meta.Property(ShippingOrderDetailBase.IsProductDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsCollectDateProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsProductBatchProperty).DontMapColumn();

            Meta.Property(ShippingOrderDetailBase.IsBatchArr05Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr06Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr07Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr08Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr09Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr10Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr11Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr12Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.OnhandQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 虚仓出库管理验证规则
    /// </summary>
    [DisplayName("虚仓出库管理验证规则")]
    [Description("虚仓出库管理验证规则")]
    public class VirtualWhOutSoNotNullRule : EntityRule<VirtualWhOutSo>
    {
        /// <summary>
        /// Scope limits the rule to entities being added or updated; other entity statuses are not
        /// checked.
        /// </summary>
        public VirtualWhOutSoNotNullRule() : base()
        {
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        /// <summary>
        /// Checks run one after another and each failure assigns BrokenDescription, so when several
        /// fail the last failing message is the one left. Example: IsAllotType true with
        /// RecWarehouseId null sets the receiving-warehouse message, and the final check is skipped
        /// because RecWarehouseId is null.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            VirtualWhOutSo soBill = entity as VirtualWhOutSo;
            //单据类型为工单发料、其他出库，则部门不能为空
            if ((soBill.OrderType == OrderType.WorkFeedSO || soBill.OrderType == OrderType.MiscOutSO) && soBill.EnterpriseId == null)
            {
                e.BrokenDescription = "单据类型工单发料、其他出库时，部门不能为空！".L10N();
            }

            //单据类型为外协工单发料时，则部门或供应商不能为空
            if (soBill.OrderType == OrderType.OutProcessSO && soBill.SupplierId == null && soBill.EnterpriseId == null)
            {
                // Reached only when both SupplierId and EnterpriseId are null; either one alone
                // satisfies an outside-processing order.
                e.BrokenDescription = "单据类型为外协工单发料时，部门或供应商不能为空！".L10N();
            }


            // 需求单发过来的单据虚拟出库时会勾选上调拨模式为是
            if (soBill.IsAllotType)
            {
                // In allot mode a receiving warehouse must be set.
                if (soBill.RecWarehouseId == null)
                {
                    e.BrokenDescription = "调拨模式为True时，收货仓库必填".L10N();
                }
            }

            // Applies regardless of allot mode: a set receiving warehouse must differ from
            // ShippingWareHouseId, while a null one skips the check.
            if (soBill.RecWarehouseId != null && soBill.RecWarehouseId == soBill.ShippingWareHouseId)
            {
                e.BrokenDescription = "收货仓库不能和发货仓库一致".L10N();
            }
        }
    }
}
