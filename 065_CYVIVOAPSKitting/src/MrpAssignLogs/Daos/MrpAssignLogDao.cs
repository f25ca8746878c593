/*
 * Reads and writes MRP assignment log records for the service layer. QueryAssignLogDatas turns an
 * MrpAssignLogCriteria into a filtered, sorted and paged list of MrpAssignLog headers.
 * SaveMrpAssignLogDetail saves a single detail row through RepositoryFactory rather than through
 * this DAO's own header entity type.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;
using System.Data;

namespace CYVIVO.APS.Kitting.MrpAssignLogs.Daos
{
    public class MrpAssignLogDao : BaseDao<MrpAssignLog>
    {
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryAssignLogDatas(MrpAssignLogCriteria criteria)
        {
            var q = Query();

            // Either end of the AssignTime range may be left open. Both bounds are inclusive, so a
            // log stamped exactly at EndValue is still returned.
            if (criteria.AssignTime.BeginValue.HasValue)
            {
                q.Where(s => s.AssignTime >= criteria.AssignTime.BeginValue.Value);
            }
            if (criteria.AssignTime.EndValue.HasValue)
            {
                q.Where(s => s.AssignTime <= criteria.AssignTime.EndValue.Value);
            }
            if (!criteria.AssignName.IsNullOrEmpty())
            {
                // A substring match on the plan name, used only when the criteria carries a
                // non-empty name.
                q.Where(p => p.AssignName.Contains(criteria.AssignName));
            }
            var list = q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return list;
        }

        /// <summary>
        /// 保存mrp分配日志
        /// </summary>
        /// <param name="mrpAssignLogDetail"></param>
        public virtual void SaveMrpAssignLogDetail(MrpAssignLogDetail mrpAssignLogDetail) 
        {
            RepositoryFactory.Save(mrpAssignLogDetail);
        }
    }
}
