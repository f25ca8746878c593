/*
 * Manages delivery notes in the WMS shipment module: it queries notes, their detail lines and
 * their stock assignments, and carries a note from selecting stock through to posting. Selected
 * on-hand stock is saved as DeliveryNoteAssign rows. Submitting reads those rows (or the note's
 * lines) and builds audited sale-out ShippingOrders with details and, in the per-line path,
 * assignments that are already picked. The new order ids go to ShippingOrderController after the
 * orders are created. Posting and un-posting only check the linked SaleOutSO states inside an
 * InvOrgs.WithAll scope and then publish a DeliveryNoteEvent (EventType 1 or 2). Most writes run
 * in a "WMS" transaction scope, and a scheduled alert pushes WeChat messages for notes whose
 * newest shipping serial is over three hours old.
 */
using Configs = CYVIVO.WMS.Shipment.Deliverys.Configs;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.InvOrg;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Enums;
using CYVIVO.Core.QyWechat;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Sap;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.InvReservations;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// Every query below goes through this.Query/DB.Query. Every multi-row write is wrapped in
    /// DbAccesserFactory.TransactionScope("WMS"), except AdjustPostingDate,
    /// DeleteDeliveryNoteAssign, UpdateUnCreateQty and the change-log writer, which save directly.
    /// </summary>
    public class DeliveryNoteController : DomainController
    {


        /// <summary>
        /// Loads notes whose No is in noList. The list is handed to SplitContains, which calls the
        /// delegate with a list of numbers; each call filters by No and eager-loads view
        /// properties.
        /// </summary>
        public virtual EntityList<DeliveryNote> GetDeliveryNotesByNo(List<string> noList)
        {
            // The delegate must use its own argument (nos), not noList, so that each call filters
            // only by the numbers it was given.
            return noList.SplitContains<DeliveryNote, string>((nos) =>
              this.Query<DeliveryNote>().Where(p => nos.Contains(p.No)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty()));
        }


        /// <summary>
        /// The ids are matched against DeliveryNoteId, not the detail Id. The result is therefore
        /// every detail line of the listed notes, with view properties loaded.
        /// </summary>
        public virtual EntityList<DeliveryNoteDetail> GetDeliveryNoteDetailList(List<double> IdList)
        {
            return IdList.SplitContains<DeliveryNoteDetail, double>((Ids) =>
              this.Query<DeliveryNoteDetail>().Where(p => Ids.Contains(p.DeliveryNoteId)).ToList((PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 按查询条件获取交货单列表
        /// </summary>
        public virtual EntityList<DeliveryNote> GetLists(DeliveryNoteCriteria criteria)
        {
            // Each criterion below adds its condition to the same query only when it is set.
            // Conditions accumulate on query, and unset criteria add nothing. String criteria
            // match as substrings through Contains.
            var query = this.Query<DeliveryNote>();
            //单号
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            //状态
            if (criteria.OrderState.HasValue)
                query.Where(p => p.OrderState == criteria.OrderState.Value);
            //是否发货
            if (criteria.IsShipping.HasValue)
                query.Where(p => p.IsShipping == criteria.IsShipping.Value);
            //送达方
            if (!string.IsNullOrEmpty(criteria.FinalCustomer))
                query.Where(p => p.FinalCustomer.Code.Contains(criteria.FinalCustomer) || p.FinalCustomer.Name.Contains(criteria.FinalCustomer));
            //销售订单、物料编码：按明细过滤
            if (!string.IsNullOrEmpty(criteria.OrderNo) || !string.IsNullOrEmpty(criteria.ItemCode))
            {
                // Order number and item code live on the detail lines. They are resolved first
                // into a set of note ids, and the header query is then restricted to those ids.
                var dtlQuery = this.Query<DeliveryNoteDetail>();
                if (!string.IsNullOrEmpty(criteria.OrderNo))
                    dtlQuery.Where(p => p.OrderNo.Contains(criteria.OrderNo));
                if (!string.IsNullOrEmpty(criteria.ItemCode))
                    dtlQuery.Where(p => p.Item.Code.Contains(criteria.ItemCode));
                // The matching details are read unpaged into memory, and Distinct removes repeated
                // ids from notes with several matching lines. If no detail matches, noteIds is
                // empty, so the header query returns no notes.
                var noteIds = dtlQuery.ToList().Select(p => p.DeliveryNoteId).Distinct().ToList();
                query.Where(p => noteIds.Contains(p.Id));
            }
            //日期
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.BeginValue.HasValue) query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
            // Each date range is inclusive at both ends, and either bound may be given alone. For
            // example, a begin value of 1 Jan with no end value keeps every note dated 1 Jan or
            // later.
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.EndValue.HasValue) query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.PostingDate != null && criteria.PostingDate.BeginValue.HasValue) query.Where(p => p.PostingDate >= criteria.PostingDate.BeginValue.Value);
            if (criteria.PostingDate != null && criteria.PostingDate.EndValue.HasValue) query.Where(p => p.PostingDate <= criteria.PostingDate.EndValue.Value);
            if (criteria.ForeignContainerDate != null && criteria.ForeignContainerDate.BeginValue.HasValue) query.Where(p => p.ForeignContainerDate >= criteria.ForeignContainerDate.BeginValue.Value);
            if (criteria.ForeignContainerDate != null && criteria.ForeignContainerDate.EndValue.HasValue) query.Where(p => p.ForeignContainerDate <= criteria.ForeignContainerDate.EndValue.Value);
            if (criteria.DomesticVehicleDate != null && criteria.DomesticVehicleDate.BeginValue.HasValue) query.Where(p => p.DomesticVehicleDate >= criteria.DomesticVehicleDate.BeginValue.Value);
            if (criteria.DomesticVehicleDate != null && criteria.DomesticVehicleDate.EndValue.HasValue) query.Where(p => p.DomesticVehicleDate <= criteria.DomesticVehicleDate.EndValue.Value);

            // Sorting and paging come entirely from the criteria, so an empty OrderInfoList or a
            // null PagingInfo leaves that step to the query defaults.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Turns a value into text for embedding inside a single-quoted SQL literal by doubling
        /// each single quote, so a'b becomes a''b. Convert.ToString returns an empty string for a
        /// null object, so a null value is embedded as ''.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Toggles IsShipping on each listed note. Clearing the flag needs no check, but setting it
        /// requires every production order bound to the note's lines to pass the fixture pull-off
        /// checks below. Notes are saved only after the loop, so one ValidationException rolls back
        /// the whole batch.
        /// </summary>
        public virtual void UpdateIsShipping(List<double> noteIds)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                EntityList<DeliveryNote> notes = this.Query<DeliveryNote>().Where(p => noteIds.Contains(p.Id)).ToList();

                foreach (DeliveryNote note in notes)
                {
                    if (note.IsShipping)
                    {
                        note.IsShipping = false;
                    }
                    else
                    {

                        //发货校验
                        #region
                        //查询是否有工单绑定
                        List<string> No = new List<string>();
                        // Each detail line is resolved to production order numbers in its own raw
                        // query. The line's OrderNo is matched to CONTRACT_NO and its OrderLineNo
                        // to CONTRACT_LINE_NO, and only non-phantom rows of the current inventory
                        // org are kept.
                        EntityList<DeliveryNoteDetail> deliveryNoteDetailList = this.Query<DeliveryNoteDetail>().Where(p => p.DeliveryNoteId == note.Id).ToList();
                        foreach (DeliveryNoteDetail item in deliveryNoteDetailList)
                        {
                            using (IDbAccesser accesserPO = DbAccesserFactory.Create("WMS"))
                            {
                                string sql = $@"select
                                        po.NO
                                    from PRODUCTION_VOLUME pv
                                    inner join PRODUCTION_DESIGN pd on pv.PRODUCTION_DESIGN_ID = pd.ID
                                    inner join PROD_NOTE_ORDER po on pv.PRODUCTION_NOTE_ID = po.ID
                                    and pd.CONTRACT_NO = '{EscapeSqlValue(item.OrderNo)}'
                                    and pv.CONTRACT_LINE_NO = '{EscapeSqlValue(item.OrderLineNo)}'
                                    and pv.IS_PHANTOM = 0
                                    and pv.INV_ORG_ID = {AppRuntime.InvOrg}
                                    and pd.IS_PHANTOM = 0
                                    and pd.INV_ORG_ID = {AppRuntime.InvOrg}
                                    and po.IS_PHANTOM = 0
                                    and po.INV_ORG_ID = {AppRuntime.InvOrg}";
                                // A fresh accessor is created per detail line and disposed by the
                                // using block. Rows from every line are gathered into No and then
                                // de-duplicated, so a production order shared by two lines is
                                // checked once.
                                DataTable dtPO = accesserPO.ExecuteDataTable(sql);
                                if (dtPO.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dtPO.Rows.Count; i++)
                                    {
                                        // The NO column is cast directly to string and appended
                                        // for the checks that follow.
                                        string poNo = (string)dtPO.Rows[i]["NO"];
                                        No.Add(poNo);
                                    }
                                }

                            }
                        }
                        //去重
                        No = No.Distinct().ToList();

                        //校验是否作废拔脱力结果未出
                        foreach (string n in No)
                        {
                            // First check: an unreleased inspection bill (IS_RELEASE null or 0)
                            // for this production order that has no INSPECTION_RESULT yet blocks
                            // shipping immediately.
                            using (IDbAccesser accesserPQC = DbAccesserFactory.Create("WMS"))
                            {
                                string sqlPQC = $@"select
                                    NO
                                from PQC_FIXTRURE_INSP_BILL
                                where PRODUCTION_NOTE_NO = '{EscapeSqlValue(n)}'
                                and (IS_RELEASE is null or IS_RELEASE = 0)
                                and INSPECTION_RESULT is null
                                and IS_PHANTOM = 0
                                and INV_ORG_ID = {AppRuntime.InvOrg}";
                                DataTable dtPQC = accesserPQC.ExecuteDataTable(sqlPQC);
                                if (dtPQC.Rows.Count > 0)
                                {
                                    throw new ValidationException("工装拔脱力测试结果未出，无法发货，请联系质保");
                                }
                            }

                            //制令单是否有质保异常单（拔脱力不合格）
                            Boolean pqcResult = false;
                            // Second check: an unreleased bill with INSPECTION_RESULT = 2 and
                            // SOLUTION_TYPE null or not 1 does not block by itself. It only sets
                            // pqcResult, which sends the order to the quality-exception check
                            // below.
                            using (IDbAccesser dbAccesser = DbAccesserFactory.Create("WMS"))
                            {
                                string sql = $@"select
                                    NO
                                from PQC_FIXTRURE_INSP_BILL
                                where PRODUCTION_NOTE_NO = '{EscapeSqlValue(n)}'
                                and (IS_RELEASE is null or IS_RELEASE = 0)
                                and INSPECTION_RESULT = 2
                                and (SOLUTION_TYPE is null OR SOLUTION_TYPE <> 1)
                                and IS_PHANTOM = 0
                                and INV_ORG_ID = {AppRuntime.InvOrg}";
                                DataTable dtPQC = dbAccesser.ExecuteDataTable(sql);
                                if (dtPQC.Rows.Count > 0)
                                {
                                    pqcResult = true;
                                }
                            }

                            //校验作废工单是否有对应的质保异常单
                            if (pqcResult)
                            {
                                // Loads the quality-exception detail rows for the production order
                                // whose header has LAWM_SOURCE = 11 and whose detail status is not
                                // 4. If pqcResult is set but this query returns no rows, nothing
                                // is thrown and the order passes.
                                using (IDbAccesser dbAccesser = DbAccesserFactory.Create("WMS"))
                                {
                                    string sql = $@"select
                                        qd.LAWN_DETAIL_STATUS,qd.SOLUTION_TYPE,qd.RE_INSPECTION_RESULT
                                    from QUALITY_EXCEPTIONS_LAWN_DEL qd
                                    inner join QUALITY_EXCEPTIONS_LAWN ql on qd.LAWN_ID = ql.ID
                                    inner join PROD_NOTE_ORDER po on po.ID = ql.PRODUCTION_NOTE_ID
                                    where po.NO = '{EscapeSqlValue(n)}'
                                    and ql.LAWM_SOURCE = 11
                                    and qd.LAWN_DETAIL_STATUS <> 4
                                    and qd.IS_PHANTOM = 0
                                    and qd.INV_ORG_ID = {AppRuntime.InvOrg}
                                    and ql.IS_PHANTOM = 0
                                    and ql.INV_ORG_ID = {AppRuntime.InvOrg}
                                    and po.IS_PHANTOM = 0
                                    and po.INV_ORG_ID = {AppRuntime.InvOrg}";
                                    // Every returned row must pass the test below; the first
                                    // failing row throws and aborts the whole toggle.
                                    DataTable dt = dbAccesser.ExecuteDataTable(sql);
                                    if (dt.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                        {
                                            //异常状态
                                            int status = 0;
                                            // NULL columns are read as 0. A NULL status can
                                            // therefore never satisfy status == 3, and that row
                                            // throws.
                                            if (dt.Rows[i]["LAWN_DETAIL_STATUS"] != DBNull.Value)
                                            {
                                                status = Convert.ToInt32(dt.Rows[i]["LAWN_DETAIL_STATUS"]);
                                            }
                                            //处理方式
                                            int solution = 0;
                                            if (dt.Rows[i]["SOLUTION_TYPE"] != DBNull.Value)
                                            {
                                                solution = Convert.ToInt32(dt.Rows[i]["SOLUTION_TYPE"]);
                                            }
                                            //重检结果
                                            int res = 0;
                                            if (dt.Rows[i]["RE_INSPECTION_RESULT"] != DBNull.Value)
                                            {
                                                res = Convert.ToInt32(dt.Rows[i]["RE_INSPECTION_RESULT"]);
                                            }

                                            // A row passes only when status is 3 and either the
                                            // solution type or the re-inspection result is 1. For
                                            // example, status 3, solution 0, result 1 passes,
                                            // while status 2 with any solution throws.
                                            if (status == 3 && (solution == 1 || res == 1))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                throw new ValidationException("工装拔脱力测试结果不合格，无法发货，请联系质保");
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        #endregion

                        // Reached only after every production order for the note has passed all
                        // checks.
                        note.IsShipping = true;
                    }

                }


                // All toggled notes are saved in one call, so the on and off changes of the batch
                // commit together.
                RepositoryFactory.Save(notes);
                tran.Complete();
            }
        }
        /// <summary>
        /// 提交交货单明细ID
        /// </summary>
        /// <param name="detailIdList"></param>
        public virtual void SubmitDeliveryNoteDetail(List<double> detailIdList)
        {
            // Ids of the created shipping orders are collected outside the transaction. They are
            // used after commit to confirm the assignments.
            List<double> outShippingOrderIdList = new List<double>();
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                ItemController itemController = AppRuntime.Service.Resolve<ItemController>();
                PackageController packageController = AppRuntime.Service.Resolve<PackageController>();

                // The submitted lines are expected to belong to one delivery note, because the
                // header is later taken from the first line only.
                EntityList<DeliveryNoteDetail> dnDtlList = this
                    .Query<DeliveryNoteDetail>()
                    .Where((p => detailIdList.Contains(p.Id)))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                // A line with nothing left to create cannot be submitted, and neither can one
                // already assigned up to its ordered quantity.
                if (dnDtlList.Any((p => p.UnCreateQty == 0M)))
                {
                    throw new ValidationException("未建单数等于0，无法提交。");
                }
                if (dnDtlList.Any((p => p.AssignQty >= p.ExpectQty)))
                {
                    throw new ValidationException("交货单分配数大于等于订货数，不允许提交。");
                }

                // With an empty or unmatched id list, no line fails the checks above, and First
                // throws InvalidOperationException here.
                DeliveryNote deliveryNote = dnDtlList.First().DeliveryNote;

                // Stock assignments saved by SaveDnDtlAndSoAssignData are the source of the
                // shipping quantities. At least one must exist across the submitted lines.
                EntityList<DeliveryNoteAssign> assignList = this
                    .Query<DeliveryNoteAssign>()
                    .Where((p => detailIdList.Contains(p.DeliveryNoteDetailId)))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (assignList.Count == 0)
                {
                    throw new ValidationException("库存明细不能为空。");
                }

                foreach (DeliveryNoteDetail dtl in dnDtlList)
                {
                    // The assigned quantity per line may not exceed its UnCreateQty. UnCreateQty
                    // is then recomputed from ExpectQty, not reduced. For example, with ExpectQty
                    // 100 and assignments of 30 and 20, sumQty is 50 and UnCreateQty becomes 50.
                    decimal sumQty = assignList.Where(p => p.DeliveryNoteDetailId == dtl.Id).Sum(p => p.AvailableQty);
                    if (sumQty > dtl.UnCreateQty)
                    {
                        throw new ValidationException("需求数{0}大于未建单数{1}，不允许提交".L10nFormat(sumQty, dtl.UnCreateQty));
                    }
                    dtl.UnCreateQty = dtl.ExpectQty - sumQty;

                    //633
                    if (dtl.MoveType == "633")
                    {
                        // Lines with move type "633" get no shipping order. Their assigned and
                        // remaining quantities are therefore recorded directly on the line.
                        dtl.AssignQty = sumQty;
                        dtl.RemainingQty = dtl.UnCreateQty;
                    }

                    RepositoryFactory.Save(dtl);
                }

                //非633
                var g = assignList.Where(p => p.DeliveryNoteDetail.MoveType != "633").GroupBy(a => new { a.WarehouseId, a.DeliveryNoteDetail.MoveType });
                foreach (var item in g)
                {
                    // Each order is created already Audited and released by the current identity.
                    // It points back to the delivery note through SourceNo and SourceType, and its
                    // transaction type is the default for SaleOut with the group's move type.
                    ShippingOrder so = new ShippingOrder();
                    so.GenerateId();
                    so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(OrderType.SaleOut);
                    so.OrderType = OrderType.SaleOut;
                    so.Transaction = AppRuntime.Service.Resolve<TransactionController>().GetDefaultTransactionBy(OrderType.SaleOut, item.Key.MoveType);
                    so.OrderState = ShippingOrderState.Audited;
                    so.PriorityType = PriorityType.Normal;
                    so.ShippingWareHouseId = item.Key.WarehouseId;
                    so.DeliveryDate = deliveryNote.DeliveryDate;
                    so.CustomerId = deliveryNote.CustomerId;
                    so.IsRelease = true;
                    so.ReleaseDate = DateTime.Now;
                    so.ReleaserId = AppRuntime.IdentityId;
                    so.SourceNo = deliveryNote.No;
                    so.SourceType = Inventory.Task.SourceType.DeliveryNote;
                    so.RequireNo = "";
                    so.EnterpriseId = null;
                    so.CreateBy = AppRuntime.IdentityId;
                    so.UpdateBy = AppRuntime.IdentityId;
                    // "*" is the default shipper, used unless the reserved-stock branch below
                    // replaces it.
                    so.ShipperCode = "*";
                    so.ShipperName = "*";

                    //保留货主处理

                    if (item.First().DeliveryNoteDetail.IsSpecial.IsNullOrEmpty())
                    {
                        // The shipper is replaced by the reservation storer code only when the
                        // group's first line has an empty IsSpecial, the current inventory org is
                        // 1610 and the note posts to 1020. That storer must exist as an enabled
                        // customer, and its name is copied.
                        if (AppRuntime.InvOrg.Value.ToString() == "1610" && deliveryNote.PostingInvOrg == "1020")
                        {
                            string storerCode = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                            so.ShipperCode = storerCode;
                            Customer customer = AppRuntime.Service.Resolve<CustomerController>().GetEnableCustomer(storerCode);
                            if (customer == null)
                            {
                                throw new ValidationException("货主[{0}]不存在!".L10nFormat(so.ShipperCode));
                            }
                            so.ShipperName = customer.Name;
                        }
                    }

                    // The order id is recorded for ConfirmAssignShippingOrder, which runs after
                    // the transaction.
                    RepositoryFactory.Save(so);
                    outShippingOrderIdList.Add(so.Id);
                    // Within an order, one detail is created per item and delivery-line number.
                    // Several assignments of the same line therefore become one detail with
                    // several shipping assignments.
                    var soDtlGroup = item.GroupBy(p => new { p.ItemId, p.LineNo });

                    EntityList<ItemPackageRule> rules = packageController.GetDefaultItemPackageRuleByItemId(item.Select(p => p.ItemId).ToList());
                    EntityList<ItemPackageRuleDetail> masterUnitDetails = packageController
                        .GetMasterUnitItemPackageRuleDetails(rules.Select(q => q.Id).Distinct().ToList());

                    // Detail line numbers restart at 1 for each shipping order.
                    int soDetailIndex = 0;
                    foreach (var soDtlKey in soDtlGroup)
                    {
                        ShippingOrderDetail soDetail = new ShippingOrderDetail();
                        soDetail.GenerateId();
                        soDetailIndex++;
                        soDetail.LineNo = soDetailIndex.ToString();
                        soDetail.ShippingOrderId = so.Id;
                        soDetail.ShippingOrder = so;
                        soDetail.OrderNo = deliveryNote.No;
                        // The source line number is taken from the delivery-note line of the
                        // group's first assignment.
                        soDetail.OrderLineNo = soDtlKey.First().DeliveryNoteDetail.LineNo;
                        soDetail.ItemId = soDtlKey.Key.ItemId;
                        soDetail.OrderState = ShippingOrderState.Audited;
                        // The detail's expected quantity is the sum of its assignments. For
                        // example, assignments of 5 and 7 give ExpectQty 12, with AssignQty
                        // starting at 0.
                        soDetail.ExpectQty = soDtlKey.Sum(p => p.AvailableQty);
                        soDetail.AssignQty = 0;

                        // An enabled assignment rule and turnover rule must exist for the item,
                        // warehouse, order type and customer. A missing rule throws and rolls back
                        // every order created so far.
                        AssignRule assRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                        if (assRule == null) throw new ValidationException("未配置默认分配规则".L10N());
                        soDetail.AssignRuleId = assRule.Id;

                        TurnOverRule turnoverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                        if (turnoverRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                        soDetail.TurnOverRuleId = turnoverRule.Id;
                        RepositoryFactory.Save(soDetail);
                        so.ShippingOrderDetailList.Add(soDetail);

                        foreach (var assIttem in soDtlKey)
                        {
                            ShippingOrderAssign soa = new ShippingOrderAssign();
                            soa.GenerateId();
                            // AssignId continues the highest numeric suffix already in this
                            // order's in-memory assignment list. For example, existing D1, D2 and
                            // D3 give D4, and the first assignment of a new order is D1. Numbering
                            // runs across all details of the order.
                            int index = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                            soa.AssignId = "D" + (index + 1).ToString().Trim();
                            soa.AssignDate = DateTime.Now;
                            soa.AssignerId = AppRuntime.IdentityId;
                            soa.AssignQty = assIttem.AvailableQty;
                            soa.IsConfirm = false;
                            soa.IsManual = true;
                            soa.IsPicking = false;
                            soa.ItemId = soDtlKey.Key.ItemId;
                            soa.LotId = assIttem.LotId;
                            soa.SourceStorageLocationId = assIttem.StorageLocationId;
                            // The LPN comes from the assignment's own on-hand navigation; the
                            // on-hand record itself is re-read just below.
                            soa.Lpn = assIttem.LotLpnOnhand.Lpn;
                            // The on-hand record is re-read by id. It must still exist, be
                            // Available and hold at least the assigned quantity, or the submission
                            // fails.
                            LotLpnOnhand ootLotLpnOnhand = RF.GetById<LotLpnOnhand>(assIttem.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());

                            if (ootLotLpnOnhand == null || ootLotLpnOnhand.State != Inventory.Onhands.OnhandState.Available)
                                throw new ValidationException("没有可用的库存!");
                            if (ootLotLpnOnhand.AvailableQty < soa.AssignQty)
                                throw new ValidationException("没有可用的库存不足!");
                            soa.LotLpnOnhandId = ootLotLpnOnhand.Id;
                            // The picking and shipping fields copy the assignment's lot, LPN,
                            // location and quantity, and the target location equals the source
                            // location.
                            soa.PickerId = AppRuntime.IdentityId;
                            soa.PickingDate = DateTime.Now;
                            soa.PickingLotId = soa.LotId;
                            soa.PickingLotLpnOnhandId = ootLotLpnOnhand.Id;
                            soa.PickingLpn = soa.Lpn;
                            soa.PickingStorageLocationId = soa.SourceStorageLocationId;
                            soa.PickingQty = soa.AssignQty;
                            soa.ShipperId = AppRuntime.IdentityId;
                            soa.ShippingDate = DateTime.Now;
                            soa.TargetLpn = "*";
                            soa.TargetStorageLocationId = soa.SourceStorageLocationId;
                            soa.ShippingOrderDetailId = soDetail.Id;
                            soa.ShippingOrderId = so.Id;
                            soa.ItemExtPropName = soDetail.ItemExtPropName;
                            soa.ItemExtProp = soDetail.ItemExtProp;
                            so.ShippingOrderAssignList.Add(soa);
                            RepositoryFactory.Save(soa);
                        }
                    }
                }

                // Every submitted line is re-read and set UnderExecution, "633" lines included,
                // whether or not a shipping order was created for it.
                foreach (double id in detailIdList)
                {
                    DeliveryNoteDetail dtl = RF.GetById<DeliveryNoteDetail>(id);
                    dtl.OrderState = DeliveryNoteState.UnderExecution;
                    RepositoryFactory.Save(dtl);
                }

                // The header moves to UnderExecution together with its lines, within the same
                // transaction.
                deliveryNote.OrderState = DeliveryNoteState.UnderExecution;
                RepositoryFactory.Save(deliveryNote);

                tran.Complete();
            }

            // Runs after the scope has completed, so the confirmation is not part of that
            // transaction. It is skipped when only "633" lines were submitted.
            if (outShippingOrderIdList.Count > 0)
                AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(outShippingOrderIdList);
        }

        /// <summary>
        /// 提交交货单
        /// </summary>
        /// <param name="deliveryId"></param>
        public virtual void SubmitDeliveryNote(double deliveryId)
        {
            // Submits a whole note without stock assignments. Lines are reset to UnderExecution
            // with zero quantities, and one shipping order per move type is created in warehouse
            // Z113. Assignment, confirmation and picking then run before the transaction commits.
            List<double> outShippingOrderIdList = new List<double>();
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                ItemController itemController = AppRuntime.Service.Resolve<ItemController>();
                PackageController packageController = AppRuntime.Service.Resolve<PackageController>();


                EntityList<DeliveryNoteDetail> dnDtlList = this
                    .Query<DeliveryNoteDetail>()
                    .Where(p => p.DeliveryNoteId == deliveryId)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                // Any line with UnCreateQty 0 blocks the whole note. An id with no lines reaches
                // First and throws InvalidOperationException.
                if (dnDtlList.Any(p => p.UnCreateQty == 0))
                {
                    throw new ValidationException("未建单数等于0，无法提交。");
                }
                DeliveryNote deliveryNote = dnDtlList.First().DeliveryNote;

                // Assigned, remaining, uncreated and shipped quantities are all reset to 0 on each
                // line before the orders are built.
                foreach (DeliveryNoteDetail dtl in dnDtlList)
                {
                    dtl.OrderState = DeliveryNoteState.UnderExecution;
                    dtl.AssignQty = 0;
                    dtl.RemainingQty = 0;
                    dtl.UnCreateQty = 0;
                    dtl.ShippingQty = 0;
                    RepositoryFactory.Save(dtl);
                }

                deliveryNote.OrderState = DeliveryNoteState.UnderExecution;
                RepositoryFactory.Save(deliveryNote);

                //根据仓位创建
                Warehouse warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode("Z113");
                // Every order is created in the warehouse with code Z113, and the submission fails
                // if it cannot be found.
                if (warehouse == null)
                {
                    throw new ValidationException("仓库[Z113]不存在。");
                }

                // Grouping is by move type only, and "633" lines are included here, unlike in
                // SubmitDeliveryNoteDetail.
                var g = dnDtlList.GroupBy(d => new { d.MoveType });
                foreach (var item in g)
                {
                    ShippingOrder so = new ShippingOrder();
                    so.GenerateId();
                    so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(OrderType.SaleOut);
                    so.OrderType = OrderType.SaleOut;
                    so.Transaction = AppRuntime.Service.Resolve<TransactionController>().GetDefaultTransactionBy(OrderType.SaleOut, item.Key.MoveType);
                    so.OrderState = ShippingOrderState.Audited;
                    so.PriorityType = PriorityType.Normal;
                    so.ShippingWareHouseId = warehouse.Id;
                    so.DeliveryDate = deliveryNote.DeliveryDate;
                    so.CustomerId = deliveryNote.CustomerId;
                    so.IsRelease = true;
                    so.ReleaseDate = DateTime.Now;
                    so.ReleaserId = AppRuntime.IdentityId;
                    so.SourceNo = deliveryNote.No;
                    so.SourceType = Inventory.Task.SourceType.DeliveryNote;
                    so.RequireNo = "";
                    so.EnterpriseId = null;
                    so.CreateBy = AppRuntime.IdentityId;
                    so.UpdateBy = AppRuntime.IdentityId;

                    //保留货主处理
                    if (deliveryNote.PostingInvOrg == "1020")
                    {
                        // Notes posting to 1020 take the reservation storer code as shipper code,
                        // and the shipper name is not set in this branch. All other notes use "*"
                        // for both code and name.
                        so.ShipperCode = AppRuntime.Service.Resolve<InvReservationController>().GetInvReservationStorerCode();
                    }
                    else
                    {
                        so.ShipperCode = "*";
                        so.ShipperName = "*";
                    }

                    RepositoryFactory.Save(so);
                    outShippingOrderIdList.Add(so.Id);
                    // Detail line numbers restart at 1 for each shipping order.
                    int index = 0;
                    foreach (DeliveryNoteDetail dtl in item)
                    {
                        double itemId = dtl.ItemId;

                        EntityList<ItemPackageRule> rules = packageController.GetDefaultItemPackageRuleByItemId(item.Select(p => p.ItemId).ToList());

                        EntityList<ItemPackageRuleDetail> masterUnitDetails = packageController
                            .GetMasterUnitItemPackageRuleDetails(rules.Select(q => q.Id).Distinct().ToList());

                        ShippingOrderDetail soDetail = new ShippingOrderDetail();
                        soDetail.GenerateId();
                        index++;
                        soDetail.LineNo = index.ToString();
                        soDetail.ShippingOrderId = so.Id;
                        soDetail.ShippingOrder = so;
                        soDetail.OrderNo = deliveryNote.No;
                        soDetail.OrderLineNo = dtl.LineNo;
                        soDetail.ItemId = itemId;
                        soDetail.OrderState = ShippingOrderState.Audited;
                        // Each detail asks for the full ordered quantity of its delivery-note
                        // line. AssignQty starts at 0 and is filled by AssignShippingOrder.
                        soDetail.ExpectQty = dtl.ExpectQty;
                        soDetail.AssignQty = 0;
                        // An enabled assignment rule and turnover rule must exist for the item,
                        // warehouse, order type and customer, or everything rolls back.
                        AssignRule assRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                        if (assRule == null) throw new ValidationException("未配置默认分配规则".L10N());
                        soDetail.AssignRuleId = assRule.Id;

                        TurnOverRule turnoverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                        if (turnoverRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                        soDetail.TurnOverRuleId = turnoverRule.Id;
                        RepositoryFactory.Save(soDetail);
                        so.ShippingOrderDetailList.Add(soDetail);
                    }

                    // The header is saved again after its details have been added to its list.
                    RepositoryFactory.Save(so);
                }
                if (outShippingOrderIdList.Count > 0)
                {
                    // The order of calls matters: assign, then confirm, then pick. All three run
                    // inside the scope, so a failure in any of them rolls back the note and its
                    // orders.
                    AppRuntime.Service.Resolve<ShippingOrderController>().AssignShippingOrder(outShippingOrderIdList);
                    AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(outShippingOrderIdList);
                    AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrder(outShippingOrderIdList);
                }

                tran.Complete();
            }

        }


        public virtual EntityList<SelectOnhandViewModel> GetSelectOnhandDnViewModels(SelectOnhandDnCritreia critreia)
        {
            EntityList<SelectOnhandViewModel> SelectOnhandViewModels = new EntityList<SelectOnhandViewModel>();
            // Only on-hand rows with positive available quantity and state value 1 are offered.
            var dbWhere = DB.Query<LotLpnOnhand>("i").Where(p => p.AvailableQty > 0 && (int)p.State == 1);
            var query = dbWhere.Join<Item>((x, i) => x.ItemId == i.Id);

            // The location must be neither out-locked nor count-locked and must have LibraryType
            // 0.
            query.Join<StorageLocation>((x, s) => x.StorageLocationId == s.Id && !s.IsOutLock && !s.IsCountLock && (int)s.LibraryType == 0);

            // Warehouse J003 is excluded, and so are warehouses of category W09. Warehouses with a
            // null category are kept.
            query.Where(p => p.Warehouse.Code != "J003" && (p.Warehouse.Category != "W09" || p.Warehouse.Category == null));

            // A warehouse filter applies only for a positive id.
            if (critreia.WarehouseId != null && critreia.WarehouseId > 0)
                query.Where(p => p.WarehouseId == critreia.WarehouseId);

            if (critreia.ItemCode.IsNotEmpty())
                query.Where<Item>((x, i) => i.Code.Contains(critreia.ItemCode));

            if (critreia.ItemName.IsNotEmpty())
                query.Where<Item>((x, i) => i.Name.Contains(critreia.ItemName));

            if (critreia.LotCode.IsNotEmpty())
                query.Where(p => p.LotCode.Contains(critreia.LotCode));

            if (critreia.ProjectNo.IsNotEmpty())
                query.Where(p => p.ProjectNo.Contains(critreia.ProjectNo));

            if (critreia.ShipperCode.IsNotEmpty())
                query.Where(p => p.StorerCode.Contains(critreia.ShipperCode));

            // Paging comes from the criteria, with view properties eagerly loaded so that item,
            // location and warehouse codes can be copied.
            var LotLpnOnhands = query.ToList(critreia.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // An empty page returns an empty list without a total count.
            if (!LotLpnOnhands.Any()) return SelectOnhandViewModels;
            foreach (var lotLpnOnhand in LotLpnOnhands)
            {
                SelectOnhandViewModels.Add(new SelectOnhandViewModel()
                {
                    AvailableQty = lotLpnOnhand.AvailableQty,
                    ItemId = lotLpnOnhand.ItemId,
                    ItemCode = lotLpnOnhand.ItemCode,
                    ItemName = lotLpnOnhand.ItemName,
                    ItemExtProp = lotLpnOnhand.ItemExtProp,
                    ItemExtPropName = lotLpnOnhand.ItemExtPropName,
                    ItemUnitName = lotLpnOnhand.ItemUnit,
                    WarehouseId = lotLpnOnhand.WarehouseId,
                    WarehouseCode = lotLpnOnhand.Warehouse?.Code,
                    StorageLocationId = lotLpnOnhand.StorageLocationId,
                    LocCode = lotLpnOnhand.StorageLocationCode,
                    Lpn = lotLpnOnhand.Lpn,
                    LotId = lotLpnOnhand.LotId,
                    LotCode = lotLpnOnhand.LotCode,
                    OnhandState = lotLpnOnhand.State,
                    StorerCode = lotLpnOnhand.StorerCode,
                    ProjectNo = lotLpnOnhand.ProjectNo,
                    TaskNo = lotLpnOnhand.TaskNo,
                    LotAtt01 = lotLpnOnhand.LotAtt01,
                    LotAtt02 = lotLpnOnhand.LotAtt02,
                    LotAtt03 = lotLpnOnhand.LotAtt03,
                    LotAtt04 = lotLpnOnhand.LotAtt04,
                    LotAtt05 = lotLpnOnhand.LotAtt05,
                    Qty = lotLpnOnhand.Qty,
                    ExpectQty = lotLpnOnhand.Qty >= critreia.ExpectQty ? critreia.ExpectQty : 0,
                    AllottedQty = lotLpnOnhand.AllottedQty,
                    FreezingQty = lotLpnOnhand.FreezingQty,
                    CreateBy = lotLpnOnhand.CreateByName,
                    CreateDate = lotLpnOnhand.CreateDate,
                    UpdateBy = lotLpnOnhand.UpdateByName,
                    UpdateDate = lotLpnOnhand.UpdateDate,
                    OnhandId = lotLpnOnhand.Id

                }); ;
            }

            // The total count falls back to the page size when the query reports no total.
            SelectOnhandViewModels.SetTotalCount(LotLpnOnhands.TotalCount > 0 ? LotLpnOnhands.TotalCount : LotLpnOnhands.Count);
            return SelectOnhandViewModels;
        }
        /// <summary>
        ///  保存交货单明细及出库分配
        /// </summary>
        /// <param name="dnDtl"></param>
        /// <param name="models"></param>
        public virtual void SaveDnDtlAndSoAssignData(DeliveryNoteDetail dnDtl, List<SelectOnhandViewModel> models)
        {
            // Saves one DeliveryNoteAssign per selected on-hand row for the given line.
            // SubmitDeliveryNoteDetail later reads these rows. A model without a requested
            // quantity aborts the whole save, and an empty list commits nothing.
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                foreach (var model in models)
                {
                    if (!model.ExpectQty.HasValue)
                    {
                        throw new ValidationException("需求数不能为空。");
                    }

                    // The requested quantity is stored as AvailableQty. StorageAreaId receives the
                    // location id as well, and ProjectNo takes the line's order number rather than
                    // the model's.
                    var ass = new DeliveryNoteAssign
                    {
                        DeliveryNoteId = dnDtl.DeliveryNoteId,
                        DeliveryNoteDetailId = dnDtl.Id,
                        LineNo = dnDtl.LineNo,
                        ItemId = dnDtl.ItemId,
                        LotLpnOnhandId = model.OnhandId,
                        AvailableQty = model.ExpectQty.Value,
                        WarehouseId = model.WarehouseId,
                        StorageAreaId = model.StorageLocationId,
                        StorageLocationId = model.StorageLocationId,
                        LotCode = model.LotCode,
                        LotId = model.LotId,
                        ProjectNo = dnDtl.OrderNo,
                        TaskNo = model.TaskNo,
                        VolumeNo = model.VolumeNo,
                    };
                    RepositoryFactory.Save(ass);
                }
                tran.Complete();
            }
        }

        /// <summary>
        /// 获取交货单库存明细信息
        /// </summary>
        /// <param name="deliveryNoteId"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryNoteAssign> GetDeliveryNoteAssignLists(double deliveryNoteId)
        {
            // Returns every assignment of the note, for all its lines, unpaged.
            var query = this.Query<DeliveryNoteAssign>();
            query.Where(p => p.DeliveryNoteId == deliveryNoteId);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// 获取633交货单库存明细信息
        /// </summary>
        /// <param name="deliveryNoteId"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryNoteAssign> GetDeliveryNoteAssign633Lists(double deliveryNoteId)
        {
            // The same as above, restricted to assignments whose line has move type "633".
            var query = this.Query<DeliveryNoteAssign>();
            query.Where(p => p.DeliveryNoteId == deliveryNoteId && p.DeliveryNoteDetail.MoveType == "633");
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取交货单明细信息
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public virtual EntityList<DeliveryNoteDetail> GetDeliveryNoteDetail(double Id, PagingInfo pagInfo, IList<OrderInfo> orderInfos = null)
        {
            // Returns the note's lines with the caller's paging. The orderInfos argument is not
            // applied to the query.
            var query = this.Query<DeliveryNoteDetail>();
            query.Where(p => p.DeliveryNoteId == Id);
            return query.ToList(pagInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 仓库二次检验完成调用交货单反写接口
        /// </summary>
        /// <param name="param"></param>
        public virtual void StorageInsp2DeliveryNote(StorageInsp2DeliveryNoteEvent param)
        {
            // The note is found by number, without eager loading. An unknown number throws before
            // anything changes.
            DeliveryNote deliveryNote = Query<DeliveryNote>().Where(p => p.No == param.DeliveryNo).FirstOrDefault(null);
            if (deliveryNote == null)
            {
                throw new ValidationException("查找不到交货单【{0}】。".L10nFormat(param.DeliveryNo));
            }

            //更新交货单监盘信息
            deliveryNote.Supervision = param.Supervision;
            deliveryNote.SupervisionPeople = param.SupervisionPeople;
            deliveryNote.SupervisionDate = DateTime.Now;

            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // One abnormal-serial row is written per reported package. Each carries its own
                // result but shares the event's DealScenarios.
                param.Details.ForEach(d =>
                {
                    var deliverySn = new DeliveryNoteAbnormalSn();
                    deliverySn.PackageNo = d.PackageNo;
                    deliverySn.LabelNo = d.LabelNo;
                    deliverySn.ResultJudgment = d.Supervision;
                    deliverySn.DeliveryNoteId = deliveryNote.Id;
                    deliverySn.DealScenarios = param.DealScenarios;
                    deliverySn.ItemId = d.ItemId;
                    deliverySn.VolumeNoSortie = d.VolumeNoSortie;
                    RepositoryFactory.Save(deliverySn);
                });
                RepositoryFactory.Save(deliveryNote);
                tran.Complete();
            }
        }
        /// <summary>
        /// 交货单过账
        /// </summary>
        /// <param name="noteId"></param>
        public virtual void PostingDeliveryNote(double noteId)
        {
            // Posting changes nothing locally. It validates every note sharing this note's number
            // and then publishes a DeliveryNoteEvent with EventType 1 for another handler to act
            // on.
            DeliveryNote note = Query<DeliveryNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note == null)
            {
                throw new ValidationException("查找不到交货单ID【{0}】。".L10nFormat(noteId));
            }
            // The checks run inside InvOrgs.WithAll, which wraps the note and order queries below.
            using (InvOrgs.WithAll())
            {
                decimal sumExpectQty = 0; decimal sumAssignQty = 0;

                EntityList<DeliveryNote> statusLists = Query<DeliveryNote>().Where(p => p.No == note.No)
                   .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                foreach (var deliveryNote in statusLists)
                {

                    // Only notes with at least one non-"633" line need sale-out orders. Those
                    // orders must exist, not be cancelled, and all be in Picking or PartPicking.
                    if (deliveryNote.DeliveryNoteDetailList.Any(d => d.MoveType != "633"))
                    {
                        var soList = Query<SaleOutSO>().Where(p => p.SourceNo == deliveryNote.No
                           && p.OrderState != ShippingOrderState.Cancel)
                           .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                        if (soList == null || soList.Count == 0)
                            throw new ValidationException("查找不到交货单[{0}]对应的销售出库单。".L10nFormat(deliveryNote.No));
                        if (soList.Any(p => p.OrderState != ShippingOrderState.Picking && p.OrderState != ShippingOrderState.PartPicking))
                        {
                            throw new ValidationException("交货单[{0}]对应的销售出库单必须为[拣货]或[部分拣货]状态。".L10nFormat(deliveryNote.No));
                        }
                        // The expected total includes every line of such a note, "633" lines
                        // included.
                        sumExpectQty += deliveryNote.DeliveryNoteDetailList.Sum(p => p.ExpectQty);

                        // Every note shares the same No, so the SourceNo query returns the same
                        // orders each time. The assigned total is taken once, from the first
                        // nonzero result, to avoid counting it twice.
                        if (sumAssignQty == 0)
                            sumAssignQty = soList.SelectMany(p => p.ShippingOrderDetailList).Sum(p => p.AssignQty);
                    }
                    // Any line with remaining quantity blocks posting, including on notes with
                    // only "633" lines.
                    if (deliveryNote.DeliveryNoteDetailList.Any(d => d.RemainingQty > 0))
                    {
                        throw new ValidationException("交货单[{0}]未拣配结束，请检查确认再过账！".L10nFormat(deliveryNote.No));
                    }



                }
                // For example, two notes with ExpectQty 50 each give 100, and order details
                // assigned 60 and 40 give 100, so posting proceeds. When all lines are "633", both
                // totals stay 0 and the check passes.
                if (sumExpectQty != sumAssignQty)
                {
                    throw new ValidationException("交货单未完成，不允许过账。");
                }

            }
            DeliveryNoteEvent deliveryNoteEvent = new DeliveryNoteEvent();
            deliveryNoteEvent.DeliveryNoteNo = note.No;
            deliveryNoteEvent.EventType = 1;
            AppRuntime.EventBus.Publish(deliveryNoteEvent);
        }

        /// <summary>
        /// 交货单完成
        /// </summary>
        /// <param name="noteId"></param>
        public virtual void CompleteDeliveryNote(double noteId)
        {
            // Only a note that is UnderExecution qualifies, and every one of its lines must also
            // be UnderExecution.
            DeliveryNote note = Query<DeliveryNote>().Where(p => p.Id == noteId && p.OrderState == DeliveryNoteState.UnderExecution)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note == null)
            {
                throw new ValidationException("查找不到执行中交货单ID【{0}】。".L10nFormat(noteId));
            }
            if (note.DeliveryNoteDetailList.Any(d => d.OrderState != DeliveryNoteState.UnderExecution))
            {
                throw new ValidationException("交货单【{0}】存在非执行中明细行。".L10nFormat(note.No));
            }

            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Header and lines are switched to Delivery by two bulk updates in one
                // transaction, without loading the rows again.
                DB.Update<DeliveryNote>().Set(p => p.OrderState, DeliveryNoteState.Delivery)
                  .Where(p => p.Id == noteId).Execute();

                DB.Update<DeliveryNoteDetail>().Set(p => p.OrderState, DeliveryNoteState.Delivery)
                    .Where(p => p.DeliveryNoteId == noteId).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 取消过账
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="postingDate"></param>
        public virtual void UnPostingDeliveryNote(double noteId, DateTime postingDate)
        {
            // Un-posting only validates and publishes. Every non-cancelled sale-out order for the
            // note must be in Delivery or PartDelivery, and the event carries EventType 2 with the
            // chosen posting date.
            DeliveryNote note = Query<DeliveryNote>().Where(p => p.Id == noteId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (note == null)
            {
                throw new ValidationException("查找不到交货单ID【{0}】。".L10nFormat(noteId));
            }
            string noteNo = note.No;
            using (InvOrgs.WithAll())
            {
                var result = Query<SaleOutSO>().Where(p => p.SourceNo == noteNo
                && p.OrderState != ShippingOrderState.Cancel)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                if (result == null || result.Count == 0)
                    throw new ValidationException("查找不到交货单[{0}]对应的销售出库单。".L10nFormat(noteNo));
                if (result.Any(p => p.OrderState != ShippingOrderState.Delivery && p.OrderState != ShippingOrderState.PartDelivery))
                {
                    throw new ValidationException("交货单[{0}]对应的销售出库单必须为[已完成]/[部分发货]状态。".L10nFormat(noteNo));
                }
            }
            DeliveryNoteEvent deliveryNoteEvent = new DeliveryNoteEvent();
            deliveryNoteEvent.DeliveryNoteNo = noteNo;
            deliveryNoteEvent.EventType = 2;
            deliveryNoteEvent.postingDate = postingDate;
            AppRuntime.EventBus.Publish(deliveryNoteEvent);
        }

        /// <summary>
        /// 调整过账时间
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="dateTime"></param>
        public virtual void AdjustPostingDate(List<double> idList, DateTime? dateTime)
        {
            // A single bulk update without a transaction. A null date clears PostingDate, and an
            // empty id list updates nothing.
            DB.Update<DeliveryNote>().Set(p => p.PostingDate, dateTime)
            .Where(p => idList.Contains(p.Id)).Execute();
        }

        public virtual void GetDeliveryNoteDetailWriteLog(List<DeliveryNoteDetail> DetailList)
        {

            // The passed-in details are treated as the new values and the stored rows as the old
            // ones. This method must therefore run before the new values are saved, or no
            // difference is found.
            List<double> DetailIdList = DetailList.Select(s => s.Id).ToList();
            // ToDictionary throws ArgumentException if the list holds the same id twice.
            var dicBefore = DetailList.ToDictionary(key => key.Id, value => value);

            EntityList<DeliveryNoteDetail> detailList = Query<DeliveryNoteDetail>().Where(s => DetailIdList.Contains(s.Id))
                .ToList();
            var dicList = detailList.ToDictionary(key => key.Id, value => value);
            foreach (var dicItem in dicBefore)
            {
                // Ids with no stored row are skipped without a log entry.
                if (dicList.ContainsKey(dicItem.Key))
                {
                    List<DeliveryNoteLog> result = ObjectCompare(dicItem.Value, dicList[dicItem.Key]);
                    if (result.Any())
                    {
                        foreach (DeliveryNoteLog item in result)
                        {
                            // Each log entry is stamped with the line number, item and note of the
                            // incoming detail and saved individually.
                            item.LineNo = dicItem.Value.LineNo;
                            item.Item = dicItem.Value.Item;
                            item.DeliveryNoteId = dicItem.Value.DeliveryNoteId;
                            RepositoryFactory.Save(item);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Walks the public instance properties of source's type and reads the same property from
        /// dest, so dest must be of that type. Only ExpectQty is compared, and only when source's
        /// value is not null.
        /// </summary>
        public virtual List<DeliveryNoteLog> ObjectCompare(Object source, Object dest)
        {
            // 获取对象的类型 
            var info = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance); 
            // 获取对象属性集
            List<DeliveryNoteLog> list=new List<DeliveryNoteLog>();
            DeliveryNoteLog log = new DeliveryNoteLog();
            if (info != null)
            {
                for (int i = 0; i < info.Length; i++)
                {
                    var pi = info[i];
                    string type = pi.Name;
                    var sourceValue = pi.GetValue(source, null);
                    var destValue = pi.GetValue(dest, null);

                    if (sourceValue != null)
                    {
                        switch (type)
                        {
                            case "ExpectQty":
                                // A difference yields one entry, with the stored value as before
                                // and the incoming value as after. For example, a stored value of
                                // 10 and an incoming value of 12 record the change from 10 to 12.
                                bool eQty = Compare(sourceValue, destValue, pi.PropertyType);
                                if (!eQty)
                                {
                                    log = new DeliveryNoteLog
                                    {
                                        ModifyBefore = destValue.ToString(),
                                        ModifyAfter = sourceValue.ToString(),
                                        UpdateItem = "订货数量变更"
                                    };
                                    list.Add(log);
                                }

                                break;
                              
                        }
                    }
                }

            }
            return  list;
        }
        /// <summary>
        /// Unboxes both values to the given type and compares them. Any other type, including
        /// nullable ones such as decimal?, is reported as equal, so it never produces a log entry.
        /// </summary>
        public virtual bool Compare(object val1, object val2, Type type)
        {
            if (type == typeof(int))
            {
                return (int)val1 == (int)val2;
            }
            if (type == typeof(double))
            {
                return (double)val1 == (double)val2;
            }
            if (type == typeof(decimal))
            {
                return (decimal)val1 == (decimal)val2;
            }
            if (type == typeof(DateTime))
            {
                return (DateTime)val1 == (DateTime)val2;
            }

            return true;
        }
        /// <summary>
        /// 删除交货单分配
        /// </summary>
        /// <param name="assignIds"></param>
        public virtual void DeleteDeliveryNoteAssign(List<double> assignIds)
        {
            // A bulk delete by id. Line quantities such as UnCreateQty are not adjusted here.
            DB.Delete<DeliveryNoteAssign>().Where(p => assignIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 更新交货单未创建数
        /// </summary>
        /// <param name="noteNo"></param>
        /// <param name="noteLineNo"></param>
        /// <param name="qty"></param>
        public virtual void UpdateUnCreateQty(string noteNo, string noteLineNo, decimal qty)
        {
            // Finds the first line with this note number and line number. The quantity is added,
            // so a negative value reduces UnCreateQty, and no match leaves everything unchanged.
            DeliveryNoteDetail deliveryNoteDetail = Query<DeliveryNoteDetail>().Where(p => p.DeliveryNote.No == noteNo
                                                        && p.LineNo == noteLineNo).FirstOrDefault();
            if (deliveryNoteDetail != null)
            {
                deliveryNoteDetail.UnCreateQty += qty;
                RepositoryFactory.Save(deliveryNoteDetail);
            }
        }
        #region 交货单过账不及时预警
        public virtual void DeliveryNoteAlertPlug()
        {
            // Runs only when the alert config exists, enables WeChat sending and names a pusher.
            Configs.DeliveryNoteAlertWeChatConfigValue configValue = ConfigService.GetConfig(new Configs.DeliveryNoteAlertWeChatConfig(), typeof(DeliveryNote));
            if (configValue != null && configValue.IsSendWx && configValue.Pusher != null)
            {
                // Every note still UnderExecution is a candidate, read without inventory-org or
                // date limits.
                EntityList<DeliveryNote> deliveryNotes = DB.Query<DeliveryNote>().Where(p => p.OrderState == DeliveryNoteState.UnderExecution)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var ol = new EagerLoadOptions();
                ol.LoadWith(ShippingOrderSn.ShippingOrderDetailProperty);
                ol.LoadWith(ShippingOrderSn.PackingLabelSnProperty);
                ol.LoadWith(ShippingOrderDetailBase.ItemProperty);
                ol.LoadWithViewProperty();
                var list = new List<DeliveryNotePush>();
                if (deliveryNotes.Any())
                {
                    foreach (var deliveryNote in deliveryNotes)
                    {
                        // The newest shipping serial whose order detail references the note number
                        // marks when packing ended. A note with no serial is never alerted.
                        var shippingOrderSn = DB.Query<ShippingOrderSn>().Where(p => p.ShippingOrderDetail.OrderNo == deliveryNote.No)
                            .OrderByDescending(p => p.CreateDate)
                            .FirstOrDefault(ol);
                        // The age must be strictly over three hours. For example, a serial created
                        // at 09:00 is alerted at 12:30 but not at exactly 12:00.
                        if (shippingOrderSn != null && DateTime.Now - shippingOrderSn.CreateDate > TimeSpan.FromHours(3))
                        {

                            DeliveryNotePush push = new DeliveryNotePush()
                            {
                                DeliveryNote = deliveryNote.No,
                                CustomerName = deliveryNote.FinalCustomerName,
                                EndTime = shippingOrderSn.CreateDate.ToString("yyyy-MM-dd HH:mm:ss")
                            };
                            list.Add(push);
                        }
                    }
                }
                string err = string.Empty;
                if (list.Count() > 0)
                {
                    // Receivers come from the pusher config. Codes and names are joined with
                    // commas, and known WeChat ids with "|".
                    var receiverIds = configValue.Pusher.ReceiverList.Select(p => p.ReceiverId).ToList();
                    var users = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeList(receiverIds);
                    var userCode = string.Join(",", users.Select(p => p.Code).ToList());
                    var userName = string.Join(",", users.Select(p => p.Name).ToList());
                    var bzWechatList = users.Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat).ToList();
                    string bzWechats = string.Empty;
                    if (bzWechatList.Any())
                        bzWechats = string.Join("|", users.Where(p => !string.IsNullOrEmpty(p.BzWeChat)).Select(p => p.BzWeChat));

                    // Employees without a stored WeChat id are looked up by phone, appended to the
                    // "|" list and written back to the employee. A failed lookup only appends its
                    // message to err, which is passed along with each push.
                    users.Where(p => string.IsNullOrEmpty(p.BzWeChat)).ForEach(user =>
                    {
                        try
                        {
                            string bzWeChat = QyWechatPushService.Instance.GetWeChatUserID(user.Phone);
                            if (bzWechats.IsNotEmpty())
                                bzWechats += "|" + bzWeChat;
                            else
                                bzWechats += bzWeChat;
                            DB.Update<CYVIVO.Resources.Employees.Employee>().Set(u => u.BzWeChat, bzWeChat).Where(u => u.Id == user.Id).Execute();
                        }
                        catch (Exception ex)
                        {
                            err += ex.Message;
                        }
                    });
                    // One message is sent per overdue note, all to the same receivers. The boolean
                    // flag is true only when at least one WeChat id is known.
                    foreach (var push in list)
                    {
                        string content = string.Format("消息类型：MOM交货单过账不及时预警\n" +
                           "问题描述：以下交货单已拣配结束超3小时未过账，请按公司要求及时操作过账!\n");
                        content += string.Format("交货单号：{0}\n", push.DeliveryNote);
                        content += string.Format("客户名称：{0}\n", push.CustomerName);
                        content += string.Format("装柜结束时间：{0}\n", push.EndTime);
                        content += "系统菜单：功能地图-WMS-出库管理-交货单\n优先级：高";

                        if (bzWechats.IsNotEmpty())
                            AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(userCode, userName, bzWechats, content, true, "", err);
                        else
                        {
                            AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(userCode, userName, bzWechats, content, false, "", err);

                        }
                    }
                }

            }
        }

        /// <summary>
        /// One overdue note to report: its number, its final customer's name and the newest
        /// serial's creation time, formatted for the message.
        /// </summary>
        public class DeliveryNotePush
        {
            public string DeliveryNote;
            public string CustomerName;
            public string EndTime;
        }
        #endregion
    }
}
