/*
 * Rejects an added or updated support item whose item-plus-batch and related-item-plus-batch
 * combination already exists. SupportItemController does the check, and a localized broken message
 * is set when it reports a duplicate.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.WMS.SupportItems
{
	[DisplayName("物料编码+批次/关联物料+关联批次不能重复")]
	[Description("物料编码+批次/关联物料+关联批次不能重复")]
	public class SupportItemNotDuplicateRule : EntityRule<SupportItem>
	{
		public SupportItemNotDuplicateRule()
		{
			// 编辑及新增状态的配套物料不应该和数据中配套物料相同
			Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
		}

		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// With as, a non-SupportItem entity becomes null and is passed to the controller as
			// null.
			SupportItem item = entity as SupportItem;
			SupportItemController itemController = AppRuntime.Service.Resolve<SupportItemController>();

			if(itemController.ValidateDuplicateSupportItem(item))
				e.BrokenDescription = "物料编号+批次跟关联物料+关联批次，二者组合已存在！".L10nFormat();
		}
	}
}
