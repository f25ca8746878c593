/*
 * A query entity holding code, station name and creation-date filters. Fetching it resolves
 * InspectionStationController from the service container and passes the criteria itself to
 * GetInspectionStationConfigs, which applies each filter that is set and pages by the criteria's
 * paging info.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.SPC.InspectionStations
{
    [Serializable]
    [QueryEntity]
    [Label("检验站台查询实体")]
    public class InspectionStationCriteria : Criteria
    {
        public InspectionStationCriteria()
        {
            // A new criteria starts with a last-week range at the end time part instead of a null
            // range, and the controller reads BeginValue and EndValue from it without a null
            // check.
            this.CreateDate = new DateRange
            {
                DateRangeType = DateRangeType.LastWeek,
                DateTimePart = DateTimePart.End
            };
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<InspectionStationCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("检验站台")]
        public static readonly Property<string> InspStationProperty = P<InspectionStationCriteria>.Register(e => e.InspStation);
        public string InspStation
        {
            get { return GetProperty(InspStationProperty); }
            set { SetProperty(InspStationProperty, value); }
        }

        [Label("时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InspectionStationCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<InspectionStationController>();
            return service.GetInspectionStationConfigs(this);
        }
    }
}
