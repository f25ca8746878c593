/*
 * Sets how FixedAssetsApply is stored and validated. The entity maps to the EMS_Fixed_Apply table
 * with all its properties, and ApplyReason gets a 500-length column. Saving requires an apply
 * date, an asset code and an allocate date, and rejects a No already used by another record.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources;

namespace CYVIVO.Equipments.FixedAssetsApplys
{
    internal class FixedAssetsApplyConfig : EntityConfig<FixedAssetsApply>
    {
        protected override void ConfigMeta()
        {
            this.Meta
                .MapTable("EMS_Fixed_Apply")
                .MapAllProperties();
            this.Meta.Property(FixedAssetsApply.ApplyReasonProperty).MapColumn().HasLength(500);

            this.Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            #region Validation

            rules.Add(FixedAssetsApply.ApplicantDateProperty, new RequiredRule());
            rules.Add(FixedAssetsApply.AssetsCodeProperty, new RequiredRule());
            rules.Add(FixedAssetsApply.AllocateDateProperty, new RequiredRule());

            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { FixedAssetsApply.NoProperty },

                MessageBuilder = e => "申请编号不能重复添加".L10N()
            });


            #endregion Validation



            // Hands the declarer on to the base config after the rules above, so the base's own
            // rules are added as well.
            base.AddValidations(rules);
        }
    }
}
