/*
 * Manages stock-attribute adjustment bills: querying them, generating their numbers, approving
 * them and removing their serial-number rows. Approval loads the bills with their details and
 * serial rows, then checks each bill and each serial-numbered line. For every detail line it
 * builds a pair of inventory transaction records. One takes the quantity out under the old
 * attributes and the other puts it back under the new state, storer, project or task. All records
 * go to the inventory transaction controller in one call before the bills are saved as finished.
 * The id-based approval overloads wrap this work in a single "WMS" transaction scope.
 */
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存属性变更 Controller
    /// </summary>
    public class OnhandAdjustController : DomainController
    {
        /// <summary>
        /// 按查询条件获取库存调整单
        /// </summary>
        public virtual EntityList<OnhandAdjust> GetOnhandAdjusts(OnhandAdjustCriteria criteria)
        {
            // Each filter below is added only when its criterion has a value, so an empty criteria
            // object returns every bill, paged and ordered as requested. Text fields use Contains
            // for a partial match, while ids, states and types must match exactly.
            var query = Query<OnhandAdjust>();
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (criteria.State != null)
                query.Where(p => p.State == criteria.State.Value);
            if (criteria.OrderType != null)
                query.Where(p => p.OrderType == criteria.OrderType.Value);
            if (criteria.ReasonId != null)
                query.Where(p => p.ReasonId == criteria.ReasonId);
            if (criteria.WarehouseId != null)
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (!string.IsNullOrEmpty(criteria.SourceBillNo))
                query.Where(p => p.SourceBillNo.Contains(criteria.SourceBillNo));
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Date bounds are inclusive on both ends, and either end may be given alone. For
            // example, a begin value with no end value keeps every bill created on or after that
            // moment.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.BeginValue != null)
                query.Where(p => p.TransDate >= criteria.TransDate.BeginValue.Value);
            if (criteria.TransDate != null && criteria.TransDate.EndValue != null)
                query.Where(p => p.TransDate <= criteria.TransDate.EndValue.Value);
            // 明细条件：物料、货主、库存状态
            if (criteria.ItemId != null)
                query.Exists<OnhandAdjustDetail>((a, d) => d.Where(p => p.OnhandAdjustId == a.Id && p.ItemId == criteria.ItemId.Value));
            // Each detail condition is a separate Exists subquery. A bill therefore matches when
            // some detail has the item and some detail, possibly a different one, has the storer
            // code or stock state.
            if (!string.IsNullOrEmpty(criteria.StorerCode))
                query.Exists<OnhandAdjustDetail>((a, d) => d.Where(p => p.OnhandAdjustId == a.Id && p.StorerCode.Contains(criteria.StorerCode)));
            if (criteria.OnhandState != null)
                query.Exists<OnhandAdjustDetail>((a, d) => d.Where(p => p.OnhandAdjustId == a.Id && p.OnhandState == criteria.OnhandState.Value));
            // Ordering is applied after all filters so paging runs over the filtered, sorted set;
            // view properties are eager-loaded for display.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据ids获取对象数据
        /// </summary>
        /// <param name="idLists"></param>
        /// <returns></returns>
        public virtual EntityList<OnhandAdjust> GetOnhandAdjusts(List<double> idLists)
        {
            // The ids are translated into an IN-style condition over bill Id. Ids that match no
            // bill are simply absent from the result, with no error.
            return Query<OnhandAdjust>().Where(p => idLists.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取库存属性变更生成的单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetNo()
        {
            // The numbering rule is looked up by the OnhandAdjust type. A missing config or a
            // config without a barcode rule stops generation with a validation error instead of
            // returning an empty number.
            var rule = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(OnhandAdjust));
            if (rule == null || rule.BacodeRule == null)
                throw new ValidationException("未找到库存属性变更单号生成规则,请检查规则配置".L10N());
            // Asks the number-rule controller for exactly one segment and returns the first. If
            // the generator yields nothing, FirstOrDefault returns null.
            return AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(rule.BacodeRule.Id, 1).FirstOrDefault();
        }

        #region 审批
        /// <summary>
        /// Only the Finish state is rejected, so bills in any other state pass and can be approved.
        /// This stops a finished bill from posting its stock transactions twice.
        /// </summary>
        private void Validate(OnhandAdjust bill)
        {
            if (bill.State == OnhandAdjustState.Finish)
                throw new ValidationException("单据【{0}】已完工，无法审批".L10nFormat(bill.No));
        }

        /// <summary>
        /// 获取事务处理数据
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual BaseTransactionData GetTransData(OnhandAdjust bill, OnhandAdjustDetail dtl, string empCode)
        {
            // Shared header for both transaction records of a detail line, linking each record
            // back to the bill and line. The task level is always LPN and the task number starts
            // empty. The audit loop then overwrites the storer, project and task fields as each
            // record needs.
            var baseTransactionData = new BaseTransactionData()
            {
                BillNo = bill.No,
                BillId = bill.Id,
                BillDetailNo = dtl.LineNo,
                BillDetailId = dtl.Id,
                ProjectNo = dtl.ProjectNo,
                TaskNo = string.Empty,
                OrderType = bill.OrderType,
                TransactionId = bill.TransactionId,
                TransactionType = TransactionType.OnhandAdjust,
                EmployeeNo = empCode,
                TaskLevel = TaskLevel.Lpn
            };

            return baseTransactionData;
        }

        /// <summary>
        /// 库存属性序列号变更库存校验
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="lableSns"></param>
        public virtual void ValitationSnOnhand(OnhandAdjustDetail dtl, IList<LabelSnLocationData> lableSns)
        { }

        /// <summary>
        /// 变更单序列号校验
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="itemStockData"></param>
        /// <param name="snList"></param>
        private void ValitationSn(OnhandAdjustDetail dtl, ItemStockData itemStockData, List<OnhandAdjustSn> snList)
        {
            //由于只有一个序列号,单据控制能够按照数量分摊到SN上校验,正式创建单据只有一条明细

            var snService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var packingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // All serial checks and updates run only when the item's stock data marks it as
            // serial-numbered; missing stock data (null) skips the whole block.
            if (itemStockData?.IsSerialNumber == true)
            {
                //数量一致
                if (dtl.AdjustQty != snList.Sum(p => p.Qty))
                    throw new ValidationException("明细行【{0}】序列号数量与行变更数量不一致".L10nFormat(dtl.LineNo));
                //物料、批次一致
                var labelBases = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDataExts(snList.Select(p => p.No).ToList());
                // Every label must carry the line's item and its lot code; the lot is read through
                // dtl.Lot, so the line needs a loaded lot.
                if (labelBases.Any(p => p.ItemId != dtl.ItemId || p.Lot != dtl.Lot.Code))
                {
                    var temp = labelBases.Where(p => p.ItemId != dtl.ItemId || p.Lot != dtl.Lot.Code).ToList();
                    throw new ValidationException("序列号:{0}与明细行的物料或批次不一致;".FormatArgs(string.Join(",", temp)));
                }
                //已报废
                if (labelBases.Any(p => p.IsScrapped))
                {
                    var snTemps = labelBases.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                    throw new ValidationException("明细行【{0}】存在已报废序列号条码:{1}".L10nFormat(dtl.LineNo, string.Join(",", snTemps)));
                }

                var labelSnLocationDatas = snService.GetLabelSnLocationDatasByLabelIds(labelBases.Select(p => p.Id).ToList());

                ValitationSnOnhand(dtl, labelSnLocationDatas);//支持自定义检查

                // Every serial number must still be in the Allocation state. Any label in another
                // state makes the whole line fail.
                if (labelSnLocationDatas.Any(p => p.SNState != SNState.Allocation))
                {
                    throw new ValidationException("明细行【{0}】存在不是分配状态序列号".L10nFormat(dtl.LineNo));
                }

                //已集箱/集托/集件
                packingLabelExService.CheckCollectSns(labelBases.Select(p => p.No).Distinct().ToList());

                // Runs only after all checks pass. It writes the line's new storer, project, task
                // and stock state onto the labels and returns them from Allocation to Existence.
                snService.UpdatePackingLabelSns(labelBases.Select(p => p.No).ToList(), storerCode: dtl.NewStorerCode, projectNo: dtl.NewProjectNo, taskNo: dtl.NewTaskNo, onhandState: dtl.NewOnhandState, snState: SNState.Existence);
            }
        }

        /// <summary>
        /// 审批
        /// </summary>
        public virtual void AuditOnhandAdjust(List<double> idLists)
        {
            // Bills are loaded before the scope opens. The approval itself, including every bill
            // in the list, commits or rolls back as one unit.
            EntityList<OnhandAdjust> billList = GetOnhandAdjusts(idLists);

            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                AuditOnhandAdjust(billList);

                scope.Complete();
            }

        }

        /// <summary>
        /// 审批，来源单号不为空时写入各单据
        /// </summary>
        public virtual void AuditOnhandAdjust(List<double> idLists, string sourceBillNo)
        {
            EntityList<OnhandAdjust> billList = GetOnhandAdjusts(idLists);
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The source bill number is written only when one is given, and is saved inside
                // the same scope before approval. A failed approval therefore also discards this
                // change.
                if (!string.IsNullOrEmpty(sourceBillNo))
                {
                    billList.ForEach(p => p.SourceBillNo = sourceBillNo);
                    RepositoryFactory.Save(billList);
                }
                AuditOnhandAdjust(billList);
                scope.Complete();
            }
        }

        /// <summary>
        /// 审批
        /// </summary>
        public virtual void AuditOnhandAdjust(EntityList<OnhandAdjust> billList)
        {
            // Opens no transaction of its own, so callers must supply the scope. The id-based
            // overloads above do this.
            var transactionController = AppRuntime.Service.Resolve<InvTransactionController>();

            List<InvCollectData> datas = new List<InvCollectData>();

            // Details and item stock data are fetched once for all bills and matched in memory.
            // This avoids one query per bill or per item.
            EntityList<OnhandAdjustDetail> details = GetOnhandAdjustDetails(billList.Select(p => p.Id).ToList());
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            // ToDictionary needs unique keys, which the Distinct on item ids before the call
            // provides.
            var itemStockDataDic = itemExtController.GetItemStockData(details.Select(p => p.ItemId).Distinct().ToList()).ToDictionary(p => p.ItemId);
            List<string> sns = new List<string>();
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            billList.ForEach(bill =>
            {
                Validate(bill);

                // Loads all serial rows of the bill. The per-line lists below are filtered from
                // this same list, so edits made to them are saved by the Save call after the loop.
                var onhandSnList = GetOnhandAdjustSns(bill.Id, null);

                details.Where(f => f.OnhandAdjustId == bill.Id).ForEach(dtl =>
                {
                    var itemStockData = itemStockDataDic.ContainsKey(dtl.ItemId) ? itemStockDataDic[dtl.ItemId] : null;

                    //序列号处理
                    var curSnList = onhandSnList.Where(p => p.OnhandAdjustId == bill.Id && p.OnhandAdjustDetailId == dtl.Id).ToList();
                    // Copies the line's new attributes onto each of its serial rows before
                    // validation. This means the saved serial rows record the values the labels
                    // were moved to.
                    curSnList.ForEach(p =>
                    {
                        p.NewOnhandState = dtl.NewOnhandState;
                        p.NewProjectNo = dtl.NewProjectNo;
                        p.NewTaskNo = dtl.NewTaskNo;
                        p.NewStorerCode = dtl.NewStorerCode;
                    });

                    ValitationSn(dtl, itemStockData, curSnList);

                    InvCollectData inData = new InvCollectData();
                    // The first record uses only "From" fields, so it takes AdjustQty out of the
                    // line's location and LPN under the old stock state. It keeps the old storer,
                    // project and task set just below.
                    StockTrans stockIn = new StockTrans()
                    {
                        FromLocationId = dtl.StorageLocationId,
                        FromLpn = dtl.Lpn,
                        FromOnhandState = dtl.OnhandState,
                        Qty = dtl.AdjustQty.Value
                    };
                    inData.baseTransactionData = GetTransData(bill, dtl, employeeCode);//为了原先原有状态已经被报废的情况,指定与原来一致
                    inData.baseTransactionData.StorerCode = dtl.StorerCode;
                    inData.baseTransactionData.ProjectNo = dtl.ProjectNo;
                    inData.baseTransactionData.TaskNo = dtl.TaskNo;
                    inData.item = dtl.Item;
                    inData.lot = dtl.Lot;
                    inData.stockTrans = stockIn;
                    // State validation is turned off on both records. This lets stock whose
                    // current state would normally block a move still be adjusted.
                    inData.isValidateState = false;
                    inData.ItemExtProp = dtl.ItemExtProp;
                    inData.ItemExtPropName = dtl.ItemExtPropName;
                    datas.Add(inData);

                    InvCollectData outData = new InvCollectData();
                    StockTrans stockOut = new StockTrans()
                    {
                        ToLocationId = dtl.StorageLocationId,
                        ToLpn = dtl.Lpn,
                        ToOnhandState = bill.OrderType == OnhandAdjustOrderType.Onhand ? dtl.NewOnhandState : dtl.OnhandState,
                        Qty = dtl.AdjustQty.Value
                    };
                    outData.baseTransactionData = GetTransData(bill, dtl, employeeCode);
                    outData.baseTransactionData.StorerCode = dtl.StorerCode;
                    outData.baseTransactionData.ProjectNo = dtl.ProjectNo;
                    outData.baseTransactionData.TaskNo = dtl.TaskNo;
                    // Exactly one attribute changes per bill type. For example, a Storer-type bill
                    // returns the quantity under NewStorerCode while project, task and state stay
                    // as they were.
                    if (bill.OrderType == OnhandAdjustOrderType.Storer)
                        outData.baseTransactionData.StorerCode = dtl.NewStorerCode;
                    if (bill.OrderType == OnhandAdjustOrderType.ProjectNo)
                        outData.baseTransactionData.ProjectNo = dtl.NewProjectNo;
                    if (bill.OrderType == OnhandAdjustOrderType.TaskNo)
                        outData.baseTransactionData.TaskNo = dtl.NewTaskNo;
                    outData.item = dtl.Item;
                    outData.lot = dtl.Lot;
                    outData.stockTrans = stockOut;
                    outData.isValidateState = false;
                    outData.ItemExtProp = dtl.ItemExtProp;
                    outData.ItemExtPropName = dtl.ItemExtPropName;
                    datas.Add(outData);
                });

                // Saved per bill, after every line's serial rows have been updated and validated.
                RepositoryFactory.Save(onhandSnList);

                if (onhandSnList.Any())
                {
                    sns.AddRange(onhandSnList.Select(t => t.No).Distinct().ToList());
                }

                //任务状态修改
                bill.State = OnhandAdjustState.Finish;
                bill.AuditById = AppRuntime.IdentityId;
                bill.AuditDate = DateTime.Now;

                // Uses the shared detail list but filters it to this bill's own lines inside the
                // call.
                UpdateOnhandAdjustLpn(bill, details);
            });

            // Runs once for all bills together, and only when at least one serial number was
            // collected.
            if (sns.Any())
            {
                AppRuntime.Service.Resolve<PackingLabelAssignController>().DeleteHigestLabelAssigns(sns, TransType.OnhandAdjust, TransType.Onhand);  //库存属性变更删掉所有高层次条码分配明细
            }

            // All in/out pairs of all bills are posted in a single call. A failure here leaves the
            // bills unsaved and, under the caller's scope, rolls back the label updates too.
            transactionController.InvTransaction(datas);

            RepositoryFactory.Save(billList);
        }

        /// <summary>
        /// Passes this bill's distinct LPNs to the pile controller, tagged with the bill number.
        /// Blank LPNs and the "*" placeholder are skipped, so lines without a real LPN don't update
        /// piles.
        /// </summary>
        private void UpdateOnhandAdjustLpn(OnhandAdjust bill, EntityList<OnhandAdjustDetail> details)
        {
            var service = AppRuntime.Service.Resolve<PileController>();

            var lpns = details.Where(p => p.OnhandAdjustId == bill.Id && p.Lpn.IsNotEmpty() && p.Lpn != "*")
                .Select(p => p.Lpn).Distinct().ToList();

            service.UpdatePiles(lpns, bill.No, BusinessType.OnhandAdjust);
        }
        #endregion

        #region 获取定义关系的数据/通用方法等

        /// <summary>
        /// 获取对应的明细数据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<OnhandAdjustDetail> GetOnhandAdjustDetails(double billId)
        {
            // Returns an empty list when the bill has no details; view properties are eager-loaded
            // for display.
            return Query<OnhandAdjustDetail>().Where(p => p.OnhandAdjustId == billId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取对应的明细数据
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public virtual EntityList<OnhandAdjustDetail> GetOnhandAdjustDetails(List<double> billIds)
        {
            return Query<OnhandAdjustDetail>().Where(p => billIds.Contains(p.OnhandAdjustId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取对应的明细数据
        /// </summary>
        /// <param name="onhandAdjustId"></param>
        /// <param name="lineNo"></param>
        /// <returns></returns>
        public virtual OnhandAdjustDetail GetOnhandAdjustDetailData(double onhandAdjustId, string lineNo)
        {
            // Looks up a single line by bill and line number. It returns null when no line
            // matches.
            return Query<OnhandAdjustDetail>().Where(p => p.OnhandAdjustId == onhandAdjustId && p.LineNo == lineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取对应的序列号
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<OnhandAdjustSn> GetOnhandAdjustSns(double billId, PagingInfo pagingInfo = null)
        {
            // Filters by bill id, not by row id; a null paging info returns every serial row of
            // the bill.
            return Query<OnhandAdjustSn>().Where(p => p.OnhandAdjustId == billId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<OnhandAdjustSn> GetOnhandAdjustSns(List<double> ids)
        {
            var result = new EntityList<OnhandAdjustSn>();
            // The ids are split into chunks and one query runs per chunk. The results are added to
            // a single list, so a long id list doesn't become one oversized IN condition.
            DataProcessEx.SplitDataExecute<double>(ids, sons =>
            {
                result.AddRange(Query<OnhandAdjustSn>().Where(p => sons.Contains(p.Id)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty()));
            });
            return result;
        }

        public virtual int GetOnhandAdjustDtlSnCount(List<double> dtlIds)
        {
            int count = 0;
            // Duplicate detail ids are removed first, so each detail's serial rows are counted
            // only once. The per-chunk counts are then added together.
            dtlIds.Distinct().SplitDataExecute(pDtlIds =>
            {
                count += Query<OnhandAdjustSn>().Where(p => pDtlIds.Contains(p.OnhandAdjustDetailId)).Count();
            });
            return count;
        }


        /// <summary>
        /// 根据单据ID和序列号查询
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public virtual OnhandAdjustSn GetOnhandAdjustSn(double billId, string sn)
        {
            // Matches a serial number within one bill, so the same number on another bill isn't
            // returned; the result is null when none matches.
            return Query<OnhandAdjustSn>().Where(p => p.OnhandAdjustId == billId && p.No == sn).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void OnhandAdjustSnDeleteData(List<double> snIdList)
        {
            var snService = AppRuntime.Service.Resolve<PackingLabelSnService>();

            EntityList<OnhandAdjustSn> adjustSns = GetOnhandAdjustSns(snIdList);

            // Deletion is all-or-nothing. If even one row belongs to a bill that is no longer in
            // the Create state, nothing is deleted. Each row's parent bill is read through its
            // navigation property.
            if (adjustSns.Any(p => p.OnhandAdjust.State != OnhandAdjustState.Create))
                throw new ValidationException("序列号对应的单据状态不是创建,无法删除！".L10N());

            // An empty or fully unmatched id list falls through here and does nothing.
            if (adjustSns.Count > 0)
            {
                var snStr = adjustSns.Select(p => p.No).ToList();

                using (var scope = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // Inside one scope, the labels are first returned to the Existence state, then
                    // the serial rows are marked deleted and saved. Both steps therefore commit
                    // together.
                    snService.UpdatePackingLabelSnState(snStr, SNState.Existence);

                    adjustSns.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                    RepositoryFactory.Save(adjustSns);



                    if (snStr.Any()) AppRuntime.Service.Resolve<PackingLabelAssignController>().DeleteHigestLabelAssigns(snStr, TransType.Onhand, TransType.Onhand);  //库存属性变更删掉所有高层次条码分配明细

                    scope.Complete();
                }

            }
        }
        #endregion
    }
}
