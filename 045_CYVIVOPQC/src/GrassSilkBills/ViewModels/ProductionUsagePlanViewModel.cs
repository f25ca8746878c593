/*
 * Holds the choice of a production usage plan as a view model. The plan is kept as a nullable
 * double id paired with the ProductionUsagePlan entity registered against that id. A nullable
 * ZENNOTIAProcessMode is registered as a view property whose path runs through that reference to
 * PlanSolutionType. All values live in registered property slots and are read and written through
 * the base ViewModel helpers rather than backing fields.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packings;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Warehouses;
namespace CYVIVO.PQC.GrassSilkBills.ViewModels
{
    /// <summary>
    /// 新增处理方案视图
    /// </summary>
    [RootEntity]
    [Serializable, LabelAttribute("新增处理方案视图")]
    public class ProductionUsagePlanViewModel : ViewModel
    {
        #region 静态属性

        /// <summary>
        /// 处理方案字段
        /// </summary>
        [Label("处理方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty
            = P<ProductionUsagePlanViewModel>.RegisterRefId<Double>(e => e.ProductionUsagePlanId);

        /// <summary>
        /// Registered with ProductionUsagePlanIdProperty as its key, so this entity property and
        /// the id property describe one reference rather than two separate values.
        /// </summary>
        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty
            = P<ProductionUsagePlanViewModel>.RegisterRef<ProductionUsagePlan>(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);

        /// <summary>
        /// 处理方案字段
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty
            = P<ProductionUsagePlanViewModel>.RegisterView<ZENNOTIAProcessMode?>(e => e.ProcessMode, p => p.ProductionUsagePlan.PlanSolutionType);
        #endregion

        #region 属性


        /// <summary>
        /// 处理方案属性
        /// </summary>
        public double? ProductionUsagePlanId
        {
            // The id is double?, so an unset reference can read as null rather than as a number.
            get { return GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }
        public ProductionUsagePlan ProductionUsagePlan
        {
            // Entity side of the same reference that ProductionUsagePlanId reads, fetched through
            // ProductionUsagePlanProperty.
            get { return GetRefEntity<ProductionUsagePlan>(ProductionUsagePlanProperty); }
            set { SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        /// <summary>
        /// 处理方案属性
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode
        {
            // Read through the view registration, whose mapping path runs from the
            // ProductionUsagePlan reference to its PlanSolutionType.
            get { return GetProperty(ProcessModeProperty); }
            set { SetProperty(ProcessModeProperty, value); }
        }


        #endregion
    }
}
