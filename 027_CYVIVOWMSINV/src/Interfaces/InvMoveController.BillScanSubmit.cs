/*
 * Serves handheld scanning for inventory moves, both moves against a move bill and standard moves.
 * BillScanSn checks a scanned top-level packing label and its lowest-level labels, requires a
 * location unless the item's stock settings exempt it, and returns one row per lowest label; only
 * on the first scan does it also return the matching bill detail ids. BillSubmitDatas resolves
 * each submitted row's target location once per code and applies the same-ERP rule when it is
 * configured. Inside one "WMS" transaction it passes each row to HandleMoveInvTaskData and
 * UpdateItemLabelLocation, then executes the referenced bill details. The shared field
 * _pendingAllotTasks is cleared before that transaction, and RunPendingAllotRules runs after it.
 * GetAutoScanForInvMove classifies a scanned string, and GetInvMoveDatas pages stock data with the
 * quantity type forced.
 */
using System;
using System.Collections.Generic;

using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Move;
using CYVIVO.Warehouses;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Resources;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Core.Common;


using Newtonsoft.Json.Linq;
using CYVIVO;
using System.Linq;
using CYVIVO.Packages;
using CYVIVO.Domain.Validation;
namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController : DomainController, IInvMove
    {

        /// <summary>
		/// 按单移动：扫描标签
		/// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="sn">标签</param>
        /// <param name="taskIds">任务Id</param>
        /// <param name="isFirst">第一个标签</param>
        /// <param name="locCode">库位</param>
        /// <returns>返回符合的明细：List<double></returns> 
        [ApiService("按单移动：扫描标签")]
        [return: ApiReturn("返回符合的明细：List<double>")]
        public virtual BillScanSnReturnData BillScanSn([ApiParameter("仓库")] double warehouseId, [ApiParameter("标签")] string sn, [ApiParameter("任务Id")] List<double> taskIds, [ApiParameter("第一个标签")] bool isFirst,[ApiParameter("库位")] string locCode)
		{
            BillScanSnReturnData rst = new BillScanSnReturnData();
            List<double> dtlIds = new List<double>();
            var bs = Resolve<PackingLabelSnService>();
            // A label is treated as top-level only when it exists and its PackageNo is empty,
            // which means no parent package holds it; any other label is rejected before further
            // lookups.
            var pl = Resolve<PackingLabelExService>().GetPackingLabel(sn);
            if (pl == null || pl.PackageNo.IsNotEmpty())
                throw new ValidationException("扫描的标签不是最上级条码");
            var labelEagers = Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(sn);
            // The item id comes from the first lowest-level label, so every label is validated
            // against that item's stock settings; First throws when no lowest labels come back.
            var itemId = labelEagers.First().ItemId.Value;
            var itemStockData = Resolve<ItemExtController>().GetItemStockData(itemId);
            List<LabelSnLocationData> labelSns = null;
            if (itemStockData.IsSerialNumber == true)
            {
                // Only serial records in the WarehoueIn state are fetched. A count mismatch means
                // some lowest label is not in stock: for example, 5 labels with 4 records returned
                // rejects the scan.
                labelSns = bs.GetLabelSnLocationDatas(labelEagers.Select(p => p.No).ToList(), new List<SNState>(new SNState[] { SNState.WarehoueIn }));
                if (labelSns.Count!= labelEagers.Count)
                {
                    throw new ValidationException("最下级标签状态不是入库".L10N());
                }
                var labelEager = labelEagers.FirstOrDefault();
                // The package rule detail is looked up from the first label's rule id and packing
                // type, using 0 when either is null. It must exist and be a sequence level, so the
                // scan must reach down to serial-number labels.
                var packRuleDetail = Resolve<PackageController>().GetItemPackageRuleDetail(labelEager.ItemPackageRuleId.GetValueOrDefault(), labelEager.PackingTypeId.GetValueOrDefault());
                if (packRuleDetail == null || !packRuleDetail.IsSequence)
                {
                    throw new ValidationException("序列号物料，扫描的包装的最下级条码不是序列号层级".L10N());
                }
            }
            double? locId = null;
            // A location is required unless IsSerialNumber has a value and SerialModel is 0. For
            // example, with SerialModel 0 no location is checked and locId stays null for
            // GetBillScanSnReturnDtlIds.
            if (!itemStockData.IsSerialNumber.HasValue || itemStockData == null || itemStockData.SerialModel != 0)
            {
                if (locCode.IsNullOrEmpty())
                {
                    throw new ValidationException("库位不能为空".L10N());
                }
                var loc = Resolve<WarehouseController>().GetEffectiveLocation(warehouseId, locCode);
                if (loc == null)
                {
                    throw new ValidationException("库位[{0}]不是有效库位".L10nFormat(locCode));
                }
                locId = loc.Id;
            }
            // Detail ids are computed only for the first label of a session, from the bill details
            // behind the given tasks; later scans return an empty DtlIds list.
            if (isFirst)
            {
                var tasks = Resolve<TaskController>().GetTaskManagements(taskIds);
                var bills = Resolve<InventoryMoveController>().GetInventoryMoveDetails(tasks.Select(f => f.BillDtlId).ToList());
                dtlIds= GetBillScanSnReturnDtlIds(bills, pl, labelEagers, labelSns, locId);
            }
            // labelSns is null for non-serial items, which gives an empty list, so no location
            // lookup is made and the location codes stay null.
            var rstLocationIds = labelSns?.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList() ?? new List<double>();

            // Location codes are loaded in one batch and then read per label from this dictionary.
            var rstLocationDic = new Dictionary<double, EntityBaseData>();
            if (rstLocationIds.Any())
            {
                rstLocationDic = Resolve<WarehouseController>().GetLocationBaseDataDic(rstLocationIds);
            }
            rst.SnData = new PackinglabelSnData { ScanSn = sn };
            labelEagers.ForEach(f =>
            {
                // Every lowest label's quantity is validated, and an exception here aborts the
                // whole scan with no partial result.
                ValidationItemLabelQty(f.No, f.Qty);
                // Serial data is matched on Sn equal to the label No. For non-serial items all
                // fields taken from labelSn stay null.
                var labelSn = labelSns?.FirstOrDefault(a => a.Sn==f.No);
                EntityBaseData rLocBasedata = null;
                if (labelSn?.StorageLocationId is not null)
                {
                    rstLocationDic.TryGetValue(labelSn.StorageLocationId.Value, out rLocBasedata);
                }
                rst.SnData.SnList.Add(new SnDataBaseContainsPro
                {
                    ItemCode = f.ItemCode,
                    ItemName = f.ItemName,
                    Qty = f.Qty,
                    Sn = f.No,
                    UnitName = f.ItemUnitName,
                    ItemExtProp = f.ItemExtProp,
                    ItemExtPropName = f.ItemExtPropName,
                    LotCode=labelSn?.Lot,
                    Lpn=labelSn?.Lpn,
                    ProjectNo=labelSn?.ProjectNo,
                    StorageLocationCode=rLocBasedata?.Code,
                    StorerCode=labelSn?.StorerCode,
                    TaskNo=labelSn?.TaskNo,
                    WarehouseId=labelSn?.WarehouseId,
                    Status=labelSn?.OnhandState.ToLabel()
                });
            });
            rst.DtlIds = dtlIds;
            return rst;
		}

        /// <summary>
		/// 按单移动：提交数据
		/// </summary>
        /// <param name="datas">任务信息</param>
        [ApiService("按单移动：提交数据")]
        public virtual void BillSubmitDatas([ApiParameter("任务信息")] List<SubmitMoveTaskData> datas)
		{
            // Every row must carry a target location code; this is checked before any data is
            // read.
            if (datas.Any(f => f.ToLocCode.IsNullOrEmpty()))
            {
                throw new ValidationException("目标库位不能为空".L10N());
            }
            var whCtl = Resolve<WarehouseController>();
            var invMoveControllerr = Resolve<InventoryMoveController>();
            var taskController = Resolve<TaskController>();
            var taskIds = datas.Select(p => p.TaskId).Distinct().ToList();
            var tasks = taskController.GetTaskManagements(taskIds);
            // The bill id comes from the first row, and all bill details are looked up inside that
            // one bill with its details, items, lots and target locations eager-loaded.
            var billId = datas.FirstOrDefault().BillId;
            var invMove = RF.GetById<InventoryMove>(billId, new EagerLoadOptions().LoadWith(InventoryMove.InventoryMoveDetailListProperty)
                .LoadWith(InventoryMoveDetail.ItemProperty)
                .LoadWith(InventoryMoveDetail.LotProperty)
                .LoadWith(InventoryMoveDetail.TargetLocationProperty)
                .LoadWithViewProperty());
            var billDtlIds = datas.Select(p => p.BillDtlId).Distinct().ToList();
            // Only the bill details referenced by the submitted rows are kept; these are the
            // details executed at the end.
            var billDtls = invMove.InventoryMoveDetailList.Where(p => billDtlIds.Contains(p.Id)).ToList();

            var itemIds = tasks.Select(p => p.ItemId.Value).Distinct().ToList();
            var itemstockDatas = Resolve<ItemExtController>().GetItemStockData(itemIds);

            var lotLpnIds = datas.Select(p => p.LotLpnOnhandId).Distinct().ToList();
            var invOnhands = Resolve<InvOnhandController>().GetLotLpnOnhand(lotLpnIds);
            var instedLocDic = new Dictionary<string, StorageLocation>();
            var isSameErp = Resolve<IInvMove>().GetInvMoveIsSameErp();

            // All serial records of the bill are loaded once and then filtered per task inside the
            // loop.
            var invSnList = invMoveControllerr.GetInventoryMoveSns(billId);
            _pendingAllotTasks = null;
            // Per-row writes and the final execution share one transaction; an exception anywhere
            // skips Complete, so nothing is committed.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                datas.ForEach(data =>
                {
                    var task = tasks.FirstOrDefault(p => p.Id == data.TaskId);
                    var invMoveDtl = billDtls.FirstOrDefault(p => p.Id == data.BillDtlId);
                    var itemstockData = itemstockDatas.FirstOrDefault(p => p.ItemId == task.ItemId!.Value);
                    // Target locations are cached by code, so each code is resolved and validated
                    // once per submit.
                    if (!instedLocDic.ContainsKey(data.ToLocCode))
                    {
                        var toLoc = whCtl.GetEffectiveLocation(data.WarehouseId, data.ToLocCode);
                        whCtl.ValidateTargetLocationNotNull(toLoc, data.ToLocCode);
                        instedLocDic.Add(data.ToLocCode, toLoc);
                    }
                    if (isSameErp)
                    {
                        // The source location's ERP warehouse id is compared with the target's. A
                        // detail without a source location gives null, which fails unless the
                        // target's id is also null.
                        var errId = invMoveDtl.SourceLocation?.ErpWarehouseId;
                        var toErpId = instedLocDic[data.ToLocCode].ErpWarehouseId;
                        if (errId != toErpId)
                            throw new ValidationException("库存移动必须是相同ERP子库【来源库位ERP子库-{0}】间不同库位移动！".L10nFormat(invMoveDtl.SourceLocation?.ErpWarehouse?.Name));
                    }
                    var invMoveSns = invSnList.Where(p => p.InventoryMoveId == task.BillId
                                                        && p.InventoryMoveDetailId == task.BillDtlId)
                                                        .ToList();//具体单据明细内具体任务的Sn
                    // isInsted is true when the task's bill detail already has serial records.
                    bool isInsted = false;
                    if (invMoveSns.Any())
                    {
                        isInsted = true;
                    }
                    var delInvMoveSns = new EntityList<InventoryMoveSn>();
                    // Existing serial records whose SN is missing from the submitted barcodes are
                    // collected for deletion. An empty barcode list collects nothing.
                    if (data.BarcodeList.Any() && invMoveSns.Any())
                    {
                        //删除InventorySn表中明细的记录（从来没有创建过任务list的 检索出删除补回）
                        delInvMoveSns.AddRange(invMoveSns.Where(p => !data.BarcodeList.Contains(p.SN)).ToList());
                    }

                    var invOnhand = invOnhands.FirstOrDefault(p => p.Id == data.LotLpnOnhandId);
                    // After this call, UpdateItemLabelLocation moves the label location of the SNs
                    // collected in delInvMoveSns, not the submitted barcodes, to the target
                    // location id.
                    HandleMoveInvTaskData(data, task, invMove, invMoveDtl, invOnhand, itemstockData, instedLocDic[data.ToLocCode].Id, isInsted, delInvMoveSns);
                    //更新 移动相关的 库存信息
                    UpdateItemLabelLocation(delInvMoveSns.Select(p => p.SN).ToList(), instedLocDic[data.ToLocCode].Id);
                });
                //执行移动
                invMoveControllerr.ExecuteInventoryMoveDetail(billDtls);
                // Execution runs once over the filtered details after every row has been handled,
                // and Complete commits all of it together.
                trans.Complete();
            }
            // The pending allot rules run only after the transaction block has ended.
            RunPendingAllotRules();
            return;
		}

        /// <summary>
		/// 标准移动:扫描识别
		/// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyWord">扫描识别</param>
        /// <returns>返回扫描识别信息：MoveAutoData</returns> 
        [ApiService("标准移动:扫描识别")]
        [return: ApiReturn("返回扫描识别信息：MoveAutoData")]
        public virtual MoveAutoData GetAutoScanForInvMove([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord)
		{
            var autoData = new MoveAutoData();
            // The checks run in a fixed order: location (Type 0), LPN in this warehouse (Type 1),
            // packing label (Type 2), item code (Type 3). A string that matches a location is
            // never tried as an LPN or label.
            var location = Resolve<WarehouseController>().GetEffectiveLocation(warehouseId, keyWord);
            if (location != null)
            {
                autoData.Code = keyWord;
                autoData.LocCode = keyWord;
                autoData.Type = 0;
                return autoData;
            }
            else if (Resolve<InvOnhandController>().GetLotOnhandForAutoScan(warehouseId, e => e.Where(p => p.Lpn == keyWord)).ToList().Count > 0)
            {
                autoData.Code = keyWord;
                autoData.Lpn = keyWord;
                autoData.Type = 1;
                return autoData;
            }
            else if (Resolve<PackingLabelExService>().GetPackingLabel(keyWord,false, new EagerLoadOptions().LoadWithViewProperty()) is var pl && pl!=null)
            {
                // For a label, Code holds the label's item code rather than the scanned string.
                autoData.Code = pl.ItemCode;
                autoData.ItemCode = pl.ItemCode;
                autoData.Type = 2;
                // Location and LPN are filled only for sequence labels that have serial location
                // data.
                if (pl.IsSequence )
                {
                    var labelSn = Resolve<PackingLabelSnService>().GetLabelSnLocationViewDataByLabelId(pl.Id);
                    if (labelSn!=null)
                    {
                        autoData.LocCode = labelSn.LocationCode;
                        autoData.Lpn = labelSn.Lpn;
                    }
                }
                
                return autoData;
            }
            else if (Resolve<ItemController>().GetItems(new List<string> { keyWord }).FirstOrDefault() is var item && item != null)
            {
                autoData.Code = keyWord;
                autoData.ItemCode = keyWord;
                autoData.Type = 3;
                return autoData;
            }
            else
				throw new ValidationException("扫描的内容有误!");
		}

        /// <summary>
		/// 标准移动：获取待库存移动的数据
		/// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">关键查询</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回待库存移动数据集合：List<InvMoveAndAllocateData></returns> 
        [ApiService("标准移动：获取待库存移动的数据")]
        [return: ApiReturn("返回待库存移动数据集合：List<InvMoveAndAllocateData>")]
        public virtual List<InvMoveAndAllocateData> GetInvMoveDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("关键查询")] KeyWordData keyword, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
		{
            // QtyType is overwritten on the caller's KeyWordData before it is passed on to
            // GetInventoryDatas.
            keyword.QtyType = 1;
            var rst = GetInventoryDatas(warehouseId, keyword, pageNumber, pageSize);
            return rst;
        }
    }
}
