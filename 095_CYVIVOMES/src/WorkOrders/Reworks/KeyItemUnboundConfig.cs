/*
 * Root entity holding, for one work order and one key item, a flag saying whether that item is
 * unbound. Each reference is a pair: a ref-id property with the numeric id and a ref-entity
 * property registered over it, so the id and the loaded entity describe one link. The three string
 * properties sit beside the reference for display and are set on their own, not read through Item.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Reworks
{
    /// <summary>
    /// 工单关键件解绑配置（表 WIP_KEY_ITEM_CONFIG，映射见 KeyItemUnboundConfigConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("关键件解绑配置")]
    public class KeyItemUnboundConfig : DataEntity
    {
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<KeyItemUnboundConfig>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double WorkOrderId
        {
            // The id is cast to a non-nullable double, unlike the nullable LayoutId or TemplateId
            // on the work order.
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Registered over WorkOrderIdProperty, so WorkOrder is the entity side of the id stored in
        /// WorkOrderId.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<KeyItemUnboundConfig>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("关键件")]
        public static readonly IRefIdProperty ItemIdProperty = P<KeyItemUnboundConfig>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Same pairing as WorkOrder: Item is the entity side of ItemId.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<KeyItemUnboundConfig>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("是否解绑")]
        public static readonly Property<bool> IsUnboundProperty = P<KeyItemUnboundConfig>.Register(e => e.IsUnbound);
        public bool IsUnbound
        {
            get { return GetProperty(IsUnboundProperty); }
            set { SetProperty(IsUnboundProperty, value); }
        }

        /// <summary>物料编码（界面显示，不存表）</summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<KeyItemUnboundConfig>.Register(e => e.ItemCode);
        /// <summary>
        /// Plain stored values with no link to ItemId in this class, so changing ItemId leaves
        /// ItemCode, ItemName and UnitName as they were until they are set again.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>物料名称（界面显示，不存表）</summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<KeyItemUnboundConfig>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>单位（界面显示，不存表）</summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<KeyItemUnboundConfig>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }
    }
}
