/*
 * Configures the StandardRecipeColor entity by mapping it to its table and declaring the rules
 * that must pass before an instance can be saved.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.StandardRecipeColors;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.StandardRecipeColors
{
	/// <summary>
	/// 色母批次配方
	/// </summary>
	internal class StandardRecipeColorConfig : EntityConfig<StandardRecipeColor>
	{
		/// <summary>
		/// 配置元数据
		/// </summary>
		/// <remarks>
		/// 元数据主要包括实体属性和数据库表，动态属性之间的映射关系；实体中各属性之间的依赖关系。
		/// </remarks>
		protected override void ConfigMeta()
		{
			// MapAllProperties binds every registered property of StandardRecipeColor to
			// STANDARD_RECIPE_COLOR, so a property added to the entity is mapped here as well.
			Meta.MapTable("STANDARD_RECIPE_COLOR").MapAllProperties();
			Meta.EnablePhantoms();
		}
		
		/// <summary>
		/// 配置实体逻辑验证
		/// </summary>
		/// <remarks>
		/// 实体逻辑验证规则会在实体属性发生变更时自动执行验证，验证失败不允许保存。
		/// </remarks>
		protected override void AddValidations(IValidationDeclarer rules)
		{
            // A null Year fails validation and blocks the save.
            rules.Add(StandardRecipeColor.YearProperty, new RequiredRule(), null);

            // Rejects a row whose ProductId, ItemId and Year all match an existing row, for
            // example product 5, item 8 and year 7 entered twice.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { StandardRecipeColor.ProductIdProperty, StandardRecipeColor.ItemIdProperty, StandardRecipeColor.YearProperty },
                MessageBuilder = e => "产品编码+物料编码+年份不可重复添加".L10N()
            });
            
			base.AddValidations(rules);
		}
	}
}
