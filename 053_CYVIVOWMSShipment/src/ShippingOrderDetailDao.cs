/*
 * Reads and updates shipping-order detail rows for warehouse shipment. Most methods build a query
 * over ShippingOrderDetail, sometimes join the ShippingOrder header, Item, warehouse or partner
 * tables, and filter by order state, quantities or keyword. They return an EntityList loaded with
 * the given eager-load options, some from DB.ReadOnly() and others from the default Query(). Two
 * methods write: UpdateDetailState bulk-sets a state. UpdateSoDtlRecive marks a line and a serial
 * as received, then rolls the header's receive state up using the enterprise ids from
 * GetDepartMents.
 */
#region

using CYVIVO.Core.Common.Dao;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LES.StockOrders;
using CYVIVO.LES.StockOrders.Configs;
using CYVIVO.Resources.Enterprises;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Services;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.Configs;
using ReceiveState = CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.ReceiveState;

#endregion

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出货单行data access类
    /// </summary>
    public class ShippingOrderDetailDao : BaseDao<ShippingOrderDetail>
    {
        /// <summary>
        /// 根据序列查询是否是待检状态
        /// </summary>
        /// <param name="dtlIds"></param>
        /// <returns></returns>
        public virtual bool CheckSoDetailInspection(List<double> dtlIds)
        {
            // Returns true when at least one of the given rows is in the Inspectiong state, since
            // it negates a zero count; an empty id list therefore yields false.
            return !DB.ReadOnly().Query<ShippingOrderDetail>().Where(p => dtlIds.Contains(p.Id) && p.QuaInspectionState == QuaInspectionState.Inspectiong).Count().Equals(0);
        }

        /// <summary>
        /// 查询指定出货单号，行号出货单行
        /// </summary>
        /// <param name="shippingOrderId">出货单id</param>
        /// <param name="lineNo">行号</param>
        /// <param name="elo">出货单行Eager Load Option</param>
        /// <returns>出货单行</returns>
        public virtual ShippingOrderDetail GetShippingOrderDetail(double shippingOrderId, string lineNo, EagerLoadOptions elo)
        {
            return Query().Where(p => p.ShippingOrderId == shippingOrderId && p.LineNo == lineNo).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据发运单及分配Id获取出货单行（分配Id即分配记录的Id）
        /// </summary>
        public virtual ShippingOrderDetail GetShippingOrderDetailByAssignId(double shippingOrderId, string assignId, EagerLoadOptions elo = null)
        {
            double id;
            // An assign id that is not numeric text cannot match any record, so the method returns
            // null instead of throwing.
            if (!double.TryParse(assignId, out id)) return null;
            // The assign record must belong to the given shipping order, so an assign id from
            // another order also yields null.
            var assign = Query<ShippingOrderAssign>().Where(p => p.Id == id && p.ShippingOrderId == shippingOrderId).FirstOrDefault();
            if (assign == null) return null;
            return Query().Where(p => p.Id == assign.ShippingOrderDetailId).FirstOrDefault(elo);
        }

        /// <summary>
        /// 组波次：取发运单下未取消的出货单行
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> WaveGetShippingOrderDetails(List<double> parentIds)
        {
            // Cancelled lines are left out, and view properties are loaded so wave building can
            // read them without extra queries.
            return parentIds.SplitContains<ShippingOrderDetail, double>(ids => Query().Where(p => ids.Contains(p.ShippingOrderId) && p.OrderState != ShippingOrderState.Cancel)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 根据出货单号获取所有的出货单行
        /// </summary>
        /// <param name="SoNos">出货单号的集合</param>
        /// <param name="elo">出货单行Eager Load Option</param>
        /// <returns>出货单行集合</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetail(List<string> SoNos, EagerLoadOptions elo = null)
        {
            // Matches on the header's number through the ShippingOrder navigation rather than on
            // the foreign key; elo may be null.
            return Query().Where(p => SoNos.Contains(p.ShippingOrder.No)).ToList(elo: elo);
        }

        /// <summary>
        ///     查询指定出货单号的全部出货单行
        /// </summary>
        /// <param name="shippingOrderId">出货单id</param>
        /// <param name="elo">出货单行Eager Load Option</param>
        /// <returns>出货单行</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(double shippingOrderId, EagerLoadOptions elo)
        {
            // Runs on the read-only database accessor, so the returned rows come from that source
            // rather than the default Query().
            return DB.ReadOnly().Query<ShippingOrderDetail>()
                .Where(p => p.ShippingOrderId == shippingOrderId).ToList(elo: elo);
        }

        /// <summary>
        /// Same lookup as the id overload, but keyed by the header number through the navigation
        /// property, also on the read-only accessor.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(string shippingOrderNo,EagerLoadOptions elo)
        {
            var tempQuery = DB.ReadOnly().Query<ShippingOrderDetail>().Where(p => p.ShippingOrder.No==shippingOrderNo);
            return tempQuery.ToList(elo: elo);
        }

        /// <summary>
        ///     查询指定出货单号的全部出货单行
        /// </summary>
        /// <param name="shippingOrderId">出货单id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="orderInfos">排序规则</param>
        /// <returns>出货单行</returns>
        public virtual EntityList<SaleOutSODetail> GetShippingOrderDetailList(double shippingOrderId, PagingInfo pagInfo, IList<OrderInfo> orderInfos = null)
        {
            // View properties are loaded so the paged rows carry their display fields.
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            // Queries the SaleOutSODetail type rather than ShippingOrderDetail; the explicit null
            // test keeps lines that have no product type alongside every type other than Sale.
            var tempQuery = DB.Query<SaleOutSODetail>()
                .Where(p => p.ShippingOrderId == shippingOrderId && (p.ProductType != ProductType.Sale || p.ProductType == null));
            // orderInfos may be null, and paging is applied after ordering, so page contents
            // depend on the sort given.
            return tempQuery.OrderBy(orderInfos).ToList(pagInfo, elo);
        }

        /// <summary>
        /// 根据出货单行ID列表获取对应出货单行列表，带分页
        /// </summary>
        /// <param name="dtlIdList">出货单行ID</param>
        /// <param name="elo">elo</param>
        ///  <returns>与id对应的出货单行对象列表(请注意：顺序可能和给定的id不一样)</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(List<double> dtlIdList,
            EagerLoadOptions elo)
        {
            // Rows come back in database order, not in the order of dtlIdList.
            return dtlIdList.SplitContains(dtlIds => Query().Where(p => dtlIds.Contains(p.Id)).ToList(elo: elo));
        }

        /// <summary>
        /// 根据出货单ID列表获取对应出货单行列表，带分页
        /// </summary>
        /// <param name="shippingOrderIdList">出货单ID列表</param>
        /// <param name="elo">elo</param>
        ///  <returns>与id对应的出货单行对象列表(请注意：顺序可能和给定的id不一样)</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailListBySoIds(List<double> shippingOrderIdList, EagerLoadOptions elo)
        {
            // Unlike the id overload above, the whole id list goes into a single Contains filter.
            return Query().Where(p => shippingOrderIdList.Contains(p.ShippingOrderId)).ToList(elo: elo);
        }

        /// <summary>
        /// 根据SourceKey，SourceOrderNo获取对应出货单行列表
        /// </summary>
        /// <param name="sourceKeyList">SourceKey列表</param>
        /// <param name="sourceNos">SourceOrderNo列表</param>
        /// <param name="elo">刷新选项</param>
        ///  <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailListBySourceKeys(List<string> sourceKeyList, List<string> sourceNos, EagerLoadOptions elo)
        {
            // The source-number test sits inside the join condition, so a line is returned only
            // when its own SourceKey is in sourceKeyList and its header's SourceNo is in
            // sourceNos.
            var query = Query().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id && sourceNos.Contains(b.SourceNo))
                               .Where(p => sourceKeyList.Contains(p.SourceKey));
            return query.ToList(elo: elo);
        }

        /// <summary>
        /// 根据采购单行Id集合返回关联出货单行资料
        /// </summary>
        /// <param name="poDtlIds">采购单行Id集合</param>
        /// <returns>关联出货单行资料</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailsByPoDtlIds(List<double?> poDtlIds)
        {
            // The list holds nullable ids to match the nullable PurchaseOrderDetailId; lines
            // already cancelled or delivered are excluded.
            return Query().Where(p => poDtlIds.Contains(p.PurchaseOrderDetailId) && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery).ToList();
        }

        /// <summary>
        ///     查询未手动分配的出货单行
        /// </summary>
        /// <param name="shippingOrderId">出货单id</param>
        /// <param name="pagNumber">页号</param>
        /// <param name="pagSize">页大小</param>
        /// <returns>出货单行</returns>
        public virtual EntityList<ShippingOrderDetail> GetUnManualSODetail(double shippingOrderId, PagingInfo pagingInfo,string keyword)
        {
            // Excludes three order states by their numeric values 0, 20 and 80, and keeps only
            // lines with quantity still to assign: ExpectQty 10 with AssignQty 10 is dropped,
            // AssignQty 7 is kept.
            var tempQuery = Query().Where(p => p.ShippingOrderId == shippingOrderId && (int)p.OrderState != 00 && (int)p.OrderState != 20 && (int)p.OrderState != 80 && p.ExpectQty - p.AssignQty > 0);
            if(keyword.IsNotEmpty())
                tempQuery.Where(p => p.LineNo.Contains(keyword));
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            return tempQuery.ToList(pagingInfo, elo);
        }

        /// <summary>
        ///     查询出货单行
        /// </summary>
        /// <param name="shippingOrderId">出货单id</param>
        /// <param name="pagNumber">页号</param>
        /// <param name="pagSize">页大小</param>
        /// <param name="keyword">关键字</param>
        /// <returns>出货单行</returns>
        public virtual EntityList<ShippingOrderDetail> GetUnDeliveryShippingOrderDetail(double shippingOrderId, PagingInfo pagingInfo, string keyword)
        {
            // Keeps lines not yet delivered whose line number contains the keyword; the keyword is
            // applied without an emptiness check.
            var tempQuery = Query()
                .Where(p => p.ShippingOrderId == shippingOrderId && p.OrderState != ShippingOrderState.Delivery && p.LineNo.Contains(keyword));
            var elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            return tempQuery.ToList(pagingInfo, elo);
        }

        /// <summary>
        ///     获取手动分配单身
        /// </summary>
        /// <param name="shippingOrderId">出货单Id</param>
        /// <returns>手动分配单身集合</returns>
        public virtual EntityList<ShippingOrderDetail> GetManualOrderDetail(double shippingOrderId)
        {
            // Loads the header and item with each line so callers can show both without further
            // queries.
            var eo = new EagerLoadOptions();
            eo.LoadWith(ShippingOrderDetail.ShippingOrderProperty);
            eo.LoadWith(ShippingOrderDetail.ItemProperty);
            eo.LoadWithViewProperty();
            // The inner join to the header requires the order to be released, and only Audited or
            // PartPicking lines qualify for manual assignment.
            var query = Query().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                .Where((c, d) => c.ShippingOrderId == shippingOrderId && d.IsRelease && (c.OrderState == ShippingOrderState.Audited || c.OrderState == ShippingOrderState.PartPicking));
            return query.ToList(elo: eo);
        }
        /// <summary>
        ///     获取手动分配单身
        /// </summary>
        /// <param name="shippingOrderId">出货单Id</param>
        /// <returns>手动分配单身集合</returns>
        public virtual EntityList<ShippingOrderDetail> GetManualOrderDetail(double warehouseId,string shippingOrderNo)
        {
            // Also loads the item's unit, on top of the header and item, for the picking screen.
            var eo = new EagerLoadOptions();
            eo.LoadWith(ShippingOrderDetail.ShippingOrderProperty);
            eo.LoadWith(ShippingOrderDetail.ItemProperty);
            eo.LoadWith(Item.UnitProperty);
            eo.LoadWithViewProperty();
            // A line qualifies when its header is released in the given warehouse with the given
            // number, it still has unpicked quantity (ExpectQty above PickingQty), its product
            // type is not Sale, and its state is one of the listed ones. InvePicking lines count
            // only when the warehouse extension's IsSameOnhand flag is off.
            var query = Query().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id).LeftJoin<ShippingOrder, WareHouseExt>((x, y) => x.ShippingWareHouseId == y.WarehouseId).Where((c, d, y) => d.ShippingWareHouseId == warehouseId && d.No==shippingOrderNo  && d.IsRelease && c.ExpectQty > c.PickingQty && (c.OrderState == ShippingOrderState.Audited || c.OrderState == ShippingOrderState.PartPicking || c.OrderState == ShippingOrderState.Already || c.OrderState == ShippingOrderState.OutStock || (c.OrderState==ShippingOrderState.InvePicking && !y.IsSameOnhand)) && (c.ProductType != ProductType.Sale || c.ProductType == null));
            var result= query.ToList(elo: eo);
            // Sorts in memory by numeric line number, so "10" follows "9"; each LineNo must be
            // integer text or int.Parse throws.
            result = result.OrderBy(p => int.Parse(p.LineNo)).AsEntityList();
            return result;
        }

        /// <summary>
        ///     获取序列号关联单身
        /// </summary>
        /// <param name="soNo">出货单No</param>
        /// <returns>手动分配单身集合</returns>
        public virtual EntityList<ShippingOrderDetail> GetSerialOrderDetail(string soNo, EagerLoadOptions elo)
        {
            // The joins and filter are applied to the queryer in place, in sequence, before
            // ToList.
            var query = Query();
            query.Join<ShippingOrder>((p, h) => p.ShippingOrderId == h.Id);
            // The stock-data join restricts results to items flagged as serial-numbered whose
            // SerialModel is 0.
            query.Join<ItemStockData>((p, d) => d.ItemId == p.ItemId && d.IsSerialNumber == true && d.SerialModel == 0);
            query.Where<ShippingOrder>((p, h) => h.No == soNo);
            return query.ToList(elo: elo);
        }

        /// <summary>
        /// 根据出货单id获取未全部分配出货单身
        /// </summary>
        /// <param name="soId">出货单id</param>
        /// <returns>出货单身集合</returns>
        public virtual EntityList<ShippingOrderDetail> GetSoDetails(double soId, List<double> soDtlIds, string keyword, PagingInfo pagingInfo)
        {
            var query = Query();
            // The header join plus the soId filter scopes lines to a single shipping order.
            query.Join<ShippingOrder>((p, h) => p.ShippingOrderId == h.Id);
            query.Where<ShippingOrder>((p, h) => h.Id == soId);
            // A null or empty id list means no narrowing by line id.
            if (soDtlIds != null && soDtlIds.Any())
            {
                query.Where(p => soDtlIds.Contains(p.Id));
            }
            if (keyword.IsNotEmpty())
            {
                // With a keyword, the inner join to Item keeps only lines whose item code, item
                // name or line number contains it.
                query.Join<Item>((p, i) => i.Id == p.ItemId && (i.Code.Contains(keyword) || i.Name.Contains(keyword) || p.LineNo.Contains(keyword)));
            }
            // Only lines not yet fully assigned (ExpectQty greater than AssignQty) are returned,
            // paged, with view properties.
            return query.Where(p => p.ExpectQty > p.AssignQty).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工单id查询出关联出货单单身
        /// </summary>
        /// <param name="woIds">工单id集合</param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetSoDetailsByWoId(List<double> woIds, EagerLoadOptions elo)
        {
            // Copies the ids into a nullable list so Contains can compare against the nullable
            // WoId.
            var woIdsNull = new List<double?>();
            woIds.ForEach(p => woIdsNull.Add(p));
            // WoId > 0 leaves out lines with no work order or a zero id.
            return Query().Where(p => p.WoId > 0 && woIdsNull.Contains(p.WoId)).ToList(elo: elo);
        }

        /// <summary>
        /// 根据PDA工作队列待检ID和关键字查询出对应的出货单身
        /// </summary>
        /// <param name="warehouseId">工作队列ID</param>
        /// <param name="keyword">关键字</param>
        /// <param name="pickingDate">完成日期</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <returns>结果集</returns>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailByOqcDatas(double warehouseId, string keyword, string pickingDate, int pageNumber, int pageSize)
        {
            // The warehouse test is part of the header join. Item is an inner join, while
            // supplier, customer and enterprise are left joins, so headers without a partner still
            // match.
            IEntityQueryer<ShippingOrderDetail> qa = Query().Join<ShippingOrder>((d, s) => d.ShippingOrderId == s.Id && s.ShippingWareHouseId == warehouseId)
                                                            .Join<Item>((d, h) => d.ItemId == h.Id)
                                                            .LeftJoin<ShippingOrder, Supplier>((s, t) => s.SupplierId == t.Id)
                                                            .LeftJoin<ShippingOrder, Customer>((s, c) => s.CustomerId == c.Id)
                                                            .LeftJoin<ShippingOrder, Enterprise>((s, e) => s.EnterpriseId == e.Id);
            // Keeps lines that are out of stock or completed and are either awaiting inspection or
            // have a Waiver result.
            qa.Where<ShippingOrder>((d, s) => (d.OrderState == ShippingOrderState.OutStock || d.OrderState == ShippingOrderState.Completed) &&
            (d.QuaInspectionState == QuaInspectionState.BeInspection || d.InspectionResult == InspectionResult.Waiver));
            if (!string.IsNullOrEmpty(keyword))
            {
                // The lambda parameters follow the generic order: a is the shipping order, s the
                // supplier, c the customer, e the enterprise and h the item. The keyword may
                // therefore match the order number or any of their codes and names.
                qa.Where<ShippingOrder, Supplier, Customer, Enterprise, Item>((d, a, s, c, e, h) => a.No.Contains(keyword) ||
                                                                                                   s.Code.Contains(keyword) || s.Name.Contains(keyword) ||
                                                                                                   c.Code.Contains(keyword) || c.Name.Contains(keyword) ||
                                                                                                   e.Code.Contains(keyword) || e.Name.Contains(keyword) ||
                                                                                                   h.Code.Contains(keyword) || h.Name.Contains(keyword));
            }

            if (!string.IsNullOrEmpty(pickingDate))
            {
                DateTime date;
                // A date string that cannot be parsed stops the query with a localized validation
                // error instead of being ignored.
                if (!DateTime.TryParse(pickingDate, out date)) throw new ValidationException("日期格式不正确!".L10N());
                // Half-open range from midnight of the given day up to the next midnight, so any
                // time on that day matches.
                qa.Where(p => p.CreateDate >= date.Date && p.CreateDate < date.Date.AddDays(1));
            }
            // Order types come from the transaction functions marked for OQC; when none are
            // configured, no order-type filter is applied.
            List<CYVIVO.Core.Enums.OrderType> funOrderTypes = AppRuntime.Service.Resolve<TransactionController>().GetFunctionsByIsOqc(true);
            if (funOrderTypes.Count > 0)
            {
                qa.Where<ShippingOrder>((d, a) => funOrderTypes.Contains(a.OrderType));
            }
            // Rows are de-duplicated after the joins, newest first, then paged with the given page
            // number and size.
            return qa.Distinct().OrderByDescending(p => p.CreateDate).ToList(new PagingInfo { PageNumber = pageNumber, PageSize = pageSize }, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据出货单行Id集合更新状态
        /// </summary>
        /// <param name="dtlIds">出货单行Id集合</param>
        /// <param name="state">状态</param>
        /// <returns>成功数</returns>
        public virtual int UpdateDetailState(List<double> dtlIds, ShippingOrderState state)
        {
            // Bulk update straight in the database without loading entities; returns the number of
            // rows changed.
            return DB.Update<ShippingOrderDetail>().Set(p => p.OrderState, state).Where(p => dtlIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 更新出货单行接收状态
        /// </summary>
        public virtual void UpdateSoDtlRecive(string soNo, string lineNo, string labelNo)
        {
            // An unknown order number makes the call do nothing, with no error.
            ShippingOrder so = DB.Query<ShippingOrder>().Where(f => f.No == soNo).FirstOrDefault();

            if (so == null)
                return;

            // Both receive flags are set inside one "WMS" transaction scope that is completed only
            // after both updates have run.
            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderDetail>().Set(p => p.IsRecive, true).Where(p => p.ShippingOrderId == so.Id && p.LineNo == lineNo).Execute();
                DB.Update<ShippingOrderSn>().Set(p => p.IsReceive, true).Where(p => p.ShippingOrderId == so.Id && p.SN == labelNo).Execute();
                tx.Complete();
            }
            // The header roll-up runs after the transaction, and only for work-order material
            // orders whose enterprise is one of the configured workshops.
            var depertMentIds = GetDepartMents();
            var shippingOrderSns = DB.Query<ShippingOrderSn>().Where(p => p.ShippingOrderId == so.Id).ToList();


            if (shippingOrderSns != null && so.EnterpriseId.HasValue && depertMentIds.Contains(so.EnterpriseId.Value) && so.OrderType == CYVIVO.Core.Enums.OrderType.WorkOrderMaterial)
            {

                // All is true on an empty serial list, so an order with no serial rows is marked
                // Received.
                if (shippingOrderSns.All(p => p.IsReceive))
                { 
                    DB.Update<ShippingOrder>().Set(p => p.State, ReceiveState.Received).Where(p => p.Id == so.Id).Execute();
                }
                else
                {
                    // Any serial not yet received leaves the header as PartReceive.
                    DB.Update<ShippingOrder>().Set(p => p.State, ReceiveState.PartReceive).Where(p => p.Id == so.Id).Execute();
                }
            }
        }

        /// <summary>
        /// 获取车间ids
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetDepartMents()
        {
            // Starts empty, so a missing config or name yields no enterprises and an empty id
            // list.
            List<string> departList = new List<string>();
            // The workshop setting is read from the config stored for StockOrder.
            WoDepartmentConfigValue config = ConfigService.GetConfig(new WoDepartmentConfig(), typeof(StockOrder));

            if (config != null && config.Name != null)
            {
                // Names are split on commas with no trimming, so a space after a comma becomes
                // part of the next name.
                var strArray = config.Name.Split(',');

                departList = strArray.ToList();
            }

            // Enterprises are matched by exact name, and only their ids are returned.
            return DB.Query<Enterprise>().Where(p => departList.Contains(p.Name)).ToList().Select(p => p.Id).ToList();
        }
    }
}
