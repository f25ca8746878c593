/*
 * Backs a wave sowing workstation: scan handlers turn a scanned string into a
 * WaveSowScanReturnData, where MainKey names the field the scan matched and ErrorMsg reports a
 * rejection without throwing. WaveFinish closes a wave plan and all its details inside one "WMS"
 * transaction. GetSowPool and GetPackingLabelSowPool parse comma-separated id strings and load the
 * matching pools or labels. Private helpers check a sowing confirmation against pool capacity and
 * unsown quantities, verify and record serial numbers, and build task data. Collaborating
 * controllers and services are resolved from App.Service on every call, and no state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.WavePlans.WaveSow;
using CYVIVO.Data;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Has no fields, so its public methods do not depend on being called in any order.
    /// </summary>
    public   class WaveSowController:DomainController
    {
        /// <summary>
        /// 波次播种完成
        /// </summary>
        /// <param name="stationCode"></param>
        /// <param name="waveCode"></param>
        public virtual void WaveFinish(string stationCode,string waveCode)
        {
            // scope.Complete is reached only when every step below succeeds; an exception skips it
            // and leaves the work uncommitted.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                WavePlanController waveCtrl = 
                    App.Service.Resolve<WavePlanController>();
                var service = App.Service.Resolve<WavePlanExtController>();
                //波次计划
                var plan = waveCtrl.GetWavePlanByCode(waveCode);
                if (plan==null)
                {
                    throw new ValidationException("波次计划不存在".L10N());
                }
                // The plan id is wrapped in a one-element list because FinishedWavePlanData takes
                // a list of ids. It runs before any detail is changed.
                service.FinishedWavePlanData(new List<double> { plan.Id });
                foreach (var detail in plan.WavePlanDetailList)
                {
                    // Each detail is marked Finish and saved before UpdateWavePlanState is called,
                    // so that call is made with the detail already saved as Finish.
                    detail.WaveState = WaveState.Finish;
                    detail.Save();
                    App.Service.Resolve<WavePlanController>().UpdateWavePlanState(plan, detail);
                }
                // The plan itself is saved only after all of its details.
                plan.Save();
                scope.Complete();
            }
        }

        /// <summary>
        /// 按播种池Id集合（逗号分隔）获取播种池
        /// </summary>
        public virtual EntityList<SowPool> GetSowPool(SowPoolCriteria criteria)
        {
            // A null SowPoolIds is treated as empty, and empty segments are skipped, so "3,,7"
            // yields [3, 7]. A segment that is not a number makes double.Parse throw.
            var ids = new List<double>();
            (criteria.SowPoolIds ?? string.Empty)
               .Split(',').Where(p => p.IsNotEmpty()).ForEach(p => ids.Add(double.Parse(p)));
            // With no ids, an empty list is returned and no query runs.
            if (ids.Count == 0)
                return new EntityList<SowPool>();
            // SplitContains calls the lambda with the ids to match, and each call loads the
            // matching pools with view properties eager-loaded.
            return ids.SplitContains<SowPool, double>(temps => Query<SowPool>().Where(p => temps.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 获取播种池数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PackingLabelViewModel> GetPackingLabelSowPool(PackingLabelViewModelCriteria criteria)
        {
            var rst = new EntityList<PackingLabelViewModel>();
            var ids = new List<double>();
            // Unlike GetSowPool, LabelIds is split without a null guard, so it must not be null.
            criteria.LabelIds
               .Split(',').Where(p => p.IsNotEmpty()).ForEach(p =>
               {
                   ids.Add(double.Parse(p));
               });
            if (ids.Count == 0)
                return rst;
            // All labels are fetched in one call and matched to the ids in memory below.
            var labels = App.Service.Resolve<PackingLabelExService>().GetPackingLabels(ids, new EagerLoadOptions().LoadWithViewProperty());
            // index records each id's position in LabelIds, so a duplicated id produces one row
            // per occurrence.
            var index = 0;
            ids.ForEach(p =>
            {
                var label = labels.FirstOrDefault(a => a.Id == p);
                if(label==null)
                {
                    // A single id with no label aborts the whole call, so no partial list is
                    // returned.
                    throw new ValidationException("标签异常，请检查".L10N());
                }
                rst.Add(new PackingLabelViewModel
                {
                    No = label.No,
                    LabelId = label.Id,
                    Qty = label.Qty,
                    ItemCode = label.ItemCode,
                    ItemName = label.ItemName,
                    ItemExtPropName = label.ItemExtPropName,
                    ItemUnitName = label.ItemUnitName,
                    ItemSpec = label.ItemSpecificationModel,
                    Lot = label.Lot,
                    OrderIndex = index,
                    PackageNo = label.PackageNo
                });
                index++;
            });	  //排序
            // Sorting by OrderIndex keeps rows in the order the ids were given: "12,5" gives label
            // 12 index 0 and label 5 index 1.
            return rst.OrderBy(a => a.OrderIndex).AsEntityList();
        }

        #region 预约派工任务创建
        /// <summary>
        /// 创建波次播种派工任务数据
        /// </summary>
        /// <param name="waveShippingOrderDetails"></param>
        /// <param name="sowDetails"></param>
        /// <param name="sowPoolId"></param>
        /// <param name="employeeNo"></param>
        /// <param name="empList"></param>
        /// <returns></returns>
        private List<TaskCollectData> CreateTaskData(EntityList<WaveShippingOrderDetail> waveShippingOrderDetails,
            EntityList<SowDetail> sowDetails, double sowPoolId, string employeeNo, List<double> empList)
        {
            // Builds one task per pair of order detail and sow detail, so 2 order details and 3
            // sow details give 6 tasks.
            var taskList = new List<TaskCollectData>();
            waveShippingOrderDetails.ForEach(p =>
            {
                var baseData = new BaseTransactionData();
                // The shipping order is loaded by id for every order detail, even when several
                // details share one order.
                var so = p.ShippingOrderId.GetById<ShippingOrder>(null);
                baseData.StorerCode = so.ShipperCode;
                baseData.BillNo = so.No;
                baseData.BillId = so.Id;
                baseData.BillDetailId = p.ShippingOrderDetailId;
                baseData.BillDetailNo = p.ShippingOrderDetail.LineNo;
                baseData.EmployeeNo = employeeNo;
                baseData.Remark = so.Remark;
                baseData.SourceBillId = so.SourceKey;
                baseData.SourceBillDtlId = p.ShippingOrderDetail.SourceKey;
                baseData.OrderType = OrderType.Outbound;
                baseData.TransactionId = so.TransactionId;
                baseData.TransactionType = TransactionType.WAVESOW;
                baseData.TaskLevel = TaskLevel.Order;
                // All tasks built for one order detail share this single baseData instance and the
                // same empList list.
                sowDetails.ForEach(a =>
                {
                    var taskData = new TaskCollectData();
                    taskData.operationType = OperationType.BoxSow;
                    taskData.Item = a.Item;
                    taskData.Lot = a.Lot;
                    var stock = new StockTrans();
                    stock.FromLpn = a.FromLpn;
                    // Location ids are copied only when present, and otherwise keep the StockTrans
                    // default.
                    if (a.FromLocationId.HasValue)
                        stock.FromLocationId = a.FromLocationId.Value;
                    stock.ToLpn = a.ToLpn;
                    if (a.ToLocationId.HasValue)
                        stock.ToLocationId = a.ToLocationId.Value;
                    stock.Qty = a.SowQty;
                    // The stock movement is stored under the sow pool id.
                    taskData.StockTransList.Add(sowPoolId, stock);
                    taskData.BaseTransactionData = baseData;
                    taskData.EmployeeIdList = empList;
                    taskList.Add(taskData);
                });
            });
            return taskList;
        }
        #endregion

        #region 扫描获取信息
        /// <summary>
        /// 扫描获取标签或料品信息
        /// </summary>
        /// <param name="scanStr"></param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData ScanGetInfo(string scanStr,string stationCode,string waveCode)
        {
            // Tries the scan as a packing label first, then as an item code. A mixed-package label
            // throws here before the item lookup is reached.
            var rst = ItemLabelChanged(scanStr);
            if (!rst.MainKey.IsEmpty())
                return rst;
            rst = ItemCodeChanged(scanStr);
            if (!rst.MainKey.IsEmpty())
                return rst;
            //后面是第三方容器得在播种格扫描后
            rst.Lpn = scanStr;
            // The container fallback also sets MainKey to "ItemCode", so only a filled Lpn
            // distinguishes it from an item match.
            rst.MainKey = "ItemCode";
            return rst;
        }

        /// <summary>
        /// 条码扫描手动填充条码
        /// </summary>
        /// <param name="scanStr">扫描条码</param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData ItemLabelChanged(string scanStr)
        {
            var rst = new WaveSowScanReturnData();
            var label = App.Service.Resolve<PackingLabelExService>().GetPackingLabel(scanStr, false, new EagerLoadOptions().LoadWithViewProperty());
            // A label without an item id is a mixed-package label and is rejected. A null label
            // falls through and returns an empty result.
            if (label != null && label.ItemId.HasValue == false)
            {
                throw new ValidationException("扫描的标签不能是混包标签".L10N());
            }
            if (label != null)
            {
                var itemData = App.Service.Resolve<ItemExtController>().GetItemStockData(label.ItemId.Value, null);
                // For serial-numbered items, the scanned label string itself is returned as the
                // serial number.
                if (itemData.IsSerialNumber.HasValue && itemData.IsSerialNumber.Value == true)
                {
                    rst.SerialNumber = scanStr;
                }
                rst.ItemId = label.ItemId;
                rst.ItemCode = label.ItemCode;
                rst.ItemName = label.ItemName;
                rst.ItemLot = label.Lot;
                rst.IsEnableItemExtProp = label.EnableExtPro;
                rst.ItemExtPropName = label.ItemExtPropName;
                // MainKey is set only when a label was found, and ScanGetInfo tests it for
                // emptiness.
                rst.MainKey = "ItemCode";
            }
            return rst;
        }
        #endregion

        #region 扫描内容与其他控件数据绑定
        /// <summary>
        /// 当播种工位扫描发生变化-
        /// </summary>
        /// <param name="scanStr">扫描条码</param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData StationChanged(string scanStr, string waveCode)
        {
            var rst = new WaveSowScanReturnData();
            var station = App.Service.Resolve<SowStationController>().GetSowStationByCode(scanStr);
            if (station != null)
            {
                rst.SowStationCode = station.Code;
                rst.SowStationId = station.Id;
                // The wave check applies only when a waveCode is given. On a mismatch the station
                // code and id are still filled, but MainKey stays empty.
                if (!string.IsNullOrEmpty(waveCode) && waveCode != station.WavePlanCode)
                {
                    rst.ErrorMsg = "当前扫描的播种工位绑定了波次号【{0}】,与当前波次号不一致".L10nFormat(station.WavePlanCode);
                    return rst;
                }
                rst.MainKey = "SowStationCode";
            }
            else
                rst.ErrorMsg = "没找到播种工位【编码={0}】".L10nFormat(scanStr);
            return rst;
        }

        /// <summary>
        /// 条码扫描后填充播种工位条码
        /// </summary>
        /// <param name="scanStr">扫描条码</param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData WavePlanCodeChanged(string scanStr, string stationCode,string waveCode)
        {
            var rst = new WaveSowScanReturnData();
            // Here scanStr is a wave plan code.
            var plan = App.Service.Resolve<WavePlanController>().GetWavePlanByCode(scanStr);
            if (plan == null)
            {
                rst.ErrorMsg = "请扫描正确的波次计划单号".L10N();
                return rst;
            }
            // Only four states are accepted: PartPicking, Picked, PartSowing and Sowed.
            if (plan.WaveState != WaveState.PartPicking && plan.WaveState != WaveState.PartSowing &&
                plan.WaveState != WaveState.Sowed && plan.WaveState != WaveState.Picked)
            {
                rst.ErrorMsg = "当前扫描的波次计划单状态不是“部分批拣、已批拣、部分播种、已播种”之一".L10N();
                return rst;
            }
            // This parses as (State == Cancel) == true. One canceled line rejects the whole wave.
            if (plan.WaveShippingOrderDetailList.Any(f => f.State == ShippingOrderState.Cancel == true))
            {
                rst.ErrorMsg = "发运单明细已取消".L10N();
                return rst;
            }
            // The station is looked up by the scanned wave code, and its bound code is returned in
            // WavePlanCode.
            var station = App.Service.Resolve<SowStationController>().GetSowStation(scanStr);
            if (station != null)
            {
                rst.WavePlanCode = station.WavePlanCode;
                // The station check applies only when a stationCode is already set.
                if (!string.IsNullOrEmpty(stationCode) && stationCode != station.Code)
                {
                    rst.ErrorMsg = "当前扫描的波次号所在的播种工位【{0}】,与当前播种工位不一致".L10nFormat(station.Code);
                    return rst;
                }
                rst.MainKey = "WavePlanCode";
            }
            else
                rst.ErrorMsg = "没找到播种工位【波次号={0}】".L10nFormat(scanStr);
            return rst;
        }

        /// <summary>
        /// 格子条码扫描后更转后
        /// </summary>
        /// <param name="scanStr">扫描条码</param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData GridChanged(string scanStr, string stationCode)
        {
            var rst = new WaveSowScanReturnData();
            // A blank stationCode or a non-integer scan such as "A3" returns a result with neither
            // MainKey nor ErrorMsg set.
            if (!string.IsNullOrWhiteSpace(stationCode))
            {
                var gridNum = 0;
                if (int.TryParse(scanStr, out gridNum))
                {
                    var dtl = App.Service.Resolve<SowStationController>().GetSowResources(gridNum, stationCode);
                    if (dtl != null)
                    {
                        // A grid counts as usable only when it is bound to a shipping order,
                        // meaning ShippingOrderId is above zero.
                        if (dtl.ShippingOrderId > 0)
                        {
                            rst.GridNum = dtl.GridNum.ToString();
                            rst.MainKey = "GridNum";
                        }
                        else
                        {
                            rst.ErrorMsg = "播种工位【{0}】格号是{1}#的播种格没有绑定发运单".L10nFormat(stationCode, gridNum);
                        }
                    }
                    else
                    {
                        rst.ErrorMsg = "播种工位【{0}】没有格号是{1}#的播种格".L10nFormat(stationCode, gridNum);
                    }
                }
            }
            return rst;
        }

        /// <summary>
        /// 条码扫描后更换料品编码
        /// </summary>
        /// <param name="scanStr">扫描条码</param>
        /// <returns></returns>
        public virtual WaveSowScanReturnData ItemCodeChanged(string scanStr)
        {
            var rst = new WaveSowScanReturnData();
            var item = App.Service.Resolve<ItemController>().GetItem(scanStr);
            if (item != null)
            {
                // ItemCode echoes the scanned string, and the name and id come from the item found
                // under that code.
                rst.ItemCode = scanStr;
                rst.ItemName = item.Name;
                rst.ItemId = item.Id;
                rst.MainKey = "ItemCode";
            }

            return rst;
        }
        #endregion

        #region 确认按钮
        #region 验证
        /// <summary>
        /// 根据播种池的数量更改发运单明细的未播种数
        /// </summary>
        /// <param name="pool"></param>
        /// <param name="sowDatas"></param>
        /// <returns></returns>
        private EntityList<WaveShippingOrderDetail> ConfirmValidation(SowPool pool, decimal qty, List<SowData> sowDatas)
        {
            // The pool must still be sowing and have capacity. AvailableSowQty 5 with qty 8
            // throws.
            if (!pool.IsSowing)
            {
                throw new ValidationException("播种池不是播种中,已被释放".L10N());
            }
            if (pool.AvailableSowQty < qty)
            {
                throw new ValidationException("播种池可播种数{0}少于当前播种的数量{1}".L10nFormat(pool.AvailableSowQty, qty));
            }
            // Duplicate detail ids are removed before loading, so each detail is fetched once.
            var dtlIds = sowDatas.Select(f => f.WaveShippingOrderDtlId).Distinct().ToList();
            var waveShippingOrderDetails = App.Service.Resolve<WavePlanController>().
                GetWaveShippingOrderDetailsByIds(dtlIds);
            var errGridNos = new List<string>();
            sowDatas.ForEach(p =>
            {
                var dtl = waveShippingOrderDetails.FirstOrDefault(a => a.Id == p.WaveShippingOrderDtlId);
                // A SowData whose detail was not found is skipped, not reported.
                if (dtl != null && dtl.UnSowQty < p.SowQty)
                {
                    // Every failing grid is collected before throwing. Grid 3 with UnSowQty 2 and
                    // SowQty 4 reads "3(2<4)".
                    errGridNos.Add(p.GridNo + "(" + dtl.UnSowQty + "<" + p.SowQty + ")");
                }
            });
            if (errGridNos.Count > 0)
            {
                throw new ValidationException("格子发运单明细的未播种数<播种格的播种数[{0}]".L10nFormat(string.Join(",", errGridNos)));
            }
            // The loaded details are returned to the caller along with the validation.
            return waveShippingOrderDetails;
        }
        #endregion

        /// <summary>
        /// With no scanned labels, lowSns is left as the caller passed it. Otherwise it is replaced
        /// through ref with the serial records found.
        /// </summary>
        private void ConfirmCheckSn(List<string> scanLabels, ref EntityList<PackingLabelSn> lowSns)
        {
            //检查所有标签是否都已入库---SN
            if (scanLabels.Count > 0)
            {
                // Resolves the lowest-level labels beneath the scanned ones.
                var labels = App.Service.Resolve<PackingLabelExService>().
                    GetLowestLabelBaseDataExts(scanLabels);
                var scanLabelSns = labels.Select(a => a.No).ToList();
                // If any returned label number is itself among the scanned labels, the scanned
                // list is used for the serial lookup instead of the lowest-level numbers.
                if (labels.Any(f => scanLabels.Contains(f.No)))
                {
                    scanLabelSns = scanLabels;
                }
                lowSns = App.Service.Resolve<PackingLabelSnService>().
                    GetPackingLabelSns(scanLabelSns, new EagerLoadOptions().LoadWithViewProperty());
                // Every looked-up number must yield exactly one serial record, so the counts must
                // match, and every record must be Posted.
                if (lowSns.Count != scanLabelSns.Count || lowSns.Any(f => f.SNState != SNState.Posted))
                    throw new ValidationException("序列号状态不是入库".L10N());
            }
        }

        private void HandleSn(SowPool pool,ItemStockData stock, List<string> scanLabelNos, EntityList<PackingLabelSn> lowSns, SowDetail sowDetail
            , SowData sowData, string lineNo)
        {
            // Runs only when serial records exist and the item is serial-numbered; otherwise
            // nothing is written.
            if (lowSns.Count > 0 && stock.IsSerialNumber.GetValueOrDefault() == true)
            {
                var sowDtl = sowDetail;
                var sowSns = new EntityList<SowSn>();
                lowSns.ForEach(f =>
                {
                    // One SowSn is created per serial, tied to the pool, the sow detail, the grid
                    // and the shipping order line being sown.
                    var sowSn = new SowSn()
                    {
                        WavePlanCode=pool.WavePlanCode,
                        IsSow = true,
                        ItemId = f.ItemId,
                        LotCode = f.Lot,
                        Qty = f.Qty,
                        SN = f.Sn,
                        SowDetailId = sowDtl.Id,
                        SowPoolId = pool.Id,
                        PackageNo = f.PackingLabelPackageNo,
                        ShippingOrderNo = sowData.SoNo,
                        ShippingOrderDetailLineNo = sowDtl.WaveShippingOrderDetail.ShippingOrderDetail.LineNo,
                        WaveDetailLineNo=lineNo,
                        SowGridNum = sowData.GridNo,
                        AssignId=sowDtl.AssignId
                    };
                    sowSns.Add(sowSn);
                    //modify lable pn`sn state
                    f.SNState = SNState.OnDelivery;
                });
                // The new sow serials and the updated label serials are saved as two separate
                // lists.
                sowSns.Save();
                lowSns.Save();
                //创建序列号分配
                if (stock.SerialModel == SerialModel.ByPacking)
                {
                    var packAssignDatas = new List<PackAssignData>();
                    scanLabelNos.ForEach(f =>
                    {
                        // With packing-level serials, one assignment per scanned label records the
                        // package as AfterShipped against the wave code.
                        packAssignDatas.Add(new PackAssignData
                        {
                            EntityType = typeof(WavePlan).FullName,
                            LastState = null,
                            OrderNo = pool.WavePlanCode,
                            PackageNo = f,
                            State = PackageState.AfterShipped
                        });
                    });
                    App.Service.Resolve<PackingLabelAssignController>().CreatePackingAssign(packAssignDatas, TransType.WaveSow);
                }
                //波次序列号标记为已播种
                var snList = lowSns.Select(f => f.Sn).ToList();
                var waveSns = App.Service.Resolve<WavePlanController>().GetWavePlanSnList(snList);
                waveSns.ForEach(p => p.IsSow = true);
                waveSns.Save();
            }
        }
        #endregion

    }

    /// <summary>
    /// View model that links to one WavePlan through a registered id and reference property pair.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("播种详情ViewModel")]
    public class WaveSowViewModel : ViewModel
    {
        /// <summary>
        /// The id property that WavePlanProperty below is bound to.
        /// </summary>
        public static readonly IRefIdProperty WavePlanIdProperty = P<WaveSowViewModel>.RegisterRefId(e => e.WavePlanId);
        /// <summary>
        /// The reference is registered on this view model while using the id property of this view
        /// model.
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WaveSowViewModel>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);

        public double WavePlanId
        {
            // The stored reference id is cast to double.
            get { return (double)GetRefId(WavePlanIdProperty); }
            set { SetRefId(WavePlanIdProperty, value); }
        }

        /// <summary>
        /// 波次计划
        /// </summary>
        public WavePlan WavePlan
        {
            get { return GetRefEntity(WavePlanProperty); }
            set { SetRefEntity(WavePlanProperty, value); }
        }
    }

    /// <summary>
    /// Carrier returned by the scan methods, each of which fills only the fields for what it
    /// matched. They set MainKey or ErrorMsg but never both, and a result with neither means
    /// nothing matched.
    /// </summary>
    [Serializable]
    public class WaveSowScanReturnData
    {
        public double? ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemExtPropName { get; set; }
        public bool IsEnableItemExtProp { get; set; }
        public double? SowStationId { get; set; }
        public string SowStationCode { get; set; }
        public string WavePlanCode { get; set; }

        public string SerialNumber { get; set; }

        public decimal? SowedCount { get; set; }

        public decimal? SowCount { get; set; }

        public string ItemLot { get; set; }

        public double? StoreStationId { get; set; }

        public string StoreStationCode { get; set; }

        public string Lpn { get; set; }

        public double? ContainerId { get; set; }

        public string ContainerCode { get; set; }

        public string GridNum { get; set; }

        /// <summary>
        /// Holds "ItemCode", "SowStationCode", "WavePlanCode" or "GridNum", whichever the scan
        /// resolved.
        /// </summary>
        public string MainKey { get; set; }

        /// <summary>
        /// Holds a localized message. The scan methods return it instead of throwing.
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// Non-nullable and not set by any method above, so it stays 0 in their results.
        /// </summary>
        public double SowPoolId { get; set; }
    }
}
