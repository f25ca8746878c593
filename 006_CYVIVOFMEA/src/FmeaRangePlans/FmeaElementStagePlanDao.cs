/*
 * Reads and updates stage plans for the FMEA services: a direct status update by id, a single
 * lookup by element and stage, and a batch lookup by element ids for one stage with view
 * properties loaded.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 聚集元素阶段计划数据访问组件
    /// </summary>
    public class FmeaElementStagePlanDao : BaseDao<FmeaElementStagePlan>
    {

        /// <summary>
        /// 更新FMEA元素计划阶段的状态
        /// </summary>
        /// <param name="fmeaElementStagePlanId">FMEA元素阶段计划Id</param>
        /// <param name="fmeaStageStatus">FMEA元素阶段状态</param>
        public virtual void UpdateFmeaStageStatus(double fmeaElementStagePlanId,FmeaStageStatus fmeaStageStatus)
        {
            // Updates the status column in the database without loading the entity; an id that
            // matches no row changes nothing.
            DB.Update<FmeaElementStagePlan>()
                .Set(p => p.FmeaStageStatus, fmeaStageStatus)
                .Where(p => p.Id == fmeaElementStagePlanId)
                .Execute();
        }

        /// <summary>
        /// 通过FMEA聚焦Id、阶段、 获取聚焦元素阶段计划实体）
        /// </summary>
        /// <param name="fmeaElementId">聚焦元素Id</param>
        /// <param name="fMEAStage">阶段</param>
        /// <returns>聚焦元素阶段计划实体</returns>
        public virtual FmeaElementStagePlan GetFmeaElementStagePlan(double fmeaElementId, FMEAStage fMEAStage)
        {
            // Returns null when no plan exists; if several rows share the element and stage, the
            // query sets no order for which one comes first.
            return Query()
                .Where(c => c.FmeaElementId == fmeaElementId && c.Stage == fMEAStage)
                .FirstOrDefault();
        }

        /// <summary>
        /// 根据聚焦Id集合查询聚焦元素的阶段信息
        /// </summary>
        /// <param name="fmeaElementIds">FMEA聚焦元素Id集合</param>
        /// <param name="fMEAStage">阶段枚举</param>
        /// <returns>FMEA聚焦元素阶段信息</returns>
        public virtual EntityList<FmeaElementStagePlan> GetFmeaElementStagePlanByFmeaElementIds(List<double> fmeaElementIds, FMEAStage fMEAStage)
        {

            // An empty id list returns an empty list without querying, so no query with an empty
            // id filter is ever sent.
            if (fmeaElementIds.IsNotEmpty())
                return (Query()
                .Where(c => fmeaElementIds.Contains(c.FmeaElementId) && c.Stage == fMEAStage)
                .ToList(includeOptions: new EagerLoadOptions().LoadWithViewProperty()));
            else
                return new EntityList<FmeaElementStagePlan>();
        }

    }

}
