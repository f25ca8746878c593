/*
 * Data access for control-plan detail rows: GetList starts from the rows of the single parent plan
 * named in the criteria, applies the optional process-code condition, and returns one page with
 * view properties eagerly loaded.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.FMEA.QualityControlPlans
{
    /// <summary>
    /// 质量控制计划明细DAO
    /// </summary>
	#region 质量控制计划明细DAO
	public class QualityControlPlanDetailDao : BaseDao<QualityControlPlanDetail>
	{
	    public virtual EntityList<QualityControlPlanDetail> GetList(QualityControlPlanDetailCriteria criteria, PagingInfo pagingInfo)
        {
            // Equality on the parent id confines the results to a single plan.
            var q = Query().Where(c => c.QualityControlPlanId == criteria.QualityControlPlanId);
            
            q.WhereIf(!criteria.ProcessCode.IsNullOrEmpty(), p => p.ProcessCode.Contains(criteria.ProcessCode));
           
            return q.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
	}
	#endregion
}
