/*
 * Two handlers run while an IqcBill is being submitted and write their results straight onto the
 * entity. IqcBilllMatchResult acts on Save. For a completed inspection it lets IqcBillController
 * compute the result, and for an incomplete bill that is not confirm-passed it clears the result.
 * A ConfirmInspection bill marked as confirm-passed is then forced to HG. IqcBillConfigInspector
 * acts only on Add. It looks up the inspection characteristics for the bill's supplier and item,
 * and when the bill qualifies for automatic pass it assigns the configured automatic-pass
 * inspector.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Packages
{
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class IqcBilllMatchResult : OnSubmitting<IQC.IqcBills.IqcBill>
    {
        protected override void Invoke(IQC.IqcBills.IqcBill entity, EntitySubmittingEventArgs e)
        {
            // Only Save is handled here; Add and every other action leave the inspection result as
            // it is.
            if (e.Action == SubmitAction.Save)
            {
                // The HG assignment further down runs after this branch, so for a confirm-passed
                // ConfirmInspection bill it replaces whatever MatchBillResult produced.
                if (entity.InspectionStatus == QMS.Common.InspectionStatus.Completed)
                {
                    // 自动计算单据结果

                    AppRuntime.Service.Resolve<IqcBillController>().MatchBillResult(entity);
                }
                else if (entity.IsConfirmPass == false)
                {
                    // A bill that is neither completed nor confirm-passed keeps no stale result
                    // from an earlier save.
                    entity.InspectionResult = null;
                }

                //免检料需要添加的判定逻辑
                if (entity.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection && entity.IsConfirmPass)
                    entity.InspectionResult = Common.InspectionResult.HG;
            }
        }
    }

    [DisplayName("保存单据时配置自动合格检验员")]
	[Description("保存单据时配置自动合格检验员")]
    public class IqcBillConfigInspector : OnSubmitting<IQC.IqcBills.IqcBill>
    {
        protected override void Invoke(IQC.IqcBills.IqcBill entity, EntitySubmittingEventArgs e)
        {
            if (entity == null)
                return;

            if (e.Action == SubmitAction.Add)
            {
                // The record may be null; because && binds tighter than || in the condition below,
                // only the InspectionFree case qualifies without it.
                var qmsItemInspCharacteristicse = AppRuntime.Service.Resolve<QMS.ItemInspCharacteristicses.ItemInspCharacteristicsController>().GetInspCharacteristics(entity.SupplierId, entity.ItemId);

                // Inspection-free bills always qualify. Factory inspection needs a characteristics
                // record. Recurring inspection also needs SkipBatches no greater than
                // IntervalPeriod, or today still within IntervalPeriod days of InspectDateBegin.
                if (entity.InspectionCharacteristics == InspectionCharacteristics.InspectionFree || qmsItemInspCharacteristicse != null &&
                    (entity.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection ||
                     (entity.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection && (qmsItemInspCharacteristicse.SkipBatches <= qmsItemInspCharacteristicse.IntervalPeriod ||
                          qmsItemInspCharacteristicse.InspectDateBegin.HasValue && qmsItemInspCharacteristicse.IntervalPeriod != null && DateTime.Now <= qmsItemInspCharacteristicse.InspectDateBegin.Value.AddDays(qmsItemInspCharacteristicse.IntervalPeriod.Value)))))
                {
                    var qmsEmployee = AppRuntime.Service.Resolve<IqcBillController>().GetAutomaticPassInspector();

                    // When no automatic-pass inspector is configured, InspectorId keeps its
                    // current value.
                    if (qmsEmployee != null)
                        entity.InspectorId = qmsEmployee.Id;
                }
            }
        }

    }
}
