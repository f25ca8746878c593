/*
 * Holds the input for adding a handling plan. It contains a reference to a ProductionUsagePlan, a
 * free-text detailed description, two responsible-person strings, and a ProcessMode view property
 * read from the referenced plan's PlanSolutionType.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.EventMessages;
using CYVIVO.Packages.Packings;

namespace CYVIVO.QMS.QualityExceptions.GrassSilks.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("新增处理方案视图")]
    public partial class SpecificPlanDesViewModel : ViewModel
    {
        #region 属性

        #region 计划方案
        /// <summary>
        /// 处理方案引用标识属性
        /// </summary>
        [Label("处理方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty =
            P<SpecificPlanDesViewModel>.RegisterRefId<double>(e => e.ProductionUsagePlanId);

        /// <summary>
        /// 处理方案标识as类型
        ///？号表示表示是否允许为空
        /// （创建关联关系）
        /// </summary>
        public double? ProductionUsagePlanId
        {
            get
            {
                // The plan key is registered as double and exposed as double?, so the accessor can
                // report that no plan is selected.
                return GetRefNullableId(ProductionUsagePlanIdProperty);
            }
            set
            {
                SetRefNullableId(ProductionUsagePlanIdProperty, value);
            }
        }

        /// <summary>
        /// 处理方案属性
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Packages.Packings.ProductionUsagePlan> ProductionUsagePlanProperty =
            P<SpecificPlanDesViewModel>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);

        /// <summary>
        /// 处理方案实体
        /// （创建实体关联属性）
        /// </summary>
        public CYVIVO.Packages.Packings.ProductionUsagePlan ProductionUsagePlan
        {
            get
            {
                // ProductionUsagePlanProperty is keyed on ProductionUsagePlanIdProperty, so this
                // entity and ProductionUsagePlanId are one reference. ProcessMode's view path also
                // starts from this entity.
                return GetRefEntity(ProductionUsagePlanProperty);
            }
            set
            {
                SetRefEntity(ProductionUsagePlanProperty, value);
            }
        }
        #endregion 处理方案

        #region 详细处理方案
        [Label("详细处理方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<SpecificPlanDesViewModel>.Register(e => e.SpecificPlanDes);

        /// <summary>
        /// 详细处理方案描述
        /// </summary>
        public string SpecificPlanDes
        {
            // Free text, held separately from the chosen plan.
            get { return this.GetProperty(SpecificPlanDesProperty); }
            set { this.SetProperty(SpecificPlanDesProperty, value); }
        }
        #endregion 详细处理方案

        #region 处理人

        #region Responsible
        /// <summary>
        /// Responsible and JoinResponsible carry the same label. Both are plain strings, and
        /// nothing here links them or derives one from the other.
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<SpecificPlanDesViewModel>.Register(e => e.Responsible);

        public string Responsible
        {
            // These expression-bodied accessors work like the block-bodied ones elsewhere, going
            // through GetProperty and SetProperty.
            get => GetProperty(ResponsibleProperty);
            set => SetProperty(ResponsibleProperty, value);
        }
        #endregion Responsible

        #region JoinResponsible
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<SpecificPlanDesViewModel>.Register(e => e.JoinResponsible);

        public string JoinResponsible
        {
            get => GetProperty(JoinResponsibleProperty);
            set => SetProperty(JoinResponsibleProperty, value);
        }
        #endregion JoinResponsible

        #endregion 处理人
        #region 处理方案 ProcessMode

        /// <summary>
        /// 处理方案
        /// </summary>
        /// <value>数据库表：QMS_DEF_RP_PROD_USAGE_PLAN,字段名：PlanSolutionType</value>
        [Label("处理方案")]
        public static readonly Property<CYVIVO.EventMessages.ZENNOTIAProcessMode?> ProcessModeProperty =
            P<SpecificPlanDesViewModel>
            .RegisterView(e => e.ProcessMode, p => p.ProductionUsagePlan.PlanSolutionType);

        /// <summary>
        /// 处理方案
        /// </summary>
        /// <value>数据库表：QMS_DEF_RP_PROD_USAGE_PLAN,字段名：PlanSolutionType</value>
        public CYVIVO.EventMessages.ZENNOTIAProcessMode? ProcessMode
        {
            // ProcessModeProperty is registered with RegisterView against the path
            // p.ProductionUsagePlan.PlanSolutionType rather than with Register, which ties it to
            // the referenced plan's solution type. It is nullable, so it can be empty.
            get { return GetProperty(ProcessModeProperty); }
            // A setter is still declared, and it writes through the same view descriptor.
            set { SetProperty(ProcessModeProperty, value); }
        }
        #endregion
        #endregion
    }
}
