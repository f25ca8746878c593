/*
 * Adds a date-window rule ahead of the base validations, and maps SubResourceBar to APS_SUBRES_BAR
 * with a 160-length Code column and phantoms enabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.SubResources
{
	class SubResourceBarConfig: EntityConfig<SubResourceBar>
	{
		protected override void AddValidations(IValidationDeclarer rules) {
            rules.AddRule(new HandlerRule { Handler =
                (o, e) => {
                    var obj = o.CastTo<SubResourceBar>();
                    // Applies only when both dates are set. A start equal to or later than the end
                    // breaks the rule, so the same instant for both is rejected.
                    if (obj.StartTime != null && obj.EndTime != null && obj.StartTime >= obj.EndTime)
                    {
                        e.BrokenDescription = "开始日期必须小于结束日期".L10N();
                    }
                }
            } );

            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
		{
			Meta.MapTable("APS_SUBRES_BAR")
			.MapAllProperties();
            Meta.Property(p => p.Code).HasLength(160);
			Meta.EnablePhantoms();
		}
	}
}
