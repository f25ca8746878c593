/*
 * Defines the DFMEA optimisation entity and its child measure entity, with table mappings for
 * both. An optimisation refers to a failure, a risk action and a required FMEA element. It owns a
 * lazily read list of measures, and each measure refers back to it through a required
 * OptimizationId. Its read-only view properties are each registered with a path through the
 * referenced failure or risk action. The failure paths climb ParentFailure one or two levels to
 * reach higher failures and the elements that own them.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FailureCore;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// DFMEA优化
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("DFMEA优化")]
    public class DesignFmeaOptimization : OptimizationCore
    {
        /// <summary>
        /// 优化措施
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaOptMeasure>> MeasureListProperty =
            P<DesignFmeaOptimization>.RegisterList(e => e.MeasureList);

        /// <summary>
        /// Read through GetLazyList rather than filled with the entity; each measure's
        /// OptimizationId ties it to this optimisation.
        /// </summary>
        public EntityList<DesignFmeaOptMeasure> MeasureList
        {
            get { return GetLazyList(MeasureListProperty); }
        }

        #region 外键

        /// <summary>
        /// 风险分析
        /// </summary>
        [Label("风险分析发生度")]
        public static readonly IRefIdProperty RiskActionIdProperty = P<DesignFmeaOptimization>.RegisterRefId(e => e.RiskActionId);

        /// <summary>
        /// Overrides the OptimizationCore member with this entity's own reference; unlike
        /// DesignFmeaElementId, it is registered without ReferenceType.Required.
        /// </summary>
        public override double RiskActionId
        {
            get { return GetRefId(RiskActionIdProperty); }
            set { SetRefId(RiskActionIdProperty, value); }
        }

        /// <summary>
        /// 风险分析
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaRiskAction> RiskActionProperty = P<DesignFmeaOptimization>.RegisterRef(e => e.RiskAction, RiskActionIdProperty);

        /// <summary>
        /// Shares RiskActionIdProperty with RiskActionId; the AP view property reads ApLevel
        /// through this reference.
        /// </summary>
        public DesignFmeaRiskAction RiskAction
        {
            get { return GetRefEntity(RiskActionProperty); }
            set { SetRefEntity(RiskActionProperty, value); }
        }

        /// <summary>
        /// 失效原因的发生度
        /// </summary>
        [Label("失效原因")]
        public static readonly IRefIdProperty FailureIdProperty = P<DesignFmeaOptimization>.RegisterRefId(e => e.FailureId);

        /// <summary>
        /// Optional reference that every view property except AP starts its path from.
        /// </summary>
        public override double FailureId
        {
            get { return this.GetRefId(FailureIdProperty); }
            set { this.SetRefId(FailureIdProperty, value); }
        }

        /// <summary>
        /// 失效原因的发生度
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaFailure> FailureProperty = P<DesignFmeaOptimization>.RegisterRef(e => e.Failure, FailureIdProperty);

        public DesignFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }

        /// <summary>
        /// fmea元素
        /// </summary>
        [Label("FMEA元素")]
        public static readonly IRefIdProperty DesignFmeaElementIdProperty = P<DesignFmeaOptimization>.RegisterRefId(e => e.DesignFmeaElementId, ReferenceType.Required);

        /// <summary>
        /// The only reference here registered as required; DesignFmeaOptMeasureDao joins through
        /// the optimisation to filter measures by this id.
        /// </summary>
        public double DesignFmeaElementId
        {
            get { return this.GetRefId(DesignFmeaElementIdProperty); }
            set { this.SetRefId(DesignFmeaElementIdProperty, value); }
        }

        /// <summary>
        /// fmea元素
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaElement> DesignFmeaElementProperty = P<DesignFmeaOptimization>.RegisterRef(e => e.DesignFmeaElement, DesignFmeaElementIdProperty);

        public DesignFmeaElement DesignFmeaElement
        {
            get { return this.GetRefEntity(DesignFmeaElementProperty); }
            set { this.SetRefEntity(DesignFmeaElementProperty, value); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        ///失效原因
        /// </summary>
        [Label("失效原因")]
        public static readonly Property<string> FailureReasonProperty = P<DesignFmeaOptimization>.RegisterView(e => e.FailureReason, p => p.Failure.Description);

        /// <summary>
        /// The referenced failure's own description, the lowest level of the chain that the
        /// properties below climb.
        /// </summary>
        public override string FailureReason
        {
            get { return GetProperty(FailureReasonProperty); }
        }

        /// <summary>
        /// ap
        /// </summary>
        [Label("AP")]
        public static readonly Property<ApLevel> APProperty = P<DesignFmeaOptimization>.RegisterView(e => e.AP, p => p.RiskAction.ApLevel);

        /// <summary>
        /// Read from the referenced risk action's ApLevel instead of being stored on the
        /// optimisation.
        /// </summary>
        public ApLevel AP
        {
            get { return GetProperty(APProperty); }
        }

        /// <summary>
        /// 失效模式
        /// </summary>
        [Label("失效模式")]
        public static readonly Property<string> FailureModeProperty = P<DesignFmeaOptimization>.RegisterView(e => e.FailureMode, p => p.Failure.ParentFailure.Description);

        /// <summary>
        /// One level up, through Failure.ParentFailure. For a chain of cause, mode and effect with
        /// Failure set to the cause, this is the mode's text.
        /// </summary>
        public string FailureMode
        {
            get { return GetProperty(FailureModeProperty); }
        }

        /// <summary>
        /// 失效影响
        /// </summary>
        [Label("失效影响")]
        public static readonly Property<string> FailureInfluenceProperty = P<DesignFmeaOptimization>.RegisterView(e => e.FailureInfluence, p => p.Failure.ParentFailure.ParentFailure.Description);

        /// <summary>
        /// Two levels up from the referenced failure; in the same cause, mode and effect chain,
        /// this is the effect's text.
        /// </summary>
        public string FailureInfluence
        {
            get { return GetProperty(FailureInfluenceProperty); }
        }

        /// <summary>
        /// element_1
        /// </summary>
        [Label("上一层级")]
        public static readonly Property<string> ParentElementProperty = P<DesignFmeaOptimization>.RegisterView(e => e.ParentElement, p => p.Failure.ParentFailure.ParentFailure.DesignFmeaElement.Name);

        /// <summary>
        /// Name of the element owning the failure two levels up, the one FailureInfluence
        /// describes.
        /// </summary>
        public string ParentElement
        {
            get { return GetProperty(ParentElementProperty); }
        }

        /// <summary>
        /// element_2
        /// </summary>
        [Label("项目（聚焦元素）")]
        public static readonly Property<string> FocusElementProperty = P<DesignFmeaOptimization>.RegisterView(e => e.FocusElement, p => p.Failure.ParentFailure.DesignFmeaElement.Name);

        /// <summary>
        /// Name of the element owning the failure one level up, the one FailureMode describes.
        /// </summary>
        public string FocusElement
        {
            get { return GetProperty(FocusElementProperty); }
        }

        /// <summary>
        /// element_3
        /// </summary>
        [Label("下一层级")]
        public static readonly Property<string> ChildElementProperty = P<DesignFmeaOptimization>.RegisterView(e => e.ChildElement, p => p.Failure.DesignFmeaElement.Name);

        /// <summary>
        /// Name of the element owning the referenced failure itself, so the three element
        /// properties follow the same three levels as FailureReason, FailureMode and
        /// FailureInfluence.
        /// </summary>
        public string ChildElement
        {
            get { return GetProperty(ChildElementProperty); }
        }

        #endregion
    }

    /// <summary>
    /// Maps the optimisation to FMEA_DSN_OPT; after MapAllProperties, the Property calls give
    /// Evidence and Remark a length of 3000.
    /// </summary>
    internal class DesignFmeaOptimizationConfig : EntityConfig<DesignFmeaOptimization>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_OPT").MapAllProperties()
                .Property(p => p.Evidence).HasLength(3000);
            Meta.Property(p => p.Remark).HasLength(3000)
                ;
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// DFMEA优化措施
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("DFMEA优化措施")]
    public class DesignFmeaOptMeasure : OptMeasureCore
    {
        #region 外键

        /// <summary>
        /// 优化措施
        /// </summary>
        [Label("优化措施")]
        public static readonly IRefIdProperty OptimizationIdProperty = P<DesignFmeaOptMeasure>.RegisterRefId(e => e.OptimizationId, ReferenceType.Required);

        /// <summary>
        /// Overrides the OptMeasureCore member and is registered as required;
        /// DesignFmeaOptMeasureDao joins on it to reach the optimisation's element id.
        /// </summary>
        public override double OptimizationId
        {
            get { return this.GetRefId(OptimizationIdProperty); }
            set { this.SetRefId(OptimizationIdProperty, value); }
        }

        /// <summary>
        /// 优化措施
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaOptimization> OptimizationProperty = P<DesignFmeaOptMeasure>.RegisterRef(e => e.Optimization, OptimizationIdProperty);

        /// <summary>
        /// Entity side of OptimizationId, the counterpart of DesignFmeaOptimization.MeasureList.
        /// </summary>
        public DesignFmeaOptimization Optimization
        {
            get { return this.GetRefEntity(OptimizationProperty); }
            set { this.SetRefEntity(OptimizationProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Maps measures to FMEA_DSN_OPT_MSR, then sets a length of 3000 on PreventMeasure and
    /// DetectMeasure.
    /// </summary>
    internal class DesignFmeaOptMeasureConfig : EntityConfig<DesignFmeaOptMeasure>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_OPT_MSR").MapAllProperties()
                .Property(p => p.PreventMeasure).HasLength(3000);
            Meta.Property(p => p.DetectMeasure).HasLength(3000)
                ;
            Meta.EnablePhantoms();
        }
    }
}
