/*
 * Defines the process FMEA optimization measure entity, its table mapping and its dao. Each
 * measure points to one ProcessFmeaOptimization through OptimizationId. The dao finds the measures
 * of an FMEA element by joining each measure to its optimization and filtering on that
 * optimization's ProcessFmeaElementId.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA优化措施
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("PreventMeasure")]
    [Label("PFMEA优化措施")]
    public class ProcessFmeaOptMeasure : OptMeasureCore
    {
        #region 引用属性-PFMEA优化
        /// <summary>
        /// PFMEA优化ID
        /// </summary>
        [Label("优化")]
        public static readonly IRefIdProperty OptimizationIdProperty = P<ProcessFmeaOptMeasure>.RegisterRefId<double>(e => e.OptimizationId, ReferenceType.Related);
        /// <summary>
        /// Overrides the base id with a reference registered as ReferenceType.Related, whereas the
        /// optimization's own FailureId and RiskActionId are registered as Required.
        /// </summary>
        public override double OptimizationId
        {
            get { return (double)GetRefId(OptimizationIdProperty); }
            set { SetRefId(OptimizationIdProperty, value); }
        }

        /// <summary>
        /// PFEMA优化
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaOptimization> OptimizationProperty = P<ProcessFmeaOptMeasure>.RegisterRef(e => e.Optimization, OptimizationIdProperty);
        /// <summary>
        /// Entity side of the same reference, registered against OptimizationIdProperty, so it and
        /// OptimizationId describe one link.
        /// </summary>
        public ProcessFmeaOptimization Optimization
        {
            get { return GetRefEntity(OptimizationProperty); }
            set { SetRefEntity(OptimizationProperty, value); }
        }
        #endregion
    }

    internal class ProcessFmeaOptMeasureConfig : MetaModel.EntityConfig<ProcessFmeaOptMeasure>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs first, then the prevent and detect measure text columns are
            // each given a length of 3000.
            Meta.MapTable("FMEA_PRO_OPT_MSR").MapAllProperties();
            Meta.Property(P<ProcessFmeaOptMeasure>.GetProperty(e => e.PreventMeasure)).ColumnMeta.HasLength(3000);
            Meta.Property(P<ProcessFmeaOptMeasure>.GetProperty(e => e.DetectMeasure)).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// PFMEA优化措施
    /// </summary>
    public class ProcessFmeaOptMeasureDao : BaseDao<ProcessFmeaOptMeasure>
    {
        /// <summary>
        /// Joins measure a to optimization b on a.OptimizationId == b.Id. A measure is returned
        /// only when its joined optimization has ProcessFmeaElementId equal to fmeaId.
        /// </summary>
        public EntityList<ProcessFmeaOptMeasure> GetListByFmeaId(double fmeaId)
        {
            return Query()
                .Join<ProcessFmeaOptimization>((a, b)=> a.OptimizationId == b.Id)
                .Where<ProcessFmeaOptimization>((a,b)=>b.ProcessFmeaElementId == fmeaId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
