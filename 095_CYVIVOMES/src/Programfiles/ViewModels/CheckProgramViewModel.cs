/*
 * Holds the values for a model labelled 查阅文件: a production work order, an item code, a product
 * name, a specification model, a quantity and a station. WorkOrder and Station are references,
 * each paired with a double id property. The other values are plain settable properties, so they
 * are not derived from the referenced work order. Like CheckProgramBomViewModel, it derives from
 * ViewModel.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Stations;
namespace CYVIVO.MES.Programfiles.ViewModels
{
    /// <summary>
    /// ViewModel CheckProgramViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("查阅文件")]
    public class CheckProgramViewModel : ViewModel
    {
        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<CheckProgramViewModel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Default);
        /// <summary>
        /// 生产订单
        /// </summary>
        [Required]
        [ClearOnCopy]
        public double? WorkOrderId
        {
            // WorkOrderId is double? and is read through GetRefNullableId, unlike the non-nullable
            // WorkOrderId of StationProgramRecord, while still carrying both [Required] and
            // [ClearOnCopy].
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against WorkOrderIdProperty, so this reference shares that nullable key.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<CheckProgramViewModel>.RegisterRef(e=>e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 生产订单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<CheckProgramViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<String> ItemNameProperty = P<CheckProgramViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 产品名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> SpecificationModelProperty = P<CheckProgramViewModel>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public String SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal?> QtyProperty = P<CheckProgramViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal? Qty
        {
            // Qty is decimal?, the only numeric value in the model apart from the two double keys,
            // so the order quantity may be left null.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<CheckProgramViewModel>.RegisterRefId(e => e.StationId, ReferenceType.Default);
        /// <summary>
        /// 工位
        /// </summary>
        [Required]
        [ClearOnCopy]
        public double StationId
        {
            // StationId stays a non-nullable double with [Required], unlike WorkOrderId above, and
            // matches the StationId of the other two types here.
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty = P<CheckProgramViewModel>.RegisterRef(e=>e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }


    }
}
