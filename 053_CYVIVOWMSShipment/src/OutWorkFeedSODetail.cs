using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单明细（外协工单发料）
    /// </summary>
    [Serializable]
	[ChildEntity]
    [DisplayMember(nameof(LineNo))]
	[Label("发运单明细（外协工单发料）")]
    public class OutWorkFeedSODetail : ShippingOrderDetailBase
    {
        /// <summary>
        /// 发运单ID
        /// </summary>
        public double ShippingOrderId
        {
            // Parent reference to the outbound order; each line belongs to exactly one order, and
            // the cast to double assumes the id is present.
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// 发运单
        /// </summary>
        public OutWorkFeedSO ShippingOrder
        {
            // The order entity linked by ShippingOrderId; the view properties below all read
            // through it.
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }


        /// <summary>
        /// 是否分步出库
        /// </summary>
		public bool IsPartShipping
        {
            // This and every getter below are read-only views of fields on the parent order, not
            // stored on the line. Changes must be made on the order, and every line of one order
            // shows the same values.
            get { return GetProperty(IsPartShippingProperty); }
        }

        /// <summary>
        /// 单号
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        public string TransactionName
        {
            // Reads through ShippingOrder.Transaction, a two-step path, so it needs both the order
            // and its Transaction to be resolvable.
            get { return GetProperty(TransactionNameProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string ShippingWareHouseCode
        {
            // Reads through ShippingOrder.ShippingWareHouse to get the warehouse code.
            get { return GetProperty(ShippingWareHouseCodeProperty); }
        }

        /// <summary>
        /// 发运单状态
        /// </summary>
        public ShippingOrderState ShippingOrderState
        {
            get { return GetProperty(ShippingOrderStateProperty); }
        }

        /// <summary>
        /// 工单备料单号
        /// </summary>
        public string RequireNo
        {
            get { return GetProperty(RequireNoProperty); }
        }

        /// <summary>
        /// 发运仓
        /// </summary>
        public double ShippingWarehouseId
        {
            // Non-nullable double, because the order's ShippingWareHouseId is non-nullable; by
            // contrast SupplierId below can be null.
            get { return GetProperty(ShippingWarehouseIdProperty); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        /// <summary>
        /// 单据小类编码
        /// </summary>
        public string TransactionCode
        {
            // Same Transaction path as TransactionName, but gives the code rather than the display
            // name.
            get { return GetProperty(TransactionCodeProperty); }
        }

        /// <summary>
        /// 按包装分配
        /// </summary>
        public bool IsPickByPackage
        {
            get { return GetProperty(IsPickByPackageProperty); }
        }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId
        {
            // Null when the order has no supplier.
            get { return GetProperty(SupplierIdProperty); }
        }

        /// <summary>
        /// 是否引用工单
        /// </summary>
        public bool IsWo
        {
            get { return GetProperty(IsWoProperty); }
        }

        /// <summary>
        /// 是否允许超发
        /// </summary>
        public bool IsWoShip
        {
            // Copies the order's IsWoShip; the label calls it over-issue permission, so it is a
            // separate flag from IsWo.
            get { return GetProperty(IsWoShipProperty); }
        }

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public OutWorkFeedSODetail() { }

        /// <summary>
        /// 属性定义 - 发运单ID | 使用 RegisterRefId() 构造属性
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<OutWorkFeedSODetail>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);

        /// <summary>
        /// 属性定义 - 发运单 | 使用 RegisterRef() 构造属性
        /// </summary>
        public static readonly RefEntityProperty<OutWorkFeedSO> ShippingOrderProperty = P<OutWorkFeedSODetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);

		/// <summary>
        /// 属性定义 - 是否分步出库 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.IsPartShippingProperty"/>
        /// </summary>
        public static readonly Property<bool> IsPartShippingProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);

		/// <summary>
        /// 属性定义 - 单号 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.NoProperty"/>
        /// </summary>
		[Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);

        /// <summary>
        /// 属性定义 - 单据小类 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.TransactionProperty"/>
        /// </summary>
		[Label("单据小类")]
        public static readonly Property<string> TransactionNameProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.TransactionName, p => p.ShippingOrder.Transaction.Name);

        /// <summary>
        /// 属性定义 - 仓库编码 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.ShippingWareHouseProperty"/>
        /// </summary>
		[Label("仓库编码")]
        public static readonly Property<string> ShippingWareHouseCodeProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.ShippingWareHouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);

        /// <summary>
        /// 属性定义 - 发运单状态 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.OrderStateProperty"/>
        /// </summary>
		[Label("发运单状态")]
        public static readonly Property<ShippingOrderState> ShippingOrderStateProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.ShippingOrderState, p => p.ShippingOrder.OrderState);

        /// <summary>
        /// 属性定义 - 工单备料单号 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.RequireNoProperty"/>
        /// </summary>
		[Label("工单备料单号")]
        public static readonly Property<string> RequireNoProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.RequireNo, p => p.ShippingOrder.RequireNo);

        /// <summary>
        /// 属性定义 - 发运仓 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.ShippingWareHouseIdProperty"/>
        /// </summary>
		[Label("发运仓")]
        public static readonly Property<double> ShippingWarehouseIdProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.ShippingWarehouseId, p => p.ShippingOrder.ShippingWareHouseId);

        /// <summary>
        /// 属性定义 - 订单类型 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.OrderTypeProperty"/>
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);

        /// <summary>
        /// 属性定义 - 货主 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.ShipperCodeProperty"/>
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> ShipperCodeProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.ShipperCode, p => p.ShippingOrder.ShipperCode);

        /// <summary>
        /// 属性定义 - 单据小类编码 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.TransactionProperty"/>
        /// </summary>
        [Label("单据小类编码")]
        public static readonly Property<string> TransactionCodeProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.TransactionCode, p => p.ShippingOrder.Transaction.Code);

        /// <summary>
        /// 属性定义 - 按包装分配 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.IsPickByPackageProperty"/>
        /// </summary>
        [Label("按包装分配")]
        public static readonly Property<bool> IsPickByPackageProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.IsPickByPackage, p => p.ShippingOrder.IsPickByPackage);

        /// <summary>
        /// 属性定义 - 供应商ID | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.SupplierIdProperty"/>
        /// </summary>
        [Label("供应商ID")]
        public static readonly Property<double?> SupplierIdProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.SupplierId, p => p.ShippingOrder.SupplierId);

        /// <summary>
        /// 属性定义 - 是否引用工单 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.IsWoProperty"/>
        /// </summary>
        [Label("是否引用工单")]
        public static readonly Property<bool> IsWoProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.IsWo, p => p.ShippingOrder.IsWo);

        /// <summary>
        /// 属性定义 - 是否允许超发 | 使用 RegisterView() 构造属性 | 参考属性 - 发运单.<see cref="OutWorkFeedSO.IsWoShipProperty"/>
        /// </summary>
        [Label("是否允许超发")]
        public static readonly Property<bool> IsWoShipProperty = P<OutWorkFeedSODetail>.RegisterView(e => e.IsWoShip, p => p.ShippingOrder.IsWoShip);
    }

	/// <summary>
	/// Maps lines to the shared line table, which is used by each outbound order type.
	/// </summary>
	internal class OutWorkFeedSODetailConfig : EntityConfig<OutWorkFeedSODetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();
            // OrderNo column length set to 160.
            Meta.Property(OutWorkFeedSODetail.OrderNoProperty).ColumnMeta.HasLength(160);
            /*虚拟字段不映射*/
            Meta.Property(OutWorkFeedSODetail.ExpectQtyExtProperty).DontMapColumn();
            // The quantity extensions, batch attribute flags and on-hand quantity below are
            // computed values with no columns. They are not saved and must be filled on each load,
            // so anything that sorts or filters on them in SQL would fail.
            Meta.Property(OutWorkFeedSODetail.AssignQtyExtProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.ShippingQtyExtProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsProductDateProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsInvalidDateProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsCollectDateProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsProductBatchProperty).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr05Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr06Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr07Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr08Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr09Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr10Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr11Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.IsBatchArr12Property).DontMapColumn();
            Meta.Property(OutWorkFeedSODetail.OnhandQtyProperty).DontMapColumn();
            // Phantoms enabled to match the parent order and allocation configs.
            Meta.EnablePhantoms();
		}
	}
}
