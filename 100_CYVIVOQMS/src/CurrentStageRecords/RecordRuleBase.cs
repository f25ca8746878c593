/*
 * Records a bill detail's inspection against its current sampling stage and writes a log entry of
 * that stage. The constructor keeps the bill detail and the in-memory current record. It compares
 * the bill's dates with the inspection date already saved for that record, and may move the
 * record's inspection date to the given inspection time. Subclasses implement RecordTo and call
 * SaveStageLog, which copies the record's stage data into a new StageRecordLog, adds a transfer
 * remark and chooses the log's inspection date. InitialStage lets a subclass reset the record's
 * inspection date.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StageRecords;


namespace CYVIVO.QMS.CurrentStageRecords
{
    public abstract class RecordRuleBase
    {
        /// <summary>
        /// Record that the rule updates. This class never saves it; SaveStageLog only reads from
        /// it.
        /// </summary>
        protected CurrentStageRecord currentRecord;

        protected StageRecordsBillDetailDto billDtl;

        /// <summary>
        /// Set only when the constructor's date test passes; otherwise it keeps DateTime's default
        /// value.
        /// </summary>
        protected DateTime lastInspectDate;

        public abstract void RecordTo();

        protected RecordRuleBase( StageRecordsBillDetailDto billDtl,
                                  CurrentStageRecord currentRecord,
                                  DateTime inspectionTime )
        {
            StageRecordsBillDto bill = billDtl.Bill;
            // Reloads the stored record by Id so that the test below uses the saved inspection
            // date, not the one on the passed object. If nothing is found, latestDate is null.
            CurrentStageRecord curRecord = RF.GetById<CurrentStageRecord>( currentRecord.Id, null );
            DateTime? latestDate = curRecord?.InspectionDate;

            this.billDtl = billDtl;
            this.currentRecord = currentRecord;

            // Same date test as when loading the record, plus the case of an older bill whose
            // inspection began after the stored inspection date. The stored date is read from the
            // saved record, since lastInspectDate is not yet assigned here.
            if ( ( bill.CreateDate >= latestDate || !latestDate.HasValue )
                 || ( bill.CreateDate < latestDate && bill.InspectDateBegin >  latestDate ) ) {
                // Example: the stored date is the 10th. A bill created on the 12th passes the
                // first test. A bill created on the 8th passes only if its inspection began after
                // the 10th, say on the 11th. When latestDate is null, the lifted >= and <
                // comparisons are false, so only the HasValue test lets such a bill through.
                this.lastInspectDate = inspectionTime;
                currentRecord.InspectionDate = this.lastInspectDate;
            }
        }

        protected void SaveStageLog(CurrentStageRecord curRecord)
        {
            var stageLog = new StageRecordLog();

            // A record not yet persisted has Id 0 and gets an Id here, so the log's CurrentStageId
            // can refer to it.
            if ( curRecord.Id==0d) {
                curRecord.GenerateId();
            }

            //IQC添加供应商明细
            var bill = billDtl.Bill;
            var inspectionDate = curRecord?.InspectionDate;

            // Reads CategoryAttribute from the enum field named by InspectionType. A field tagged
            // IQC makes the record's context source the log's supplier.
            if (
                curRecord.InspectionType.GetType().GetField(curRecord.InspectionType.ToString()).GetCustomAttributes(typeof(CategoryAttribute), false)
                .Where(attr => (attr as CategoryAttribute).Category.Equals("IQC")) != null && curRecord.InspectionType.GetType().GetField(curRecord.InspectionType.ToString()).GetCustomAttributes(typeof(CategoryAttribute), false)
                .Where(attr => (attr as CategoryAttribute).Category.Equals("IQC")).Count() > 0
            )
            {
                stageLog.SupplierId = curRecord.ContextSourceId;
            }

            // The same attribute lookup with the OQC category makes the context source the log's
            // customer. An enum field carrying both categories would set both ids.
            if (
               curRecord.InspectionType.GetType().GetField(curRecord.InspectionType.ToString()).GetCustomAttributes(typeof(CategoryAttribute), false)
                .Where(attr => (attr as CategoryAttribute).Category.Equals("OQC")) != null && curRecord.InspectionType.GetType().GetField(curRecord.InspectionType.ToString()).GetCustomAttributes(typeof(CategoryAttribute), false)
                .Where(attr => (attr as CategoryAttribute).Category.Equals("OQC")).Count() > 0
            )
            {
                stageLog.CustomerId = curRecord.ContextSourceId;
            }
            stageLog.CurrentStageId = curRecord.Id;
            stageLog.BillId = curRecord.BillId;
            stageLog.BillNo = curRecord.BillNo;
            stageLog.ItemId = curRecord.ItemId;
            stageLog.ContextSourceId = curRecord.ContextSourceId;
            stageLog.InspectionType = curRecord.InspectionType;
            stageLog.BillDetailId = curRecord.BillDetailId;
            stageLog.InspectionItemName = curRecord.InspectionItemName;
            stageLog.SamplingStepId = curRecord.SamplingStepId;
            // .Value throws InvalidOperationException when the transfer rule detail has no
            // stringency. TransferRuleId and TransferRuleDetailId below behave the same way when
            // null.
            stageLog.CurrentStringency
                = billDtl.TransferRuleDtl.Stringency.Value;
            stageLog.Stringency = curRecord.Stringency;
            stageLog.Aql = curRecord.Aql;
            stageLog.Ac = curRecord.Ac;
            stageLog.Re = curRecord.Re;
            stageLog.AC1 = curRecord.AC1;
            stageLog.SamplingMode = curRecord.SamplingMode;
            stageLog.TransferRuleId = curRecord.TransferRuleId.Value;
            stageLog.TransferRuleDetailId = curRecord.TransferRuleDetailId.Value;
            stageLog.HisPassQty = curRecord.HisPassQty;
            stageLog.HisFailQty = curRecord.HisFailQty;
            stageLog.AccumulativeBatchQty = curRecord.AccumulativeBatchQty;
            stageLog.StringencyTransfer = curRecord.StringencyTransfer;
            stageLog.Condition = curRecord.Condition;
            stageLog.Quantity = curRecord.Quantity;
            stageLog.ReceivedBatch = curRecord.ReceivedBatch;
            stageLog.RejectedBatch = curRecord.RejectedBatch;
            stageLog.TransferScore = curRecord.TransferScore;
            stageLog.ItemId = curRecord.ItemId;
            // The ready-to-transfer and begin-stage flags come from the currentRecord field rather
            // than the curRecord parameter.
            stageLog.IsReadyToTransfer = currentRecord.IsReadyToTransfer;
            stageLog.InspectionResult = curRecord.InspectionResult;
            stageLog.IsBeginStage = currentRecord.IsBeginStage;

            // A remark is chosen only for a pending transfer, by matching the transfer label
            // against the stringency the record now holds. Any combination not listed here leaves
            // Remark unset.
            if ( stageLog.IsReadyToTransfer ) {
                if ( stageLog.StringencyTransfer == StringencyTransfer.StringencyToNormal.ToLabel()
                     && stageLog.Stringency == InspStringency.Stringency ) {
                    stageLog.Remark = "连续{0}批中出现{1}批不合格，下一阶段转为{2}检验"
                                          .L10nFormat( stageLog.Quantity,
                                                       stageLog.RejectedBatch,
                                                       stageLog.Stringency.ToLabel() );
                }
                else if ( stageLog.StringencyTransfer == StringencyTransfer.RelaxationToNormal.ToLabel()
                          && stageLog.Stringency == InspStringency.Relaxation ) {
                    stageLog.Remark = "转移得分达到设定分值{1}，下一阶段转为{2}检验"
                                          .L10nFormat( stageLog.Quantity,
                                                       stageLog.TransferScore,
                                                       stageLog.Stringency.ToLabel() );
                }
                else if ( stageLog.StringencyTransfer == StringencyTransfer.StringencyToNormal.ToLabel()
                          && stageLog.Stringency == InspStringency.Normal ) {
                    stageLog.Remark = "连续{0}批中出现{1}批合格，下一阶段转为{2}检验"
                                          .L10nFormat( stageLog.Quantity,
                                                       stageLog.ReceivedBatch,
                                                       stageLog.Stringency.ToLabel() );
                }
                else if ( stageLog.StringencyTransfer == StringencyTransfer.RelaxationToNormal.ToLabel()
                          && stageLog.Stringency == InspStringency.Normal ) {
                    stageLog.Remark = "连续{0}批中出现{1}批不合格，下一阶段转为{2}检验"
                                          .L10nFormat( stageLog.Quantity,
                                                       stageLog.RejectedBatch,
                                                       stageLog.Stringency.ToLabel() );
                }
                else if ( stageLog.StringencyTransfer == StringencyTransfer.NormalToRelaxation.ToLabel()
                          && stageLog.Stringency == InspStringency.Relaxation ) {
                    stageLog.Remark = "连续{0}批中出现{1}批合格，下一阶段转为{2}检验"
                                          .L10nFormat( stageLog.Quantity,
                                                       stageLog.ReceivedBatch,
                                                       stageLog.Stringency.ToLabel() );
                }
            }

            //严格度转移之前未提交的单据不参与转移规则计算
            if ( billDtl.Stringency != curRecord.Stringency
                 && ( bill.CreateDate < inspectionDate ) && ( (bill.InspectDateBegin <= inspectionDate ) ) ) {
                    // Both branches apply when the bill was created before the record's inspection
                    // date and its inspection began no later than that date. Such a log is dated
                    // with the bill's inspection end, and its remark replaces any transfer remark
                    // set above. Example: record date on the 10th, bill created on the 8th and
                    // begun on the 9th, so the bill is excluded.
                    stageLog.InspectionDate = bill.InspectDateEnd;
                    stageLog.Remark = "此单据是严格度转移之前未提交的单据，不参与转移规则运算".L10N();
             }
            else if ( billDtl.Stringency == currentRecord.Stringency
                 && bill.CreateDate < inspectionDate && bill.InspectDateBegin <= inspectionDate ) {
                    stageLog.InspectionDate = bill.InspectDateEnd;
                    stageLog.Remark = "此单据是严格度转移之前未提交的单据，不参与转移规则运算".L10N();
             }
            else {
                // Reached when the bill is newer or began after the record's date. It is also
                // reached when the inspection date is null, because the lifted comparisons above
                // are then false.
                stageLog.InspectionDate = curRecord.InspectionDate;

            }

            // Only the log is saved here.
            RepositoryFactory.Save( stageLog );
        }

        /// <summary>
        /// Virtual so a rule can change how a stage starts. The base version only moves the current
        /// record's inspection date.
        /// </summary>
        protected virtual void InitialStage(DateTime lastInspectDate)
        {
            currentRecord.InspectionDate = lastInspectDate;
        }
    }
}
