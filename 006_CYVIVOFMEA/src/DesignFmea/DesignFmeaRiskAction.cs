/*
 * Defines the risk action entity, which sits under a required severity row and may point at a
 * failure, and maps it to FMEA_DSN_RISK_ACT. Its Description and FmeaId are view values read
 * through the referenced failure. DesignFmeaOptimization reads its ApLevel for the AP view
 * property.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FailureCore;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// 发生度（O）与探测度（D）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("发生度（O）与探测度（D）")]
    public class DesignFmeaRiskAction : FmeaRiskActionCore
    {
        #region 外键
        /// <summary>
        /// 失效原因
        /// </summary>
        [Label("失效原因")]
        public static readonly IRefIdProperty FailureIdProperty = P<DesignFmeaRiskAction>.RegisterRefId(e => e.FailureId);
        /// <summary>
        /// Optional link to the failure; both view properties below read their values through it.
        /// </summary>
        public override double FailureId
        {
            get { return this.GetRefId(FailureIdProperty); }
            set { this.SetRefId(FailureIdProperty, value); }
        }
        /// <summary>
        /// 失效原因
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaFailure> FailureProperty = P<DesignFmeaRiskAction>.RegisterRef(e => e.Failure, FailureIdProperty);
        public DesignFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        /// <summary>
        /// 失效影响
        /// </summary>
        [Label("风险分析严重度")]
        public static readonly IRefIdProperty SeverityIdProperty = P<DesignFmeaRiskAction>.RegisterRefId(e => e.SeverityId, ReferenceType.Required);
        /// <summary>
        /// Required parent link to the severity row; DesignFmeaRiskActionDao.GetListBySeverityIds
        /// selects actions by this id.
        /// </summary>
        public override double SeverityId
        {
            get { return this.GetRefId(SeverityIdProperty); }
            set { this.SetRefId(SeverityIdProperty, value); }
        }
        /// <summary>
        /// 失效影响
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaRiskSeverity> SeverityProperty = P<DesignFmeaRiskAction>.RegisterRef(e => e.Severity, SeverityIdProperty);
        public DesignFmeaRiskSeverity Severity
        {
            get { return GetRefEntity(SeverityProperty); }
            set { SetRefEntity(SeverityProperty, value); }
        }
        /// <summary>
        /// 失效原因
        /// </summary>
        [Label("失效原因")]
        public static readonly Property<string> DescriptionProperty = P<DesignFmeaRiskAction>.RegisterView(e => e.Description, p => p.Failure.Description);
        /// <summary>
        /// Overrides the base member with the referenced failure's own description rather than a
        /// stored value.
        /// </summary>
        public override string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }
        [Label("关联的fmea")]
        public static readonly Property<double?> FmeaIdProperty = P<DesignFmeaRiskAction>.RegisterView(e => e.FmeaId, p => p.Failure.DesignFmeaElement.Id);
        /// <summary>
        /// Id of the element that owns the referenced failure, read as a view value. It is typed
        /// double? unlike the stored double ids, so callers should handle a missing value.
        /// </summary>
        public double? FmeaId
        {
            get { return GetProperty(FmeaIdProperty); }
        }
        #endregion 外键
    }

    /// <summary>
    /// 发生度（O）与探测度（D）配置
    /// </summary>
    internal class DesignFmeaRiskActionConfig : EntityConfig<DesignFmeaRiskAction>
    {
        /// <summary>
        /// Maps every property to FMEA_DSN_RISK_ACT without setting any column length.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_RISK_ACT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
