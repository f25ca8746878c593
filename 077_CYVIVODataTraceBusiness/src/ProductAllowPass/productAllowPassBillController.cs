/*
 * Manages product release bills, each tied to a trace main data record and a work order. It
 * creates one bill per pair, with detail rows drawn from the traced workflow's activity data. It
 * records policy and quality approvals and advances the pending Elsa workflow once approved
 * quantities cover the planned quantity. SavePolicyPass, SaveQualityPass and BatchAllowPassBill
 * each first stamp UpdateDate on the affected bills inside a transaction, then read the stored
 * state, write auditor fields, and only after that trigger the workflow. AutoPassAllowPassBill
 * feeds BatchAllowPassBill, and workflow triggering and detail sync after a batch run through
 * AsyncTriggerWorkFlowPass.
 */
using CYVIVO.DataTrace.Configs;
using FlowTaskConfig = CYVIVO.DataTrace.Configs.FlowTaskConfig;
using CYVIVO.DataSync;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.DataTraceAgeingRecords;
using CYVIVO.DataTrace.Business.DataTraceFinAsns;
using CYVIVO.DataTrace.Business.DataTraceLabelRetentions;
using CYVIVO.DataTrace.Business.DataTracePackageRetentions;
using CYVIVO.DataTrace.Business.DataTraceRetAsns;
using CYVIVO.DataTrace.Business.ProductAllowPass.Models;
using CYVIVO.DataTrace.Business.ProductFlowCards;
using CYVIVO.DataTrace.Business.ProductFlowCards.Enums;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.ERPInterface.Common;
using CYVIVO.EventMessages.WorkFlows;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.WorkFlowInstances;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using CYVIVO.Resources.Employees;
using Elsa;
using Elsa.Persistence;
using Elsa.Models;
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Threading;
using CYVIVO.WorkFlow;

namespace CYVIVO.DataTrace.Business.ProductAllowPass
{
  /// <summary>
  /// Dependencies come from two sources: the injected service provider supplies the Elsa instance
  /// store and registry, and AppRuntime.Service supplies the other controllers, including a
  /// resolved instance of this controller that the approval methods call back into.
  /// </summary>
  public class ProductAllowPassBillController : DomainController, IProductAllowPass
  {
    private readonly IServiceProvider _serviceProvider;

