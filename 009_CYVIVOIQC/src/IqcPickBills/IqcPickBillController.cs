/*
 * Drives incoming-material pick bills from listing and reel/SN lookup through saving pick rounds,
 * submitting, stopping, and reporting the outcome to the warehouse. API methods receive
 * IqcPickBillInfo objects and turn them back into stored IqcPickBill entities via
 * BillInfoToIqcPickBill. Inside a transaction, CalBillSumInfo then adds the new pick rounds into
 * the bill totals, and ValidationSNCount checks failed SNs against those rounds before saving. A
 * bill moves ToPick → Picking on save, Picking → Picked on submit, or to StopPicked on stop.
 * Submit and stop also call SendWms, which raises a DoPickEvent, but only when the source
 * inspection bill has a receive record.
 */
using CYVIVO.Api;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.IqcPick;
using CYVIVO.EventMessages.WMS.IqcPick.Model;
using CYVIVO.IQC.Common;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcBills.ApiModel;
using CYVIVO.IQC.IqcPickBills.ApiModel;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.IQC.IqcPickBills
{
    public partial class IqcPickBillController : BillController
    {
        #region API Method

        #region 来料挑选单

        /// <summary>
        /// 获取来料挑选单信息集合
        /// </summary>
        /// <param name="queryInfo">来料检验单查询参数</param>
        /// <returns>来料检验单信息集合</returns>
        [ApiService("获取来料挑选单信息集合")]
        [return: ApiReturn("来料挑选单信息集合. 参数类型: IqcPickBillInfoList")]
        public virtual IqcPickBillInfoList GetIqcPickBillInfos(PickBillQueryInfo queryInfo)
        {
            // The list holds only the requested page, while TotalCount comes from the unpaged
            // query, so clients get the full match count for paging.
            IqcPickBillInfoList result = new IqcPickBillInfoList();

            PagingInfo pagingInfo = null;
            // Paging is applied only when both page number and size are given; if either is
            // missing, pagingInfo stays null and every matching bill is loaded.
            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
                pagingInfo =
                    new PagingInfo
                    {
                        PageSize = queryInfo.PageSize.Value,
                        PageNumber = queryInfo.PageNumber.Value
                    };

            // All filters are applied by GetIqcBillQueryer, so this method only pages, maps and
            // counts.
            IEntityQueryer<IqcPickBill> query = GetIqcBillQueryer(queryInfo);

            var billList =
                query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            List<IqcPickBillInfo> billInfoList = new List<IqcPickBillInfo>();
            foreach (var bill in billList)
            {
                // Uses the header-only mapping; pick rounds and failed SNs are not included in
                // list results.
                billInfoList.Add(IqcPickBillToBillInfoMain(bill));
            }

            result.IqcPickBillList = billInfoList;
            result.TotalCount = query.Count();
            return result;
        }

        /// <summary>
        /// 来料挑选单-挑选报告
        /// </summary> 
        /// <returns>检验单信息</returns>
        [ApiService("来料挑选单-挑选报告")]
        [return: ApiReturn("检验单信息. 参数类型: IqcPickBillInfo")]
        public virtual IqcPickBillInfo GetIqcPickBillDetail(IqcPickBillInfo billInfo)
        {
            // Only billInfo.Id is read here; the rest of the incoming object is ignored.
            var bill = RF.GetById<IqcPickBill>(billInfo.Id, new EagerLoadOptions().LoadWithViewProperty());
            return IqcPickBillToBillInfoWithDetail(bill);
        }

        protected virtual IEntityQueryer<IqcPickBill> GetIqcBillQueryer(PickBillQueryInfo queryInfo)
        {
            if (queryInfo == null) throw new ArgumentNullException("queryInfo");

            // The filters below are added in turn to the same queryer, so they combine with AND.
            var query = this.Query<IqcPickBill>();

            if (queryInfo.PickStatus.HasValue)
            {
                // An explicit status replaces the default filter, so Picked or StopPicked bills
                // only appear when asked for.
                query.Where(p => p.PickStatus == queryInfo.PickStatus);
            }
            else
                query.Where(p => p.PickStatus == PickStatus.ToPick || p.PickStatus == PickStatus.Picking);

            //供应商编码
            if (queryInfo.SupplierIds?.Count > 0)
            {
                // Builds an "x => list.Contains(x.SupplierId)" style predicate from the id list; a
                // null or empty list adds no filter.
                query.Where(ExpressionEx.CreateContainsExpression<IqcPickBill>(queryInfo.SupplierIds, "x", "SupplierId"));
            }
            //品目编码
            if (queryInfo.ItemIds?.Count > 0)
            {
                query.Where(ExpressionEx.CreateContainsExpression<IqcPickBill>(queryInfo.ItemIds, "x", "ItemId"));
            }
            //接收日期
            if (queryInfo.QueryDateType.HasValue)
            {
                DateTime startTime;
                DateTime endTime;
                // QmsCommonHelper turns the date-type code into a start/end pair, and both ends
                // are inclusive in the filter below.
                QmsCommonHelper.GetBetweenTime(queryInfo.QueryDateType.Value, out startTime, out endTime);
                query.Where(p => p.CreateDate >= startTime && p.CreateDate <= endTime);
            }
            if(queryInfo.Keyword.IsNotEmpty())
            {
                // A single keyword is tested against the ASN number, the pick bill number and the
                // source inspection bill number; a match on any one returns the bill.
                query.Where(p => p.AsnNo.Contains("%" + queryInfo.Keyword + "%") || p.No.Contains("%" + queryInfo.Keyword + "%") || p.SourceIqcBillNo.Contains("%" + queryInfo.Keyword + "%"));//兼容批量搜索
            }
            
            if (queryInfo.InspGroupId.HasValue)
            {
                // Passed by ref because the helper adds joins and a filter to the same queryer.
                QueryByInspectionGroup(ref query, queryInfo.InspGroupId.Value);
            }
            return query;
        }

        /// <summary>
        /// Keeps bills whose item belongs to an item category linked to the given inspection group,
        /// through the chain bill → Item → ItemCategoryRelation → ItemCategory →
        /// InspectGroupItemCategory → InspectionGroup. An item in several linked categories can
        /// match along more than one path.
        /// </summary>
        protected virtual void QueryByInspectionGroup(ref IEntityQueryer<IqcPickBill> query, double groupId)
        {
            //检验组--物料分类list
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                        .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                        .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                        .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                        .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                        .Where<InspectionGroup>((bill, group) => group.Id == groupId);//检验组
        }
        #endregion
                             

        #region SN


        /// <summary>
        /// 获取ReelID信息,并校验ReelID是否在Asn单范围内
        /// </summary>
        /// <returns>ReelID信息</returns>
        [ApiService("获取ReelID信息,并校验ReelID是否在Asn单范围内")]
        [return: ApiReturn("ReelID信息. 参数类型: IqcReelIDInfo")]
        public virtual IqcReelIDInfo GetSnInAsnNo(string SN, string asnNo, double? billId)
        {
            IqcReelIDInfo result = null;
            IqcReelIDInfo reelInfo = null;

            // The bill id is required because the duplicate check and the item/source-bill lookup
            // both depend on it.
            if (!billId.HasValue)
                throw new ValidationException("单据Id不能为空".L10N());

            IqcPickBill pickBill = RF.GetById<IqcPickBill>(billId.Value);
            // An SN already stored as a failed SN on this bill is rejected, so the same reel
            // cannot be recorded twice on one bill.
            var sn = this.Query<IqcPickFailSn>().
                Where(p => p.IqcPickBillId == billId && p.SN == SN).ToList().FirstOrDefault();
            if (sn != null)
            {
                throw new ValidationException("SN[{0}]已挑选，不可重复挑选。".L10NFormat(SN));
            }

            IqcBillController iqcController = AppRuntime.Service.Resolve<IqcBillController>();
            // When asnNo is empty no lookup is done and null is returned, so callers must handle a
            // null result.
            if (asnNo.IsNotEmpty())
            {
                var iqcBill = iqcController.GetIqcBillByNo(pickBill.SourceIqcBillNo);

                // The reel search is narrowed to the bill's item and to the ASN detail of the
                // source inspection bill, if one is found; otherwise that argument is null.
                reelInfo = iqcController.GetReelIDInAsn(SN, asnNo, pickBill.ItemId, null, iqcBill?.AsnDetailId);

                if (reelInfo == null) throw new ValidationException("ReelId[{0}]不在该单据送货单号[{1}]范围内。".L10NFormat(SN, asnNo));

                // Marked New so that a reel returned to the client and sent back is treated as a
                // record to insert.
                reelInfo.PersistenceStatus = PersistenceStatus.New;
                result = reelInfo;
            }

            return result;
        }
        #endregion //SN


        #region 保存单据

        /// <summary>
        /// 来料检验单-保存单据
        /// </summary>
        /// <returns>检验单信息</returns>
        /// <exception cref="ValidationException"> 错误</exception>
        [ApiService("来料检验单-保存单据")]
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        public virtual IqcPickBillInfo SaveIqcPickBill(IqcPickBillInfo billInfo)
        {
            // At least one pick round must be entered; this also guarantees that CalBillSumInfo
            // has details to take a maximum over.
            if (billInfo.PickDetails.IsNullOrEmpty())
            {
                throw new ValidationException("挑选数录入不能为空".L10N());
            }
            // Loads the stored bill and appends the submitted rounds and failed SNs as new
            // children.
            IqcPickBill bill = BillInfoToIqcPickBill(billInfo);
            using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                // Must run before ValidationSNCount: it assigns PickIndex to the new rounds and
                // SNs, and the SN check pairs them by that index.
                CalBillSumInfo(bill);
                // The first save of a bill moves it from ToPick to Picking; later saves keep the
                // status they already have.
                if (bill.PickStatus == PickStatus.ToPick) bill.PickStatus = PickStatus.Picking;
                ValidationSNCount(bill);
                RepositoryFactory.Save(bill);
                tran.Complete();
            }
            return IqcPickBillToBillInfoWithDetail(bill);
        }
        #endregion

        #region 提交单据
        /// <summary>
        /// 来料检验单-提交单据
        /// </summary>
        /// <returns>检验单信息</returns>
        /// <exception cref="ValidationException"> 错误</exception>
        [ApiService("来料检验单-提交单据")]
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        public virtual void SubmitIqcPickBill(IqcPickBillInfo billInfo)
        {
            // The status sent in billInfo is copied onto the bill here, but it is overwritten with
            // Picked below.
            IqcPickBill bill = BillInfoToIqcPickBill(billInfo);
            using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                //只针对没有来料挑选Id的提交,如果想掌握相对的主动权应该传每次保存的值.
                if (billInfo.PickDetails.IsNotEmpty())
                {
                    // Without new rounds, the stored totals are used unchanged, so a bill already
                    // fully picked by earlier saves can be submitted as is.
                    CalBillSumInfo(bill);
                }

                ValidationSNCount(bill);

                // Submission needs every unit picked; for example Qty 100 with 95 picked leaves
                // ToPickQty 5 and is refused.
                if (bill.ToPickQty > 0)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("待挑选数大于0，不允许提交".L10N());
                }

                bill.PickStatus = PickStatus.Picked;

                RepositoryFactory.Save(bill);

                // Called inside the transaction scope before Complete, so an exception while
                // sending leaves the scope uncompleted.
                SendWms(bill);
                tran.Complete();
            }
        }
        #endregion
        #endregion //API Method

        #region protected method

        #region ToInfo
        /// <summary>
        /// Copies only header fields and totals, and adds the localized label of the status.
        /// </summary>
        protected virtual IqcPickBillInfo IqcPickBillToBillInfoMain(IqcPickBill bill)
        {
            IqcPickBillInfo billInfo = new IqcPickBillInfo();
            billInfo.Id = bill.Id;
            billInfo.PickStatus = bill.PickStatus;
            billInfo.PickStatusLabel = bill.PickStatus.ToLabel();
            billInfo.No = bill.No;
            billInfo.SourceIqcBillNo = bill.SourceIqcBillNo;
            billInfo.SupplierId = bill.SupplierId;
            billInfo.SupplierCode = bill.SupplierCode;
            billInfo.SupplierName = bill.SupplierName;
            billInfo.ItemId = bill.ItemId;
            billInfo.ItemCode = bill.ItemCode;
            billInfo.ItemName = bill.ItemName;
            billInfo.Qty = bill.Qty;
            billInfo.PickedQty = bill.PickedQty;
            billInfo.ToPickQty = bill.ToPickQty;
            billInfo.CreateDate = bill.CreateDate;
            billInfo.AsnNo = bill.AsnNo;

            return billInfo;
        }

        /// <summary>
        /// Currently returns the same header-only data as IqcPickBillToBillInfoMain.
        /// </summary>
        protected virtual IqcPickBillInfo IqcPickBillToBillInfoWithDetail(IqcPickBill bill)
        {
            IqcPickBillInfo billInfo = IqcPickBillToBillInfoMain(bill);

            return billInfo;
        }
        #endregion

        #region ToBill
        /// <summary>
        /// Starts from the stored bill, not a new entity, so totals and existing children are kept
        /// and only No, PickStatus and the new rows come from the client.
        /// </summary>
        protected virtual IqcPickBill BillInfoToIqcPickBill(IqcPickBillInfo billInfo)
        {
            IqcPickBill bill = RF.GetById<IqcPickBill>(
                billInfo.Id, new EagerLoadOptions().LoadWithViewProperty());

            if (bill == null)
                throw new ValidationException("来料挑选单不能为空。".L10N());

            bill.No = billInfo.No;
            bill.PickStatus = billInfo.PickStatus;

            if (billInfo.PickDetails?.Count > 0)
            {
                foreach (var item in billInfo.PickDetails)
                {
                    // Pass and fail counts default to 0 when missing, but pick hours are required
                    // and a missing value throws.
                    IqcPickDetail pickDetail = new IqcPickDetail
                    {
                        PassQty = item.PassQty ?? 0,
                        FailQty = item.FailQty ?? 0,
                        PickHours = item.PickHours ?? throw new ValidationException("挑选工时不能为空".L10N()),
                        Remark = item.Remark
                    };

                    //[修复数据录入时 挑选数大于 挑选合格数+挑选不良数]
                    pickDetail.PickQty = item.PickedQty ?? (pickDetail.PassQty + pickDetail.FailQty);

                    // When PickedQty is missing, the round's PickQty falls back to pass plus fail,
                    // e.g. 25 pass and 5 fail give 30.
                    bill.PickDetails.Add(pickDetail);
                }

                // Failed SNs are read only when at least one pick round is sent; the defect id
                // list is stored comma-joined, which is the format AttachDefect splits.
                foreach (var item in billInfo.FailSnList)
                {
                    IqcPickFailSn failSn = new IqcPickFailSn()
                    {
                        JoinDefectIds = item.DefectIdList == null ? null : string.Join(",", item.DefectIdList),
                        SN = item.SN,
                        Qty = item.Qty ?? throw new ValidationException("SN数量不能为空".L10N()),
                        Remark = item.Remark,
                    };

                    bill.FailSnList.Add(failSn);
                }
            }

            return bill;
        }
        #endregion

        /// <summary>
        /// Adds the not-yet-saved rounds into the bill totals and stamps them with sequence, time
        /// and inspector; rounds already stored are skipped, so totals are not counted twice.
        /// </summary>
        void CalBillSumInfo(IqcPickBill bill)
        {
            // One database time is used for every round added in this call.
            DateTime dbTime = ((EntityRepository)bill.GetRepository()).GetDbTime();
            // Continues numbering after the highest existing PickIndex; new rounds still hold
            // their default index and do not raise the maximum.
            int curIndex = bill.PickDetails.Max(p => p.PickIndex);
            for (int i = 0; i < bill.PickDetails.Count; i++)
            {
                IqcPickDetail pickDetail = bill.PickDetails[i];
                if (pickDetail.PersistenceStatus != PersistenceStatus.New) continue;
                // Example: stored rounds 1 and 2 and one new round give the new round index 3.
                pickDetail.PickIndex = ++curIndex;
                pickDetail.PickTime = dbTime;
                pickDetail.IsSended = true;
                pickDetail.InspectorId = AppRuntime.IdentityId;

                bill.PassQty += pickDetail.PassQty;
                bill.FailQty += pickDetail.FailQty;
                // Picked quantity grows by pass plus fail, not by the round's PickQty; for Qty
                // 100, PickedQty 40 and a round of 25 pass and 5 fail, PickedQty becomes 70 and
                // ToPickQty 30.
                bill.PickedQty += pickDetail.PassQty + pickDetail.FailQty;

                bill.ToPickQty = bill.Qty - bill.PickedQty;
                bill.TotalPickHours += pickDetail.PickHours;
            }

            //数检查
            if (bill.PickedQty > bill.Qty)
                throw new ValidationException("已挑选数[{0}]不能超过总数量[{1}]".L10NFormat(bill.PickedQty, bill.Qty));


            // Every new failed SN gets the final curIndex, the index of the last round added, so
            // with several new rounds in one call all SNs are tied to the last one.
            bill.FailSnList?.ForEach(sn => {
                if (sn.PersistenceStatus != PersistenceStatus.New) return;
                sn.PickIndex = curIndex;
                sn.IsSended = true;
                sn.InspectorId = AppRuntime.IdentityId;
            });
        }
        #endregion

        public virtual string GenerateNo()
        {
            // The number rule comes from the NoConfig registered for IqcPickBill; without one, or
            // without its rule, no number can be made.
            NoConfigValue configValue = ConfigService.GetConfig(new NoConfig(), typeof(IqcPickBill));

            if (configValue == null || configValue.BacodeRule == null)
                throw new ValidationException("未找到来料挑选单号生成规则,请检查规则配置".L10N());

            // Only the first generated segment is returned.
            return AppRuntime.Service.Resolve<NumberRuleController>()
                             .GenerateSegment(configValue.BacodeRule.Id)
                             .FirstOrDefault();
        }

        /// <summary>
        /// Works on an entity already filled in; totals are not recalculated here and SNs are
        /// checked before the transaction opens.
        /// </summary>
        public virtual IqcPickBill SavePickReport(IqcPickBill bill)
        {
            ValidationSNCount(bill);

            using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                bill.PickStatus = PickStatus.Picking;
                if (bill.PickDetails.IsNotEmpty())
                {
                    // Every round, old or new, is flagged as sent.
                    bill.PickDetails.ForEach(c =>
                    {
                        c.IsSended = true;
                    });
                }
                RepositoryFactory.Save(bill);

                tran.Complete();
            }
            return bill;
        }

        public virtual IqcPickBill SubmitPickReport(IqcPickBill bill)
        {
            // Same rule as SubmitIqcPickBill: nothing may remain to pick.
            if (bill.ToPickQty > 0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("待挑选数大于0，不允许提交".L10N());
            }
            ValidationSNCount(bill);

            using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                bill.PickStatus = PickStatus.Picked;

                // Runs before Save so that the IsSended flags SendWms sets on rounds and SNs are
                // written in the same save.
                SendWms(bill);
                RepositoryFactory.Save(bill);
                tran.Complete();
            }

            return bill;
        }

        /// <summary>
        /// Returns null for an empty number; otherwise the ReceiveRecordId of the first inspection
        /// bill with that number.
        /// </summary>
        private double? GetBillInspectionId(string IqcBillNo)
        {
            if (IqcBillNo.IsNullOrEmpty()) return null;
            double inspectionId = Query<IqcBill>()
                .Where(p => p.No == IqcBillNo)
                .Select(p => p.ReceiveRecordId).FirstOrDefault<double>();
            return inspectionId;
        }

        private void SendWms(IqcPickBill bill)
        {
            // Bills whose source inspection bill has no receive record are not sent; IsWmsBill
            // throws if that source bill cannot be found.
            if (!IsWmsBill(bill)) return;

            // Loads the round and failed-SN child lists so the sums below cover every stored row.
            bill.GetAllChildData<IqcPickBill, IqcPickDetail>(false);
            bill.GetAllChildData<IqcPickBill, IqcPickFailSn>(false);

            var doPickEvent = new DoPickEvent();
            doPickEvent.IqcPickBillNo = bill.No;
            doPickEvent.SourceIqcBillNo = bill.SourceIqcBillNo;//送检单号
            doPickEvent.AsnNo = bill.AsnNo;
            doPickEvent.PickQty = 0;
            doPickEvent.PassQty = 0;
            doPickEvent.FailQty = 0;
            doPickEvent.InspectionId = GetBillInspectionId(bill.SourceIqcBillNo);
            doPickEvent.FailSNList = new List<string>();
            doPickEvent.PickStatus = bill.PickStatus;
            // A stopped bill reports its whole quantity as picked and failed, with no pass and no
            // SN list, whatever rounds were recorded.
            if (bill.PickStatus == PickStatus.StopPicked)
            {
                //停止挑选
                doPickEvent.PickQty = bill.Qty;
                doPickEvent.PassQty = 0;
                doPickEvent.FailQty = bill.Qty;
            }
            else
            {
                // Otherwise the event carries totals over all rounds of the bill; for example
                // rounds (30 picked, 25 pass, 5 fail) and (70, 70, 0) send 100 / 95 / 5.
                if (bill.PickDetails.Count > 0)
                {
                    foreach (var item in bill.PickDetails)
                    {
                        doPickEvent.PickQty += item.PickQty;
                        doPickEvent.PassQty += item.PassQty;
                        doPickEvent.FailQty += item.FailQty;
                        item.IsSended = true;
                    }
                }

                if (bill.FailSnList.Count > 0)
                {
                    foreach (var item2 in bill.FailSnList)
                    {
                        doPickEvent.FailSNList.Add(item2.SN);
                        item2.IsSended = true;
                    }
                }
            }

            // The event goes to the warehouse service that implements IIqcPickService.
            AppRuntime.Service.Resolve<IIqcPickService>().DoPick(doPickEvent);
        }

        private bool IsWmsBill(IqcPickBill bill)
        {
            var sourceBill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillByNo(bill.SourceIqcBillNo);
            if (sourceBill == null)
                throw new ValidationException("没找到关联的来料检验单据".L10N());

            // A receive record on the source inspection bill is what marks the bill as coming from
            // the warehouse.
            return sourceBill.ReceiveRecordId.HasValue;
        }

        /// <summary>
        /// 终止挑选
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="stopPickReason"></param>
        public virtual void StopPick(double billId, string stopPickReason)
        {
            // A null, empty or whitespace reason is refused before the bill is loaded.
            if (stopPickReason.IsNullOrWhiteSpace()) 
                throw new ValidationException("终止挑选原因不能为空".L10N());

            var bill = RF.GetById<IqcPickBill>(billId);
            if (bill == null)
                throw new ValidationException("单据不存在".L10N());
            using (var tran = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                bill.PickStatus = PickStatus.StopPicked;
                bill.StopPickReason = stopPickReason;

                // The stop is reported before Save; the StopPicked branch of SendWms does not
                // change any child flags.
                SendWms(bill);

                RepositoryFactory.Save(bill);

                tran.Complete();
            }
                
        }

        /// <summary>
        /// SN的个数符合业务校验
        /// </summary>
        /// <param name="bill"></param>
        private void ValidationSNCount(IqcPickBill bill)
        {
            // Whether SNs are required depends on the packing labels of the source ASN line, as
            // worked out in GetIsNeedSN.
            bool isNeedSN = GetIsNeedSN(bill.Id);
            if (isNeedSN)
            {
                if (bill.PickDetails.IsNotEmpty())
                {
                    foreach (var item in bill.PickDetails)
                    {
                        // Failed SNs are paired with a round by equal PickIndex, so indices must
                        // already be set, e.g. by CalBillSumInfo.
                        var snList = bill.FailSnList?.ToList().FindAll(c => c.PickIndex == item.PickIndex);
                        List<IqcPickFailSn> passSnList = snList;
                        // A round with failures needs at least one SN, and a round with none must
                        // have none; the number of SNs is not compared with FailQty.
                        if (item.FailQty > 0)
                        {
                            if (!passSnList.IsNotEmpty())
                                throw new ValidationException("第{0}次挑选的需录入不合格物料SN".L10NFormat(item.PickIndex));
                        }
                        else
                        {
                            if (passSnList.IsNotEmpty())
                                throw new ValidationException("第{0}次挑选的无需录入不合格物料SN".L10NFormat(item.PickIndex));
                        }
                    }
                }
            }
            else
            {
                // When the ASN line has no packing labels, any failed SN on the bill is an error.
                if(bill.FailSnList!=null&&bill.FailSnList.Count>0)
                    throw new ValidationException("无需录入不合格物料SN".L10N());
            }
        }

        private bool GetIsNeedSN(double billId)
        {
            // Counts packing labels with the bill's ASN number whose SourceId is the AsnDetailId
            // of the source inspection bill; one or more means SNs are required.
            int noPickCount = this.Query<PackingLabel>().Join<IqcPickBill>((a, b) => a.AsnNo == b.AsnNo)
                .Join<IqcPickBill, IqcBill>((b, c) => b.SourceIqcBillNo == c.No)
                .Where<IqcPickBill, IqcBill>((a, b, c) => b.Id == billId && c.AsnDetailId == a.SourceId).Count();
            if (noPickCount> 0)
            {
                return true;
            }
            return false;
        }
    }

    #region 来料检验单数据网格
    public partial class IqcPickBillController
    {
        public virtual EntityList<IqcPickDetail> GetIqcPickDetails(IqcPickBill bill, PagingInfo info, IList<OrderInfo> orderInfos)
        {
            // Rows belong to the given bill and use the caller's sort order and page.
            var details = this.Query<IqcPickDetail>().Where(c => c.IqcPickBillId == bill.Id).OrderBy(orderInfos).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            return details;
        }

        public virtual EntityList<IqcPickFailSn> GetIqcPickFailSns(IqcPickBill bill, PagingInfo info, IList<OrderInfo> orderInfos)
        {
            var details = this.Query<IqcPickFailSn>().Where(c => c.IqcPickBillId == bill.Id).OrderBy(orderInfos).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            //检验数据的时候，根据不良组合延迟到界面获取
            AttachDefect(details);
            return details;
        }

        private  void AttachDefect(EntityList<IqcPickFailSn> details)
        {
            if (details.IsNotEmpty())
            {
                List<string> idsStr = new List<string>();

                details.ForEach(c =>
                {
                    if (!c.JoinDefectIds.IsNullOrEmpty())
                    {
                        string[] splitIds = c.JoinDefectIds.Split(',');
                        // Union keeps each id once across all rows, so the defects are fetched in
                        // one call.
                        idsStr = idsStr.Union(splitIds).ToList();
                    }
                });

                var ids = idsStr.ConvertAll<double>(p => Convert.ToDouble(p));
                if (ids == null) ids = new List<double>();
                var defectList = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);

                foreach (var detail in details)
                {
                    if (!detail.JoinDefectIds.IsNullOrEmpty())
                    {
                        var defectIdList = new List<string>();
                        defectIdList.AddRange(detail.JoinDefectIds.Split(','));
                        // Matches by comparing each defect's Id as text with the row's split ids,
                        // e.g. "3,7" picks defects 3 and 7; the output follows the order of the
                        // defect list, not the order in the row.
                        var defectList2 = defectList.Where(p => defectIdList.Contains(p.Id.ToString()));
                        detail.JoinDefectCodes = string.Join(",", defectList2.Select(p => p.Code));
                        detail.JoinDefectCodeDescriptions = string.Join(",", defectList2.Select(p => p.Description));
                    }
                }
            }
        }
    }
    #endregion

    #region 来料检验单-锡膏
    public partial class IqcPickBillController
    {
        /// <summary>
        /// 此方法没有走SSL
        /// </summary>
        /// <param name="asnNo"></param>
        /// <param name="sN"></param>
        /// <param name="iqcBillNo"></param>
        /// <returns></returns>
        public virtual decimal ValidationSN(string asnNo, string sN, string iqcBillNo)
        {
            // Returns the quantity on the matching packing label.
            decimal result = 0;
            var q = this.Query<PackingLabel>();

            if (iqcBillNo.IsNotEmpty())
            {
                var bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillByNo(iqcBillNo);
                // With an inspection bill number, only labels from that bill's ASN line are
                // searched.
                q.Where(p => p.SourceId == bill.AsnDetailId);
            }
            // The label number is matched against the SN together with the ASN number.
            q.Where(p => p.AsnNo == asnNo && p.No == sN);

            // No matching label is reported as the SN not being on this bill.
            if (q.Count() < 1)
            {
                throw new ValidationException("SN不存在于此单据".L10N());
            }
            result = q.FirstOrDefault().Qty;
            return result;
        }
    }
    #endregion 
}
