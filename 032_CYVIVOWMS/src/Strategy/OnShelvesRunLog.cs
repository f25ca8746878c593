/*
 * Defines the persisted record of a problem met while running a putaway strategy. It holds
 * identifying numbers, a source address, quantity, on-hand state, order type and free-text
 * remarks, plus references to item, warehouse and lot. Every field follows one pattern: a static
 * managed property is registered through P<OnShelvesRunLog>, and a CLR property wraps it. Plain
 * values go through GetProperty/SetProperty, and references go through GetRefId/SetRefId and
 * GetRefEntity/SetRefEntity. Table mapping is set up in OnShelvesRunLogConfig.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System;
using CYVIVO.Packages;
using CYVIVO.WMS;
using CYVIVO.Resources;

namespace CYVIVO.WMS.Strategy
{
    #region Model
    /// <summary>
    /// 上架策略运行异常信息
    /// </summary>
    [Serializable]
    [Label("上架策略运行异常信息")]
    [RootEntity]
    [CriteriaQuery]
    public class OnShelvesRunLog : CYVIVO.Domain.DataEntity
    {
        #region Properties
        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly CYVIVO.Domain.Property<System.String> BillNoProperty = P<OnShelvesRunLog>.Register(e => e.BillNo);
        /// <summary>
        /// The value lives in the entity's managed property store under BillNoProperty; there is no
        /// backing field.
        /// </summary>
        public System.String BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注"), MaxLength(2000)]
        public static readonly CYVIVO.Domain.Property<System.String> RemarksProperty = P<OnShelvesRunLog>.Register(e => e.Remarks);
        /// <summary>
        /// Remarks is the only field with a declared MaxLength (2000). OnShelvesRunLogConfig
        /// separately sets its column length to 4000.
        /// </summary>
        public System.String Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { SetProperty(RemarksProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<System.String> ItemExtPropProperty = P<OnShelvesRunLog>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Holds the item's extension properties as a single string, not as a reference to item
        /// extension data.
        /// </summary>
        public System.String ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("项目号")]
        public static readonly CYVIVO.Domain.Property<System.String> ProjectNoProperty = P<OnShelvesRunLog>.Register(e => e.ProjectNo);
        public System.String ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly CYVIVO.Domain.Property<System.String> TaskNoProperty = P<OnShelvesRunLog>.Register(e => e.TaskNo);
        public System.String TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 来源地址(站台编码、库位对应巷道编码)
        /// </summary>
        [Label("来源地址(站台编码、库位对应巷道编码)")]
        public static readonly CYVIVO.Domain.Property<System.String> FromAddrProperty = P<OnShelvesRunLog>.Register(e => e.FromAddr);
        /// <summary>
        /// Source address stored as text. Per its label, it is a station code or the lane code that
        /// belongs to a location.
        /// </summary>
        public System.String FromAddr
        {
            get { return GetProperty(FromAddrProperty); }
            set { SetProperty(FromAddrProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly CYVIVO.Domain.Property<System.Decimal> QtyProperty = P<OnShelvesRunLog>.Register(e => e.Qty);
        /// <summary>
        /// A non-nullable decimal, so this property always yields a number rather than null.
        /// </summary>
        public System.Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<OnShelvesRunLog>.RegisterRefId<System.Double>(e => e.ItemId);
        /// <summary>
        /// The item key is a Double reference id; the getter casts whatever GetRefId returns to
        /// Double.
        /// </summary>
        public System.Double ItemId
        {
            get { return (System.Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// The Item entity is registered with RegisterRef against ItemIdProperty, so the id and the
        /// entity describe the same reference. The static field and the property are declared on
        /// one line.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<OnShelvesRunLog>.RegisterRef(e => e.Item, ItemIdProperty); public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Inventory.Onhands.OnhandState> OnhandStateProperty = P<OnShelvesRunLog>.Register(e => e.OnhandState);
        /// <summary>
        /// A non-nullable OnhandState enum value from the inventory on-hand module.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<OnShelvesRunLog>.RegisterRefId<System.Double>(e => e.WarehouseId);
        /// <summary>
        /// Warehouse key, using the same Double ref-id pattern as ItemId.
        /// </summary>
        public System.Double WarehouseId
        {
            get { return (System.Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Warehouse entity reference paired with WarehouseIdProperty, in the same way Item pairs
        /// with ItemIdProperty.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<OnShelvesRunLog>.RegisterRef(e => e.Warehouse, WarehouseIdProperty); public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<OnShelvesRunLog>.Register(e => e.OrderType);
        /// <summary>
        /// A non-nullable OrderType enum taken from CYVIVO.Core.Enums.
        /// </summary>
        public CYVIVO.Core.Enums.OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty LotIdProperty = P<OnShelvesRunLog>.RegisterRefId<System.Double>(e => e.LotId);
        /// <summary>
        /// Lot key, stored as a Double ref id like the other references.
        /// </summary>
        public System.Double LotId
        {
            get { return (System.Double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }

        /// <summary>
        /// Lot entity reference paired with LotIdProperty, typed as CYVIVO.Inventory.Commom.Lot.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<OnShelvesRunLog>.RegisterRef(e => e.Lot, LotIdProperty); public CYVIVO.Inventory.Commom.Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }
        #endregion
    }
    #endregion Model
}
