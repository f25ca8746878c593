/*
 * Adds purchase-order lookups and state transitions to PurchaseOrderController, working through
 * the controller's query, repository and configuration services. The delete, audit, cancel-audit
 * and close operations each load orders by id and check that every one is in the required state.
 * The audit, cancel-audit and close operations then go through the shared UpdatePurchaseOrderState
 * pair, which rejects the batch if any order is in the wrong state and otherwise applies a state
 * change and saves the whole list. The remaining methods are read-only queries over orders, order
 * lines and the warehouses named in the ASN warehouse configuration, mostly loaded with view
 * properties and optional paging and keyword filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders.Models;
using CYVIVO.PO.PurchaseOrders.configs;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.WMS;
using System.Linq.Expressions;
using CYVIVO.Packages;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Configs;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// The controller class for domain object PurchaseOrder ,you can write you custom methods in this class.
    /// </summary>
    public partial class PurchaseOrderController : DomainController
    {
        /// <summary>
        /// 根据id集合获取对应的订单
        /// </summary>
        /// <param name="purIdList"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrders(List<double> purIdList)
        {
            // Ids that match no order are simply absent from the result, so callers that go on to
            // change state act only on the orders that were found.
            var queryer = this.Query<PurchaseOrder>();
            queryer = queryer.Where(p => purIdList.Contains(p.Id));
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据采购订单明细id集合获取明细所属的订单
        /// </summary>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrderByDetailId(List<double> poDtlIdList, EagerLoadOptions eagerLoadOptions = null)
        {
            // Duplicate detail ids are removed first, then the owning order ids are de-duplicated;
            // for example, details 10 and 11 on order 5 plus detail 12 on order 6 yield poIds [5,
            // 6], so each order loads once.
            var poIds = poDtlIdList.Distinct().SplitContains(ids => this.Query<PurchaseOrderDetail>().Where(p => ids.Contains(p.Id)).ToList())
                .Select(p => p.PurchaseOrderId).Distinct().ToList();
            // Uses the caller's eager-load options when given, otherwise falls back to loading
            // view properties.
            return poIds.SplitContains(ids => this.Query<PurchaseOrder>().Where(p => ids.Contains(p.Id))
                .ToList(null, eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty()));
        }


        /// <summary>
        /// 删除采购订单
        /// </summary>
        /// <param name="purIdList"></param>
        public virtual void DeletePurchaseOrder(List<double> purIdList)
        {
            // The state check, the delete marking and the save share one transaction; Complete is
            // reached only if nothing throws, so a single non-Saved order aborts the whole batch.
            using (var scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                var purchaseOrderList = GetPurchaseOrders(purIdList);
                // Every order in the batch must still be Saved; audited or later orders cannot be
                // deleted.
                if (purchaseOrderList.Any(p => p.State != State.Saved))
                {
                    throw new ValidationException("采购订单不是保存状态不能进行删除!".L10N());
                }
                //删除
                purchaseOrderList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                // Deletion happens through the repository save of entities flagged Deleted, not
                // through a direct delete statement.
                RepositoryFactory.Save(purchaseOrderList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 获取采购订单编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetPurchaseOrderNo()
        {
            // The numbering rule comes from configuration scoped to PurchaseOrder; a missing
            // config or a config without a rule stops generation with a validation error.
            var cfg = ConfigService.GetConfig<PurchaseOrderNoConfigValue>(new PurchaseOrderNoConfig(), typeof(PurchaseOrder));
            if (cfg == null || cfg.PurchaseOrderNoRule == null)
            {
                throw new ValidationException("未找到采购订单编码生成规则,请检查规则配置".L10N());
            }
            // Asks the number-rule controller for a segment of exactly one number from the
            // configured rule; FirstOrDefault returns null if the segment comes back empty.
            var tmp = this.Resolve<NumberRuleController>().GenerateSegment(cfg.PurchaseOrderNoRule.Id, 1, null);
            return tmp.FirstOrDefault();
        }

        /// <summary>
        /// 审核采购订单
        /// </summary>
        /// <param name="purIdList"></param>
        public virtual void AuditPurchaseOrder(List<double> purIdList)
        {
            //获取订单
            var purchaseOrderList = GetPurchaseOrders(purIdList);
            // Auditor and audit date are stamped before validation, but they are persisted only by
            // the save inside UpdatePurchaseOrderState, so a later throw leaves nothing saved
            // here.
            for (var i = 0; i < purchaseOrderList.Count; i++)
            {
                // Records the current identity as the auditor.
                purchaseOrderList[i].AuditorId = AppRuntime.IdentityId; //审核人
                // Records the local server time as the audit date.
                purchaseOrderList[i].AuditDate = DateTime.Now; //审核日期
            }
            //判断订单是否已经存在明细
            if (purchaseOrderList.Any(f => f.PurchaseOrderDetailList.Count == 0)) throw new ValidationException("采购订单没有明细".L10N());

            //status判定
            UpdatePurchaseOrderState(purchaseOrderList, p => p.State != State.Saved, p => p.State = State.Audited);
        }

        /// <summary>
        /// 采购订单关闭
        /// </summary>
        /// <param name="purIdList"></param>
        public virtual void CancelPurchaseOrder(List<double> purIdList)
        {
            // Checks state with a count query before any entities are loaded;
            // UpdatePurchaseOrderState then reloads the orders and repeats the same Audited check
            // on them.
            if (this.Query<PurchaseOrder>().Where(p => purIdList.Contains(p.Id) && p.State != State.Audited)
                .Count() > 0)
            {
                // Raised when any requested order is not Audited, so only audited orders can be
                // closed.
                throw new ValidationException("单据状态不是审核，不能进行关闭操作".L10N());
            }
            // Delegates to the id-based overload, which loads the orders, rechecks them and sets
            // them to Close.
            UpdatePurchaseOrderState(purIdList, p => p.State != State.Audited, p => p.State = State.Close);
        }

        /// <summary>
        /// 取消审核采购订单
        /// </summary>
        /// <param name="purIdList"></param>
        public virtual void CancelAuditPurchaseOrder(List<double> purIdList)
        {
            //获取订单
            var purchaseOrderList = GetPurchaseOrders(purIdList);

            //判定状态
            if (purchaseOrderList.Any(f => f.State != State.Audited)) throw new ValidationException("采购订单不是审核状态".L10N());
            // Collects every line that has been received or already placed on a document; for
            // example, a line with ReceiveQty 0 and DeliveredQty 3 is collected and blocks the
            // cancel.
            var tmp = purchaseOrderList.SelectMany(f => f.PurchaseOrderDetailList.Where(a => a.ReceiveQty != 0 || a.DeliveredQty != 0));
            // Reverting the audit is allowed only while no line has any received or delivered
            // quantity.
            if (tmp.Any()) throw new ValidationException("要求所有明细的已收数量=0，已建单未收数=0".L10N());
            // The state check here repeats the Audited check above; the update returns orders to
            // Saved and saves them.
            UpdatePurchaseOrderState(purchaseOrderList, p => p.State != State.Audited, p => p.State = State.Saved);
        }

        /// <summary>
        /// Id-based entry point that loads the orders with view properties and hands them to the
        /// list-based overload.
        /// </summary>
        private void UpdatePurchaseOrderState(List<double> purIdList, Func<PurchaseOrder, bool> notLegalAction, Action<PurchaseOrder> updateAction)
        {
            var purchaseOrderList = GetPurchaseOrders(purIdList);
            UpdatePurchaseOrderState(purchaseOrderList, notLegalAction, updateAction);
        }

        /// <summary>
        /// notLegalAction picks out orders in the wrong state and updateAction applies the new
        /// state; the check covers the whole list before anything changes, so the batch is all or
        /// nothing.
        /// </summary>
        private void UpdatePurchaseOrderState(EntityList<PurchaseOrder> purchaseOrderList, Func<PurchaseOrder, bool> notLegalAction, Action<PurchaseOrder> updateAction)
        {
            // Materialises the offending orders so their numbers can be reported together.
            var list = purchaseOrderList.Where(notLegalAction).ToList();
            if (list.Count > 0)
            {
                // Lists every offending order number joined by commas, for example "PO1,PO3", in a
                // single validation message.
                throw new ValidationException("订单号为:{0}状态已变更，请检查订单状态。".L10nFormat(string.Join(",", list.Select(p => p.No).ToList())));
            }
            // Applies the state change to every order, then saves the whole list in one repository
            // call.
            purchaseOrderList.ForEach(updateAction);
            RepositoryFactory.Save(purchaseOrderList);
        }

        /// <summary>
        /// Matches order numbers exactly against the given list, with SplitContains passing the
        /// numbers into the Contains query and gathering the rows it returns.
        /// </summary>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrderDatas(List<string> noList)
        {
            return noList.SplitContains(nos =>
            {
                IEntityQueryer<PurchaseOrder> soqueryer = this.Query<PurchaseOrder>();
                soqueryer = soqueryer.Where(p => nos.Contains(p.No));
                return soqueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        public virtual EntityList<PurchaseOrder> GetPurchaseOrderDataLoadDetail(List<string> noList)
        {
            // Builds the eager-load options once, adding the detail list, so every query issued
            // inside SplitContains also loads each order's lines.
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            elo.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            return noList.SplitContains(nos =>
            {
                IEntityQueryer<PurchaseOrder> soqueryer = this.Query<PurchaseOrder>();
                soqueryer = soqueryer.Where(p => nos.Contains(p.No));
                return soqueryer.ToList(null, elo);
            });
        }

        /// <summary>
        /// 获取采购订单售后退
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetSOPurchaseOrders(double supplierId, string keyword, PagingInfo info)
        {
           // Picks the supplier's orders that are not Settled as candidates for after-sales
           // returns.
           var queryer= this.Query<PurchaseOrder>().Where(p => p.SupplierId == supplierId && p.State!= State.Settled);

            // The inner join keeps only orders that have at least one line with a quantity not yet
            // put on a return.
            queryer.Join<PurchaseOrderDetail>((x, y) => x.Id == y.PurchaseOrderId && y.UnCreateReturnQty> 0);
     
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.No.Contains(keyword));
            // Distinct is needed because the join gives one row per qualifying line; an order with
            // three such lines would otherwise appear three times in the page.
            return queryer.Distinct().ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取虚拟仓订单退
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetVirtualWhOutSoPurchaseOrders(double supplierId, string keyword, PagingInfo info)
        {
            // Unlike the after-sales query, this one admits only orders that are partly or fully
            // received.
            var queryer = this.Query<PurchaseOrder>().Where(p => p.SupplierId == supplierId && (p.State== State.PartialReceived || p.State == State.Received));

            // The same join as the after-sales query: only orders with a line whose
            // UnCreateReturnQty is above zero qualify.
            queryer.Join<PurchaseOrderDetail>((x, y) => x.Id == y.PurchaseOrderId && y.UnCreateReturnQty > 0);

            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.No.Contains(keyword));
            // Distinct collapses the one-row-per-line duplicates that the join produces before
            // paging.
            return queryer.Distinct().ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单ID获取售后退明细
        /// </summary>
        /// <param name="purchaseOrderId"></param>
        /// <param name="keyword"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetSOPurchaseOrderDetails(double purchaseOrderId, string keyword, PagingInfo info)
        {
            // Only lines that still have quantity available for a return are listed.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId && p.UnCreateReturnQty>0);
            // The keyword is a substring match on the line number, not on the item.
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.LineNo.Contains(keyword));
            return queryer.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单ID获取行
        /// </summary>
        /// <param name="purchaseOrderId"></param>
        /// <param name="keyword"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetail(double purchaseOrderId, string keyword, PagingInfo info)
        {
            // Eager-loads the line's item so callers can read item data without extra queries.
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId);
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.LineNo.Contains(keyword));
            return queryer.ToList(info, elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 采购订单下行号为 lineNo 的订单行
        /// </summary>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetail(double purchaseOrderId, string lineNo)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            // Filters on exact order id and exact line number, so normally at most one line
            // matches, though the result is still returned as a list.
            return this.Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId && p.LineNo == lineNo).ToList(elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单号及订单行号或物料号获取订单行
        /// </summary>
        /// <param name="purchaseNo">必填 订单号</param>
        /// <param name="PODetialId">选填 订单行id</param>
        /// <param name="itemCode">必填 物料号</param>
        /// <returns>返回订单行对象</returns>
        public virtual PurchaseOrderDetail GetPurchaseOrderDetail(string purchaseNo, double? PODetialId, string itemCode)
        {
            // The query is built in one of two ways depending on whether a line id is supplied.
            IEntityQueryer<PurchaseOrderDetail> dr = this.Query<PurchaseOrderDetail>();
            if (PODetialId.HasValue)
            {
                // With a line id, purchaseNo plays no part: the line must have that id and an item
                // whose code contains itemCode.
                dr = dr.Join<Item>((c, d) => c.ItemId == d.Id).Where<Item>((p, i) => p.Id == PODetialId && i.Code.Contains(itemCode));
            }
            else
            {
                // Without a line id, the order number and the item code are both substring
                // matches, so "PO1" also matches "PO10".
                dr = dr.Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Join<Item>((c, d) => c.ItemId == d.Id).Where<PurchaseOrder, Item>((p, d, i) => d.No.Contains(purchaseNo) && i.Code.Contains(itemCode));
            }
            EagerLoadOptions elo = new EagerLoadOptions();
            // FirstOrDefault returns null when nothing matches and an arbitrary first line when
            // several do.
            return dr.FirstOrDefault(elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 采购订单明细列表查询
        /// <param name="purchaseOrderIds">订单IDlist</param>
        /// <param name="keyword">搜索关键字</param>
        /// <param name="info">分页信息</param>
        /// </summary>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(List<double> purchaseOrderIds, string keyword, PagingInfo info)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            // The order ids go into a single Contains query here, without SplitContains.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().Where(p => purchaseOrderIds.Contains(p.PurchaseOrderId));
            // Narrows the lines by a line-number substring only when a keyword is given.
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.LineNo.Contains(keyword));
            return queryer.ToList(info, elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单号获取明细列表
        /// </summary>
        /// <param name="purchaseNo"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(string purchaseNo)
        {
            // The order number is a substring match, so lines from several orders can be returned.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>()
                .Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Where<PurchaseOrder>((p, d) => d.No.Contains(purchaseNo));
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据明细Id List获取PurchaseOrderDetail列表
        /// </summary>        
        /// <param name="poDtlIdList">采购订单的明细ID列表</param>
        /// <returns>PurchaseOrderDetail列表</returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(List<double> poDtlIdList, EagerLoadOptions elo = null)
        {
            // Null or empty input returns an empty list without querying.
            if (poDtlIdList == null || poDtlIdList.Count == 0)
            {
                return new EntityList<PurchaseOrderDetail>();
            }

            // A caller that passes no eager-load options gets view properties loaded by default.
            if (elo == null)
            {
                elo = new EagerLoadOptions().LoadWithViewProperty();
            }

            // SplitContains passes the detail ids into the Contains query and gathers the rows it
            // returns, all loaded with the same options.
            return poDtlIdList.SplitContains(sons =>
            {
                IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>()
                      .Where(p => sons.Contains(p.Id));
                return queryer.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据订单ID和模糊号获取订单行列表
        /// </summary>
        /// <param name="purchaseOrderId"></param>
        /// <param name="keyword"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailData(double purchaseOrderId, string keyword, PagingInfo info)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            // Both quantities must be positive: a line with NotReceiveQty 5 but UnDeliveredQty 0
            // is excluded.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId && p.NotReceiveQty>0 && p.UnDeliveredQty>0);
            if (!keyword.IsNullOrEmpty()) queryer.Where(p => p.LineNo.Contains(keyword));
            return queryer.ToList(info, elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单ID集合获取订单行列表
        /// </summary>
        /// <param name="poIds"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailData(List<double> poIds)
        {
            // Loads every line of the given orders with view properties and no paging, the ids
            // going through SplitContains.
            return poIds.SplitContains(ids =>
            {
                return EntityQueryerExtension.ToList<PurchaseOrderDetail>(this.Query<PurchaseOrderDetail>().Where(p => ids.Contains(p.PurchaseOrderId)), (PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 采购订单明细查询
        /// FIFO算法
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailListOrderBy(List<double> poDtlIdList)
        {
            // Null or empty input returns an empty list without querying.
            if (poDtlIdList == null || poDtlIdList.Count == 0)
            {
                return new EntityList<PurchaseOrderDetail>();
            }
            return poDtlIdList.SplitContains(sons =>
            {
                IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>();
                // Orders the lines by delivery date so the earliest-due lines come first, which is
                // the order a first-in-first-out allocation consumes them in.
                queryer = queryer.OrderBy(p => p.DeliveryDate);
                return queryer.Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }


        /// <summary>
        /// 从通知送达明细中获取可收数量
        /// 如果仓库管理记录件数，则根据明细获取物料的包装单位名称和包装单位换算率
        /// </summary>
        /// <param name="whId">仓库Id</param>
        /// <param name="poDetailDatas">浮动数据</param>
        /// <returns>可收数量数据集合</returns>
        public virtual List<AllowOutQtyData> GetAllowOutQtyDatas(double whId, List<PoDetailData> poDetailDatas)
        {
            // One AllowOutQtyData is built for each input line, in input order.
            var results = new List<AllowOutQtyData>();
            foreach (var poDetailData in poDetailDatas)
            {
                // The PO line number becomes SourceId, cast to double, so callers match results
                // back to lines by line number.
                var data = new AllowOutQtyData
                {
                    ItemId = poDetailData.ItemId,
                    Qty = poDetailData.Qty,
                    SourceId = (double)poDetailData.LineNo
                };
                results.Add(data);
            }
            // Only when GetIsControlCount returns true is the list passed, with the warehouse id,
            // to ItemExtController; the same list instance is returned either way.
            if (GetIsControlCount()) this.Resolve<ItemExtController>().GetAllowOutQtyDatas(whId, results, true);
            return results;
        }


        /// <summary>根据供应商获取未建退货数量大于0的采购订单明细</summary>
        /// <param name="itemCode">物料编码</param>
        /// <param name="itemName">物料名称</param>
        /// <param name="poNo">采购订单号</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="info"></param>
        /// <returns>采购订单明细</returns>
        public virtual EntityList<PurchaseOrderDetail> GetPoDetailBySupplierId(string itemCode, string itemName, string poNo, double supplierId, PagingInfo info)
        {
            // Lines that still have quantity available for a return are the starting set.
            var queryer = this.Query<PurchaseOrderDetail>().Where(p => p.UnCreateReturnQty>0);
            queryer.Join<Item>((x, y) => x.ItemId == y.Id);
            // The order join restricts lines to the given supplier's orders.
            queryer.Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id && b.SupplierId == supplierId);
            // Each text filter is added only when its argument is non-empty, and each is a
            // substring match.
            if (StringExtension.IsNotEmpty(itemCode))
            {
                queryer.Where<Item>((x, y) => y.Code.Contains(itemCode));
            }
            if (StringExtension.IsNotEmpty(itemName))
            {
                queryer.Where<Item>((x, y) => y.Name.Contains(itemName));
            }
            if (StringExtension.IsNotEmpty(poNo))
            {
                queryer.Where<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id && b.No.Contains(poNo));
            }
            return queryer.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取PO需要回告的转单行
        /// </summary>
        /// <param name="itemCode">物料编码</param>
        /// <param name="itemExtPropName">物料属性名</param>
        /// <param name="supplierId">供应商ID</param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPoDetails(string itemCode, string itemExtPropName, double supplierId, decimal actualQty, PagingInfo info)
        {
            var queryer = this.Query<PurchaseOrderDetail>().
                    Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id && y.SupplierId == supplierId && x.Item.Code == itemCode && x.UnCreateReturnQty > actualQty);
            // When itemExtPropName is null or empty, lines are additionally filtered to an
            // ItemExtPropName equal to that value; otherwise the property name is not filtered on
            // at all.
            if (string.IsNullOrEmpty(itemExtPropName)) return queryer.Where(p=>p.ItemExtPropName==itemExtPropName).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            return queryer.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取所有的采购订单加工关联已分配到的行
        /// </summary>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetails()
        {
            // Admits orders whose FMRPCloseStatus is anything other than NoAssociation, including
            // null, and keeps only lines that carry a SourceKey.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().
                Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id && (y.FMRPCloseStatus != FMRPCloseStatus.NoAssociation || y.FMRPCloseStatus == null)).
                Where(p => !string.IsNullOrEmpty(p.SourceKey));
            // Returns every matching line without paging.
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>获取非收货中状态订单的所有采购订单明细</summary>
        public virtual EntityList<PurchaseOrderDetail> GetAllPurchaseOrderDetails()
        {
            // Returns lines from every order except those currently in Receiving, without paging.
            IEntityQueryer<PurchaseOrderDetail> queryer = this.Query<PurchaseOrderDetail>().
                Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id && y.State != State.Receiving) ;
            return queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据配置获取收货仓库
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Warehouse> GetWarehouseByPoConfig(PagingInfo pagingInfo, string keyword)
        {
            // Reads the comma-separated warehouse codes from the ASN warehouse selection config
            // scoped to PurchaseOrder; the config is expected to be present.
            var cfg = ConfigService.GetConfig<AsnWhSelectConfigValue>(new AsnWhSelectConfig(), typeof(PurchaseOrder));
            // Splitting does not trim, so "A, B" yields the codes "A" and " B", and the second
            // would not match a code "B".
            var whCodes = cfg.WhNames.Split(',').ToList();
            // Only warehouses whose code is in the configured list can be returned.
            IEntityQueryer<Warehouse> queryer = this.Query<Warehouse>().Where(p => whCodes.Contains(p.Code));
            // The keyword narrows the configured warehouses further by a substring of code or
            // name.
            if (StringExtension.IsNotEmpty(keyword)) queryer = queryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return queryer.ToList(pagingInfo, null);
        }

        /// <summary>
        /// 根据配置获取配置的第一个仓库
        /// </summary>
        /// <returns></returns>
        public virtual Warehouse GetFirstWarehouseByPoConfig()
        {
            var cfg = ConfigService.GetConfig<AsnWhSelectConfigValue>(new AsnWhSelectConfig(), typeof(PurchaseOrder));
            // Takes the first configured code; an empty WhNames splits into a single empty string,
            // which leads to the null return below.
            var whCode = cfg.WhNames.Split(',').FirstOrDefault();
            if (string.IsNullOrEmpty(whCode)) return null;
            IEntityQueryer<Warehouse> queryer = this.Query<Warehouse>().Where(p => p.Code == whCode);
            // Returns null when no warehouse has that exact code.
            return queryer.FirstOrDefault(null);
        }
    }
}
