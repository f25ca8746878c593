/*
 * Persists advance-plan adjustments and forwards split and review requests to handler classes.
 * Both SaveAdvancePlanAdjust overloads follow the same steps. They load the affected production
 * orders and process tech orders, build new OrderLoading rows with batch-allocated ids, and reject
 * the whole batch if any tech order is no longer unscheduled or any production order is in an
 * early state. Only then do they copy plan fields onto the loaded entities. Finally, inside one
 * transaction, they delete the existing loadings of those tech orders and save orders, tech orders
 * and new loadings together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.APS.AdvancePlan.OrderLoadings;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.ViewModels;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechOrders.ViewModels;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using OrderState = CYVIVO.APS.Common.Schedulings.ProcessTechOrderState;

namespace CYVIVO.APS.AdvancePlan.Simulations.OrderPlans
{
    /// <summary>
    ///     UI数据构造Controller
    /// </summary>
    public class UIDataCreatorController : DomainController
    {
        #region 统一保存
        /// <summary>
        /// 统一保存计划分派数据
        /// </summary>
        /// <param name="apDataList"></param>
        public virtual void SaveAdvancePlanAdjust(List<APLoadingData> apDataList)
        {
            // Several loading rows can share one order, so ids are deduplicated before loading.
            var orderIdList = apDataList.Select(p => p.ProductOrderId).Distinct().ToList();
            var eList = this.Resolve<ProductOrderController>().GetProductOrderList(orderIdList);
            var eDic = eList.ToDictionary(p => p.Id);

            var ptIdList = apDataList.Select(p => p.ProcessTechOrderId).Distinct().ToList();
            var ptList = this.Resolve<ProcessTechOrderController>().GetTechOrderList(ptIdList);
            var ptDic = ptList.ToDictionary(p => p.Id);

            // Only rows that are new or updated, are bottlenecks and carry details produce
            // loadings. Tech orders without such rows get no new loadings, and they are also left
            // out of the delete below, so their old loadings stay.
            var loadingDetailList = apDataList.Where(p => (p.OperateType == DBOperateType.New || p.OperateType == DBOperateType.Update)
                                                   && p.IsBottleneck
                                                   && p.LoadingDetails != null).SelectMany(p=>p.LoadingDetails).ToList();
            // One id is allocated per detail. newIds[i] pairs with loadingDetailList[i] in the
            // loop below.
            var newIds = BatchDataEntity.GetBatchEntityId<OrderLoading>(loadingDetailList.Count);
            var newOrderLoadings = new EntityList<OrderLoading>();
            var ptrgE = new EntityList<ProcessTechOrderResourceGroup>();

            for (int i = 0; i < loadingDetailList.Count; i++)
            {
                var item = loadingDetailList[i];
                var orderLoading = new OrderLoading();
                orderLoading.Id = newIds[i];
                orderLoading.ProcessTechOrderId = item.ProcessTechOrderId;
                orderLoading.ResourceGroupId = item.ResourceGroupId;
                orderLoading.SubResourceId = item.SubResourceId;
                orderLoading.LoadingDate = item.LoadingDate;
                orderLoading.LoadingValue = item.LoadingValue;
                newOrderLoadings.Add(orderLoading);
            }

            // Both checks run before any entity is changed. A rejected batch therefore leaves
            // every loaded entity untouched, and nothing is written.
            if (ptDic.Any(p => p.Value.OrderState != OrderState.Unscheduled))
            {
                throw new ValidationException("存在已经排产的工艺单被修改".L10N());
            }
            var orderState = new List<ProductOrderState>
            {
                ProductOrderState.Unscheduled,
                ProductOrderState.ModifyPlan,
                ProductOrderState.PartialScheduled
            };
            // A production order in Unscheduled, ModifyPlan or PartialScheduled aborts the batch,
            // even if only one row refers to it.
            if (eList.Any(p => orderState.Contains(p.OrderState)))
            {
                throw new ValidationException("存在还没有生成制程单的生产订单，请重新检查数据!".L10N());
            }

            //更新制程单工厂
            foreach (var ap in apDataList)
            {
                ProductOrder eProductOrder = null;
                ProcessTechOrder processTechOrder = null;
                // A row is applied only when both its tech order and its production order were
                // loaded. Other rows are skipped without error.
                if (ptDic.TryGetValue(ap.ProcessTechOrderId, out processTechOrder) && eDic.TryGetValue(ap.ProductOrderId, out eProductOrder))
                {
                    processTechOrder.SuggestStart = ap.ProcessSuggestStart;
                    processTechOrder.SuggestEnd = ap.ProcessSuggestEnd;
                    // A ResourceGroupId of -1 is stored as null. Any other value is copied as is.
                    processTechOrder.ResourceGroupId = ap.ResourceGroupId == -1 ? null : ap.ResourceGroupId;

                    // When several rows share a production order, each row overwrites these
                    // fields, and the last row in apDataList wins.
                    eProductOrder.FactoryId = ap.FacotryId;
                    eProductOrder.AppointFactoryId = ap.AppointFactoryId;
                    eProductOrder.IsLocked = ap.IsLocked;
                    eProductOrder.RealStatus = ap.RealStatus;
                    eProductOrder.ReviewStatus = ap.ReviewStatus;
                    eProductOrder.SuggestStart = ap.SuggestStart;
                    eProductOrder.SuggestEnd = ap.SuggestEnd;
                    eProductOrder.PromiseDelivery = ap.PromiseDelivery;
                    eProductOrder.AssignBasis = ap.AssignBasis;
                    // The assignment is stamped with local time and the current identity, not with
                    // values from the row.
                    eProductOrder.AssignDate = DateTime.Now;
                    eProductOrder.AssignUserId = AppRuntime.Identity.UserId;
                    eProductOrder.ArrivalDate = ap.ArrivalDate;
                }
            }
            #region 保存

            // Everything below commits only if Complete is reached. An exception in any delete or
            // save leaves none of them applied.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(ApsAdvanceSimCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The delete runs before the save, so the new loadings replace the old ones for
                // these tech orders instead of adding to them.
                this.Resolve<OrderLoadingController>().DeleteOrderLoading(newOrderLoadings.Select(x => x.ProcessTechOrderId).ToList());
                RepositoryFactory.Save(eList);
                RepositoryFactory.Save(ptList);
                RepositoryFactory.Save(ptrgE);
                RepositoryFactory.Save(newOrderLoadings);
                ts.Complete();
            }
            #endregion
        }

        /// <summary>
        /// 统一保存预计分派数据
        /// </summary>
        /// <param name="apLoadingList"></param>
        public virtual void SaveAdvancePlanAdjust(List<ApProductOrderInfo> apOrderList, List<ApProcessTechOrderInfo> apPTOrderList, List<APLoadingDetail> apLoadingList)
        {
            // In this overload the ids come from dedicated info lists, without Distinct. Every
            // loading detail passed in becomes a row, with no filter on operation type or
            // bottleneck.
            var orderIdList = apOrderList.Select(p => p.Id).ToList();
            var eList = this.Resolve<ProductOrderController>().GetProductOrderList(orderIdList);
            var eDic = eList.ToDictionary(p => p.Id);

            var ptIdList = apPTOrderList.Select(p => p.Id).ToList();
            var ptList = this.Resolve<ProcessTechOrderController>().GetTechOrderList(ptIdList);
            var ptDic = ptList.ToDictionary(p => p.Id);

            var newIds = BatchDataEntity.GetBatchEntityId<OrderLoading>(apLoadingList.Count);
            var ptrgE = new EntityList<ProcessTechOrderResourceGroup>();
            var newOrderLoadings = new EntityList<OrderLoading>();
            for (int i = 0; i < apLoadingList.Count; i++)
            {
                var item = apLoadingList[i];
                var orderLoading = new OrderLoading();
                orderLoading.Id = newIds[i];
                orderLoading.ProcessTechOrderId = item.ProcessTechOrderId;
                orderLoading.ResourceGroupId = item.ResourceGroupId;
                orderLoading.SubResourceId = item.SubResourceId;
                orderLoading.LoadingDate = item.LoadingDate;
                orderLoading.LoadingValue = item.LoadingValue;
                // Unlike the other overload, PlanAmount is also copied to the loading.
                orderLoading.PlanAmount = item.PlanAmount;
                newOrderLoadings.Add(orderLoading);
            }


            var orderState = new List<ProductOrderState>
            {
                ProductOrderState.Unscheduled,
                ProductOrderState.ModifyPlan,
                ProductOrderState.PartialScheduled
            };

            // Same validation as the other overload. It runs before any field is changed, so a
            // failed batch modifies nothing.
            if (ptDic.Any(p => p.Value.OrderState != OrderState.Unscheduled))
                throw new ValidationException("存在已经排产的工艺单被修改".L10N());
            if (eList.Any(p => orderState.Contains(p.OrderState)))
                throw new ValidationException("存在还没有生成制程单的生产订单，请重新检查数据!".L10N());


            //更新制程单工厂
            foreach (var productOrdInfo in apOrderList)
            {
                ProductOrder productOrd = null;
                if (eDic.TryGetValue(productOrdInfo.Id, out productOrd))
                {
                    productOrd.FactoryId = productOrdInfo.FactoryId;
                    productOrd.AppointFactoryId = productOrdInfo.AppointFactoryId;
                    productOrd.ReviewStatus = productOrdInfo.ReviewStatus;
                    productOrd.SuggestStart = productOrdInfo.SuggestStart;
                    productOrd.SuggestEnd = productOrdInfo.SuggestEnd;
                    productOrd.AssignBasis = productOrdInfo.AssignBasis;
                    productOrd.AssignDate = DateTime.Now;
                    productOrd.AssignUserId = AppRuntime.Identity.UserId;
                    productOrd.ArrivalDate = productOrdInfo.ArrivalDate;
                    productOrd.IsLocked = productOrdInfo.IsLocked;
                    productOrd.PromiseDelivery = productOrdInfo.PromiseDelivery;
                }
            }

            foreach (var ptInfo in apPTOrderList)
            {
                ProcessTechOrder ptt = null;
                if (ptDic.TryGetValue(ptInfo.Id, out ptt))
                {
                    ptt.SuggestStart = ptInfo.SuggestStart;
                    ptt.SuggestEnd = ptInfo.SuggestEnd;
                    // ResourceGroupId is copied directly, with no -1 to null mapping. IsLocked is
                    // set on the tech order as well as on the production order.
                    ptt.ResourceGroupId = ptInfo.ResourceGroupId;
                    ptt.IsLocked = ptInfo.IsLocked;
                }
            }
            #region 保存
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(ApsAdvanceSimCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var tmpOrderLoadings = newOrderLoadings.ToList();
                // With no new loadings, no existing loadings are deleted.
                if (tmpOrderLoadings.IsNotEmpty())
                {
                    var ptOrderIds = tmpOrderLoadings.Select(x => x.ProcessTechOrderId).ToList();
                    // The tech order ids are passed to SplitDataExecute with 1000. Each group it
                    // yields runs its own delete of loadings for those ids, inside the same
                    // transaction.
                    ptOrderIds.SplitDataExecute(tmpIds =>
                    {
                        DB.Delete<OrderLoading>().Where(p => tmpIds.Contains(p.ProcessTechOrderId)).Execute();
                    }, 1000);
                }
                RepositoryFactory.Save(eList);
                RepositoryFactory.Save(ptList);
                RepositoryFactory.Save(newOrderLoadings);
                RepositoryFactory.Save(ptrgE);
                ts.Complete();
            }
            #endregion
        }
        #endregion
        #region 订单拆单设置
        /// <summary>
        /// 高级计划中根据用户参数配置，进行订单拆单
        /// </summary>
        /// <param name="splitOrderParams">用户参数配置</param>
        /// <returns></returns>
        public virtual List<SplitOrderSetting> AutoIntervalSplit(List<SplitOrderSetting> splitOrderParams)
        {
            // A new handler is created per call and the parameter list is passed through
            // unchanged.
            var operate = new SplitOrderHandle();
            return operate.AutoIntervalSplit(splitOrderParams);
        }
        #endregion
        #region 保存订单拆单
        /// <summary>
        /// 根据预览计划结果，保存订单拆单
        /// </summary>
        /// <param name="splitOrderParams">预览计划结果</param>
        public virtual List<double> SaveSplitOrder(List<SplitOrderSetting> splitOrderParams)
        {
            // Splitting and saving are delegated to a fresh SaveSplitOrderHandle. Its returned id
            // list goes back to the caller as is.
            var operate = new SaveSplitOrderHandle();
            return operate.SaveSplitOrder(splitOrderParams);
        }
        #endregion
        #region 批量审核
        /// <summary>
        /// 审核生产订单集合的生产订单，同时审核淘汰材料单
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual List<double> OrderReview(List<double> productOrderIds)
        {
            // The handler is obtained through Resolve and cast, so whatever that call registers
            // for ReviewOrderHandle is used.
            var operate = (ReviewOrderHandle)this.Resolve<ReviewOrderHandle>();
            return operate.ReviewOrder(productOrderIds);
        }

        /// <summary>
        /// 批量反审核生产订单集合的生产订单，同时反审核淘汰材料单
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public virtual List<double> OrderUnReView(List<double> productOrderIds)
        {
            // Same resolution as review. Unreview goes to OrderUnReView on the same handler type.
            var operate = (ReviewOrderHandle)this.Resolve<ReviewOrderHandle>();
            return operate.OrderUnReView(productOrderIds);
        }
        #endregion
    }
}
