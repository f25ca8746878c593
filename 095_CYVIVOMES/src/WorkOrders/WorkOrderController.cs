/*
 * Serves work-order reads and writes for the MES: filtered and paged queries, creating, copying,
 * saving and editing orders, state changes such as pause, resume, finish, close, open and delete,
 * quantity counters, and rebuilding an order's routing processes and process BOMs from a layout.
 * Multi-step writes run inside a TransactionScope on the MES database key and call Complete last.
 * Methods that both write in a scope and publish on AppRuntime.EventBus publish only after that
 * scope ends. Resume, Pause, FinishWo, Close and Delete first pass through
 * ValidateChangedStateArgument and log through SaveWorkOrderLog inside their scope. Close, Open
 * and Delete call the external order interface before any local row changes.
 */
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.Routings.RoutingBoms;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Runtime;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.Configs;
using CYVIVO.MES.WorkOrders.Events;
using CYVIVO.MES.WorkOrders.Models;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Routings;
using CYVIVO.Tech.Routings.Technologys;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;
using CYVIVO.Data;

namespace CYVIVO.MES.WorkOrders
{
    public partial class WorkOrderController : DomainController
    {
        /// <summary>
        /// APP接口：获取工单列表
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        [ApiService("获取工单列表")]
        [return: ApiReturn("分页工单信息 " + nameof(PagingBaseDataInfo))]
        public virtual PagingBaseDataInfo GetPagingWorkOrdertInfos([ApiParameter("工单查询信息")] WorkOrderQueryInfo queryInfo)
        {
            // When the caller omits paging, PageNumber falls back to 1 and PageSize to
            // int.MaxValue - 1, so one page holds every matching order. IsNeedCount asks the query
            // for a total so that orders.TotalCount can be copied into the result below.
            PagingInfo pagingInfo = new PagingInfo
            {
                PageNumber = queryInfo.PageNumber ?? 1,
                PageSize = queryInfo.PageSize ?? int.MaxValue - 1,
                IsNeedCount = true,
            };

            EntityList<WorkOrder> orders;
            // A non-empty StateList selects the overload that keeps only orders whose state value
            // is in the list. Otherwise the overload used drops Close and Finish orders. Both
            // restrict to ResourceId and to numbers containing Keyword, so with no StateList a
            // client sees every order of the resource that is still open.
            if (queryInfo.StateList != null && queryInfo.StateList.Count > 0)
                orders = GetWorkOrders(queryInfo.ResourceId, queryInfo.StateList, queryInfo.Keyword, pagingInfo);
            else
                orders = GetWorkOrders(pagingInfo, queryInfo.Keyword, queryInfo.ResourceId);

            List<BaseDataInfo> infos = new List<BaseDataInfo>();
            orders.ForEach(workOrder =>
            {
                // Only the id and number are kept: Code and Name both carry workOrder.No, which is
                // all the app list needs to show and pick an order.
                infos.Add(new BaseDataInfo()
                {
                    Id = workOrder.Id,
                    Code = workOrder.No,
                    Name = workOrder.No
                });
            });

            PagingBaseDataInfo result = new PagingBaseDataInfo();
            result.PageNumber = pagingInfo.PageNumber;
            result.PageSize = pagingInfo.PageSize;
            // TotalCount is the count of all matches, not of this page. With PageSize 20 and 45
            // matches, the result holds 20 entries and TotalCount 45.
            result.TotalCount = orders.TotalCount;
            result.DataInfos.AddRange(infos);
            return result;
        }

        /// <summary>
        /// APP接口：获取工单工艺路线工序列表
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        [ApiService("获取工单工艺路线工序列表")]
        [return: ApiReturn("工序列表 List<BaseDataInfo>")]
        public virtual List<BaseDataInfo> GetRoutingProcessInfo([ApiParameter("工单ID")] double workOrderId)
        {
            List<BaseDataInfo> processInfos = new List<BaseDataInfo>();
            // A missing order raises ValidationException instead of returning an empty list, so
            // the app can tell "no such order" apart from "order without processes".
            var workorder = this.GetById<WorkOrder>(workOrderId);
            if (workorder == null) throw new ValidationException("找不到该工单！");
            foreach (var rProcess in workorder.RoutingProcessList)
            {
                BaseDataInfo info = new BaseDataInfo();
                // A routing process without ProcessId is reported with Id 0, and when Process is
                // not loaded, Code and Name are null. The process name fills both fields, and the
                // list keeps the order of RoutingProcessList.
                info.Id = rProcess.ProcessId.GetValueOrDefault();
                info.Code = rProcess.Process?.Name;
                info.Name = rProcess.Process?.Name;
                processInfos.Add(info);
            }
            return processInfos;
        }


        /// <summary>
        /// 获取自动生成任务单车间资源
        /// </summary>
        /// <returns></returns>
        public virtual WorkOrderResourceViewModel GetWorkOrderResource()
        {
            // Reads the WoDispatchConfig stored for WorkOrder. Both WorkShopId and ResourceId must
            // be present and above zero. A missing config, or either id null or ≤ 0, throws, so
            // callers such as CopyWorkOrder cannot go on without a configured workshop and
            // resource.
            var config = ConfigService.GetConfig(new WoDispatchConfig(), typeof(WorkOrder));
            if (null == config || config.WorkShopId == null || config.WorkShopId <= 0 || config.ResourceId == null || config.ResourceId <= 0)
            {
                throw new ValidationException("请在工单的“配置项”：【工单生成任务单配置】的配置车间和资源".L10N());
            }
            // Only the ids and their navigation objects are copied into the view model; nothing is
            // saved.
            var workOrderConfigData = new WorkOrderResourceViewModel();
            workOrderConfigData.WorkShopId = config.WorkShopId;
            workOrderConfigData.WorkShop = config.WorkShop;
            workOrderConfigData.ResourceId = config.ResourceId;
            workOrderConfigData.Resource = config.Resource;
            return workOrderConfigData;
        }

        /// <summary>
        /// 保存替换料
        /// </summary>
        /// <param name="datas"></param>
        public virtual void SaveAddWorkOrderBoms(EntityList<AddWorkOrderBom> datas)
        {
            // Every row is checked before the transaction opens. One row with ItemId ≤ 0 or
            // RequireQty ≤ 0 stops the whole batch, and nothing is written.
            foreach (var item in datas)
            {
                if (item.ItemId <= 0) throw new ValidationException("【物料】不能为空".L10N());
                if (item.RequireQty <= 0) throw new ValidationException("【需求量】应该大于零".L10N());
            }

            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // The list is saved first. Then each distinct WorkOrderId is uploaded once through
                // IInterfaseProductOrder, so five rows spread over two orders give two uploads.
                // The uploads run inside the scope, so Complete is reached only if every upload
                // returns without throwing.
                RepositoryFactory.Save(datas);

                var proWoIds = datas.Select(p => p.WorkOrderId).Distinct().ToList();
                foreach (var proWoId in proWoIds)
                {
                    AppRuntime.Service.Resolve<IInterfaseProductOrder>().UploadAddWorkOrderBom(proWoId);
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// 标记删除替换料
        /// </summary>
        /// <param name="woBomIds"></param>
        public virtual void MarkDeleteWorkOrderBoms(List<double> woBomIds)
        {
            // Marks rows as deleted by setting IsDelete in one UPDATE instead of removing them.
            // Ids that match no row are ignored, and an empty list changes nothing. No log or
            // event is written.
            DB.Update<WorkOrderBom>()
                .Set(p => p.IsDelete, true)
                .Where(p => woBomIds.Contains(p.Id))
                .Execute();
        }


        /// <summary>
        /// 获取工单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetWorkOrderNo()
        {
            // The number comes from the BacodeRule of WorkOrderNoConfig, and a missing config or
            // rule throws ValidationException. One segment is requested and the first is returned,
            // so the result is null if the rule yields none.
            var config = ConfigService.GetConfig(new WorkOrderNoConfig(), typeof(WorkOrder));

            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到工单号生成规则,请检查规则配置".L10N());

            return AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }
        /// <summary>
        ///根据销售订单编号查找客户Id
        /// </summary>
        /// <param name="SaleOrderNo"></param>
        /// <returns></returns>
        public virtual double GetCustomerId(string SaleOrderNo)
        {
            // Returns 0 when no SaleOrder has this Code, and the CustomerId of the first match
            // when several do. Callers must treat 0 as "not found".
            double result = 0;
            var so = this.Query<SaleOrder>().Where(p => p.Code == SaleOrderNo).FirstOrDefault();
            if (so != null)
            {
                result = so.CustomerId;
            }
            return result;
        }
        /// <summary>
        /// 获取工单批号
        /// </summary>
        /// <param name="num">需要的生成的批次号数量</param>
        /// <returns></returns>
        public virtual List<string> GetWorkOrderLot(int num = 1)
        {

            // Uses the same config as GetWorkOrderNo but takes its LotCodeRule, and asks for num
            // segments in one call, returning all of them.
            var config = ConfigService.GetConfig(new WorkOrderNoConfig(), typeof(WorkOrder));

            if (config == null || config.LotCodeRule == null)
                throw new ValidationException("未找到工单批次号生成规则,请检查规则配置".L10N());

            return AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.LotCodeRule.Id, num).ToList();
        }


        /// <summary>
        /// 修改工单
        /// </summary>
        /// <param name="workOrder"></param>
        public virtual void UpdateWorkOrder(WorkOrder workOrder, LabelPrintTemplate template, bool IsWeb = false, bool isErp = false)
        {
            // order is the stored row and workOrder the edited copy sent in. Comparing the two
            // decides, further down, which event is published after commit.
            var order = this.GetById<WorkOrder>(workOrder.Id);

            //小屏更新工单验证
            if (order.IsPause != YesNo.Yes && !isErp)
                throw new ValidationException(@"工单:{0} 非暂停状态,不允许修改".L10nFormat(order.No));

            // With isErp true, these checks and the pause check above are all skipped. Otherwise
            // the stored order must be paused, and the edit must keep a version with a layout, at
            // least one routing process, and at least one process that has a parameter.
            if ((workOrder.Version == null || workOrder.Version.Layout == null) && !isErp)
                throw new ValidationException("工单工艺路线版本不能为空".L10N());
            if (workOrder.RoutingProcessList.Count == 0 && !isErp)
                throw new ValidationException("工单工艺路线工序为空，请检查工艺路线".L10N());
            if (!workOrder.RoutingProcessList.Any(p => p.ParameterList.Count > 0) && !isErp)
                throw new ValidationException("工单工艺路线工序参数为空，请检查工艺路线".L10N());

            bool isChangedRoutingVersion = false;//工艺路线版本变化
            bool isChangedRoutingObj = false;//属性变化
            bool isGenerateBoms = false; //是否生成物料
            bool isGenerateProcessBoms = false;//是否生成工艺路线工序物料
            // A new version or planned quantity counts only when IsReGenerateTask is set, and then
            // the edit event is raised. Otherwise a change to resource, workshop, plan dates or a
            // dirty ProcessBomList raises the dispatch-task update event. Example: PlanQty
            // changing from 100 to 120 with IsReGenerateTask true gives WorkOrderEditEvent. The
            // same change with it false falls to the else branch and publishes nothing unless one
            // of those other fields also changed.
            if ((order.VersionId != workOrder.VersionId || order.PlanQty != workOrder.PlanQty) && workOrder.IsReGenerateTask)
            {
                isChangedRoutingVersion = true;
            }
            else
            {
                if (order.ResourceId != workOrder.ResourceId ||
                    order.WorkShopId != workOrder.WorkShopId ||
                    order.PlanBeginDate != workOrder.PlanBeginDate ||
                    order.PlanEndDate != workOrder.PlanEndDate ||
                    workOrder.ProcessBomList.IsDirty)
                {
                    isChangedRoutingObj = true;
                    // This flag becomes ProcessBomDirty on the update event, telling subscribers
                    // that the process BOM rows were edited.
                    if (workOrder.ProcessBomList.IsDirty) isGenerateProcessBoms = true;
                }
            }

            if (workOrder.BomList.IsDirty)
            {
                isGenerateBoms = true;
                // Only newly added BOM lines whose Source is not Create are touched. They become
                // Default, take the ReserveNo of the first stored line that has one, and get their
                // own Id as ReserveLineNo text.
                foreach (var item in workOrder.BomList)
                {
                    if (item.PersistenceStatus == PersistenceStatus.New)
                    {
                        if (item.Source != SourceType.Create)
                        {
                            item.Source = SourceType.Default;
                            item.ReserveNo = order.BomList.Where(p => p.ReserveNo.IsNotEmpty()).FirstOrDefault().ReserveNo;
                            var maxReserveLineNo = order.BomList.Where(p => p.Source == SourceType.Default).Max(p => p.ReserveLineNo);
                            int reserveLineNo = 1001;
                            int.TryParse(maxReserveLineNo, out reserveLineNo);
                            reserveLineNo = reserveLineNo == 0 ? 1001 : reserveLineNo;
                            item.ReserveLineNo = item.Id.ToString();
                        }
                    }
                }
            }
            // Layout, template, deletions and the save share one scope. The events further down
            // are published only after it closes.
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                //创建工艺路线Layout
                if (workOrder.Layout == null && workOrder.VersionId != null && workOrder.Version != null)
                {
                    WorkOrderRoutingLayout routingLayout = new WorkOrderRoutingLayout();
                    routingLayout.Layout = workOrder.Version.Layout.Layout;
                    routingLayout.PersistenceStatus = PersistenceStatus.New;
                    RepositoryFactory.Save(routingLayout);
                    workOrder.Layout = routingLayout;
                }
                //如果是WEB小屏或者APP大屏修改了工单，需要创建一个新的标签模版模块，客户端某些操作(进站等)会修改工单状态，
                //如果前端处于编辑工单状态，此时需要工单状态为新建(序列化的数据作为约束)
                if (!IsWeb || template != null)
                {
                    if (template == null)
                        template = new LabelPrintTemplate();
                    RepositoryFactory.Save(template);
                    workOrder.Template = template;
                    workOrder.Template.PersistenceStatus = PersistenceStatus.Modified;
                }

                // Forces the repository to treat the incoming copy as an update of the existing
                // row rather than an insert.
                workOrder.PersistenceStatus = PersistenceStatus.Modified;

                //WEN端修改工单，包装单元关系子类对象都是新增
                if (IsWeb && workOrder.PackageRuleDetailList.Any(p => p.PersistenceStatus == PersistenceStatus.New))
                {
                    order.PackageRuleDetailList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Delete);
                    RepositoryFactory.Save(order);
                }

                if (IsWeb)
                {
                    //编辑后 工艺路线工序数量第一个映射会多
                    var routingProcessIds = workOrder.RoutingProcessList.Select(p => p.Id).ToArray();
                    // Stored routing processes whose Id is absent from the incoming list are
                    // deleted directly, so rows dropped during editing do not survive the
                    // aggregate save.
                    DB.Delete<WorkOrderRoutingProcess>()
                        .Where(p => p.WorkOrderId == workOrder.Id && !routingProcessIds.Contains(p.Id))//有时候routingProcessIds为空
                        .Execute();
                }
                // Every stored process BOM row of this order is removed by a direct statement
                // before workOrder is saved.
                DB.Delete<WorkOrderProcessBom>().Where(p => p.WorkOrderId == workOrder.Id).Execute();
                RepositoryFactory.Save(workOrder);
                tran.Complete();
            }

