/*
 * Queries monitor items in two ways: a keyword search optionally narrowed by SPC chart type, and
 * the criteria listing that MonitorItemCriteria.Fetch calls. Chart types map to data types,
 * continuous to measure and attribute to counting, and each filter is added only for inputs that
 * are set.
 */
using CYVIVO.ControlChart.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;

namespace CYVIVO.SPC.MonitorItems
{
    public class MonitorItemController : DomainController
    {
        /// <summary>
        /// 获取监控项目
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="type">SPC图表类型</param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<MonitorItem> GetMonitorItems(string keyword, string type = null, PagingInfo pagingInfo = null)
        {
            var query = this.Query<MonitorItem>();

            // A null, empty or whitespace-only keyword adds no filter; otherwise the keyword may
            // match the code, the name or the monitor item name.
            if (!keyword.IsNullOrEmpty() && !keyword.IsNullOrWhiteSpace())
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword) || p.MonitorItemName.Contains(keyword));

            if (type != null)
            {
                // Continuous chart types return only measure-type items and attribute types return
                // only counting-type items; a type matching neither falls through to the result
                // without a data type filter.
                if (SpcChartType.IsContinuousCharType(type))
                    return query.Where(p => p.DataType == DataType.MeasureType).ToList(pagingInfo);
                if (SpcChartType.IsAttributeCharType(type))
                    return query.Where(p => p.DataType == DataType.CountingType).ToList(pagingInfo);
            }

            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 获取监控项目
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MonitorItem> GetMonitorItemConfigs(MonitorItemCriteria criteria)
        {
            if (criteria == null) throw new ArgumentNullException(nameof(criteria));

            var query = DB.Query<MonitorItem>();
            if (criteria.Code.IsNotEmpty()) query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty()) query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.MonitorItemName.IsNotEmpty()) query.Where(p => p.MonitorItemName.Contains(criteria.MonitorItemName));

            // With a data type set, only items of that type are kept.
            if (criteria.DataType != null)
                query.Where(p => p.DataType == criteria.DataType);
            else
                query.Where(p => p.DataType != criteria.DataType);

            // The range bounds filter on UpdateDate, matching the criteria property.
            if (criteria.UpdateDate.BeginValue != null) query.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue);
            if (criteria.UpdateDate.EndValue != null) query.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue);

            // Results are sorted with the newest update first, then paged by the criteria's paging
            // info with view properties loaded eagerly.
            query.OrderByDescending(p => p.UpdateDate);

            var reuslt = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return reuslt;
        }
    }
}
