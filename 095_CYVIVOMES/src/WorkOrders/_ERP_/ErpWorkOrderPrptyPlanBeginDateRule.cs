/*
 * Validates, on add and update, that an ERP work order's planned begin date is not after its
 * planned end date. It is attached to PlanBeginDateProperty.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders._ERP_
{
	/// <summary>
	/// ERP工单属性验证（计划开始日期）规则
	/// </summary>
	[DisplayName("ERP工单属性计划开始日期验证")]
	[Description("ERP工单属性计划开始日期验证规则")]
	public class ErpWorkOrderPrptyPlanBeginDateRule : PropertyRule<ErpWorkOrder>
	{
		protected override IManagedProperty Property
		{
			get { return ErpWorkOrder.PlanBeginDateProperty; }
		}

		public ErpWorkOrderPrptyPlanBeginDateRule()
		{
			Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
		}

		/// <summary>
		/// Equal dates pass. A begin date of day 5 against an end date of day 3 sets the broken
		/// description. Entities that are not ErpWorkOrder leave it unset.
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var obj = entity as ErpWorkOrder;
			if (obj != null)
			{
				if (obj.PlanBeginDate > obj.PlanEndDate)
				{
					e.BrokenDescription = "计划开始日期不能大于计划完成日期".L10N();
				}
			}
		}
	}
}
