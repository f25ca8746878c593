/*
 * Models one detail line of a cost-center material requisition shipping order (CostCenterSO) and
 * the save rules around it. The line stores its own parent id and cost center id. Many read-only
 * view properties pull values such as the order number, state, warehouse and transaction through
 * the ShippingOrder reference, so they follow the parent. The config maps the line to
 * SHIPPING_ORDER_DTL but leaves several inherited properties out of the table. The before-save
 * handlers check required fields on the line and set PostingInvOrg on the header. The after-save
 * handler calls ShippingOrderService to update related purchase-order lines on insert and update,
 * and to clean up assignment on delete.
 */
using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Util;
using CYVIVO.WMS.Warehouses;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment
{
    ///<summary>
    ///发运单明细（成本中心领料）
    ///</summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("LineNo")]
    [Label("发运单明细（成本中心领料）")]
    public class CostCenterSODetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// Parent reference to the owning CostCenterSO; ShippingOrderProperty below resolves the
        /// entity from this id.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<CostCenterSODetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);

        public double ShippingOrderId
        {
            get { return (double)this.GetRefId(ShippingOrderIdProperty); }
            set { this.SetRefId(ShippingOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<CostCenterSO> ShippingOrderProperty = P<CostCenterSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        public CostCenterSO ShippingOrder
        {
            get { return this.GetRefEntity<CostCenterSO>(ShippingOrderProperty); }
            set { this.SetRefEntity(ShippingOrderProperty, value); }
        }

        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterSODetail>.RegisterRefId(e => e.CostCenterId, ReferenceType.Normal);
        public double? CostCenterId
        {
            get { return (double?)this.GetRefNullableId(CostCenterIdProperty); }
            set { this.SetRefNullableId(CostCenterIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Resources.CostCenters.CostCenter> CostCenterProperty = P<CostCenterSODetail>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CYVIVO.Resources.CostCenters.CostCenter CostCenter
        {
            get { return this.GetRefEntity(CostCenterProperty); }
            set { this.SetRefEntity(CostCenterProperty, value); }
        }

        /// <summary>
        /// The RegisterView properties from here down are read-only projections through
        /// ShippingOrder. They have no setters and no backing value on the line, so to change them
        /// the parent must change.
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty = P<CostCenterSODetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);

        public bool IsPartShipping
        {
            get { return this.GetProperty(IsPartShippingProperty); }
        }

        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<CostCenterSODetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
        }

        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<CostCenterSODetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);

        public string TransactionName
        {
            get { return this.GetProperty(TransactionNameProperty); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<CostCenterSODetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);

        public string ShippingWareHouseCode
        {
            get { return this.GetProperty(ShippingWareHouseCodeProperty); }
        }

        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<CostCenterSODetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);

        public ShippingOrderState ShippingOrderState
        {
            get { return this.GetProperty(ShippingOrderStateProperty); }
        }

        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<CostCenterSODetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);

        public string RequireNo
        {
            get { return this.GetProperty(RequireNoProperty); }
        }

        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<CostCenterSODetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);

        public double ShippingWarehouseId
        {
            get { return this.GetProperty(ShippingWarehouseIdProperty); }
        }

        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<CostCenterSODetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);

        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
        }

        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<CostCenterSODetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);

        public string ShipperCode
        {
            get { return this.GetProperty(ShipperCodeProperty); }
        }

        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<CostCenterSODetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);

        public string TransactionCode
        {
            get { return this.GetProperty(TransactionCodeProperty); }
        }

        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P<CostCenterSODetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);

        public bool IsPickByPackage
        {
            get { return this.GetProperty(IsPickByPackageProperty); }
        }

        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<CostCenterSODetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);

        public double? SupplierId
        {
            get { return this.GetProperty(SupplierIdProperty); }
        }

        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<CostCenterSODetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);

        public bool IsWo
        {
            get { return this.GetProperty(IsWoProperty); }
        }

        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty = P<CostCenterSODetail>.RegisterView(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);

        public bool IsWoShip
        {
            get { return this.GetProperty(IsWoShipProperty); }
        }
    }

    internal class CostCenterSODetailConfig : EntityConfig<CostCenterSODetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every property first; the calls below then narrow that mapping for specific
            // inherited properties.
            Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
            // Widens the OrderNo column to length 160 for this entity's mapping.
            Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);
            // These inherited properties are not mapped to columns, so their values are not
            // persisted with the line in SHIPPING_ORDER_DTL.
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

    [System.ComponentModel.DisplayName("发运明细(成本中心领料)保存后事件")]
    [System.ComponentModel.Description("发运明细(成本中心领料)保存后回写采购订单明细行数量")]
    public class CostCenterSODetailSubmitted : OnSubmitted<CostCenterSODetail>
    {
        /// <summary>
        /// Runs after a line is saved, so the service calls see the persisted state of the line.
        /// </summary>
        protected override void Invoke(CostCenterSODetail entity, EntitySubmittedEventArgs e)
        {
            // Does nothing when either argument is null.
            if (e != null && entity != null)
            {
                if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
                {
                    ///回写采购订单明细行
                    if ((entity.ShippingOrder.OrderType == OrderType.委外订单 && (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)))
                    {
                        // Reached only for an insert or update where the parent's OrderType is
                        // 委外订单 and PurchaseOrderDetailId is set and above zero; a null or 0 id
                        // skips the write-back.
                        var svr1 = AppRuntime.Service.Resolve<ShippingOrderService>();
                        svr1.UpdatePoDetailReturnQty(entity);
                    }
                }
                else if (e.Action == SubmitAction.Delete)
                {
                    ///删除发运明细时，回写分配数量
                    var svr = AppRuntime.Service.Resolve<ShippingOrderService>();
                    // Only the line's Id is passed. The service receives no entity data for the
                    // deleted row.
                    svr.DeleteDetailDeleteAssign(entity.Id);
                }
            }
        }
    }

    [System.ComponentModel.DisplayName("发运明细(成本中心领料)保存前事件")]
    [System.ComponentModel.Description("发运明细(成本中心领料)保存前事件")]
    public class CostCenterSODetailSubmitting : OnSubmitting<CostCenterSODetail>
    {
        /// <summary>
        /// Runs before a line is saved; throwing a ValidationException here stops the save.
        /// </summary>
        protected override void Invoke(CostCenterSODetail entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // A line without a cost center is refused on insert and update; deletes are not
                // checked.
                if (!entity.CostCenterId.HasValue)
                    throw new ValidationException("成本中心不能为空".L10N());

                // Exact string match on the parent's transaction name. For these two names the
                // line must also carry an OrderNo, and the message includes the name.
                if (entity.ShippingOrder.Transaction.Name == "研发领料" || entity.ShippingOrder.Transaction.Name == "在建工程领料")
                {
                    if (entity.OrderNo.IsNullOrEmpty())
                    {
                        throw new ValidationException("【{0}】相关单号不能为空".L10nFormat(entity.ShippingOrder.Transaction.Name));
                    }
                }
            }
        }
    }

    [System.ComponentModel.DisplayName("发运(成本中心领料)保存前事件")]
    [System.ComponentModel.Description("发运(成本中心领料)保存前事件")]
    public class CostCenterSOSubmitting : OnSubmitting<CostCenterSO>
    {
        /// <summary>
        /// Sets the header's ShipperCode and PostingInvOrg before an insert or update.
        /// </summary>
        protected override void Invoke(CostCenterSO entity, EntitySubmittingEventArgs e)
        {
            // When ShipperCode is null or empty the handler changes nothing, so PostingInvOrg
            // keeps whatever value it had.
            if ((e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update) && entity.ShipperCode.IsNotEmpty())
            {
                // Compares the current inventory org, as text, with "1610"; every other org takes
                // the else branch.
                if (AppRuntime.InvOrg.Value.ToString() == "1610")
                {
                    // In org 1610, any specific shipper code (anything but "*") posts to 1020.
                    if (entity.ShipperCode != "*")
                        entity.PostingInvOrg = 1020.ToString();
                    if (entity.ShipperCode == "*")
                    {
                        // With shipper "*", posting goes to 1020 only if every detail's item group
                        // code starts with "P", ignoring case. All returns true on an empty list,
                        // so an order with no details also gets 1020. One detail whose code does
                        // not start with "P" makes it post to the current org.
                        if (entity.ShippingOrderDetailList.All(p => p.Item.ItemGroup.Code.StartsWith("P", StringComparison.CurrentCultureIgnoreCase)))
                            entity.PostingInvOrg = 1020.ToString();
                        else
                            entity.PostingInvOrg = AppRuntime.InvOrg.Value.ToString();
                    }
                }
                else
                {
                    // Outside org 1610, the shipper code is overwritten with "*" whatever was
                    // entered, and posting stays in the current org.
                    entity.ShipperCode = "*";
                    entity.PostingInvOrg = AppRuntime.InvOrg.Value.ToString();
                }
            }
        }
    }
}
