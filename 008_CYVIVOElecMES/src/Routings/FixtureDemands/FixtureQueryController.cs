/*
 * Provides two fixture queries. FixtrueQuery left-joins fixture encodes to their models for a list
 * of ids and returns them as FixtureInfo with a display label for the fixture type.
 * GetFixtureDemands builds a paged FixtureDemandView query from FixtureDemandViewCriteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.EventMessages.EMS.Fixtures;
using CYVIVO.ObjectModel;
using CYVIVO.Elec.Fixture.Fixtures.Models;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.FixtureAccounts;


namespace CYVIVO.Elec.MES.Routings.FixtureDemands
{
	/// <summary>
	/// 工装查询控制器
	/// </summary>
	public class FixtureQueryController : DomainController
	{
		/// <summary>
		/// 工装查询
		/// </summary>
		/// <returns></returns>
		public virtual List<FixtureInfo> FixtrueQuery(List<double> fixtureIds)
		{
			// 获取钢片信息
			var fixtrues = Query<FixtureEncode>().
				LeftJoin<FixtureModel>((e, m) => e.FixtureModelId == m.Id).
				Where(p => fixtureIds.Contains(p.Id)).
				Select<FixtureModel>(
				(e, m) => new
				{
					Id = e.Id,
					Code = e.Code,
					ModelCode = m.Code,
					ModelName = m.Name,
					FixtureType = m.FixtureType
				}).
				ToList<ExtFixtureInfo>();

			// 赋工装类别
			fixtrues.ForEach(info =>
				info.Type = info.FixtureType.ToLabel()
			);

			// The ExtFixtureInfo rows are copied into a List<FixtureInfo> so the return type is
			// the base class; ids with no matching encode do not appear.
			var list = new List<FixtureInfo>();

			list.AddRange(fixtrues);

			return list;
		}

        /// <summary>
        /// 工装需求查询
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<FixtureDemandView> GetFixtureDemands(FixtureDemandViewCriteria criteria)
        {
            // A null criteria raises a localized ValidationException before any query is built.
            if (criteria == null)
                throw new ValidationException("查询实体不能为空".L10N());

			// Conditions are added only for non-empty strings and for enums that have a value, and
			// each one is an exact equality match.
			var query = Query<FixtureDemandView>();
			if (!string.IsNullOrEmpty(criteria.Code))
				query.Where(p => p.FixtureCode == criteria.Code);

			if (!string.IsNullOrEmpty(criteria.ModelName))
				query.Where(p => p.ModelName == criteria.ModelName);

			if(criteria.ManageMode.HasValue)
				query.Where(p => p.ManageMode == criteria.ManageMode.Value);

			if (criteria.FixtureType.HasValue)
				query.Where(p => p.FixtureType == criteria.FixtureType.Value);

			//查询数据
			return query.ToList(criteria.PagingInfo);
        }
    }
}
