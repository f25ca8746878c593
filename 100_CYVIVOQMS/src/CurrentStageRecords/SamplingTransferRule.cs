/*
 * Updates the stored stage record for one inspected bill detail and decides whether sampling
 * should move between normal, tightened (Stringency) and relaxed (Relaxation) inspection. RecordTo
 * runs RecordAndTransfer, which bumps the batch count and, for newer inspections, re-picks the
 * transfer rule detail when it is at normal stringency. It then dispatches on that detail's
 * transfer direction to a normal, stringency or relaxation handler. When a handler's thresholds
 * are met it sets IsReadyToTransfer, the target Stringency and the next TransferRuleDetailId. The
 * flag is consumed on the next call, and the record, shared with the base class through
 * currentRecord and billDtl, is logged and saved at the end.
 */
using CYVIVO.Domain;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StageRecords;
using System;
using System.Linq;

namespace CYVIVO.QMS.CurrentStageRecords
{
    /// <summary>
    /// 抽检转换规则
    /// </summary>
    public class SamplingTransferRule : RecordRuleBase
    {
        /// <summary>
        /// Backing field for the lazily resolved samplingPlanController property; null until the
        /// first rule-detail lookup.
        /// </summary>
        private SamplingPlanController _samplingPlanController;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="billDtl"> 检验单明细 </param>
        /// <param name="currentRecord"> 本次留仓记录 </param>
        /// <param name="inspectionTime"> 检验时间 </param>
        public SamplingTransferRule(StageRecordsBillDetailDto billDtl, CurrentStageRecord currentRecord, DateTime inspectionTime)
            : base(billDtl, currentRecord, inspectionTime)
        { }
        /// <summary>
        /// 构建检验历史记录，判断抽检转移规则
        /// </summary>
        public override void RecordTo()
        {
            RecordAndTransfer();
        }

        /// <summary>
        /// Every call counts the batch, logs and saves, but transfer counters change only when the
        /// bill is newer than the stored record.
        /// </summary>
        private void RecordAndTransfer()
        {
            var bill = billDtl.Bill;
            // Reads the persisted copy so the date check below compares against what was saved
            // before this inspection, not the in-memory record.
            var oldRecord = RF.GetById<CurrentStageRecord>(currentRecord.Id);
            var oldRecordTime = oldRecord?.InspectionDate;
            // A null count plus one stays null, so the coalesce starts the count at 1 for a fresh
            // record.
            currentRecord.AccumulativeBatchQty = currentRecord.AccumulativeBatchQty + 1 ?? 1;
            // A transfer flagged by the previous call becomes IsBeginStage for this call's log
            // entry and is then cleared; ClearUpperStageInfo resets IsBeginStage after logging.
            if (currentRecord.IsReadyToTransfer)
                currentRecord.IsBeginStage = true;
            currentRecord.IsReadyToTransfer = false;
            // Lifted comparisons with a null oldRecordTime yield false rather than throwing, so
            // the explicit null test is what admits a record with no stored date.
            if (bill.CreateDate > oldRecordTime || oldRecordTime == null || (billDtl.Stringency == currentRecord.Stringency && bill.InspectDateBegin > oldRecordTime))
            {
                // Only at normal stringency is the direction chosen from this result;
                // ChooseStringencyTransfer may replace billDtl.TransferRuleDtl before the switch
                // reads it.
                if (billDtl.TransferRuleDtl.Stringency == InspStringency.Normal)
                    ChooseStringencyTransfer();
                // Any other StringencyTransfer value matches no case, so counters stay unchanged
                // and the record is only logged and saved.
                switch (billDtl.TransferRuleDtl.StringencyTransfer)
                {
                    case StringencyTransfer.NormalToStringency:
                    case StringencyTransfer.NormalToRelaxation:
                        {
                            ProcessNormalMethod();
                        }
                        break;
                    case StringencyTransfer.StringencyToNormal:
                        {
                            // Stage fields are copied from the rule detail before counting, so the
                            // saved record shows the thresholds this inspection was judged by.
                            RecordStageInfo();
                            ProcessStringencyMethod();
                        }
                        break;
                    case StringencyTransfer.RelaxationToNormal:
                        {
                            RecordStageInfo();
                            ProcessRelaxationMethod();
                        }
                        break;
                }
            }
            // Logging runs before ClearUpperStageInfo so the log sees IsBeginStage as set in
            // RecordAndTransfer.
            SaveStageLog(currentRecord);
            ClearUpperStageInfo();
        }

