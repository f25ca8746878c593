/*
 * Defines a root entity for a routing assignment. It keys a work order type and a product,
 * optionally narrowed by a production line and a process segment, to a Routing over an optional
 * date window. RoutingSettingController.AutoRoutingVersions filters these rows by type, product
 * and dates. It then prefers rows for the requested line, falls back to rows without a line, and
 * prefers rows for the exact requested segment. In that lookup a null BeginDate or EndDate leaves
 * that side of the window open.
 */
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Routings;

namespace CYVIVO.MES.RoutingSettings
{
    /// <summary>
    /// 产品/产线工艺路线设置：工单类型+产品(+产线/工序段)在生效期内使用的工艺路线。
    /// 产线为空的是产品工艺路线设置，产线有值的是产线工艺路线设置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工艺路线设置")]
    public class RoutingSetting : DataEntity
    {
        /// <summary>
        /// AutoRoutingVersions compares this field for equality with the requested work order type.
        /// </summary>
        [Label("工单类型")]
        public static readonly Property<WorkOrderType> WorkOrderTypeProperty = P<RoutingSetting>.Register(e => e.WorkOrderType);
        public WorkOrderType WorkOrderType
        {
            get { return GetProperty(WorkOrderTypeProperty); }
            set { SetProperty(WorkOrderTypeProperty, value); }
        }

        /// <summary>
        /// This is matched exactly against the requested product id. It is non-nullable.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<RoutingSetting>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<RoutingSetting>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// In AutoRoutingVersions, rows for the requested line are used first. Rows with a null
        /// line are used only when no row for that line remains.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ProductionLineIdProperty = P<RoutingSetting>.RegisterRefId(e => e.ProductionLineId, ReferenceType.Normal);
        public double? ProductionLineId
        {
            get { return (double?)GetRefNullableId(ProductionLineIdProperty); }
            set { SetRefNullableId(ProductionLineIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ProductionLineProperty = P<RoutingSetting>.RegisterRef(e => e.ProductionLine, ProductionLineIdProperty);
        public WipResource ProductionLine
        {
            get { return GetRefEntity(ProductionLineProperty); }
            set { SetRefEntity(ProductionLineProperty, value); }
        }

        /// <summary>
        /// In AutoRoutingVersions, a null segment passes for any requested segment. When both
        /// exist, rows for the exact segment replace the rows without one.
        /// </summary>
        [Label("工序段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<RoutingSetting>.RegisterRefId(e => e.ProcessSegmentId, ReferenceType.Normal);
        public double? ProcessSegmentId
        {
            get { return (double?)GetRefNullableId(ProcessSegmentIdProperty); }
            set { SetRefNullableId(ProcessSegmentIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<RoutingSetting>.RegisterRef(e => e.ProcessSegment, ProcessSegmentIdProperty);
        public ProcessSegment ProcessSegment
        {
            get { return GetRefEntity(ProcessSegmentProperty); }
            set { SetRefEntity(ProcessSegmentProperty, value); }
        }

        /// <summary>
        /// Several settings may share a routing. The controller removes duplicate routing ids
        /// before it loads versions.
        /// </summary>
        [Label("工艺路线")]
        public static readonly IRefIdProperty RoutingIdProperty = P<RoutingSetting>.RegisterRefId(e => e.RoutingId, ReferenceType.Normal);
        public double RoutingId
        {
            get { return (double)GetRefId(RoutingIdProperty); }
            set { SetRefId(RoutingIdProperty, value); }
        }
        public static readonly RefEntityProperty<Routing> RoutingProperty = P<RoutingSetting>.RegisterRef(e => e.Routing, RoutingIdProperty);
        public Routing Routing
        {
            get { return GetRefEntity(RoutingProperty); }
            set { SetRefEntity(RoutingProperty, value); }
        }

        /// <summary>
        /// This date is compared with the full plan start, including its time of day. A BeginDate
        /// at midnight on the plan day passes for any time that day, and null passes always.
        /// </summary>
        [Label("生效日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<RoutingSetting>.Register(e => e.BeginDate);
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// This date is compared with the plan start truncated to midnight. An EndDate at midnight
        /// on the plan day still passes, and null passes always.
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> EndDateProperty = P<RoutingSetting>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }
    }

    /// <summary>
    /// There is no EnablePhantoms here, the same as in ProductRoutingConfig.
    /// </summary>
    internal class RoutingSettingConfig : EntityConfig<RoutingSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
