/*
 * Manages lend bills that take stock out of a warehouse. A bill moves from Created to Audited to
 * Deliveryed and then to Closed, and each step checks that every listed bill is in the state
 * before it. ValidateInvLend checks the fields each state needs, including whether the serial
 * numbers match the selected on-hand stock. DeliverInvLendDatas builds one stock deduction per
 * detail line and posts them together with the serial state change and the saved bills in one
 * "WMS" transaction. The query methods return open detail lines for return screens and bills
 * filtered by number, state, warehouse, lender, owner, serial and date.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.BorrowLend.ViewModels;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 借出管理
    /// </summary>
    public class InventoryLendController : DomainController
    {
        /// <summary>
        /// 按查询条件获取仓库中未归还完的借货明细
        /// </summary>
        public virtual EntityList<InvLendDetailViewModel> GetInvLendDetailViewModels(InvLendDetailViewModelCriteria criteria)
        {
            // Only detail lines that are not finished and not fully returned, and whose bill
            // belongs to the requested warehouse, are selected. The other criteria narrow this set
            // further.
            var warehouseId = criteria.WarehouseId;
            var query = Query<InventoryLendDetail>().Where(p => !p.IsFinish && p.ReturnQty < p.Qty)
                .Exists<InventoryLend>((d, l) => l.Where(x => x.Id == d.InventoryLendId && x.WarehouseId == warehouseId));
            // Bill number and item code are substring matches, checked through an existence test
            // on the bill or the item table.
            if (!string.IsNullOrEmpty(criteria.InvLendNo))
                query.Exists<InventoryLend>((d, l) => l.Where(x => x.Id == d.InventoryLendId && x.No.Contains(criteria.InvLendNo)));
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Exists<CYVIVO.Items.Item>((d, i) => i.Where(x => x.Id == d.ItemId && x.Code.Contains(criteria.ItemCode)));
            // All matching rows are loaded without paging, so the view-model list is never paged
            // and can be large for a busy warehouse.
            var details = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // 库位、批次、LPN 取自库存视图，在内存中过滤
            var result = new EntityList<InvLendDetailViewModel>();
            foreach (var d in details)
            {
                // Location id must match exactly when given. The code, lot and LPN filters below
                // are substring matches, and a detail whose field is null is dropped whenever that
                // filter is set. For example, LotCode "A1" keeps a detail with lot "LA10" and
                // drops one with no lot.
                if (criteria.StorageLocationId != null && d.StorageLocationId != criteria.StorageLocationId.Value) continue;
                if (!string.IsNullOrEmpty(criteria.StorageLocationCode) && (d.StorageLocationCode == null || !d.StorageLocationCode.Contains(criteria.StorageLocationCode))) continue;
                if (!string.IsNullOrEmpty(criteria.LotCode) && (d.LotCode == null || !d.LotCode.Contains(criteria.LotCode))) continue;
                if (!string.IsNullOrEmpty(criteria.Lpn) && (d.Lpn == null || !d.Lpn.Contains(criteria.Lpn))) continue;
                // Each surviving detail becomes one view model that carries both Qty and
                // ReturnQty, so the caller can work out the remaining quantity itself.
                result.Add(new InvLendDetailViewModel
                {
                    LendDetailId = d.Id,
                    LineNo = d.LineNo,
                    ItemId = d.ItemId,
                    ItemCode = d.ItemCode,
                    ItemName = d.ItemName,
                    ItemSpecificationModel = d.ItemSpecificationModel,
                    ItemUnitName = d.ItemUnitName,
                    ItemExtProp = d.ItemExtProp,
                    ItemExtPropName = d.ItemExtPropName,
                    LotId = d.LotId,
                    LotCode = d.LotCode,
                    StorageLocationId = d.StorageLocationId,
                    StorageLocationCode = d.StorageLocationCode,
                    Lpn = d.Lpn,
                    Qty = d.Qty,
                    ExpectReturnDate = d.ExpectReturnDate,
                    ReturnQty = d.ReturnQty,
                });
            }
            // The result holds only details with Qty greater than ReturnQty and IsFinish false.
            // CloseInvLendDatas sets IsFinish, so closed bills disappear from here.
            return result;
        }

        /// <summary>
        /// 查询借出管理
        /// </summary>
        public virtual EntityList<InventoryLend> GetInventoryLendQueryDatas(InventoryLendCriteria criteria)
        {
            // The query is first limited to the warehouses the current employee is linked to, and
            // then the optional criteria are added one by one.
            var query = Query<InventoryLend>();
            //过滤用户权限仓库
            AppRuntime.Service.Resolve<WarehouseController>().ExistWarehouseEmplyee(query, InventoryLend.WarehouseIdProperty);
            //单据号
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            //借出状态
            if (criteria.LendState.HasValue)
                query.Where(p => p.LendState == criteria.LendState.Value);
            //仓库ID
            if (criteria.WarehouseId.HasValue)
                query.Where(p => p.WarehouseId == criteria.WarehouseId);
            //借出人
            if (!string.IsNullOrEmpty(criteria.Lender))
                query.Where(p => p.Lender.Contains(criteria.Lender));
            //货主ID
            if (criteria.EnterpriseId.HasValue)
                query.Where(p => p.EnterpriseId == criteria.EnterpriseId.Value);

            //序列号 关联借出序列号查询
            if (criteria.Sn.IsNotEmpty())
                query.Join<InventoryLendSn>((a, b) => a.Id == b.InventoryLendId && b.SN.Contains(criteria.Sn));
            //借出日期
            if (criteria.LendDate.BeginValue.HasValue)
                query.Where(p => p.LendDate >= criteria.LendDate.BeginValue);
            // Both date bounds are inclusive, and either one may be left open.
            if (criteria.LendDate.EndValue.HasValue)
                query.Where(p => p.LendDate <= criteria.LendDate.EndValue);

            // 排序
            query.OrderBy(criteria.OrderInfoList);
            // Ordering comes from the criteria and is applied before paging, so the page
            // boundaries follow the requested order.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取借出单号
        /// </summary>
        public virtual string GetInventoryLendNo()
        {
            // The numbering rule is read from the NoConfig setting registered for InventoryLend.
            // If there is no setting or no rule, a validation error is raised instead of a number.
            var setting = ConfigService.GetConfig(new NoConfig(), typeof(InventoryLend));
            if (setting == null || setting.BacodeRule == null)
                throw new ValidationException("未找到借出管理单号生成规则,请检查规则配置".L10N());
            // One segment is requested and the first is returned, or null if the rule produced
            // none.
            return AppRuntime.Service.Resolve<NumberRuleController>()
                .GenerateSegment(setting.BacodeRule.Id, 1)
                .FirstOrDefault();
        }

        /// <summary>
        /// 查询借出单
        /// </summary>
        public virtual EntityList<InventoryLend> GetInventoryLends(List<double> invLendIds)
        {
            // The ids are handed through SplitContains, and each call loads the bills whose Id is
            // in the list it receives, with view properties loaded.
            return invLendIds.SplitContains(ids => Query<InventoryLend>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 查询借出单
        /// </summary>
        public virtual EntityList<InventoryLend> GetInventoryLendList(List<string> invLendNos)
        {
            // Works the same way as the id overload, but matches on bill number.
            return invLendNos.SplitContains(nos => Query<InventoryLend>().Where(p => nos.Contains(p.No)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 借出需求数据
        /// </summary>
        /// <param name="invLendId">借出单ID</param>
        public virtual EntityList<LendRequire> GetLendRequireData(double invLendId)
        {
            // Returns every requirement line of the bill, without paging.
            return Query<LendRequire>().Where(p => p.InventoryLendId == invLendId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 借出明细
        /// </summary>
        /// <param name="invLendId">借出单ID</param>
        /// <param name="pagingInfo">分页对象</param>
        public virtual EntityList<InventoryLendDetail> GetInvLendDetailList(double invLendId, PagingInfo pagingInfo = null, string keyword = "")
        {
            // The keyword is matched only against the line number, as a substring, and an empty
            // keyword returns every detail of the bill.
            var q= Query<InventoryLendDetail>().Where(p => p.InventoryLendId == invLendId);
            if (keyword.IsNotEmpty())
            {
                q.Where(p=>p.LineNo.Contains(keyword) );
            }
           // A null pagingInfo returns all rows.
           return q.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 借出序列号
        /// </summary>
        /// <param name="invLendId">借出单ID</param>
        public virtual EntityList<InventoryLendSn> GetInvLendSnList(double invLendId)
        {
            // Returns all serial rows of the bill, without paging.
            return Query<InventoryLendSn>().Where(p => p.InventoryLendId == invLendId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 借出单校验
        /// </summary>
        public virtual InventoryLend ValidateInvLend(InventoryLend invLend)
        {
            // A bill that already exists must still have the state the caller loaded. A new bill
            // is not found here and skips this check.
            var invLendRead = RF.GetById<InventoryLend>(invLend.Id);
            if (invLendRead != null && invLendRead.LendState != invLend.LendState)
                throw new ValidationException("单据状态已变更,不能进行保存操作".L10N());

            // A Created bill is checked only on its requirement lines. Detail and serial rules
            // apply once the bill is Audited.
            if (invLend.LendState == LendState.Created)
            {
                if (invLend.LendRequireList.Count == 0) throw new ValidationException("借出需求数据不能为空".L10N());
                var itemIds = invLend.LendRequireList.Select(p => p.ItemId).Distinct().ToList();
                // Only items with extension properties enabled need ItemExtProp filled on their
                // requirement lines.
                var itemLists = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).Where(p => p.EnableExtendProperty).ToList();
                var extItemIds = itemLists.Select(p => p.Id).ToList();

                // 扩展属性校验
                if (invLend.LendRequireList.Where(p => extItemIds.Contains(p.ItemId)).Any(p => !p.ItemExtProp.IsNotEmpty()))
                {
                    // The message lists every extension-enabled requirement item, not only the
                    // ones whose property was left blank.
                    var itemCodes = itemLists.Select(p => p.Code).ToList();
                    throw new ValidationException("需求物料:[{0}]启用物料扩展属性，物料扩展属性栏位必填".L10nFormat(string.Join(",", itemCodes)));
                }

                if (invLend.LendRequireList.Any(p => p.ItemId <= 0 || p.ReqQty <= 0)) throw new ValidationException("借出需求物料不能为空或申请数量必须大于0".L10N());
                // Requirements are unique per item and extension value. Two lines for item 5 with
                // empty properties are rejected, while item 5 with "A" and item 5 with "B" are
                // accepted.
                if (invLend.LendRequireList.GroupBy(p => new { p.ItemId, p.ItemExtProp }).Any(p => p.Count() > 1)) throw new ValidationException("借出需求的物料不能重复".L10N());
            }
            if (invLend.LendState == LendState.Audited)
            {
                // Stock settings for the requirement items are loaded once and looked up by item
                // id during the serial checks below.
                var itemIds = invLend.LendRequireList.Select(p => p.ItemId).Distinct().ToList();
                //库存现存量数据批量加载
                var itemStockDataDicts = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);
                if (invLend.Detail.Count == 0) throw new ValidationException("借出明细数据不能为空".L10N());

                if (invLend.Detail.Any(p => p.ItemId <= 0 || p.Qty <= 0 || !p.ExpectReturnDate.HasValue))
                    throw new ValidationException("借出明细物料、借出数量、预计返还日期不能为空".L10N());
                // Details are linked to requirements by LendRequireId. For each requirement, every
                // linked detail must carry the same item, and their quantities summed must not
                // exceed ReqQty. For example, ReqQty 10 with details of 6 and 5 totals 11 and is
                // rejected. A detail with no matching requirement is not checked here.
                invLend.LendRequireList.ForEach(req =>
                {
                    var dtlList = invLend.Detail.Where(p => p.LendRequireId == req.Id).ToList();
                    if (dtlList.Any(p => (p.ItemId != req.ItemId))) throw new ValidationException("借出明细存在与需求不一致的物料".L10N());
                    if (dtlList.Sum(p => p.Qty) > req.ReqQty) throw new ValidationException("借出明细物料:[{0}]汇总借出数量:[{1}]大于需求申请数量:[{2}]".L10nFormat(req.ItemCode, dtlList.Sum(p => p.Qty), req.ReqQty));
                });
                // The duplicate key includes the on-hand row, so one item may appear several times
                // when each line takes stock from a different on-hand record.
                if (invLend.Detail.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.LotLpnOnhandId }).Any(p => p.Count() > 1))
                    throw new ValidationException("借出明细数据不能重复".L10N());
                if (invLend.InventoryLendSnList.GroupBy(p => p.SN).Any(p => p.Count() > 1))
                    throw new ValidationException("序列号数据不能重复".L10N());

                // Serial checks run only when the bill has serial rows at all. Each detail then
                // takes the serials linked to it through DetailId.
                invLend.Detail.ForEach(dtl =>
                {
                    if (invLend.InventoryLendSnList.Count > 0)
                    {
                        // Any serial row with an empty line number or serial rejects the whole
                        // bill.
                        if (invLend.InventoryLendSnList.Any(p => p.LineNo.IsNullOrEmpty() || p.SN.IsNullOrEmpty())) throw new ValidationException("借出序列号行号和序列号不能为空".L10N());
                        //所有该序列号行号下的序列号
                        var snList = invLend.InventoryLendSnList.Where(p => p.DetailId == dtl.Id).Select(p => p.SN).Distinct().ToList();
                        //序列号数据校验
                        if (snList.Count > 0)
                        {
                            var snLabels = AppRuntime.Service.Resolve<PackingLabelSnService>()
                                .GetLabelSnLocationDatas(snList);
                            // Every entered serial must exist in the serial-state data. If some
                            // are missing, the missing values are listed by comparing the entered
                            // list with the returned list.
                            if (snLabels.Count == 0)
                                throw new ValidationException("序列号数据不存在序列号状态表".L10N());
                            //录入的序列号数据数量
                            if (snLabels.Count != snList.Count)
                            {
                                var tempSnList = snLabels.Select(p => p.Sn).ToList();
                                var errorSnList = snList.Where(p => !tempSnList.Contains(p)).ToList();
                                throw new ValidationException("序列号:[{0}]数据不存在序列号状态表".L10nFormat(
                                    string.Join(",", errorSnList)));
                            }

                            //校验
                            ValidateLendSnData(itemStockDataDicts, dtl, snLabels);
                        }
                    }
                });
            }
            // Returns the same instance it was given, with no changes made.
            return invLend;
        }

        /// <summary>
        /// 序列号校验
        /// </summary>
        private void ValidateLendSnData(Dictionary<double, ItemStockData> itemStockDataDicts, InventoryLendDetail dtl,
            IList<LabelSnLocationData> snLabels)
        {
            // An item with no stock data, or one without serial management, must have no serial
            // labels. A serial-managed item must have at least one.
            if (itemStockDataDicts.TryGetValue(dtl.ItemId, out var itemData))
            {
                if (itemData?.IsSerialNumber == true)
                {
                    if (snLabels.Count == 0)
                        throw new ValidationException("序列号数据不存在或已作废".L10N());
                    // In exact-search mode each label must match the detail's item, location, lot
                    // and LPN taken from its on-hand row, have "*" for storer, project and task,
                    // and be in Normal on-hand state.
                    if (itemData.SerialModel == SerialModel.SerialExactSearch)
                    {
                        if (snLabels.Any(q =>
                            !(q.ItemId == dtl.ItemId
                            && q.StorageLocationId == dtl.LotLpnOnhand.StorageLocationId
                            && q.Lot == dtl.LotLpnOnhand.LotCode
                            && q.Lpn == dtl.LotLpnOnhand.Lpn
                            && q.StorerCode == "*"
                            && q.ProjectNo == "*"
                            && q.TaskNo == "*"
                            && q.OnhandState == OnhandState.Normal))
                        ) throw new ValidationException("借出序列号与借出明细行号:[{0}]不一致".L10nFormat(
                            dtl.LineNo));
                    }
                    else if (snLabels.Any(q =>
                        q.ItemId != dtl.ItemId
                        || q.Lot != dtl.LotLpnOnhand.LotCode
                        || q.StorerCode != "*"
                        || q.ProjectNo != "*"
                        || q.TaskNo != "*"
                        || q.OnhandState != OnhandState.Normal)
                    ) throw new ValidationException("借出序列号与借出明细行号:[{0}]不一致".L10nFormat(dtl.LineNo));
                }
                else if (snLabels.Count > 0)
                    throw new ValidationException("物料未勾选序列号管理,不需要输入序列号数据".L10N());
            }
            else if (snLabels.Count > 0)
                throw new ValidationException("物料未勾选序列号管理,不需要输入序列号数据".L10N());
        }

        /// <summary>
        /// 修改借出单数据
        /// </summary>
        /// <param name="billId">单据ID</param>
        /// <param name="lender">借出人</param>
        public virtual void EditBillData(double billId, string lender)
        {
            // The bill is loaded only to confirm that it exists. Only the Lender column is then
            // written, without a state check and without going through the repository save.
            var billRead = RF.GetById<InventoryLend>(billId,
                new EagerLoadOptions().LoadWithViewProperty());
            if (billRead == null)
            {
                throw new ValidationException("单据ID:[{0}]不存在".L10nFormat(billId));
            }
            if (string.IsNullOrWhiteSpace(lender))
            {
                throw new ValidationException("借出人不能为空".L10nFormat());
            }
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                var update = DB.Update<InventoryLend>();
                update.Set(p => p.Lender, lender);
                update.Where(p => p.Id == billId)
                    .Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public virtual void AuditInvLendDatas(List<double> invLendIds)
        {
            // An update with no assigned columns runs on the listed bills inside the transaction
            // before they are read. The state checks below use the rows read after it.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<InventoryLend>()
                    .Where(p => invLendIds.Contains(p.Id))
                    .Execute();

                var invLends = GetInventoryLends(invLendIds);
                //借出状态校验
                if (invLends.Any(p => p.LendState != LendState.Created))
                    throw new ValidationException(
                        "借出单:[{0}]状态不是创建状态，不能进行审核操作!".L10nFormat(
                            string.Join(",", invLends.Where(p => p.LendState != LendState.Created).Select(p => p.No).Distinct().ToList())));

                if (invLends.Any(p => !p.Lender.IsNotEmpty())) throw new ValidationException("借出人不能为空".L10N());
                if (invLends.Any(p => !p.LendDate.HasValue)) throw new ValidationException("借出时间不能为空".L10N());
                invLends.ForEach(p =>
                {
                    p.LendState = LendState.Audited;
                });

                // The new Audited state is saved for all the bills together, before the
                // transaction completes.
                RepositoryFactory.Save(invLends);
                tran.Complete();
            }
        }

        /// <summary>
        /// 发货
        /// </summary>
        public virtual void DeliverInvLendDatas(List<double> invLendIds)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Follows the same pattern as auditing: an update with no assigned columns on the
                // listed bills, then a read, then a state check that every bill is Audited.
                DB.Update<InventoryLend>()
                    .Where(p => invLendIds.Contains(p.Id))
                    .Execute();

                var invLends = GetInventoryLends(invLendIds);
                //借出状态校验
                if (invLends.Any(p => p.LendState != LendState.Audited))
                    throw new ValidationException(
                        "借出单:[{0}]状态不是审核状态，不能进行发货操作!".L10nFormat(
                            string.Join(",", invLends.Where(p => p.LendState != LendState.Audited).Select(p => p.No).Distinct().ToList())));

                var invCollectDataList = new List<InvCollectData>();
                // The employee code of the current identity is recorded on every stock transaction
                // built below.
                string picker = AppRuntime.Service.Resolve<EmployeeController>()
                    .GetEmployeeCodeById(AppRuntime.IdentityId);

                List<string> lendSnList = new List<string>();
                invLends.ForEach(p =>
                {
                    if (p.Detail.Count == 0) throw new ValidationException("借出单:[{0}]的明细不能为空".L10nFormat(p.No));
                    // A line that asks for more than the selected on-hand's available quantity
                    // stops the delivery, and the message reports only the first such line.
                    if (p.Detail.Any(q => q.Qty > q.AvailableQty))
                    {
                        var errorDtl = p.Detail.FirstOrDefault(q => q.Qty > q.AvailableQty);
                        throw new ValidationException("借出单:[{0}]明细行:[{1}]的借出数量:[{2}]大于选择的库存的可用数:[{3}]".L10nFormat(p.No, errorDtl.LineNo, errorDtl.Qty, errorDtl.AvailableQty));
                    }
                    var itemIds = new List<double>();
                    itemIds.AddRange(p.Detail.Select(q => q.ItemId).Distinct().ToList());
                    // Stock settings are loaded per bill, for the detail items of that bill only.
                    var itemStockDataDicts = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(q => q.ItemId, q => q);


                    // A serial row with quantity 0 anywhere on the bill blocks delivery of the
                    // bill.
                    if (p.InventoryLendSnList.Any(s => s.Qty == 0))
                        throw new ValidationException("存在数量为0的序列号，无法发货".L10N());

                    p.Detail.ForEach(dtl =>
                        {
                            // Here serials are matched to a detail by LineNo, whereas
                            // ValidateInvLend matches them by DetailId.
                            var snList = p.InventoryLendSnList.Where(sn => sn.LineNo == dtl.LineNo).Select(sn => sn.SN)
                                .Distinct().ToList();
                            var snLabels = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snList);

                            // When serials are entered, the quantities on their labels must add up
                            // exactly to the detail quantity. For example, Qty 3 with labels of 1
                            // and 1 totals 2 and is rejected.
                            if (snList.Count > 0)
                            {
                                if (snLabels.Sum(s => s.Qty) != dtl.Qty)
                                    throw new ValidationException("借出明细借出数量:[{0}]不等于序列号汇总数量:[{1}]".L10nFormat(
                                    dtl.Qty, snLabels.Sum(s => s.Qty)));
                            }

                            // Every label found must be in Stored state before it can be lent.
                            if (snLabels.Any(s => s.SNState != SNState.Stored))
                            {
                                var unStoreSns = snLabels.Where(s => s.SNState != SNState.Stored);
                                throw new ValidationException("序列号:[{0}]状态不是入库状态".L10nFormat(string.Join(",", unStoreSns.Select(s => s.Sn).Distinct().ToList())));
                            }

                            //校验
                            ValidateLendSnData(itemStockDataDicts, dtl, snLabels);

                            // Deductions are only collected at this point. Nothing touches stock
                            // until all bills and lines have passed validation.
                            invCollectDataList.Add(DeliverInvTransByInvLend(p, dtl, picker));

                        }
                    );
                    if (p.InventoryLendSnList.Count > 0)
                    {
                        // The serials of the bill are gathered so their state can be changed in
                        // one call after the stock deduction.
                        lendSnList.AddRange(p.InventoryLendSnList.Select(t => t.SN).Distinct().ToList());
                    }

                    p.LendRequireList.ForEach(q=>
                    {
                        // ShippingQty on each requirement is set to the sum of the detail
                        // quantities linked to it, and becomes 0 when no detail points to it.
                        q.ShippingQty = p.Detail.Where(t=>t.LendRequireId==q.Id).Sum(s=>s.Qty);
                    });

                    // The state change is only held in memory until the save that follows the
                    // stock and serial updates.
                    p.LendState = LendState.Deliveryed;
                });
                
                //发货
                AppRuntime.Service.Resolve<InvTransactionController>().DeductInvTransaction(invCollectDataList);

                //序列号数据更新状态
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(lendSnList, SNState.InventoryLend);

                // Order matters here. The stock deduction, the serial state change and the bill
                // save all run inside the same scope, after every check has passed.
                RepositoryFactory.Save(invLends);
                tran.Complete();
            }
        }

        /// <summary>
        /// 扣减库存主调方法
        /// </summary>
        private InvCollectData DeliverInvTransByInvLend(InventoryLend invLend, InventoryLendDetail invLendDtl, string employeeNo)
        {
            //1 立即处理
            var stockTrans = new StockTrans();
            // The source location and on-hand state come from the selected on-hand row, while the
            // LPN is taken from the detail itself.
            stockTrans.FromLocationId = invLendDtl.LotLpnOnhand.StorageLocationId;
            stockTrans.FromLpn = invLendDtl.Lpn;
            stockTrans.FromOnhandState = invLendDtl.LotLpnOnhand.State;
            // The whole detail quantity is deducted in one movement.
            stockTrans.Qty = invLendDtl.Qty;
            //3 库存事务信息组装
            var invTransactionData = new InvTransactionData();
            invTransactionData.BillNo = invLend.No;
            invTransactionData.BillId = invLend.Id;
            invTransactionData.BillDetailNo = invLendDtl.LineNo;
            invTransactionData.BillDetailId = invLendDtl.Id;
            invTransactionData.EmployeeNo = employeeNo;
            invTransactionData.Remark = string.Empty;
            // SourceKey on the bill and on the detail provides the source references of the
            // transaction.
            invTransactionData.SourceBillId = invLend.SourceKey;
            invTransactionData.SourceBillDtlId = invLendDtl.SourceKey;
            invTransactionData.OrderType = invLend.OrderType;
            invTransactionData.EnterpriseId = invLend.EnterpriseId;
            // All lend deductions are recorded as the InvLend transaction type.
            invTransactionData.TransactionType = TransactionType.InvLend;
            // TransactionId must already be set on the bill, because .Value throws when it is
            // null.
            invTransactionData.TransactionId = invLend.TransactionId.Value;
            // Storer, project and task are copied from the on-hand row, so the deduction hits the
            // same on-hand dimensions that were selected.
            invTransactionData.StorerCode = invLendDtl.LotLpnOnhand.StorerCode;
            invTransactionData.ProjectNo = invLendDtl.LotLpnOnhand?.ProjectNo;
            invTransactionData.TaskNo = invLendDtl.LotLpnOnhand?.TaskNo;
            invTransactionData.OrderNo = string.Empty;
            invTransactionData.SpecialTransMark = SpecialTransMark.Normal;

            //综合库存事务信息
            var invCollectData = new InvCollectData();
            // Item, lot, movement and transaction header are bundled with the extension property
            // for DeductInvTransaction.
            invCollectData.item = invLendDtl.Item;
            invCollectData.lot = invLendDtl.LotLpnOnhand.Lot;
            invCollectData.stockTrans = stockTrans;
            invCollectData.baseTransactionData = invTransactionData;
            invCollectData.ItemExtProp = invLendDtl.ItemExtProp;
            invCollectData.ItemExtPropName = invLendDtl.ItemExtPropName;
            return invCollectData;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public virtual void CloseInvLendDatas(List<double> invLendIds)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The same pattern is used before the read: an update with no assigned columns on
                // the listed bills, then a check that every bill is Deliveryed.
                DB.Update<InventoryLend>()
                    .Where(p => invLendIds.Contains(p.Id))
                    .Execute();

                var invLends = GetInventoryLends(invLendIds);
                //借出状态校验
                if (invLends.Any(p => p.LendState != LendState.Deliveryed))
                    throw new ValidationException(
                        "借出单:[{0}]状态不是发货状态，不能进行关闭操作!".L10nFormat(
                            string.Join(",",invLends.Where(p => p.LendState != LendState.Deliveryed).Select(p=>p.No).Distinct().ToList())));

                // A bill whose details are all finished is rejected. A bill with no details at all
                // counts as all finished here and is rejected too.
                if (invLends.Any(p => p.Detail.All(q => q.IsFinish)))
                    throw new ValidationException(
                        "借出单:[{0}]的借出明细已全部完工,不需要再进行关闭操作".L10nFormat(
                            string.Join(",",invLends.Where(p => p.Detail.All(q => q.IsFinish)).Select(p=>p.No).Distinct().ToList())));

                // Each bill needs at least one attached document giving the reason for closing.
                if (invLends.Any(p => p.InventoryLendDoc.Count == 0))
                {
                    throw new ValidationException(
                       "关闭操作需要上传关闭原因附件".L10N());
                }

                var invLendNoList = invLends.Select(p => p.No).Distinct().ToList();
                //未处理的归还单
                var invRetruns = AppRuntime.Service.Resolve<InventoryReturnController>().GetInventoryReturnByInvLendNos(invLendNoList);
                // Any return bill for these lend numbers that is still Created blocks closing.
                // Those returns must be handled first.
                if (invRetruns.Any(p => p.ReturnState == ReturnState.Created))
                    throw new ValidationException(
                        "需要先处理返还单:[{0}]才可以关闭借出单".L10nFormat(
                            string.Join(",",invRetruns.Where(p => p.ReturnState == ReturnState.Created).Select(p=>p.No).Distinct().ToList())));

                invLends.ForEach(p =>
                {
                    p.LendState = LendState.Closed;
                    // Marking every detail finished also removes these lines from
                    // GetInvLendDetailViewModels, which shows only unfinished lines.
                    p.Detail.ForEach(q => q.IsFinish = true);
                });

                // Bills and details are saved together, and the transaction completes only after
                // the save succeeds.
                RepositoryFactory.Save(invLends);
                tran.Complete();
            }
        }
    }
}
