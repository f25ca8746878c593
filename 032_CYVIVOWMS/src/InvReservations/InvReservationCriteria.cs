/*
 * Holds the filter values for the inventory reservation list and passes itself to
 * InvReservationController.GetInvReservations when fetched. Each value is a registered managed
 * property read and written through GetProperty and SetProperty. ProcessId and CreatorId are
 * nullable reference ids, each paired with an entity property through RegisterRef. The controller
 * matches the string filters as substrings, State and ProcessId as exact values, and CreateDate as
 * an inclusive range.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Inventory;
using CYVIVO.Tech.Processs;
using CYVIVO.Common.Employees;

namespace CYVIVO.WMS.InvReservations
{
    [Serializable]
    [QueryEntityAttribute]
    public class InvReservationCriteria : Criteria
    {
        /// <summary>
        /// Matched as a substring of the reservation's item code.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InvReservationCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
	        get { return this.GetProperty(ItemCodeProperty); }
	        set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// Matched against the reservation's ProjectNo; PreProjectNo below is matched separately
        /// against its own column.
        /// </summary>
        [Label("原销售订单号")]
        public static readonly Property<string> ProjectNoProperty = P<InvReservationCriteria>.Register(e => e.ProjectNo);
        /// <summary>
        /// 原销售订单号
        /// </summary>
        public string ProjectNo
        {
	        get { return this.GetProperty(ProjectNoProperty); }
	        set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the reservation's PreProjectNo.
        /// </summary>
        [Label("预定销售订单号")]
        public static readonly Property<string> PreProjectNoProperty = P<InvReservationCriteria>.Register(e => e.PreProjectNo);
        /// <summary>
        /// 预定销售订单号
        /// </summary>
        public string PreProjectNo
        {
	        get { return this.GetProperty(PreProjectNoProperty); }
	        set { this.SetProperty(PreProjectNoProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the reservation's SourceNo.
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<InvReservationCriteria>.Register(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
	        get { return this.GetProperty(SourceNoProperty); }
	        set { this.SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// Held as a nullable id, so an unset process stays null and GetInvReservations skips the
        /// filter; when set, it must equal the reservation's ProcessId exactly.
        /// </summary>
        [Label("预定工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<InvReservationCriteria>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// 预定工序Id
        /// </summary>
        public double? ProcessId
        {
	        get { return (double?)this.GetRefNullableId(ProcessIdProperty); }
	        set { this.SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 预定工序
        /// </summary>
        [Label("预定工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<InvReservationCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Reads and writes through ProcessProperty, which is registered against ProcessIdProperty.
        /// </summary>
        public Process Process{
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Matched as a substring of the reservation's ProductionNoteNo.
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<InvReservationCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
	        get { return this.GetProperty(ProductionNoteNoProperty); }
	        set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so with no state every state is listed; a set value filters by exact match.
        /// </summary>
        [Label("状态")]
        public static readonly Property<StateEnum?> StateProperty = P<InvReservationCriteria>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public StateEnum? State
        {
	        get { return this.GetProperty(StateProperty); }
	        set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Either bound may be missing, and each bound that is present is applied inclusively.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InvReservationCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
	        get { return this.GetProperty(CreateDateProperty); }
	        set { this.SetProperty(CreateDateProperty, value); }
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreatorIdProperty = P<InvReservationCriteria>.RegisterRefId<double>(e => e.CreatorId);
        /// <summary>
        /// 创建人Id
        /// </summary>
        public double? CreatorId
        {
	        get { return (double?)this.GetRefNullableId(CreatorIdProperty); }
	        set { this.SetRefNullableId(CreatorIdProperty, value); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreatorProperty = P<InvReservationCriteria>.RegisterRef(e => e.Creator, CreatorIdProperty);
        /// <summary>
        /// Reads and writes through CreatorProperty, which is registered against CreatorIdProperty.
        /// </summary>
        public Employee Creator{
            get { return GetRefEntity(CreatorProperty); }
            set { SetRefEntity(CreatorProperty, value); }
        }
        /// <summary>
        /// Resolves the controller from the service container and returns its sorted, paged
        /// reservation list for this criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<InvReservationController>();
            return service.GetInvReservations(this);
        }
    }
}
