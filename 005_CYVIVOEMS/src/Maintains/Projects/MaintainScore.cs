/*
 * Stores a score and a percentage weight against one maintenance plan. It is a root entity in its
 * own table, EMS_MAINTAIN_SCORE. The link to the plan is a normal reference rather than a parent
 * one, so a score is not owned by its plan the way MaintainProject is.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Projects
{
    /// <summary>
    /// 保养评分
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("保养评分")]
    public class MaintainScore : DataEntity
    {
        /// <summary>
        /// 保养计划
        /// </summary>
        public static readonly IRefIdProperty MaintainPlanIdProperty = P<MaintainScore>.RegisterRefId(e => e.MaintainPlanId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts the stored id to a non-nullable double, so every score is expected to
        /// name a plan.
        /// </summary>
        public double MaintainPlanId { get { return (double)GetRefId(MaintainPlanIdProperty); } set { SetRefId(MaintainPlanIdProperty, value); } }

        /// <summary>
        /// The MaintainPlan entity behind MaintainPlanId.
        /// </summary>
        public static readonly RefEntityProperty<MaintainPlan> MaintainPlanProperty = P<MaintainScore>.RegisterRef(e => e.MaintainPlan, MaintainPlanIdProperty);
        public MaintainPlan MaintainPlan { get { return GetRefEntity(MaintainPlanProperty); } set { SetRefEntity(MaintainPlanProperty, value); } }

        /// <summary>
        /// 得分
        /// </summary>
        [Label("得分")]
        public static readonly Property<double> ScoreProperty = P<MaintainScore>.Register(e => e.Score);
        /// <summary>
        /// Stored as a double, while the weight is a decimal.
        /// </summary>
        public double Score { get { return GetProperty(ScoreProperty); } set { SetProperty(ScoreProperty, value); } }

        /// <summary>
        /// 权重(%)
        /// </summary>
        [Label("权重(%)")]
        public static readonly Property<decimal> RateProperty = P<MaintainScore>.Register(e => e.Rate);
        /// <summary>
        /// Going by its label, this is a percentage, so a value of 25 means 25%.
        /// </summary>
        public decimal Rate { get { return GetProperty(RateProperty); } set { SetProperty(RateProperty, value); } }
    }

    /// <summary>
    /// Internal configuration that maps MaintainScore to its table.
    /// </summary>
    internal class MaintainScoreConfig : EntityConfig<MaintainScore>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of MaintainScore becomes a column of EMS_MAINTAIN_SCORE.
            Meta.MapTable("EMS_MAINTAIN_SCORE").MapAllProperties();
            // Phantom handling is enabled, as it is for MaintainProject.
            Meta.EnablePhantoms();
        }
    }
}
