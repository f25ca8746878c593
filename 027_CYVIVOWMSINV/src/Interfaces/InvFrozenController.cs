/*
 * Turns warehouse stock records (LotLpnOnhand rows) into finished freeze or unfreeze bills and
 * serves the scanner screens that prepare them. Query methods page through freezable stock, check
 * that stock or a scanned label qualifies, and map the records or label serial numbers to screen
 * data. Each submit path builds a header with CreateBill and numbered details with CreateBillDtl
 * inside one "WMS" transaction scope. It saves the bill, posts one inventory transaction per
 * detail through AddAllotInvCollectData and FrozenInvTransaction, and updates the LPN state. When
 * GetIsFrozenSn is on, it also records serial numbers and sets their state. Order type 180, or
 * query type 0, means freeze; 190, or type 1, means unfreeze.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Frozen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace CYVIVO.WMS.INV.Interfaces
{
    public  class InvFrozenController:DomainController
    {
        /// <summary>
        /// Builds an unsaved bill header that is already in the Finish state and audited by the
        /// current identity at the current time, so no separate approval step follows. OrderType is
        /// FD only when orderType is exactly 180; every other value, 190 included, becomes ED. The
        /// bill number and the transaction come from InventoryFrozenController, and the transaction
        /// is looked up from the OrderType just set, so OrderType must be assigned before
        /// Transaction.
        /// </summary>
        private InventoryFrozen CreateBill(double warehouseId, int orderType, double reasonId)
        {
            var inventoryFrozen = new InventoryFrozen();
            inventoryFrozen.No = AppRuntime.Service.Resolve<InventoryFrozenController>().GetFrozenNo();
            inventoryFrozen.SourceType = CYVIVO.Inventory.Task.SourceType.WH;
            inventoryFrozen.WarehouseId = warehouseId;
            inventoryFrozen.OrderType = orderType == 180 ? Core.Enums.OrderType.FD : Core.Enums.OrderType.ED;
            inventoryFrozen.TransDate = DateTime.Now;
            inventoryFrozen.State = FrozenState.Finish;
            inventoryFrozen.Transaction = AppRuntime.Service.Resolve<InventoryFrozenController>().GetTransactions(inventoryFrozen.OrderType);
            inventoryFrozen.AuditById = AppRuntime.IdentityId;
            inventoryFrozen.AuditDate = DateTime.Now;
            inventoryFrozen.ReasonId = reasonId;
            return inventoryFrozen;
        }

        /// <summary>
        /// Builds one bill detail by copying the identifying fields of a stock record: item, lot,
        /// location, LPN, storer, project, task, area and extension properties. AvailableQty and
        /// FreezingQty are copied as they stand at this moment, and qty becomes OperationQty, the
        /// amount to freeze or unfreeze. The detail is linked back through LotLpnOnhandId and gets
        /// its Id at once, so serial rows built later can point to it before anything is saved.
        /// </summary>
        private InventoryFrozenDetail CreateBillDtl(CYVIVO.Inventory.Onhands.LotLpnOnhand onhand, string lineNo, decimal qty)
        {
            var frozenDtl = new InventoryFrozenDetail();
            frozenDtl.LineNo = lineNo;
            frozenDtl.State = FrozenState.Finish;
            frozenDtl.ItemId = onhand.ItemId;
            frozenDtl.LotCode = onhand.LotCode;
            frozenDtl.Lot = onhand.Lot;
            frozenDtl.StorageLocation = onhand.StorageLocation;
            frozenDtl.Lpn = onhand.Lpn;
            frozenDtl.AvailableQty = onhand.AvailableQty;
            frozenDtl.FreezingQty = onhand.FreezingQty;
            frozenDtl.OperationQty = qty;
            frozenDtl.OnhandState = onhand.State;
            frozenDtl.StorerCode = onhand.StorerCode;
            frozenDtl.ProjectNo = onhand.ProjectNo;
            frozenDtl.TaskNo = onhand.TaskNo;
            frozenDtl.StorageAreaId = onhand.StorageAreaId;
            frozenDtl.LotLpnOnhandId = onhand.Id;
            frozenDtl.ItemExtProp = onhand.ItemExtProp;
            frozenDtl.ItemExtPropName = onhand.ItemExtPropName;
            frozenDtl.GenerateId();
            return frozenDtl;
        }

        /// <summary>
        /// 标准冻结：获取待冻结/解冻数据
        /// </summary>
        /// <param name="warehouseId">仓库id</param>
        /// <param name="keyword">关键查询</param>
        /// <param name="orderType">操作类型</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <returns>返回待冻结/解冻数据集合:List<InvFrozenData></returns>
        [ApiService("标准冻结：获取待冻结/解冻数据")]
        [return: ApiReturn("返回待冻结/解冻数据集合:List<InvFrozenData>")]
        public virtual INV.Interfaces.Datas.DetailDatas GetFrozenDatas([ApiParameter("仓库id")] double warehouseId, [ApiParameter("关键查询")] INV.Interfaces.Datas.KeyWordData keyword, [ApiParameter("操作类型")] int orderType, [ApiParameter("页号")] int pageNumber, [ApiParameter("页码")] int pageSize)
        {
            // Results holds only the requested page, and an empty page throws inside
            // GetInventoryDatas before any reasons or totals are built.
            var result = new INV.Interfaces.Datas.DetailDatas();
            result.Results = GetInventoryDatas(warehouseId, keyword, orderType, pageNumber, pageSize);
            decimal availableQtyOfAll = 0, freezingQtyOfAll = 0;
            List<INV.Interfaces.Datas.ReasonDatas> frozenReasons = new List<INV.Interfaces.Datas.ReasonDatas>();
            List<INV.Interfaces.Datas.ReasonDatas> unfrozenReasons = new List<INV.Interfaces.Datas.ReasonDatas>();
            // Both reason lists are sent with every page so the screen can offer freeze and
            // unfreeze reasons without another call.
            var cons = AppRuntime.Service.Resolve<CYVIVO.Warehouses.ReasonController>().GetReasons(CYVIVO.Warehouses.ReasonType.CustomerInventoryFreeze);
            var decos = AppRuntime.Service.Resolve<CYVIVO.Warehouses.ReasonController>().GetReasons(CYVIVO.Warehouses.ReasonType.CustomerInventoryUnfreeze);
            cons.ForEach(p =>
            {
                var rst = new INV.Interfaces.Datas.ReasonDatas();
                rst.ReasonName = p.Name;
                rst.ResonId = p.Id;
                frozenReasons.Add(rst);
            });
            decos.ForEach(p =>
            {
                var rst = new INV.Interfaces.Datas.ReasonDatas();
                rst.ReasonName = p.Name;
                rst.ResonId = p.Id;
                unfrozenReasons.Add(rst);
            });
            result.FrozenReasons = frozenReasons;
            result.UnfrozenReasons = unfrozenReasons;
            // The totals and the category count cover only the rows on this page. For example,
            // rows with item codes A, A and B give Category 2 and add up the three rows'
            // quantities.
            List<string> category = new List<string>();
            result.Results.ForEach(item =>
                {
                    availableQtyOfAll += item.AvailableQty;
                    freezingQtyOfAll += item.FreezingQty;
                    if (!category.Contains(item.ItemCode))
                    {
                        category.Add(item.ItemCode);
                    }
                }
            );
            result.AvailableQtyOfAll = availableQtyOfAll;
            result.FreezingQtyOfAll = freezingQtyOfAll;
            result.Category = category.Count;
            // DataCount comes from a separate count query with the same warehouse, keyword and
            // order type but no paging. That makes it the total row count, which can be larger
            // than Results.Count.
            result.DataCount = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhandForFrozenCount(warehouseId, keyword, orderType);
            return result;
        }
        /// <summary>
        /// 批量冻结/解冻：确认
        /// </summary>
        /// <param name="data">确认冻结信息</param>
        [ApiService("批量冻结/解冻：确认")]
        public virtual void SubmitBathFrozenData([ApiParameter("确认冻结信息")] CYVIVO.WMS.INV.Interfaces.Datas.SubmitBathInvFrozneData data)
        {
            // A null request and an empty id list both report the same "submission is empty"
            // message.
            var unfrozenMsg = "提交信息为空".L10N();
            if (data == null)
            {
                throw new Domain.Validation.ValidationException(unfrozenMsg);
            }
            if (data.LotLpnOnhandIdList.Count == 0)
            {
                throw new Domain.Validation.ValidationException(unfrozenMsg);
            }
            // Only a positive order type is checked here. SubmitBathFrozen takes 180 as freeze and
            // any other value as unfreeze.
            if (data.OrderType <= 0)
            {
                throw new Domain.Validation.ValidationException("操作类型不能为空".L10N());
            }
            SubmitBathFrozen(data);
        }

        /// <summary>
        /// Freezes or unfreezes a list of stock records by id as one bill. Each detail's operation
        /// quantity is the record's whole available quantity for order type 180, and its whole
        /// frozen quantity otherwise. Unlike SubmitFrozen, no quantity or serial-number checks are
        /// made here.
        /// </summary>
        public virtual void SubmitBathFrozen(CYVIVO.WMS.INV.Interfaces.Datas.SubmitBathInvFrozneData data)
        {
            var InvTransCtl = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>();
            var invFrozenCtl = AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>();
            using (var transcation=Data.DbAccesserFactory.TransactionScope("WMS"))
            {
                // The header, every detail, the inventory transactions and the LPN update all run
                // inside this scope and are only completed at the end.
                var inventoryFrozen = CreateBill(data.WarehouseId, data.OrderType,data.ReasonId);
                //创建明细数据
                int lineNo = 0;
                data.LotLpnOnhandIdList.ForEach(
                    item =>
                    {
                        var onhand = RF.GetById<CYVIVO.Inventory.Onhands.LotLpnOnhand>(item);
                        // The next line number is one more than the largest numeric LineNo already
                        // on the bill, and "1" for the first detail. For example, existing "1" and
                        // "2" give "3". A LineNo that does not parse counts as 1 in the Max.
                        var frozenDtl = CreateBillDtl(onhand, inventoryFrozen.Detail.Count == 0?"1":inventoryFrozen.Detail.Max(p =>
                        {
                            if (int.TryParse(p.LineNo, out lineNo))
                            {
                                return lineNo + 1;
                            }
                            return 1;
                        }).ToString(),data.OrderType==180?onhand.AvailableQty:onhand.FreezingQty);
                        inventoryFrozen.Detail.Add(frozenDtl);
                    
                    });
                //保存数据
                RepositoryFactory.Save(inventoryFrozen);
            
                // The employee code is looked up once and reused for every detail's transaction.
                var employeeCode = AppRuntime.Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                //修改库存事务
                inventoryFrozen.Detail.ForEach(item =>
                {
                    // Each detail gets a fresh collect list and its own FrozenInvTransaction call,
                    // so one transaction is posted per stock record.
                    List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> invCollects = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    invCollects = invFrozenCtl.AddAllotInvCollectData(inventoryFrozen, item, invCollects, employeeCode);
                    InvTransCtl.FrozenInvTransaction(invCollects);
                });
                //更新库存lpn状态
                invFrozenCtl.UpdateInvFrozenLpn(inventoryFrozen);
                // Reached only if every save and posting above succeeded without throwing.
                transcation.Complete();
            }
        }
        /// <summary>
        /// 标准冻结：冻结
        /// </summary>
        /// <param name="data">确认冻结信息</param>
        public virtual double SubmitFrozen(CYVIVO.WMS.INV.Interfaces.Datas.SubmitInvFrozneData data)
        {
            // Freezes or unfreezes a set quantity of a single stock record. It validates the
            // quantity and the LPN location, saves a one-detail bill, and checks and stores serial
            // numbers when enabled. Then it posts the inventory transaction, updates the LPN and
            // returns the new bill's Id.
            using (var transcation = Data.DbAccesserFactory.TransactionScope("WMS"))
            {
                var invFrozenCtl = AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>();
                var onhand = RF.GetById<CYVIVO.Inventory.Onhands.LotLpnOnhand>(data.LotLpnOnhandId);
                if (onhand != null)
                {
                    // The quantity checks only run when the stock record is found. For a freeze
                    // the quantity must lie in (0, AvailableQty], and for an unfreeze in (0,
                    // FreezingQty]. For example, with AvailableQty 5, a freeze of 6 or of 0 is
                    // rejected.
                    if (data.OrderType == 180 && (data.Qty <= 0 || data.Qty > onhand.AvailableQty))
                    {
                        throw new Domain.Validation.ValidationException("需冻结量不正确");
                    }
                    if (data.OrderType == 190 && (data.Qty <= 0 || data.Qty > onhand.FreezingQty))
                    {
                        throw new Domain.Validation.ValidationException("需解冻量不正确");
                    }
                }

                // An LPN may only hold available stock in one location. If a real LPN (not empty
                // and not "*") still has available quantity in a location other than the one
                // resolved from LocCode, the request is rejected.
                var lpnonhand = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhand(data.Lpn, true);
                StorageLocation location = AppRuntime.Service.Resolve<WarehouseController>().GetEffectiveLocation(data.WarehouseId, data.LocCode, true);

                if (!string.IsNullOrEmpty(data.Lpn) && data.Lpn != "*" && lpnonhand.AvailableQty > 0 && lpnonhand.StorageLocationId != location.Id)
                {
                    throw new Domain.Validation.ValidationException("LPN不允许同时在不同的库位中存在");
                }
                int lineNo = 0;
                var inventoryFrozen = CreateBill(data.WarehouseId, data.OrderType, data.ReasonId);
                // The header Id is generated before saving so the detail and any serial rows can
                // reference it.
                inventoryFrozen.GenerateId();
                var frozenDtl = CreateBillDtl(onhand, inventoryFrozen.Detail.Count == 0 ? "1" : inventoryFrozen.Detail.Max(p =>
                {
                    if (int.TryParse(p.LineNo, out lineNo))
                    {
                        return lineNo + 1;
                    }
                    return 1;
                }).ToString(), data.Qty);

                inventoryFrozen.Detail.Add(frozenDtl);

                // The bill is saved before the serial-number rows, and before the inventory
                // posting that reads from the bill.
                RepositoryFactory.Save(inventoryFrozen);

                // Serial-number handling runs only when serial freezing is switched on and the
                // item is serial-numbered. In that case the scanned serials in data.Sns must match
                // the new detail exactly.
                if (AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>().GetIsFrozenSn())
                {
                    if (onhand != null)
                    {
                        var stock = AppRuntime.Service.Resolve<Common.ItemExtController>().GetItemStockData(onhand.ItemId);

                        if (stock.IsSerialNumber.GetValueOrDefault())
                        {
                            var snList = AppRuntime.Service.Resolve<Labels.PackingLabelSnService>().GetPackingLabelSns(data.Sns, new EagerLoadOptions().LoadWithViewProperty());
                            if (snList.Count > 0)
                            {
                                // The scanned serial quantities must add up to the detail's
                                // operation quantity. For example, serials of 2 and 3 pass only
                                // when Qty is 5.
                                if (snList.Sum(a => a.Qty) != frozenDtl.OperationQty.GetValueOrDefault())
                                    throw new Domain.Validation.ValidationException("序列号数量不等于明细需要操作数".L10N());

                                if (snList.Where(f => f.ItemId != frozenDtl.ItemId || f.ItemExtPropName != frozenDtl.ItemExtPropName).Any())
                                    throw new Domain.Validation.ValidationException("序列号物料、扩展属性跟明细不一致".L10N());

                                // The warehouse must always match. The location only has to match
                                // under SerialModel.NoMgr.
                                if (snList.Where(f => f.WarehouseId != inventoryFrozen.WarehouseId || (stock.SerialModel == Common.SerialModel.NoMgr && f.StorageLocationId != frozenDtl.StorageLocationId)).Any())
                                    throw new Domain.Validation.ValidationException("序列号仓库、库位跟明细不一致".L10N());

                                // Because && binds tighter than ||, the lot must always match,
                                // while the LPN only has to match under SerialModel.NoMgr.
                                if (snList.Where(f => f.Lot != frozenDtl.Lot.Code || stock.SerialModel == Common.SerialModel.NoMgr && f.Lpn != frozenDtl.Lpn).Any())
                                    throw new Domain.Validation.ValidationException("序列号批次、LPN跟明细不一致".L10N());

                                if (snList.Where(f => f.StorerCode != frozenDtl.StorerCode || f.ProjectNo != frozenDtl.ProjectNo || f.TaskNo != frozenDtl.TaskNo || f.OnhandState != frozenDtl.OnhandState).Any())
                                    throw new Domain.Validation.ValidationException("序列号库存状态、项目号、任务号、货主跟明细不一致".L10N());

                                var inventoryFrozenSns = AddFrozenSn(frozenDtl, snList);
                                RepositoryFactory.Save(inventoryFrozenSns);
                            }
                            else
                            {
                                // Serial freezing is on and the item is serial-numbered, but none
                                // of the scanned serials were found.
                                throw new Domain.Validation.ValidationException("序列号不存在".L10N());
                            }
                            //更改序列号状态
                            AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>().SetSnState(inventoryFrozen.OrderType, data.Sns);
                        }
                    }
                }
                //修改库存事务
                List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> invCollects = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                // The posting below uses a collect list built from the single detail, in the same
                // way as the batch paths.
                var employeeCode = AppRuntime.Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                invCollects = invFrozenCtl.AddAllotInvCollectData(inventoryFrozen, frozenDtl, invCollects, employeeCode);
                AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>().FrozenInvTransaction(invCollects);
                //更新库存lpn状态
                invFrozenCtl.UpdateInvFrozenLpn(inventoryFrozen);
                transcation.Complete();
                return inventoryFrozen.Id;
            }

        }

        /// <summary>
        /// Maps each packing label serial to a serial row under the given detail, copying its bill
        /// id, detail id and line number. Nothing is saved here; the caller saves the returned
        /// list. An empty input gives an empty list.
        /// </summary>
        private EntityList<INV.Frozen.InventoryFrozenSn> AddFrozenSn(InventoryFrozenDetail frozenDtl, EntityList<WMS.Common.PackingLabelSn> labelSns)
        {
            var inventoryFrozenSns = new EntityList<INV.Frozen.InventoryFrozenSn>();
            labelSns.ForEach(p =>
            {
                var bigSn = new INV.Frozen.InventoryFrozenSn
                {
                    ItemId = p.ItemId,
                    InventoryFrozenId = frozenDtl.InventoryFrozenId,
                    InventoryFrozenDetailId = frozenDtl.Id,
                    LineNo = frozenDtl.LineNo,
                    PackageNo = p.PackingLabelPackageNo,
                    Qty = p.Qty,
                    SN = p.Sn
                };
                inventoryFrozenSns.Add(bigSn);
            });
            return inventoryFrozenSns;
        }

        /// <summary>
        /// Loads one page of freezable or unfreezable stock and shapes it for display. An empty
        /// result throws instead of returning an empty list.
        /// </summary>
        public virtual List<INV.Interfaces.Datas.FrozenDatas> GetInventoryDatas(double warehouseId, INV.Interfaces.Datas.KeyWordData keyword, int type, int pageNumber, int pageSize)
        {
            var datas = new List<INV.Interfaces.Datas.FrozenDatas>();
            var onhands = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().GetLotLpnOnhandForFrozen(warehouseId, keyword, type, pageNumber, pageSize);
            if (onhands.Count == 0)
            {
                throw new Domain.Validation.ValidationException("没有查询到可用库存!".L10N());
            }
            onhands.ForEach(p =>
                {
                    INV.Interfaces.Datas.FrozenDatas data = new INV.Interfaces.Datas.FrozenDatas();
                    data.LotLpnOnhandId = p.Id;
                    data.LocationId = p.StorageLocationId;
                    data.LocationCode = p.StorageLocationCode;
                    // A "*" in LPN, storer or project is shown as an empty string. Lot code and
                    // task number are passed through unchanged.
                    data.Lpn = p.Lpn == "*" ? string.Empty : p.Lpn;
                    data.StorerCode = p.StorerCode == "*" ? string.Empty : p.StorerCode;
                    data.ItemCode = p.ItemCode;
                    data.ItemName = p.ItemName;
                    data.ProjectNo = p.ProjectNo == "*" ? string.Empty : p.ProjectNo;
                    data.LotCode = p.LotCode;
                    data.AvailableQty = p.AvailableQty;
                    data.FreezingQty = p.FreezingQty;
                    // State is sent as its display label, not as the enum value.
                    data.State = p.State.ToLabel();
                    data.ItemUnitName = p.UnitName;
                    data.ItemSpecificationModel = p.ItemSpecificationModel;
                    data.TaskNo = p.TaskNo;
                    data.ExtensionProperty = p.ItemExtPropName;    
                    datas.Add(data);
                });
            return datas;
        }

        /// <summary>
        /// 标准冻结：检测LPN库存
        /// </summary>
        /// <param name="type">类型0-冻结 1解冻</param>
        /// <returns>无</returns>
        [ApiService("标准冻结：检测LPN库存")]
        public virtual void CheckLpnOnhand([ApiParameter("类型0-冻结 1解冻")] int type, [ApiParameter("仓库")] double warehouseId, [ApiParameter("LPN")] string lpn)
        {
            // Type 0 checks for stock that can be frozen, and type 1 for stock that can be
            // unfrozen. A type other than 0 or 1 never throws.
            var lotLpnOnhands = Query<CYVIVO.Inventory.Onhands.LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.Lpn == lpn);
            if (type == 0)
            {
                lotLpnOnhands.Where(p => p.AvailableQty > 0);
            }
            else
            {
                lotLpnOnhands.Where(p => p.FreezingQty > 0);
            }

            var count = lotLpnOnhands.Count();

            if (count == 0 && type == 0)
            {
                throw new Domain.Validation.ValidationException("当前没有可用数大于0的库存".L10N());
            }
            if (count == 0 && type == 1)
            {
                throw new Domain.Validation.ValidationException("当前没有冻结数大于0的库存".L10N());
            }
        }
        /// <summary>
        /// 标准冻结：扫描物料、标签获取库存
        /// </summary>
        /// <param name="onhandQueryData">库存参数</param>
        /// <returns>返回待库存数据:List<PackOnhandData></returns>
        [ApiService("标准冻结：扫描物料、标签获取库存")]
        [return: ApiReturn("返回待库存数据:List<PackOnhandData>")]
        public virtual List<PackOnhandData> GetLpnOnhand([ApiParameter("库存参数")] INV.Interfaces.Datas.OnhandQueryData onhandQueryData)
        {
            // Loads the matching stock records, which throws when none are found, and returns them
            // in the PackOnhandData shape.
            if (onhandQueryData == null)
            {
                throw new Domain.Validation.ValidationException("库存参数为空".L10N());
            }
            var onhands = GetLotLpnOnhands(onhandQueryData);
            return ReturnOnhandData(onhandQueryData.Type, onhands);
        }
        /// <summary>
        /// 标准冻结：扫描标签获取库存后
        /// </summary>
        /// <param name="warehouseId">仓库</param>
        /// <param name="no">标签</param>
        /// <param name="type">类型</param>
        /// <returns>返回最下级条码数据:List<PackinglabelSnData></returns>
        [ApiService("标准冻结：扫描标签获取库存后")]
        [return: ApiReturn("返回最下级条码数据:List<PackinglabelSnData>")]
        public virtual PackinglabelSnData ScanNoAfterOnhand([ApiParameter("仓库")] double warehouseId, [ApiParameter("标签")] string no, [ApiParameter("类型")] int type = 0)
        {
            // Validates a scanned label and lists its lowest-level labels for freezing (type 0) or
            // unfreezing (any other type). For serial-numbered items it also checks each serial's
            // state, warehouse and package assignment, and fills in location data. It throws when
            // the label does not exist, is voided, or fails any check.
            var packingLabelSnService = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelSnService>();
            var locCon = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var packCon = AppRuntime.Service.Resolve<WMS.Common.PackingLabelAssignController>();
            var baseData = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetLabelBaseData(no, false);

            var rst = new PackinglabelSnData();
            rst.ScanSn = no;
            rst.SnList = new List<SnDataBaseContainsPro>();

            if (baseData != null)
            {
                // The scanned label must have a positive quantity, must not be a mixed pack, must
                // carry an item and must have no parent label. Only a top-level, single-item label
                // is accepted.
                if (baseData.Qty <= 0)
                {
                    throw new Domain.Validation.ValidationException("标签条码:[{0}]数量必须大于零".L10nFormat(no));
                }

                if (baseData.IsMixPacking)
                {
                    throw new Domain.Validation.ValidationException("标签条码:[{0}]不能扫混包标签".L10nFormat(no));
                }
                if (baseData.ItemId.HasValue == false)
                {
                    throw new Domain.Validation.ValidationException("标签条码:[{0}]为空标签".L10nFormat(no));
                }
                if (baseData.PackageNo.IsNotEmpty())
                {
                    throw new Domain.Validation.ValidationException("标签条码不能有上级标签".L10N());
                }

                // locDic and sns stay empty for items without serial numbers, so
                // SetBaseContainsPro then fills only the label's own fields.
                Dictionary<double, StorageLocation> locDic = new Dictionary<double, StorageLocation>();
                var labels = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetLowestLabelEagerDatas(no);

                List<Labels.LabelSnLocationData> sns = new List<Labels.LabelSnLocationData>();

                var stock = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemStockData(baseData.ItemId.Value);

                if (stock.IsSerialNumber.GetValueOrDefault())
                {
                    sns = packingLabelSnService.GetLabelSnLocationDatas(labels.Select(f => f.No).ToList());
                    // Every lowest-level serial must be in stock for a freeze, or frozen for an
                    // unfreeze, as decided by CheckLabelSnState.
                    CheckLabelSnState(type, sns);

                    if (sns.Any(p => p.WarehouseId != warehouseId))
                    {
                        throw new Domain.Validation.ValidationException("最下级标签的仓库不是当前仓库".L10N());
                    }
                    // Under SerialModel.NoMgr, a label that still has package assignment records
                    // is rejected.
                    if (stock.SerialModel == Common.SerialModel.NoMgr && packCon.GetPackingAssignCount(no) > 0)
                    {
                        throw new Domain.Validation.ValidationException("扫描标签在包装分配表不能存在".L10N());
                    }
                    CheckPcbInspWh(new List<string> { no });

                    // Only positive location ids are looked up, and they are loaded in one call
                    // and keyed by Id for SetBaseContainsPro.
                    var locIds = sns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).ToList();
                    if (locIds.Any())
                    {
                        locDic = locCon.GetStorageLocations(locIds).ToDictionary(p => p.Id);
                    }

                    if (AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>().GetIsFrozenSn())
                    {
                        CheckLabelSnState(type, sns);
                    }
                }
                // One row is built per lowest-level label returned for the scanned number.
                labels.ForEach(p =>
                {
                    var model = SetBaseContainsPro(p, locDic, stock, sns);
                    rst.SnList.Add(model);
                });
            }
            else
            {
                throw new Domain.Validation.ValidationException("标签不存在或已作废".L10N());
            }
            return rst;
        }

        /// <summary>
        /// Type 0 requires every serial to be in SNState.Stock. Any other type requires
        /// SNState.Freezed. The first serial that does not match makes it throw, and an empty list
        /// always passes.
        /// </summary>
        private void CheckLabelSnState(int type, List<Labels.LabelSnLocationData> sns)
        {
            if (type == 0)
            {
                if (sns.Any(p => p.SNState != WMS.Common.SNState.Stock))
                {
                    throw new Domain.Validation.ValidationException("最下级标签的状态不是入库".L10N());
                }
            }
            else
            {
                if (sns.Any(p => p.SNState != WMS.Common.SNState.Freezed))
                {
                    throw new Domain.Validation.ValidationException("最下级标签的状态不是冻结".L10N());
                }
            }
        }

        /// <summary>
        /// Builds one screen row from a label. The item, lot, quantity, serial number and unit
        /// always come from the label. Location, ownership and state come from the matching
        /// serial's location record, and only when the item is serial-numbered and such a record
        /// exists.
        /// </summary>
        public virtual SnDataBaseContainsPro SetBaseContainsPro(Labels.LabelEagerData data, Dictionary<double, StorageLocation> locDic, Common.ItemStockData stock, List<Labels.LabelSnLocationData> sns)
        {
            if (data == null)
            {
                throw new Domain.Validation.ValidationException("标签不存在或已作废".L10N());
            }
            if (stock == null)
            {
                throw new Domain.Validation.ValidationException("物料信息为空".L10N());
            }

            SnDataBaseContainsPro rst = new SnDataBaseContainsPro();
            rst.ItemCode = data.ItemCode;
            rst.ItemName = data.ItemName;
            rst.ItemExtProp = data.ItemExtProp;
            rst.ItemExtPropName = data.ItemExtPropName;

            rst.LotCode = data.Lot;
            rst.Qty = data.Qty;
            rst.Sn = data.No;
            rst.UnitName = data.ItemUnitName;

            //料号是否批次、库位维护
            if (stock.IsSerialNumber.GetValueOrDefault())
            {
                // The serial record is matched by serial number equal to the label number.
                var snLoc = sns.FirstOrDefault(f => f.Sn == data.No);
                if (snLoc != null)
                {
                    rst.ProjectNo = snLoc.ProjectNo;
                    rst.Lpn = snLoc.Lpn;
                    rst.TaskNo = snLoc.TaskNo;
                    rst.StorerCode = snLoc.StorerCode;
                    // The location code is filled only when the serial's location was loaded into
                    // locDic.
                    if (snLoc.StorageLocationId.HasValue && locDic.ContainsKey(snLoc.StorageLocationId.Value))
                    {
                        rst.StorageLocationCode = locDic[snLoc.StorageLocationId.Value].Code;
                    }
                    rst.WarehouseId = snLoc.WarehouseId;
                    // IsBatch is true only when the item's batch flag is present and true.
                    // IsLocation is true only under SerialModel.NoMgr.
                    rst.IsBatch = stock.IsBatch.HasValue && stock.IsBatch.GetValueOrDefault();
                    rst.IsSerialNumber = true;
                    rst.IsLocation = stock.SerialModel == Common.SerialModel.NoMgr;
                    rst.Status = snLoc.OnhandState.ToLabel();
                }
            }
            return rst;
        }

        public virtual void CheckPcbInspWh(List<string> packnos)
        {
        }

        /// <summary>
        /// 标准冻结：获取原因
        /// </summary>
        /// <param name="type">类型0-冻结 1解冻</param>
        /// <returns>返回原因集合:List<InvFrozenData></returns>
        [ApiService("标准冻结：获取原因")]
        [return: ApiReturn("返回原因集合:List<InvFrozenData>")]
        public virtual List<INV.Interfaces.Datas.ReasonDatas> GetFrozenReason([ApiParameter("类型0-冻结 1解冻")] int type)
        {
            // Type 0 returns freeze reasons and type 1 unfreeze reasons. Any other type returns an
            // empty list.
            var rst = new List<INV.Interfaces.Datas.ReasonDatas>();
            EntityList<CYVIVO.Warehouses.Reason> reasons = new EntityList<CYVIVO.Warehouses.Reason>();
            if (type == 0)
            {
                reasons = AppRuntime.Service.Resolve<CYVIVO.Warehouses.ReasonController>().GetReasons(CYVIVO.Warehouses.ReasonType.CustomerInventoryFreeze);
            }
            if (type == 1)
            {
                reasons = AppRuntime.Service.Resolve<CYVIVO.Warehouses.ReasonController>().GetReasons(CYVIVO.Warehouses.ReasonType.CustomerInventoryUnfreeze);
            }
            reasons.ForEach(p =>
            {
                var data = new INV.Interfaces.Datas.ReasonDatas();
                data.ReasonName = p.Name;
                data.ResonId = p.Id;
                rst.Add(data);
            });
            return rst;
        }




        /// <summary>
        /// 标准冻结/解冻：确认
        /// </summary>
        /// <param name="data">确认冻结信息</param>
        [ApiService("标准冻结/解冻：确认")]
        public virtual void SubmitFrozenDatas([ApiParameter("确认冻结信息")] CYVIVO.WMS.INV.Interfaces.Datas.SubmitInvFrozneData data)
        {
            // Rejects a null request, a non-positive stock record id and a non-positive order type
            // before SubmitFrozen runs.
            if (data == null)
            {
                throw new Domain.Validation.ValidationException("确认冻结提交的数据不能为空".L10N());
            }
            if (data.LotLpnOnhandId <= 0)
            {
                throw new Domain.Validation.ValidationException("库存id不能为空".L10N());
            }
            if (data.OrderType <= 0)
            {
                throw new Domain.Validation.ValidationException("操作类型不能为空".L10N());
            }
            SubmitFrozen(data);
        }
        /// <summary>
        /// 批量冻结解冻：检测库存
        /// </summary>
        /// <param name="onhandQueryData">库存参数</param>
        [ApiService("批量冻结解冻：检测库存")]
        public virtual void BatchCheckLpnOnhand([ApiParameter("库存参数")] INV.Interfaces.Datas.OnhandQueryData onhandQueryData)
        {
            // Counts matching stock while excluding records in the Disqualification state, then
            // throws a type-specific message when nothing matches. Type 0 is freeze and type 1 is
            // unfreeze, and other types never throw.
            var onhands = Query<CYVIVO.Inventory.Onhands.LotLpnOnhand>().Where(p => p.WarehouseId == onhandQueryData.WarehouseId
               && p.State != CYVIVO.Inventory.Onhands.OnhandState.Disqualification);
            if (onhandQueryData.Lpn.IsNotEmpty())
            {
                onhands.Where(p => p.Lpn == onhandQueryData.Lpn);
            }
            if (onhandQueryData.ItemCode.IsNotEmpty())
            {
                onhands.Where(p => p.Item.Code == onhandQueryData.ItemCode);
            }
            if (onhandQueryData.LotCode.IsNotEmpty())
            {
                onhands.Where(p => p.Lot.Code == onhandQueryData.LotCode);
            }
            if (onhandQueryData.ProjectNo.IsNotEmpty())
            {
                onhands.Where(p => p.ProjectNo == onhandQueryData.ProjectNo);
            }
            if (onhandQueryData.StorerCode.IsNotEmpty())
            {
                onhands.Where(p => p.StorerCode == onhandQueryData.StorerCode);
            }
            if (onhandQueryData.StorageLocationCode.IsNotEmpty())
            {
                onhands.Where(p => p.StorageLocation.Code == onhandQueryData.StorageLocationCode);
            }
            if (onhandQueryData.Type == 0)
            {
                onhands.Where(p => p.AvailableQty > 0);
            }
            else
            {
                onhands.Where(p => p.FreezingQty > 0);
            }

            var count = onhands.Count();

            if (count == 0 && onhandQueryData.Type == 0)
            {
                throw new Domain.Validation.ValidationException("当前没有可用数大于0而且不是未质检的库存".L10N());
            }
            if (count == 0 && onhandQueryData.Type == 1)
            {
                throw new Domain.Validation.ValidationException("当前没有冻结数大于0而且不是未质检的库存".L10N());
            }
        }

        /// <summary>
        /// Returns the stock records matching the query with view properties eagerly loaded,
        /// skipping Disqualification records. When nothing matches and Type is 0 or 1, it throws
        /// unless isthrow is false. With isthrow false, or any other Type, it returns an empty
        /// list.
        /// </summary>
        public virtual EntityList<CYVIVO.Inventory.Onhands.LotLpnOnhand> GetLotLpnOnhands(INV.Interfaces.Datas.OnhandQueryData onhandQueryData, bool isthrow = true)
        {

            var onhands = Query<CYVIVO.Inventory.Onhands.LotLpnOnhand>().Where(p => p.WarehouseId == onhandQueryData.WarehouseId
                && p.State != CYVIVO.Inventory.Onhands.OnhandState.Disqualification);

            if (onhandQueryData.StorageLocationCode.IsNotEmpty())
            {
                onhands.Where(p => p.StorageLocation.Code == onhandQueryData.StorageLocationCode);
            }
            if (onhandQueryData.Lpn.IsNotEmpty())
            {
                onhands.Where(p => p.Lpn == onhandQueryData.Lpn);
            }
            if (onhandQueryData.ItemCode.IsNotEmpty())
            {
                onhands.Where(p => p.Item.Code == onhandQueryData.ItemCode);
            }
            if (onhandQueryData.LotCode.IsNotEmpty())
            {
                onhands.Where(p => p.Lot.Code == onhandQueryData.LotCode);
            }
            if (onhandQueryData.ProjectNo.IsNotEmpty())
            {
                onhands.Where(p => p.ProjectNo == onhandQueryData.ProjectNo);
            }
            if (onhandQueryData.StorerCode.IsNotEmpty())
            {
                onhands.Where(p => p.StorerCode == onhandQueryData.StorerCode);
            }
            if (onhandQueryData.ItemExtPropName.IsNotEmpty())
            {
                onhands.Where(p => p.ItemExtProp == onhandQueryData.ItemExtPropName || p.ItemExtPropName == onhandQueryData.ItemExtPropName);
            }
            if (onhandQueryData.Type == 0)
            {
                onhands.Where(p => p.AvailableQty > 0);
            }
            if (onhandQueryData.Type == 1)
            {
                onhands.Where(p => p.FreezingQty > 0);
            }
            onhands.Where(p => p.Qty > 0);

            if (onhandQueryData.Qty > 0)
            {
                onhands.Where(p => p.AvailableQty >= onhandQueryData.Qty);
            }
            var rst = onhands.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (!rst.Any() && onhandQueryData.Type == 0 && isthrow)
            {
                throw new Domain.Validation.ValidationException("当前没有可用数大于0而且不是未质检的库存".L10N());
            }
            if (!rst.Any() && onhandQueryData.Type == 1 && isthrow)
            {
                throw new Domain.Validation.ValidationException("当前没有冻结数大于0而且不是未质检的库存".L10N());
            }

            return rst;
        }

        /// <summary>
        /// Maps stock records to PackOnhandData. Qty is the available quantity, and frozen and
        /// allotted quantities are sent separately. Item stock settings are loaded in one call for
        /// all item ids and then matched per record.
        /// </summary>
        public virtual List<PackOnhandData> ReturnOnhandData(int? type, EntityList<CYVIVO.Inventory.Onhands.LotLpnOnhand> onhands)
        {
            var rst = new List<PackOnhandData>();
            var stocks = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>().GetItemStockData(onhands.Select(f => f.ItemId).ToList());
            onhands.ForEach(p =>
            {
                var stock = stocks.FirstOrDefault(f => f.ItemId == p.ItemId);
                var data = new PackOnhandData();
                data.Id = p.Id;
                data.ItemCode = p.ItemCode;
                data.ItemName = p.ItemName;
                data.ItemSpecificationModel = p.ItemSpecificationModel;
                data.ItemManagerName = p.ItemManagerName;
                data.ItemExtProp = p.ItemExtProp;
                data.ItemExtPropName = p.ItemExtPropName;
                data.ItemId = p.ItemId;
                data.ItemUnitName = p.UnitName;
                data.LocCode = p.StorageLocationCode;
                data.LotCode = p.LotCode;
                data.Lpn = p.Lpn;
                data.OnhandState = p.State;
                data.OnhandStateName = p.State.ToLabel();
                // LPN, storer and project keep their raw values here, "*" included, unlike in
                // GetInventoryDatas.
                data.Qty = p.AvailableQty;
                data.ProjectNo = p.ProjectNo;
                data.TaskNo = p.TaskNo;
                data.StorerCode = p.StorerCode;
                data.FreezingQty = p.FreezingQty;
                data.AllotQty = p.AllottedQty;
                data.IsSerialNumber = stock.IsSerialNumber.GetValueOrDefault();
                data.IsAutomatedArea = p.IsAutomatedArea;
                rst.Add(data);
            });
            return rst;
        }

        [ApiService("提交批量冻结/解冻数据")]
        public virtual void SubmitBatchFrozen([ApiParameter("库存参数")] INV.Interfaces.Datas.OnhandQueryData onhandQueryData, double reasonId)
        {
            // Freezes (Type 0) or unfreezes (any other Type) every stock record that matches the
            // query as one bill. Each detail takes the record's whole available or frozen
            // quantity.
            var InvTransCtl = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>();
            var invFrozenCtl = AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>();

            using (var scope = Data.DbAccesserFactory.TransactionScope("WMS"))
            {
                var onhands = GetLotLpnOnhands(onhandQueryData);
                int lineNo = 0;
                var isSn = AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>().GetIsFrozenSn();

                //构建头
                var inventoryFrozen = CreateBill(onhandQueryData.WarehouseId, onhandQueryData.Type == 0 ? 180 : 190, reasonId);
                // The header Id is generated first because each detail's InventoryFrozenId and the
                // serial rows are set from it before the bill is saved.
                inventoryFrozen.GenerateId();

                if (isSn)
                {
                    var itemIds = onhands.Select(f => f.ItemId).Distinct().ToList();
                    var stocks = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>().GetItemStockBaseDatas(itemIds.ToList());

                    // When serial freezing is on, the whole batch is refused if any item uses
                    // SerialModel.MgrBySNWhLoc.
                    if (stocks.Any(f => f.SerialModel == Common.SerialModel.MgrBySNWhLoc))
                    {
                        throw new Domain.Validation.ValidationException("当前冻结库存包含收发验证模式序列号物料，请使用其他功能冻结".L10N());
                    }
                }

                //保存序列号
                var frozenSns = new EntityList<INV.Frozen.InventoryFrozenSn>();

                onhands.ForEach(lotLpnOnhand =>
                {
                    // Line numbers follow the same max-plus-one rule as SubmitBathFrozen, giving
                    // "1", "2", "3" and so on in record order.
                    var frozenDtl = CreateBillDtl(lotLpnOnhand, inventoryFrozen.Detail.Count == 0 ? "1" : inventoryFrozen.Detail.Max(p =>
                    {
                        if (int.TryParse(p.LineNo, out lineNo))
                        {
                            return lineNo + 1;
                        }
                        return 1;
                    }).ToString(), onhandQueryData.Type == 0 ? lotLpnOnhand.AvailableQty : lotLpnOnhand.FreezingQty);

                    frozenDtl.InventoryFrozenId = inventoryFrozen.Id;
                    inventoryFrozen.Detail.Add(frozenDtl);

                    if (isSn)
                    {
                        //添加序列号明细
                        var snList = AppRuntime.Service.Resolve<Common.PackingLabelExController>().GetLpnPackingLabelSns(lotLpnOnhand.Id);

                        // For a freeze, the in-stock serials under the record must add up to the
                        // whole frozen quantity. For example, available 10 with in-stock serials
                        // of 4 and 6 passes, while 4 alone throws.
                        if (inventoryFrozen.OrderType == Core.Enums.OrderType.FD)//金额冻结不分批，要求是所有数量都可录入
                        {
                            var sqty = snList.Where(f => f.SNState == Common.SNState.Stock).Sum(f => f.Qty);
                            if (sqty != frozenDtl.OperationQty.Value)
                            {
                                throw new Domain.Validation.ValidationException("入库的序列号数量[{0}]不等于冻结数量[{1}]".L10nFormat(sqty, frozenDtl.OperationQty.Value));
                            }
                        }

                        // Every serial returned for the record is added, whatever its state. Rows
                        // are collected here and saved only after the bill has been posted.
                        frozenSns.AddRange(AddFrozenSn(frozenDtl, snList));
                    }
                });

                // The bill and its details are saved before the per-detail inventory postings and
                // the LPN update.
                RepositoryFactory.Save(inventoryFrozen);

                var employeeCode = AppRuntime.Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                inventoryFrozen.Detail.ForEach(item =>
                {
                    List<CYVIVO.Inventory.TransactionProcessing.InvCollectData> invCollects = new List<CYVIVO.Inventory.TransactionProcessing.InvCollectData>();
                    invCollects = invFrozenCtl.AddAllotInvCollectData(inventoryFrozen, item, invCollects, employeeCode);
                    InvTransCtl.FrozenInvTransaction(invCollects);
                });

                invFrozenCtl.UpdateInvFrozenLpn(inventoryFrozen);

                if (isSn)
                {
                    // Serial rows are saved and their states changed only after the stock
                    // postings, still inside the same scope.
                    RepositoryFactory.Save(frozenSns);

                    //更改序列号状态
                    AppRuntime.Service.Resolve<WMS.INV.Frozen.InventoryFrozenController>().SetSnState(inventoryFrozen.OrderType, frozenSns.Select(f => f.SN).ToList());
                }

                // Reached only when every detail, posting and serial step above finished without
                // throwing.
                scope.Complete();
            }
        }
    }
}
