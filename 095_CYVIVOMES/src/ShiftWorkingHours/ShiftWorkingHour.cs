/*
 * Defines the stored record for a shift leader's working-hour entry: one row for each process,
 * shift date, shift and work group, holding totals that are entered plus report-based figures that
 * ShiftWorkingHourController fills in. Each value is declared twice, as a static registered
 * property descriptor and as an instance property whose getter and setter go through
 * GetProperty/SetProperty or the reference-id helpers. Storage, validation and labels all key off
 * the static descriptor. ShiftWorkingHourConfig maps the entity to the SHIFT_WORKING_HOUR table
 * and forbids duplicate key combinations, and ShiftWorkingHourCriteria is bound as its query type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.MES.ShiftWorkingHours.Configs;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;
namespace CYVIVO.MES.ShiftWorkingHours
{
    ///<summary>
    ///领班工时录入
    ///</summary>
    [Serializable]
    [RootEntity]
	[EntityWithConfig(typeof(ShiftWorkingHourMinusDayConfig))]
    [ConditionQueryType(typeof(ShiftWorkingHourCriteria))]
    [Label("领班工时录入")]
	public class ShiftWorkingHour : DataEntity
    {
        private static readonly Type _thisType = typeof(ShiftWorkingHour);

		///<summary>
		///工序
		///</summary>
		[Required]
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ShiftWorkingHour>.RegisterRefId<Double>(e=>e.ProcessId, ReferenceType.Unspecified);

		///<summary>
		///工序
		///</summary>
        [Label("工序")]
		public static readonly RefEntityProperty<Process> ProcessProperty = P<ShiftWorkingHour>.RegisterRef(e => e.Process, ProcessIdProperty);

        ///<summary>
        ///工序
        ///</summary>
        public Double ProcessId
        {
            // The process reference is stored as a non-nullable Double id, and ProcessProperty is
            // registered against this id property, so the Process getter resolves the entity from
            // the value stored here.
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

		///<summary>
		///工序
		///</summary>
        [Required]
        [Label("工序")]
		public Process Process
		{
			// SaveShiftWorkingHour rejects a list with any entry whose Process is null, and then
			// branches on Process.Code, so this reference must be set before saving.
			get { return GetRefEntity(ProcessProperty); }
			set { SetRefEntity(ProcessProperty, value); }
		}

		///<summary>
		///日期
		///</summary>
		[Required]
        [Label("日期")]
        public static readonly Property<DateTime> ShiftDateProperty = P<ShiftWorkingHour>.Register(e => e.ShiftDate);

		///<summary>
		///日期
		///</summary>
		[Required]
        [Label("日期")]
        public DateTime ShiftDate
        {
            // Part of the duplicate key and the target of the criteria's inclusive date range. On
            // save it also picks the divisor for non-CR/BJ/FSZL processes: a Sunday date divides
            // report hours by 8 instead of 12.
            get { return GetProperty(ShiftDateProperty); }
            set { SetProperty(ShiftDateProperty, value); }
        }

		///<summary>
		///班次
		///</summary>
        [Label("班次")]
        public static readonly Property<WorkShift> ShiftProperty = P<ShiftWorkingHour>.Register(e => e.Shift);

		///<summary>
		///班次
		///</summary>
        [Label("班次")]
        public WorkShift Shift
        {
            // Non-nullable here but nullable in ShiftWorkingHourCriteria, where null means no
            // shift filter; it is one of the four properties checked by the duplicate rule.
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

		///<summary>
		///工时
		///</summary>
        [Label("工时")]
        public static readonly Property<Decimal> WorkingHourProperty = P<ShiftWorkingHour>.Register(e => e.WorkingHour);

		///<summary>
		///工时
		///</summary>
        [Label("工时")]
        public Decimal WorkingHour
        {
            get { return GetProperty(WorkingHourProperty); }
            set { SetProperty(WorkingHourProperty, value); }
        }

		///<summary>
		///人数
		///</summary>
        [Label("人数")]
        public static readonly Property<Int32> EmpNumProperty = P<ShiftWorkingHour>.Register(e => e.EmpNum);

		///<summary>
		///人数
		///</summary>
        [Label("人数")]
        public Int32 EmpNum
        {
            get { return GetProperty(EmpNumProperty); }
            set { SetProperty(EmpNumProperty, value); }
        }

		///<summary>
		///班组
		///</summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<ShiftWorkingHour>.RegisterRefId<Double>(e=>e.WorkGroupId, ReferenceType.Unspecified);

		///<summary>
		///班组
		///</summary>
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<ShiftWorkingHour>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);

        ///<summary>
        ///班组
        ///</summary>
        [Label("班组")]	
        public Double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

		///<summary>
		///班组
		///</summary>
		public WorkGroup WorkGroup
		{
			// Its Name is passed to the hour lookup when AppRuntime.InvOrg is 1610 and is shown in
			// the duplicate message, so it must be loaded when saving.
			get { return GetRefEntity(WorkGroupProperty); }
			set { SetRefEntity(WorkGroupProperty, value); }
		}

		///<summary>
		///总工时
		///</summary>
        [Label("总工时")]
        public static readonly Property<Decimal> TotalWorkingHourProperty = P<ShiftWorkingHour>.Register(e => e.TotalWorkingHour);

		///<summary>
		///总工时
		///</summary>
        [Label("总工时")]
        public Decimal TotalWorkingHour
        {
            // The controller reads this entered total but does not write it. NoneWorkingHour is
            // computed as this minus ReportWorkingHour, e.g. 100 - 30 = 70, and it is negative
            // when reported hours exceed the total.
            get { return GetProperty(TotalWorkingHourProperty); }
            set { SetProperty(TotalWorkingHourProperty, value); }
        }

		///<summary>
		///报工工时
		///</summary>
        [Label("报工工时")]
        public static readonly Property<Decimal> ReportWorkingHourProperty = P<ShiftWorkingHour>.Register(e => e.ReportWorkingHour);

		///<summary>
		///报工工时
		///</summary>
        [Label("报工工时")]
        public Decimal ReportWorkingHour
        {
            // Overwritten on every save from the hour service, and again on audit for CR, BJ and
            // FSZL processes; a null service result is stored as 0.
            get { return GetProperty(ReportWorkingHourProperty); }
            set { SetProperty(ReportWorkingHourProperty, value); }
        }

		///<summary>
		///非报工工时
		///</summary>
        [Label("非报工工时")]
        public static readonly Property<Decimal> NoneWorkingHourProperty = P<ShiftWorkingHour>.Register(e => e.NoneWorkingHour);

		///<summary>
		///非报工工时
		///</summary>
        [Label("非报工工时")]
        public Decimal NoneWorkingHour
        {
            // Set by the controller to TotalWorkingHour minus ReportWorkingHour each time it
            // recalculates an entry.
            get { return GetProperty(NoneWorkingHourProperty); }
            set { SetProperty(NoneWorkingHourProperty, value); }
        }

		///<summary>
		///总出勤人数
		///</summary>
        [Label("总出勤人数")]
        public static readonly Property<Decimal> TotalEmpNumProperty = P<ShiftWorkingHour>.Register(e => e.TotalEmpNum);

		///<summary>
		///总出勤人数
		///</summary>
        [Label("总出勤人数")]
        public Decimal TotalEmpNum
        {
            // Entered headcount from which NoneEmpNum is derived; declared Decimal, while EmpNum
            // is Int32.
            get { return GetProperty(TotalEmpNumProperty); }
            set { SetProperty(TotalEmpNumProperty, value); }
        }

		///<summary>
		///班组应出勤数
		///</summary>
        [Label("班组应出勤数")]
        public static readonly Property<Decimal?> WorkGroupNumProperty = P<ShiftWorkingHour>.Register(e => e.WorkGroupNum);

		///<summary>
		///班组应出勤数
		///</summary>
        [Label("班组应出勤数")]
        public Decimal? WorkGroupNum
        {
            // Nullable, so an unset expected headcount stays null rather than 0; the controller
            // here neither reads nor writes it.
            get { return GetProperty(WorkGroupNumProperty); }
            set { SetProperty(WorkGroupNumProperty, value); }
        }

		///<summary>
		///报工人数
		///</summary>
        [Label("报工人数")]
        public static readonly Property<Decimal> ReportEmpNumProperty = P<ShiftWorkingHour>.Register(e => e.ReportEmpNum);

		///<summary>
		///报工人数
		///</summary>
        [Label("报工人数")]
        public Decimal ReportEmpNum
        {
            // Headcount implied by reported hours, rounded up. For example, 30 hours / 12 = 2.5 is
            // stored as 3; on a Sunday in the default branch, 30 / 8 = 3.75 is stored as 4.
            get { return GetProperty(ReportEmpNumProperty); }
            set { SetProperty(ReportEmpNumProperty, value); }
        }

		///<summary>
		///非报工人数
		///</summary>
        [Label("非报工人数")]
        public static readonly Property<Decimal> NoneEmpNumProperty = P<ShiftWorkingHour>.Register(e => e.NoneEmpNum);

		///<summary>
		///非报工人数
		///</summary>
        [Label("非报工人数")]
        public Decimal NoneEmpNum
        {
            // TotalEmpNum minus ReportEmpNum. With 5 attendees and 3 reported it is 2, and it goes
            // negative if rounding up pushes ReportEmpNum past the total.
            get { return GetProperty(NoneEmpNumProperty); }
            set { SetProperty(NoneEmpNumProperty, value); }
        }

		///<summary>
		///停机工时人工
		///</summary>
        [Label("停机工时人工")]
        public static readonly Property<Decimal> StopWorkingHourProperty = P<ShiftWorkingHour>.Register(e => e.StopWorkingHour);

		///<summary>
		///停机工时人工
		///</summary>
        [Label("停机工时人工")]
        public Decimal StopWorkingHour
        {
            get { return GetProperty(StopWorkingHourProperty); }
            set { SetProperty(StopWorkingHourProperty, value); }
        }

		///<summary>
		///状态
		///</summary>
        [Label("状态")]
        public static readonly Property<ShiftWorkingHourState?> StateProperty = P<ShiftWorkingHour>.Register(e => e.State);

		///<summary>
		///状态
		///</summary>
        [Label("状态")]
        public ShiftWorkingHourState? State
        {
            // Save leaves this as it is; AuditShiftWorkingHour with isCheck true sets it to
            // ShiftWorkingHourState.Audit.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }
}
