/*
 * Keeps a traceability copy of a nonconforming-product disposition bill and its registration
 * records, tied to one trace main data record. A sync message enters through
 * DataTraceFailProcessBillSyncHandler, which finds the running trace main data for the message's
 * work order. It then calls the controller's SynDataTrace, which creates or extends the trace bill
 * in a transaction, marks the trace detail finished and notifies the configured employees.
 * Afterwards the handler queues a workflow message for the flow instance. The workflow activity,
 * the entity provider and the printable read the same saved bill back through the trace main data
 * id.
 */
using CYVIVO.Core.FeiShu;
using System;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Items;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.DataSync.DataSyncPush;
using System.ComponentModel;
using System.Text;
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages.DataTrace.PushMsg.FailProcessBill;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Attributes;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.EventMessages.DataTrace;
using CYVIVO.Core.Common;
using System.Transactions;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;

namespace CYVIVO.DataTrace.Business.DataTraceFailProcessBills
{
	#region Entity
	/// <summary>
	/// 追溯-不合格处置单
	/// </summary>	
	[Serializable]
	[RootEntity]
	[CYVIVO.Common.Prints.BillPrintable(typeof(DataTraceFailProcessBillPrintable))]
	[Label("追溯-不合格处置单")]
	public class DataTraceFailProcessBill : DataTraceAuditBase
	{
		#region Reference
		/// <summary>
		/// 追溯主数据
		/// </summary>
		[Label("追溯主数据")]
		public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceFailProcessBill>.RegisterRefId<double>(e => e.TraceMainDataId, ReferenceType.Normal);
		/// <summary>
		/// The id of the trace main data record that owns this bill; the controller and the entity
		/// provider look bills up by this value.
		/// </summary>
		public double TraceMainDataId { get { return (double)GetRefId(TraceMainDataIdProperty); } set { SetRefId(TraceMainDataIdProperty, value); } }
		public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceFailProcessBill>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
		public TraceMainData TraceMainData { get { return GetRefEntity(TraceMainDataProperty); } set { SetRefEntity(TraceMainDataProperty, value); } }
		/// <summary>
		/// 文件编号
		/// </summary>
		[Label("文件编号")]
		public static readonly Property<string> DocumentNoProperty = P<DataTraceFailProcessBill>.Register(e => e.DocumentNo);
		public string DocumentNo { get { return GetProperty(DocumentNoProperty); } set { SetProperty(DocumentNoProperty, value); } }
		/// <summary>
		/// 不合格处置单
		/// </summary>
		[Label("不合格处置单")]
		public static readonly IRefIdProperty FailProcessBillIdProperty = P<DataTraceFailProcessBill>.RegisterRefId<double>(e => e.FailProcessBillId, ReferenceType.Normal);
		/// <summary>
		/// The id of the source disposition bill; together with TraceMainDataId it decides whether
		/// a sync updates an existing trace bill or creates a new one.
		/// </summary>
		public double FailProcessBillId { get { return (double)GetRefId(FailProcessBillIdProperty); } set { SetRefId(FailProcessBillIdProperty, value); } }
		public static readonly RefEntityProperty<FailProcessBill> FailProcessBillProperty = P<DataTraceFailProcessBill>.RegisterRef(e => e.FailProcessBill, FailProcessBillIdProperty);
		public FailProcessBill FailProcessBill { get { return GetRefEntity(FailProcessBillProperty); } set { SetRefEntity(FailProcessBillProperty, value); } }
		/// <summary>
		/// 单号
		/// </summary>		
		[Label("单号")]
		public static readonly Property<string> NoProperty = P<DataTraceFailProcessBill>.Register(e => e.No);
		public string No { get { return GetProperty(NoProperty); } set { SetProperty(NoProperty, value); } }
		/// <summary>
		/// 产品编码
		/// </summary>	
		[CYVIVO.ObjectModel.Label("产品编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<DataTraceFailProcessBill>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
		public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }

		public static readonly RefEntityProperty<Item> ItemProperty = P<DataTraceFailProcessBill>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }


