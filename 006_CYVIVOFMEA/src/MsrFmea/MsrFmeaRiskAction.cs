/*
 * Defines the child entity for an occurrence and detection risk action. It points to one
 * MsrFmeaFailure and one MsrFmeaRiskSeverity, each through a pair of registered properties: a
 * double ref-id property and a ref-entity property built on it, so the id and the entity share one
 * reference. The failure is registered as a Tree reference and the severity as a CascadeRoot
 * reference. Description and FmeaId have no setters; they are view properties read along the
 * Failure path, and the DAO queries fill them by asking for LoadWithViewProperty.
 */
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// 发生度（O）与探测度（D）
    /// </summary>
    [Serializable]
    [DisplayMember("Occurrency"), Label("发生度（O）与探测度（D）")]
    [ChildEntity]
    public class MsrFmeaRiskAction : FmeaRiskActionCore
    {
        #region 属性

        /// <summary>
        /// 失效
        /// </summary>
        [Label("失效原因")]
        public static readonly IRefIdProperty FailureIdProperty = P<MsrFmeaRiskAction>.RegisterRefId<double>(e => e.FailureId, ReferenceType.Tree);

        /// <summary>
        /// 失效
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaFailure> FailureProperty = P<MsrFmeaRiskAction>.RegisterRef<MsrFmeaFailure>(e => e.Failure, FailureIdProperty);

        /// <summary>
        /// 风险分析严重度
        /// </summary>
        [Label("风险分析严重度")]
        public static readonly IRefIdProperty SeverityIdProperty = P<MsrFmeaRiskAction>.RegisterRefId<double>(e => e.SeverityId, ReferenceType.CascadeRoot);

        /// <summary>
        /// 风险分析严重度
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaRiskSeverity> SeverityProperty = P<MsrFmeaRiskAction>.RegisterRef<MsrFmeaRiskSeverity>(e => e.Severity, SeverityIdProperty);

        /// <summary>
        /// Registered as a view rather than a stored value: it is read from the referenced
        /// failure's Description, so it depends on Failure being resolvable.
        /// </summary>
        [Label("失效原因")]
        public static readonly Property<string> DescriptionProperty = P<MsrFmeaRiskAction>.RegisterView<string>(e => e.Description, p => p.Failure.Description);

        /// <summary>
        /// 失效原因
        /// </summary>
        public override string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }

        /// <summary>
        /// Read-only, nullable id reached two hops away, through Failure and then its
        /// MsrFmeaElement; its registration sits just below this getter.
        /// </summary>
        public double? FmeaId
        {
            get { return GetProperty(FmeaIdProperty); }
        }
        /// <summary>
        /// 关联的fmeaid
        /// </summary>
        [Label("关联的fmea")]
        public static readonly Property<double?> FmeaIdProperty = P<MsrFmeaRiskAction>.RegisterView<double?>(e => e.FmeaId, p => p.Failure.MsrFmeaElement.Id);




        /// <summary>
        /// Overrides the base id and goes through FailureIdProperty, the same reference that the
        /// Failure property reads and writes.
        /// </summary>
        public override double FailureId
        {
            get { return GetRefId(FailureIdProperty); }
            set { SetRefId(FailureIdProperty, value); }
        }
        public MsrFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        /// <summary>
        /// 风险分析严重度
        /// </summary>
        public override double SeverityId
        {
            get { return GetRefId(SeverityIdProperty); }
            set { SetRefId(SeverityIdProperty, value); }
        }
        /// <summary>
        /// 风险分析严重度
        /// </summary>
        public MsrFmeaRiskSeverity Severity
        {
            get { return GetRefEntity(SeverityProperty); }
            set { SetRefEntity(SeverityProperty, value); }
        }

        #endregion
    }
}
