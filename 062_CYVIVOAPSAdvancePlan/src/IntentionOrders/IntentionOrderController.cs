/*
 * Turns intention orders into production orders and process tech orders, stores intention orders
 * with their detail items, and runs an MRP assignment started from CTP. CalIntentionOrder works
 * only in memory: it gives fresh ids to unsaved production orders before GeneratePTOrderHandle
 * builds tech orders for them. The list overload of SaveIntentionOrder first saves the production
 * orders and then generates tech orders from their stored ids. The EntityList overload of
 * SaveIntentionOrder and ToProductOrders run their saves and code-based deletes inside one
 * transaction on the advance-plan connection. MrpAssignForCtpExecute feeds the caller's demands to
 * an MrpTemplate and reads the kitting results back from its output handle.
 */
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignLogs;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.Daos;
using CYVIVO.Core;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SM = System;
using CYVIVO.Core.Items;
using CYVIVO.APS.AdvancePlan;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    public class IntentionOrderController : DomainController
    {

        /// <summary>
        /// Nothing is saved here, so the handle works on in-memory production orders whose ids are
        /// generated locally. The result groups the returned tech orders by their ProductOrder, so
        /// a production order that gets no tech order has no key in the dictionary.
        /// </summary>
        public virtual Dictionary<ProductOrder, List<ProcessTechOrder>> CalIntentionOrder(List<IntentionOrder> intentionOrder)
        {
            var orderList = new List<ProductOrder>();
            intentionOrder.ForEach(p =>
            {
                // This changes the caller's IntentionOrder objects: each one gets a new id even
                // though it is never saved here.
                p.GenerateId();
                var order = new ProductOrder
                {
                    Code = p.Code,
                    Qty = p.Qty,
                    ItemId = p.ItemId,
                    ProcessTechRouteId = p.ProcessTechRouteId,
                    AppointFactoryId = p.FactoryId,
                    RequireDelivery = p.RequireDelivery
                };
                order.GenerateId();
                orderList.Add(order);
            });

            Dictionary<ProductOrder, List<ProcessTechOrder>> dic;
            var handle = new GeneratePTOrderHandle();

            var not = handle.GenerateIntentionTechOrder(orderList);

            dic = not.GroupBy(x => x.ProductOrder).ToDictionary(x => x.Key, y => y.ToList());
            return dic;
        }
        /// <summary>
        /// Saves the intention order headers, then replaces their detail items: items whose Code is
        /// in codes are deleted before the new item list is saved. The delete must come first, or
        /// it would also remove freshly saved items that share those codes.
        /// </summary>
        public virtual void SaveIntentionOrder(EntityList<IntentionOrder> intentionOrderList,
            List<string> codes, EntityList<IntentionOrderItem> intentionOrderItemList)
        {
            using (var transactionScope = DbAccesserFactory.TransactionScope(ApsAdvancePlanCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(intentionOrderList);

                // The codes are handed to SplitDataExecute with 1000 as its split argument, and
                // each call deletes the items matching one group of codes.
                codes.SplitDataExecute(tmpCodes =>
                {
                    var q = DB.Delete<IntentionOrderItem>()
                      .Where(p => tmpCodes.Contains(p.Code));

                    q.Execute();
                }, 1000);

                RepositoryFactory.Save(intentionOrderItemList);

                // Complete is reached only if every save and delete succeeded; an exception leaves
                // the scope without it, so nothing in this block is committed.
                transactionScope.Complete();
            }
        }
        /// <summary>
        /// Each production order gets a fixed Priority of 100. The orders are saved before
        /// GenerateTechOrder receives their ids, and no transaction wraps the two steps, so saved
        /// orders remain even if generation throws. The method returns the handle's string result
        /// unchanged.
        /// </summary>
        public virtual string SaveIntentionOrder(List<IntentionOrder> intentionOrder)
        {

            var orderList = new EntityList<ProductOrder>();
            intentionOrder.ForEach(p =>
            {
                var order = new ProductOrder
                {
                    Code = p.Code,
                    Qty = p.Qty,
                    ItemId = p.ItemId,
                    ItemName = p.ItemName,
                    RequireDelivery = p.RequireDelivery,
                    PromiseDelivery = p.PromiseDelivery,
                    Priority = 100,
                    SuggestStart = p.SuggestStart,
                    SuggestEnd = p.SuggestEnd,
                    ProcessTechRouteId = p.ProcessTechRouteId
                };
                order.GenerateId();
                orderList.Add(order);
            });

            RepositoryFactory.Save(orderList);

            var idList = orderList.Select(p => p.Id).ToList();
            var handle = new GeneratePTOrderHandle();

            var result = handle.GenerateTechOrder(idList);

            return result;

        }
        /// <summary>
        /// Converts intention orders into saved production orders and removes the intention data.
        /// The item name comes from p.Item, and the detail codes come from
        /// p.IntentionOrderItemList, so both must be available on every input order. Inside one
        /// transaction the method saves the orders, deletes the detail items and then deletes the
        /// headers, each delete matching by code.
        /// </summary>
        public virtual void ToProductOrders(List<IntentionOrder> intentionOrderList)
        {

            var orderList = new EntityList<ProductOrder>();
            List<string> codes = new List<string>();
            intentionOrderList.ForEach(p =>
            {
                var order = new ProductOrder
                {
                    Code = p.Code,
                    Qty = p.Qty,
                    ItemId = p.ItemId,
                    ItemName = p.Item.Name,
                    RequireDelivery = p.RequireDelivery,
                    PromiseDelivery = p.PromiseDelivery,
                    Priority = 100,
                    SuggestStart = p.SuggestStart,
                    SuggestEnd = p.SuggestEnd,
                    ProcessTechRouteId = p.ProcessTechRouteId,
                };
                order.GenerateId();
                orderList.Add(order);
                // Collects the Code of every detail item; the item delete below matches
                // IntentionOrderItem.Code against this combined list.
                codes.AddRange(p.IntentionOrderItemList.Select(x => x.Code));
            });
            using (var transactionScope = DbAccesserFactory.TransactionScope(ApsAdvancePlanCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //保存生产订单
                RepositoryFactory.Save(orderList); 

                //删除意向单明细
                codes.SplitDataExecute(tmpCodes =>
                {
                    var q = DB.Delete<IntentionOrderItem>()
                      .Where(p => tmpCodes.Contains(p.Code));

                    q.Execute();
                }, 1000);

                //删除意向单
                intentionOrderList.Select(x => x.Code).ToList().SplitDataExecute(tmpCodes =>
                {
                    var q = DB.Delete<IntentionOrder>()
                      .Where(p => tmpCodes.Contains(p.Code));

                    q.Execute();
                }, 1000);

                transactionScope.Complete();
            }

        }
        /// <summary>
        /// Runs an MRP assignment for CTP on in-memory demands and returns the kitting tuples
        /// gathered by MrpForCtpOutPut. It throws ValidationException when no project has the given
        /// id. The template steps run in a fixed order: create the log, start the heartbeat,
        /// register the project with the deadline, then InitData and Analysis. The result is an
        /// empty list when the template has no output handle or the handle is not an
        /// MrpForCtpOutPut.
        /// </summary>
        public virtual List<Tuple<double, bool>> MrpAssignForCtpExecute(double projectId,  DateTime deadline, List<IDemandExtraction> demandExtractions, bool syncData = false)
        {
            List<Tuple<double, bool>> result = new List<Tuple<double, bool>>();
            var project = AppRuntime.Service.Resolve<MrpAssignProjectDao>().GetMrpAssignProjectById(projectId);
            if (project == null)
            {
                throw new ValidationException("请选择需要运算的MRP分配方案".L10N());
            }
            // This points the project's output type at MrpForCtpOutPut so that the later cast of
            // OutputHandle can succeed; the loaded project object is changed but not saved here.
            project.OutputFullCode = typeof(MrpForCtpOutPut).AssemblyQualifiedName;
            var template = new MrpTemplate();
            // The caller's demand extractions replace any demand loading from storage for this
            // run.
            template.MemoryDemandList = demandExtractions;
            var assignLog = new MrpAssignLog();
            // The log takes the template's start time, and the finally block measures the duration
            // from this same value.
            assignLog.AssignTime = template.AssignTime;
            assignLog.ProjectType = project.ProjectType.ToLabel();
            assignLog.AssignName = project.Name;
            assignLog.AssignEndTime = deadline.ToLongFormat2();
            assignLog.Remark = "此次计算触发来源为高级计划中CTP模块".L10N();
            try
            {
                template.LogHandle.CreateAssignLog(assignLog);

                template.LogHandle.CreateAssignLogDetail(MrpAssignLogType.InputForMrpBefore, "");

                template.StartUpHeartbeat();

                template.RegisterKittingProject(project, deadline, syncData);

                template.InitData();

                template.Analysis();

                if (template.InterConfigManager != null && template.InterConfigManager.OutputHandle != null)
                {
                    MrpForCtpOutPut output = template.InterConfigManager.OutputHandle as MrpForCtpOutPut;
                    if (output != null)
                    {
                        result = output.IntentionOrderKittingInfos;
                    }
                }
                return result;
            }
            catch (ValidationException)
            {
                throw;
            }
            finally
            {
                // The finally block also runs on success: it stops the heartbeat, writes a second
                // detail entry and records the duration.
                if (template != null)
                {
                    template.StopHeartbeat();
                }
                template.LogHandle.CreateAssignLogDetail(MrpAssignLogType.InputForMrpBefore, "");

                // Elapsed seconds as a decimal, for example a start at 10:00:00 and an end at
                // 10:01:30.5 gives 90.5. The same log object then goes to CreateAssignLog a second
                // time, now with AssignDuration set.
                assignLog.AssignDuration = SM.Convert.ToDecimal((DateTime.Now - template.AssignTime).TotalSeconds);
                template.LogHandle.CreateAssignLog(assignLog);
            }


        }
        /// <summary>
        /// Each filter is added only when its query field is non-empty or non-null. Range bounds
        /// are inclusive, and the item-code and customer-name filters reach through related
        /// entities. ProcessTechRoute is eager-loaded so that ProcessTechRouteName can be filled
        /// for every row from the loaded route.
        /// </summary>
        public virtual EntityList<IntentionOrder> GetIntentionOrderList(IntentionOrderQuery intentionOrderQuery)
        {
            var q = Query<IntentionOrder>();
            if (!string.IsNullOrEmpty(intentionOrderQuery.CTPCode))
            {
                q = q.Where(y => y.Code.Contains(intentionOrderQuery.CTPCode));
            }
            if (!string.IsNullOrEmpty(intentionOrderQuery.ItemCode))
            {
                q = q.Where(y => y.Item.Code.Contains(intentionOrderQuery.ItemCode));
            }
            if (intentionOrderQuery.RequireDeliveryStart != null)
            {
                q = q.Where(y => y.RequireDelivery >= intentionOrderQuery.RequireDeliveryStart);
            }
            if (intentionOrderQuery.RequireDeliveryEnd != null)
            {
                q = q.Where(y => y.RequireDelivery <= intentionOrderQuery.RequireDeliveryEnd);
            }
            if (!string.IsNullOrEmpty(intentionOrderQuery.Territoriality))
            {
                q = q.Where(y => y.OrderArea.Contains(intentionOrderQuery.Territoriality));
            }
            if (!string.IsNullOrEmpty(intentionOrderQuery.CustomerName))
            {
                q = q.Where(y => y.Customer.Name.Contains(intentionOrderQuery.CustomerName));
            }
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(IntentionOrder.ProcessTechRouteProperty);
            var result = q.OrderBy(p => p.RequireDelivery).OrderBy(y => y.Code).ToList(eagerLoadOptions: eagerLoadOptions);
            result.ForEach(p => {
                // Orders without a route get a null ProcessTechRouteName.
                p.ProcessTechRouteName = p.ProcessTechRoute?.Name;
            });
            return result;
        }
        /// <summary>
        /// SplitContains runs the query for groups of codes and returns the matching items as one
        /// EntityList.
        /// </summary>
        public virtual EntityList<IntentionOrderItem> GetIntentionOrderItems(List<string> codes)
        {
            return codes.SplitContains(tmpCodes =>
            {
                return Query<IntentionOrderItem>()
                .Where(p => tmpCodes.Contains(p.Code))
                .ToList();
            });
        }
        /// <summary>
        /// Loads every intention order as a full entity and then keeps only the codes in memory.
        /// </summary>
        public virtual List<string> GetIntentionOrderCodes()
        {
            return Query<IntentionOrder>().ToList().Select(x => x.Code).ToList();
        }

        /// <summary>
        /// Saves the items on their own, without deleting old items or opening a transaction.
        /// </summary>
        public virtual void SaveIntentionOrderItemList(EntityList<IntentionOrderItem> intentionOrderItemList)
        {
            RepositoryFactory.Save(intentionOrderItemList);
        }
    }
}
