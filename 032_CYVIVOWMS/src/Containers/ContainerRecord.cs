/*
 * Defines the picking record, which ties a quantity of an item and lot in a container to a
 * shipping order line, its assignment and an order number, along with a state. Plain fields are
 * managed properties. Container, Item and Lot are each stored as a double id paired with a
 * reference property that resolves the entity from that id. ItemCode, ItemName,
 * ItemSpecificationModel and ItemUnitName are view properties read through Item and have no
 * setters. ContainerRecordConfig maps the entity to CONTAINER_RECORD, and ContainerRecordExt
 * derives from it for history.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Containers
{
    /// <summary>
    /// 拣货明细
    /// </summary>
    [Serializable, RootEntity, Label("拣货明细")]
    public class ContainerRecord : DataEntity
    {
        /// <summary>
        /// 发运订单号
        /// </summary>	
        [Label("发运订单号")]public static readonly Property<string> ShippingOrderNoProperty = P<ContainerRecord>.Register(e => e.ShippingOrderNo);
        [Label("发运订单号")]public string ShippingOrderNo
        {
            get
            { return GetProperty(ShippingOrderNoProperty); }
            set
            { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 订单行号
        /// </summary>	
        [Label("订单行号")]public static readonly Property<string> ShippingOrderLineNoProperty = P<ContainerRecord>.Register(e => e.ShippingOrderLineNo);
        [Label("订单行号")]public string ShippingOrderLineNo
        {
            get
            { return GetProperty(ShippingOrderLineNoProperty); }
            set
            { SetProperty(ShippingOrderLineNoProperty, value); }
        }

        /// <summary>
        /// 分配ID
        /// </summary>	
        [Label("分配ID")]public static readonly Property<string> ShippingOrderAssignIdProperty = P<ContainerRecord>.Register(e => e.ShippingOrderAssignId);
        /// <summary>
        /// ShippingOrderAssignId is kept as text, while AssignId further down holds a double. The
        /// two are set independently, and nothing here keeps them in step.
        /// </summary>
        [Label("分配ID")]public string ShippingOrderAssignId
        {
            get
            { return GetProperty(ShippingOrderAssignIdProperty); }
            set
            { SetProperty(ShippingOrderAssignIdProperty, value); }
        }
        /// <summary>
        /// 叫料单号
        /// </summary>	
        [Label("叫料单号")]public static readonly Property<string> OrderNoProperty = P<ContainerRecord>.Register(e => e.OrderNo);
        /// <summary>
        /// OrderNo is separate from ShippingOrderNo, so one record can point at both a shipping
        /// order and this order number.
        /// </summary>
        [Label("叫料单号")]public string OrderNo
        {
            get
            { return GetProperty(OrderNoProperty); }
            set
            { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>	
        [Label("状态")]public static readonly Property<RecordState> StateProperty = P<ContainerRecord>.Register(e => e.State);
        [Label("状态")]public RecordState State
        {
            get
            { return GetProperty(StateProperty); }
            set
            { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 拣货箱ID
        /// </summary>	
        public static readonly IRefIdProperty ContainerIdProperty = P<ContainerRecord>.RegisterRefId(e => e.ContainerId);
        /// <summary>
        /// GetRefId's result is cast to double, matching the double ids used for every reference in
        /// this entity.
        /// </summary>
        public double ContainerId
        {
            get { return (double)GetRefId(ContainerIdProperty); }
            set { SetRefId(ContainerIdProperty, value); }
        }

        /// <summary>
        /// 拣货箱
        /// </summary>
        public static readonly RefEntityProperty<Container> ContainerProperty = P<ContainerRecord>.RegisterRef(e => e.Container, ContainerIdProperty);
        /// <summary>
        /// Registered against ContainerIdProperty, so setting Container and setting ContainerId
        /// address the same link.
        /// </summary>
        public Container Container
        {
            get { return GetRefEntity(ContainerProperty); }
            set { SetRefEntity(ContainerProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>	
        public static readonly IRefIdProperty ItemIdProperty = P<ContainerRecord>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Item follows the same id-and-reference pairing as Container.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ContainerRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料代码
        /// </summary>	
        [Label("物料编码")]public static readonly Property<string> ItemCodeProperty = P<ContainerRecord>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// A view property: its value comes from Item.Code through the Item reference, so it has no
        /// setter and follows whichever Item is linked.
        /// </summary>
        [Label("物料编码")]public string ItemCode
        {
            get
            { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>	
        [Label("物料名称")]public static readonly Property<string> ItemNameProperty = P<ContainerRecord>.RegisterView(e => e.ItemName, p => p.Item.Name);
        [Label("物料名称")]public string ItemName
        {
            get
            { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 规格
        /// </summary>	
        [Label("规格")]public static readonly Property<string> ItemSpecificationModelProperty = P<ContainerRecord>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        [Label("规格")]
        public string ItemSpecificationModel
        {
            get
            {
                return GetProperty(ItemSpecificationModelProperty);
            }
        }
        /// <summary>
        /// 单位
        /// </summary>	
        [Label("单位")]public static readonly Property<string> ItemUnitNameProperty = P<ContainerRecord>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Reads two references deep, first Item and then its Unit, to reach the unit name.
        /// </summary>
        [Label("单位")]public string ItemUnitName
        {
            get
            { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 数量
        /// </summary>	
        [Label("数量")]public static readonly Property<decimal> QtyProperty = P<ContainerRecord>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a decimal with no range attribute, so this class itself places no limit on zero
        /// or negative quantities.
        /// </summary>
        [Label("数量")]public decimal Qty
        {
            get
            { return GetProperty(QtyProperty); }
            set
            { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]public static readonly IRefIdProperty LotIdProperty = P<ContainerRecord>.RegisterRefId(e => e.LotId);
        public double LotId
        {
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<ContainerRecord>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        ///发运订单分配ID
        /// </summary>
        [Label("发运订单分配ID")]public static readonly Property<double> AssignIdProperty = P<ContainerRecord>.Register(e => e.AssignId);
        [Label("发运订单分配ID")]
        public double AssignId
        {
            get
            { return GetProperty(AssignIdProperty); }
            set
            { SetProperty(AssignIdProperty, value); }
        }
        /// <summary>
        /// 发运订单明细id
        /// </summary>
        [Label("发运订单明细id")]public static readonly Property<double?> ShippingOrderDetailIdProperty = P<ContainerRecord>.Register(e => e.ShippingOrderDetailId);
        /// <summary>
        /// Unlike AssignId, the shipping order detail id is nullable, so a record can exist without
        /// a link to a detail row.
        /// </summary>
        [Label("发运订单明细id")]
        public double? ShippingOrderDetailId
        {
            get
            { return GetProperty(ShippingOrderDetailIdProperty); }
            set
            { SetProperty(ShippingOrderDetailIdProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]public static readonly Property<string> ItemExtPropNameProperty = P<ContainerRecord>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// The item extension attributes are stored as a plain string on the record, not as a
        /// reference.
        /// </summary>
        [Label("物料扩展属性")]
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
    }
    /// <summary>
    /// Table mapping for ContainerRecord, configured in the same way as ContainerUseLogConfig.
    /// </summary>
    internal class ContainerRecordConfig : EntityConfig<ContainerRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the entity's registered properties to CONTAINER_RECORD in one
            // call instead of column by column.
            Meta.MapTable("CONTAINER_RECORD").MapAllProperties();
            // Turns on the framework's phantom support for this entity, the same setting
            // ContainerUseLogConfig applies.
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// Inherits every property of ContainerRecord and adds none. It is a separate root entity
    /// labelled for picking history.
    /// </summary>
    [Serializable, RootEntity, Label("拣货历史")]
    public class ContainerRecordExt: ContainerRecord
    {

    }//拣货历史是继承于拣货明细
}
