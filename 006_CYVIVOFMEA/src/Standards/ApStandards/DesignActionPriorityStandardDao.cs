/*
 * Queries DesignActionPriorityStandard rows three ways: by one standard id, by a list of ids, and
 * by S/O/D scores scoped to a range plan. The plan lookups join each row to its FmeaStandard and
 * then to the FmeaRangePlan with the given id. As a result, only rows of the standard that the
 * plan refers to can match.
 */
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.Standards.ApStandards
{
	public class DesignActionPriorityStandardDao : BaseDao<DesignActionPriorityStandard>
	{

		public virtual EntityList<DesignActionPriorityStandard> GetListByFmeaStandarId(
			double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
		{
			// The order is fixed at S1 descending, and view properties are loaded eagerly.
			var entities = Query()
				.Where(c => c.FmeaStandardId == fmeaStandardId)
				.OrderByDescending(c => c.S1)
				.ToList(options: new EagerLoadOptions().LoadWithViewProperty());

			return entities;
		}

		public virtual EntityList<DesignActionPriorityStandard> GetListByFmeaStandarIds(List<double> fmeaStandardIds)
		{
			// An empty id list returns a new empty list without running a query.
			if (fmeaStandardIds.IsNotEmpty()) {
				var entities = Query()
					.Where(c => fmeaStandardIds.Contains(c.FmeaStandardId))
					.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
				return entities;
			}
			else {
				return new EntityList<DesignActionPriorityStandard>(); 
			}
			
		}

		public virtual ApLevel? GetFmeaStandardByPlan(double planId, double s, double o, int d)
		{
			// Every bound is inclusive. For example, s = 7, o = 3, d = 4 matches a row with S
			// 7..8, O 2..4 and D 4..6. When no row matches, the method returns null.
			var rangePlan = Query()
				.Where(p => p.S1 <= s && p.S2 >= s && p.O1 <= o && p.O2 >= o && p.D1 <= d && p.D2 >= d)
				.Join<FmeaStandard>((dap, fs) => dap.FmeaStandardId == fs.Id )
				.Join<FmeaStandard,FmeaRangePlan>((fs, frp) => fs.Id == frp.FmeaStandardId && frp.Id == planId)
				.FirstOrDefault();
			if (rangePlan != null)
				return rangePlan.ApLevel;
			return null;
		}
		public virtual EntityList<DesignActionPriorityStandard> GetFmeaStandardByPlan(double planId, double s)
		{
			// Returns every row whose S range contains s within the plan's standard, whatever its
			// O and D ranges.
			return Query()
				.Where(p => p.S1 <= s && p.S2 >= s )
				.Join<FmeaStandard>((dap, fs) => dap.FmeaStandardId == fs.Id)
				.Join<FmeaStandard, FmeaRangePlan>((fs, frp) => fs.Id == frp.FmeaStandardId && frp.Id == planId)
				.ToList(options: new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
