/*
 * Stops a resident inspection detail from having a defect count larger than its sampling count:
 * the rule binds to the defect quantity property and, when it fails, stores the localized message
 * as the broken description.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 缺陷数验证
    /// </summary>
    [DisplayName("缺陷数验证")]
    [Description("缺陷数不能大于样本数")]
    public class DefectQtyRule : PropertyRule<ResidentBillDetail>
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DefectQtyRule()
        {
            this.MessageBuilder = e => "缺陷数不能大于样本数".L10N();
        }

        protected override IManagedProperty Property
        {
            get { return BillDetailBase.DefectQtyProperty; }
        }
        protected override void Validate(IEntity entity,CYVIVO.MetaModel.RuleArgs e)
        {
            var resBillDetail = entity as ResidentBillDetail;
            decimal? qty = resBillDetail.DefectQty;
            decimal samplingQty = resBillDetail.SamplingQty;
            // DefectQty is nullable, so a null defect count compares false and passes; DefectQty 6
            // with SamplingQty 5 breaks the rule, while 5 with 5 passes.
            if (qty > samplingQty)
            {
                e.BrokenDescription = this.MessageBuilder(resBillDetail);
            }
        }
    }
}
