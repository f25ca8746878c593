/*
 * Holds the query criteria for the daily process-tech schedule list: production order code, item
 * code, process tech and suggested production date range. Each value is stored through a
 * registered framework property rather than a backing field. Fetch passes the whole criteria
 * object to the schedule controller, which builds the result list from these values.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using System;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ViewModels
{
    /// <summary>
    /// 制程工艺进度查询条件类
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("制程工艺进度查询")]
    public class ApDailyScheduleViewModelCriteria : Criteria
    {
        /// <summary>
        /// 生产单编码属性注册
        /// </summary>
        [Label("生产单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<ApDailyScheduleViewModelCriteria>.Register(e => e.ProductOrderCode);

        /// <summary>
        /// 生产单编码
        /// </summary>
        public string ProductOrderCode
        {
            // The value is read from the property store that is keyed by the registered property,
            // so the framework sees every change made through the setter.
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }


        /// <summary>
        /// 物料编码属性注册
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ApDailyScheduleViewModelCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 制程类型主键属性注册
        /// </summary>
        [Label("制程类型")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<ApDailyScheduleViewModelCriteria>.RegisterRefId(e => e.ProcessTechId, ReferenceType.Default);
        /// <summary>
        /// 制程类型对象属性注册
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<ApDailyScheduleViewModelCriteria>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);

        /// <summary>
        /// 制程类型主键
        /// </summary>
        public double? ProcessTechId
        {
            // The reference id is stored as nullable. Null means no process tech has been chosen.
            // The cast turns the stored id into a double? to match the id type used by the process
            // tech entities.
            get { return (double?)this.GetRefNullableId(ProcessTechIdProperty); }
            set { this.SetRefNullableId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// 制程类型对象
        /// </summary>
        public CYVIVO.Resources.ProcessTechs.ProcessTech ProcessTech
        {
            // This entity is linked to ProcessTechIdProperty at registration, so the reference
            // object and ProcessTechId describe the same reference.
            get { return this.GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }


        /// <summary>
        /// 建议生产日期属性注册
        /// </summary>
        [Label("建议生产日期")]
        public static readonly Property<DateRange> ProductionDateProperty =
            P<ApDailyScheduleViewModelCriteria>.Register(e => e.ProductionDate);

        /// <summary>
        /// 建议生产日期
        /// </summary>
        public DateRange ProductionDate
        {
            // The filter is a date range rather than a single date.
            get { return this.GetProperty(ProductionDateProperty); }
            set { this.SetProperty(ProductionDateProperty, value); }
        }
        #region Protected Methods

        /// <summary>
        /// 查询方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // The criteria object itself is passed on. The controller reads the properties above
            // to decide which rows come back.
            return AppRuntime.Service.Resolve<ApDailyScheduleController>().GetApDailyScheduleVMList (this);
          
        }

        #endregion Protected Methods
    }
}
