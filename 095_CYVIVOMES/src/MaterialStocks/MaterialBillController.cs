/*
 * Handles material bills for production lines: it queries them, audits them, reverses audits,
 * scraps them and generates them from a production note's bill of materials. Auditing loads the
 * bills, checks their state and stock, groups their detail lines into stock-move documents with
 * requirement lines and per-machine records, and may allocate and confirm those moves at once.
 * Reversing an audit closes those moves and resets every bill and detail line that shares their
 * transfer numbers. A separate path turns scanned barcodes into a finished-goods transfer with one
 * requirement per item and lot, then allocates and executes it. Multi-step writes run inside a
 * single "MES" transaction scope that is completed last.
 */
#pragma warning disable 1591

namespace CYVIVO.MES.MaterialStocks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Enums;
    using CYVIVO.Diagnostics;
    using CYVIVO.Domain.Validation;
    using CYVIVO.LES.LinesideWarehouses;
    using CYVIVO.LES.LinesideWarehouses.Enums;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.Domain;
    using CYVIVO.MES.ItemCateFeedRules;
    using CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes;
    using CYVIVO.MES.LawnWorkOrders.ViewModels;
    using CYVIVO.MES.MaterialStocks.Configs;
    using CYVIVO.MES.ProductFeedRecords;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
    using CYVIVO.MES.ProductionVolumes;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.WMS.INV.Allocate.Configs;
    using CYVIVO.WMS.InvReservations;
    using CYVIVO.Equipments;
    using CYVIVO.WMS.INV.Allocate;
    using CYVIVO.Items;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Warehouses;
    using CYVIVO.Items.Items;
    using CYVIVO.Core.Processs.Enums;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.WMS;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.ZENNOTIA.BaseData.Enums;
    using CYVIVO.WMS.Common;
    using CYVIVO.Services;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using System.Data;
    using CYVIVO.Common.Configs;
    using SourceType = CYVIVO.Inventory.Task.SourceType;
    using BusinessType = CYVIVO.LES.LinesideWarehouses.Enums.BusinessType;

    /// <summary>
    /// Controller that other controllers reach through Resolve; it in turn resolves inventory,
    /// warehouse, transaction, number-rule and rule controllers for each step.
    /// </summary>
    public class MaterialBillController : DomainController
    {
        /// <summary>
        /// 背胶巡检一步成型自动执行单:拆包(拆成1)-进成品仓调拨单-草坪管理中心物料领用
        /// </summary>
        public virtual void GluePatrolInspOneStepAutoExcute(double productionNoteId, List<string> barcodeList, string parentLabel, LinesideWarehouse linesideWarehouse, OnhandMoveType onhandMoveType, string contractNo, ProductionVolume productionVolume)
        {
            // The volume record supplies the contract line, cut type and supermarket grass note
            // used below, so a null volume stops the chain before any transfer is created.
            if (productionVolume == null)
                throw new ValidationException("数据异常，一步成型自动执行逻辑没有找到卷号段数据。".L10N());
            var contractLineNo = productionVolume.ContractLineNo;
            var cutType = productionVolume.CutType;
            var supGrassNoteId = productionVolume.SupermarketGrassNoteId;
            //1、拆包拆成1
            var entList = this.FinishFinInAllocateByBarcodes(productionNoteId, barcodeList, parentLabel, linesideWarehouse, onhandMoveType);
            // The creation step throws when no label matches, so the list holds at least one label
            // here; this check makes the count exactly one.
            if (entList.Count > 1)
                throw new ValidationException("数据异常，背胶巡检明细属于超市草逻辑，条码有且只能有一条。".L10N());

            // Pass the single label's parent label to the feed step and its quantity to the work
            // step, so the stock moved and the quantity fed stay equal.
            var supMgmtDataTran = entList.FirstOrDefault();
            //新增退料草坪工单子单
            var supGrass = this.Resolve<ProductFeedRecordController>().GluePatrolInspOneStepAutoFeed(contractNo, contractLineNo, productionVolume.SupermarketGrassNoteId, supMgmtDataTran.ParentLabel);
            //自动退料完成
            this.Resolve<SupermarketGrassController>().GluePatrolInspSupGrassNoteWork(supGrass.Id, supMgmtDataTran.Qty, cutType);
        }

        /// <summary>
        /// 背胶巡检条码拆包执行调拨
		/// 背胶巡检最后一道工序，拆包，和其他工序需合包存在较大区别。且批量调拨转移还需要过数量校验，这一系列原因，导致需要新写以下方法来实现：
		/// 直接调拨反生产：调拨、调拨确认、工单退料、工单退料确认。
        /// </summary>
        /// <param name="productionNoteId">背胶巡检拆包的生产通知单</param>
        /// <param name="barcodeList">背胶巡检的拆包明细的条码信息</param>
        /// <param name="linesideWarehouse">背胶巡检从哪间线边仓出库产品，产线线边仓</param>
        /// <param name="onhandMoveType">背胶巡检集成转库类型，InvAllocate.OnhandMoveType</param>
        public virtual EntityList<ItemLabel> FinishFinInAllocateByBarcodes(double productionNoteId, List<string> barcodeList, string parentLabel, LinesideWarehouse linesideWarehouse, OnhandMoveType onhandMoveType)
        {
            // The transfer is created with one requirement per item and lot; the tuple also
            // returns the item labels read for the barcodes.
            var allocateResult = this.CreatetFinInAllocateByBarcodes(productionNoteId, barcodeList, parentLabel, linesideWarehouse, onhandMoveType);
            var allocate = allocateResult.allocate;
            // Stop here so that allocation and execution never run against a missing document.
            if (allocate == null)
                throw new ValidationException("创建[成品入库调拨单]失败".L10N());

            // Allocation runs on the saved transfer before serial numbers are created and executed
            // for the same barcodes; reversing the two calls would execute against an unallocated
            // document.
            List<double> allocateIds = new List<double> { allocate.Id };
            this.Resolve<InventoryAllocateController>().AllotInvAllocateDatas(allocateIds, false, false);
            this.Resolve<InventoryAllocateController>().AutoCreateSnAndExecute(barcodeList, allocate, true);

            // Return the item labels rather than the transfer, because the caller reads label data
            // such as parent label and quantity from them.
            return allocateResult.itemLabelDic;
        }

        /// <summary>
        /// 点击添加一个调拨单并分配按钮，会新建一个调拨单【物料拆包】
        /// </summary>
        /// <param name="productionNoteId"> - 生产通知单Id</param>
        /// <param name="barcodeList"> - 条码集合</param>
        public virtual (FinInAllocate allocate, EntityList<ItemLabel> itemLabelDic) CreatetFinInAllocateByBarcodes(double productionNoteId, List<string> barcodeList, string parentLabel, LinesideWarehouse linesideWarehouse, OnhandMoveType onhandMoveType, double? returnProcessId = null)
        {
            #region 工程数据
            // Reject a null or empty list up front; both database queries below filter with
            // barcodeList.Contains.
            if (barcodeList == null || barcodeList.Count <= 0)
                throw new ValidationException("传入的条码为空".L10N());

            //1、根据传入条码集合，获取数据
            //拆包数据
            var itemLabelDic = this.Query<ItemLabel>().Where(p => barcodeList.Contains(p.Label)).ToList();
            // Barcodes are matched on the label field, and the packing labels below are matched on
            // their number; each lookup must find at least one row.
            if (itemLabelDic.Count <= 0)
                throw new ValidationException("没有找到物料[{0}]".L10nFormat(string.Join(",", barcodeList)));

            //自动退料增加产线自动退料，参数改为非必填
            ProductionNote currentProdNote = null;

            // Only the first label's IsOpening flag decides whether a production note is needed,
            // so a mixed list is judged by whichever label comes first.
            var dataTran = itemLabelDic.FirstOrDefault();

            //产线自动退料通知单，进调拨单，通知单必填
            if (dataTran?.IsOpening != YesNo.Yes)
            {
                //先加根据通知单Id验证
                if (productionNoteId <= 0)
                    throw new ValidationException("传入的通知单Id[{0}]错误".L10nFormat(productionNoteId));

                //通知单信息
                currentProdNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                // The note is loaded with view properties because its No is used later as the
                // production note number and as the task number for refund move types.
                if (currentProdNote == null)
                    throw new ValidationException("没有找到Id[{0}]的通知单".L10nFormat(productionNoteId));

                // Machine and process must both be set on the note, since the process falls back
                // to them when no return process is given.
                if (currentProdNote.MachineId == null)
                    throw new ValidationException("通知单[{0}]没有关联机台号".L10nFormat(currentProdNote.No));

                if (currentProdNote.ProcessId == null)
                    throw new ValidationException("通知单[{0}]没有关联工序".L10nFormat(currentProdNote.No));
            }

            //原材料修改
            var originMaterialList = this.Query<PackingLabelEx>().Where(p => barcodeList.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // A barcode that has an item label but no packing label also fails here, because
            // quantities and lots for the requirements come only from packing labels.
            if (originMaterialList.Count <= 0)
            {
                var barcodes = string.Join(",", barcodeList);
                throw new ValidationException("没有找到标签[{0}]".L10nFormat(barcodes));
            }
            #endregion

            // The transfer controller issues the document number below.
            var transferService = this.Resolve<InventoryAllocateController>();//转移
            string no = "直接调拨";
            // The transaction type is looked up by the code "直接调拨", and the same code is used in
            // AuditBill; the record must be maintained before any transfer can be made.
            var transaction = this.Resolve<TransactionController>().GetTransactionByCodes(new List<string> { no }).FirstOrDefault();//交易
            if (transaction == null)
                throw new ValidationException("没有找到[{0}]单据小类，请先维护".L10nFormat(no));

            // Fields on the production note win, and the first label's fields are used when no
            // note was loaded, for example for opening labels.
            var macId = currentProdNote?.MachineId ?? dataTran?.MachineId;
            var processId = currentProdNote?.ProcessId ?? dataTran?.ProcessId;

            var wareSystem = this.Resolve<WarehouseController>();
            //目标库管员
            StorageLocation toSKUSL = wareSystem.GetEnableStorageLocations(linesideWarehouse.WarehouseId, "PICKTO", null, null, true, null).FirstOrDefault();

            //2、创建调拨单
            FinInAllocate trans = new FinInAllocate();
            // Generate the Id before saving so that each requirement below can point to it through
            // InventoryAllocateId.
            trans.GenerateId();
            trans.OnhandMoveType = onhandMoveType;// 通知单配置的拆包类型
            // Marking the header as finished-product-in lets data-permission rules and other code
            // tell these transfers apart.
            trans.AllocateBillType = AllocateBillType.FinishedProductIn;// 调拨单主类型（数据权限需求，成品入库类型3,用于程序判定）
            // An explicit return process overrides the process taken from the note or label.
            trans.ProcessId = (returnProcessId != null) ? returnProcessId : processId;//工序
            trans.No = transferService.GetFinInAllocateNo();//单号
            trans.TransDate = DateTime.Now;//事务日期
            trans.OrderType = OrderType.MaterialIssue;// 制造-车间材料领用
            trans.TransactionId = transaction.Id;// 交易类型
            trans.SourceType = SourceType.FinishProductIn;
            // The transfer is created directly in the shipped-confirmation state and stamped as
            // audited by the current identity, so no separate approval step follows.
            trans.AllocateState = AllocateState.OutAllocate;// 发货确认
            trans.AuditById = AppRuntime.IdentityId;
            trans.AuditDate = DateTime.Now;
            trans.ReasonDesc = "";
            trans.ReasonId = null;//原因
            trans.SourceWHId = linesideWarehouse.WarehouseId;
            // The throw expression rejects a line-side warehouse without a transfer target before
            // the header is saved.
            trans.TargetWHId = linesideWarehouse.AllocateWarehouseId.HasValue ? (double)linesideWarehouse.AllocateWarehouseId : throw new ValidationException("【调拨仓库】不能为空，请先维护".L10nFormat(no));
            trans.TaskLevel = TaskLevel.Detail;// 任务等级
            trans.OutboundOperatorId = null;// 发货人
            trans.PickToId = toSKUSL.Id;//目标库位 
            trans.ShipperCode = "*";// 货主;
            trans.IsDemandAllocate = false;
            trans.SourceNo = originMaterialList.FirstOrDefault()?.AsnNo;
            // With a return process, the note number comes from the first label's return note;
            // otherwise it comes from the loaded note, which may be null for opening labels.
            trans.ProductionNoteNo = (returnProcessId != null) ? dataTran?.ReturnProdNoteNo : currentProdNote?.No;
            // The parent label is stored as the package number and IsAssignByPack is set, so
            // allocation works by package.
            trans.PackageNo = parentLabel;
            trans.IsAssignByPack = true;
            // The header is saved before its requirements, and each requirement below is saved on
            // its own and also added to RequirementList.
            RepositoryFactory.Save(trans);

            // 4、计算原材料的数量，锁定需求数量
            var groupingMaterial = originMaterialList.GroupBy(p => new { p.ItemId, p.Lot });
            // Null and empty lots are left out of the lookup, so groups with no lot get a null
            // LotId.
            var lotNoList = originMaterialList.Where(p => p.Lot != null && p.Lot != "" ).Select(p => p.Lot).Distinct().ToList();
            // All matching lots are read in one query and then matched to each group in memory by
            // code.
            var lotList = this.Query<CYVIVO.Inventory.Commom.Lot>().Where(p => lotNoList.Contains(p.Code)).ToList();
			var lineNo = 1;
            foreach (var item in groupingMaterial)
            {
                decimal qty = item.ToList().Sum(p => p.Qty);
                // ItemId.Value throws when a packing label has no item, so every label must carry
                // one.
                double itemId = item.Key.ItemId.Value;
                double? LotId = lotList.Where(p => p.Code == item.Key.Lot)?.FirstOrDefault()?.Id;
                var packlabel = item.FirstOrDefault();
                RequirementFinIn req = new RequirementFinIn();
                req.GenerateId();
                req.InventoryAllocateId = trans.Id;
                req.LineNo = lineNo;
                req.ItemId = item.Key.ItemId.Value;
                req.RequireQty = qty;
                req.SourceRequireQty = qty;
                // Requirements start in the same shipped state as their header.
                req.AllocateState = AllocateState.OutAllocate;
                //判断 默认仓是否存在
                var assignRule = this.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(req.ItemId, trans.SourceWHId, trans.OrderType);
                if (assignRule == null)
                {
                    throw new ValidationException("未配置默认分配规则".L10N());
                }
                //需求-分配启用
                req.AssignRuleId = assignRule.Id;
                //判断 默认仓是否存在
                var turnRule = this.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(req.ItemId, trans.SourceWHId, trans.OrderType);
                if (turnRule == null)
                {
                    throw new ValidationException("未配置默认周转规则".L10N());
                }
                req.TurnOverRuleId = turnRule.Id;
                req.LotId = LotId;
                // Only the two refund move types tie the requirement to the production note
                // number; other types get an empty task number.
                req.AppointTaskNo = onhandMoveType switch
                {
                    OnhandMoveType.MaterialPrepRefund => currentProdNote?.No,
                    OnhandMoveType.MaterialRefund => currentProdNote?.No,
                    _ => string.Empty,
                };

                // The project is taken from the item label that matches the group's first packing
                // label, formatted as "SalesOrder/Line", and only when both parts are present.
                if (packlabel != null)
                {
                    var matchedItemLabel = itemLabelDic.Where(p => p.Label == packlabel.No).FirstOrDefault();
                    if (matchedItemLabel != null && !string.IsNullOrEmpty(matchedItemLabel.SaleOrderNo) && !string.IsNullOrEmpty(matchedItemLabel.SaleOrderLineNo))
                    {
                        req.Project = "{0}/{1}".FormatArgs(matchedItemLabel.SaleOrderNo, matchedItemLabel.SaleOrderLineNo);
                    }
                }
                RepositoryFactory.Save(req);
                // Line numbers follow group order and start at 1 for each transfer.
                lineNo++;
                trans.RequirementList.Add(req);
            }

            // The tuple returns the transfer with its in-memory requirement list and the item
            // labels read above.
            var returnTuple = new ValueTuple<FinInAllocate, EntityList<ItemLabel>>
                      (
                        trans,
                        itemLabelDic
                    );

            return returnTuple;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public virtual EntityList<MaterialBill> GetList(CYVIVO.MES.MaterialStocks.MaterialBillCriteria criteria)
        {
            // Each criterion that is set adds a filter; criteria that are not set leave that field
            // unfiltered.
            var qry = this.Query<MaterialBill>();

            // No, production note number and work order number use substring matching; process,
            // machine and state use equality.
            if (criteria.No.IsNotEmpty()) qry.Where(p => p.No.Contains(criteria.No));
            if (criteria.ProcessId.HasValue) qry.Where(p => p.ProductionNote.ProcessId == criteria.ProcessId);
            if (criteria.MachineId.HasValue) qry.Where(p => p.ProductionNote.MachineId == criteria.MachineId);
            if (criteria.MaterialBillState.HasValue) qry.Where(p => p.MaterialBillState == criteria.MaterialBillState);
            if (criteria.ProductionNoteNo.IsNotEmpty()) qry.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.WoNo.IsNotEmpty()) qry.Where(p => p.WorkOrder.No.Contains(criteria.WoNo));
            // The two date bounds are inclusive, and either one can be used alone.
            if (criteria.CreateDate.BeginValue.HasValue) qry.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate.EndValue.HasValue) qry.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            var option = new EagerLoadOptions();
            option.LoadWithViewProperty();
            // Paging follows criteria.PagingInfo, and view properties are loaded so that display
            // fields are filled.
            var res = qry.ToList(criteria.PagingInfo, option);

            return res;
        }

        #region 审核

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="billIdList"></param>
        public virtual void AuditBill(List<double> billIdList)
        {
            // AuditBill audits bills in state Save, checks stock for certain processes, and turns
            // each process and warehouse pair into one stock-move document whose lines are summed
            // per item and lot.
            var transferService = this.Resolve<InventoryAllocateController>();//转移
            WarehouseController wareSys = this.Resolve<WarehouseController>();//仓库
            var transactionSys = this.Resolve<TransactionController>();
            var tranList = transactionSys.GetTransactionByCodes(new List<string> { "直接调拨" });
            var trans = tranList.FirstOrDefault();

            // The transaction record is required before any write; its Id becomes TransactionId on
            // every stock move created here.
            if (trans == null)
                throw new ValidationException("没有找到单据大类是[{0}]的[直接调拨]单据小类，请先维护".L10nFormat(OrderType.MaterialIssue.ToLabel()));
            //获取时间
            var changeDateTime = RepositoryFactory.Find<MaterialBill>().GetDbTime();

            //1 修改数据
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                //1.1 修改时间
                DB.Update<MaterialBill>()
                    .Set(p => p.UpdateDate, changeDateTime)
                    .Where(p => billIdList.Contains(p.Id))
                    .Execute();

                //1.2 修改单头状态
                var materialBillList = this.Query<MaterialBill>().Where(p => billIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                //判断数据状态
                if (materialBillList.Any(p => p.MaterialBillState != MaterialBillState.Save))
                    throw new ValidationException("单据状态必须为【新建】!".L10N());

                //1.2.2 把可用量扣除，也是出库确认
                DB.Update<MaterialBill>()
                      .Set(p => p.MaterialBillState, MaterialBillState.Audit)
                      .Where(p => billIdList.Contains(p.Id))
                      .Execute();

                //1.2.3 修改单行
                var billDtlList = this.Query<MaterialBillDetail>().Where(p => billIdList.Contains(p.MaterialBillId) && p.ReqQty > 0).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                #region 备料单明细批次信息不能为空判断 20210723 新增 
                //选中单据明细中批次为空的数据
                var nolotBillDtl = billDtlList.Where(p => p.PrimaryNameView == ProcessNameEnum.BrushLmChipOneTime && p.Lot == null).Select(p => p.NoView).Distinct().ToList();
                //存在报错
                if (nolotBillDtl.Count > 0)
                    throw new ValidationException("簇绒备料单[{0}]指定批次不能为空，请重签批次后重新进行备料，本单请作废。".L10nFormat(string.Join(",", nolotBillDtl)));
                #endregion

                #region 库存可用量判断：不考虑批次条码
                // Only lines of the three listed processes are checked against stock; lines of
                // other processes are not compared with available quantity here.
                var jpProdcut = billDtlList.Where(p => p.PrimaryNameView == ProcessNameEnum.RestRubberSideRecipe || p.PrimaryNameView == ProcessNameEnum.RestAllList || p.PrimaryNameView == ProcessNameEnum.RestGlue).ToList();
                var jpItemIds = jpProdcut.Select(p => p.ItemId).Distinct().ToList();
                // Stock for all checked items is loaded in one query and then filtered in memory
                // for each group.
                var jpOnhandList = this.Query<LotLpnOnhand>().Where(p => jpItemIds.Contains(p.ItemId)).ToList();

                // Requirements are summed per item, shipping warehouse and lot; for example, lines
                // of 10 and 5 for the same item and lot make 15.
                var jpSummary = jpProdcut.GroupBy(p => new
                { p.ItemId, p.ItemCode, p.ShippingWHName, p.ShippingWarehouseId, p.LotId, p.LotCodeView }, (m, t) =>
                new
                {
                    ItemId = m.ItemId,
                    ItemCode = m.ItemCode,
                    ShippingWarehouseId = m.ShippingWarehouseId,
                    ShippingWHName = m.ShippingWHName,
                    LotId = m.LotId,
                    LotCodeView = m.LotCodeView,
                    ReqQty = t.Sum(y => y.ReqQty)
                }).ToList();

                foreach (var item in jpSummary)
                {
                    var onhandQty = 0m;
                    //批次为空
                    if (item.LotId == null)
                    {
                        onhandQty = jpOnhandList
                            .Where(p => p.ItemId == item.ItemId &&
                                         p.WarehouseId == item.ShippingWarehouseId &&
                                         p.StorageLocation.LibraryType == LibraryType.Normal
                    ).Sum(p => p.AvailableQty);
                    }
                    //批次不为空
                    else
                    {
                        onhandQty = jpOnhandList
                            .Where(p => p.ItemId == item.ItemId &&
                                         p.WarehouseId == item.ShippingWarehouseId &&
                                         p.LotId == item.LotId &&
                                         p.StorageLocation.LibraryType == LibraryType.Normal
                            ).Sum(p => p.AvailableQty);
                    }

                    //备料数量 大于 可用量 报错
                    if (item.ReqQty > onhandQty)
                        throw new ValidationException("物料[{0}]，仓库[{1}]，批次[{2}]，库存可用量不足。".L10nFormat(item.ItemCode, item.ShippingWHName, item.LotCodeView));
                }
                #endregion

                //按工序分单
                var billGroup = materialBillList.GroupBy(x => x.Process);
                foreach (var bills in billGroup)
                {
                    //明细
                    var ids = bills.Select(p => p.Id).ToList();
                    var dtlList = billDtlList.Where(p => ids.Contains(p.MaterialBillId)).ToList();

                    #region  取送货地点平
                    //按发出仓、目标仓分组
                    var itemGroups = dtlList.GroupBy(x => new { x.ShippingWarehouseId, x.TargetWHId }, (m, t) =>
                    {
                        return new
                        {
                            Key = m,
                            Lines = t.ToList(),
                        };
                    });

                    //创建转移单
                    foreach (var item in itemGroups)
                    {
                        //查询目标库管员
                        var dtl = item.Lines.First();
                        StorageLocation toSKUSL = wareSys.GetEnableStorageLocations(item.Key.ShippingWarehouseId, "PICKTO", null, null, true, null).FirstOrDefault();

                        #region 反生产
                        // The move is created as a ledger move for the machine and is already in
                        // the shipped-confirmation state with audit stamps.
                        OnhandMove invallocate = new OnhandMove();
                        invallocate.GenerateId();
                        invallocate.OnhandMoveType = OnhandMoveType.MaterialLedger;// 机台台账
                        invallocate.AllocateBillType = AllocateBillType.OnhandMove;// 调拨单主类型（数据权限需求）
                        invallocate.ProcessId = dtl.MaterialBill.ProductionNote.Process.Id;
                        invallocate.No = transferService.GetOnhadMoveNo();//单号
                        invallocate.TransDate = DateTime.Now;//事务日期
                        invallocate.OrderType = OrderType.MaterialIssue;// 制造-车间材料领用
                        invallocate.TransactionId = trans.Id;// 交易类型
                        invallocate.SourceType = SourceType.RecipeReceive;
                        invallocate.SourceNo = dtl.MaterialBill.No;//物料备料单号
                        invallocate.AllocateState = AllocateState.OutAllocate;// 发货确认
                        invallocate.AuditById = AppRuntime.IdentityId;
                        invallocate.AuditDate = DateTime.Now;
                        invallocate.ReasonDesc = "";
                        invallocate.ReasonId = null;//原因
                        invallocate.SourceWHId = item.Key.ShippingWarehouseId;
                        invallocate.TargetWHId = item.Key.TargetWHId;
                        invallocate.TaskLevel = TaskLevel.Detail;// 任务等级
                        invallocate.OutboundOperatorId = null;// 发货人
                        invallocate.PickToId = toSKUSL.Id;//目标库位
                        invallocate.ShipperCode = "*";// 货主;
                        invallocate.IsDemandAllocate = false;
                        RepositoryFactory.Save(invallocate);
                        #endregion

                        //更新备料单
                        var MaterialBillIds = item.Lines.Select(x => x.MaterialBillId).Distinct().ToList();
                        DB.Update<MaterialBill>().Set(p => p.OnhandMoveId, invallocate.Id).Where(p => MaterialBillIds.Contains(p.Id)).Execute();

                        //创建转移单明细
                        int dtlLineNo = 1;
                        List<double> requireIdlist = new List<double>();
                        // Lines whose item group code is one of the three listed codes are left
                        // out, so they get no requirement line and keep an empty transfer number;
                        // the remaining lines are summed per item and lot.
                        item.Lines.Where(p => p.Item.ItemGroup.Code != "YF00027" && p.Item.ItemGroup.Code != "YF00019" && p.Item.ItemGroup.Code != "YF00004")?.GroupBy(x => new { x.ItemId, x.LotId }, (m, t) => new
                        {
                            Key = m,
                            ReqQty = t.Sum(x => x.ReqQty),
                            ReqGroupQty = t.Sum(s => s.ReqGroupQty),
                        }).ForEach(p =>
                        {
                            RequirementOnhandMove reqDtl = new RequirementOnhandMove();
                            reqDtl.GenerateId();
                            reqDtl.InventoryAllocateId = invallocate.Id;
                            reqDtl.LineNo = dtlLineNo;
                            reqDtl.ItemId = p.Key.ItemId;
                            // RequireQty and ReqGroupQty are sums across every bill and production
                            // note in this warehouse group.
                            reqDtl.RequireQty = p.ReqQty;// 此处是dlt所有工序汇总得来
                            reqDtl.ReqGroupQty = p.ReqGroupQty;
                            reqDtl.SourceRequireQty = p.ReqQty;
                            reqDtl.AllocateState = AllocateState.OutAllocate;
                            //判断 默认仓是否存在
                            var assignRule = this.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(reqDtl.ItemId, invallocate.SourceWHId, invallocate.OrderType);
                            if (assignRule == null)
                            {
                                throw new ValidationException("未配置默认分配规则".L10N());
                            }
                            //需求-分配启用
                            reqDtl.AssignRuleId = assignRule.Id;
                            //判断 默认仓是否存在
                            var turnRule = this.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(reqDtl.ItemId, invallocate.SourceWHId, invallocate.OrderType);
                            if (turnRule == null)
                            {
                                throw new ValidationException("未配置默认周转规则".L10N());
                            }
                            reqDtl.TurnOverRuleId = turnRule.Id;
                            reqDtl.LotId = p.Key.LotId;
                            // The quantity recorded on the line counts only non-frozen,
                            // normal-state locations in the source warehouse with positive stock,
                            // and only the line's lot when it has one.
                            var onhands = this.Resolve<InvOnhandController>().GetLotLpnOnhands(p1 =>
                            {
                                p1.Where(l => l.StorageLocation.IsFrozen == false && l.StorageLocation.State == CYVIVO.Domain.State.Normal);
                                p1.Where(l => l.WarehouseId == invallocate.SourceWH.Id && l.ItemId == reqDtl.ItemId && l.AvailableQty > 0);
                                if (reqDtl.LotId.HasValue)
                                    p1.Where(l => l.LotId == reqDtl.LotId);
                            });
                            reqDtl.OnhandQty = onhands.Sum(o => o.AvailableQty);
                            RepositoryFactory.Save(reqDtl);
                            // requireIdlist collects the ids of the saved lines.
                            requireIdlist.Add(reqDtl.Id);
                            dtlLineNo++;
                            invallocate.RequirementList.Add(reqDtl);
                            #region 需求领用机台
                            // Under each requirement, quantities are split again per production
                            // note and machine, so each machine's share of the summed quantity is
                            // kept.
                            item.Lines.Where(p1 => p1.ItemId == p.Key.ItemId && p1.LotId == p.Key.LotId)?.GroupBy(x => new { x.ProdNoteNoView, x.MaterialBill.ProductionNoteId, x.MaterialBill.MachineId },
                                (m, t) => new
                                {
                                    prodctionNoteNo = m.ProdNoteNoView,
                                    prodctionNoteId = m.ProductionNoteId,
                                    machineId = m.MachineId,
                                    reqQty = t.Sum(x => x.ReqQty),
                                    lines = t.ToList(),
                                }).ForEach(g =>
                                {
                                    OnhandMoveReqWipResource ms = new OnhandMoveReqWipResource();
                                    ms.RequirementOnhandMoveId = reqDtl.Id;
                                    // The group's machine is used when it is set; otherwise the
                                    // machine comes from the first line's production note, and 0
                                    // is used when neither is present.
                                    ms.WipResourceId = g.machineId != null ? (double)g.machineId : (g.lines.FirstOrDefault()?.MaterialBill?.ProductionNote?.MachineId.Value).GetValueOrDefault(); // 取每种物料工单分配的机器
                                    ms.RequireQty = g.reqQty;
                                    ms.ProductionNoteId = g.prodctionNoteId;
                                    ms.ProductionNoteNo = g.prodctionNoteNo;
                                    RepositoryFactory.Save(ms);

                                    // Every detail line behind this machine record gets the move's
                                    // number; AuditCancelBill later finds the move through this
                                    // number.
                                    List<double> dtlIds = g.lines.Select(p1 => p1.Id).Distinct().ToList();
                                    //更新备料单
                                    dtlIds.SplitDataExecute(splitDtlIds =>
                                    {
                                        DB.Update<MaterialBillDetail>()
                                            .Where(x => splitDtlIds.Contains(x.Id))
                                            .Set(x => x.TransferOrderNo, invallocate.No)
                                            .Execute();
                                    }, 1000);
                                });
                            #endregion
                        });

                        #region 领料工序配置内的工序自动分配并确认
                        // The process code of the first line's production note decides whether
                        // this move is allocated and confirmed at once.
                        var processCode = dtl.MaterialBill.ProductionNote.Process.Code;
                        var rule = ConfigService.GetConfig<OnhandMoveProcesssConfigValue>(new OnhandMoveProcesssConfig(), typeof(CYVIVO.WMS.INV.Allocate.OnhandMove));
                        // The configuration must exist for the audit to pass, even when no process
                        // would match it.
                        if (rule is null || rule.ProcessCodes.IsNullOrEmpty())
                        {
                            throw new ValidationException("未找到库存转移单领料工序规则,请检查规则配置".L10N());
                        }
                        // Wrapping both sides in commas gives exact token matching: with codes
                        // "A01,B02" the search runs on ",A01,B02,", so "A0" becomes ",A0," and
                        // does not match.
                        string processCodes = string.Concat(",", rule.ProcessCodes, ",");

                        if (processCodes.IndexOf(string.Concat(",", processCode, ",")) >= 0)
                        {
                            List<double> invAllocateIds = new List<double> { invallocate.Id };
                            // Allocation must come before confirmation, and both run inside the
                            // same transaction as the move's creation.
                            this.Resolve<InventoryAllocateController>().AllotInvAllocateDatasOnhandMove(invAllocateIds, true, true);
                            this.Resolve<InventoryAllocateController>().ConfirmInvAllocateDatasOnhandMove(invAllocateIds);
                        }
                        #endregion
                    }
                    #endregion
                }

                // Commit only after every process group and every move has been written.
                scope.Complete();
            }
        }

        /// <summary>
        /// CreateInvReservation builds one reservation per bill, item and lot from detail lines
        /// that carry a lot, and saves them all in one call at the end.
        /// </summary>
        private void CreateInvReservation(EntityList<MaterialBill> billList, EntityList<MaterialBillDetail> dtlAllList)
        {
            #region 计算原材料的数量，锁定需求数量
            // Lines without a lot are skipped here and again in the per-bill filter below.
            var itemIds = dtlAllList.Where(p => p.LotId != null).Select(p => p.ItemId).ToList();
            var sourceWhIds = dtlAllList.Where(p => p.LotId != null).Select(p => p.ShippingWarehouseId).ToList();
            // Stock is read once for every warehouse and item involved and then filtered in memory
            // for each group.
            var allOnhandList = this.Query<LotLpnOnhand>().Where(p => sourceWhIds.Contains(p.WarehouseId) && itemIds.Contains(p.ItemId)).ToList();

            EntityList<InvReservation> overBillDtl = new EntityList<InvReservation>();

            foreach (var bill in billList)
            {
                var dtlList = dtlAllList.Where(p => p.LotId != null && p.MaterialBillId == bill.Id).ToList();

                var hekGroup = dtlList.GroupBy(p => new { p.LotId, p.ItemId });
                foreach (var item in hekGroup)
                {
                    var tmpList = item.ToList();
                    // Item, lot code and the candidate warehouses come from the group's lines; the
                    // first line supplies item and lot code.
                    var firstDtl = tmpList.First();
                    List<double> warehouseIds = tmpList.Select(p => p.ShippingWarehouseId).Distinct().ToList();

                    //插入超出库存表
                    InvReservation overBill = new InvReservation();
                    overBill.No = this.Resolve<InvReservationController>().GetInvReservationNo();
                    // The storer code is generated only when the current inventory organization
                    // matches this value; otherwise it is "*".
                    if (AppRuntime.InvOrg.Value.ToString() == "1610")
                        overBill.StorerCode = this.Resolve<InvReservationController>().GetInvReservationStorerCode();
                    else
                        overBill.StorerCode = "*";
                    overBill.State = StateEnum.Open;
                    overBill.ItemId = firstDtl.ItemId;

                    var onhandList = allOnhandList.Where(p => p.ItemId == firstDtl.ItemId && p.LotId == firstDtl.LotId && warehouseIds.Contains(p.WarehouseId));
                    // Available quantity is summed over the lot's stock in all warehouses that the
                    // group's lines ship from.
                    decimal onhandQty = onhandList.Sum(p => p.AvailableQty);

                    overBill.AvailableQty = onhandQty;// 库存数量
                    // The not-sent quantity starts equal to the reserved quantity.
                    overBill.PreQty = tmpList.Sum(p => p.ReqQty);
                    overBill.NotSentQty = overBill.PreQty;
                    overBill.LotCode = firstDtl.LotCodeView;

                    overBill.SourceNo = bill.No;
                    overBill.ProductionNoteNo = bill.ProductionNoteNo;

                    // The warehouse of the first stock row is used when one exists; otherwise the
                    // first line's shipping warehouse is used.
                    if (onhandList.Count() == 0)
                        overBill.WarehouseId = warehouseIds[0];
                    else
                        overBill.WarehouseId = onhandList.First().WarehouseId;

                    overBillDtl.Add(overBill);
                }
            }

            #endregion
            RepositoryFactory.Save(overBillDtl);
        }
        #endregion

        #region 作废

        /// <summary>
        /// 反审核[20220216 借机台反领，追加]
        /// </summary>
        /// <param name="billIdList"></param>
        public virtual void AuditCancelBill(List<double> billIdList)
        {
            // AuditCancelBill reverses an audit by moving from the given bills to their transfer
            // numbers, then to every bill that shares those numbers.
            EntityList<MaterialBillDetail> materialBillDetailList = this.Query<MaterialBillDetail>().Where(p => billIdList.Contains(p.MaterialBillId)).ToList();

            var transferOrderNoList = materialBillDetailList.Select(p => p.TransferOrderNo).Distinct().ToList();

            // Cancelled moves are ignored, so a bill whose moves were all cancelled fails with
            // "not found".
            EntityList<OnhandMove> onhandMoveList = this.Query<OnhandMove>().Where(p => transferOrderNoList.Contains(p.No) && p.AllocateState != AllocateState.Cancel).ToList();

            if (onhandMoveList == null || onhandMoveList.Count == 0)
            {
                throw new ValidationException("查找不到库存转换单!".L10N());
            }

            // Every open move must still be in the shipped-confirmation state; once any of them
            // has moved further, none is reversed.
            if (onhandMoveList.Any(p => p.AllocateState != AllocateState.OutAllocate))
            {
                throw new ValidationException("库存转换单状态不全为需求审批，不能反审核!".L10N());
            }


            // Detail lines are searched again by transfer number, so the reversal also resets
            // other bills that were grouped into the same move.
            EntityList<MaterialBillDetail> billDtlList = this.Query<MaterialBillDetail>().Where(p => transferOrderNoList.Contains(p.TransferOrderNo)).ToList();
            var allBillIdList = billDtlList.Select(p => p.MaterialBillId).Distinct().ToList();
            var allDetailIds = billDtlList.Select(p => p.Id).ToList();

            var qryBill = this.Query<MaterialBill>().Where(p => allBillIdList.Contains(p.Id)).ToList();

            // Every affected bill, not only the requested ones, must be in Audit.
            if (qryBill.Any(p => p.MaterialBillState != MaterialBillState.Audit))
                throw new ValidationException("单据状态必须为【审核】!".L10N());

            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                var transferService = this.Resolve<InventoryAllocateController>();//转移
                // Closing the moves, resetting the bills and clearing the transfer numbers commit
                // together.
                transferService.CloseInvAllocates(onhandMoveList.Select(p => p.Id).ToList());

                // Bills go back to Save and lose their move link, so they can be audited or
                // scrapped again.
                DB.Update<MaterialBill>().Set(p => p.MaterialBillState, MaterialBillState.Save).Set(p => p.OnhandMoveId, null).Where(p => allBillIdList.Contains(p.Id)).Execute();

                // Transfer numbers are cleared to an empty string, which no longer matches any
                // move number in a later reversal.
                DB.Update<MaterialBillDetail>().Set(p => p.TransferOrderNo, "").Where(p => allDetailIds.Contains(p.Id)).Execute();

                tx.Complete();
            }
        }

        /// <summary>
        /// 作废
        /// </summary>
        /// <param name="billIdList"></param>
        public virtual void ScrapBill(List<double> billIdList)
        {

            // ScrapBill accepts only bills in Save; any other state rejects the whole list before
            // anything is written.
            var qryBill = this.Query<MaterialBill>().Where(p => billIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (qryBill.Any(p => p.MaterialBillState != MaterialBillState.Save))
                throw new ValidationException("单据状态必须为【新建】!".L10N());

            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Each bill is saved on its own, and all of them share one transaction.
                foreach (var item in qryBill)
                {
                    item.MaterialBillState = MaterialBillState.Cancel;
                    RepositoryFactory.Save(item);
                }

                tx.Complete();
            }
        }

        #endregion

        #region 自动生成丝网备料单

        /// <summary>
        /// CreateSilkMaterialBill builds one bill from a work order's BOM, scaled to the note
        /// quantity against the plan quantity, and adds detail lines only for items whose quality
        /// category allows automatic preparation.
        /// </summary>
        public virtual void CreateSilkMaterialBill(ProductionNote productionNote, WorkOrder workOrder, decimal qty, EntityList<ProductNoteBatch> appointBatchList)
        {
            // The bill number is drawn from the number rule before the checks below, so a failed
            // check still uses up a number.
            MaterialBill bill = new MaterialBill
            {
                No = this.GetMaterialBillNo(),
                ProductionNoteId = productionNote.Id,
                WorkOrderId = workOrder.Id,
                MachineId = productionNote.MachineId,
                Qty = qty,
                MaterialBillState = MaterialBillState.Save,
                MaterialBillSource = MaterialBillSource.ProductionNote
            };

            #region 工单BOM组装  已提到上级
            // Every BOM component, including ones that will not be prepared, must have a default
            // warehouse.
            var errorItems = workOrder.BomList.Where(p => p.Item.WarehouseId is null).Select(p => p.Item.Code).ToList();
            if (errorItems.Any())
                throw new ValidationException("BOM组件[{0}]没有配置物料默认仓库。".L10nFormat(string.Join(",", errorItems)));


            if (productionNote.MachineId == null)
                throw new ValidationException("通知单[{0}]的机台号不能为空。".L10nFormat(productionNote.No));

            if (productionNote.ProcessId == null)
                throw new ValidationException("通知单[{0}]的工序不能为空。".L10nFormat(productionNote.No));

            // Machine and process select the line-side warehouse configuration for material; its
            // warehouse, location and transfer warehouse must all be set.
            var res = this.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(productionNote.MachineId.Value, productionNote.ProcessId.Value, BusinessType.Material);
            if (res == null)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的配置。".L10N());

            if (res.WarehouseId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的[仓库]配置。".L10N());

            if (res.StorageLocationId == null || res.StorageLocationId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的[库位]配置。".L10N());

            if (res.AllocateWarehouseId == null || res.AllocateWarehouseId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序[调拨仓库]配置，请配置。".L10N());

            //物料取质量类别 
            var itemIds = workOrder.BomList.Select(p => p.ItemId).Distinct().ToList();
            var categoryRelations = this.Resolve<ItemController>().GetQualityCategoryRelations(itemIds, CategoryType.Quality);
            var categoryIds = categoryRelations.Where(p => p.ItemCategoryId != null).Select(p => (double)p.ItemCategoryId).ToList();

            //查询质量类别相应的规则
            //20210602 新增
            var rules = this.Resolve<ItemCateFeedRuleController>().GetItemCateFeedRules(categoryIds);

            //获取批次信息
            var lotIted = appointBatchList.Select(p => p.Lot).Distinct().ToList();
            // Lot records are read once for the distinct lot codes of the appointed batches and
            // are matched by code later.
            var lots = this.Resolve<LotController>().GetLot(lotIted);

            var planQty = workOrder.PlanQty;

            var dtlList = workOrder.BomList.Where(p => p.RequireQty > 0).ToList();

            // A component with no category rule, or with AutoPreparation set to No, gets no detail
            // line.
            dtlList.ForEach(bom =>
            {
                //避免找不到产品规则
                var categoryRelation = categoryRelations.FirstOrDefault(p => p.ItemId == bom.ItemId);
                var rule = rules.FirstOrDefault(p => p.SmallCategoryId == categoryRelation?.ItemCategoryId);
                //非自动备料的物料不生成备料明细
                if (rule == null || rule?.AutoPreparation == YesNo.No)
                {
                    return;
                }

                //获取批次
                var batchs = appointBatchList.Where(p => p.ItemId == bom.ItemId).ToList();

                MaterialBillDetail newDtl = new MaterialBillDetail
                {
                    ItemId = bom.ItemId,
                    //20211020 丝网剥离备料替代组 
                    ReplacementItemGroup = bom.ReplacementItemGroup,
                    ReqQty = Math.Round(qty * (bom.RequireQty / planQty), 3),
                    TheoryReqQty = Math.Round(qty * (bom.RequireQty / planQty), 3),
                    StockedQty = 0,
                    UnStockQty = Math.Round(qty * (bom.RequireQty / planQty), 3),
                    Qty = 0,
                    ShippingWarehouseId = (double)res.AllocateWarehouseId,
                    TargetWHId = res.WarehouseId,
                    TargetStorageLocationId = (double)res.StorageLocationId,
                };
                // Without appointed batches one line has no lot; otherwise one copy of the line is
                // added for each batch, each with that batch's lot, and repeated lots are not
                // merged here.
                if (batchs.Count == 0)
                {
                    newDtl.GenerateId();
                    bill.MaterialBillDetailList.Add(newDtl);
                }
                else
                {
                    batchs.ForEach(batch =>
                   {
                       MaterialBillDetail dtl = new MaterialBillDetail();
                       dtl.Clone(newDtl);
                       dtl.LotId = lots.FirstOrDefault(x => x.Code == batch.Lot)?.Id;
                       dtl.GenerateId();
                       bill.MaterialBillDetailList.Add(dtl);
                   });
                }
            });

            // Saving the bill writes its new detail lines with it.
            RepositoryFactory.Save(bill);
            #endregion
        }

        /// <summary>
        /// CreateLawnMaterialBill builds a bill from a view model's BOM lines for the view model's
        /// machine, with quantities taken as given rather than scaled.
        /// </summary>
        public virtual void CreateLawnMaterialBill(ProductionNote productionNote, PrepMtlLawnProdNoteViewModel vm, EntityList<ProductNoteBatch> appointBatchList)
        {
            #region 工单BOM组装
            if (productionNote.ProcessId == null)
                throw new ValidationException("通知单[{0}]的工序不能为空。".L10nFormat(productionNote.No));

            // The line-side configuration is looked up with the view model's machine, not the
            // note's machine.
            var res = this.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(vm.MachineId, productionNote.ProcessId.Value, BusinessType.Material);
            if (res == null)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的配置。".L10N());

            if (res.WarehouseId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的[仓库]配置。".L10N());

            if (res.StorageLocationId == null || res.StorageLocationId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序的[库位]配置。".L10N());

            if (res.AllocateWarehouseId == null || res.AllocateWarehouseId == 0)
                throw new ValidationException("产线线边仓未找到当前机台号和工序[调拨仓库]配置，请配置。".L10N());


            //物料取质量类别 
            var itemIds = vm.NoteBomList.Select(p => p.ItemId).Distinct().ToList();
            var categoryRelations = this.Resolve<ItemController>().GetQualityCategoryRelations(itemIds, CategoryType.Quality);
            var categoryIds = categoryRelations.Where(p => p.ItemCategoryId != null).Select(p => (double)p.ItemCategoryId).ToList();

            //查询质量类别相应的规则
            //20210602 新增
            var rules = this.Resolve<ItemCateFeedRuleController>().GetItemCateFeedRules(categoryIds);

            //获取批次信息
            var lotIted = appointBatchList.Select(p => p.Lot).Distinct().ToList();
            var lots = this.Resolve<LotController>().GetLot(lotIted);

            // Only lines with positive required quantity and quantity and an MRP person starting
            // with "B" are prepared.
            var dtlList = vm.NoteBomList.Where(p => p.RequireQty > 0 && p.MrpPerson.StartsWith("B") && p.Qty > 0).ToList();
            // This first pass fails the whole call if any selected item lacks an
            // automatic-preparation rule, before a bill number is drawn.
            dtlList.ForEach(bom =>
            {
                var categoryRelation = categoryRelations.FirstOrDefault(p => p.ItemId == bom.ItemId);
                var rule = rules.FirstOrDefault(p => p.SmallCategoryId == categoryRelation?.ItemCategoryId);
                if (rule == null || rule?.AutoPreparation == YesNo.No)
                {
                    throw new ValidationException("物料编码：" + bom.ItemCode + "质量类别未配置或质量分类不是自动备料。".L10N());
                }
            });

            MaterialBill bill = new MaterialBill
            {
                No = this.GetMaterialBillNo(),
                ProductionNoteId = productionNote.Id,
                MachineId = vm.MachineId,
                MaterialBillState = MaterialBillState.Save,
                MaterialBillSource = MaterialBillSource.ProductionNote
            };

            dtlList.ForEach(bom =>
            {
                //避免找不到产品规则
                var categoryRelation = categoryRelations.FirstOrDefault(p => p.ItemId == bom.ItemId);
                var rule = rules.FirstOrDefault(p => p.SmallCategoryId == categoryRelation?.ItemCategoryId);
                if (rule == null || rule?.AutoPreparation == YesNo.No)
                {
                    return;
                }
                //获取批次
                var batchs = appointBatchList.Where(p => p.ItemId == bom.ItemId).ToList();
                // ReqQty and UnStockQty come from the BOM line's quantity, while TheoryReqQty
                // takes the production note's quantity.
                MaterialBillDetail newDtl = new MaterialBillDetail
                {
                    ItemId = bom.ItemId,
                    ReqQty = bom.Qty,
                    TheoryReqQty = productionNote.Qty,
                    StockedQty = 0,
                    UnStockQty = bom.Qty,
                    Qty = 0,
                    ShippingWarehouseId = (double)res.AllocateWarehouseId,
                    TargetWHId = res.WarehouseId,
                    TargetStorageLocationId = (double)res.StorageLocationId,
                    ReqGroupQty = bom.ReqGroupQty,
                };
                if (batchs.Count == 0)
                {
                    newDtl.GenerateId();
                    bill.MaterialBillDetailList.Add(newDtl);
                }
                else
                {
                    batchs.ForEach(batch =>
                    {
                        var LotId = lots.FirstOrDefault(x => x.Code == batch.Lot)?.Id;

                        // An item and lot pair is added only once, so two batches with the same
                        // lot produce a single line; a batch with an unknown lot code yields a
                        // null LotId and falls under the same check.
                        if (!bill.MaterialBillDetailList.Any(p => p.ItemId == bom.ItemId && p.LotId == LotId))
                        {
                            MaterialBillDetail dtl = new MaterialBillDetail();
                            dtl.Clone(newDtl);
                            dtl.LotId = LotId;
                            dtl.GenerateId();
                            bill.MaterialBillDetailList.Add(dtl);
                        }
                    });
                }
            });

            // The bill and all its detail lines are saved together.
            RepositoryFactory.Save(bill);
            #endregion
        }

        #endregion

        #region  获取备料单号
        public virtual string GetMaterialBillNo()
        {
            // The number rule comes from configuration tied to MaterialBill; without it no bill
            // can be numbered, and both creation methods fail.
            MaterialBillNoConfigValue cfg = ConfigService.GetConfig<MaterialBillNoConfigValue>(new MaterialBillNoConfig(), typeof(MaterialBill));
            if (cfg == null || cfg.MaterialBillNoRule == null)
                throw new ValidationException("未找到异常信息单号生成规则,请检查规则配置".L10N());
            // Only the first generated segment is used as the bill number.
            return this.Resolve<NumberRuleController>().GenerateSegment(cfg.MaterialBillNoRule.Id).FirstOrDefault();
        }
        #endregion

        #region 丝印机台
        public virtual EntityList<WipResource> GetMachine(double? ProcessId, PagingInfo pagingInfo, string key)
        {
            // A null or zero process id leaves the query unfiltered by process; otherwise machines
            // are joined to process lines through the line id.
            var query = this.Query<WipResource>();
            if (ProcessId != null && ProcessId != 0)
            {
                query.LeftJoin<ProcessLine>((x, y) => x.Id == y.LineId).Where<ProcessLine>((x, y) => y.ProcessId == ProcessId);//产线工序1:1
            }
            // The key filter is applied only when key is not the empty string, and it searches
            // both code and name.
            if (key != "")
            {
                query.Where(p => p.Code.Contains("%" + key + "%") || p.Name.Contains("%" + key + "%"));
            }

            // Paging and view properties are applied in the same way as in GetList.
            var res = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return res;
        }
        #endregion

        #region 多机台选机台
        public virtual EntityList<WipResource> GetMultiMachine(string processName, PagingInfo pagingInfo, string key)
        {
            // Process names arrive as one comma-separated string; each name must match a process
            // on the machine's process lines exactly.
            var query = this.Query<WipResource>();//全部机台
            if (processName.IsNotEmpty())
            {
                string[] parr = processName.Split(',');
                var processList = parr.ToList();
                query.LeftJoin<ProcessLine>((x, y) => x.Id == y.LineId).Where<ProcessLine>((x, y) => processList.Contains(y.Process.Name));//产线工序1:1
            }
            // Key filtering works as in GetMachine: it applies to code or name whenever key is not
            // the empty string.
            if (key != "")
            {
                query.Where(p => p.Code.Contains("%" + key + "%") || p.Name.Contains("%" + key + "%"));
            }

            var res = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return res;
        }
        #endregion
    }
}
