/*
 * Maps ProductSilkWater to table MES_P_Silk_Water with all its properties, enables phantoms, and
 * adds a rule that rejects a second record with the same category and silk series.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.ProductSilkWaters
{
	using System.Linq.Expressions;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;

    internal class ProductSilkWaterConfig : EntityConfig<ProductSilkWater>
    {
		protected override void ConfigMeta()
		{
			Meta.MapTable("MES_P_Silk_Water")
                .MapAllProperties();
			Meta.EnablePhantoms();//核心基础属性
		}
	       protected override void AddValidations(IValidationDeclarer rules)
		{
			// The base rules are kept, and the uniqueness rule is added on top of them.
			base.AddValidations(rules);
			//添加验证规则
			 rules.AddRule(new NotDuplicateRule {Properties = { ProductSilkWater.WaterTypeProperty, ProductSilkWater.SilkSeriesProperty}, MessageBuilder = (e) => {
                    return "分类+草丝型号不能重复，请检查".L10N();
                }});

		}
    }
}
