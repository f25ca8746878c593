/*
 * Turns returned or moved material labels into inbound receiving notices (Asn), their detail lines
 * and per-serial records, and posts the matching inventory transactions. Label serials are grouped
 * by owner, project and task into one notice each. Inside a notice they are grouped again by item,
 * extended property and lot into detail lines, and CreateAsnSn links each serial back to the line
 * with the same three values. UpdateInventoryByReturnItem and SubmitTransfer run all their writes
 * inside one database transaction. SubmitTransfer first checks scanned quantities against a work
 * order's remaining demand from SetPushRequireData and GetPushRequireQty, and after completing its
 * transaction starts an asynchronous upload through UpdateInventoryByErp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Inventory;
using System.Data;
using CYVIVO;
using CYVIVO.WMS.Receipt.Receipt.Service;

using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.LES;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.WorkOrders.Models;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.LES.Commons;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.PrepareItems;
using CYVIVO.Items;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.Interfaces;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.Common.Configs;
using CYVIVO.Items.ProductModels;
using CYVIVO.LES.WorkOrderMaterialtransfes;
using CYVIVO.LES.WorkOrderMaterialtransfes.Dtos;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Core.Enums;
using CYVIVO.ShipPlan;
using CYVIVO.Warehouses;
using CYVIVO.Items.Items;
using CYVIVO.LES.StockOrders.Service;
using CYVIVO.Threading;
using CYVIVO.Data;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 外部接口控制类
    /// </summary>
    public class IReceiptController : DomainController, IRequireCancelAsn, IMesReturnItem
    {
        /// <summary>
        /// 更新收货需求取消信息
        /// </summary>
        /// <param name="reqNos"></param>
        public void UpdateAsnRequireCancelInfos(List<string> reqNos)
        {
            // Notices are read before the scope opens. The list holds every notice tied to any of
            // the given requirement numbers, so one requirement number can bring several notices.
            var asnList = Service.Resolve<AsnService>().GetAsnByMesRequireNoList(reqNos);
            // If the validation below throws, Complete is never reached and the scope is disposed
            // uncompleted, so no part of the cancellation is kept.
            using (var tran = DbAccesserFactory.AutonomousTransactionScope("WMS"))
            {
                // All or nothing: if even one notice is already in Grounding, the whole batch is
                // rejected. Example: reqNos A and B where A's notice is Grounding; the exception
                // names A, and B's notice is not cancelled either.
                if (asnList.Any(p => p.AsnState == AsnState.Grounding))
                {
                    // The message lists only the distinct requirement numbers whose notices are in
                    // Grounding, filtered again against reqNos so each number appears once.
                    throw new ValidationException("入库单号:[{0}]对应的ASN单已完成,不能进行取消"
                        .L10nFormat(string.Join(",", asnList.Where(p => reqNos.Contains(p.RequireNo) && p.AsnState == AsnState.Grounding)
                        .Select(p => p.RequireNo).Distinct().ToList())));
                }
                else
                {
                    // Ids are de-duplicated so a notice matched through two requirement numbers is
                    // passed to CancelCollectAsn once.
                    Service.Resolve<AsnService>().CancelCollectAsn(asnList.Select(p => p.Id).Distinct().ToList());
                }

                // Reached only when no notice was in Grounding and the cancel call returned
                // without throwing.
                tran.Complete();
            }
        }


        /// <summary>
        /// 良品退料
        /// </summary>
        /// <param name="mesReturnItemData"></param>
        /// <param name="returnData"></param>
        /// <param name="isTransfer">true:挪料转运或冲销 false直接良品退料</param>
        /// <returns></returns>
        public List<double> UpdateInventoryByReturnItem(MesReturnItemData mesReturnItemData, ReturnData returnData, bool isTransfer)
        {
            var transactionController = Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>();
            // Labels are loaded by serial with view properties, which later supply Item,
            // ItemExtProp and lot data. The count check below relies on one row per requested
            // serial.
            var labelSns = Service.Resolve<PackingLabelSnService>().GetPackingLabelSns(
                mesReturnItemData.returnLabelList.Select(f => f.Sn).ToList(),
                new EagerLoadOptions().LoadWithViewProperty());

            // Lots for all distinct lot codes are loaded once and handed to UpdateOnHand, which
            // then matches each group's lot in memory instead of querying per group.
            var lots = Service.Resolve<LotController>().GetLots(labelSns.Select(a => a.Lot).Distinct().ToList());
            //取得退料的标签列表（需要根据退料序列号从标签表里获取信息）

            List<double> AsnIdList = new List<double>();
            List<Asn> asnList = new List<Asn>();
            // One WMS transaction covers both the optional stock update and every notice created
            // below, so a failure in any group undoes all of them.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Example: three serials sent but only two found means at least one is voided or
                // unknown, and the whole request is rejected before any write. An empty label list
                // gives 0 = 0, passes, creates nothing and returns an empty id list.
                if (labelSns.Count != mesReturnItemData.returnLabelList.Count)
                {
                    throw new ValidationException("已退料的标签条码中存在已作废的序列号或已退料标签不存在序列号状态表中");
                }
                //挪料转运的情况下先按标签更新库存
                if (isTransfer)
                {
                    //按工单ID、工单号、企业ID分组
                    mesReturnItemData.returnLabelList.GroupBy(p => new { p.WoId, p.WoNo, p.EnterprisesId }).ForEach(p =>
                    {
                        // Only labels that carry a location code reach the stock update. Labels
                        // without one are still turned into notices by the second grouping below.
                        List<ReturnLabelData> labelns = p.Where(f => !f.LocationCode.IsNullOrEmpty()).ToList();
                        // The stock update runs once per work order group and finishes before any
                        // notice is created, so the notices see the updated label states.
                        UpdateOnHand(labelSns, labelns, p.Key.WoNo, p.Key.EnterprisesId, p.Key.WoId,
                            mesReturnItemData.EmpCode, lots);
                    });
                }


                // Second pass: one CreateAsnReturnItem2 call per stock order line, enterprise and
                // work order. Each call can still produce several notices, one per owner, project
                // and task found among its serials.
                mesReturnItemData.returnLabelList.GroupBy(p => new
                    {
                        p.StockOrderNo,
                        p.StockOrderDetailId,
                        p.EnterprisesId,
                        p.StockOrderId,
                        p.WoId
                    })
                    .ForEach(p =>
                    {
                        List<string> groupList = p.Select(f => f.Sn).ToList();
                        // Maps the group's serial strings back to the loaded label rows, which
                        // carry item, lot, quantity and location.
                        var snList = labelSns.Where(f => groupList.Contains(f.Sn)).ToList();
                        var asnList1 = CreateAsnReturnItem2(snList, p.Key.StockOrderNo, p.Key.EnterprisesId,
                            p.Key.WoId, p.Key.StockOrderDetailId, returnData, isTransfer);
                        // Only the ids are returned. CreateAsnReturnItem2 has already saved the
                        // notices themselves.
                        AsnIdList.AddRange(asnList1.Select(g => g.Id).ToList());
                        asnList.AddRange(asnList1);
                    });

                // Commits the stock moves, notices, detail lines, serial rows and serial states
                // together.
                tran.Complete();
            }


            return AsnIdList;
        }

        /// <summary>
        /// 通知ERP生成收货单
        /// </summary>
        /// <param name="AsnIdList"></param>
        public void UpdateInventoryByErp(List<double> AsnIdList)
        {
            // Ids that match no stored notice simply do not appear in the result.
            var asns = Service.Resolve<AsnController>().GetAsnsById(AsnIdList);
            // Nothing is uploaded when no notice is found, for example when the id list is empty.
            if (asns.Count > 0)
            {
                // The upload runs through AsyncHelper.InvokeSafe so the caller does not wait on
                // it. The first notice's order type is used for the whole batch.
                AsyncHelper.InvokeSafe(() =>
                {
                    Service.Resolve<AsnServiceUploadController>()
                        .UploadExternalSystem(asns.ToList(), asns.First().OrderType, 1,
                            TransactionType.MesExChangeStock);
                });
            }
        }

        /// <summary>
        /// Builds one notice per owner, project and task group. With isRecive the notices are
        /// created already in Grounding with received quantities, and the inventory data for
        /// posting is returned. Otherwise the notices wait for receipt and are collected in one
        /// call at the end. A given locId replaces the stage location of the target warehouse for
        /// every group.
        /// </summary>
        public virtual List<InvCollectData> CreateAsnReturnItem(List<PackingLabelSn> snList, string stockOrderNo,
            double? EnterprisesId, double? woId, double? StockOrderDetailId, ReturnData returnData,
            bool isRecive = false, double? locId = null)
        {
            //生成单据可以通过事务实现
            var transaction = returnData.TransactionId.GetById<CYVIVO.Inventory.Transactions.Transaction>();
            // A missing transaction subtype stops the call before anything is generated or saved.
            if (transaction == null)
            {
                throw new ValidationException("请维护工单退料的单据小类");
            }

            // Only CreateAsnDetail adds entries here, on the isRecive path. CreateAsnDetail2 never
            // adds to it, so the returned list is empty when isRecive is false.
            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            var whExtCtl = Service.Resolve<CYVIVO.WMS.Common.WareHouseExtController>();
            // Collects the ids of every notice built in the loop, for the single CollectAsn call
            // after it.
            List<double> collectAsnIds = new List<double>();
            // Overwritten for each group, so it always holds only the current group's distinct
            // items.
            List<double> itemids = new List<double>();
            //按货主、专案编号、任务号分组
            snList.GroupBy(p => new { p.StorerCode, p.ProjectNo, p.TaskNo }).ForEach(p =>
            {
                Asn asn = new Asn();
                // The id is generated before saving so detail lines and serial rows can point at
                // asn.Id before anything reaches the database.
                asn.GenerateId();
                // Every group draws its own number from the AbnormalMaterialReturn sequence, so
                // one call can produce several numbers.
                asn.No = Service.Resolve<AsnService>().GetAsnNo(OrderType.AbnormalMaterialReturn);
                asn.RequireNo = stockOrderNo;
                asn.OrderType = OrderType.AbnormalMaterialReturn;
                asn.TransactionId = transaction.Id;
                asn.Transaction = transaction;
                asn.TransactionId = transaction.Id;
                asn.Transaction = transaction;
                asn.Remark = returnData.Remark;
                asn.Reason = returnData.Reason;
                asn.AsnSource = AsnSource.MesWay;
                asn.PriorityType = PriorityType.Generally;
                // Initial state. The isRecive block further down sets the same state again and
                // also forces the release fields.
                asn.AsnState = isRecive ? AsnState.Grounding : AsnState.WaitingForReceive;
                asn.EnterpriseId = EnterprisesId;
                asn.PrepareState = GoodsPrepareState.Delivered;
                asn.ProjectNo = p.Key.ProjectNo;
                asn.TaskNo = p.Key.TaskNo;
                asn.IsEnableDelivery = false; //不可以配送任务
                asn.IsDelivery = false; //配送任务
                asn.WorkOrderId = woId;
                // A "*" owner is stored as "*" with no shipper id. Any other code is resolved to a
                // customer, whose code, name and id are copied onto the notice.
                if (p.Key.StorerCode != "*")
                {
                    var customer = Service.Resolve<CYVIVO.CSM.Customers.CustomerController>()
                        .GetCustomerFromCode(p.Key.StorerCode);
                    asn.ShipperCode = customer.Code;
                    asn.ShipperName = customer.Name;
                    asn.ShipperId = customer.Id;
                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }

                // The group's distinct item ids drive both the warehouse rule lookup and the item
                // lookup inside the detail builders.
                itemids = p.Select(f => f.ItemId).Distinct().ToList();
                //仓库分配
                if (returnData.WarehouseId.HasValue)
                {
                    // An explicit warehouse in returnData takes priority over the assignment
                    // rules.
                    asn.WarehouseId = returnData.WarehouseId.Value;
                    //是否管软件仓库
                    var warehouseExt = whExtCtl.GetWareHouseExt(asn.WarehouseId);
                    // The release fields are stamped with the current identity and time only when
                    // the warehouse has an extension row flagged IsRelease. A warehouse with no
                    // extension row is left unreleased.
                    if (warehouseExt != null && warehouseExt.IsRelease)
                    {
                        asn.IsRelease = true;
                        asn.ReleaserId = AppRuntime.IdentityId;
                        asn.ReleaseDate = System.DateTime.Now;
                    }
                }
                else
                {
                    // Without an explicit warehouse, the group's items must resolve to exactly one
                    // assignment rule, or SetAssignWarehouseRule throws and the whole call fails.
                    var assignWarehouseRule = SetAssignWarehouseRule(itemids, asn);
                    asn.WarehouseId = assignWarehouseRule.WarehouseId;
                    //是否管软件仓库
                    var warehouseExt = whExtCtl.GetWareHouseExt(asn.WarehouseId);
                    if (warehouseExt != null && warehouseExt.IsRelease)
                    {
                        asn.IsRelease = true;
                        asn.ReleaserId = AppRuntime.IdentityId;
                        asn.ReleaseDate = System.DateTime.Now;
                    }
                }

                // On the receive path, release is forced even when the warehouse is not flagged
                // for release.
                if (isRecive)
                {
                    asn.AsnState = AsnState.Grounding;
                    asn.IsRelease = true;
                    asn.ReleaserId = AppRuntime.IdentityId;
                    asn.ReleaseDate = System.DateTime.Now;
                }

                //创建收货入库接收暂存库位
                var stageLocId = locId;
                // locId is never overwritten here, so each group looks up the stage location of
                // its own warehouse when no location was given.
                if (stageLocId == null)
                {
                    var wareHouseExt =
                        Service.Resolve<CYVIVO.Warehouses.WarehouseController>()
                            .GetStageStorageLocation(asn.WarehouseId);
                    stageLocId = wareHouseExt.Id;
                }

                //创建入库单明细
                var asnDetails = isRecive
                    ? CreateAsnDetail(itemids, asn, p.ToList(), stageLocId.Value, true, invCollectDatas, StockOrderDetailId)
                    : CreateAsnDetail2(itemids, asn, p.ToList(), stageLocId.Value, invCollectDatas, false,
                    StockOrderDetailId, "");

                //创建入库单
                RepositoryFactory.Save(asn);
                // The notice header is saved before its lines. CreateAsnSn then saves the serial
                // rows, which reference both.
                RepositoryFactory.Save(asnDetails);

                //创建序列号记录
                var asnSns = CreateAsnSn(asnDetails, asn, p.ToList());

                //修改序列号状态
                var snsStrs = asnSns.Select(a => a.SN).ToList();
                // Every serial linked to the notice moves to WaitReciveInStock, on both the
                // receive and the non-receive path.
                Service.Resolve<PackingLabelSnService>()
                    .UpdatePackingLabelSnState(snsStrs, SNState.WaitReciveInStock);

                // The notice id is queued for the CollectAsn call after the loop.
                collectAsnIds.Add(asn.Id);
            });
            //汇总更新入库单
            // A received notice has no audited line left to collect; the caller posts the
            // returned inventory data instead.
            if (!isRecive)
                Service.Resolve<AsnController>().CollectAsn(collectAsnIds, false);

            // Holds one entry per detail line on the receive path and nothing otherwise.
            return invCollectDatas;
        }

        /// <summary>
        /// 挪料退料
        /// </summary>
        /// <param name="snList"></param>
        /// <param name="stockOrderNo"></param>
        /// <param name="EnterprisesId"></param>
        /// <param name="woId"></param>
        /// <param name="StockOrderDetailId"></param>
        /// <param name="returnData"></param>
        /// <param name="isTransfer"></param>
        /// <param name="locId"></param>
        /// <returns></returns>
        public virtual List<Asn> CreateAsnReturnItem2(List<PackingLabelSn> snList, string stockOrderNo,
            double? EnterprisesId, double? woId, double? StockOrderDetailId, ReturnData returnData, bool isTransfer,
            double? locId = null)
        {
            //生成单据可以通过事务实现
            var transaction = returnData.TransactionId.GetById<CYVIVO.Inventory.Transactions.Transaction>();
            // The same transaction check as CreateAsnReturnItem: nothing is created when the
            // subtype is missing.
            if (transaction == null)
            {
                throw new ValidationException("请维护工单退料的单据小类");
            }

            // CreateAsnDetail2 never adds to this list, so it exists only to fill that method's
            // parameter.
            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            var whExtCtl = Service.Resolve<CYVIVO.WMS.Common.WareHouseExtController>();
            List<Asn> asns = new List<Asn>();

            // The reason is matched by name against the maintained return reasons, and its Code is
            // stored on the notice. CreateAsnReturnItem stores the raw reason text instead.
            var reasons =
                Service.Resolve<CYVIVO.LES.RetreatItemManage.RetreatItemManageController>().GetReturnReasons();
            // An unknown reason name rejects the whole call before any group is processed.
            var reason = reasons.FirstOrDefault(w => w.Name == returnData.Reason);
            if (reason == null)
                throw new ValidationException("快码中未维护退料原因名称为【{0}】的数据".L10nFormat(returnData.Reason));
            //按货主、专案编号、任务号分组
            snList.GroupBy(p => new {
                p.StorerCode,
                p.ProjectNo,
                p.TaskNo
            }).ForEach(p =>
            {
                Asn asn = new Asn();
                asn.GenerateId();
                asn.No = Service.Resolve<AsnService>().GetAsnNo(OrderType.AbnormalMaterialReturn);
                asn.RequireNo = stockOrderNo;
                asn.OrderType = OrderType.AbnormalMaterialReturn;
                asn.TransactionId = transaction.Id;
                asn.Transaction = transaction;
                asn.Remark = returnData.Remark;
                asn.Reason = reason.Code;
                asn.AsnSource = AsnSource.MesWay;
                asn.PriorityType = PriorityType.Generally;
                // Transfer notices start in WaitingForReceive and are collected right after
                // creation. Other notices start in WaitingForCheck.
                asn.AsnState = isTransfer ? AsnState.WaitingForReceive : AsnState.WaitingForCheck;
                asn.EnterpriseId = EnterprisesId;
                asn.PrepareState = GoodsPrepareState.Delivered;
                asn.ProjectNo = p.Key.ProjectNo;
                asn.TaskNo = p.Key.TaskNo;
                asn.IsEnableDelivery = false; //不可以配送任务
                asn.IsDelivery = false; //配送任务
                asn.WorkOrderId = woId;
                if (p.Key.StorerCode != "*")
                {
                    var customer = Service.Resolve<CYVIVO.CSM.Customers.CustomerController>()
                        .GetCustomerFromCode(p.Key.StorerCode);
                    asn.ShipperCode = customer.Code;
                    asn.ShipperName = customer.Name;
                    asn.ShipperId = customer.Id;
                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }

                var itemids = p.Select(f => f.ItemId).Distinct().ToList();
                // Starts at 0 and ends as 0 whenever no warehouse is found, because of the
                // GetValueOrDefault call further down.
                double? warehouseId = 0;
                // The transaction name picks the source of the warehouse. For the good-return
                // transaction it must come from returnData.WarehouseId. For any other transaction
                // it is derived from the return location code.
                if (transaction.Name == "良品退料")
                {
                    if (returnData.WarehouseId == null)
                        throw new ValidationException("退料仓库不能为空".L10N());
                    warehouseId = returnData.WarehouseId;
                }
                else
                {
                    if (returnData.LocCode.IsNullOrEmpty())
                        throw new ValidationException("退料库位不能为空".L10N());
                    var warehouse = Service.Resolve<CYVIVO.Warehouses.WarehouseController>()
                        .GetWarehouseByLocCode(returnData.LocCode);
                    // A location code that maps to no warehouse leaves warehouseId null, and the
                    // notice then gets warehouse 0.
                    warehouseId = warehouse?.Id;
                }

                // Every group in this call uses the same warehouse, because it depends only on
                // returnData and the transaction.
                asn.WarehouseId = warehouseId.GetValueOrDefault();
                //是否管软件仓库
                var warehouseExt = whExtCtl.GetWareHouseExt(asn.WarehouseId);
                // The release stamping is the same as in the other builders: only warehouses whose
                // extension is flagged IsRelease are released.
                if (warehouseExt != null && warehouseExt.IsRelease)
                {
                    asn.IsRelease = true;
                    asn.ReleaserId = AppRuntime.IdentityId;
                    asn.ReleaseDate = System.DateTime.Now;
                }

                // Transfers and non-good-return transactions receive straight into the given
                // return location. A plain good return receives into the warehouse's stage
                // location instead.
                if (isTransfer || transaction.Name != "良品退料")
                {
                    // Here locId is fixed by the first group and reused for the rest.
                    if (locId == null)
                    {
                        // The return location is looked up by code and must be a real,
                        // non-temporary location. It is checked once, then kept in locId.
                        var loc = Service.Resolve<CYVIVO.Warehouses.WarehouseController>().GetLocByCode(returnData.LocCode);
                        // Example: a location flagged IsTemporary, or one whose LibraryType is
                        // VirtualLibrary, rejects the request.
                        if (loc.LibraryType == LibraryType.VirtualLibrary || loc.IsTemporary)
                            throw new ValidationException("退料库位不能为虚拟库位，同时不能勾选收货暂存".L10N());

                        locId = loc.Id;
                    }
                }
                else
                {
                    // Here the stage location is looked up again for each group and overwrites
                    // locId.
                    var wareHouseExt = Service.Resolve<CYVIVO.Warehouses.WarehouseController>()
                        .GetStageStorageLocation(warehouseId.GetValueOrDefault());
                    locId = wareHouseExt.Id;
                }

                //创建入库单明细
                var asnDetails = CreateAsnDetail2(itemids, asn, p.ToList(), locId.Value, invCollectDatas, isTransfer, StockOrderDetailId,transaction.Name);

                //创建入库单
                RepositoryFactory.Save(asn);
                // The header is saved before its detail lines, and the serial rows follow in
                // CreateAsnSn.
                RepositoryFactory.Save(asnDetails);

                //创建序列号记录
                var asnSns = CreateAsnSn(asnDetails, asn, p.ToList());

                //修改序列号状态
                var snsStrs = asnSns.Select(a => a.SN).ToList();
                // Non-transfer serials become WaitReciveInStock and transfer serials become
                // Delivered. Exactly one of the two updates runs.
                if (!isTransfer)
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snsStrs, SNState.WaitReciveInStock);
                if (isTransfer)
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snsStrs, SNState.Delivered);

                // Transfer notices are collected one at a time as they are built, while
                // CreateAsnReturnItem collects all of its notices after the loop.
                if (isTransfer)
                    Service.Resolve<AsnController>().CollectAsn(new List<double>() { asn.Id }, false);

                asns.Add(asn);
            });

            // Returns the built notices themselves. UpdateInventoryByReturnItem reads their ids
            // from this list.
            return asns;
        }

        /// <summary>
        /// 挪料退料
        /// </summary>
        /// <param name="refAsns"></param>
        /// <param name="snList"></param>
        /// <param name="stockOrderNo"></param>
        /// <param name="EnterprisesId"></param>
        /// <param name="woId"></param>
        /// <param name="transaction"></param>
        /// <param name="isRecive"></param>
        /// <param name="warehouseId"></param>
        /// <param name="locId"></param>
        /// <param name="isSendRightNow"></param>
        /// <param name="StockOrderDetailId"></param>
        /// <returns></returns>
        public virtual List<InvCollectData> CreateAsnByReturnItem(ref List<Asn> refAsns, List<PackingLabelSn> snList, string stockOrderNo, double? EnterprisesId,
            double? woId, CYVIVO.Inventory.Transactions.Transaction transaction, bool isRecive = false, double? warehouseId = null
            , double? locId = null, bool? isSendRightNow = null
            , double? StockOrderDetailId = null)
        {
            // Filled only through CreateAsnDetail when isRecive is true. Each received detail line
            // adds one entry.
            List<InvCollectData> invCollectDatas = new List<InvCollectData>();
            var whExtCtl = Service.Resolve<CYVIVO.WMS.Common.WareHouseExtController>();
            // Replaces whatever list the caller passed in refAsns once the loop ends; the incoming
            // value is never read.
            List<Asn> asns = new List<Asn>();
            List<double> itemids = new List<double>();
            //按货主、专案编号、任务号分组

            snList.GroupBy(p => new { p.StorerCode, p.ProjectNo, p.TaskNo }).ForEach(p =>
            {
                Asn asn = new Asn();
                asn.GenerateId();
                asn.No = Service.Resolve<AsnService>().GetAsnNo(OrderType.AbnormalMaterialReturn);
                asn.RequireNo = stockOrderNo;
                asn.OrderType = OrderType.AbnormalMaterialReturn;
                asn.TransactionId = transaction.Id;
                asn.Transaction = transaction;
                // The remark is fixed for every notice created through this path, regardless of
                // the caller.
                asn.Remark = "工单挪料";
                asn.AsnSource = AsnSource.MesWay;
                asn.PriorityType = PriorityType.Generally;
                asn.AsnState = isRecive ? AsnState.Grounding : AsnState.WaitingForReceive;
                asn.EnterpriseId = EnterprisesId;
                asn.PrepareState = GoodsPrepareState.Delivered;
                asn.ProjectNo = p.Key.ProjectNo;
                asn.TaskNo = p.Key.TaskNo;
                asn.IsEnableDelivery = false; //不可以配送任务
                asn.IsDelivery = false; //配送任务
                asn.WorkOrderId = woId;
                if (p.Key.StorerCode != "*")
                {
                    var customer = Service.Resolve<CYVIVO.CSM.Customers.CustomerController>()
                        .GetCustomerFromCode(p.Key.StorerCode);
                    asn.ShipperCode = customer.Code;
                    asn.ShipperName = customer.Name;
                    asn.ShipperId = customer.Id;
                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }

                itemids = p.Select(f => f.ItemId).Distinct().ToList();
                // With an explicit warehouse, no release stamping happens here. Only rule-assigned
                // warehouses check IsRelease, although isRecive still forces release below.
                if (warehouseId.HasValue)
                {
                    asn.WarehouseId = warehouseId.Value;
                }
                else
                {
                    // Exactly one assignment rule must match the group's items, otherwise
                    // SetAssignWarehouseRule throws.
                    var assignWarehouseRule = SetAssignWarehouseRule(itemids, asn);
                    asn.WarehouseId = assignWarehouseRule.WarehouseId;
                    //是否管软件仓库
                    var warehouseExt = whExtCtl.GetWareHouseExt(asn.WarehouseId);
                    if (warehouseExt != null && warehouseExt.IsRelease)
                    {
                        asn.IsRelease = true;
                        asn.ReleaserId = AppRuntime.IdentityId;
                        asn.ReleaseDate = System.DateTime.Now;
                    }
                }

                // The receive path marks the notice as grounded and released no matter where the
                // warehouse came from.
                if (isRecive)
                {
                    asn.AsnState = AsnState.Grounding;
                    asn.IsRelease = true;
                    asn.ReleaserId = AppRuntime.IdentityId;
                    asn.ReleaseDate = System.DateTime.Now;
                }

                //创建收货入库接收暂存库位
                var stageLocId = locId;
                // A caller-supplied locId is used as given for every group. Otherwise each group
                // looks up its own warehouse's stage location.
                if (stageLocId == null)
                {
                    var wareHouseExt =
                        Service.Resolve<CYVIVO.Warehouses.WarehouseController>()
                            .GetStageStorageLocation(asn.WarehouseId);
                    stageLocId = wareHouseExt.Id;
                }

                //创建入库单明细
                var asnDetails = CreateAsnDetail(itemids, asn, p.ToList(), stageLocId.Value, isRecive, invCollectDatas, StockOrderDetailId);

                //创建入库单
                RepositoryFactory.Save(asn);
                // The header is saved before its lines, and the serial rows are saved inside
                // CreateAsnSn afterwards.
                RepositoryFactory.Save(asnDetails);

                //创建序列号记录
                var asnSns = CreateAsnSn(asnDetails, asn, p.ToList());

                //修改序列号状态
                var snsStrs = asnSns.Select(a => a.SN).ToList();
                // Three cases: null sets WaitReciveInStock, false sets Delivered, and true leaves
                // the serial states unchanged.
                if (isSendRightNow == null)
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snsStrs, SNState.WaitReciveInStock);
                else if (isSendRightNow == false)
                {
                    Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snsStrs, SNState.Delivered);
                }

                asns.Add(asn);
            });
            // The caller receives the created notices through the ref parameter and the inventory
            // data through the return value.
            refAsns = asns;

            return invCollectDatas;
        }

        /// <summary>
        /// 标签退料更新库存
        /// </summary>
        /// <param name="PackingLabelSn"></param>
        /// <param name="returnLabels"></param>
        /// <param name="WoNo"></param>
        /// <param name="EnterprisesId"></param>
        /// <param name="WoId"></param>
        /// <param name="empCode"></param>
        /// <param name="lots"></param>
        public virtual void UpdateOnHand(EntityList<PackingLabelSn> PackingLabelSn,
            List<ReturnLabelData> returnLabels,
            string WoNo, double? EnterprisesId, double WoId,
            string empCode, EntityList<CYVIVO.Inventory.Commom.Lot> lots)
        {
            // Gathers one inventory entry per label group, and all of them are posted in a single
            // InvTransaction call.
            List<InvCollectData> collectDatas = new List<InvCollectData>();
            var sns = returnLabels.Select(p => p.Sn).ToList();
            // Serials flagged IsFail are treated as failed inspection. Every other serial is
            // handled as passed.
            var failList = returnLabels.Where(p => p.IsFail).Select(p => p.Sn).ToList();
            // Only labels present in both the loaded rows and the request are processed. Unknown
            // serials are dropped silently here.
            var labelSns = PackingLabelSn.Where(p => sns.Contains(p.Sn)).ToList();
            // Failed labels are switched to Freeze in memory before grouping. They therefore form
            // their own groups, and their stock move names Freeze as the source state.
            labelSns.Where(p => failList.Contains(p.Sn)).ForEach(p => p.OnhandState = OnhandState.Freeze);

            // One inventory entry per group. Example: three labels with the same item, lot, LPN,
            // state and location and quantities 10, 10 and 5 give one StockTrans of 25.
            labelSns.GroupBy(p => new
            {
                p.ItemId,
                p.ItemExtPropName,
                p.Lpn,
                p.OnhandState,
                p.ProjectNo,
                p.TaskNo,
                p.StorerCode,
                p.Lot,
                p.StorageLocationId
            }).ForEach(p =>
            {
                // The group's first label supplies the item, lot code and extended property shared
                // by every label in the group.
                var label = p.First();

                // The lot comes from the preloaded list. When no lot matches, null is passed on to
                // the inventory data.
                var lot = lots.FirstOrDefault(a => a.Code == label.Lot);
                // The work order id serves as both bill id and bill detail id, and the bill detail
                // number stays empty.
                var basetranactionData = new BaseTransactionData()
                {
                    BillDetailId = WoId,
                    BillId = WoId,
                    BillDetailNo = "",
                    BillNo = WoNo,
                    EmployeeNo = empCode,
                    EnterpriseId = EnterprisesId,
                    ProjectNo = p.Key.ProjectNo,
                    TaskNo = p.Key.TaskNo,
                    StorerCode = p.Key.StorerCode,
                    TransactionType = TransactionType.ErpReturnStock,
                    OrderType = OrderType.AbnormalMaterialReturn
                };
                // Only the source side is filled: location, LPN and state. Each label therefore
                // needs a storage location, because .Value on a null id raises
                // InvalidOperationException.
                var stockTrans = new StockTrans
                {
                    Qty = p.Sum(a => a.Qty),
                    FromLocationId = p.Key.StorageLocationId.Value,
                    FromLpn = p.Key.Lpn,
                    FromOnhandState = p.Key.OnhandState,
                };
                var invCollectDatass = new InvCollectData()
                {
                    item = label.Item,
                    lot = lot,
                    stockTrans = stockTrans,
                    baseTransactionData = basetranactionData,
                    BusinessType = BusinessType.ErpReturnStock,
                    ItemExtProp = label.ItemExtProp,
                    ItemExtPropName = label.ItemExtPropName
                };
                collectDatas.Add(invCollectDatass);
            });

            // Serials that passed, taken from the matched labels only.
            var otherSns = labelSns.Where(a => !failList.Contains(a.Sn)).Select(a => a.Sn).ToList();
            //修改验退标签状态、序列号状态=不合格
            this.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(failList, p =>
            {
                // Stored rows of failed serials become frozen and NoqualitySN, matching the
                // in-memory change made before grouping.
                p.Set(t => t.OnhandState, OnhandState.Freeze);
                p.Set(t => t.SNState, SNState.NoqualitySN);
            });

            // Posts all groups at once after the failed serials were updated and before the
            // remaining serials are updated.
            Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>().InvTransaction(collectDatas);
            //修改其它标签的序列号状态
            Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(otherSns,null,null,"",SNState.NoqualitySN);

        }

        /// <summary>
        /// 标签退料更新库存
        /// </summary>
        /// <param name="PackingLabelSn"></param>
        /// <param name="returnLabels"></param>
        /// <param name="WoNo"></param>
        /// <param name="EnterprisesId"></param>
        /// <param name="WoId"></param>
        /// <param name="empCode"></param>
        /// <param name="lots"></param>
        public virtual void ItemLabelUpdateOnHand(EntityList<PackingLabelSn> PackingLabelSn,
            List<ItemLabel> returnLabels,
            string WoNo, double? EnterprisesId, double WoId,
            string empCode, EntityList<CYVIVO.Inventory.Commom.Lot> lots)
        {
            // Same flow as UpdateOnHand, but driven by item labels: the label text acts as the
            // serial, and IsQualified decides failure.
            List<InvCollectData> collectDatas = new List<InvCollectData>();
            var sns = returnLabels.Select(p => p.Label).ToList();
            // A label counts as failed when it is not qualified, which mirrors IsFail in
            // UpdateOnHand.
            var failList = returnLabels.Where(p => !p.IsQualified).Select(p => p.Label).ToList();
            var labelSns = PackingLabelSn.Where(p => sns.Contains(p.Sn)).ToList();
            // Freezing failed labels in memory first keeps them in separate groups from qualified
            // labels of the same item and lot.
            labelSns.Where(p => failList.Contains(p.Sn)).ForEach(p => p.OnhandState = OnhandState.Freeze);

            // The grouping key matches UpdateOnHand, so the same labels produce the same inventory
            // entries whichever entry point is used.
            labelSns.GroupBy(p => new
            {
                p.ItemId,
                p.ItemExtPropName,
                p.Lpn,
                p.OnhandState,
                p.ProjectNo,
                p.TaskNo,
                p.StorerCode,
                p.Lot,
                p.StorageLocationId
            }).ForEach(p =>
            {
                // The first label in the group stands in for the whole group's item, lot and
                // extended property.
                var label = p.First();

                var lot = lots.FirstOrDefault(a => a.Code == label.Lot);
                var basetranactionData = new BaseTransactionData()
                {
                    BillDetailId = WoId,
                    BillId = WoId,
                    BillDetailNo = "",
                    BillNo = WoNo,
                    EmployeeNo = empCode,
                    EnterpriseId = EnterprisesId,
                    ProjectNo = p.Key.ProjectNo,
                    TaskNo = p.Key.TaskNo,
                    StorerCode = p.Key.StorerCode,
                    TransactionType = TransactionType.ErpReturnStock,
                    OrderType = OrderType.AbnormalMaterialReturn
                };
                // The quantity is the sum over the group's packing label rows, and the source
                // location must be set on each row.
                var stockTrans = new StockTrans
                {
                    Qty = p.Sum(a => a.Qty),
                    FromLocationId = p.Key.StorageLocationId.Value,
                    FromLpn = p.Key.Lpn,
                    FromOnhandState = p.Key.OnhandState,
                };
                var invCollectDatass = new InvCollectData()
                {
                    item = label.Item,
                    lot = lot,
                    stockTrans = stockTrans,
                    baseTransactionData = basetranactionData,
                    BusinessType = BusinessType.ErpReturnStock,
                    ItemExtProp = label.ItemExtProp,
                    ItemExtPropName = label.ItemExtPropName
                };
                collectDatas.Add(invCollectDatass);
            });

            var otherSns = labelSns.Where(a => !failList.Contains(a.Sn)).Select(a => a.Sn).ToList();
            //修改验退标签状态、序列号状态=不合格
            this.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(failList, p =>
            {
                // Failed serials are persisted as frozen and NoqualitySN before inventory is
                // posted.
                p.Set(t => t.OnhandState, OnhandState.Freeze);
                p.Set(t => t.SNState, SNState.NoqualitySN);
            });

            // One inventory call covers every group built above.
            Service.Resolve<CYVIVO.Inventory.Transactions.InvTransactionController>().InvTransaction(collectDatas);
            //修改其它标签的序列号状态
            Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(otherSns, null, null, "", SNState.NoqualitySN);

        }


        /// <summary>
        /// 设置分配的仓库;标准软件是一样的则返回设置的仓库ID，不一样则报错
        /// </summary>
        /// <returns></returns>
        private AssignWarehouseRule SetAssignWarehouseRule(List<double> itemIds, Asn asn)
        {
            // Keyed by rule id, so items sharing one rule count it once.
            Dictionary<double, AssignWarehouseRule> dicAssignRule = new Dictionary<double, AssignWarehouseRule>();
            var itemList = Service.Resolve<ItemController>().GetItemList(itemIds);
            // Every requested item id must exist. Example: ids 5 and 7 where only 5 is found
            // raises the error before any rule lookup.
            if (itemIds.Any(p => !itemList.Any(q => q.Id == p)))
            {
                throw new ValidationException("请传入正确的物料信息".L10N());
            }

            itemList.ForEach(item =>
            {
                // Each item's rule is looked up with the notice's order type, customer, supplier
                // and enterprise, so those fields must already be set on the notice.
                var assignWarehouseRule =
                    Service.Resolve<AssignWarehouseRuleController>().GetAssignWarehouseRuleData(asn.OrderType, item,
                        asn.CustomerId, asn.SupplierId, asn.EnterpriseId, null);
                // Items with no matching rule are skipped rather than rejected.
                if (assignWarehouseRule != null && !dicAssignRule.ContainsKey(assignWarehouseRule.Id))
                    dicAssignRule.Add(assignWarehouseRule.Id, assignWarehouseRule);
            });


            // Exactly one distinct rule is required. Two items both resolving to rule 12 pass.
            // Rules 12 and 15 fail. No rule at all fails. One item on rule 12 plus one with no
            // rule passes with 12.
            if (dicAssignRule.Count == 0 || dicAssignRule.Count > 1)
                throw new ValidationException("没有设置分配的仓库或分配不了唯一的仓库[单据类型{0}，请在'分配仓库规则'里面配置相关数据]"
                    .L10nFormat(asn.OrderType.ToLabel()));

            // With exactly one entry left in the dictionary, this returns that single rule.
            var assignWarehouseRule1 = dicAssignRule.Values.FirstOrDefault();

            return assignWarehouseRule1;
        }

        /// <summary>
        /// 创建入库单明细
        /// </summary>
        /// <param name="itemids"></param>
        /// <param name="asn"></param>
        private EntityList<AsnDetail> CreateAsnDetail(List<double> itemids, Asn asn, List<PackingLabelSn> PackingLabelSn,
            double stageLocationId, bool isRecive, List<InvCollectData> collectDatas, double? StockOrderDetailId = null)
        {
            // Line numbers restart at 1 for each notice and follow the order in which the groups
            // are enumerated.
            int lineNo = 1;
            // Used only on the receive path, to turn each received line into inventory data.
            var collectHandle = new CollectHandle();
            var itemList = Service.Resolve<ItemController>().GetItemList(itemids);
            EntityList<AsnDetail> asnDetails = new EntityList<AsnDetail>();
            // The stock order detail's ErpKey becomes SourceKey on every line. When no detail is
            // found, SourceKey stays null.
            var detail = StockOrderDetailId.GetById<StockOrderDetail>();
            var ErpKey = detail?.ErpKey;
            // One line per item, extended property and lot. CreateAsnSn matches serials on the
            // same three fields, so each serial lands on exactly one line.
            PackingLabelSn.GroupBy(p => new
            {
                p.ItemId,
                p.ItemExtProp,
                p.Lot
            }).ForEach(p =>
            {
                var label = p.FirstOrDefault();
                // The default package rule and the master unit are looked up per line, and the
                // unit's Qty becomes ItemPackQty.
                var itemPackageRule = Service.Resolve<CYVIVO.Packages.PackageController>()
                    .GetDefaultItemPackageRuleByItemId(p.Key.ItemId);
                var itemPackageRuleDetail =
                    Service.Resolve<CYVIVO.Packages.PackageController>().GetItemMasterUnit(p.Key.ItemId);

                var item = itemList.FirstOrDefault(f => f.Id == p.Key.ItemId);
                var adetail = new AsnDetail();
                adetail.GenerateId();
                adetail.LineNo = (lineNo).ToString();
                adetail.ItemId = p.Key.ItemId;
                adetail.ItemExtProp = p.Key.ItemExtProp;
                adetail.ItemExtPropName = label.ItemExtPropName;
                adetail.SourceKey = ErpKey;
                // The lot is fetched per line by code. A missing lot aborts the whole notice and,
                // through the exception, the caller's work.
                var lot = Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(p.Key.Lot);
                if (lot == null)
                {
                    throw new ValidationException("批次号不存在".L10N());
                }
                // The lot code and its attribute fields are copied from the lot record, not from
                // the label.
                adetail.Lot = lot.Code;
                adetail.LotAtt01 = lot.LotAtt01;
                adetail.LotAtt02 = lot.LotAtt02;
                adetail.LotAtt04 = lot.LotAtt04;
                adetail.LotAtt05 = lot.LotAtt05;
                adetail.LotAtt06 = lot.LotAtt06;
                adetail.LotAtt07 = lot.LotAtt07;
                adetail.LotAtt08 = lot.LotAtt08;
                adetail.LotAtt09 = lot.LotAtt09;
                adetail.LotAtt10 = lot.LotAtt10;
                adetail.LotAtt11 = lot.LotAtt11;
                adetail.LotAtt12 = lot.LotAtt12;
                // Example: two serials of 4 and 6 give ExpectQty 10, Volume 10 × item volume and
                // Weight 10 × item weight. A missing volume or weight counts as 0.
                var qty = p.Sum(f => f.Qty);
                adetail.ExpectQty = qty;
                adetail.Volume = adetail.ExpectQty * item.Volume.GetValueOrDefault();
                adetail.Weight = adetail.ExpectQty * item.Weight.GetValueOrDefault();
                adetail.Lpn = "*";
                // The line starts in the notice's own state.
                adetail.AsnState = asn.AsnState;
                adetail.ReceiveStorageLocationId = stageLocationId;
                adetail.ItemPackageRuleId = itemPackageRule.Id;
                adetail.ItemPackageRule = itemPackageRule;
                adetail.Item = item;
                adetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
                adetail.ItemPackageRuleDetail = itemPackageRuleDetail;
                adetail.ItemPackQty = itemPackageRuleDetail.Qty;
                adetail.AsnId = asn.Id;
                adetail.Asn = asn;
                // On the receive path, the line is marked as fully received and passed: Actual and
                // Qualified equal Expect, inspection is passed, and inventory data in
                // AvailableForSales is added.
                if (isRecive)
                {
                    adetail.AsnState = AsnState.Grounding;
                    adetail.ActualQty = qty;
                    adetail.QualifiedQty = qty;
                    adetail.QuaInspectionState = QuaInspectionState.QualityCheckMerits;
                    adetail.SoNo = "";
                    collectDatas.Add(collectHandle.SetInvCollectDatas(adetail, lot, label.Item, false, OnhandState.AvailableForSales));
                }

                // The line is added both to the notice's own collection and to the list returned
                // for saving.
                asn.AsnDetailList.Add(adetail);
                asnDetails.Add(adetail);
                lineNo++;
            });
            return asnDetails;
        }

        /// <summary>
        /// 创建入库单明细
        /// </summary>
        /// <param name="itemids"></param>
        /// <param name="asn"></param>
        private EntityList<AsnDetail> CreateAsnDetail2(List<double> itemids, Asn asn, List<PackingLabelSn> PackingLabelSn,
            double stageLocationId, List<InvCollectData> collectDatas, bool isTransfer, double? StockOrderDetailId = null,string transactionName="")
        {
            // Like CreateAsnDetail but with no receive path. collectDatas is never filled here,
            // and the line remark copies the notice remark.
            int lineNo = 1;
            var collectHandle = new CollectHandle();
            var itemList = Service.Resolve<ItemController>().GetItemList(itemids);
            EntityList<AsnDetail> asnDetails = new EntityList<AsnDetail>();
            var detail = StockOrderDetailId.GetById<StockOrderDetail>();
            var ErpKey = detail?.ErpKey;
            PackingLabelSn.GroupBy(p => new
            {
                p.ItemId,
                p.ItemExtProp,
                p.Lot
            }).ForEach(p =>
            {
                var label = p.FirstOrDefault();
                var itemPackageRule = Service.Resolve<CYVIVO.Packages.PackageController>()
                    .GetDefaultItemPackageRuleByItemId(p.Key.ItemId);
                var itemPackageRuleDetail =
                    Service.Resolve<CYVIVO.Packages.PackageController>().GetItemMasterUnit(p.Key.ItemId);

                var item = itemList.FirstOrDefault(f => f.Id == p.Key.ItemId);
                var adetail = new AsnDetail();
                adetail.GenerateId();
                adetail.LineNo = (lineNo).ToString();
                adetail.ItemId = p.Key.ItemId;
                adetail.ItemExtProp = p.Key.ItemExtProp;
                adetail.ItemExtPropName = label.ItemExtPropName;
                adetail.SourceKey = ErpKey;
                var lot = Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetLot(p.Key.Lot);
                if (lot == null)
                {
                    throw new ValidationException("批次号不存在".L10N());
                }
                adetail.Lot = lot.Code;
                adetail.LotAtt01 = lot.LotAtt01;
                adetail.LotAtt02 = lot.LotAtt02;
                adetail.LotAtt04 = lot.LotAtt04;
                adetail.LotAtt05 = lot.LotAtt05;
                adetail.LotAtt06 = lot.LotAtt06;
                adetail.LotAtt07 = lot.LotAtt07;
                adetail.LotAtt08 = lot.LotAtt08;
                adetail.LotAtt09 = lot.LotAtt09;
                adetail.LotAtt10 = lot.LotAtt10;
                adetail.LotAtt11 = lot.LotAtt11;
                adetail.LotAtt12 = lot.LotAtt12;
                var qty = p.Sum(f => f.Qty);
                adetail.ExpectQty = qty;
                adetail.Volume = adetail.ExpectQty * item.Volume.GetValueOrDefault();
                adetail.Weight = adetail.ExpectQty * item.Weight.GetValueOrDefault();
                adetail.Lpn = "*";
                adetail.AsnState = asn.AsnState;
                adetail.ReceiveStorageLocationId = stageLocationId;
                adetail.ItemPackageRuleId = itemPackageRule.Id;
                adetail.ItemPackageRule = itemPackageRule;
                adetail.Item = item;
                adetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
                adetail.ItemPackageRuleDetail = itemPackageRuleDetail;
                adetail.ItemPackQty = itemPackageRuleDetail.Qty;
                adetail.AsnId = asn.Id;
                adetail.Asn = asn;
                
                // Transfers and non-good-return transactions get ActualQty equal to the expected
                // quantity. A plain good return leaves ActualQty unset for later receipt.
                if (isTransfer || transactionName != "良品退料")
                {
                    adetail.ActualQty = qty;
                }

                // Every line repeats the notice remark.
                adetail.Remark = asn.Remark;
                asn.AsnDetailList.Add(adetail);
                asnDetails.Add(adetail);
                lineNo++;
            });
            return asnDetails;
        }

        /// <summary>
        /// 创建入库单序列
        /// </summary>
        /// <param name="asnDetails"></param>
        /// <param name="asn"></param>
        /// <param name="PackingLabelSns"></param>
        private EntityList<AsnSn> CreateAsnSn(EntityList<AsnDetail> asnDetails, Asn asn,
            List<PackingLabelSn> PackingLabelSns)
        {
            // Serial rows are built and saved here, while the caller saves the notice and its
            // lines.
            EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
            //生成明细和序列号关系
            asnDetails.ForEach(p =>
            {
                // A serial belongs to a line when its item, extended property and lot all equal
                // the line's values, which is the same key the detail builders group on.
                var list = PackingLabelSns.Where(f =>
                    f.ItemId == p.ItemId && f.ItemExtProp == p.ItemExtProp && f.Lot == p.Lot).ToList();
                list.ForEach(f =>
                {
                    AsnSn asnSn = new AsnSn();
                    asnSn.GenerateId();
                    asnSn.Asn = asn;
                    asnSn.AsnId = asn.Id;
                    asnSn.AsnDetail = p;
                    asnSn.AsnDetailId = p.Id;
                    // Each serial row copies its line's number and id so it can be traced back to
                    // that line.
                    asnSn.LineNo = p.LineNo;
                    asnSn.Lpn = f.Lpn;
                    // Every serial row is tagged with the same source type.
                    asnSn.SourceType = SourceType.MesTask;
                    asnSn.SN = f.Sn;
                    asnSn.PackageNo = f.PackingLabelPackageNo;
                    asnSn.ItemExtPropName = f.ItemExtPropName;
                    asnSn.Qty = f.Qty;
                    asnSn.Item = f.Item;
                    asnSn.ItemId = f.ItemId;
                    asnSns.Add(asnSn);
                });
            });
            // Saves all serial rows of the notice in one call.
            RepositoryFactory.Save(asnSns);
            return asnSns;
        }

        #region //挪料实现

        public void CreateAsnByLes(MesMoveCreateSoData mesMoveCreateSoData, bool isSendRightNow)
        {
        }

        public virtual void SubmitTransfer(List<double> barcodeIds, double? woId)
        {
            // Supplies label validation and the per-label move logic used in the loop below.
            var woMoveCtrl = Service.Resolve<WorkOrderMaterialtransfeController>();
            // All label, notice and shipping order writes share this master transaction. The
            // uploads below start only after Complete.
            using (var tran = DbAccesserFactory.TransactionScope("master"))
            {
                //更新修改时间
                barcodeIds.SplitDataExecute(tmpIds => { DB.Update<ItemLabel>().Set(p => p.UpdateDate, s => s.UpdateDate).Where(p => tmpIds.Contains(p.Id)).Execute(); }, 1000);
                
                // Returns the item labels behind the scanned ids.
                var dataList = woMoveCtrl.CheckInputParamas(barcodeIds);
                // Scanned remaining quantity per item. Example: two labels of item 8 with 30 and
                // 20 left give 8 → 50.
                Dictionary<double, decimal> scanDic = dataList.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.RemainQty));
                //获取工单需求量
                MES.WorkOrders.WorkOrder wo = woId.GetById<MES.WorkOrders.WorkOrder>();
                // The work order must exist, have a resource, and that resource must have a
                // line-side warehouse; otherwise nothing is moved.
                if (wo == null) throw new ValidationException("工单Id【{0}】不存在".L10nFormat(woId));
                if (wo.ResourceId == null) throw new ValidationException("工单【{0}】的资源为空,不可挪料".L10nFormat(wo.No));
                var lineWh = Service.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(wo.ResourceId.Value);
                if (lineWh == null) throw new ValidationException("工单【{0}】资源【{1}】未维护产线线边仓,不可挪料".L10nFormat(wo.No, wo.Resource.Code));
                double warehouseId = lineWh?.WarehouseId ?? 0;
                // Remaining demand per item comes from the work order's BOM and the line's
                // smart-camera push settings.
                var requireDatas = SetPushRequireData(wo, lineWh);
                Dictionary<double, decimal> surplusDic = requireDatas.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.RequireQty));
                // Throws if any scanned item exceeds its demand or has no demand entry at all.
                IsOverflosSurplusQty(scanDic, surplusDic);

                // The transaction is looked up by a fixed code and supplies the TransactionId for
                // the return notices.
                var topio = Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactionByCode("TLYY01_SYS");
                var prepareItems = Service.Resolve<PrepareItemController>().GetPrepareItemPushs();

                // The return goes to the line-side warehouse and its location, so WoMoveSn returns
                // the labels into that stock.
                var returnData = new ReturnData()
                {
                    LocCode = lineWh.LocaltionCode,
                    Reason = "良品退料",
                    Remark = "工单挪料",
                    TransactionId = topio.Id,
                    WarehouseId = warehouseId
                };
                List<ReturnSnData> returnsnList = new List<ReturnSnData>();

                MesMoveUpdateOnhandData moveOnhandData = new MesMoveUpdateOnhandData();
                MoveSnData moveSnData = new MoveSnData();
                foreach (ItemLabel dr in dataList)
                {
                    // Only Normal or Allocated labels may be moved. Any other status stops the
                    // whole batch.
                    if (dr.LabelStatus != LabelStatus.Normal && dr.LabelStatus != LabelStatus.Allocated)
                    {
                        throw new ValidationException("物料标签【{0}】状态为【{1}】,请重新扫描标签"
                            .L10nFormat(dr.Label, dr.LabelStatus.ToLabel()));
                    }

                    //电子料挪料后为退料单做冲销
                    if (dr.Item.ConsumeMode == ConsumeMode.ElectronicMaterial)
                    {
                        // Electronic-material labels go through LaItemCheck. Non-electronic labels
                        // go through WoNoChange, which also fills moveSnData.
                        woMoveCtrl.LaItemCheck(null, null, moveOnhandData, dr, woId);
                    }

                    //非电子料
                    else if (dr.Item.ConsumeMode == ConsumeMode.NoElectronMaterial)
                    {
                        woMoveCtrl.WoNoChange(woId, null, null, moveOnhandData, moveSnData, dr);
                    }

                    // One return record per label, carrying its source location, warehouse and
                    // work order. IsFail is the inverse of IsQualified.
                    var returnsn = new ReturnSnData()
                    {
                        Qty = dr.RemainQty,
                        Sn = dr.Label,
                        SourceStorageLocationId = dr.StorageLocationId,
                        SourceWarehouseCode = dr.WarehouseCode,
                        SourceWarehouseId = dr.WarehouseId,
                        IsFail = !dr.IsQualified,
                        WoNo = dr.WorkOrderNo
                    };
                    // Labels tied to a work order pass on that order's id and, when found, its
                    // workshop resource.
                    if (dr.WorkOrderId.HasValue)
                    {
                        var worInfo = Service.Resolve<CYVIVO.EventMessages.MES.WorkOrders.IWorkOrderQuery>()
                            .GetWorkOrderResource(dr.WorkOrderId.Value);
                        if (worInfo != null)
                        {
                            returnsn.WorkShopId = worInfo.ResourceResourceId;
                        }

                        returnsn.WoId = dr.WorkOrderId.Value;
                    }

                    var prepareItem = Service.Resolve<StockOrderController>().GetPrepareItemPushWoInfo(dr.ItemId, prepareItems);
                    // Items set for manual reception are consumed outright with nothing left.
                    // Other labels are reassigned to the target work order and stay Normal.
                    if (prepareItem != null && prepareItem.IsManualReception)
                    {
                        dr.LabelStatus = LabelStatus.Consume;
                        dr.RemainQty = 0;
                    }
                    else
                    {
                        dr.WorkOrderId = woId;
                        dr.LabelStatus = LabelStatus.Normal;
                    }

                    returnsnList.Add(returnsn);
                }

                List<double> asnIds = new List<double>();
                List<double> soIds = new List<double>();
                // woId must have a value here. The earlier lookup already threw when no work order
                // was found for it.
                moveSnData.TargetWoId = woId.Value;
                // WoMoveSn reports the created notice ids and shipping order ids through the two
                // ref lists.
                var ids = Service.Resolve<StockOrderController>().WoMoveSn(moveSnData, returnsnList, returnData, ref asnIds, ref soIds);

                // The labels changed in the loop are saved inside the same transaction.
                RepositoryFactory.Save(dataList);
                // Commits first so the upload calls below work on stored data.
                tran.Complete();
                // Called through the IMesReturnItem interface, so whichever implementation is
                // registered performs the notice upload.
                Service.Resolve<IMesReturnItem>().UpdateInventoryByErp(asnIds);

                // The shipping orders created by WoMoveSn are read back by id for the upload.
                var sos = this.Query<ShippingOrder>().Where(p => soIds.Contains(p.Id)).ToList();

                // Outbound orders are uploaded asynchronously with order type OutboundOrder.
                AsyncHelper.InvokeSafe(() =>
                {
                    Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(sos.ToList(),
                            OrderType.OutboundOrder, 1);
                });
            }
        }



        public virtual void QualityAuditAsn(List<double> asnIds)
        {
            // Reads the return-notice audit setting for RetAsn.
            var auditConfig = ConfigService.GetConfig(new RetAsnAuditConfig(), typeof(RetAsn));
            // Quality audit runs only when the setting exists and IsAudit is off. A missing
            // setting means no audit call.
            if (auditConfig != null && !auditConfig.IsAudit)
            {
                Service.Resolve<AsnService>().QualityAuditAsn(asnIds);
            }
        }

        /// <summary>
        /// 设置拉料需求信息
        /// 1、挪料领单工单 就按当前工单id获取bom，根据计算需求模式规则，读取工单bom进行重新计算需求
        /// 2、领料到线边仓和退料的时候需要根据工单上下料特性，确认领料、挪料的bom需求
        /// 
        /// 1、根据工单BOM结构获取物料
        /// 2、根据物料获取物料的下料特性，有摄像头识别的物料需求类型为摄像头
        /// 需求数量为bom需求减去已推量(bom已推量+工单挪料量），大于0，则返回实际需求量
        /// 
        /// </summary>
        /// <param name="wo"></param>
        /// <param name="lineWh"></param>
        /// <returns></returns>
        private List<ItemRequireData> SetPushRequireData(CYVIVO.MES.WorkOrders.WorkOrder wo, LinesideWarehouse lineWh)
        {//bom里的物料属性
            // Stays empty when the line has no smart-camera push settings, and SubmitTransfer then
            // rejects every scanned item.
            List<ItemRequireData> datas = new List<ItemRequireData>();
            var modle = wo.ProductId.GetById<Item>();
            // The beat is the line-specific working hours for the product model on this resource,
            // falling back to the model's own hours. It stays 0 without a model or resource.
            decimal beat = default(decimal);
            if (modle?.ModelId > 0 && wo.ResourceId != null)
            {
                var pm = modle.ModelId.Value.GetById<ProductModel>();

                var rm = Service.Resolve<ProductModelController>().GetProductModelLine(wo.ResourceId.Value, pm.Id);
                if (rm != null)
                {
                    beat = rm.WorkingHours ?? 0;
                }
                else
                {
                    beat = pm?.WorkingHours ?? 0;
                }
            }
            // Only the first work order info row is used. Its BOM lines drive the whole demand
            // calculation.
            var woListdata = Service.Resolve<CYVIVO.EventMessages.MES.WorkOrders.IWorkOrderQuery>()
                .GetWoInfoForLes(wo.WorkShopId, null, new List<double> { wo.Id }).FirstOrDefault();
            var itemIds = woListdata.WoBomInfos.Select(p => p.ItemId).Distinct().ToList();
            var itemList = Service.Resolve<ItemController>().GetItemList(itemIds);
            // Only non-electronic BOM items can produce demand.
            var pushItemIds = itemList.Where(p => p.ConsumeMode == ConsumeMode.NoElectronMaterial).Select(p => p.Id).ToList();
            //获取产线的智能摄像头推送物料配置
            var pushItems = Service.Resolve<PrepareItemController>().GetPushItems(CYVIVO.LES.Commons.DemandMode.SmartCamera, new List<double>() { wo.ResourceId.Value });
            if (!pushItems.Any())
            {
                return datas;
            }
            List<PrepareItemPush> pushItemList = new List<PrepareItemPush>();
            // Settings are kept when they match a BOM item directly, or, below, through the item's
            // smart-station category.
            pushItemList.AddRange(pushItems.Where(p => p.ItemId > 0 && itemIds.Contains(p.ItemId.Value)).ToList());
            //物料配置智能工位特性，并且bom推送列表
            var itemCategoryList = Service.Resolve<ItemController>().GetItemCategoryRelationByCategoryTypes(itemIds, CategoryType.ItemSmartStationAttribute);
            var categoryIds = itemCategoryList.Where(p => p.ItemCategoryId != null && p.ItemCategoryId > 0).Select(p => (double)p.ItemCategoryId).ToList();
            pushItemList.AddRange(pushItems.Where(p => p.ItemCategoryId > 0 && categoryIds.Contains(p.ItemCategoryId.Value)).ToList());
            if (!pushItemList.Any())
            {
                return datas;
            }
            pushItemList = pushItemList.Distinct().ToList();
            foreach (var bom in woListdata.WoBomInfos.Where(p => pushItemIds.Contains(p.ItemId)))
            {
                // The maximum stock for the item at the line warehouse, or 0 when none is
                // configured.
                var maxInvQty = Service.Resolve<CYVIVO.WMS.Common.ItemExtController>().GetItemIOLimitData(bom.ItemId, lineWh.WarehouseId)?.MaxStockQty ?? 0;
                var item = itemList.FirstOrDefault(t => t.Id == bom.ItemId);
                //是否配置了智能工位物料
                var pushitem = pushItemList.FirstOrDefault(t => t.DemandType == CYVIVO.LES.Commons.DemandMode.SmartCamera && t.ItemId == bom.ItemId);
                //是否配置物料属性信息
                if (pushitem == null)
                {
                    //根据物料获取物料属性
                    var itemCategory = itemCategoryList.FirstOrDefault(t => t.ItemId == bom.ItemId);
                    // Without a direct item setting, the item's smart-station category is tried.
                    if (itemCategory != null && itemCategory.ItemCategoryId.HasValue)
                        pushitem = pushItemList.FirstOrDefault(t => t.DemandType == CYVIVO.LES.Commons.DemandMode.SmartCamera && t.ItemCategoryId == itemCategory.ItemCategoryId);
                }
                // BOM lines with no applicable setting produce no demand and are skipped.
                if (pushitem == null)
                {
                    continue;
                }
                // Editable only when the item enables extended properties and the BOM line has no
                // property values of its own.
                var enableExtendProperty = item.EnableExtendProperty && !bom.WoBomPropertyValueInfos.Any();
                string itemExtProp = string.Empty;
                string itemExtPropName = string.Empty;
                // Builds the property strings ordered by definition id. Example: definition 3
                // named Color with value Red gives name "Color:Red;" and key "3:Red;".
                if (bom.WoBomPropertyValueInfos.Any(t => t.WoBomId == bom.Id))
                {
                    var allDetail = bom.WoBomPropertyValueInfos.Where(t => t.WoBomId == bom.Id).ToList();

                    allDetail.OrderBy(t => t.DefinitionId).ForEach(f =>
                    {
                        itemExtPropName += f.DefinitionName + ":" + f.Value + ";";
                        itemExtProp += f.DefinitionId.ToString() + ":" + f.Value + ";";
                    });
                }

                //当前工单物料在工单已经发送数量
                var summary = Service.Resolve<StockOrderDetailService>().GetStockDetailStockQty(wo.Id, bom.ItemId, bom.ErpKey);

                //工单剩余需量 工单物料消耗 - 工单物料已领料数量- 工单物料首领数量
                var woSurplusQty = bom.RequestQty - summary - bom.FirstIssuanceQty;

                // Remaining need is BOM quantity minus quantity already sent minus first issuance.
                // Example: 100 − 30 − 10 = 60, capped by a max stock of 50 to give RequireQty 50.
                datas.Add(new ItemRequireData()
                {
                    ItemId = bom.ItemId,
                    ItemCode = bom.ItemCode,
                    ItemName = bom.ItemName,
                    ItemManagerId = item.ItemManagerId,
                    ItemManagerName = item.ItemManagerName,
                    WoTotalQty = bom.RequestQty,
                    WoSurplusQty = woSurplusQty,
                    RequireQty = GetPushRequireQty(bom, CYVIVO.LES.Commons.DemandMode.SmartCamera, maxInvQty, woSurplusQty, pushitem,
                    beat),
                    WarehouseId = lineWh?.WarehouseId,
                    WarehouseCode = lineWh?.WarehouseCode,
                    LocId = lineWh?.StorageLocationId,
                    LocCode = lineWh?.LocaltionCode,
                    IsEnabelManualRec = pushitem.IsManualReception,
                    IsAllowEdit = enableExtendProperty,
                    ItemExtProp = itemExtProp,
                    ItemExtPropName = itemExtPropName,
                    RequireDate = System.DateTime.Now,
                    ErpKey = bom.ErpKey,
                    ErpWarehouseId = bom.ErpWarehouseId,
                    ErpWarehouseName = bom.ErpWarehouseName,
                });
            }
            // Holds one entry per BOM line that has both an applicable push setting and a
            // non-electronic item.
            return datas;
        }

        /// <summary>
        /// 根据请求模式计算需求数量
        /// </summary>
        /// <param name="bom"></param>
        /// <param name="demandMode"></param>
        /// <param name="maxInvQty">最大库存量</param>
        /// <param name="woSurplusQty">工单剩余量</param>
        /// <param name="pushItem"></param>
        /// <param name="beat"></param>
        private decimal GetPushRequireQty(WoBomInfoForLes bom, DemandMode demandMode, decimal maxInvQty, decimal woSurplusQty, PrepareItemPush pushItem,
        decimal beat)
        {
            // Fixed, Percentage and any other mode return 0.
            decimal qty = default(decimal);
            switch (demandMode)
            {
                case DemandMode.Fixed:
                    break;
                case DemandMode.SmartCamera:
                    // A positive max stock caps the remaining need. Zero or less means no cap.
                    if (maxInvQty > 0)
                    {
                        qty = Math.Min(woSurplusQty, maxInvQty);
                    }
                    else
                    {
                        qty = woSurplusQty;
                    }
                    break;
                case DemandMode.ReadyTime:
                    // Example: preparation time 2, beat 15 and 5 on hand give 2 × 15 − 5 = 25,
                    // then the smaller of 25 and the remaining need.
                    qty = Math.Min((pushItem.PreparationTime ?? 0) * beat - bom.OnhandQty, woSurplusQty);
                    break;
                case DemandMode.Owe:
                    // Like ReadyTime but without subtracting the quantity on hand.
                    qty = Math.Min((pushItem.PreparationTime ?? 0) * beat, woSurplusQty);
                    break;
                case DemandMode.Quota:
                    // The fixed quota, capped by the remaining need.
                    qty = Math.Min((pushItem.FixedQuantity ?? 0), woSurplusQty);//按定额
                    break;
                case DemandMode.Percentage:

                    break;
                default:
                    break;
            }
            return qty;
        }
        /// <summary>
        /// 验证挪料量是否超过工单需求量
        /// </summary>
        /// <param name="workOrderBomDic">扫描的挪料量</param>
        /// <param name="workDityDic">工单剩余需求量</param>
        private void IsOverflosSurplusQty(Dictionary<double, decimal> workOrderBomDic, Dictionary<double, decimal> workDityDic)
        {
            // Every scanned item is checked, and the first failure throws.
            foreach (KeyValuePair<double, decimal> kpl in workOrderBomDic)
            {
                decimal bomQty = default(decimal);
                bool boo = true;
                // Example: scanned 50 against a demand of 40 fails. Scanned 40 against a demand of
                // 40 passes.
                if (workDityDic.TryGetValue(kpl.Key, out bomQty))
                {
                    if (kpl.Value > bomQty)
                        boo = false;
                }
                else
                {
                    // An item absent from the demand dictionary is reported with a demand of 0.
                    bomQty = default(decimal);
                    boo = false;
                }

                if (!boo)
                {
                    // The item is loaded only to put its code into the error message.
                    var item = kpl.Key.GetById<Item>();
                    throw new ValidationException("物料[{0}]挪料量[{1}]大于工单剩余需求量[{2}]，不允许挪料".L10nFormat(item.Code, kpl.Value, bomQty));
                }
            }
        }
        #endregion
    }
}
