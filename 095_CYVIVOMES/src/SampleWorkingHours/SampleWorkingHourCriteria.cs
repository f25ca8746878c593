/*
 * Query criteria for entering sample working hours. It carries an optional factory, an optional
 * process reference and a date range. When the framework fetches results, the whole criteria
 * object is handed to SampleWorkingHourController.GetSampleWorkingHourList, which applies the
 * filters.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.OnWorkRecords;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.SampleWorkingHours
{
    /// <summary>
    /// 样品工时录入查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class SampleWorkingHourCriteria : Criteria
    {
        /// <summary>
        /// A new criteria starts with the last three months at date precision, so a first query has
        /// a bounded window without any user input.
        /// </summary>
        public SampleWorkingHourCriteria()
        {
            ShiftDate = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.Recent3Month,
            };
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly Property<OnWorkRecordEnum?> FactoryNameProperty = P<SampleWorkingHourCriteria>.Register(e => e.FactoryName);
        /// <summary>
        /// Nullable enum, so leaving the factory empty is allowed.
        /// </summary>
        public OnWorkRecordEnum? FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
            set { SetProperty(FactoryNameProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SampleWorkingHourCriteria>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// Nullable reference id, so the process filter may be left empty. The Process property
        /// below resolves the entity from this id.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SampleWorkingHourCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateRange> ShiftDateProperty = P<SampleWorkingHourCriteria>.Register(e => e.ShiftDate);
        public DateRange ShiftDate
        {
            get { return GetProperty(ShiftDateProperty); }
            set { SetProperty(ShiftDateProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the service container on each fetch and passes this object
        /// itself. Any filter added to this class only takes effect if the controller reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SampleWorkingHourController>().GetSampleWorkingHourList(this);
        }
    }
}
