/*
 * Releases plan tasks into production. For each ReleasePlanData it validates the plan and its
 * details, saves a TaskUnion, then creates and saves one work order per detail, with panel work
 * orders first, and links each order to the union through a saved TaskUnionDetail. Each step
 * reports failure by writing into the plan's ReleasePlanResult through SetReleasePlanMainResult,
 * and the caller checks IsSuccess after every step and stops that plan at the first failure. All
 * plans run in one autonomous scope that is completed only when every plan succeeded. The input
 * and the results are logged in separate scopes. The cancel flow later walks the union and details
 * saved here.
 */
using SourceType = CYVIVO.MES.WorkOrders.SourceType;
using Item = CYVIVO.Items.Item;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.Core.Logs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.RoutingSettings;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.Configs;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Routings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
using WorkOrderBom = CYVIVO.MES.WorkOrders.WorkOrderBom;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// 任务下达--控制器
    /// </summary>
    public partial class TaskReleaseController : DomainController, IPlanTaskRelease
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        private const string I_PLAN_TASK_RELEASE = "IPlanTaskRelease";

        /// <summary>
        /// 控制器名称
        /// </summary>
        private const string TASK_RELEASE_CONTROLLER = "TaskReleaseController";

        /// <summary>
        /// 任务下达
        /// </summary>
        /// <param name="releasePlanDatas">下达计划传入数据</param>
        /// <returns>下达计划传出数据</returns>
        public IReadOnlyList<ReleasePlanResult> TaskRelease(IReadOnlyList<ReleasePlanData> releasePlanDatas)
        {
            using (DataAuths.LoadAll())
            {
                // This overload takes the input list and records the request before any work, in
                // its own scope.
                this.SaveTaskReleaseLog(releasePlanDatas); //记录接口日志

                List<ReleasePlanResult> results;
                bool isAutonomousFinish = true;
                // One scope covers every plan in the request, so a single failed plan leaves all
                // unions, work orders and details from this call uncommitted.
                using (var scope = DbAccesserFactory.AutonomousTransactionScope())
                {
                    results = this.TaskReleasePlanResult(releasePlanDatas);

                    foreach (var result in results)
                    {
                        if (!result.IsSuccess)
                        {
                            isAutonomousFinish = false;
                            break;
                        }
                    }

                    // The scope is completed only when no result has IsSuccess false, which
                    // includes the case of an empty request.
                    if (isAutonomousFinish)
                    {
                        scope.Complete();
                    }
                }

                // This overload takes the result list; it runs after the release scope is
                // disposed, so the results are logged whether or not they were committed.
                this.SaveTaskReleaseLog(results); //保存日志
                return results;
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="releasePlanResults">下达结果</param>
        private void SaveTaskReleaseLog(IReadOnlyList<ReleasePlanResult> releasePlanResults)
        {
            using (var scope = DbAccesserFactory.AutonomousTransactionScope())
            {
                // The results, including every detail row and message, are serialized as JSON.
                string resultContent = JsonConvert.SerializeObject(releasePlanResults);
                string inputValue = StringExtension.L10nFormat("下达计划任务数据列表结果:{0}", resultContent);

                InterfaceLog log = new InterfaceLog
                {
                    Name = I_PLAN_TASK_RELEASE,
                    Method = "TaskRelease",
                    ControllerName = TASK_RELEASE_CONTROLLER,
                    InputValue = inputValue,
                };

                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="releasePlanDatas">下达数据</param>
        private void SaveTaskReleaseLog(IReadOnlyList<ReleasePlanData> releasePlanDatas)
        {
            using (var scope = DbAccesserFactory.AutonomousTransactionScope())
            {
                // The raw request is serialized as JSON before any validation.
                string taskContent = JsonConvert.SerializeObject(releasePlanDatas);
                string inputValue = StringExtension.L10nFormat("下达计划任务数据列表:{0}", taskContent);

                InterfaceLog log = new InterfaceLog
                {
                    Name = I_PLAN_TASK_RELEASE,
                    Method = "TaskRelease",
                    ControllerName = TASK_RELEASE_CONTROLLER,
                    InputValue = inputValue,
                };

                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 任务下达得到下达结果
        /// </summary>
        /// <param name="releasePlanDatas">下达计划传入数据</param>
        /// <returns>下达计划传出数据</returns>
        private List<ReleasePlanResult> TaskReleasePlanResult(IReadOnlyList<ReleasePlanData> releasePlanDatas)
        {
            List<ReleasePlanResult> releasePlanResults = new List<ReleasePlanResult>();
            // The same text is used for each detail's success row and is appended to the plan
            // message when the whole plan succeeds.
            string successMessage = StringExtension.L10N("下达成功!");
            foreach (var releasePlanData in releasePlanDatas)
            {
                // Every step below records its failures on this object, and IsSuccess is the flag
                // each step is checked against.
                ReleasePlanResult curReleasePlanResult = new ReleasePlanResult();
                try
                {
                    //1.数据验证
                    this.ValidataReleasePlanData(releasePlanData, curReleasePlanResult);
                    // Main and detail validation have both run by now, so every problem in the
                    // plan has already been reported before this exit.
                    if (!curReleasePlanResult.IsSuccess)
                    {
                        continue;
                    }

                    //2.保存关联表
                    TaskUnion taskUnion = this.ReleaseSaveTaskUnion(releasePlanData, curReleasePlanResult);
                    if (!curReleasePlanResult.IsSuccess)
                    {
                        continue;
                    }

                    //先拆解面板工单，然后其他工单
                    var orderDetailList = releasePlanData.Details.OrderBy(p => p.IsMainItem).OrderByDescending(p => p.IsPanelWorkOrder);

                    //3.保存工单
                    foreach (var releasePlanDetail in orderDetailList)
                    {
                        WorkOrder workOrder = this.ReleaseCreateSaveWorkOrder(releasePlanData, releasePlanDetail, curReleasePlanResult);
                        // When creation or saving failed, the error row is already recorded and
                        // workOrder may be null, so the loop stops before workOrder.Id is used.
                        if (!curReleasePlanResult.IsSuccess)
                        {
                            break;
                        }

                        //4.保存计划任务明细
                        this.ReleaseSaveTaskUnionDetail(releasePlanData, releasePlanDetail, curReleasePlanResult, workOrder.Id, taskUnion.Id);
                        if (!curReleasePlanResult.IsSuccess)
                        {
                            break;
                        }

                        //5.工单下达成功/失败结果集
                        var curReleasePlanDetailResult = this.CreateReleaseDetailResult(releasePlanDetail.DetailId, releasePlanDetail.ProcessTechOrderCode, successMessage, workOrder.No);
                        // A success row is added for each detail whose order and link were both
                        // saved.
                        curReleasePlanResult.Details.Add(curReleasePlanDetailResult);
                    }

                    //判断计划明细是否都生成了工单，是则设置下达计划主结果成功
                    if (curReleasePlanResult.IsSuccess)
                    {
                        // This is reached only when every detail succeeded;
                        // SetReleasePlanMainResult appends the success text to the plan message.
                        this.SetReleasePlanMainResult(curReleasePlanResult, true, successMessage, releasePlanData.PlanTaskId); //下达成功
                    }
                }
                catch (Exception ex)
                {
                    // An unexpected exception fails the whole plan, and its text is appended to
                    // the plan message.
                    string errorMeassage = StringExtension.L10nFormat("计划下达异常: {0} ", ex.Message);
                    this.SetReleasePlanMainResult(curReleasePlanResult, false, errorMeassage, releasePlanData.PlanTaskId); //下达失败
                }
                finally
                {
                    // The finally block adds the result on every path: success, failure, continue
                    // and exception.
                    releasePlanResults.Add(curReleasePlanResult);
                }
            }

            return releasePlanResults;
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <param name="curReleasePlanData">完整计划数据</param>
        /// <param name="curReleasePlanResult">传出结果</param>
        private void ValidataReleasePlanData(ReleasePlanData curReleasePlanData, ReleasePlanResult curReleasePlanResult)
        {
            //验证主数据
            this.ValidataReleasePlanDataMain(curReleasePlanData, curReleasePlanResult);

            //验证明细数据
            this.ValidataReleasePlanDataDetails(curReleasePlanData.Details, curReleasePlanResult, curReleasePlanData.PlanTaskId);
        }

        /// <summary>
        /// 验证主数据
        /// </summary>
        /// <param name="curReleasePlanData">当前计划数据</param>
        /// <param name="curReleasePlanResult">当前计划结果</param>
        private void ValidataReleasePlanDataMain(ReleasePlanData curReleasePlanData, ReleasePlanResult curReleasePlanResult)
        {
            // All main-level errors are gathered into one message instead of stopping at the first
            // one.
            StringBuilder stringBuilder = new StringBuilder();
            if (string.IsNullOrWhiteSpace(curReleasePlanData.PlanTaskId))
            {
                stringBuilder.Append(StringExtension.L10N("计划任务ID不能为空"));
            }

            if (string.IsNullOrWhiteSpace(curReleasePlanData.PlanNo))
            {
                stringBuilder.Append(StringExtension.L10N("计划单号不能为空"));
            }

            // A plan task that already has a union was released before, so it is rejected to keep
            // one union per plan task id.
            TaskUnion taskUnion = AppRuntime.Service.Resolve<ApsMesTaskController>().GetTaskUnion(curReleasePlanData.PlanTaskId);
            if (taskUnion != null)
            {
                stringBuilder.Append(StringExtension.L10nFormat("计划任务ID[{0}]已存在下达信息!", curReleasePlanData.PlanTaskId));
            }

            if (curReleasePlanData.WipResourceId <= 0)
            {
                stringBuilder.Append(StringExtension.L10N("生产资源Id不能<=0"));
            }

            // The lookup runs even after a non-positive id has been reported, so such an id can
            // add both messages.
            var wipResource = RF.GetById<WipResource>(curReleasePlanData.WipResourceId);
            if (wipResource == null)
            {
                stringBuilder.Append(StringExtension.L10nFormat("生产资源ID[{0}]对应的实体不存在!", curReleasePlanData.WipResourceId));
            }

            if (curReleasePlanData.WorkShopId <= 0)
            {
                stringBuilder.Append(StringExtension.L10N("车间ID不能<=0"));
            }

            var workShop = RF.GetById<Enterprise>(curReleasePlanData.WorkShopId);
            if (workShop == null)
            {
                stringBuilder.Append(StringExtension.L10nFormat("车间ID[{0}]对应的实体不存在!", curReleasePlanData.WorkShopId));
            }

            // Mould and mould barcode ids are optional: null passes, but any given value must be
            // positive.
            if (curReleasePlanData.MouldId != null && curReleasePlanData.MouldId <= 0)
            {
                stringBuilder.Append(StringExtension.L10N("模具ID不能<=0"));
            }

            if (curReleasePlanData.MouldBarId != null && curReleasePlanData.MouldBarId <= 0)
            {
                stringBuilder.Append(StringExtension.L10N("模具条码ID不能<=0"));
            }

            // A plan with no details fails here, and the detail validation that follows then has
            // nothing to check.
            if (!curReleasePlanData.Details.Any())
            {
                stringBuilder.Append(StringExtension.L10N("下达计划明细数据不存在!"));
            }

            if (stringBuilder.Length > 0)
            {
                // The plan-level text is recorded only when at least one main check failed.
                this.SetReleasePlanMainResult(curReleasePlanResult, false, stringBuilder.ToString(), curReleasePlanData.PlanTaskId); //下达失败
            }
        }

        /// <summary>
        /// 验证下达计划明细数据
        /// </summary>
        /// <param name="details">传入的划计划明细数据</param>
        /// <param name="curReleasePlanResult">传出的计划下达结果</param>
        /// <param name="planTaskId">当前操作的计划ID</param>
        private void ValidataReleasePlanDataDetails(List<ReleasePlanDetail> details, ReleasePlanResult curReleasePlanResult, string planTaskId)
        {
            // The database time is read once and used as "now" for every detail, so all details
            // are checked against the same moment.
            var dbTime = RepositoryFactory.Find<TaskUnion>().GetDbTime();
            foreach (var detail in details)
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (string.IsNullOrWhiteSpace(detail.DetailId)) stringBuilder.Append(StringExtension.L10N("下达计划明细ID不能为空!"));

                // A detail id that is already linked to a union was released before and is
                // rejected.
                TaskUnionDetail tmpDetailTask = AppRuntime.Service.Resolve<ApsMesTaskController>().GetTaskUnionDetail(detail.DetailId);
                if (tmpDetailTask != null) stringBuilder.Append(StringExtension.L10nFormat("明细ID[{0}]已存在下达信息!", detail.DetailId));

                //检查客户
                if (detail.CustomerId != null && detail.CustomerId <= 0) stringBuilder.Append(StringExtension.L10N("下达计划明细的客户ID不能<=0!"));

                //检查物料
                if (detail.ItemId <= 0) stringBuilder.Append(StringExtension.L10N("下达计划明细的物料ID不能<=0"));
                // The item lookup runs even after a non-positive id has been reported.
                var item = RF.GetById<Item>(detail.ItemId);
                if (item == null) stringBuilder.Append(StringExtension.L10nFormat("物料ID[{0}]对应的实体不存在!", detail.ItemId));

                if (string.IsNullOrWhiteSpace(detail.ProcessTechOrderCode)) stringBuilder.Append(StringExtension.L10N("工艺单编号不能为空!"));
                if (string.IsNullOrWhiteSpace(detail.ProductionOrderCode)) stringBuilder.Append(StringExtension.L10N("生产订单编号不能为空!"));
                // Amounts below 1 are rejected, so 0.5 fails while 1 passes.
                if (detail.PlanAmount < 1) stringBuilder.Append(StringExtension.L10nFormat("数量[{0}]不合法!", detail.PlanAmount));

                //检查计划生产时间
                if (detail.PlanStartTime < dbTime) stringBuilder.Append(StringExtension.L10nFormat("计划开始时间[{0}]不能小于当前时间[{1}]", detail.PlanStartTime, dbTime));
                // The end time must be strictly after the start time: a start and end of 08:00 and
                // 08:00 is rejected.
                if (detail.PlanEndTime <= detail.PlanStartTime) stringBuilder.Append(StringExtension.L10nFormat("计划结束时间[{0}]不能小于计划开始时间[{1}]", detail.PlanEndTime, detail.PlanStartTime));

                //检查与主物料投入数量比例
                if (detail.Proportion <= 0) stringBuilder.Append(StringExtension.L10nFormat("与主物料投入数量比例[{0}]不能<=0", detail.Proportion));

                if (stringBuilder.Length > 0)
                {
                    // Each failing detail gets one row carrying all of its messages, with an empty
                    // work order number because no order exists yet; the plan is marked failed
                    // without extra plan-level text.
                    var curReleasePlanDetailResult = this.CreateReleaseDetailResult(detail.DetailId, detail.ProcessTechOrderCode, stringBuilder.ToString(), string.Empty);
                    curReleasePlanResult.Details.Add(curReleasePlanDetailResult);
                    this.SetReleasePlanMainResult(curReleasePlanResult, false, string.Empty, planTaskId); //下达失败
                }
            }
        }

        /// <summary>
        /// 保存工单--返回生成的工单
        /// </summary>
        /// <param name="curReleasePlanData">计划数据</param>
        /// <param name="curReleasePlanDetail">明细数据</param>
        /// <param name="curReleasePlanResult">下达结果对象</param>
        /// <returns></returns>
        private WorkOrder ReleaseCreateSaveWorkOrder(ReleasePlanData curReleasePlanData, ReleasePlanDetail curReleasePlanDetail, ReleasePlanResult curReleasePlanResult)
        {
            // Any exception during creation is caught inside the call and reported as a detail
            // row, so null comes back with IsSuccess false.
            WorkOrder workOrder = this.ReleaseCreateWrorkOrder(curReleasePlanData, curReleasePlanDetail, curReleasePlanResult);

            // Saving is skipped after a failed creation, and also when the plan was already marked
            // failed.
            if (workOrder != null && curReleasePlanResult.IsSuccess)
            {
                this.ReleaseSaveWorkOrder(workOrder, curReleasePlanData, curReleasePlanDetail, curReleasePlanResult);
            }

            return workOrder;
        }

        /// <summary>
        /// 创建工单
        /// </summary>
        /// <param name="curReleasePlanData">计划数据</param>
        /// <param name="curReleasePlanDetail">计划明细</param>
        /// <param name="curReleasePlanResult">下达结果对象</param>
        /// <returns></returns>
        private WorkOrder ReleaseCreateWrorkOrder(ReleasePlanData curReleasePlanData, ReleasePlanDetail curReleasePlanDetail, ReleasePlanResult curReleasePlanResult)
        {
            WorkOrder workOrder = null;
            try
            {
                workOrder = this.CreateMesWrorkOrder(curReleasePlanData, curReleasePlanDetail);
            }
            catch (Exception ex)
            {
                // Exceptions raised while building the order, such as a missing routing version or
                // a missing BOM item, end up here and become a detail row.
                workOrder = null;
                string errorMessage = StringExtension.L10nFormat("计划下达创建工单异常: {0} ", ex.Message);
                var curReleasePlanDetailResult = this.CreateReleaseDetailResult(curReleasePlanDetail.DetailId, curReleasePlanDetail.ProcessTechOrderCode, errorMessage, string.Empty);
                curReleasePlanResult.Details.Add(curReleasePlanDetailResult);
                this.SetReleasePlanMainResult(curReleasePlanResult, false, string.Empty, curReleasePlanData.PlanTaskId); //下达失败
            }

            return workOrder;
        }

        /// <summary>
        /// 创建工单
        /// </summary>
        /// <param name="curReleasePlanData">计划主数据</param>
        /// <param name="curReleasePlanDetail">计划明细数据</param>
        /// <returns></returns>
        private WorkOrder CreateMesWrorkOrder(ReleasePlanData curReleasePlanData, ReleasePlanDetail curReleasePlanDetail)
        {
            WorkOrder workOrder = new WorkOrder();
            // The database time stamps MakeDate so that it matches the clock used in validation,
            // not the application server clock.
            DateTime dbTime = RepositoryFactory.Find<WorkOrder>().GetDbTime();
            // The Id is generated before the BOM is built and before the update at the end, both
            // of which rely on it.
            workOrder.GenerateId();
            workOrder.Source = SourceType.TOP;                                                                //来源为TOP层
            workOrder.State = WorkOrderState.Release;                                                         //发放
            // OldState starts equal to State; the cancel flow later overwrites OldState with the
            // state it closes the order from.
            workOrder.OldState = WorkOrderState.Release;                                                         //发放
            workOrder.KitType = null;                                                                   //成套类型
            workOrder.Type = curReleasePlanDetail.WorkOrderType;                                              //工单类型
            workOrder.SaleOrderNo = curReleasePlanDetail.SaleOrderCode;                                       //生产通知单
            workOrder.CustomerId = curReleasePlanDetail.CustomerId;                                            //客户ID
            workOrder.ProcessTechOrderCode = curReleasePlanDetail.ProcessTechOrderCode;                         //工艺单编号
            workOrder.BeforeTechOrderCode = curReleasePlanDetail.BeforeProcessTechOrderCodes;                  //前工序加工单
            workOrder.MakerId = AppRuntime.IdentityId;                                                         //制单着
            workOrder.MakeDate = dbTime;                                                              //制单时间
                                                                                                                 //供应商ID
            workOrder.SupplierId = curReleasePlanDetail.SupplierId;
            //打印模版
            LabelPrintTemplate labelPrintTemplate = new LabelPrintTemplate();
            labelPrintTemplate.GenerateId();
            workOrder.Template = labelPrintTemplate;
            //工单的BOM检查标记
            workOrder.LocalContext.SetExtendedProperty("IsExistBom", true);

            //如果有Bom检查信息，则创建Bom的明细托票
            this.CreateWorkOrderBom(curReleasePlanDetail, workOrder);

            //生成工单号
            workOrder.No = string.IsNullOrEmpty(curReleasePlanDetail.WorkOrder) ? AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderNo() : curReleasePlanDetail.WorkOrder;
            //生成Factory
            workOrder.FactoryId = AppRuntime.Service.Resolve<WipResourceController>().GetWipResourceById(curReleasePlanData.WipResourceId)?.FactoryId;

            #region 业务数据
            workOrder.PlanNo = curReleasePlanData.PlanNo;    //计划单号
            workOrder.ProductId = curReleasePlanDetail.ItemId;//物料ID
            workOrder.PanelQty = curReleasePlanDetail.PanelQty;//拼版/副数
            // Planned and ordered quantities are both set from PlanAmount, converted to decimal.
            workOrder.PlanQty = (decimal)curReleasePlanDetail.PlanAmount;//计划数量
            workOrder.OrderQty = (decimal)curReleasePlanDetail.PlanAmount;//订单数量
            workOrder.FinishQty = 0;//完成数量
            workOrder.PlanBeginDate = curReleasePlanDetail.PlanStartTime; //计划开始时间/生产时间
            workOrder.PlanEndDate = curReleasePlanDetail.PlanEndTime;   //计划完成时间
            #endregion

            //根据90表计划的工艺路线自动分配工单的工艺路线版本
            var processSegmentId = RF.GetById<ProcessTech>(curReleasePlanDetail.ProcessTechId)?.ProcessSegmentId;
            var vers = AppRuntime.Service.Resolve<RoutingSettingController>().AutoRoutingVersions(workOrder.Type, workOrder.PlanBeginDate, workOrder.ProductId, null, processSegmentId);
            // Only a candidate marked as default is taken; if none is, Version stays null unless a
            // panel order supplies one.
            workOrder.Version = vers.FirstOrDefault(x => x.IsDefault == YesNo.Yes);

            workOrder.IsCommonMode = curReleasePlanData.IsSameMode;
            workOrder.IsMainMaterial = curReleasePlanDetail.IsMainItem;
            workOrder.Proportion = (decimal)curReleasePlanDetail.Proportion;
            workOrder.ProcessSegmentId = processSegmentId;//工序段Id
            workOrder.ProcessTechId = curReleasePlanDetail.ProcessTechId;//工艺Id
            workOrder.ProductionOrderCode = curReleasePlanDetail.ProductionOrderCode;
            // The panel order is looked up by number in the database, which is why the release
            // loop saves panel orders before the others.
            workOrder.PanelWorkOrder = this.Query<Core.WorkOrders.WorkOrder>().Where(p => p.No == curReleasePlanDetail.PanelWorkOrderNo).FirstOrDefault();
            if (workOrder.PanelWorkOrder != null)
            {
                // A linked panel order overrides the automatically chosen version, so an order and
                // its panel order share the same routing version.
                var panelWo = RF.GetById<WorkOrder>(workOrder.PanelWorkOrderId);
                workOrder.Version = panelWo.Version;
            }

            // A missing version throws here; ReleaseCreateWrorkOrder turns the exception into a
            // detail error row.
            if (workOrder.Version != null)
            {
                workOrder.RoutingId = workOrder.Version.RoutingId;//工艺路线Id
            }
            else
            {
                throw new ValidationException("工单的工艺路线版本不能为空！");
            }

            //是否是面板工单
            workOrder.IsPanelWorkOrder = curReleasePlanDetail.IsPanelWorkOrder;
            //工单，工单Bom 扩展属性赋值
            AppRuntime.Service.Resolve<TaskReleaseExtensionController>().WorkOrderExtensionAssign(workOrder, curReleasePlanDetail);

            #region 更改工单时触发的事件，在这里工段一般没得到
            var erpWoSyncPropertyChanged = AppRuntime.Service.Resolve<MES.WorkOrders.Events.ErpWorkOrderPropertyChanged>();
            // The handler is attached only for these two notifications and then detached, so it
            // runs once for ProductId and once for ErpWorkOrderId and not for later changes to
            // this order.
            workOrder.PropertyChanged += erpWoSyncPropertyChanged.WorkOrderOnPropertyChanged;
            workOrder.NotifyPropertyChanged(WorkOrder.ProductIdProperty);
            workOrder.NotifyPropertyChanged(WorkOrder.ErpWorkOrderIdProperty);
            workOrder.PropertyChanged -= erpWoSyncPropertyChanged.WorkOrderOnPropertyChanged;
            #endregion

            var workOrderController = AppRuntime.Service.Resolve<WorkOrderController>();
            var resView = workOrderController.GetWorkOrderResource();
            double? workShopId = resView.WorkShopId;
            double? resourceId = resView.ResourceId;

            // Writes the workshop and resource from GetWorkOrderResource straight to the row with
            // this order's Id; ReleaseSaveWorkOrder also passes the same two values to
            // SaveWorkOrder.
            DB.Update<WorkOrder>().Set(p => p.WorkShopId, workShopId)  //设置工单车间
                .Set(p => p.ResourceId, resourceId)     //设置工单资源
                .Where(p => p.Id == workOrder.Id).Execute();   //工单条件
            
            return workOrder;
        }

        /// <summary>
        /// 创建Bom的明细托票
        /// </summary>
        /// <param name="data">From PDLP</param>
        /// <param name="workOrder">目标工单</param>
        private void CreateWorkOrderBom(ReleasePlanDetail data, WorkOrder workOrder)
        {
            // Lines are grouped by ItemId, so each item gets one BOM row.
            data.BomDetails
                .GroupBy(p => p.ItemId)
                .ForEach(gkey =>
                {
                    double itemId = gkey.Key;
                    var item = RF.GetById<Item>(itemId);
                    if (item == null)
                    {
                        // A missing item aborts the whole work order creation; the exception is
                        // reported as a detail error by ReleaseCreateWrorkOrder.
                        throw new EntityNotFoundException(typeof(Item), itemId);
                    }

                    var bomDetails = gkey.ToList();
                    // Quantities of lines for the same item are added together: two lines for one
                    // item with SingleQty 2 and 3 give one BOM row with SingleQty 5.
                    decimal amount = bomDetails.Sum(p => p.SingleQty);
                    // Every other field, including RequireQty and the property values, is taken
                    // from the group's first line; the values on later lines for that item are not
                    // used.
                    var definedValues = bomDetails.FirstOrDefault();

                    WorkOrderBom bom = new WorkOrderBom
                    {
                        Item = item,
                        WorkOrder = workOrder,
                        SingleQty = amount,
                        RequireQty = definedValues.RequireQty,
                        IsRecoilItem = definedValues.IsRecoilItem,
                        IsVritualItem = definedValues.IsVritualItem,
                        IsByBill = definedValues.IsByBill,
                        MainMaterialId = definedValues.MainItemId,
                        Remark = definedValues.Remark,
                    };

                    // The BOM Id must exist before its property values are built, because each
                    // value stores BomId.
                    bom.GenerateId();
                    foreach (var pv in definedValues.PropertyValues)
                    {
                        WorkOrderBomPropertyValue p = new WorkOrderBomPropertyValue
                        {
                            Value = pv.Value,
                            DefinitionId = pv.DefinitionId,
                            BomId = bom.Id,
                        };
                        p.GenerateId();

                        bom.PropertyValueList.Add(p);
                    }

                    //工单，工单Bom 扩展属性赋值
                    AppRuntime.Service.Resolve<TaskReleaseExtensionController>().WorkOrderBomExtensionAssign(bom, definedValues);

                    workOrder.BomList.Add(bom);
                });
            // A second pass adds alternatives after all BOM rows exist, so a line may name a main
            // item that appears later in the input.
            data.BomDetails
                .Where(p => p.MainItemId != null)
                .ForEach(bomDtl =>
                {
                    var target = workOrder.BomList.FirstOrDefault(p => p.ItemId == bomDtl.MainItemId);
                    // A line whose main item has no BOM row adds no alternative and is skipped
                    // without an error.
                    if (target != null)
                        target.AlternativeList.Add(new WorkOrderBomAlternative { ItemId = bomDtl.ItemId });
                });
        }

        /// <summary>
        /// 保存工单
        /// </summary>
        /// <param name="workOrder">工单</param>
        /// <param name="releasePlanData">完整计划数据</param>
        /// <param name="releasePlanDetail">计划明细数据</param>
        /// <param name="releasePlanResult">传出结果</param>
        private void ReleaseSaveWorkOrder(WorkOrder workOrder, ReleasePlanData releasePlanData, ReleasePlanDetail releasePlanDetail, ReleasePlanResult releasePlanResult)
        {
            WorkOrderController workOrderController = AppRuntime.Service.Resolve<WorkOrderController>();
            // The workshop and resource are read before the try block and are passed to
            // SaveWorkOrder below.
            var resView = workOrderController.GetWorkOrderResource();
            double? workShopId = resView.WorkShopId;
            double? resourceId = resView.ResourceId;

            try
            {
                //验证工单信息
                this.ReleaseValidateSavingWorkOrder(workOrder, releasePlanData, releasePlanDetail, releasePlanResult);
                // A validation failure has already recorded a detail row and marked the plan
                // failed, so the order is not saved.
                if (!releasePlanResult.IsSuccess)
                {
                    return;
                }

                // Only a newly built order is expected here; any other persistence status throws,
                // and the catch below reports it as a detail error.
                if (workOrder.PersistenceStatus == PersistenceStatus.New)
                {
                    WorkOrderController workOrderServ = AppRuntime.Service.Resolve<WorkOrderController>();
                    workOrder.Layout = null;

                    //保存
                    WorkOrder workOrderSaved = workOrderServ.SaveWorkOrder(workOrder, workOrder.Template, WorkOrderLogType.Release, workShopId, resourceId, "APS发放", false);
                    workOrderSaved.MarkSaved();
                }
                else
                {
                    throw new ValidationException("工单实体的持久化对象状态不是New，请和开发人员联系。");
                }
            }
            catch (Exception ex)
            {
                // Any save exception becomes a detail row with no work order number, and the plan
                // is marked failed.
                string errorMeassage = StringExtension.L10nFormat("计划下达保存工单异常: {0} ", ex.Message);
                var curReleasePlanDetailResult = this.CreateReleaseDetailResult(releasePlanDetail.DetailId, releasePlanDetail.ProcessTechOrderCode, errorMeassage, string.Empty);
                releasePlanResult.Details.Add(curReleasePlanDetailResult);
                this.SetReleasePlanMainResult(releasePlanResult, false, string.Empty, releasePlanData.PlanTaskId); //下达失败
            }
        }

        /// <summary>
        /// 验证工单信息
        /// </summary>
        /// <param name="workOrder">工单</param>
        /// <param name="releasePlanData">完整计划数据</param>
        /// <param name="releasePlanDetail">计划明细数据</param>
        /// <param name="releasePlanResult">传出结果</param>
        private void ReleaseValidateSavingWorkOrder(WorkOrder workOrder, ReleasePlanData releasePlanData, ReleasePlanDetail releasePlanDetail, ReleasePlanResult releasePlanResult)
        {
            //1.验证工单信息
            StringBuilder errStr = this.ValidateSavingWorkOrder(workOrder);
            // Every problem found is reported together in one detail row.
            if (errStr.Length > 0)
            {
                var curReleasePlanDetailResult = this.CreateReleaseDetailResult(releasePlanDetail.DetailId, releasePlanDetail.ProcessTechOrderCode, errStr.ToString(), string.Empty);
                releasePlanResult.Details.Add(curReleasePlanDetailResult);
                this.SetReleasePlanMainResult(releasePlanResult, false, string.Empty, releasePlanData.PlanTaskId); //下达失败
            }
        }

        /// <summary>
        /// 验证工单对象
        /// </summary>
        /// <param name="workOrder">工单对象</param>
        /// <returns>验证结果</returns>
        private StringBuilder ValidateSavingWorkOrder(WorkOrder workOrder)
        {
            StringBuilder errStr = new StringBuilder();

            // At most one package rule detail may be flagged as the inbound-stock label; two or
            // more are rejected.
            if (workOrder.PackageRuleDetailList.Where(p => p.IsInStockLabel).ToList().Count > 1)
                errStr.Append(StringExtension.L10N("包装规则入库标签只能选择一个"));

            //判断是否需要打印标签包装模板配置
            var printTemplateConfigValue = ConfigService.GetConfig(new PrintTemplateConfig(), typeof(WorkOrder));
            // The three template checks apply only when the print template configuration for
            // WorkOrder says a template is needed.
            if (printTemplateConfigValue.IsNeed)
            {
                if (workOrder.Template.NumberRule == null) errStr.Append(StringExtension.L10N("条码规则不能为空"));
                if (workOrder.Template.LabelTemplate == null) errStr.Append(StringExtension.L10N("标签模板不能为空"));
                if (workOrder.Template.PackingTemplate == null) errStr.Append(StringExtension.L10N("包装模板不能为空"));
            }

            return errStr;
        }

        /// <summary>
        /// 保存计划生产关联表
        /// </summary>
        /// <param name="releasePlanData">完整计划数据</param>
        /// <param name="releasePlanResult">传出结果</param>
        /// <returns></returns>
        private TaskUnion ReleaseSaveTaskUnion(ReleasePlanData releasePlanData, ReleasePlanResult releasePlanResult)
        {
            var taskUnion = this.CreateTaskUnion(releasePlanData); //创建关联对象
            try
            {
                // On a failed save, the union is still returned, but the plan is marked failed
                // with the exception text, and the caller stops before using it.
                RepositoryFactory.Save(taskUnion); //保存关联对象
            }
            catch (Exception ex)
            {
                string errorMeassage = StringExtension.L10nFormat("计划下达保存关联异常: {0} ", ex.Message);
                this.SetReleasePlanMainResult(releasePlanResult, false, errorMeassage, releasePlanData.PlanTaskId); //下达失败
            }

            return taskUnion;
        }

        /// <summary>
        ///  保存计划任务明细
        /// </summary>
        /// <param name="releasePlanData">完整计划数据对象</param>
        /// <param name="releasePlanDetail">计划明细对象</param>
        /// <param name="releasePlanResult">传出结果</param>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="taskUnionId">计划生产关联Id</param>
        private void ReleaseSaveTaskUnionDetail(ReleasePlanData releasePlanData, ReleasePlanDetail releasePlanDetail, ReleasePlanResult releasePlanResult, double workOrderId, double taskUnionId)
        {
            try
            {
                //创建明细
                TaskUnionDetail taskUnionDetail = this.CreateTaskUnionDetail(releasePlanDetail, workOrderId, taskUnionId);
                //保存明细
                RepositoryFactory.Save(taskUnionDetail);
            }
            catch (Exception ex)
            {
                string errorMeassage = StringExtension.L10nFormat("计划下达保存计划任务明细异常: {0} ", ex.Message);
                var curReleasePlanDetailResult = this.CreateReleaseDetailResult(releasePlanDetail.DetailId, releasePlanDetail.ProcessTechOrderCode, errorMeassage, string.Empty);
                releasePlanResult.Details.Add(curReleasePlanDetailResult);
                this.SetReleasePlanMainResult(releasePlanResult, false, string.Empty, releasePlanData.PlanTaskId); //下达失败
            }
        }

        /// <summary>
        /// 创建关联对象
        /// </summary>
        /// <param name="releasePlanData">完整计划数据</param>
        /// <returns></returns>
        private TaskUnion CreateTaskUnion(ReleasePlanData releasePlanData)
        {
            var taskUnion = new TaskUnion();
            taskUnion.GenerateId();
            // PlanTaskId is the key that later release and cancel calls use to find this union
            // through GetTaskUnion.
            taskUnion.PlanTaskId = releasePlanData.PlanTaskId;
            taskUnion.PlanNo = releasePlanData.PlanNo;
            taskUnion.MouldId = releasePlanData.MouldId;
            taskUnion.MouldBarId = releasePlanData.MouldBarId;
            taskUnion.IsSameMode = releasePlanData.IsSameMode;
            taskUnion.WorkShopId = releasePlanData.WorkShopId;
            // The plan's WIP resource id is stored as the union's ResourceId.
            taskUnion.ResourceId = releasePlanData.WipResourceId;

            return taskUnion;
        }

        /// <summary>
        /// 创建计划任务明细
        /// </summary>
        /// <param name="releasePlanDetail">计划任务明细对象</param>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="taskUnionId">计划生产关联Id</param>
        /// <returns></returns>
        private TaskUnionDetail CreateTaskUnionDetail(ReleasePlanDetail releasePlanDetail, double workOrderId, double taskUnionId)
        {
            TaskUnionDetail taskUnionDetail = new TaskUnionDetail();
            // DetailId is the key that later release validation uses to reject a detail that was
            // already released.
            taskUnionDetail.DetailId = releasePlanDetail.DetailId;
            taskUnionDetail.CustomerId = releasePlanDetail.CustomerId;
            taskUnionDetail.ProcessTechOrderCode = releasePlanDetail.ProcessTechOrderCode;
            taskUnionDetail.ProductionOrderNo = releasePlanDetail.ProductionOrderCode;
            taskUnionDetail.IsMainItem = releasePlanDetail.IsMainItem;
            // A new link starts with TotalQty 0 and IsFinish false.
            taskUnionDetail.TotalQty = 0;
            taskUnionDetail.IsFinish = false;
            // These two ids tie the detail to its work order and its union; the cancel flow reads
            // them back through DetailList and detail.WorkOrder.
            taskUnionDetail.WorkOrderId = workOrderId;
            taskUnionDetail.TaskUnionId = taskUnionId;

            return taskUnionDetail;
        }
    }
}
