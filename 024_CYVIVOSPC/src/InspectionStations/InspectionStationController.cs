/*
 * Serves inspection station queries: keyword and paged lookups, lookups narrowed by a user's
 * station links and by a control chart definition's station links, counts of user, pusher and
 * chart links, and the criteria-driven listing that InspectionStationCriteria.Fetch calls. Each
 * method builds a fresh query, adds filters only for inputs that are set, and materializes the
 * result, so no state is kept between calls. UserNoReferenceRule resolves this controller through
 * the service container to test user links.
 */
using System;
using System.Linq;
using CYVIVO.Common.Sender;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.SPC.ControlChartDefinitions;

namespace CYVIVO.SPC.InspectionStations
{
    public class InspectionStationController : DomainController
    {
        /// <summary>
        /// 分页查找检验站台
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<InspectionStation> GetInspStations(PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<InspectionStation>();
            // The keyword matches as a substring of either the code or the station name; an empty
            // keyword leaves every station in.
            if (keyword.IsNotEmpty()) query.Where(p => p.Code.Contains(keyword) || p.InspStation.Contains(keyword));
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 根据用户查询检验站台
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <param name="userId">检验员Id</param>
        /// <param name="controlChartDefinitionId">图表定义Id</param>
        /// <returns></returns>
        public virtual EntityList<InspectionStation> GetInspectionStations(PagingInfo pagingInfo, string keyword, double userId, double? controlChartDefinitionId)
        {
            var query = this.Query<InspectionStation>();
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword) || p.InspStation.Contains(keyword));

            var usStationsId = this.Query<InspStationInUser>().Where(r => r.UserId == userId).Select(r => r.InspectionStationId).ToList<double>();
            var usStationsIdList = usStationsId.ToList();
            // The user filter is applied only when the user has at least one station link, so a
            // user with no links gets stations that are not filtered by user.
            if (usStationsIdList.Count > 0) query.Where(ExpressionEx.CreateContainsExpression<InspectionStation>(usStationsIdList, "x", "Id"));

            if (controlChartDefinitionId != null)
            {
                var stationsId = this.Query<ControlChartInInspStation>().Where(a => a.ControlChartDefinitionId == controlChartDefinitionId.Value).ToList().Select(a => a.StationId);
                var stationsIdList = new System.Collections.Generic.List<double>(stationsId);
                // When both filters apply, a station must be linked to both the user and the chart
                // definition. For example, a user linked to stations 1 and 2 and a chart linked to
                // stations 2 and 3 leave only station 2. An empty chart link list adds no filter.
                if (stationsIdList.Count > 0) query.Where(ExpressionEx.CreateContainsExpression<InspectionStation>(stationsIdList, "x", "Id"));
            }
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 检验站台是否存在用户
        /// </summary>
        /// <returns></returns>
        public virtual bool InspectionStationHasUser(double userId)
        {
            // Takes no station Id; it reports whether the user has a link to any station at all.
            return this.Query<InspStationInUser>().Where(p => p.UserId == userId).Count() > 0;
        }

        /// <summary>
        /// 统计用户使用个数
        /// </summary>
        /// <param name="inspectionStationId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual int CountUser(double inspectionStationId, double userId)
        {
            var sql = this.Query<InspStationInUser>();
            sql.Where(p => p.InspectionStationId == inspectionStationId && p.UserId == userId);
            // Counts link rows for this exact station and user pair, so 0 means not linked and a
            // value above 1 means repeated links.
            return sql.Count();
        }

        /// <summary>
        /// 验证检验站是否有图表引用
        /// </summary>
        /// <param name="inspectionStationId"></param>
        /// <returns></returns>
        public virtual int InspectionStationHasReference(double inspectionStationId)
        {
            // Returns the number of control chart definition links to the station rather than a
            // flag; 0 means there are none.
            return this.Query<ControlChartInInspStation>().Where(p => p.StationId == inspectionStationId).Count();
        }

        /// <summary>
        /// 验证检验站台是否有推送者
        /// </summary>
        /// <param name="pusherId"></param>
        /// <returns></returns>
        public virtual bool InspectionStationHasPusher(double pusherId)
        {
            // Checks links across all stations, not one station, for the given pusher.
            return Query<InspStationInPusher>().Where(p => p.PusherId == pusherId).Count() > 0;
        }

        /// <summary>
        /// 根据检验站Id查询推送者
        /// </summary>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public virtual EntityList<Pusher> GetPusher(double stationId)
        {
            var pusherList = new EntityList<Pusher>();
            var result = Query<InspStationInPusher>().Where(p => p.InspectionStationId == stationId).ToList();
            foreach (var item in result)
            {
                // Issues one pusher lookup per link and adds the results in link order.
                var result_1 = Query<Pusher>().Where(p => p.Id == item.PusherId).FirstOrDefault();
                pusherList.Add(result_1);
            }
            return pusherList;
        }

        /// <summary>
        /// 获取配有电子邮件的员工
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CYVIVO.Common.Employees.Employee> GetHasEmailEmp()
        {
            var employees = this.Query<CYVIVO.Common.Employees.Employee>().Where(p => p.Email != null).ToList();
            return employees;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<InspectionStation> GetInspectionStationConfigs(InspectionStationCriteria criteria)
        {
            if (criteria == null) throw new ArgumentNullException(nameof(criteria));

            var query = DB.Query<InspectionStation>();
            if (criteria.Code.IsNotEmpty()) query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.InspStation.IsNotEmpty()) query.Where(p => p.InspStation.Contains(criteria.InspStation));

            // Both bounds are inclusive and each is applied only when set, so a range with only a
            // begin value is open-ended.
            if (criteria.CreateDate.BeginValue != null) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue != null) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            query.OrderByDescending(p => p.UpdateDate);

            // Results are sorted with the newest update first, then paged by the criteria's paging
            // info with view properties loaded eagerly.
            var reuslt = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return reuslt;
        }
    }
}
