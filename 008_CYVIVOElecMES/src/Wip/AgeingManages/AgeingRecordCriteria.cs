namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 老化记录查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("老化记录查询实体")]
    public class AgeingRecordCriteria : Criteria
    {
        /// <summary>
        /// WorkOrderId 属性的静态只读实例。
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<AgeingRecordCriteria>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 获取或设置 WorkOrderId 值。
        /// <para>工单</para>
        /// </summary>
        /// <value>
        /// <para>工单</para>
        /// </value>
        public double? WorkOrderId
        {
            // Nullable here unlike on AgeingRecord, so null can mean no order filter while
            // searching.
            get { return (double?)this.GetRefNullableId(WorkOrderIdProperty); }
            set { this.SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// WorkOrder 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<AgeingRecordCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 获取或设置 WorkOrder 值。
        /// </summary>
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            // Setting the WorkOrder entity also sets WorkOrderId, since both are one registered
            // reference pair.
            get { return this.GetRefEntity<CYVIVO.MES.WorkOrders.WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Sn 属性的静态只读实例。
        /// </summary>
        [Label("产品条码")]
        public static readonly Property<string> SnProperty = P<AgeingRecordCriteria>.Register(e => e.Sn);

        /// <summary>
        /// 获取或设置 Sn 值。
        /// <para>产品条码</para>
        /// </summary>
        /// <value>
        /// <para>产品条码</para>
        /// </value>
        public string Sn
        {
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// EquipAccountNo 属性的静态只读实例。
        /// </summary>
        [Label("老化架")]
        public static readonly Property<string> EquipAccountNoProperty = P<AgeingRecordCriteria>.Register(e => e.EquipAccountNo);

        /// <summary>
        /// 获取或设置 EquipAccountNo 值。
        /// <para>老化架</para>
        /// </summary>
        /// <value>
        /// <para>老化架</para>
        /// </value>
        public string EquipAccountNo
        {
            // Filters on the rack as text rather than by EquipAccountId.
            get { return this.GetProperty(EquipAccountNoProperty); }
            set { this.SetProperty(EquipAccountNoProperty, value); }
        }

        /// <summary>
        /// AgeingDate 属性的静态只读实例。
        /// </summary>
        [Label("老化时间")]
        public static readonly Property<DateRange> AgeingDateProperty = P<AgeingRecordCriteria>.Register(e => e.AgeingDate);

        /// <summary>
        /// 获取或设置 AgeingDate 值。
        /// <para>老化时间</para>
        /// </summary>
        /// <value>
        /// <para>老化时间</para>
        /// </value>
        public DateRange AgeingDate
        {
            // A date range for the search; how its ends are applied is up to GetAgeingRecords.
            get { return this.GetProperty(AgeingDateProperty); }
            set { this.SetProperty(AgeingDateProperty, value); }
        }

        /// <summary>
        /// Batch 属性的静态只读实例。
        /// </summary>
        [Label("老化批次")]
        public static readonly Property<string> BatchProperty = P<AgeingRecordCriteria>.Register(e => e.Batch);

        /// <summary>
        /// 获取或设置 Batch 值。
        /// <para>老化批次</para>
        /// </summary>
        /// <value>
        /// <para>老化批次</para>
        /// </value>
        public string Batch
        {
            // Matches AgeingRecord.Batch when given.
            get { return this.GetProperty(BatchProperty); }
            set { this.SetProperty(BatchProperty, value); }
        }

        /// <summary>
        /// Runs the search by handing this criteria to AgeingController.GetAgeingRecords, so every
        /// filter above is applied there, not in this class.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the runtime container on every fetch, so it has to
            // be registered before a query runs.
            return AppRuntime.Service.Resolve<AgeingController>().GetAgeingRecords(this);
        }
    }
}
