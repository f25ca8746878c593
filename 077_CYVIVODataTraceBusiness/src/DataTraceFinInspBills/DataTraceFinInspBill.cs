/*
 * Stores a traceability copy of a finished-product inspection and plugs it into a workflow. The
 * entity keeps each link as an id property paired with an entity property, and copies item,
 * work-order and department details into plain text fields. The config class maps the entity to
 * table DTRC_FIN_BILL and indexes the trace main data column. In the workflow, the activity
 * decides whether syncing is finished for the current trace main data: it resolves the work order
 * id from the trace context, then asks DataTraceFinInspBillController. The list queryer uses the
 * same trace main data id to fetch the records shown in the activity's list view.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security.Policy;
using CYVIVO.Common;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System.Collections.Generic;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using Elsa.Attributes;
using CYVIVO.DataTrace.DataSyncPush.Core;

namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
    /// <summary>
    /// Root entity that is printable through DataTraceFinInspBillPrintable; audit behaviour comes
    /// from DataTraceAuditBase. Each reference is declared twice: an id property from RegisterRefId
    /// and an entity property from RegisterRef that names that id property. When adding a
    /// reference, keep both halves and pass the matching id property to RegisterRef.
    /// </summary>
    [Serializable]
    [Label("追溯-成品检验记录")]
    [RootEntity]
    [BillPrintable(typeof(DataTraceFinInspBillPrintable))]
    public class DataTraceFinInspBill : DataTraceAuditBase
    {
        /// <summary>
        /// Required link to the trace main data. The config indexes this column, and the list
        /// queryer looks records up by this id.
        /// </summary>
        [Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.TraceMainDataId);
        /// <summary>
        /// Cast to non-nullable double, unlike the double? casts used for optional links such as
        /// Process, Inspector, Resource and Auditor.
        /// </summary>
        public double TraceMainDataId {
            get { return (double)GetRefId(TraceMainDataIdProperty); } 
            set { SetRefId(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// Bound to TraceMainDataIdProperty, so the entity and the id describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.TraceMainData,TraceMainDataIdProperty);
        public TraceMainData TraceMainData {
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("文件编号")]
        public static readonly Property<string> DocumentNoProperty = P<DataTraceFinInspBill>.Register(e => e.DocumentNo);
        public string DocumentNo {
            get { return GetProperty(DocumentNoProperty); }
            set { SetProperty(DocumentNoProperty, value); }
        }
        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<DataTraceFinInspBill>.Register(e => e.No);
        /// <summary>
        /// Inspection bill number kept as text beside the FinInspBill reference below, so it can be
        /// read without loading that bill.
        /// </summary>
        public string No {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        ///<summary>
        ///成品检验单 
        ///</summary>
        [Label("成品检验单")]
        public static readonly IRefIdProperty FinInspBillIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.FinInspBillId);
        /// <summary>
        /// Required link to the source finished-product inspection bill; the id is non-nullable.
        /// </summary>
        public double FinInspBillId {
            get { return (double)GetRefId(FinInspBillIdProperty); } 
            set { SetRefId(FinInspBillIdProperty, value); }
        }

        public static readonly RefEntityProperty<FinInspBill> FinInspBillProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.FinInspBill,FinInspBillIdProperty);
        public FinInspBill FinInspBill {
            get { return GetRefEntity(FinInspBillProperty); }
            set { SetRefEntity(FinInspBillProperty, value); }
        }

        ///<summary>
        ///工序 
        ///</summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt; like the required links, but exposed as
        /// double? so a record may have no process.
        /// </summary>
        public double? ProcessId {
            get { return (double?)GetRefId(ProcessIdProperty); } 
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.Process,ProcessIdProperty);
        public Process Process {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        ///<summary>
        ///检验数量 
        ///</summary>
        [Label("检验数量")]
        public static readonly Property<decimal?> QtyProperty = P<DataTraceFinInspBill>.Register(e => e.Qty);
        /// <summary>
        /// Inspected quantity is nullable, while SampleQty further down is a non-nullable decimal.
        /// </summary>
        public decimal? Qty {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        ///<summary>
        ///检验结果 
        ///</summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<DataTraceFinInspBill>.Register(e => e.InspectionResult);
        public CYVIVO.Common.InspectionResult? InspectionResult {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        ///<summary>
        ///检验时间 
        ///</summary>
        [Label("检验时间")]
        public static readonly Property<DateTime> InspectDateProperty = P<DataTraceFinInspBill>.Register(e => e.InspectDate);
        /// <summary>
        /// Non-nullable DateTime, so it always holds a value, even when never assigned.
        /// </summary>
        public DateTime InspectDate {
            get { return GetProperty(InspectDateProperty); }
            set { SetProperty(InspectDateProperty, value); }
        }

        ///<summary>
        ///检验员 
        ///</summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.InspectorId);
        /// <summary>
        /// Optional inspector; the nullable id lets the Employee reference below be empty.
        /// </summary>
        public double? InspectorId {
            get { return (double?)GetRefId(InspectorIdProperty); } 
            set { SetRefId(InspectorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> InspectorProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.Inspector,InspectorIdProperty);
        public Employee Inspector {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        ///<summary>
        ///生产部门 
        ///</summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty ResourceIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// Optional production resource; ResourceName below carries its own text value under the
        /// same label.
        /// </summary>
        public double? ResourceId {
            get { return (double?)GetRefId(ResourceIdProperty); } 
            set { SetRefId(ResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.Resource,ResourceIdProperty);
        public WipResource Resource {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        ///<summary>
        ///生产部门 
        ///</summary>
        [Label("生产部门")]
        public static readonly Property<string> ResourceNameProperty = P<DataTraceFinInspBill>.Register(e => e.ResourceName);
        /// <summary>
        /// Department name stored as plain text next to the Resource reference; reading it does not
        /// go through Resource.
        /// </summary>
        public string ResourceName {
            get { return GetProperty(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }

        ///<summary>
        ///物料 
        ///</summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Required item link; the code, name and model fields that follow are separate string
        /// properties, not values read from Item.
        /// </summary>
        public double ItemId {
            get { return (double)GetRefId(ItemIdProperty); } 
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.Item,ItemIdProperty);
        public Item Item {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        ///<summary>
        ///产品编码 
        ///</summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTraceFinInspBill>.Register(e => e.ItemCode);
        public string ItemCode {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        ///<summary>
        ///产品名称 
        ///</summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceFinInspBill>.Register(e => e.ItemName);
        public string ItemName {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        ///<summary>
        ///产品型号 
        ///</summary>
        [Label("产品型号")]
        public static readonly Property<string> ItemModelProperty = P<DataTraceFinInspBill>.Register(e => e.ItemModel);
        public string ItemModel {
            get { return GetProperty(ItemModelProperty); }
            set { SetProperty(ItemModelProperty, value); }
        }

        ///<summary>
        ///产品机型编码 
        ///</summary>
        [Label("产品机型编码")]
        public static readonly Property<string> ProductModelCodeProperty = P<DataTraceFinInspBill>.Register(e => e.ProductModelCode);
        /// <summary>
        /// Product model code and name are stored as text only; this entity has no reference
        /// property for a product model.
        /// </summary>
        public string ProductModelCode {
            get { return GetProperty(ProductModelCodeProperty); }
            set { SetProperty(ProductModelCodeProperty, value); }
        }

        ///<summary>
        ///产品机型名称 
        ///</summary>
        [Label("产品机型名称")]
        public static readonly Property<string> ProductModelNameProperty = P<DataTraceFinInspBill>.Register(e => e.ProductModelName);
        public string ProductModelName {
            get { return GetProperty(ProductModelNameProperty); }
            set { SetProperty(ProductModelNameProperty, value); }
        }

        ///<summary>
        ///生产订单号 
        ///</summary>
        [Label("生产订单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<DataTraceFinInspBill>.Register(e => e.ErpWorkOrderNo);
        /// <summary>
        /// Work order number and line number are both strings, so a line number such as "10" is
        /// kept as text, not as a number.
        /// </summary>
        public string ErpWorkOrderNo {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        ///<summary>
        ///生产订单行号 
        ///</summary>
        [Label("生产订单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<DataTraceFinInspBill>.Register(e => e.ErpWorkOrderLineNo);
        public string ErpWorkOrderLineNo {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
            set { SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        ///<summary>
        ///生产数量 
        ///</summary>
        [Label("生产数量")]
        public static readonly Property<decimal?> PlanQtyProperty = P<DataTraceFinInspBill>.Register(e => e.PlanQty);
        /// <summary>
        /// Planned production quantity, nullable like Qty.
        /// </summary>
        public decimal? PlanQty {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        ///<summary>
        ///审核状态 
        ///</summary>
        [Label("审核状态")]
        public static readonly Property<DataTraceAuditState> DataTraceAuditStateProperty = P<DataTraceFinInspBill>.Register(e => e.DataTraceAuditState);
        /// <summary>
        /// Non-nullable audit state registered on this entity, alongside the members inherited from
        /// DataTraceAuditBase.
        /// </summary>
        public DataTraceAuditState DataTraceAuditState {
            get { return GetProperty(DataTraceAuditStateProperty); }
            set { SetProperty(DataTraceAuditStateProperty, value); }
        }
        /// <summary>
        /// 检验标准名称
        /// </summary>
        [Label("检验标准名称")]
        public static readonly Property<string> InspectionStandardNameProperty = P<DataTraceFinInspBill>.Register(e => e.InspectionStandardName);
        public string InspectionStandardName {
            get { return GetProperty(InspectionStandardNameProperty); }
            set { SetProperty(InspectionStandardNameProperty, value); }
        }

        ///<summary>
        ///样本数 
        ///</summary>
        [Label("样本数")]
        public static readonly Property<decimal> SampleQtyProperty = P<DataTraceFinInspBill>.Register(e => e.SampleQty);
        /// <summary>
        /// Non-nullable sample count, unlike the nullable Qty and PlanQty.
        /// </summary>
        public decimal SampleQty {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }

        ///<summary>
        ///英文版本 
        ///</summary>
        [Label("英文版本")]
        public static readonly Property<string> EngVersionProperty = P<DataTraceFinInspBill>.Register(e => e.EngVersion);
        public string EngVersion {
            get { return GetProperty(EngVersionProperty); }
            set { SetProperty(EngVersionProperty, value); }
        }
        ///<summary>
        ///审核人 
        ///</summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditorIdProperty = P<DataTraceFinInspBill>.RegisterRefId<double>(e => e.AuditorId);
        /// <summary>
        /// Optional auditor, paired with the Employee reference below in the same way as Inspector.
        /// </summary>
        public double? AuditorId {
            get { return (double?)GetRefId(AuditorIdProperty); } 
            set { SetRefId(AuditorIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> AuditorProperty = P<DataTraceFinInspBill>.RegisterRef(e => e.Auditor,AuditorIdProperty);
        public Employee Auditor {
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }


        /// <summary>
        /// Detail lines of inspected items, one DataTraceFinInspBillDtl per entry.
        /// </summary>
        [Label("子表记录检验项目集合")]
        public static readonly ListProperty<EntityList<DataTraceFinInspBillDtl>> DetailListProperty = P<DataTraceFinInspBill>.RegisterList(e => e.DetailList);
        /// <summary>
        /// Read-only: the list comes from GetLazyList, so callers change details by editing the
        /// returned list, not by assigning a new one.
        /// </summary>
        public EntityList<DataTraceFinInspBillDtl> DetailList {
            get { return GetLazyList(DetailListProperty); }
        }
    }
    
    /// <summary>
    /// Persistence metadata for DataTraceFinInspBill.
    /// </summary>
    internal class DataTraceFinInspBillConfig : EntityConfig<DataTraceFinInspBill>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of the entity is mapped to a column of DTRC_FIN_BILL.
            Meta.MapTable("DTRC_FIN_BILL")
                .MapAllProperties();
            // Indexes the trace main data id column, the key that GetDataTraceFinInspBill receives
            // from the list queryer.
            Meta.Property(DataTraceFinInspBill.TraceMainDataIdProperty).ColumnMeta.HasIndex();

            Meta.EnableInvOrg();
        }
}
    
    /// <summary>
    /// Exposes the record as a workflow activity in the trace category with a list icon;
    /// ActivityList attaches the queryer defined below to fill its list.
    /// </summary>
    [CyvivoWorkFlowActivity(DisplayName = "成品检验记录", Description = "成品检验记录", Category = "追溯", IconType = ActivityIconType.List)]
    [ActivityList(typeof(DataTraceFinInspBillActivityListQueryer))]
    public class DataTraceFinInspBillActivity : DataTracePushActivity
    {
        /// <summary>
        /// List view is on by default; Order -1 places these inputs ahead of inputs with higher
        /// order values.
        /// </summary>
        [ActivityInput(Order = -1, UIHint = "checkbox", Label = "列表视图", DefaultValue = true)]
        public override bool isListView { get; set; } = true;

        /// <summary>
        /// Full type name of the entity, such as
        /// CYVIVO.DataTrace.Business.DataTraceFinInspBills.DataTraceFinInspBill, tells the base
        /// activity which entity it handles.
        /// </summary>
        [ActivityInput(Order = -1, Label = "实体类型")]
        public override string entityTypeName { get; set; } = typeof(DataTraceFinInspBill).FullName;
        
        /// <summary>
        /// Qualified name produced by GetQualifiedName for the entity type; virtual so subclasses
        /// can override it.
        /// </summary>
        [ActivityInput(Order = -1, Label = "工程名")]
        public virtual string assemblyName { get; set; } = typeof(DataTraceFinInspBill).GetQualifiedName();


        /// <summary>
        /// Three outcomes: false when the workflow variable has no trace main data id; a
        /// ValidationException when the trace context yields no work order id; otherwise the answer
        /// of DataTraceFinInspBillController.IsSyncFinished for that work order.
        /// </summary>
        protected override bool IsDataSyncFinished(Elsa.Services.Models.ActivityExecutionContext context)
        {
            // Reads DataTraceVariable from the execution context; its TraceMainDataId is nullable
            // and checked next.
            var dtv = context.GetCyvivoVariable<DataTraceVariable>();
            var traceMainDataId = dtv.TraceMainDataId;
            if (traceMainDataId == null) return false;

            var traceMainDataController = AppRuntime.Service.Resolve<TraceMainDataController>(); 
            // Only the out value is used afterwards: both a missing "WorkOrderId" key and a key
            // holding null leave value null and lead to the exception below.
            var workOrderId = traceMainDataController.GetTraceMainDataContext(traceMainDataId.Value).TryGetValue("WorkOrderId", out object value);
            if (value == null)
            {
                throw new ValidationException("获取工单ID失败".L10N());
            }
            var workOrderIdOrId = Convert.ToDouble(value);
            var controller = AppRuntime.Service.Resolve<DataTraceFinInspBillController>();

            return controller.IsSyncFinished(workOrderIdOrId);
        }
    }

    /// <summary>
    /// Supplies the records shown in the activity's list view, using the workflow variables
    /// serialized as JSON.
    /// </summary>
    public class DataTraceFinInspBillActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            // Deserializes the variables; the null-conditional check below covers both a null
            // result and a missing trace main data id.
            var dtv = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // Returns an empty typed list instead of querying when there is no id.
            if (dtv?.TraceMainDataId == null) return new EntityList<DataTraceFinInspBill>();
            var controller = AppRuntime.Service.Resolve<DataTraceFinInspBillController>();
            // Records tied to that trace main data id; the config indexes this column for such
            // lookups.
            return controller.GetDataTraceFinInspBill(dtv.TraceMainDataId.Value);
        }
    }

}
