/*
 * Refuses deletion of a PushPlug while a Pusher still refers to it, checking the PushPlugId
 * reference added in the constructor.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using CYVIVO.Common.Sender;

namespace CYVIVO.Alert
{
	[DisplayName("推送方式验证规则")]
	[Description("推送方式被引用了不能删除")]
	internal class PushPlugNoReferencedRuleConfig : NoReferencedRule<PushPlug>
	{
		public PushPlugNoReferencedRuleConfig()
		{
			this.Properties.Add(Pusher.PushPlugIdProperty);
		}
	}
}
