/*
 * Maps the collect record to its table and adds a rule that stops the same combination of product
 * model, process and component type from being saved twice.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using System.Linq.Expressions;
using CYVIVO.Domain;
namespace CYVIVO.Items
{
    internal class CriticalComponentCollectConfig : EntityConfig<CriticalComponentCollect>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Example: with model 1, process 5 and type 7 already stored, a second record with 1,
            // 5, 7 fails with the localized message, while 1, 5, 8 passes.
            rules.Add(new NotDuplicateRule()
            {
                Properties = { CriticalComponentCollect.ProductModelIdProperty, CriticalComponentCollect.CollectProcessIdProperty, CriticalComponentCollect.CollectComponentTypeIdProperty },
                MessageBuilder = e => "同一机型下相同工序+关重件类型不能重复添加".L10N()
            });
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_COMP_COLLECT")
                .MapAllProperties();
            Meta.EnableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}
