/*
 * Validation rule that fails a Pusher when it would end up with no receivers. It combines the
 * stored Receiver rows with the pending deletions and the current items of ReceiverList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.Data;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CYVIVO.Common.Sender
{
    [DisplayName("接收人必选验证")]
    [Description("必须选择接收人")]
    public class ReceiverRequireRule : EntityRule<Pusher>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var p = entity as Pusher;
            List<double> receiverIds = (RepositoryFactory.Find<Receiver>().GetByParentId(p.Id,null,null) as EntityList<Receiver>).Select(r=>r.Id).ToList();
            List<double> deleteReceiverIds =p.ReceiverList.DeletedList.OfType<Receiver>().Select(r=>r.Id).ToList();
            // Stored ids minus pending deletions. With stored [1,2] and [1,2] deleted, 0 remain,
            // so the in-memory list decides. With stored [1,2] and only [1] deleted, one remains
            // and the rule passes.
            if (receiverIds.Except(deleteReceiverIds).Count() == 0)
            {
                if (p.ReceiverList == null || p.ReceiverList.Count == 0)
                {
                    e.BrokenDescription = "必须选择接收人".L10N(); return;
                }
            }
        }
    }
}
