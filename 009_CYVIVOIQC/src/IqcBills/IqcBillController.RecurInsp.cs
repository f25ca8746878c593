/*
 * Decides which recurring inspection items are loaded into an incoming inspection bill, and after
 * inspection updates the matching recurring-inspection record and writes a history row for it.
 * IsLoadRecurDetail finds or creates the RecurInspDetail for a standard detail and stores its id
 * on that detail. FillBillDetail then copies that id onto the bill line. UpdateRecurInsp later
 * walks the bill's recurring lines and passes each one to SubmitSetRecurDetail. The load check and
 * the pass-back check both read the same failed-batch configuration. The rest of the class queries
 * bill details, looks up a reel in an ASN, handles audit events and deletes attachments.
 */
using CYVIVO.IQC.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.Standards;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.WorkFlow.Base;
using System.Collections.Generic;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.IQC.IqcBills.ApiModel;
using Newtonsoft.Json;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Data;
using CYVIVO.QMS.ApiInterface;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        /// <summary>
        /// Returns true when the recurring item must be loaded into this bill. It also sets
        /// stdDetail.RecurInspDetailId as a side effect, so it writes state even when it returns
        /// false. The rules are checked in order: the failed-item rule, then the count-based
        /// period, then the day-based period. The first rule that matches returns.
        /// </summary>
        private bool IsLoadRecurDetail(InspectionStandardRecurDetailBase stdDetail, IqcBill bill)
        {
            #region
            InspectionType insptype;
            string stdName = "";
            string stdVersion = "";
            if (stdDetail is ItemInspectionStandardDetail)
            {
                var itemStd = RF.GetById<ItemInspectionStandard>(bill.ItemStandardId);
                stdName = itemStd?.Name;
                stdVersion = itemStd?.Version;
                // Any detail that is not an item-standard detail is cast as a category detail.
                // .Value throws if the inspection type is unset.
                insptype = (stdDetail as ItemInspectionStandardDetail).ItemInspection.InspectionType.Value;
            }
            else
            {
                var catStd = RF.GetById<CategoryInspectionStandard>(bill.CategoryStandardId);
                stdName = catStd?.Name;
                stdVersion = catStd?.Version;
                insptype = (stdDetail as CategoryInspectionDetail).CategoryInspection.InspectionType.Value;
            }
            // The lookup is keyed by the standard detail, inspection type, item and supplier, so
            // each supplier and item pair gets its own recurring record.
            var recurDetail = AppRuntime.Service.Resolve<RecurInspController>().GetOrCreateRecurInsp(
                stdDetail,
                insptype,
                stdName,
                stdVersion,
                bill.ItemId,
                bill.SupplierId
            );
            Check.AssertNotNull(recurDetail, "项目周期检不能为空。".L10N());
            stdDetail.RecurInspDetailId = recurDetail.Id;
            #endregion

            #region 1.【项目周期检项目】中的“不干涉处理方式”
            // After a failure the item is loaded into every batch until enough later batches have
            // used it. For example, with FailedBatch = 3 and two other bills' lines created since
            // LastFailTime, passCount is 2, which is less than 3, so the method returns true.
            if (recurDetail.IsFailInsp && recurDetail.LastFailTime.HasValue)
            {
                var config = ConfigService.GetConfig(new RecurInspFailedItemInspectionBatchConfig(), typeof(IqcBill));
                if (config == null || !config.FailedBatch.HasValue)
                    throw new ValidationException("未找到来料检验-周期检项目不合格时连续检验批次配置信息,请检查配置项".L10N());
                // Lines belonging to the current bill are excluded, so re-evaluating the same bill
                // does not count toward its own threshold.
                int passCount = this.Query<IqcBillDetail>().Where(p => p.CreateDate > recurDetail.LastFailTime
                && p.RecurInspDetailId == recurDetail.Id
                && p.IqcBillId != bill.Id).Count();
                if (passCount < config.FailedBatch.Value)
                    return true;
            }
            #endregion

            #region 2.【项目周期检项目】中的“周期”。按“次数”时，如果当前期号是倍数，需要载入周期检项目
            if (recurDetail.PeriodType == PeriodType.Times)
            {
                var totalCount = 0;//总次数
                // Counts earlier bills (Id < bill.Id) from the same supplier that were created
                // since the standard detail was created, narrowed to the same item or category
                // standard.
                var iqcBillQ = this.Query<IqcBill>().Where(p => p.CreateDate >= stdDetail.CreateDate && p.Id < bill.Id && p.SupplierId == recurDetail.SupplierId);
                if (stdDetail is ItemInspectionStandardDetail)
                    iqcBillQ.Where(p => p.ItemStandardId == bill.ItemStandardId);
                else
                    iqcBillQ.Where(p => p.CategoryStandardId == bill.CategoryStandardId);
                totalCount = iqcBillQ.Count();
                // A Period of N means load once every N+1 bills. For example, with Period = 3 the
                // divisor is 4, so the item loads when the prior count is 0, 4, 8 and so on.
                if (totalCount % (recurDetail.Period + 1) == 0)
                {
                    return true;
                }
            }
            #endregion

            #region 3.【项目周期检项目】中的“周期”。按“小时、天”时，如果当前期号是倍数且本批次无周期检单据，需要载入周期检项目
            if (recurDetail.PeriodType == PeriodType.Day)
            {
                //3.1 如果当前期号是倍数，需要载入周期检项目
                if (recurDetail.InspTime != null && (DateTime.Now - recurDetail.InspTime.Value).TotalDays >= recurDetail.Period)
                {
                    var count = this.Query<IqcBillDetail>().Where(p => p.CreateDate > recurDetail.InspTime.Value
                    && p.RecurInspDetailId == recurDetail.Id
                    && p.IqcBillId != bill.Id).Count();
                    if (count == 0)
                        return true;
                }
                //3.2. 【项目周期检项目】中的检验时间（检验时间为空则取创建时间）
                if (recurDetail.InspTime == null)
                {
                    // When the item has never been inspected, it loads if no other bill has used
                    // it since the standard detail was created.
                    var count = this.Query<IqcBillDetail>().Where(p => p.CreateDate > stdDetail.CreateDate
                    && p.RecurInspDetailId == recurDetail.Id
                    && p.IqcBillId != bill.Id).Count();
                    if (count == 0)
                        return true;
                }
            }
            #endregion

            return false;
        }

        /// <summary>
        /// The base fill runs first, then the recurring fields are added for IQC bill lines only.
        /// The RecurInspDetailId copied here is the one IsLoadRecurDetail stored on the standard
        /// detail.
        /// </summary>
        protected override void FillBillDetail(BillDetailCore billDtlCore, InspectionStandardDetailBase stdDetail)
        {
            base.FillBillDetail(billDtlCore, stdDetail);
            if (billDtlCore is IqcBillDetail)
            {
                var iqcBillDtl = billDtlCore as IqcBillDetail;
                var recurStdDetail = stdDetail as InspectionStandardRecurDetailBase;
                // Any IQC line must come from a recurring-capable standard detail; otherwise the
                // save is rejected.
                if (recurStdDetail == null)
                    throw new ValidationException("检验标准不能为空".L10N());
                iqcBillDtl.RecurInspDetailId = recurStdDetail?.RecurInspDetailId;
                iqcBillDtl.InspectionCategory = recurStdDetail.InspectionCategory;
            }
        }

        protected virtual void UpdateRecurInsp(IqcBill bill)
        {
            // Only lines categorised as Recur affect recurring records. A bill without any returns
            // without doing anything.
            var recurDetailBills = bill.DetailList.Where(p => p.InspectionCategory == InspectionCategory.Recur).ToList();
            if (recurDetailBills.IsNullOrEmpty())
                return;
            foreach (var detail in recurDetailBills)
            {
                #region
                // Each recurring line must point to a record. The message names the inspect item
                // so the user can find it.
                if (detail.RecurInspDetailId == null) throw new ValidationException("{0}项目周期检不能为空。".L10nFormat(detail.InspectItemName));
                var recurDetail = detail.RecurInspDetail;
                SubmitSetRecurDetail(bill, detail, recurDetail);
                #endregion
            }
        }

        private void SubmitSetRecurDetail(IqcBill bill, IqcBillDetail detail, RecurInspDetail recurDetail)
        {
            // Timestamps come from the database clock rather than DateTime.Now. The load checks
            // compare these timestamps with stored CreateDate values.
            DateTime dbTime = (detail.GetRepository() as EntityRepository).GetDbTime();
            // The load type is captured before the result changes IsFailInsp, so the history row
            // records why the item was loaded into this batch.
            var loadType = recurDetail.IsFailInsp ? RecurLoadType.InspFailedItemInspection : RecurLoadType.CycleItemInspection;
            #region 3. 如果检验结果为不合格
            if (detail.InspectionResult == InspectionResult.Fail)
            {
                // A failure puts the record into failed-item mode. IsLoadRecurDetail then forces
                // the item into following batches until FailedBatch of them are counted.
                recurDetail.IsFailInsp = true;  //5.6.1.	检验不合格项目需要将“最近一次不合格项目检验时间”置为当前时间；4.6
                recurDetail.LastFailTime = dbTime;   //需要将“最近一次不合格项目检验时间”置为当前时间； 
                recurDetail.InspNo = bill.No;     //将检验批次单号更新为当前单号
                recurDetail.InspTime = dbTime;    //需要将最近一次检验时间更新为当前时间；              
                recurDetail.BatchNo = bill.Lot;
                recurDetail.InspectionResult = InspectionResult.Fail; //检验结果更新为不合格 
                // The inspection count rises by one on every branch except a pass in failed mode
                // with no LastFailTime, where nothing on the record changes.
                recurDetail.InspCount = ++recurDetail.InspCount;   //检验后，检验次数加1 
            }
            #endregion
            #region 4. 如果检验结果为合格
            else if (recurDetail.IsFailInsp)
            {
                if (recurDetail.LastFailTime.HasValue)
                {
                    #region
                    //5.6.3.	合格结果时将“是否为不合格项目”置为否，
                    var config = ConfigService.GetConfig(new RecurInspFailedItemInspectionBatchConfig(), typeof(IqcBill));
                    if (config == null || !config.FailedBatch.HasValue)
                        throw new ValidationException("未找到来料检验-周期检项目不合格时连续检验批次配置信息,请检查配置项".L10N());
                    // Counts lines for this record created after the last failure whose bill is
                    // completed or confirmed as passed. For example, with FailedBatch = 3 and a
                    // count of 3, failed mode is cleared.
                    int passCount = this.Query<IqcBillDetail>().Join<IqcBill>((dtl, b) => dtl.IqcBillId == b.Id && (b.InspectionStatus == InspectionStatus.Completed || b.IsConfirmPass)).Where(p => p.CreateDate > recurDetail.LastFailTime && p.RecurInspDetailId == recurDetail.Id).Count();
                    if (passCount >= config.FailedBatch.Value)
                    {
                        recurDetail.IsFailInsp = false;
                        recurDetail.LastFailTime = null;
                        recurDetail.InspNo = bill.No;
                        recurDetail.InspTime = dbTime;
                        recurDetail.BatchNo = bill.Lot;
                    }
                    #endregion
                    // The count and result are updated even when the threshold is not yet reached,
                    // while InspNo, InspTime and BatchNo stay as they were at the failure.
                    recurDetail.InspCount = ++recurDetail.InspCount;
                    recurDetail.InspectionResult = detail.InspectionResult;
                }
            }
            #endregion
            #region 5. 合格时
            else
            {
                recurDetail.InspNo = bill.No;     //将最近一次检验批次单号更新为      
                recurDetail.InspTime = dbTime; //需要将最近一次检验时间更新为当前时间；  
                recurDetail.BatchNo = bill.Lot;
                recurDetail.InspCount = ++recurDetail.InspCount;   //检验后，检验次数加1 
                recurDetail.InspectionResult = detail.InspectionResult;
            }
            #endregion
            //6、写入检验记录
            DateTime? endTime = bill.InspectDateEnd;
            // A confirm-pass bill uses its last update time as the inspection end time instead of
            // InspectDateEnd.
            if (bill.IsConfirmPass) endTime = bill.UpdateDate;
            // A missing end time or inspector throws here, before either save, so the record
            // changes above stay unsaved. A null line result is recorded as Qualified.
            var recurInspDetailRecord = new RecurInspDetailRecord() { InspNo = bill.No, InspTime = endTime ?? throw new ValidationException("单据检验结束时间不能为空".L10N()), InspectionResult = detail.InspectionResult ?? InspectionResult.Qualified, PeriodType = recurDetail.PeriodType, Period = recurDetail.Period, EmployeeId = bill.InspectorId ?? throw new ValidationException("单据检验人不能为空".L10N()), RecurInspDetailId = recurDetail.Id, LoadType = loadType };
            // The recurring record is saved first, then its history row.
            RepositoryFactory.Save(recurDetail);
            RepositoryFactory.Save(recurInspDetailRecord);
        }

        public virtual EntityList<IqcBillDetail> GetIqcInspDetails(IqcBillDetailCriteria criteria, PagingInfo pagingInfo = null)
        {
            var query = this.Query<IqcBillDetail>();
            // Each filter is added only when its criterion is set, so an empty criteria object
            // returns every bill detail, paged by pagingInfo.
            query.WhereIf(criteria.IqcBillId.HasValue, p => p.IqcBillId == criteria.IqcBillId);
            query.WhereIf(criteria.CheckTag.HasValue, p => p.CheckTag == criteria.CheckTag);
            query.WhereIf(criteria.InspectItemName.IsNotEmpty(), p => p.InspectItemName.Contains(criteria.InspectItemName));
            query.WhereIf(criteria.InspectionResult.HasValue, p => p.InspectionResult == criteria.InspectionResult);

            // View properties are eager-loaded so callers can read display fields without extra
            // queries per line.
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual IqcReelIDInfo GetReelIDInAsn(string reelID, string asnNo, double itemId, string batchNo, double? asnDetailId)
        {
            // The item's stock data is looked up before the reel and ASN arguments are checked, so
            // an unknown item is reported first.
            var itemInfo = AppRuntime.Service.Resolve<IItemStockRequest>()
                                   .GetItemStockBaseDatas(new List<double>() { itemId }).FirstOrDefault();
            if (itemInfo == null)
                throw new ValidationException("未检验到物料库存资料数据！".L10N());

            if (reelID.IsNullOrEmpty())
                throw new ValidationException("ReelID不能为空".L10N());
            if (asnNo.IsNullOrEmpty())
                throw new ValidationException("Asn单号不能为空".L10N());

            var query = Query<PackingLabel>();
            // The reel number, ASN number and item must all match. Batch and ASN line are added
            // only when given.
            query.Where(p => p.AsnNo == asnNo && p.No == reelID && p.ItemId == itemId);
            query.WhereIf(batchNo.IsNotEmpty(), p => p.Lot == batchNo);
            query.WhereIf(asnDetailId.HasValue, p => p.SourceId == asnDetailId);
            query.Select(p => new
            {
                ReelID = p.No,
                Qty = p.Qty,
            });
            // The label is projected into IqcReelIDInfo. If there is no match, an empty info
            // object is returned instead of null, but it still carries the item's serial-number
            // flag.
            var labelInfo = ((IEntityQueryer)query).ToList<IqcReelIDInfo>((PagingInfo)null).FirstOrDefault();
            if (labelInfo == null)
                labelInfo = new IqcReelIDInfo();
            labelInfo.IsSerialNumber = itemInfo.IsSerialNumber;
            return labelInfo;
        }

        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            // Only IQC events are handled. An unknown bill id is ignored without error.
            if (e.InspectionType == InspectionType.IQC)
            {
                var billBase = RF.GetById<IqcBill>(e.BillId);
                if (billBase != null)
                {
                    SaveAuditOpinion(e, billBase);
                }
            }
        }

        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.IQC)
            {
                var bill = RF.GetById<IqcBill>(e.BillId);
                if (bill != null)
                {
                    // The failed-list audit is marked as passed before it is submitted, so the
                    // submit sees the approved state.
                    bill.FailedListAudit.AudittingState = AudittingState.AuditPass;
                    SubmitFailedAuditList(bill, bill.FailedListAudit);
                }
            }
        }

        private void DeleteAttachment(double attachId)
        {
            // A missing attachment throws so the user refreshes instead of deleting twice.
            var attach = RF.GetById<IqcAttachment>(attachId);
            if (attach == null)
                throw new ValidationException("该图片并不存在。请刷新后再操作。".L10N());
            attach.PersistenceStatus = PersistenceStatus.Deleted;
            RepositoryFactory.Save(attach);
            // Defect pictures that reference this attachment are deleted along with it. No save is
            // made when none exist.
            var defectPics = this.Query<IqcBillDefectPic>().Where(p => p.PictureId == attachId).ToList();
            if (defectPics?.Count > 0)
            {
                defectPics?.ForEach(defectPic =>
                {
                    defectPic.PersistenceStatus = PersistenceStatus.Deleted;
                });
                RepositoryFactory.Save(defectPics);
            }
        }
    }
}
