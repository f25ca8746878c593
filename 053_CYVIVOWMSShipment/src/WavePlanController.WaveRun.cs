/*
 * Queries wave shipping-order details and wave plan details, and derives the state of each wave
 * detail and of the whole wave plan from its quantities. Running a wave starts in WavePlanRun,
 * which opens a "WMS" transaction, checks the plan with RunValidation, and then hands off to
 * WavePickRun or WaveAssignRun depending on the order type. UpdateWavePlanDetailState sets one
 * detail's state from its Qty, AssignQty, PickingQty and SowQty. UpdateWavePlanDataState then
 * rolls the detail states up into the plan state. Pre-picking and reversing it first check the
 * states of the chosen detail rows, and only then act on those rows' assignment records.
 */
using CYVIVO.CSM;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.LogEvent;
using CYVIVO.PO;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController : DomainController
    {
        /// <summary>
        /// 根据发运单ID集合获取波次发运单明细
        /// </summary>
        /// <param name="shippingOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetails(List<double> shippingOrderIds)
        {
            // Returns every wave detail row that belongs to any of the given shipping orders, with
            // view properties loaded eagerly.
            return Query<WaveShippingOrderDetail>().Where(p => shippingOrderIds.Contains(p.ShippingOrderId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取波次发运单明细行
        /// </summary>
        /// <param name="wavePlanCode">WavePlanCode</param>
        /// <param name="itemId">货品Id</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetails(string wavePlanCode, double itemId)
        {
            // The WavePlan join matches on the plan code and the ShippingOrderDetail join on the
            // item. Together they limit the result to one item inside one wave.
            var list = Query<WaveShippingOrderDetail>()
                .Join<WavePlan>((x, y) => y.Id == x.WavePlanId && y.Code == wavePlanCode)
                .Join<ShippingOrderDetail>((x, y) => x.ShippingOrderDetailId == y.Id && y.ItemId == itemId)
                .Where<ShippingOrderDetail>((x, y) => x.SowQty == 0m || (x.SowQty > 0m && x.SowQty < y.ExpectQty))
                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());

            // Only rows that are not yet fully sowed come back. For example, with ExpectQty 10,
            // SowQty 0 and SowQty 4 are included, while SowQty 10 or any negative SowQty is
            // excluded.
            return list;
        }

        /// <summary>
        /// 获取波次发运单明细索引
        /// </summary>
        /// <param name="dtlIds">波次发运单明细</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetailsByIds(List<double> dtlIds)
        {
            // The query is built over tmpIds, the subset of ids that SplitContains hands to the
            // lambda, rather than over dtlIds directly.
            return dtlIds.SplitContains((tmpIds) =>
            {
                return Query<WaveShippingOrderDetail>().Where(p => tmpIds.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        #region 波次计划明细

        /// <summary>
        /// 获取波次明细
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword">货品名称/货品规格/货品编码</param>
        /// <returns></returns>
        public virtual EntityList<WavePlanDetail> GetWavePlanDetails(double wavePlanId, PagingInfo pagingInfo = null,
            string keyword = null)
        {
            // Without a keyword, this returns every detail of the plan, paged by pagingInfo when
            // it is given.
            IEntityQueryer<WavePlanDetail> query = Query<WavePlanDetail>().Where(p => p.WavePlanId == wavePlanId);

            // A blank or whitespace keyword adds no item filter. Otherwise the keyword is matched
            // as a substring of the item's code, name or specification model.
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                query.Join<CYVIVO.Items.Item>((x, y) => y.Id == x.ItemId &&
                                                     (y.Code.Contains(keyword)
                                                      || y.Name.Contains(keyword)
                                                      || y.SpecificationModel.Contains(keyword)));
            }

            // When pagingInfo is null, the list is not paged.
            EntityList<WavePlanDetail> list = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }

        /// <summary>
        /// 根据Id集合查询波次明细（有明细）
        /// </summary>
        /// <param name="wavePlanIdList"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanDetail> GetWavePlanDetailList(List<double> wavePlanIdList)
        {
            IEntityQueryer<WavePlanDetail> query = Query<WavePlanDetail>().Where(p => wavePlanIdList.Contains(p.WavePlanId));
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据ID集合查询波次计划明细
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlanDetail> GetWavePlanDetailDatas(List<double> idList)
        {
            // Works the same way as GetWaveShippingOrderDetailsByIds: each subset of ids from
            // SplitContains is queried separately.
            return idList.SplitContains((ids) =>
            {
                return Query<WavePlanDetail>().Where(p => ids.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
            });
            
        }

        /// <summary>
        /// 获取波次计划明细
        /// </summary>
        /// <param name="wavePlanCode">WavePlanCode</param>
        /// <param name="itemId">货品ID</param>
        /// <returns></returns>
        public virtual WavePlanDetail GetWavePlanDetail(string wavePlanCode, double itemId)
        {
            // Returns null when the plan code has no detail for this item. When several match,
            // only the first row is returned.
            var entity = Query<WavePlanDetail>().Join<WavePlan>((x, y) => x.WavePlanId == y.Id).Where<WavePlan>((x, y) => y.Code == wavePlanCode && x.ItemId == itemId).FirstOrDefault();
            return entity;
        }

        /// <summary>
        /// 更新波次计划明细状态
        /// </summary>
        /// <param name="detail"></param>
        public virtual void UpdateWavePlanDetailState(WavePlanDetail detail)
        {
            // A null detail is rejected before any state is evaluated.
            if (detail == null)
            {
                throw new ValidationException("波次明细不能为空".L10N());
            }

            //【创建】
            if (detail.AssignQty == 0)
            {
                // The checks below all run in sequence, and each one that matches overwrites the
                // state, so the last match wins. For example, Qty 10, AssignQty 10, PickingQty 4
                // and SowQty 0 gives PartPicking. If SowQty is then 6 with PickingQty 10, the
                // result becomes PartSowing. When no condition matches, the existing WaveState is
                // left unchanged.
                detail.WaveState = WaveState.Created;
            }

            //【部分分配】
            if (detail.PickingQty == 0 && detail.AssignQty > 0 && detail.AssignQty < detail.Qty)
            {
                detail.WaveState = WaveState.PartAllot;
            }

            //【分配】
            if (detail.PickingQty == 0 && detail.AssignQty > 0 && detail.AssignQty >= detail.Qty)
            {
                detail.WaveState = WaveState.Allot;
            }

            //【部分拣货】
            if (detail.SowQty == 0 && detail.PickingQty > 0 && detail.PickingQty < detail.AssignQty)
            {
                // Once PickingQty is above zero, the allotment checks above no longer apply, and
                // the state is judged against AssignQty instead of Qty.
                detail.WaveState = WaveState.PartPicking;
            }

            //【已拣货】
            if (detail.SowQty == 0 && detail.PickingQty > 0 && detail.PickingQty >= detail.AssignQty)
            {
                detail.WaveState = WaveState.Picked;
            }

            //【部分播种】
            if (detail.SowQty > 0 && detail.SowQty < detail.PickingQty)
            {
                // Sowing is compared with PickingQty, not AssignQty. For example, SowQty 3 with
                // PickingQty 5 gives PartSowing, and SowQty 5 gives Sowed.
                detail.WaveState = WaveState.PartSowing;
            }

            //【播种】
            if (detail.SowQty > 0 && detail.SowQty >= detail.PickingQty)
            {
                detail.WaveState = WaveState.Sowed;
            }
        }

        /// <summary>
        /// 预拣（将波次明细状态修改为已拣货）
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="wavePlanDtlIdList"></param>
        public virtual void PickingWavePlanDetail(double wavePlanId, List<double> wavePlanDtlIdList)
        {
            // The update and the state check share a single "WMS" transaction scope. The scope is
            // closed before the assignment records are processed.
            using (DbAccesserFactory.TransactionScope("WMS"))
            {
                // An update runs on the selected detail rows before they are read back and
                // checked.
                DB.Update<WavePlanDetail>().Where(p => wavePlanDtlIdList.Contains(p.Id)).Execute();

                EntityList<WavePlanDetail> datas = GetWavePlanDetailDatas(wavePlanDtlIdList);
                // Every selected row must be in Allot or PartPicking. Otherwise the line numbers
                // of the rows that fail are joined with commas and reported in a single exception.
                if (datas.Any(p => p.WaveState != WaveState.Allot && p.WaveState != WaveState.PartPicking))
                    throw new ValidationException("所选波次明细号:{0}状态不是分配或者部分拣货状态".L10nFormat(string.Join(",", datas.Where(p => p.WaveState != WaveState.Allot && p.WaveState != WaveState.PartPicking).Select(p => p.LineNo).ToList())));
            }

            // The assignment records are looked up from the detail ids, and only their ids are
            // passed on.
            EntityList<WavePlanAssign> assigns = GetWavePlanAssigns(wavePlanDtlIdList);
            List<double> wavePlanAssignIdList = assigns.Select(p => p.Id).ToList();

            // PickingWavePlanAssignData returns a delegate. It is invoked only when it is not
            // null.
            PickingWavePlanAssignData(wavePlanId, wavePlanAssignIdList)?.Invoke();
        }

        /// <summary>
        /// 反预拣
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="wavePlanDtlIdList"></param>
        public virtual void UnPickingWavePlanDetail(double wavePlanId, List<double> wavePlanDtlIdList)
        {
            // Mirrors PickingWavePlanDetail, but the allowed states are PartPicking and Picked.
            using (DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<WavePlanDetail>().Where(p => wavePlanDtlIdList.Contains(p.Id)).Execute();

                EntityList<WavePlanDetail> datas = GetWavePlanDetailDatas(wavePlanDtlIdList);
                if (datas.Any(p => p.WaveState != WaveState.PartPicking && p.WaveState != WaveState.Picked))
                {
                    throw new ValidationException("所选波次明细号:{0}状态不是部分拣货或已批拣状态"
                        .L10nFormat(string.Join(",", datas.Where(p => p.WaveState != WaveState.PartPicking &&
                            p.WaveState != WaveState.Picked).Select(p => p.LineNo).ToList())));
                }
            }

            EntityList<WavePlanAssign> assigns = GetWavePlanAssigns(wavePlanDtlIdList);
            // Only assignments already flagged IsPicking are reversed. Assignments that were never
            // picked are left out.
            List<double> wavePlanAssignIdList = assigns.Where(p => p.IsPicking).Select(p => p.Id).ToList();

            UnPickingWavePlanAssignData(wavePlanId, wavePlanAssignIdList);
        }
        #endregion

        /// <summary>
        ///根据ID集合查询波次计划
        /// </summary>
        /// <param name="wavePlanIds"></param>
        /// <returns></returns>
        public virtual EntityList<WavePlan> GetWavePlans(List<double> wavePlanIds)
        {
            // Unlike the detail queries, this one does not load view properties eagerly.
            return Query<WavePlan>().Where(p => wavePlanIds.Contains(p.Id)).ToList();
        }


        /// <summary>
        /// 更新波次计划及明细状态
        /// </summary>
        /// <param name="wavePlan">wavePlan</param>
        /// <param name="details">要修改状态的明细</param>
        public virtual void UpdateWavePlanDataState(WavePlan wavePlan, List<WavePlanDetail> details)
        {
            // Only details whose Id is present in the plan's own WavePlanDetailList get their
            // state copied across. Details from other plans are ignored, and if an Id appears
            // twice, the first occurrence is used.
            List<double> dtlIdList = details.Select(p => p.Id).ToList();
            wavePlan.WavePlanDetailList.Where(p => dtlIdList.Contains(p.Id)).ForEach(p =>
            {
                WavePlanDetail detail = details.FirstOrDefault(q => q.Id == p.Id);
                if (detail != null)
                {
                    p.WaveState = detail.WaveState;
                }
            });

            //【完成】
            if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Finish))
            {
                // The rules below are tried in order, and the first match returns. Because All()
                // is true for an empty detail list, a plan with no details becomes Finish.
                wavePlan.WaveState = WaveState.Finish;
                return;
            }

            //【播种】
            if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Sowed))
            {
                wavePlan.WaveState = WaveState.Sowed;
                return;
            }

            //【部分播种】
            if (wavePlan.WavePlanDetailList.Any(p => p.WaveState == WaveState.Sowed))
            {
                // A single Sowed detail is enough for PartSowing when the details are not all
                // Sowed. For example, [Sowed, Picked] gives PartSowing.
                wavePlan.WaveState = WaveState.PartSowing;
                return;
            }

            //【已拣货】
            if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Picked))
            {
                wavePlan.WaveState = WaveState.Picked;
                return;
            }
            else if (wavePlan.WavePlanDetailList.Any(p => p.WaveState == WaveState.PartSowing))
            {
                wavePlan.WaveState = WaveState.PartSowing;
                return;
            }
            else if (wavePlan.WavePlanDetailList.Any(p => p.WaveState == WaveState.Picked))
            {
                // Reached only when nothing is sowed or part-sown. For example, [Picked, Allot]
                // gives PartPicking.
                wavePlan.WaveState = WaveState.PartPicking;
                return;
            }

            //【分配】
            if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Allot))
            {
                wavePlan.WaveState = WaveState.Allot;
                return;
            }
            else if (wavePlan.WavePlanDetailList.Any(p => p.WaveState == WaveState.PartPicking))
            {
                wavePlan.WaveState = WaveState.PartPicking;
                return;
            }

            //【创建】
            if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Created))
            {
                // Mixes that match none of these rules, such as [Allot, Created], leave the plan's
                // WaveState unchanged.
                wavePlan.WaveState = WaveState.Created;
                return;
            }
            else if (wavePlan.WavePlanDetailList.All(p => p.WaveState == WaveState.Close))
            {
                wavePlan.WaveState = WaveState.Close;
                return;
            }
        }


        /// <summary>
        /// 运行波次：生成波次计划分配数据-》生成波次明细-》生成波次计划
        /// </summary>
        /// <param name="wavePlan"></param>
        public virtual void WavePlanRun(WavePlan wavePlan)
        {
            // Validation and the type-specific run share one transaction. Complete is reached only
            // when nothing has thrown.
            using (var t = DbAccesserFactory.TransactionScope("WMS"))
            {
                //运行前校验
                RunValidation(wavePlan);

                // ShippingWave, and any order type not listed here, does no work, yet the
                // transaction is still completed.
                if (wavePlan.OrderType == OrderType.WavePick)
                {
                    WavePickRun(wavePlan);
                }
                else if (wavePlan.OrderType == OrderType.WaveAssign)
                {
                    WaveAssignRun(wavePlan);
                }
                else if (wavePlan.OrderType == OrderType.ShippingWave)
                {
                }
                t.Complete();
            }
        }

        /// <summary>
        /// 运行前校验
        /// </summary>
        /// <param name="wavePlan"></param>
        private void RunValidation(WavePlan wavePlan)
        {
            // The first three checks add their messages to errorMsg rather than throwing
            // immediately, so the user sees every problem in one ValidationException.
            string errorMsg = string.Empty;
            if (!wavePlan.WaveShippingOrderList.Any()
                || !wavePlan.WaveShippingOrderDetailList.Any())
            {
                errorMsg += "波次计划:[{0}]未选择发运单或发运单明细".L10nFormat(wavePlan.Code);
            }

            // When the plan has no shipping orders, this check passes and only the emptiness
            // message above is reported.
            if (wavePlan.WaveShippingOrderList.Any(t => t.ShippingOrder.ShippingWareHouseId !=
                                                        wavePlan.WarehouseId))
            {
                errorMsg += "波次计划:[{0}]的仓库:[{1}]与计划单下所有发运单的仓库不一致"
                    .L10nFormat(wavePlan.Code, wavePlan.Warehouse.Code);
            }

            // Every selected shipping-order detail must still be in Audited state. Each one that
            // is not adds its own line to the message.
            wavePlan.WaveShippingOrderDetailList.ForEach(p =>
            {
                if (p.State != ShippingOrderState.Audited)
                {
                    errorMsg += "【{0}】发运单的明细行【{1}】的状态已变更，不能运行波次！\r\n".L10nFormat(p.ShippingOrderNo, p.LineNo);
                }
            });

            if (!string.IsNullOrEmpty(errorMsg))
                throw new ValidationException(errorMsg);

            //检查波次分配手工分配的数量大于波次明细中的计划分配数量
            if (wavePlan.OrderType == OrderType.WavePick)
            {
                // For wave picks, manual assignments are summed per wave detail. Unlike the
                // earlier checks, this one throws at the first failure.
                var detail = wavePlan.WavePlanDetailList;
                wavePlan.WavePlanAssignList
                    .GroupBy(p => p.WavePlanDetailId)
                    .ForEach(p =>
                    {
                        var assignQty = p.Sum(e => e.AssignQty);//按货品分配
                        var planAssign = detail.FirstOrDefault(e => e.Id == p.Key);
                        if (planAssign == null)
                        {
                            throw new ValidationException("波次明细不存在【Id={0}】".L10nFormat(p.Key));
                        }

                        // For example, a detail with Qty 10 and two assignments of 6 and 5 sums to
                        // 11 and is rejected, while 6 and 4 passes.
                        if (assignQty > planAssign.Qty)
                        {
                            throw new ValidationException("波次明细【行号{0}】手工分配的数量过大！".L10nFormat(planAssign.LineNo));
                        }
                    });

            }


        }

        /// <summary>
        /// 波次分拣
        /// </summary>
        /// <param name="wavePlan"></param>
        /// <returns></returns>
        private void WavePickRun(WavePlan wavePlan)
        {
            // All three steps act on the same wavePlan, in this order, inside the transaction that
            // WavePlanRun opened.
            AssignWavePlan(wavePlan);
            ConfirmAssignWavePlanByWavePick(wavePlan);
            AssignSowStation(wavePlan);//播种工作站自动分配（播种计划生成）
        }

        /// <summary>
        /// 波次分配
        /// </summary>
        /// <param name="wavePlan"></param>
        private void WaveAssignRun(WavePlan wavePlan)
        {
            // The plan's wave-detail rows are mapped to their underlying shipping-order detail
            // ids, which the ShippingOrderController calls below work on.
            List<double> shippingOrderDetailIdList = wavePlan.WaveShippingOrderDetailList.Select(p => p.ShippingOrderDetailId).ToList();

            // Assignment is done first and confirmation second, both on the same list of ids.
            AppRuntime.Service.Resolve<ShippingOrderController>()
                .AssignShippingOrderDetail(shippingOrderDetailIdList);

            AppRuntime.Service.Resolve<ShippingOrderController>()
                .ConfirmAssignShippingOrderDetail(shippingOrderDetailIdList);
            // After confirmation, every detail is marked Finish. The roll-up on the next line
            // therefore sets the plan to Finish as well.
            wavePlan.WavePlanDetailList.ForEach(p => p.WaveState = WaveState.Finish);
            UpdateWavePlanDataState(wavePlan, wavePlan.WavePlanDetailList.ToList());
            // The plan and its changed detail states are saved within the surrounding transaction.
            RepositoryFactory.Save(wavePlan);
        }
    }
}
