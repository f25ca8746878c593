/*
 * Validates an outbound bill header and its detail rows whenever the entity is loaded, created or
 * changed. Each failed check overwrites e.BrokenDescription, so when several checks fail, only the
 * last message set remains.
 */
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;

using CYVIVO.Common;
using CYVIVO.MetaModel;

using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Enums;


namespace CYVIVO.OQC.OutboundBills
{
    ///<summary>出库检验验证规则 </summary>
    [DisplayName(@"出库检验验证规则")]
    [Description(@"出库检验验证规则")]
    public class OutboundBillRule : EntityRule<OutboundBill>
    {
        ///<summary>默认构造器 </summary>
        public OutboundBillRule()
        {
            this.Scope = EntityStatusScopes.LoadedAndCreatedAndChanged;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var OB = entity as OutboundBill;
            if (OB == null)
            {
                e.BrokenDescription = "单据不能为空".L10N();
            }

            #region 表头
            if (OB.OutboundNo.IsNullOrEmpty())
            {
                e.BrokenDescription = "检验单号不能为空".L10N();
            }
            if (OB.OutboundBillInspectionType.IsNullOrEmpty())
            {
                e.BrokenDescription = "检验类不能为空".L10N();
            }

            // An empty detail list breaks the rule only when the inspection type is its default or
            // the status is not the default status. A non-default type at the default status may
            // have no details.
            if (OB.OutboundBillDetailList.Count == 0 && (OB.OutboundBillInspectionType == default(OutboundBillInspectionType) || OB.InspectionStatus != default(QMS.Common.InspectionStatus)))
            {
                e.BrokenDescription = "检验明细不能为空".L10N();
            }
            #endregion

            #region 子表
            if (OB.OutboundBillDetailList.Count > 0)
            {
                // One detail with an empty roll number is enough to break the rule.
                if (OB.OutboundBillDetailList.Any(p => p.RollNumber.IsNullOrEmpty()))
                {
                    e.BrokenDescription = "卷号不能为空".L10N();
                }
            }
            #endregion
        }
    }
}
