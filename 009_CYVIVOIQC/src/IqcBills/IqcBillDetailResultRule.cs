/*
 * Requires every enabled detail row of a Qualified incoming-inspection bill to carry an inspection
 * result, with a message naming the row's tag label, row number and item. The rule applies the
 * same exemptions as the defect-quantity rule: rows that are disabled or have no bill, bills that
 * are not Qualified, inspection-free, factory and confirm-inspection bills, and
 * recurring-inspection bills whose supplier/item settings allow skipping.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.QMS.ItemInspCharacteristicses;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 检验项目必须存在测试结果
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("检验项目必须存在测试结果")]
    public class IqcBillDetailResultRule : PropertyRule<IqcBillDetail>
    {
        public IqcBillDetailResultRule()
        {
            // The bill is reloaded by IqcBillId so that BillBaseController can derive the
            // displayed row number from its DetailList.
            MessageBuilder = e =>
            {
                IqcBillDetail iqcBillDetail = e as IqcBillDetail;
                var iqcBill = RF.GetById<IqcBill>(iqcBillDetail.IqcBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(iqcBillDetail, iqcBill.DetailList, iqcBillDetail.CheckTag);
                return "{0} 行号:{1},项目:{2} 无检验结果".L10nFormat(iqcBillDetail.CheckTag.ToLabel(), index, iqcBillDetail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.InspectionResultProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var iqcBillDetail = entity as IqcBillDetail;
            if (!iqcBillDetail.IsEnable || iqcBillDetail.IqcBill == null) return;
            if (iqcBillDetail.IqcBill.InspectionStatus != InspectionStatus.Qualified) return;
            if (iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree || iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection) return;
            if (iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection) return;
            var iqcbill = iqcBillDetail.IqcBill;
            if (iqcbill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                var user = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>();
                var itemInspCharacteristics = user.GetInspCharacteristics(iqcbill.SupplierId, iqcbill.ItemId);
                // The row is skipped when SkipBatches is not above IntervalPeriod, or when the
                // current time is within IntervalPeriod days after InspectDateBegin. If there is
                // no settings record, the row is validated.
                if (itemInspCharacteristics != null && ((itemInspCharacteristics.SkipBatches != null && itemInspCharacteristics.SkipBatches <= itemInspCharacteristics.IntervalPeriod) || (itemInspCharacteristics.InspectDateBegin != null && itemInspCharacteristics.IntervalPeriod != null && DateTime.Now <= itemInspCharacteristics.InspectDateBegin.Value.AddDays((double)itemInspCharacteristics.IntervalPeriod)))) return;
            }
            // Only a null result breaks the rule; any value that is set satisfies it.
            if (iqcBillDetail.InspectionResult == null )
            {
                e.BrokenDescription = MessageBuilder(iqcBillDetail);
            }
        }
    }
}