		/// <summary>
		/// 工单号
		/// </summary>	
		[CYVIVO.ObjectModel.Label("工单号")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<DataTraceFailProcessBill>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
		public double WorkOrderId { get { return (double)GetRefId(WorkOrderIdProperty); } set { SetRefId(WorkOrderIdProperty, value); } }

		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DataTraceFailProcessBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
		public WorkOrder WorkOrder { get { return GetRefEntity(WorkOrderProperty); } set { SetRefEntity(WorkOrderProperty, value); } }


		#endregion
		/// <summary>
		/// 处理单状态
		/// </summary>	
		[Label("处理单状态")]
		public static readonly Property<ProcessBillState> ProcessBillStateProperty = P<DataTraceFailProcessBill>.Register(e => e.ProcessBillState);
		/// <summary>
		/// Copied from the source bill only when the trace bill is created; later syncs add records
		/// but leave this and the other header fields unchanged.
		/// </summary>
		public ProcessBillState ProcessBillState { get { return GetProperty(ProcessBillStateProperty); } set { SetProperty(ProcessBillStateProperty, value); } }



		/// <summary>
		/// 生产订单
		/// </summary>		
		[Label("生产订单")]
		public static readonly Property<string> ErpOrderNoProperty = P<DataTraceFailProcessBill>.Register(e => e.ErpOrderNo);
		public string ErpOrderNo { get { return GetProperty(ErpOrderNoProperty); } set { SetProperty(ErpOrderNoProperty, value); } }
		/// <summary>
		/// 行号
		/// </summary>		
		[Label("行号")]
		public static readonly Property<string> ErpOrderNumberProperty = P<DataTraceFailProcessBill>.Register(e => e.ErpOrderNumber);
		public string ErpOrderNumber { get { return GetProperty(ErpOrderNumberProperty); } set { SetProperty(ErpOrderNumberProperty, value); } }
		/// <summary>
		/// 生产部门
		/// </summary>		
		[Label("生产部门")]
		public static readonly Property<string> ProductDepartmentProperty = P<DataTraceFailProcessBill>.Register(e => e.ProductDepartment);
		public string ProductDepartment { get { return GetProperty(ProductDepartmentProperty); } set { SetProperty(ProductDepartmentProperty, value); } }
		/// <summary>
		/// 产品名称
		/// </summary>		
		[Label("产品名称")]
		public static readonly Property<string> ItemNameProperty = P<DataTraceFailProcessBill>.Register(e => e.ItemName);
		public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }
		/// <summary>
		/// 产品型号
		/// </summary>		
		[Label("产品型号")]
		public static readonly Property<string> ItemModelNameProperty = P<DataTraceFailProcessBill>.Register(e => e.ItemModelName);
		public string ItemModelName { get { return GetProperty(ItemModelNameProperty); } set { SetProperty(ItemModelNameProperty, value); } }
		/// <summary>
		/// 规格型号
		/// </summary>		
		[Label("规格型号")]
		public static readonly Property<string> SpecificationModelProperty = P<DataTraceFailProcessBill>.Register(e => e.SpecificationModel);
		public string SpecificationModel { get { return GetProperty(SpecificationModelProperty); } set { SetProperty(SpecificationModelProperty, value); } }
		/// <summary>
		/// 产品机型编码
		/// </summary>		
		[Label("产品机型编码")]
		public static readonly Property<string> ProductModelCodeProperty = P<DataTraceFailProcessBill>.Register(e => e.ProductModelCode);
		public string ProductModelCode { get { return GetProperty(ProductModelCodeProperty); } set { SetProperty(ProductModelCodeProperty, value); } }
		/// <summary>
		/// 产品机型名称
		/// </summary>		
		[Label("产品机型名称")]
		public static readonly Property<string> ProductModelNameProperty = P<DataTraceFailProcessBill>.Register(e => e.ProductModelName);
		public string ProductModelName { get { return GetProperty(ProductModelNameProperty); } set { SetProperty(ProductModelNameProperty, value); } }
		#region ExtendedProperty
		#region ElecFailProcessRecord
		/// <summary>
		/// 记录
		/// </summary>
		[Label("记录")]
		public static readonly ListProperty<EntityList<DataTraceFailProcessRecord>> RecordListProperty = P<DataTraceFailProcessBill>.RegisterList(e => e.RecordList);
		/// <summary>
		/// Lazily loaded child records; UpdateDataTraceFailProcessBill adds one entry per synced
		/// source record and saves them with the bill.
		/// </summary>
		public EntityList<DataTraceFailProcessRecord> RecordList { get { return GetLazyList(RecordListProperty); } }
		#endregion

