/*
 * Returns the current identity's unread messages, newest ReceiveDate first. PagingInfo(1, count)
 * takes only page one, so the default count of 5 yields at most five messages.
 */
using System.Linq;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Messages
{
    public class MessagesController : DomainController
    {
        public virtual EntityList<Message> GetMyMessages(int count =5)
        {
            var query = Query<Message>();
            query.Where(p => p.ReceiveById == AppRuntime.IdentityId && p.IsRead == false);
            query.OrderByDescending(p=>p.ReceiveDate);
            return query.ToList(new PagingInfo(1, count), null);
        }

    }
}
