/*
 * Maps NumberRule to the NUMBER_RULE table with all properties, sets the NumberCheckConfig column
 * to 4000 to match its MaxLength, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    /// 规则
    /// </summary>
    internal class NumberRuleConfig : EntityConfig<NumberRule>
    {
        /// <summary>
        /// 配置信息
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("NUMBER_RULE").MapAllProperties();
            this.Meta.Property(NumberRule.NumberCheckConfigProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
