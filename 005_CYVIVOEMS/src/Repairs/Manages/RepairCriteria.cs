/*
 * Query object for searching repair requests. It holds optional filters: using workshop, process,
 * machine text, repair number, state, type and an application date range. Reference filters keep a
 * nullable id alongside a lazily read entity, and the enum filters are nullable so they can be
 * left unset. Fetch passes the whole criteria object to RepairController, which builds the
 * matching list.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;

namespace CYVIVO.EMS.Repairs.Manages
{

    /// <summary>
    /// 维修申请单查询
    /// </summary>
    [QueryEntity]
    [Label("维修申请单查询")]
    [Serializable]
    public class RepairCriteria : Criteria
    {

        /// <summary>
        /// 设备使用车间 Enterprise
        /// </summary>
        [Label("设备使用车间")]
        public static readonly IRefIdProperty EquipDeptIdProperty = P<RepairCriteria>.RegisterRefId<double>(e => e.EquipDeptId);
        /// <summary>
        /// 设备使用车间 Enterprise
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EquipDeptProperty = P<RepairCriteria>.RegisterRef(e => e.EquipDept, EquipDeptIdProperty);


        /// <summary>
        /// 设备使用车间 Enterprise
        /// </summary>
        public double? EquipDeptId
        {
            // The cast narrows the stored reference id to double?, matching the double key
            // registered for this property. It is null when no workshop has been chosen.
            get { return (double?)base.GetRefNullableId(EquipDeptIdProperty); }
            set { base.SetRefNullableId(EquipDeptIdProperty, value); }
        }

        /// <summary>
        /// 设备使用车间 Enterprise
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise EquipDept
        {
            // EquipDeptProperty is registered on EquipDeptIdProperty, so the entity and the id
            // describe the same reference.
            get { return base.GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(EquipDeptProperty); }
            set { base.SetRefEntity(EquipDeptProperty, value); }
        }
        /// <summary>
        /// 工序 Process
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RepairCriteria>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// 工序 Process
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RepairCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序 Process
        /// </summary>
        public double? ProcessId
        {
            // The same nullable-id pattern as EquipDeptId. A null value means no process has been
            // picked.
            get { return (double?)base.GetRefNullableId(ProcessIdProperty); }
            set { base.SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序 Process
        /// </summary>
        public Process Process
        {
            // This is read through ProcessProperty, which is bound to ProcessIdProperty.
            get { return base.GetRefEntity<Process>(ProcessProperty); }
            set { base.SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号/编码")]
        public static readonly Property<string> EquipProperty = P<RepairCriteria>.Register(e => e.Equip);
        /// <summary>
        /// 机台
        /// </summary>
        public string Equip
        {
            // This is plain text rather than a reference. Its label allows either a machine number
            // or a code.
            get { return this.GetProperty(EquipProperty); }
            set { this.SetProperty(EquipProperty, value); }
        }

        /// <summary>
        /// 维修申请单号
        /// </summary>
        [Label("维修单号")]
        public static readonly Property<string> RepairNoProperty = P<RepairCriteria>.Register(e => e.RepairNo);
        /// <summary>
        /// 维修申请单号
        /// </summary>
        public string RepairNo
        {
            get { return this.GetProperty(RepairNoProperty); }
            set { this.SetProperty(RepairNoProperty, value); }
        }
        /// <summary>
        /// 维修状态
        /// </summary>
        [Label("维修状态")]
        public static readonly Property<RepairState?> StateProperty = P<RepairCriteria>.Register(e => e.State);
        /// <summary>
        /// 维修状态
        /// </summary>
        public RepairState? State
        {
            // It is nullable, so the filter can carry "no state chosen" instead of a default enum
            // value.
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        /// <summary>
        /// 维修类型
        /// </summary>
        [Label("维修类型")]
        public static readonly Property<RepairType?> TypeProperty = P<RepairCriteria>.Register(e => e.Type);
        /// <summary>
        /// 维修类型
        /// </summary>
        public RepairType? Type
        {
            // Nullable for the same reason as State, so a search can leave the type open.
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("申请时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<RepairCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // It holds a start and end for the application time as one DateRange value, not two
            // separate dates.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Overrides the base query hook and returns the result list built elsewhere; this class
        /// itself does no filtering.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is looked up from the service container on every call, and the
            // criteria keeps no reference to it.
            return AppRuntime.Service.Resolve<RepairController>().GetRepairsByCriteria(this);
        }
    }

}
