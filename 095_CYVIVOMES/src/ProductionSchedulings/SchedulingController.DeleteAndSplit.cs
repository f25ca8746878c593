/*
 * Deletes schedules, undoes combined batches, splits one record off a combined batch, and collects
 * factory remarks for a work order. The three write operations load schedules by id and check
 * their bill state and batch flags. They then call IInterfaseProductOrder and change local
 * scheduling and WorkOrder rows only for orders the reply marks with RES "Y". Local changes go
 * through DB.Update/DB.Delete builders or a raw SQL statement run on the "MES" accesser. The
 * cancel and split paths also push per-schedule quantities and plan dates through
 * IUpLoadInterfaseOA.UpDissipationQty before resetting rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.EventMessages.MES;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.MES.WorkOrders;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController

    {
        /// <summary>
        /// 批量删除排产
        /// </summary>
        /// <param name="schedulingIdList">排产Id</param>
        public virtual void DeleteScheduling(List<double> schedulingIdList)
        {
            // The GrasssilkScheduling config is the default; further down it may be replaced for
            // supermarket-grass or tufting schedules before the andon push.
            var schedulingNoConfigValue = ConfigService.GetConfig<SchedulingNoConfigValue>(new
                ProductionSchedulings.Configs.SchedulingNoConfig(), typeof(GrasssilkScheduling));

            var list = this.GetSchedulingByIds(schedulingIdList, new EagerLoadOptions().LoadWithViewProperty());
            // A single released record rejects the whole request before anything is deleted or
            // sent out.
            if (list.Where(p => p.BillState == BillState.Released).Count() > 0)
                throw new ValidationException("您要删除的排产数据中部分已下达，已下达的数据只允许计划取消操作！".L10N());
            // Records are split by whether they carry an order number: those without are
            // physically deleted, those with go through the external order deletion and are only
            // cancelled locally.
            var listOrder = list.Where(p => p.OrderNo.IsNotEmpty()).ToList();//删除有工单的排产
            var listNotOrder = list.Where(p => p.OrderNo.IsNullOrEmpty()).ToList();//删除没工单的排产
            var ids = listOrder.Select(p => p.Id).ToList();
            var notIds = listNotOrder.Select(p => p.Id).ToList();
            var orderNos = listOrder.Select(p => p.OrderNo).ToList();

            // These rows are removed before the external call is made, so they are deleted even
            // when the call later throws or returns nothing.
            if (notIds.Any())//删除没工单排产
                DB.Delete<SchedulingBase>()
                    .Where(p => notIds.Contains(p.Id)).Execute();


            // If any loaded record was created as a twisting schedule, every schedule whose
            // TwistingNo equals the No of any loaded record gets its twisting link and flag
            // cleared.
            if (list.Any(p => p.Source == SourceType.Create && p.Process == SchedulingProcess.Twisting))
            {
                var twistingNos = list.Select(p => p.No).ToList();
                DB.Update<SchedulingBase>().Set(p => p.TwistingNo, "")
                .Set(p => p.IsTwisting, false).Where(p => twistingNos.Contains(p.TwistingNo)).Execute();
            }

            //删除有工单的排产
            if (orderNos.Count() > 0)
            {
                // A null reply or one with no details skips all local changes for records that
                // have orders, without an error.
                var res = AppRuntime.Service.Resolve<IInterfaseProductOrder>().DelProduceOrder(listOrder.Select(p => p.OrderNo).ToList());
                if (res != null && res.DETAILS.Any())
                {
                    var successOrder = res.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                    // Only a reply with no successful entry throws, using the first detail's
                    // message; partial success continues with just the successful order numbers.
                    if (!successOrder.Any())
                    {
                        throw new ValidationException("上传SAP删除工单失败：SAP返回原因{0}".L10nFormat(res.DETAILS.FirstOrDefault().MSG));
                    }
                    // Requiring both a matching id and a successful order number leaves records
                    // whose order failed externally in their current state.
                    DB.Update<SchedulingBase>()
                        .Set(p => p.BillState, BillState.Cancelled)
                        .Set(p => p.State, SchedulingState.Disable)
                        .Where(p => ids.Contains(p.Id) && successOrder.Contains(p.OrderNo)).Execute();

                    #region 工单处理
                    // Work orders are matched by their No against the successful order numbers.
                    var wos = Query<WorkOrder>()
                        .Where(p => successOrder.Contains(p.No)).ToList();
                    foreach (var wo in wos)
                    {
                        AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(wo.Id, WorkOrderLogType.Close, "关闭工单");
                        // OldState keeps the prior state only when the order was neither cancelled
                        // nor closed; an already cancelled or closed order is set to Canceled
                        // without overwriting OldState. Each order gets a Close log entry in both
                        // cases.
                        if (wo.State != WorkOrderState.Canceled && wo.State != WorkOrderState.Closed)
                        {
                            DB.Update<WorkOrder>()
                            .Set(p => p.OldState, wo.State)
                            .Set(p => p.State, WorkOrderState.Canceled)
                            .Where(p => p.Id == wo.Id).Execute();
                        }
                        else
                        {
                            DB.Update<WorkOrder>()
                            .Set(p => p.State, WorkOrderState.Canceled)
                            .Where(p => p.Id == wo.Id).Execute();
                        }
                    }
                    #endregion
                    // The config is chosen from the first loaded record's process only, so a mixed
                    // selection uses that one config. The andon push then gets every requested id,
                    // including deleted ones without orders, and runs only when the config's
                    // Cancelled is set.
                    var sch = list.FirstOrDefault();
                    if (sch.Process == SchedulingProcess.SupermarketGrass)//如果是超市绿丝
                    {
                        schedulingNoConfigValue = ConfigService.GetConfig<SchedulingNoConfigValue>(new ProductionSchedulings.Configs.SchedulingNoConfig(), typeof(SupermarketGrassScheduling));
                    }
                    else if (sch.Process == SchedulingProcess.Tufting)
                    {
                        schedulingNoConfigValue = ConfigService.GetConfig<SchedulingNoConfigValue>(new ProductionSchedulings.Configs.SchedulingNoConfig(), typeof(Scheduling));
                    }

                    //删除时推送（有工单的）
                    if (schedulingNoConfigValue != null && schedulingNoConfigValue.Cancelled != null)
                        AppRuntime.Service.Resolve<IAndonManage>()
                        .CreateAndonManageInScheduling(schedulingIdList, schedulingNoConfigValue.CancelledId, decimal.Zero);


                }
            }
        }

        /// <summary>
        /// 取消合批
        /// </summary>
        /// <param name="schedulingIdList"></param>
        public virtual void CancelBatchScheduling(List<double> schedulingIdList)
        {
            var list  = this.GetSchedulingByIds(schedulingIdList, new EagerLoadOptions().LoadWithViewProperty());
            // Any record linked to a twisting schedule blocks the cancel; the twisting schedule
            // has to be cancelled first.
            if (list.Where(p => p.TwistingNo.IsNotEmpty()).Count() > 0)
                throw new ValidationException("存在合批生产的加捻排产任务，请先取消加捻排产任务!".L10N());
            // A record is rejected only when it is both not released and not combined, so a
            // released uncombined record or an unreleased combined one passes this check.
            if (list.Where(p => p.BillState != BillState.Released && p.CombinedBatch==false).Count() > 0)
                throw new ValidationException("您要取消合批的排产数据中部分未下达，只允许操作已下达且是合批的数据！".L10N());
            var listOrder = list.Where(p => p.OrderNo.IsNotEmpty()).ToList();//有工单的排产
            var workOrderNos = listOrder.Select(p => p.OrderNo).Distinct().ToList();
            // Other combined members on the same order numbers are added to the list, so the OA
            // push covers the whole batch, not only the selected ids.
            var schList = this
                .Query<SchedulingBase>().Where(p => workOrderNos.Contains(p.OrderNo) && p.CombinedBatch && !schedulingIdList.Contains(p.Id)).ToList();
            list.AddRange(schList);

            #region 释放工单
            // The close call gets distinct order numbers; a null or empty reply leaves everything
            // unchanged and returns without an error.
            var res = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CloseOrder(workOrderNos);
            if (res != null && res.DETAILS.Any())
            {
                var successOrder = res.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                if (!successOrder.Any())
                {
                    throw new ValidationException("上传SAP关闭工单失败：SAP返回原因{0}".L10nFormat(res.DETAILS.FirstOrDefault().MSG));
                }

                //把关闭工单推送OA
                List<UpSchedulingData> upList = new List<UpSchedulingData>();
                // For each selected or sibling record, SL is the grass-silk quantity plus the
                // dissipation quantity, e.g. 100 and 5 give SL 105 with CSFHSL 5. ISBCP is true
                // when the process primary name is twisting.
                foreach (var item in list)
                {
                    UpSchedulingData upData = new UpSchedulingData();
                    upData.WorkOrderNo = "";
                    upData.CSFHSL = item.DissipationQty;
                    upData.ID = item.No;
                    upData.PlanBeginDate = item.StartPlanDate.HasValue ? item.StartPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    upData.PlanEndDate = item.EndPlanDate.HasValue ? item.EndPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    upData.SL = item.GrassSilkQty + item.DissipationQty;
                    upData.ISBCP = item.MesProcess.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.TWISTING ? true : false;

                    upList.Add(upData);
                }
                var oaRes = AppRuntime.Service.Resolve<IUpLoadInterfaseOA>().UpDissipationQty(upList);

                //更新备料单工单号
                var sql = $"UPDATE ZENNOTIA_SCHEDULING SET COMBINED_BATCH=0,BILL_STATE=10,IS_DISSPATION=0,ORDER_NO='',WORK_ORDER_ID=NULL WHERE COMBINED_BATCH=1 AND ORDER_NO IN({string.Join(",",workOrderNos.Select(t=>"'"+t.Replace("'", "''")+"'"))}) AND IS_PHANTOM=0 AND INV_ORG_ID={AppRuntime.InvOrg}";
                // The statement built above resets every combined, non-phantom row of the current
                // inventory organisation that carries one of the order numbers, clearing its order
                // link and batch flags. Each number is wrapped in single quotes with embedded
                // quotes doubled, e.g. A'1 becomes 'A''1'.
                using (var dba = DbAccesserFactory.Create("MES"))
                {
                    dba.ExecuteNonQuery(sql);
                }

                // Work orders are closed the same way as in DeleteScheduling, with OldState kept
                // only for orders that were still active.
                var ent = Query<WorkOrder>()
                        .Where(p => successOrder.Contains(p.No)).ToList();
                foreach (var wo in ent)
                {
                    AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(wo.Id, WorkOrderLogType.Close, "关闭工单");
                    if (wo.State != WorkOrderState.Canceled && wo.State != WorkOrderState.Closed)
                    {
                        DB.Update<WorkOrder>()
                        .Set(p => p.OldState, wo.State)
                        .Set(p => p.State, WorkOrderState.Canceled)
                        .Where(p => p.Id == wo.Id).Execute();
                    }
                    else
                    {
                        DB.Update<WorkOrder>()
                        .Set(p => p.State, WorkOrderState.Canceled)
                        .Where(p => p.Id == wo.Id).Execute();
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 拆批
        /// </summary>
        /// <param name="schedulingIdList"></param>
        public virtual void MinusBatchScheduling(List<double> schedulingIdList)
        {
            var list = this.GetSchedulingByIds(schedulingIdList, new EagerLoadOptions().LoadWithViewProperty());
            // A record is rejected only when it is both not UnRelease and not combined.
            if (list.Where(p => p.BillState != BillState.UnRelease && p.CombinedBatch == false).Count() > 0)
                throw new ValidationException("只允许操作等通知且是合批的数据！".L10N());
            var listOrder = list.Where(p => p.OrderNo.IsNotEmpty()).ToList();//有工单的排产
            var workOrderNos = listOrder.Select(p => p.OrderNo).Distinct().ToList();
            // These are the other combined members on the same orders, excluding the selected ids.
            // They are used only at the end to decide whether the batch collapses.
            var schList = this
                .Query<SchedulingBase>().Where(p => workOrderNos.Contains(p.OrderNo) && p.CombinedBatch && !schedulingIdList.Contains(p.Id)).ToList();

            // Only the first selected record with an order is split. Other selected records only
            // appear in the OA push.
            var entity=listOrder.FirstOrDefault();
            if (entity != null)
            {
                // The external order quantity is reduced by this record's share, e.g. OrderQty 500
                // and Qty 120 send 380, with the work order's plan dates as yyyyMMdd.
                var planQty = entity.OrderQty - entity.Qty;

                #region 更新工单数量
                var res = AppRuntime.Service.Resolve<IInterfaseProductOrder>().UpdateOrderQty(entity.OrderNo, planQty,entity.WorkOrder.PlanBeginDate.ToString("yyyyMMdd"), entity.WorkOrder.PlanEndDate.ToString("yyyyMMdd"));
                // Unlike the delete and cancel paths, a null or empty reply here throws, as does a
                // first entry whose RES is not "Y" in any letter case.
                if (res != null && res.DETAILS.Count() > 0)
                {
                    var queryRes = res.DETAILS.FirstOrDefault();
                    if (queryRes.RES.ToUpper() != "Y")
                    {
                        throw new ValidationException("SAP生产订单数量修改失败，{0}".L10nFormat(queryRes.MSG));
                    }
                }
                else
                {
                    throw new ValidationException("SAP生产订单数量修改失败".L10N());
                }

                #endregion
                #region 取消工单关联关系
                // The relation to cancel is identified by the schedule's No and its order number.
                // A null reply or a RES other than "Y" aborts before any local row changes.
                var createData = new CreateOrderData();
                createData.SOURCEID = entity.No;
                createData.WORKORDERNO = entity.OrderNo;
                var resData = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CancelOrderRelation(createData);
                if (resData != null)
                {
                    if (resData.RES.ToUpper() != "Y")
                    {
                        throw new ValidationException("SAP拆批时取消工单关联关系失败，{0}".L10nFormat(resData.MSG));
                    }
                }
                else
                {
                    throw new ValidationException("SAP拆批时取消工单关联关系失败".L10N());
                }
                #endregion

                #region 把拆分推送OA
                List<UpSchedulingData> upList = new List<UpSchedulingData>();
                // Each selected record is pushed with zero quantities and an empty work order
                // number, keeping its plan dates.
                foreach (var item in list)
                {
                    UpSchedulingData upData = new UpSchedulingData();
                    upData.WorkOrderNo = "";
                    upData.CSFHSL =0;
                    upData.ID = item.No;
                    upData.PlanBeginDate = item.StartPlanDate.HasValue ? item.StartPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    upData.PlanEndDate = item.EndPlanDate.HasValue ? item.EndPlanDate.Value.ToString("yyyy-MM-dd") : "";
                    upData.SL = 0;
                    upData.ISBCP = item.MesProcess.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.TWISTING ? true : false;

                    upList.Add(upData);
                }
                var oaRes = AppRuntime.Service.Resolve<IUpLoadInterfaseOA>().UpDissipationQty(upList);
                #endregion

                //更新对应备料单的工单号
                var sql = $"UPDATE ZENNOTIA_SCHEDULING SET COMBINED_BATCH=0,IS_DISSPATION=0,QTY=0,DISSIPATION_QTY=0,ORDER_NO='',WORK_ORDER_ID=NULL WHERE COMBINED_BATCH=1 AND ID={entity.Id} AND IS_PHANTOM=0 AND INV_ORG_ID={AppRuntime.InvOrg}";
                // The raw statement resets only the split record's row, clearing batch flags,
                // quantities and order link while leaving its bill state unchanged.
                using (var dba = DbAccesserFactory.Create("MES"))
                {
                    dba.ExecuteNonQuery(sql);
                }
                // The split record also loses any twisting link.
                if (entity.TwistingNo.IsNotEmpty())
                {
                    DB.Update<SchedulingBase>()
                    .Set(p => p.TwistingNo, "")
                    .Where(p => p.Id == entity.Id).Execute();
                }

                //只有一条数据是取消合批
                if (schList != null && schList.Count == 1)
                {
                    // When exactly one other member remains on the order, it no longer forms a
                    // batch, so its combined flag is cleared. With two or more remaining, the
                    // batch stays combined.
                    DB.Update<SchedulingBase>()
                    .Set(p => p.CombinedBatch, false)
                    .Where(p => p.Id == schList[0].Id).Execute();
                }
            }
        }

        /// <summary>
        /// 获取绿丝生产排产工厂备注
        /// </summary>
        public virtual string GetGrasssilkSchedulingFactoryRemarks(double woId)
        {
            // Schedules are matched by WorkOrderId; none found returns an empty string.
            var grasssilkSchedulings = this.Query<GrasssilkScheduling>().Where(p => p.WorkOrderId == woId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (grasssilkSchedulings == null || grasssilkSchedulings.Count == 0) return "";

            //工厂备注
            var remarks = grasssilkSchedulings.Where(p => !string.IsNullOrEmpty(p.FactoryRemark)).Select(p => p.FactoryRemark).Distinct().ToList();
            // Non-empty remarks are deduplicated and comma-joined, e.g. "A", "B", "A" give "A,B".
            string res = "{0}".FormatArgs(string.Join(",", remarks));
            return res;
        }
    }
}
