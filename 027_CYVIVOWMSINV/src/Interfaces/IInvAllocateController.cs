/*
 * Builds warehouse documents from outbound requests: inventory allocation orders with requirement
 * rows from shipment-plan parameters, negative adjustments for sample-destruction quantities left
 * on checked receipts and finished shipments, and shipping-line state changes once
 * sample-destruction quantities are accounted for in picking. Allocation creation runs two passes.
 * The first builds require-detail rows and writes each row's id back onto its parameter. The
 * second builds requirement rows that link to those ids, so the passes must stay in that order.
 * Both adjustment methods raise an IsAdjust marker on the source document and build one adjust
 * line per stock key. They then save, post inventory transactions and clear the marker in one
 * database transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Common.InvOrg;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Packages.Packages;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.Common;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// Implements IAllocate on top of DomainController, resolving every collaborating controller
    /// and service from AppRuntime.Service at the point of use rather than holding any of them in
    /// fields.
    /// </summary>
    public class IInvAllocateController : DomainController, IAllocate
    {
        /// <summary>
        /// Adds one Requirement to invallocate.RequirementList for each parameter, numbered from 1
        /// in list order, with assignment and turnover rules looked up per item, source warehouse
        /// and order type. A missing rule for any item throws before the caller saves anything.
        /// Each parameter's RequireDetailId must already hold the id of a row in invReqDtlList, and
        /// that row is then pointed at the new requirement.
        /// </summary>
        private void CreateInvAllocateRequirement(CYVIVO.WMS.INV.Allocate.InventoryAllocate invallocate,List<InvAllotReqDtlParam> invAllotReqDtls, Dictionary<string, Lot> lotDict, EntityList<InventoryAllocateRequireDetail> invReqDtlList)
        {
            var dtlLineNo = 1;
            invAllotReqDtls.ForEach(p =>
            {
                var reqDtl = new Requirement();
                reqDtl.GenerateId();
                reqDtl.LineNo = dtlLineNo;
                reqDtl.RequireQty = p.RequireQty;
                reqDtl.ItemId = p.ItemId;
                reqDtl.AllocateState = AllocateState.RequireCreate;
                reqDtl.InventoryAllocateId = invallocate.Id;
                var assignRuleData = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(reqDtl.ItemId, invallocate.SourceWHId, invallocate.OrderType);
                if (assignRuleData == null)
                    throw new ValidationException("未配置默认分配规则".L10N());
                reqDtl.AssignRuleId = assignRuleData.Id;
                var turnOverRuleData = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(reqDtl.ItemId, invallocate.SourceWHId, invallocate.OrderType);
                if (turnOverRuleData == null)
                    throw new ValidationException("未配置默认周转规则".L10N());
                reqDtl.TurnOverRuleId = turnOverRuleData.Id;
                reqDtl.ItemExtProp = p.ItemExtProp;
                reqDtl.ItemExtPropName = p.ItemExtPropName;
                reqDtl.Project = p.ProjectNo; //项目
                reqDtl.AppointTaskNo = p.TaskNo;
                // Only rows with a lot code get a LotId; the caller builds the lot dictionary from
                // codes gathered across both headers and rows, so every row's code was part of the
                // lot query.
                if (p.LotCode.IsNotEmpty())
                    reqDtl.LotId = lotDict[p.LotCode]?.Id; //先取单条行上的批次
                reqDtl.LotAtt04 = p.ProductBatch;
                reqDtl.OrderNo = p.OrderNo; //先取当前单据号
                reqDtl.OrderLineNo = p.OrderLineNo; //先取当前单据行号
                invallocate.RequirementList.Add(reqDtl);
                // Links back to the require-detail row created for this parameter in the caller's
                // first pass; a RequireDetailId that matches no row leaves nothing linked.
                invReqDtlList.Where(t => t.Id == p.RequireDetailId).ForEach(t => t.RequirementId = reqDtl.Id);
                dtlLineNo++;
            });
        }
        /// <summary>
        /// 根据发货计划生成库存分配单
        /// </summary>
        /// <param name="allotParams"></param>
        /// <returns>库存分配单ID</returns>
        public List<double> CreateInvAllocateByShipPlan(List<InvAllotParam> allotParams)
        {
            // Warehouses, target warehouses, pick-to locations, lots and the transaction date are
            // all fetched once for every parameter, so the loop below only does lookups, and all
            // orders created in one call share the same TransDate.
            var invAllocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var warehouseIds = allotParams.Select(p => p.WarehouseId).Distinct().ToList();
            var warehouseDict = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouses(warehouseIds).ToDictionary(p => p.Id);
            var targetWarehouseIds = allotParams.Select(p => p.TargetWarehouseId).Distinct().ToList();
            var targetWarehouseDict = AppRuntime.Service.Resolve<WarehouseController>().GetTargetWarehouses(targetWarehouseIds).ToDictionary(p => p.Id);
            var stLst = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(warehouseIds);
            var transactionController = AppRuntime.Service.Resolve<TransactionController>();
            var transDate =  AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
            // The lot query covers header-level codes as well as row-level codes; for example, a
            // header with code L1 and rows with L1 and L2 yields the distinct list L1, L2.
            var lotCodes = allotParams.Select(l => l.LotCode)
                .Concat(allotParams.SelectMany(l => l.InvAllotReqDtlParams).Select(d => d.LotCode))
                .Distinct().ToList();
            EntityList<Lot> lotLst = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            var lotDict = lotLst.ToDictionary(p => p.Code, p => p);
            EntityList<InventoryAllocate> invAllocates = new EntityList<InventoryAllocate>();
            EntityList<InventoryAllocateRequireDetail> invReqDtlList = new EntityList<InventoryAllocateRequireDetail>();
            foreach (var allotParam in allotParams)
            {
                // The default transaction for the order type only has to exist; a missing one
                // throws before anything is saved.
                var tran = transactionController.GetDefaultTransactions((OrderType)allotParam.OrderType, false);
                if (tran == null)
                {
                    throw new ValidationException("单据小类未维护".L10N());
                }
                var invallocate = new CYVIVO.WMS.INV.Allocate.InventoryAllocate();
                invallocate.GenerateId();
                // Each order draws its own number from InventoryAllocateController, one call per
                // parameter.
                invallocate.No = invAllocateController.GetInventoryAllocateNo();
                invallocate.SourceType = SourceType.ShipPlan;
                invallocate.AllocateState = AllocateState.RequireCreate;
                invallocate.TransDate = transDate;
                invallocate.TaskLevel = TaskLevel.High;
                invallocate.OrderType = (OrderType)allotParam.OrderType;
                invallocate.SourceNo = string.Empty;
                invallocate.SourceWHId = allotParam.WarehouseId;
                invallocate.SourceWH = warehouseDict[allotParam.WarehouseId];
                invallocate.TargetWHId = allotParam.TargetWarehouseId;
                invallocate.TargetWH = targetWarehouseDict[allotParam.TargetWarehouseId];
                // The pick-to location is the first one returned for the source warehouse.
                invallocate.PickToId = stLst.FirstOrDefault(t => t.WarehouseId == allotParam.WarehouseId).Id;
                invallocate.IsDemandAllocate = false; //外部是否自动分配控制
                // An empty storer code is stored as the wildcard "*".
                invallocate.ShipperCode = allotParam.StorerCode.IsNotEmpty() ? allotParam.StorerCode : "*";

                // Source and target inventory organizations are looked up from each warehouse's
                // organization id, with 0 used when that id is null. IsCrossOrgAllot is true
                // whenever the resolved ids differ, including when only one side resolves, and
                // false when both are null.
                var src = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(invallocate.SourceWH.GetInvOrgId().GetValueOrDefault());
                invallocate.SourceOrgId = src?.Id;
                var tar = AppRuntime.Service.Resolve<InvOrgController>().GetByCode(invallocate.TargetWH.GetInvOrgId().GetValueOrDefault());
                invallocate.TargetOrgId = tar?.Id;
                invallocate.IsCrossOrgAllot = invallocate.SourceOrgId != invallocate.TargetOrgId;

                // By default every row of the parameter is used; the flags below narrow the rows
                // by delivery date, sales requirement number or order number.
                var invAllotDtls = allotParam.InvAllotReqDtlParams;
                if (allotParam.IsSameDeliveryDate)
                {
                    invAllotDtls = allotParam.InvAllotReqDtlParams.Where(p => p.DeliveryDate == allotParam.DeliveryDate).ToList();
                }

                if (allotParam.IsSameNo)
                {
                    invAllotDtls = allotParam.InvAllotReqDtlParams.Where(p => p.SoRequireNo == allotParam.SaleOrderNo).ToList();
                }

                if (allotParam.IsSameOrderNo)
                {
                    invAllotDtls = allotParam.InvAllotReqDtlParams.Where(p => p.OrderNo == allotParam.OrderNo).ToList();
                }

                // Line numbers restart at 1 for each allocation order and are stored as strings on
                // require-detail rows.
                int lineNo = 1;
                invAllotDtls.ForEach(reqDtl =>
                {
                    //创建分配需求
                    var dt = new InventoryAllocateRequireDetail();
                    dt.GenerateId();
                    dt.LineNo = lineNo.ToString();   //行号
                    dt.ItemId = reqDtl.ItemId; //物料由备货检查时拆包，保证拆包后只有简单UPC,这边用不启用UPC代码
                    dt.RequireQty = reqDtl.RequireQty; //需求数量
                    dt.AppointProject = reqDtl.ProjectNo; //项目
                    dt.AppointTaskNo = reqDtl.TaskNo; //任务号
                    dt.LotCode = reqDtl.LotCode; //批次号
                    dt.ProductBatch = reqDtl.ProductBatch; //任务批号
                    dt.SoRequireNo = reqDtl.SoRequireNo; //销售需求单号
                    dt.SoRequireDtlNo = reqDtl.SoRequireDtlNo; //销售需求单行项目号
                    dt.ItemExtProp = reqDtl.ItemExtProp; //物料扩展属性值：*
                    dt.ItemExtPropName = reqDtl.ItemExtPropName; //物料扩展属性：*
                    dt.InventoryAllocateId = invallocate.Id; //库存分配单编号
                    dt.ShipPlanId = reqDtl.ShipPlanId; //发货计划ID
                    // Writing the new row id back onto the parameter is what lets
                    // CreateInvAllocateRequirement link requirement and require-detail rows, so it
                    // must happen before that call.
                    reqDtl.RequireDetailId = dt.Id;
                    invReqDtlList.Add(dt);
                    lineNo++;
                });
                CreateInvAllocateRequirement(invallocate, invAllotDtls, lotDict, invReqDtlList);
                //分配需求需要关联分配单，保存主单据
                invAllocates.Add(invallocate);
            }
            // Orders are saved before the require-detail rows that reference them. Both saves run
            // only after every parameter was built, so a validation error on any parameter leaves
            // nothing persisted.
            RepositoryFactory.Save(invAllocates);
            RepositoryFactory.Save(invReqDtlList);
            // Returned ids follow the order of allotParams.
            var invAllocatIds = invAllocates.Select(p => p.Id).ToList();
            return invAllocatIds;
        }

        /// <summary>
        /// 确认分配
        /// </summary>
        /// <param name="invAllocatIds">分配单ID</param>
        public void AuditInvAllocateData(List<double> invAllocatIds)
        {
            // Delegates confirmation of the given allocation orders entirely to
            // InventoryAllocateController.
            AppRuntime.Service.Resolve<InventoryAllocateController>().AuditInvAllocates(invAllocatIds);
        }

        /// <summary>
        /// Vmi寿命期过滤分配样本破坏调整事务执行
        /// </summary>
        /// <param name="asnId"></param>
        public void AsnCreateFinishInventoryAdjust(double asnId)
        {
            // Only runs for a receipt in Check state with at least one checked line that has a
            // positive SampleDestructQty and InspectionResult.No; otherwise it returns without
            // changes.
            var asn = RF.GetById<Asn>(asnId);

            if (asn.AsnState != AsnState.Check)
                return;

            var asnDetails = asn.AsnDetailList.Where(p => p.AsnState == AsnState.Check && p.SampleDestructQty != null && p.SampleDestructQty > 0 && p.InspectionResult == InspectionResult.No).ToList();
            if (asnDetails.Count <= 0)
                return;

            // The marker is saved on its own before any adjustment work and outside the
            // transaction below, so it stays set if a later step throws.
            asn.IsAdjust = true;
            RepositoryFactory.Save(asn);

            var orderTypeList = new List<string>
            { Core.Enums.OrderType.InventoryAdjust.ToString() };
            // Uses the first enabled InventoryAdjust function and its first transaction; a missing
            // transaction leaves TransactionId at 0 rather than failing.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetEnabelFuncions(orderTypeList).FirstOrDefault();
            if (function == null) throw new ValidationException("单据大类未启用,请检查单据大类是否初始化数据".L10N());
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(function.Code.ConvertTo<OrderType>()).FirstOrDefault();

            var typeList = new List<int>
            { (int) ReasonType.AdjustReason };
            // The reason is matched by its exact name among adjust-type reasons, and a missing one
            // throws.
            var reason = AppRuntime.Service.Resolve<ReasonController>().GetReasonTypeData(typeList).Where(p => p.Name == "样本破坏数").FirstOrDefault();
            if (reason == null) throw new ValidationException("不存在名称为[样本破坏数]，类型为[调整原因]的事务类型".L10N());

            var lotCodes = asnDetails.Select(p => p.Lot).Distinct().ToList();
            var lotDict = Query<Lot>().Where(p => lotCodes.Contains(p.Code)).ToList().ToDictionary(p => p.Code);

            // Audit and execution dates share this one timestamp, and the adjustment is created
            // already in Finish state with the current user as auditor.
            var nowDate = DateTime.Now;
            var inventoryAdjust = new InventoryAdjust()
            {
                No = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInventoryAdjustNo(),
                OrderType = function.Code.ConvertTo<OrderType>(),
                SourceType = SourceType.Manual,
                SourceNo = asn.No,
                ReasonDesc = "样本破坏数调整",
                ReasonId = reason.Id,
                TransDate = nowDate,
                AdjustState = AdjustState.Finish,
                TransactionId = transaction?.Id ?? 0, //存在二级单据类型，故适用
                WarehouseId = asn.WarehouseId,
                AuditById = AppRuntime.IdentityId,
                AuditDate = nowDate
            };
            double lineNo = 1;
            var allotLst = new List<InvCollectData>();
            var invLst = new List<InvCollectData>();
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Lines sharing item, lot, LPN, receiving location and project collapse into one
            // adjust line. Attributes such as extension properties and task number come from the
            // first line of each group.
            var items = asnDetails.GroupBy(p => new { p.ItemId, p.Lot, p.Lpn, p.ReceiveStorageLocationId, p.ProjectNo }).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in items)
            {
                var asnDetail = item.Value.First();
                // Example: a group with lines actual 10/grounded 4 and actual 5/grounded 5 gives 6
                // + 0 = 6, written as AdjustQty -6 and Qty 6. A group totaling 0 or less is
                // skipped without using a line number.
                var qty = item.Value.Sum(s => s.ActualQty - s.GroundingQty); // 下架后的剩余样本破坏数调整(实收-已下架)
                if (qty <= 0)
                    continue;
                // A lot code with no matching Lot aborts the method before the transaction starts,
                // while the IsAdjust marker stays saved.
                if (!lotDict.TryGetValue(asnDetail.Lot, out var lot))
                {
                    throw new ValidationException("批次[{0}]不存在".L10nFormat(asnDetail.Lot));
                }
                var adjustDetail = new InventoryAdjustDetail();
                adjustDetail.ActualQty = 0;
                adjustDetail.AdjustQty = -qty;
                adjustDetail.AdjustState = AdjustState.Finish;
                adjustDetail.ExecutDate = nowDate;
                adjustDetail.ExecutorById = AppRuntime.IdentityId;
                adjustDetail.ItemExtProp = asnDetail.ItemExtProp;
                adjustDetail.ItemExtPropName = asnDetail.ItemExtPropName;
                adjustDetail.ItemId = asnDetail.ItemId;
                adjustDetail.LineNo = lineNo.ToString();
                adjustDetail.LotId = lot.Id;
                // Empty LPN, project, storer and task values are stored as "*" wildcards.
                adjustDetail.Lpn = asnDetail.Lpn.IsNullOrEmpty() ? "*" : asnDetail.Lpn;
                // Receipt-side stock is reduced from the Normal on-hand state.
                adjustDetail.OnhandState = OnhandState.Normal;
                adjustDetail.ProjectNo = asnDetail.ProjectNo.IsNullOrEmpty() ? "*" : asnDetail.ProjectNo;
                adjustDetail.Qty = qty;
                adjustDetail.StorageLocationId = asnDetail.ReceiveStorageLocationId;
                adjustDetail.StorerCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode;
                adjustDetail.TaskNo = asnDetail.TaskNo.IsNullOrEmpty() ? "*" : asnDetail.TaskNo;
                inventoryAdjust.InventoryAdjustDetailList.Add(adjustDetail);
                lineNo++;
                // Each adjust line feeds two collections, allotLst for allocation transactions and
                // invLst for inventory transactions, and both are posted together below.
                AppRuntime.Service.Resolve<InventoryAdjustController>().AddAllotInvCollectData(inventoryAdjust, adjustDetail, allotLst, 0 ,employeeCode);
                AppRuntime.Service.Resolve<InventoryAdjustController>().AddInvCollectData(inventoryAdjust, adjustDetail, invLst, employeeCode);
            }

            //保存库存调整单
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(inventoryAdjust);
                if (invLst.Count > 0)
                {
                    AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(allotLst);
                    AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invLst);
                }
                asn.IsAdjust = false;
                RepositoryFactory.Save(asn);
                scope.Complete();
            }
        }

        /// <summary>
        /// Vmi寿命期过滤出货样本破坏调整
        /// </summary>
        /// <param name="soId"></param>
        public void SOCreateFinishInventoryAdjust(double soId)
        {
            // Only a finished SO-type shipping order with at least one finished line carrying a
            // positive SampleDestructQty is processed; a null order also returns.
            var so = RF.GetById<ShippingOrder>(soId);

            if (so is not { OrderState: ShippingOrderState.DeliveryFinish } || so.OrderType != OrderType.SO)
                return;

            var soDetails = so.ShippingOrderDetailList.Where(p => p.OrderState == ShippingOrderState.DeliveryFinish && p.SampleDestructQty != null && p.SampleDestructQty > 0).ToList();
            if (soDetails.Count <= 0)
                return;

            so.IsAdjust = true;
            RepositoryFactory.Save(so);

            var orderTypeList = new List<string>
            { Core.Enums.OrderType.InventoryAdjust.ToString() };
            var function = AppRuntime.Service.Resolve<TransactionController>().GetEnabelFuncions(orderTypeList).FirstOrDefault();
            if (function == null) throw new ValidationException("单据大类未启用,请检查单据大类是否初始化数据".L10N());
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(function.Code.ConvertTo<OrderType>()).FirstOrDefault();

            var typeList = new List<int>
            { (int) ReasonType.AdjustReason };
            var reason = AppRuntime.Service.Resolve<ReasonController>().GetReasonTypeData(typeList).Where(p => p.Name == "样本破坏数").FirstOrDefault();
            if (reason == null) throw new ValidationException("不存在名称为[样本破坏数]，类型为[调整原因]的事务类型".L10N());

            // Stock attributes come from the receipt lines the shipping lines point to through
            // AsnDetailId, while quantities come from the shipping lines themselves.
            var asnDtlIds = soDetails.Select(p => p.AsnDetailId).Distinct().ToList();
            var asnDict = Query<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).ToList().ToDictionary(p => p.Id);
            var lotCodes = asnDict.Values.Select(p => p.Lot).Distinct().ToList();
            var lotDict = Query<Lot>().Where(p => lotCodes.Contains(p.Code)).ToList().ToDictionary(p => p.Code);

            var nowDate = DateTime.Now;
            var inventoryAdjust = new InventoryAdjust()
            {
                No = AppRuntime.Service.Resolve<InventoryAdjustController>().GetInventoryAdjustNo(),
                OrderType = function.Code.ConvertTo<OrderType>(),
                SourceType = SourceType.Manual,
                SourceNo = so.No,
                ReasonDesc = "样本破坏数调整",
                ReasonId = reason.Id,
                TransDate = nowDate,
                AdjustState = AdjustState.Finish,
                TransactionId = transaction?.Id ?? 0, //存在二级单据类型，故适用
                WarehouseId = so.ShippingWareHouseId,
                AuditById = AppRuntime.IdentityId,
                AuditDate = nowDate
            };
            double lineNo = 1;
            var allotLst = new List<InvCollectData>();
            var invLst = new List<InvCollectData>();
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Groups are formed from the linked receipt lines on the same stock key as the
            // receipt-side method, and each group then collects the shipping lines pointing into
            // it.
            var items = asnDict.Values.GroupBy(p => new { p.ItemId, p.Lot, p.Lpn, p.ReceiveStorageLocationId, p.ProjectNo }).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in items)
            {
                var asnPairIds = item.Value.Select(p => p.Id).Distinct().ToList();
                var sod = soDetails.Where(p => asnPairIds.Contains(p.AsnDetailId.Value)).ToList();
                if (sod.Count <= 0)
                    continue;

                // Example: ExpectQty 8, DestroyQty 2 and ShippingQty 7 give 3 left to write off; a
                // sum of 0 or less skips the group.
                var qty = sod.Sum(p => p.ExpectQty + p.DestroyQty - p.ShippingQty);
                if (qty <= 0)
                    continue;
                var asnDetail = item.Value.First();
                if (!lotDict.TryGetValue(asnDetail.Lot, out var lot))
                {
                    throw new ValidationException("批次[{0}]不存在".L10nFormat(asnDetail.Lot));
                }
                var adjustDetail = new InventoryAdjustDetail();
                adjustDetail.ActualQty = 0;
                adjustDetail.AdjustQty = -qty;
                adjustDetail.AdjustState = AdjustState.Finish;
                adjustDetail.ExecutDate = nowDate;
                adjustDetail.ExecutorById = AppRuntime.IdentityId;
                adjustDetail.ItemExtProp = asnDetail.ItemExtProp;
                adjustDetail.ItemExtPropName = asnDetail.ItemExtPropName;
                adjustDetail.ItemId = asnDetail.ItemId;
                adjustDetail.LineNo = lineNo.ToString();
                adjustDetail.LotId = lot.Id;
                adjustDetail.Lpn = asnDetail.Lpn.IsNullOrEmpty() ? "*" : asnDetail.Lpn;
                // Shipment-side stock is reduced from the InPicking on-hand state rather than
                // Normal, and the storer code comes from the shipping order.
                adjustDetail.OnhandState = OnhandState.InPicking;
                adjustDetail.ProjectNo = asnDetail.ProjectNo.IsNullOrEmpty() ? "*" : asnDetail.ProjectNo;
                adjustDetail.Qty = qty;
                adjustDetail.StorageLocationId = asnDetail.ReceiveStorageLocationId;
                adjustDetail.StorerCode = so.ShipperCode.IsNullOrEmpty() ? "*" : so.ShipperCode;
                adjustDetail.TaskNo = asnDetail.TaskNo.IsNullOrEmpty() ? "*" : asnDetail.TaskNo;
                inventoryAdjust.InventoryAdjustDetailList.Add(adjustDetail);
                lineNo++;
                AppRuntime.Service.Resolve<InventoryAdjustController>().AddAllotInvCollectData(inventoryAdjust, adjustDetail, allotLst, 0 ,employeeCode);
                AppRuntime.Service.Resolve<InventoryAdjustController>().AddInvCollectData(inventoryAdjust, adjustDetail, invLst, employeeCode);
            }

            //保存库存调整单
            using (var scope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(inventoryAdjust);
                if (invLst.Count > 0)
                {
                    AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(allotLst);
                    AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invLst);
                }
                so.IsAdjust = false;
                RepositoryFactory.Save(so);
                scope.Complete();
            }
        }
        
        /// <summary>
        /// 捡货中心校验拣货任务行样本破坏数量
        /// </summary>
        /// <param name="asnDeliveryDtlId">送货单行Id</param>
        /// <param name="qty">出货单最后扫描捡货数量</param>
        public virtual void ValiPickSoDetailSampleQty(double asnDeliveryDtlId, decimal qty)
        {
            // Returns without checking when the delivery line is missing or no shipping lines
            // point to it.
            var asnDelDtl = RF.GetById<AsnDeliveryDetail>(asnDeliveryDtlId);
            if (asnDelDtl == null)
                return;
            var soDtls = Query<ShippingOrderDetail>().Where(s => s.AsnDeliveryDetailId == asnDeliveryDtlId).Select(p => new 
            {
                Picking_Qty = p.PickingQty,
                Sample_Destruct_Qty = p.SampleDestructQty,
                p.Id
            }).ToList();
            if (soDtls.Count <= 0)
                return;
            // Example: received 100, already picked 90 and scanning 5 leave 5; if the
            // sample-destruction quantity is 6, the scan is rejected because fewer units would
            // remain than must be destroyed. The sample quantity is read from the first linked
            // line only.
            var pickingQty = soDtls.Sum(p => p.PickingQty);
            var appPickingQty = asnDelDtl.ReceiveQty - pickingQty - qty;
            if (appPickingQty < soDtls.First().SampleDestructQty)
                throw new ValidationException("存在样本破坏数未拆标签，请核对实物！".L10N());
        }

        /// <summary>
        /// 捡货中心对拣货任务中记录的样本破坏数变更数量
        /// </summary>
        /// <param name="asnDeliveryDtlIds">送货单行Ids</param>
        /// <param name="state">出货单状态</param> 
        public virtual void UpdatePickSoDetailSampleQty(List<double?> asnDeliveryDtlIds, int state)
        {
            // Only shipping lines that are not closed and carry a positive sample-destruction
            // quantity are considered; nothing happens if there are none.
            var asnDelDtls = Query<AsnDeliveryDetail>().Where(p => asnDeliveryDtlIds.Contains(p.Id)).ToList();
            var delDtlDict = asnDelDtls.ToDictionary(p => p.Id);
            var soDtls = Query<ShippingOrderDetail>().Where(p => asnDeliveryDtlIds.Contains(p.AsnDeliveryDetailId) 
                                                                 && p.OrderState != ShippingOrderState.Close 
                                                                 && p.SampleDestructQty > 0).ToList();
            if (soDtls.Count <= 0) return;
            // Lines are grouped per delivery line, and groups whose delivery line was not found
            // are skipped.
            var soDtlDict = soDtls.GroupBy(p => p.AsnDeliveryDetailId.Value).ToDictionary(p=>p.Key, p=>p.ToList());
            var pickingDetailIds = new List<double>();
            var cancelDetailIds = new List<double>();
            var deliveryDetailIds = new List<double>();
            foreach (var item in soDtlDict)
            {
                if (!delDtlDict.TryGetValue(item.Key, out var delDtl)) continue;
                // state is compared as the integer value of ShippingOrderState. Any value other
                // than PickingOrderFinish or DeliveryFinish changes no lines but still recomputes
                // and saves the order states below.
                if (state == (int)ShippingOrderState.PickingOrderFinish)
                {
                    var pickingQty = item.Value.Sum(s => s.PickingQty);
                    var appPickingQty = delDtl.ReceiveQty;
                    // Example: received 100, picked 95 and sample 5 give 0, so the delivery line
                    // is fully accounted for. New lines become picking-finished, and lines with
                    // nothing picked are marked both for delivery finish and for release from
                    // their assignments.
                    if (appPickingQty - (pickingQty + item.Value.First().SampleDestructQty) == 0)
                    {
                        pickingDetailIds.AddRange(item.Value.Where(p => p.OrderState==ShippingOrderState.New).Select(p => p.Id));
                        deliveryDetailIds.AddRange(item.Value.Where(p => p.PickingQty <= 0).Select(p => p.Id));
                        cancelDetailIds.AddRange(item.Value.Where(p => p.PickingQty <= 0).Select(p => p.Id));
                    }
                }
                else if (state == (int)ShippingOrderState.DeliveryFinish)
                {
                    var shippingQty = item.Value.Sum(s => s.ShippingQty);
                    var appPickingQty = delDtl.ReceiveQty;
                    // Same balance check using shipped quantity: received 100, shipped 95 and
                    // sample 5 move lines waiting for delivery to DeliveryFinish.
                    if (appPickingQty - (shippingQty + item.Value.First().SampleDestructQty) == 0)
                    {
                        deliveryDetailIds.AddRange(item.Value.Where(p => p.OrderState==ShippingOrderState.WaitingDelivery).Select(p => p.Id));
                    }
                }
            }
            //状态已更改为全部拣货完成的明细
            if (pickingDetailIds.Any())
            {
                // Runs as a direct database update, not through loaded entities. ExpectQty is set
                // to the picked quantity, and DestroyQty is derived from ExpectQty and PickingQty
                // in the same statement. A line in both lists gets this update first and the
                // delivery update next, so it ends in DeliveryFinish.
                DB.Update<ShippingOrderDetail>()
                    .Set(p => p.OrderState, ShippingOrderState.PickingOrderFinish)
                    .Set(p => p.ExpectQty, p => p.PickingQty)
                    .Set(p => p.DestroyQty, p => p.ExpectQty - p.PickingQty)
                    .Where(p => pickingDetailIds.Contains(p.Id))
                    .Execute();
            }
            //状态已更改为全部出货完成的明细
            if (deliveryDetailIds.Any())
                DB.Update<ShippingOrderDetail>()
                    .Set(p => p.OrderState, ShippingOrderState.DeliveryFinish)
                    .Where(p => deliveryDetailIds.Contains(p.Id))
                    .Execute();
            // Orders are loaded after the direct updates. Only lines marked for cancellation
            // release assignments, then every touched order's state is recomputed and saved.
            var soIds = soDtls.Select(p => p.ShippingOrderId).ToList();
            var sos = Query<ShippingOrder>().Where(s => soIds.Contains(s.Id)).ToList();
            foreach (var shippingOrder in sos)
            {
                //分配已被调整完成的行需要解绑
                var dtls = shippingOrder.ShippingOrderDetailList.Where(p => cancelDetailIds.Contains(p.Id))
                    .ToList();
                if (dtls.Any())
                    CancelDtlConfirmAssign(shippingOrder, dtls);
            }
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(sos.ToList());
            RepositoryFactory.Save(sos);
        }

        /// <summary>
        /// Releases assignments on the given lines that are confirmed but not yet picked. Each one
        /// is deleted and removed from the order, its quantity is subtracted from the line's
        /// AssignQty, and its serial numbers are marked deleted. A collect entry built by
        /// AddSoCollectData is queued for the allocation transaction posted at the end. Lines with
        /// no such assignment are left unchanged.
        /// </summary>
        public virtual void CancelDtlConfirmAssign(ShippingOrder so, List<ShippingOrderDetail> dtls)
        {
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            List<double> closeAssignIds = new List<double>();
            List<InvCollectData> pInvCollectDataList = new List<InvCollectData>();
            EntityList<ShippingOrderSn> soSns =
                AppRuntime.Service.Resolve<ShippingOrderService>()
                    .GetShippingOrderSnByDetail(dtls.Select(a => a.Id).ToList());
            so.ShippingOrderAssignList.Where(
                    p => dtls.Select(a => a.Id).Contains(p.ShippingOrderDetailId) && p.IsConfirm &&
                         !p.IsPicking)
                .GroupBy(p => p.ShippingOrderDetailId).ForEach(f =>
                {
                    var dtl = dtls.FirstOrDefault(a => a.Id == f.Key);
                    // Example: AssignQty 10 with two released assignments of 3 and 4 leaves 3.
                    dtl.AssignQty = dtl.AssignQty - f.Sum(a => a.AssignQty);
                    f.ForEach(p =>
                    {
                        p.PersistenceStatus = PersistenceStatus.Deleted;
                        closeAssignIds.Add(p.Id);
                        soSns.Where(a => a.AssignId == p.AssignId).ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);
                        pInvCollectDataList.Add(AppRuntime.Service.Resolve<ShippingOrderController>().AddSoCollectData(so, dtl, p, 1, employeeCode));
                        so.ShippingOrderAssignList.Remove(p);
                    });
                });
            // Confirm tasks are closed only when at least one assignment was released.
            if (closeAssignIds.Any())
                AppRuntime.Service.Resolve<ShippingOrderController>()
                    .CloseConfirmTask(new EntityList<ShippingOrder>() { so }, closeAssignIds);

            // Serial records are saved only when some were marked deleted, and those serial
            // numbers are set back to the New label state.
            var snList = soSns.Where(a => a.PersistenceStatus == PersistenceStatus.Deleted).Select(a => a.SN).ToList();
            if (snList.Any())
            {
                RepositoryFactory.Save(soSns);
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snList, SNState.New);
            }

            // When the order picks by package, its package-level assignments are deleted by order
            // number, whichever lines were released.
            if (so.IsPickByPackage)
                AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(new List<string>() { so.No }, typeof(ShippingOrder).FullName, TransType.SoPickingOccupyInv);
            // Allocation transactions are posted even when no assignment was released and the list
            // is empty.
            AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(pInvCollectDataList);
        }
    }
}
