/*
 * Records a quantity taken off a station: the resource, station, item, work order and process it
 * belongs to, where the material came from, how much was taken, whether it was defective, and its
 * state. LoadItemController.Unload creates these rows from a LoadItem, copying its references and
 * source fields and setting State to 正常. ReloadItem later matches a load on station, item, work
 * order and source id and moves State to ReloadItem. ItemCode and ItemName are read-only view
 * properties reached through the Item reference, and UnloadItemConfig maps the entity to its
 * table.
 */
using CYVIVO.MES.SingleLabels;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Stations;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 下料（从工位卸下的物料及数量）
    /// </summary>
    [Serializable, RootEntity]
    [Label("下料")]
    public class UnloadItem : DataEntity
    {
        /// <summary>
        /// Resource, station and item ids are non-nullable, and their getters return the
        /// framework's ref id directly.
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<UnloadItem>.RegisterRefId(e => e.ResourceId);
        public double ResourceId
        {
            get { return GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> ResourceProperty = P<UnloadItem>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public CYVIVO.Resources.WipResources.WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<UnloadItem>.RegisterRefId(e => e.StationId);
        public double StationId
        {
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Stations.Station> StationProperty = P<UnloadItem>.RegisterRef(e => e.Station, StationIdProperty);
        public CYVIVO.Tech.Stations.Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<UnloadItem>.RegisterRefId(e => e.ItemId);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<UnloadItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Work order and process ids are nullable and go through the nullable ref-id accessors, so
        /// an unload can exist without either of them.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<UnloadItem>.RegisterRefId(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<UnloadItem>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<UnloadItem>.RegisterRefId(e => e.ProcessId);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<UnloadItem>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// The source fields are copied from the load record; ReloadItem uses SourceId, not
        /// SourceCode, to find the matching load.
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<LoadItemSourceType> SourceTypeProperty = P<UnloadItem>.Register(e => e.SourceType);
        public LoadItemSourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("来源条码")]
        public static readonly Property<string> SourceCodeProperty = P<UnloadItem>.Register(e => e.SourceCode);
        public string SourceCode
        {
            get { return GetProperty(SourceCodeProperty); }
            set { SetProperty(SourceCodeProperty, value); }
        }

        [Label("来源ID")]
        public static readonly Property<double> SourceIdProperty = P<UnloadItem>.Register(e => e.SourceId);
        public double SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// ReloadItem adds exactly this amount back to the matched load.
        /// </summary>
        [Label("下料数量")]
        public static readonly Property<decimal> QtyProperty = P<UnloadItem>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Set true by the defect unload path, and ReloadItem refuses every row where it is true.
        /// </summary>
        [Label("是否不良")]
        public static readonly Property<bool> IsNgProperty = P<UnloadItem>.Register(e => e.IsNg);
        public bool IsNg
        {
            get { return GetProperty(IsNgProperty); }
            set { SetProperty(IsNgProperty, value); }
        }

        /// <summary>
        /// Starts as 正常 when Unload creates the row and becomes ReloadItem once the row is
        /// reloaded; ReloadItem accepts only 正常.
        /// </summary>
        [Label("状态")]
        public static readonly Property<UnloadState> StateProperty = P<UnloadItem>.Register(e => e.State);
        public UnloadState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// View property: read through the Item reference and has no setter.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<UnloadItem>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// Same as ItemCode: a read-only value taken from the referenced Item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<UnloadItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
    }

    /// <summary>
    /// Maps the entity to table WIP_UNLOAD_ITEM, with every registered property mapped by the
    /// framework.
    /// </summary>
    internal class UnloadItemConfig : EntityConfig<UnloadItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_UNLOAD_ITEM").MapAllProperties();
        }
    }
}
