/*
 * Lists CustomPosition rows for a criteria query. It can narrow the list to positions linked,
 * through Org2Position, to organizations whose Name appears in the comma-separated Departments
 * value. Departments is then cleared from the query, because it has no column. The remaining
 * criteria, ordering, paging and eager loading are then applied.
 */
using System;
using System.Data;
using System.Data.Common;

using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Common.Organizations;
using System.Linq;

namespace CYVIVO.Common.Positions
{
	/// <summary>
	/// 岗位服务类
	/// </summary>
	public class PositionController : DomainController
	{
		/// <summary>
		/// 取岗位
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public virtual EntityList<CustomPosition> GetPositions(CriteriaQuery query)
		{
			var q = this.Query<CustomPosition>();
		    // The null-conditional yields null when the query has no Departments value.
		    string depts = query[CustomPosition.DepartmentsProperty.Name]?.ToString();
		    if (depts.IsNotEmpty())
		    {
		        // Example: "Sales,HR" gives ["Sales","HR"]; names are compared whole, so spaces
		        // after commas stay part of a name.
		        string[] departmentArr = depts.Split(',');
		        q.Join<Org2Position>((p, o2p) => p.Id == o2p.PositionId)
		            .Join<Org2Position, Organization>((o2p, o) => o2p.OrganizationId == o.Id && departmentArr.Contains(o.Name));
		    }

		    //设置条件语句不包含的字段           
		    query[CustomPosition.DepartmentsProperty.Name] = null;
			// Applies what remains of the caller's criteria, ordering and paging, and eager-loads
			// view properties for each returned position.
			return q.Where(query.Criteria).OrderBy(query.OrderInfoList).ToList(query.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
		}
	}

}
