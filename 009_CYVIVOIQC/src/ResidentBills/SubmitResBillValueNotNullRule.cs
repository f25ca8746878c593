/*
 * Checks that a submitted quantitative ResidentBillDetail has a CheckValue in each of its first
 * SamplingQty test values. Values are taken in Index order. Disabled rows, rows with no bill,
 * qualitative rows and bills that are not submitted are skipped. How many values must exist is
 * left to the count rules in the companion file.
 */
using System.ComponentModel;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Utils;
using System.Linq;
using CYVIVO.Common.Configs;

namespace CYVIVO.IQC.ResidentBills
{
    [DisplayName("驻厂检验单提交验证")]
    [Description("驻厂检验单提交验证所有检验值是否已经填写")]
    public class SubmitResBillValueNotNullRule : PropertyRule<ResidentBillDetail>
    {
        public SubmitResBillValueNotNullRule()
        {
            this.MessageBuilder = (e) =>
            {
                var detail = e as ResidentBillDetail;
                var bill = RF.GetById<ResidentBill>(detail.ResidentBillId);
                int lineNo = AppRuntime.Service.Resolve<BillBaseController>().IndexOfDetails(detail, bill.DetailList, detail.CheckTag);

                return "定量 行号:{0},项目:{1} 缺少检验值".L10nFormat(lineNo, detail.InspectItemName);

            };
        }

        protected override IManagedProperty Property
        {
            get { return ResidentBillDetail.ValueListProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as ResidentBillDetail;
            if (!detail.IsEnable || detail.ResidentBill == null || detail.CheckTag == CheckTag.Qualitative || detail.ResidentBill.InspectionStatus != InspectionStatus.Submited) return;

            // Sorting by Index first makes "the first SamplingQty values" mean the lowest indexes,
            // whatever order the list is stored in.
            var values = detail.ValueList.OrderBy(p => p.Index).ToList();
            // Only min(SamplingQty, values.Count) entries are checked. Example: SamplingQty 3 with
            // five values checks only the three lowest indexes, so a blank fifth value passes.
            for (int i = 0; i < detail.SamplingQty && i < values.Count; i++)
            {
                var value = values[i];
                if (value == null || value.CheckValue == null)
                {
                    // Each missing value sets the same message and the loop keeps going, so one
                    // message results however many values are empty.
                    e.BrokenDescription = MessageBuilder.Invoke(detail);
                }
            }          
        }
    }
}