		#endregion
	}
	#endregion

	#region TaskEntity
	internal class FailProcessBillConfig : EntityConfig<DataTraceFailProcessBill>
	{
		protected override void ConfigMeta()
		{
			// Maps every registered property to columns of the mapped table.
			this.Meta.MapTable("DTRC_FAIL_PRO_BILL").MapAllProperties();
			// Indexes TraceMainDataId, which every lookup in this file filters on.
			Meta.Property(DataTraceFailProcessBill.TraceMainDataIdProperty).ColumnMeta.HasIndex();
			Meta.EnablePhantoms();
		}
	}

	[CyvivoWorkFlowActivity(Category = "追溯", Description = "不合格处置单", DisplayName = "不合格处置单", IconType = ActivityIconType.ActivityTask)]
	public class DataTraceFailProcessBillActivity : DataTracePushActivity
	{
		/// <summary>
		/// 设置实体类型名称
		/// </summary>
		[ActivityInput(Label = "实体类型", Order = -1)]
		public override string entityTypeName { get; set; } = typeof(DataTraceFailProcessBill).FullName;
		/// <summary>
		/// 设置工程名字
		/// </summary>			
		[ActivityInput(Label = "工程名", Order = -1)]
		public virtual string assemblyName { get; set; } = typeof(DataTraceFailProcessBill).GetQualifiedName();

		/// <summary>
		/// Treats the step as finished only when the pre-material order sync reports completion for
		/// this work order and trace main data.
		/// </summary>
		protected override bool IsDataSyncFinished(ActivityExecutionContext context)
		{
			double? traceMainDataId = context.GetCyvivoVariable<DataTraceVariable>().TraceMainDataId;
			// A workflow without a trace main data id is never finished, so the activity keeps
			// waiting instead of throwing.
			if (!traceMainDataId.HasValue)
			{
				return false;
			}

			// The context dictionary must carry a "WorkOrderId" entry; when it is missing or null
			// a validation error stops the activity.
			Dictionary<string, object> d = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext(traceMainDataId.Value);
			d.TryGetValue("WorkOrderId", out object woId);
			if (woId == null) throw new Domain.Validation.ValidationException("获取工单ID失败".L10N());

			double workOrderId = Convert.ToDouble(woId);

			return AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>().IsSyncFinished(workOrderId, traceMainDataId.Value);
		}
	}
	#endregion

	public class DataTraceFailProcessBillController : DomainController
	{
		/// <summary>
		/// Runs the whole sync for one message: it loads the listed source records, writes the
		/// trace bill and marks the trace detail finished in one transaction, then notifies staff.
		/// </summary>
		public virtual void SynDataTrace(FailProcessBillMsg msg, TraceMainData mainData)
		{
			// An empty or null detail list ends the call before any query, transaction or
			// notification takes place.
			if (msg.DetailIdList == null || msg.DetailIdList.Count() <= 0)
			{
				return;
			}
			//不合格登记记录
			EntityList<FailProcessRecord> records = Query<FailProcessRecord>().Where(p => msg.DetailIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
			//追溯明细
			var dataTrace = Query<DataTraceFailProcessBill>().Where(p => p.TraceMainDataId == mainData.Id && msg.BillId == p.FailProcessBillId).FirstOrDefault();
			// The save and the detail status update share this transaction, so a failure in either
			// one leaves neither committed.
			using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
			{

				// When a trace bill for the same main data and source bill already exists, the new
				// records are added to it and no second bill is made.
				if (dataTrace != null)
				{
					UpdateDataTraceFailProcessBill(records, dataTrace);
				}
				else
				{
					// 创建 DataTraceFailProcessBill 对象并保存到数据库
					CreateDataTraceFailProcessBill(msg.BillId, records, mainData);
				}

				//更新状态

				AppRuntime.Service.Resolve<CYVIVO.DataTrace.TraceMainDtls.TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg { TraceMainDataId = mainData.Id, EntityType = typeof(DataTraceFailProcessBill).FullName, IsFinish = true });
				//提交事务
				tran.Complete();
			}
			// The configured FailProcess value is a comma-separated list of employee numbers; for
			// example "E01,E02" becomes two recipients.
			List<string> empNos = CYVIVO.Common.Configs.ConfigService.GetConfig<OrganizationConfigValue>(new OrganizationConfig()).FailProcess.Split(',').ToList();

			// This runs after the transaction has committed, so the notification is sent only
			// after the data is saved.
			WorkOrder wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);

