/*
 * Defines the process FMEA risk action entity and its table mapping. The optimization entity
 * references a risk action and shows its ApLevel as AP. Each action requires a failure and may
 * reference a severity row. Two read-only view properties take the failure's description and the
 * id of the FMEA element that failure belongs to.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// 风险分析（AP）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Occurrency")]
    [Label("发生度（O）与探测度（D）")]
    public class ProcessFmeaRiskAction : FmeaRiskActionCore
    {
        #region 引用属性 - 失效原因
        /// <summary>
        /// 失效原因ID
        /// </summary>
        [Label("失效原因")]
        public static readonly IRefIdProperty FailureIdProperty = P<ProcessFmeaRiskAction>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Required);
        /// <summary>
        /// Required reference; both view properties below read through this failure.
        /// </summary>
        public override double FailureId
        {
            get { return (double)GetRefId(FailureIdProperty); }
            set { SetRefId(FailureIdProperty, value); }
        }

        /// <summary>
        /// 失效原因属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaFailure> FailureProperty = P<ProcessFmeaRiskAction>.RegisterRef(e => e.Failure, FailureIdProperty);

        public ProcessFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        #endregion

        #region 引用属性 - 风险分析严重度
        /// <summary>
        /// 风险分析严重度ID
        /// </summary>
        [Label("风险分析严重度")]
        public static readonly IRefIdProperty SeverityIdProperty = P<ProcessFmeaRiskAction>.RegisterRefId<double>(e => e.SeverityId, ReferenceType.Related);
        /// <summary>
        /// Registered as Related rather than Required. The risk action dao selects actions by this
        /// id.
        /// </summary>
        public override double SeverityId
        {
            get { return (double)GetRefId(SeverityIdProperty); }
            set { SetRefId(SeverityIdProperty, value); }
        }
        /// <summary>
        /// 风险分析严重度属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaRiskSeverity> SeverityProperty = P<ProcessFmeaRiskAction>.RegisterRef(e => e.Severity, SeverityIdProperty);
        public ProcessFmeaRiskSeverity Severity
        {
            get { return GetRefEntity(SeverityProperty); }
            set { SetRefEntity(SeverityProperty, value); }
        }
        #endregion

        #region 视图属性
        /// <summary>
        /// 失效原因
        /// </summary>
        [Label("失效原因")]
        public static readonly Property<string> DescriptionProperty = P<ProcessFmeaRiskAction>.RegisterView(e => e.Description, e => e.Failure.Description);
        /// <summary>
        /// Overrides the base Description with a view of Failure.Description, so it has no setter
        /// here.
        /// </summary>
        public override string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        /// <summary>
        /// 关联的fmea
        /// </summary>
        [Label("关联的fmea")]
        public static readonly Property<double?> FmeaIdProperty = P<ProcessFmeaRiskAction>.RegisterView(e => e.FmeaId, e => e.Failure.ProcessFmeaElement.Id);
        /// <summary>
        /// A nullable double taken through Failure.ProcessFmeaElement.Id. For example, an action
        /// whose failure sits on element 12 reports FmeaId 12.
        /// </summary>
        public double? FmeaId
        {
            get { return GetProperty(FmeaIdProperty); }
        }
        #endregion
    }

    internal class ProcessFmeaRiskActionConfig : MetaModel.EntityConfig<ProcessFmeaRiskAction>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped with no column length changes, unlike the optimization and
            // measure mappings.
            Meta.MapTable("FMEA_PRO_RISK_ACT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