        private void ClearUpperStageInfo()
        {
            currentRecord.IsBeginStage = false;
            RepositoryFactory.Save(currentRecord);
            // After a relaxation-to-normal transfer has landed on normal stringency, the
            // relaxation fail streak is zeroed and saved a second time.
            if (currentRecord.StringencyTransfer == StringencyTransfer.RelaxationToNormal.ToLabel() && currentRecord.Stringency == InspStringency.Normal)
            {
                currentRecord.HisFailQty = 0;
                RepositoryFactory.Save(currentRecord);
            }
        }

        /// <summary>
        /// Resolves the controller from the service container on first use and reuses it for later
        /// lookups on this instance.
        /// </summary>
        private SamplingPlanController samplingPlanController
        {
            get
            {
                if (_samplingPlanController == null)
                {
                    _samplingPlanController = AppRuntime.Service.Resolve<SamplingPlanController>();
                }
                return _samplingPlanController;
            }
        }

        /// <summary>
        /// A failed inspection points toward tightening and any other result toward relaxing; the
        /// label is always written, but the rule detail and its id change only when a matching
        /// detail exists.
        /// </summary>
        private void ChooseStringencyTransfer()
        {
            if (billDtl.InspectionResult == CYVIVO.Common.InspectionResult.Fail)
            {
                currentRecord.StringencyTransfer = StringencyTransfer.NormalToStringency.ToLabel();
                var transferRuleDtl = samplingPlanController.GetTransferRuleDetails(StringencyTransfer.NormalToStringency, null, currentRecord.TransferRuleId)?.FirstOrDefault();
                if (transferRuleDtl != null)
                {
                    billDtl.TransferRuleDtl = transferRuleDtl;
                    currentRecord.TransferRuleDetailId = transferRuleDtl.Id;
                }
            }
            else
            {
                currentRecord.StringencyTransfer = StringencyTransfer.NormalToRelaxation.ToLabel();
                var transferRuleDtl = samplingPlanController.GetTransferRuleDetails(StringencyTransfer.NormalToRelaxation, null, currentRecord.TransferRuleId)?.FirstOrDefault();
                if (transferRuleDtl != null)
                {
                    billDtl.TransferRuleDtl = transferRuleDtl;
                    currentRecord.TransferRuleDetailId = transferRuleDtl.Id;
                }
            }
        }

        /// <summary>
        /// Counts consecutive failures under relaxed inspection; a pass resets the fail streak, and
        /// TransferScore is always reset because scoring applies only at normal stringency.
        /// </summary>
        private void ProcessRelaxationMethod()
        {
            if (billDtl.InspectionResult == CYVIVO.Common.InspectionResult.Fail)
            {
                currentRecord.HisFailQty = currentRecord.HisFailQty + 1;
                currentRecord.HisPassQty = 0;
            }
            else
            {
                currentRecord.HisFailQty = 0;
                currentRecord.HisPassQty = currentRecord.HisPassQty + 1;
            }
            currentRecord.TransferScore = 0;
            // Returns to normal only when the fail streak is at least Quantity and exactly equals
            // RejectedBatch, e.g. Quantity 2, RejectedBatch 2: the second consecutive failure
            // triggers it.
            if (currentRecord.HisFailQty >= billDtl.TransferRuleDtl.Quantity && currentRecord.HisFailQty == billDtl.TransferRuleDtl.RejectedBatch)
            {
                currentRecord.IsReadyToTransfer = true;
                currentRecord.Stringency = InspStringency.Normal;
                currentRecord.TransferRuleDetailId = samplingPlanController.GetTransferRuleDetails(null, InspStringency.Normal, currentRecord.TransferRuleId)?.FirstOrDefault()?.Id;
            }
        }

