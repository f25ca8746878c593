/*
 * Loads the ProcessDetectionStandard rows of one FmeaStandard, ordered by Index descending, with
 * view properties loaded eagerly.
 */
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
	public class ProcessDetectionStandardDao : BaseDao<ProcessDetectionStandard>
	{

		public virtual EntityList<ProcessDetectionStandard> GetListByFmeaStandarId(
			double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
		{
			// Filtering by FmeaStandardId happens in the query, so rows of other standards are not
			// loaded.
			var entities = Query()
				.Where(c => c.FmeaStandardId == fmeaStandardId)
				.OrderByDescending(c => c.Index)
				.ToList(options: new EagerLoadOptions().LoadWithViewProperty());

			return entities;
		}
	}
}
