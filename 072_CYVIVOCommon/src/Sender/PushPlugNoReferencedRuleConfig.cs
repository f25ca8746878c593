/*
 * Validation rule that refuses to delete a PushPlug while any Pusher still references it through
 * PushPlugId.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using System.ComponentModel;


namespace CYVIVO.Common.Sender
{
    [DisplayName("推送方式验证规则")]
    [Description("推送方式被引用了不能删除")]
    class PushPlugNoReferencedRuleConfig : NoReferencedRule<PushPlug>
    {
        public PushPlugNoReferencedRuleConfig()
        {
            Properties.Add(Pusher.PushPlugIdProperty);
        }
    }
}
