/*
 * Configures validation and table mapping for inspection groups, adding a duplicate check on name
 * and inspection type taken together.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    public class InspectionGroupConfig : EntityConfig<InspectionGroup>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Runs for new and modified groups only. Two groups clash when both Name and
            // InspectionType match. The message is localised through L10N.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { InspectionGroup.NameProperty, InspectionGroup.InspectionTypeProperty },
                MessageBuilder = o => "已经存在相同名称、检验类型的检验组".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.NewAndModified });
            // Called after the custom rule so that the base class's own registrations are still
            // applied.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_INSP_GROUP").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
