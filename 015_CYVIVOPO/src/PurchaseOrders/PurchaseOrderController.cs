#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Common;

using CYVIVO.WMS;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.PO.PurchaseOrders.configs;
using CYVIVO.PO.PurchaseOrders.Models;

#endregion

namespace CYVIVO.PO.PurchaseOrders
{
    public class PurchaseOrderController : DomainController
    {

        #region 服务方法

        /// <summary>
        /// 获取符合查询条件的采购入库单
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrders(List<double> purIdList)
        {
            var query = Query<PurchaseOrder>();

            query.Where(p => purIdList.Contains(p.Id));

            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 更新KittingOn采购订单状态
        /// </summary>
        /// <returns></returns>
        public virtual void UpdateKittingOn(EntityList<PurchaseOrder> purchaseOrders)
        {
            // An empty list returns without any database work.
            if (purchaseOrders.Count < 1)
            {
                return;
            }

            purchaseOrders.ForEach(order =>
            {
                // Only orders with KittingOn unset and transaction code CGDD11 are flagged. The
                // update goes straight to the database, so the passed entities keep their old
                // value in memory.
                if (order.KittingOn == null && order.TransactionCode == "CGDD11")
                {
                    DB.Update<PurchaseOrder>().Set(x => x.KittingOn, true).Where(x => x.Id == order.Id).Execute();
                }
            });
        }


        /// <summary>
        /// 是否配置了采购订单编码规则
        /// </summary>
        /// <returns></returns>
        public virtual bool IsConfigPurchaseOrderNo()
        {
            // Returns false when either the config or its number rule is missing;
            // GetPurchaseOrderNo throws in the same case.
            bool isConfig = true;
            var cfg = ConfigService.GetConfig(new PurchaseOrderNoConfig(), typeof(PurchaseOrder));
            if (cfg == null || cfg.PurchaseOrderNoRule == null)
            {
                isConfig = false;
            }
            return isConfig;
        }

        /// <summary>
        /// 获取采购订单编码
        /// </summary>
        /// <returns></returns>
        public virtual string GetPurchaseOrderNo()
        {
            var cfg = ConfigService.GetConfig(new PurchaseOrderNoConfig(), typeof(PurchaseOrder));

            if (cfg == null || cfg.PurchaseOrderNoRule == null)
            {
                throw new ValidationException("未找到采购订单编码生成规则,请检查规则配置".L10N());
            }
            // One number is requested from the rule, and null is returned if the generator yields
            // none.
            var v = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(cfg.PurchaseOrderNoRule.Id, 1).FirstOrDefault();
            return v;
        }


        /// <summary>
        /// 删除采购单
        /// </summary>
        /// <param name="purIdList">采购订单ID Id</param>
        public virtual void DeletePurchaseOrder(List<double> purIdList)
        {
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                var purList = GetPurchaseOrders(purIdList);

                // All orders must be in Saved state, and one exception rejects the batch. Complete
                // is reached only after Save returns, so any throw leaves the scope without
                // completing it.
                if (purList.Any(p => p.State != State.Saved))
                {
                    throw new ValidationException("采购订单不是保存状态不能进行删除!".L10N());
                }

                purList.ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                });

