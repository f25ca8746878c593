/*
 * Serves the receiving and put-away API: it finds a put-away target for an ASN line and LPN,
 * handles pallet-building (disk) receipt scans and submissions, calls an AGV for put-away, and
 * sorts a scanned code into pile, packing label or storage location. Each operation resolves its
 * domain services from AppRuntime.Service at call time and hands shared work to class helpers such
 * as DiskScanCheckSn, SubmmitDiskCollect, ValidatePackageNoNull and SetReturnData.
 * DiskCollectSubmmit and ScanDiskCollectSubmmit share one submit path and differ only in the
 * IsScanDisk flag and a Type check. CollectCallAgv opens its own WMS transaction scope, checks the
 * destination, reuses or creates grounding tasks and then issues the AGV instruction before it
 * commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;

using CYVIVO.Api;
using CYVIVO.Core.Items;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Invertory.Strategy;
using CYVIVO.WMS.Strategy;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory.Commom;
using CYVIVO.Packages.Boxs;
using CYVIVO.Data;


namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 上架入库接口
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        #region 入库上架
        /// <summary>
        /// 根据ASN单据计算上架库位
        /// </summary>
        /// <param name="el">输入参数。参数类型：Map{id:上架单单号}</param>
        /// <remarks>
        /// 返回上架库位。参数类型
        /// </remarks>
        [ApiService("根据ASN单据计算上架库位")]
        [ApiReturn("返回上架库位：LocationData")]
        public virtual LocationData GetAsnOnShelvesLocation(
            [ApiParameter("单号")]string asnNo,
            [ApiParameter("行号")]string lineNo,
            [ApiParameter("LPN")] string lpn,
            [ApiParameter("已推荐库位ID集合")] List<double> locIds)
        {
            // If the strategy returns none of the three handled types, the caller gets this
            // LocationData with its default values.
            var location = new LocationData();
            var service = AppRuntime.Service.Resolve<OnShelvesController>();
            var service2 = AppRuntime.Service.Resolve<AsnService>();
            var result = AppRuntime.Service.Resolve<AsnService>().GetAsn(asnNo);
            // GetAsn's result is used without a null check, so asnNo must name an existing ASN.
            var lpnDtlIds = AppRuntime.Service.Resolve<AsnService>().GetAsnDtlIdByLpns(result.Id, lpn);
            //需考虑多条ASNDtl存在相同箱号的情况
            var dtl = result.AsnDetailList.FirstOrDefault(p => p.LineNo == lineNo);
            // Stays true when exactly one ASN detail is bound to the LPN; the lineNo match is then
            // kept.
            var isSingleOnhand = true;
            if (lpnDtlIds.Count == 0)
            {
                // With no bound details, the Lpn field on each detail decides instead: two
                // distinct details carrying this LPN give a count of 2, so isSingleOnhand becomes
                // false.
                isSingleOnhand = result.AsnDetailList.Where(p => p.Lpn == lpn).Select(p => p.Id).Distinct().Count() <= 1;
            }
            else if (lpnDtlIds.Count > 1)
            {
                // Several bound details override the lineNo match with the detail whose item code
                // sorts first, so the pick depends only on the LPN's details.
                isSingleOnhand = false;
                dtl = result.AsnDetailList.Where(p => lpnDtlIds.Contains(p.Id)).OrderBy(p => p.Item.Code).FirstOrDefault();
            }
            // dtl is dereferenced from here on, so lineNo must match a detail line unless several
            // details are bound to the LPN.
            var lot = AppRuntime.Service.Resolve<LotController>().GetLot(dtl.Lot);
            // Qty reads ActualQty.Value, so the line must already have a received quantity;
            // ExcludeLocIds lets the caller ask again while skipping locations it was already
            // offered.
            var paramDto = new OnShelvesParam
            {
                Warehouse = result.Warehouse,
                OrderType = result.OrderType,
                Transaction = result.Transaction,
                Shipper = result.Shipper,
                Item = dtl.Item,
                ItemExtProp = dtl.ItemExtProp,
                ProjectNo = result.ProjectNo,
                TaskNo = result.TaskNo,
                OnhandState = service2.GetOnhandState(dtl.InspectionResult,dtl.QuaInspectionProcess),
                FromLot=lot,
                Lpn = lpn,
                //入库道口ID
                FromLocationId = dtl.ReceiveStorageLocationId,
                Qty = dtl.ActualQty.Value,
                ItemPackageRule = dtl.ItemPackageRule,
                //上架线路
                RouteFromAddr = dtl.ReceiveStorageLocation.Routeway != null ? dtl.ReceiveStorageLocation.Routeway.Code : dtl.ReceiveStorageLocation.Code,
                FromAddr = dtl.ReceiveStorageLocation.Code,
                BillNo = result.No,
                ExcludeLocIds = locIds,
                IsSingleOnhand = isSingleOnhand
            };
            // The strategy result may be a storage location, a station or a station group, and
            // each one maps onto LocationData differently.
            var dataEntity = service.GetResult(paramDto);
            if (dataEntity is StorageLocation)
            {
                var storageLocation = dataEntity as StorageLocation;
                location.Id = storageLocation.Id;
                location.Code = storageLocation.Code;
                location.Name = storageLocation.Name;

                // Only storage locations carry an area, and Area must be loaded for its code and
                // name to be read.
                location.AreaId = storageLocation.AreaId;
                location.AreaCode = storageLocation.Area.Code;
                location.AreaName = storageLocation.Area.Name;
            }
            else if (dataEntity is Station)
            {
                // Stations and station groups leave the area fields at their defaults.
                var station = dataEntity as Station;
                location.Id = station.Id;
                location.Code = station.Code;
                location.Name = station.Name;
            }
            else if (dataEntity is StationGroup)
            {
                var stationGroup = dataEntity as StationGroup;
                location.Id = stationGroup.Id;
                location.Code = stationGroup.Code;
                location.Name = stationGroup.Name;

            }
            return location;
        }
        #endregion

        #region 码盘收货
        /// <summary>
        /// 标准收货:获取未收货的ASN列表
        /// </summary>
        /// <remarks>
        /// 返回mack{"rows":NotCollectAsnData} 
        /// </remarks>
        [ApiService("标准收货:获取未收货的ASN列表")]
        [ApiReturn("获取未收货ASN列表，不包含已经码盘的ASN单。参数类型：List<NotCollectAsnData>")]
        public virtual List<NotCollectAsnData> GetDiskNotCollectList(
            [ApiParameter("仓库Id")]double warehouseId, 
            [ApiParameter("关键字")]string keyword, 
            [ApiParameter("交货日期")]string deliveryTime,
            [ApiParameter("页号")]int pageNumber, 
            [ApiParameter("页码")]int pageSize
            )
        {           
            // Passes the paging values straight through to the shared not-received query, with its
            // last flag set to true.
            return GetNotCollectAsn(warehouseId, keyword, deliveryTime, pageNumber, pageSize,true);
        }

        /// <summary>
        /// 码盘收货:扫描码盘收货标签
        /// </summary>
        [ApiService("码盘收货:扫描码盘收货标签")]
        public virtual DiskScanCollectData DiskCollectScanSn(
            [ApiParameter("仓库")]double warehouseId, 
            [ApiParameter("条码")]string no)
        {
            var packingService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var packing = packingService.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            // The null check runs before DiskScanCheckSn, which dereferences the label.
            ValidatePackageNoNull(packing);
            return DiskScanCheckSn(packing, warehouseId);                      
        }

        /// <summary>
        /// 码盘收货:提交数据
        /// </summary>
        [ApiService("码盘收货:提交数据")]
        public virtual List<DiskAsnDetailData> DiskCollectSubmmit(
            [ApiParameter("提交数据")]DiskSubmmitData submitData)
        {            
            // A null body is rejected with a localized validation error before any submit work
            // starts.
            if (submitData == null)
            {
                throw new ValidationException("码盘收货提交数据不能为空".L10N());
            }
            // IsScanDisk keeps whatever value the request sent, whereas ScanDiskCollectSubmmit
            // forces it to true.
            var returnValue = SubmmitDiskCollect(submitData);
            return returnValue;

        }
        #endregion

        #region AGV


        /// <summary>
        /// Moves an LPN from FromLoc to ToLoc by AGV; ToLoc is either an automated storage location
        /// or a station group code in the same warehouse.
        /// </summary>
        [ApiService("收货呼叫AGV")]
        [ApiReturn("收货呼叫AGV")]
        public virtual bool CollectCallAgv([ApiParameter("收货呼叫AGV参数")] CallAgvData callAgvData)
        {
            // Task updates, task creation and the AGV instruction share this scope; any validation
            // exception leaves it without Complete, so nothing is kept.
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                var locService = AppRuntime.Service.Resolve<WarehouseController>();
                var onhandService = AppRuntime.Service.Resolve<InvOnhandController>();
                var taskService = AppRuntime.Service.Resolve<TaskController>();

                // True means the destination is a storage location; false means it is a station
                // group and location stays null.
                var isStockStation = true;
                StorageLocation location = locService.GetLocation(callAgvData.ToLoc, callAgvData.WarehouseId);
                if (location != null)
                {
                    if (!location.IsAutomatedStorage)
                        throw new ValidationException("目标库位不是立库库位".L10N());
                    if (location.IsFrozen || location.State == State.Deactived)
                        throw new ValidationException("目标库位是冻结或禁用".L10N());
                    if (location.IsInLock)
                        throw new ValidationException("库位入库锁启用".L10N());
                    // The destination must hold no onhand records at all, so even one record
                    // rejects it.
                    var locOnhandCount = onhandService.GetLocOnhandCount(p => p.LocationId == location.Id);
                    if (locOnhandCount > 0)
                        throw new ValidationException("目标库位不是空库位".L10N());
                }
                else
                {
                    var stationGroup =
                        AppRuntime.Service.Resolve<StationController>()
                            .GetStationGroupByCode(callAgvData.ToLoc, callAgvData.WarehouseId);
                    if (stationGroup == null)
                        throw new ValidationException("目标地址不是当前仓库下的库位或站台组".L10N());
                    isStockStation = false;
                }

                // Any defective onhand record for this LPN in the warehouse blocks the call.
                var lotLpnCount = onhandService.GetLotLpnOnhandCount(p => p.WarehouseId == callAgvData.WarehouseId && p.Lpn == callAgvData.Lpn && p.IsOnhandDefect);
                if (lotLpnCount > 0)
                    throw new ValidationException("存在不合格库存，无法上架".L10N());
                var taskIdList = new List<double>();

                // Only grounding tasks for this LPN in CREATE or RELEASED state are reused.
                var tasks = taskService.GetTaskManagements(OperationType.Grounding,
                                                           callAgvData.WarehouseId,
                                                           p =>
                                                           p.LPN == callAgvData.Lpn &&
                                                           (p.TaskState == TaskState.CREATE ||
                                                            p.TaskState == TaskState.RELEASED));
                // locFrom.Id is read when new tasks are created, so FromLoc must resolve in that
                // case.
                var locFrom = locService.GetLocation(callAgvData.FromLoc, callAgvData.WarehouseId);
                if (tasks == null || tasks.Count == 0)
                {
                    //任务组
                   
                    var groundingData =
                            AppRuntime.Service.Resolve<AsnService>().GetNotGroudingAsnDisks(callAgvData.Lpn);
                        // A station-group destination passes its code; a storage destination
                        // passes an empty string, and taskIdList is the same list that
                        // CreateAgvInstruct later receives.
                        CreateGroudingTask(groundingData, callAgvData.Lpn, locFrom.Id, isStockStation ? "" : callAgvData.ToLoc, taskIdList);
                }
                else
                {
                    taskIdList = tasks.Select(f => f.Id).ToList();
                    // For a station group, every task drops its target location and takes the
                    // group code; for a storage location, only tasks with HasOptimizeTask set get
                    // the new location id, and the rest keep theirs.
                    if (!isStockStation)
                        //更新上架目标库位
                        tasks.ForEach(f => { f.LocationToId = null; f.StationGroupToCode = callAgvData.ToLoc; });
                    else tasks.Where(p => p.HasOptimizeTask == true).ForEach(f => f.LocationToId = location.Id);
                    RepositoryFactory.Save(tasks);
                }

                // location is null here when the destination is a station group.
                CreateAgvInstruct(callAgvData, location, isStockStation, taskIdList);

                transaction.Complete();
                return true;
            }
        }
        #endregion

        #region 通用方法


        /// <summary>
        /// 扫描识别:LPN/库位/物料/标签
        /// </summary>
        /// <param name="scanNo">扫描识别</param>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual DiskScanCollectData GetAutoScanFieldForPile(
            [ApiParameter("扫描识别")] string scanNo,            
            [ApiParameter("仓库")] double warehouseId)
        {
            // Checks the scan in a fixed order, pile first, then packing label, then storage
            // location, and the first match wins; it returns Type 1, 2 or 0 respectively.
            var returnData = new DiskScanCollectData();
            //库位logic
            var pile = AppRuntime.Service.Resolve<PileController>().GetPile(scanNo);
            if (pile != null)
            {
                // Only piles still in Create state can be received.
                if (pile.ItemState != CYVIVO.Inventory.Piles.ItemState.Create)
                {
                    throw new ValidationException("垛物料状态不是创建".L10N());
                }
                var pileDetail = pile.PileDetailList.FirstOrDefault();
                if (pileDetail == null)
                {
                    throw new ValidationException("垛明细表没有数据".L10N());
                }
                // The warehouse is checked against the first pile detail only.
                if (pileDetail.WarehouseId != warehouseId)
                {
                    throw new ValidationException("垛所在仓库不是当前登录仓库".L10N());
                }

                returnData.LpnModel = pile.Model;

                returnData.Type = 1;
                // Detail rows without a serial are skipped; if every row lacks one, the scan is
                // rejected.
                var pileDetails = pile.PileDetailList.Where(p => p.Sn.IsNotEmpty()).ToList();
                if(pileDetails.Count == 0 )
                {
                    throw new ValidationException("垛明细没有条码".L10N());
                }
                returnData.SnListData = new List<CollectDataBase>();
                pileDetails.ForEach(a =>
                {
                    // Each pile serial expands to its lowest-level labels, so one pile row can add
                    // several entries, each tagged with that serial.
                    var lowestPackingLabelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(a.Sn,
                                                                                                                            new EagerLoadOptions().LoadWithViewProperty());
                    lowestPackingLabelList.ForEach(p =>
                    {
                        returnData.SnListData.Add(SetData(p, a.Sn));
                    });
                });
                return returnData;
            }

            // Reached only when no pile matches the scanned code.
            var packing = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(scanNo, true, new EagerLoadOptions().LoadWithViewProperty());
            if (packing != null)
            {
                ValidatePackageNoNull(packing);
                var rst = DiskScanCheckSn(packing, warehouseId);
                rst.Type = 2;
                rst.No = packing.No;
                // Every turnover box model code is appended to LpnModels whatever the label is, so
                // DiskScanCheckSn's result must have a non-null LpnModels.
                var box = RF.GetAll<TurnoverBoxModel>();
                if (box.Count > 0)
                    box.ForEach(p =>
                        {
                            rst.LpnModels.Add(p.Code);
                        });
                return rst;
            }
            // A code may match locations in several warehouses, so the one in the current
            // warehouse is picked below.
            var slList = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(new List<string>{scanNo});
            if(slList.Any())
            {                
                returnData.Type = 0;
                var sl = slList.FirstOrDefault(p => p.WarehouseId == warehouseId);
                if (sl == null) throw new ValidationException("库位不是当前仓库的库位".L10N());
                if (sl.IsFrozen || sl.State == State.Deactived)
                    throw new ValidationException("库位已禁用或已冻结".L10N());
                if (!sl.IsAllowManualGrounding)
                    throw new ValidationException("库位不允许人工上架".L10N());
                returnData.IsLiKu = sl.IsAutomatedStorage;
                returnData.IsTempLoc= sl.IsTemporary;
                return returnData;
            }          
            // Nothing matched a pile, a label or a storage location.
            throw new ValidationException("扫描的内容有误!");
        }

        /// <summary>
        /// 扫盘收货:提交数据
        /// </summary>
        [ApiService("扫盘收货:提交数据")]
        public virtual List<DiskAsnDetailData> ScanDiskCollectSubmmit(
            [ApiParameter("提交数据")]DiskSubmmitData submitData)
        {
            if (submitData == null)
            {
                throw new ValidationException("扫盘收货提交数据不能为空".L10N());
            }
            // Only Type 1 or 2 passes; 0 and any other value is rejected.
            if (submitData.Type != 1 && submitData.Type != 2)
                throw new ValidationException("没有传入正确的类型参数".L10N());
            // Setting IsScanDisk to true is the only difference from DiskCollectSubmmit's path
            // into SubmmitDiskCollect.
            submitData.IsScanDisk = true;
            var returnValue = SubmmitDiskCollect(submitData);
            return returnValue;

        }
        /// <summary>
        /// 检查是否标签
        /// </summary>
        /// <param name="scanNo">扫描信息</param>
        [ApiService("检查是否标签")]
        public virtual bool CheckIsLabel(
                [ApiParameter("扫描信息")]string scanNo)
        {
            var labelCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(new List<string>() { scanNo });
            // The query gets a one-element list, so any positive count means the scanned code is a
            // label.
            return labelCount > 0;
        }
        /// <summary>
        /// 码盘理货:第一次扫描码盘理货标签
        /// </summary>
        [ApiService("码盘理货:第一次扫描码盘理货标签")]
        public virtual DiskScanCollectData DiskTallyScanSnFirst(
            [ApiParameter("仓库")]double warehouseId, 
            [ApiParameter("条码")]string no)
        {
            var packingService = AppRuntime.Service.Resolve<PackingLabelExService>();
            var packingSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packing = packingService.GetPackingLabel(no, true, new EagerLoadOptions().LoadWithViewProperty());
            ValidatePackageNoNull(packing);
            // Expands the scanned label to its lowest-level labels; the checks below run on these.
            var list = packingService.GetLowestPackingLabelEx(packing.No, new EagerLoadOptions().LoadWithViewProperty());
            
            // The warehouse extension returned here holds IsCheckFullDisk, which enables the
            // full-pallet quantity lookup.
            var whext = CheckLowerSns(list, warehouseId);
            // Scrapped labels are left out of the serial state lookup.
            var lSns = list.Where(p => !p.IsScrapped).Select(p => p.No).ToList();
            //获取最顶层
            var topPacking = list.FirstOrDefault(f => f.ItemId.HasValue);
            decimal packQty;
            packQty = 0;
            // Starts at 0 and becomes the Piece-level quantity of the item's package rule when the
            // full-disk check is on. Example: a Piece detail with Qty 20 gives 20; a rule with no
            // Piece detail gives null, which the return step turns into 0.
            decimal? fullPackQty = packQty;
            // topPacking is dereferenced here, so at least one lowest-level label must carry an
            // ItemId.
            if (whext.IsCheckFullDisk &&topPacking.ItemPackageRuleId>0)
            {
                var packDetails = AppRuntime.Service.Resolve<PackageController>()
                .GetItemPackageRuleDetails(topPacking.ItemPackageRuleId.Value);
                if (packDetails.Count > 0)
                    fullPackQty = packDetails.FirstOrDefault(f=> f.PackageUnitType == PackageUnitType.Piece)?.Qty;
            } 
            //检验包装单位必输项
            CheckPackUnit(topPacking, packing.No);

            var labelsnInfo = packingSnService.GetLabelSnLocationDatas(lSns);
            // Every lowest-level serial must be put away or shipped; an empty lookup passes.
            if (labelsnInfo.Count > 0 && labelsnInfo.Any(p => p.SNState != SNState.PutAway && p.SNState != SNState.Shipped))
                throw new ValidationException(
                           "标签[{0}]最下级条码状态不是“入库、出库”".L10nFormat(
                                                             packing.No));
            // The scanned code must not be bound to any pile that is still in Create state.
            var pileDetails = AppRuntime.Service.Resolve<PileController>().GetPileDetailsBySn(no,
                                                                                              CYVIVO.Inventory.Piles.
                                                                                                  ItemState.Create);
            if (pileDetails != null && pileDetails.Count > 0)
                throw new ValidationException("标签在垛表中不能绑定物料状态为创建的垛".L10N());
            var isHasColl = false;
            // The distinct ASN detail ids behind the labels come from their SourceId values.
            var asnDtlId = list.Where(f => f.SourceId > 0).Select(f => f.SourceId.Value).Distinct().ToList();
            // Any put-away serial means the pallet was already received, so all labels must share
            // one ASN number before the post-receipt checks run.
            if (labelsnInfo.Any(p => p.SNState == SNState.PutAway))
            {
                isHasColl = true;
                var asnno = list.FirstOrDefault().AsnNo;
                if (list.Any(f => f.AsnNo != asnno))
                    throw new ValidationException("标签绑定了多个ASN单号".L10N());
                FirstScanCheckAfterCollect(labelsnInfo, warehouseId, asnDtlId);
            }
            else if (list.All(f => f.SourceId.HasValue) && list.Select(f => f.AsnNo).Distinct().Count() == 1)
            {
                // Otherwise, when every label has a source and all share one ASN number,
                // CheckIfAfterCollect decides whether it was already received.
                isHasColl = CheckIfAfterCollect(asnDtlId);
            }

            // AsnNo is returned only for a pallet already received; otherwise it is an empty
            // string.
            var rst = SetReturnData(packing, !fullPackQty.HasValue ? 0 : fullPackQty.Value, list);
            if (isHasColl)
                rst.AsnNo = list.FirstOrDefault().AsnNo;
            else rst.AsnNo = string.Empty;
            return rst;


        }
        #endregion

    }
}
