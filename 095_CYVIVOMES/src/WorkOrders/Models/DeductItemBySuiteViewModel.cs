/*
 * Declares an item row entity, the criteria that loads a list of those rows for a work order, and
 * a plain container that bundles such rows with two quantities. The ConditionQueryType attribute
 * ties the row type to DeductItemBySuiteViewModelCriteria. When that criteria fetches, it resolves
 * WorkOrderController from the service container and passes itself to
 * GetDeductItemBySuiteViewModels, which returns the rows. DedectModel is a plain serializable
 * class that carries an entered Count, a DeductedQty and an Items list of these rows together. Its
 * Items list is not initialized here, so it stays null until a caller assigns it.
 */
namespace CYVIVO.MES.WorkOrders.Models
{
    using System;
    using System.Collections.Generic;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// Root entity keyed by a double. The ConditionQueryType attribute names
    /// DeductItemBySuiteViewModelCriteria as its query type, so lists of these rows are produced
    /// through that criteria's Fetch rather than by a query declared here.
    /// </summary>
    [RootEntity]
    [Label("Deduct Item By Suite")]
    [ConditionQueryType(typeof(DeductItemBySuiteViewModelCriteria))]
    [Serializable]
    public class DeductItemBySuiteViewModel : Entity<double>
    {
        /// <summary>
        /// Every value in these classes follows one pattern: a static Property registered from a
        /// lambda that names the instance property, and an accessor that reads and writes through
        /// GetProperty and SetProperty with that static field. Keep the static field and the
        /// accessor paired, and register each one under the class that owns it.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeductItemBySuiteViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => this.GetProperty(ItemCodeProperty);
            set => this.SetProperty(ItemCodeProperty, value);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DeductItemBySuiteViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get => this.GetProperty(ItemNameProperty);
            set => this.SetProperty(ItemNameProperty, value);
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<DeductItemBySuiteViewModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get => this.GetProperty(ItemSpecificationModelProperty);
            set => this.SetProperty(ItemSpecificationModelProperty, value);
        }

        /// <summary>
        /// RequireQty and SingleQty are non-nullable decimals, so they can never hold null, unlike
        /// the deducted, plan, real and preparation quantities that follow.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.RequireQty);
        public decimal RequireQty
        {
            get => this.GetProperty(RequireQtyProperty);
            set => this.SetProperty(RequireQtyProperty, value);
        }

        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.SingleQty);
        public decimal SingleQty
        {
            get => this.GetProperty(SingleQtyProperty);
            set => this.SetProperty(SingleQtyProperty, value);
        }

        /// <summary>
        /// The decimal? quantities from here on may be null, so code that adds or compares them has
        /// to handle a missing value explicitly, for example with ?? 0 or GetValueOrDefault().
        /// </summary>
        [Label("已倒扣数量")]
        public static readonly Property<decimal?> DeductedQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.DeductedQty);
        public decimal? DeductedQty
        {
            get => this.GetProperty(DeductedQtyProperty);
            set => this.SetProperty(DeductedQtyProperty, value);
        }

        [Label("计划倒扣数量")]
        public static readonly Property<decimal?> PlanQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.PlanQty);
        public decimal? PlanQty
        {
            get => this.GetProperty(PlanQtyProperty);
            set => this.SetProperty(PlanQtyProperty, value);
        }

        [Label("实际倒扣数量")]
        public static readonly Property<decimal?> RealQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.RealQty);
        public decimal? RealQty
        {
            get => this.GetProperty(RealQtyProperty);
            set => this.SetProperty(RealQtyProperty, value);
        }

        /// <summary>
        /// WorkOrderId, BomId and ItemId are plain double values registered with Register, not
        /// reference IDs. The row therefore holds only these numbers, with no navigation property
        /// for any of them.
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double> WorkOrderIdProperty = P<DeductItemBySuiteViewModel>.Register(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get => this.GetProperty(WorkOrderIdProperty);
            set => this.SetProperty(WorkOrderIdProperty, value);
        }

        [Label("ErpKey")]
        public static readonly Property<string> ErpKeyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get => this.GetProperty(ErpKeyProperty);
            set => this.SetProperty(ErpKeyProperty, value);
        }

        [Label("BomId")]
        public static readonly Property<double> BomIdProperty = P<DeductItemBySuiteViewModel>.Register(e => e.BomId);
        public double BomId
        {
            get => this.GetProperty(BomIdProperty);
            set => this.SetProperty(BomIdProperty, value);
        }

        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<DeductItemBySuiteViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get => this.GetProperty(ItemIdProperty);
            set => this.SetProperty(ItemIdProperty, value);
        }

        /// <summary>
        /// PrepareItemQty and PreparingMaterialQty are separate nullable values. Nothing in this
        /// class derives one from the other or from RequireQty.
        /// </summary>
        [Label("备料数量")]
        public static readonly Property<decimal?> PrepareItemQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.PrepareItemQty);
        public decimal? PrepareItemQty
        {
            get => this.GetProperty(PrepareItemQtyProperty);
            set => this.SetProperty(PrepareItemQtyProperty, value);
        }

        [Label("已备料数量")]
        public static readonly Property<decimal?> PreparingMaterialQtyProperty = P<DeductItemBySuiteViewModel>.Register(e => e.PreparingMaterialQty);
        public decimal? PreparingMaterialQty
        {
            get => this.GetProperty(PreparingMaterialQtyProperty);
            set => this.SetProperty(PreparingMaterialQtyProperty, value);
        }
    }

    /// <summary>
    /// 倒扣
    /// </summary>
    [Serializable]
    public class DedectModel
    {
        /// <summary>
        /// 输入框输入倒扣数量
        /// </summary>
        public decimal Count { get; set; }

        /// <summary>
        /// 已倒扣数量
        /// </summary>
        public decimal DeductedQty { get; set; }

        /// <summary>
        /// 已倒扣物料列表
        /// </summary>
        public List<DeductItemBySuiteViewModel> Items { get; set; }
    }
    /// <summary>
    /// Deduct Item By Suite Confition Query Model
    /// </summary>
    [RootEntity]
    [Serializable]
    public class DeductItemBySuiteViewModelCriteria : Criteria
    {
        /// <summary>
        /// Filter values for the row query. WorkOrderId is a non-nullable double, so it always
        /// carries a number, while the three text filters can be null when they are left unset.
        /// </summary>
        [Label("工单ID")]
        public static readonly Property<double> WorkOrderIdProperty = P<DeductItemBySuiteViewModelCriteria>.Register(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get => this.GetProperty(WorkOrderIdProperty);
            set => this.SetProperty(WorkOrderIdProperty, value);
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeductItemBySuiteViewModelCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => this.GetProperty(ItemCodeProperty);
            set => this.SetProperty(ItemCodeProperty, value);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DeductItemBySuiteViewModelCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get => this.GetProperty(ItemNameProperty);
            set => this.SetProperty(ItemNameProperty, value);
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<DeductItemBySuiteViewModelCriteria>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get => this.GetProperty(ItemSpecificationModelProperty);
            set => this.SetProperty(ItemSpecificationModelProperty, value);
        }

        /// <summary>
        /// Overrides the criteria's Fetch to produce the result list. It resolves
        /// WorkOrderController from AppRuntime.Service at call time and hands over this whole
        /// criteria object, so every filter property set above reaches the controller in one call.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<WorkOrderController>().GetDeductItemBySuiteViewModels(this);
        }
    }
}
