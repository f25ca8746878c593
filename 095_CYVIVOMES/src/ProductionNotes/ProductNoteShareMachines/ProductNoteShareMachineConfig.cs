/*
 * Configures ProductNoteShareMachine entities: validation rejects duplicate production-note and
 * machine pairs, and the metadata maps the entity to the PROD_NOTE_MACHINE table.
 */
namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    public class ProductNoteShareMachineConfig : EntityConfig<ProductNoteShareMachine>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // An entity counts as a duplicate only when both ProductionNoteId and MachineId match
            // another record. The message is passed through L10N for localization.
            rules.AddRule(new NotDuplicateRule { 
                Properties = { ProductNoteShareMachine.ProductionNoteIdProperty, ProductNoteShareMachine.MachineIdProperty },
                MessageBuilder = delegate (IEntity e) {
                    return "生产通知单与背胶共享机台号关系不能重复添加。".L10N();
                }
            }, null);
        }

        protected override void ConfigMeta()
        {
            MetaExtension.MapAllProperties(MetaExtension.MapTable(base.Meta, "PROD_NOTE_MACHINE"));
            EntityMetaPhantomExtension.EnablePhantoms(base.Meta);
        }
    }
}
