/*
 * Checks a customer alias's dates in a fixed order: the apply date must not be before today, the
 * invalid date must not be before the apply date, and a reason is required once an invalid date is
 * set. It stops at the first failed check and writes that message to the rule arguments.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{

    /// <summary>
    /// 失效原因验证
    /// </summary>
    [DisplayName("客户料码别名验证规则")]
    [Description("客户料码别名，验证应用时间、失效时间、失效原因")]
    public class InvalidReasonNotNullRule : EntityRule<ItemCusotmerAlias>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ItemCusotmerAlias;

            // Compares against today's midnight, so an apply time of today at 08:00 passes and
            // yesterday at 23:59 fails.
            if (item.ApplyTime < DateTime.Now.Date)
            {
                e.BrokenDescription = "应用日期不能小于当前日期".L10N();
                return;
            }

            if ((item.InvalidTime.HasValue && item.InvalidTime < item.ApplyTime))
            {
                e.BrokenDescription = "失效日期不能小于应用日期".L10N();
                return;
            }

            if ((item.InvalidTime.HasValue && string.IsNullOrEmpty(item.InvalidReason)))
            {
                e.BrokenDescription = "如果填写失效时间，必须填写失效原因".L10N();
            }
        }
    }
}
