/*
 * Checks the begin and end dates on a stock count range, but only when its OrderType is
 * StockCheck. Both dates must be present, the end must not come before the begin, and the span may
 * be at most 90 days. A failure is reported by setting e.BrokenDescription. Entities that pass
 * leave it untouched.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>动账日期数据校验规则</summary>
    [DisplayName("动账日期验证规则")]
    [Description("动账日期开始、结束日期验证规则")]
    public class AccountDateRule : EntityRule<StockCountRange>
    {
        /// <summary>动账日期数据校验规则</summary>
        public AccountDateRule()
        {
            // Limits the rule to the Add and Save entity status scopes, combined as bit flags.
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Save;
        }

        /// <summary>校验</summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var stockCountRange = entity as StockCountRange;
            if (stockCountRange == null) return;
            if (stockCountRange.OrderType != Core.Enums.OrderType.StockCheck) return;//动账日期只有动账类型的抽盘才起作用
            if (stockCountRange.BeginDate.HasValue && stockCountRange.EndDate.HasValue)
            {
                // TotalDays keeps fractions. An end 90 days and 1 hour after the begin gives about
                // 90.04, which is over 90 and fails. Equal dates give 0 and pass.
                var days = (stockCountRange.EndDate.Value - stockCountRange.BeginDate.Value).TotalDays;
                if (days < 0)
                {
                    e.BrokenDescription = "结束日期必须大于开始日期".L10N();
                }
                else if (days > 90)
                {
                    e.BrokenDescription = "结束日期和开始日期相隔不能大于90天".L10N();
                }
            }
            else
            {
                e.BrokenDescription = "开始或结束日期不能为空".L10N();
            }
        }
    }
}
