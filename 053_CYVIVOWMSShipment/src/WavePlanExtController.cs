/*
 * Reads and changes the sowing data of shipping wave plans: sow pools, sow details and sow serial
 * numbers. Read methods build filtered queries, mostly with view properties eagerly loaded, and
 * split long id lists into batches of 1000. Write methods each run inside one "WMS" transaction
 * scope: they reload the affected rows, validate their states, then push quantity and state
 * changes up through sow pools, wave shipping order details, wave plan details and wave plans.
 * Finishing a wave turns its sow details and serial numbers into shipping order assignments and
 * serial rows, moves the orders to picking and releases the sow stations.
 */
namespace CYVIVO.WMS.Shipment
{
    using Inventory.Commom;
    using Inventory.Onhands;
    using Inventory.Piles;
    using Inventory.Task;
    using Inventory.TransactionProcessing;
    using System;
    using System.Linq;
    using CYVIVO.Services;
    using System.Collections.Generic;
    using CYVIVO.Domain;
    using OrderType = CYVIVO.Core.Enums.OrderType;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using System.Data;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Common;
    using CYVIVO.Domain.Validation;
    /// <summary>
    /// Domain controller for sowing work on wave plans; it resolves WavePlanController,
    /// SowStationController, ShippingOrderService and other services from AppRuntime.Service for
    /// each call instead of holding them in fields.
    /// </summary>
    public class WavePlanExtController : DomainController
    {
        /// <summary>
        /// Lists shipping-type wave plans whose state is past Created, narrowed by each criteria
        /// field that is set. Empty strings and null ids add no filter. Station, order number and
        /// item filters add joins; order number and item code match by substring, station code
        /// matches exactly. Distinct keeps one row per plan when the joined rows repeat it, and the
        /// result is sorted and paged by the criteria.
        /// </summary>
        public virtual EntityList<WavePlanExt> GetWavePlanExtData(WavePlanExtCriteria criteria)
        {
            var query = Query<WavePlanExt>().Where((p => p.OrderType == OrderType.Shipping && p.WaveState != WaveState.Created));
            if (!string.IsNullOrEmpty(criteria.WavePlanCode)) query.Where(p => p.Code.Contains(criteria.WavePlanCode));
            if (criteria.WarehouseId.HasValue) query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (!String.IsNullOrEmpty(criteria.SowStationCode)) query.Join<SowStation>((x, y) => x.SowStationId == y.Id).Where<SowStation>((x, y) => y.Code == criteria.SowStationCode);
            // The order number condition sits inside the join to ShippingOrder, so a plan is kept
            // only if at least one of its shipping orders has a number containing the text.
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo)) query.Join<WaveShippingOrder>((x, w) => x.Id == w.WavePlanId).Join<WaveShippingOrder, ShippingOrder>((w, s) => w.ShippingOrderId == s.Id && s.No.Contains(criteria.ShippingOrderNo));
            // Goes from plan to wave order detail to shipping order detail to item; the item code
            // match is part of the last join condition.
            if (!string.IsNullOrEmpty(criteria.ItemCode)) query.Join<WaveShippingOrderDetail>((x, w) => x.Id == w.WavePlanId).Join<WaveShippingOrderDetail, ShippingOrderDetail>((w, s) => w.ShippingOrderDetailId == s.Id).Join<ShippingOrderDetail, Items.Item>((s, i) => s.ItemId == i.Id && i.Code.Contains(criteria.ItemCode));
            if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // View properties are loaded together with the rows, so each plan comes back with its
            // display fields filled.
            var loadOption = new EagerLoadOptions();
            loadOption.LoadWithViewProperty();
            query.OrderBy(criteria.OrderInfoList);
            // Distinct runs before paging, so each page counts plans and not joined rows.
            return query.Distinct().ToList(criteria.PagingInfo, loadOption);
        }

        #region 播种池
        /// <summary>
        /// 根据波次计划单号获取播种池数据列表
        /// </summary>
        /// <param name="waveCode">波次计划单号</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatas(string waveCode, PagingInfo pagingInfo)
        {
            // Loads view properties and pages the pools that belong to one wave code.
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return Query<SowPool>().Where(p => p.WavePlanCode == waveCode).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 根据波次计划单ID获取播种池数据列表
        /// </summary>
        /// <param name="waveId">波次计划单ID</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatas(double waveId, PagingInfo pagingInfo)
        {
            // Finds the plan by id through a join on wave code, then sorts the pools by LineNo so
            // pages come back in a stable order.
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            return Query<SowPool>().Join<WavePlan>((x, y) => x.WavePlanCode == y.Code).Where<WavePlan>((x, y) => y.Id == waveId).OrderBy(p => p.LineNo).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 根据波次计划单号获取播种池数据列表
        /// </summary>
        /// <param name="waveCode">波次计划单号</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatas(string waveCode)
        {
            // Returns every pool of the wave with no paging and no view properties.
            return Query<SowPool>().Where(p => p.WavePlanCode == waveCode).ToList();
        }
        /// <summary>
        /// 根据物料编码获取播种池数据
        /// </summary>
        /// <param name="itemCode">物料编码</param>
        /// <returns></returns>
        public virtual SowPool GetSowPoolDatasByItemCode(string itemCode)
        {
            // Returns the first pool for the item that is not fully sown. Pools pass when SowQty
            // is 0, or when it is above 0 and below AvailableSowQty: with AvailableSowQty 10,
            // SowQty 4 passes and SowQty 10 does not. No sort is given, so when several pools
            // match, which one comes back is up to the query.
            return Query<SowPool>().Join<Items.Item>((p, i) => p.ItemId == i.Id && i.Code == itemCode).Where(p => p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)).FirstOrDefault();
        }
        /// <summary>
        /// 根据批次号获取播种池数据
        /// </summary>
        /// <param name="lotCode">批次号</param>
        /// <returns></returns>
        public virtual SowPool GetSowPoolDatasByLotCode(string lotCode)
        {
            // Same "not fully sown" rule as the item lookup, matched on lot code; returns null
            // when nothing matches.
            return Query<SowPool>().Where(p => (p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)) && p.LotCode == lotCode).FirstOrDefault();
        }
        /// <summary>
        /// 根据储位编码获取播种池数据
        /// </summary>
        /// <param name="location">储位编码</param>
        /// <returns></returns>
        public virtual SowPool GetSowPoolDatasByLoction(string location)
        {
            // Same rule, matched on the storage location code through a join to StorageLocation.
            return Query<SowPool>().Join<CYVIVO.Warehouses.StorageLocation>((s, l) => s.StorageLocationId == l.Id && l.Code == location).Where(p => p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)).FirstOrDefault();
        }
        /// <summary>
        /// 根据LPN获取播种池数据
        /// </summary>
        /// <param name="lpn">LPN</param>
        /// <returns></returns>
        public virtual SowPool GetSowPoolDatasByLpn(string lpn)
        {
            // Same rule, matched on the pallet (LPN) value stored on the pool.
            return Query<SowPool>().Where(p => (p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)) && p.Lpn == lpn).FirstOrDefault();
        }
        /// <summary>
        /// 根据物料编码获取未播种的播种池数据
        /// </summary>
        /// <param name="itemCode">物料编码</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatasByItemCodeNotSowing(string itemCode)
        {
            // Returns every pool of the item that is not fully sown, not only the first, with view
            // properties loaded.
            return Query<SowPool>().Join<Items.Item>((p, i) => p.ItemId == i.Id && i.Code == itemCode).Where(p => p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)).ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 根据播种容器编码获取未播种的播种池数据
        /// </summary>
        /// <param name="containerCode">播种容器编码</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatasByContainerCodeNotSowing(string containerCode)
        {
            // Goes from pool to plan by wave code, then from plan to sow station by SowStationId,
            // and keeps pools whose station code equals the given code and which are not fully
            // sown.
            return Query<SowPool>().Join<WavePlan>((p, w) => p.WavePlanCode == w.Code).Join<WavePlan, SowStation>((w, s) => w.SowStationId == s.Id && s.Code == containerCode).Where(p => p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)).ToList();
        }

        /// <summary>
        /// 获取波次计划单播种池数据
        /// </summary>
        /// <param name="sowStation">播种站编码</param>
        /// <param name="waveCode">波次计划单编码</param>
        /// <param name="itemCode">物料编码</param>
        /// <param name="lotCode">批次号</param>
        /// <param name="location">储位</param>
        /// <param name="lpn">托盘</param>
        /// <returns></returns>
        public virtual EntityList<SowPool> GetSowPoolDatasForWaveSow(string sowStation, string waveCode, string itemCode, string lotCode, string location, string lpn, string itemExtProp, bool? isSowing = null)
        {
            // Starting filter for the sowing screen: only pools with quantity still to sow
            // (UnSowQty above 0) that are not flagged IsSowing.
            var query = Query<SowPool>().Where(p => p.UnSowQty > 0 && !p.IsSowing);
            if (sowStation.IsNotEmpty())
            {
                // Reaches the sow station through the pool's assignment, then that assignment's
                // wave plan, then the plan's station, and matches the station code.
                query.Join<WavePlanAssign>((p, a) => p.WavePlanAssignId == a.Id).Join<WavePlanAssign, WavePlan>((a, w) => a.WavePlanId == w.Id).Join<WavePlan, SowStation>((w, s) => w.SowStationId == s.Id && s.Code == sowStation); ;
            }
            if (!String.IsNullOrEmpty(itemCode))
            {
                // Empty or null arguments add no filter, so a call with every argument empty
                // returns all open pools.
                query.Join<Items.Item>((p, i) => p.ItemId == i.Id && i.Code == itemCode);
            }
            if (!String.IsNullOrEmpty(location))
            {
                query.Join<CYVIVO.Warehouses.StorageLocation>((p, l) => p.StorageLocationId == l.Id && l.Code == location);
            }

            if (!String.IsNullOrEmpty(itemExtProp))
            {
                query.Where((p) => p.ItemExtProp == itemExtProp);
            }
            if (!String.IsNullOrEmpty(waveCode)) query.Where(p => p.WavePlanCode == waveCode);
            if (!String.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!String.IsNullOrEmpty(lotCode)) query.Where(p => p.LotCode == lotCode);
            if (isSowing.HasValue) query.Where(p => p.IsSowing == isSowing.Value);
            // Adds the same "not fully sown" rule as the single-pool lookups on top of the
            // UnSowQty check.
            query.Where((p) => p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty));
            return query.ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<SowPool> GetSowPoolDataList(List<string> waveCodeList, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // The Contains on waveCodeList becomes an IN filter on wave code; a null pagingInfo,
            // as FinishedWavePlanData passes, asks for the whole list.
            return Query<SowPool>().Where(p => waveCodeList.Contains(p.WavePlanCode)).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// Loads pools by id in batches, because the id list is sent as query parameters and a long
        /// list makes the SQL too long.
        /// </summary>
        public virtual EntityList<SowPool> GetSowPoolList(List<double> idList)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            EntityList<SowPool> sowPools = new EntityList<SowPool>();
            //由于传参导致sql过长。所以添加分批处理查询
            for (int i = 0; i < Math.Ceiling((Double)(idList.Count / 1000.0)); i++)
            {
                // Batch i takes ids i*1000 up to i*1000+999 from the list; the query runs inside
                // the same loop pass through ToList.
                var ts = Query<SowPool>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                sowPools.AddRange(ts.ToList(loadOptions: loadOptions));
            }
            return sowPools; ;
        }
        /// <summary>
        /// Lets the caller add its own filters to the query through queryAction; with a null action
        /// every pool is returned. View properties are always loaded.
        /// </summary>
        public virtual EntityList<SowPool> GetSowPools(Action<IEntityQueryer<SowPool>> queryAction)
        {
            var queryer = Query<SowPool>();
            //加载视图表数据
            var loadOption = new EagerLoadOptions();
            queryAction?.Invoke(queryer);
            return queryer.ToList(loadOptions: loadOption.LoadWithViewProperty());

        }
        #endregion

        #region 更新熟悉状态
        /// <summary>
        /// 更改播种池状态
        /// </summary>
        /// <param name="sowPool">播种池</param>
        /// <returns></returns>
        public virtual SowState UpdateSowPoolState(SowPool sowPool)
        {
            // Works out the pool's sow state from UnSowQty against AvailableSowQty. With
            // AvailableSowQty 10, UnSowQty 0 gives Sowed, UnSowQty 3 gives PartSowing and UnSowQty
            // 10 gives UnSowing. A negative UnSowQty matches no branch and falls through to
            // UnSowing. The state is only returned and never written to the pool here.
            var state = SowState.UnSowing;
            if (sowPool.UnSowQty == decimal.Zero)
            {
                state = SowState.Sowed;
                return state;
            }
            // Any remaining quantity that differs from the available quantity counts as part-sown,
            // including a value above AvailableSowQty.
            if (sowPool.UnSowQty > decimal.Zero && sowPool.UnSowQty != sowPool.AvailableSowQty)
            {
                state = SowState.PartSowing;
                return state;
            }
            if (sowPool.UnSowQty > decimal.Zero && sowPool.UnSowQty == sowPool.AvailableSowQty)
            {
                state = SowState.UnSowing;
                return state;
            }
            return state;
        }
        #endregion

        #region 播种明细
        /// <summary>
        /// 根据波次计划单号获取获种明细数据列表
        /// </summary>
        /// <param name="waveCode">波次计划单号</param>
        /// <returns></returns>
        public virtual EntityList<SowDetail> GetSowDetailDatas(string waveCode, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Pages the sow details of one wave code, with view properties loaded.
            return Query<SowDetail>().Where(p => p.WavePlanCode == waveCode).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 根据波次计划单ID获取获种明细数据列表
        /// </summary>
        /// <param name="wavePlanId">波次计划单ID</param>
        /// <returns></returns>
        public virtual EntityList<SowDetail> GetSowDetailDatas(double wavePlanId, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Finds the plan by id through a join on wave code, sorts by LineNo and pages.
            return Query<SowDetail>().Join<WavePlan>((x, y) => x.WavePlanCode == y.Code).Where<WavePlan>((x, y) => y.Id == wavePlanId).OrderBy(p => p.LineNo).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 根据播种站编码和发运单ID获取获种明细数据列表
        /// </summary>
        /// <param name="stationCode">播种站编码</param>
        /// <param name="shipOrderId">发运单ID</param>
        /// <returns></returns>
        public virtual EntityList<SowDetail> GetSowDetailDatas(string stationCode, double shipOrderId)
        {
            // Finds the station by code and joins it to sow details on wave code, then keeps
            // details whose wave shipping order detail belongs to the given shipping order id.
            return Query<SowDetail>().Join<SowStation>((x, y) => x.WavePlanCode == y.WavePlanCode && y.Code == stationCode).Join<WaveShippingOrderDetail>((x, y) => x.WaveShippingOrderDetailId == y.Id && y.ShippingOrderId == shipOrderId).
            ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<SowDetail> GetSowDetailDataList(List<string> waveCodeList, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Loads the sow details of several wave codes; FinishedWavePlanData passes null paging
            // here to get them all.
            return Query<SowDetail>().Where(p => waveCodeList.Contains(p.WavePlanCode)).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// Loads sow details by id in batches of 1000, for the same reason and with the same batch
        /// maths as GetSowPoolList.
        /// </summary>
        public virtual EntityList<SowDetail> GetSowDetaillList(List<double> idList)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            EntityList<SowDetail> sowDetayil = new EntityList<SowDetail>();
            //由于传参导致sql过长。所以添加分批处理查询
            for (int i = 0; i < Math.Ceiling((Double)(idList.Count / 1000.0)); i++)
            {
                var ts = Query<SowDetail>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                sowDetayil.AddRange(ts.ToList(loadOptions: loadOptions));
            }
            return sowDetayil; ;
        }
        /// <summary>
        /// 根据发运明细获取获种明细
        /// </summary>
        /// <param name="detailId">发运明细ID</param>
        /// <returns></returns>
        public virtual SowDetail GetSowDetailByShippingDetail(double detailId)
        {
            // Returns the sow detail linked to one wave shipping order detail, or null; when
            // several exist, only the first one found is returned.
            return Query<SowDetail>().Where(p => p.WaveShippingOrderDetailId == detailId).FirstOrDefault();
        }
        #endregion

        #region 播种序列号

        /// <summary>
        /// 根据波次计划单号获取播种序列号数据列表
        /// </summary>
        /// <param name="waveCode">波次计划单号</param>
        /// <returns></returns>
        public virtual EntityList<SowSn> GetSowSnDatas(string waveCode, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Pages the sow serial numbers of one wave code, with view properties loaded.
            return Query<SowSn>().Where(p => p.WavePlanCode == waveCode).ToList(pagingInfo, loadOptions);
        }

        /// <summary>
        /// 根据波次计划单ID获取播种序列号数据列表
        /// </summary>
        /// <param name="wavePlanId">波次计划单ID</param>
        /// <returns></returns>
        public virtual EntityList<SowSn> GetSowSnDatas(double wavePlanId, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Finds the plan by id through a join on wave code and sorts the serial numbers by SN.
            return Query<SowSn>().Join<WavePlan>((x, y) => x.WavePlanCode == y.Code).Where<WavePlan>((x, y) => y.Id == wavePlanId).OrderBy(p => p.SN).ToList(pagingInfo, loadOptions);
        }
        /// <summary>
        /// 根据播种站编码和发运单号获取播种序列号数据列表
        /// </summary>
        /// <param name="stationCode">播种站编码</param>
        /// <param name="shippingOrderNo">发运单号</param>
        /// <returns></returns>
        public virtual EntityList<SowSn> GetSowSnDatas(string stationCode, string shippingOrderNo)
        {
            // Matches the station code and the station's current wave code, then keeps the serial
            // numbers recorded for the given shipping order number.
            return Query<SowSn>().Join<SowStation>((x, y) => x.WavePlanCode == y.WavePlanCode && y.Code == stationCode).Where(p => p.ShippingOrderNo == shippingOrderNo).

      ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<SowSn> GetSowSnDataList(List<string> waveCodeList)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Loads all serial numbers of the given wave codes with no paging;
            // FinishedWavePlanData converts these to shipping order serial rows.
            return Query<SowSn>().Where(p => waveCodeList.Contains(p.WavePlanCode)).ToList(loadOptions: loadOptions);
        }
        /// <summary>
        /// Loads sow serial numbers by id in batches of 1000, with the same batch maths as
        /// GetSowPoolList.
        /// </summary>
        public virtual EntityList<SowSn> GetSowSnList(List<double> idList)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            EntityList<SowSn> sowDetayil = new EntityList<SowSn>();
            //由于传参导致sql过长。所以添加分批处理查询
            for (int i = 0; i < Math.Ceiling((Double)(idList.Count / 1000.0)); i++)
            {
                var ts = Query<SowSn>().Where(p => idList.Skip(i * 1000).Take(1000).Contains(p.Id));
                sowDetayil.AddRange(ts.ToList(loadOptions: loadOptions));
            }
            return sowDetayil; ;
        }
        #endregion
        #region 播种池操作

        /// <summary>
        /// 完工波次计划
        /// </summary>
        /// <param name="idList">完工波拔计划ID列表</param>
        public virtual void FinishedWavePlanData(List<double> idList)
        {
            // Finishes the given wave plans in one transaction. Every plan must be in state Sowed,
            // or nothing is changed. The shipping orders involved come only from wave order
            // details whose SowQty reached ExpectQty. Those orders get assignments built from the
            // sow details and serial rows built from the sow serial numbers, and their details
            // move to Picking. The plans' stations are unbound, pallets are updated per shipping
            // order group, and label assignments are written back. The scope is completed only
            // after all these steps succeed.
            var WavePlanCtl = AppRuntime.Service.Resolve<WavePlanController>();
            var sowStationCtl = AppRuntime.Service.Resolve<SowStationController>();
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the selected plans inside the transaction before they are read
                // and checked below.
                DB.Update<WavePlan>().Where(p => idList.Contains(p.Id)).Execute();

                var wavePlans = WavePlanCtl.GetWavePlans(idList);
                // All plans must be Sowed; the message lists the codes of the plans that are not.
                if (!wavePlans.All(p => p.WaveState == WaveState.Sowed))
                {
                    throw new ValidationException("所选的波次计划:{0}不是已播种状态,不能进行完工操作!".L10nFormat(string.Join(",", wavePlans.Where(p => p.WaveState != WaveState.Sowed).Select(p => p.Code).ToList())));
                }
                List<double> waveShippingOrderDtlIdList = new List<double>();
                wavePlans.ForEach(p =>
                {
                    // Only wave order details that are fully sown (SowQty at least ExpectQty) are
                    // collected, so a shipping order with only short-sown lines is not loaded or
                    // moved to Picking. The plan's new Finish state is set here in memory and
                    // saved further down.
                    waveShippingOrderDtlIdList.AddRange(p.WaveShippingOrderDetailList.Where(q => q.SowQty >= q.ExpectQty).Select(q => q.Id).ToList());
                    p.WaveState = WaveState.Finish;
                });
                var wvaeShippingOrderDetails = WavePlanCtl.GetWaveShippingOrderDetailsByIds(waveShippingOrderDtlIdList);

                var wavePlanCodes = wavePlans.Select(p => p.Code).ToList();

                var wavePlanIds = wavePlans.Select(p => p.Id).ToList();

                var wavePlanDetails = WavePlanCtl.GetWavePlanDetailList(wavePlanIds);
                // Every detail of the plans is set to Finish and saved at once, whatever its own
                // sow quantity.
                wavePlanDetails.ForEach(p => p.WaveState = WaveState.Finish);
                RepositoryFactory.Save(wavePlanDetails);
                var shippingOrderIds = wvaeShippingOrderDetails.Select(p => p.ShippingOrderId).Distinct().ToList();
                var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIds);
                //播种明细
                var sowDetails = new EntityList<SowDetail>();
                // Cancelled sow details are left out, so they produce no assignment and add
                // nothing to the assigned quantities.
                sowDetails.AddRange(this.GetSowDetailDataList(wavePlanCodes, null).Where(p => p.State != SowDetailState.Cancel));
                // The returned list is not used: the method changes the given shipping orders in
                // place, and they are saved further down together with their new assignments.
                AddShippingOrderAssignForSowDetail(shippingOrders, sowDetails);
                //播种序列号
                var sowSns = GetSowSnDataList(wavePlanCodes);
                // Serial rows are built for every sow serial number of the waves whose order
                // number matches one of the loaded shipping orders; serial numbers of other orders
                // are skipped.
                var shippingOrderSns = AddShippingOrderSnForSowSn(shippingOrders, sowSns);
                RepositoryFactory.Save(shippingOrderSns);
                //返写序列号为已播种
                sowSns.ForEach(p => p.IsSow = true);
                RepositoryFactory.Save(sowSns);
                //发运单状态更新为:拣货中状态
                shippingOrders.ForEach(p =>
                {
                    p.ShippingOrderDetailList.ForEach(q =>
                    {
                        // Every detail of each loaded order is moved to Picking, and the service
                        // then works out the order-level state from them before the orders are
                        // saved.
                        q.OrderState = ShippingOrderState.Picking;
                    });
                });
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrders.ToList());
                RepositoryFactory.Save(shippingOrders);
                //解绑波次播种站
                var sowStationIds = wavePlans.Where(p => p.SowStationId.HasValue).Select(p => p.SowStationId.Value).Distinct().ToList();
                var sowstations = sowStationCtl.GetSowStationList(sowStationIds);
                sowstations.ForEach((p) =>
                {
                    sowStationCtl.UnBindWaveCode(p);
                });
                // Saves the Finish state that was set on the plans earlier in this method.
                RepositoryFactory.Save(wavePlans);

                //更新托盘信息
                var sowPools = GetSowPoolDataList(wavePlanCodes, null);
                // Groups the wave's pools by their SoNos value and updates the piles of each
                // group's distinct pallets under that key as shipping-order business.
                sowPools.GroupBy(p => p.SoNos).ForEach((a) =>
                {
                    var lpnList = a.Select(f => f.Lpn).Distinct().ToList();
                    AppRuntime.Service.Resolve<PileController>().UpdatePiles(lpnList, a.Key, BusinessType.ShippingOrder);
                });

                //返写标签分配表的最大已波次完工数量
                shippingOrderSns.GroupBy(p => p.ShippingOrder.No).ForEach(p =>
                {
                    AppRuntime.Service.Resolve<PackingLabelAssignController>().UpdateHigestLabelAssigns(p.Select((a) => a.SN).ToList(), p.Key, typeof(ShippingOrder).FullName);
                });
                scope.Complete();
            }
        }
        /// <summary>
        /// 生成发运单分配数据
        /// 注:传参之前先查询关联数据
        /// </summary>
        /// <param name="shippingOrders">发运单</param>
        /// <param name="sowDetails">播种明细</param>
        public virtual EntityList<ShippingOrder> AddShippingOrderAssignForSowDetail(EntityList<ShippingOrder> shippingOrders, EntityList<SowDetail> sowDetails)
        {
            // For each shipping order detail, drops its assignments that are not manual and adds
            // one picked, confirmed assignment per sow detail of that line. The caller must load
            // each sow detail's WaveShippingOrderDetail, SowPool and Item beforehand. A sow detail
            // with no matching lot/pallet stock throws a ValidationException.
            shippingOrders.ForEach(p =>
            {
                p.ShippingOrderDetailList.ForEach(q =>
                {
                    //增加：移除非手动分配的数据。及新增的播种部分的分配数据
                    var assignList = p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.IsManual == false).ToList();
                    assignList.ForEach(t => p.ShippingOrderAssignList.Remove(t));
                    //发运单关联的播种池子
                    sowDetails.Where(s => s.WaveShippingOrderDetail.ShippingOrderDetailId == q.Id).ForEach(s =>
                    {
                        var shippingOrderAssign = new ShippingOrderAssign();
                        shippingOrderAssign.ShippingOrderId = p.Id;
                        shippingOrderAssign.ShippingOrderDetailId = q.Id;
                        shippingOrderAssign.ItemId = s.ItemId;
                        shippingOrderAssign.ItemExtProp = s.ItemExtProp;
                        shippingOrderAssign.ItemExtPropName = s.ItemExtPropName;
                        shippingOrderAssign.IsManual = false;
                        shippingOrderAssign.IsPicking = true;
                        shippingOrderAssign.IsConfirm = true;
                        // The sown quantity is used as both the picked and the assigned quantity,
                        // and the assignment is marked picked and confirmed straight away.
                        shippingOrderAssign.PickingQty = s.SowQty;
                        shippingOrderAssign.AssignId = s.AssignId;
                        shippingOrderAssign.AssignDate = DateTime.Now;
                        if (s.FromLocationId.HasValue)
                            shippingOrderAssign.SourceStorageLocationId = s.FromLocationId.Value;
                        shippingOrderAssign.TargetStorageLocationId = s.ToLocationId;
                        shippingOrderAssign.TargetLpn = s.ToLpn;
                        shippingOrderAssign.AssignQty = s.SowQty;

                        // Stock lookup options: the pool's pallet and stock state plus the sow
                        // detail's item extension; storer and project are passed as "*".
                        var option = new InvOptionalParam()
                        {
                            Lpn = s.SowPool.Lpn,
                            StorerCode = "*",
                            ProjectNo = "*",
                            State = s.SowPool.OnhandState,
                            ItemExtProp = s.ItemExtProp,
                            ItemExtPropName = s.ItemExtPropName
                        };
                        // Looks up stock at the pool's location for the item and the pool's lot;
                        // its id, lot, location and pallet become the picking source of the
                        // assignment.
                        var lotLpnOnhand = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(s.SowPool.StorageLocationId, s.ItemId, s.SowPool.LotCode, option);
                        if (lotLpnOnhand == null)
                            throw new ValidationException($"找不到库存!".L10N());
                        shippingOrderAssign.LotLpnOnhandId = lotLpnOnhand.Id;
                        shippingOrderAssign.PickingLotLpnOnhandId = lotLpnOnhand.Id;
                        // LotId comes from the sow detail while PickingLotId comes from the stock
                        // row found, so the two can differ.
                        shippingOrderAssign.LotId = s.LotId;
                        shippingOrderAssign.PickingLotId = lotLpnOnhand.LotId;
                        shippingOrderAssign.PickingStorageLocationId = lotLpnOnhand.StorageLocationId;
                        shippingOrderAssign.PickingLpn = lotLpnOnhand.Lpn;
                        shippingOrderAssign.AssignerId = AppRuntime.IdentityId;
                        shippingOrderAssign.PickerId = AppRuntime.IdentityId;
                        shippingOrderAssign.PickingDate = DateTime.Now;
                        shippingOrderAssign.FEvtatroZczh1 = s.Item?.FEvtatroZczh1;
                        shippingOrderAssign.FEvtatroYxqx = s.Item?.FEvtatroYxqx;
                        p.ShippingOrderAssignList.Add(shippingOrderAssign);
                    });

                    // Line totals are the sum of SowQty over the line's sow details: sow details
                    // of 3 and 5 give AssignQty and PickingQty 8. Kept manual assignments are not
                    // added into these totals.
                    q.AssignQty = sowDetails.Where(s => s.WaveShippingOrderDetail.ShippingOrderDetailId == q.Id).Sum(s => s.SowQty);
                    q.PickingQty = sowDetails.Where(s => s.WaveShippingOrderDetail.ShippingOrderDetailId == q.Id).Sum(s => s.SowQty);
                });
            });
            return shippingOrders;
        }
        /// <summary>
        /// 生成发运单序列号
        /// 注:传参之前先查询关联数据
        /// </summary>
        /// <param name="shippingOrders">发运单</param>
        /// <param name="sowSns">播种序列号</param>
        public virtual EntityList<ShippingOrderSn> AddShippingOrderSnForSowSn(EntityList<ShippingOrder> shippingOrders, EntityList<SowSn> sowSns)
        {
            // Builds one shipping order serial row per sow serial number, matched to its order by
            // number and to its detail by order id and line number. The caller must pass the
            // matching sow serial numbers; this method only builds the list and does not save it.
            var shippingOrderSnList = new EntityList<ShippingOrderSn>();
            //获取发运单明细
            var soDtls = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailListBySoIds(shippingOrders.Select(a => a.Id).ToList());
            shippingOrders.ForEach(p =>
            {
                // Serial numbers whose ShippingOrderNo matches none of the given orders are never
                // visited.
                sowSns.Where(q => q.ShippingOrderNo == p.No).ForEach(q =>
                {
                    var shippingOrderSn = new ShippingOrderSn();
                    shippingOrderSn.LineNo = q.ShippingOrderDetailLineNo;
                    shippingOrderSn.SN = q.SN;
                    shippingOrderSn.ShippingOrderId = p.Id;
                    shippingOrderSn.SourceType = Inventory.Task.SourceType.EntryOrder;
                    shippingOrderSn.ItemId = q.ItemId;
                    shippingOrderSn.AssignId = q.AssignId;
                    // The detail is found by shipping order id plus LineNo; a missing line number
                    // throws a ValidationException naming the order number and the line.
                    var shippingOrderDetail = soDtls.FirstOrDefault(a => a.ShippingOrderId == p.Id && a.LineNo == q.ShippingOrderDetailLineNo);
                    if (shippingOrderDetail == null)
                        throw new ValidationException("发运单号;{0}下不存在发运单明细行号:{1}!".L10nFormat(p.No, q.ShippingOrderDetailLineNo));
                    shippingOrderSn.ShippingOrderDetailId = shippingOrderDetail.Id;
                    // The order reference is taken from the loaded detail, which is what
                    // FinishedWavePlanData later groups the serial rows by.
                    shippingOrderSn.ShippingOrder = shippingOrderDetail.ShippingOrder;
                    shippingOrderSn.Qty = q.Qty;
                    shippingOrderSnList.Add(shippingOrderSn);
                });
            });
            return shippingOrderSnList;
        }
        #endregion
        #region 针对播种明细行

        /// <summary>
        /// 根据播种池ID查明细列表
        /// </summary>
        /// <param name="sowPoolId">播种池ID</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<SowDetail> GetSowDetailDatasBySowPool(double sowPoolId, PagingInfo pagingInfo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();
            // Pages the sow details recorded against one sow pool, with view properties loaded.
            return Query<SowDetail>().Where(p => p.SowPoolId == sowPoolId).ToList(pagingInfo, loadOptions);
        }


        #endregion

        #region 针对播种池操作
        /// <summary>
        /// 更改播种池是否播种状态
        /// </summary>
        /// <param name="sowPoolIdList"></param>
        public virtual void ReleaseSowPoolData(List<double> sowPoolIdList)
        {
            // Clears the IsSowing flag of the given pools in one transaction. If any chosen pool
            // is already released, the call throws, listing those pools' line numbers, and nothing
            // is saved.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the chosen pools inside the transaction before they are
                // reloaded and checked.
                DB.Update<SowPool>().Where(p => sowPoolIdList.Contains(p.Id)).Execute();
                var sowPools = GetSowPoolList(sowPoolIdList);
                if (sowPools.Any(p => !p.IsSowing))
                {
                    throw new ValidationException("所选的播种池:{0}已释放,不能再次释放".L10nFormat(string.Join(",", sowPools.Where(p => !p.IsSowing).Select(p => p.LineNo))));
                }
                sowPools.ForEach(p => p.IsSowing = false);
                RepositoryFactory.Save(sowPools);
                scope.Complete();
            }
        }
        #endregion
        #region 针对播种明细行操作

        /// <summary>
        /// 取消播种
        /// </summary>
        /// <param name="sowDtlIdList"></param>
        public virtual void CancelSowDetailData(List<double> sowDtlIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the chosen details inside the transaction before they are
                // reloaded and checked.
                DB.Update<SowDetail>().Where(p => sowDtlIdList.Contains(p.Id)).Execute();
                var sowDetails = GetSowDetaillList(sowDtlIdList);
                if (sowDetails.Any(p => p.State == SowDetailState.Cancel))
                {
                    throw new ValidationException("所选的播种明细:{0}已取消,不能再次取消".L10nFormat(string.Join(",", sowDetails.Where(p => p.State == SowDetailState.Cancel).Select(p => p.LineNo))));
                }
                //物料Id列表
                var itemIdList = sowDetails.Select(p => p.ItemId).Distinct().ToList();
                //物料上的是否序列号管理
                var itemStockDatas = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>().GetItemStockData(itemIdList);
                var tmpItemIdList = itemStockDatas.Where(p => p.IsSerialNumber == true).Select(p => p.ItemId).Distinct().ToList();
                // A single serial-controlled item among the chosen details blocks the whole
                // cancel; the message lists the line numbers of the details carrying those items.
                if (itemStockDatas.Any(p => p.IsSerialNumber == true))
                {
                    throw new ValidationException("所选的播种明细:{0}的物料是序列号管理,不能进行取消播种!".L10nFormat(string.Join(",", sowDetails.Where(p => tmpItemIdList.Contains(p.ItemId)).Select(p => p.LineNo))));
                }
                var sowPoolIdList = sowDetails.Select(p => p.SowPoolId).Distinct().ToList();
                //获取对应的播种池
                var sowPools = GetSowPoolList(sowPoolIdList);
                sowPools.ForEach(p =>
                {
                    // Each pool gets back the total SowQty of its cancelled details: a pool with
                    // SowQty 8 and UnSowQty 2, cancelling details of 3, ends at SowQty 5 and
                    // UnSowQty 5.
                    var tmpSowQty = sowDetails.Where(q => q.SowPoolId == p.Id).Sum(q => q.SowQty);
                    p.SowQty -= tmpSowQty;
                    p.UnSowQty += tmpSowQty;
                });
                RepositoryFactory.Save(sowPools);
                var soIdList = sowDetails.Select(p => p.WaveShippingOrderDetailId).Distinct().ToList();
                var waveShippingOrderDetails = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWaveShippingOrderDetailsByIds(soIdList);
                waveShippingOrderDetails.ForEach((p) =>
                {
                    // Each wave shipping order detail is reduced by the sum of its own cancelled
                    // details, in both SowQty and UnSowQty.
                    var tmpSowQty = sowDetails.Where(q => q.WaveShippingOrderDetailId == p.Id).Sum(q => q.SowQty);
                    p.SowQty -= tmpSowQty;
                    p.UnSowQty += tmpSowQty;
                });
                RepositoryFactory.Save(waveShippingOrderDetails);
                var wavePlanDetailIdList = sowDetails.Select(p => p.WavePlanDetailId).Distinct().ToList();
                var wavePlanDtlList = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWavePlanDetailDatas(wavePlanDetailIdList);
                wavePlanDtlList.ForEach(p =>
                {
                    // Wave plan details only have SowQty reduced; their state is then worked out
                    // again by WavePlanController.
                    var tmpSowQty = sowDetails.Where(q => q.WavePlanDetailId == p.Id).Sum(q => q.SowQty);
                    p.SowQty -= tmpSowQty;
                    AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().UpdateWavePlanDetailState(p);
                });
                RepositoryFactory.Save(wavePlanDtlList);
                var wavePlanIdList = wavePlanDtlList.Select(p => p.WavePlanId).Distinct().ToList();
                var wavePlanList = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWavePlans(wavePlanIdList);
                wavePlanList.ForEach(p =>
                {
                    //更改波次计划状态
                    AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().UpdateWavePlanDataState(p, wavePlanDtlList.Where(q => q.WavePlanId == p.Id).ToList());
                });
                RepositoryFactory.Save(wavePlanList);
                //修改播种明细行状态
                sowDetails.ForEach(p => p.State = SowDetailState.Cancel);
                RepositoryFactory.Save(sowDetails);
                scope.Complete();
            }
        }

        #endregion

        #region 删除播种明细序列
        /// <summary>
        /// 删除播种明细关联的序列号,同时清除播种池和播种明细的数据。
        /// </summary>
        /// <param name="sowSnIdList"></param>
        public virtual void DeteleSowSnData(List<double> sowSnIdList)
        {
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Runs an update on the chosen serial rows inside the transaction before they are
                // reloaded.
                DB.Update<SowSn>().Where(p => sowSnIdList.Contains(p.Id)).Execute();
                var sowSns = GetSowSnList(sowSnIdList);
                var snList = sowSns.Select(p => p.SN).ToList();
                var sowPoolIdList = sowSns.Select(p => p.SowPoolId).Distinct().ToList();
                var sowSnDetailIdList = sowSns.Select(p => p.SowDetailId).Distinct().ToList();
                var sowDtlList = this.GetSowDetaillList(sowSnDetailIdList);
                // The message lists all chosen serial numbers, not just those on details in the
                // wrong state.
                if (sowDtlList.Any(p => (p.State != SowDetailState.Normal && p.State != SowDetailState.Edited)))
                {
                    throw new Domain.Validation.ValidationException("序列号:{0}所关联的播种明细状态不是正常或修改状态".L10nFormat(string.Join(",", snList)));
                }
                var sowPoolList = GetSowPoolList(sowPoolIdList);
                var wavePlanCodes = sowPoolList.Select(f => f.WavePlanCode).Distinct().ToList();
                // Counts plans of the affected wave codes that are neither PartSowing nor Sowed;
                // any such plan rejects the whole call.
                if (Query<WavePlan>().Where(p => wavePlanCodes.Contains(p.Code) && (p.WaveState != WaveState.PartSowing && p.WaveState != WaveState.Sowed)).Count() > 0)
                {
                    throw new ValidationException("波次计划单状态不是部分播种或已播种");
                }
                sowDtlList.ForEach(p =>
                {
                    // Each sow detail loses the Qty of its removed serial numbers and is marked
                    // Edited; its UnSowQty is not changed here.
                    var tmpSowQty = sowSns.Where(q => q.SowDetailId == p.Id).Sum(q => q.Qty);
                    p.SowQty -= tmpSowQty;
                    p.State = SowDetailState.Edited;
                });
                RepositoryFactory.Save(sowDtlList);
                //修改播种池
                sowPoolList.ForEach(p =>
                {
                    // Pools get the removed quantity moved from SowQty back to UnSowQty, grouped
                    // by each serial number's SowPoolId.
                    var tmpSowQty = sowSns.Where(q => q.SowPoolId == p.Id).Sum(q => q.Qty);
                    p.SowQty -= tmpSowQty;
                    p.UnSowQty += tmpSowQty;
                });

                RepositoryFactory.Save(sowPoolList);
                //修改波次计划明细行
                var soIdList = sowDtlList.Select(p => p.WaveShippingOrderDetailId).Distinct().ToList();
                var waveShippingOrderDetails = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWaveShippingOrderDetailsByIds(soIdList);
                waveShippingOrderDetails.ForEach((p) =>
                {
                    // A wave shipping order detail has no direct link to serial numbers, so its
                    // share is found through the sow details that point at it, then through the
                    // serial numbers of those details.
                    var sowDtlByWaveSoDtlIds = sowDtlList.Where(q => q.WaveShippingOrderDetailId == p.Id).Select(q => q.Id).Distinct().ToList();
                    var tmpSowQty = sowSns.Where(s => sowDtlByWaveSoDtlIds.Contains(s.SowDetailId)).Sum(s => s.Qty);
                    p.SowQty -= tmpSowQty;
                    p.UnSowQty += tmpSowQty;
                });

                RepositoryFactory.Save(waveShippingOrderDetails);
                //修改波次计划单行
                var wavePlanDetailIdList = sowDtlList.Select(p => p.WavePlanDetailId).Distinct().ToList();
                var wavePlanDtlList = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWavePlanDetailDatas(wavePlanDetailIdList);
                wavePlanDtlList.ForEach(p =>
                {
                    // Wave plan details are handled the same way through their sow details; only
                    // SowQty drops, then the detail's state is worked out again.
                    var sowDtlByWavePlanDtlIds = sowDtlList.Where(q => q.WavePlanDetailId == p.Id).Select(q => q.Id).Distinct().ToList();
                    var tmpSowQty = sowSns.Where(s => sowDtlByWavePlanDtlIds.Contains(s.SowDetailId)).Sum(s => s.Qty);
                    p.SowQty -= tmpSowQty;
                    AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().UpdateWavePlanDetailState(p);
                });
                RepositoryFactory.Save(wavePlanDtlList);
                var wavePlanIdList = wavePlanDtlList.Select(p => p.WavePlanId).Distinct().ToList();
                //修改波拔计划单状态
                var wavePlanList = AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().GetWavePlans(wavePlanIdList);
                wavePlanList.ForEach(p =>
                {
                    //更改波次计划状态
                    AppRuntime.Service.Resolve<WMS.Shipment.WavePlanController>().UpdateWavePlanDataState(p, wavePlanDtlList.Where(q => q.WavePlanId == p.Id).ToList());
                });
                RepositoryFactory.Save(wavePlanList);

                //删除序列号
                sowSns.ForEach(p => p.PersistenceStatus = PersistenceStatus.Delete);
                RepositoryFactory.Save(sowSns);
                //还原托盘序列号状态
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snList, SNState.Receipt, null);

                scope.Complete();
            }
        }
        #endregion

        /// <summary>
        /// Returns pools that are not fully sown and have a non-empty wave code, kept only if the
        /// plan with that code has a SowStationId above 0, that is, a station is bound.
        /// </summary>
        public virtual EntityList<SowPool> GetSowPoolsByContainerCode(string containerCode)
        {
            return Query<SowPool>().Where(p => (p.SowQty == 0 || (p.SowQty > 0 && p.SowQty < p.AvailableSowQty)) && p.WavePlanCode != String.Empty).Join<WavePlan>((x, y) => x.WavePlanCode == y.Code && y.SowStationId > 0).ToList();
        }
    }
}
