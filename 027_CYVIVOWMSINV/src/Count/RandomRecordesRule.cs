/*
 * Property rule bound to BaseRange.RandomRecordesProperty. It requires a positive RandomRecordes,
 * but only when the range's OrderType is Sample. Other order types and entities that are not a
 * StockCountRange pass unchecked.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>随机笔数验证</summary>
    [DisplayName("随机笔数验证规则")]
    [Description("随机笔数必须大于0")]
    public class RandomRecordesRule : PropertyRule<StockCountRange>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return BaseRange.RandomRecordesProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var stockCountRange = entity as StockCountRange;
            if (stockCountRange == null) return;
            if (stockCountRange.OrderType == Core.Enums.OrderType.Sample)
            {
                // A null value fails through HasValue. Values such as 0 or -3 fail the comparison.
                if (!stockCountRange.RandomRecordes.HasValue || stockCountRange.RandomRecordes <= 0)
                {
                    e.BrokenDescription = "随机笔数必须大于0".L10N();
                    return;
                }
            }
        }
    }
}
