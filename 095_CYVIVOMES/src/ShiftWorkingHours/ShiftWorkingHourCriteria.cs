/*
 * Query object for the ShiftWorkingHour list, carrying an optional process, shift and shift-date
 * range. Its Fetch passes the object itself to ShiftWorkingHourController.GetShiftWorkingHourList,
 * which turns each value that is set into a filter and applies the criteria's ordering and paging.
 * Values left unset add no filter.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.MES.ShiftWorkingHours
{
	///<summary>
	///领班工时录入查询实体
	///</summary>
	[Serializable]
	[QueryEntity]
	[Label("领班工时录入查询实体")]
	public class ShiftWorkingHourCriteria : Criteria
	{

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ShiftWorkingHourCriteria>.RegisterRefId<Double>(e=>e.ProcessId, ReferenceType.Unspecified);

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly RefEntityProperty<Tech.Processs.Process> ProcessProperty = P<ShiftWorkingHourCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public Double? ProcessId
        {
            // Nullable so that no selection means all processes; the controller filters only when
            // the id is above 0.
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<ShiftWorkingHourCriteria>.Register(e => e.Shift);

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public WorkShift? Shift
        {
            // Nullable, unlike the entity's Shift, so that null means every shift.
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateRange> ShiftDateProperty = P<ShiftWorkingHourCriteria>.Register(e => e.ShiftDate);

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public DateRange ShiftDate
        {
            // A range whose begin and end are each optional; the controller compares them
            // inclusively against ShiftDate, and a null range adds no date filter.
            get { return GetProperty(ShiftDateProperty); }
            set { SetProperty(ShiftDateProperty, value); }
        }


        protected override EntityList Fetch()
        {
            // Resolves the controller through AppRuntime.Service rather than constructing it, and
            // passes this criteria object so that its paging and ordering are applied as well.
            return AppRuntime.Service.Resolve<ShiftWorkingHourController>().GetShiftWorkingHourList(this);
        }
    }
}
