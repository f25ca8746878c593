/*
 * Holds the optional filter values for a batch recipe query: production notice number, machine,
 * sub-equipment, standard recipe, history flag, work order, lot, masterbatch, product series and
 * color. Each value has a static Property descriptor registered through
 * P<ProductBatchRecipeCriteria>.Register, and its CLR accessors read and write through the
 * framework's GetProperty and SetProperty rather than a backing field. To run the query, Fetch
 * passes this object to ProductBatchRecipeController.GetList, so that controller decides how each
 * filter value is applied.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 批次配方查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class ProductBatchRecipeCriteria : Criteria
    {
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductBatchRecipeCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// The lambda passed to Register above names this property, which binds the descriptor to
        /// it; renaming the property keeps the two in step, but the descriptor must keep pointing
        /// at the accessor that uses it.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<ProductBatchRecipeCriteria>.Register(e => e.MachineNo);
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { this.SetProperty(MachineNoProperty, value); }
        }

        /// <summary>
        /// 子设备编码
        /// </summary>
        [Label("子设备编码")]
        public static readonly Property<string> EquipCodeProperty = P<ProductBatchRecipeCriteria>.Register(e => e.EquipCode);
        public string EquipCode
        {
            get { return GetProperty(EquipCodeProperty); }
            set { this.SetProperty(EquipCodeProperty, value); }
        }

        /// <summary>
        /// 标准配方编码
        /// </summary>
        [Label("标准配方编码")]
        public static readonly Property<string> StandardRecipeCodeProperty = P<ProductBatchRecipeCriteria>.Register(e => e.StandardRecipeCode);
        public string StandardRecipeCode
        {
            get { return GetProperty(StandardRecipeCodeProperty); }
            set { this.SetProperty(StandardRecipeCodeProperty, value); }
        }

        /// <summary>
        /// 是否包含历史版本
        /// </summary>
        [Label("是否包含历史版本")]
        public static readonly Property<YesNo?> IsHistoryProperty = P<ProductBatchRecipeCriteria>.Register(e => e.IsHistory);
        /// <summary>
        /// A nullable YesNo gives three states, null, Yes and No, so a caller can leave this filter
        /// unset instead of being forced to choose Yes or No.
        /// </summary>
        public YesNo? IsHistory
        {
            get { return GetProperty(IsHistoryProperty); }
            set { this.SetProperty(IsHistoryProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ProductBatchRecipeCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产批次号
        /// </summary>
        [Label("生产批次号")]
        public static readonly Property<string> LotProperty = P<ProductBatchRecipeCriteria>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMotherProperty = P<ProductBatchRecipeCriteria>.Register(e => e.ColorMother);
        public string ColorMother
        {
            get { return GetProperty(ColorMotherProperty); }
            set { this.SetProperty(ColorMotherProperty, value); }
        }

        /// <summary>
        /// 产品系列
        /// </summary>
        [Label("产品系列")]
        public static readonly Property<string> ProductSeriesProperty = P<ProductBatchRecipeCriteria>.Register(e => e.ProductSeries);
        public string ProductSeries
        {
            get { return GetProperty(ProductSeriesProperty); }
            set { this.SetProperty(ProductSeriesProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductBatchRecipeCriteria>.Register(e => e.Color);
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { this.SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// Each call resolves the controller from the runtime service container and passes the
        /// whole criteria object, so every property set above is visible to GetList at fetch time.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductBatchRecipeController>().GetList(this);
        }
    }
}
