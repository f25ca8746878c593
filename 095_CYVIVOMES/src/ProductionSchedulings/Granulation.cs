/*
 * Declares the waste-silk granulation scheduling root entity on top of SchedulingBase, queried
 * with SchedulingCriteria. The only thing it adds is its list of GranulationLog operation-log
 * children.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionSchedulings.GrassSilks;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 废丝造粒排产
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("废丝造粒排产")]
    [ConditionQueryType(typeof(SchedulingCriteria))]
    public class Granulation : SchedulingBase
    {
        /// <summary>
        /// 操作日志集合。
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<GranulationLog>> SchedulingLogListProperty = P<Granulation>.RegisterList(e => e.SchedulingLogList);
        /// <summary>
        /// Read through GetLazyList. Each GranulationLog points back to this entity through its
        /// SchedulingId.
        /// </summary>
        public EntityList<GranulationLog> SchedulingLogList
        {
            get { return GetLazyList(SchedulingLogListProperty); }
        }
    }
}
