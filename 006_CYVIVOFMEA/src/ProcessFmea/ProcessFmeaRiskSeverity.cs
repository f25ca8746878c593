/*
 * Defines the process FMEA risk severity entity and its table mapping. A severity requires a
 * failure and relates to an FMEA element. Its ActionList holds risk actions, and each risk action
 * can in turn reference a severity through SeverityId. View properties show the failure's
 * description as Description and its parent failure's description as ParentFailure.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// 风险分析严重度
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Severity")]
    [Label("PFMEA风险分析严重度")]
    public class ProcessFmeaRiskSeverity : FmeaRiskSeverityCore
    {
        #region 关联属性 - 风险分析（AP）
        /// <summary>
        /// 风险分析（AP）
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessFmeaRiskAction>> ActionListProperty = P<ProcessFmeaRiskSeverity>.RegisterList<EntityList<ProcessFmeaRiskAction>>(e => e.ActionList);
        /// <summary>
        /// Read lazily on first access; the property has no setter.
        /// </summary>
        public EntityList<ProcessFmeaRiskAction> ActionList
        {
            get { return GetLazyList(ActionListProperty); }
        }
        #endregion

        #region 引用属性 - 失效
        /// <summary>
        /// 失效ID
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty FailureIdProperty = P<ProcessFmeaRiskSeverity>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Required);
        /// <summary>
        /// Required reference to the failure whose description this row shows as Description.
        /// </summary>
        public override double FailureId
        {
            get { return (double)GetRefId(FailureIdProperty); }
            set { SetRefId(FailureIdProperty, value); }
        }

        /// <summary>
        /// 失效属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaFailure> FailureProperty = P<ProcessFmeaRiskSeverity>.RegisterRef(e => e.Failure, FailureIdProperty);

        public ProcessFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        #endregion

        #region 引用属性 - FMEA元素
        /// <summary>
        /// fmeaId属性
        /// </summary>
        [Label("FMEA元素")]
        public static readonly IRefIdProperty FmeaElementIdProperty = P<ProcessFmeaRiskSeverity>.RegisterRefId<double>(e => e.FmeaElementId, ReferenceType.Related);
        /// <summary>
        /// Related reference; both severity dao queries filter on this id first.
        /// </summary>
        public override double FmeaElementId
        {
            get { return (double)GetRefId(FmeaElementIdProperty); }
            set { SetRefId(FmeaElementIdProperty, value); }
        }

        /// <summary>
        /// fmeaId属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaElement> FmeaElementProperty = P<ProcessFmeaRiskSeverity>.RegisterRef(e => e.FmeaElement, FmeaElementIdProperty);
        public ProcessFmeaElement FmeaElement
        {
            get { return GetRefEntity(FmeaElementProperty); }
            set { SetRefEntity(FmeaElementProperty, value); }
        }
        #endregion

        #region 视图属性

        /// <summary>
        /// 上一级失效影响
        /// </summary>
        [Label("上一级失效影响")]
        public static readonly Property<string> ParentFailureProperty = P<ProcessFmeaRiskSeverity>.RegisterView(e => e.ParentFailure, e => e.Failure.ParentFailure.Description);
        /// <summary>
        /// One level up: Failure.ParentFailure.Description. By the labels, a severity sits on a
        /// failure mode and shows the failure effect one level above it.
        /// </summary>
        public string ParentFailure
        {
            get { return GetProperty(ParentFailureProperty); }
        }

        /// <summary>
        /// 失效模式
        /// </summary>
        [Label("失效模式")]
        public static readonly Property<string> DescriptionProperty = P<ProcessFmeaRiskSeverity>.RegisterView(e => e.Description, e => e.Failure.Description);
        /// <summary>
        /// Reads Failure.Description, the same path the risk action uses for its own Description.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }
        #endregion
    }

    internal class ProcessFmeaRiskSeverityConfig : MetaModel.EntityConfig<ProcessFmeaRiskSeverity>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped with no column length changes.
            Meta.MapTable("FMEA_PRO_RISK_SEV").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
