/*
 * Defines the severity row entity of a DFMEA element and maps it to FMEA_DSN_RISK_SEV. A row
 * belongs to a required FMEA element, may point at a failure, and owns a lazily read list of risk
 * actions whose SeverityId refers back to it. Its two view properties read the failure's own
 * description and the description one level above it. DesignFmeaRiskSeverityDao selects rows by
 * the element id.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FailureCore;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// dfmea风险分析严重度
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("DFMEA风险分析严重度")]
    [DisplayMember("Severity")]
    public class DesignFmeaRiskSeverity : FmeaRiskSeverityCore
    {
        #region 子列表 


        /// <summary>
        /// 行动
        /// </summary>
        public static readonly ListProperty<EntityList<DesignFmeaRiskAction>> ActionListProperty =
            P<DesignFmeaRiskSeverity>.RegisterList(e => e.ActionList);

        /// <summary>
        /// Read through GetLazyList; DesignFmeaRiskAction.SeverityId is the reference tying each
        /// action to this row, and DesignFmeaRiskActionDao can fetch actions for many rows at once.
        /// </summary>
        public EntityList<DesignFmeaRiskAction> ActionList
        {
            get { return GetLazyList(ActionListProperty); }
        }

        #endregion

        #region 外键

        /// <summary>
        /// 失效
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty FailureIdProperty = P<DesignFmeaRiskSeverity>.RegisterRefId(e => e.FailureId);
        /// <summary>
        /// Optional, unlike FmeaElementId; both view properties at the end of the class read
        /// through it, and GetListBySelectNode takes failure ids to compare with it.
        /// </summary>
        public override double FailureId
        {
            get { return this.GetRefId(FailureIdProperty); }
            set { this.SetRefId(FailureIdProperty, value); }
        }

        /// <summary>
        /// 失效
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaFailure> FailureProperty = P<DesignFmeaRiskSeverity>.RegisterRef(e => e.Failure, FailureIdProperty);
        public DesignFmeaFailure Failure
        {
            get { return GetRefEntity(FailureProperty); }
            set { SetRefEntity(FailureProperty, value); }
        }
        /// <summary>
        /// 风险分析
        /// </summary>
        [Label("风险分析")]
        public static readonly IRefIdProperty FmeaElementIdProperty = P<DesignFmeaRiskSeverity>.RegisterRefId(e => e.FmeaElementId, ReferenceType.Required);

        /// <summary>
        /// Required owner element; DesignFmeaRiskSeverityDao.GetListByFmeaId and
        /// GetListBySelectNode both filter on it.
        /// </summary>
        public override double FmeaElementId
        {
            get { return this.GetRefId(FmeaElementIdProperty); }
            set { this.SetRefId(FmeaElementIdProperty, value); }
        }

        /// <summary>
        /// 风险分析
        /// </summary>
        public static readonly RefEntityProperty<DesignFmeaElement> FmeaElementProperty = P<DesignFmeaRiskSeverity>.RegisterRef(e => e.FmeaElement, FmeaElementIdProperty);

        public DesignFmeaElement FmeaElement
        {
            get { return this.GetRefEntity(FmeaElementProperty); }
            set { this.SetRefEntity(FmeaElementProperty, value); }
        }
        #endregion
        /// <summary>
        /// 失效影响
        /// </summary>
        [Label("上一级失效影响")]
        public static readonly Property<string> ParentFailureProperty = P<DesignFmeaRiskSeverity>.RegisterView(e => e.ParentFailure, p => p.Failure.ParentFailure.Description);
        /// <summary>
        /// One level above the referenced failure: for a mode whose ParentFailure is an effect,
        /// this gives the effect's description.
        /// </summary>
        public string ParentFailure
        {
            get { return GetProperty(ParentFailureProperty); }
        }

        /// <summary>
        /// 失效模式
        /// </summary>
        [Label("失效模式")]
        public static readonly Property<string> DescriptionProperty = P<DesignFmeaRiskSeverity>.RegisterView(e => e.Description, p => p.Failure.Description);
        /// <summary>
        /// The referenced failure's own description, one level below ParentFailure.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
        }
    }

    /// <summary>
    /// DFMEA风险分析严重度配置
    /// </summary>
    internal class DesignFmeaRiskSeverityConfig : EntityConfig<DesignFmeaRiskSeverity>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_RISK_SEV").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
