/*
 * Maps NumberRuleDetail to NUMBER_RULE_DTL and sets the Regular and Config columns to 4000
 * characters and AlgorithmClass to 500. It also indexes the RuleId column and enables phantoms and
 * sorting for detail rows.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    class NumberRuleDetailConfig : EntityConfig<NumberRuleDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("NUMBER_RULE_DTL").MapAllProperties();

            this.Meta.Property(NumberRuleDetail.RegularProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(NumberRuleDetail.AlgorithmClassProperty).ColumnMeta.HasLength(500);
            this.Meta.Property(NumberRuleDetail.ConfigProperty).ColumnMeta.HasLength(4000);
            this.Meta.Property(NumberRuleDetail.RuleIdProperty).ColumnMeta.HasIndex();
            this.Meta.EnablePhantoms();
            this.Meta.EnableSort();
        }
    }
}
