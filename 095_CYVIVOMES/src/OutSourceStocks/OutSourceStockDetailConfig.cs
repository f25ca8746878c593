/*
 * Configures OutSourceStockDetail's validation and persistence. One rule blocks a repeated line
 * number within one parent. The entity is mapped to table OS_STOCK_DTL with all its properties,
 * and phantom support is turned on.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.OutSourceStocks
{
    class OutSourceStockDetailConfig : EntityConfig<OutSourceStockDetail>
    {
        #region 验证规则
        /// <summary>
        /// 验证规则
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Keeps any rules the base configuration declares before adding this one.
            base.AddValidations(rules);

            // Checks the pair of parent id and LineNo, so "10" may appear under two different
            // orders but only once within one order. AllActions applies the rule for every entity
            // status.
            rules.AddRule(
                new NotDuplicateRule
                {
                    Properties = { OutSourceStockDetail.OutSourceStockIdProperty, OutSourceStockDetail.LineNoProperty },
                    MessageBuilder = (o) => "已经存在相同的需求明细行号".L10N(),
                },
                new RuleMeta { Scope = EntityStatusScopes.AllActions });
        }
        #endregion

        #region 实体属性
        /// <summary>
        /// 实体属性
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to the table.
            this.Meta.MapTable("OS_STOCK_DTL").MapAllProperties();

            // 开启当前实体相关属性支持虚拟产品
            this.Meta.EnablePhantoms();

        }
        #endregion
    }
}
