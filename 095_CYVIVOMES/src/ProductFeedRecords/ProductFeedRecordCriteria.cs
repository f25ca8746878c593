/*
 * Holds the filter values for a feed-record query and runs that query. Each value lives in a
 * managed property registered through P<ProductFeedRecordCriteria>. There are strings for the
 * contract, label and work-order numbers, and nullable ids each paired with a reference entity for
 * the production note, machine, process, product and component. Nullable enums hold the data
 * source and check state, and DateRange values hold the check, create and posting times. The
 * instance accessors only forward to the registered static fields. Fetch passes the whole object
 * to ProductFeedRecordController.GetItems, so every value set beforehand reaches the query
 * together.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Core.Processs;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
namespace CYVIVO.MES.ProductFeedRecords
{
    /// <summary>
    /// 生产通知单-簇绒 上料记录单查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class ProductFeedRecordCriteria : Criteria
    {
        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ProductFeedRecordCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // The value is kept in the slot keyed by ContractNoProperty. The accessor only
            // forwards to it, so code that reads through ContractNoProperty sees the same value.
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<ProductFeedRecordCriteria>.Register(e => e.LabelNo);
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelNo
        {
            // Same forwarding pattern as ContractNo, keyed by LabelNoProperty.
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }
        /// <summary>
        /// 生产通知单ID
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductFeedRecordCriteria>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Association);
        /// <summary>
        /// 生产通知单
        /// </summary>
        public static readonly RefEntityProperty<MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<ProductFeedRecordCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 生产通知单ID
        /// </summary>
        public double? ProductionNoteId
        {
            // Reads the id half of the production-note reference through the nullable helper, so
            // an unassigned note yields null rather than a number. The result is cast to double?
            // to match the property type.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            // Assigning null clears the id. ProductionNoteProperty is registered against this same
            // id property, so the id and the ProductionNote entity are two views of one reference.
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 生产通知单
        /// </summary>
        public MES.ProductionNotes.ProductionNote ProductionNote
        {
            // Returns the entity for the reference whose id is held under
            // ProductionNoteIdProperty.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductFeedRecordCriteria>.RegisterRefId(e => e.MachineId, ReferenceType.Association);
        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductFeedRecordCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台
        /// </summary>
        public double? MachineId
        {
            // Uses the same nullable id handling as ProductionNoteId. Null means no machine has
            // been chosen.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        public WipResource Machine
        {
            // Writing a WipResource here goes through MachineProperty, which is registered against
            // MachineIdProperty and so shares that reference.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ProductFeedRecordCriteria>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            // A plain string kept under WorkOrderNoProperty, with no reference entity paired to
            // it.
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductFeedRecordCriteria>.RegisterRefId(e => e.ProcessId, ReferenceType.Association);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProductFeedRecordCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            // Reads through GetRefId rather than the nullable helper used by ProductionNoteId and
            // MachineId, then casts the result to double?.
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            // The Process entity is paired with ProcessIdProperty through the ProcessProperty
            // registration.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductFeedRecordCriteria>.RegisterRefId(e => e.ProductId, ReferenceType.Association);
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductFeedRecordCriteria>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public double? ProductId
        {
            // Same accessor pattern as ProcessId: GetRefId, then a cast to double?.
            get { return (double?)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public Item Product
        {
            // Product and Component both refer to Item but through separate id properties, so each
            // can point at a different Item.
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// 组件
        /// </summary>
        [Label("组件")]
        public static readonly IRefIdProperty ComponentIdProperty = P<ProductFeedRecordCriteria>.RegisterRefId(e => e.ComponentId, ReferenceType.Association);
        /// <summary>
        /// 组件
        /// </summary>
        public static readonly RefEntityProperty<Item> ComponentProperty = P<ProductFeedRecordCriteria>.RegisterRef(e => e.Component, ComponentIdProperty);
        /// <summary>
        /// 组件
        /// </summary>
        public double? ComponentId
        {
            // The component id is paired with ComponentProperty in the same way ProductId is
            // paired with ProductProperty.
            get { return (double?)GetRefId(ComponentIdProperty); }
            set { SetRefId(ComponentIdProperty, value); }
        }
        /// <summary>
        /// 组件
        /// </summary>
        public Item Component
        {
            get { return GetRefEntity(ComponentProperty); }
            set { SetRefEntity(ComponentProperty, value); }
        }
        /// <summary>
        /// 数据来源
        /// </summary>
        [Label("数据来源")]
        public static readonly Property<DataSourceEnum?> DataSourceProperty = P<ProductFeedRecordCriteria>.Register(e => e.DataSource);
        /// <summary>
        /// 数据来源
        /// </summary>
        public DataSourceEnum? DataSource
        {
            // Nullable, so the criteria can carry no data-source value at all. How null is treated
            // is decided by whoever reads the criteria, such as GetItems.
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }
        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<CheckStateEnum?> CheckStateProperty = P<ProductFeedRecordCriteria>.Register(e => e.CheckState);
        /// <summary>
        /// 审核状态
        /// </summary>
        public CheckStateEnum? CheckState
        {
            // Nullable like DataSource, so leaving CheckState unset is distinct from choosing any
            // enum member.
            get { return GetProperty(CheckStateProperty); }
            set { SetProperty(CheckStateProperty, value); }
        }
        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateRange> CheckTimeProperty = P<ProductFeedRecordCriteria>.Register(e => e.CheckTime);
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateRange CheckTime
        {
            // A DateRange holds a span rather than a single moment. CreateDate and PostingDate
            // below use the same type.
            get { return GetProperty(CheckTimeProperty); }
            set { SetProperty(CheckTimeProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ProductFeedRecordCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // Creation time, held as a DateRange under CreateDateProperty.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// 过账日期
        /// </summary>
        [Label("过账日期")]
        public static readonly Property<DateRange> PostingDateProperty = P<ProductFeedRecordCriteria>.Register(e => e.PostingDate);
        /// <summary>
        /// 过账日期
        /// </summary>
        public DateRange PostingDate
        {
            // Posting date, held as a DateRange under PostingDateProperty.
            get { return GetProperty(PostingDateProperty); }
            set { SetProperty(PostingDateProperty, value); }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // Resolves ProductFeedRecordController from AppRuntime.Service on each call and hands
            // it this criteria object. The list from GetItems is returned unchanged, and this
            // method adds no filtering of its own.
            return AppRuntime.Service.Resolve<ProductFeedRecordController>().GetItems(this);
        }

    }

}
