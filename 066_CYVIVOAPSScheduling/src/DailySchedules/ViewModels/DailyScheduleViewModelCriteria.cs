/*
 * Query criteria for the daily production progress view. It filters by production order code,
 * planned production date range, process tech type and WIP resource. Fetch hands the whole object
 * to DailyScheduleController.GetDailyScheduleVMList to load the list. Type and resource are stored
 * as nullable reference Ids, each paired with a property that loads the referenced entity.
 */
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.Scheduling.DailySchedules.ViewModels
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;

    [Label("生产日进度查询"), Serializable, QueryEntity]
    public class DailyScheduleViewModelCriteria : Criteria
    {
        /// <summary>
        /// Defaults the date filter to DateRangeType.None with explicit bounds from seven days
        /// before today to seven days after, which is fifteen calendar days counting today.
        /// </summary>
        public DailyScheduleViewModelCriteria()
        {
            this.ProductionDate = new DateRange { DateRangeType = DateRangeType.None };
            this.ProductionDate.BeginValue = System.DateTime.Today.AddDays(-7);
            this.ProductionDate.EndValue = System.DateTime.Today.AddDays(7);
        }

        /// <summary>
        /// 生产订单编码
        /// </summary>
        [Label("生产单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<DailyScheduleViewModelCriteria>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return this.GetProperty<string>(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("计划生产日期")]
        public static readonly Property<DateRange> ProductionDateProperty = P<DailyScheduleViewModelCriteria>.Register(e => e.ProductionDate);
        public DateRange ProductionDate
        {
            get { return this.GetProperty<DateRange>(ProductionDateProperty); }
            set { this.SetProperty(ProductionDateProperty, value); }
        }

        /// <summary>
        /// 生产单关联的制程类型
        /// </summary>
        [Label("制程类型")]
        public static readonly IRefIdProperty ProcessTechTypeIdProperty = P<DailyScheduleViewModelCriteria>.RegisterRefId<double>(e => e.ProcessTechTypeId);
        /// <summary>
        /// Nullable, so the type criterion can be left empty. The Id is stored as a double.
        /// </summary>
        public double? ProcessTechTypeId
        {
            get
            {
                return (double?)this.GetRefNullableId(ProcessTechTypeIdProperty);
            }
            set { this.SetRefNullableId(ProcessTechTypeIdProperty, value); }
        }
        /// <summary>
        /// Loads the ProcessTechType entity for the Id held in ProcessTechTypeIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechType> ProcessTechTypeProperty = P<DailyScheduleViewModelCriteria>.RegisterRef(e => e.ProcessTechType, ProcessTechTypeIdProperty);
        public ProcessTechType ProcessTechType
        {
            get { return this.GetRefEntity(ProcessTechTypeProperty); }
            set { this.SetRefEntity(ProcessTechTypeProperty, value); }
        }

        /// <summary>
        /// 计划执行生产主资源编码
        /// </summary>
        public static readonly IRefIdProperty WipResourceIdProperty = P<DailyScheduleViewModelCriteria>.RegisterRefId<double>(e => e.WipResourceId);
        /// <summary>
        /// Nullable like ProcessTechTypeId, so the resource criterion can be left empty.
        /// </summary>
        public double? WipResourceId
        {
            get
            {
                return (double?)this.GetRefNullableId(WipResourceIdProperty);
            }
            set { this.SetRefNullableId(WipResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<DailyScheduleViewModelCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return this.GetRefEntity(WipResourceProperty); }
            set { this.SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// Passes this criteria object itself to the controller, which builds the result list from
        /// it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<DailyScheduleController>().GetDailyScheduleVMList(this);
        }
    }
}
