/*
 * Creates an EdgeErrorMessage record for a message id through the injected repository factory
 * service, or returns the record already stored under that id.
 */
using CYVIVO.Core.Common.IService;
using CYVIVO.Domain;
using CYVIVO.MES.Edge.Models;
using System.Linq;

namespace CYVIVO.MES.Edge
{
    public class EdgeErrorMessageDao : IEdgeErrorMessageDao
    {
        private readonly IRepositoryFactoryService rfs;

        public EdgeErrorMessageDao(IRepositoryFactoryService rfs)
        {
            this.rfs = rfs;
        }

        public EdgeErrorMessage CreateErrorMessage(string msgId, string errorContent, string name, string body)
        {
            // Looking up by MsgId first makes repeat calls with the same id return the stored
            // record unchanged; the error content, name and body passed on those calls are
            // discarded.
            EdgeErrorMessage entity = rfs.Query<EdgeErrorMessage>().Where(t => t.MsgId == msgId).ToList().FirstOrDefault();
            if (entity != null)
            {
                return entity;
            }
            entity = new EdgeErrorMessage();
            entity.MsgId = msgId;
            entity.Name = name;
            entity.ErrorContent = errorContent;
            entity.Body = body;
            // New records start with an error count of zero.
            entity.ErrorTimes = 0;
            rfs.Save(entity);
            return entity;
        }
    }
}
