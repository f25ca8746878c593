/*
 * Starts and advances the traceability workflow for a work order. StartWoWorkFlowAsync hands the
 * work to StartWoWorkFlow, which checks the auto-start config and refuses a second start. It then
 * picks a flow definition by sale-area language and product model, and calls
 * StartDataTraceWorlFlow to create the trace main data, its detail rows and the flow instance
 * before triggering the engine. Afterwards it pushes work-order and, when matching activities
 * exist, label or package retention messages. The work order id as a string is stored as
 * CorrelationId and is the key both lookup methods use to find a flow again.
 */
using Elsa.Models;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using System.Collections.Generic;
using System;
using System.Linq;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Interfaces;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.WorkFlow.Base.Common.Models;
using CYVIVO.Items.Items;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities;
using CYVIVO.DataTrace.Business.WorkFlowExtensions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.MES.WorkOrders.Configs;
using CYVIVO.ESop;
using CYVIVO.Items;
using CYVIVO.CSM;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder;
using CYVIVO.EventMessages.DataTrace.PushMsg.LabelRetention;
using CYVIVO.EventMessages.DataTrace.PushMsg.PackageRetention;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder
{
    using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

    public class WorkOrderDataTraceWorkFlowController : DomainController
    {
        /// <summary>
        /// 工作流服务
        /// </summary>
        private ICyvivoWorkflow _workflow
        {
            // Resolved from the service container on every access rather than cached; the concrete
            // CyvivoWorkflowController is returned through the interface.
            get
            {
                return AppRuntime.Service.Resolve<CyvivoWorkflowController>();
            }
        }

        #region 数据访问

        /// <summary>
        /// 获取带工单的运行中的追溯主数据
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual TraceMainData GetRunningTraceMainDataByWorkOrder(double workOrderId)
        {
            var dataSource = this.Query<TraceMainData>();
            // The inner join keeps only trace data whose flow instance is still Running, so
            // finished or stopped flows are not triggered again.
            dataSource.Join<FlowInstance>((t, i) => t.FlowInstanceId == i.Id && i.WorkFlowStatus == WorkFlow.Base.FlowInstances.WorkFlowStatus.Running);
            dataSource.Where(p => p.WorkFlowType == DataTraceWorkOrderCategory.CategoryName);
            // The id is matched as text with the same ToString form StartWoWorkFlow writes into
            // CorrelationId, so both must keep the same format.
            var strWoId = workOrderId.ToString();
            dataSource.Where(p => p.CorrelationId == strWoId);

            // Returns null when nothing matches; if several match, the first row the query yields
            // is used.
            return dataSource.ToList().FirstOrDefault();
        }


        /// <summary>
        /// 获取带工单的追溯主数据
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual TraceMainData GetTraceMainDataByWo(double workOrderId)
        {
            // Unlike the running lookup, this ignores flow status, so any earlier start of any
            // state counts as existing.
            var dataSource = this.Query<TraceMainData>();
            dataSource.Where(p => p.WorkFlowType == DataTraceWorkOrderCategory.CategoryName);
            var strWoId = workOrderId.ToString();
            dataSource.Where(p => p.CorrelationId == strWoId);

            return dataSource.ToList().FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// 开启工单创建追溯流程, 自动发起流程接口
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        [ApiService]
        public virtual void StartWoWorkFlowAsync(double workOrderId)
        {
            // Any exception from StartWoWorkFlow is caught and logged inside the delegate, so it
            // never reaches the API caller.
            Threading.AsyncHelper.InvokeSafe(() =>
            {
                try
                {
                    // Resolved from the container instead of calling this method directly, so the
                    // registered instance, which may override these virtual methods, does the
                    // work.
                    var controller = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>();
                    controller.StartWoWorkFlow(workOrderId);
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error("接收到工单创建消息触发请求后，出现异常。", ex);
                }
            });
        }


        /// <summary>
        /// 开启工单追溯流程
        /// </summary>
        /// <param name="workOrderId"></param>
        public virtual void StartWoWorkFlow(double workOrderId)
        {
            var isAutoStartConfig = ConfigService.GetConfig(new AutoStartWoDataTraceWorkFlowConfig(), typeof(WorkOrder));
            // A missing config is treated as auto-start enabled; only an explicit IsAutoStart of
            // false stops the start.
            if (isAutoStartConfig != null && !isAutoStartConfig.IsAutoStart)
            {
                return;
            }

            //获取单一工单的追溯主数据
            TraceMainData mainData = GetTraceMainDataByWo(workOrderId);
            if (mainData != null)
            {
                // Duplicate starts are logged and ignored rather than thrown, so a repeated
                // trigger has no effect.
                AppRuntime.Logger.Error("该工单已发起过追溯流程,不可重复发起。".L10N());
                return;
            }

            WorkOrder wproduct = RF.GetById<WorkOrder>(workOrderId);
            if (wproduct == null)
            {
                throw new ValidationException("工单不存在".L10N());
            }

            FlowDefinition flowDefinition = GetWorkOrderDataTraceWorkflowDef(wproduct);
            if (flowDefinition == null)
            {
                throw new ValidationException("未找到" + DataTraceWorkOrderCategory.CategoryName + "的可用流程定义。");
            }

            Dictionary<string, object> context = new Dictionary<string, object>();
            // The serialized dictionary holds only the work order id and becomes the Context of
            // the new trace main data.
            context.Add(nameof(DataTraceVariable.WorkOrderId), workOrderId);

            this.StartDataTraceWorlFlow(flowDefinition.Id, JsonHelper.ToJsonString(context), DataTraceWorkOrderCategory.CategoryName,
                correlationId: workOrderId.ToString(), flowDesc: "工单追溯流程.工单：" + wproduct.No, flowSource: "追溯流程", wo: wproduct);

            // Pushed only after the flow has started and the main data is saved.
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new WorkOrderMsg()
            {
                WorkOrderId = wproduct.Id
            });

            // Re-read so the FlowInstanceId assigned during the start is available to the record
            // queries below.
            mainData = this.GetTraceMainDataByWo(workOrderId);

            #region 发送标签留样发送

            var flowProcessRecords = this.Query<FlowProcessRecord>();
            flowProcessRecords.Where(p => p.FlowInstanceId == mainData.FlowInstanceId && p.ActivityName.Contains("%标签留样单%"));
            // The label-retention message goes out only when the new instance has at least one
            // process record whose activity name matches this text.
            if (flowProcessRecords.Count() > 0)
            {
                //标签产生扫码，发送标签留样消息给当前工厂指定机器环境正在运行的代理服务器
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new LabelRetentionMsg()
                {
                    WorkOrderId = wproduct.Id
                });
            }

            #endregion

            #region 发送包装留样发送

            var flowProcessRecordsPackage = this.Query<FlowProcessRecord>();
            flowProcessRecordsPackage.Where(p => p.FlowInstanceId == mainData.FlowInstanceId && p.ActivityName.Contains("%包装留样单%"));
            // Same check as above, for the package-retention activity and message.
            if (flowProcessRecordsPackage.Count() > 0)
            {
                //包装产生扫码，发送包装留样消息给当前工厂指定机器环境正在运行的代理服务器
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new PackageRetentionMsg()
                {
                    WorkOrderId = wproduct.Id
                });
            }
            #endregion
        }
        /// <summary>
        /// 获取该工单的追溯流程流程定义
        /// </summary>
        /// <param name="wo"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        private FlowDefinition GetWorkOrderDataTraceWorkflowDef(WorkOrder wo)
        {
            // 获取所有可用的流程定义
            var flowDefs = AppRuntime.Service.Resolve<FlowDefinitionController>()
                .GetWorkflowDefinitionsByCategory(DataTraceWorkOrderCategory.CategoryName, State.Enable);

            //支持多语言流程，只筛选出可用销售地区需要的语言流程
            if (wo.Product.SaleArea == SaleAreaType.ENGLISH)
            {
                // English sale area keeps only English definitions; every other sale area keeps
                // only Chinese ones.
                flowDefs = flowDefs.Where(p => p.GetLanguage() == Language.ENG).AsEntityList();
            }
            else
            {
                flowDefs = flowDefs.Where(p => p.GetLanguage() == Language.CHS).AsEntityList();
            }

            // Throws when no enabled definition exists for the chosen language.
            if (flowDefs.IsNullOrEmpty())
            {
                throw new ValidationException("不存在可用的流程定义".L10N());
            }

            var model = wo.Product.Model;
            if (model == null)
            {
                // The product model supplies FlowNodeMode, the only criterion used to rank
                // definitions.
                throw new ValidationException("物料{0}不存在产品机型".L10nFormat(wo.Product.Code));
            }


            // Every definition starts at -1; ToDictionary throws if two definitions share an Id.
            var flowDictinct = flowDefs.ToDictionary(p => p.Id, p => -1);
            foreach (var def in flowDefs)
            {
                var defId = def.Id;
                // A definition without category config scores 0, acting as a general fallback.
                if (def.CategoryConfig.IsNullOrEmpty())
                {
                    flowDictinct[defId] = 0;
                    continue;
                }

                // A config that deserializes to null leaves the score at -1, so such a definition
                // can never be chosen.
                var conditionObj = JsonConvert.DeserializeObject<DataTraceWorkOrderCategoryConfig>(def.CategoryConfig);
                if (conditionObj != null)
                {
                    int weight = 10;//权重
                    int unWeight = -2;//减少权重
                    if (conditionObj.FlowNodeMode.IsNullOrEmpty())
                    {
                        // A config without FlowNodeMode also scores 0, like a definition without
                        // config.
                        flowDictinct[defId] = 0;
                        continue;
                    }
                    if (conditionObj.FlowNodeMode == model.FlowNodeMode)
                    {
                        // A match gives -1 + 10 = 9; a mismatch gives -1 - 2 = -3.
                        flowDictinct[defId] = flowDictinct[defId] + weight;
                    }
                    else
                    {
                        flowDictinct[defId] = flowDictinct[defId] + unWeight;
                    }
                }


            }


            // Example: A without config scores 0, B matching scores 9, C mismatching scores -3; B
            // is chosen.
            var firstItem = flowDictinct.OrderByDescending(p => p.Value).FirstOrDefault();

            // Negative best scores mean only mismatching or unreadable configs remain, e.g. only C
            // at -3, which ends in the exception below.
            if (firstItem.Value >= 0)
            {
                return flowDefs.FirstOrDefault(p => p.Id == firstItem.Key);
            }

            throw new ValidationException("匹配不到相符合的流程定义".L10N());
        }

        /// <summary>
        /// 触发非封箱工序类型的活动走到下一节点
        /// </summary>
        /// <param name="workOrderId"></param>
        public virtual void TriggerWorkFlowDataTraceBlockingActivity(double workOrderId)
        {
            // Only a running flow can be advanced; a missing or finished one is logged and skipped
            // without throwing.
            TraceMainData mainData = GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (mainData == null)
            {
                AppRuntime.Logger.Error("追溯主流程为空。");
                return;
            }
            if (mainData.FlowInstanceId == null)
            {
                AppRuntime.Logger.Error("流程进度为空。");
                return;
            }
            // Advancement of the blocking activities is delegated using the flow instance id
            // stored on the trace data.
            AppRuntime.Service.Resolve<DataTraceWorkFlowController>().TriggerAllDataTraceBlockActivity(mainData.FlowInstanceId.Value);
        }

        #region 发起流程


        public virtual TraceMainData StartDataTraceWorlFlow(double definitionId, string contextDic, string workflowType, string correlationId, string flowDesc = "", string flowSource = "", WorkOrder wo = null)
        {
            // definitionId is the record Id; the engine receives the definition's own DefinitionId
            // below.
            FlowDefinition flowDef = RF.GetById<FlowDefinition>(definitionId);
            if (flowDef == null)
            {
                throw new ValidationException("工作流定义不存在".L10N());
            }

            // The main data gets its Id here without being saved, so the Id can be passed to the
            // engine as the business key.
            var newMainData = this.CreateNewMainTraceData(contextDic);
            // The current identity is recorded as the starter and as the source of the instance.
            var sourceId = AppRuntime.IdentityId;
            StartFlowInstance flowInstance = _workflow.FindStartableWorkflowAsync(flowDef.DefinitionId, sourceId, definitionId, flowDesc, flowSource, typeof(TraceMainData).FullName, newMainData.Id.ToString());

            #region 更新追溯流程信息
            // Copies work order id, number, product id and product code onto the new flow
            // instance.
            UpdateFlowInstance(flowInstance.FlowInstanceId, wo);
            #endregion

            // Passed to the engine when the flow is triggered at the end.
            DataTraceVariable dataTraceVariable = new DataTraceVariable()
            {
                StarterId = sourceId,
                Starter = RF.GetById<Employee>(sourceId)?.Name,
                InvOrgId = AppRuntime.InvOrg,
                FlowInstanceId = flowInstance.FlowInstanceId,
                TraceMainDataId = newMainData.Id

            };

            //载入工作流
            newMainData.FlowInstanceId = flowInstance.FlowInstanceId;
            newMainData.WorkFlowType = workflowType;
            newMainData.CorrelationId = correlationId;
            // wo is read here without a null check, so callers pass the work order.
            newMainData.WorkOrderNo = wo.No;
            newMainData.WorkOrderId = wo.Id;
            // Saved before the details because each detail stores this main data Id.
            RepositoryFactory.Save(newMainData);

            #region 创建对应的包装单，标签单，并依据类型明细

            // One detail per configured allow-pass setting, each created in the NotCreated state
            // with the setting's name, type and order.
            var allowPassSetting = this.Query<AllowPassDtlSetting>().ToList();

            var tracDtls = new EntityList<TraceMainDtl>();

            foreach (var item in allowPassSetting)
            {
                TraceMainDtl traceMainDtl = new TraceMainDtl()
                {
                    TraceMainDataId = newMainData.Id,
                    Name = item.Name,
                    EntityType = item.EntityType,
                    SortIndex = item.SortIndex,
                    TraceMainDtlState = TraceMainDtlState.NotCreated,
                };
                tracDtls.Add(traceMainDtl);
            }

            RepositoryFactory.Save(tracDtls);

            #endregion

            // Triggered only after main data and details are saved, so activities started by the
            // engine can find them.
            _workflow.TriggerWorkflowAsync(flowInstance.InstanceGuid, activityId: flowInstance.ActivityId, dataTraceVariable);

            return newMainData;
        }


        /// <summary>
        /// 更新流程实例
        /// </summary>
        /// <param name="flowInstanceId"></param>
        /// <param name="wo"></param>
        private void UpdateFlowInstance(double flowInstanceId, WorkOrder wo)
        {
            FlowInstance flowInstance = RF.GetById<FlowInstance>(flowInstanceId);

            if (flowInstance != null)
            {

                flowInstance.SetWorkOrderId(wo.Id);
                flowInstance.SetWorkOrderNo(wo.No);
                flowInstance.SetItemId(wo.ProductId);
                flowInstance.SetItemCode(wo.Product.Code);

            }
            RepositoryFactory.Save(flowInstance);
        }

        #endregion

        #region 追溯主数据


        /// <summary>
        /// 创建新的追溯主数据
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public virtual TraceMainData CreateNewMainTraceData(string context)
        {
            // Number and context are set; FlowInstanceId and correlation fields are filled in by
            // StartDataTraceWorlFlow.
            var noStr = GetTraceMainDataNo();
            var mainData = new TraceMainData()
            {
                No = noStr,
                Context = context
            };
            // The Id is assigned before any save so it can be referenced by the flow instance and
            // the detail rows.
            mainData.GenerateId();

            return mainData;
        }

        /// <summary>
        /// 生成追溯编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetTraceMainDataNo()
        {
            // Without a number config or barcode rule no trace number can be produced, so the
            // start is refused.
            var config = ConfigService.GetConfig(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(TraceMainData));
            if (config == null || config.BacodeRule == null)
            {
                throw new ValidationException("未找到追溯主数据单号生成规则,请检查规则配置".L10N());
            }
            //获取当前编码生成规则
            var noStr = AppRuntime.Service.Resolve<NumberRuleController>()
            .GenerateSegment(config.BacodeRule.Id, qty: 1).FirstOrDefault();

            return noStr;
        }


        #endregion
    }
}
