/*
 * Saves and submits an incoming inspection bill in one database transaction. It re-reads the
 * stored bill to check that it exists and is not merged, then stamps the inspection times,
 * inspector and pass or fail quantities. It checks serial numbers, saves the bill and runs the
 * follow-up steps: child values, the receive event, recurring statistics, defect rows, key item
 * warnings, the PDCA event and the daily report counters. A validation failure puts the bill back
 * to Draft before rethrowing. The failed-audit workflow starts only after the transaction scope
 * has closed. UpdateKeyInspItemInfo keeps key inspection item counters in its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.QMS.Common;
using CYVIVO.IQC.Common;
using CYVIVO.IQC.IqcEvents;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.Defects;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.IQC.Reports;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Common;
using CYVIVO.DataAuth;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        /// <summary>
        /// 保存并提交
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual IqcBill Sumbit(IqcBill bill)
        {
            // sts.Complete is reached only when every step below succeeds, so an exception
            // anywhere skips it and the work is not committed as a whole.
            using (var sts = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                try
                {
                    // The stored copy is loaded by id, rather than trusting the incoming object,
                    // so a deleted bill comes back null and VerifyBill rejects it.
                    var srcBill = Domain.RF.GetById<IqcBill>(bill.Id);
                    VerifyBill(srcBill); //单据验证

                    var repository = bill.GetRepository() as EntityRepository;
                    // An existing begin time is kept, and both times come from the database clock
                    // rather than the local machine.
                    if (bill.InspectDateBegin == null) bill.InspectDateBegin = repository.GetDbTime();
                    bill.InspectionStatus = InspectionStatus.End;
                    bill.InspectDateEnd = repository.GetDbTime();
                    bill.InspectorId = AppRuntime.IdentityId;
                    // Recurring inspection bills do not advance the rule stage count.
                    if (bill.InspectionCharacteristics != InspectionCharacteristics.ItemRecurringInspection)
                        RecordRuleStage(bill); //更新阶段次数
                    foreach (var billDetail in bill.DetailList)
                    {
                        // A detail with zero defects has its description cleared, so leftover text
                        // is not saved with it.
                        if (billDetail.DefectQty == 0)
                            billDetail.DefectDescription = null;
                        foreach (var iqcValue in billDetail.ValueList)
                        {
                            // Values already stored are forced to Modified so the save rewrites
                            // them, while new values stay New and are inserted.
                            if (iqcValue.PersistenceStatus != PersistenceStatus.New)
                                iqcValue.PersistenceStatus = PersistenceStatus.Modified;
                        }
                    }

                    // The whole quantity goes to one side: Qty 100 with NoPass gives FailQty 100
                    // and an audit record id, and any other result gives PassQty 100.
                    if (bill.InspectionResult == InspectionResult.NoPass)
                    {
                        bill.FailedListAuditId = AddFailedListAudit(bill, bill.WarehouseId);
                        bill.FailQty = bill.Qty;
                    }
                    else
                        bill.PassQty = bill.Qty;

                    // SN checks run before the save, and InspectionStatus is already End, so the
                    // End-only checks in ValidateSn apply here.
                    ValidateSn(bill);
                    RepositoryFactory.Save(bill);
                    SubmitChildrenValue(bill);

                    // The receive event fires when the bill or any child bill carries a receive
                    // record, but not for confirmed-pass bills.
                    if ((bill.ReceiveRecordId != null || (bill.IqcChildBillList.Count > 0 && bill.IqcChildBillList.Any(p => p.ReceiveRecordId != null))) && !bill.IsConfirmPass)
                        AppRuntime.Service.Resolve<IqcBillEventsController>().SubmitMethod(bill);//检验单提交事件

                    RecoverToNormalInsp(bill); //恢复到正常检验
                    if (!bill.IsConfirmPass)
                        UpdateRecurInsp(bill); //更新循环检验统计数据

                    // This must precede BillInspSubmitted, because the PDCA event data joins the
                    // DefectsInIqcBillDetails rows written here. It relies on InspectDateEnd
                    // having been set above.
                    RecordDefectsToDetails(bill); //记录缺陷到详细并生成报表数据
                    if (bill.InspectionResult == InspectionResult.NoPass)
                    {
                        KeyInspItemWarning(bill); //关键检验项目检验不合格预警
                        BillInspSubmitted(bill);
                    }
                    // A missing quality category throws a ValidationException here, which reverts
                    // the bill to Draft and leaves the transaction uncompleted.
                    PrepareDataForReport(bill);

                    sts.Complete();
                }
                catch (Exception ex)
                {
                    // GetBaseException unwraps nested exceptions, so a wrapped validation error
                    // also reverts the status. MarkSaved keeps the caller's object from looking
                    // dirty. Other exceptions leave the bill's changed fields as they are.
                    if (ex.GetBaseException() is ValidationException)
                    {
                        bill.InspectionStatus = InspectionStatus.Draft;
                        bill.MarkSaved();
                    }
                    throw;
                }
            }
            // This runs after the transaction scope is disposed, so the submitted bill is already
            // committed when the failed-audit workflow starts or throws.
            try
            {
                if (bill.InspectionResult == InspectionResult.NoPass)
                {
                    StartFailedAuditWorkFlow(bill);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return bill;
        }

        /// <summary>
        /// Rejects a bill that is missing or has been merged into another bill.
        /// </summary>
        private void VerifyBill(IqcBill srcBill)
        {
            if (srcBill is null)
                throw new ValidationException("找不到该单据".L10N());
            if (srcBill.MergeState == MergeState.DisAgglomeration)
                throw new ValidationException("该单据已被合并,不可操作。".L10N());
        }

        /// <summary>
        /// 验证Sn的信息
        /// </summary>
        /// <param name="bill">检验单</param>
        public virtual void ValidateSn(IqcBill bill)
        {
            // The barcode children are loaded first so that BarcodeList holds the bill's SNs for
            // the checks below.
            bill.GetAllChildData<IqcBill, IqcBillBarcode>();
            // The duplicate check applies to every bill, whatever its status. The checks after it
            // apply only to ended bills that are not exempt.
            SnNoDuplicated(bill); //SN重复验证

            if (bill.InspectionStatus != InspectionStatus.End || bill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree ||
                bill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection)
                return;

            if (bill.MergeState == MergeState.DisAgglomeration)
                return;

            if (bill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection)
                return;

            if (bill.RejectedReason.IsNotEmpty())
                return;

            // Recurring bills skip the SN checks when SkipBatches is not above IntervalPeriod, or
            // while the date is within IntervalPeriod days of InspectDateBegin. For example, a
            // begin date of the 1st and an interval of 10 skips the checks up to the 11th.
            if (bill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                var inspCharacteristics = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>()
                    .GetInspCharacteristics(bill.SupplierId, bill.ItemId);
                if (inspCharacteristics != null && ((inspCharacteristics.SkipBatches <= inspCharacteristics.IntervalPeriod) || (inspCharacteristics.InspectDateBegin != null &&
                    inspCharacteristics.IntervalPeriod != null && DateTime.Now <= inspCharacteristics.InspectDateBegin.Value.AddDays(inspCharacteristics.IntervalPeriod.Value))))
                    return;
            }

            // SNs are matched against the ASN only when the bill has an ASN number.
            if (bill.AsnNo.IsNotEmpty())
                SnInAsn(bill); //检验的SN是否在Asn中，且该SN对应的料号和批号是否与检验单中料号和批号一致
            SnQtyValidate(bill); //检验数量跟SN数量做对比
            CheckSnFailProject(bill); //校验SN项目里面的不合格项目是否被取消了
        }

        /// <summary>
        /// 检验SN里面的反馈的不合格的项目
        /// </summary>
        /// <param name="bill">检验单</param>
        private void CheckSnFailProject(IqcBill bill)
        {
            // DetailIDs is a comma-separated list of detail ids, compared as strings. Ids that
            // match no detail are ignored, and only a matched detail that is disabled throws.
            bill.BarcodeList?.ForEach(sn =>
            {
                if (sn.DetailIDs.IsNotEmpty())
                {
                    string[] detailArray = sn.DetailIDs.Split(',');
                    if (detailArray.IsNullOrEmpty()) return;

                    foreach (string detailId in detailArray)
                    {
                        IqcBillDetail detail = bill.DetailList.FirstOrDefault(p => p.Id.ToString() == detailId);
                        if (detail?.IsEnable == false)
                        {
                            throw new ValidationException("SN[{0}]的检验项目[{1}]已取消检验，请重新选择不合格项目".L10nFormat(sn.SN, detail.InspectItemName));
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Returns the reel ids that have no packing label for the ASN and item. The lookup is
        /// narrowed by lot and ASN detail when they are given. For example, [A,B,C] with labels A
        /// and C gives [B]. Missing input or an itemId of 0 returns an empty list, so nothing is
        /// reported.
        /// </summary>
        public virtual List<string> CheckReelIDsInAsn(List<string> reelIDs, string asnNo, double itemId, string lot, double? asnDetailId)
        {
            List<string> noExitListString = new List<string>();
            if (reelIDs == null || reelIDs.Count == 0 || asnNo.IsNullOrEmpty() || itemId == 0)
                return noExitListString;
            // The Contains filter runs in the database, and only the label numbers come back.
            var querySql = this.Query<PackingLabel>().Where(p => p.AsnNo == asnNo && p.ItemId == itemId)
                .WhereIf(lot.IsNotEmpty(), p => p.Lot == lot)
                .Where(p => reelIDs.Contains(p.No))
                .WhereIf(asnDetailId != null, p => p.SourceId == asnDetailId).Select(p => p.No);
            var inExitList = querySql.ToList<string>();
            //找出List中不存在的项
            noExitListString = reelIDs.Except(inExitList).ToList();
            return noExitListString;
        }

        /// <summary>
        /// 检验SN是否存在Asn中，同时语Asn中料号和批次是否一致
        /// </summary>
        /// <param name="bill">检验单</param>
        private void SnInAsn(IqcBill bill)
        {
            if (bill.AsnNo.IsNullOrEmpty()) return;
            // Only items whose stock data marks them as serial-numbered are checked against the
            // ASN.
            var itemStockBaseData = AppRuntime.Service.Resolve<IItemStockRequest>().GetItemStockBaseDatas(new List<double> { bill.ItemId })?.FirstOrDefault();
            if (itemStockBaseData == null)
                throw new ValidationException("未检验到物料库存资料数据！".L10N());
            if (itemStockBaseData.IsSerialNumber != true)
                return;
            var list = bill.BarcodeList;
            // A serial-numbered item that has an ASN but no SNs is rejected.
            if (list != null && list.Count() > 0)
            {
                var reelIdList = list.Select(p => p.SN).ToList();
                var errorReelIds = CheckReelIDsInAsn(reelIdList, bill.AsnNo, bill.ItemId, bill.Lot, bill.AsnDetailId);
                if (errorReelIds?.Count > 0)
                {
                    var reelIdString = string.Join(",", errorReelIds);
                    throw new ValidationException("SN[{0}]不属于该物料或批次".L10nFormat(reelIdString, bill.AsnNo));
                }
            }
            else
            {
                throw new ValidationException("请录入SN。".L10N());
            }
        }

        /// <summary>
        /// SN验证
        /// </summary>
        /// <param name="bill">检验单</param>
        private void SnQtyValidate(IqcBill bill)
        {
            // Only enabled details count. Sampling sizes of 5 and 8 allow up to 8 SNs, so 9 SNs
            // throw. No enabled details, or no SNs, means no check.
            var masterDetails = bill.DetailList?.Where(p => p.IsEnable);
            if (masterDetails?.Count() > 0)
            {
                int? iqcSnCount = bill.BarcodeList?.Count;
                if (iqcSnCount == null || iqcSnCount <= 0) { return; }
                var iqcMaxDetail = masterDetails?.Max(p => p.SamplingQty);//定量和定性检验单中项目中样本数最大的一条明细
                if (iqcSnCount > iqcMaxDetail)
                    throw new ValidationException("SN数量需要小于等于定量和定性检验项目中的最大样本数".L10N());
            }
        }

        /// <summary>
        /// SN重复验证
        /// </summary>
        /// <param name="bill">检验单</param>
        private void SnNoDuplicated(IqcBill bill)
        {
            bill.BarcodeList?.ForEach(sn =>
            {
                // Each SN is counted across the whole list, and the first one that appears more
                // than once throws. Two null SNs also count as equal.
                if (bill.BarcodeList.Count(p => p.SN == sn.SN) > 1)
                    throw new ValidationException("SN[{0}]不可重复".L10nFormat(sn.SN));
            });
        }

        /// <summary>
        /// 发布检验单已经提交事件，用于统计新PDCA的内容
        /// </summary>
        /// <param name="bill">检验单</param>
        public virtual void BillInspSubmitted(IqcBill bill)
        {
            // Sumbit calls this only for NoPass bills.
            var eventData = CreateBillInspSubmittedEvent(bill);
            AppRuntime.Service.Resolve<ICreatePdcaReportEvent>().GeneratePdcaReport(eventData);
        }

        /// <summary>
        /// 创建检验单不合格事件数据
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <returns>事件数据</returns>
        private CreatePdcaReportEvent CreateBillInspSubmittedEvent(IqcBill bill)
        {
            //对于专检检验单,需要生成IQC的PDCA内容
            var billDefects = Query<Defects.Defect>()
                .Join<Defects.Defect, DefectsInIqcBillDetails>((it, p) => it.Id == p.DefectId && p.BillId == bill.Id)
                .Distinct().ToList(eager: new EagerLoadOptions().LoadWithViewProperty());
            var eventData = CreatePdcaEventInfo(bill, billDefects);
            // The supplier and warehouse are set on the event data after it is built.
            eventData.SupplierId = bill.SupplierId;
            eventData.WarehouseId = bill.WarehouseId;
            return eventData;
        }

        /// <summary>
        /// 检验报告,在提交方法中被调用　处理报告数据：记录报告数据并更新总量
        /// </summary>
        public virtual void PrepareDataForReport(IqcBill bill)
        {
            var itemController = AppRuntime.Service.Resolve<ItemController>();
            // 获取质量分类
            var category =
                itemController.GetQualityCategory(bill.ItemId, CategoryType.POQuality);
            if (category == null)
                throw new ValidationException("物料[{0}]的质量分类未维护".L10nFormat(bill.Item.Code));

            var reportController = AppRuntime.Service.Resolve<IqcBillReportController>();
            // A record is looked up by bill, category and today's local date. When there is none,
            // a new one is saved with the item, category and supplier, and then given its counters
            // and date parts.
            var res = reportController.GetReportRecord(bill, category.ItemCategoryId.Value,
                DateTime.Today);

            if (res == null)
            {
                var report = new PrepareDataForIqcBillReport
                {
                    ItemId = bill.ItemId,
                    ItemCategoryId = category.ItemCategoryId.Value,
                    SupplierId = bill.SupplierId,
                };
                Domain.RepositoryFactory.Save(report);
                WriteReportData(bill, report);
            }
            else
            {
                UpdateReportData(bill, res);
            }
        }

        private void WriteReportData(IqcBill bill, PrepareDataForIqcBillReport report)
        {
            // Any count below 1 becomes 1, and others increase by one: 0 gives 1 and 4 gives 5.
            var newTotalQty = report.TotalQty < 1 ? 1 : report.TotalQty + 1;
            if (bill.InspectDateEnd == null)
                throw new ValidationException("单据检验结束时间不能为空。".L10N());

            var year = bill.InspectDateEnd.Value.Year;
            var month = bill.InspectDateEnd.Value.Month;
            var day = bill.InspectDateEnd.Value.Day;
            var week = this.GetWeekOfYear(bill.InspectDateEnd.Value);
            var inspectionDate = bill.InspectDateEnd.Value.Date;

            var sql = DB.Update<PrepareDataForIqcBillReport>().Set(p => p.TotalQty, newTotalQty)
                .Set(p => p.Year, year).Set(p => p.Month, month).Set(p => p.Day, day).Set(p => p.Week, week)
                .Set(p => p.InspectionDate, inspectionDate);

            // Only Pass or NoPass increments its own counter. Any other result raises only the
            // total.
            if (bill.InspectionResult == InspectionResult.Pass)
            {
                var newPassQty = report.PassQty < 1 ? 1 : report.PassQty + 1;
                sql.Set(p => p.PassQty, newPassQty);
            }
            else if (bill.InspectionResult == InspectionResult.NoPass)
            {
                var newFailQty = report.FailQty < 1 ? 1 : report.FailQty + 1;
                sql.Set(p => p.FailQty, newFailQty);
            }

            // The update goes straight to the database by id, so the in-memory report object keeps
            // its old counts.
            sql.Where(p => p.Id == report.Id).Execute();
        }

        /// <summary>
        /// Updates the same counters as WriteReportData but leaves the date fields as they were
        /// first written.
        /// </summary>
        private void UpdateReportData(IqcBill bill, PrepareDataForIqcBillReport result)
        {
            var newTotalQty = result.TotalQty < 1 ? 1 : result.TotalQty + 1;
            var sql = DB.Update<PrepareDataForIqcBillReport>().Set(p => p.TotalQty, newTotalQty);

            if (bill.InspectionResult == InspectionResult.Pass)
            {
                var newPassQty = result.PassQty < 1 ? 1 : result.PassQty + 1;
                sql.Set(p => p.PassQty, newPassQty);
            }
            else if (bill.InspectionResult == InspectionResult.NoPass)
            {
                var newFailQty = result.FailQty < 1 ? 1 : result.FailQty + 1;
                sql.Set(p => p.FailQty, newFailQty);
            }

            sql.Where(p => p.Id == result.Id).Execute();
        }

        /// <summary>
        /// 记录缺陷到详细并生成报表数据
        /// </summary>
        /// <param name="bill">检验单</param>
        public virtual void RecordDefectsToDetails(IqcBill bill)
        {
            // DefectCodes holds comma-separated numeric defect ids, and each id becomes one row. A
            // non-numeric code throws a FormatException, which is not a ValidationException and so
            // does not revert the bill to Draft.
            bill.DetailList.ForEach(dtl =>
            {
                if (dtl.DefectCodes.IsNotEmpty())
                {
                    var year = bill.InspectDateEnd.Value.Year;
                    var month = bill.InspectDateEnd.Value.Month;
                    var day = bill.InspectDateEnd.Value.Day;
                    var week = this.GetWeekOfYear(bill.InspectDateEnd.Value);
                    var inspectionDate = bill.InspectDateEnd.Value.Date;
                    foreach (var defectCode in dtl.DefectCodes.Split(','))
                    {
                        var defectCodeSingle = Convert.ToDouble(defectCode);
                        var defectInDetail = new DefectsInIqcBillDetails();
                        defectInDetail.GenerateId();
                        defectInDetail.Year = year;
                        defectInDetail.Month = month;
                        defectInDetail.Day = day;
                        defectInDetail.Week = week;
                        defectInDetail.InspectionDate = inspectionDate;
                        defectInDetail.BillId = bill.Id;
                        defectInDetail.ItemId = bill.ItemId;
                        defectInDetail.SupplierId = bill.SupplierId;
                        defectInDetail.BillDetailId = dtl.Id;
                        defectInDetail.DefectId = defectCodeSingle;

                        Domain.RepositoryFactory.Save(defectInDetail);
                    }
                }
            });
        }

        /// <summary>
        /// 关键检验项目检验不合格预警
        /// </summary>
        /// <param name="bill">检验单</param>
        public virtual void KeyInspItemWarning(IqcBill bill)
        {
            var failedItemWarningConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<FailedItemWarningConfigValue>(new FailedItemWarningConfig(), typeof(IqcBill));
            // A WarningQty below 1 turns the warning off.
            if (failedItemWarningConfig.WarningQty < 1) return;
            List<double> inspItemIds = new List<double>();
            // The ids come from failed details. Two failed details that share a standard item add
            // that id twice.
            bill.DetailList.Where(p => p.InspectionResult == InspectionResult.NoPass).ForEach(a => inspItemIds.Add(a.StandardInspectItemId));

            for (int i = 0; i < inspItemIds.Count; i++)
            {
                // Key item rows are matched by inspection item, material item and inspection mode.
                var q = this.Query<IqcBillKeyInspItem>().Where(p => p.InspectionItemId == inspItemIds[i] && p.ItemId == bill.ItemId && p.InspectionModeId == bill.InspectionModeId).ToList();
                if (q.Count > 0)
                {
                    // The first detail with this id decides the outcome. If it failed, the
                    // existing row's counter goes down by one; otherwise nothing changes.
                    var det = bill.DetailList.FirstOrDefault(p => p.StandardInspectItemId == inspItemIds[i]);
                    if (det.InspectionResult == InspectionResult.NoPass)
                    {
                        var item = q.FirstOrDefault();
                        // The decremented counter is saved on the existing row, and no new key
                        // item row is added for it.
                        item.CumulativeQty -= 1;
                        Domain.RepositoryFactory.Save(item);
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                }

                // With no existing row, a new key item row is saved with its default counter.
                IqcBillKeyInspItem ikiq = new IqcBillKeyInspItem() { ItemId = bill.ItemId, InspectionModeId = bill.InspectionModeId };
                ikiq.InspectionItemId = inspItemIds[i];
                Domain.RepositoryFactory.Save(ikiq);
            }
        }

        /// <summary>
        /// Runs in its own transaction over the rows returned by IsKeyInspItem. With WarningQty 3,
        /// a counter of 2 becomes 3 and flags the bill, while a counter of 3 is marked Deleted. The
        /// bill's HasKeyInspItems value is returned, and it is never reset to false here.
        /// </summary>
        public virtual bool UpdateKeyInspItemInfo(IqcBill iqcBill)
        {
            using (var sts = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName))
            {
                var config = CYVIVO.Common.Configs.ConfigService.GetConfig<FailedItemWarningConfigValue>(new FailedItemWarningConfig(), typeof(IqcBill));
                var list = IsKeyInspItem(iqcBill);
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (item.CumulativeQty < config.WarningQty)
                        {
                            iqcBill.HasKeyInspItems = true;
                            // A counter below 1 becomes 1, and others increase by one.
                            item.CumulativeQty = item.CumulativeQty < 1 ? 1 : item.CumulativeQty + 1;
                            // The matching details of this bill are flagged directly in the
                            // database.
                            DB.Update<IqcBillDetail>().Set(p => p.IsKeyInspItems, true).Where(p => p.StandardInspectItemId == item.InspectionItemId && p.IqcBillId == iqcBill.Id).Execute();
                        }
                        else
                            item.PersistenceStatus = PersistenceStatus.Deleted;
                    }
                    // Saving the list writes the changed counters and removes the rows marked
                    // Deleted.
                    Domain.RepositoryFactory.Save(list);
                    // The bill is saved only when it was flagged and has pending changes.
                    if (iqcBill.HasKeyInspItems && iqcBill.IsDirty)
                        Domain.RepositoryFactory.Save(iqcBill);
                }

                sts.Complete();
                return iqcBill.HasKeyInspItems;
            }
        }

    }
}