                RepositoryFactory.Save(purList);
                trans.Complete();

            }
        }



        /// <summary>
        /// 审核采购单
        /// </summary>
        /// <param name="purIdList">采购订单集合</param>
        public virtual void AuditPurchaseOrder(List<double> purIdList)
        {
            var purList = GetPurchaseOrders(purIdList);

            for (int i = 0; i < purList.Count; i++)
            {
                // Auditor and date are set on the loaded entities before validation. If a check
                // below throws, they are not saved, because Save runs only inside the state
                // helper.
                purList[i].AuditorId = AppRuntime.IdentityId;
                purList[i].AuditDate = DateTime.Now;
            }

            // Orders with no detail lines cannot be audited, and any one such order rejects the
            // whole batch.
            if (purList.Any(f => f.PurchaseOrderDetailList.Count == 0))
            {
                throw new ValidationException("采购订单没有明细".L10N());
            }
            UpdatePurchaseOrderState(purList, p => p.State != State.Saved, p => p.State = State.Audited);
        }



        /// <summary>
        /// 反审核采购单
        /// </summary>
        /// <param name="purIdList">采购订单Id集合</param>
        public virtual void CancelAuditPurchaseOrder(List<double> purIdList)
        {
            var purList = GetPurchaseOrders(purIdList);


            if (purList.Any(f => f.State != State.Audited))
            {
                throw new ValidationException("采购订单不是审核状态".L10N());
            }

            // Unaudit is allowed only while every line has received quantity and delivered
            // quantity both equal to zero.
            var purDtl = purList.SelectMany(f => f.PurchaseOrderDetailList.Where(a => a.ReceiveQty != decimal.Zero || a.DeliveredQty != decimal.Zero));
            if (purDtl.Any())
            {
                throw new ValidationException("要求所有明细的已收数量=0，已建单未收数=0".L10N());
            }


            UpdatePurchaseOrderState(purList, p => p.State != State.Audited, p => p.State = State.Saved);
        }



        /// <summary>
        /// 关闭采购订单
        /// </summary>
        /// <param name="purIdList"></param>
        public virtual void CancelPurchaseOrder(List<double> purIdList)
        {
            // State is first counted in the database and reported with a plain message. The helper
            // then reloads the orders and checks the loaded state again before closing.
            var isE = Query<PurchaseOrder>().Where(p => purIdList.Contains(p.Id) && p.State != State.Audited).Count();
            if (isE > 0)
            {
                throw new ValidationException("单据状态不是审核，不能进行关闭操作".L10N());
            }

            UpdatePurchaseOrderState(purIdList, p => p.State != State.Audited, p => p.State = State.Close);

        }






        private void UpdatePurchaseOrderState(List<double> purIdList, Func<PurchaseOrder, bool> notLegalAction, Action<PurchaseOrder> updateAction)
        {

            var purchaseOrderList = GetPurchaseOrders(purIdList);
            UpdatePurchaseOrderState(purchaseOrderList, notLegalAction, updateAction);

        }
        /// <summary>
        /// All orders are checked before any is changed, so one order in the wrong state rejects
        /// the whole batch and nothing is saved. The message lists every offending order number,
        /// separated by commas.
        /// </summary>
        private void UpdatePurchaseOrderState(EntityList<PurchaseOrder> purchaseOrderList, Func<PurchaseOrder, bool> notLegalAction, Action<PurchaseOrder> updateAction)
        {

            var notLegalActionOrders = purchaseOrderList.Where(notLegalAction).ToList();
            if (notLegalActionOrders.Count > 0)
            {
                throw new ValidationException("订单号为:{0}状态已变更，请检查订单状态。".L10nFormat(string.Join(",", notLegalActionOrders.Select(p => p.No).ToList())));
            }
            purchaseOrderList.ForEach(updateAction);
            RepositoryFactory.Save(purchaseOrderList);
        }


        /// <summary>
        /// 获取采购订单的分页查询
        /// </summary>
        /// <param name="noList">采购订单PageInfo</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrderDatas(List<string> noList)
        {

            return noList.SplitContains(nos =>
            {

                var query = Query<PurchaseOrder>().Where(p => nos.Contains(p.No));

                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

        }


        /// <summary>
        /// 获取采购订单的带明细分页查询
        /// </summary>
        /// <param name="noList">采购订单PageInfo</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrderDataLoadDetail(List<string> noList)
        {
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            elo.LoadWith(PurchaseOrder.PurchaseOrderDetailListProperty);
            return noList.SplitContains(nos =>
            {

                var query = Query<PurchaseOrder>().Where(p => nos.Contains(p.No));

                return query.ToList(null, elo);
            });

        }

        /// <summary>
        /// 获取采购订单详细数据
        /// </summary>
        /// <param name="no">采购订单编号</param>
        /// <returns>PurchaseOrderModel</returns>
        public virtual PurchaseOrder GetPurchaseOrder(string no)
        {
            // No is matched as a substring, so an order whose number merely contains it may be
            // returned. The first match wins, and null comes back when nothing matches.
            return Query<PurchaseOrder>().Where(p => p.No.Contains(no)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取待退供的采购订单详细数据
        /// </summary>
        /// <param name="no">采购订单编号</param>
        /// <returns>PurchaseOrderModel</returns>
        public virtual PurchaseOrder GetPurchaseOrderData(string no)
        {
            return Query<PurchaseOrder>().Where(p => p.No.Contains(no) && p.State != State.Saved && p.State != State.Close).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// 获取采购订单退供
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetSOPurchaseOrders(double supplierId, string keyword, PagingInfo info)
        {
            // The join keeps only orders with at least one line that still has a returnable
            // quantity. Distinct removes the repeated order rows the join yields when several
            // lines qualify.
            var query = Query<PurchaseOrder>().Where(p => p.SupplierId == supplierId && p.State != State.Settled);

            ///确认采购单存在明细

            query.Join<PurchaseOrderDetail>((x, y) => x.Id == y.PurchaseOrderId && y.UnCreateReturnQty > 0);
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.No.Contains(keyword));
            return query.Distinct().ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取采购订单退供
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrder> GetVirtualWhOutSoPurchaseOrders(double supplierId, string keyword, PagingInfo info)
        {
            // This works like the return query above but is limited to orders that are partly or
            // fully received.
            var query = Query<PurchaseOrder>().Where(p => p.SupplierId == supplierId && (p.State == State.PartialReceived || p.State == State.Received));

            ///确认采购单存在明细

            query.Join<PurchaseOrderDetail>((x, y) => x.Id == y.PurchaseOrderId && y.UnCreateReturnQty > 0);
            if (!keyword.IsNullOrEmpty())
                query.Where(p => p.No.Contains(keyword));
            return query.Distinct().ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }



        /// <summary>
        /// 获取仓库采购订单明细
        /// </summary>
        /// <param name="purchaseOrderId">采购单Id</param>
        /// <param name="keyword">明细号关键字</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetSOPurchaseOrderDetails(double purchaseOrderId, string keyword, PagingInfo info)
        {
            var query = Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId && p.UnCreateReturnQty > 0);
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());

        }


        /// <summary>
        /// 获取采购订单明细
        /// </summary>
        /// <param name="purchaseOrderId">采购单Id</param>
        /// <param name="keyword">明细行关键字</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetail(double purchaseOrderId, string keyword, PagingInfo info)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            var query = Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId);
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList(info, elo.LoadWithViewProperty());
        }

        /// <summary>
        /// 获取采购订单明细
        /// </summary>
        /// <param name="purchaseNo">采购单编号</param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public virtual PurchaseOrderDetail GetPurchaseOrderDetail(string purchaseNo, double? PODetialId, string itemCode)
        {
            var query = Query<PurchaseOrderDetail>();
            if (PODetialId != null)
            {
                // When a detail Id is given, purchaseNo is ignored and the line is found by its Id
                // plus an item code substring.
                query = query.Join<Item>((c, d) => c.ItemId == d.Id).Where<Item>((p, i) => p.Id == PODetialId && i.Code.Contains(itemCode));
            }
            else
            {
                query = query.Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Join<Item>((c, d) => c.ItemId == d.Id).Where<PurchaseOrder, Item>((p, d, i) => d.No.Contains(purchaseNo) && i.Code.Contains(itemCode));
            }
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }




        /// <summary>
        /// 获取采购订单明细
        /// </summary>
        /// <param name="purchaseOrderIds">采购单Ds</param>
        /// <param name="keyword">明细行关键字</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(List<double> purchaseOrderIds, string keyword, PagingInfo info)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            var query = Query<PurchaseOrderDetail>().Where(p => purchaseOrderIds.Contains(p.PurchaseOrderId));
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList(info, elo.LoadWithViewProperty());
        }


        /// <summary>
        /// 获取采购订单明细
        /// </summary>
        /// <param name="purchaseNo">采购单编号</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(string purchaseNo)
        {
            var query = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((a, b) =>
             a.PurchaseOrderId == b.Id).Where<PurchaseOrder>((p, d) => d.No.Contains(purchaseNo));
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }


        /// <summary>
        /// 根据采购订单明细Id获取采购订单明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailList(List<double> poDtlIdList, EagerLoadOptions elo = null)
        {
            // A null or empty Id list returns an empty list without querying. When elo is null it
            // defaults to loading view properties only.
            if (poDtlIdList == null || poDtlIdList.Count == 0)
            {
                return new EntityList<PurchaseOrderDetail>();
            }
            if (elo == null)
            {
                elo = new EagerLoadOptions().LoadWithViewProperty();
            }
            return poDtlIdList.SplitContains(sons =>
            {
                return Query<PurchaseOrderDetail>().Where(p => sons.Contains(p.Id)).ToList(null, elo);
            });
        }

        /// <summary>
        /// 获取待收货采购订单明细
        /// </summary>
        /// <param name="purchaseOrderId">采购单Id</param>
        /// <param name="keyword">明细行关键字</param>
        /// <param name="info">分页信息</param>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailData(double purchaseOrderId, string keyword, PagingInfo info)
        {
            var elo = new EagerLoadOptions();
            elo.LoadWith(PurchaseOrderDetail.ItemProperty);
            // A line counts as waiting only while both its not-received and undelivered quantities
            // are above zero.
            var query = Query<PurchaseOrderDetail>().Where(p => p.PurchaseOrderId == purchaseOrderId && p.NotReceiveQty > 0 && p.UnDeliveredQty > 0);
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList(info, elo.LoadWithViewProperty());
        }


        /// <summary>
        /// 获取待收货采购明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailData(List<double> poIds)
        {
            return poIds.SplitContains(ids =>
            {
                return Query<PurchaseOrderDetail>().Where(p => ids.Contains(p.PurchaseOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

        }

        /// <summary>
        /// 根据采购订单编码和订单行查询订单明细信息
        /// </summary>
        /// <param name="poNo">采购订单编码</param>
        /// <param name="lineNo">订单行号</param>
        /// <returns></returns>
        public virtual PurchaseOrderDetail GetPurchaseOrderDetailData(string poNo, string lineNo)
        {
            var query = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Where<PurchaseOrder>((p, d) => d.No.Contains(poNo) && p.LineNo.Contains(lineNo));
            return query.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 获取采购订单待收数据
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetailListOrderBy(List<double> poDtlIdList)
        {
            if (poDtlIdList == null || poDtlIdList.Count == 0)
            {
                return new EntityList<PurchaseOrderDetail>();
            }
            return poDtlIdList.SplitContains(sons =>
             {
                 var query = Query<PurchaseOrderDetail>();
                // Lines are returned earliest delivery date first.
                query = query.OrderBy(p => p.DeliveryDate);
                return query.Where(p => sons.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary>
        /// 根据采购订单明细，来查询可用量
        /// </summary>
        /// <returns></returns>
        public virtual List<AllowOutQtyData> GetAllowOutQtyDatas(double whId, List<PoDetailData> poDetailDatas)
        {
            var dataList = new List<AllowOutQtyData>();
            foreach (var item in poDetailDatas)
            {
                // LineNo is cast to double and carried as SourceId, so results can be matched back
                // to lines by line number.
                var model = new AllowOutQtyData()
                {
                    ItemId = item.ItemId,
                    Qty = item.Qty,
                    SourceId = (double)item.LineNo
                };
                dataList.Add(model);
            }
            // Available quantities are looked up only when over-charge is enabled in config.
            // Otherwise the entries come back holding just ItemId, Qty and SourceId.
            if (GetIsControlCount())
            {
                AppRuntime.Service.Resolve<ItemExtController>().GetAllowOutQtyDatas(whId, dataList, true);
            }
            return dataList;
        }


        /// <summary>
        /// 按供应商获取采购单明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPoDetailBySupplierId(string itemCode, string itemName, string poNo, double supplierId, PagingInfo info)
        {
            var query = Query<PurchaseOrderDetail>().Where(p => p.UnCreateReturnQty > 0);
            query.Join<Item>((x, y) => x.ItemId == y.Id);
            query.Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id
                                                                                && b.SupplierId == supplierId);
            if (itemCode.IsNotEmpty())
            {
                query.Where<Item>((x, y) => y.Code.Contains(itemCode));
            }
            if (itemName.IsNotEmpty())
            {
                query.Where<Item>((x, y) => y.Name.Contains(itemName));
            }
            if (poNo.IsNotEmpty())
            {
                query.Where<PurchaseOrder>((a, b) =>
                                   a.PurchaseOrderId == b.Id && b.No.Contains(poNo));
            }

            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 系统是否需要管控数量
        /// 是否允许超采超收配置
        /// </summary>
        /// <returns></returns>
        public virtual bool GetIsControlCount()
        {
            var cfgCan = ConfigService.GetConfig(new PoCanOverChargeConfig());
            // A missing config counts as over-charge not allowed.
            if (cfgCan != null && cfgCan.CanOverCharge)
            {
                return true;
            }
            return false;
        }

        public virtual EntityList<PurchaseOrderDetail> GetPoDetails(string itemCode, string itemExtPropName, double supplierId, decimal actualQty, PagingInfo info)
        {
            var query = Query<PurchaseOrderDetail>();
            // The item code is matched exactly here. A line qualifies only when its
            // UnCreateReturnQty is strictly greater than actualQty.
            query = query.Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id
                                                        && y.SupplierId == supplierId
                                                        && x.Item.Code == itemCode
                                                        && x.UnCreateReturnQty > actualQty);
            if (!string.IsNullOrEmpty(itemExtPropName))
            {
                return query.Where(p => p.ItemExtPropName == itemExtPropName).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            }
        }

        /// <summary>
        /// 获取来源键不为空且未被FMRP关闭的采购订单明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetPurchaseOrderDetails()
        {
            // A null close status is kept explicitly, so orders with no FMRP status are included
            // along with those not closed.
            var query = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id && (y.FMRPCloseStatus != FMRPCloseStatus.Closed || y.FMRPCloseStatus == null));
            // Both null and empty source keys are excluded.
            query.Where(t => t.SourceKey != null && t.SourceKey != "");
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取非收货中状态的采购订单明细信息
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetAllPurchaseOrderDetails()
        {
            var query = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((x, y) => x.PurchaseOrderId == y.Id && y.State != State.Receiving);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }



        #region 采购入库单物料的批号类型的一些方法
        private void SetLotAttrVisible(CreateAsnPoDtlModel data, Dictionary<double, List<ItemBatchProgramDetail>> dics)
        {
            var dicChilds = new Dictionary<string, InputType>();
            List<ItemBatchProgramDetail> lotDetails;
            // BatchProgramId must have a value, because .Value throws InvalidOperationException on
            // null. The caller's dictionary caches details by program Id, so each program is read
            // from the database only once for as long as the dictionary is reused.
            if (dics.ContainsKey(data.BatchProgramId.Value))
            {
                lotDetails = dics[data.BatchProgramId.Value];
            }
            else
            {
                lotDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().
                                          GetItemBatchProgramDetailByProgramId(data.BatchProgramId.Value).ToList();
                dics.Add(data.BatchProgramId.Value, lotDetails);
            }
            for (int i = 0; i < lotDetails.Count; i++)
            {
                // Add throws ArgumentException if a program lists the same code twice, so codes
                // must be unique within a program.
                dicChilds.Add(lotDetails[i].Code, lotDetails[i].InputType);
            }
            // Every code from LotAtt01 to LotAtt12 must exist in the batch program's details. A
            // missing code makes the indexer throw KeyNotFoundException, so no attribute can be
            // left out of a program.
            data.IsProductDate = dicChilds["LotAtt01"];
            data.IsInvalidDate = dicChilds["LotAtt02"];
            data.IsCollectDate = dicChilds["LotAtt03"];
            data.IsProductBatch = dicChilds["LotAtt04"];
            data.IsBatchArr05 = dicChilds["LotAtt05"];
            data.IsBatchArr06 = dicChilds["LotAtt06"];
            data.IsBatchArr07 = dicChilds["LotAtt07"];
            data.IsBatchArr08 = dicChilds["LotAtt08"];
            data.IsBatchArr09 = dicChilds["LotAtt09"];
            data.IsBatchArr10 = dicChilds["LotAtt10"];
            data.IsBatchArr11 = dicChilds["LotAtt11"];
            data.IsBatchArr12 = dicChilds["LotAtt12"];
        }
        #endregion
        /// <summary>
        /// 根据采购订单明细，来查询可交量
        /// </summary>
        /// <returns></returns>
        public virtual decimal GetFDeliveryMaxQtyByItemId(double itemId,decimal quantity)
        {
            //物料的收发控制
            var ioLimit = Query<ItemIOLimit>().Where(p => p.ItemId == itemId)
                          .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if(ioLimit == null)
            {
                // An item with no receive/issue limit row is rejected rather than treated as
                // unlimited.
                throw new ValidationException("该物料未维护收发控制".L10N());
            }

            if (ioLimit.InUpLimitMultiple != null)   //入库上限
            {
                // The multiple is a percentage of the ordered quantity, and the result is rounded
                // up to a whole number. For example, quantity 10 with multiple 105 gives 10.5,
                // which is returned as 11.
                return Math.Ceiling(quantity * ioLimit.InUpLimitMultiple.Value / 100);
            }
            else
            {
                // With no upper multiple set, the method returns zero rather than the ordered
                // quantity.
                return decimal.Zero;
            }
        }

        /// <summary>
        /// 获取采购订单预约的库房清单
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<Warehouse> GetWarehouseByPoConfig(PagingInfo pagingInfo,string keyword)
        {
            var whCfg = ConfigService.GetConfig(new AsnWhSelectConfig(), typeof(PurchaseOrder));
            // WhNames is a comma-separated list of warehouse codes. Entries are not trimmed, so
            // spaces around commas stay part of each code.
            List<string> whCodes = whCfg.WhNames.Split(',').ToList();
            var query = Query<Warehouse>().Where(p=>whCodes.Contains(p.Code));
            if (keyword.IsNotEmpty())
                query.Where(p => p.Code.Contains(keyword)||p.Name.Contains(keyword));
            return query.ToList(pagingInfo);
        }

        /// <summary>
        /// 获取采购订单预约的库房清单
        /// </summary>
        /// <returns></returns>
        public virtual Warehouse GetFirstWarehouseByPoConfig()
        {
            var whCfg = ConfigService.GetConfig(new AsnWhSelectConfig(), typeof(PurchaseOrder));
            // Only the first configured code is used, and an empty setting returns null without
            // running a query.
            string whCode = whCfg.WhNames.Split(',').FirstOrDefault();
            if (whCode.IsNullOrEmpty())
                return null;
            var query = Query<Warehouse>().Where(p => p.Code == whCode);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 根据srcBillNo获取下游采购订单明细
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<PurchaseOrderDetail> GetOutSourceItemPurchaseOrderDetails(List<string> srcBillNos, List<string> srcIds,EagerLoadOptions elo)
        {
            // Matching is per list, not per pair. A line qualifies when its SrcBillNo is anywhere
            // in srcBillNos and its SrcId is anywhere in srcIds.
            return srcIds.SplitContains(srcIdList =>
            {
                return srcBillNos.SplitContains(nos =>
                {
                    return Query<PurchaseOrderDetail>().Where(p => nos.Contains(p.SrcBillNo) && srcIdList.Contains(p.SrcId)).ToList(null,elo);
                });
            });
        }


        #endregion

    }

}
