/*
 * Recomputes planning states for process tech orders, their production orders and the demands
 * linked to them, using summed daily schedule quantities, then saves all three. The public entry
 * point with ids loads the data, derives the states from the bottom up (tech order, then
 * production order, then demand) and writes the result in one transaction. The lists and
 * DemandManagementDic filled during loading are the state that the calculation and the save share.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using NeedCreateType = CYVIVO.APS.Common.MrpDatas.CreateType;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ApDailyScheduleHandle
{
    /// <summary>
    /// 计算订单状态
    /// </summary>
    public class ValidationOrderStateHandle
    {
        /// <summary>
        /// 需求
        /// </summary>
        EntityList<DemandManagement> DemandManagementList;
        /// <summary>
        /// 生产订单
        /// </summary>
        EntityList<ProductOrder> ProuOrderList;
        /// <summary>
        /// 制程单
        /// </summary>
        EntityList<ProcessTechOrder> ProcessTechOrderList;
        /// <summary>
        /// 当前制程单
        /// </summary>
        EntityList<ApDailySchedule> CurrentTechOrderList;
        /// <summary>
        /// 生产订单对应需求订单
        /// </summary>
        protected Dictionary<double, List<double>> DemandManagementDic;

        /// <summary>
        /// Each controller is resolved from the application service container when the handler is
        /// constructed.
        /// </summary>
        private ProductOrderController ProductOrderCtrl { get; set; } = AppRuntime.Service.Resolve<ProductOrderController>();
        private ProcessTechOrderController ProcessTechOrderCtrl { get; set; } = AppRuntime.Service.Resolve<ProcessTechOrderController>();
        private ApDailyScheduleController ApDailyScheduleCtrl { get; set; } = AppRuntime.Service.Resolve<ApDailyScheduleController>();
        private DemandManagementController DemandManagementCtrl { get; set; } = AppRuntime.Service.Resolve<DemandManagementController>();

        public ValidationOrderStateHandle()
        {
            DemandManagementList = new EntityList<DemandManagement>();
            ProuOrderList = new EntityList<ProductOrder>();
            ProcessTechOrderList = new EntityList<ProcessTechOrder>();
            CurrentTechOrderList = new EntityList<ApDailySchedule>();
            // Maps a demand id to the production order ids taken from its demand compositions; it
            // is read when the demand state is derived.
            DemandManagementDic = new Dictionary<double, List<double>>();
        }


        /// <summary>
        /// Production order ids come from two sources: orders tied directly to the given tech order
        /// ids, and the source orders of demand compositions. Production orders and all their tech
        /// orders are then loaded from the merged ids, so ProcessTechOrderList can hold tech orders
        /// that are not in ids.
        /// </summary>
        private void LoadBaseDate(List<double> ids)
        {
            var prouOrderIds = new List<double>();
            //需求
            DemandManagementList = DemandManagementCtrl.GetDemandManagementByTechOrderId(ids);
            var firstProu = ProductOrderCtrl.GetProductOrderByTechOrderId(ids).Select(p => p.Id).Distinct().ToList();
            prouOrderIds.AddRange(firstProu);
            DemandManagementList.ForEach(d =>
            {
                var tmpIds = new List<double>();
                d.DemandCompositionList.ForEach(m =>
                {
                    // Only non-manual Need compositions that carry a SourceOrderId count as links
                    // to production orders.
                    if (m.DemandSupplyType == DemandSupplyType.Need
                        && m.CreateType != NeedCreateType.Manual)
                    {
                        if (m.SourceOrderId.HasValue)
                            tmpIds.Add((double)m.SourceOrderId);
                    }
                });
                // A demand with no such link gets no entry, so GetProductOrderList returns an
                // empty list for it and its state is left as it was.
                if (tmpIds.Any())
                {
                    DemandManagementDic.Add(d.Id, tmpIds);
                }
                prouOrderIds.AddRange(tmpIds);
            });
            // Both id sources can name the same order, so duplicates are removed before loading.
            prouOrderIds = prouOrderIds.Distinct().ToList();
            //生产订单
            ProuOrderList = ProductOrderCtrl.GetProductOrderList(prouOrderIds);
            //制程单
            ProcessTechOrderList = ProcessTechOrderCtrl.GetTechOrderListByProductOrderIds(prouOrderIds);
            //当前制程单日计划
            CurrentTechOrderList = ApDailyScheduleCtrl.GetSumApDailyScheduleQty(ids);
        }

        /// <summary>
        /// The order load, compute, save is required. The parameterless overload works only on the
        /// lists that were last loaded, which are empty after construction.
        /// </summary>
        public virtual void ValidationOrderState(List<double> Ids)
        {
            LoadBaseDate(Ids);
            ValidationOrderState();
            SaveDate();
        }
        /// <summary>
        /// 计算订单状态
        /// </summary>
        public virtual void ValidationOrderState()
        {
            //制程单状态
            var apDailyScheduleDic = CurrentTechOrderList.GroupBy(p => p.ProcessTechOrderId)
                .ToDictionary(p => p.Key, p => p.Sum(y => y.Qty));

            // A tech order becomes Scheduled once its summed schedule quantity reaches its Qty.
            // With Qty 100, rows of 60 and 40 give 100 and Scheduled; 60 and 30 give 90 and
            // UnScheduled. A tech order with no schedule rows keeps its current state.
            apDailyScheduleDic.ForEach(p =>
            {
                var d = ProcessTechOrderList.FirstOrDefault(c => c.Id == p.Key);
                if (d != null)
                {
                    if (apDailyScheduleDic[p.Key] >= d.Qty)
                    {
                        d.OrderState = ProcessTechOrderState.Scheduled;
                    }
                    else
                    {
                        d.OrderState = ProcessTechOrderState.UnScheduled;
                    }
                }
            });
            //生产订单
            var ProcessTechOrderDic = ProcessTechOrderList.GroupBy(p => p.ProductOrderId)
                .ToDictionary(p => p.Key, p => p.ToList());
            ProuOrderList.ForEach(p =>
            {
                // Every loaded production order needs at least one tech order in
                // ProcessTechOrderList, otherwise the indexer throws KeyNotFoundException.
                var d = ProcessTechOrderDic[p.Id];
                var count = d.Count(c => c.OrderState != ProcessTechOrderState.Scheduled);
                // CompletePlanning requires every tech order to be Scheduled. With three tech
                // orders and one UnScheduled, the order is PartialPlanning.
                if (count == 0)
                {
                    p.OrderState = ProductOrderState.CompletePlanning; ;
                }
                else
                {
                    p.OrderState = ProductOrderState.PartialPlanning; ;
                }
            });
            //需求
            DemandManagementList.ForEach(p =>
            {
                // Linked ids that are absent from ProuOrderList are ignored. If none of the linked
                // orders are found, the count is 0 and the demand becomes Finish.
                var prodOrderList = GetProductOrderList(p.Id);
                if (prodOrderList.IsNotEmpty())
                {
                    var prodOrders = ProuOrderList.Where(prou => prodOrderList.Contains(prou.Id)).ToList();
                    var count = prodOrders.Count(c => c.OrderState != ProductOrderState.CompletePlanning);
                    if (count == 0)
                    {
                        p.DemandState = DemandState.Finish;
                    }
                    else
                    {
                        p.DemandState = DemandState.PartialPlanning;

                    }
                }
            });
        }
        /// <summary>
        /// The stored list itself is returned, not a copy.
        /// </summary>
        private List<double> GetProductOrderList(double key)
        {
            if (DemandManagementDic.ContainsKey(key))
            {
                return DemandManagementDic[key];
            }
            return new List<double>();
        }
        public void SaveDate()
        {
            // All three lists are saved in one transaction scope, and Complete is reached only
            // after every save has returned.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(ApsAdvancePlanCoreEntityDataProvider.ConnectionStringName))
            {
                if (ProcessTechOrderList != null && ProcessTechOrderList.Any())
                {
                    RepositoryFactory.Save(ProcessTechOrderList);
                }
                if (ProuOrderList != null && ProuOrderList.Any())
                {
                    RepositoryFactory.Save(ProuOrderList);

                }
                if (DemandManagementList != null && DemandManagementList.Any())
                {
                    RepositoryFactory.Save(DemandManagementList);
                }
                scope.Complete();
            }
        }

    }
}