            // At most one event is published, and a version or quantity change takes precedence
            // over the other field changes. Both events carry the edited workOrder, not the stored
            // one.
            if (isChangedRoutingVersion)
            {
                AppRuntime.EventBus.Publish(new WorkOrderEditEvent { WorkOrder = workOrder });
            }
            else if (isChangedRoutingObj)
            {
                AppRuntime.EventBus.Publish(new WorkOrderUpdateDispathTaskEvent
                {
                    WorkOrder = workOrder,
                    ProcessBomDirty = isGenerateProcessBoms
                });
            }
        }

        /// <summary>
        /// 保存工单
        /// </summary>
        /// <param name="workOrder"></param>
        public virtual WorkOrder SaveWorkOrder(WorkOrder workOrder, LabelPrintTemplate template, WorkOrderLogType wologType, double? workshopId, double? resourceId, string reason = "", bool isMatchLawnWo = false)
        {
            // A null order throws ArgumentNullException before any validation runs.
            if (workOrder == null)
                throw new ArgumentNullException("workOrder");
            //erp接口创建，不需要验证
            if (reason != "接口工单创建")
            {
                // The exact reason text used for interface-created orders skips all of these
                // checks. Every other caller needs a version with a layout, routing processes,
                // distinct Index values, and at least one process with a parameter.
                if (workOrder.Version == null || workOrder.Version.Layout == null)
                {
                    throw new ValidationException("工单工艺路线版本不能为空".L10N());
                }
                if (workOrder.RoutingProcessList.Count == 0)
                {
                    throw new ValidationException("工单工艺路线工序为空，请检查工艺路线".L10N());
                }
                //工序序号不能重复
                if (workOrder.RoutingProcessList.GroupBy(x => x.Index).Any(g => g.Count() > 1))
                {
                    // Example: indexes 10, 20, 20 form a group for 20 with two members, so this
                    // throws; 10, 20, 30 passes.
                    throw new ValidationException("工单工艺路线工序存在重复，请检查工艺路线".L10N());
                }
                if (!workOrder.RoutingProcessList.Any(p => p.ParameterList.Count > 0))
                {
                    throw new ValidationException("工单工艺路线工序参数为空，请检查工艺路线".L10N());
                }
            }

            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                //工艺路线工序和物料工序的关系
                foreach (var processBom in workOrder.ProcessBomList)
                {
                    // Each process BOM takes the ProcessId of the routing process it points to
                    // through RoutingProcessId. Rows whose routing process is not in the list keep
                    // their own ProcessId.
                    var rProcess = workOrder.RoutingProcessList.FirstOrDefault(p => p.Id == processBom.RoutingProcessId);
                    if (rProcess != null) processBom.ProcessId = rProcess.ProcessId;
                }

                //创建工艺路线Layout
                if (workOrder.Layout == null && workOrder.VersionId.HasValue && workOrder.Version != null)
                {
                    WorkOrderRoutingLayout routingLayout = new WorkOrderRoutingLayout();
                    routingLayout.Layout = workOrder.Version.Layout.Layout;
                    routingLayout.PersistenceStatus = PersistenceStatus.New;
                    RepositoryFactory.Save(routingLayout);
                    workOrder.Layout = routingLayout;
                }
                //创建标签模版模块
                if (template == null)
                {
                    // Unlike UpdateWorkOrder, creating an order always saves a template, a blank
                    // one if none is passed, and links it only through TemplateId.
                    template = new LabelPrintTemplate();
                }
                RepositoryFactory.Save(template);
                workOrder.TemplateId = template.Id;
                // New makes the repository insert the order together with its child lists.
                workOrder.PersistenceStatus = PersistenceStatus.New;

                // NoteType becomes Lawn when the product's MrpPerson is one of the three listed
                // codes, and Silk otherwise, including when MrpPerson is empty. Product must be
                // loaded at this point.
                if (workOrder.Product.MrpPerson.IsNotEmpty() && (workOrder.Product.MrpPerson == "A01" || workOrder.Product.MrpPerson == "A02" || workOrder.Product.MrpPerson == "A06"))
                    workOrder.NoteType = WorkOrderNoteType.Lawn;
                else
                    workOrder.NoteType = WorkOrderNoteType.Silk;

                RepositoryFactory.Save(workOrder);

                // The log needs the Id given by the save, so it follows the save inside the same
                // scope.
                SaveWorkOrderLog(workOrder.Id, wologType, reason);
                // WorkShopId and ResourceId are written by a direct UPDATE after the save, so the
                // parameters override whatever the entity held. Passing null clears them in the
                // database, while the in-memory workOrder keeps its own values.
                DB.Update<WorkOrder>()
                    .Set(p => p.WorkShopId, workshopId)
                    .Set(p => p.ResourceId, resourceId)
                    .Where(p => p.Id == workOrder.Id)
                    .Execute();
                tran.Complete();
            }
            // With isMatchLawnWo true, the create event is skipped. Otherwise it is published
            // after commit, carrying the saved order.
            if (!isMatchLawnWo)
                AppRuntime.EventBus.Publish(new WorkOrderCreateEvent { WorkOrder = workOrder });
            return workOrder;
        }


        /// <summary>
        /// 显示工单列表数据源
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(WorkOrderCriteria criteria)
        {
            // Each Where call below adds its condition to this same query object, so all supplied
            // criteria combine with AND. In this class, an empty criteria returns every order,
            // paged and ordered as the criteria says.
            var query = this.Query<WorkOrder>();

            // Text criteria use Contains, so "WO1" also matches "WO10". Empty strings add no
            // filter.
            if (criteria.WorkOrderNo.IsNotEmpty())
                query.Where(p => p.No.Contains(criteria.WorkOrderNo));

            if (criteria.NoteType.HasValue)
                query.Where(p => p.NoteType == criteria.NoteType);
            if (criteria.CustomerOrderNo.IsNotEmpty())
                query.Where(p => p.CustomerOrderNo.Contains(criteria.CustomerOrderNo));
            if (criteria.SaleOrderNo.IsNotEmpty())
                query.Where(p => p.SaleOrderNo.Contains(criteria.SaleOrderNo));
            if (criteria.ProcessTechOrderCode.IsNotEmpty())
                query.Where(p => p.ProcessTechOrderCode.Contains(criteria.ProcessTechOrderCode));
            if (criteria.ItemCode.IsNotEmpty())
                query.Where(p => p.Product.Code.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                query.Where(p => p.Product.Name.Contains(criteria.ItemName));
            if (criteria.PlanNo.IsNotEmpty())
                query.Where(p => p.PlanNo.Contains(criteria.PlanNo));
            if (criteria.SapOrderType.IsNotEmpty())
                query.Where(p => p.SapOrderType.Contains(criteria.SapOrderType));
            // The filter is added when the Workshop or Resource reference is set, but it compares
            // the WorkshopId or ResourceId value.
            if (criteria.Workshop != null)
                query.Where(p => p.WorkShopId == criteria.WorkshopId);
            if (criteria.Resource != null)
                query.Where(p => p.ResourceId == criteria.ResourceId);

            // New and Produce list only unpaused orders. Finish, Close and NoProduce match the
            // state alone. Deleted instead lists paused orders whose state is Deleted or Produce.
            // Any other or unset state adds no state filter.
            if (criteria.State == WorkOrderState.New)
                query.Where(p => p.State == WorkOrderState.New && p.IsPause == YesNo.No);
            if (criteria.State == WorkOrderState.Produce)
                query.Where(p => p.State == WorkOrderState.Produce && p.IsPause == YesNo.No);
            if (criteria.State == WorkOrderState.Finish)
                query.Where(p => p.State == WorkOrderState.Finish);
            if (criteria.State == WorkOrderState.Close)
                query.Where(p => p.State == WorkOrderState.Close);
            if (criteria.State == WorkOrderState.Deleted)
                query.Where(p => (p.State == WorkOrderState.Deleted || p.State == WorkOrderState.Produce) && p.IsPause == YesNo.Yes); // l临时处理方案
            if (criteria.State == WorkOrderState.NoProduce)
                query.Where(p => p.State == WorkOrderState.NoProduce);
            if (criteria.KitType.HasValue)
                query.Where(p => p.KitType == criteria.KitType);

            // Date bounds are inclusive at both ends, and each bound applies on its own when the
            // other is missing.
            if (criteria.PlanBeginDate.BeginValue.HasValue)
                query.Where(p => p.PlanBeginDate >= criteria.PlanBeginDate.BeginValue);
            if (criteria.PlanBeginDate.EndValue.HasValue)
                query.Where(p => p.PlanBeginDate <= criteria.PlanBeginDate.EndValue);
            if (criteria.PlanEndDate.BeginValue.HasValue)
                query.Where(p => p.PlanEndDate >= criteria.PlanEndDate.BeginValue);
            if (criteria.PlanEndDate.EndValue.HasValue)
                query.Where(p => p.PlanEndDate <= criteria.PlanEndDate.EndValue);
            if (criteria.Source.HasValue)
                query.Where(p => p.Source == criteria.Source);
            if (criteria.PanelWorkOrderNo.IsNotEmpty())
                query.Where(p => p.PanelWorkOrder.No.Contains(criteria.PanelWorkOrderNo));

            //扩展点条件
            ExtensionWoCrieriaCondition(query, criteria);

            // The extension hook above runs before ordering and paging, so conditions a subclass
            // adds there also shape the page and its total. Results load view properties eagerly.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据资源获取未关闭、未完工的工单
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(PagingInfo pagingInfo, string keyword, double resourceId)
        {
            var query = this.Query<WorkOrder>();
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.No.Contains(keyword));
            // Keeps orders on the resource that are neither Close nor Finish, and the keyword is
            // an optional substring of No. GetPagingWorkOrdertInfos uses this overload when no
            // states are given.
            query.Where(p => p.ResourceId == resourceId && p.State != WorkOrderState.Close && p.State != WorkOrderState.Finish);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取批量投料工单
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders4BatchWorkFeed(PagingInfo pagingInfo, string keyword)
        {
            var query = this.Query<WorkOrder>();
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.No.Contains("%" + keyword + "%"));
            // Lists orders not in Close state whose MRP is one of the three listed codes. Unlike
            // the neighbouring overloads, there is no resource filter.
            query.Where(p => p.State != WorkOrderState.Close);
            query.Where(p => p.MRP == "A01" || p.MRP == "A02" || p.MRP == "A07");
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据资源、状态获取工单
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="stateList"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(double resourceId, List<int> stateList, string keyword, PagingInfo pagingInfo)
        {
            // The resource filter is always applied. States are compared as int values, so
            // stateList holds the enum's numbers, and a null or empty stateList returns every
            // state.
            var query = this.Query<WorkOrder>().Where(w => w.ResourceId == resourceId);
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.No.Contains(keyword));
            if (stateList != null && stateList.Any())
                query.Where(p => stateList.Contains((int)p.State));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据车间、资源获取新建或生产中的工单
        /// </summary>
        /// <param name="workShopId"></param>
        /// <param name="resourceId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(double? workShopId, double? resourceId, PagingInfo pagingInfo, string keyword)
        {
            // Keeps only New or Produce orders, and paused ones are not excluded. A null workshop
            // or resource id leaves that filter out.
            var query = this.Query<WorkOrder>().Where(p => p.State == WorkOrderState.Produce || p.State == WorkOrderState.New);
            if (workShopId.HasValue)
                query.Where(p => p.WorkShopId == workShopId);
            if (resourceId.HasValue)
                query.Where(p => p.ResourceId == resourceId);
            if (keyword.IsNotEmpty())
                query.Where(p => p.No.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据条件获取工单
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(Expression<Func<WorkOrder, bool>> exp, PagingInfo pagingInfo)
        {
            // A null exp returns all orders, and a null pagingInfo returns them unpaged.
            var query = this.Query<WorkOrder>();
            if (exp != null)
                query.Where(exp);
            if (pagingInfo == null)
                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            else
                return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工单号获取工单
        /// </summary>
        /// <param name="no"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrders(string no, PagingInfo pagingInfo)
        {
            // Substring match on No. A null or empty no returns all orders, one page at a time.
            var query = this.Query<WorkOrder>();
            if (!no.IsNullOrEmpty())
                query.Where(p => p.No.Contains(no));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取大屏工单
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetPanelWorkOrders(PagingInfo pagingInfo, string keyword)
        {
            // Keeps only orders flagged as panel orders; their child orders point back to them
            // through PanelWorkOrderId.
            var query = this.Query<WorkOrder>().Where(p => p.IsPanelWorkOrder);
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.No.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工单查询扩展条件
        /// </summary>
        /// <param name="query"></param>
        /// <param name="criteria"></param>
        protected virtual void ExtensionWoCrieriaCondition(IEntityQueryer<WorkOrder> query, WorkOrderCriteria criteria)
        {
        }

        /// <summary>
        /// 通过工单ID 获取工单
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrderList(List<double> ids)
        {
            // SplitContains hands the ids to the lambda as tempIds, and the lambda queries that
            // set by Id with view properties loaded. GetWorkOrdersByWoIds instead sends all ids in
            // one query.
            return ids.SplitContains((tempIds) =>
            {
                return this.Query<WorkOrder>().Where(p => tempIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 通过工单号 获取工单
        /// </summary>
        /// <param name="nos"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrderListByNo(List<string> nos)
        {
            // Same pattern, but matching No exactly rather than by substring.
            return nos.SplitContains((tempIds) =>
            {
                return this.Query<WorkOrder>().Where(p => tempIds.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 工单操作检查
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        private WorkOrder ValidateChangedStateArgument(double workOrderId, string reason)
        {
            // The reason is checked first, so a blank or whitespace reason fails even for a
            // missing order. A missing order then throws EntityNotFoundException. Open does its
            // own lookup and needs no reason.
            if (string.IsNullOrWhiteSpace(reason)) throw new ValidationException("请填写原因".L10N());
            var workOrder = this.GetById<WorkOrder>(workOrderId);
            if (workOrder == null) throw new EntityNotFoundException(typeof(WorkOrder), workOrderId);
            return workOrder;
        }

        /// <summary>
        /// 恢复工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void Resume(double workOrderId, string reason)
        {
            var workOrder = ValidateChangedStateArgument(workOrderId, reason);

            // WorkOrderHelper decides whether resuming is allowed. The message shows the pause
            // flag and the state label.
            var validator = AppRuntime.Service.Resolve<WorkOrderHelper>();
            if (!validator.CanResume(workOrder))
                throw new ValidationException("不允许恢复:工单是否已暂停：{0} 状态为：{1}"
                    .L10nFormat(workOrder.IsPause.ToLabel(), workOrder.State.ToLabel()));
            // Clearing IsPause, saving and logging share one scope, and the resume event is raised
            // only after it closes.
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                workOrder.IsPause = YesNo.No;
                RepositoryFactory.Save(workOrder);
                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.Resume, reason);
                tran.Complete();
            }
            //发送工单恢复事件
            NotifyResume(workOrder);
        }

        /// <summary>
        /// 暂停工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void Pause(double workOrderId, string reason)
        {
            var workOrder = ValidateChangedStateArgument(workOrderId, reason);
            // An order that is already paused is rejected, and only New or Produce orders may be
            // paused.
            if (workOrder.IsPause == YesNo.Yes)
                throw new ValidationException("工单{0}已暂停".L10nFormat(workOrder.No));
            if (workOrder.State != WorkOrderState.Produce && workOrder.State != WorkOrderState.New)
                throw new ValidationException("不允许暂停，工单{0}状态为{1}".L10nFormat(workOrder.No, workOrder.State.ToLabel()));
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // Only IsPause changes; State stays New or Produce.
                workOrder.IsPause = YesNo.Yes;
                RepositoryFactory.Save(workOrder);
                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.Pause, reason);
                tran.Complete();
            }
            //发送工单暂停事件
            NotifyPause(workOrder);
        }

        /// <summary>
        /// 完工工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void FinishWo(double workOrderId, string reason)
        {
            var workOrder = ValidateChangedStateArgument(workOrderId, reason);
            // Manual finish is only for Produce orders. The direct UPDATE keeps the previous state
            // in OldState. The reason is logged with a fixed prefix.
            if (workOrder.State != WorkOrderState.Produce)
                throw new ValidationException("工单状态不为生产中，不允许完工".L10N());
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                DB.Update<WorkOrder>()
                    .Set(p => p.OldState, workOrder.State)
                    .Set(p => p.State, WorkOrderState.Finish)
                    .Where(p => p.Id == workOrder.Id)
                    .Execute();

                // Each production note linked through SilkWOProdNote moves to Finish in the same
                // scope as the order.
                this.UpdateProductNoteState(workOrder.Id, CYVIVO.MES.ProductionNotes.Enum.ProdNoteState.Finish);

                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.Finish, "手动完工:" + reason);
                tran.Complete();
            }
        }


        /// <summary>
        /// 关闭工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void Close(double workOrderId, string reason)
        {
            var workOrder = ValidateChangedStateArgument(workOrderId, reason);

            var validator = AppRuntime.Service.Resolve<WorkOrderHelper>();
            if (!validator.CanClose(workOrder))
                throw new ValidationException("不允许关闭状态为：{0}".L10nFormat(workOrder.State.ToLabel()));

            List<string> successOrder = new List<string>();
            // The external interface is called before any local change. When it returns details
            // and none has RES equal to "Y", the first detail's MSG is raised and nothing local is
            // touched. A null result, or one with no details, lets the local close go ahead.
            var result = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CloseOrder(new List<string> { workOrder.No });
            if (result != null && result.DETAILS.Any())
            {
                successOrder = result.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                if (!successOrder.Any())
                {
                    throw new ValidationException("上传SAP关闭工单失败：SAP返回原因{0}".L10nFormat(result.DETAILS.FirstOrDefault().MSG));
                }
            }

            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // OldState keeps the state before closing, so Open can restore it.
                workOrder.OldState = workOrder.State;
                workOrder.State = WorkOrderState.Close;
                RepositoryFactory.Save(workOrder);
                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.Close, reason);
                tran.Complete();
            }
            NotifyClose(workOrder);
        }

        /// <summary>
        /// 开启工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void Open(double workOrderId, string reason)
        {
            // Open looks up the order itself and uses reason only in the log, so a blank reason is
            // accepted.
            WorkOrder workOrder = this.GetById<WorkOrder>(workOrderId);
            if (workOrder == null)
                throw new EntityNotFoundException(typeof(WorkOrder), workOrderId);

            var validator = AppRuntime.Service.Resolve<WorkOrderHelper>();
            if (!validator.CanOpen(workOrder))
                throw new ValidationException("不允许开启状态为：{0}".L10nFormat(workOrder.State.ToLabel()));

            List<string> successOrder = new List<string>();
            // Same external check as in Close, calling OpenOrder.
            var result = AppRuntime.Service.Resolve<IInterfaseProductOrder>().OpenOrder(new List<string> { workOrder.No });
            if (result != null && result.DETAILS.Any())
            {
                successOrder = result.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                if (!successOrder.Any())
                {
                    throw new ValidationException("上传SAP开启工单失败：SAP返回原因{0}".L10nFormat(result.DETAILS.FirstOrDefault().MSG));
                }
            }

            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // The order returns to OldState, but a stored Close or Finish becomes Produce.
                // Example: closing a Produce order stores OldState Produce, and Open restores
                // Produce. An order finished from Produce and then closed stores OldState Finish,
                // and Open gives Produce rather than Finish.
                WorkOrderState state = workOrder.OldState;
                if (state == WorkOrderState.Close || state == WorkOrderState.Finish)
                    state = WorkOrderState.Produce;
                workOrder.State = state;
                RepositoryFactory.Save(workOrder);
                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.Open, reason);
                tran.Complete();
            }
            NotifyRelease(workOrder);
        }

        /// <summary>
        /// 删除工单
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual void Delete(double workOrderId, string reason)
        {
            var workOrder = ValidateChangedStateArgument(workOrderId, reason);

            var validator = AppRuntime.Service.Resolve<WorkOrderHelper>();
            if (!validator.CanDelete(workOrder))
                throw new ValidationException("不允许删除状态为：{0}".L10nFormat(workOrder.State.ToLabel()));

            List<string> successOrder = new List<string>();
            // Same external check as in Close, calling DelProduceOrder. successOrder holds the
            // numbers the interface confirmed with RES "Y".
            var result = AppRuntime.Service.Resolve<IInterfaseProductOrder>().DelProduceOrder(new List<string> { workOrder.No });
            if (result != null && result.DETAILS.Any())
            {
                successOrder = result.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                if (!successOrder.Any())
                {
                    throw new ValidationException("上传SAP删除工单失败：SAP返回原因{0}".L10nFormat(result.DETAILS.FirstOrDefault().MSG));
                }
            }

            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // Local rows are selected by the numbers in successOrder, so only orders the
                // interface confirmed are changed here.
                var workOrderList = this.Query<WorkOrder>().Where(p => successOrder.Contains(p.No)).ToList();


                foreach (var wo in workOrderList)
                {
                    // Each order gets a Close log entry and ends in Close state. An order already
                    // in Close or Finish keeps its earlier OldState; any other state is first
                    // saved into OldState.
                    AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(wo.Id, WorkOrderLogType.Close, "关闭工单");
                    if (wo.State != WorkOrderState.Close && wo.State != WorkOrderState.Finish)
                    {
                        DB.Update<WorkOrder>()
                        .Set(p => p.OldState, wo.State)
                        .Set(p => p.State, WorkOrderState.Close)
                        .Where(p => p.Id == wo.Id)
                        .Execute();
                    }
                    else
                    {
                        DB.Update<WorkOrder>()
                        .Set(p => p.State, WorkOrderState.Close)
                        .Where(p => p.Id == wo.Id)
                        .Execute();
                    }
                }
                tran.Complete();
            }
        }


        /// <summary>
        /// 下达工单 ERP工单导入时已经下达
        /// </summary>
        /// <param name="ids"></param>
        public virtual void OrderRelease(List<double> ids)
        {
            // Every listed order is set to New with its current state saved in OldState, whatever
            // that state was. This takes one UPDATE per order and writes no log or event.
            var workOrderList = this.Query<WorkOrder>().Where(p => ids.Contains(p.Id)).ToList();
            foreach (var wo in workOrderList)
            {
                DB.Update<WorkOrder>()
                   .Set(p => p.OldState, wo.State)
                   .Set(p => p.State, WorkOrderState.New)
                   .Where(p => p.Id == wo.Id)
                   .Execute();
            }
        }
        /// <summary>
        /// 所有已下达工单 重新下达
        /// </summary>
        /// <param name="ids"></param>
        public virtual void OrderReleaseAll(List<double> ids)
        {

            // One UPDATE moves only the listed orders that are in NoProduce to New. Other orders
            // are left alone, and OldState is not touched.
            DB.Update<WorkOrder>()
                   .Set(p => p.State, WorkOrderState.New)
                   .Where(p => ids.Contains(p.Id) && p.State == WorkOrderState.NoProduce)
                   .Execute();
        }

        /// <summary>
        /// 在线数量
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="qty"></param>
        public virtual void AddOnlineQty(double workOrderId, decimal qty)
        {
            // The increment is computed in the database expression, so calls add onto the stored
            // value rather than a value read earlier. A negative qty lowers the count, and an
            // unknown id updates nothing.
            DB.Update<WorkOrder>()
                .Set(p => p.OnlineQty, p => p.OnlineQty + qty)
                .Where(p => p.Id == workOrderId)
                .Execute();
        }
        /// <summary>
        /// 完工数量
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="qty"></param>
        public virtual void AddFinishQty(double workOrderId, decimal qty)
        {
            // FinishQty is raised in the database first, and the order is then reread so the
            // completion test sees the new total.
            DB.Update<WorkOrder>()
                .Set(p => p.FinishQty, p => p.FinishQty + qty)
                .Where(p => p.Id == workOrderId)
                .Execute();

            // A missing order throws only after the UPDATE has run. Example: PlanQty 100,
            // FinishQty 95 and ScrapQty 3, then adding 2 gives 97 + 3 = 100. Finished then runs,
            // and WorkOrderFinishedEvent is published with the reread order.
            var wo = this.GetById<WorkOrder>(workOrderId);
            if (wo == null)
                throw new EntityNotFoundException(typeof(WorkOrder), workOrderId);

            //最后一道工序进站并出站，工单完工数量累加 如果这是最后一个产品，并且已经完工，更改工单状态为工单完工，发布工单完工事件--订阅方接收此事件，刷新拆分工单主机数据源，推送工单完工信息 
            if (wo.PlanQty <= wo.FinishQty + wo.ScrapQty)
            {
                //修改工单状态为完工
                Finished(workOrderId);

                //发布工单完工事件--订阅方接收此事件，刷新拆分工单主机数据源，
                //推送工单完工信息
                AppRuntime.EventBus.Publish(new WorkOrderFinishedEvent { WorkOrder = wo });
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="prodNoteState"></param>
        public virtual void UpdateProductNoteState(double workOrderId, CYVIVO.MES.ProductionNotes.Enum.ProdNoteState prodNoteState)
        {
            // Finds the links between the order and its production notes, then sets each linked
            // ProductionNote to prodNoteState with one UPDATE per link. An order without links
            // changes nothing.
            var queryWOProdNote = this.Query<SilkWOProdNote>()
                .Where(p => p.WorkOrderId == workOrderId);

            var silkWOProdNotes = queryWOProdNote.ToList<SilkWOProdNote>(null, new EagerLoadOptions().LoadWithViewProperty());
            silkWOProdNotes.ForEach(item =>
            {
                DB.Update<CYVIVO.MES.ProductionNotes.ProductionNote>()
              .Set(p => p.State, prodNoteState)
                  .Where(p => p.Id == item.ProductionNoteId)
                  .Execute();
            });
        }
        /// <summary>
        /// 报废数量
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="qty"></param>
        public virtual void AddScrapQty(double workOrderId, decimal qty)
        {
            // Adds to ScrapQty in the same way. Unlike AddFinishQty, it does not test for
            // completion, so scrap on its own never finishes an order here.
            DB.Update<WorkOrder>()
                .Set(p => p.ScrapQty, p => p.ScrapQty + qty)
                .Where(p => p.Id == workOrderId)
                .Execute();
        }


        /// <summary>
        /// 开始生产
        /// </summary>
        /// <param name="workOrderId"></param>
        public virtual void StartProducing(double workOrderId)
        {
            // The start time comes from the database clock. The first UPDATE moves the order
            // itself from New to Produce. The second moves its child orders, found through
            // PanelWorkOrderId, that are still New. Rows not in New are left as they are, so a
            // repeated call changes no state but still writes another Producing log.
            var actuMakeDate = RepositoryFactory.Find<WorkOrder>().GetDbTime();
            var workOrder = this.GetById<WorkOrder>(workOrderId);
            DB.Update<WorkOrder>()
                    .Set(p => p.OldState, workOrder.State)
                    .Set(p => p.State, WorkOrderState.Produce)
                    .Set(p => p.ActuStartDate, actuMakeDate)
                    .Where(p => p.Id == workOrderId && p.State == WorkOrderState.New)
                    .Execute();

            DB.Update<WorkOrder>()
                    .Set(p => p.OldState, workOrder.State)
                    .Set(p => p.State, WorkOrderState.Produce)
                    .Set(p => p.ActuStartDate, actuMakeDate)
                    .Where(p => p.PanelWorkOrderId == workOrderId && p.State == WorkOrderState.New)
                    .Execute();

            SaveWorkOrderLog(workOrderId, WorkOrderLogType.Producing, string.Empty);
        }
        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="workOrderId"></param>
        public virtual void Finished(double workOrderId)
        {
            // Unlike FinishWo, this sets Finish from any state with no check. It stamps
            // ActuFinishDate from the database clock and logs without a reason. AddFinishQty calls
            // it once the planned quantity is reached.
            var workOrder = this.GetById<WorkOrder>(workOrderId);
            var actuFinishDate = RepositoryFactory.Find<WorkOrder>().GetDbTime();
            DB.Update<WorkOrder>()
                    .Set(p => p.OldState, workOrder.State)
                    .Set(p => p.State, WorkOrderState.Finish)
                    .Set(p => p.ActuFinishDate, actuFinishDate)
                    .Where(p => p.Id == workOrderId)
                    .Execute();
            SaveWorkOrderLog(workOrderId, WorkOrderLogType.Finish, string.Empty);
        }


        /// <summary>
        /// 更新工艺路线Layout
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="layout"></param>
        public virtual void UpdateLayout(double workOrderId, string layout)
        {
            // The order's Layout must already exist, because its text is overwritten below.
            WorkOrder workOrder = this.GetById<WorkOrder>(workOrderId);
            if (workOrder == null)
                throw new EntityNotFoundException(typeof(WorkOrder), workOrderId);
            using (var tran = DbAccesserFactory.TransactionScope(DbAccesserFactory.MES_DB_KEY))
            {
                // The old routing processes are cleared from the in-memory list and rebuilt from
                // layout. CreateProductRouting then adds product routings for versions that lack
                // one.
                workOrder.RoutingProcessList.Clear();
                UpdateRoutingProcessList(workOrder, layout);
                //生产工艺路线 Activity=ProductUid
                CreateProductRouting(workOrder.Id, layout);

                workOrder.Layout.Layout = layout;

                RepositoryFactory.Save(workOrder.Layout);

                // Process BOM rows are relinked by ProcessId. A row whose process no longer
                // appears in the new routing is deleted; every other row points at the new routing
                // process with that ProcessId.
                foreach (var processBom in workOrder.ProcessBomList)
                {
                    var rProcess = workOrder.RoutingProcessList.FirstOrDefault(p => p.ProcessId == processBom.ProcessId);
                    if (rProcess == null)
                        processBom.PersistenceStatus = PersistenceStatus.Delete;
                    else
                        processBom.RoutingProcessId = rProcess.Id;
                    RepositoryFactory.Save(processBom);
                }

                RepositoryFactory.Save(workOrder);
                SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.UpdateRouting, "修改工艺路线".L10N());
                tran.Complete();
            }

            // After commit, a WorkOrderInfo message with the order's id, number and MsgType "2" is
            // published.
            AppRuntime.EventBus.Publish(new WorkOrderInfo { WorkOrderId = workOrder.Id, WorkOrderNo = workOrder.No, MsgType = "2" });
        }

        /// <summary>
         /// 创建产品对象的工艺路线流程图  --流程卡明细
         /// </summary>
        public virtual void CreateProductRouting(double workOrderId, string layout)
        {
            WipProductRoutingController wipProductRoutingServices = AppRuntime.Service.Resolve<WipProductRoutingController>();

            // Considers only product versions of this order that are unfinished and are the
            // product's current version. A version that already has a WipProductRouting is
            // skipped, so existing routings are not replaced here.
            EntityList<WipProductVersion> productversions = this.Query<WipProductVersion>().Where(p => p.WorkOrderId == workOrderId && !p.IsFinish && p.Product.CurrentVersionId == p.Id).ToList();
            foreach (var productversion in productversions)
            {
                WipProductRouting wipProductRouting = wipProductRoutingServices.GetWipProductRouting(productversion.Id);
                if (wipProductRouting == null)
                {
                    // Each version gets a fresh model, deserialized from layout and given that
                    // product's process BOMs. Both the plain layout and the enriched serialization
                    // are passed to SaveProductRoutingInfo.
                    ContainerModel model = new ContainerModel();
                    model.Deserialize(layout);

                    // 生成 Activity.BOM 字段 用以显示
                    UpdateProcessBoms(model, productversion.Product.Puid);

                    wipProductRoutingServices.SaveProductRoutingInfo(productversion, layout, model.Serialize(), "工单工艺路线变更");
                }
            }
        }

        /// <summary>
        /// 更新工单工艺路线工序
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="layout"></param>
        private void UpdateRoutingProcessList(WorkOrder workOrder, string layout)
        {
            // ValidateSave runs on the deserialized layout before any process is built, so an
            // invalid layout throws before anything is added.
            ContainerModel containerModel = new ContainerModel();
            containerModel.Deserialize(layout);

            containerModel.ValidateSave();//保存验证

            bool isPassRate = false;//工单脱站率工序标识
            System.Text.StringBuilder passRateProcessName = new System.Text.StringBuilder();//直通率工序名称字符串
            IActivity endRateActivty = null;//现在是所有工序连线起点，如果终点是脱站率，创建一个假的工序
            foreach (var activity in containerModel.Activitys.Where(p => p.Type == ActivityType.Process))
            {
                // Only Process activities become routing processes. A non-group activity whose
                // ProcessId finds no Process throws.
                var process = this.GetById<CYVIVO.Tech.Processs.Process>(activity.ProcessId);
                var activityModel = activity as ActivityModel;
                if (process == null && activityModel != null && activityModel.IsGroup == false)
                {
                    throw new ValidationException("工序：{0} 不存在".L10nFormat(activity.Text));
                }
                //工单工艺路线工序是否有重复的直通率工序
                if (isPassRate && activity.IsPassRate)
                {
                    // At most one activity may be a pass-rate process. passRateProcessName holds
                    // the first name with a trailing comma, so a second one produces a message
                    // such as "A,B".
                    passRateProcessName.Append(activity.Text);
                    throw new ValidationException("直通率工序【{0}】最多只能勾选一个".L10nFormat(passRateProcessName.ToString()));
                }
                if (activity.IsPassRate)
                {
                    isPassRate = true;//工单脱站率工序只能有一个
                    passRateProcessName.Append(activity.Text + ",");//工单工艺路线直通率工序名称字符串
                }

                WorkOrderRoutingProcess routingProcess = CreateRoutingProcess(workOrder, activity, process);
                // Sign is set from the links. A link coming from the Start node gives End, a link
                // going to the End node adds Start, and an activity with neither gets None.
                // Example: an activity linked both from Start and to End gets End|Start.
                // endRateActivty keeps the last activity reached from Start, and SaveNextProcess
                // later begins there.
                var fromStartRule = activity.EndRules.FirstOrDefault(p => p.BeginActivity.Type == ActivityType.Start);

                if (fromStartRule != null)
                {
                    routingProcess.Sign = RoutingProcessSign.End;
                    endRateActivty = activity;
                }
                var toEndRule = activity.BeginRules.FirstOrDefault(p => p.EndActivity.Type == ActivityType.End);
                if (toEndRule != null)
                    routingProcess.Sign |= RoutingProcessSign.Start;
                if (fromStartRule == null && toEndRule == null) //是否配置了脱站率 开始结束节点
                    routingProcess.Sign = RoutingProcessSign.None;
                // Each BOM item of the activity becomes a BomConfigList entry on the new routing
                // process.
                foreach (var item in activity.Bom)
                {
                    //创建工序工艺物料
                    WorkOrderRoutingProcessBom Bom = new WorkOrderRoutingProcessBom
                    {
                        ItemId = item.Id,
                        ProcessId = routingProcess.Id
                    };
                    routingProcess.BomConfigList.Add(Bom);
                }

                // Group activities get no collect steps or defects. All other activities copy both
                // from their Process.
                if (!activityModel.IsGroup)
                {
                    //创建工序收集步骤
                    foreach (var step in process.CollectStepList)
                    {
                        WorkOrderRoutingProcessCollectStep processStep = new WorkOrderRoutingProcessCollectStep
                        {
                            IsUnbound = step.IsUnbound,
                            Process = routingProcess,
                            Step = step.Step
                        };
                        routingProcess.CollectStepList.Add(processStep);
                    }

                    //创建工序不良现象表
                    foreach (var defect in process.DefectList)
                    {
                        WorkOrderRoutingProcessDefect pd = new WorkOrderRoutingProcessDefect
                        {
                            Defect = defect.Defect,
                            Process = routingProcess
                        };
                        routingProcess.DefectList.Add(pd);
                    }
                }
                workOrder.RoutingProcessList.Add(routingProcess);

            }
            //保存节点(为外键)
            RepositoryFactory.Save(workOrder.RoutingProcessList);

            //保存参数
            foreach (var activity in containerModel.Activitys.Where(p => p.Type == ActivityType.Process))
            {
                // Parameters are built in a second pass, after every routing process has been
                // added and saved. A parameter's NextProcess can point at any activity in the
                // layout, including later ones.
                var routingProcess = workOrder.RoutingProcessList.FirstOrDefault(p => p.ActivityId == activity.Id);

                //工序参数
                foreach (var rule in activity.BeginRules)
                {
                    //创建工序参数
                    WorkOrderRoutingProcessParameter parameter = new WorkOrderRoutingProcessParameter
                    {
                        Description = rule.Text,
                        Process = routingProcess,
                        ResultType = rule.ParamResultType,
                        Expression = rule.Expression,
                        RuleId = rule.Id
                    };
                    // Each outgoing rule becomes a parameter. NextProcess is the routing process
                    // of the rule's end activity, and it stays null when that end is the End node,
                    // because only Process activities got routing processes.
                    if (rule.EndActivity != null)
                    {
                        parameter.NextProcess = workOrder.RoutingProcessList.FirstOrDefault(p => p.ActivityId == rule.EndActivity.Id);
                    }
                    routingProcess.ParameterList.Add(parameter);
                }

                // A process outside any group (empty GroupId) with no outgoing rules throws, which
                // stops the rebuild inside the caller's scope.
                if (routingProcess.ParameterList.Count == 0 && (activity as Tech.Routings.Technologys.ActivityModel).GroupId.IsNullOrEmpty())
                    throw new ValidationException("工单工艺路线工序参数为空，请检查工艺路线".L10N());

                RepositoryFactory.Save(routingProcess.ParameterList);
            }

            //保存 点击“任意”或者“通过”之后下一个必经工序关系 处理
            if (endRateActivty != null)
            {
                // Runs only when some activity was linked from the Start node.
                SaveNextProcess(workOrder, containerModel, endRateActivty);
            }
        }

        /// <summary>
        /// 保存 点击“任意”或者“通过”之后下一个必经工序关系 处理
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="containerModel"></param>
        /// <param name="startActivity"></param>
        private static void SaveNextProcess(WorkOrder workOrder, ContainerModel containerModel, IActivity startActivity)
        {
            //当前连线下一个必经工序
            var isRun = true;
            while (isRun)
            {
                // Walks forward from startActivity along rules whose text is one of the two listed
                // values, for as long as the current routing process is optional.
                var process = workOrder.RoutingProcessList.FirstOrDefault(p => p.ActivityId == startActivity.Id);
                //只有当前节点是可选或者点击“任意”“通过”脱站才会处理
                //判断如果点击“任意”或者“通过”，继续递归处理
                var endRule = startActivity.BeginRules.FirstOrDefault(p => p.Text == "任意" || p.Text == "通过");
                if (endRule != null && !string.IsNullOrWhiteSpace(endRule.EndActivity.Id) && process.IsOptional)
                {
                    var nextProcess = workOrder.RoutingProcessList.FirstOrDefault(p => p.ActivityId == endRule.EndActivity.Id);
                    // The next process gains End: None becomes End, Start becomes Start|End, and
                    // other Sign values are kept. The process is saved at once.
                    if (nextProcess.Sign == RoutingProcessSign.None) nextProcess.Sign = RoutingProcessSign.End;
                    else if (nextProcess.Sign == RoutingProcessSign.Start) nextProcess.Sign |= RoutingProcessSign.End;
                    RepositoryFactory.Save(nextProcess);
                    // The walk continues from the next activity only when that process is also
                    // optional. A required process, a missing rule, or an activity not found in
                    // the model ends it. Example: A optional, then B optional, then C required
                    // marks B and C, and stops at C.
                    if (nextProcess.IsOptional)
                    {
                        startActivity = containerModel.Activitys.FirstOrDefault(p => p.Id == nextProcess.ActivityId);
                        if (startActivity == null)
                        { isRun = false; }
                    }
                    else break;
                }
                else break;
            }
        }

        /// <summary>
        /// 创建工艺路线工序
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="activity"></param>
        /// <param name="process"></param>
        private static WorkOrderRoutingProcess CreateRoutingProcess(WorkOrder workOrder, IActivity activity, CYVIVO.Tech.Processs.Process process)
        {
            //创建工序
            WorkOrderRoutingProcess routingProcess = new WorkOrderRoutingProcess
            {
                ActivityId = activity.Id,
                WorkOrder = workOrder,
                IsOptional = activity.IsOptional,
                IsRepeat = activity.IsRepeat,
                CreateSku = activity.CreateSku,
                IsCalculate = activity.IsCalculate,
                IsGenerateTask = activity.IsGenerateTask,
                IsBuckleMaterial = activity.IsBuckleMaterial,
                StartProcess = activity.StartProcess,
                NormalVictoryId = activity.NormalVictory,
                RepairVictoryId = activity.RepairVictory,
                IsStricter = activity.IsStricter,
                Overtime = activity.Overtime,
                IsPassRate = activity.IsPassRate,
                IsBinding = activity.IsBinding,
                IsUnBinding = activity.IsUnBinding,
                Index = activity.Index,
                Process = process,
                MaxPassNum = activity.MaxPassNum,
                EnableMoveInControl = activity.EnableMoveInControl,
                TransferType = activity.TransferType,
                ParentNodeId = activity.ParentNodeId,
            };
            // Segment, name and type come from the Process when there is one. Group activities may
            // have none and then leave those fields unset.
            if (process != null)
            {
                routingProcess.SegmentId = process.SegmentId;
                routingProcess.Name = process.Name;
                routingProcess.ProcessType = process.Type.Value;
            }
            // IsGroup and GroupId are read only when the activity is an ActivityModel.
            if (activity as Tech.Routings.Technologys.ActivityModel != null)
            {
                routingProcess.IsGroup = (activity as Tech.Routings.Technologys.ActivityModel).IsGroup;
                routingProcess.GroupId = (activity as Tech.Routings.Technologys.ActivityModel).GroupId;
            }
            return routingProcess;
        }

        /// <summary>
        /// 保存工序物料
        /// </summary>
        /// <param name="model"></param>
        /// <param name="puid"></param>
        private void UpdateProcessBoms(ContainerModel model, string puid)
        {
            // The runtime product is found by puid. When none exists, the model is left unchanged.
            product prod = AppRuntime.Service.Resolve<RuntimeController>().FindProduct(puid);
            if (prod == null) return;

            foreach (var activity in model.Activitys)
            {
                // For each activity, the runtime routing process with the same ProcessId supplies
                // its BOMs. They are appended to the activity's ProcessBoms, so the caller's
                // Serialize includes them.
                var process = prod.Routing.Processes.FirstOrDefault(p => p.ProcessId == activity.ProcessId);
                if (process == null) continue;
                foreach (var bom in process.Boms)
                {
                    activity.ProcessBoms.Add(new ProcessBom { ItemId = bom.ItemId, Qty = bom.Qty, IsBuckleMaterial = bom.IsBuckleMaterial });
                }
            }
        }

        /// <summary>
        /// 包装单元包装时是否拥有工序
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual bool PackingUnitHasProcess(double processId, WorkOrderPackageRuleDetail rule)
        {
            // A processId of 0 and a null rule both throw.
            if (processId == 0)
            {
                throw new ArgumentException("工序ID为空".L10N(), "processId");
            }
            if (rule == null)
            {
                throw new ArgumentNullException("processId");
            }
            // An empty WorkOrderProcessPackingUnitList means the rule applies at every process.
            // Example: an empty list gives true; a list with processes 5 and 7 and processId 6
            // gives false.
            return !rule.WorkOrderProcessPackingUnitList.Any() || rule.WorkOrderProcessPackingUnitList.Any(f => f.ProcessId == processId);
        }

        /// <summary>
        /// 根据工单No获取工单
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkOrder(string no)
        {
            // Exact match on No; returns null when there is none.
            var workOrder = this.Query<WorkOrder>().Where(p => p.No == no).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return workOrder;
        }

        /// <summary>
        /// 根据工单ID获取工单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkOrder(double id)
        {
            var workOrder = this.Query<WorkOrder>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return workOrder;
        }

        /// <summary>
        /// 根据No获取ERP工单
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual ErpWorkOrder GetErpWorkOrder(string no)
        {
            // Reads ErpWorkOrder, not WorkOrder; returns null when the number is absent.
            return this.Query<ErpWorkOrder>()
                .Where(p => p.No == no)
                .FirstOrDefault();
        }

        /// <summary>
        /// 保存工单操作记录（工单日志）
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="type"></param>
        /// <param name="reason"></param>
        public virtual void SaveWorkOrderLog(double workOrderId, WorkOrderLogType type, string reason)
        {
            // The timestamp comes from the database clock and the operator from
            // AppRuntime.IdentityId. No scope is opened here. Callers such as Pause and Close call
            // it inside their own scope, so the entry is written together with the state change.
            var actuMakeDate = RepositoryFactory.Find<WorkOrderLog>().GetDbTime();
            WorkOrderLog workOrderLog = new WorkOrderLog
            {
                WorkOrderId = workOrderId,
                Reason = reason,
                OperatorId = AppRuntime.IdentityId,
                OperatDate = actuMakeDate,
                Type = type,
            };
            RepositoryFactory.Save(workOrderLog);
        }

        /// <summary>
        /// 获取车间当天生产线工单
        /// </summary>
        /// <param name="workShopName"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetCurrentDayLineList(string workShopName)
        {
            // Both the planned begin and the planned end must fall on the database's current day,
            // from midnight up to the next midnight, so an order planned across midnight is not
            // listed. The workshop is matched by name, and Close orders are skipped.
            DateTime currentDay = RepositoryFactory.Find<WorkOrder>().GetDbTime().Date;
            var query = this.Query<WorkOrder>();
            query.Where(p => p.WorkShop.Name == workShopName
            && p.PlanBeginDate >= currentDay && p.PlanBeginDate < currentDay.AddDays(1)
            && p.PlanEndDate >= currentDay && p.PlanEndDate < currentDay.AddDays(1)
            && p.State != WorkOrderState.Close);
            return query.ToList();
        }


        /// <summary>
        /// 工单占用的资源是否已经被使用
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public virtual bool WorkOrderHasUsedResourse(double id, SyncSourceType sourceType)
        {
            // Returns true when no WipResource exists for the id and source type, or when no order
            // uses it. It returns false only when some order has that resource.
            // WorkOrderHasUsedWipResource below answers the other way round: true when the
            // resource is used.
            var res = AppRuntime.Service.Resolve<WipResourceController>().GetWipResource(id, sourceType);
            if (res == null)
            {
                return true;
            }
            else
            {
                var wo = this.Query<WorkOrder>().Where(p => p.ResourceId == res.Id).FirstOrDefault();
                return wo == null;
            }
        }

        /// <summary>
        /// 工单资源是否已被使用
        /// </summary>
        /// <param name="wipResourceId"></param>
        /// <returns></returns>
        public virtual bool WorkOrderHasUsedWipResource(double wipResourceId)
        {
            var wo = this.Query<WorkOrder>().Where(x => x.ResourceId == wipResourceId).FirstOrDefault();
            if (wo == null)
                return false;
            return true;
        }

        /// <summary>
        /// 根据生产线ID、时间段获取工单
        /// </summary>
        /// <param name="lineId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWoList(double lineId, DateTime beginDate, DateTime endDate)
        {
            // Started orders are those with ActuStartDate set where any of four conditions holds:
            // planned to begin in the window, actually started in it, started before it and either
            // unfinished or finished after its start, or planned to begin before it and end after
            // its start. They are sorted by actual start.
            EntityList<WorkOrder> workOrders = this.Query<WorkOrder>()
                .Where(p => (p.PlanBeginDate >= beginDate && p.PlanBeginDate <= endDate)
                || (p.ActuStartDate >= beginDate && p.ActuStartDate <= endDate)
                || (p.ActuStartDate <= beginDate && (p.ActuFinishDate == null || (p.ActuFinishDate >= beginDate)))
                || (p.PlanBeginDate < beginDate && p.PlanEndDate > beginDate))
                .Where(p => p.State != WorkOrderState.Close && p.ResourceId == lineId && p.ActuStartDate != null)
                .OrderBy(p => p.ActuStartDate)
                .ToList();
            // Unstarted orders use the same conditions minus the actual-finish one, and are
            // appended unsorted after the started ones. Both lists exclude Close and keep only
            // lineId.
            EntityList<WorkOrder> noStart = this.Query<WorkOrder>()
                .Where(p => (p.PlanBeginDate >= beginDate && p.PlanBeginDate <= endDate)
                || (p.ActuStartDate >= beginDate && p.ActuStartDate <= endDate)
                || (p.PlanBeginDate < beginDate && p.PlanEndDate > beginDate))
                .Where(p => p.ResourceId == lineId && p.State != WorkOrderState.Close && p.ActuStartDate == null)
                .ToList();
            workOrders.AddRange(noStart);
            return workOrders;
        }


        /// <summary>
        /// 根据静脉工单后去前端反冲信息
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWoList(double itemId, List<WorkOrderState> listState = null)
        {
            // Keeps only unpaused orders of the product. States are compared as int, and a null or
            // empty listState keeps all states.
            var query = this.Query<WorkOrder>()
                .Where(p => p.ProductId == itemId && p.IsPause == YesNo.No);
            if (listState != null && listState.Count > 0)
            {
                var stateValueList = listState.Select(p => (int)p).ToList();
                query = query.Where(p => stateValueList.Contains((int)p.State));
            }
            return query.ToList();
        }
        /// <summary>
        /// 完工达成率报表数据
        /// </summary>
        /// <param name="shopId"></param>
        /// <param name="resourceId">为0则查询所有车间</param>
        /// <param name="shift"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrderReachReportData(double? shopId, double? resourceId, Shift shift, double? modelId, DateRange dateRange = null, PagingInfo info = null, DateRange detailRange = null)
        {
            // A non-zero resourceId takes precedence over shopId. A resourceId of 0 or null falls
            // back to the workshop, and with both null there is no location filter.
            var query = this.Query<WorkOrder>();
            if (resourceId != null && resourceId != 0)
            {
                query.Where(p => p.ResourceId == resourceId);
            }
            else if (shopId != null)
            {
                query.Where(p => p.WorkShopId == shopId);
            }

            if (shift != null)
            {
                // Keeps orders that overlap the shift: the planned begin falls inside it, the
                // planned end falls inside it, or the shift begin falls inside the plan.
                query.Where(p =>
                   (p.PlanBeginDate >= shift.BeginTime && p.PlanBeginDate <= shift.EndTime)
                   ||
                   (p.PlanEndDate >= shift.BeginTime && p.PlanEndDate <= shift.EndTime)
                   ||
                   (shift.BeginTime >= p.PlanBeginDate && shift.BeginTime <= p.PlanEndDate)
                   );
            }
            if (modelId != null)
            {
                query.Where(p => p.Product.ModelId == modelId);
            }
            if (dateRange != null && dateRange.BeginValue.HasValue && dateRange.EndValue.HasValue)//当选择“条件前选项“卡日达成率”时
            {
                // dateRange includes its end value, while detailRange below excludes it. Each
                // applies only when both of its bounds are set, and both can apply together.
                query.Where(p => p.PlanEndDate >= dateRange.BeginValue && p.PlanEndDate <= dateRange.EndValue);
            }
            if (detailRange != null && detailRange.BeginValue.HasValue && detailRange.EndValue.HasValue)//当选择“条件前选项“接口卡日达成率”时
            {
                query.Where(p => p.PlanEndDate >= detailRange.BeginValue && p.PlanEndDate < detailRange.EndValue);
            }
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());

        }
        /// <summary>
        /// 获取工单相关工艺路线
        /// </summary>
        /// <param name="routingProcessIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderRoutingProcessParameter> GetWorkOrderRoutingProcessParameter(List<double> routingProcessIds)
        {
            // Keeps parameters whose ProcessId, which refers to the owning routing process, is in
            // the list.
            return this.Query<WorkOrderRoutingProcessParameter>().Where(w => routingProcessIds.Contains(w.ProcessId)).ToList();
        }

        /// <summary>
        /// 根据工单获取工单工艺物料
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> GetWoProcessBom(double woId, PagingInfo pagingInfo)
        {
            return this.Query<WorkOrderProcessBom>()
                .Where(p => p.WorkOrderId == woId)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工单获取工单工艺物料
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> GetWoProcessBom(double woId)
        {
            return this.Query<WorkOrderProcessBom>()
                .Where(p => p.WorkOrderId == woId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工单获取工单工艺物料
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> GetWoProcessBom(double woId, bool isFilterPull)
        {
            var query = this.Query<WorkOrderProcessBom>().Where(p => p.WorkOrderId == woId);
            // isFilterPull drops rows whose item is consumed in Pull mode.
            if (isFilterPull) query.Where(p => p.Item.ConsumeMode != ConsumeMode.Pull);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工单获取工单工艺物料
        /// </summary>
        /// <param name="woIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> GetWoProcessBomList(List<double> woIds)
        {
            return this.Query<WorkOrderProcessBom>()
                .Where(p => woIds.Contains(p.WorkOrderId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取工单：工单实际应用量
        /// </summary>
        /// <param name="workOrderId">工单ID</param>
        /// <param name="itemId">工单物料ID</param>
        /// <param name="processId">工序ID</param>
        /// <returns></returns>
        public virtual decimal GetWorkOrderNeetItemQty(double workOrderId, double itemId, double processId)
        {
            // The result is SingleQty times (PlanQty minus the assembled quantity). Example:
            // PlanQty 100, SingleQty 2 and 30 assembled give 200 - 60 = 140. With no process BOM
            // row, SingleQty is 0 and so is the result.
            WorkOrder workOrder = this.GetById<WorkOrder>(workOrderId);
            var singleQty = GetWorkOrderBomSingleQty(workOrderId, itemId, processId);
            var unUseQty = singleQty * (decimal)GetAssemblyProductQty(workOrderId, itemId, processId);
            return workOrder.PlanQty * singleQty - unUseQty;
        }
        /// <summary>
        /// 工单组件数量
        /// </summary>
        /// <param name="workOrderId">工单ID</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="processId">工序ID</param>
        /// <returns></returns>
        private decimal GetWorkOrderBomSingleQty(double workOrderId, double itemId, double processId)
        {
            // Takes the first row for the given order, process and item; when several exist, only
            // the first counts.
            var processBom = this.Query<WorkOrderProcessBom>().Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId && p.ItemId == itemId).FirstOrDefault();
            if (processBom == null) return decimal.Zero;
            return processBom.SingleQty;
        }

        /// <summary>
        /// 根据车间查询指定月数生产工单
        /// </summary>
        /// <param name="workshopId">车间ID</param>
        /// <param name="dbTime">系统时间</param>
        /// <param name="months">月数</param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetMonthWorkOrders(double workshopId, DateTime dbTime, int months = 1)
        {
            // The range starts on day 1 of the month lying months - 1 months before dbTime and
            // spans that many whole months, with the end excluded. Example: months 3 with dbTime
            // in month M gives day 1 of M-2 up to day 1 of M+1; months 1 gives the current month.
            int subtractNum = months - 1;
            DateTime rangeStart = DateTime.Parse(dbTime.AddMonths(-subtractNum).Year.ToString() + "-" + dbTime.AddMonths(-subtractNum).Month.ToString() + "-01");
            DateTime rangeEnd = rangeStart.AddMonths(months);
            DateRange range = new DateRange { BeginValue = rangeStart, EndValue = rangeEnd };

            return this.GetWorkOrdersByDateRange(workshopId, range);
        }
        /// <summary>
        /// 根据车间和时间获取工单
        /// </summary>
        /// <param name="workshopId"></param>
        public virtual EntityList<WorkOrder> GetWorkOrdersByDateRange(double workshopId, DateRange drTime)
        {
            // Matches the workshop of the order's Resource, not the order's own WorkShopId. The
            // planned begin must lie in [BeginValue, EndValue).
            return this.Query<WorkOrder>().Where(p => p.PlanBeginDate >= drTime.BeginValue && p.PlanBeginDate < drTime.EndValue && p.Resource.WorkShopId == workshopId).ToList();
        }

        /// <summary>
        /// 获取已完工工单
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="drTime"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetFinishWorkOrders(double? workshopId, double? resourceId, DateRange drTime)
        {
            // Requires only that the state is not Close, and the range applies to PlanEndDate with
            // the end excluded. resourceId takes precedence over workshopId.
            var query = this.Query<WorkOrder>().Where(p => p.State != WorkOrderState.Close && p.PlanEndDate >= drTime.BeginValue && p.PlanEndDate < drTime.EndValue);
            if (resourceId.HasValue)
            {
                query.Where(p => p.ResourceId == resourceId);
            }
            else if (workshopId.HasValue)
            {
                query.Where(p => p.WorkShopId == workshopId);
            }
            return query.ToList();
        }

        /// <summary>
        /// 获取线上订单
        /// </summary>
        /// <param name="resourceId"></param>
        public virtual EntityList<WorkOrder> GetWorkOrdersByResource(double resourceId, DateRange dr = null)
        {
            var query = this.Query<WorkOrder>()
                .Where(p => p.ResourceId != null && resourceId == p.ResourceId);
            if (dr != null)
            {
                // With dr given, keeps orders planned to begin from BeginValue up to the day after
                // EndValue, or whose plan contains BeginValue. When EndValue is midnight of day D,
                // orders beginning at any time on D are included.
                query.Where(p => (p.PlanBeginDate >= dr.BeginValue.Value && p.PlanBeginDate < dr.EndValue.Value.AddDays(1)) || (dr.BeginValue.Value >= p.PlanBeginDate && dr.BeginValue.Value <= p.PlanEndDate));
            }

            return query.ToList();
        }

        /// <summary>
        /// 根据工单Id获取工艺路线工序Id
        /// </summary>
        /// <param name="woIds"></param>
        /// <returns></returns>
        public virtual List<double> GetProcessIdList(List<double> woIds)
        {
            List<double> tmpIds = new List<double>();
            foreach (var woId in woIds)
            {
                // Orders are loaded one at a time and unknown ids are skipped. Routing processes
                // without ProcessId are ignored, and the combined ids are made distinct.
                var wo = this.GetById<WorkOrder>(woId);
                if (wo != null)
                {
                    List<double> ids = wo.RoutingProcessList.Where(p => p.WorkOrderId == wo.Id && p.ProcessId.HasValue)
                                        .Select(p => p.ProcessId.Value)
                                        .ToList();
                    tmpIds.AddRange(ids);
                }
            }
            var resultIds = tmpIds.Distinct().ToList();
            return resultIds;
        }

        /// <summary>
        /// 获取工单工艺物料物料Id列表
        /// </summary>
        /// <param name="woIds"></param>
        /// <returns></returns>
        public virtual IList<double> GetProcessBomItemIds(double[] woIds)
        {
            // Joins process BOMs to the listed orders and returns their item ids without removing
            // duplicates.
            var query = this.Query<WorkOrderProcessBom>()
                .Join<WorkOrder>((x, y) => x.WorkOrderId == y.Id && woIds.Contains(y.Id))
                .Select(p => p.ItemId)
                .ToList<double>(null);

            return query;
        }

        /// <summary>
        /// 根据工艺物料获取属性
        /// </summary>
        /// <param name="processBomId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBomPropertyValue> GetWorkOrderProcessBomPropertyValues(double processBomId)
        {
            var query = this.Query<WorkOrderProcessBomPropertyValue>();
            query.Where(p => p.ProcessBomId == processBomId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据bom获取属性
        /// </summary>
        /// <param name="bomId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderBomPropertyValue> GetWorkOrderBomPropertyValues(double bomId)
        {
            var query = this.Query<WorkOrderBomPropertyValue>();
            query.Where(p => p.BomId == bomId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据工单获取属性
        /// </summary>
        /// <param name="workorderId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderPropertyValue> GetWorkOrderPropertyValues(double workorderId)
        {
            // Unlike the two queries above, this one does not load view properties eagerly.
            var query = this.Query<WorkOrderPropertyValue>();
            query.Where(p => p.WorkOrderId == workorderId);
            return query.ToList();
        }
        /// <summary>
        /// 获取同计划单下的所有普通工单
        /// </summary>
        /// <param name="planNo">计划单号</param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetCommonModeWorkOrders(string planNo)
        {
            var query = this.Query<WorkOrder>();
            // Returns the plan's common-mode orders that are neither the main-material order nor
            // Deleted.
            query.Where(p => p.PlanNo == planNo && p.IsCommonMode && !p.IsMainMaterial && p.State != WorkOrderState.Deleted);
            return query.ToList();
        }
        /// <summary>
        /// 获取同计划单下的哪个主料工单
        /// </summary>
        /// <param name="planNo">计划单号</param>
        /// <returns></returns>
        public virtual WorkOrder GetMainWorkOrder(string planNo)
        {
            var query = this.Query<WorkOrder>();
            // Returns the plan's main-material order; if several match, the first one returned.
            query.Where(p => p.PlanNo == planNo && p.IsCommonMode && p.IsMainMaterial && p.State != WorkOrderState.Deleted);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 工单是否存在包装规则
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <returns></returns>
        public virtual bool IsExistPackingUnit(double workOrderId)
        {
            // A missing order counts as having no package rule.
            var workOrder = this.GetById<WorkOrder>(workOrderId);
            if (workOrder == null)
            {
                return false;
            }
            return workOrder.PackageRuleDetailList.Count > 0;
        }
        /// <summary>
        /// 通过工单ID获取工单
        /// </summary>
        /// <param name="woIds"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrdersByWoIds(List<double> woIds)
        {
            // Sends all ids in one query without splitting, unlike GetWorkOrderList.
            return this.Query<WorkOrder>().Where(p => woIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据工艺路线进站ID获取工艺路线进站对应工序ID
        /// </summary>
        /// <param name="rProcessIds"></param>
        /// <returns></returns>
        public virtual List<double> GetRoutingProcess(List<double> rProcessIds)
        {
            // Returns the subset of the given ids that exist as routing processes, not their
            // process ids.
            return this.Query<WorkOrderRoutingProcess>().Where(p => rProcessIds.Contains(p.Id)).Select(p => p.Id).ToList<double>(null).ToList();
        }
        /// <summary>
        /// 根据工单Id获取工艺路线进站
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderRoutingProcess> GetRoutingProcess(double woId)
        {
            return this.Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == woId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取工单是否存在
        /// </summary>
        /// <returns></returns>
        public virtual bool IsExistWorkOrder(Expression<Func<WorkOrder, bool>> exp)
        {
            // A null exp asks whether any work order exists at all.
            var query = this.Query<WorkOrder>();
            if (exp != null)
                query.Where(exp);
            return query.Count() > 0;

        }
        /// <summary>
        /// 创建工单对象
        /// </summary>
        /// <returns>返回新创建的工单对象</returns>
        public virtual WorkOrder CreateWorkOrder()
        {
            // Builds an unsaved order with local source, New as both state and old state, no kit
            // type, and the Directly type. Both plan dates are the database date at midnight.
            WorkOrder workOrder = new WorkOrder();

            //工单来源为本地
            workOrder.Source = SourceType.Local;
            //工单状态为：新建
            workOrder.State = WorkOrderState.New;
            //工单旧始状态为: 新建
            workOrder.OldState = WorkOrderState.New;
            //默认按合箱维护
            workOrder.KitType = null;
            //下单类型为：直投单
            workOrder.Type = WorkOrderType.Directly;

            //设置工单制作者信息
            workOrder.MakerId = AppRuntime.IdentityId;
            workOrder.MakeDate = CYVIVO.Domain.RepositoryFactory.Find<WorkOrder>().GetDbTime();
            workOrder.PlanBeginDate = workOrder.MakeDate.Date;
            workOrder.PlanEndDate = workOrder.MakeDate.Date;
            // The number is drawn through the controller resolved from AppRuntime.Service rather
            // than this instance. A missing number rule makes creation throw.
            workOrder.No = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderNo();

            // The extension hook runs after the defaults and the number are set, and before
            // GenerateId gives the order its id.
            this.SetAddWorkOrderExtProperty(workOrder);

            workOrder.GenerateId();
            return workOrder;
        }

        /// <summary>
        /// Empty hook that lets subclasses fill extra fields of a new order; CreateWorkOrder calls
        /// it just before generating the id.
        /// </summary>
        protected virtual void SetAddWorkOrderExtProperty(WorkOrder workOrder)
        {
        }

        /// <summary>
        /// 复制工单
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="oldWorkOrderId"></param>
        public virtual WorkOrder CopyWorkOrder(WorkOrder workOrder, double oldWorkOrderId)
        {
            Resources.Enterprises.Enterprise workShop = null;
            Resources.WipResources.WipResource resource = null;
            // GetWorkOrderResource throws when no workshop and resource are configured, so copying
            // fails before any field changes.
            WorkOrderController wc = AppRuntime.Service.Resolve<WorkOrderController>();
            var workOrderViewModel = wc.GetWorkOrderResource();
            workShop = workOrderViewModel.WorkShop;
            resource = workOrderViewModel.Resource;

            workOrder.MakerId = AppRuntime.IdentityId;
            workOrder.MakeDate = CYVIVO.Domain.RepositoryFactory.Find<WorkOrder>().GetDbTime();
            workOrder.No = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderNo();
            // Going through a short date string drops the time part, so both plan dates become
            // today's date at midnight.
            workOrder.PlanBeginDate = DateTime.Parse(workOrder.MakeDate.ToShortDateString());
            workOrder.PlanEndDate = workOrder.PlanBeginDate;
            workOrder.ActuFinishDate = null;
            workOrder.ActuStartDate = null;
            workOrder.GenerateId();

            // The hook receives the stored source order. Workshop and resource are set after the
            // hook runs, so values it assigns to them are replaced by the configured ones. The
            // copy is not saved here.
            this.SetCopyWorkOrderExtProperty(workOrder, this.GetById<WorkOrder>(oldWorkOrderId));

            workOrder.WorkShopId = workShop?.Id;
            workOrder.WorkShop = workShop;
            workOrder.ResourceId = resource?.Id;
            workOrder.Resource = resource;
            return workOrder;
        }

        /// <summary>
        /// Empty hook that lets subclasses copy extra fields from oldWorkOrder into the copy.
        /// </summary>
        protected virtual void SetCopyWorkOrderExtProperty(WorkOrder workOrder, WorkOrder oldWorkOrder)
        {
        }

        /// <summary>
        /// 获取工单某工序物料BomID
        /// </summary>
        /// <param name="workOrderId"></param>
        /// <param name="processId"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> GetWorkOrderProcessBoms(double workOrderId, double processId)
        {
            return this.Query<WorkOrderProcessBom>()
                .Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 工艺路线版本切换刷新工序物料
        /// </summary>
        /// <param name="workOrder"></param>
        /// <returns></returns>
        public virtual EntityList<WorkOrderProcessBom> RoutingVersionChangedProcessBom(WorkOrder workOrder)
        {
            // Where process BOMs come from is read from WorkOrderProcessBomSourceConfig, and it
            // defaults to RoutingProcessBom when no config is stored.
            var type = WorkOrderBomSourceType.RoutingProcessBom;
            var resultValue = ConfigService.GetConfig(new WorkOrderProcessBomSourceConfig(), typeof(WorkOrder));
            if (resultValue != null)
            {
                type = resultValue.ProcessBomType;
            }
            if (type == WorkOrderBomSourceType.RoutingProcessBom)
            {
                // In that mode, an order with no BOM lines and a ProductId set first gets property
                // values and BOM lines from its product's BOM, and item code and name are filled
                // for display. If there are still no lines, an empty list is returned and nothing
                // else is generated.
                if (workOrder.BomList.Count == 0)
                {
                    if (workOrder.ProductId != 0)
                    {
                        var productBom = AppRuntime.Service.Resolve<ItemController>().FindProductBom(workOrder.ProductId);
                        //创建工单属性值
                        AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().GeneratePropertyValues(productBom, workOrder);
                        //创建工单物料
                        AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().GenerateWorkOrderBoms(productBom, workOrder);
                    }
                    workOrder.BomList.ForEach(p =>
                    {
                        p.ItemCode = p.Item.Code;
                        p.ItemName = p.Item.Name;
                    });
                }
                if (workOrder.BomList.Count == 0) return new EntityList<WorkOrderProcessBom>();

                //创建工艺路线
                AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().GenerateRoutingProcesss(workOrder, true, workOrder.RoutingProcessList);
                //将工单Bom关联工艺路线
                AppRuntime.Service.Resolve<ErpWorkOrderPropertyChanged>().GenerateProcessBoms(workOrder);
                // Routing processes and process BOMs are produced on the order itself by
                // ErpWorkOrderPropertyChanged. Item name, specification and unit name are then
                // filled for display, and the order's own list is returned.
                workOrder.ProcessBomList.ForEach(p =>
                {
                    p.ItemName = p.Item.Name;
                    p.ItemSpecificationModel = p.Item.SpecificationModel;
                    p.ItemUnitName = p.Item.Unit?.Name;
                });
                return workOrder.ProcessBomList;
            }
            else
            {
                // Any other source builds the rows from the routing version's BOM details.
                return GenerateRoutingVersionProcessBoms(workOrder);
            }
        }


        /// <summary>
        /// 生项工艺路线工序物料
        /// </summary>
        /// <param name="workOrder"></param>
        public virtual EntityList<WorkOrderProcessBom> GenerateRoutingVersionProcessBoms(WorkOrder workOrder)
        {
            if (workOrder == null)
            {
                throw new ArgumentNullException("workOrder");
            }

            // The order's list is cleared before the version check, so an order without a version
            // ends up with an empty ProcessBomList.
            workOrder.ProcessBomList.Clear();
            if (!workOrder.VersionId.HasValue || workOrder.Version == null)
            {
                return new EntityList<WorkOrderProcessBom>();
            }

            //工单工艺物料可替换料集合
            List<WorkOrderBomAlternative> woAlternatives = new List<WorkOrderBomAlternative>();
            foreach (var woBom in workOrder.BomList)
            {
                woAlternatives.AddRange(woBom.AlternativeList);
            }

            // Routing BOM details are fetched once for the product, version and process segment,
            // then matched to each routing process by RoutingProcessId. Processes without
            // ProcessId get no rows.
            var routingBomDetails = AppRuntime.Service.Resolve<RoutingBomController>().GetRoutingBomDetails(workOrder.ProductId, workOrder.VersionId.Value, workOrder.ProcessSegmentId);
            foreach (var workOrderRoutingProcess in workOrder.RoutingProcessList)
            {
                if (!workOrderRoutingProcess.ProcessId.HasValue)
                {
                    continue;
                }
                // Seq restarts at 1 for each routing process, so a process with three details gets
                // 1, 2 and 3. CreateDate and UpdateDate share one database time per process.
                var seq = 1;
                List<RoutingBomDetail> bomDetails = routingBomDetails.Where(x => x.RoutingProcessId == workOrderRoutingProcess.RoutingProcessId).ToList();
                var now = RepositoryFactory.Find<WorkOrderProcessBom>().GetDbTime();
                foreach (var bom in bomDetails)
                {
                    WorkOrderProcessBom workOrderProcessBom = new WorkOrderProcessBom
                    {
                        Unit = bom.Material.Unit, //计量单位
                        ItemUnitName = bom.Material.Unit.Name,
                        SingleQty = bom.Amount,// 单元需求量
                        ProcessId = workOrderRoutingProcess.ProcessId,
                        Seq = seq++,
                        Item = bom.Material,
                        RoutingProcess = workOrderRoutingProcess,
                        WorkOrder = workOrder,
                        MainMaterial = bom.MainMaterial,
                        WorkStep = bom.WorkStep,
                        CreateDate = now,
                        UpdateDate = now,
                    };

                    // When the detail carries only a WorkStepId, the work step is loaded by that
                    // id.
                    if (workOrderProcessBom.WorkStep == null && bom.WorkStepId.HasValue)
                    {
                        var workStep = this.GetById<WorkStep>(bom.WorkStepId.Value);
                        workOrderProcessBom.WorkStep = workStep;
                    }
                    // Display values for item code, name and specification are set directly for
                    // the UI, and a null Material leaves them null.
                    workOrderProcessBom.ExtValues["ItemId_Display"] = bom.Material?.Code;
                    workOrderProcessBom.SetProperty(WorkOrderProcessBom.ItemNameProperty, bom.Material?.Name);
                    workOrderProcessBom.SetProperty(WorkOrderProcessBom.ItemSpecificationModelProperty, bom.Material?.SpecificationModel);

                    workOrderProcessBom.GenerateId();

                    // Property values are copied from the first order BOM line with the same item,
                    // and each copy gets its own id. Nothing is saved here.
                    var wob = workOrder.BomList.FirstOrDefault(p => p.ItemId == bom.MaterialId);
                    if (wob != null)
                    {
                        wob.PropertyValueList.ForEach(p =>
                        {
                            WorkOrderProcessBomPropertyValue eta = new WorkOrderProcessBomPropertyValue
                             {
                                 Value = p.Value,
                                 DefinitionId = p.DefinitionId,
                                 ProcessBom = workOrderProcessBom,
                             };
                            eta.GenerateId();
                            workOrderProcessBom.PropertyValueList.Add(eta);
                        });
                    }
                    workOrder.ProcessBomList.Add(workOrderProcessBom);
                }
            }
            return workOrder.ProcessBomList;
        }

        /// <summary>
        /// 根据大屏单ID查询所属的小屏工单
        /// </summary>
        /// <param name="panelWorkOrderId">大屏单ID</param>
        /// <returns></returns>
        public virtual EntityList<WorkOrder> GetWorkOrdersByPanelWorkId(double panelWorkOrderId)
        {
            // Returns the child orders whose PanelWorkOrderId points at the given panel order.
            return this.Query<WorkOrder>().Where(x => x.PanelWorkOrderId == panelWorkOrderId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 发布工单恢复事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyResume(WorkOrder workOrder)
        {
            // Virtual, so subclasses can change or drop the resume event. Resume calls it after
            // its scope closes.
            var workOrderResumeEvent = new WorkOrderResumeEvent
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workOrderResumeEvent);
        }

        /// <summary>
        /// 发布工单暂停事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyPause(WorkOrder workOrder)
        {
            // Pause calls this after its scope closes, passing the order with IsPause already set.
            var workOrderPauseEvent = new WorkOrderPauseEvent
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workOrderPauseEvent);
        }

        /// <summary>
        /// 发布工单取消事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyCancel(WorkOrder workOrder)
        {
            var workCancelEvent = new WorkOrderCancelEvent
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workCancelEvent);
        }

        /// <summary>
        /// 发布工单关闭事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyClose(WorkOrder workOrder)
        {
            // Close calls this after its scope closes, passing the order whose State is already
            // Close.
            var workCloseEvent = new WorkOrderCloseEvent
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workCloseEvent);
        }

        /// <summary>
        /// 发布工单下达事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyRelease(WorkOrder workOrder)
        {
            // Open raises this release event once the restored state has been stored.
            var workReleaseEvent = new WorkOrderReleaseEvent()
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workReleaseEvent);
        }

        /// <summary>
        /// 发布工单取消下达事件
        /// </summary>
        /// <param name="workOrder"></param>
        protected virtual void NotifyCancelRelease(WorkOrder workOrder)
        {
            var workCancelReleaseEvent = new WorkOrderCancelReleaseEvent()
            {
                WorkOrder = workOrder
            };

            AppRuntime.EventBus.Publish(workCancelReleaseEvent);
        }
    }
}
