/*
 * Reads and updates MsrFmeaFeature rows through the BaseDao query and DB helpers. One method
 * returns a page of an element's features, with an optional filter on description. The other
 * detaches child features from the given parents by clearing their ParentFeatureId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaFeatureDao : BaseDao<MsrFmeaFeature>
    {
		/// <summary>
		/// 根据元素Id查询分页后的Fmea特性集合
		/// </summary>
		/// <param name="elementId">元素编号</param>
		/// <param name="pagingInfo">分页信息</param>
		/// <param name="keyword">检索关键词</param>
		/// <returns>Fmea特性集合</returns> 
		public EntityList<MsrFmeaFeature> GetListByElementId(double elementId, PagingInfo pagingInfo = null, string keyword = null)
		{
			// The keyword filter is added only when keyword is non-empty, and it matches any
			// Description that contains it as a substring.
			return Query().Where(c => c.MsrFmeaElementId == elementId).WhereIf(keyword.IsNotEmpty(), c => c.Description.Contains(keyword))
				.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
		public virtual void DeleteFeatureRelation(List<double> parentIds)
		{
			// An empty list skips the update. Otherwise each feature whose parent is in parentIds
			// gets ParentFeatureId set to null, and the feature rows themselves stay in place.
			if (parentIds.IsNotEmpty())
				DB.Update<MsrFmeaFeature>().Set<double?>(p=>p.ParentFeatureId,null).Where(c => parentIds.Contains(c.ParentFeatureId.Value)).Execute();
		}
    }
}
