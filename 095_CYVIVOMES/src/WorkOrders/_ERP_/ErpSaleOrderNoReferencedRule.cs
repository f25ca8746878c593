/*
 * Registers the reference check for ERP sale orders, covering links both from ERP work orders and
 * from work orders.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.WorkOrders._ERP_
{
	/// <summary>
	/// ERP引用验证规则
	/// </summary>
	[DisplayName("ERP引用验证")]
	[Description("ERP订单被引用时不允许删除")]
	public class ErpSaleOrderNoReferencedRule : NoReferencedRule<ErpSaleOrder>
	{
		/// <summary>
		/// 构造ERP订单是否被引用的实体验证规则
		/// </summary>
		public ErpSaleOrderNoReferencedRule()
		{
			// Both foreign keys are checked, so a reference from either entity type counts.
			this.Properties.Add(ErpWorkOrder.ErpSaleOrderIdProperty);
			this.Properties.Add(WorkOrder.ErpSaleOrderIdProperty);
		}
	}
}
