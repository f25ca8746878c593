/*
 * Validates the rework date range of a Lawn whenever it is new or modified: both dates must be
 * given together, and the start may not be later than the end. An entity that is not a Lawn passes
 * with no message.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Core;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    [DisplayName("质量异常清单-草坪验证规则")]
    [Description("质量异常清单-草坪验证规则")]
    public class LawnRule : EntityRule<Lawn>
    {
        public LawnRule()
            : base()
        {
            this.Scope = EntityStatusScopes.Modified | EntityStatusScopes.New;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var lawn = entity as Lawn;

            if (lawn != null)
            {
                // Filling in only one date is rejected; for example, a start with no end sets the
                // end-date message, and the order check below does not apply because it needs both
                // dates.
                if (lawn.ReworkStart != null || lawn.ReworkEnd != null)
                {
                    if (lawn.ReworkStart == null)
                    {
                        e.BrokenDescription = "返工开始日期不能为空".L10N();
                    }

                    if (lawn.ReworkEnd == null)
                    {
                        e.BrokenDescription = "返工结束日期不能为空".L10N();
                    }
                }

                if (lawn.ReworkStart != null && lawn.ReworkEnd != null
                    && lawn.ReworkStart > lawn.ReworkEnd)
                {
                    e.BrokenDescription = "返工开始日期不能大于返工结束日期".L10N();
                }
            }
        }
    }
}
