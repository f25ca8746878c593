/*
 * Requires enough filled check values on an enabled quantitative detail row before an
 * incoming-inspection bill is submitted. After the same exemptions as the other submit rules, it
 * merges the row's in-memory values with those stored in the database. It then drops any values
 * marked for deletion and counts the non-null check values against SamplingQty.
 */
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Services;
using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    ///来料检验单提交值域验证
    /// </summary>
    [DisplayName("来料检验单提交验证")]
    [Description("来料检验单提交验证所有检验值是否已经填写")]
    public class SumbitIqcBillValueNotNullRule : PropertyRule<IqcBillDetail>
    {
        public SumbitIqcBillValueNotNullRule()
        {
            MessageBuilder = e =>
            {
                var iqcBillDetail = e as IqcBillDetail;
                var iqcBill = RF.GetById<IqcBill>(iqcBillDetail.IqcBillId);
                var index = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(iqcBillDetail, iqcBill.DetailList, iqcBillDetail.CheckTag);
                return "{0} 行号:{1},项目:{2} 缺少检验值".L10nFormat(iqcBillDetail.CheckTag.ToLabel(), index, iqcBillDetail.InspectItemName);
            };
        }

        protected override IManagedProperty Property
        {
            get { return IqcBillDetail.ValueListProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inspectDetail = entity as IqcBillDetail;
            // Null rows, disabled rows and qualitative rows are not checked.
            if (!(inspectDetail?.IsEnable ?? false) || inspectDetail.CheckTag == CheckTag.Qualitative) return;
            if (inspectDetail.IqcBill == null) return;
            var iqcBill = inspectDetail.IqcBill;
            //1.免检 
            if (iqcBill.InspectionStatus != InspectionStatus.Qualified || iqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree || iqcBill.InspectionCharacteristics == InspectionCharacteristics.FactoryInspection) return;
            //2.IQC确认检验
            if (iqcBill.InspectionCharacteristics == InspectionCharacteristics.ConfirmInspection) return;
            //3. 物料周期检验 满足跳检条件 返回
            if (iqcBill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
            {
                ItemInspCharacteristics inspeChara = AppRuntime.Service.Resolve<ItemInspCharacteristicsController>().GetInspCharacteristics(iqcBill.SupplierId, iqcBill.ItemId);
                if (inspeChara != null && ((inspeChara.SkipBatches != null && inspeChara.SkipBatches <= inspeChara.IntervalPeriod) || (inspeChara.InspectDateBegin != null && inspeChara.IntervalPeriod != null && DateTime.Now <= inspeChara.InspectDateBegin.Value.AddDays((double)inspeChara.IntervalPeriod)))) return;
            }
            // Loads the stored copy of the row. This is null for a row not yet saved, and then the
            // in-memory list is merged with itself.
            var existInspectDetail = RF.GetById<IqcBillDetail>(inspectDetail.Id);

            //已删除的不验证
            if (existInspectDetail != null && inspectDetail.ValueList.DeletedList.Count > 0)
            {
                foreach (IqcValue deleted in inspectDetail.ValueList.DeletedList)
                {
                    IqcValue match = (IqcValue)existInspectDetail.ValueList.FirstOrDefault(p => p.Id == deleted.Id);
                    // Marks the stored counterpart of each value deleted in memory, so the Delete
                    // filter below removes it too. Without this, the stored copy would bring
                    // deleted values back into the count.
                    match.PersistenceStatus = PersistenceStatus.Delete;
                }
            }
            //sampleList 所有样本集合（数据库+实体）
            //sampledValueList 所有样本集合（数据库+实体）是否是有效样本且检验值不为空
            var sampleList = inspectDetail.ValueList.Union(existInspectDetail?.ValueList ?? inspectDetail.ValueList).Distinct((x, y) => x.Id == y.Id && x.PersistenceStatus != PersistenceStatus.Update).Where(p => p.PersistenceStatus != PersistenceStatus.Delete).ToList();
            // sampleList treats two values as one when their Ids match and the first is not in
            // Update state, then drops values marked Delete. Only values with a non-null
            // CheckValue count as sampled.
            var sampledValueList = sampleList.Where(p => p.CheckValue != null);
            var sampledQty = sampledValueList.Count();
            // Breaks only when some value is still empty and fewer than SamplingQty are filled.
            // For example, SamplingQty 5 with six values breaks if four are filled, but passes if
            // five are filled.
            if (!sampleList.All(p => p.CheckValue != null) && sampledQty < inspectDetail.SamplingQty) e.BrokenDescription = MessageBuilder(inspectDetail);
        }
    }
}
