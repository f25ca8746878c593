/*
 * Requires MaterialBill's No to be present and not duplicated, and maps all its properties to
 * MATERIAL_BILL with phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.MaterialStocks.Configs;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.MaterialStocks
{
	internal class MaterialBillConfig : EntityConfig<MaterialBill>
	{
		protected override void AddValidations(IValidationDeclarer rules)
		{
			rules.AddRule(MaterialBill.NoProperty, new RequiredRule());
			rules.AddRule(MaterialBill.NoProperty, new NotDuplicateRule());
		}

		protected override void ConfigMeta()
		{
			Meta.MapTable("MATERIAL_BILL").MapAllProperties();	
			Meta.EnablePhantoms();
		}
	}
}
