/*
 * Models one line of a shipping order as a child entity. Its parent is held by ShippingOrderId
 * with ReferenceType.Parent, and the ShippingOrder reference is built on that id. Most properties
 * here are registered as views over paths through ShippingOrder (order number, state, warehouse,
 * customer, transaction, department and order flags), so they have no setter and follow the parent
 * instead of being stored per line. BlRemark and SoReqDtlId are registered as the line's own
 * stored values, and TargetLpn just forwards to AppointLpn. ShippingOrderAssignList picks this
 * line's assignments from the parent's list by matching ShippingOrderDetailId to Id, and the R_
 * properties flatten referenced data into strings for printing, several of them by running a
 * lookup on every read.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单明细
    /// </summary>
   [Serializable]
   [ChildEntity]
   [Label("发运单明细")]
   [DisplayMember(nameof(LineNo))]
    public class ShippingOrderDetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty =
             P<ShippingOrderDetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);

        /// <summary>
        /// 发运单
        /// </summary>
        public double ShippingOrderId { get => (double)GetRefId(ShippingOrderIdProperty); set => SetRefId(ShippingOrderIdProperty, value); }

        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty =
            P<ShippingOrderDetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

        /// <summary>
        /// 发运单
        /// </summary>
        public ShippingOrder ShippingOrder { get => GetRefEntity(ShippingOrderProperty); set => SetRefEntity(ShippingOrderProperty, value); }

        /// <summary>
        /// 是否允许部分发运
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);

        /// <summary>
        /// 是否允许部分发运
        /// </summary>
        public bool IsPartShipping => GetProperty(IsPartShippingProperty);

        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        /// <summary>
        /// 单号
        /// </summary>
        public string ShippingOrderNo => GetProperty(ShippingOrderNoProperty);

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);

        /// <summary>
        /// 单据小类
        /// </summary>
        public string TransactionName => GetProperty(TransactionNameProperty);

        /// <summary>
        /// 目标LPN（即指定LPN）
        /// </summary>
        public string TargetLpn { get => AppointLpn; set => AppointLpn = value; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string ShippingWareHouseCode => GetProperty(ShippingWareHouseCodeProperty);

        /// <summary>
        /// 发运单状态
        /// </summary>
        [Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);

        /// <summary>
        /// 发运单状态
        /// </summary>
        public ShippingOrderState ShippingOrderState => GetProperty(ShippingOrderStateProperty);


        /// <summary>
        /// 备料单号
        /// </summary>
        [Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);

        /// <summary>
        /// 备料单号
        /// </summary>
        public string RequireNo => GetProperty(RequireNoProperty);


        /// <summary>
        /// 发运仓Id
        /// </summary>
        [Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);

        /// <summary>
        /// 发运仓Id
        /// </summary>
        public double ShippingWarehouseId => GetProperty(ShippingWarehouseIdProperty);
        

        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户Id")]
        public static readonly Property<double> CustomerIdProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.CustomerId, p => p.ShippingOrder.CustomerId);

        /// <summary>
        /// 客户Id
        /// </summary>
        public double CustomerId => GetProperty(CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustNameProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.CustName, p => p.ShippingOrder.Customer.Name);

        /// <summary>
        /// 客户
        /// </summary>
        public string CustName => GetProperty(CustNameProperty);

        /// <summary>
        /// Carries the same 单据小类 label as TransactionNameProperty but holds the parent's
        /// transaction Id instead of its name; like the other view properties it has no setter, so
        /// the value only changes through the parent order.
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<double> TransactionIdProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.TransactionId, p => p.ShippingOrder.TransactionId);

        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double TransactionId => GetProperty(TransactionIdProperty);

        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        public static readonly Property<double> EnterpriseIdProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.EnterpriseId, p => p.ShippingOrder.EnterpriseId);


        /// <summary>
        /// 部门
        /// </summary>
        public double EnterpriseId => GetProperty(EnterpriseIdProperty);

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseNameProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.EnterpriseName, p => p.ShippingOrder.Enterprise.Name);


        /// <summary>
        /// 生产部门
        /// </summary>
        public string EnterpriseName => GetProperty(EnterpriseNameProperty);


        /// <summary>
        /// 货主Code
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty =
    P<ShippingOrderDetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);


        /// <summary>
        /// 货主Code
        /// </summary>
        public string ShipperCode => GetProperty(ShipperCodeProperty);

        /// <summary>
        /// Read from ShippingOrder.OrderType through the view path, so every line of one order
        /// reports the same type.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty =
         P<ShippingOrderDetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);

        /// <summary>
        /// Read-only on the line; set OrderType on the parent order to change it.
        /// </summary>
        public OrderType OrderType => GetProperty(OrderTypeProperty);

        /// <summary>
        /// Order-level flag labelled as whether the order references work orders, read from the
        /// parent's IsWo.
        /// </summary>
        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty =
      P<ShippingOrderDetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);

        public bool IsWo => GetProperty(IsWoProperty);

        /// <summary>
        /// Labelled as allowing over-issue but taken from the parent's IsWoShip, so a check made on
        /// a line gets the order-level setting.
        /// </summary>
        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty =
      P<ShippingOrderDetail>.RegisterView(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);

        public bool IsWoShip => GetProperty(IsWoShipProperty);

        /// <summary>
        /// 单据小类编码
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);


        /// <summary>
        /// 单据小类
        /// </summary>
        public string TransactionCode => GetProperty(TransactionCodeProperty);

        /// <summary>
        /// 按包装分配
        /// </summary>
        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);

        /// <summary>
        /// 按包装分配
        /// </summary>
        public bool IsPickByPackage => GetProperty(IsPickByPackageProperty);

        /// <summary>
        /// 供应商ID
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty =
                    P<ShippingOrderDetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId => GetProperty(SupplierIdProperty);
        /// <summary>
        /// 委外用料清单Id
        /// </summary>
        [Label("委外用料清单Id")]
        public static readonly Property<double?> OutSourceItemBillIdProperty =
            P<ShippingOrderDetail>.RegisterView(e => e.OutSourceItemBillId, p => p.ShippingOrder.OutSourceItemBillId);
        /// <summary>
        /// 委外用料清单Id
        /// </summary>
        public double? OutSourceItemBillId => GetProperty(OutSourceItemBillIdProperty);

        /// <summary>
        /// Unlike the surrounding view fields, BlRemark is registered with Register, so it is the
        /// line's own writable value and is picked up by MapAllProperties in the entity config.
        /// </summary>
        [Label("提单备注")]
        public static readonly Property<string> BlRemarkProperty = P<ShippingOrderDetail>.Register(e => e.BlRemark);
        /// <summary>
        /// 提单备注
        /// </summary>
        public string BlRemark { get => GetProperty(BlRemarkProperty); set => SetProperty(BlRemarkProperty, value); }

        /// <summary>
        /// 本行的分配记录（取发运单分配中属于本行的记录）
        /// </summary>
        public System.Collections.Generic.List<ShippingOrderAssign> ShippingOrderAssignList =>
            this.ShippingOrder == null ? new System.Collections.Generic.List<ShippingOrderAssign>()
            : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(this.ShippingOrder.ShippingOrderAssignList, a => a.ShippingOrderDetailId == this.Id));

        #region 打印字段
        // 单据打印的字段（R_ 前缀），取值与打印转换一致
        private CYVIVO.Resources.Employees.Employee GetEmployee(double id) => RF.GetById<CYVIVO.Resources.Employees.Employee>(id);
        /// <summary>
        /// Returns null when the parent order is not loaded or its CustomerId has no value;
        /// otherwise it resolves ItemExtController and looks up the alias by this line's ItemId and
        /// the customer id. The result is not cached.
        /// </summary>
        private CYVIVO.WMS.Common.ItemCusotmerAlias GetCustomerAlias() => this.ShippingOrder != null && this.ShippingOrder.CustomerId.HasValue
            ? AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemCusotmerAlias(this.ItemId, this.ShippingOrder.CustomerId.Value) : null;
        /// <summary>
        /// Item fields use null-conditional access, so a line with no Item prints null values
        /// instead of throwing.
        /// </summary>
        public string R_ItemCode => this.Item?.Code;
        public string R_ItemName => this.Item?.Name;
        public string R_ItemShortDescription => this.Item?.ShortDescription;
        public string R_ItemSpecificationModel => this.Item?.SpecificationModel;
        /// <summary>
        /// Both Item and its Unit are checked, so a missing unit also yields null.
        /// </summary>
        public string R_ItemUnitCode => this.Item?.Unit?.Code;
        public string R_ItemUnitName => this.Item?.Unit?.Name;
        public string R_TurnOverRuleCode => this.TurnOverRule?.Code;
        public string R_AssignRuleCode => this.AssignRule?.Code;
        /// <summary>
        /// The appointed area, location and lot each print null when that reference is not set.
        /// </summary>
        public string R_AppointAreaName => this.AppointStorageArea?.Name;
        public string R_AppointLocationName => this.AppointStorageLocation?.Name;
        public string R_AppointLotCode => this.AppointLot?.Code;
        /// <summary>
        /// Each alias property calls GetCustomerAlias afresh, so printing all four runs the
        /// controller lookup four times; all four are null when the order has no customer.
        /// </summary>
        public string R_AliasCode => GetCustomerAlias()?.CodeAlias;
        public string R_AliasName => GetCustomerAlias()?.NameAlias;
        public string R_AliasSpecification => GetCustomerAlias()?.SpecificationAlias;
        public string R_AliasUnit => GetCustomerAlias()?.UnitName;
        /// <summary>
        /// Reads the mapped table name from repository metadata, which the entity config maps to
        /// SHIPPING_ORDER_DTL.
        /// </summary>
        public string R_TableName => RepositoryFactory.Find<ShippingOrderDetail>().EntityMeta.TableMeta.TableName;
        /// <summary>
        /// Prints the raw numeric user id; the Code and Name variants below look the employee up
        /// instead.
        /// </summary>
        public string R_CreateBy => this.CreateBy.ToString();
        public string R_UpdateBy => this.UpdateBy.ToString();
        /// <summary>
        /// GetEmployee calls RF.GetById on every read, so Code and Name each do their own fetch;
        /// the ?. yields null when GetById returns null.
        /// </summary>
        public string R_CreateByCode => GetEmployee(this.CreateBy)?.Code;
        public string R_CreateByName => GetEmployee(this.CreateBy)?.Name;
        public string R_UpdateByCode => GetEmployee(this.UpdateBy)?.Code;
        public string R_UpdateByName => GetEmployee(this.UpdateBy)?.Name;
        /// <summary>
        /// In a custom format, / and : are replaced by the current culture's date and time
        /// separators, so the printed text is not fixed to slashes and colons.
        /// </summary>
        public string R_CreateDate => this.CreateDate.ToString("yyyy/MM/dd HH:mm:ss");
        public string R_UpdateDate => this.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss");
        public string R_ItemManagerName => this.Item?.ItemManager?.Name;
        /// <summary>
        /// The product batch comes from attribute LotAtt04 of the appointed lot, or null when no
        /// lot is appointed.
        /// </summary>
        public string R_ProductBatch => this.AppointLot?.LotAtt04;
        /// <summary>
        /// ERP source and destination warehouses print their names, or null when unset.
        /// </summary>
        public string R_SourceErpWarehouse => this.SourceErpWarehouse?.Name;
        public string R_ToErpWarehouse => this.ToErpWarehouse?.Name;
        public string R_FEvtatroZczh1 => this.Item?.FEvtatroZczh1;
        public string R_FEvtatroYxqx => this.Item?.FEvtatroYxqx;
        /// <summary>
        /// Converts the product type to its display label through ToLabel, or null when ProductType
        /// has no value.
        /// </summary>
        public string R_ProductType => this.ProductType?.ToLabel();
        /// <summary>
        /// Printed with its default ToString text, or null when IsCheckSn has no value.
        /// </summary>
        public string R_IsCheckSN => this.IsCheckSn?.ToString();
        #endregion

        /// <summary>
        /// 备货需求明细Id
        /// </summary>
        [Label("备货需求明细Id")]
        public static readonly Property<double?> SoReqDtlIdProperty = P<ShippingOrderDetail>.Register(e => e.SoReqDtlId);
        /// <summary>
        /// Registered with Register rather than as a view, so it is written and persisted with the
        /// detail itself; null means no linked demand detail Id.
        /// </summary>
        public double? SoReqDtlId { get => GetProperty(SoReqDtlIdProperty); set => SetProperty(SoReqDtlIdProperty, value); }

        /// <summary>拣货数量（同 PickingQty）</summary>
        public decimal PickQty => PickingQty;

        /// <summary>发货数量（同 ShippingQty）</summary>
        public decimal ShipQty => ShippingQty;
    }
}
