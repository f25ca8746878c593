/*
 * Two validation rules on a detail row's defect quantity, both bound to DefectQtyProperty and
 * reporting through a MessageBuilder set in the constructor. IqcBillDetailDefectQtyRule requires a
 * defect quantity once the parent bill is Qualified, unless the bill's inspection characteristic
 * exempts the row. DefectQtyRule stops the defect quantity from exceeding the sampling quantity on
 * a Qualified bill.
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
    /// 检验项目必须存在缺陷数
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("检验项目必须存在缺陷数")]
    public class IqcBillDetailDefectQtyRule : PropertyRule<IqcBillDetail>
    {
        public IqcBillDetailDefectQtyRule()
        {
            // The message reloads the bill by IqcBillId so that BillBaseController.IndexOfDetails
            // can derive the row number from the stored DetailList, given the row's CheckTag.
            MessageBuilder = e =>
            {
                IqcBillDetail iqcBillDetail = e as IqcBillDetail;
                var iqcBill = RF.GetById<IqcBill>(iqcBillDetail.IqcBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(iqcBillDetail, iqcBill.DetailList, iqcBillDetail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少缺陷数".L10nFormat(iqcBillDetail.CheckTag.ToLabel(), index, iqcBillDetail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var iqcBillDetail = entity as IqcBillDetail;
            // Disabled rows and rows without a bill are never checked. The following lines also
            // skip bills not in Qualified status and bills that are inspection-free,
            // factory-inspected or confirm-inspection.
            if (!iqcBillDetail.IsEnable || iqcBillDetail.IqcBill == null) return;
            if (iqcBillDetail.IqcBill.InspectionStatus != InspectionStatus.Qualified) return;
            if (iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree || iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection) return;
            if (iqcBillDetail.IqcBill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection) return;
            var iqcbill = iqcBillDetail.IqcBill;
            if (iqcbill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                var user = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>();
                var itemInspCharacteristics = user.GetInspCharacteristics(iqcbill.SupplierId, iqcbill.ItemId);
                // For recurring inspection, the row is skipped when the supplier/item settings
                // have SkipBatches at most IntervalPeriod, or when now is within IntervalPeriod
                // days of InspectDateBegin. For example, a begin day D with IntervalPeriod 30
                // skips the check until D+30.
                if (itemInspCharacteristics != null && ((itemInspCharacteristics.SkipBatches != null && itemInspCharacteristics.SkipBatches <= itemInspCharacteristics.IntervalPeriod) || (itemInspCharacteristics.InspectDateBegin != null && itemInspCharacteristics.IntervalPeriod != null && DateTime.Now <= itemInspCharacteristics.InspectDateBegin.Value.AddDays((double)itemInspCharacteristics.IntervalPeriod)))) return;
            }
            if (iqcBillDetail.DefectQty == null) e.BrokenDescription = MessageBuilder(iqcBillDetail); ;
        }
    }

    /// <summary>
    /// 缺陷数不能大于样本数
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class DefectQtyRule : PropertyRule<IqcBillDetail>
    {
        public DefectQtyRule()
        {
            MessageBuilder = e =>
            {
                return "缺陷数不能大于样本数".L10N();
            };
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            IqcBillDetail iqcBillDetail = entity as IqcBillDetail;
            // This is a lifted comparison, so if either quantity is null the test is false and no
            // error is raised. For example, DefectQty 3 with SamplingQty 2 on a Qualified bill
            // breaks the rule.
            if (iqcBillDetail.DefectQty > iqcBillDetail.SamplingQty && iqcBillDetail.IqcBill.InspectionStatus == InspectionStatus.Qualified)
            {
                e.BrokenDescription = MessageBuilder(iqcBillDetail);
            }
        }
    }
}
