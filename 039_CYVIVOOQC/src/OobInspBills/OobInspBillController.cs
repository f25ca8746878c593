/*
 * Runs shipping inspection bills from creation to submission. A bill is created from a shipping
 * request and numbered by the configured rule. Detail and value rows are then built from the
 * effective product and category standards, and in-progress results are saved. Listing queries are
 * narrowed by criteria and by the current user's inspection-group memberships. Submission runs in
 * a transaction: it merges stored rows back into the edited bill, stamps the times and inspector,
 * writes one row per defect code, and on failure creates a failed-list audit and raises a PDCA
 * report event, starting the audit workflow only after commit. Audit events from the QMS side
 * update the linked audit or save the opinion.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.OQC;
using CYVIVO.EventMessages.OQC.Data;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Items;
using CYVIVO.OQC.Configs;
using CYVIVO.QMS.AuditFailedList;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.Standards;
using CYVIVO.Resources.Employees;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

using Enumerable = System.Linq.Enumerable;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// Controller for shipping inspection bills, built on the shared bill base and exposed through
    /// the OQC shipping-bill event interface.
    /// </summary>
    public class OobInspBillController : BillBaseController, CYVIVO.EventMessages.OQC.IOobInspBill
    {
        public virtual EntityList<OobInspBill> GetOobBill(OobInspBillsCriteria criteria, PagingInfo info)
        {
            // The filters are built separately so that other callers can reuse the query without
            // paging; here the view properties are eager-loaded for the page.
            IEntityQueryer<OobInspBill> query = GetOobBillQuery(criteria);
            return query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual IEntityQueryer<OobInspBill> GetOobBillQuery(OobInspBillsCriteria criteria)
        {
                if (criteria == null)
                    throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());
                IEntityQueryer<OobInspBill> query = this.Query<OobInspBill>();
                // No, BatchNo and ShippingNo match on substrings, while the id, status, result and
                // inspector filters need an exact match.
                if (criteria.No.IsNotEmpty())
                    query.Where(p => p.No.Contains(criteria.No));
                if (criteria.CustomerId != null)
                    query.Where(p => p.CustomerId == criteria.CustomerId);
                if (criteria.ItemId != null)
                    query.Where(p => p.ItemId == criteria.ItemId);
                if (criteria.BatchNo.IsNotEmpty())
                    query.Where(p => p.BatchNo.Contains(criteria.BatchNo));
                query.WhereIf(criteria.ShippingNo.IsNotEmpty(), p => p.ShippingNo.Contains(criteria.ShippingNo));
                if (criteria.InspectionStatus != null)
                    query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
                if (criteria.InspectionResult != null)
                    query.Where(p => p.InspectionResult == criteria.InspectionResult);
                // Either date bound can be set alone; both bounds are inclusive.
                if (criteria.CreateDate.BeginValue != null)
                    query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue != null)
                    query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
                if (criteria.MergeState != null)
                {
                    // The criteria value Merge is mapped to the stored state Merged; any other
                    // MergeState value adds no filter.
                    if (criteria.MergeState == MergeState.NotMerge) query.Where(p => p.MergeState == MergeState.NotMerge);
                    if (criteria.MergeState == MergeState.Merge) query.Where(p => p.MergeState == MergeState.Merged);
                }
                // Bills flagged IsMerge are hidden unless a bill number is searched for or merged
                // bills are asked for. For example, an empty No with MergeState NotMerge still
                // excludes them.
                if ((criteria.No.IsNullOrEmpty() && criteria.MergeState != MergeState.Merge))
                    query.Where(p => p.IsMerge == false);
                if (criteria.InspectorId != null)
                    query.Where(p => p.InspectorId == criteria.InspectorId);

            //获取当前用户关联的检验组
            EntityList<CYVIVO.QMS.InspectionGroups.InspectGroupUser> groupUsers = AppRuntime.Service.Resolve<InspectionGroupController>().GetInspectionGroups(AppRuntime.IdentityId);
            //根据检验组检验类型和检验组承检物料小类关系过滤数据
            if (groupUsers != null && Enumerable.Count(groupUsers) > 0) {
                // Group filtering is applied only when the user has at least one group membership.
                // A user with no memberships gets results limited only by the criteria above.
                QueryByInspectionGroup(ref query, groupUsers, InspectionType.ShippingInsp);
            }

            // Ordering is added last, after every filter, and only when the criteria carry sort
            // entries.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0)
                    query.OrderBy(criteria.OrderInfoList);

            return query;
        }

        /// <summary>
        /// The user's memberships are first narrowed to groups of the requested inspection type. If
        /// none remain, a validation error is thrown instead of returning an empty result.
        /// </summary>
        private void QueryByInspectionGroup(ref IEntityQueryer<OobInspBill> query, EntityList<CYVIVO.QMS.InspectionGroups.InspectGroupUser> groupUsers, CYVIVO.Core.Inspections.InspectionType inspType) {
            //获取检验类型一致的检验组
            var inspGroups = Enumerable.Where(Enumerable.Select(groupUsers, (f) => f.InspectionGroup), (g) => g.InspectionType == inspType);
            //当前用户没有所关联的检验组，抛出相应的异常信息
            if (inspGroups != null && Enumerable.Count(inspGroups) == 0)
                throw new CYVIVO.Domain.Validation.ValidationException("未找到与当前用户关联的检验类型为[{0}]的检验组".L10nFormat(inspType.ToLabel()));

            // This join chain links each bill to its item, the item's category relations, the
            // category, the group-to-category links, the group and finally the group's users. A
            // bill can only match through a category that some group inspects.
            var joinQuery = query.Join<CYVIVO.Items.Item>((bill, it) => bill.ItemId == it.Id)
                .Join<CYVIVO.Items.Item, CYVIVO.Items.ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<CYVIVO.Items.ItemCategoryRelation, CYVIVO.Items.ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<CYVIVO.Items.ItemCategory, CYVIVO.QMS.InspectionGroups.InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<CYVIVO.QMS.InspectionGroups.InspectGroupItemCategory, CYVIVO.QMS.InspectionGroups.InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Join<CYVIVO.QMS.InspectionGroups.InspectionGroup, CYVIVO.QMS.InspectionGroups.InspectGroupUser>((group, groupUser) => group.Id == groupUser.InspectionGroupId);

            //检验组与检验工关系过滤
            joinQuery.Where<CYVIVO.QMS.InspectionGroups.InspectGroupUser, CYVIVO.QMS.InspectionGroups.InspectionGroup>((bill, groupUser, group) => groupUser.UsersId == AppRuntime.IdentityId
                && group.InspectionType == inspType);
        }

        /// <summary>
        /// Loads the rows of a bill that failed inspection, filtering on the bill id and on a Fail
        /// result.
        /// </summary>
        public virtual EntityList<OobInspBillDetail> GetOobInspBillFailDetails(double billId)
        {
            var query = this.Query<OobInspBillDetail>().Where(p => p.OobInspBillId == billId);

            query.Where(p => p.InspectionResult == InspectionResult.Fail);
            return query.ToList();
        }

        /// <summary>
        /// Returns the bill passed in, not the reloaded copy, and returns it unchanged when the
        /// bill is not yet stored. Stored detail rows and value rows are added only when the edited
        /// bill has no row with that id, either live or deleted. Edits and deletions in memory
        /// therefore win over the database.
        /// </summary>
        public virtual OobInspBill GetAllBillInfo(OobInspBill bill)
        {
            OobInspBill newBill = RF.GetById<OobInspBill>(bill.Id, new EagerLoadOptions().LoadWithViewProperty()
                                                                                       .LoadWith(OobInspBill.DetailListProperty)
                                                                                       .LoadWith(OobInspBillDetail.ValueListProperty));
            if (newBill == null)
            {
                return bill;
            }

            //把新数据中检验项目的检验值列表合并到旧数据中
            foreach (OobInspBillDetail billDetail in bill.DetailList)
            {
                // Only measure details carry value rows, so only these are merged and renumbered.
                if (billDetail.CheckTag == CheckTag.Measure)
                {
                    OobInspBillDetail newBillDetail = newBill.DetailList.FirstOrDefault(p => p.Id == billDetail.Id);
                    if (newBillDetail != null)
                    {
                        foreach (var srcValue in newBillDetail.ValueList)
                        { 
                              // Ids are compared after conversion to double, because live rows
                              // expose Id while deleted rows are read through GetId().
                              if (billDetail.ValueList.All(p => (Convert.ToDouble(p.Id) != (Convert.ToDouble(srcValue.Id)))) &&
                                billDetail.ValueList.DeletedList.All(p => Convert.ToDouble(p.GetId()) != Convert.ToDouble(srcValue.Id)))
                              {
                                billDetail.ValueList.Add(srcValue); 
                              }
                        }
                    }
                  
                    // The sorted copy holds the same value objects, so renumbering it rewrites
                    // their Index in place. For example, indexes 3, 1, 5 become 1, 2, 3 in that
                    // order.
                    List<OobInspVal> tempDetailVal = billDetail.ValueList.ToList();
                    tempDetailVal.Sort((x, y) => x.Index.CompareTo(y.Index));
                    for (int i = 0; i < tempDetailVal.Count; i++)
                    {
                        tempDetailVal[i].Index = i + 1;
                    }
                }
            }

            //把检验单中不存在的项目从OQC送检检验单类型的检验项目明细中追加到检验单中
            foreach (var srcBillDetail in newBill.DetailList)
            {
                // Details that exist only in the database are appended, so a bill edited with an
                // incomplete detail list still carries every stored item.
                if (bill.DetailList.All(x => Convert.ToDouble(x.Id) != Convert.ToDouble(srcBillDetail.Id)) &&bill.DetailList.DeletedList.All(x =>Convert.ToDouble(x.GetId()) !=Convert.ToDouble(srcBillDetail.Id)))
                {
                    bill.DetailList.Add(srcBillDetail);
                }
            }

            return bill;

        }

        /// <summary>
        /// 根据检验不良代码把不良代码的编号和名称拼接起来显示
        /// </summary>
        /// <param name="list">检验项目明细行</param>
        /// <returns></returns>
        private EntityList<OobInspBillDetail> GetDetailList(IList<OobInspBillDetail> list)
        {
            // Defects for every detail are loaded in one lookup first, and each detail's codes are
            // then resolved against that set.
            EntityList<OobInspBillDetail> tempDetails = new EntityList<OobInspBillDetail>();

            List<double> defectIds = this.GetDefectIds(list);
            EntityList<Defect> defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);

            foreach (OobInspBillDetail detail in list)
            {
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    List<string> ids = new List<string>();
                    // DefectCodes holds comma-separated defect ids, not codes.
                    ids.AddRange(detail.DefectCodes.Split(','));

                    // Each id is matched against the string form of a loaded defect's Id, and ids
                    // with no match are dropped. For "12,40" where only 12 exists, JoinDefectCodes
                    // and JoinDefectCodeDescriptions hold only defect 12's values.
                    var allDefects = Enumerable.Where(Enumerable.Select(ids, (p) => Enumerable.FirstOrDefault(defects, (k) => k.Id.ToString() == p)), (p) => p != null);
                    detail.JoinDefectCodes = string.Join(",", Enumerable.Select(allDefects, (p) => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", Enumerable.Select(allDefects, (p) => p.Description));

                    //若检验值在上下限范围之内，则检验值置空
                    if (detail.OobInspBill.InspectionStatus == InspectionStatus.Completed)
                    { 
                        // Empty values are skipped, and a value is kept only when
                        // MatchInspectValueResult rejects it against this detail. If no value is
                        // kept, JoinCheckValues keeps its previous content.
                        var checkValues = Enumerable.ToList(Enumerable.Select(Enumerable.Where(detail.ValueList, (p) => (p.CheckValue.HasValue && !MatchInspectValueResult(p.CheckValue, detail))), (p) => p.CheckValue));
                        if (checkValues.Count > 0)
                            detail.JoinCheckValues = string.Join(",", checkValues);
                    }
                }
                tempDetails.Add(detail);
            }
            return tempDetails;
        }

        /// <summary>
        /// 获取不良代码IDS
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        private List<double> GetDefectIds(IList<OobInspBillDetail> details)
        {
            // Union removes duplicate ids across details. For example, "3,5" and "5,7" give 3, 5,
            // 7. A null or empty list, or details without codes, give an empty list.
            var allDefects = new List<string>();
            if (details != null && details.Count > 0)
            {
                foreach (var detail in details)
                {
                    if (detail == null || detail.DefectCodes.IsNullOrEmpty())
                        continue;
                    string[] defects = detail.DefectCodes.Split(','); 
                    allDefects = Enumerable.ToList(Enumerable.Union(allDefects, defects));
                }
            }
            List<double> defectIDS = allDefects.ConvertAll(p => Convert.ToDouble(p));

            return defectIDS;
        }
        /// <summary>
        /// 查看单据方法
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <returns></returns>
        public virtual EntityList<OobInspBillDetail> GetViewInspBillDetails(OobInspBill bill)
        {
            // The detail list is copied first, so GetDetailList works on a snapshot of the bill's
            // rows.
            List<OobInspBillDetail> list = bill.DetailList.ToList();
            EntityList<OobInspBillDetail> tempDetails = GetDetailList(list);
            return tempDetails;
        }
        /// <summary>
        /// 获取编写报告项目明细
        /// </summary>
        /// <param name="list">检验项目明细</param>
        /// <returns></returns>
        public virtual EntityList<OobInspBillDetail> GetWritingReportDetails(IList<OobInspBillDetail> list)
        {
            EntityList<OobInspBillDetail> tempDetails = GetDetailList(list);
            // The total count is set to the row count so paged views show every row as a single
            // page.
            tempDetails.SetTotalCount(tempDetails.Count);
            return tempDetails;
        }
        /// <summary>
        /// 送检单提交
        /// </summary>
        /// <param name="bill">检验单基类</param>
        /// <returns></returns>
        public virtual OobInspBill SumbitBill(OobInspBill bill)
        {
            // Everything up to ts.Complete commits or rolls back together. This covers the bill,
            // the failed-list audit, the defect rows, the PDCA event call and the shipping
            // callback.
            using (var ts = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Merging stored rows first keeps detail and value rows the client did not send
                // from being lost when the bill is saved.
                bill = GetAllBillInfo(bill);
                var repository = bill.GetRepository() as EntityRepository;

                // A start time set earlier, for example by SaveBillMethod, is kept; otherwise the
                // start and end take the database time.
                if (!bill.InspectDateBegin.HasValue)
                    bill.InspectDateBegin = repository.GetDbTime();
                bill.InspectionStatus = InspectionStatus.Completed;

                bill.InspectDateEnd = repository.GetDbTime();
                bill.InspectorId = AppRuntime.IdentityId;

                this.RecordRuleStage(bill);

                // The audit is created before the save, so the bill is stored together with
                // FailedListAuditId.
                if (bill.InspectionResult == InspectionResult.Fail)
                    bill.FailedListAuditId = AddFailedListAudit(bill, bill.WarehouseId);//创建不合格品审理单

                RepositoryFactory.Save(bill);
                // This runs after the save and after InspectDateEnd is set, because each defect
                // row copies the bill id and the end date.
                RecordDefectsToDetails(bill);//OQC送检检验
                if (bill.InspectionResult == InspectionResult.Fail)
                {
                    // The PDCA event reads the defect rows just written, so it must follow
                    // RecordDefectsToDetails.
                    BillInspSubmitted(bill);
                }
                if (bill.ShippingOqcId != null)
                { //触发被动接口方法
                    var objs = new List<OobAuditOqcData>();
                    // InspectionResult.Value throws if the result is null, so a linked bill must
                    // have a result when submitted.
                    objs.Add(new OobAuditOqcData { InspectionResult = (int)bill.InspectionResult.Value, ShippingOqcInspectionId = bill.ShippingOqcId.Value });
                    var ee = objs;
                    AppRuntime.Service.Resolve<IShippingOqc>().OobAuditShippingOqcInspection(ee); 
                }
                ts.Complete();
            }
            // The audit workflow starts only after the transaction is complete, so it only sees a
            // committed failed bill.
            if (bill.InspectionResult == InspectionResult.Fail)
            {
                StartFailedAuditWorkFlow(bill);
            }

            return bill;
        }

        /// <summary>
        /// 记录不良
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void RecordDefectsToDetails(OobInspBill bill)
        {
            // One DefectsInOobBillDtls row is saved per comma token in each detail. A code
            // repeated within one detail therefore yields repeated rows.
            foreach (OobInspBillDetail de in bill.DetailList)
            {
                if (de.DefectCodes.IsNotEmpty())
                {
                    // The date parts all come from InspectDateEnd, which must be set; SumbitBill
                    // sets it before calling.
                    int year = bill.InspectDateEnd.Value.Year;
                    int month = bill.InspectDateEnd.Value.Month;
                    int day = bill.InspectDateEnd.Value.Day;
                    int week = GetWeekOfYear(bill.InspectDateEnd.Value);
                    DateTime dt = bill.InspectDateEnd.Value.Date;

                    foreach (string code in de.DefectCodes.Split(','))
                    {
                        double defectId = Convert.ToDouble(code);
                        // 保存不良代码明细数据
                        DefectsInOobBillDtls dtl = new DefectsInOobBillDtls();
                        dtl.GenerateId();
                        dtl.Year = year;
                        dtl.Month = month;
                        dtl.Day = day;
                        dtl.Week = week;
                        dtl.InspectionDate = dt;
                        dtl.BillId = bill.Id;
                        dtl.ItemId = bill.ItemId;
                        dtl.CustomerId = bill.CustomerId;
                        dtl.BillDetailId = de.Id;
                        dtl.DefectId = defectId; 
                        RepositoryFactory.Save(dtl);
                    }
                }
            }
        }
        /// <summary>
        /// 本地-送检检验提交后动作(发送PDCA报告事件）
        /// </summary>
        protected virtual void BillInspSubmitted(OobInspBill bill)
        {
            var ea = CreatePdcaReportSubmittedEvent(bill);
            AppRuntime.Service.Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(ea);
        }
        /// <summary>
        /// 创建PDCA事件方法
        /// </summary>
        /// <param name="bill">送检检验单</param>
        /// <returns></returns>
        private CreatePdcaReportEvent CreatePdcaReportSubmittedEvent(OobInspBill bill)
        {
            // The join with this bill's recorded defect rows, made distinct, lists each defect
            // once even when it was recorded on several details.
            var list = Query<Defect>().Join<Defect, DefectsInOobBillDtls>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id).Distinct().ToList(null, new EagerLoadOptions().LoadWithViewProperty());


            CreatePdcaReportEvent ea = CreatePdcaEventInfo(bill, list);
            ea.CustomerId = bill.CustomerId;
            ea.WarehouseId = bill.WarehouseId;
            return ea;
        }
        /// <summary>
        /// 获取送检检验编号
        /// </summary>
        /// <returns></returns>
        public virtual string GetOobInspBillNo()
        {
            //取单据编号
            NoConfigValue ret = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(OobInspBill));
            // Numbering needs a configured rule with a barcode rule; otherwise a validation error
            // is thrown.
            if (ret == null || ret.BacodeRule == null)
                throw new ValidationException("未找到出货检验单单号生成规则,请检查规则配置".L10N());
            // One number is requested from the rule's segment; FirstOrDefault returns null if the
            // generator returns none.
            var number = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(ret.BacodeRule.Id, 1).FirstOrDefault();
            return number;
        }

        /// <summary>
        /// 获取商品的送检检验依据
        /// </summary>
        /// <param name="id">商品或客户ID</param>
        /// <param name="isItem">true：商品，false 客户</param>
        /// <returns></returns>
        public virtual EntityList<OobInspBill> GetOobInspBills(double id, bool isItem = true)
        {
            // isItem chooses whether id is matched against ItemId or against CustomerId; no other
            // filter is applied.
            var query = this.Query<OobInspBill>();
            if (isItem)
            { query.Where(p => p.ItemId == id); }
            else
            {
                query.Where(p => p.CustomerId == id);
            }
            return query.ToList();
        }

         /// <summary>
        /// 比较单据结果,并设置单据检验结果属性值
        /// </summary>
        /// <param name="bill">OQC送检检验单</param>
        public virtual void MatchBillResult(OobInspBill bill)
        {
            // A bill without details keeps its current result.
            if (bill == null) throw new ArgumentNullException("bill");

            var billDetails = bill.DetailList;
            if (billDetails.Count > 0)
            {
                // If every detail has no result and at least one is enabled, the bill is treated
                // as not yet judged and its result is cleared.
                var noResultDetails = Enumerable.All(billDetails, (p) => p.InspectionResult == null);
                var availableDetails = Enumerable.Any(billDetails, (p) => p.IsEnable == true);
                if (noResultDetails == true && availableDetails == true)
                {
                    bill.InspectionResult = null;
                    return;
                }
                else if (Enumerable.Any(billDetails, (f) => { return f.IsEnable && f.InspectionResult == InspectionResult.Fail; }))
                    bill.InspectionResult = InspectionResult.Fail;
                else
                    bill.InspectionResult = InspectionResult.Pass;
            }

        }
        /// <summary>
        /// 写报告方法
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual OobInspBill WritingReport(double billId)
        {
            using (var ts = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var bill = this.GetById<OobInspBill>(billId);
                // For a bill already past NotExamined, measure details with no entered values have
                // their quantity and result cleared in memory. The bill is then returned without
                // rebuilding rows and without completing the transaction.
                if (bill.InspectionStatus != InspectionStatus.NotExamined)
                {
                    //清空Item_Qty、检验结果值外
                    foreach (var detail in bill.DetailList)
                    {
                        if (detail.ValueList.All(p => p.CheckValue == null) && detail.CheckTag == CheckTag.Measure)
                        {
                            detail.DefectQty = null;
                            detail.InspectionResult = null;
                        }
                    }
                    if (bill.InspectionStatus != InspectionStatus.NotExamined)
                    {
                        return bill;
                    }
                }
                // Only bills still NotExamined reach this point; the standard versions are set
                // before the details are generated from them.
                SetInitStandardVer(bill, bill.CustomerId);

                bill.InspectionStatus = InspectionStatus.NotExamined;

                var billDetailData = GetBillDetail(bill);
                //设置送检检验单明细是否启用

                var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(OobInspBill));
                // IsEnable copies IsSuitable, and detect-box details get no value rows.
                foreach (OobInspBillDetail detail in billDetailData.BillDetails)
                {
                    if (detail.IsSuitable)
                        detail.IsEnable = true;
                    if (!detail.IsSuitable)
                        detail.IsEnable = false;

                    if (detail.CheckTag == CheckTag.DetectBox)
                        continue;
                    //增加输入框，根据明细动态添加
                    detail.ValueList.AddRange(BuildOobInspVals(Math.Min(
                        (int)detail.SamplingQty,
                        config.Qty.Value)));
                }
                RepositoryFactory.Save(billDetailData);
                ts.Complete();
                // The save covers the generated bill. The `as` cast returns null if GetBillDetail
                // did not produce an OobInspBill.
                return billDetailData as OobInspBill;
            }
        }
        /// <summary>
        /// 构建检验值行
        /// </summary>
        /// <param name="num">行数</param>
        /// <returns></returns>
        private EntityList<OobInspVal> BuildOobInspVals(int num)
        {
            // Returns new, unsaved value rows; a num of zero or less gives an empty list.
            EntityList<OobInspVal> inspVals = new EntityList<OobInspVal>();
            for (int i = 0; i < num; i++)
            {
                inspVals.Add(new OobInspVal());
            }

            return inspVals;
        }

        /// <summary>
        /// 获取检验标准
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected override System.Collections.Generic.IList<CYVIVO.QMS.Standards.InspectionStandardDetailBase> GetStandardDetails(
            CYVIVO.QMS.Common.BillBase bill)
        {
            List<InspectionStandardDetailBase> standardDetailList = new List<InspectionStandardDetailBase>();

            // Only details effective today are taken. They start no later than 23:59:59.999 today
            // and end today or later, or have no end date.
            if (bill.ItemStandardId != null)
            {
                var orHaveThis = this.Query<ItemInspectionStandardDetail>().Where(p =>p.ItemInspectionId == bill.ItemStandardId  && p.InspectionModeId == bill.InspectionModeId
                    && (p.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1)
                    &&(p.EffectiveEndTime >=DateTime.Today || p.EffectiveEndTime ==null))
                ).ToList();

                standardDetailList.AddRange(orHaveThis);
            }

            if (bill.CategoryStandardId != null)
            {
                var cateHaveThis = this.Query<CategoryInspectionDetail>().Where(p =>
                    p.CategoryInspectionId == bill.CategoryStandardId  && p.InspectionModeId == bill.InspectionModeId
                     && (p.EffectiveStartTime <= DateTime.Today.AddDays(1).AddMilliseconds(-1))
                     && ( p.EffectiveEndTime >= DateTime.Today || p.EffectiveEndTime == null)
                ).ToList();

                // Product-level details take precedence: a category detail is added only when no
                // detail already in the list has the same Name and CheckTag.
                standardDetailList.AddRange(cateHaveThis.Where(cate =>!standardDetailList.Any(stand => stand.Name == cate.Name && stand.CheckTag == cate.CheckTag)));
            }

            return standardDetailList;
        }

        /// <summary>
        /// 改变检验标准版本
        /// </summary>
        /// <param name="oobBill"></param>
        /// <returns></returns>
        public virtual OobInspBill ChangeStandardVersion(OobInspBill oobBill)
        {
            // The stored bill is checked, not the one passed in, so a bill already submitted by
            // another session is rejected.
            OobInspBill inspectionBill_old = RF.GetById<OobInspBill>(oobBill.Id);
            if (inspectionBill_old != null&& inspectionBill_old.InspectionStatus==InspectionStatus.Completed)
            {
                throw new ValidationException("该单据已被提交，请退出");
            }
            StandardsController standController = AppRuntime.Service.Resolve<StandardsController>();
            // The product standard is looked up for the bill's chosen version and customer; when
            // nothing is found, the id is set to null instead of throwing.
            oobBill.ItemStandardId = standController.CountStandard(CYVIVO.Core.Inspections.InspectionType.ShippingInsp, oobBill.ItemId, oobBill.ProductStandardVer,oobBill.CustomerId)?.Id;

            var cateRel = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(oobBill.ItemId);
            if (cateRel == null || cateRel.ItemCategory == null)
            {
                // With no quality category, the method returns null when the bill's Item is not
                // loaded, and throws a validation error naming the item otherwise.
                if (oobBill.Item == null)
                    return null;
                throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(oobBill.Item.Code, oobBill.Item.Name));
            }
            oobBill.CategoryStandardId = standController.GetCategoryInspStandardByCustomerId(
                CYVIVO.Core.Inspections.InspectionType.ShippingInsp,
                cateRel.ItemCategoryId.Value, oobBill.CategoryStandardVer, oobBill.CustomerId)?.Id;

            //构建明细
            this.BuildDetails(oobBill);
            // Rebuilding replaces every detail and value row, so values entered earlier are
            // discarded when the version changes.
            RepositoryFactory.Save(oobBill);    
            return oobBill;
        }

        public virtual void SaveBillMethod(OobInspBill bill)
        {
            // 在这里刷新一次DETAIL, 保证AntiUI复位后的值被保存；由于一些其他的数据就会把他刷新，导致AntiUI检验成功后的结果无法保存
            bill = GetAllBillInfo(bill);

            // A bill must have at least one detail after the merge; the error message reads
            // bill.Item.Name.
            if (bill.DetailList.Count < 1)
                throw new ValidationException("未找到产品：{0} 对应的检验项目".L10nFormat(bill.Item.Name));

            //设置明细为更新状态
            foreach (OobInspBillDetail de in bill.DetailList)
            {
                // New rows keep their New status so they are inserted. Every other detail and
                // value row is marked Updated so the save writes it.
                if (de.PersistenceStatus != PersistenceStatus.New)
                    de.PersistenceStatus = PersistenceStatus.Updated;
                if (de.ValueList.Count > 0)
                {
                    foreach (OobInspVal val in de.ValueList)
                    {
                        if (val.PersistenceStatus != PersistenceStatus.New)
                            val.PersistenceStatus = PersistenceStatus.Updated;
                    }
                }
            }

            //设置检验单本身的状态并保存
            if (bill.InspectionStatus == InspectionStatus.NotExamined)
            {
                bill.InspectionStatus = InspectionStatus.Underway;
                bill.InspectorId = AppRuntime.IdentityId;
                bill.InspectDateBegin = (bill.GetRepository() as EntityRepository).GetDbTime();
            }
            bill.PersistenceStatus = PersistenceStatus.Updated;
            RepositoryFactory.Save(bill);
        }

        /// <summary>
        /// 有出货检验是否被绑定数据
        /// </summary>
        /// <param name="modeId"></param>
        /// <returns></returns>
        public virtual bool OobBillHasInspectionMode(double modeId)
        {
            var query = this.Query<OobInspBill>();
            query.Where(p => p.InspectionModeId == modeId);
            // Returns true when at least one bill references the inspection mode, counting bills
            // of any status.
            return query.Count() > 0;
        }
       

        /// <summary>
        /// 变更客户
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        [IgnoreProxy]
        public virtual OobInspBill ChangeCustomer(OobInspBill bill)
        {
            // The product must have a quality category, because the category standard is chosen
            // through it.
            var cateRel = AppRuntime.Service.Resolve<ItemController>().GetQualityCategory(bill.ItemId);
            if (cateRel == null || cateRel.ItemCategory == null)
                throw new ValidationException("产品{0}[{1}]尚未维护质量分类".L10nFormat(bill.Item.Code, bill.Item.Name));

            StandardsController standController = AppRuntime.Service.Resolve<StandardsController>();

            // Both standards are the highest versions for the bill's current customer. Their ids
            // and versions are copied onto the bill, or set to null where none exists.
            var productStandard = standController.GetHighestVersionDoc(bill.ItemId, InspectionType.ShippingInsp, bill.CustomerId);
            var cateStandard = standController.GetHighestCategoryVersionDoc(
                cateRel.ItemCategoryId.Value, InspectionType.ShippingInsp, bill.CustomerId);

            bill.ItemStandardId = productStandard?.Id;
            bill.ProductStandardVer = productStandard?.Version;
            bill.CategoryStandardId = cateStandard?.Id;
            bill.CategoryStandardVer = cateStandard?.Version;

            // At least one of the two standards must exist; otherwise no details could be built.
            if (bill.ItemStandardId == null && bill.CategoryStandardId == null)
                throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, EnumViewModel.EnumToLabel(InspectionType.ShippingInsp)));

            //构建明细
            this.BuildDetails(bill);
            RepositoryFactory.Save(bill);
            return bill;
        }

        /// <summary>
        /// 构建明细
        /// </summary>
        /// <param name="oobBill"></param>
        [IgnoreProxy]
        protected virtual void BuildDetails(OobInspBill oobBill)
        {
            // Value rows are cleared before their details, so that removing details also drops
            // their inputs.
            oobBill.DetailList.ForEach(p => p.ValueList.Clear());
            oobBill.DetailList.Clear();

            CYVIVO.QMS.Common.BillBase billDetails = this.GetBillDetail(oobBill);

            // Generated details are copied only when DetailList is still empty after
            // GetBillDetail.
            if (oobBill.DetailList.Count == 0)
                oobBill.DetailList.AddRange(Enumerable.OfType<OobInspBillDetail>(billDetails.BillDetails));

            var config = ConfigService.GetConfig<ValueConfigValue>(new ValueConfig(), typeof(OobInspBill));

            foreach (OobInspBillDetail detail in oobBill.BillDetails)
            {
                // Index restarts at 1 for each detail, so a detail with three value rows numbers
                // them 1, 2, 3.
                int index = 1;
                if (detail.IsSuitable)
                    detail.IsEnable = true;
                if (!detail.IsSuitable)
                    detail.IsEnable = false;

                // Detect-box details are enabled or disabled like the others but get no value
                // rows.
                if (detail.CheckTag == CheckTag.DetectBox)
                    continue;

                detail.ValueList.AddRange(BuildOobInspVals(Math.Min((int)detail.SamplingQty, config.Qty.Value)));

                detail.ValueList.ForEach(a => a.Index = index++);
            }
        }

        /// <summary>
        /// 提交不合格品审理单
        /// </summary>
        /// <param name="bill">出货检验单</param>
        /// <param name="failedListAudit">不合格品审理单</param>
        /// <returns></returns>
        public virtual OobInspBill SubmitFailedAuditList(OobInspBill bill, FailedListAudit failedListAudit)
        {
            // Stored audits are marked Updated so the save overwrites them. The decision date
            // comes from the database, the decision person is the employee with the current
            // identity id, and the bill is returned unchanged.
            var audit = failedListAudit;
            if (audit.PersistenceStatus != PersistenceStatus.New)
                audit.PersistenceStatus = PersistenceStatus.Updated;
            audit.AudittingState = AudittingState.Audited;
            audit.DecisionDate = (audit.GetRepository() as EntityRepository).GetDbTime();
            audit.DecisionPenson = RF.GetById<Employee>(AppRuntime.IdentityId);
            RepositoryFactory.Save(audit);
            return bill;
        }

        /// <summary>
        /// 创建出货检验单
        /// </summary>
        /// <param name="param"></param>
        public virtual void ParamCreateOobInspBill(CreateOobParam param)
        {
            // A default inspection mode must be configured before a bill can be created.
            var config = ConfigService.GetConfig<OobInspectionModeConfigValue>(new OobInspectionModeConfig(), typeof(OobInspBill));
            if (config == null || config.InspectionMode == null)
                throw new ValidationException("请在出货检验配置项中维护默认检验方式".L10N());
            OobInspBill InspBill = new OobInspBill
            {
                ShippingNo = param.ShippingNo,
                ItemId = param.ItemId,
                CustomerId = param.CustomerId,
                Qty = param.Qty,
                WarehouseId = param.WarehouseId,
                ShippingOqcId = param.ShippingOqcId,
                InspectionModeId = config.InspectionModeId.Value,
            };
            // The number is taken before the first save, so the bill is stored with its number.
            InspBill.No = AppRuntime.Service.Resolve<OobInspBillController>().GetOobInspBillNo();
            InspBill.InspectionStatus = InspectionStatus.NotExamined;
            InspBill.InspectionType = CYVIVO.Core.Inspections.InspectionType.ShippingInsp;
            // The bill must be saved before WritingReport, which reloads it by id. Because its
            // status is NotExamined, WritingReport then builds its details and value rows in its
            // own transaction.
            RepositoryFactory.Save(InspBill);

            AppRuntime.Service.Resolve<OobInspBillController>().WritingReport(InspBill.Id);
        }


        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            // Only shipping inspection events are handled, and events for bill ids that no longer
            // exist are ignored.
            if (e.InspectionType == InspectionType.ShippingInsp)
            {
                OobInspBill bill = RF.GetById<OobInspBill>(e.BillId);
                if (bill != null)
                {
                    SaveAuditOpinion(e, bill);
                }
            }
        }

        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.ShippingInsp)
            {
                OobInspBill bill = RF.GetById<OobInspBill>(e.BillId);
                if (bill != null)
                {
                    // The bill's linked audit is marked Audited and saved on its own; the bill
                    // itself is not saved.
                    bill.FailedListAudit.AudittingState = AudittingState.Audited;
                    RepositoryFactory.Save(bill.FailedListAudit);
                }
            }
        }


    }
}
