/*
 * Drives the handheld flow that assigns sowing resources, which links a wave plan to a sow station
 * and places each of the wave's shipping orders in a grid of that station. The GetFixedData
 * methods turn a scanned wave or station code into a FixedData summary. ScanSowStation checks a
 * wave and a free station, calls SowStationController.BindWaveCode, and proposes grid numbers
 * 1..n. FixedCheckBind shows either a fresh proposal or the grid numbers already saved.
 * FixedSubmit checks the edited rows, and Bind writes GridNum on the wave orders and
 * ShippingOrderId on the station's resources inside one transaction. The binding is read from both
 * sides, SowStation.WavePlanCode and WavePlan.SowStationId, and FixedUnBind goes through
 * SowStationController to remove it.
 */
using CYVIVO.Api;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController : DomainController
    {
        /// <summary>
        /// The scanned code is tried first as a wave code and only then as a sow station code, so a
        /// code that matches both resolves as a wave. Type tells the caller which path ran: 1 for
        /// the station path, 2 for the wave path.
        /// </summary>
        [ApiService("分配播种资源:根据识别编码获取定位信息")]
        [ApiReturn("返回定位信息：FixedData")]
        public virtual FixedData GetFixedDataByScanCode([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("扫描编码")]string scanCode)
        {
            FixedData res = null;
            WavePlan wavePlan = this.Service.Resolve<WavePlanController>().GetWavePlanFilterPick(warehouseId, scanCode);
            if (wavePlan == null)//非波次情况
            {
                // Station path: the code did not resolve to a wave through GetWavePlanFilterPick,
                // so it must name a station in this warehouse or the call fails.
                SowStation sowStation = this.Service.Resolve<SowStationController>().GetSowStationByCode(scanCode, warehouseId);
                if (sowStation == null)
                {
                    throw new ValidationException("扫描编码:[{0}]查不到内容".L10nFormat(scanCode));
                }
                // The station may be bound to no wave, so the lookup may return null and every
                // wave field uses ?. to stay null. GridQty still comes from the station. For
                // example, an unbound station with 10 resources, 8 of them Activited, gives
                // WaveCode and Qty null and GridQty 8.
                WavePlan wave = this.Service.Resolve<WavePlanController>().GetWavePlanByWaveCode(sowStation.WavePlanCode);
                res = new FixedData()
                {
                    WaveCode = wave?.Code,               
                    Qty = wave?.WaveShippingOrderList.Count,
                    SowStationCode = scanCode,
                    WaveState = wave?.WaveState.ToLabel(),
                    SowType=wave?.SowType.ToLabel(),
                    GridQty = sowStation.SowResourcesList.Count(p => p.State == State.Activited),
                    SowStationType = sowStation.SowStationType.ToLabel(),
                    Type = 1,
                };
            }
            else//波次情况
            {
                // Only waves in Allot, PartPicking or Picked are accepted. The same three-state
                // check appears in GetFixedDataByWaveCode, ScanSowStation and FixedSubmit, and in
                // the query of GetWavePlanByAssignSow.
                if (wavePlan.WaveState != WaveState.Allot
                    && wavePlan.WaveState != WaveState.PartPicking
                    && wavePlan.WaveState != WaveState.Picked)
                {
                    throw new ValidationException("波次:[{0}]状态不是分配、部分批拣、已批拣".L10nFormat(scanCode));
                }
                // A wave with no station yet leaves SowStation null, so the station fields and
                // GridQty become null while Qty still counts the wave's orders.
                res = new FixedData()
                {
                    WaveCode = scanCode,
                    SowStationCode = wavePlan.SowStation?.Code,
                    Qty = wavePlan.WaveShippingOrderList.Count,
                    WaveState = wavePlan.WaveState.ToLabel(),
                    SowType=wavePlan.SowType.ToLabel(),
                    GridQty = wavePlan.SowStation?.SowResourcesList.Count(p => p.State == State.Activited),
                    SowStationType = wavePlan.SowStation?.SowStationType.ToLabel(),
                    Type = 2,
                };
            }
            return res;
        }

        /// <summary>
        /// Does the same work as the wave branch of GetFixedDataByScanCode, but a missing wave
        /// throws instead of falling back to a station lookup, and Type is left unset.
        /// </summary>
        [ApiService("分配播种资源:根据波次计划编码获取定位信息")]
        [ApiReturn("返回定位信息：FixedData")]
        public virtual FixedData GetFixedDataByWaveCode([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("波次编码")]string waveCode)
        {
            WavePlan wavePlan = this.Service.Resolve<WavePlanController>().GetWavePlanFilterPick(warehouseId, waveCode);
            if (wavePlan == null)
            {
                throw new ValidationException("波次计划{0}查不到内容".L10nFormat(waveCode));
            }
            if (wavePlan.WaveState != WaveState.Allot
                   && wavePlan.WaveState != WaveState.PartPicking
                   && wavePlan.WaveState != WaveState.Picked)
            {
                throw new ValidationException("波次:[{0}]状态不是分配、部分批拣、已批拣".L10nFormat(waveCode));
            }
            FixedData fixedData = new FixedData()
            {
                WaveCode = waveCode,
                SowStationCode = wavePlan.SowStation?.Code,
                Qty = wavePlan.WaveShippingOrderList.Count,
                WaveState = wavePlan.WaveState.ToLabel(),
                SowType=wavePlan.SowType.ToLabel(),               
                GridQty = wavePlan.SowStation?.SowResourcesList.Count(p => p.State == State.Activited),
                SowStationType = wavePlan.SowStation?.SowStationType.ToLabel(),
            };
            return fixedData;
        }


        /// <summary>
        /// Station-only counterpart of the station branch of GetFixedDataByScanCode. The station
        /// must exist in the warehouse, its wave may be null, and Type is left unset.
        /// </summary>
        [ApiService("分配播种资源:根据播种工位编码获取定位信息")]
        [ApiReturn("返回定位信息：FixedData")]
        public virtual FixedData GetFixedDataBySowStationCode([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("播种工位编码")]string sowStationCode)
        {
            SowStation sowStation = this.Service.Resolve<SowStationController>().GetSowStationByCode(sowStationCode, warehouseId);
            if (sowStation == null)
            {
                throw new ValidationException("播种工位{0}查不到内容".L10nFormat(sowStationCode));
            }
            WavePlan wave = this.Service.Resolve<WavePlanController>().GetWavePlanByWaveCode(sowStation.WavePlanCode);
            FixedData fixedData = new FixedData()
            {
                WaveCode = wave?.Code,
                SowStationCode = sowStationCode,
                Qty = wave?.WaveShippingOrderList.Count,
                WaveState = wave?.WaveState.ToLabel(),
                SowType=wave?.SowType.ToLabel(),
                GridQty = sowStation.SowResourcesList.Count(p => p.State == State.Activited),
                SowStationType = sowStation.SowStationType.ToLabel(),
            };
            return fixedData;
        }


        /// <summary>
        /// Builds one BindData row per wave order, in WaveShippingOrderList order. ItemQty counts
        /// the distinct ItemIds among the order's details, and Qty sums their ExpectQty. For
        /// example, detail rows (item A, 5), (A, 3) and (B, 2) give ItemQty 2 and Qty 10.
        /// </summary>
        [ApiService("分配播种资源:获取绑定数据")]
        public virtual List<BindData> FixedCheckBind([ApiParameter("波次编码")]string waveCode, [ApiParameter("播种工位编码")]string sowStationCode)
        {

            List<BindData> fixedBinds = new List<BindData>();
            SowStation sowStation = this.Service.Resolve<SowStationController>().GetSowStationByCode(sowStationCode);
            WavePlan wavePlan = this.Service.Resolve<WavePlanController>().GetWavePlanByWaveCode(waveCode);
            // The station is bound to some other wave, or to none. With no binding, a fresh grid
            // list numbered from 1 is proposed; an existing binding returns the grid numbers
            // already saved on the wave orders, and an order without one its place in the list.
            if (sowStation.WavePlanCode != waveCode)
            {
                // The station holds a different, non-empty wave code, so it already belongs to
                // another wave.
                if (sowStation.WavePlanCode != string.Empty)
                {
                    throw new ValidationException("播种工位{0}已绑定了波次号{1}".L10nFormat(sowStationCode, sowStation.WavePlanCode));
                }
                else if (wavePlan.SowStationId > 0)
                {
                    throw new ValidationException("波次{0}已经绑定了播种工位{1}".L10nFormat(waveCode, wavePlan.SowStation.Code));
                }
                // Fresh proposal: grids are numbered 1, 2, 3… in list order, and Container is set
                // to "*" only on this path. The details are read through the
                // waveOrder.ShippingOrder navigation.
                int gridNo = 1;
                foreach (var waveOrder in wavePlan.WaveShippingOrderList)
                {
                    EntityList<ShippingOrderDetail> shippingOrderDetails = waveOrder.ShippingOrder.ShippingOrderDetailList;
                    BindData bindData = new BindData()
                    {
                        ShippingOrderId = waveOrder.ShippingOrderId,
                        WaveShippingOrderId = waveOrder.Id,
                        ShippingOrderNo = waveOrder.ShippingOrderNo,
                        Customer = waveOrder.Customer,
                        ItemQty = shippingOrderDetails.Select(p => p.ItemId).Distinct().ToList().Count,
                        Qty = shippingOrderDetails.Sum(p => p.ExpectQty),
                        GridNo = gridNo,
                        Container = "*",
                        WavePlanId = wavePlan.Id,
                        SowStationId = sowStation.Id,
                    };
                    fixedBinds.Add(bindData);
                    gridNo++;
                }
            }
            else
            {
                // The counter still advances on every order, so an order whose GridNum is null
                // falls back to its 1-based position in the list.
                int gridNo = 1;
                foreach (var waveOrder in wavePlan.WaveShippingOrderList)
                {
                    // Here each shipping order is loaded again by id with view properties instead
                    // of through the navigation property used in the unbound path.
                    ShippingOrder shippingOrder = RF.GetById<ShippingOrder>(waveOrder.ShippingOrderId, new EagerLoadOptions().LoadWithViewProperty());
                    EntityList<ShippingOrderDetail> shippingOrderDetails = shippingOrder.ShippingOrderDetailList;
                    BindData bindData = new BindData()
                    {
                        ShippingOrderId = waveOrder.ShippingOrderId,
                        WaveShippingOrderId = waveOrder.Id,
                        ShippingOrderNo = waveOrder.ShippingOrderNo,
                        Customer = waveOrder.Customer,
                        ItemQty = shippingOrderDetails.Select(p => p.ItemId).Distinct().ToList().Count,
                        Qty = shippingOrderDetails.Sum(p => p.ExpectQty),
                        GridNo = waveOrder.GridNum ?? gridNo,
                        WavePlanId = wavePlan.Id,
                        SowStationId = sowStation.Id,
                    };
                    fixedBinds.Add(bindData);
                    gridNo++;
                }

            }

            return fixedBinds;
        }


        [ApiService("分配播种资源:验证容器")]
        public virtual void FixedCheckContainer([ApiParameter("容器编码")]string containerCode, [ApiParameter("波次计划Id")]double wavePlanId)
        {

        }



        /// <summary>
        /// The two checks tell a grid number the station does not have apart from one it has but
        /// with a state other than Activited, so the caller gets a distinct message for each.
        /// </summary>
        [ApiService("分配播种资源:验证格号")]
        public virtual void FixedCheckGrid([ApiParameter("播种格号")]int gridNo, [ApiParameter("播种工位Id")]double sowStationId)
        {
            SowStation sowStation = RF.GetById<SowStation>(sowStationId);
            if (!sowStation.SowResourcesList.Any(p => p.GridNum == gridNo))
            {
                throw new ValidationException("播种格号{0}在播种工位{1}下不存在".L10nFormat(gridNo, sowStation.Code));
            }
            if (!sowStation.SowResourcesList.Any(p => p.GridNum == gridNo && p.State == State.Activited))
            {
                throw new ValidationException("播种格号{0}在播种工位{1}下禁用".L10nFormat(gridNo, sowStation.Code));
            }
        }



        /// <summary>
        /// Paging is done by GetWaveShippingOrderDtls, so the LineNo ordering here only sorts the
        /// rows of the page that comes back.
        /// </summary>
        [ApiService("分配播种资源:获取发运单明细")]
        [ApiReturn("返回发运单明细：List<SODetailData>")]
        public virtual List<SODetailData> GetSODetailList([ApiParameter("发运单Id")]double shippingOrderId, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            EntityList<WaveShippingOrderDetail> details = this.Service.Resolve<WavePlanController>().GetWaveShippingOrderDtls(shippingOrderId, pageNumber, pageSize);
            List<SODetailData> SODetails = new List<SODetailData>();
            foreach (WaveShippingOrderDetail soDetail in details.OrderBy(p => p.LineNo))
            {
                // One item lookup per detail row supplies the code, name, specification model and
                // unit name. ExpectQty comes from the shipping order detail, while the sowed and
                // unsowed quantities come from the wave detail.
                Items.Item item = RF.GetById<Items.Item>(soDetail.ShippingOrderDetail.ItemId);
                SODetailData sODetailData = new SODetailData()
                {
                    LineNo = soDetail.LineNo,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemSpecificationModel = item.SpecificationModel,
                    Unit = item.Unit.Name,
                    ExpectQty = soDetail.ShippingOrderDetail.ExpectQty,
                    SowedQty = soDetail.SowQty,
                    UnsowedQty = soDetail.UnSowQty,
                };
                SODetails.Add(sODetailData);
            }
            return SODetails;
        }



        /// <summary>
        /// 选单
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyWord">查询关键字</param>
        /// <param name="selectDate">日期</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        [ApiService("分配播种资源:选单")]
        [ApiReturn("返回波次计划列表：List<WavePlanData>")]
        public virtual List<WavePlanData> GetWavePlanByAssignSow([ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("查询关键字")]string keyWord, [ApiParameter("日期")]string selectDate,
            [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize)
        {
            // Base filter: waves of this warehouse in one of the three states that sowing allows.
            IEntityQueryer<WavePlan> query = this.Query<WavePlan>().Where(x => x.WarehouseId == warehouseId &&
                                                                               (x.WaveState == WaveState.Allot || x.WaveState == WaveState.Picked || x.WaveState == WaveState.PartPicking));
            if (!keyWord.IsNullOrEmpty())
            {
                // The converted keyword is matched as a substring against both the wave code and
                // the code of its bound station.
                var keyWords = ToolController.ConvertKeyword(keyWord);
                query.Where(p => p.Code.Contains(keyWords) || p.SowStation.Code.Contains(keyWords));
            }
            if (!selectDate.IsNullOrEmpty())
            {
                if (!DateTime.TryParse(selectDate, out DateTime date))
                {
                    throw new ValidationException("日期[{0}]格式不正确".L10nFormat(selectDate));
                }
                // The parsed value is cut to its date, and the window runs from that midnight up
                // to, but not including, the next one. Any time of day in selectDate therefore
                // selects the whole day.
                query.Where(p => p.CreateDate >= date.Date && p.CreateDate < date.Date.AddDays(1));
            }

            // Paging happens in the query, and the sort below runs in memory, so it orders only
            // the rows of this page. Within the page the highest WaveState value comes first, then
            // wave code ascending.
            EntityList<WavePlan> wavePlans = query.ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWithViewProperty());
            List<WavePlanData> datas = new List<WavePlanData>();
            foreach (WavePlan wave in wavePlans.OrderByDescending(p => p.WaveState).ThenBy(p => p.Code))
            {
                datas.Add(new WavePlanData()
                {
                    WavePlanId = wave.Id,
                    WavPlanNo = wave.Code,
                    WaveState = wave.WaveState.ToLabel(),
                    WaveStateIntValue = (int)wave.WaveState,
                    SowStation = wave.SowStation?.Code,
                    SoCount = wave.WaveShippingOrderList.Count,
                    CreateDate = wave.CreateDate.ToString("MM-dd hh:mm"),
                });
            }

            return datas;
        }

        /// <summary>
        /// Checks run in this order: the wave's state, the wave still unbound, the station still
        /// unbound, the station Activited, the station type allowed for the sow type, and then
        /// capacity. Only after all of them pass is the station bound.
        /// </summary>
        [ApiService("分配播种资源:扫描播种工位")]
        public virtual List<BindData> ScanSowStation([ApiParameter("波次编码")]string waveCode, [ApiParameter("播种工位编码")]string sowStationCode)
        {
            var res = new List<BindData>();
            var sowStation = this.Service.Resolve<SowStationController>().GetSowStationByCode(sowStationCode);
            var wave = this.Service.Resolve<WavePlanController>().GetWavePlanByWaveCode(waveCode);
            if (wave.WaveState != WaveState.Allot
                        && wave.WaveState != WaveState.PartPicking
                        && wave.WaveState != WaveState.Picked)
            {
                throw new ValidationException("波次[{0}]单据状态不是[分配、部分批拣、已批拣]之一".L10nFormat(waveCode));
            }
            if (wave.SowStationId > 0)
            {
                throw new ValidationException("波次[{0}]已经绑定了播种工位[{1}]".L10nFormat(waveCode, wave.SowStation.Code));
            }

            // Same free-station rule as FixedCheckBind: any non-empty WavePlanCode blocks the
            // scan.
            if (sowStation.WavePlanCode != string.Empty)
            {
                throw new ValidationException("播种工位[{0}]已绑定了波次号{1}".L10nFormat(sowStationCode, sowStation.WavePlanCode));
            }
            if (sowStation.State != State.Activited)
            {
                throw new ValidationException("播种工位[{0}]状态是禁用状态".L10nFormat(sowStationCode));
            }
            // A RecAndSow wave can only be bound to a MOVE station; any other station type is
            // rejected.
            if (wave.SowType == SowType.RecAndSow && sowStation.SowStationType != SowStationType.MOVE)
            {
                throw new ValidationException("波次[{0}]的波次类型为边拣边分,只能绑定类型为移动的播种工位。播种工位:[{1}]类型是固定无法绑定播种工位".L10nFormat(waveCode, sowStation.Code));
            }

            // Capacity check: active grids must be at least the number of wave orders. With 12
            // Activited grids and 15 orders this throws, while 15 or more active grids pass.
            int activitytedCount = sowStation.SowResourcesList.Count(t => t.State == State.Activited);
            int waveCount = wave.WaveShippingOrderList.Count;
            if (activitytedCount < waveCount)
            {
                throw new ValidationException("播种工位[{0}]其下的可用的播种格个数:[{1}]小于波次计划发运单的个数:[{2}]".L10nFormat(sowStationCode, activitytedCount, waveCount));
            }
            // The binding is written here, but grid assignments are not. The rows built below are
            // only a proposal numbered 1..n in list order, and grid numbers reach storage through
            // FixedSubmit and Bind.
            this.Service.Resolve<SowStationController>().BindWaveCode(sowStation, wave);

            int gridNo = 1;
            foreach (var s in wave.WaveShippingOrderList)
            {
                EntityList<ShippingOrderDetail> shippingOrderDetails = s.ShippingOrder.ShippingOrderDetailList;
                var sa = new BindData()
                {
                    ShippingOrderId = s.ShippingOrderId,
                    WaveShippingOrderId = s.Id,
                    ShippingOrderNo = s.ShippingOrder.No,
                    Customer = s.Customer,
                    ItemQty = shippingOrderDetails.Select(p => p.ItemId).Distinct().ToList().Count,
                    Qty = shippingOrderDetails.Sum(p => p.ExpectQty),
                    GridNo = gridNo,
                    WavePlanId = wave.Id,
                    WavePlanCode = wave.Code,
                    SowStationId = sowStation.Id,
                    SowStationCode = sowStation.Code,
                };
                res.Add(sa);
                gridNo++;
            }
            return res;
        }

        /// <summary>
        /// Only the first row's WavePlanId and SowStationId are read, and they decide the wave and
        /// station for the whole list. An empty or null list is rejected before any lookup.
        /// </summary>
        [ApiService("分配播种资源:提交修改")]
        public virtual void FixedSubmit([ApiParameter("绑定信息")]List<BindData> dataList)
        {
            if (dataList == null || !dataList.Any()) throw new ValidationException("提交数据错误".L10N());
            var wavePlan = RF.GetById<WavePlan>(dataList[0].WavePlanId);
            var sowStation = RF.GetById<SowStation>(dataList[0].SowStationId);
            if (wavePlan.WaveState != WaveState.Allot
                && wavePlan.WaveState != WaveState.PartPicking
                && wavePlan.WaveState != WaveState.Picked)
                throw new ValidationException("波次号:[{0}]状态不是[分配、部分批拣、拣货]".L10nFormat(wavePlan.Code));
 
            // The wave must still point at the station named in the rows. This rejects a submit
            // made after the wave was unbound or bound to another station.
            if (wavePlan.SowStationId != sowStation.Id) throw new ValidationException("波次号:[{0}]播种工位:[{1}]已变更".L10nFormat(wavePlan.Code, wavePlan.SowStation?.Code));
            // Every submitted GridNo must be among the station's Activited grid numbers. For
            // example, active grids {1, 2, 3, 5} with submitted {1, 4} leave 4 after Except, so
            // the submit throws.
            var restSowStationGridNums = sowStation.SowResourcesList.Where(t => t.State == State.Activited).Select(t => t.GridNum).ToList();
            var gridNums = dataList.Select(t => t.GridNo).ToList();
            if (gridNums.Except(restSowStationGridNums).Any())
            {
                throw new ValidationException("播种格号有不存在播种工位下数据".L10N());
            }
            Bind(wavePlan, sowStation, dataList);
        }

        /// <summary>
        /// Rewrites the whole assignment rather than merging with it: every resource's
        /// ShippingOrderId is cleared first, and then only the submitted grids are filled. For
        /// example, if grids 1 to 3 held orders and the list maps order X to grid 2, then grids 1
        /// and 3 end at 0 and grid 2 holds X.
        /// </summary>
        public virtual void Bind(WavePlan wavePlan, SowStation sowStation, List<BindData> dataList)
        {
            if (wavePlan == null)
            {
                throw new ValidationException("波次计划不存在".L10N());
            }

            if (sowStation == null)
            {
                throw new ValidationException("播种工位不存在".L10N());
            }

            //绑定
            using (var transaction = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //为了解决此处如果是大批量绑定影响性能，采用以下方法
                //如果当前得到了数据，那么将所有播种格的shipppingOrderId全部清空，
                //然后再遍历此时配置的数值进行更新
                if (sowStation.SowResourcesList.Count > 0)
                {
                    // Clearing first means a grid left out of dataList loses its previous order.
                    // Without this loop, old and new assignments could both remain.
                    foreach (var soResource in sowStation.SowResourcesList)
                    {
                        if (soResource.ShippingOrderId > 0)
                        {
                            soResource.ShippingOrderId = 0;
                        }
                    }
                }
                // Rows are applied in ascending GridNo order.
                foreach (var data in dataList.OrderBy(c => c.GridNo))
                {
                    //获取波次的发运单
                    var waveOrder = wavePlan.WaveShippingOrderList.FirstOrDefault(q => q.ShippingOrderId == data.ShippingOrderId);
                    if (waveOrder != null)
                    {
                        waveOrder.GridNum = data.GridNo;
                        // Each matched wave order is saved as soon as it changes. The wave plan
                        // and the station are saved once after the loop.
                        RepositoryFactory.Save(waveOrder);
                    }


                    //获取播种工位绑定数据
                    var sowResource = sowStation.SowResourcesList.FirstOrDefault(q => q.GridNum == data.GridNo);
                    if (sowResource != null)
                    {
                        sowResource.ShippingOrderId = data.ShippingOrderId;
                    }
                }
                
                RepositoryFactory.Save(wavePlan);
                RepositoryFactory.Save(sowStation);
                // Complete is reached only when every save above has returned. An exception before
                // it leaves the scope without completing the transaction.
                transaction.Complete();
            }
        }

        /// <summary>
        /// Unbinding happens only when the station's WavePlanCode equals the given wave code; any
        /// other pairing throws. ValidateUnBindWaveCode is called before UnBindWaveCode on the same
        /// station.
        /// </summary>
        [ApiService("分配播种资源-选单:解绑工位")]
        public virtual void FixedUnBind([ApiParameter("波次编码")]string waveCode, [ApiParameter("播种工位编码")]string sowStationCode)
        {
            SowStation sowStation = this.Service.Resolve<SowStationController>().GetSowStationByCode(sowStationCode);
            if (sowStation == null)
            {
                throw new ValidationException("播种工位不能为空".L10N());
            }
            if (sowStation.WavePlanCode == waveCode)
            {
                this.Service.Resolve<SowStationController>().ValidateUnBindWaveCode(sowStation);
                this.Service.Resolve<SowStationController>().UnBindWaveCode(sowStation);
            }
            else
            {
                throw new ValidationException("波次计划{0}和播种工位{1}没有绑定关系".L10nFormat(waveCode, sowStationCode));
            }

        }
    }
}
