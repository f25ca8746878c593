/*
 * Registers the reference check for ERP work orders, covering work orders that point to them
 * through ErpWorkOrderId.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.WorkOrders._ERP_
{
	/// <summary>
	/// ERP引用验证规则
	/// </summary>
	[DisplayName("ERP引用验证")]
	[Description("ERP工单被引用时不允许删除")]
	public class ErpWorkOrderNoReferencedRule : NoReferencedRule<ErpWorkOrder>
	{
		/// <summary>
		/// 构造ERP工单是否被引用的实体验证规则
		/// </summary>
		public ErpWorkOrderNoReferencedRule()
		{
			this.Properties.Add(WorkOrder.ErpWorkOrderIdProperty);
		}
	}
}
