/*
 * Manages arrival plans: it issues plan numbers from a configured number rule, queries plans and
 * their details by criteria, by ASN lines or by Id lists, and moves plans between states. Detail
 * creation, audit, audit cancel and release each run inside one WMS transaction whose Complete is
 * reached only after every item in the batch is saved, so a failure part way leaves it
 * uncompleted. Audit, deletion and release also push the affected plans or car numbers to
 * IWmsUpload. The API region adds deletion by ASN line, a list of purchase order lines still open
 * for planning, and lookup by plan numbers or car numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Core.Common;
using CYVIVO.WMS.Receipt.ArrivalPlans.Configs;
using System.Linq.Expressions;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    public class ArrivalPlanController : DomainController
    {
        public virtual string GetArrivalPlanNo()
        {
            // The rule is looked up for the ArrivalPlan type. GenerateSegment is asked for a
            // single number, and the first value it returns becomes the plan number, or null if it
            // returns none.
            ArrivalPlanNoConfigValue config = ConfigService.GetConfig<ArrivalPlanNoConfigValue>(new ArrivalPlanNoConfig(), typeof(ArrivalPlan));
            if (config == null || config.ArrivalPlanNoRule == null)
            {
                throw new ValidationException("未找到到货计划单号生成规则,请检查规则配置".L10N());
            }
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.ArrivalPlanNoRule.Id, 1).FirstOrDefault();
        }

        public virtual EntityList<ArrivalPlanDetail> GetArrivalPlanDetailList(double asnId)
        {
            PurAsn asn = RF.GetById<PurAsn>(asnId);
            IEntityQueryer<ArrivalPlanDetail> q = Query<ArrivalPlanDetail>();
            Expression<Func<ArrivalPlanDetail, bool>> whereLambda = null;
            for (int i = 0; i < asn.AsnDetailList.Count; i++)
            {
                // The element is copied to a local inside the loop so that each clause captures
                // its own line's values.
                var tuple = asn.AsnDetailList[i];
                var expr = (Expression<Func<ArrivalPlanDetail, bool>>)(p => p.PurchaseOrder.No == tuple.PoNo && p.PurchaseOrderDetail.LineNo == tuple.PurchaseOrderDetailLineNo);
                // The first clause seeds the filter. Each later clause is rebuilt as a lambda from
                // the same body and parameters and joined with Or.
                whereLambda = whereLambda == null ? Expression.Lambda<Func<ArrivalPlanDetail, bool>>(expr.Body, expr.Parameters) : whereLambda.Or(Expression.Lambda<Func<ArrivalPlanDetail, bool>>(expr.Body, expr.Parameters));
            }
            if (whereLambda != null)
                q.Where(whereLambda);

            var imports = new EagerLoadOptions();
            imports.LoadWithViewProperty();
            return q.ToList(imports: imports);
        }

        /// <summary>
        /// 按查询条件查询到货计划
        /// </summary>
        public virtual EntityList<ArrivalPlan> GetArrivalPlan(ArrivalPlanCriteria criteria)
        {
            // Only rows flagged IsPlan are listed. Each further criterion narrows the result with
            // AND, and text criteria match by substring.
            var q = Query<ArrivalPlan>().Where(p => p.IsPlan == true);
            if (criteria.ArrivalPlanNo.IsNotEmpty()) q.Where(p => p.No.Contains(criteria.ArrivalPlanNo));
            if (criteria.CarNumber.IsNotEmpty()) q.Where(p => p.CarNumber.Contains(criteria.CarNumber));
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Purchase order, supplier and item filters apply to the details, so matching details
            // are loaded first and reduced to distinct plan Ids. When no detail matches, the Id
            // list is empty and no plan is returned.
            if (criteria.PurchaseOrderNo.IsNotEmpty() || criteria.SupplierCode.IsNotEmpty() || criteria.ItemCode.IsNotEmpty())
            {
                var dq = Query<ArrivalPlanDetail>();
                if (criteria.PurchaseOrderNo.IsNotEmpty()) dq.Where(d => d.PurchaseOrder.No.Contains(criteria.PurchaseOrderNo));
                if (criteria.SupplierCode.IsNotEmpty()) dq.Where(d => d.PurchaseOrder.Supplier.Code.Contains(criteria.SupplierCode));
                if (criteria.ItemCode.IsNotEmpty()) dq.Where(d => d.PurchaseOrderDetail.Item.Code.Contains(criteria.ItemCode));
                var planIds = dq.ToList().Select(d => d.ArrivalPlanId).Distinct().ToList();
                q.Where(p => planIds.Contains(p.Id));
            }
            // Ordering and paging come from the criteria and are applied after all filters.
            q.OrderBy(criteria.OrderInfoList);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ArrivalPlan> GetArrivalPlans(List<double> planIds)
        {
            // Null or empty input returns an empty list without querying.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<ArrivalPlan>();
            }

            // SplitContains calls the lambda with groups of the Ids as sons. Only plans flagged
            // IsPlan are loaded, so Ids of other rows are not returned.
            return planIds.SplitContains<ArrivalPlan, double>(sons =>
            {
                return
                Query<ArrivalPlan>().
                Where(p => p.IsPlan == true &&
                    sons.Contains(p.Id))
                .ToList(imports: new EagerLoadOptions().LoadWithViewProperty());
            }
            );
        }

        /// <summary>
        /// 根据收货通知单明细创建到货计划
        /// </summary>
        /// <param name="arrivalPlanList"></param>
        public virtual void AddArrivalPlan(List<ArrivalPlanDetail> arrivalPlanList)
        {
            // All saves share one WMS transaction. Complete is reached only after the last save,
            // so an exception leaves the transaction uncompleted.
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                int line = 1;
                foreach (var arrivalPlan in arrivalPlanList)
                {
                    // A new detail is built instead of saving the input item. It copies only the
                    // plan, purchase order, PO line and planned amount, and it always starts in
                    // Save state.
                    var arrivalDetail = new ArrivalPlanDetail();
                    arrivalDetail.ArrivalPlanId = arrivalPlan.ArrivalPlanId;
                    arrivalDetail.LineNo = line;
                    arrivalDetail.ArrivalState = ArrivalState.Save;
                    arrivalDetail.PurchaseOrderId = arrivalPlan.PurchaseOrderId;
                    arrivalDetail.PurchaseOrderDetailId = arrivalPlan.PurchaseOrderDetailId;
                    arrivalDetail.PlanReceiptAmount = arrivalPlan.PlanReceiptAmount;
                    line++;
                    RepositoryFactory.Save(arrivalDetail);
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// 审核到货计划
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void AuditArrivalPlan(List<double> planIdList)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                foreach (var planId in planIdList)
                {
                    var plan = RF.GetById<ArrivalPlan>(planId);
                    // A plan without details throws before Complete is reached, which stops the
                    // whole batch.
                    if (plan.ArrivalPlanDetailList.Count == 0)
                    {
                        throw new ValidationException("没有到货计划明细，不能审核".L10N());
                    }
                    foreach (var dtl in plan.ArrivalPlanDetailList)
                    {
                        // The header and every detail move to Audit together.
                        dtl.ArrivalState = ArrivalState.Audit;
                    }
                    plan.ArrivalState = ArrivalState.Audit;
                    RepositoryFactory.Save(plan);
                }
                // The upload runs once for the whole list, after all plans are saved and before
                // Complete. It passes flag 0 here, while deletion passes 1.
                AppRuntime.Service.Resolve<IWmsUpload>().UpArrivalPlan(planIdList, 0);
                tran.Complete();
            }
        }

        /// <summary>
        /// 删除预约单
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void DelArrivalPlan(List<double> planIdList)
        {
            // The plans are uploaded with flag 1 before their rows are removed. The delete is one
            // statement over all Ids and has no transaction scope of its own.
            AppRuntime.Service.Resolve<IWmsUpload>().UpArrivalPlan(planIdList, 1);
            DB.Delete<ArrivalPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 弃审到货计划
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void AuditCacelArrivalPlan(List<double> planIdList)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                foreach (var planId in planIdList)
                {
                    // Cancelling the audit returns the header and all details to Save without
                    // checking their current state or whether any details exist.
                    var plan = RF.GetById<ArrivalPlan>(planId);
                    foreach (var dtl in plan.ArrivalPlanDetailList)
                    {
                        dtl.ArrivalState = ArrivalState.Save;
                    }
                    plan.ArrivalState = ArrivalState.Save;
                    RepositoryFactory.Save(plan);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 到货计划放行
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void LetPassArrivalPlan(List<double> planIdList)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                foreach (var planId in planIdList)
                {
                    var plan = RF.GetById<ArrivalPlan>(planId);
                    // Each released plan is saved and its car number sent to UpRelease inside the
                    // loop, so two plans with the same car number produce two release calls.
                    plan.IsLetPass = true;
                    RepositoryFactory.Save(plan);
                    AppRuntime.Service.Resolve<IWmsUpload>().UpRelease(plan.CarNumber);
                }
                tran.Complete();
            }
        }

        #region API

        /// <summary>
        /// 根据送货通知单行Id删除到货计划
        /// </summary>
        /// <param name="asnDtlId"></param>
        public virtual void DeleteByAsnDtlId(double asnDtlId)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //获得送货通知单行Id找到对应的到货计划
                var arrivalTsk = Query<ArrivalPlanDetail>().Where(p => p.AsnDetailId == asnDtlId).FirstOrDefault();
                //标记到货计划为删除
                if (arrivalTsk != null)
                {
                    // Only the first detail found for the ASN line is marked Deleted and then
                    // saved through the repository. With no match, nothing changes before
                    // Complete.
                    arrivalTsk.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(arrivalTsk);
                }

                tran.Complete();
            }
        }

        /// <summary>
        /// 按交货日期、采购订单号、物料编码、物料名称获取可创建到货计划的采购订单明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<CreateArrivalPlanPoDtlViewModel> GetCreateArrivalPlanPoDtlModels(CreateArrivalPlanPoDtlCriteria criteria)
        {
            // Only lines of orders that are in execution, overdue in execution or being edited are
            // offered.
            var purQ = DB.Query<PurchaseOrderDetail>("i").Where(p => p.PurchaseOrder.State == PO.PurchaseOrders.State.InExecution || p.PurchaseOrder.State == PO.PurchaseOrders.State.InExecutionOverdue || p.PurchaseOrder.State == PO.PurchaseOrders.State.Editing);

            // The CreateDate range bounds the line's DeliveryDate, not a creation date.
            // criteria.CreateDate must be non-null here, since it is read without a check.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                purQ.Where(p => p.DeliveryDate >= criteria.CreateDate.BeginValue);
            }
            if (criteria.CreateDate.EndValue.HasValue)
            {
                purQ.Where(p => p.DeliveryDate <= criteria.CreateDate.EndValue);
            }

            var purchase = RepositoryFactory.Find<PurchaseOrderDetail>();

            if (criteria.PoNo.IsNotEmpty())
            {
                // The test runs the other way round: a line matches when its order number appears
                // inside the entered text. Text holding several order numbers therefore matches
                // each of them.
                purQ.Where(p => criteria.PoNo.Contains(p.PurchaseOrder.No));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                purQ.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemName.IsNotEmpty())
            {
                purQ.Where(p => p.Item.Name.Contains(criteria.ItemName));
            }

            var imports = new EagerLoadOptions();
            imports.LoadWithViewProperty();
            var purchaseDtls = purQ.ToList(imports: imports);

            var rst = new EntityList<CreateArrivalPlanPoDtlViewModel>();
            if (purchaseDtls.Count == 0) return rst;
            // Results are ordered by purchase order Id, then by line number.
            purchaseDtls.OrderBy(p => p.PurchaseOrderId).ThenBy(p => p.LineNo).ForEach(
                p =>
                {
                    var model = new CreateArrivalPlanPoDtlViewModel
                    {
                        PurchaseOrderId = p.PurchaseOrderId,
                        PurchaseOrder = p.PurchaseOrder,
                        PurchaseOrderDetailId = p.Id,
                        PurchaseOrderDetail = p,
                        PurchaseOrderNo = p.PurchaseOrder.No,
                        PoDtlLineNo = p.LineNo,
                        Quantity = p.Quantity,
                        ItemCode = p.Item.Code,
                        ItemName = p.Item.Name,
                        PlanQty = p.UnDeliveredQty
                    };

                    //计划到货量应该减去已经计划好的,条件里的是PurchaseOrderDetailId-采购订单行Id
                    var plannedAmount = Query<ArrivalPlanDetail>()
                            .Where(a => a.PurchaseOrderDetailId == p.Id && (a.ArrivalState == ArrivalState.Audit || a.ArrivalState == ArrivalState.Save)).ToList()
                            .Sum(a => a.PlanReceiptAmount);

                    // Each line runs its own query for plan details in Save or Audit state and
                    // subtracts their total. For example, 100 undelivered minus 30 saved and 20
                    // audited leaves 50. The result is not clamped, so an over-planned line shows
                    // a negative amount, and UnPlanQty takes the same value.
                    model.PlanQty = model.PlanQty - plannedAmount;
                    model.UnPlanQty = model.PlanQty;

                    rst.Add(model);
                });
            return rst;
        }

        public virtual EntityList<ArrivalPlan> GetArrivalPlans(List<string> nos,List<string> carNos)
        {
            // State applies only to the number match. A plan is returned when it is Created or
            // Audit and its number is in nos, or when its car number is in carNos, whatever its
            // state.
            return Query<ArrivalPlan>().Where(p => ((p.ArrivalState == ArrivalState.Created || p.ArrivalState == ArrivalState.Audit) && nos.Contains(p.No)) || carNos.Contains(p.CarNumber)).ToList(imports: new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion
    }
}
