/*
 * Declares one process material row under a work order routing node. It holds a parent reference
 * to WorkOrderRoutingProcess and a reference to an item, each exposed as a raw id plus a navigable
 * entity property bound to that id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序工艺物料，表 WO_RT_PROC_BOM_CFG
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序工艺物料")]
    public class WorkOrderRoutingProcessBom : DataEntity
    {
        /// <summary>
        /// 工单工序清单
        /// </summary>
        [Label("工单工序清单")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderRoutingProcessBom>.RegisterRefId(e => e.ProcessId, ReferenceType.Parent);
        /// <summary>
        /// This is the parent reference, so the row belongs to one node and is reached through that
        /// node's BomConfigList. Despite its name, the id is a WorkOrderRoutingProcess Id, not a
        /// process master id.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> ProcessProperty = P<WorkOrderRoutingProcessBom>.RegisterRef(e => e.Process, ProcessIdProperty);
        public WorkOrderRoutingProcess Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WorkOrderRoutingProcessBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so every row names an item. The getter casts the stored id straight to
        /// double.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<WorkOrderRoutingProcessBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
    }
}
