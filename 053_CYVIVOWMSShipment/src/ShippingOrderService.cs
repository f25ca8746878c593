/*
 * Serves outbound shipping orders: it passes queries for order assignment rows to the assignment
 * data-access object, turns typed entity lists into orders or ids according to a type-name string,
 * and runs lifecycle steps on the orders. Auditing checks that every requested order exists, is
 * still Created and has details. It then marks headers and details Audited, saves and releases
 * them in one transaction, and after that transaction auto-assigns orders whose warehouse allows
 * assignment. Deleting details adjusts purchase-order quantities before removing the details and
 * their assignment rows in one transaction. Schedule processing publishes one event that carries,
 * for each order with a requirement number, its detail quantities and serial numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Query;
using CYVIVO.Services;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Logging;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.LES;


namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : DomainService
    {
        #region
        /// <summary>
        /// Data-access objects for the parts of a shipping order; the query methods below pass
        /// straight through to _soAssignDao, which does the actual lookup.
        /// </summary>
        private readonly ShippingOrderDao _soDao;
        private readonly ShippingOrderDetailDao _soDtlDao;
        private readonly ShippingOrderSnDao _soSnDao;
        private readonly ShippingOrderAssignDao _soAssignDao;
        private readonly ShippingOrderRequireDetailDao _requireDao;
        private readonly ShippingOqcInspectionDao _oqcInspDao;

        #endregion

        #region
        /// <summary>
        /// 获取最大的分配id
        /// </summary>
        /// <param name="soId"></param>
        /// <returns></returns>
        public virtual int GetMaxAssignId(double soId)
        {
            // Pure delegation: the DAO computes the maximum for the given order id, and callers
            // can use it to pick the next assignment id.
            return _soAssignDao.GetMaxAssignId(soId);
        }

        public virtual EntityList<ShippingOrderAssign> GetSoAssignsBySoNo(string soNo, EagerLoadOptions elo)
        {
            return _soAssignDao.GetSoAssignsBySoNo(soNo, elo);
        }

        /// <summary>
        /// 根据Id批量获取
        /// </summary>
        /// <param name="shippingAssignIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssign(List<double> shippingAssignIdList, EagerLoadOptions elo = null)
        {
            // Looks up assignment rows by their own ids; elo controls which related entities are
            // eagerly loaded and defaults to none.
            return _soAssignDao.GetShippingOrderAssign(shippingAssignIdList, elo);
        }

        /// <summary>
        /// 根据Id批量获取(需关联出发料区和发料库位)
        /// </summary>
        /// <param name="shippingAssignIdList"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetPrintShippingOrderAssign(double shippingOrderId, List<double> shippingAssignIdList, EagerLoadOptions elo = null)
        {
            // Unlike the plain id lookup, this also takes the order id, and the DAO loads the
            // issuing area and location that printing needs.
            return _soAssignDao.GetPrintShippingOrderAssign(shippingOrderId, shippingAssignIdList, elo);
        }

        /// <summary>
        /// 根据订单Id获取
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="shippingOrderDetailId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(double shippingOrderId, double shippingOrderDetailId, PagingInfo pagingInfo = null)
        {
            // Overload keyed on one order and one detail id, with optional paging; the other
            // overload below takes a list of order ids.
            return _soAssignDao.GetShippingOrderAssignList(shippingOrderId, shippingOrderDetailId, pagingInfo);
        }


        /// <summary>
        /// 根据出货单ID获取
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignList(List<double> shippingOrderIdList, EagerLoadOptions elo = null)
        {
            return _soAssignDao.GetShippingOrderAssignList(shippingOrderIdList, elo);
        }


        /// <summary>
        /// 根据订单明细Id获取明细
        /// </summary>
        /// <param name="soDtlIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssigns(List<double> soDtlIds, EagerLoadOptions elo = null)
        {

            // Here the list holds detail ids, not order or assignment ids, so the rows returned
            // are those hanging off those detail lines.
            return _soAssignDao.GetShippingOrderAssigns(soDtlIds, elo);


        }

        /// <summary>
        /// 根据Id批量获取分配表明细
        /// </summary>
        /// <param name="soAssignIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShippingOrderAssignByIds(List<double> soAssignIds, EagerLoadOptions elo = null)
        {
            return _soAssignDao.GetShippingOrderAssignByIds(soAssignIds, elo);
        }


        /// <summary>
        /// 根据订单Id、订单明细Id、AssignId获取订单分配表
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <param name="shippingOrderDetailId"></param>
        /// <param name="assignId"></param>
        /// <returns></returns>
        public virtual ShippingOrderAssign GetShippingOrderAssignByAssignId(double shippingOrderId, double shippingOrderDetailId, string assignId, EagerLoadOptions elo = null)
        {
            // assignId is the string assignment identifier, matched together with the order and
            // detail ids, and the result is a single row rather than a list.
            return _soAssignDao.GetShippingOrderAssignByAssignId(shippingOrderId, shippingOrderDetailId, assignId, elo);
        }

        /// <summary>
        /// 根据Reel卷号获取出货订单分配
        /// </summary>
        /// <param name="reelId"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByReelId(string reelId)
        {
            // Finds the assignment rows that reference the given reel id.
            return _soAssignDao.GetShipAssignByReelId(reelId);
        }

        /// <summary>
        /// 根据Reel卷TargetLpn获取出货订单分配
        /// </summary>
        /// <param name="lpn"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderAssign> GetShipAssignByTargetLpn(string lpn, EagerLoadOptions elo)
        {
            // Same search as by reel id, but matched on the target LPN, with caller-chosen eager
            // loading.
            return _soAssignDao.GetShipAssignByTargetLpn(lpn, elo);
        }

        #endregion

        #region
        /// <summary>
        /// 根据实体集合获取出货单实体
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public virtual EntityList<T> GetSoByEntityListType<T>(EntityList datas, string typeName) where T : ShippingOrderBase
        {
            // The incoming list must really be of the concrete type named by typeName, because the
            // as cast in the matching branch gives null for any other type.
            EntityList<T> soList = new EntityList<T>();
            switch (typeName)
            {
                case "SaleOutSO":
                    soList.AddRange(datas as EntityList<SaleOutSO>);
                    break;
                case "SupplierReturnSO":
                    soList.AddRange(datas as EntityList<SupplierReturnSO>);
                    break;
                case "WorkFeedSO":
                    soList.AddRange(datas as EntityList<WorkFeedSO>);
                    break;
                case "OutWorkFeedSO":
                    soList.AddRange(datas as EntityList<OutWorkFeedSO>);
                    break;
                case "OtherOutSO":
                    soList.AddRange(datas as EntityList<OtherOutSO>);
                    break;
                case "AllocateSO":
                    soList.AddRange(datas as EntityList<AllocateSO>);
                    break;
                // Any unrecognised name, including "ShippingOrder" itself, falls back to treating
                // the list as plain ShippingOrder entities.
                default:
                    soList.AddRange(datas as EntityList<ShippingOrder>);
                    break;
            }
            return soList;
        }
        /// <summary>
        /// 根据实体集合获取出货单Id
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public virtual List<double> GetSoIdByEntityType(EntityList datas, string typeName)
        {
            // Mirrors the switch above but projects only Id; order follows the input list and
            // duplicate ids are not removed.
            List<double> soidList;
            switch (typeName)
            {
                case "SaleOutSO":
                    {
                        EntityList<SaleOutSO> tmpDatas = datas as EntityList<SaleOutSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                case "SupplierReturnSO":
                    {
                        EntityList<SupplierReturnSO> tmpDatas = datas as EntityList<SupplierReturnSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                case "WorkFeedSO":
                    {
                        EntityList<WorkFeedSO> tmpDatas = datas as EntityList<WorkFeedSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                case "OutWorkFeedSO":
                    {
                        EntityList<OutWorkFeedSO> tmpDatas = datas as EntityList<OutWorkFeedSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                case "OtherOutSO":
                    {
                        EntityList<OtherOutSO> tmpDatas = datas as EntityList<OtherOutSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                case "AllocateSO":
                    {
                        EntityList<AllocateSO> tmpDatas = datas as EntityList<AllocateSO>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
                default:
                    {
                        // Default branch: an unknown typeName is treated as a list of
                        // ShippingOrder.
                        EntityList<ShippingOrder> tmpDatas = datas as EntityList<ShippingOrder>;
                        soidList = tmpDatas.Select(p => p.Id).ToList();
                        break;
                    }
            }
            return soidList;
        }

        /// <summary>
        /// 根据出货单实体类型判断是否需要出货调度
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="processResult"></param>
        /// <param name="errMsg"></param>
        public virtual void ProcessShippingOrderSchedule(List<ShippingOrder> soList, int processResult, string errMsg, List<double> dtlIds = null, List<string> shipmentSns = null)
        {
            // Explicit dtlIds limit the event to those detail lines; if none are given, every
            // detail of every order in soList is included, de-duplicated.
            var soDtlIds = new List<double>();
            if (dtlIds != null && dtlIds.Any()) soDtlIds.AddRange(dtlIds);
            else soDtlIds.AddRange(soList.SelectMany(p => p.ShippingOrderDetailList).Select(p => p.Id).Distinct().ToList());
            ProcessSOToWorkFeedEvent soToWorkFeedData = new ProcessSOToWorkFeedEvent();
            // Only orders with a requirement number produce an event entry; others are skipped but
            // the container event is still published, possibly with an empty list.
            soList.Where(p => !string.IsNullOrEmpty(p.RequireNo)).ForEach(p =>
            {
                ProcessSOEvent soEvent = new ProcessSOEvent
                {
                    OrderType = (int)p.OrderType,
                    Result = processResult,
                    RequireNo = p.RequireNo,
                    Remark = string.IsNullOrEmpty(errMsg) ? p.CancelReason : errMsg,
                    ShippingDate = DateTime.Now,
                    DetailList = new List<ProcessSODTLEvent>()
                };
                var dtls = p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id));
                // Serial numbers are fetched once per order for all of its selected details and
                // then split per detail below, rather than queried per line.
                EntityList<ShippingOrderSn> shippingOrderSnList = GetShippingOrderSnByDetail(dtls.Select(q => q.Id).Distinct().ToList());
                dtls.ForEach(s =>
                {
                    ProcessSODTLEvent soDtlEvent = new ProcessSODTLEvent
                    {
                        LineNo = s.LineNo,
                        ItemId = s.ItemId,
                        ShippingQty = s.ShippingQty,
                        ShippingDTLDate = DateTime.Now
                    };
                    // With shipmentSns supplied, only the serials both linked to this detail and
                    // in that list are sent; e.g. detail 7 with SNs A, B, C and shipmentSns [B, X]
                    // yields [B].
                    if (shipmentSns != null && shipmentSns.Any()) soDtlEvent.SnList = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == s.Id && shipmentSns.Contains(t.SN)).Select(t => t.SN).Distinct().ToList();
                    else soDtlEvent.SnList = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == s.Id).Select(t => t.SN).Distinct().ToList();
                    soEvent.DetailList.Add(soDtlEvent);
                });
                soToWorkFeedData.ProcessSOEventList.Add(soEvent);
            });
            // A single publish carries every order's event, so subscribers get the whole batch at
            // once.
            EventBus.Publish(soToWorkFeedData);
        }
        /// <summary>
        /// 从配置中获取部门
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartment(PagingInfo pagingInfo, string keyword)
        {
            // The department enterprise type comes from the DepartmentConfig stored against
            // ShippingOrder; with no config or no type set, an empty list is returned rather than
            // null.
            DepartmentConfigValue deptConfigValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(ShippingOrder));
            if (deptConfigValue != null && deptConfigValue.EnterpriseType.HasValue)
            {
                return Service.Resolve<EnterpriseController>().GetEnterprises(deptConfigValue.EnterpriseType.Value, pagingInfo, keyword);
            }
            return new EntityList<Enterprise>();
        }
        /// <summary>
        /// 从配置中获取部门
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<Enterprise> GetDepartment2(PagingInfo pagingInfo, string keyword, List<string> catalogDtlCodes)
        {
            DepartmentConfigValue deptConfigValue = ConfigService.GetConfig(new DepartmentConfig(), typeof(ShippingOrder));
            if (deptConfigValue != null && deptConfigValue.EnterpriseType.HasValue)
            {
                // Same lookup as GetDepartment, but the enterprise query is further restricted by
                // catalogDtlCodes.
                return Service.Resolve<EnterpriseController>().GetEnterprises2(deptConfigValue.EnterpriseType.Value, pagingInfo, keyword, catalogDtlCodes);
            }
            return new EntityList<Enterprise>();
        }

        public virtual bool IsValidateState(ShippingOrder shippingOrder)
        {
            bool isValidate = false;
            // True only for the VendorRequire and ClientRequire order types; every other type
            // returns false.
            if (shippingOrder.OrderType == OrderType.VendorRequire || shippingOrder.OrderType == OrderType.ClientRequire) isValidate = true;
            return isValidate;
        }

        /// <summary>
        /// 根据出货订单明细Id集合，删除订单及订单分配单信息
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void DeleteSoDetailData(List<double> soDtlIds)
        {
            // All steps share one transaction; Complete is the last call, so an exception earlier
            // leaves the scope uncompleted.
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                EntityList<ShippingOrderDetail> dtls = GetShippingOrderDetailList(soDtlIds);
                // Purchase-order quantities are adjusted from the loaded details before those
                // details are marked deleted, so the update still sees their data; the call goes
                // through the resolved service rather than this instance.
                Service.Resolve<ShippingOrderService>().UpdatePurchaseOrderDetailQty(dtls, false);
                dtls.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(dtls);
                // Assignment rows for the deleted details are removed with a direct delete
                // statement, run over the id list in slices with 1000 as the slice size so each IN
                // list stays bounded.
                soDtlIds.SplitDataExecute(tmpIds => DB.Delete<ShippingOrderAssign>().Where(p => tmpIds.Contains(p.ShippingOrderDetailId)).Execute(), 1000);
                ts.Complete();
            }
        }

        /// <summary>
        /// 修改单据信息(供打印出货调度模板使用)
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="transId"></param>
        /// <param name="warehouseId"></param>
        public virtual void EditSoBillData(double billId, double? transId = null, double? warehouseId = null)
        {
            // Loaded with view properties so the assignment and detail lists checked below are
            // available.
            var shippingOrder = RF.GetById<ShippingOrder>(billId, new EagerLoadOptions().LoadWithViewProperty());
            if (shippingOrder == null)
            {
                throw new ValidationException("单据ID:[{0}]不存在".L10nFormat(billId));
            }
            // Only orders still in Created or Audited state may be edited; later states are
            // rejected with the order number and state label.
            if (shippingOrder.OrderState != ShippingOrderState.Created && shippingOrder.OrderState != ShippingOrderState.Audited)
            {
                throw new ValidationException("单据号:[{0}]状态:[{1}]不是创建或审核".L10nFormat(shippingOrder.No, shippingOrder.OrderState.ToLabel()));
            }
            if (shippingOrder.ShippingOrderAssignList.Any())
            {
                throw new ValidationException("单据号:[{0}]存在订单分配明细数据".L10nFormat(shippingOrder.No));
            }
            if (shippingOrder.ShippingOrderAssignList.Any())
            {
                throw new ValidationException("单据号:[{0}]存在订单分配明细数据".L10nFormat(shippingOrder.No));
            }
            // Details that already name a storage area or location block the edit, because
            // changing the warehouse would no longer match them.
            if (shippingOrder.ShippingOrderDetailList.Any(p => p.AppointStorageAreaId.HasValue || p.AppointStorageLocationId.HasValue))
            {
                throw new ValidationException("单据号:[{0}]下的明细存在指定库区、指定库位数据".L10nFormat(shippingOrder.No));
            }
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                // The update statement is keyed on billId and sets only the values supplied; the
                // entity loaded above is not saved.
                var updator = DB.Update<ShippingOrder>();
                if (transId.HasValue)
                {
                    updator.Set(p => p.TransactionId, transId.Value);
                }
                if (warehouseId.HasValue)
                {
                    updator.Set(p => p.ShippingWareHouseId, warehouseId.Value);
                }
                updator.Where(p => p.Id == billId).Execute();
                ts.Complete();
            }

        }

        /// <summary>
        /// 自动分配单据
        /// </summary>
        /// <param name="shippingOrderList"></param>
        public virtual void AutoAssignShippingOrder(EntityList<ShippingOrder> shippingOrderList)
        {
            // Example: orders A and C in warehouse 1 and B in warehouse 2, with only warehouse 1
            // flagged IsAssign, pass A and C to assignment and leave B untouched.
            var warehouseIdList = shippingOrderList.Select(p => p.ShippingWareHouseId).Distinct().ToList();
            var wareHouseExts = Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseIdList);
            var relWarehouseIdList = wareHouseExts.Where(p => p.IsAssign).Select(p => p.WarehouseId).ToList();
            var assignShippingOrderList = new EntityList<ShippingOrder>();
            shippingOrderList.Where(p => relWarehouseIdList.Contains(p.ShippingWareHouseId)).ForEach(q => assignShippingOrderList.Add(q));
            // The assignment controller is called only when at least one order qualifies.
            if (assignShippingOrderList.Count > 0)
            {
                Service.Resolve<ShippingOrderController>().AssignShippingOrder(assignShippingOrderList);
            }
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        public virtual void AuditShippingOrder(List<double> shippingOrderIdList)
        {
            // Fewer loaded orders than requested ids means at least one id is missing, and the
            // whole batch is rejected before anything changes.
            var shippingOrderList = Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList);
            if (shippingOrderList.Count < shippingOrderIdList.Count)
            {
                throw new ValidationException("您想审核的单据不存在于系统！".L10N());
            }

            // Every order must still be Created; any other state aborts the batch and lists the
            // offending order numbers.
            var orderNoList = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Created).Select(p => p.No).ToList();
            if (orderNoList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}已经被审核！".L10nFormat(String.Join(",", orderNoList)));
            }
            var failOrderNoList = shippingOrderList.Where(p => p.ShippingOrderDetailList.Count == 0).Select(p => p.No).ToList();
            if (failOrderNoList.Count > 0)
            {
                throw new ValidationException("单据号为:{0}没有明细，不能审核！".L10nFormat(String.Join(",", failOrderNoList)));
            }

            using (var ts = DbAccesserFactory.TransactionScope())
            {
                var transactionService = Service.Resolve<TransactionController>();
                bool isOqc = false;
                var transactions = shippingOrderList.Select(p => p.OrderType.ToString()).Distinct().ToList();
                // Transaction functions are fetched once, keyed by code, for the distinct order
                // types; each order type's string form must match a function code for its OQC flag
                // to be found.
                var funDict = transactionService.GetFunctions(transactions).ToDictionary(p => p.Code, p => p);
                shippingOrderList.ForEach(p =>
                {
                    Function fun = null;
                    funDict.TryGetValue(p.OrderType.ToString(), out fun);
                    // isOqc is recomputed per order, so an order type with no matching function is
                    // treated as needing no outbound inspection.
                    isOqc = fun != null && fun.IsOqc;
                    p.OrderState = ShippingOrderState.Audited;
                    p.ShippingOrderDetailList.ForEach(q =>
                    {
                        q.OrderState = ShippingOrderState.Audited;
                        // Details of OQC-flagged orders start their quality inspection in Created
                        // state along with being audited.
                        if (isOqc) q.QuaInspectionState = QuaInspectionState.Created;
                    });
                });
                RepositoryFactory.Save(shippingOrderList);

                // Release runs inside the same transaction as the audit save, so a failure there
                // rolls back the state changes as well.
                AtuoReleaseShippingOrder(shippingOrderList);
                ts.Complete();
            }
            // Auto-assignment runs after the scope is disposed, so it is not part of the audit
            // transaction and its failure does not undo the audit.
            AutoAssignShippingOrder(shippingOrderList);
        }
        #endregion
    }
}
