/*
 * Queries and updates MsrFmeaFunction rows. Functions can be looked up by owning element, by one
 * feature with optional paging and keyword, or by a set of features, and each lookup eager-loads
 * view properties such as FmeaType. A bulk update clears parent links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaFunctionDao : BaseDao<MsrFmeaFunction>
    {
		/// <summary>
		/// 根据元素Id查询Fmea功能列表
		/// </summary>
		/// <param name="elementId">元素编号</param>
		public EntityList<MsrFmeaFunction> GetListByElementId(double elementId)
		{
			return Query().Where(p => p.MsrFmeaElementId == elementId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}
		/// <summary>
		/// 根据特性Id查询分页后的Fmea功能集合
		/// </summary>
		/// <param name="featureId">特性编号</param>
		/// <param name="pagingInfo">分页信息</param>
		/// <param name="keyword">检索关键词</param>
		/// <returns>Fmea功能集合</returns> 
		public EntityList<MsrFmeaFunction> GetListByFeatureId(double featureId, PagingInfo pagingInfo = null, string keyword = null)
		{
			// The keyword is applied only when it is non-empty, and it matches any Function text
			// that contains it as a substring.
			return Query().Where(p => p.FeatureId == featureId).WhereIf(keyword.IsNotEmpty(), p => p.Function.Contains(keyword))
				.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
		public EntityList<MsrFmeaFunction> GetListByFeatureIds(List<double> featureIds)
		{
			// Returns the functions of any of the given features. Because the filter is a
			// membership test, repeated Ids in featureIds do not repeat rows.
			return Query().Where(p => featureIds.Contains(p.FeatureId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}
		
		public virtual void DeleteFunctionRelation(List<double> parentIds)
		{
			// An empty list updates nothing. Otherwise every function whose parent is in parentIds
			// gets ParentFunctionId set to null, and the rows themselves are kept.
			if (parentIds.IsNotEmpty())
			{
				DB.Update<MsrFmeaFunction>().Set<double?>(p => p.ParentFunctionId, null).Where(c => parentIds.Contains(c.ParentFunctionId.Value)).Execute();
			}
		}
	}
}
