/*
 * Builds candidate lists for batch-adding supplier-return lines from ASN details and purchase
 * order details, and writes new shipping order detail lines from batch view models, work order BOM
 * rows or selected on-hand stock. Every writer numbers new lines after the largest numeric line
 * number already on the order and fills default turnover and assignment rule ids from
 * StrategyCommonController, keyed by item, shipping warehouse, order type and customer. For
 * on-hand selection, ValidationSelectOnhand checks the picks before SaveSoDtlAndSoAssignData
 * creates detail lines and then assignment data inside one "WMS" transaction scope.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.LogEvent;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Warehouses;
using CYVIVO.Core.Common.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : DomainService
    {
        /// <summary>
        /// Maps each ASN detail row found for the criteria's supplier to a view model, taking
        /// warehouse and shipper from the criteria rather than from the row; with no supplier or no
        /// rows the empty list is returned.
        /// </summary>
        public virtual EntityList<BatchAddAsnDtlReturnViewModel> GetBatchAddAsnDtlReturnViewModels(BatchAddAsnDtlReturnCritreia critreia)
        {
            EntityList<BatchAddAsnDtlReturnViewModel> viewModels = new EntityList<BatchAddAsnDtlReturnViewModel>();
            // SetAsnDtlData yields an empty list when SupplierId is null, which ends the method at
            // the next check.
            List<AsnDetailData> asnDtls = this.SetAsnDtlData(critreia);
            if (!asnDtls.Any())
                return viewModels;

            foreach (AsnDetailData item in asnDtls)
            {
                // The row's numeric ItemType is cast straight to the ItemType enum.
                viewModels.Add(new BatchAddAsnDtlReturnViewModel
                {
                    WarehouseId = critreia.WarehouseId,
                    ShipperCode = critreia.ShipperCode,

                    AsnNo = item.AsnNo,
                    AsnDtlLineNo = item.LineNo,

                    PurchaseOrderDetailId = item.PurchaseOrderDetailId,
                    PurchaseOrderDetailLineNo = item.PurchaseOrderDetailLineNo,
                    PurchaseOrderId = item.PurchaseOrderId,
                    PurchaseOrderNo = item.PurchaseOrderNo,
                    UnCreateReturnQty = item.UnCreateReturnQty,

                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    ItemType = (ItemType)item.ItemType,
                    ItemUnitName = item.ItemUnitName,

                    CreateBy = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateBy = item.UpdateByName,
                    UpdateDate = item.UpdateDate
                });
                // The reported total is the paging total carried on the first row, or the row
                // count when that total is zero or negative; a page of 20 rows with TotalCount 135
                // reports 135, while TotalCount 0 reports 20. The same value is set again on every
                // pass of the loop.
                viewModels.SetTotalCount(asnDtls.FirstOrDefault().TotalCount <= 0 ? asnDtls.Count : asnDtls.FirstOrDefault().TotalCount) ;
            }
            return viewModels;
        }

        /// <summary>
        /// Same mapping as the ASN variant, but over purchase order detail rows, whose Id becomes
        /// PurchaseOrderDetailId.
        /// </summary>
        public virtual EntityList<BatchAddPoReturnViewModel> GetBatchAddPoReturnViewModels(BatchAddPoReturnCritreia critreia)
        {
            var viewModels = new EntityList<BatchAddPoReturnViewModel>();
            var poDtls = this.SetPoDetailData(critreia);
            if (!poDtls.Any())
                return viewModels;

            foreach (var item in poDtls)
            {
                viewModels.Add(new BatchAddPoReturnViewModel()
                {
                    WarehouseId = critreia.WarehouseId,
                    ShipperCode = critreia.ShipperCode,
                    PurchaseOrderDetailId = item.Id,
                    PurchaseOrderDetailLineNo = item.LineNo,
                    PurchaseOrderId = item.PurchaseOrderId,
                    PurchaseOrderNo = item.PurchaseOrderNo,
                    UnCreateReturnQty = item.UnCreateReturnQty,
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    ItemSpecificationModel = item.ItemSpecificationModel,
                    ItemEnableExtendProperty = item.ItemEnableExtendProperty,
                    ItemType = item.ItemType,
                    ItemSourceType = item.ItemSourceType,
                    ItemUnitName = item.ItemUnitName,
                    CreateBy = item.CreateByName,
                    CreateDate = item.CreateDate,
                    UpdateBy = item.UpdateByName,
                    UpdateDate = item.UpdateDate
                });
                // Here the paging total comes from the returned list itself rather than from a
                // row, with the same fallback to the row count when it is zero or less.
                viewModels.SetTotalCount(poDtls.TotalCount <= 0 ? poDtls.Count() : poDtls.TotalCount);
            }
            return viewModels;
        }

        /// <summary>
        /// Copies item code, name, type and paging from the sales-detail criteria into an
        /// ItemCriteria and returns the page ItemController finds.
        /// </summary>
        private EntityList<Item> SetItemData(BatchAddSoDetailCritreia critreia)
        {
            var itemCritreia = new ItemCriteria
            {
                Code = critreia.ItemCode,
                Name = critreia.ItemName,
                Type = critreia.ItemType,
                PagingInfo = critreia.PagingInfo
            };
            return AppRuntime.Service.Resolve<ItemController>().GetItems(itemCritreia);
        }


        /// <summary>
        /// Without a supplier no query is made, so callers get an empty result instead of ASN
        /// details across all suppliers.
        /// </summary>
        private List<AsnDetailData> SetAsnDtlData(BatchAddAsnDtlReturnCritreia critreia)
        {
            //供应商为空时默认为空 
            if (!critreia.SupplierId.HasValue)
            {
                return new List<AsnDetailData>();
            }
            // Supplier, item, PO, ASN and lot filters plus paging are handed to the resolved
            // IReceipt service, which does the actual filtering.
            return AppRuntime.Service.Resolve<IReceipt>().GetAsnDtlBySupplierIds(critreia.SupplierId.Value, critreia.ItemCode, critreia.ItemName, critreia.PoNo, critreia.AsnNo, critreia.LotNo, critreia.PagingInfo);
    
        }

        /// <summary>
        /// Same supplier guard as SetAsnDtlData, for purchase order details queried through
        /// PurchaseOrderController.
        /// </summary>
        private EntityList<PurchaseOrderDetail> SetPoDetailData(BatchAddPoReturnCritreia critreia)
        {
            //供应商为空时默认为空 
            if (!critreia.SupplierId.HasValue)
            {
                return new EntityList<PurchaseOrderDetail>();
            }
            return AppRuntime.Service.Resolve<PurchaseOrderController>().GetPoDetailBySupplierId(critreia.ItemCode, critreia.ItemName, critreia.PoNo, critreia.SupplierId.Value, critreia.PagingInfo);
        }

        /// <summary>
        /// Appends one shipping order detail per view model to the given order and saves them
        /// together; nothing happens when the order is null or the list is empty.
        /// </summary>
        public virtual void BatchSaveSoDetails(ShippingOrder so, List<BatchAddSoDetailViewModel> models, bool dontNeedUpdatePo)
        {
            if (so == null || !models.Any())
                return;

            // Line numbers are stored as strings, so they are parsed before taking the maximum; a
            // string maximum would rank "9" above "10". Existing "1", "2", "10" give 10, so new
            // lines start at 11. A non-numeric line number makes int.Parse throw.
            var currentLineNo = so.ShippingOrderDetailList.Count > 0 ? (from t in so.ShippingOrderDetailList select int.Parse(t.LineNo)).Max() : 0;
            var incre = currentLineNo + 1;
            var soDtls = new EntityList<ShippingOrderDetail>();
            foreach (var item in models)
            {
                // Both rule lookups run once per model row, even when several rows share an item.
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);

                // A rule id above zero on the model wins; otherwise the enabled rule's id is used,
                // or 0 when none is found. A null ExpectQty becomes 0, and DontUpdatePo is the
                // same for every line of the batch.
                soDtls.Add(new ShippingOrderDetail()
                {
                    LineNo = incre.ToString(),
                    ItemId = item.ItemId,
                    ExpectQty = item.ExpectQty.GetValueOrDefault(),
                    ItemExtProp = item.ItemExtProp,
                    ItemExtPropName = item.ItemExtPropName,
                    IsIgnoreItemExtProp = item.IsIgnoreItemExtProp,

                    AsnNo = item.AsnNo,
                    AsnDtlLineNo = item.AsnDtlLineNo,

                    PurchaseOrderDetailId = item.PurchaseOrderDetailId,
                    PurchaseOrderId = item.PurchaseOrderId,
                    SupplierReturnReasonId = item.SupplierReturnReasonId,
                    AppointStorageAreaId = item.AppointStorageAreaId,

                    AppointStorageLocationId = item.AppointStorageLocationId,
                    AppointLotId = item.AppointLotId,
                    AppointLpn = item.AppointLpn,
                    AppointProject = item.AppointProject,
                    AppointTaskNo = item.AppointTaskNo,

                    LotAtt01 = item.LotAtt01,
                    LotAtt02 = item.LotAtt02,
                    LotAtt03 = item.LotAtt03,
                    LotAtt04 = item.LotAtt04,
                    LotAtt05 = item.LotAtt05,
                    LotAtt06 = item.LotAtt06,
                    LotAtt07 = item.LotAtt07,
                    LotAtt08 = item.LotAtt08,
                    LotAtt09 = item.LotAtt09,
                    LotAtt10 = item.LotAtt10,
                    LotAtt11 = item.LotAtt11,
                    LotAtt12 = item.LotAtt12,

                    TurnOverRuleId = item.TurnOverRuleId > 0 ? item.TurnOverRuleId : turnOverRule?.Id ?? 0,
                    AssignRuleId = item.AssignRuleId > 0 ? item.AssignRuleId : assignRule?.Id ?? 0,
                    ShippingOrderId = so.Id,
                    DontUpdatePo = dontNeedUpdatePo
                });
                incre++;
            }
            if (soDtls.Any())
            {
                // All new lines are written in one repository save, and only when at least one was
                // built.
                RepositoryFactory.Save(soDtls);
            }
        }

        /// <summary>
        /// Adds one shipping order detail per work order BOM row, carrying the work order number
        /// into OrderNo and its id into WoId.
        /// </summary>
        public virtual void BatchSaveSoDtlDataFromWo(ShippingOrder so, List<BatchAddWoBomViewModel> models)
        {
            if (so == null || !models.Any())
                return;

            // The existing lines are read through a resolved ShippingOrderService query by order
            // id rather than from so.ShippingOrderDetailList, so numbering follows what that query
            // returns.
            var soDtlList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(so.Id, null);
            var currentLineNo = soDtlList.Count > 0 ? (from t in soDtlList select int.Parse(t.LineNo)).Max() : 0;
            int lineNo = currentLineNo + 1;
            EntityList<ShippingOrderDetail> soDtls = new EntityList<ShippingOrderDetail>();
            // Grouping by ItemId lets each item's rules be looked up once for all its rows. LINQ
            // GroupBy keeps first-seen key order, so rows for items A, B, A become lines A, A, B
            // numbered n+1, n+2, n+3.
            models.GroupBy(p => p.ItemId).ForEach(f =>
            {
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(f.Key, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(f.Key, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                foreach (var item in f)
                {
                    soDtls.Add(new ShippingOrderDetail()
                    {
                        LineNo = lineNo.ToString(),
                        ItemId = item.ItemId,
                        ExpectQty = item.ExpectQty,
                        ItemExtProp = item.ItemExtProp,
                        ItemExtPropName = item.ItemExtPropName,
                        IsIgnoreItemExtProp = item.IsIgnoreItemExtProp,
                        OrderNo = item.WoNo,
                        WoId = item.WoId,
                        AppointStorageAreaId = item.AppointStorageAreaId,
                        AppointStorageLocationId = item.AppointStorageLocationId,
                        AppointLotId = item.AppointLotId,
                        AppointLpn = item.AppointLpn,
                        AppointProject = item.AppointProject,
                        AppointTaskNo = item.AppointTaskNo,
                        LotAtt01 = item.LotAtt01,
                        LotAtt02 = item.LotAtt02,
                        LotAtt03 = item.LotAtt03,
                        LotAtt04 = item.LotAtt04,
                        LotAtt05 = item.LotAtt05,
                        LotAtt06 = item.LotAtt06,
                        LotAtt07 = item.LotAtt07,
                        LotAtt08 = item.LotAtt08,
                        LotAtt09 = item.LotAtt09,
                        LotAtt10 = item.LotAtt10,
                        LotAtt11 = item.LotAtt11,
                        LotAtt12 = item.LotAtt12,
                        TurnOverRuleId = item.TurnOverRuleId > 0 ? item.TurnOverRuleId : turnOverRule?.Id ?? 0,
                        AssignRuleId = item.AssignRuleId > 0 ? item.AssignRuleId : assignRule?.Id ?? 0,
                        ShippingOrderId = so.Id,
                    });
                    // The counter is shared across groups, so numbers keep rising without gaps
                    // over the whole batch.
                    lineNo++;
                }
            });
            if (soDtls.Any())
                RepositoryFactory.Save(soDtls);
        }

        #region 添加出库行选择库存

        /// <summary>
        /// Passes the criteria's warehouse, item, location, lot, shipper, LPN, project, task, state
        /// and item extension filters with paging to InvOnhandController, plus a fixed false as the
        /// last argument.
        /// </summary>
        private EntityList<LotLpnOnhand> GetLotLpnOnhands(SelectOnhandCritreia critreia)
        {
            return AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandsBySo(critreia.WarehouseId,
                critreia.ItemCode, critreia.ItemName, critreia.LocCode, critreia.LotCode, critreia.ShipperCode,
                critreia.Lpn, critreia.ProjectNo, critreia.TaskNo, critreia.OnhandState, critreia.IsIgnoreItemExtProp, critreia.ItemExtProp, critreia.PagingInfo, false);
        }

        /// <summary>
        /// Checks selected on-hand rows before they are saved and throws a ValidationException at
        /// the first failure: nothing selected, the stored order no longer in 创建 state, any chosen
        /// location out-locked or count-locked, or any row asking for more than is available.
        /// </summary>
        public virtual void ValidationSelectOnhand(ShippingOrder so, List<SelectOnhandViewModel> models)
        {
            if (models == null || !models.Any())
            {
                throw new ValidationException("未选择库存数据".L10N());
            }

      
            //操作前确认数据状态为"创建"
            var soDb = RF.GetById<ShippingOrder>(so.Id);
            // The state is read from the order reloaded by id, so a stale order object from the
            // caller cannot pass the check.
            if (soDb.OrderState != ShippingOrderState.创建)
            {
                throw new ValidationException("发运单:[{0}]状态:[{1}]不是创建状态,请刷新数据".L10nFormat(so.No, soDb.OrderState.ToLabel()));
            }
            // Locations are loaded once for the distinct location ids of all rows, so a single
            // locked location rejects the whole selection.
            var locDb = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(models.Select(p => p.StorageLocationId).Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());
            if (locDb.Any(t => t.IsOutLock == true || t.IsCountLock == true))
            {
                throw new ValidationException("库存库位的勾选了出库锁或盘点锁数据".L10N());
            }

            //验证分配数不大于库存可用数
            var onhandDb = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(models.Select(p => p.OnhandId).Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());
            models.ForEach(t =>
            {
                var onhandEntity = onhandDb.FirstOrDefault(s => s.Id == t.OnhandId);
                // A missing on-hand record counts as 0 available, so any positive quantity on it
                // fails; ExpectQty 5 against AvailableQty 3 throws. A null ExpectQty compares as
                // false and passes.
                if (t.ExpectQty > (onhandEntity?.AvailableQty ?? 0))
                {
                    throw new ValidationException("分配数:[{0}]大于库存可用数:[{1}]".L10nFormat(t.ExpectQty, onhandEntity?.AvailableQty ?? 0));
                }
            });
        }


        /// <summary>
        ///  维护出库单明细和分配表数据 
        /// </summary>
        /// <param name="so"></param>
        /// <param name="models"></param>
        public virtual void SaveSoDtlAndSoAssignData(ShippingOrder so, List<SelectOnhandViewModel> models)
        {
            // Complete is reached only when both steps succeed; an exception leaves the scope
            // without it, so neither details nor assignment data are committed.
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The order is reloaded so that line numbering is based on its stored details.
                var soDb = RF.GetById<ShippingOrder>(so.Id);
                // The details come back with ids already generated, so CreateSoAssignData can tie
                // assignment rows to them.
                EntityList<ShippingOrderDetail> soDtls = CreateSoDtlData(soDb, models);
                CreateSoAssignData(soDb, models, soDtls);
                transaction.Complete();
            }
        }
        /// <summary>
        /// Creates one detail line per selected on-hand row inside a "WMS" transaction; unlike
        /// SaveSoDtlAndSoAssignData it creates no assignment data.
        /// </summary>
        public virtual void SaveSR_SoDtlAndSoAssignData(ShippingOrder so, List<SelectOnhandViewModel> models)
        {
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                var soDb = RF.GetById<ShippingOrder>(so.Id);
                EntityList<ShippingOrderDetail> soDtls = CreateSoDtlDataByOnhand(soDb, models);
                transaction.Complete();

            }

        }


        /// <summary>
        /// Builds one detail line per selected row without grouping, copying the row's area,
        /// location, lot and ERP warehouse as appointed values; ExpectQty falls back to Qty when
        /// null. With isSave false the lines are only built and returned.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> CreateSoDtlDataByOnhand(ShippingOrder so, List<SelectOnhandViewModel> models, bool isSave = true)
        {
            List<string> lineNos = new List<string>();
            var currentLineNo = so.ShippingOrderDetailList.Count > 0 ? (from t in so.ShippingOrderDetailList select int.Parse(t.LineNo)).Max() : 0;
            var incre = currentLineNo;
            EntityList<ShippingOrderDetail> entitys = new EntityList<ShippingOrderDetail>();
            foreach (var item in models)
            {
                
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                // A project or task number of "*" is stored as an empty string, and only the
                // enabled rules' ids are used, since these rows carry no rule ids of their own.
                var dtl = new ShippingOrderDetail
                {
                    LineNo = (incre + 1).ToString(),
                    ItemManagerName = item.ItemManagerName,
                    ItemId = item.ItemId,
                    ExpectQty = item.ExpectQty ?? item.Qty,
                    ItemExtProp = item.ItemExtProp,
                    ItemExtPropName = item.ItemExtPropName,
                    AppointProject = item.ProjectNo == "*" ? "" : item.ProjectNo,
                    AppointTaskNo = item.TaskNo == "*" ? "" : item.TaskNo,
                    TurnOverRuleId = turnOverRule?.Id ?? 0,
                    AssignRuleId = assignRule?.Id ?? 0,
                    AppointStorageAreaId=item.StorageAreaId,
                    AppointStorageLocationId=item.StorageLocationId,
                    AppointLotId=item.LotId,
                    SourceErpWarehouseId=item.ErpWarehouseId,
                    ShippingOrderId = so.Id,
                };
                // The id is assigned before any save, so the returned entities can be referenced
                // even when isSave is false.
                dtl.GenerateId();
                entitys.Add(dtl);
                if (!lineNos.Contains(dtl.LineNo))
                {
                    lineNos.Add(dtl.LineNo);
                }
                incre = incre + 1;
            }
            // The non-short-circuit & evaluates both sides, but the save still runs only when
            // lines exist and isSave is true.
            if (entitys.Any()& isSave)
            {
                RepositoryFactory.Save(entitys);
            }
            return entitys;
        }
        /// <summary>
        /// Merges selected rows sharing item, extension property, extension name, project and task
        /// into one line whose ExpectQty is the sum, with null quantities counted as 0; rows of 3
        /// and 4 for the same item from two lots become one line of 7. Location and lot are not
        /// kept on these lines.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> CreateSoDtlData(ShippingOrder so, List<SelectOnhandViewModel> models,bool isSave=true)
        {
            List<string> lineNos = new List<string>();
            //拉批次
            var dtls = models.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ItemExtPropName, p.ProjectNo, p.TaskNo }).Select(p => new { p.Key.ItemId, p.Key.ItemExtProp, p.Key.ItemExtPropName, p.Key.ProjectNo, p.Key.TaskNo, Qty = p.Sum(s => s.ExpectQty ?? 0) }).ToList();

            // Same numbering as CreateSoDtlDataByOnhand, but one number is used per merged group
            // rather than per selected row.
            var currentLineNo = so.ShippingOrderDetailList.Count > 0 ? (from t in so.ShippingOrderDetailList select int.Parse(t.LineNo)).Max() : 0;
            var incre = currentLineNo;
            EntityList<ShippingOrderDetail> entitys = new EntityList<ShippingOrderDetail>();
            foreach (var item in dtls)
            {
                // Rule lookups run once per merged group.
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(item.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);

                var dtl = new ShippingOrderDetail
                {
                    LineNo = (incre + 1).ToString(),
                    ItemId = item.ItemId,
                    ExpectQty = item.Qty,
                    ItemExtProp = item.ItemExtProp,
                    ItemExtPropName = item.ItemExtPropName,
                    AppointProject = item.ProjectNo == "*" ? "" : item.ProjectNo,
                    AppointTaskNo = item.TaskNo == "*" ? "" : item.TaskNo,
                    TurnOverRuleId = turnOverRule?.Id ?? 0,
                    AssignRuleId = assignRule?.Id ?? 0,
                    ShippingOrderId = so.Id,
                };

                // The id is generated here so the caller can match assignment data to these lines
                // before or without saving.
                dtl.GenerateId();
                entitys.Add(dtl);

                if (!lineNos.Contains(dtl.LineNo))
                {
                    lineNos.Add(dtl.LineNo);
                }

                incre = incre + 1;
            }

            // Saves only when something was built and the caller asked for a save; either way the
            // built lines are returned.
            if (entitys.Any()& isSave)
            {
                RepositoryFactory.Save(entitys);
            }
            return entitys;
        }
    }
    #endregion
}
