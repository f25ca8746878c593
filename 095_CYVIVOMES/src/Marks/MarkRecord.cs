/*
 * Defines the root record of one marking run: the work order with its ERP order number and line,
 * the kit-complete and marked quantities, the station, and two child lists, the assembly lines
 * (MarkDetail) and the marked product serial numbers (MarkSN). The child lists have only getters
 * and come from GetLazyList, and MarkDetail points back here through its Parent reference.
 * EntityWithConfig also binds the class to ProcessConfig.
 */
using CYVIVO.MES.Marks.Configs;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Tech.Stations;

namespace CYVIVO.MES.Marks
{
    /// <summary>
    /// 刻标记录
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Serializable]
    [EntityWithConfig(typeof(ProcessConfig))]
    [Label("刻标记录")]
    public class MarkRecord : DataEntity
    {
        #region 引用类属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
        P<MarkRecord>.RegisterRefId(e => e.WorkOrderId);

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<MarkRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            // WorkOrderId is nullable, so a record can exist before a work order is attached.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Resolves the CYVIVO.Core.WorkOrders entity over WorkOrderIdProperty.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region 属性定义

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        [MaxLength(2000)]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<MarkRecord>.Register(e => e.ErpWorkOrderNo);
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ErpWorkOrderNo
        {
            // ErpWorkOrderNo is limited to 2000 characters by its attribute; MarkRecordConfig sets
            // no explicit column length for it.
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产订单行号
        /// </summary>
        [Label("生产订单行号")]
        public static readonly Property<string> OrderLineNoNoProperty = P<MarkRecord>.Register(e => e.OrderLineNo);
        /// <summary>
        /// 生产订单行号
        /// </summary>
        public string OrderLineNo
        {
            // OrderLineNo is backed by the field OrderLineNoNoProperty, registered from the
            // OrderLineNo lambda, so code that refers to the property descriptor must use that
            // field name.
            get { return GetProperty(OrderLineNoNoProperty); }
            set { SetProperty(OrderLineNoNoProperty, value); }
        }

        /// <summary>
        /// 齐套数量
        /// </summary>
        [Label("齐套数量")]
        public static readonly Property<Decimal> CompleteQtyProperty = P<MarkRecord>.Register(e => e.CompleteQty);
        /// <summary>
        /// 齐套数量
        /// </summary>
        public Decimal CompleteQty
        {
            // CompleteQty is a Decimal while MarkQty is an int, so the kit quantity can be
            // fractional but the marked count is whole.
            get { return GetProperty(CompleteQtyProperty); }
            set { SetProperty(CompleteQtyProperty, value); }
        }

        /// <summary>
        /// 刻标数量
        /// </summary>
        [Label("刻标数量")]
        public static readonly Property<int> MarkQtyProperty = P<MarkRecord>.Register(e => e.MarkQty);
        /// <summary>
        /// 刻标数量
        /// </summary>
        public int MarkQty
        {
            get { return GetProperty(MarkQtyProperty); }
            set { SetProperty(MarkQtyProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty =
        P<MarkRecord>.RegisterRefId(e => e.StationId);

        /// <summary>
        /// 工位
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty =
            P<MarkRecord>.RegisterRef(e => e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        public double? StationId
        {
            // StationId goes through GetRefNullableId and SetRefNullableId, while WorkOrderId uses
            // GetRefId and SetRefId, though both expose double?.
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }
        /// <summary>
        /// 工位
        /// </summary>
        public Station Station
        {
            // Resolves the Tech.Stations entity over StationIdProperty.
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }
        #endregion

        #region 明细属性定义

        /// <summary>
        /// 刻标装配清单
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<MarkDetail>> MarkDetailListProperty = P<MarkRecord>.RegisterList(e => e.MarkDetailList);
        /// <summary>
        /// 刻标装配清单
        /// </summary>
        public EntityList<MarkDetail> MarkDetailList
        {
            // MarkDetailList has no setter, so callers change the list returned by GetLazyList for
            // MarkDetailListProperty and never replace it.
            get { return GetLazyList(MarkDetailListProperty); }
        }

        /// <summary>
        /// 刻标产品序列号
        /// </summary>
        [NonSerialized]
        public static readonly ListProperty<EntityList<MarkSN>> MarkSNListProperty = P<MarkRecord>.RegisterList(e => e.MarkSNList);
        /// <summary>
        /// 刻标产品序列号
        /// </summary>
        public EntityList<MarkSN> MarkSNList
        {
            // MarkSNList works the same way for MarkSN children; MarkReTaskReport entries hang off
            // those MarkSN items through their Parent reference.
            get { return GetLazyList(MarkSNListProperty); }
        }
        #endregion
    }
}
