/*
 * Manages the serial-number records, shipping orders and shipping-order lines attached to a wave
 * plan, plus the plan lines that sum those orders per item. SaveShippingAndDetail links
 * shipping-order lines to a plan: it reuses or creates one WaveShippingOrder per shipping order,
 * then GenerateShippingDetail builds the wave lines and folds their quantities into WavePlanDetail
 * rows. The two delete paths run that in reverse through the private DelShippingOrderDetail
 * overload, which lowers or removes plan lines. Every write is allowed only while the plan is in a
 * permitted state, and saves that must succeed together share one DbAccesserFactory transaction
 * scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController
    {
        #region 私有方法

        /// <summary>
        /// 取消拣选任务
        /// </summary>
        /// <param name="wavePlan"></param>
        /// <param name="wavePlanAssigns"></param>
        private void UnFinishPickingTaskByWavePlanAssign(WavePlan wavePlan, EntityList<WavePlanAssign> wavePlanAssigns)
        {
            // Reopens the picking tasks tied to the given assign rows by passing their Ids to
            // TaskController.UnFinishTask, grouped by the plan's order type.
            var taskSrv = AppRuntime.Service.Resolve<TaskController>();

            // The list holds the Id of each WavePlanAssign, whatever its variable name says. An
            // empty input skips the loop.
            var wavePlanDetailIds = wavePlanAssigns.Select(p => p.Id).ToList();

            if (wavePlanDetailIds != null && wavePlanDetailIds.Count > 0)
            {
                // Finds the number of chunks by ceiling division so that no call gets more than
                // 999 Ids. For example, 2500 Ids give 2500 / 999 = 2 with a remainder of 502, so
                // there are 3 chunks of 999, 999 and 502.
                var loopCount = wavePlanDetailIds.Count / 999;
                loopCount = wavePlanDetailIds.Count % 999 != 0 ? loopCount + 1 : loopCount;

                for (var i = 0; i < loopCount; i++)
                {
                    var loopPartSpWm =
                        wavePlanDetailIds.Skip(i * 999).Take(999).ToList();

                    taskSrv.UnFinishTask(wavePlan.OrderType, loopPartSpWm);
                }
            }
        }

        #endregion

        #region  单件拣选

        /// <summary>
        /// 查询波次分配明细序列号
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        public virtual bool CheckHasWavePlanSns(List<double> detailIds)
        {
            // Joins each serial record to its assign row and counts the matches whose
            // WavePlanDetailId is in detailIds. It returns true when at least one matches, so an
            // empty list gives false.
            return
                this.Query<WavePlanSn>().Join<WavePlanAssign>((x, y) => y.Id == x.WavePlanAssignId && detailIds.Contains(y.WavePlanDetailId)).Count() >
                0;
        }

        /// <summary>
        /// 根据波次分配明细Id查询序列号列表
        /// </summary>
        /// <param name="detailIds"></param>
        /// <param name="pageinfo"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSns(List<double> detailIds, PagingInfo pageinfo = null, IList<OrderInfo> orderInfos = null)
        {
            // Uses the same join as CheckHasWavePlanSns, then applies the caller's ordering and
            // paging and eager-loads view properties. pageinfo and orderInfos may be left null.
            return
                this.Query<WavePlanSn>()
                    .Join<WavePlanAssign>((x, y) => y.Id == x.WavePlanAssignId && detailIds.Contains(y.WavePlanDetailId))
                    .OrderBy(orderInfos)
                    .ToList(
                        pageinfo,
                        new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据波次ID查询序列号列表
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="pageinfo"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSns(double wavePlanId, PagingInfo pageinfo, IList<OrderInfo> orderInfos)
        {
            // Filters on the plan Id alone, so this returns every serial record in the plan, page
            // by page.
            return
                this.Query<WavePlanSn>()
                    .Where(p => p.WavePlanId == wavePlanId)
                    .OrderBy(orderInfos)
                    .ToList(
                        pageinfo,
                        new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据波次计划ID、波次计划分配ID查询序列号
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSnByWavePlanAssignData(double wavePlanId, string assignId)
        {
            // Loads the serials of a single assign key within one plan, with no paging, and
            // eager-loads view properties for display.
            return this.Query<WavePlanSn>()
                .Where(p => p.WavePlanId == wavePlanId && p.AssignId == assignId).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据波次计划ID、波次计划分配ID查询序列号
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="assignIds"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSnByWavePlanAssignData(double wavePlanId, List<string> assignIds, EagerLoadOptions elo = null)
        {
            // Loads by many assign keys at once. Unlike the single-key overload, it eager-loads
            // only what the caller passes in elo.
            return this.Query<WavePlanSn>()
                .Where(p => p.WavePlanId == wavePlanId && assignIds.Contains(p.AssignId)).ToList(null, elo);
        }

        /// <summary>
        /// 根据ID查询序列号列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSnList(List<double> ids)
        {
            // Splits ids into batches of 1000 through SplitDataExecute and runs one query per
            // batch, which keeps each IN list bounded. The batch results are appended to one
            // shared list.
            var result = new EntityList<WavePlanSn>();
            DataProcessEx.SplitDataExecute(ids, (sons) =>
            {
                result.AddRange(this.Query<WavePlanSn>()
                                    .Where(p => sons.Contains(p.Id))
                                    .ToList(null,
                                        new EagerLoadOptions().LoadWithViewProperty()));
            }, 1000);

            return result;
        }

        /// <summary>
        /// 根据序列号查询波次计划分配数据
        /// </summary>
        /// <param name="nos"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanSnList(List<string> nos)
        {
            // Works in the same batched way as the Id overload, but it matches on the SN text.
            var result = new EntityList<WavePlanSn>();
            DataProcessEx.SplitDataExecute(nos, (sons) =>
            {
                result.AddRange(this.Query<WavePlanSn>()
                                    .Where(p => sons.Contains(p.SN))
                                    .ToList(null,
                                        new EagerLoadOptions().LoadWithViewProperty()));
            }, 1000);

            return result;
        }

        /// <summary>
        /// 根据波次计划ID、SN查询波次计划分配数据
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="SN"></param>
        /// <returns></returns>
        public virtual WavePlanSn GetWavePlanSnBySnData(double wavePlanId, string SN)
        {
            // Returns the first record with this SN in the plan, or null if none matches.
            return this.Query<WavePlanSn>().Where(p => p.WavePlanId == wavePlanId && p.SN == SN)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 删除波次计划序列号
        /// </summary>
        /// <param name="ids"></param>
        public virtual void DeleteWavePlanSn(List<double> ids)
        {
            var packSrv = AppRuntime.Service.Resolve<PackingLabelSnService>();

            // Loads the records to delete. An empty result makes the whole method do nothing.
            var wavePSns = this.GetWavePlanSnList(ids);

            if (wavePSns.Count > 0)
            {
                var errSn = new List<string>();
                // Takes the plan from the first record, so the caller must pass serials from a
                // single wave plan.
                var wavePlan = wavePSns.FirstOrDefault().WavePlan;
                if (wavePlan.WaveState == WaveState.Finish
                    || wavePlan.WaveState == WaveState.Close
                    || wavePlan.WaveState == WaveState.Picked
                    || wavePlan.WaveState == WaveState.Sowed)
                {
                    throw new ValidationException("单据状态是[完工,关闭,已批拣,已播种]不能删除".L10N());
                }

                // Loads all the assign rows for these serials in one query, rather than one query
                // per serial.
                var assigns = GetWavePlanAssigns(wavePlan.Id, wavePSns.Select(p => p.AssignId).ToList());
                wavePSns.ForEach(p =>
                    {
                        var assign = assigns.FirstOrDefault(f => f.AssignId == p.AssignId);
                        // A serial whose assign is marked for picking but not yet running is
                        // collected as an error. Every other serial, including one with no
                        // matching assign, is marked for removal.
                        if (assign != null
                            && !assign.IsRun
                            && assign.IsPicking)
                        {
                            errSn.Add(p.SN);
                        }
                        else
                        {
                            p.PersistenceStatus = PersistenceStatus.Remove;
                        }
                    });

                // Throws before anything is saved, so a single blocked serial cancels the delete
                // of the whole batch.
                if (errSn.Count > 0)
                    throw new ValidationException("删除失败,序列号[{0}]对应的分配明细已运行".L10nFormat(String.Join(",", errSn)));

                using (var trans = DbAccesserFactory.TransactionScope())
                {
                    // Saving entities marked Remove deletes them. The packing-label update runs in
                    // the same transaction, so the deletes and the label-state change commit or
                    // roll back together.
                    RepositoryFactory.Save(wavePSns);

                    #region 更新关联的包装标签记录

                    // Sets the matching packing-label serials to Unavailable. Without this they
                    // would stay in their earlier state after the wave serial is gone.
                    packSrv.UpdatePackingLabelSnState(wavePSns.Select(p => p.SN).ToList(), SNState.Unavailable, null);

                    #endregion

                    trans.Complete();
                }
            }
        }

        #endregion

        #region 发运单分配

        /// <summary>
        /// 根据发运单序列号查询波次分配明细数据
        /// </summary>
        /// <param name="sns"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanSn> GetWavePlanBySnList(List<string> sns)
        {
            // Takes the same batched SN lookup path as GetWavePlanSnList(List<string>).
            var result = new EntityList<WavePlanSn>();
            DataProcessEx.SplitDataExecute(sns, (sons) =>
            {
                result.AddRange(this.Query<WavePlanSn>()
                                    .Where(p => sons.Contains(p.SN))
                                    .ToList(null,
                                        new EagerLoadOptions().LoadWithViewProperty()));
            }, 1000);

            return result;
        }

        /// <summary>
        /// 编辑发运单计划明细
        /// </summary>
        public virtual void SaveShippingAndDetail(List<double> DetailIds, double wavePlanId)
        {
            using (var trans = DbAccesserFactory.TransactionScope())
            {
                #region 生成波次计划发运单，波次计划发运单明细，波次计划明细

                // Everything in this method, the plan lookup included, runs inside one
                // transaction. A missing plan throws before any write.
                var wavePlan = RF.GetById<WavePlan>(wavePlanId);
                if (wavePlan == null)
                    throw new ValidationException("波次计划不存在[Id={0}]".L10nFormat(wavePlanId));


                // Maps each shipping order Id to the Id of its WaveShippingOrder.
                // GenerateShippingDetail uses it to point new wave lines at their parent.
                var dic = new Dictionary<double, double>();

                //生成波次计划发运单明细
                var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
                var details = shippingOrderService.GetShippingOrderDetailList(DetailIds,
                    new EagerLoadOptions().LoadWithViewProperty());
                // Distinct is needed here because dic.Add throws on a repeated key, and several
                // lines can share one shipping order.
                var shippingOrderIds = details.Select(f => f.ShippingOrderId).Distinct().ToList();

                //生成波次发运单
                var waveShipOrder = wavePlan.WaveShippingOrderList;
                shippingOrderIds.ForEach(p =>
                    {
                        var exitWaveShip = waveShipOrder.FirstOrDefault(a => a.ShippingOrderId == p);
                        // Reuses the existing link when the shipping order is already on the plan.
                        // A new link has its Id generated now so that dic can hold it before
                        // anything is saved.
                        if (exitWaveShip == null)
                        {
                            var write = new WaveShippingOrder();
                            write.ShippingOrderId = p;
                            write.WavePlanId = wavePlan.Id;
                            write.GenerateId();
                            dic.Add(p, write.Id);
                            wavePlan.WaveShippingOrderList.Add(write);
                        }
                        else
                        {
                            dic.Add(p, exitWaveShip.Id);
                        }
                    });

                //保存waveshipping表数据
                RepositoryFactory.Save(waveShipOrder);

                //生成WaveShippingDetail表数
                GenerateShippingDetail(wavePlan, details, dic);

                #endregion

                trans.Complete();
            }
        }

        /// <summary>
        /// Creates links for the given shipping orders after first removing those the plan already
        /// has. This changes the caller's OrderIds list, and an Id repeated in OrderIds makes
        /// dic.Add throw.
        /// </summary>
        private void GenetateShippingOrder(WavePlan wavePlan, List<double> OrderIds, Dictionary<double, double> dic)
        {
            //生成波次计划发运单
            var waveShipOrder = wavePlan.WaveShippingOrderList;
            if (waveShipOrder.Count > 0)
            {
                waveShipOrder.Select(p => p.ShippingOrderId).ForEach(p =>
                {
                    OrderIds.Remove(p);
                });
            }

            OrderIds.ForEach(p =>
            {
                var write = new WaveShippingOrder();
                write.ShippingOrderId = p;
                write.WavePlanId = wavePlan.Id;
                write.GenerateId();
                dic.Add(p, write.Id);
                wavePlan.WaveShippingOrderList.Add(write);
            });

            //保存waveshipping表数据
            RepositoryFactory.Save(waveShipOrder);
        }


        /// <summary>
        /// Builds one WaveShippingOrderDetail per shipping-order line, then merges the lines into
        /// per-item WavePlanDetail rows. dic must already hold an entry for every line's
        /// ShippingOrderId.
        /// </summary>
        private void GenerateShippingDetail(WavePlan wavePlan, EntityList<ShippingOrderDetail> shipDetailList, Dictionary<double, double> dic)
        {
            //生成发运单明细
            var waveShipDetail = new EntityList<WaveShippingOrderDetail>();
            shipDetailList.ForEach(p =>
            {
                double waveShippingOrderId = 0;
                // A line whose shipping order has no entry in dic stops the method with an error.
                if (!dic.TryGetValue(p.ShippingOrderId, out waveShippingOrderId))
                    throw new ValidationException(
                        "字典没找到发运单[Id={0}]对应的波次发运单Id".L10nFormat(p.ShippingOrderId));


                var write = new WaveShippingOrderDetail();
                write.LineNo = p.LineNo;
                write.ShippingOrderDetailId = p.Id;
                write.WavePlanId = wavePlan.Id;
                write.ShippingOrderId = p.ShippingOrderId;
                write.ShippingOrderDetail = p;
                write.WaveShippingOrderId = waveShippingOrderId;
                // A new wave line starts with nothing sown, so all of ExpectQty is still unsown.
                write.SowQty = 0;
                write.UnSowQty = p.ExpectQty;
                waveShipDetail.Add(write);
            });
            // The wave lines are saved first, because their Ids are then written into WaveSoDtlIds
            // below.
            RepositoryFactory.Save(waveShipDetail);

            //生成波次计划明细
            var waveDetailList = wavePlan.WavePlanDetailList;
            // Line numbers start at 1 on an empty plan and otherwise continue from the largest
            // existing number. For example, lines "9" and "10" make the next line "11".
            var lineNo = 1;

            if (wavePlan.WavePlanDetailList.Count > 0)
            {
                var maxLineNo = wavePlan.WavePlanDetailList.Select(p => p.LineNo)
                    .OrderByDescending(p => { int n; return int.TryParse(p, out n) ? n : int.MinValue; }).First();

                // LineNo values are ranked by their numeric value, so "10" ranks above "9"; the
                // next number is taken from the largest number.
                if (!int.TryParse(maxLineNo, out lineNo))
                {
                    // This is reached only when no existing LineNo parses as an integer, since
                    // every non-numeric value ranks as int.MinValue.
                    throw new ValidationException("行号数据有误");
                }

                lineNo = int.Parse(maxLineNo) + 1;
            }

            // Groups the new lines by item, extended property and property name, and sums their
            // ExpectQty into one plan quantity per group.
            waveShipDetail.GroupBy(p => new { p.ShippingOrderDetail.ItemId, p.ShippingOrderDetail.ItemExtProp, p.ShippingOrderDetail.ItemExtPropName }).ForEach(f =>
            {
                var qty = f.Sum(p => p.ShippingOrderDetail.ExpectQty);

                // Matches an existing plan line on ItemId and ItemExtProp only, so a group can
                // merge into a line whose ItemExtPropName differs.
                var existItem = waveDetailList.FirstOrDefault(p => p.ItemId == f.Key.ItemId && p.ItemExtProp == f.Key.ItemExtProp);
                if (existItem != null)
                {
                    // Merging adds the group's quantity to the line and appends the wave line Ids
                    // to its comma-separated WaveSoDtlIds.
                    existItem.Qty += qty;

                    if (existItem.WaveSoDtlIds.IsNotEmpty())
                        existItem.WaveSoDtlIds += ",";

                    existItem.WaveSoDtlIds += string.Join(",", f.Select(a => a.Id).ToList());


                    if (existItem.SoNos.IsNotEmpty())
                        existItem.SoNos += ",";

                    var lostSoNo = f.Select(a => a.ShippingOrderDetail.ShippingOrderNo);

                    // Appends only the order numbers not already present. The comma added just
                    // above means each existing number is followed by a comma when IndexOf checks
                    // it. For example, "A" becomes "A,", then adding A and B finds "A," and
                    // appends only "B", giving "A,B".
                    existItem.SoNos += string.Join(",", lostSoNo.Where(a => existItem.SoNos.IndexOf(a + ",") == -1).Distinct());
                }
                else
                {
                    // A group with no matching line gets a new plan line in the Created state with
                    // no quantity assigned, picked or sown. It inherits the plan's turnover and
                    // assign rules.
                    var write = new WavePlanDetail
                    {
                        LineNo = lineNo.ToString(),
                        WavePlanId = wavePlan.Id,
                        Qty = qty,
                        AssignQty = 0,
                        PickingQty = 0,
                        IsManual = false,
                        WaveState = WaveState.Created,
                        TurnOverRuleId = wavePlan.TurnOverRuleId,
                        AssignRuleId = wavePlan.AssignRuleId,
                        ItemId = f.Key.ItemId,
                        ItemExtProp = f.Key.ItemExtProp,
                        ItemExtPropName = f.Key.ItemExtPropName,
                        SowQty = 0,
                        WaveSoDtlIds = string.Join(",", f.Select(a => a.Id).ToList()),
                        SoNos = string.Join(",", f.Select(a => a.ShippingOrderDetail.ShippingOrderNo).Distinct())
                    };
                    lineNo++;
                    wavePlan.WavePlanDetailList.Add(write);
                }
            });

            // waveDetailList is the plan's own list, so this single Save stores both the updated
            // lines and the new ones.
            RepositoryFactory.Save(waveDetailList);
        }
        /// <summary>
        /// 删除波次计划的发运单
        /// </summary>
        /// <param name="orderIds">waveshippingorder主键id</param>
        public virtual void DelShippingOrder(List<double> orderIds)
        {
            // orderIds are WaveShippingOrder keys, not ShippingOrder keys.
            var waveShipingOrders = GetWaveShippingOrders(orderIds);

            if (waveShipingOrders == null || waveShipingOrders.Count == 0)
                throw new ValidationException(("删除失败,数据不存在"));

            // The plan is read from the first record, so all the given orders must belong to one
            // plan, and that plan must still be in the Created state.
            var wavePlan = waveShipingOrders.First().WavePlan;

            if (wavePlan.WaveState != WaveState.Created)
                throw new ValidationException(("非创建状态波次计划，发运单不能删除"));

            waveShipingOrders.ForEach(p =>
            {
                p.PersistenceStatus = PersistenceStatus.Remove;
            });

            var shippingOrderIds = waveShipingOrders.Select(p => p.ShippingOrderId).ToList();
            // Finds the wave lines through the underlying shipping order Ids. CheckHasAssign runs
            // before any save, while the removals exist only in memory.
            var waveShipDetails = GetWaveShippingOrderDetails(shippingOrderIds);
            this.CheckHasAssign(waveShipDetails.Select(a => a.Id).ToList(), wavePlan.Id);

            var waveDetailList = wavePlan.WavePlanDetailList;

            // Marks the wave lines for removal and subtracts their quantities from the plan lines
            // before the transaction opens.
            DelShippingOrderDetail(waveShipDetails, waveDetailList);

            using (var trans = DbAccesserFactory.TransactionScope())
            {
                // Saves in this order inside one transaction: the wave lines, then the plan lines,
                // then the wave shipping orders.
                RepositoryFactory.Save(waveShipDetails);
                RepositoryFactory.Save(waveDetailList);
                RepositoryFactory.Save(waveShipingOrders);
                trans.Complete();
            }
        }

        /// <summary>
        /// 删除波次计划的发运单明细
        /// </summary>
        /// <param name="detailIds">waveshippingorderdetail主键id</param>
        public virtual void DelShippingOrderDetail(List<double> detailIds)
        {
            var waveShipDetails = GetWaveShippingOrderDetailsByIds(detailIds);

            if (waveShipDetails == null || waveShipDetails.Count == 0)
                throw new ValidationException("删除失败,数据不存在".L10N());


            // Reads the plan from the first wave line and enforces the Created state, just as
            // DelShippingOrder does.
            var wavePlan = waveShipDetails.FirstOrDefault().WavePlan;

            if (wavePlan.WaveState != WaveState.Created)
                throw new ValidationException("非创建状态波次计划，发运单明细不能删除".L10N());

            this.CheckHasAssign(detailIds, wavePlan.Id);

            var waveDetailList = wavePlan.WavePlanDetailList;
            //删除数量

            DelShippingOrderDetail(waveShipDetails, waveDetailList);

            using (var trans = DbAccesserFactory.TransactionScope())
            {
                RepositoryFactory.Save(waveShipDetails);

                // After the lines are deleted, a shipping order whose Id no longer appears in the
                // plan's WaveShippingOrderDetailList has its WaveShippingOrder marked for removal.
                // Saving the plan then stores those removals.
                var shipIds = waveShipDetails.Select(p => p.ShippingOrderId).ToList();
                var lessShipIds = wavePlan.WaveShippingOrderDetailList.Where(p => shipIds.Contains(p.ShippingOrderId))
                    .Select(p => p.ShippingOrderId).ToList();
                wavePlan.WaveShippingOrderList.Where(p => shipIds.Contains(p.ShippingOrderId) && !lessShipIds.Contains(p.ShippingOrderId)).ForEach(p => p.PersistenceStatus = PersistenceStatus.Remove);
                RepositoryFactory.Save(wavePlan);
                trans.Complete();
            }
        }

        /// <summary>
        /// Marks every given wave line for removal and lowers the matching plan line by the group's
        /// ExpectQty. It saves nothing itself.
        /// </summary>
        private void DelShippingOrderDetail(EntityList<WaveShippingOrderDetail> shipDetails, EntityList<WavePlanDetail> waveDetails)
        {
            //更新波次分配信息
            shipDetails.ForEach(p =>
            {
                p.PersistenceStatus = PersistenceStatus.Remove;
            });

            // Groups and matches on ItemId and ItemExtPropName, whereas GenerateShippingDetail
            // matches on ItemExtProp.
            shipDetails.GroupBy(p => new { p.ItemId, p.ItemExtPropName }).ForEach(f =>
            {
                var qty = f.Sum(p => p.ExpectQty);

                var existItem = waveDetails.FirstOrDefault(p => p.ItemId == f.Key.ItemId && p.ItemExtPropName == f.Key.ItemExtPropName);
                if (existItem != null)
                {
                    // A plan line whose quantity falls to zero or below is removed whole.
                    // Otherwise only the removed Ids are stripped from WaveSoDtlIds. For example,
                    // Qty 10 minus 4 leaves 6, and removing 12 from "11,12,13" leaves "11,13".
                    existItem.Qty -= qty;
                    if (existItem.Qty <= 0)
                        existItem.PersistenceStatus = PersistenceStatus.Remove;
                    else
                    {
                        f.ForEach(a =>
                            {
                                var removeId = a.Id.ToString();
                                existItem.WaveSoDtlIds = string.Join(",", existItem.WaveSoDtlIds.Split(',').Where(s => s != removeId));
                            });
                    }
                }
            });
        }

        /// <summary>
        /// 根据计划发运单数据
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrder> GetWaveShippingOrders(List<double> orderIds)
        {
            // Loads by primary key with no eager loading, so WavePlan is resolved when it is first
            // accessed.
            return this.Query<WaveShippingOrder>().Where(p => orderIds.Contains(p.Id)).ToList(null, null);
        }

        /// <summary>
        /// 根据波次计划发运单数据
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrder> GetWaveShippingOrders(double wavePlanId, EagerLoadOptions elo = null)
        {
            // Returns all the shipping-order links of one plan, eager-loading whatever elo asks
            // for.
            return this.Query<WaveShippingOrder>().Where(p => p.WavePlanId == wavePlanId).ToList(null, elo);
        }

        /// <summary>
        /// 获取波次发运单数据
        /// </summary>
        /// <param name="wavePlanCode">波次计划编码</param>
        /// <param name="keyword">发运单查询条件</param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrder> GetShippingOrderDatas(string wavePlanCode, string keyword, PagingInfo pagingInfo)
        {
            // Finds shipping orders linked through WaveShippingOrder to any plan whose Code
            // contains wavePlanCode. The result can therefore span several plans.
            var ent =
                this.Query<ShippingOrder>();
            ent.Join<WaveShippingOrder>((x, y) => x.Id == y.ShippingOrderId)
                .Join<WaveShippingOrder, WavePlan>((y, w) => y.WavePlanId == w.Id && w.Code.Contains(wavePlanCode));

            // An empty keyword skips the order-number filter.
            if (keyword.IsNotEmpty())
                ent.Where(p => p.No.Contains(keyword));

            return
               ent.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion
    }
}
