/*
 * Changes the bill state of a batch of scheduling records, and each target state takes its own
 * path. Moving to NotReleased gets one production order number for the whole batch, either from
 * IInterfaseProductOrder.CreateOrder or from a local timestamp. It writes that number back to the
 * records, can create twisting plans, and uploads quantities through IUpLoadInterfaseOA. Released
 * marks the records released and disables work orders that are in production. Cancelled unlinks
 * twisting references, closes the external orders, disables the records whose orders closed,
 * closes their work orders and can raise an andon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProductionSchedulings.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.Services;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.ProductionSchedulings    
{
        /// <summary>
    /// Domain.Service SchedulingController
    /// </summary>
    public partial class SchedulingController : DomainController 
    {
        #region UpdateBillState 更改单据状态（计划员勾选框等功能专用）
        /// <summary>
        /// 更改单据状态
        /// </summary>
        /// <param name="schedulingIdList">单据id</param>
        /// <param name="state">状态</param>
        /// <param name="isCheck">是否选中无法识别规格品明细</param>
        public virtual void UpdateBillState(List<double> schedulingIdList, BillState state, bool isCheck = false)
        {
            // This config is only read in the Cancelled branch, which may first replace it with
            // the config for the first record's process.
            SchedulingNoConfigValue config = ConfigService.GetConfig<SchedulingNoConfigValue>(new SchedulingNoConfig(), typeof(GrasssilkScheduling));
            // Loads view properties because the code below reads Item, WipResource and MesProcess
            // from the records.
            EntityList<SchedulingBase> listschedulingBase = GetSchedulingByIds(schedulingIdList, new EagerLoadOptions().LoadWithViewProperty());
            // If fewer records come back than ids were passed, the whole call stops before any
            // validation or update.
            if (listschedulingBase.Count < schedulingIdList.Count)
                throw new ValidationException("您操作的排产数据不存在于系统！".L10N());
            // Validation for the isCheck case runs before any state change or external call.
            if (isCheck)
                this.ValidateGrasssilkSchedulingTwisting(listschedulingBase);
            if (state == BillState.NotReleased)
            {
                string orderNo = "";
                // All records must still be unreleased; one released record stops the order from
                // being created.
                if (listschedulingBase.Where(p => p.BillState == BillState.Released).Count() > 0)
                    throw new ValidationException("您操作的排产数据中部分已下达！".L10N());
                // The first record supplies the order header: type, plant, machine, MRP
                // controller, item and source number. The other records add only their dates and
                // quantities.
                SchedulingBase scheduling = listschedulingBase.FirstOrDefault();
                CreateOrderData createOrder = new CreateOrderData();
                createOrder.WORKORDERTYPE = scheduling.SapOrderType;
                // Max and Min skip null dates, so the earliest start and latest end are used. The
                // value is an empty string only when every record lacks that date.
                createOrder.PLANENDDATE = listschedulingBase.Max(p => p.EndPlanDate) != null ? listschedulingBase.Max(p => p.EndPlanDate).Value.ToString("yyyy-MM-dd") : "";
                createOrder.PLANBEGINDATE = listschedulingBase.Min(p => p.StartPlanDate) != null ? listschedulingBase.Min(p => p.StartPlanDate).Value.ToString("yyyy-MM-dd") : "";
                createOrder.PLANT = scheduling.FactoryCode;
                // For example, if every Qty is 0, the sum is 0 and the fallback applies:
                // GrassSilkQty 100.1234 plus DissipationQty 5 gives 105.123 after rounding to 3
                // decimals.
                createOrder.BASICQTY = Math.Round(listschedulingBase.Sum(t => t.Qty), 3);
                if (createOrder.BASICQTY <= 0)
                {
                    createOrder.BASICQTY = Math.Round(listschedulingBase.Sum(t => t.GrassSilkQty) + listschedulingBase.Sum(t => t.DissipationQty), 3);
                }
                createOrder.MACHINENO = scheduling.WipResource?.Code;
                createOrder.MRPCONTROLLER = scheduling.Item.MrpPerson;
                createOrder.PRODUCTCODE = scheduling.ItemCode;
                createOrder.SOURCEID = scheduling.No;
                createOrder.GOODSRECIPIENT = scheduling.IsSample == YesNo.Yes ? "样品" : "";
                SapBaseReturn createReturn = new SapBaseReturn();
                // B02 items with this external code and a "Greenland" specification still go to
                // the order interface, so they avoid the local-number branch below.
                if (scheduling.Item.MrpPerson == "B02" && scheduling.Item.ExternalCode == "S000001"
                    && !scheduling.Item.SpecificationModel.IsNullOrEmpty() && scheduling.Item.SpecificationModel.Contains("Greenland"))
                {
                    createReturn = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CreateOrder(createOrder);
                }
                // 初绒，配置为mrp(156)厂的无需创生产订单
                else if (scheduling.Item.MrpPerson == "B02" && scheduling.Process == SchedulingProcess.GrassSilk)
                {
                    // The local order number is the current time as 14 digits, and it is returned
                    // as a successful detail without calling the interface.
                    string orderNumber = DateTime.Now.ToString("yyyyMMddHHmmss");
                    createReturn.RES = "Y";
                    createReturn.DETAILS.Add(new DETAILSItem() { RES = "Y", WORKORDERNO = orderNumber });
                }
                else
                {
                    createReturn = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CreateOrder(createOrder);
                }
                // Only the first detail is read, and its WORKORDERNO becomes the order number for
                // every record in the batch.
                if (createReturn != null && createReturn.DETAILS.Any())
                {
                    DETAILSItem deal = createReturn.DETAILS.FirstOrDefault();
                    orderNo = deal.WORKORDERNO;
                    // RES is compared case-insensitively, and a failure throws before any database
                    // write.
                    if (deal.RES.ToUpper() != "Y")
                        throw new ValidationException("生产订单创建接口失败，SAP返回:{0}".L10nFormat(createReturn.DETAILS.FirstOrDefault().MSG));
                    // When the total Qty was zero, each row's Qty is also set to its GrassSilkQty
                    // plus DissipationQty, matching the fallback basic quantity.
                    if (listschedulingBase.Sum(t => t.Qty) <= 0)
                    {
                        DB.Update<SchedulingBase>().Set(p => p.OrderNo, orderNo)
                        .Set(p => p.Qty, p => p.GrassSilkQty + p.DissipationQty)
                        .Where(p => schedulingIdList.Contains(p.Id)).Execute();
                    }
                    else
                    {
                        DB.Update<SchedulingBase>().Set(p => p.OrderNo, orderNo)
                        .Where(p => schedulingIdList.Contains(p.Id)).Execute();
                    }
                    //生成拉伸排产计划单
                    var twistingConfig = ConfigService.GetConfig<TwistingConfigValue>(new TwistingConfig(), typeof(TwistingScheduling));
                    // Twisting plans are created only when both the isCheck flag and the twisting
                    // config allow it.
                    if (isCheck && twistingConfig != null && twistingConfig.IsGenerateTwisting)
                    {
                        CreateAssociatedPlan(listschedulingBase, orderNo, SchedulingProcess.Twisting, false);
                    }
                    // One upload row is built per record, and all rows share the same order
                    // number. SL is the total quantity and CSFHSL is the dissipation part.
                    List<UpSchedulingData> upSchedulingDatas = new List<UpSchedulingData>();
                    foreach (var item in listschedulingBase)
                    {
                        UpSchedulingData schedulingData = new UpSchedulingData();
                        schedulingData.WorkOrderNo = orderNo;
                        schedulingData.CSFHSL = item.DissipationQty;
                        schedulingData.ID = item.No;
                        schedulingData.SL = item.GrassSilkQty + item.DissipationQty;
                        // ISBCP comes from the first record's process, so every row carries the
                        // same value.
                        schedulingData.ISBCP = scheduling.MesProcess.PrimaryName == Core.Processs.Enums.ProcessNameEnum.Blending ? true : false;
                        upSchedulingDatas.Add(schedulingData);
                    }
                    OABaseReturn um = AppRuntime.Service.Resolve<IUpLoadInterfaseOA>().UpDissipationQty(upSchedulingDatas);
                    // For twisting records, other schedules that point to them through TwistingNo
                    // receive the new order number in TwistingOrderNo.
                    if (scheduling.Process == SchedulingProcess.Twisting)
                    {
                        var twistNos = listschedulingBase.Select(p => p.No).Distinct().ToList();
                        var twistingScheduling = this.Query<SchedulingBase>().Where(p => twistNos.Contains(p.TwistingNo)).ToList();
                        var schedulingIds = twistingScheduling.Select(p => p.Id).ToList();
                        DB.Update<SchedulingBase>().Set(p => p.TwistingOrderNo, orderNo).Where(p => schedulingIds.Contains(p.Id)).Execute();
                    }
                }
                else
                {
                    throw new ValidationException("上传SAP创建工单失败：SAP返回原因{0}".L10nFormat(createReturn.MSG));
                }
            }
            else if (state == BillState.Released)
            {
                // Only records of type ZC01 need a linked work order before release; records of
                // other types can be released without one.
                if (listschedulingBase.Any(m => m.WorkOrderId == null && m.SapOrderType == "ZC01"))
                    throw new ValidationException("SAP工单数据正在同步，请稍后再下达!".L10nFormat());
                // When any record has a work order, the update below is keyed by WorkOrderId. This
                // releases every unreleased schedule on those work orders, and records in the list
                // without a work order stay unchanged.
                List<double?> orderIds = listschedulingBase.Where(p => p.WorkOrderId != null).Select(p => p.WorkOrderId).ToList();
                if (orderIds.Any())
                {
                    DB.Update<SchedulingBase>().Set(p => p.BillState, state).Set(p => p.ReleaseFactoryDate, DateTime.Now)
                        .Where(p => orderIds.Contains(p.WorkOrderId) && p.BillState != BillState.Released).Execute();
                    // Work orders in Produce become Disable, and OldState keeps Produce. Work
                    // orders in other states are not touched.
                    DB.Update<WorkOrder>().Set(p => p.OldState, WorkOrderState.Produce).Set(p => p.State, WorkOrderState.Disable)
                        .Where(p => p.State == WorkOrderState.Produce && orderIds.Contains(p.Id)).Execute();
                }
                else
                {
                    // Records that are already released are skipped, so their original
                    // ReleaseFactoryDate is kept.
                    DB.Update<SchedulingBase>().Set(p => p.BillState, state).Set(p => p.ReleaseFactoryDate, DateTime.Now)
                        .Where(p => schedulingIdList.Contains(p.Id) && p.BillState != BillState.Released).Execute();
                }
            }
            else if (state == BillState.Cancelled)
            {
                #region 状态为作废的时候要将不是本排产生成的拉伸单作废处理
                // Only records with an order number have an external order to close.
                List<SchedulingBase> haveOrderNo = listschedulingBase.Where(p => p.OrderNo.IsNotEmpty()).ToList();
                // If any record is a created twisting schedule, every record's number is used to
                // clear TwistingNo and IsTwisting on the schedules that refer to it.
                if (listschedulingBase.Any(p => p.Source == SourceType.Create && p.Process == SchedulingProcess.Twisting))
                {
                    var twistingNos = listschedulingBase.Select(p => p.No).ToList();
                    DB.Update<SchedulingBase>().Set(p => p.TwistingNo, "").Set(p => p.IsTwisting, false)
                        .Where(p => twistingNos.Contains(p.TwistingNo)).Execute();
                }

                // Records without an order number are not marked cancelled on this path.
                if (haveOrderNo.Count > 0)
                {
                    var createReturn = AppRuntime.Service.Resolve<IInterfaseProductOrder>().CloseOrder(haveOrderNo.Select(p => p.OrderNo).ToList());
                    if (createReturn != null && createReturn.DETAILS.Any())
                    {
                        // The KEY of each successful detail is an order number. Partial success is
                        // accepted, and only records whose OrderNo closed are cancelled and
                        // disabled.
                        var successOrder = createReturn.DETAILS.Where(p => p.RES == "Y").Select(p => p.KEY).ToList();
                        if (!successOrder.Any())
                        {
                            throw new ValidationException("上传SAP关闭工单失败：SAP返回原因{0}".L10nFormat(createReturn.DETAILS.FirstOrDefault().MSG));
                        }
                        DB.Update<SchedulingBase>().Set(p => p.BillState, BillState.Cancelled)
                            .Set(p => p.State, SchedulingState.Disable)
                            .Where(p => schedulingIdList.Contains(p.Id) && successOrder.Contains(p.OrderNo)).Execute();
                        // A close log is written for every matching work order, including ones
                        // that were already closed or finished.
                        EntityList<WorkOrder> workOrder = this.Query<WorkOrder>().Where(p => successOrder.Contains(p.No)).ToList();
                        foreach (WorkOrder wo in workOrder)
                        {
                            AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(wo.Id, WorkOrderLogType.Close, "关闭工单");
                            // OldState is overwritten only when leaving an active state, so a
                            // closed or finished order keeps its earlier OldState.
                            if (wo.State != WorkOrderState.Close && wo.State != WorkOrderState.Finish)
                            {
                                DB.Update<WorkOrder>().Set(p => p.OldState, wo.State)
                                    .Set(p => p.State, WorkOrderState.Close).Where(p => p.Id == wo.Id).Execute();
                            }
                            else
                            {
                                DB.Update<WorkOrder>().Set(p => p.State, WorkOrderState.Close).Where(p => p.Id == wo.Id).Execute();
                            }
                        }
                        // The first record's process picks the config; processes other than these
                        // two keep the grass silk config loaded at the start.
                        SchedulingBase schedu = listschedulingBase.FirstOrDefault();
                        if (schedu.Process == SchedulingProcess.SupermarketGrass)
                        {

                            config = ConfigService.GetConfig<SchedulingNoConfigValue>(new SchedulingNoConfig(), typeof(SupermarketGrassScheduling));
                        }
                        else if (schedu.Process == SchedulingProcess.Tufting)
                        {
                            config = ConfigService.GetConfig<SchedulingNoConfigValue>(new SchedulingNoConfig(), typeof(Scheduling));
                        }
                        // 保证不影响之前数据没有值的情况
                        if (config != null && config.Cancelled != null)
                            AppRuntime.Service.Resolve<IAndonManage>().CreateAndonManageInScheduling(schedulingIdList, config.OrderCancelId, 0.000m);
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
