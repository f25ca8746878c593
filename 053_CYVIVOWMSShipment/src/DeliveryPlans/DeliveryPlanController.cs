/*
 * Manages delivery plans. It filters and pages plans, creates them with rule-generated numbers,
 * and lists sale order lines that can still be shipped. It also moves plans between the Created
 * and Audited states, and edits their release flag and gate times. Audit is the longest path:
 * inside one "WMS" transaction it stamps UpdateDate, checks that every plan is Created, sets all
 * of them to Audited, and pushes the earliest planned date of each sale order line to the matching
 * work orders. Only after that does it send the ids through IWmsUpload with flag 0. Deletion sends
 * the same ids with flag 1 first and then removes the rows.
 */
using CYVIVO.WMS.Shipment.DeliveryPlans.Configs;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.EventMessages.MES.LawnProdNotes.Models;
using CYVIVO.EventMessages.WMS;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.Transaction;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    public class DeliveryPlanController : DomainController
    {

        /// <summary>
        /// 获取发货计划
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryPlan> GetLists(DeliveryPlanCriteria criteria)
        {
            // The value returned by each Where below is not kept, so each filter is added to this
            // query object itself. Text filters match substrings, so a No of "12" matches any plan
            // number that contains 12.
            var query = Query<DeliveryPlan>();

            //发货计划单号
            if (!string.IsNullOrEmpty(criteria.No))
            {
                query.Where(p => p.No.Contains(criteria.No));
            }

            //状态
            if (criteria.State.HasValue)
            {
                query.Where(p => p.State == criteria.State);
            }

            //销售订单编号
            if (!string.IsNullOrEmpty(criteria.SaleOrderNo))
            {
                // Filters through the plan's sale order, so only plans linked to an order whose
                // code contains the text are returned.
                query.Where(p => p.SaleOrder.Code.Contains(criteria.SaleOrderNo));
            }

            //客户
            if (!string.IsNullOrEmpty(criteria.CustomerCode))
            {
                query.Where(p => p.SaleOrder.Customer.Code.Contains(criteria.CustomerCode));
            }

            //车号
            if (!string.IsNullOrEmpty(criteria.CarNumber))
            {
                query.Where(p => p.CarNumber.Contains(criteria.CarNumber));
            }

            //柜号
            if (!string.IsNullOrEmpty(criteria.ShipmentNumber))
            {
                query.Where(p => p.ShipmentNumber.Contains(criteria.ShipmentNumber));
            }

            //编号
            if (!string.IsNullOrEmpty(criteria.LadingBillNo))
            {
                query.Where(p => p.LadingBillNo.Contains(criteria.LadingBillNo));
            }

            //物料
            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                query.Where(p => p.SaleOrderDetail.Item.Code.Contains(criteria.ItemCode));
            }

            //规格型号
            if (!string.IsNullOrEmpty(criteria.SpecificationModel))
            {
                query.Where(p => p.SaleOrderDetail.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            }

            //客需交货日期
            if (criteria.RequirementDeliveryDate.BeginValue.HasValue) query.Where(p => p.SaleOrder.RequirementDeliveryDate >= criteria.RequirementDeliveryDate.BeginValue.Value);
            // Both ends of each date range are inclusive, and either end may be given alone.
            if (criteria.RequirementDeliveryDate.EndValue.HasValue) query.Where(p => p.SaleOrder.RequirementDeliveryDate <= criteria.RequirementDeliveryDate.EndValue.Value);


            //计划出货日期
            if (criteria.PlanDeliveryDate.BeginValue.HasValue) query.Where(p => p.PlanDeliveryDate >= criteria.PlanDeliveryDate.BeginValue.Value);
            if (criteria.PlanDeliveryDate.EndValue.HasValue) query.Where(p => p.PlanDeliveryDate <= criteria.PlanDeliveryDate.EndValue.Value);

            //创建日期
            if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);


            // Sorting is applied before paging, so each page follows the requested order; view
            // properties are eager-loaded for display.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取新单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetDeliveryPlanNo()
        {
            // The numbering rule is looked up by the DeliveryPlan type. A missing config or a
            // config without a rule stops the call with a ValidationException instead of returning
            // an empty number.
            DeliveryPlanNoConfigValue model = ConfigService.GetConfig(new DeliveryPlanNoConfig(), typeof(DeliveryPlan));
            if (model == null || model.DeliveryPlanNoRule == null)
            {
                throw new ValidationException("未找到发货计划(WMS)单号生成规则,请检查规则配置".L10N());
            }
            // Asks the rule for a segment of one number and returns its first entry.
            return Service.Resolve<NumberRuleController>().GenerateSegment(model.DeliveryPlanNoRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 【发货计划--发货计划列表--新增】
        /// </summary>
        /// <param name="deliveryPlanList"></param>
        public virtual void AddDeliveryPlan(List<DeliveryPlan> deliveryPlanList)
        {
            // Every plan is saved inside this scope, and Complete is reached only after the last
            // save, so an exception in any plan leaves the whole batch uncommitted.
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                foreach (var dataModel in deliveryPlanList)
                {
                    // A fresh entity is built rather than saving the incoming one. Only the fields
                    // copied below are taken from the input, while state is forced to Created and
                    // IsPlan to true.
                    DeliveryPlan model = new DeliveryPlan();

                    // Each plan draws its own number, so a list of three plans uses three numbers
                    // from the rule.
                    model.No = Service.Resolve<DeliveryPlanController>().GetDeliveryPlanNo();
                    model.State = PlanState.Created;
                    model.SaleOrderId = dataModel.SaleOrderId;
                    model.SaleOrderDetailId = dataModel.SaleOrderDetailId;
                    model.Qty = dataModel.Qty;
                    model.CarNumber = dataModel.CarNumber;
                    model.PlanDeliveryDate = dataModel.PlanDeliveryDate;
                    model.IsPlan = true;
                    model.ShipmentNumber = dataModel.ShipmentNumber;
                    model.LadingBillNo = dataModel.LadingBillNo;
                    model.CabinetType = dataModel.CabinetType;

                    RepositoryFactory.Save(model);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 获取创建发货计划销售订单行信息
        /// </summary>
        public virtual EntityList<CreateDeliveryPlanSoDtl> GetCreateDeliveryPlanSoDtlModels(CreateDeliveryPlanSoDtlCriteria criteria)
        {
            var query = DB.Query<CYVIVO.SO.SaleOrders.SaleOrderDetail>("i");

            if (criteria.SaleOrderNo.IsNotEmpty())
            {
                // Unlike the other filters, the containment is reversed here: the criteria value
                // must contain the order's code.
                query.Where(p => criteria.SaleOrderNo.Contains(p.SaleOrder.Code));
            }

            if (criteria.CustomerCode.IsNotEmpty())
            {
                query.Where(p => p.SaleOrder.Customer.Code.Contains(criteria.CustomerCode));
            }

            if (criteria.SpecificationModel.IsNotEmpty())
            {
                query.Where(p => p.Item.SpecificationModel.Contains(criteria.SpecificationModel));
            }
            // Paging happens in the database, so the in-memory sort below only reorders the rows
            // of the current page.
            var so = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var rst = new EntityList<CreateDeliveryPlanSoDtl>();
            if (so.Count == 0) return rst;

            so.OrderBy(p => p.SaleOrderId).ThenBy(p => p.LineNo).ForEach(p => 
            {
                // Remaining quantity is the ordered quantity minus the quantity already issued, so
                // Qty 100 with 30 issued gives UnShipQty 70.
                CreateDeliveryPlanSoDtl dtl = new CreateDeliveryPlanSoDtl
                {
                    SaleOrderId = p.SaleOrderId,
                    SaleOrder = p.SaleOrder,
                    SaleOrderDetailId = p.Id,
                    SaleOrderDetail = p,
                    ItemCode = p.Item.Code,
                    ItemName = p.Item.Name,
                    UnitName = p.Item.Unit.Name,
                    Qty = p.Qty,
                    //扣除已出货数量
                    UnShipQty = p.Qty - p.IssuedQuantity
                }
                ;
                // The proposed ship quantity starts at the full remaining amount, 70 in the
                // example above.
                dtl.ShipQty = dtl.UnShipQty;

                rst.Add(dtl);
            });

            // Carries the database total across, so paging shows the count of all matches and not
            // only the rows on this page.
            rst.SetTotalCount(so.TotalCount);
            return rst;
        }

        /// <summary>
        /// 【发货计划--发货计划列表--审核】
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void AuditPlan(List<double> planIdList)
        {
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                //更新名备注的最后更新时间，这里不需要对数据进行更改，但是测试说明被修改了，但本质上并没有被修改
                planIdList.SplitDataExecute(splitIds => DB.Update<DeliveryPlan>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute());
                // UpdatePlanState throws if any plan is not Created. Because this runs inside the
                // transaction, the UpdateDate change above is rolled back with it.
                var plans = UpdatePlanState(planIdList);
                UpdateNoteDeliveryDate(plans);
                // Runs last, after the state change and the work order dates, all inside the same
                // transaction scope.
                Service.Resolve<IWmsUpload>().UpDeliveryPlan(planIdList, 0);

                trans.Complete();
            }
        }

        /// <summary>
        /// Reads only the listed columns in batches, then rejects the whole set if any plan is not
        /// Created. The error message lists the offending numbers joined by commas.
        /// </summary>
        private EntityList<DeliveryPlan> UpdatePlanState(List<double> planIdList)
        {
            var plans = planIdList.SplitContains(splitIds => Query<DeliveryPlan>().Where(p => splitIds.Contains(p.Id))
                .Select(p => new
                {
                    NO = p.No,
                    STATE = p.State,
                    SALE_ORDER_CODE_VIEW = p.SaleOrder.Code,
                    SALE_ORDER_DTL_LINE_NO_VIEW = p.SaleOrderDetail.LineNo,
                    PLAN_DELIVERY_DATE = p.PlanDeliveryDate
                }).ToList());

            var states = plans.Where(p => p.State != PlanState.Created).Select(p => p.No).ToList();
            if (states.Count > 0) throw new ValidationException("发货计划[{0}]不是[创建]状态，不允许审核。".L10nFormat(string.Join(",", states)));

            //更新发货计划状态
            planIdList.SplitDataExecute(splitIds => DB.Update<DeliveryPlan>().Where(p => splitIds.Contains(p.Id)).Set(p => p.State, PlanState.Audited).Execute());
            // Applies the Audited state, already written by the bulk update, to the loaded
            // entities and marks each one saved before they are returned for the date update.
            plans.ForEach(p =>
            {
                p.State = PlanState.Audited;
                p.MarkSaved();
            });
            return plans;
        }

        private void UpdateNoteDeliveryDate(EntityList<DeliveryPlan> plans)
        {
            var saleNos = plans.Select(p => p.SaleOrderCodeView).Distinct().ToList();
            var saleLineNos = plans.Select(p => p.SaleOrderDtlLineNoView).Distinct().ToList();
            var saleNoLines = plans.GroupBy(p => new { SaleNo = p.SaleOrderCodeView, SaleLineNo = p.SaleOrderDtlLineNoView });
            // Only the codes are split into batches, and the full line number list goes into every
            // batch query, so more than 1000 distinct line numbers is refused up front.
            if (saleLineNos.Count > 1000) throw new ValidationException("操作异常提醒：选择的销售订单行数过多。".L10N());

            //查询销售订单明细行回写备注最新交付时间
            var workOrders = saleNos.SplitContains(splitNos => Query<CYVIVO.Core.WorkOrders.WorkOrder>().Where(p => splitNos.Contains(p.SaleOrderNo) && saleLineNos.Contains(p.SaleOrderLineNo))
                    .Select(p => new
                    {
                        ID = p.Id,
                        SALE_ORDER_NO = p.SaleOrderNo,
                        SALE_ORDER_LINE_NO = p.SaleOrderLineNo
                    }).ToList());

            List<LawnProdNoteWoInfo> updateNotes = new List<LawnProdNoteWoInfo>();
            //查询回写工单的识别码
            foreach (var gPlans in saleNoLines)
            {
                var work = workOrders.Where(p => p.SaleOrderNo == gPlans.Key.SaleNo && p.SaleOrderLineNo == gPlans.Key.SaleLineNo).ToList();
                foreach (var wo in work)
                {
                    updateNotes.Add(new LawnProdNoteWoInfo
                    {
                        WoId = wo.Id,
                        DeliveryDate = gPlans.Min(p => p.PlanDeliveryDate)
                    });
                }
            }
            // Called even when no work order matched, in which case the list is empty.
            Service.Resolve<ILawnProdNote>().UpdateNoteDeliveryDate(updateNotes);
        }

        /// <summary>
        /// 【发货计划--发货计划列表--删除】
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void DelDeliveryPlan(List<double> planIdList)
        {

            //通知收料仓库删除收料信息
            Service.Resolve<IWmsUpload>().UpDeliveryPlan(planIdList, 1);
            //把发货计划单物理删除
            DB.Delete<DeliveryPlan>().Where(p => planIdList.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 【发货计划--发货计划列表--取消审核】
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void CancelAuditPlan(List<double> planIdList)
        {
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Each plan is loaded and saved one at a time and set back to Created whatever its
                // current state.
                foreach (var id in planIdList)
                {
                    var deliveryPLan = RF.GetById<DeliveryPlan>(id);
                    deliveryPLan.State = PlanState.Created;
                    RepositoryFactory.Save(deliveryPLan);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 【发货计划--发货计划列表--生放行】
        /// </summary>
        /// <param name="planIdList"></param>
        public virtual void LetPassDeliveryPlan(List<double> planIdList)
        {
            using (SingleTransactionScope trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                foreach (var id in planIdList)
                {
                    var deliveryPLan = RF.GetById<DeliveryPlan>(id);
                    deliveryPLan.IsLetPass = true;

                    RepositoryFactory.Save(deliveryPLan);

                    // One release call is made per plan, so two plans on the same car number send
                    // that car number twice.
                    Service.Resolve<IWmsUpload>().UpRelease(deliveryPLan.CarNumber);
                }
                trans.Complete();
            }
        }

        /// <summary>
        /// 【发货计划--发货计划列表--修改进厂时间】
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="dateTime"></param>
        public virtual void EditEnteringTime(List<double> ids, DateTime? dateTime)
        {
            // A null dateTime writes null, which clears the entering time on every listed plan.
            DB.Update<DeliveryPlan>().Set(p => p.EnteringTime, dateTime).Where(p => ids.Contains(p.Id)).Execute();

        }

        /// <summary>
        /// 【发货计划--发货计划列表--修改离厂时间】
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="dateTime"></param>
        public virtual void EditLeavingTime(List<double> ids, DateTime? dateTime)
        {
            DB.Update<DeliveryPlan>().Set(p => p.LeavingTime, dateTime).Where(p => ids.Contains(p.Id)).Execute();
        }

        public virtual EntityList<DeliveryPlan> GetDeliveryPlans(List<string> codes)
        {
            // Codes are matched exactly and queried in batches; the results of all batches are
            // returned together.
            return codes.SplitContains(nos =>
            {
                var sql = Query<DeliveryPlan>().Where(p => nos.Contains(p.No));
                return sql.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<DeliveryPlan> GetDeliveryPlans(List<string> codes, List<string> carNos)
        {
            // && binds tighter than ||, so the Created or Audited check applies only to the code
            // match. A plan whose car number is listed is returned in any state.
            return Query<DeliveryPlan>().Where(p => (p.State == PlanState.Created || p.State == PlanState.Audited) && codes.Contains(p.No) || carNos.Contains(p.CarNumber))
                   .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<DeliveryPlan> GetDeliveryPlans(List<double> planIds)
        {
            // An empty or null list returns an empty result without querying.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<DeliveryPlan>();
            }
            return planIds.SplitContains(sons =>
            {
                return Query<DeliveryPlan>().Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 发货计划日期预警
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DeliveryPlan> GetDeliveryPlanAlert()
        {
            //出货日期
            var date0 = DateTime.Now;
            //出货日期 加上3天
            var date3 = DateTime.Now.AddDays(3);

            // Both bounds use the current time of day. At 10:00 on day 1 this returns Audited
            // plans from 10:00 on day 1 to 10:00 on day 4, so a plan dated earlier on day 1 is
            // left out.
            var dataList = Query<DeliveryPlan>().Where(p => p.State == PlanState.Audited && p.PlanDeliveryDate >= date0 && p.PlanDeliveryDate <= date3).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            return dataList;
        }
    }
}
