/*
 * Configures how MonthOutput is stored and validated. It maps every registered property to the
 * Month_Output table and enables phantoms. It then adds two rules ahead of the base ones: no
 * duplicate month, factory, process and base type, and a target output above zero.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.SuperToBigGoods
{
    internal class MonthOutputConfig : CYVIVO.MetaModel.EntityConfig<MonthOutput>
    {
        protected override void ConfigMeta()
        {         
            Meta.MapTable("Month_Output").MapAllProperties();
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
			// Rows count as duplicates only when all four values match. Since YearMonth is
			// compared as a whole DateTime, two values in the same month but with different days
			// do not collide.
			rules.Add(new NotDuplicateRule
            {
                Properties =
                {
                    MonthOutput.YearMonthProperty,
                    MonthOutput.FactoryIdProperty,
                    MonthOutput.ProcessIdProperty,
                    MonthOutput.BaseTypeProperty
                },
                MessageBuilder = e =>
                {
                    MonthOutput monthOutput = e as MonthOutput;
                    return "已存在日期[{0}]工厂[{1}]工序[{2}]基准[{3}]的数据。".L10nFormat(monthOutput.YearMonth.ToString("yyyy-MM"), monthOutput.Factory.Name, monthOutput.Process.Name, monthOutput.BaseType.ToLabel());
                },
            });

            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    MonthOutput monthOutput = o.CastTo<MonthOutput>();

                    // The check is not strict positivity at zero's expense: 0 itself breaks the
                    // rule. The message uses ?. on Factory and Process, so it still builds when a
                    // reference is not loaded.
                    if(monthOutput.TargetOutput <= 0)
                    {
                        e.BrokenDescription = "日期[{0}]工厂[{1}]工序[{2}]基准[{3}]目标产量必须大于0。"
                            .L10nFormat(monthOutput.YearMonth.ToString("yyyy-MM"), monthOutput.Factory?.Name, monthOutput.Process?.Name, monthOutput.BaseType.ToLabel());
                    }
                }
            });

            // The base validations are added after the two custom rules.
            base.AddValidations(rules);
        }
    }
}