        /// <summary>
        /// Mirror of ProcessRelaxationMethod counting consecutive passes under tightened
        /// inspection.
        /// </summary>
        private void ProcessStringencyMethod()
        {
            if (billDtl.InspectionResult == CYVIVO.Common.InspectionResult.Fail)
            {
                currentRecord.HisFailQty = currentRecord.HisFailQty + 1;
                currentRecord.HisPassQty = 0;
            }
            else
            {
                currentRecord.HisFailQty = 0;
                currentRecord.HisPassQty = currentRecord.HisPassQty + 1;
            }
            currentRecord.TransferScore = 0;
            // With Quantity 5 and ReceivedBatch 5, the fifth consecutive pass moves back to
            // normal; if the two values differ, this condition can never be met.
            if (currentRecord.HisPassQty == billDtl.TransferRuleDtl.Quantity && currentRecord.HisPassQty == billDtl.TransferRuleDtl.ReceivedBatch)
            {
                currentRecord.IsReadyToTransfer = true;
                currentRecord.Stringency = InspStringency.Normal;
                currentRecord.TransferRuleDetailId = samplingPlanController.GetTransferRuleDetails(null, InspStringency.Normal, currentRecord.TransferRuleId)?.FirstOrDefault()?.Id;
            }
        }

        /// <summary>
        /// Normal-stringency handling: failures can tighten inspection, while passes can relax it
        /// either by score (when the detail has TransferScore) or by a pass count (when it does
        /// not).
        /// </summary>
        private void ProcessNormalMethod()
        {
            currentRecord.AC1 = billDtl.AC1;
            // A missing AC1 is treated as 0, so in CalculateScores only zero-defect batches can
            // earn points.
            decimal ac1 = currentRecord.AC1 == null ? decimal.Zero : currentRecord.AC1.Value;
            if (billDtl.InspectionResult == CYVIVO.Common.InspectionResult.Fail)
            {
                RecordStageInfo();
                currentRecord.HisFailQty = currentRecord.HisFailQty + 1 ?? 1;
                currentRecord.HisPassQty = 0;
                CalculateScores(currentRecord, 3, 2, ac1);
                // The fail count must not exceed Quantity and must exactly equal RejectedBatch to
                // tighten.
                if (currentRecord.HisFailQty <= billDtl.TransferRuleDtl.Quantity && currentRecord.HisFailQty == billDtl.TransferRuleDtl.RejectedBatch)
                {
                    RecordStringencyDetailInfo();
                }
            }
            else
            {
                // On the first pass after a clear, the previous stage's Quantity is saved before
                // RecordStageInfo overwrites it; ClearLastStageInfo compares the pass count with
                // that saved value.
                if (!currentRecord.IsClearLastQuantity)
                {
                    currentRecord.TempQuantity = currentRecord.Quantity;
                    currentRecord.IsClearLastQuantity = true;
                }
                RecordStageInfo();
                if (billDtl.TransferRuleDtl.TransferScore != null)
                {
                    ClearLastStageInfo();
                    currentRecord.HisPassQty = currentRecord.HisPassQty + 1 ?? 1;
                    CalculateScores(currentRecord, 3, 2, ac1);
                    // Relaxing needs both enough passes and an accumulated score, e.g. Quantity 10
                    // and TransferScore 30 need ten passes and at least 30 points.
                    if (currentRecord.HisPassQty >= billDtl.TransferRuleDtl.Quantity && currentRecord.TransferScore >= billDtl.TransferRuleDtl.TransferScore)
                    {
                        RecordRelaxationScoreDtlInfo();
                    }
                }
                else
                {
                    RecordRelaxationReceivedInfo();
                }
            }
        }

        /// <summary>
        /// Count-based relaxation: the pass streak is first checked against the saved quantity,
        /// then incremented and compared with Quantity and ReceivedBatch.
        /// </summary>
        private void RecordRelaxationReceivedInfo()
        {
            ClearLastStageInfo();
            currentRecord.HisPassQty = currentRecord.HisPassQty + 1;
            if (currentRecord.HisPassQty == billDtl.TransferRuleDtl.Quantity && currentRecord.HisPassQty == billDtl.TransferRuleDtl.ReceivedBatch)
            {
                currentRecord.IsReadyToTransfer = true;
                currentRecord.Stringency = InspStringency.Relaxation;
                currentRecord.TransferRuleDetailId = samplingPlanController.GetTransferRuleDetails(null, InspStringency.Relaxation, currentRecord.TransferRuleId)?.FirstOrDefault()?.Id;
            }
        }

