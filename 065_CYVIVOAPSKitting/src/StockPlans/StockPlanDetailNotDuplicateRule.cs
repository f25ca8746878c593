/*
 * Rejects a stock plan detail whose BeginDate already exists under the same StockPlanId, and
 * reports the date in short form.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    [DisplayName("安全库存明细日期不重复验证")]
    [Description("安全库存明细日期不重复验证")]
    public class StockPlanDetailNotDuplicateRule : NotDuplicateRule<StockPlanDetail>
    {
        public StockPlanDetailNotDuplicateRule()
        {
            // Checked only for new or modified details, so unchanged rows are not re-validated.
            Scope = EntityStatusScopes.New | EntityStatusScopes.Modified;
            Properties.Add(StockPlanDetail.StockPlanIdProperty);
            Properties.Add(StockPlanDetail.BeginDateProperty);
            MessageBuilder = e =>
            {
                var msg = e as StockPlanDetail;
                return "安全库存明细的开始日期[{0}]发生重复".L10nFormat(msg.BeginDate.ToShortDateString());
            };
        }
    }
}
