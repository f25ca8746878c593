/*
 * Records a bill detail's inspection into its current sampling stage. RecordTo first looks up the
 * stored CurrentStageRecord by the bill's context source, item and inspection type and by the
 * detail's inspection item, sampling step and transfer rule, or builds a new record if none is
 * found. It fills that record from the bill and the detail. It then runs a SamplingTransferRule on
 * the record and saves the record inside one transaction scope. The inspection time given to the
 * constructor is passed through unchanged to the rule.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.QMS.StageRecords;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Services;


namespace CYVIVO.QMS.CurrentStageRecords
{
    public class RecordRuleStrategy
    {
        private readonly StageRecordsBillDetailDto billDtl;

        private readonly DateTime inspectDate;

        public RecordRuleStrategy(StageRecordsBillDetailDto billDtl, DateTime inspectionTime)
        {
            this.billDtl = billDtl;
            this.inspectDate = inspectionTime;
        }

        public void RecordTo()
        {
            RecordRuleBase ruleStrategy;

            CurrentStageRecord curRecord = GetCurrentStageRecord(billDtl);

            // SamplingTransferRule is the only rule created, although the variable is typed as
            // RecordRuleBase.
            ruleStrategy = new SamplingTransferRule( billDtl,
                                                     curRecord,
                                                     inspectDate );

            // The rule's work and the record save share one scope. Complete is reached only if
            // neither of them throws.
            using ( var scope = DbAccesserFactory.TransactionScope( QmsEntityDataProvider.ConnectionStringName ) ) {
                ruleStrategy.RecordTo();
                RepositoryFactory.Save( curRecord );
                scope.Complete();
            }
        }

        /// <summary>
        /// 查询出的当前阶段
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        private CurrentStageRecord GetCurrentStageRecord(StageRecordsBillDetailDto detail)
        {
            StageRecordsBillDto bill = detail.Bill;

            var ctrl = AppRuntime.Service
                                 .Resolve<StageRecordController>();

            // .Value on SamplingStepId and TransferRuleId throws InvalidOperationException when
            // the detail lacks either of them.
            CurrentStageRecord curRecord = ctrl.GetItemStageRecord( bill.ContextSourceId,
                                                                    bill.ItemId,
                                                                    bill.InspectionType,
                                                                    detail.StandardInspectItemId,
                                                                    detail.SamplingStepId.Value,
                                                                    detail.TransferRuleId.Value );

            var finder = RepositoryFactory.Find<CurrentStageRecord>();

            if ( curRecord == null ) {
                curRecord = new CurrentStageRecord();

                // A new record's date falls back from the bill's inspection end to its inspection
                // start, and then to database time.
                DateTime inspectionDate = bill.InspectDateEnd
                                                  ?? bill.InspectDateBegin
                                                  ?? finder.GetDbTime();

                curRecord.ContextSourceId = bill.ContextSourceId;
                curRecord.ItemId = bill.ItemId;
                curRecord.InspectionItemId = detail.StandardInspectItemId;
                curRecord.InspectionDate = inspectionDate;
                curRecord.InspectionType = bill.InspectionType;
                curRecord.SamplingStepId = detail.SamplingStepId.Value;
                curRecord.TransferRuleId = detail.TransferRuleId;
                curRecord.TransferRuleDetailId = detail.TransferRuleDtl?.Id;
                curRecord.PersistenceStatus = PersistenceStatus.New;
            }

            // Looks up the saved copy by Id to get its stored inspection date. A null result
            // leaves latestDate null.
            CurrentStageRecord latestStageRecord = RF.GetById<CurrentStageRecord>( curRecord.Id, null );
            DateTime? latestDate = latestStageRecord?.InspectionDate;

            // Stringency, AQL, Ac and Re are taken from the detail only for a bill created on or
            // after the stored date, or when there is no stored date. Example: with a stored date
            // of the 10th, a bill created on the 9th leaves them as stored.
            if ( bill.CreateDate >= latestDate
                 || !latestDate.HasValue ) {
                if ( !detail.Stringency.HasValue ) {
                    throw new InvalidOperationException( "记录当前阶段失败。项目[{0}]的检验严格度不能为空。"
                                                             .L10nFormat( detail.InspectItemName ) );
                }

                curRecord.Stringency
                    = detail.Stringency.Value;
                curRecord.Aql = detail.Aql;
                curRecord.Ac = detail.Ac;
                curRecord.Re = detail.Re;
            }

            // The bill identity and the inspection item name are always overwritten with this
            // detail's values.
            curRecord.BillDetailId = detail.Id;
            curRecord.BillId = bill.Id;
            curRecord.BillNo = bill.No;
            curRecord.InspectionItemName = detail.InspectItemName;

            // Without a result on the detail, the record keeps its previous result.
            if ( detail.InspectionResult.HasValue ) {
                curRecord.InspectionResult = detail.InspectionResult.Value;
            }

            return curRecord;
        }
    }
}
