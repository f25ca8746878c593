/*
 * Maps SportSlikModel to SPORT_SLIK_MODEL, enables phantoms, and declares its validation:
 * SlikModel is required, and the SlikModel-plus-State pair must be unique.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.SpecialContracts
{
    class SportSlikModelConfig : EntityConfig<SportSlikModel>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(SportSlikModel.SlikModelProperty, new RequiredRule());
            
            // The check runs only for new and modified entities. For example, a second "X" row
            // with an existing "X" row's State fails with this message, while a different State
            // passes.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = {
                    SportSlikModel.SlikModelProperty,
                    SportSlikModel.StateProperty
                    },
                MessageBuilder = o => "已经存在相同草坪型号、状态的数据".L10N()
            }, new RuleMeta()
            {
                Scope = EntityStatusScopes.Unsaved| EntityStatusScopes.Modified
            });

            // Keeps any validations declared by the base config.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SPORT_SLIK_MODEL")
               .MapAllProperties();
            this.Meta.EnablePhantoms();

        }
    }
}
