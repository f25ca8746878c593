/*
 * Counts how many evaluators are linked to a MSA plan. The caller decides from the number whether
 * the plan may be deleted.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 通过Dao方式访问PlanVerifier
    /// </summary>
    public class PlanVerifierDao : BaseDao<PlanVerifier>
    {
        #region 业务方法
        
        /// <summary>
        /// 统计计划是否能删除
        /// </summary>
        /// <param name="id">计划Id</param>
        /// <returns>计划是否能被删除</returns>
        public virtual int GetJudgeQty(double id)
        {
            // All matching rows are loaded into memory before counting.
            var entity = DB.Query<PlanVerifier>().Where(p => p.MsaPlanId == id).ToList();//根据计划Id查询对应的评价人
            // Returns 0 when the plan has no evaluators.
            return entity.Count();
        }

        #endregion //业务方法


    }
}
