/*
 * Refuses deletion of an AlerterType while an Alerter still refers to it, checking the
 * AlerterTypeId reference added in the constructor.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.Alert
{
	[DisplayName("预警类型验证规则")]
	[Description("预警类型被引用了不能删除")]
	internal class AlerterTypeNoReferencedRule : NoReferencedRule<AlerterType>
	{
		public AlerterTypeNoReferencedRule()
		{
			this.Properties.Add(Alerter.AlerterTypeIdProperty);
		}
	}
}
