/*
 * A query entity for monitor items holding code, name, monitor item name, optional data type and
 * update-date range filters. Fetch resolves MonitorItemController from the service container and
 * passes the criteria itself to GetMonitorItemConfigs. That method turns each set value into a
 * filter, sorts by newest update and pages by the criteria's paging info.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.SPC.MonitorItems
{
    [Serializable]
    [QueryEntity]
    [Label("监控项目")]
    public class MonitorItemCriteria : Criteria
    {
        public MonitorItemCriteria()
        {
            // A new criteria starts with a last-week update-date range at the end time part rather
            // than a null range, and the controller reads its bounds without checking the range
            // for null.
            this.UpdateDate = new DateRange
            {
                DateRangeType = DateRangeType.LastWeek,
                DateTimePart = DateTimePart.End
            };
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<MonitorItemCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<MonitorItemCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("监控项目")]
        public static readonly Property<string> MonitorItemNameProperty = P<MonitorItemCriteria>.Register(e => e.MonitorItemName);
        public string MonitorItemName
        {
            get { return GetProperty(MonitorItemNameProperty); }
            set { SetProperty(MonitorItemNameProperty, value); }
        }

        [Label("数据类型")]
        public static readonly Property<DataType?> DataTypeProperty = P<MonitorItemCriteria>.Register(e => e.DataType);
        /// <summary>
        /// Nullable so that leaving it unset is distinct from choosing either data type; the
        /// controller branches on null.
        /// </summary>
        public DataType? DataType
        {
            get { return GetProperty(DataTypeProperty); }
            set { SetProperty(DataTypeProperty, value); }
        }

        [Label("时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<MonitorItemCriteria>.Register(e => e.UpdateDate);
        public DateRange UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<MonitorItemController>();
            return service.GetMonitorItemConfigs(this);
        }
    }
}
