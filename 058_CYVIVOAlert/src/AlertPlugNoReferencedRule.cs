/*
 * Refuses deletion of an AlertPlug while an Alerter still refers to it, checking the AlertPlugId
 * reference added in the constructor.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.Alert
{
	[DisplayName("预警模块验证规则")]
	[Description("预警模块被引用了不能删除")]
	internal class AlertPlugNoReferencedRule : NoReferencedRule<AlertPlug>
	{
		public AlertPlugNoReferencedRule()
		{
			this.Properties.Add(Alerter.AlertPlugIdProperty);
		}
	}
}
