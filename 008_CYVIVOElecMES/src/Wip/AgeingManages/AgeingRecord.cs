namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 老化记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(AgeingRecordCriteria))]
    [Label("老化记录")]
    public class AgeingRecord : DataEntity
    {
        /// <summary>
        /// WipResourceId 属性的静态只读实例。
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.WipResourceId);

        /// <summary>
        /// 获取或设置 WipResourceId 值。
        /// <para>资源</para>
        /// </summary>
        /// <value>
        /// <para>资源</para>
        /// </value>
        public double WipResourceId
        {
            // The cast to double assumes the stored id is a double, matching
            // RegisterRefId<double>; changing one without the other breaks the cast at run time.
            get { return (double)this.GetRefId(WipResourceIdProperty); }
            set { this.SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// WipResource 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> WipResourceProperty = P<AgeingRecord>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        /// 获取或设置 WipResource 值。
        /// </summary>
        public CYVIVO.Resources.WipResources.WipResource WipResource
        {
            // Setting the entity also sets WipResourceId, since both are registered as one
            // reference pair; set either one, not both with different values.
            get { return this.GetRefEntity<CYVIVO.Resources.WipResources.WipResource>(WipResourceProperty); }
            set { this.SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// ProcessId 属性的静态只读实例。
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 获取或设置 ProcessId 值。
        /// <para>工序</para>
        /// </summary>
        /// <value>
        /// <para>工序</para>
        /// </value>
        public double ProcessId
        {
            // Non-nullable double, so a record cannot be saved without a process id; unlike the
            // criteria, there is no null state here.
            get { return (double)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Process 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<AgeingRecord>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 获取或设置 Process 值。
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return this.GetRefEntity<CYVIVO.Tech.Processs.Process>(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// StationId 属性的静态只读实例。
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.StationId);

        /// <summary>
        /// 获取或设置 StationId 值。
        /// <para>工位</para>
        /// </summary>
        /// <value>
        /// <para>工位</para>
        /// </value>
        public double StationId
        {
            // Same pairing rule as WipResourceId: the id and the Station entity share one
            // registered reference.
            get { return (double)this.GetRefId(StationIdProperty); }
            set { this.SetRefId(StationIdProperty, value); }
        }

        /// <summary>
        /// Station 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Stations.Station> StationProperty = P<AgeingRecord>.RegisterRef(e => e.Station, StationIdProperty);

        /// <summary>
        /// 获取或设置 Station 值。
        /// </summary>
        public CYVIVO.Tech.Stations.Station Station
        {
            get { return this.GetRefEntity<CYVIVO.Tech.Stations.Station>(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// OperateById 属性的静态只读实例。
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperateByIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.OperateById);

        /// <summary>
        /// 获取或设置 OperateById 值。
        /// <para>操作人</para>
        /// </summary>
        /// <value>
        /// <para>操作人</para>
        /// </value>
        public double OperateById
        {
            // OperateById refers to an Employee; the id and the OperateBy entity are one
            // registered pair and stay in step.
            get { return (double)this.GetRefId(OperateByIdProperty); }
            set { this.SetRefId(OperateByIdProperty, value); }
        }

        /// <summary>
        /// OperateBy 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> OperateByProperty = P<AgeingRecord>.RegisterRef(e => e.OperateBy, OperateByIdProperty);

        /// <summary>
        /// 获取或设置 OperateBy 值。
        /// </summary>
        public CYVIVO.Resources.Employees.Employee OperateBy
        {
            get { return this.GetRefEntity<CYVIVO.Resources.Employees.Employee>(OperateByProperty); }
            set { this.SetRefEntity(OperateByProperty, value); }
        }

        /// <summary>
        /// EquipAccountId 属性的静态只读实例。
        /// </summary>
        [Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.EquipAccountId);

        /// <summary>
        /// 获取或设置 EquipAccountId 值。
        /// <para>设备</para>
        /// </summary>
        /// <value>
        /// <para>设备</para>
        /// </value>
        public double EquipAccountId
        {
            // EquipAccountId links to the rack's equipment account; EquipAccountCode and
            // EquipAccountName below are read through this reference.
            get { return (double)this.GetRefId(EquipAccountIdProperty); }
            set { this.SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// EquipAccount 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.EMS.Equipments.Accounts.EquipAccount> EquipAccountProperty = P<AgeingRecord>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 获取或设置 EquipAccount 值。
        /// </summary>
        public CYVIVO.EMS.Equipments.Accounts.EquipAccount EquipAccount
        {
            get { return this.GetRefEntity<CYVIVO.EMS.Equipments.Accounts.EquipAccount>(EquipAccountProperty); }
            set { this.SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// IsFinish 属性的静态只读实例。
        /// </summary>
        [Label("是否老化完成")]
        public static readonly Property<bool> IsFinishProperty = P<AgeingRecord>.Register(e => e.IsFinish);

        /// <summary>
        /// 获取或设置 IsFinish 值。
        /// <para>是否老化完成</para>
        /// </summary>
        /// <value>
        /// <para>是否老化完成</para>
        /// </value>
        public bool IsFinish
        {
            // Defaults to false for a newly created record, so a record counts as unfinished until
            // this is set.
            get { return this.GetProperty(IsFinishProperty); }
            set { this.SetProperty(IsFinishProperty, value); }
        }

        /// <summary>
        /// CardSn 属性的静态只读实例。
        /// </summary>
        [Label("卡位")]
        public static readonly Property<string> CardSnProperty = P<AgeingRecord>.Register(e => e.CardSn);

        /// <summary>
        /// 获取或设置 CardSn 值。
        /// <para>卡位</para>
        /// </summary>
        /// <value>
        /// <para>卡位</para>
        /// </value>
        public string CardSn
        {
            // CardSn is free text with no format rule in this class; any checking has to happen
            // where records are written.
            get { return this.GetProperty(CardSnProperty); }
            set { this.SetProperty(CardSnProperty, value); }
        }

        /// <summary>
        /// Sn 属性的静态只读实例。
        /// </summary>
        [Label("产品条码")]
        public static readonly Property<string> SnProperty = P<AgeingRecord>.Register(e => e.Sn);

        /// <summary>
        /// 获取或设置 Sn 值。
        /// <para>产品条码</para>
        /// </summary>
        /// <value>
        /// <para>产品条码</para>
        /// </value>
        public string Sn
        {
            // Sn may hold no barcode when IsNoSn is true; searches by barcode then cannot find
            // such records.
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// WorkOrderId 属性的静态只读实例。
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 获取或设置 WorkOrderId 值。
        /// <para>工单</para>
        /// </summary>
        /// <value>
        /// <para>工单</para>
        /// </value>
        public double WorkOrderId
        {
            // WoNo is read through this reference, so changing the id changes the order number
            // shown after the next load.
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// WorkOrder 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.MES.WorkOrders.WorkOrder> WorkOrderProperty = P<AgeingRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 获取或设置 WorkOrder 值。
        /// </summary>
        public CYVIVO.MES.WorkOrders.WorkOrder WorkOrder
        {
            get { return this.GetRefEntity<CYVIVO.MES.WorkOrders.WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// ItemId 属性的静态只读实例。
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<AgeingRecord>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 获取或设置 ItemId 值。
        /// <para>产品</para>
        /// </summary>
        /// <value>
        /// <para>产品</para>
        /// </value>
        public double ItemId
        {
            // ItemId is a required double id, like the other reference ids on this record.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Item 属性的静态只读实例。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<AgeingRecord>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取或设置 Item 值。
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// BeginTime 属性的静态只读实例。
        /// </summary>
        [Label("上架时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<AgeingRecord>.Register(e => e.BeginTime);

        /// <summary>
        /// 获取或设置 BeginTime 值。
        /// <para>上架时间</para>
        /// </summary>
        /// <value>
        /// <para>上架时间</para>
        /// </value>
        public DateTime BeginTime
        {
            // DateTime is not nullable here, so an unset BeginTime holds DateTime.MinValue rather
            // than null.
            get { return this.GetProperty(BeginTimeProperty); }
            set { this.SetProperty(BeginTimeProperty, value); }
        }

        /// <summary>
        /// EndTime 属性的静态只读实例。
        /// </summary>
        [Label("下架时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<AgeingRecord>.Register(e => e.EndTime);

        /// <summary>
        /// 获取或设置 EndTime 值。
        /// <para>下架时间</para>
        /// </summary>
        /// <value>
        /// <para>下架时间</para>
        /// </value>
        public DateTime EndTime
        {
            // EndTime also holds DateTime.MinValue until the record comes off the rack; check
            // IsFinish before using it in a duration.
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// AgingDuration 属性的静态只读实例。
        /// </summary>
        [Label("老化时长")]
        public static readonly Property<decimal?> AgingDurationProperty = P<AgeingRecord>.Register(e => e.AgingDuration);

        /// <summary>
        /// 获取或设置 AgingDuration 值。
        /// <para>老化时长</para>
        /// </summary>
        /// <value>
        /// <para>老化时长</para>
        /// </value>
        public decimal? AgingDuration
        {
            // Nullable and stored as given; this class does not compute it from BeginTime and
            // EndTime, so the two can disagree if only one side is updated.
            get { return this.GetProperty(AgingDurationProperty); }
            set { this.SetProperty(AgingDurationProperty, value); }
        }

        /// <summary>
        /// Attachments 属性的静态只读实例。
        /// </summary>
        [Label("缺陷图片")]
        public static readonly ListProperty<EntityList<AgeingRecordAttachment>> AttachmentsProperty = P<AgeingRecord>.RegisterList(e => e.Attachments);

        /// <summary>
        /// 获取 Attachments 值。
        /// <para>缺陷图片</para>
        /// </summary>
        /// <value>
        /// <para>缺陷图片</para>
        /// </value>
        public EntityList<AgeingRecordAttachment> Attachments
        {
            // Loaded lazily on first read; there is no setter, so pictures are added to the
            // returned list rather than by replacing it.
            get { return this.GetLazyList(AttachmentsProperty); }
        }

        /// <summary>
        /// Batch 属性的静态只读实例。
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> BatchProperty = P<AgeingRecord>.Register(e => e.Batch);

        /// <summary>
        /// 获取或设置 Batch 值。
        /// <para>批次</para>
        /// </summary>
        /// <value>
        /// <para>批次</para>
        /// </value>
        public string Batch
        {
            // Batch is plain text and is matched by the criteria's Batch field when searching.
            get { return this.GetProperty(BatchProperty); }
            set { this.SetProperty(BatchProperty, value); }
        }

        /// <summary>
        /// Result 属性的静态只读实例。
        /// </summary>
        [Label("上架结果")]
        public static readonly Property<RecordState?> ResultProperty = P<AgeingRecord>.Register(e => e.Result);

        /// <summary>
        /// 获取或设置 Result 值。
        /// <para>上架结果</para>
        /// </summary>
        /// <value>
        /// <para>上架结果</para>
        /// </value>
        public RecordState? Result
        {
            // Nullable, so a record with no result yet stays distinct from any RecordState value.
            get { return this.GetProperty(ResultProperty); }
            set { this.SetProperty(ResultProperty, value); }
        }

        /// <summary>
        /// ExceptionCode 属性的静态只读实例。
        /// </summary>
        [Label("不良代码")]
        public static readonly Property<string> ExceptionCodeProperty = P<AgeingRecord>.Register(e => e.ExceptionCode);

        /// <summary>
        /// 获取或设置 ExceptionCode 值。
        /// <para>不良代码</para>
        /// </summary>
        /// <value>
        /// <para>不良代码</para>
        /// </value>
        public string ExceptionCode
        {
            // ExceptionCode is text with no link to a code table in this class.
            get { return this.GetProperty(ExceptionCodeProperty); }
            set { this.SetProperty(ExceptionCodeProperty, value); }
        }

        /// <summary>
        /// WoNo 属性的静态只读实例。
        /// </summary>
        [Label("工单单号")]
        public static readonly Property<string> WoNoProperty = P<AgeingRecord>.RegisterView<string>(e => e.WoNo, p => p.WorkOrder.No);

        /// <summary>
        /// 获取一个值, 表示引用实体 'MES.WorkOrders.WorkOrder' 的视图属性 'No' 的 <see cref="string"/> 值。
        /// <para>工单单号</para>
        /// </summary>
        public string WoNo
        {
            // Read-only view value taken from WorkOrder.No; it cannot be set and follows
            // WorkOrderId.
            get { return this.GetProperty(WoNoProperty); }
        }

        /// <summary>
        /// EquipAccountCode 属性的静态只读实例。
        /// </summary>
        [Label("设备编号")]
        public static readonly Property<string> EquipAccountCodeProperty = P<AgeingRecord>.RegisterView<string>(e => e.EquipAccountCode, p => p.EquipAccount.Code);

        /// <summary>
        /// 获取一个值, 表示引用实体 'EMS.Equipments.Accounts.EquipAccount' 的视图属性 'Code' 的 <see cref="string"/> 值。
        /// <para>设备编号</para>
        /// </summary>
        public string EquipAccountCode
        {
            // Read-only view of EquipAccount.Code; follows EquipAccountId.
            get { return this.GetProperty(EquipAccountCodeProperty); }
        }

        /// <summary>
        /// EquipAccountName 属性的静态只读实例。
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<AgeingRecord>.RegisterView<string>(e => e.EquipAccountName, p => p.EquipAccount.Name);

        /// <summary>
        /// 获取一个值, 表示引用实体 'EMS.Equipments.Accounts.EquipAccount' 的视图属性 'Name' 的 <see cref="string"/> 值。
        /// <para>设备名称</para>
        /// </summary>
        public string EquipAccountName
        {
            // Read-only view of EquipAccount.Name; follows EquipAccountId.
            get { return this.GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// ExecutionStatus 属性的静态只读实例。
        /// </summary>
        [Label("执行状态")]
        public static readonly Property<ExecutionStatus> ExecutionStatusProperty = P<AgeingRecord>.Register(e => e.ExecutionStatus);

        /// <summary>
        /// 获取或设置 ExecutionStatus 值。
        /// <para>执行状态</para>
        /// </summary>
        /// <value>
        /// <para>执行状态</para>
        /// </value>
        public ExecutionStatus ExecutionStatus
        {
            // Not nullable, so a new record starts at the enum's default member.
            get { return this.GetProperty(ExecutionStatusProperty); }
            set { this.SetProperty(ExecutionStatusProperty, value); }
        }

        /// <summary>
        /// Qty 属性的静态只读实例。
        /// </summary>
        [Label("上架数量")]
        public static readonly Property<decimal> QtyProperty = P<AgeingRecord>.Register(e => e.Qty);

        /// <summary>
        /// 获取或设置 Qty 值。
        /// <para>上架数量</para>
        /// </summary>
        /// <value>
        /// <para>上架数量</para>
        /// </value>
        public decimal Qty
        {
            // Qty is decimal, so partial amounts are allowed; nothing here limits it to positive
            // values.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// FailQty 属性的静态只读实例。
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<decimal> FailQtyProperty = P<AgeingRecord>.Register(e => e.FailQty);

        /// <summary>
        /// 获取或设置 FailQty 值。
        /// <para>不良数量</para>
        /// </summary>
        public decimal FailQty
        {
            get { return this.GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }

        /// <summary>
        /// IsNoSn 属性的静态只读实例。
        /// </summary>
        [Label("无序列采集")]
        public static readonly Property<bool> IsNoSnProperty = P<AgeingRecord>.Register(e => e.IsNoSn);

        /// <summary>
        /// 获取或设置 IsNoSn 值。
        /// <para>无序列采集</para>
        /// </summary>
        /// <value>
        /// <para>无序列采集</para>
        /// </value>
        public bool IsNoSn
        {
            // True marks a record collected without a serial barcode, where Sn may be empty.
            get { return this.GetProperty(IsNoSnProperty); }
            set { this.SetProperty(IsNoSnProperty, value); }
        }
    }

    /// <summary>
    /// Maps AgeingRecord to table WIP_AGE_REC; every registered property becomes a column, so a new
    /// property needs a matching column.
    /// </summary>
    internal class AgeingRecordConfig : EntityConfig<AgeingRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties also covers the view properties through their reference paths.
            this.Meta.MapTable("WIP_AGE_REC")
                .MapAllProperties();
            // Phantoms let deleted records be kept and marked rather than removed from the table.
            this.Meta.EnablePhantoms();
        }
    }
}