    public ProductAllowPassBillController(IServiceProvider serviceProvider)
    {
      _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Creation is idempotent per (trace main data, work order) pair: a second call for the same
    /// pair returns without writing anything.
    /// </summary>
    public virtual void TryCreateProductAllowPassBill(double woId, double traceMainDataId)
    {
      //单据已经存在，跳过创建
      if (IsExistProductAllowPassBill(traceMainDataId, woId))
      {
        return;
      }

      //校验追溯主数据是否存在
      var mainData = RF.GetById<TraceMainData>(traceMainDataId);
      if (mainData == null)
      {
        // A missing trace main data record stops creation before any work order lookup or workflow
        // read takes place.
        throw new ValidationException("追溯主数据不存在".L10N());
      }

      var dataTraceBusinessController = AppRuntime.Service.Resolve<DataTraceBusinessController>();

      //获取成品生产二维码工单
      var wo = dataTraceBusinessController.GetWorkOrderByIdIgnoreFilter(woId);

      //创建成品放行单
      var bill = new ProductAllowPassBill
      {
        TraceMainDataId = traceMainDataId,
        WorkOrderId = woId,
        DocumentNo = AppRuntime.Service.Resolve<CYVIVO.Common.Catalogs.CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT","成品放行记录表")?.Name??"", //申请单代码
        ProductName = wo.ProductName, //品名
        ProductCode = wo.ProductCode, //料号
        ProductModelCode = wo.ProductModelCode, //型号
        ProductModelName = wo.ProductModelName, //型号名称
        ProductSpecificationModel = wo.Product.SpecificationModel, //规格型号
        ProdOrderNo = wo.ErpWorkOrderNo, //生产订单号
        ProOrderLineNo = wo.ErpWorkOrderLineNo, //生产订单行号
        Qty = wo.State == CYVIVO.Core.WorkOrders.WorkOrderState.Finished ? wo.FinishQty : wo.PlanQty, //放行数量
      };
      // The id is generated before details are built, because every detail row stores bill.Id as
      // its ProductAllowPassBillId.
      bill.GenerateId();

      //获取追溯写入过的流程数据，组合了流程明细
      var workflowTraceReocrds = GetWorkflowTraceReocrds(bill, mainData);

      // The bill and its details are saved in one transaction, so a failure while saving details
      // leaves no bill without its detail rows.
      using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
      {
        RF.Save(bill);

        //工序写入过结果，创建单据明细
        if (workflowTraceReocrds.IsNotEmpty())
        {
          RF.Save(workflowTraceReocrds);
        }

        tran.Complete();
      }
    }

    /// <summary>
    /// Builds one detail per workflow activity whose stored data is flagged isDataTrace and names
    /// an entity type other than the release bill itself, so the bill lists the traced steps that
    /// came before it.
    /// </summary>
    private EntityList<ProductAllowPassBillDetail> GetWorkflowTraceReocrds(ProductAllowPassBill bill, TraceMainData mainData)
    {
      var workflowTraceReocrds = new EntityList<ProductAllowPassBillDetail>();

      //获取流程实例
      var flowInstance = RF.GetById<CYVIVO.WorkFlow.Base.FlowInstances.FlowInstance>(mainData.FlowInstanceId);
      // FindByIdAsync is blocked on with .Result, so the caller's thread waits for the store
      // lookup to finish.
      var instance = _serviceProvider.GetService<IWorkflowInstanceStore>().FindByIdAsync(flowInstance.WorkflowInstanceId).Result;

      var def = RF.GetById<CYVIVO.WorkFlow.Base.FlowDefinitions.FlowDefinition>(flowInstance.FlowDefinitionId);
      if (instance == null)
      {
        throw new ValidationException("流程定义不存在".L10N());
      }

      // The blueprint is fetched at the exact version the flow instance ran with, so the activity
      // ids in the instance data resolve to the same steps and names.
      var blue = _serviceProvider.GetService<Elsa.Services.IWorkflowRegistry>().GetAsync(def.DefinitionId, null, Elsa.Models.VersionOptions.SpecificVersion(flowInstance.Version)).Result;
      // 数据明细
      foreach (var activity in instance.ActivityData)
      {
        IDictionary<string, object> activityData = activity.Value;

        // The isDataTrace flag is cast straight to bool, so a stored value of another type throws
        // an InvalidCastException instead of being skipped.
        if (activityData.ContainsKey("isDataTrace") && (bool)activityData["isDataTrace"] == true 
          && activityData["entityTypeName"] != null 
          && activityData["entityTypeName"].ToString() != typeof(ProductAllowPassBill).FullName)
        {
          var flowStep = blue.GetActivity(activity.Key);

          // DisplayName is preferred and Name is the fallback; if the blueprint has no activity
          // with that id, RecordName stays null.
          var recordName = flowStep?.DisplayName != null ? flowStep.DisplayName : flowStep?.Name;
          workflowTraceReocrds.Add(new ProductAllowPassBillDetail
          {
            RecordName = recordName,
            ProductAllowPassBillId = bill.Id
          });
        }
      }

      // When no activity qualified, one detail row is still added, so every created bill has at
      // least one detail.
      if (workflowTraceReocrds.IsNullOrEmpty())
      {
        workflowTraceReocrds.Add(new ProductAllowPassBillDetail
        {
          RecordName = "test",
          ProductAllowPassBillId = bill.Id
        });
      }
     

      return workflowTraceReocrds;
    }

    /// <summary>
    /// Counts the bills that match both the trace main data id and the work order id; any count
    /// above zero means the pair already has a bill.
    /// </summary>
    private bool IsExistProductAllowPassBill(double? traceMainDataId, double woId)
    {
      var isExist = Query<ProductAllowPassBill>()
        .Where(p => p.TraceMainDataId == traceMainDataId && p.WorkOrderId == woId).Count() > 0;
      return isExist;
    }

    /// <summary>
    /// Returns the first bill for the trace main data, or null if none exists, with view properties
    /// eager-loaded.
    /// </summary>
    public virtual ProductAllowPassBill GetProductAllowPassBillByTraceId(double traceMainDataId)
    {
      return Query<ProductAllowPassBill>()
        .Where(p => p.TraceMainDataId == traceMainDataId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
    }

    public virtual EntityList<ProductAllowPassBill> GetProductAllowPassBillListByTraceId(double traceMainDataId)
    {
      return Query<ProductAllowPassBill>()
       .Where(p => p.TraceMainDataId == traceMainDataId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
    }

    /// <summary>
    /// Resumes the pending workflow at model.ActivityId and passes the model as input. A fault on
    /// the executed instance becomes a ValidationException, so a caller inside a transaction scope
    /// leaves before Complete. If nothing was executed, the method returns silently.
    /// </summary>
    public virtual void TriggerWorkFlowQualityPass(QualityAuditInputModel model)
    {
      var flowInsCon = AppRuntime.Service.Resolve<FlowInstanceController>();
      var result = flowInsCon.ExecutePendingWorkflowAsync(model.WorkflowInstanceId, model.ActivityId, model);

      if (result.Executed)
      {
        if (result.WorkflowInstance.Fault != null)
        {
          throw new ValidationException(result.WorkflowInstance.Fault.Message);
        }
      }
    }

    /// <summary>
    /// Same flow as the quality overload, carrying the policy audit model into the pending
    /// activity.
    /// </summary>
    public virtual void TriggerWorkFlowQualityPass(PolicyAuditInputModel model)
    {
      var flowInsCon = AppRuntime.Service.Resolve<FlowInstanceController>();
      var result = flowInsCon.ExecutePendingWorkflowAsync(model.WorkflowInstanceId, model.ActivityId, model);

      if (result.Executed)
      {
        if (result.WorkflowInstance.Fault != null)
        {
          throw new ValidationException(result.WorkflowInstance.Fault.Message);
        }
      }
    }

    /// <summary>
    /// A bill counts as audited only when both the policy result and the quality result are set;
    /// one of the two alone returns false. The bill must exist, because its fields are read without
    /// a null check.
    /// </summary>
    public virtual bool IsAlreadyAuditBill(double billId)
    {
      var bill = RF.GetById<ProductAllowPassBill>(billId);
      if (bill.PolicyAuditResult != null && bill.QualityAuditResult != null)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Sums Qty over the other bills of the same trace main data that already carry the relevant
    /// auditor, leaves out billIds so bills being approved now are not counted twice, and adds qty.
    /// For example, a plan of 100 with 60 approved earlier and 40 now gives 100 &gt;= 100, so the
    /// result is true.
    /// </summary>
    public virtual bool ValidateProductAllowPassBillFinish(ProductAllowPassBill bill, List<double> billIds, decimal qty, bool isQuality)
    {
      var finishQty = Query<ProductAllowPassBill>()
        .Where(p => p.TraceMainDataId == bill.TraceMainDataId && !billIds.Contains(p.Id))
        .WhereIf(isQuality, p => p.QualityAuditorId != null)
        .WhereIf(!isQuality, p => p.PolicyAuditorId != null)
        .ToList().Sum(p => p.Qty);

      return finishQty + qty >= bill.WorkOrder.PlanQty;
    }

    //校验入库单是否推送成功
    public virtual void ValidateAsnSendErp(ProductAllowPassBill bill)
    {
      // The ASN is matched by the bill's FinAsnNo, and only the first match is checked.
      var asn = Query<Asn>().Where(p => p.No == bill.FinAsnNo).FirstOrDefault();
      if (asn == null)
      {
        throw new ValidationException("成品入库单{0}不存在".L10nFormat(bill.FinAsnNo));
      }

      // An empty ErpKey means the ASN has not been accepted by the ERP, and quality approval is
      // refused until it has.
      if (asn.ErpKey.IsNullOrEmpty())
      {
        throw new ValidationException("成品入库单{0}尚未成功上传ERP，请上传成功后审核".L10nFormat(bill.FinAsnNo));
      }
    }

    public virtual void UpdateDataTraceFinAsnAllowPassState(ProductAllowPassBill bill, string state)
    {
      // A direct update keyed by the bill's DataTraceFinAsnId, with no entity load or change
      // tracking.
      DB.Update<DataTraceFinAsn>().Set(p => p.AllowPassState, state)
           .Where(p => p.Id == bill.DataTraceFinAsnId).Execute();
    }

    public virtual void SavePolicyPass(ProductAllowPassBill entity, EntityList<ProductAllowPassBill> list, FlowTask task)
    {
      using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
      {
        var ids = list.Select(p => p.Id).ToList();

        // UpdateDate is written on every listed bill inside the transaction before their stored
        // state is read back for the already-audited check.
        DB.Update<ProductAllowPassBill>().Set(p => p.UpdateDate, DateTime.Now).Where(p => ids.Contains(p.Id)).Execute();

        var billIds = new List<double>();
        decimal qty = 0;
        //获取历史值
        var historyDict = new Dictionary<double, ProductAllowPassBill>();
        // Stored values, not the incoming entities, decide whether a bill was already
        // policy-audited, which catches a concurrent approval between page load and save.
        historyDict = Query<ProductAllowPassBill>().Where(p => ids.Contains(p.Id))
                    .ToList().ToDictionary(p => p.Id);
        foreach (var item in list)
        {
          if (item.PolicyAuditResult == null)
          {
            throw new ValidationException("合规审批结果不能为空。".L10N());
          }
          if (historyDict.TryGetValue(item.Id, out var his))
          {
            if (his.PolicyAuditorId != null)
            {
              throw new ValidationException("单据已被审核，请刷新页面后重试。".L10N());
            }
          }


          item.PolicyAuditorId = AppRuntime.IdentityId; //审核人
          item.PolicyAuditTime = DateTime.Now; //审核时间
          item.AuditState = DataTraceAuditState.AllowPass;
          billIds.Add(item.Id);
          qty += item.Qty;
          // Each approved bill also marks its linked finished-goods ASN as released, inside the
          // same transaction.
          AppRuntime.Service.Resolve<ProductAllowPassBillController>().UpdateDataTraceFinAsnAllowPassState(item, "已放行");
        }

        // The completion check uses entity for the trace main data id and the planned quantity,
        // and passes the ids and summed quantity of the bills approved in this call.
        var flag = AppRuntime.Service.Resolve<ProductAllowPassBillController>().ValidateProductAllowPassBillFinish(entity, billIds, qty, false);
        //校验是否已经全部审核
        if (flag)
        {
          //驳回节点触发
          var model = new PolicyAuditInputModel
          {
            WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId,
            FlowTaskId = task.Id,
            TriggerPeople = RF.GetById<Employee>(AppRuntime.IdentityId)?.Name,
            ActivityId = task.ActivityId,
            BillId = entity.Id,
            PolicyAuditResult = entity.PolicyAuditResult
          };
          // A workflow fault thrown here rolls back the bill updates, because Complete has not yet
          // been called.
          AppRuntime.Service.Resolve<ProductAllowPassBillController>().TriggerWorkFlowQualityPass(model);

          //同步追溯主数据明细
          var traceMainDtlMsg = new TraceMainDtlMsg
          {
            TraceMainDataId = entity.TraceMainDataId,
            EntityType = typeof(ProductAllowPassBill).FullName,
            IsFinish = true
          };
          // Marks the release bill's part of the trace main data as finished only when the full
          // planned quantity has passed policy audit.
          AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(traceMainDtlMsg);
        }
        else
        {
          // On a partial approval the task stays open in the Handling status instead of advancing
          // the workflow.
          task.WorkFlowHandleStatus = WorkFlowHandleStatus.Handling;
          RF.Save(task);
        }

        RF.Save(list);

        //执行归档
        AppRuntime.Service.Resolve<TraceMainDataPrintController>().ArchivalFiles(entity.TraceMainDataId);

        tran.Complete();
      }
    }

    /// <summary>
    /// Mirrors SavePolicyPass for quality approval, with two differences: each bill's
    /// finished-goods ASN must already be in the ERP, and no audit state, ASN release state, trace
    /// detail sync or archiving is written.
    /// </summary>
    public virtual void SaveQualityPass(ProductAllowPassBill entity, EntityList<ProductAllowPassBill> list, FlowTask task)
    {
      using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
      {
        var ids = list.Select(p => p.Id).ToList();

        DB.Update<ProductAllowPassBill>().Set(p => p.UpdateDate, DateTime.Now).Where(p => ids.Contains(p.Id)).Execute();

        var billIds = new List<double>();
        decimal qty = 0;
        //获取历史值
        var historyDict = new Dictionary<double, ProductAllowPassBill>();
        historyDict = Query<ProductAllowPassBill>().Where(p => ids.Contains(p.Id))
                    .ToList().ToDictionary(p => p.Id);
        foreach (var item in list)
        {
          if (item.QualityAuditResult == null)
          {
            throw new ValidationException("品管审批结果不能为空。".L10N());
          }
          if (historyDict.TryGetValue(item.Id, out var his))
          {
            if (his.QualityAuditorId != null)
            {
              throw new ValidationException("单据已被审核，请刷新页面后重试。".L10N());
            }
          }
          // Any bill whose ASN lookup or ERP check fails aborts the whole batch, because the
          // exception leaves the transaction before Complete.
          AppRuntime.Service.Resolve<ProductAllowPassBillController>().ValidateAsnSendErp(item);

          item.QualityAuditorId = AppRuntime.IdentityId; //审核人
          item.QualityAuditTime = DateTime.Now; //审核时间
          billIds.Add(item.Id);
          qty += item.Qty;
        }

        var flag = AppRuntime.Service.Resolve<ProductAllowPassBillController>().ValidateProductAllowPassBillFinish(entity, billIds, qty, true);
        //校验是否已经全部审核
        if (flag)
        {
          //驳回节点触发
          var model = new QualityAuditInputModel
          {
            WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId,
            FlowTaskId = task.Id,
            TriggerPeople = RF.GetById<Employee>(AppRuntime.IdentityId)?.Name,
            ActivityId = task.ActivityId,
            BillId = entity.Id,
            QualityAuditResult = entity.QualityAuditResult
          };
          AppRuntime.Service.Resolve<ProductAllowPassBillController>().TriggerWorkFlowQualityPass(model);
        }
        else
        {
          task.WorkFlowHandleStatus = WorkFlowHandleStatus.Handling;
          RF.Save(task);
        }
        RF.Save(list);

        tran.Complete();
      }
    }

    /// <summary>
    /// 批量成品放行
    /// </summary>
    [ApiService]
    public virtual void BatchAllowPassBill(List<double> ids)
    {
      using (var tran = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
      {
        DB.Update<ProductAllowPassBill>().Set(p => p.UpdateDate, DateTime.Now).Where(p => ids.Contains(p.Id)).Execute();

        // Bills that already have a policy audit time are skipped entirely. For example, with ids
        // {1,2,3}, where 1 is policy-audited and 2 is quality-audited, bills is {2,3} and
        // qualityBills is {3}.
        var bills = Query<ProductAllowPassBill>().Where(p => p.PolicyAuditTime == null && ids.Contains(p.Id)).ToList();

        var qualityBills = bills.Where(p => p.QualityAuditTime == null).ToList();

        // The auditor ids written by the batch come from the flow task configuration, not from the
        // current user.
        var config = ConfigService.GetConfig<FlowTaskConfigValue>(new FlowTaskConfig(), typeof(FlowTask));

        var now = DateTime.Now;

        var qualityBillIds = qualityBills.Select(p => p.Id).ToList();
        var billIds = bills.Select(p => p.Id).ToList();

        // Only bills that still lack a quality audit receive the configured quality auditor and a
        // Pass result, so existing quality audits keep their auditor and time.
        DB.Update<ProductAllowPassBill>().Set(p => p.QualityAuditorId, config.QualityById)
          .Set(p => p.QualityAuditResult, QualityAuditResultType.Pass)
          .Set(p => p.QualityAuditTime, now)
          .Where(p => qualityBillIds.Contains(p.Id)).Execute();
        // Every selected bill is marked policy-passed and AllowPass with the same timestamp as the
        // quality update.
        DB.Update<ProductAllowPassBill>().Set(p => p.PolicyAuditorId, config.PolicyById)
          .Set(p => p.PolicyAuditResult, PolicyAuditResultType.Pass)
          .Set(p => p.PolicyAuditTime, now)
          .Set(p => p.AuditState, DataTraceAuditState.AllowPass)
          .Where(p => billIds.Contains(p.Id)).Execute();

        // Several bills can share one finished-goods ASN, so the ids are deduplicated before the
        // release state is set.
        var finAsnIds = bills.Select(p => p.DataTraceFinAsnId).Distinct().ToList();
        DB.Update<DataTraceFinAsn>().Set(p => p.AllowPassState, "已放行")
         .Where(p => finAsnIds.Contains(p.Id)).Execute();
        tran.Complete();

        // Workflow triggering and detail sync are handed to the helper after Complete has been
        // called, using the bill objects loaded before the updates.
        AsyncTriggerWorkFlowPass(bills, qualityBills);
      }
    }

    /// <summary>
    /// For each trace main data among the quality bills that has an open QualityAudit task, the
    /// pending workflow is triggered once for every work order whose approved quantity reaches its
    /// plan. Afterwards the release-bill detail rows of every trace main data in bills are marked
    /// finished.
    /// </summary>
    public virtual void AsyncTriggerWorkFlowPass(EntityList<ProductAllowPassBill> bills, List<ProductAllowPassBill> qualityBills)
    {
      AsyncHelper.InvokeSafe(() =>
      {
        if (qualityBills.IsNotEmpty())
        {
          //触发工作流
          var taskGroups = qualityBills.GroupBy(p => p.TraceMainDataId).ToList();
          var mainIds = taskGroups.Select(p => p.Key).ToList();
          // Only unhandled QualityAudit tasks are considered, with their flow instance and handler
          // eager-loaded; when several share a key, the first one is used.
          var tasks = Query<FlowTask>()
                     .Where(p => mainIds.Contains(p.BusinessId) && !p.IsHandled && p.ActivityType == "QualityAudit")
                     .ToList(null, new EagerLoadOptions().LoadWith<FlowTask>(p => p.FlowInstance, p => p.Handler))
                     .GroupBy(p => p.BusinessId.ToString() + p.ActivityType).ToDictionary(p => p.Key, s => s.FirstOrDefault());
          // Task keys are built from BusinessId, which holds the trace main data id the bills are
          // matched by.
          var processGroups = qualityBills.Where(p => tasks.Keys.Contains(p.TraceMainDataId.ToString() + "QualityAudit"))
              .GroupBy(p => p.TraceMainDataId).ToDictionary(p => p.Key, s => s.ToList());
          foreach (var item in processGroups)
          {
            var task = tasks[item.Key.ToString() + "QualityAudit"];

            // The work orders of all quality bills in the batch are loaded for each trace main
            // data group, from the view database.
            var workOrderIds = qualityBills.Select(p => p.WorkOrderId).Distinct();

            var workOrders = Query<WorkOrder>(viewDb: true)
                .Where(p => workOrderIds.Contains(p.Id))
                .ToList();

            var workOrdersDict = workOrders.ToDictionary(p => p.Id);

            //根据工单分组，可以减少二维码没有发生变化的情况下下一个节点驳回下一个次数
            var billGroups = item.Value.GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, s => s.ToList());


            foreach (var billGroup in billGroups)
            {
              var qty = billGroup.Value.Sum(p => p.Qty);
              //单未审核通过
              if (!ValidateProductAllowPassBillFinish(item.Value.FirstOrDefault(), billGroup.Value.Select(p => p.Id).ToList(), qty, true))
              {
                continue;
              }

              // GetValueOrDefault turns a null work order id into 0 for the lookup.
              var dataTrace = workOrdersDict[billGroup.Key.GetValueOrDefault()];
              // Besides the cumulative check above, this work order's approved quantity, earlier
              // bills included, must reach the plan before the workflow is triggered.
              var woId = billGroup.Key;
              var groupIds = billGroup.Value.Select(p => p.Id).ToList();
              var woFinishQty = Query<ProductAllowPassBill>()
                .Where(p => p.WorkOrderId == woId && p.QualityAuditorId != null && !groupIds.Contains(p.Id))
                .ToList().Sum(p => p.Qty);
              if (woFinishQty + qty < dataTrace.PlanQty)
              {
                continue;
              }

              var model = new QualityAuditInputModel
              {
                WorkflowInstanceId = task.FlowInstance.WorkflowInstanceId,
                FlowTaskId = task.Id,
                TriggerPeople = RF.GetById<Employee>(AppRuntime.IdentityId)?.Name,
                ActivityId = task.ActivityId,
                BillId = item.Value.FirstOrDefault().Id,
                QualityAuditResult = item.Value.FirstOrDefault().QualityAuditResult
              };
              AppRuntime.Service.Resolve<ProductAllowPassBillController>().TriggerWorkFlowQualityPass(model);
            }
          }

        }

        //处理审批通过单据
        foreach (var traceMainId in bills.Select(p => p.TraceMainDataId).Distinct().ToList())
        {
          // Every trace main data in the batch has its release-bill detail rows marked finished,
          // including traces whose workflow was not triggered.
          SyncProductAllowPassBillDtl(traceMainId, typeof(ProductAllowPassBill).FullName, true);
        }
      });
    }

    /// <summary>
    /// True when either the process name or the entry assembly name equals the schedule server
    /// name.
    /// </summary>
    public virtual bool IsOnScheduleServer()
    {
      string entryAssemblyName = Assembly.GetEntryAssembly()?.GetName().Name;
      return Process.GetCurrentProcess().ProcessName == "CYVIVO.ScheduleServer"
                  || entryAssemblyName == "CYVIVO.ScheduleServer";
    }

    /// <summary>
    /// Sets the completion flag and state on the detail row of each bill under the trace main data
    /// whose EntityType matches entityType; bills without such a detail are left alone. The queries
    /// run inside a DataAuths.LoadAll() scope.
    /// </summary>
    public virtual void SyncProductAllowPassBillDtl(double traceMainId, string entityType, bool isFinish)
    {
      using (DataAuths.LoadAll())
      {

        //获取试验放行单
        var bills = Query<ProductAllowPassBill>()
        .Where(p => p.TraceMainDataId == traceMainId).ToList();
        //校验是否存在数据
        var recordDtl = bills.Select(p => p.Id).ToList()
          .SplitContains(ids => Query<ProductAllowPassBillDetail>().Where(p => ids.Contains(p.ProductAllowPassBillId)).ToList())
          .GroupBy(p => p.ProductAllowPassBillId.ToString() + p.EntityType)
          .ToDictionary(p => p.Key, s => s.FirstOrDefault());

        var writer = new EntityList<ProductAllowPassBillDetail>();

        foreach (var bill in bills)
        {
          if (recordDtl.TryGetValue(bill.Id.ToString() + entityType, out var resultDtl))
          {
            resultDtl.IsCompleted = isFinish;
            if (isFinish)
            {
              resultDtl.TraceMainDtlState = TraceMainDtlState.Pass;
            }
            else
            {
              resultDtl.TraceMainDtlState = TraceMainDtlState.NotWorte;
            }
            writer.Add(resultDtl);
          }
        }
        // One save writes all the updated details together; when nothing matched, the list is
        // empty.
        RF.Save(writer);
      }
    }

    /// <summary>
    /// 自动放行：未放行的放行单中，工单留样单、流程卡、老化记录都已审核的，批量放行
    /// </summary>
    /// <returns>执行结果</returns>
    public virtual string AutoPassAllowPassBill()
    {
      // Pending means no policy audit time and an audit state other than AllowPass; bills without
      // a work order are counted here but never auto-passed.
      var bills = Query<ProductAllowPassBill>()
        .Where(p => p.PolicyAuditTime == null && p.AuditState != DataTraceAuditState.AllowPass)
        .ToList();
      // The retention, flow card and ageing checks each query the database once per bill.
      var ids = bills.Where(p => p.WorkOrderId.HasValue)
        .Where(p => !WoHasNotAuditRetention(p.WorkOrderId.Value) && WoProdFlowCardHasAudit(p.WorkOrderId.Value) && !WoHasNotAuditAgeingRecord(p.WorkOrderId.Value))
        .Select(p => p.Id)
        .ToList();
      if (ids.Count > 0)
      {
        BatchAllowPassBill(ids);
      }
      // Reports the pending count and the auto-passed count; for example, 5 pending with 2
      // eligible formats as 5 and 2.
      return "待放行{0}单，自动放行{1}单".L10nFormat(bills.Count, ids.Count);
    }

    /// <summary>
    /// Checks only the first label retention and the first package retention of the work order; a
    /// missing record does not block the release, but a NotWorte audit state does.
    /// </summary>
    public virtual bool WoHasNotAuditRetention(double woId)
    {
      var labelRetention = Query<DataTraceLabelRetention>()
       .Where(p => p.WorkOrderId == woId).FirstOrDefault();

      if (labelRetention != null && labelRetention.AuditState == DataTraceAuditState.NotWorte)
      {
        return true;
      }

      var packageRetention = Query<DataTracePackageRetention>()
       .Where(p => p.WorkOrderId == woId).FirstOrDefault();

      if (packageRetention != null && packageRetention.AuditState == DataTraceAuditState.NotWorte)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// A work order with no flow card counts as audited, and so does a card with either Audit or
    /// PartAudit status.
    /// </summary>
    public virtual bool WoProdFlowCardHasAudit(double woId)
    {
      var prodFlowCard = Query<DataTraceProdFlowCard>()
       .Where(p => p.WorkOrderId == woId).FirstOrDefault();

      if (prodFlowCard == null)
      {
        return true;
      }

      if (prodFlowCard.ReviewStatus == ReviewStatus.Audit || prodFlowCard.ReviewStatus == ReviewStatus.PartAudit)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// A work order with no ageing records, or with at least one inspected record, does not block
    /// the release; it blocks only when records exist and none has an inspector.
    /// </summary>
    public virtual bool WoHasNotAuditAgeingRecord(double woId)
    {
      var ageingRecord = Query<DataTraceAgeingRecord>()
       .Where(p => p.WorkOrderId == woId).ToList();

      if (ageingRecord.Count() <= 0)
      {
        return false;
      }

      if (ageingRecord.Where(p => p.InspectorId != null).Count() > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Deletes return-material ASN rows whose BillId is in asnIds, passing 1000 as the batch size
    /// to SplitDataExecute.
    /// </summary>
    public virtual void DeleteDataTraceRetAsns(List<double> asnIds)
    {
      DataProcessEx.SplitDataExecute(asnIds, ids =>
      {
        //删除退料入库单
        DB.Delete<DataTraceRetAsn>().Where(p => ids.Contains(p.BillId)).Execute();
      }, 1000);
    }
  }
}