        /// <summary>
        /// Moves the record to relaxed inspection and points it at the relaxation-to-normal rule
        /// detail, which later calls use to process relaxed inspection.
        /// </summary>
        private void RecordRelaxationScoreDtlInfo()
        {
            currentRecord.IsReadyToTransfer = true;
            currentRecord.StringencyTransfer = StringencyTransfer.RelaxationToNormal.ToLabel();
            currentRecord.Stringency = InspStringency.Relaxation;
            currentRecord.TransferRuleDetailId = samplingPlanController.GetTransferRuleDetails(StringencyTransfer.RelaxationToNormal, null, currentRecord.TransferRuleId)?.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Moves the record to tightened inspection and drops the saved quantity so the next pass
        /// at normal stringency takes a new snapshot.
        /// </summary>
        private void RecordStringencyDetailInfo()
        {
            currentRecord.IsReadyToTransfer = true;
            currentRecord.StringencyTransfer = StringencyTransfer.StringencyToNormal.ToLabel();
            currentRecord.Stringency = InspStringency.Stringency;
            currentRecord.TransferRuleDetailId = samplingPlanController.GetTransferRuleDetails(StringencyTransfer.StringencyToNormal, null, currentRecord.TransferRuleId)?.FirstOrDefault()?.Id;
            currentRecord.TempQuantity = null;
            currentRecord.IsClearLastQuantity = false;
        }

        /// <summary>
        /// Copies the current rule detail's direction and thresholds onto the record.
        /// </summary>
        private void RecordStageInfo()
        {
            currentRecord.StringencyTransfer = billDtl.TransferRuleDtl.StringencyTransfer.ToLabel();
            currentRecord.Condition = billDtl.TransferRuleDtl.Condition;
            currentRecord.Quantity = billDtl.TransferRuleDtl.Quantity;
            currentRecord.ReceivedBatch = billDtl.TransferRuleDtl.ReceivedBatch;
            currentRecord.RejectedBatch = billDtl.TransferRuleDtl.RejectedBatch;
        }

        /// <summary>
        /// Runs before the pass counter is incremented; the local copy keeps the saved quantity for
        /// all three checks even after the first one nulls the field.
        /// </summary>
        private void ClearLastStageInfo()
        {
            var tempQuantity = currentRecord.TempQuantity;
            // A null saved quantity makes every comparison false; e.g. saved 5 and HisPassQty 4
            // gives 4 >= 4, so the fail count and snapshot are cleared.
            if (currentRecord.HisPassQty >= tempQuantity - 1)
            {
                currentRecord.HisFailQty = 0;
                currentRecord.TempQuantity = null;
                currentRecord.IsClearLastQuantity = false;
            }
            // In count mode, a streak that has reached the saved quantity restarts at zero.
            if (currentRecord.HisPassQty == tempQuantity && billDtl.TransferRuleDtl.TransferScore == null)
            {
                currentRecord.HisPassQty = 0;
                currentRecord.TempQuantity = null;
                currentRecord.IsClearLastQuantity = false;
            }
            // In score mode, the streak restarts only when the saved quantity is reached and the
            // score is non-positive.
            if (currentRecord.HisPassQty == tempQuantity && billDtl.TransferRuleDtl.TransferScore != null && currentRecord.TransferScore != null && currentRecord.TransferScore <= 0)
            {
                currentRecord.HisPassQty = 0;
                currentRecord.TempQuantity = null;
                currentRecord.IsClearLastQuantity = false;
            }
        }

        /// <summary>
        /// The scoring rule uses the literal 3 and 2, not the parameters, when TransferScore is
        /// null; the parameter currentRecord hides the field of the same name.
        /// </summary>
        private void CalculateScores(CurrentStageRecord currentRecord, int threeScores, int twoScores, decimal? ac1)
        {
            int threeDefect = 2;
            int twoDefect = 1;
            // A batch scores only if its defect count is below Re and no more than ac1; otherwise
            // the running score resets to 0.
            if (billDtl.DefectQty < billDtl.Re && billDtl.DefectQty <= ac1)
            {
                // Ac of 2 or more adds threeScores, Ac of 0 or 1 adds twoScores, and a null or
                // negative Ac resets the score; e.g. Ac 2 with score 4 gives 7.
                if (currentRecord.Ac >= threeDefect)
                    currentRecord.TransferScore = currentRecord.TransferScore + threeScores ?? 3;
                else if (currentRecord.Ac == 0
                    || currentRecord.Ac == twoDefect)
                    currentRecord.TransferScore = currentRecord.TransferScore + twoScores ?? 2;
                else
                    currentRecord.TransferScore = 0;
            }
            else
                currentRecord.TransferScore = 0;
        }
    }
}
