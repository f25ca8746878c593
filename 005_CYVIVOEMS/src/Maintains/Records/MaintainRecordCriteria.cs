/*
 * Holds the filter values for a maintenance-record search. Fetch passes the whole object to
 * MaintainController.QueryMaintainPlanLog, which builds the query; this class applies no
 * conditions itself. Each filter is nullable or a reference type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Records
{
    /// <summary>
    /// 保养记录查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("保养记录查询实体")]
    public class MaintainRecordCriteria : Criteria
    {
        [Label("设备")]
        public static readonly Property<double?> EquipAccountIdProperty = P<MaintainRecordCriteria>.Register(e => e.EquipAccountId);
        /// <summary>
        /// A numeric equipment account id, whereas MaintainPlanCriteria filters by code text.
        /// </summary>
        public double? EquipAccountId { get { return this.GetProperty(EquipAccountIdProperty); } set { this.SetProperty(EquipAccountIdProperty, value); } }

        [Label("车间")]
        public static readonly Property<double?> WorkshopIdProperty = P<MaintainRecordCriteria>.Register(e => e.WorkshopId);
        /// <summary>
        /// Spelled Workshop here, but WorkShop in MaintainPlanCriteria.
        /// </summary>
        public double? WorkshopId { get { return this.GetProperty(WorkshopIdProperty); } set { this.SetProperty(WorkshopIdProperty, value); } }

        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<MaintainRecordCriteria>.Register(e => e.ProcessId);
        public double? ProcessId { get { return this.GetProperty(ProcessIdProperty); } set { this.SetProperty(ProcessIdProperty, value); } }

        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<MaintainRecordCriteria>.Register(e => e.MachineNo);
        /// <summary>
        /// Machine number held as text.
        /// </summary>
        public string MachineNo { get { return this.GetProperty(MachineNoProperty); } set { this.SetProperty(MachineNoProperty, value); } }

        [Label("执行状态")]
        public static readonly Property<ExeState?> ExeStateProperty = P<MaintainRecordCriteria>.Register(e => e.ExeState);
        /// <summary>
        /// Nullable, so a search can leave the execution state unspecified.
        /// </summary>
        public ExeState? ExeState { get { return this.GetProperty(ExeStateProperty); } set { this.SetProperty(ExeStateProperty, value); } }

        [Label("保养日期")]
        public static readonly Property<DateRange> CheckDateProperty = P<MaintainRecordCriteria>.Register(e => e.CheckDate);
        /// <summary>
        /// Labelled as the maintenance date, but named CheckDate; it is a DateRange with a begin
        /// bound and an end bound.
        /// </summary>
        public DateRange CheckDate { get { return this.GetProperty(CheckDateProperty); } set { this.SetProperty(CheckDateProperty, value); } }

        /// <summary>
        /// Returns whatever list the controller produces, including its paging and ordering.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every Fetch rather than being
            // held in a field.
            return AppRuntime.Service.Resolve<MaintainController>().QueryMaintainPlanLog(this);
        }
    }
}
