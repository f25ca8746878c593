/*
 * Wave plan queries and operations for shipping: delivering a finished wave's shipping orders,
 * working out a wave detail's sow state from its unsown quantity, looking up wave plans and wave
 * shipping order rows by code, warehouse, station or order, building assignment and serial number
 * view models, and creating wave plans from a rule or by hand. CreateWavePlan saves the plan, then
 * links orders and details through a detail-to-order dictionary that both generator calls share,
 * inside one transaction scope. Running and release come after that scope when the plan is
 * auto-allotted. ManualWavePlan can drop orders already in an open wave by calling
 * GetWaveShippingOrderList before applying the remaining filters. DeliverWavePlanData reads this
 * wave's detail rows through GetWaveShippingOrderDetailList before delivering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory.Transactions;
using System.Data.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>  
    /// 
    /// 类型名 : 波次计划Service<br/> 
    ///  说明：封装系统对数据层的增删改查等方法<br/> 
    /// </summary>
    public partial class WavePlanController
    {

        /// <summary>
        /// 根据波次计划ID获取该波次计划下的所有未完成的发运单进行整单发货
        /// </summary>
        /// <param name="wavePlanId"></param>
        public virtual void DeliverWavePlanData(double wavePlanId)
        {
            // Resolved before validation because both delivery paths below, whole-order and
            // per-line, go through this controller.
            ShippingOrderController soController = AppRuntime.Service.Resolve <ShippingOrderController>();
            WavePlan wavePlan = RF.GetById<WavePlan>(wavePlanId);
            // A missing plan and a plan not in Finish state both stop delivery before any detail
            // is read.
            if (wavePlan == null) throw new ValidationException("波次计划不存在!".L10N());
            if (wavePlan.WaveState != WaveState.Finish) throw new ValidationException("波次计划:{0}不是完工状态,不能进行波次发货!".L10nFormat(wavePlan.Code));

            //取得当前波次计划下非拣货完成的发运单明细集
            EntityList<WaveShippingOrderDetail> waveShippingOrderDetailList = GetWaveShippingOrderDetailList(wavePlanId, null);
            // Several wave detail rows can point at the same shipping order detail, so ids are
            // made distinct and each detail is loaded once.
            List<double> detailIds = waveShippingOrderDetailList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
            EntityList<ShippingOrderDetail> shippingOrderDetailList = AppRuntime.Service.Resolve <ShippingOrderService>().GetShippingOrderDetailList(detailIds);
            // All or nothing: a single detail not in Picking aborts the whole delivery before
            // either delivery call runs.
            if (shippingOrderDetailList.Any(p => p.OrderState != ShippingOrderState.Picking))
            {
                string lineNos = string.Join(",", shippingOrderDetailList.Where(p => p.OrderState != ShippingOrderState.Picking).Select(p => p.LineNo).ToList());
                throw new ValidationException("波次计划所选发运单明细行:{0}状态不是拣货状态,不能进行波次发货!".L10nFormat(lineNos));
            }
            //非局部发运的单子按单发货--两个分开
            //1.找到这些明细对应的已完成拣货的发运单所有行出货（非局部装车）--屏蔽可以发货的发运单 
            List<double> wholeDeliverOrderIds = shippingOrderDetailList.Where(p => p.ShippingOrder.IsPartShipping == false).Select(p => p.ShippingOrderId).Distinct().ToList();
            //将所有发运单的所有发运单明细发货
            soController.DeliverShippingOrder(wholeDeliverOrderIds);

            //2.局部装车按行发货
            //手持发货无需考虑是否局部发运，行数据中用户输入的是什么就发什么
            List<double> PartShippingOrderDetailIds = shippingOrderDetailList.Where(p => p.ShippingOrder.IsPartShipping == true).Select(p => p.Id).ToList();
            // Every loaded detail lands in exactly one of the two lists, because the split is on
            // the order's IsPartShipping flag, true or false. The whole-order path passes order
            // ids, while this path passes only the detail ids that belong to this wave.
            soController.DeliverShippingOrderDetail(PartShippingOrderDetailIds, null,false);
        }

        /// <summary>
        /// 通过未播种数量计算波次发运单明细的播种状态
        /// </summary>
        /// <param name="detail"></param>
        public virtual SowState UpdateWaveShippingOrderDetailSowState(WaveShippingOrderDetail detail)
        {
            // The branches below cover every value. UnSowQty at or below zero gives Sowed, and any
            // positive UnSowQty other than ExpectQty gives PartSowing. A positive UnSowQty equal
            // to ExpectQty stays UnSowing. For ExpectQty 10: UnSowQty 0 gives Sowed, 4 gives
            // PartSowing, 10 gives UnSowing.
            SowState uptState = SowState.UnSowing;
            if (detail.UnSowQty <= 0)
            {
                uptState = SowState.Sowed;
                return uptState;
            }
            if (detail.UnSowQty > 0 && detail.UnSowQty != detail.ExpectQty)
            {
                uptState = SowState.PartSowing;
                return uptState;
            }

            if (detail.UnSowQty > 0 && detail.UnSowQty == detail.ExpectQty)
            {
                uptState = SowState.UnSowing;
                return uptState;
            }
            return uptState;
        }


        /// <summary>
        /// 通过波次计划code获取波次计划
        /// </summary>
        /// <param name="waveCode"></param>
        /// <returns></returns>
        public virtual WavePlan GetWavePlanByCode(string waveCode)
        {
            // Matches on code alone, across all warehouses and order types, and returns null when
            // no plan has that code.
            WavePlan waveplan = this.Query<WavePlan>().Where(p => p.Code == waveCode).FirstOrDefault();
            return waveplan;
        }

        /// <summary>
        /// 波次格口对象的查询
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="sowStationType">格口动态/固定</param>
        /// <returns></returns>

        public virtual EntityList<WavePlan> GetWavePlanForSowStation(PagingInfo pagingInfo, double warehouseId, SowStationType sowStationType)
        {
            //获取未绑定格口且处于分配/拣货状态的发运单波次对象用来格口使用

            var query = this.Query<WavePlan>().Where(p => p.OrderType == OrderType.ShippingOrder && p.SowStationId == null && 
                p.WarehouseId == warehouseId &&
                (p.WaveState == WaveState.Allot || p.WaveState == WaveState.PartPicking || p.WaveState == WaveState.Picked ));

            // Only the FIX station type narrows the result to StationWaveSow plans. Every other
            // type keeps all sow types from the base filter: shipping-order waves in this
            // warehouse, with no station bound, in Allot, PartPicking or Picked state.
            if (sowStationType == SowStationType.FIX)
            {
                query = query.Where(p => p.SowType == SowType.StationWaveSow);
            }
            // Paged by the caller's pagingInfo, with view properties eager-loaded for display.
            return query.ToList(pagingInfo,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// PDA针对仓库,波次计划code 查询波次对象
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="waveCode">波次计划</param>
        /// <returns></returns>
        public virtual WavePlan GetWavePlanFilterPick(double warehouseId, string waveCode)
        {
            // Unlike the code-only lookups, this also requires the given warehouse and the
            // ShippingOrder order type, so a code from another warehouse yields null.
            return this.Query<WavePlan>().Where(p => p.WarehouseId == warehouseId && p.Code == waveCode && p.OrderType == OrderType.ShippingOrder).FirstOrDefault();
        }

        /// <summary>
        /// 根据波次计划单号查询波次对象
        /// </summary>
        /// <param name="waveCode"></param>
        /// <returns></returns>
        public virtual WavePlan GetWavePlanByWaveCode(string waveCode)
        {
            // Same filter as GetWavePlanByCode: code only, null when nothing matches.
            return this.Query<WavePlan>().Where(p => p.Code == waveCode).FirstOrDefault();
        }

        /// <summary>
        /// 根据波次计划id获取发运单数量
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <returns></returns>
        public virtual int GetWaveShippingOrdersCount(double wavePlanId)
        {
            // Counts WaveShippingOrder rows for the plan as stored; it does not de-duplicate by
            // shipping order id.
            return this.Query<WaveShippingOrder>().Where(p => p.WavePlanId == wavePlanId).Count();
        }
        #region 根据规则运行生成/自动生成波次计划

        /// <summary>
        ///  根据波次规则生成波次计划
        /// </summary>
        /// <param name="soIdList">发运单id</param>
        /// <param name="waveRuleId">波次规则id</param>
        /// <param name="waveRuleDtlId">波次规则明细ID</param>
        public virtual void CreateWavePlan(List<double> soIdList, double waveRuleId, double waveRuleDtlId, string ShipperCode)
        {
            // Declared outside the transaction scope so its Id and IsAutoAllot can still be read
            // after the scope has been completed.
            WavePlan wavePlan = new WavePlan();

            // Every step from loading the rule to writing the details runs inside this one scope,
            // and only reaching ts.Complete() marks it for commit.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                WaveRule rule = RF.GetById<WaveRule>(waveRuleId);
                WaveRuleDetail ruleDtl = RF.GetById<WaveRuleDetail>(waveRuleDtlId);
                WaveRuleRunSetting setting = AppRuntime.Service.Resolve<WaveRuleController>().GetWaveRuleRunSettingData(waveRuleId);

                // The Id is generated before saving so the order and detail generators below can
                // reference this plan.
                wavePlan.GenerateId();
                wavePlan.Code = GetWavePlanCode();
                wavePlan.WaveState = WaveState.Created;
                wavePlan.WarehouseId = ruleDtl.WarehouseId;
                wavePlan.IsRelease = false;
                wavePlan.OrderType = rule.OrderType;
                // Takes the first transaction configured for the plan's order type. When there is
                // none, TransactionId is simply left unset.
                var trans = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(wavePlan.OrderType).FirstOrDefault();
                if (trans != null)
                    wavePlan.TransactionId = trans.Id;

                // Sow, assignment and turnover settings come from the rule's run setting.
                // IsAutoAllot is taken from setting.IsSow and later decides whether the plan is
                // run and released.
                wavePlan.SowType = setting.SowType;
                wavePlan.SowFineness = setting.SowFineness;
                wavePlan.AssignRuleId = setting.AssignRuleId;
                wavePlan.TurnOverRuleId = setting.TurnOverRuleId;
                wavePlan.IsAutoAllot = setting.IsSow;
                // Only an empty string is replaced: "" becomes "*", while "ABC" and null pass
                // through unchanged.
                wavePlan.ShipperCode = ShipperCode == "" ? "*" : ShipperCode;
                wavePlan.WaveSource = WaveSource.ManualWaveRule;
                wavePlan.WaveRuleCode = rule.Code;
                // Saved before the linking calls so the plan row exists when the wave shipping
                // order and detail rows refer to it.
                RepositoryFactory.Save(wavePlan);

                //key:发运单明细ID  value:发运单ID
                Dictionary<double, double> detailIdsAndsoIds = new Dictionary<double, double>();
                // Fills the dictionary as a side effect. It must run before
                // GenerateShippingDetail, which receives the same dictionary.
                GenetateShippingOrder(wavePlan, soIdList, detailIdsAndsoIds);

                //获取发运单明细对象
                List<double> detailIds = new List<double>();
                // Collects every detail id of every selected order, not just some lines, and then
                // reloads those details with view properties for the detail generator.
                var sos = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIdList);
                sos.ForEach(p => detailIds.AddRange(p.ShippingOrderDetailList.Select(q => q.Id).ToList()));
                var orderDetails = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(detailIds,
                    new EagerLoadOptions().LoadWithViewProperty());
                GenerateShippingDetail(wavePlan, orderDetails, detailIdsAndsoIds);

                // Commits plan, orders and details together; an exception before this line leaves
                // the scope uncompleted.
                ts.Complete();
            }

            // Runs outside the transaction scope, so running and releasing work on the already
            // committed plan and are not part of its commit.
            if (wavePlan.IsAutoAllot)
            {
                //执行波次并下发分配 自动找到电子标签格口并确认格口
                this.WavePlanRun(wavePlan);
                //执行下发
                this.ReleaseWavePlan(new List<double>() { wavePlan.Id });
            }

        }

        #endregion


        /// <summary>
        /// 通过发运单ids获取波次发运单对象
        /// </summary>
        /// <param name="orderIds"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrder> GetWaveShippingOrderList(List<double> orderIds)
        {
            //检查该发运单是否存在未关闭的波次计划中
            return orderIds.Distinct().SplitContains(soIds =>
            {
                // Only waves that are neither Close nor Finish count. The ids are made distinct
                // first and passed to SplitContains, whose callback queries by the soIds it
                // receives.
                var sQuery = this.Query<WaveShippingOrder>().Join<WavePlan>((a, b) => a.WavePlanId == b.Id && b.WaveState != WaveState.Close && b.WaveState != WaveState.Finish);
                sQuery.Where(p => soIds.Contains(p.ShippingOrderId));
                return sQuery.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 分页获取发运单行
        /// </summary>
        /// <param name="shippingOrderId">发运单id</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页数</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDtls(double shippingOrderId, int pageNumber, int pageSize)
        {
            // Page number and size from the caller are wrapped into a PagingInfo for this query.
            var query = this.Query<WaveShippingOrderDetail>().Where(p => p.ShippingOrderId == shippingOrderId);
            PagingInfo pagingInfo = new PagingInfo();
            pagingInfo.PageNumber = pageNumber;
            pagingInfo.PageSize = pageSize;
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 通过波次ID查询波次发运单明细数据
        /// </summary>
        /// <param name="wavePlanId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetailList(double wavePlanId, PagingInfo pagingInfo)
        {
            // Called with null paging by DeliverWavePlanData to read the wave's rows, and with
            // real paging by other callers.
            return this.Query<WaveShippingOrderDetail>().Where(p => p.WavePlanId == wavePlanId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据格口编码和发运单对象获取波次发运单对象
        /// </summary>
        /// <param name="stationCode">格口编码</param>
        /// <param name="shipOrderId">发运单Id</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetailList(string stationCode, double shipOrderId)
        {
            // The first join ties each detail to its wave; the second matches that wave's code to
            // a sow station with the given station code. Only rows of the order in a wave bound to
            // that station are returned.
            return this.Query<WaveShippingOrderDetail>().
                Join<WavePlan>((x, y) => y.Id == x.WavePlanId).
                Join<WavePlan, SowStation>((x, y) => x.Code == y.WavePlanCode && y.Code == stationCode)
                .Where(p => p.ShippingOrderId == shipOrderId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过波次计划ID和发运单发运单ids查询波次发运单对象
        /// </summary>
        /// <param name="wavePlanCode"></param>
        /// <param name="shipOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveShippingOrderDetailList(string wavePlanCode, List<double> shipOrderIds)
        {
            // Restricts rows to the wave whose code matches and to the given shipping orders; view
            // properties are loaded for display.
            return this.Query<WaveShippingOrderDetail>()
                .Join<WavePlan>((x, y) => y.Id == x.WavePlanId && y.Code == wavePlanCode)
                .Where(p => shipOrderIds.Contains(p.ShippingOrderId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 侧装通过发运单编号和始发发运发运单明细获取波次发运单列表数据
        /// </summary>
        /// <param name="wavePlanId">波次计划</param>
        /// <param name="itemId">物料</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderDetail> GetWaveSideSow(double wavePlanId, double itemId, string itemExtProp = "")
        {

            // Keeps rows for the item that still need sowing: SowQty 0, or above 0 but below the
            // order line's ExpectQty. With ExpectQty 5, SowQty 0 and 3 qualify and SowQty 5 does
            // not.
            var query = this.Query<WaveShippingOrderDetail>().Where(p => p.WavePlanId == wavePlanId).Join<ShippingOrderDetail>((p, d) => p.ShippingOrderDetailId == d.Id && d.ItemId == itemId && (p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < d.ExpectQty))).Join<ShippingOrder>((p, s) => p.ShippingOrderId == s.Id);

            // The extended property filter applies only when a non-empty value is passed; the
            // default "" skips it.
            if (itemExtProp.IsNotEmpty())
            {
                query.Where<ShippingOrderDetail>((p, d) => d.ItemExtProp == itemExtProp);
            }

            // Sorted by sown quantity, then shipping order No, then line number, with view
            // properties loaded.
            return query.OrderBy(p => p.SowQty).OrderBy<ShippingOrder>((p, s) => s.No).OrderBy(p => p.LineNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());


        }
        /// <summary>
        /// 根据发运单Id和发运单明细Id获取指派发运单对象
        /// </summary>
        /// <param name="soId">发运单Id</param>
        /// <param name="soDtlId">发运单明细Id</param>
        /// <param name="pagingInfo">分页条件</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderAssignViewModel> GetWaveShippingOrderAssignViewModels(double soId, double soDtlId, PagingInfo pagingInfo)
        {
            EntityList<WaveShippingOrderAssignViewModel> rst = new EntityList<WaveShippingOrderAssignViewModel>();

            // Paging is applied to the assignment query, and each returned row is then copied
            // field by field into a view model.
            var assignlist = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignList(soId, soDtlId, pagingInfo);
            assignlist.ForEach(p =>
            {
                WaveShippingOrderAssignViewModel model = new WaveShippingOrderAssignViewModel();
                model.ShippingOrderNo = p.ShippingOrderNo;
                model.LineNo = p.ShippingOrderDetailLineNo;
                model.AssignId = p.AssignId;
                model.ItemCode = p.ItemCode;
                model.ItemName = p.ItemName;
                model.ItemSpecificationModel = p.ItemSpecificationModel;
                model.ItemExtPropName = p.ShippingOrderDetail.ItemExtPropName;
                model.ItemUnitName = p.ItemUnitName;
                model.AssignQty = p.AssignQty;
                model.PickingStorageLocationId = p.PickingStorageLocationId;
                model.PickingLpn = p.PickingLpn;
                model.PickingLotId = p.PickingLotId;
                model.PickingLotLpnOnhandState = p.PickingLotLpnOnhandState;
                model.TargetStorageLocationId = p.TargetStorageLocationId;
                model.TargetLpn = p.TargetLpn;
                model.PickingQty = p.PickingQty;
                model.IsManual = p.IsManual;
                model.IsConfirm = p.IsConfirm;
                model.AssignerId = p.AssignerId;
                model.AssignDate = p.AssignDate;
                model.IsPicking = p.IsPicking;
                model.PickerId = p.PickerId;
                model.PickingDate = p.PickingDate;
                model.PickingLotCode = p.PickingLotCode;
                model.PickLocationCode = p.PickLocCode;
                model.TargetLocCode = p.TargetLocCode;
                model.PickerName = p.PickerName;
                model.AssignerName = p.AssignerName;

                rst.Add(model);
            });
            // The total count is set from the number of mapped rows.
            rst.SetTotalCount(rst.Count());
            return rst;
        }
        /// <summary>
        /// 根据波次发运单SnViewModel
        /// </summary>
        /// <param name="soDtlId">发运单明细Id</param>
        /// <param name="pagingInfo">分页条件</param>
        /// <returns></returns>
        public virtual EntityList<WaveShippingOrderSnViewModel> GetWaveShippingOrderSnViewModels(double soDtlId, PagingInfo pagingInfo)
        {
            EntityList<WaveShippingOrderSnViewModel> rst = new EntityList<WaveShippingOrderSnViewModel>();

            // The single detail id is wrapped in a list because the serial number lookup takes a
            // list of detail ids.
            var snlist = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(new List<double>() { soDtlId }, pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            snlist.ForEach(p =>
            {
                WaveShippingOrderSnViewModel model = new WaveShippingOrderSnViewModel();
                model.ShippingOrderNo = p.ShippingOrderNo;
                model.LineNo = p.ShippingOrderDetailLineNo;
                model.ItemCode = p.ItemCode;
                model.Sn = p.SN;
                model.Qty = p.Qty;
                model.AssignId = p.AssignId;

                rst.Add(model);
            });

            rst.SetTotalCount(rst.Count());
            return rst;
        }

        /// <summary>
        /// 手工创建波次
        /// </summary>
        /// <param name="handWavePlan">手工波次类</param>
        public virtual void ManualWavePlan(HandWavePlan handWavePlan)
        {
            ShippingOrderService sos = AppRuntime.Service.Resolve<ShippingOrderService>();
            //发运单类为空
            List<ShippingOrder> ents = null;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                //获取仓库下的所有可用发运单
                List<ShippingOrder> orders = sos.GetShippingOrderByWarehouses(handWavePlan.WarehouseId).ToList();
                //判断是否排除已有波次计划数据（即已经存在未关闭波次计划的单子不提取）
                if (handWavePlan.IsHasWave)
                {
                    // When IsHasWave is set, orders already in an open wave are removed. For
                    // example, orders 1, 2 and 3 with order 2 in an unclosed wave leave 1 and 3.
                    List<double> shipids = orders.Select(s => s.Id).ToList();
                    //根据发运单获取波次发运单对象
                    EntityList<WaveShippingOrder> waveOrders = GetWaveShippingOrderList(shipids);
                    if (waveOrders.Count > 0)
                    {
                        List<double> tempIdList = waveOrders.Select(p => p.ShippingOrderId).ToList();
                        orders = orders.Where(p => !tempIdList.Contains(p.Id)).ToList();
                    }
                }
                //根据波次计划剩余筛选条件获取发运单

                ents = SelectShippingOrderDatas(orders, handWavePlan);



                // An empty selection throws inside the scope before Complete, so nothing from this
                // call is committed.
                if (ents.Count > 0)
                {
                    //获取达到发货上届明细
                    GetWaveLimitDatas(ents, handWavePlan);
                }
                else
                {
                    throw new ValidationException("筛选没找到发运单，生成波次计划失败".L10N());
                }

                // Reached only when at least one order matched and GetWaveLimitDatas returned
                // without throwing.
                ts.Complete();
            }

        }
    }

}
