/*
 * Repeats the begin-date check from the end date's side, attached to PlanEndDateProperty, so an
 * invalid pair is reported on both date fields.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders._ERP_
{
	/// <summary>
	/// ERP工单属性验证（计划完成日期）规则
	/// </summary>
	[DisplayName("ERP工单属性计划完成日期验证")]
	[Description("ERP工单属性验计划完成日期证规则")]
	public class ErpWorkOrderPrptyPlanEndDateRule : PropertyRule<ErpWorkOrder>
	{
		protected override IManagedProperty Property
		{
			get { return ErpWorkOrder.PlanEndDateProperty; }
		}

		public ErpWorkOrderPrptyPlanEndDateRule()
		{
			Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
		}

		/// <summary>
		/// Same comparison with the operands reversed: an end date of day 3 against a begin date of
		/// day 5 fails, and equal dates pass.
		/// </summary>
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var obj = entity as ErpWorkOrder;
			if (obj != null)
			{
				if (obj.PlanEndDate < obj.PlanBeginDate)
				{
                    e.BrokenDescription = "计划完成日期不能小于计划开始日期".L10N();
				}
			}
		}
	}
}
