/*
 * Carries one work-order row for a lawn production volume as a view model. It holds a master
 * reference to a ProductNoteVolume plus copied work-order fields: number, product, lawn
 * specification, areas, planned quantity and dates, material estimates and sort position. Apart
 * from the volume reference, every field is a plain registered property with a getter and a
 * setter. Nothing here computes, checks or links values to one another, so whatever fills the row
 * sets each field. TheoryYarnCost, TheoryGlueCost, the two plan dates and SortIndex are nullable
 * and can carry no value, while the decimal areas, Width, PlanQty and IsTail always return a value
 * of their type.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Diagnostics;
using System.Linq.Expressions;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
namespace CYVIVO.MES.ProductionNotes.ProductNoteVolumns
{
    /// <summary>
    /// The labels state the units the values are read in: Width in metres, AssignedArea in square
    /// metres and TheoryYarnCost in kilograms. Code that fills or adds these fields has to keep
    /// those units. No property holds the unassigned part of OrderArea, so any difference between
    /// OrderArea and AssignedArea has to be computed outside this class. The lawn specification
    /// fields, such as WalkNeedle, Curvature, Gauge, StitchRate, BaseCloth and SilkName, are
    /// strings. They are stored and shown as given rather than parsed or compared as numbers.
    /// TheoryYarnCostDetail is likewise a free-form string kept beside the TheoryYarnCost total,
    /// with no rule here tying the two together.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("计划签单草坪-工单列表")]
    public class LawnWorkOrderViewModel : ViewModel
    {
        /// <summary>
        /// 创建参考标识属性访问器ProductionVolumeId
        /// </summary>
        [Label("卷段号")]
        public static readonly IRefIdProperty ProductionVolumeIdProperty = P<LawnWorkOrderViewModel>.RegisterRefId(e => e.ProductionVolumeId, ReferenceType.Master);

        /// <summary>
        /// 创建参考实体属性访问器ProductionVolume
        /// </summary>
        public static readonly RefEntityProperty<ProductNoteVolume> ProductionVolumeProperty = P<LawnWorkOrderViewModel>.RegisterRef<ProductNoteVolume>(e => e.ProductionVolume, ProductionVolumeIdProperty);

        /// <summary>
        /// The getter casts the stored reference id to double. The Master reference registered
        /// above points each row at exactly one ProductNoteVolume. That is the entity
        /// LawnWOProdNoteVolumeConfig maps to PROD_NOTE_VOLUME.
        /// </summary>
        public double ProductionVolumeId { get { return (double)GetRefId(ProductionVolumeIdProperty); } set { SetRefId(ProductionVolumeIdProperty, value); } }

        /// <summary>
        /// Resolved through ProductionVolumeIdProperty, so it and ProductionVolumeId describe the
        /// same volume. WorkOrderId, by contrast, is a plain double with no registered reference,
        /// so no work-order entity is resolved from it, and WorkOrderNo has to be set alongside it.
        /// </summary>
        public ProductNoteVolume ProductionVolume { get { return GetRefEntity(ProductionVolumeProperty); } set { SetRefEntity(ProductionVolumeProperty, value); } }
            
        /// <summary>
        /// 创建属性访问器WorkOrderId
        /// </summary>
        [Label("工单ID")]
        public static readonly Property<double> WorkOrderIdProperty = P<LawnWorkOrderViewModel>.Register(e => e.WorkOrderId);

        /// <summary>
        /// 工单ID
        /// </summary>
        public double WorkOrderId { get { return GetProperty(WorkOrderIdProperty); } set { SetProperty(WorkOrderIdProperty, value); } }

        /// <summary>
        /// 创建属性访问器Width
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty = P<LawnWorkOrderViewModel>.Register(e => e.Width);

        /// <summary>
        /// 幅宽(m)
        /// </summary>
        public decimal Width { get { return GetProperty(WidthProperty); } set { SetProperty(WidthProperty, value); } }

        /// <summary>
        /// 创建属性访问器IsTail
        /// </summary>
        [Label("是否尾卷")]
        public static readonly Property<bool> IsTailProperty = P<LawnWorkOrderViewModel>.Register(e => e.IsTail);

        /// <summary>
        /// 是否尾卷
        /// </summary>
        public bool IsTail { get { return GetProperty(IsTailProperty); } set { SetProperty(IsTailProperty, value); } }

        /// <summary>
        /// 创建属性访问器WorkOrderNo
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<LawnWorkOrderViewModel>.Register(e => e.WorkOrderNo);

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get { return GetProperty(WorkOrderNoProperty); } set { SetProperty(WorkOrderNoProperty, value); } }

        /// <summary>
        /// 创建属性访问器ProductCode
        /// </summary>

        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<LawnWorkOrderViewModel>.Register(e => e.ProductCode);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } set { SetProperty(ProductCodeProperty, value); } }

        /// <summary>
        /// 创建属性访问器ProductName
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<LawnWorkOrderViewModel>.Register(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get { return GetProperty(ProductNameProperty); } set { SetProperty(ProductNameProperty, value); } }

        /// <summary>
        /// 创建属性访问器Color
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<LawnWorkOrderViewModel>.Register(e => e.Color);

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get { return GetProperty(ColorProperty); } set { SetProperty(ColorProperty, value); } }

        /// <summary>
        /// 创建属性访问器OrderArea
        /// </summary>
        [Label("订单面积")]
        public static readonly Property<decimal> OrderAreaProperty = P<LawnWorkOrderViewModel>.Register(e => e.OrderArea);

        /// <summary>
        /// 订单面积
        /// </summary>
        public decimal OrderArea { get { return GetProperty(OrderAreaProperty); } set { SetProperty(OrderAreaProperty, value); } }

        /// <summary>
        /// 创建属性访问器LawnModel
        /// </summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<LawnWorkOrderViewModel>.Register(e => e.LawnModel);

        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel { get { return GetProperty(LawnModelProperty); } set { SetProperty(LawnModelProperty, value); } }

        /// <summary>
        /// 创建属性访问器ProductType
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeProperty = P<LawnWorkOrderViewModel>.Register(e => e.ProductType);

        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductType { get { return GetProperty(ProductTypeProperty); } set { SetProperty(ProductTypeProperty, value); } }

        /// <summary>
        /// 创建属性访问器AssignedArea
        /// </summary>
        [Label("已分配面积(㎡)")]
        public static readonly Property<decimal> AssignedAreaProperty = P<LawnWorkOrderViewModel>.Register(e => e.AssignedArea);

        /// <summary>
        /// 已分配面积(㎡)
        /// </summary>
        public decimal AssignedArea { get { return GetProperty(AssignedAreaProperty); } set { SetProperty(AssignedAreaProperty, value); } }

        /// <summary>
        /// 创建属性访问器SaleOrderLineNo
        /// </summary>
        [Label("行项目")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<LawnWorkOrderViewModel>.Register(e => e.SaleOrderLineNo);

        /// <summary>
        /// 行项目
        /// </summary>
        public string SaleOrderLineNo { get { return GetProperty(SaleOrderLineNoProperty); } set { SetProperty(SaleOrderLineNoProperty, value); } }

        /// <summary>
        /// 创建属性访问器WalkNeedle
        /// </summary>
        [Label("走针")]
        public static readonly Property<string> WalkNeedleProperty = P<LawnWorkOrderViewModel>.Register(e => e.WalkNeedle);

        /// <summary>
        /// 走针
        /// </summary>
        public string WalkNeedle { get { return GetProperty(WalkNeedleProperty); } set { SetProperty(WalkNeedleProperty, value); } }

        /// <summary>
        /// 创建属性访问器Curvature
        /// </summary>
        [Label("草丝曲度")]
        public static readonly Property<string> CurvatureProperty = P<LawnWorkOrderViewModel>.Register(e => e.Curvature);

        /// <summary>
        /// 草丝曲度
        /// </summary>
        public string Curvature { get { return GetProperty(CurvatureProperty); } set { SetProperty(CurvatureProperty, value); } }

        /// <summary>
        /// 创建属性访问器Gauge
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<LawnWorkOrderViewModel>.Register(e => e.Gauge);

        /// <summary>
        /// 行距
        /// </summary>
        public string Gauge { get { return GetProperty(GaugeProperty); } set { SetProperty(GaugeProperty, value); } }

        /// <summary>
        /// 创建属性访问器StitchRate
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<LawnWorkOrderViewModel>.Register(e => e.StitchRate);

        /// <summary>
        /// 织距
        /// </summary>
        public string StitchRate { get { return GetProperty(StitchRateProperty); } set { SetProperty(StitchRateProperty, value); } }

        /// <summary>
        /// 创建属性访问器BaseCloth
        /// </summary>
        [Label("底布")]
        public static readonly Property<string> BaseClothProperty = P<LawnWorkOrderViewModel>.Register(e => e.BaseCloth);

        /// <summary>
        /// 底布
        /// </summary>
        public string BaseCloth { get { return GetProperty(BaseClothProperty); } set { SetProperty(BaseClothProperty, value); } }

        /// <summary>
        /// 创建属性访问器SilkName
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<LawnWorkOrderViewModel>.Register(e => e.SilkName);

        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkName { get { return GetProperty(SilkNameProperty); } set { SetProperty(SilkNameProperty, value); } }

        /// <summary>
        /// 创建属性访问器PlanQty
        /// </summary>
        public static readonly Property<decimal> PlanQtyProperty = P<LawnWorkOrderViewModel>.Register(e => e.PlanQty);

        /// <summary>
        /// Unlike TheoryYarnCost and TheoryGlueCost, PlanQty cannot be null, so a missing planned
        /// quantity has to be written as some number such as 0. Nothing in this class relates it to
        /// OrderArea or AssignedArea.
        /// </summary>
        public decimal PlanQty { get { return GetProperty(PlanQtyProperty); } set { SetProperty(PlanQtyProperty, value); } }
            
        /// <summary>
        /// 创建属性访问器TheoryYarnCost
        /// </summary>
        [Label("理论耗纱(Kg)")]
        public static readonly Property<decimal?> TheoryYarnCostProperty = P<LawnWorkOrderViewModel>.Register(e => e.TheoryYarnCost);

        /// <summary>
        /// 理论耗纱(Kg)
        /// </summary>
        public decimal? TheoryYarnCost { get { return GetProperty(TheoryYarnCostProperty); } set { SetProperty(TheoryYarnCostProperty, value); } }

        /// <summary>
        /// 创建属性访问器TheoryYarnCostDetail
        /// </summary>
        [Label("理论耗纱明细(Kg)")]
        public static readonly Property<string> TheoryYarnCostDetailProperty = P<LawnWorkOrderViewModel>.Register(e => e.TheoryYarnCostDetail);

        /// <summary>
        /// 理论耗纱明细(Kg)
        /// </summary>
        public string TheoryYarnCostDetail { get { return GetProperty(TheoryYarnCostDetailProperty); } set { SetProperty(TheoryYarnCostDetailProperty, value); } }

        /// <summary>
        /// 创建属性访问器TheoryGlueCost
        /// </summary>
        [Label("胶水单耗")]
        public static readonly Property<decimal?> TheoryGlueCostProperty = P<LawnWorkOrderViewModel>.Register(e => e.TheoryGlueCost);

        /// <summary>
        /// 胶水单耗
        /// </summary>
        public decimal? TheoryGlueCost { get { return GetProperty(TheoryGlueCostProperty); } set { SetProperty(TheoryGlueCostProperty, value); } }

        /// <summary>
        /// 创建属性访问器StartPlanDate
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime?> StartPlanDateProperty = P<LawnWorkOrderViewModel>.Register(e => e.StartPlanDate);

        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime? StartPlanDate { get { return GetProperty(StartPlanDateProperty); } set { SetProperty(StartPlanDateProperty, value); } }

        /// <summary>
        /// 创建属性访问器EndPlanDate
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime?> EndPlanDateProperty = P<LawnWorkOrderViewModel>.Register(e => e.EndPlanDate);

        /// <summary>
        /// 计划结束日期
        /// </summary>
        public DateTime? EndPlanDate { get { return GetProperty(EndPlanDateProperty); } set { SetProperty(EndPlanDateProperty, value); } }


        /// <summary>
        /// 创建属性访问器OverProductionNo
        /// </summary>
        [Label("套产编码")]
        public static readonly Property<string> OverProductionNoProperty = P<LawnWorkOrderViewModel>.Register(e => e.OverProductionNo);

        /// <summary>
        /// 套产编码
        /// </summary>
        public string OverProductionNo { get { return GetProperty(OverProductionNoProperty); } set { SetProperty(OverProductionNoProperty, value); } }

        /// <summary>
        /// 创建属性访问器SortIndex
        /// </summary>
        [Label("排序")]
        public static readonly Property<int?> SortIndexProperty = P<LawnWorkOrderViewModel>.Register(e => e.SortIndex);

        /// <summary>
        /// 排序
        /// </summary>
        public int? SortIndex { get { return GetProperty(SortIndexProperty); } set { SetProperty(SortIndexProperty, value); } }


    }
}
