/*
 * Supports shipping orders in four areas: clearing unconfirmed stock assignments, working out how
 * much of a work order's BOM is still left to ship, handling outgoing-quality (OQC) inspection
 * records, and updating purchase-order return quantities. Three BOM methods load the existing
 * shipping order details for a work order and pass them to the shared helper GetBomLeftQty, which
 * subtracts what is already planned or shipped from the required quantity. Inspection creation
 * runs in a fixed order: it reserves the numbers, saves the inspections, creates QMS bills that
 * need the saved ids, and then calls the upload hook. Auditing validates the whole batch and then
 * saves the inspections and their shipping order details in one WMS transaction. The remaining
 * methods, including the SN lookups, pass their arguments straight to the DAO objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Warehouses;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Core.WorkOrders;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.Packages;
using CYVIVO.Data;
using System.Data;
using CYVIVO.WMS.Inspections;
using CYVIVO.Items;
using CYVIVO.Common.NumberRules;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Warehouses;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages.WMS;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.EventMessages.OQC;
using CYVIVO.EventMessages.OQC.Data;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : CYVIVO.Core.Common.Service.DomainService
    {
        /// <summary>
        /// 删除明细行分配的未确认的分配明细
        /// </summary>
        /// <param name="soDtlId"></param>
        public virtual void DeleteDetailDeleteAssign(double soDtlId)
        {
            // Runs as a single bulk delete in the database. Confirmed assignments for the detail
            // are left untouched.
            DB.Delete<ShippingOrderAssign>().Where(f => f.ShippingOrderDetailId == soDtlId && !f.IsConfirm).Execute();
        }

        /// <summary>
        /// 根据工单获取BOM
        /// </summary>
        /// <param name="critreia"></param>
        /// <returns></returns>
        public virtual EntityList GetWoBomDatas(BatchAddWoBomViewModelCritreia critreia)
        {
            // The check is only for null, so an id of 0 passes it. The filters below add a
            // condition only for values above 0.
            if (critreia.WoId == null && critreia.ProductId == null) throw new CYVIVO.Domain.Validation.ValidationException("工单号和产品编码条件至少需要输入一个".L10N());
            // Joins each BOM line to its work order (y), its component item (z), that item's unit
            // (u) and the work order's product (p). The Select below uses these same aliases.
            var queryer = DB.Query<WorkOrderBom>().Join<WorkOrder>((x, y) => x.WorkOrderId == y.Id)
                .Join<Item>((x, z) => x.ItemId == z.Id)
                .Join<Item, Unit>((z, u) => z.UnitId == u.Id)
                .Join<WorkOrder, Core.Items.Item>((y, p) => y.ProductId == p.Id);
            // The Where calls change the queryer in place without reassigning it, so every
            // condition that is set adds to the same query.
            if (critreia.WoId > 0) queryer.Where(p => p.WorkOrderId == critreia.WoId);
            if (critreia.ProductId > 0) queryer.Where<WorkOrder>((x, p) => p.ProductId == critreia.ProductId);
            // Contains gives a substring match, so part of an item code or name is enough.
            if (critreia.ItemCode.IsNotEmpty()) queryer.Where<Item>((x, p) => p.Code.Contains(critreia.ItemCode));
            if (critreia.ItemName.IsNotEmpty()) queryer.Where<Item>((x, p) => p.Name.Contains(critreia.ItemName));
            // Each date bound is inclusive and can be given alone, which leaves that side of the
            // range open.
            if (critreia.PlanBeginDate.BeginValue.HasValue) queryer.Where<WorkOrder>((x, p) => p.PlanBeginDate >= critreia.PlanBeginDate.BeginValue.Value);
            if (critreia.PlanBeginDate.EndValue.HasValue) queryer.Where<WorkOrder>((x, p) => p.PlanBeginDate <= critreia.PlanBeginDate.EndValue.Value);
            if (critreia.PlanEndDate.BeginValue.HasValue) queryer.Where<WorkOrder>((x, p) => p.PlanEndDate >= critreia.PlanEndDate.BeginValue.Value);
            if (critreia.PlanEndDate.EndValue.HasValue) queryer.Where<WorkOrder>((x, p) => p.PlanEndDate <= critreia.PlanEndDate.EndValue.Value);
            // Outside work-order shipping mode, BOM lines that have no positive requirement are
            // left out from the start.
            if (!critreia.IsWoShip)
            {
                queryer.Where(p => p.RequireQty > 0);
            }
            // Paging is turned off because rows are filtered in memory afterwards. Paging first
            // would let a page lose rows and would make the count set at the end wrong.
            if (!critreia.IsWoShip) critreia.PagingInfo = null;
            // Rows are ordered by BOM line id. Paging applies only when PagingInfo is still set,
            // which means work-order shipping mode.
            EntityList<BatchAddWoBomViewModel> list = queryer.Select<WorkOrder, Item, Unit, Core.Items.Item>(
                (x, y, z, u, p) => new
                {
                    NeedQty = x.RequireQty,
                    WoNo = y.No,
                    WoId = x.WorkOrderId,
                    ItemCode = z.Code,
                    ItemName = z.Name,
                    ItemSpec = z.SpecificationModel,
                    ItemUnitName = u.Name,
                    ItemType = z.Type,
                    ProductCode = p.Code,
                    ProductName = p.Name,
                    PlanQty = y.PlanQty,
                    PlanBeginDate = y.PlanBeginDate,
                    PlanEndDate = y.PlanEndDate,
                    ItemId = z.Id
                }).OrderBy(p => p.Id).ToList<BatchAddWoBomViewModel>(critreia.PagingInfo).AsEntityList();
            // In non-shipping mode this list collects the rows that still have something left and
            // is returned; in work-order shipping mode the loaded list itself is returned.
            var result = new EntityList<BatchAddWoBomViewModel>();
            if (list.Count == 0) return result;
            //已生成发货单的所有明细行
            EntityList<ShippingOrderDetail> soDtls = GetSoDetailsByWoId(list.Select(f => f.WoId).Distinct().ToList());
            list.ForEach(p =>
            {
                // LeftNeedQty is set only when something is still left, or always in work-order
                // shipping mode. Rows that are fully shipped are not kept in the result.
                var leftqty = GetBomLeftQty(soDtls, p.NeedQty, p.ItemId);
                if (leftqty > 0 || critreia.IsWoShip)
                {
                    p.LeftNeedQty = leftqty;
                    result.Add(p);
                }
            });
            // With paging off, the total count is the number of rows kept.
            if (!critreia.IsWoShip) result.SetTotalCount(result.Count);
            // In work-order shipping mode every row passed the condition above, so the loaded list
            // already carries LeftNeedQty and keeps the totals from its own paging.
            return critreia.IsWoShip ? list : result;
        }
        /// <summary>
        /// 根据工单id和keyword获取bom
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetBomItems(double woId, string keyword, PagingInfo pagingInfo)
        {
            // The work-order condition sits inside the join, so only items that appear in this
            // work order's BOM are returned.
            var queryer = DB.Query<Item>().Join<WorkOrderBom>((x, y) => x.Id == y.ItemId && y.WorkOrderId == woId);
            if (keyword.IsNotEmpty()) queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // All matching items are loaded at once, with their view properties eager-loaded.
            EntityList<Item> list = queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (list.Count == 0) return new EntityList<Item>();

            //已生成发货单的所有明细行
            EntityList<ShippingOrderDetail> soDtls = GetSoDetailsByWoId(woId);
            //需求工单的bom
            var boms = DB.Query<WorkOrderBom>().Where(p => p.WorkOrderId == woId).ToList();

            List<double> itemIds = new List<double>();
            list.ForEach(p =>
            {
                // Takes the required quantity from the first BOM line of this work order that
                // matches the item.
                var bom = boms.FirstOrDefault(a => a.ItemId == p.Id);
                var leftqty = GetBomLeftQty(soDtls, bom.RequireQty, p.Id);
                // Only items that still have a positive remaining quantity are kept. Fully shipped
                // or over-shipped items are dropped.
                if (leftqty > 0) itemIds.Add(p.Id);
            });
            var result = list.Where(f => itemIds.Contains(f.Id)).AsEntityList();
            // The total count is the number of items kept after the in-memory filter.
            result.SetTotalCount(result.Count);
            return result;
        }
        /// <summary>
        /// 选择bom料件时计算未发数量
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="itemId"></param>
        /// <param name="dtlId"></param>
        /// <returns></returns>
        public virtual decimal SelectItemGetBomLeftQty(double woId, double itemId, double? dtlId = null)
        {
            //已生成发货单的所有明细行
            EntityList<ShippingOrderDetail> soDtls = GetSoDetailsByWoId(woId);
            // An item id of 0 means no item has been chosen, so nothing is left to ship.
            if (itemId == 0) return 0;
            //工单的bom
            var bom = DB.Query<WorkOrderBom>().Where(p => p.WorkOrderId == woId && p.ItemId == itemId).FirstOrDefault();
            // If the item is not on this work order's BOM, the remaining quantity is 0.
            if (bom == null) return 0;

            // 编辑界面 减掉 本单明细的lineQty
            if (dtlId != null && soDtls.FirstOrDefault(a => a.Id == dtlId) != null) soDtls.Remove(soDtls.FirstOrDefault(a => a.Id == dtlId));
            var leftqty = GetBomLeftQty(soDtls, bom.RequireQty, itemId);
            return leftqty;
        }

        /// <summary>
        /// Remaining = requireQty − ExpectQty of this item's lines that are neither cancelled nor
        /// delivered − ShippingQty of its delivered lines. Cancelled lines count for nothing. With
        /// no lines for the item, the full requirement is returned. The result can be negative, and
        /// callers treat 0 or less as nothing left.
        /// </summary>
        private decimal GetBomLeftQty(EntityList<ShippingOrderDetail> soDtls, decimal requireQty, double itemId)
        {
            var soDtlList = soDtls.Where(f => f.ItemId == itemId);
            if (!soDtlList.Any()) return requireQty;
            var result = requireQty
                            - soDtlList.Where(f => f.OrderState != ShippingOrderState.Cancel && f.OrderState != ShippingOrderState.Delivery).Sum(f => f.ExpectQty)
                            - soDtlList.Where(f => f.OrderState == ShippingOrderState.Delivery).Sum(f => f.ShippingQty);
            return result;
        }
        /// <summary>
        /// 根据条件获取对应的出货检验单
        /// 出货检查表只有一个数据或者查询条件定位到明细，需要查询出对应明细的检验信息
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspection(ShippingOqcInspectionCriteria criteria)
        {
            // Passes the call through to the inspection DAO, where the filtering logic lives.
            return _oqcInspDao.GetShippingOqcInspection(criteria);
        }
        /// <summary>
        /// 根据明细id获取出货检验单
        /// </summary>
        /// <param name="soDtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspectionBySoDtlIds(List<double> soDtlIds, EagerLoadOptions elo)
        {
            return _oqcInspDao.GetShippingOqcInspectionBySoDtlIds(soDtlIds, elo);
        }
        /// <summary>
        /// 根据出货检验单id获取出货检验单
        /// </summary>
        /// <param name="oqcIds"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspections(List<double> oqcIds)
        {
            return _oqcInspDao.GetShippingOqcInspections(oqcIds);
        }
        /// <summary>
        /// 条码枪判断是否存在出货检查单
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="keyword"></param>
        /// <param name="inspectDate"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspectionDatas(double warehouseId, string keyword, string inspectDate, int pageNumber, int pageSize)
        {
            // Barcode-scanner lookup. The DAO handles the warehouse, keyword, date and page
            // arguments.
            return _oqcInspDao.GetShippingOqcInspectionDatas(warehouseId, keyword, inspectDate, pageNumber, pageSize);
        }
        /// <summary>
        /// 获取出货检验单号
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public virtual List<string> GetShippingOqcInspectionNos(int qty)
        {
            // The number rule is configured per entity type, here ShippingOqcInspection. A missing
            // config or a config without a rule is rejected before any number is generated.
            var noConifg = ConfigService.GetConfig(new NoConfig(), typeof(ShippingOqcInspection));
            if (noConifg == null || noConifg.BacodeRule == null) throw new CYVIVO.Domain.Validation.ValidationException("未找到OQC检验单号生成规则,请检查规则配置".L10N());
            // Requests qty numbers from the rule in one segment. CreateShippingOqcInspection pairs
            // them with its details by position.
            var result = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConifg.BacodeRule.Id, qty, null).ToList();
            return result;
        }
        /// <summary>
        /// 审核出货检验单
        /// userbehavior:已审核
        /// </summary>
        /// <param name="oqcInspections"></param>
        public virtual void AuditShippingOqcInspection(EntityList<ShippingOqcInspection> oqcInspections)
        {

            // The validation and both saves run inside one WMS transaction. A throw before
            // Complete leaves nothing saved.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // The checks cover the whole batch, so one failing inspection rejects all of them.
                if (oqcInspections.Any(p => p.InspectionResult == null))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("单据未录入检验结果".L10N());
                }
                if (oqcInspections.Any(p => p.QuaInspectionState != QuaInspectionState.Reported))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("存在不是已报检的单据".L10N());
                }
                // A null IsToQms counts as not sent.
                if (oqcInspections.Any(p => p.IsToQms.GetValueOrDefault()))
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("存在已传QMS的单据".L10N());
                }
                // One timestamp is shared by the inspections and their details so that their audit
                // times match.
                var dt = DateTime.Now;
                oqcInspections.ForEach(q =>
                {
                    q.QuaInspectionState = QuaInspectionState.Submit;
                    q.AuditDate = dt;
                    q.AuditById = AppRuntime.IdentityId;
                });
                RepositoryFactory.Save((EntityList)oqcInspections);

                // The details are updated only after the inspections have been saved, and each
                // detail is loaded once even when it has several inspections.
                var soDtlIds = oqcInspections.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
                EntityList<ShippingOrderDetail> soDtList = GetShippingOrderDetailList(soDtlIds);
                soDtList.ForEach(p =>
                {
                    // If a detail has several inspections in the batch, the result of the first
                    // one is copied. The ?. gives null when none matches.
                    var oqc = oqcInspections.FirstOrDefault(q => q.ShippingOrderDetailId == p.Id);
                    p.InspectionResult = oqc?.InspectionResult;
                    p.QuaInspectDateTime = dt;
                    p.QuaInspectionerId = AppRuntime.IdentityId;
                    p.QuaInspectionState = QuaInspectionState.Submit;
                });
                RepositoryFactory.Save((EntityList)soDtList);

                // Commits both saves. Without this call the scope rolls back when it is disposed.
                scope.Complete();
            }
        }
        /// <summary>
        /// 自动生成出货检验单
        /// </summary>
        /// <param name="so"></param>
        /// <param name="shippingOrderDetails"></param>
        public virtual void CreateShippingOqcInspection(ShippingOrder so, List<ShippingOrderDetail> shippingOrderDetails)
        {
            EntityList<ShippingOqcInspection> oqcInspections = new EntityList<ShippingOqcInspection>();
            // One number is reserved per detail. nos[i] belongs to detail i in the loop below.
            List<string> nos = GetShippingOqcInspectionNos(shippingOrderDetails.Count);
            bool isToQms = false;
            //参数配置
            var config = ConfigService.GetConfig(new ShippingOqcQmsConfig(), typeof(ShippingOqcInspection));
            // Sending to QMS stays off unless the config exists and OqcQmsRule is true.
            if (config != null && config.OqcQmsRule)//如果直接报检，则自动传qms
            {
                isToQms = config.OqcQmsRule;
            }

            for (var i = 0; i < shippingOrderDetails.Count; i++)
            {
                ShippingOqcInspection oqc = new ShippingOqcInspection();
                oqc.No = nos[i];
                oqc.ShippingOrderId = shippingOrderDetails[i].ShippingOrderId;
                oqc.ShippingOrderDetailId = shippingOrderDetails[i].Id;
                oqc.ItemId = shippingOrderDetails[i].ItemId;
                oqc.QuaInspectionState = QuaInspectionState.Reported;
                oqc.InspecterId = AppRuntime.IdentityId;
                oqc.InspectDateTime = DateTime.Now;
                // The inspection quantity is the quantity picked on the shipping order detail.
                oqc.InspectionQty = shippingOrderDetails[i].PickingQty;
                oqc.IsToQms = isToQms;
                oqcInspections.Add(oqc);
            }
            // The inspections are saved before the QMS bills are built, because each bill refers
            // to a saved inspection's Id through ShippingOqcId.
            RepositoryFactory.Save((EntityList)oqcInspections);
            if (isToQms)
            {
                for (var i = 0; i < shippingOrderDetails.Count; i++)
                {
                    // Creates one OOB inspection bill per detail. The customer and warehouse come
                    // from the shipping order header, and the quantity is the picked quantity.
                    var param = new CreateOobParam
                    {
                        ShippingNo = so.No,
                        ItemId = shippingOrderDetails[i].ItemId,
                        CustomerId = so.CustomerId,
                        Qty = shippingOrderDetails[i].PickingQty,
                        WarehouseId = so.ShippingWareHouseId,
                        ShippingOqcId = oqcInspections.FirstOrDefault(p => p.ShippingOrderDetailId == shippingOrderDetails[i].Id).Id
                    };
                    AppRuntime.Service.Resolve<IOobInspBill>().ParamCreateOobInspBill(param);
                }
            }
            // Runs whether or not QMS sending is on, after the inspections are saved and any bills
            // are created.
            AutoSentOqcDataToQms(oqcInspections);
        }
        /// <summary>
        /// 自动上传oqc检验单到QMS
        /// </summary>
        /// <param name="oqcInspections"></param>
        public virtual void AutoSentOqcDataToQms(EntityList<ShippingOqcInspection> oqcInspections)
        {
        }
        /// <summary>
        /// 批量更新出货单明细报检状态（不报检）
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void UpdateSoDetailOqcInspection(List<double> soDtlIds)
        {
            // For each group of ids, the details become UnReported. Only inspections whose IsToQms
            // is false become NonInspection. Inspections already sent to QMS keep their state.
            soDtlIds.SplitDataExecute(tmpIds =>
            {
                //批量更新出货单报检状态
                DB.Update<ShippingOrderDetail>()
                    .Set(p => p.QuaInspectionState, QuaInspectionState.UnReported)
                    .Where(p => tmpIds.Contains(p.Id)).Execute();
                //更新相关未报检的出货检验单为不报检
                DB.Update<ShippingOqcInspection>()
                    .Set(p => p.QuaInspectionState, QuaInspectionState.NonInspection)
                    .Where(p => tmpIds.Contains(p.ShippingOrderDetailId) && p.IsToQms == false).Execute();
            });
        }
        /// <summary>
        /// 根据ID获取销售出货退货申请单明细集合
        /// </summary>
        /// <param name="soIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderRequireDetail> GetShippingOrderRequireDetails(List<double> soIds, EagerLoadOptions elo = null)
        {
            // Passes the call through to the require DAO. A null elo is passed along as is.
            return _requireDao.GetShippingOrderRequireDetails(soIds, elo);
        }
        /// <summary>
        /// 根据采购订单ID获取销售出货退货申请单明细
        /// </summary>
        /// <param name="poDtlIds"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderRequireDetail> GetSoRequireDetailsByPoDtlIds(List<double?> poDtlIds)
        {
            return _requireDao.GetSoRequireDetailsByPoDtlIds(poDtlIds);
        }
        /// <summary>
        /// 更新采购订单明细具备的退货数量
        /// </summary>
        /// <param name="soReqDtlList"></param>
        public virtual void UpdatePoDetailReturnQtyBySoReqDetail(EntityList<ShippingOrderRequireDetail> soReqDtlList)
        {
            // Only request lines linked to a purchase order detail take part, and each detail id
            // is loaded once.
            var poDtlIds = soReqDtlList.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => (double)p.PurchaseOrderDetailId).Distinct().ToList();
            EntityList<PurchaseOrderDetail> poDtList = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderDetailList(poDtlIds);
            poDtList.ForEach(poDetail =>
            {
                // Each call adds to CreateReturnQty, so a given set of request lines must be
                // passed only once. For example, received 100, rejected 10, earlier created 20 and
                // a new request of 15 give created 35 and uncreated 55.
                poDetail.CreateReturnQty = poDetail.CreateReturnQty + soReqDtlList.Where(p => p.PurchaseOrderDetailId == poDetail.Id).Sum(p => p.RequireQty);
                poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
            });
            // All changed purchase order details are saved in one call.
            RepositoryFactory.Save((EntityList)poDtList);
        }
        #region sn
        /// <summary>
        /// 获取单据下sn列表的数量
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public virtual int GetShippingOrderSnListCount(double shippingOrderId, string assignId)
        {
            // Counts the SNs for an order narrowed by the assignment id. The DAO does the
            // counting.
            return _soSnDao.GetShippingOrderSnListCount(shippingOrderId, assignId);
        }

        /// <summary>
        /// This overload counts the SNs for a single shipping order detail instead.
        /// </summary>
        public virtual int GetShippingOrderSnListCount(double soDtlId)
        {
            return _soSnDao.GetShippingOrderSnListCount(soDtlId);
        }

        /// <summary>
        /// 获取出货单下sn的对象
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="sn"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual ShippingOrderSn GetShippingOrderSnData(double shippingOrderId, string sn, EagerLoadOptions elo = null)
        {
            // Looks up one SN record within a given shipping order.
            return _soSnDao.GetShippingOrderSnData(shippingOrderId, sn, elo);
        }
        /// <summary> 
        /// sn是否在出货单中已分配
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="orderState"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual ShippingOrderSn GetShippingOrderSn(string sn, ShippingOrderState? orderState = null, EagerLoadOptions elo = null)
        {
            // With orderState left null, the DAO receives no state condition from this method.
            return _soSnDao.GetShippingOrderSn(sn, orderState, elo);
        }

        #endregion
    }
}