			//发送消息
			string messageInfo = "工单：{0}，有不合格处置记录生成，请前往做不合格审核及处置".L10nFormat(wo.No);

			// The last argument gives "DataTraceFailProcessBillController.SynDataTrace" as the
			// name of the sender method.
			AppRuntime.Service.Resolve<IErpUpload>().FeiShuBatchSendMsgByOrg(empNos, messageInfo, nameof(DataTraceFailProcessBillController) + "." + nameof(SynDataTrace));
		}

		/// <summary>
		/// 创建 DataTraceFailProcessBill 对象并保存到数据库。
		/// </summary>
		private DataTraceFailProcessBill CreateDataTraceFailProcessBill(double billId, EntityList<FailProcessRecord> records, TraceMainData mainData)
		{
			// Loads the source bill with its view properties, since the header fields below are
			// copied from it.
			FailProcessBill entity = RF.GetById<FailProcessBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
			if (entity == null)
			{
				// When the source bill is missing, an empty unsaved instance is returned and
				// nothing is written for this bill.
				return new DataTraceFailProcessBill();
			}
			// The document number comes from a catalog lookup and falls back to an empty string
			// when no catalog entry exists.
			DataTraceFailProcessBill dataTrace = new DataTraceFailProcessBill
			{
				TraceMainDataId = mainData.Id,
				DocumentNo = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "不合格品处置单")?.Name ?? "",
				FailProcessBillId = billId,
				No = entity.No,
				ItemId = entity.ItemId,
				WorkOrderId = entity.WorkOrderId,
				ProcessBillState = entity.ProcessBillState,

				ErpOrderNo = entity.ErpOrderNo,
				ErpOrderNumber = entity.ErpOrderNumber,
				ProductDepartment = entity.ProductDepartment,
				ItemName = entity.ItemName,
				ItemModelName = entity.ItemModelName,
				SpecificationModel = entity.SpecificationModel,
				ProductModelCode = entity.ItemModelCode,
				ProductModelName = entity.ItemModelName,
				AuditState = DataTraceAuditState.Submitted,


			};
			// The id must exist before the records are built, because each child record takes
			// dataTrace.Id as its BillId.
			dataTrace.GenerateId();
			UpdateDataTraceFailProcessBill(records, dataTrace);
			return dataTrace;
		}

		/// <summary>
		/// Builds one trace record per source record, copying its quantities, audit fields and
		/// people, adds them to the bill, and saves the whole aggregate. It is shared by the create
		/// and update paths.
		/// </summary>
		private DataTraceFailProcessBill UpdateDataTraceFailProcessBill(EntityList<FailProcessRecord> records, DataTraceFailProcessBill dataTrace)
		{
			// Existing records in RecordList are not matched or replaced; each call adds new
			// entries, so three source records add three trace records.
			foreach (FailProcessRecord record in records)
			{
				var traceRecord = new DataTraceFailProcessRecord
				{
					BillId = dataTrace.Id,
					Date = record.Date,
					FailQty = record.FailQty,
					Description = record.Description,
					ScrapQty = record.ScrapQty,
					RepairQty = record.RepairQty,
					QualityMgAuditDate = record.QualityMgAuditDate,
					FailReason = record.FailReason,
					FailQtyProcess = record.FailQtyProcess,
					IsCreateSupplierCorrect = record.IsCreateSupplierCorrect,
					PosibilityLevel = record.PosibilityLevel,
					SeriousLevel = record.SeriousLevel,
					IsAcceptRisk = record.IsAcceptRisk,
					CorrectionNo = record.CorrectionNo,
					QualityMgHandleAuditDate = record.QualityMgHandleAuditDate,
					ItemId = record.ItemId,
					SumbitorId = record.SumbitorId,
					QualityMgId = record.QualityMgId,
					QualityProcessMgId = record.QualityProcessMgId,
					AuditResult = record.AuditResult,
					ProcessAuditState = record.ProcessAuditState,
					ProcessState = record.ProcessState,
					FailRate = record.FailRate,
					ItemLabelId = record.ItemLabelId,
					ProductBatch = record.ProductBatch,
					ItemName = record.ItemName,
				};
				dataTrace.RecordList.Add(traceRecord);
			}
			// Saves the bill together with its record list in one call, inside the transaction
			// that SynDataTrace opened.
			RepositoryFactory.Save(dataTrace);
			return dataTrace;
		}

		/// <summary>
		/// 获取不合格处置单明细
		/// </summary>
		public virtual DataTraceFailProcessBill GetDataTraceFailProcessBill(double traceMainDataId)
		{
			// Filters by trace main data only, so when one main data has bills from several source
			// bills, only the first match is returned.
			return Query<DataTraceFailProcessBill>().Where(p => p.TraceMainDataId == traceMainDataId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
		}
	}
	/// <summary>
	/// 追溯-不合格处置单实体聚合服务
	/// </summary>
	public class DataTraceFailProcessBillEntityProvider : WorkFlow.Base.Common.IActivityEntityProvider<DataTraceFailProcessBill>
	{
		/// <summary>
		/// Gives the workflow the bill for the trace main data id found in the variables JSON.
		/// </summary>
		public Domain.Entity GetActivityEntity(GetActivityEntityInput input)
		{
			var traceVar = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
			// Missing variables or a missing id give an empty entity rather than null, so callers
			// always receive an object.
			if (traceVar == null || !traceVar.TraceMainDataId.HasValue)
			{
				return new DataTraceFailProcessBill();
			}
			DataTraceFailProcessBill entity = AppRuntime.Service.Resolve<DataTraceFailProcessBillController>().GetDataTraceFailProcessBill(traceVar.TraceMainDataId.Value);
			if (entity == null)
			{
				return new DataTraceFailProcessBill();
			}
			return entity;
		}
	}


	/// <summary>
	/// 追溯-不合格处置单打印
	/// </summary>
	[DisplayName("追溯-不合格处置单打印")]
	public class DataTraceFailProcessBillPrintable : BillPrintable<DataTraceFailProcessBill>
	{
		/// <summary>
		/// Adds two signature column names for record rows; ConverterData appends their values in
		/// the same order.
		/// </summary>
		public override IEnumerable<string> GetPropertys(Type type = null)
		{
			List<string> properties = base.GetPropertys(type).ToList();
			// Only the record type gets these extra columns; the bill header keeps the base
			// property list.
			if (type == typeof(DataTraceFailProcessRecord))
			{
				properties.Add("操作员签名");
				properties.Add("检验员签名");
			}
			return properties;
		}

		public override string ConverterData(object data)
		{
			//不合格登记记录图片处理
			StringBuilder sb = new StringBuilder(base.ConverterData(data));
			// For each record row, the submitter's signature image and then the process quality
			// manager's signature image are appended, each followed by Separator, in the order
			// that GetPropertys listed the columns.
			if (data is DataTraceFailProcessRecord dta)
			{
				var op = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dta.SumbitorId);
				sb.Append(op + Separator);
				var qa = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetSingPhotoByEmployeeId(dta.QualityProcessMgId);
				sb.Append(qa + Separator);
			}
			return sb.ToString();
		}
	}
	#region 工站数据同步
	/// <summary>
	/// 追溯不合格处置单业务处理器
	/// </summary>
	public class DataTraceFailProcessBillSyncHandler : DataSyncPushHandler<FailProcessBillMsg>
	{
		/// <summary>
		/// Entry point for a fail-process sync message; it requires a running trace flow for the
		/// message's work order.
		/// </summary>
		public override void ExecuteSync(FailProcessBillMsg msg)
		{
			double workOrderId = msg.WorkOrderId;

			// Only trace main data with a running workflow is returned for the work order; a null
			// result means no flow is running for it.
			TraceMainData mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
			if (mainData == null) throw new Domain.Validation.ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
			// A flow instance id is required because the queue message at the end is addressed to
			// that instance.
			if (!mainData.FlowInstanceId.HasValue) throw new Domain.Validation.ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(workOrderId));
			DataTraceFailProcessBillController controller = AppRuntime.Service.Resolve<DataTraceFailProcessBillController>();
			controller.SynDataTrace(msg, mainData);
			// Sent after SynDataTrace returns, so the workflow is signalled only after the data
			// has been saved and the detail marked finished.
			AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceFailProcessBill).FullName, mainData.Id);
		}
	}
	#endregion
}
