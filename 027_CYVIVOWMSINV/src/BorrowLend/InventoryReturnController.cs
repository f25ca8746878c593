/*
 * Manages return documents that bring lent stock back into a warehouse: filtered and paged
 * queries, number generation from a configured rule, a check before saving, and the audit that
 * books the stock. The audit runs in one WMS transaction and handles each return in turn. It
 * checks quantities and serials, and it updates serial labels and label quantities. Lines with a
 * lot become inventory transactions. Lines without a lot become receiving (ASN) lines. A
 * dictionary shared across all audited returns sums the returned quantity per lend detail, and
 * these totals are written to the lend documents after the returns are saved and the ASNs are
 * created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// Domain controller for return documents and their detail and serial rows. Every public method
    /// is virtual, and AuditInvReturnDatas is the only one that changes stock, labels and the
    /// linked lend documents.
    /// </summary>
    public class InventoryReturnController : DomainController
    {
        #region 查询

        /// <summary>
        /// 查询库存返还数据
        /// </summary>
        public virtual EntityList<InventoryReturn> GetInventoryReturnQueryDatas(InventoryReturnCriteria criteria)
        {
            // Each optional criterion below narrows the same query object. A null or empty
            // criterion adds no filter, so empty criteria return every return in the user's
            // warehouses, page by page.
            var query = this.Query<InventoryReturn>();
            //首先控制只可以操作授权给他的按库存组织
            AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>().ExistWarehouseEmplyee(query, InventoryReturn.WarehouseIdProperty);
            // No, lend number and returner match by substring, while state, warehouse and
            // enterprise must match exactly.
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.ReturnState != null)
                query.Where(p => p.ReturnState == criteria.ReturnState.Value);
            if (criteria.InvLendNo.IsNotEmpty())
                query.Where(p => p.InvLendNo.Contains(criteria.InvLendNo));
            if (criteria.WarehouseId != null)
                query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (!string.IsNullOrEmpty(criteria.Returner))
                query.Where(p => p.Returner.Contains(criteria.Returner));
            if (criteria.EnterpriseId != null)
                query.Where(p => p.EnterpriseId == criteria.EnterpriseId);
            // Both date bounds are inclusive, and either may be set alone to give an open range.
            if (criteria.ReturnDate.BeginValue != null)
                query.Where(p => p.ReturnDate >= criteria.ReturnDate.BeginValue);
            if (criteria.ReturnDate.EndValue != null)
                query.Where(p => p.ReturnDate <= criteria.ReturnDate.EndValue);
            // Sorting is added before the paged fetch, so the page taken follows the requested
            // order.
            query.OrderBy(criteria.OrderInfoList);
            // View properties are eager-loaded so related display values come back with each row.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Shared by both serial checks when serial data is given for an item that does not take
        /// serials.
        /// </summary>
        private const string NoSerialNoDataRequireMsg = "物料未勾选序列号管理,不需要输入序列号数据";

        /// <summary>
        /// 获取单据编号
        /// </summary>
        /// <returns></returns>
        public virtual string GetInventoryReturnNo()
        {
            // The rule is looked up by the return entity type. A missing config, or one without a
            // barcode rule, stops the call with a validation error.
            var numberRule = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(InventoryReturn));
            if (numberRule == null || numberRule.BacodeRule == null)
                throw new ValidationException("未找到返还管理单号生成规则,请检查规则配置".L10N());

            // Asks for a segment of one number and returns its first element, or null if none is
            // produced.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(numberRule.BacodeRule.Id, 1)
                .FirstOrDefault();
        }

        /// <summary>
        /// 根据ID集合寻找InventoryReturn返还单集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<InventoryReturn> GetInventoryReturns(List<double> invReturnIds)
        {
            // Each id subset passed in by SplitContains becomes one Contains query. Ids with no
            // matching return are simply absent from the result.
            return invReturnIds.SplitContains(ids =>
            {
                return this.Query<InventoryReturn>().Where(p => ids.Contains(p.Id)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 根据出借单号获取返还单
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<InventoryReturn> GetInventoryReturnByInvLendNos(List<string> invLendNos)
        {
            // Duplicate lend numbers are removed first so each is sent once. One lend number may
            // still match several returns.
            return invLendNos.Distinct().SplitContains(nos =>
            {
                return this.Query<InventoryReturn>().Where(p => nos.Contains(p.InvLendNo)).ToList(null,
                    new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 获取返还明细
        /// </summary>
        public virtual EntityList<InventoryReturnDetail> GetInvReturnDetailList(double invReturnId,
            PagingInfo pagingInfo = null, string keyword = "")
        {
            var query = Query<InventoryReturnDetail>().Where(p => p.InventoryReturnId == invReturnId); //准备一个查询对象，查询关联了返还出借单头ID的返还出借单详情对象
            if (keyword.IsNotEmpty()) //如果关键词存在的话，添加关键词查询条件
            {
                query.Where(p => p.LineNo.Contains(keyword)); //查询条件为：行号包括关键词
            }

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()); //返回查询结果
        }

        /// <summary>
        /// 获取返还序列号
        /// </summary>
        public virtual EntityList<InventoryReturnSn> GetInvReturnSnList(double invReturnId)
        {
            // Returns every serial row of the return with no paging, whichever detail line it
            // belongs to.
            return Query<InventoryReturnSn>().Where(p => p.InventoryReturnId == invReturnId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion 查询

        #region 逻辑处理

        /// <summary>
        /// 保存验证
        /// </summary>
        public virtual InventoryReturn ValidateInvReturn(InventoryReturn invReturn)
        {
            // A new return has no stored copy, so the state check only applies to a saved return
            // whose state changed after it was loaded.
            var originalReturn = RF.GetById<InventoryReturn>(invReturn.Id);
            if (originalReturn != null && originalReturn.ReturnState != invReturn.ReturnState)
                throw new ValidationException("单据状态已变更,不能进行保存操作".L10N());
            // Checks run in order and the first failure throws, so an empty detail list is
            // reported before any line rule.
            if (invReturn.Detail.Count == 0)
                throw new ValidationException("明细数据不能为空".L10N());
            // A line fails when its location id is zero or less, its LPN is empty, or its quantity
            // is zero or less.
            if (invReturn.Detail.Any(p => ((p.StorageLocationId <= 0) || p.Lpn.IsNullOrEmpty()) || p.Qty <= 0))
                throw new ValidationException("明细的库位、批次、LPN、返还数量不为空");
            if (invReturn.Detail.Count > 0)
            {
                // Several detail rows may draw from one lend line. Their quantities are summed and
                // compared with the unreturned quantity of the first row of that line. For
                // example, rows of 3 and 4 on a line with 5 unreturned sum to 7 and fail.
                var lendLineNos = invReturn.Detail.Select(p => p.LendLineNo).Distinct().ToList();
                lendLineNos.ForEach(p =>
                {
                    var returnTotalQty = invReturn.Detail.Where(q => q.LendLineNo == p).Sum(s => s.Qty);
                    if (returnTotalQty >
                        (invReturn.Detail.FirstOrDefault(q => q.LendLineNo == p)?.NoReturnQty ?? 0))
                        throw new ValidationException(
                            "返还单行号:[{0}]的汇总返还数量:[{1}]大于未还数量:[{2}]".L10nFormat(p,returnTotalQty,invReturn.Detail.FirstOrDefault(q => q.LendLineNo == p)?.NoReturnQty??0));
                });
                // Each LPN selected here must sit in one storage location across the detail, so
                // the same LPN on two locations throws. Lines whose LPN is '*' are left out of
                // this check.
                var lpns = invReturn.Detail.Where(p => p.Lpn.IsNullOrEmpty()||p.Lpn!="*").Select(p => p.Lpn).Distinct().ToList();
                lpns.ForEach(l =>
                {
                    var lpnLocations = invReturn.Detail.Where(t => t.Lpn == l).Select(p => new {p.Lpn, p.StorageLocationId})
                        .Distinct().ToList();
                    if (lpnLocations.Count > 1)
                        throw new ValidationException("明细的LPN:[{0}]不能同时存在于多个库位".L10nFormat(l));
                });
                // Rows count as duplicates only when all eight listed fields match. Quantity is
                // not part of the key, so rows that differ only in quantity still collide.
                var anyError = invReturn.Detail.GroupBy(p => new
                {
                    p.LendLineNo, p.LendDetailId, p.ItemId, p.ItemExtProp, p.LotId, p.StorageLocationId, p.Lpn,
                    p.NoReturnQty
                }).Any(p => p.Count() > 1); //判断行号及其他条件是否重复   
                if (anyError) throw new ValidationException("明细数据不能重复".L10N()); //如果重复，抛出异常
                // Stock settings are fetched once for all distinct items and keyed by item id.
                // ToDictionary throws if the same item id comes back twice.
                var itemStockDataDicts = AppRuntime.Service.Resolve<ItemExtController>()
                    .GetItemStockData(invReturn.Detail.Select(p => p.ItemId).Distinct().ToList())
                    .ToDictionary(p => p.ItemId, p => p);
      
                // Label location data is loaded once for every serial on the return and filtered
                // per line below.
                var sns = invReturn.InventoryReturnSnList.Select(s => s.SN).ToList();
                var snLabels = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(sns);
                //查询已经存在的序列号信息
                invReturn.Detail.ForEach(dtl =>
                {
                    // The serial-level checks sit inside the detail loop, so they repeat for each
                    // line, and only when the return has any serial rows.
                    if (invReturn.InventoryReturnSnList.Count > 0)
                    {
                        var snError = invReturn.InventoryReturnSnList.GroupBy(p => p.SN)
                            .Any(p => p.Count() > 1);
                        if (snError) throw new ValidationException("序列号数据不能重复".L10N());
                        if (invReturn.InventoryReturnSnList.Any(p =>
                                (p.LineNo.IsNullOrEmpty() || p.SN.IsNullOrEmpty()) || p.Qty <= 0))
                            throw new ValidationException("返还序列号行号、序列号不能为空,或数量不能小于等于0".L10N());
                        // Serials are tied to a line by DetailId, so a serial row whose DetailId
                        // matches no line is never checked against labels.
                        var snList = invReturn.InventoryReturnSnList.Where(s => s.DetailId == dtl.Id).Select(s => s.SN)
                            .Distinct().ToList();
                        if (snList.Count > 0)
                        {
                            var snLabelDic = snLabels.Where(t => snList.Contains(t.Sn)).ToList();
                            // Only serials that have label data are passed on. A line whose
                            // serials have no label rows gets no label check here.
                            if (snLabelDic.Count > 0)
                                ValidateInvReturnSnData(itemStockDataDicts, dtl, snLabelDic);
                        }
                    }
                });
            }

            // The same instance is returned once every check passes; nothing on it is changed.
            return invReturn;
        }

        /// <summary>
        /// 审核验证
        /// </summary>
        /// <param name="invReturns"></param>
        private void ValidateInventoryReturn(EntityList<InventoryReturn> invReturns)
        {
            // Every return in the batch must be in Created state. The message lists the numbers of
            // all returns that are not, not only the first.
            if (invReturns.Any(p => p.ReturnState != ReturnState.Created))
            {
                throw new ValidationException(
                    "返还单:[{0}]状态不是创建状态，不能进行审核操作!".L10nFormat(string.Join(",", invReturns.Where(p => p.ReturnState != ReturnState.Created)
                        .Select(p => p.No).Distinct().ToList())));
            }

            // Returner and return date are required only at audit; the save check does not look at
            // them.
            if (invReturns.Any(p => !p.Returner.IsNotEmpty()))
            {
                throw new ValidationException("返还人不能为空".L10N());
            }

            if (invReturns.Any(p => !p.ReturnDate.HasValue))
            {
                throw new ValidationException("返还时间不能为空".L10N());
            }
        }

        /// <summary>
        /// 验证序列号
        /// </summary>
        /// <param name="itemStockDataDicts"></param>
        /// <param name="dtl"></param>
        /// <param name="snLabels"></param>
        private void ValidateInvReturnSnData(Dictionary<double, ItemStockData> itemStockDataDicts,
            InventoryReturnDetail dtl, IList<LabelSnLocationData> snLabels)
        {
            // There are three outcomes. A serial-managed item needs labels that match the line. A
            // non-serial item, or an item with no stock data, must be passed no label rows at all.
            if (itemStockDataDicts.TryGetValue(dtl.ItemId, out var stockData))
            {
                if (stockData?.IsSerialNumber != null && stockData.IsSerialNumber.Value)
                {
                    // For a serial item, every label must carry the line's item and lot code, '*'
                    // as storer, project and task, and the Well onhand state. Any label that
                    // misses one of these throws. A line with no lot compares against a null lot
                    // code.
                    if (snLabels.Any(q => !(q.ItemId == dtl.ItemId && q.Lot == dtl.Lot?.Code &&
                                            q.StorerCode == "*" && q.ProjectNo == "*" &&
                                            q.TaskNo == "*") || q.OnhandState != OnhandState.Well))
                        throw new ValidationException("序列号与明细行号:[{0}]的批次:[{1}]不一致".L10nFormat(dtl.LineNo, dtl.LotCode));
                }
                else
                {
                    if (snLabels.Count > 0)
                        throw new ValidationException(NoSerialNoDataRequireMsg.L10N());
                }
            }
            else
            {
                if (snLabels.Count > 0)
                    throw new ValidationException(NoSerialNoDataRequireMsg.L10N());
            }
        }


        /// <summary>
        /// 处理批次返还数据
        /// </summary>
        /// <param name="invReturn"></param>
        /// <param name="itemStockDataDicts "></param>
        /// <param name="dicInvLendDtls"></param>
        /// <param name="dtlDataParams"></param>
        /// <param name="snDataParams"></param>
        private void AuditNullLotReturnDetail(InventoryReturn invReturn, Dictionary<double, ItemStockData> itemStockDataDicts, Dictionary<double, decimal> dicInvLendDtls, List<AsnDtlDataParam> dtlDataParams, List<AsnSnDataParam> snDataParams)
        {
            // Lines with no lot go to a receiving document instead of an inventory transaction,
            // and their quantities still feed the shared lend-detail totals.
            invReturn.Detail.Where(q => q.LotId == null).ForEach(dtl =>
            {
                // A serial-managed line without serials, or a plain line with serials, throws
                // before any parameter is added.
                ValidateReturnSnData(itemStockDataDicts, dtl, invReturn);
                // One ASN line per detail. It carries the detail id as SourceId and the source lot
                // code in place of a lot id.
                dtlDataParams.Add(new AsnDtlDataParam()
                {
                    ItemId = dtl.ItemId,
                    SourceId = dtl.Id,
                    LocationId = dtl.StorageLocationId,
                    Lpn = dtl.Lpn,
                    SourceLotCode = dtl.SourceLot, Qty = dtl.Qty
                });
                var snList=invReturn.InventoryReturnSnList.Where(t => t.DetailId == dtl.Id).ToList();
                var sns = snList.Select(t =>  t.SN).Distinct().ToList();
                // When a line has serials, their quantities must add up to exactly the line
                // quantity, e.g. serials of 1+1+1 need a line quantity of 3.
                if (snList.Count > 0 && snList.Sum(t => t.Qty) != dtl.Qty)
                {
                    throw new ValidationException(
                        "序列号汇总数量:[{0}]与明细行:[{1}]数量:[{2}]不相等".L10nFormat(snList.Sum(t => t.Qty),dtl.LendLineNo,dtl.Qty));
                }

                
                // Serial labels are moved to the line's location and LPN and flagged as newly
                // received. This happens before the batch-wide Shelved update at the end of the
                // audit.
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(sns, null,
                    dtl.StorageLocationId
                    , dtl.Lpn, states: null, isNewlyReceived: true);
                // Each serial row of the line becomes one ASN serial parameter, linked back by its
                // DetailId.
                invReturn.InventoryReturnSnList.Where(s => s.DetailId == dtl.Id).ForEach(s =>
                {
                    snDataParams.Add(new AsnSnDataParam() {Sn = s.SN, SourceDetailId = s.DetailId, Qty = s.Qty});
                });
                // Quantities for the same lend detail add up across lines and returns. For
                // example, 2 and 3 against lend detail 10 store 5 under key 10.
                if (!dicInvLendDtls.ContainsKey(dtl.LendDetailId))
                {
                    dicInvLendDtls.Add(dtl.LendDetailId, dtl.Qty);
                }
                else
                {
                    dicInvLendDtls[dtl.LendDetailId] += dtl.Qty;
                }
                // Every lot-less line is flagged as a new return, whatever its source lot.
                dtl.IsNewReturn = true;
            });
        }

        /// <summary>
        /// 审核出借返还单
        /// </summary>
        /// <param name="invReturnIds">返还单头id集合</param>
        public virtual void AuditInvReturnDatas(List<double> invReturnIds)
        {
            // Everything below runs in one WMS transaction. If anything throws before Complete,
            // none of the updates are committed.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<InventoryReturn>().Where(p => invReturnIds.Contains(p.Id))
                    .Execute(); //RowVersion乐观锁判断
                // Returns are read inside the transaction, so their state is checked as stored,
                // not as sent by the caller.
                var invReturns = GetInventoryReturns(invReturnIds);
                ValidateInventoryReturn(invReturns);
                //记录业务引擎数据
                var invCollectDataList = new List<InvCollectData>();
                // The current user's employee code is looked up once and stamped on every
                // inventory transaction.
                var employeeCode = AppRuntime.Service.Resolve<EmployeeController>()
                    .GetEmployeeCodeById(AppRuntime.IdentityId);
                var invReturnSnList = new List<string>();
                //生成上架收货单数据
                var asnDataParams = new List<CreateAsnDataParam>();
                //定义出借单明细Id与返还明细数量字典
                var dicInvLendDtls = new Dictionary<double, decimal>();
                // The first transaction configured for the InventoryReturn order type supplies the
                // TransactionId of every ASN built below.
                var transaction=AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.InventoryReturn).FirstOrDefault();
                invReturns.ForEach(p =>
                {
                    //获取物料库存数据
                    var itemStockDataDicts = AppRuntime.Service.Resolve<ItemExtController>()
                        .GetItemStockData(p.Detail.Select(t => t.ItemId).Distinct().ToList())
                        .ToDictionary(t => t.ItemId, t => t);
                    //校验返还数量
                    if (p.Detail.Any(q => q.Qty > q.NoReturnQty))
                    {
                        // Each line is checked on its own here. The per-lend-line sum is checked
                        // only at save time.
                        var lineNos = p.Detail.Where(q => q.Qty > q.NoReturnQty).Select(s => s.LendLineNo).Distinct().ToList();
                        throw new ValidationException(
                            "返还单:[{0}]明细行号:[{1}]的返还数不能大于未返还数!".L10nFormat(p.No, string.Join(",", lineNos)));
                    }

                  
                    // This list keeps growing across returns, so the label lookups for each return
                    // cover the serials of every return handled so far.
                    invReturnSnList.AddRange(p.InventoryReturnSnList.Select(s => s.SN).ToList());
                    var snLabels = AppRuntime.Service.Resolve<PackingLabelSnService>()
                        .GetLabelSnLocationDatas(invReturnSnList);
                    var labels = AppRuntime.Service.Resolve<PackingLabelExService>()
                        .GetLabelBaseDatas(invReturnSnList);
                    // Every serial found in label data must be in Shipped state. The message lists
                    // each offending serial once.
                    if (snLabels.Any(s => s.SNState != SNState.Shipped))
                        throw new ValidationException(
                            "序列号:[{0}]状态不是出库状态".L10nFormat(string.Join(",", snLabels.Where(s => s.SNState != SNState.Shipped).Select(s => s.Sn).Distinct().ToList())));
                    
                    // Lines with a lot post an inventory transaction here. Lot-less lines are
                    // handled afterwards by AuditNullLotReturnDetail.
                    p.Detail.Where(q=>q.LotId!=null).ForEach(dtl =>
                    {
                        ValidateReturnSnData(itemStockDataDicts, dtl, p);
                        // Checks and moves this line's serial labels. It throws when the line has
                        // serials but none of them has label data.
                        UpdateReturnSnData(p, dtl, snLabels, itemStockDataDicts);
                        invCollectDataList.Add(InvTransByInvReturn(p, dtl, employeeCode)); //业务引擎
                        //出借单生成返还明细
                        if (!dicInvLendDtls.ContainsKey(dtl.LendDetailId))
                        {
                            dicInvLendDtls.Add(dtl.LendDetailId, dtl.Qty);
                        }
                        else
                        {
                            dicInvLendDtls[dtl.LendDetailId] += dtl.Qty;
                        }
                        // A lot line is flagged as a new return only when its lot code differs
                        // from its SourceLot.
                        if(dtl.Lot.Code!=dtl.SourceLot) dtl.IsNewReturn = true;
                    });
                    // The lists are fresh for each return, so each return produces at most one
                    // ASN.
                    List<AsnDtlDataParam> dtlDataParams = new List<AsnDtlDataParam>();
                    List<AsnSnDataParam> snDataParams = new List<AsnSnDataParam>();
                    //批次为空的返还单明细
                    AuditNullLotReturnDetail(p, itemStockDataDicts,
                        dicInvLendDtls, dtlDataParams, snDataParams);
                    //有批次的已进行了序列号信息更新
                    //更新标签上数量
                    p.InventoryReturnSnList.ForEach(s =>
                    {
                        // Each label whose number equals a serial takes that serial row's
                        // quantity. The change is in memory only until the grouped update below.
                        labels.Where(t => t.No == s.SN).ForEach(t => { t.Qty = s.Qty; });
                    });
                    //更新序列号标签数量
                    labels.GroupBy(a => a.Qty).ForEach(a =>
                    {
                        AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(
                            a.Select(b => b.Id).ToList(), e =>
                            {
                                e.Set(f => f.Qty, a.Key);
                            }, OperateType.InventoryReturn, null);
                    });
                    // An ASN is built only when the return has lot-less lines.
                    if (dtlDataParams.Count > 0)
                    {
                        asnDataParams.Add(new CreateAsnDataParam()
                        {
                            No = p.No,
                            EnterpriseId = p.EnterpriseId,
                            WarehouseId = p.WarehouseId,
                            TransactionId = transaction.Id,
                            AsnDtlParamList = dtlDataParams,
                            AsnSnParamList = snDataParams
                        });
                    }
                    
                    
                    // The state is set in memory and persisted by the save after the loop.
                    p.ReturnState = ReturnState.Finished;
                });
                // Inventory transactions for the lot lines of all returns are posted in one call.
                if (invCollectDataList.Count > 0) AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(invCollectDataList);
                // All serials of the batch end in Shelved state, after the per-line label moves
                // above.
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(invReturnSnList,
                    SNState.Shelved);
                // Returns are saved before the ASN is created and before the lend documents are
                // updated.
                RepositoryFactory.Save(invReturns);
                //上架
                if (asnDataParams.Count > 0)AppRuntime.Service.Resolve<AsnController>().CreateGroundingAsnBill(asnDataParams);
                //更新出借状态
                var invLendNos = invReturns.Select(p => p.InvLendNo).Distinct().ToList();
                // Lend documents are loaded by the distinct lend numbers of the audited returns.
                var invLends = AppRuntime.Service.Resolve<InventoryLendController>().GetInventoryLendList(invLendNos);
                var invLendDtlIds = dicInvLendDtls.Select(p => p.Key).ToList();
                invLends.ForEach(p =>
                {
                    p.Detail.Where(q => invLendDtlIds.Contains(q.Id)).ForEach(dtl =>
                    {
                        // The summed quantity from both lot and lot-less lines is added. For
                        // example, ReturnQty 4 plus 5 returned gives 9.
                        if (dicInvLendDtls.TryGetValue(dtl.Id, out var qty))
                        {
                            dtl.ReturnQty = dtl.ReturnQty + qty;
                        }

                        // A lend line is finished only when its returned quantity exactly equals
                        // its lent quantity. With Qty 9 and ReturnQty 9, the flag is true.
                        dtl.IsFinish = dtl.ReturnQty == dtl.Qty;
                    });
                });
                // Lend documents are saved in the same scope, and Complete then commits the whole
                // audit.
                RepositoryFactory.Save(invLends);
                ts.Complete();
            }
        }


        /// <summary>
        /// 验证返还单明细序列号
        /// </summary>
        /// <param name="itemStockDataDicts"></param>
        /// <param name="inventoryReturn"></param>
        /// <param name="dtl"></param>
        private void ValidateReturnSnData(Dictionary<double, ItemStockData> itemStockDataDicts,
            InventoryReturnDetail dtl, InventoryReturn inventoryReturn)
        {
            // The serials of this line are checked: a serial-managed item needs some, other items
            // must have none.
            if (itemStockDataDicts.TryGetValue(dtl.ItemId, out var stockData))
            {
                // Unlike ValidateInvReturnSnData, this looks at the return's own serial rows
                // rather than label data, so serials without labels still count.
                if (stockData?.IsSerialNumber != null && stockData.IsSerialNumber.Value)
                {
                    if (!inventoryReturn.InventoryReturnSnList.Any(s => s.DetailId == dtl.Id))
                    {
                        throw new ValidationException("物料是序列号管理,序列号数据必须数量".L10N());
                    }
                }
                else
                {
                    if (inventoryReturn.InventoryReturnSnList.Any(s => s.DetailId == dtl.Id))
                    {
                        throw new ValidationException(NoSerialNoDataRequireMsg.L10N());
                    }
                }
            }
            else
            {
                if (inventoryReturn.InventoryReturnSnList.Any(s => s.DetailId == dtl.Id))
                {
                    throw new ValidationException(NoSerialNoDataRequireMsg.L10N());
                }
            }
        }

        /// <summary>
        /// 更新序列号信息
        /// </summary>
        /// <param name="p"></param>
        /// <param name="dtl"></param>
        /// <param name="snLabels"></param>
        /// <param name="itemStockDataDicts"></param>
        private void UpdateReturnSnData(InventoryReturn p, InventoryReturnDetail dtl, IList<LabelSnLocationData> snLabels,
            Dictionary<double, ItemStockData> itemStockDataDicts)
        {
            // Does nothing when the return, or this line, has no serial rows.
            if (p.InventoryReturnSnList.Count > 0)
            {
                var snList = p.InventoryReturnSnList.Where(t => t.DetailId == dtl.Id).ToList();
                if (snList.Count > 0)
                {
                    var sns = snList.Select(t =>  t.SN).Distinct().ToList();
                    // Only serials present in the label data are checked. If none of the line's
                    // serials has label data, the line is rejected.
                    var todoSnParams = snLabels.Where(t => sns.Contains(t.Sn)).ToList();
                    if (todoSnParams.Count > 0)
                        ValidateInvReturnSnData(itemStockDataDicts, dtl, todoSnParams);
                    else
                        throw new ValidationException("明细号有批次,输入的序列号必须存在".L10N());
                    // Serial quantities must sum exactly to the line quantity, the same rule used
                    // for lot-less lines.
                    if (snList.Sum(t => t.Qty) != dtl.Qty)
                    {
                        throw new ValidationException(
                            "序列号汇总数量:[{0}]与明细行:[{1}]数量:[{2}]不相等".L10nFormat(snList.Sum(t => t.Qty),dtl.LendLineNo,dtl.Qty));
                    }

                    // Labels are moved to the line's location and LPN only after both checks pass.
                    AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(sns, null,
                        dtl.StorageLocationId,
                        dtl.Lpn, states: null, isNewlyReceived: true);
                }
            }
        }

        #region 业务引擎

        /// <summary>
        /// Builds one inventory transaction record for a returned lot line. Stock goes into the
        /// line's LPN and location in Well state, with storer, project and task set to '*'. The
        /// return's TransactionId must be set, or reading Value throws.
        /// </summary>
        private InvCollectData InvTransByInvReturn(InventoryReturn invReturn, InventoryReturnDetail invDtl,
            string employeeNo)
        {
            //库存交易
            var stockTrans = new StockTrans
            {
                //排队数据
                ToLpn = invDtl.Lpn,
                ToLocationId = invDtl.StorageLocationId,
                ToOnhandState = OnhandState.Well,
                Qty = invDtl.Qty,
            };
            //事务数据
            var baseTransactionData = new InvTransactionData()
            {
                BillNo = invReturn.No,
                BillId = invReturn.Id,
                BillDetailNo = invDtl.LineNo,
                BillDetailId = invDtl.Id,
                EmployeeNo = employeeNo,
                Remark = string.Empty,
                SourceBillId = invReturn.SourceKey,
                SourceBillDtlId = invDtl.SourceKey,
                OrderType = invReturn.OrderType,
                EnterpriseId = invReturn.EnterpriseId,
                TransactionType = TransactionType.Return,
                TransactionId = invReturn.TransactionId.Value,
                StorerCode = "*",
                ProjectNo = "*",
                TaskNo = "*",
                OrderNo = string.Empty,
                SpecialTransMark = 0
            };
            //扩展属性数据
            InvCollectData invCollectDta = new InvCollectData()
            {
                item = invDtl.Item,
                lot = invDtl.Lot,
                stockTrans = stockTrans,
                baseTransactionData = baseTransactionData,
                ItemExtProp = invDtl.ItemExtProp,
                ItemExtPropName = invDtl.ItemExtPropName
            };

            // The record is only built here. AuditInvReturnDatas collects these records and posts
            // them together.
            return invCollectDta;
        }

        #endregion

        #endregion
    }
}
