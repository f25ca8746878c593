/*
 * Queries GlueWarehouse rows in two ways. One method filters an ordered, paged list using a
 * GlueWarehouseCriteria. The other finds the single row for a grass-roll type, inspection result,
 * business type and process mode. Both request view properties, so the warehouse and location
 * codes and names arrive with the rows.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Lib.Extent;
using System.Linq.Expressions;
using CYVIVO.Items.Items.Enums;
using CYVIVO.Common;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.EventMessages;

namespace CYVIVO.LES.LinesideWarehouses
{
    /// <summary>
    /// 背胶工序线边仓控制器
    /// </summary>
    public class GlueWarehouseController : DomainController
    {
        public virtual EntityList<GlueWarehouse> GetGlueWarehouses(GlueWarehouseCriteria criteria)
        {
            var query = Query<GlueWarehouse>();
            // Each filter is added only when its criterion has a value, so an empty criteria
            // object adds no filter.
            if (criteria.GrassVolumeType.HasValue)
			{
				query.Where(m => m.GrassVolumeType == criteria.GrassVolumeType);
			}
			
			if (criteria.WarehouseId.HasValue)
			{
				query.Where(m => m.WarehouseId == criteria.WarehouseId);
			}
			
			if (criteria.BusinessType.HasValue)
			{
				query.Where(m => m.BusinessType == criteria.BusinessType);
			}
			
			// Both date bounds are inclusive, and either one may be given without the other.
			if (criteria.CreateTiem.BeginValue != null)
			{
				query.Where(m => m.CreateDate >= criteria.CreateTiem.BeginValue);
			}
			if (criteria.CreateTiem.EndValue != null)
			{
				query.Where(m => m.CreateDate <= criteria.CreateTiem.EndValue);
			}
		
            // Sorting and paging come from the criteria's OrderInfoList and PagingInfo.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual GlueWarehouse GetGlueWarehouse(GrassVolumeType grassVolumeType, InspectionResult inspectionResult, BusinessType businessType, ZENNOTIAProcessMode? processMode)
        {
            // The casts give both lambdas one expression type, which the conditional operator
            // needs. Process mode is compared only for PilingSpareAnalysis with a mode passed;
            // otherwise only rows whose ProcessMode is null match. For example, Qualified with a
            // mode finds the row with no process mode, and the mode passed is ignored.
            return Query<GlueWarehouse>().Where(p => p.GrassVolumeType == grassVolumeType).
                   Where(p => p.InspectionResult == inspectionResult).
                   Where(p => p.BusinessType == businessType).
                   Where(inspectionResult == InspectionResult.PilingSpareAnalysis && processMode.HasValue
                         ? (Expression<Func<GlueWarehouse, bool>>)(p => p.ProcessMode != null && p.ProcessMode == processMode)
                         : (Expression<Func<GlueWarehouse, bool>>)(p => p.ProcessMode == null))
                   .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
