/*
 * Describes one work-order line as a child entity that references a ProductionVolume and a
 * WorkOrder and stores its own width. Most display properties are views that read through
 * WorkOrder or WorkOrder.Product, so they show the referenced order's values rather than stored
 * copies. Area, AreaRate, Stitch and ExtraArea are read-only properties computed by their Get
 * methods from this line's Width and the referenced ProductionVolume. ProductionWorkOrderDtlConfig
 * excludes several plain properties from column mapping, so their values are not saved to the
 * table.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionVolumes
{
    [Serializable]
    [ChildEntity]
    [Label("工单信息")]
    public class ProductionWorkOrderDtl : DataEntity
    {
        #region  卷段号

        /// <summary>
        /// Id of the volume segment, typed as double and registered as a weak reference; the Get
        /// methods below still check for a missing ProductionVolume and return 0.
        /// </summary>
        [Label("卷段号")]
        public static readonly IRefIdProperty ProductionVolumeIdProperty = P<ProductionWorkOrderDtl>.RegisterRefId(e => e.ProductionVolumeId, referenceType: ReferenceType.Weak);
        public double ProductionVolumeId
        {
            get { return (double)GetRefId(ProductionVolumeIdProperty); }
            set { SetRefId(ProductionVolumeIdProperty, value); }
        }

        /// <summary>
        /// Entity side of ProductionVolumeId; the Get methods read VolumeLong, Width, BoxQty,
        /// CostArea and FreeSampleSizeArea from it.
        /// </summary>
        public static readonly RefEntityProperty<ProductionVolume> ProductionVolumeProperty = P<ProductionWorkOrderDtl>.RegisterRef(e => e.ProductionVolume, ProductionVolumeIdProperty);
        public ProductionVolume ProductionVolume
        {
            get { return GetRefEntity(ProductionVolumeProperty); }
            set { this.SetRefEntity(ProductionVolumeProperty, value); }
        }

        #endregion

        #region 工单号

        /// <summary>
        /// A required, strong reference to the work order; every view property below resolves
        /// through it, and the config's width rule puts its No in the message.
        /// </summary>
        [Label("工单号")]
        [Required]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductionWorkOrderDtl>.RegisterRefId(e => e.WorkOrderId, referenceType: ReferenceType.Strong);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProductionWorkOrderDtl>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region 工单中的宽度

        /// <summary>
        /// This line's own stored width; the config rule requires it to be above zero, and it is
        /// the numerator of the width ratio in GetAreaRate and GetExtraArea and the multiplier in
        /// GetArea.
        /// </summary>
        [Label("幅宽(m)")]
        public static readonly Property<decimal> WidthProperty = P<ProductionWorkOrderDtl>.Register(e => e.Width);
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { this.SetProperty(WidthProperty, value); }
        }

        #endregion

        #region 是否尾卷

        [Label("是否尾卷")]
        public static readonly Property<bool> IsTailProperty = P<ProductionWorkOrderDtl>.Register(e => e.IsTail);
        public bool IsTail
        {
            get { return GetProperty(IsTailProperty); }
            set { SetProperty(IsTailProperty, value); }
        }

        #endregion

        #region 工单号视图

        /// <summary>
        /// From here on, view properties are lookups along WorkOrder or WorkOrder.Product and have
        /// no stored value of their own.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }
        #endregion
        #region 产品编码视图
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeViewProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.ProductCodeView, p => p.WorkOrder.Product.Code);
        public string ProductCodeView
        {
            get { return GetProperty(ProductCodeViewProperty); }
        }
        #endregion
        #region 产品名称
        [Label("产品名称")]
        public static readonly Property<string> ProductNameViewProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.ProductNameView, p => p.WorkOrder.Product.Name);
        public string ProductNameView
        {
            get { return GetProperty(ProductNameViewProperty); }
        }
        #endregion
        #region 颜色
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.Color, p => p.WorkOrder.Product.Color);
        public string Color
        {
            get { return GetProperty(ColorProperty); }
        }
        #endregion
        #region 订单面积
        /// <summary>
        /// OrderArea and PlanQty both read WorkOrder.PlanQty, so the two always show the same
        /// number.
        /// </summary>
        [Label("订单面积")]
        public static readonly Property<decimal> OrderAreaProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.OrderArea, p => p.WorkOrder.PlanQty);
        public decimal OrderArea
        {
            get { return GetProperty(OrderAreaProperty); }
        }
        #endregion

        #region 草坪型号

        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.LawnModel, e => e.WorkOrder.Product.SpecificationModel);
        public string LawnModel
        {
            get { return GetProperty(LawnModelProperty); }
        }
        #endregion
        #region 产品型号
        [Label("产品型号")]
        public static readonly Property<string> ProductTypeProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.ProductType, p => p.WorkOrder.Product.ProductType);
        public string ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
        }
        #endregion
        #region 已分配面积
        /// <summary>
        /// Reads WorkOrder.AssignedArea, a value of the whole order, which is separate from this
        /// line's computed Area.
        /// </summary>
        [Label("已分配面积(㎡)")]
        public static readonly Property<decimal> AssignedAreaProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.AssignedArea, p => p.WorkOrder.AssignedArea);
        public decimal AssignedArea
        {
            get { return GetProperty(AssignedAreaProperty); }
        }
        #endregion
        #region 行项目
        [Label("行项目")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.SaleOrderLineNo, p => p.WorkOrder.SaleOrderLineNo);
        public string SaleOrderLineNo
        {
            get { return GetProperty(SaleOrderLineNoProperty); }
        }
        #endregion
        #region 走针
        [Label("走针")]
        public static readonly Property<string> WalkNeedleProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.WalkNeedle, p => p.WorkOrder.Product.WalkNeedle);
        public string WalkNeedle
        {
            get { return GetProperty(WalkNeedleProperty); }
        }
        #endregion
        #region 草丝曲度
        [Label("草丝曲度")]
        public static readonly Property<string> CurvatureProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.Curvature, p => p.WorkOrder.Product.Curvature);
        public string Curvature
        {
            get { return GetProperty(CurvatureProperty); }
            set { SetProperty(CurvatureProperty, value); }
        }
        #endregion
        #region 行距
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.Gauge, p => p.WorkOrder.Product.Gauge);
        public string Gauge
        {
            get { return GetProperty(GaugeProperty); }
        }
        #endregion
        #region 织距
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.StitchRate, p => p.WorkOrder.Product.StitchRate);
        public string StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
        }
        #endregion
        #region 底布
        [Label("底布")]
        public static readonly Property<string> BaseClothProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.BaseCloth, p => p.WorkOrder.Product.BaseCloth);
        public string BaseCloth
        {
            get { return GetProperty(BaseClothProperty); }
        }
        #endregion
        #region 计划数量
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.PlanQty, p => p.WorkOrder.PlanQty);
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
        }
        #endregion
        #region 理论耗纱
        [Label("理论耗纱(Kg)")]
        public static readonly Property<decimal?> TheoryYarnCostProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.TheoryYarnCost, p => p.WorkOrder.TheoryYarnCost);
        public decimal? TheoryYarnCost
        {
            get { return GetProperty(TheoryYarnCostProperty); }
        }
        #endregion
        #region 理论耗纱明细
        [Label("理论耗纱明细(Kg)")]
        public static readonly Property<string> TheoryYarnCostDetailProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.TheoryYarnCostDetail, p => p.WorkOrder.TheoryYarnCostDetail);
        public string TheoryYarnCostDetail
        {
            get { return GetProperty(TheoryYarnCostDetailProperty); }
        }
        #endregion
        #region 胶水单耗
        [Label("胶水单耗")]
        public static readonly Property<decimal?> TheoryGlueCostProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.TheoryGlueCost, p => p.WorkOrder.TheoryGlueCost);
        public decimal? TheoryGlueCost
        {
            get { return GetProperty(TheoryGlueCostProperty); }
        }
        #endregion
        #region 草丝名称
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<ProductionWorkOrderDtl>.RegisterView(e => e.SilkName, p => p.WorkOrder.SilkName);
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
        }
        #endregion
        #region 卷号面积
        /// <summary>
        /// VolumeNoArea, StartPlanDate, EndPlanDate, OverProductionNo and SortIndex are plain
        /// registered properties, but the config drops them from column mapping, so values set on
        /// them are not written to the table.
        /// </summary>
        [Label("卷号面积")]
        public static readonly Property<decimal?> VolumeNoAreaProperty = P<ProductionWorkOrderDtl>.Register(e => e.VolumeNoArea);
        public decimal? VolumeNoArea
        {
            get { return GetProperty(VolumeNoAreaProperty); }
            set { SetProperty(VolumeNoAreaProperty, value); }
        }
        #endregion

        #region 计划开始日期

        [Label("计划开始日期")]
        public static readonly Property<DateTime?> StartPlanDateProperty = P<ProductionWorkOrderDtl>.Register(e => e.StartPlanDate);
        public DateTime? StartPlanDate
        {
            get { return GetProperty(StartPlanDateProperty); }
            set { SetProperty(StartPlanDateProperty, value); }
        }
        #endregion

        #region 计划结束日期

        [Label("计划结束日期")]
        public static readonly Property<DateTime?> EndPlanDateProperty = P<ProductionWorkOrderDtl>.Register(e => e.EndPlanDate);
        public DateTime? EndPlanDate
        {
            get { return GetProperty(EndPlanDateProperty); }
            set { SetProperty(EndPlanDateProperty, value); }
        }
        #endregion

        #region 套产编码

        [Label("套产编码")]
        public static readonly Property<string> OverProductionNoProperty = P<ProductionWorkOrderDtl>.Register(e => e.OverProductionNo);
        public string OverProductionNo
        {
            get { return GetProperty(OverProductionNoProperty); }
            set { SetProperty(OverProductionNoProperty, value); }
        }
        #endregion

        #region 排序

        [Label("排序")]
        public static readonly Property<int?> SortIndexProperty = P<ProductionWorkOrderDtl>.Register(e => e.SortIndex);
        public int? SortIndex
        {
            get { return GetProperty(SortIndexProperty); }
            set { SetProperty(SortIndexProperty, value); }
        }
        #endregion
        #region 面积

        /// <summary>
        /// Read-only and computed through GetArea on access instead of being stored.
        /// </summary>
        [Label("面积")]
        public static readonly Property<decimal> AreaProperty = P<ProductionWorkOrderDtl>.RegisterReadOnly(e => e.Area, p => p.GetArea());
        public decimal Area
        {
            get { return GetProperty(AreaProperty); }
        }
        /// <summary>
        /// Area of the segment's boxes at this line's width: VolumeLong times Width rounded to 3
        /// places, then times BoxQty rounded again; VolumeLong 50, Width 1.25 and BoxQty 4 give
        /// 62.5 and then 250.
        /// </summary>
        public decimal GetArea()
        {
            // A missing segment or a zero design length yields 0 instead of an area.
            if (ProductionVolume == null) return 0;
            if (ProductionVolume.VolumeLong == 0)
            {
                return 0;
            }
            else
            {
                // Rounding happens per box before the multiply, so rounding error grows with the
                // box count; for example, a per-box 0.33335 becomes 0.333, and 100 boxes then give
                // 33.3 rather than 33.335.
                var areaTemp = Math.Round(ProductionVolume.VolumeLong * Width, 3);
                var area = Math.Round(areaTemp * ProductionVolume.BoxQty, 3);
                return area;
            }

        }
        #endregion
        #region 面积占比
        /// <summary>
        /// Read-only and computed through GetAreaRate.
        /// </summary>
        [Label("面积占比")]
        public static readonly Property<decimal> AreaRateProperty = P<ProductionWorkOrderDtl>.RegisterReadOnly(e => e.AreaRate, p => p.GetAreaRate());
        public decimal AreaRate
        {
            get { return GetProperty(AreaRateProperty); }
        }
        /// <summary>
        /// This line's share of the segment width is Width divided by the segment Width, rounded to
        /// 5 places, so 1 over 3 gives 0.33333. A missing segment or a zero segment width returns 0
        /// before any division is made.
        /// </summary>
        public decimal GetAreaRate()
        {
            if (ProductionVolume == null || ProductionVolume.Width == 0)
            {
                return 0;
            }
            else
                return Math.Round(Width / ProductionVolume.Width, 5);
        }
        #endregion
        #region 针距
        /// <summary>
        /// Read-only and built by GetStitch from the two order views.
        /// </summary>
        [Label("针距")]
        public static readonly Property<string> StitchProperty = P<ProductionWorkOrderDtl>.RegisterReadOnly(e => e.Stitch, p => p.GetStitch());
        public string Stitch
        {
            get { return GetProperty(StitchProperty); }
        }
        /// <summary>
        /// Joins Gauge and StitchRate with one space; C# concatenation treats a null part as empty,
        /// so a null Gauge with StitchRate 3/8 yields a leading space before 3/8.
        /// </summary>
        public string GetStitch()
        {
            return Gauge + " " + StitchRate;
        }
        #endregion
        #region 额外面积
        /// <summary>
        /// Read-only and computed through GetExtraArea.
        /// </summary>
        [Label("额外面积")]
        public static readonly Property<decimal> ExtraAreaProperty = P<ProductionWorkOrderDtl>.RegisterReadOnly(e => e.ExtraArea, p => p.GetExtraArea());
        public decimal ExtraArea
        {
            get { return GetProperty(ExtraAreaProperty); }
        }
        /// <summary>
        /// This line's portion of the segment's CostArea plus FreeSampleSizeArea, scaled by Width
        /// over the segment Width. That ratio is rounded to 3 places here, not the 5 used by
        /// GetAreaRate. With CostArea 10, FreeSampleSizeArea 2, Width 1 and segment Width 3, the
        /// result is 12 times 0.333, which is 3.996.
        /// </summary>
        public decimal GetExtraArea()
        {
            if (ProductionVolume == null) return 0;
            // A zero segment width returns 0, so the ratio below is never computed with a zero
            // divisor.
            if (ProductionVolume.Width == 0)
            {
                return 0;
            }
            else
                return (Convert.ToDecimal((ProductionVolume.CostArea + ProductionVolume.FreeSampleSizeArea) * Math.Round(Width / ProductionVolume.Width, 3)));
        }
        #endregion
    }
}
